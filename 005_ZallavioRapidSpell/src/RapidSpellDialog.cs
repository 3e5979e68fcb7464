namespace Zallavio.RapidSpell
{
  using System;
  using System.Windows.Forms;
  using System.Drawing;
  using System.ComponentModel;
  using Zallavio.RapidSpell.Event;

  /// <summary>
  /// Summary description for RapidSpellDialog.
  /// </summary>
  [System.ComponentModel.LicenseProvider(typeof(KLicenseProvider))]
  [System.ComponentModel.DesignerAttribute(typeof(System.ComponentModel.Design.ComponentDesigner))]
  [System.Drawing.ToolboxBitmapAttribute(typeof(System.Drawing.Bitmap))]
  [System.ComponentModel.DesignTimeVisibleAttribute(true)]
  [System.ComponentModel.ToolboxItemAttribute(true)]
  public class RapidSpellDialog : System.ComponentModel.Component
  {
    #region USER INTERFACE PROPERTIES

    private IUserInterfaceForm rs;
    private ICheckerEngine theSpellChecker;
    private LanguageType guiLanguage;
    private LanguageType languageParser;
    private System.Windows.Forms.TextBoxBase referenceTextBoxBase;
    private SuggestionsMethodType suggestionsMethod;
    private String userDictionaryFile;
    private String dictFilePath; 
    private System.Windows.Forms.FormBorderStyle formBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
    /// <summary>
    /// The Set flags record an explicit assignment, so Check pushes these values only when the
    /// caller chose them.
    /// </summary>
    private bool formBorderStyleSet = false;
    private bool separateHyphenWords;
    private bool controlBox;
    private bool ignoreXML;
    private bool showFinishedBoxAtEnd;
    private bool includeUserDictionaryInSuggestions;
    private bool ignoreCapitalizedWords;
    private bool lookIntoHyphenatedText;
    private bool modal; 
    /// <summary>
    /// With true the form disposes itself after a modal run. With false, call Dispose on this
    /// component when finished.
    /// </summary>
    private bool modalAutoDispose = true;
    private bool warnDuplicates;
    private bool ignoreURLsAndEmailAddresses;
    private bool v2Parser;
    private bool allowMixedCase = false;
    private bool minimizeBox;
    private bool topMost;
    private bool topLevel;
    private bool queryTextBoxMultiline = true;
    private System.Windows.Forms.Form mdiParent = null;
    private System.Drawing.Icon icon = null;
    private bool showInTaskBar = false;
    private System.Windows.Forms.Control parent = null;
    private Color backColor;
    private bool backColorSet = false;
    private Color foreColor;
    private bool foreColorSet = false;
    
    private int considerationRange;
    /// <summary>
    /// Zero-based index of the component being checked. It is 0 between runs.
    /// </summary>
    private int cptr = 0;
    /// <summary>
    /// The value last assigned to ShowFinishedBoxAtEnd, restored for the last component of each
    /// run.
    /// </summary>
    private bool origShowMessage;
    /// <summary>
    /// Dialog position remembered between components of a run.
    /// </summary>
    private System.Drawing.Point guiLoc;
    /// <summary>
    /// True only while a single component was assigned through ThirdPartyTextComponentToCheck.
    /// </summary>
    private bool isChecking3rdParty = false;

    private System.Windows.Forms.TextBoxBase[] refComponentsToCheck;
    private ISpellCheckableTextComponent[] textComponents;
    private bool ignoreWordsWithDigits = true;
    private bool allowAnyCase; 
    // whether to allow words spelt with incorrect case, 
    //eg.'africa' instead of 'Africa', this is more relaxed than allowMixedCase
    private IWin32Window modalOwner;
    private bool checkCompoundWords;
    private bool suggestSplitWords;
    /// <summary>
    /// With false, each component's text is checked before the dialog opens and the dialog is
    /// skipped if there are no errors.
    /// </summary>
    private bool alwaysShowDialog = true; 
    // whether or not to show the dialog even if there are no errors found in the text

    private bool sizeGripStyleSet = false;
    private SizeGripStyle sizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
      
    private Point dialogLocation;
    private DialogTexts texts = new DialogTexts();

    private FormStartPosition startPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
    private bool startPositionSet = false;

	private IUserInterfaceFormProvider userInterfaceFormProvider = new DefaultUserInterfaceFormProvider();

    /// <summary>
    /// The IUserInterfaceFormProvider used to create this user interface. 
    /// Defaults to Zallavio.RapidSpell.DefaultUserInterfaceFormProvider.
    /// </summary>
    [Browsable(false)]
    public IUserInterfaceFormProvider UserInterfaceFormProvider
    {
		get { return userInterfaceFormProvider; }
		set { userInterfaceFormProvider = value; }
    } 

    /// <summary>
    /// Whether to give errors for duplicate words, eg. 'this is is an error'
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("Whether to show duplicate words as errors (eg. 'this is is an error').")]
    public bool WarnDuplicates
    {
      get { return warnDuplicates;}
      set{ warnDuplicates = value;}
    }

    /// <summary>
    /// Use this object to apply custom UI texts.
    /// </summary>
    [DescriptionAttribute("The UI texts.")]
    [CategoryAttribute("Appearance")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public DialogTexts Texts
    {
      get{ return texts;}
      set{ texts = value;}
    }
    
    /// <summary>
    /// Whether to ignore words with digits in them eg. a10 or 7-11
    /// </summary>
    [DescriptionAttribute("Whether to ignore words with numbers in them (eg. A10 or 7-11).")]
    [CategoryAttribute("Behavior")]
    public bool IgnoreWordsWithDigits
    {
      get { return ignoreWordsWithDigits; }
      set { ignoreWordsWithDigits = value; }
    }

    /// <summary>
    /// Whether to show the dialog even if there are no words found to be errors. If set to false, 
    /// a check will be run before the dialog shows, and a message box will be displayed instead of 
    /// the dialog, if there are no errors. 
    /// </summary>
    [DescriptionAttribute("Whether to show dialog even when there are no errors in the text box. If set to false causes a spell check before opening the dialog, if there are no errors a message box appears instead of the dialog.")]
    [CategoryAttribute("Behavior")]
    public bool AlwaysShowDialog
    {
      get { return alwaysShowDialog; }
      set { alwaysShowDialog = value; }
    }

    /// <summary>
    /// The initial position of the dialog
    /// </summary>
    [DescriptionAttribute("Where to position dialog the first time it is opened.")]
    [CategoryAttribute("Appearance")]
    public Point Location
    {
      get{ return dialogLocation;}
      set{ dialogLocation = value;}
    }

    /// <summary>
    /// Whether the "Not in dictionary" text box should display multiple lines or a single line
    /// </summary>
    [CategoryAttribute("Appearance")]
    [DescriptionAttribute("Whether \'not in dictionary\' text box is multiline or single line.")]
    public bool QueryTextBoxMultiline
    {
      get{ return queryTextBoxMultiline;}
      set{queryTextBoxMultiline = value;}
    }
    #region MDI 

    /// <summary>
    /// Gets or sets the current Multiple document interface (MDI) parent form of this form.
    /// </summary>
    [DescriptionAttribute("Gets or sets the current multiple document interface (MDI) parent form of this form.")]
    [CategoryAttribute("Appearance")]
    public Form MdiParent
    {
      get{return mdiParent;}
      set{mdiParent = value;}
    }

    #endregion // MDI

    /// <summary>
    /// Gets or sets the form's border style.
    /// </summary>
    [DescriptionAttribute("Specifies the border styles for the dialog form.")]
    [CategoryAttribute("Appearance")]
    public System.Windows.Forms.FormBorderStyle FormBorderStyle
    {
        set
        {
            formBorderStyle = value;
            formBorderStyleSet = true;
        }
        get
        {
            return formBorderStyle;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether a control box is displayed in the caption 
    /// bar of the form.
    /// </summary>
    [CategoryAttribute("Appearance")]
    [DescriptionAttribute("Whether a control box is displayed in the caption bar of the form.")]
    public bool ControlBox
    {
      get{return controlBox;}
      set{controlBox = value;}
    }

    /// <summary>
    /// Gets or sets the style of the size grip to display in the lower-right corner of the form.
    /// </summary>
    [DescriptionAttribute("Style of the size grip to display in the lower-right corner of the form.")]
    [CategoryAttribute("Appearance")]
    public System.Windows.Forms.SizeGripStyle SizeGripStyle
    {
      set
      {
        sizeGripStyle = value;
        sizeGripStyleSet = true;
      }
      get  { return sizeGripStyle; }
    }

    /// <summary>
    /// Gets or sets the background color for the control.
    /// </summary>
    [CategoryAttribute("Appearance")]
    [DescriptionAttribute("Gets or sets the background color for the control.")]
    public Color BackColor
    {
      get { return backColor; }
      set
      {
        backColor = value;
        backColorSet = true;
      }
    }

    /// <summary>
    /// Gets or sets the foreground color for the control.
    /// </summary>
    [CategoryAttribute("Appearance")]
    [DescriptionAttribute("Gets or sets the foreground color for the control.")]
    public Color ForeColor
    {
      get { return foreColor; }
      set
      {
        foreColor = value;
        foreColorSet = true;
      }
    }

    [Browsable(false)]
    public System.Windows.Forms.Control Parent
    {
      get { return parent; }
      set { parent = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the form is displayed in the Windows taskbar.
    /// </summary>
    [CategoryAttribute("Appearance")]
    [DescriptionAttribute("Gets or sets a value indicating whether the form is displayed in the Windows taskbar.")]
    public bool ShowInTaskbar
    {
      get { return showInTaskBar; }
      set { showInTaskBar = value; }
    }

    /// <summary>
    /// Gets or sets the checker engine for this dialog to use when performing the spell check.
    /// </summary>
    public ICheckerEngine CheckerEngine
    {
      get 
      {
        // Created lazily on first access. The setter ignores null, so this getter never returns
        // null.
        if(theSpellChecker == null) // default value
          theSpellChecker = new RapidSpellChecker();
        return theSpellChecker;
      }

      set 
      {
        if(value != null)
          theSpellChecker = value;
      }
    }

    /// <summary>
    /// Whether to run the spell checker modally
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("Whether the spell checker will run modally. (Modal operation blocks the parent form).")]
    public bool Modal
    {
      get{ return modal;}
      set{modal = value;}
    }

    [DescriptionAttribute("If a modal form disposes of itself, there will be slight flickering on the screen, to prevent this, set this property to false and call Dispose() when finished with this control.")]
    [CategoryAttribute("Behavior")]
    public bool ModalAutoDispose
    {
      get{ return modalAutoDispose;}
      set{ modalAutoDispose = value;}
    }

    [CategoryAttribute("Appearance")]
    [DescriptionAttribute("Whether the minimize button is displayed in the caption bar of the form.")]
    public bool MinimizeBox
    {
      get{return minimizeBox;}
      set{minimizeBox = value;}
    }
    /// <summary>
    /// Whether to allow words spelt with incorrect case e.g.'africa' instead of 'Africa', this is more relaxed than AllowMixedCase.
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("Whether to allow words spelt with incorrect case, eg. 'africa', instead of 'Africa', this is more relaxed than AllowMixedCase.")]
    public bool AllowAnyCase
    {
      get { return allowAnyCase; }
      set { allowAnyCase = value; }
    }
    [DescriptionAttribute("Whether the form is \'always on top\'.")]
    [CategoryAttribute("Appearance")]
    public bool TopMost
    {
      get{return topMost;}
      set{topMost = value;}
    }
    [CategoryAttribute("Appearance")]
    [DescriptionAttribute("Whether to display the form as a top-level window.")]
    public bool TopLevel
    {
      get{return topLevel;}
      set{topLevel = value;}
    }

    /// <summary>
    /// Gets or sets the icon for the form.
    /// </summary>
    [CategoryAttribute("Appearance")]
    [DescriptionAttribute("Gets or sets the icon for the form.")]
    public Icon Icon
    {
      get{ return icon;}
      set{icon = value;}
    }

    /// <summary>
    /// Whether to ignore URLs and email addresses, (This only works if v2parser is set to true).
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("Whether to ignore URLs and email addresses (requires V2Parser=true).")]
    public bool IgnoreURLsAndEmailAddresses
    {
      get { return ignoreURLsAndEmailAddresses; }
      set { ignoreURLsAndEmailAddresses = value; }
    }
    /// <summary>
    /// Use parser version 2, set this to false for backwards (pre v3.4) compatability. 
    /// </summary>
    [DescriptionAttribute("Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.")]
    [CategoryAttribute("Behavior")]
    public bool V2Parser
    {
      get { return v2Parser; }
      set { v2Parser = value; }
    }

    /// <summary>
    /// Whether to allow words spelt with mixed case, eg MIxEd
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("Whether to allow words spelt with mixed case, eg. MIxEd.")]
    public bool AllowMixedCase
    {
      get { return allowMixedCase; }
      set { allowMixedCase = value; }
    }


    /// <summary>
    /// The TextBoxBase to check.
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("A text component to spell check.")]
    public System.Windows.Forms.TextBoxBase TextBoxBaseToCheck
    {
      get{ return referenceTextBoxBase;}
      set
      {
        // A null value becomes a one-element array holding null, which Check rejects with its
        // explanatory exception.
        System.Windows.Forms.TextBoxBase[] array = {value};

        referenceTextBoxBase = value;
        TextBoxBasesToCheck = array;
        // Switches the single-component getter off, so ThirdPartyTextComponentToCheck returns null
        // after this.
        isChecking3rdParty = false;
      }
    }

    /// <summary>
    /// Gets or sets the owner of this form when displayed as a modal form.
    /// </summary>
    [DescriptionAttribute("Owner of the checker form when it is shown modally")]
    [CategoryAttribute("Behavior")]
    public IWin32Window ModalOwner
    {
      get{ return modalOwner;}
      set{ modalOwner = value;}
    }

    /// <summary> 
    /// The TextBoxBase to check.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public System.Windows.Forms.TextBoxBase[] TextBoxBasesToCheck
    {
      get{ return refComponentsToCheck;}
      set
      {
        if(value != null)
        {
          refComponentsToCheck = value;

          // Each TextBoxBase is wrapped in a proxy at assignment time. Null entries stay null and
          // only fail when Check reaches their index.
          textComponents = new ISpellCheckableTextComponent[(uint)value.Length];
          for(int i=0;i<value.Length;i++)
          {
            if(refComponentsToCheck[i] != null)
              textComponents[i] = new Zallavio.RapidSpell.TextComponentProxy(refComponentsToCheck[i]);
            else
              textComponents[i] = null;
          }
        }
        else
          refComponentsToCheck = null;
      }
    }

    /// <summary>
    /// An array of ISpellcheckableTextComponents to check.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ISpellCheckableTextComponent[] ThirdPartyTextComponentsToCheck
    {
      get{ return textComponents;}
      set
      {
        // A null value is ignored, and isChecking3rdParty is not changed by this setter.
        if(value != null)
          textComponents = value;
      }
    }

    /// <summary>
    /// Releases the resources used by the component
    /// </summary>
    /// <param name="disposing">true if the component is disposing</param>
    protected override void Dispose(bool disposing)
    {
      // The form is disposed whatever the value of disposing.
      if(rs != null)
        rs.Dispose();
      base.Dispose(disposing);
    }

    #endregion

    #region SPELLER OPTION PROPERTIES

    /// <summary>
    /// Whether to use compound word analysis, needed for languages such as German which
    /// allow for compound words.
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.")]
    public bool CheckCompoundWords
    {
      get { return checkCompoundWords; }
      set { checkCompoundWords = value; }
    }

    /// <summary>
    /// Whether to look for joined words in suggestions. eg. myhouse -> my house
    /// </summary>
    [DescriptionAttribute("Whether to look for connected words in suggestions. Eg.myhouse -> my house")]
    [CategoryAttribute("Behavior")]
    public bool SuggestSplitWords
    {
      get { return suggestSplitWords; }
      set { suggestSplitWords = value; }
    }

    /// <summary>
    /// Sets a third party spellcheckable text component
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("A 3rd Party Component that this GUI will spell check.")]
    public ISpellCheckableTextComponent ThirdPartyTextComponentToCheck
    {
      get
      {
        // Returns the first component only when it was assigned through this property's setter.
        if(isChecking3rdParty)
          return textComponents[0];
        else
          return null;
      }
      set
      {
        try
        {
          if( value != null)
          {
            // Replaces any earlier component array with a single entry.
            textComponents = new ISpellCheckableTextComponent[1];
            textComponents[0] = value;
            isChecking3rdParty = true;
          }
        }catch(Exception e)
        {
          System.Windows.Forms.MessageBox.Show(e.Message);
        }
      }
    }

    /// <summary>
    /// Suggestions Method
    /// </summary>
    [DescriptionAttribute("The suggestions algorithm to use.")]
    [CategoryAttribute("Behavior")]
    public SuggestionsMethodType SuggestionsMethod
    {
      get{ return suggestionsMethod;}
      set{ suggestionsMethod = value;}
    }
    
    /// <summary>
    /// The user dictionary, this is editable, optional
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("(Optional) The user dictionary file path, if this file doesn\'t exist it will be created.")]
    public String UserDictionaryFile
    {
      get{ return userDictionaryFile;}
      set{ userDictionaryFile = value;}
    }
    /// <summary>
    /// Whether to split hyphenated words i.e. treat two words stitched with a '-' as separate words
    /// </summary>
    [DescriptionAttribute("Whether to treat hyphenated (-) words as separate words.")]
    [CategoryAttribute("Behavior")]
    public bool SeparateHyphenWords
    {
      get{ return separateHyphenWords;}
      set{separateHyphenWords = value;}
    }
    /// <summary>
    /// The dict file path, this is an optional property to set, needed if a custom dict is used (instead of DLL).
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("(Optional) The file path to the main dictionary .dict file to use.  This should be set if the dictionary DLL should not be used.")]
    public String DictFilePath
    {
      get{ return dictFilePath;}
      set{ dictFilePath = value;}
    }
    /// <summary>
    /// Which type of language to parse
    /// </summary>
    [DescriptionAttribute("The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.")]
    [CategoryAttribute("Behavior")]
    public LanguageType LanguageParser
    {
      get{return languageParser;}
      set{ languageParser = value;}
    }

    /// <summary>
    /// Language of the GUI 
    /// </summary>
    [CategoryAttribute("Appearance")]
    [NotifyParentPropertyAttribute(true)]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    [DescriptionAttribute("The language to show the UI in.")]
    public LanguageType GUILanguage
    {
      get{return guiLanguage;}
      set
      {
        // The old language must be passed before the field is overwritten. Swapping these lines
        // would hand ApplyLanguage the new value twice.
        Texts.ApplyLanguage(value, guiLanguage); // apply Texts change if strings were default
        guiLanguage = value;
      }
    }
    /// <summary>
    /// Whether to ignore XML/HTML tags
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("Whether to ignore XML/HTML tags.  ")]
    public bool IgnoreXML
    {
      get{return ignoreXML;}
      set{ignoreXML = value;}
    }
    /// <summary>
    /// Whether to show the spell check complete dialog box at the end
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("Whether to show the spell check complete dialog box at the end.")]
    public bool ShowFinishedBoxAtEnd
    {
      get{return showFinishedBoxAtEnd;}
      // origShowMessage keeps the assigned value, because Check overwrites showFinishedBoxAtEnd
      // for every component but the last.
      set{ showFinishedBoxAtEnd = value; origShowMessage = value;}
    }
    /// <summary>
    /// Whether the user dictionary should be used when finding suggestions to redefine misspelt words
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("Whether the user dictionary should be used in finding suggestions for misspelt words.")]
    public bool IncludeUserDictionaryInSuggestions
    {
      get { return includeUserDictionaryInSuggestions; }
      set { includeUserDictionaryInSuggestions = value; }
    }

    /// <summary>
    /// Whether to ignore words with capital letters
    /// </summary>
    [CategoryAttribute("Behavior")]
    [DescriptionAttribute("Whether to ignore words with capital letters.")]
    public bool IgnoreCapitalizedWords
    {
      get { return ignoreCapitalizedWords; }
      set { ignoreCapitalizedWords = value; }
    }

    /// <summary>
    /// Gets or sets the starting position of the form when it is first displayed. Must be
    /// set prior to displaying the dialog, (or before calling dialog.Check()).
    /// </summary>
    [DescriptionAttribute("Gets or sets the starting position of the form at run time.")]
    [CategoryAttribute("Appearance")]
    public FormStartPosition StartPosition
    {
      get{return startPosition;}
      set
      {
        startPosition = value;
        startPositionSet = true;
      }
    }

    /// <summary>
    /// Sets or gets a factor that may be used to specify how far 'down' the dictionary the
    /// interface will search when looking for suggestions.
    /// A lower factor will cause less suggestions to be given, but will dramatically increase 
    /// speed. A factor that is too low will result in no suggestions. 
    /// </summary>
    [CategoryAttribute("Advanced")]
    [DescriptionAttribute("Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything.")]
    public int ConsiderationRange
    {
      get{return considerationRange;}
      set{considerationRange= value;}
    }
    /// <summary>
    /// Whether to 'look into' text with hyphens (-), if the word
    /// has hyphens in it and this is true,  the parts of 
    /// the text around the hyphens will be checked individually
    /// </summary>
    [CategoryAttribute("Advanced")]
    [DescriptionAttribute("Whether to \'look into\' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.")]
    public bool LookIntoHyphenatedText
    {
      get{return lookIntoHyphenatedText;}
      set{lookIntoHyphenatedText = value;}
    }

    #endregion

    #region EVENTS

    /// <summary>
    /// Delegate for spell check events
    /// </summary>
    public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e); // the delegate

    /// <summary>
    /// Event fired when spell check starts
    /// </summary>
    [DescriptionAttribute("Fired when spell checking starts.")]
    public event SpellCheckEventHandler SpellCheckStarted;   //listeners register here       

    /// <summary>
    /// Event fired when spell check ends
    /// </summary>
    [DescriptionAttribute("Fired when spell checking ends.")]
    public event SpellCheckEventHandler SpellCheckFinished;   //listeners register here       

    /// <summary>
    /// Delegate for word ignored event
    /// </summary>
    public delegate void WordIgnoredEventHandler(object sender, WordIgnoredEventArgs e); // the delegate

    /// <summary>
    /// Event triggered when a word is ignored or ignoredAll
    /// </summary>
    [DescriptionAttribute("Fired when a word (or all instances of) is ignored.")]
    public event WordIgnoredEventHandler WordIgnored;//listeners register here       
    
    /// <summary>
    /// Delegate for word changed event
    /// </summary>
    public delegate void WordChangedEventHandler(object sender, WordChangedEventArgs e); // the delegate

    /// <summary>
    /// Event triggered when a word is changed or changedAll
    /// </summary>
    [DescriptionAttribute("Fired when a word (or all instances of) is changed.")]
    public event WordChangedEventHandler WordChanged;//listeners register here       
    
    /// <summary>
    /// Deleagte for textbox spell check events
    /// </summary>
    public delegate void TextBoxSpellCheckEventHandler(object sender, TextBoxSpellCheckEventArgs e); // the delegate

    /// <summary>
    /// Event triggered when spell check starts on a textbox (used in multiple textbox checking situations)
    /// </summary>
    [DescriptionAttribute("Fired when spell check starts on a text box (used in multiple text box checking situations).")]
    public event TextBoxSpellCheckEventHandler SpellCheckStartedTextBox;//listeners register here       

    /// <summary>
    /// Event triggered when spell check finishes on a textbox (used in multiple textbox checking situations)
    /// </summary>
    [DescriptionAttribute("Fired when spell check starts on a text box (used in multiple text box checking situations).")]
    public event TextBoxSpellCheckEventHandler SpellCheckFinishedTextBox;//listeners register here       

    /// <summary>
    /// Delegate for word added event
    /// </summary>
    public delegate void WordAddedEventHandler(object sender, WordAddedEventArgs e); // the delegate

    /// <summary>
    /// Event triggered when a word is added to the user dictionary
    /// </summary>
    [DescriptionAttribute("Fired when a word is added to user dictionary.")]
    public event WordAddedEventHandler WordAdded;//listeners register here       

    #endregion

    #region PUBLIC METHODS

    internal object ProxyInvoke(Delegate d)
    {
      // Control.Invoke runs the delegate on the form's UI thread and waits for its result. A
      // missing form or one whose handle is not yet created yields null and nothing runs.
      if(rs as Form != null && ((Form)rs).Created)
        return ((Form)rs).Invoke(d);
      else
        return null;
    }

    /// <summary>
    /// Provides a mechanism to close this checker programmatically 
    /// </summary>
    public void Close()
    {
      // Does nothing if no dialog has been shown yet or it has already been disposed.
      if(rs != null && !rs.IsDisposed)
        rs.Close();
    }

    /// <summary>
    /// Runs the spell checker on the text component(s) in TextBoxBasesToCheck
    /// </summary>
    public void Check()
    {
      // A null entry at the current index stops the run here, including one produced by assigning
      // null to TextBoxBaseToCheck. A component array must have been assigned before Check is
      // first called.
      if(textComponents[cptr] == null)
        throw new Exception("Cannot call RapidSpellDialog.Check() without setting either text " +
                  "component to check (null reference passed). See TextBoxBaseToCheck or " +
                  "ThirdPartyTextComponentToCheck properties.");

      // A live form is reused across the components of one run. Handlers are attached only when a
      // form is created, so each event is forwarded once per form.
      if(rs == null || rs.IsDisposed)
      {
        rs = userInterfaceFormProvider.CreateUserInterfaceForm();
        // The dialog shares this engine instance, so the engine options set further down stay on
        // the engine object after the run.
        rs.CheckerEngine = CheckerEngine;
        rs.Icon = Icon;
        rs.ShowInTaskbar = ShowInTaskbar;
        // The form keeps its own StartPosition unless the property was explicitly assigned.
        if(startPositionSet)
          rs.StartPosition = StartPosition;
        rs.SpellCheckStarted += new RapidSpellGUI.SpellCheckEventHandler(RSListenerStart);
        rs.SpellCheckFinished += new RapidSpellGUI.SpellCheckEventHandler(RSListenerEnd);
        rs.WordIgnored += new RapidSpellGUI.WordIgnoredEventHandler(RSListenerIgnored);
        rs.WordChanged += new RapidSpellGUI.WordChangedEventHandler(RSListenerChanged);
        rs.WordAdded += new RapidSpellGUI.WordAddedEventHandler(RSListenerAdded);
      }

      // Every value other than PhoneticSuggestions selects hashing suggestions.
      if(suggestionsMethod == SuggestionsMethodType.PhoneticSuggestions)
        rs.SetSuggestionsMethod(RapidSpellGUI.PHONETIC_SUGGESTIONS);
      else
        rs.SetSuggestionsMethod(RapidSpellGUI.HASHING_SUGGESTIONS);
      
      rs.WarnDuplicates = WarnDuplicates;

      rs.MinimizeBox = MinimizeBox;
      rs.TopMost = TopMost;
      rs.TopLevel = TopLevel;
      rs.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);
      rs.SetConsiderationRange(considerationRange);
      rs.SetSeparateHyphenWords(separateHyphenWords);
      rs.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);
      rs.LookIntoHyphenatedText = lookIntoHyphenatedText;
      rs.IgnoreXML = ignoreXML;

      // A non-empty path is passed on and null clears the form's path. An empty string leaves the
      // form's current value untouched.
      if(dictFilePath !=null && !dictFilePath.Equals(""))
        rs.DictFilePath = dictFilePath;
      else if(dictFilePath == null)
        rs.DictFilePath = null; 
          
      rs.LanguageParser = languageParser;
      rs.GUILanguage = guiLanguage;

      // Only the last component may show the finished box. The user's choice is kept in
      // origShowMessage because this field is overwritten on every call. Example: with 3
      // components, cptr 0 and 1 give false and cptr 2 restores the setting.
      if(cptr < (textComponents.Length-1))
        showFinishedBoxAtEnd = false;
      else 
        showFinishedBoxAtEnd = origShowMessage;

      rs.SetShowFinishedMessageBox(showFinishedBoxAtEnd);

      // An empty or null path leaves any user dictionary the form already has in place.
      if(userDictionaryFile !=null &&!userDictionaryFile.Equals(""))
        rs.SetUserDictionaryFile(userDictionaryFile);
      rs.CheckerEngine.IgnoreURLsAndEmailAddresses = ignoreURLsAndEmailAddresses;
      rs.CheckerEngine.V2Parser = v2Parser;
      rs.CheckerEngine.AllowAnyCase = allowAnyCase;
      rs.CheckerEngine.AllowMixedCase = allowMixedCase;
      rs.CheckCompoundWords = checkCompoundWords;
      rs.SuggestSplitWords = suggestSplitWords;
      rs.IgnoreWordsWithDigits = IgnoreWordsWithDigits;
      rs.ModalMode = Modal;
      rs.ModalOwner = modalOwner;
      rs.ControlBox = ControlBox;
      rs.ModalAutoDispose = ModalAutoDispose;


      // Each appearance value is pushed only if its property was assigned. Otherwise the form
      // keeps its own default, even where the field's initial value would match.
      if(formBorderStyleSet)
        rs.FormBorderStyle = FormBorderStyle;
      if(backColorSet)
        rs.BackColor = BackColor;
      if(foreColorSet)
        rs.ForeColor = ForeColor;
      if(sizeGripStyleSet)
        rs.SizeGripStyle = SizeGripStyle;

      rs.QueryTextBoxMultiline = QueryTextBoxMultiline;

      // A null MdiParent is not pushed, so a reused form keeps its existing MDI parent.
      if(MdiParent != null)
        rs.MdiParent = MdiParent;

      rs.Load += new EventHandler(CheckerLoaded);

      // apply cosmetic changes to user interface
      Texts.ApplyToRSGUI(rs);

      // Every component but the last keeps the form alive so the next Check reuses it. Example:
      // with 3 components, cptr 0 and 1 give false and cptr 2 gives true. A single component
      // always gives true.
      if(textComponents.Length>1 && cptr!= (textComponents.Length-1))
        rs.DisposeAtEnd = false;
      else
        rs.DisposeAtEnd = true;

      // Raised for every component, including ones whose dialog is skipped, with the zero-based
      // index of that component.
      if(SpellCheckStartedTextBox != null)
        SpellCheckStartedTextBox(this, new TextBoxSpellCheckEventArgs(cptr));

      guiSkipped = false;
      // With AlwaysShowDialog false the text is checked twice: once here by the engine to decide
      // whether to open the dialog, and again by the dialog.
      if(AlwaysShowDialog) // if showing every time, check the text box
        rs.Check(textComponents[cptr]);
      else if(errorsInTextBox(textComponents[cptr], rs.CheckerEngine))
        rs.Check(textComponents[cptr]);
      else // if no errors in text box, just pretend it started and ended.
      {
        // Tells RSListenerEnd to move on to the next component even if the form reports Cancelled.
        guiSkipped = true;

        if(showFinishedBoxAtEnd)
          System.Windows.Forms.MessageBox.Show(
            CultureText.Get(Texts.CheckCompletePopUpText,guiLanguage),
            CultureText.Get(Texts.CheckCompletePopUpTitle, guiLanguage), 
            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        // The form is removed only at the last component, and only if it is still showing from an
        // earlier component.
        if(rs.DisposeAtEnd && rs.Visible)
          rs.Remove();
        // Raises the end event by hand so cptr advances and the events fire as if the dialog had
        // run and closed.
        RSListenerEnd(this, new SpellCheckEventArgs(false));
      }
    }

    /// <summary>
    /// Returns true as soon as the engine reports at least one bad word. The engine is left holding
    /// this text.
    /// </summary>
    private bool errorsInTextBox(ISpellCheckableTextComponent textComponent, ICheckerEngine engine)
    {
      engine.Check(textComponent.Text);
      if(engine.NextBadWord()==null)
        return false;
      return true;
    }

    #endregion

    private void CheckerLoaded(object sender, EventArgs e)
    {
      // The dialog's Location is applied only when no start position was assigned or the assigned
      // one is Manual. Otherwise the form's StartPosition decides where it opens.
      if(!startPositionSet || StartPosition == FormStartPosition.Manual)
      {
        if(guiLoc.X != -1 && guiLoc.Y != -1)
        {
          rs.Location = guiLoc;
        }else
        {
          rs.Location = Location;
        }
      }
    }

    /// <summary>
    /// Event listener for Spell check Start event, fires ones of its own
    /// </summary>
    /// <param name="sender">The object firing the event</param>
    /// <param name="e">Event data</param>
    private void RSListenerStart(object sender, SpellCheckEventArgs e)
    {
      if(SpellCheckStarted != null)
        SpellCheckStarted(this, e);
    }

    /// <summary>
    /// Event listener for Spell check End event, fires ones of its own
    /// </summary>
    /// <param name="sender">The object firing the event</param>
    /// <param name="e">Event data</param>
    private void RSListenerEnd(object sender, SpellCheckEventArgs e)
    {
      // Saved so the next component's dialog can reopen where the user left it (see
      // CheckerLoaded).
      guiLoc = rs.Location;
      if(SpellCheckFinishedTextBox != null)
        SpellCheckFinishedTextBox(this, new TextBoxSpellCheckEventArgs(cptr));
      // cptr moves to the next component before the check below, so on return from the last one it
      // equals textComponents.Length and the run ends.
      cptr++;
      if(cptr < textComponents.Length)
      {
        // A user cancel stops the remaining components. A component whose dialog was skipped for
        // having no errors always continues, whatever Cancelled holds from earlier.
        if(!rs.Cancelled || guiSkipped)
        {
          // Continues the run recursively from inside the end event. Each skipped component adds a
          // level of Check and RSListenerEnd calls to the stack until a dialog is actually shown.
          Check();
          return;
        }
      }
        
      // Reset before SpellCheckFinished is raised, so a handler that calls Check again starts from
      // the first component.
      cptr=0;
        
        
      if(SpellCheckFinished != null)
        SpellCheckFinished(this, e);
        
    }

    /// <summary>
    /// Event listener for word ignoreed event, fires ones of its own
    /// </summary>
    /// <param name="sender">The object firing the event</param>
    /// <param name="e">Event data</param>
    private void RSListenerIgnored(object sender, WordIgnoredEventArgs e)
    {
      // The ignore, change and add events pass on the form as sender, while the start and end
      // events pass this component.
      if(WordIgnored != null)
        WordIgnored(sender, e);
    }
      
    /// <summary>
    /// Event listener for word changed event, fires ones of its own
    /// </summary>
    /// <param name="sender">The object firing the event</param>
    /// <param name="e">Event data</param>
    private void RSListenerChanged(object sender, WordChangedEventArgs e)
    {
      if(WordChanged != null)
        WordChanged(sender, e);
    }

    /// <summary>
    /// Event listener for word added event, fires ones of its own
    /// </summary>
    /// <param name="sender">The object firing the event</param>
    /// <param name="e">Event data</param>
    private void RSListenerAdded(object sender, WordAddedEventArgs e)
    {
      if(WordAdded != null)
        WordAdded(sender, e);
    }

    /// <summary>
    /// Set when the dialog was not opened for the current component because its text had no errors.
    /// </summary>
    private bool guiSkipped;

	/// <summary>
	/// Standard user interface.
	/// </summary>
	private class DefaultUserInterfaceFormProvider : IUserInterfaceFormProvider
	{
		/// <summary>
		/// Called by Check only when there is no live form, so one run uses one form.
		/// </summary>
		public IUserInterfaceForm CreateUserInterfaceForm()
		{
			return new Zallavio.RapidSpell.RapidSpellGUI();
		}
	}
  }
}
