namespace Zallavio.RapidSpell
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing;
	
	/// <summary>
	/// This class is a .NET Component that uses the checker engine to provide a full User Interface suitable for spell checking, it also keeps track of user preferences.
	/// </summary>
	[DesignerAttribute(typeof(System.ComponentModel.Design.ComponentDesigner))]
	[ToolboxBitmap(typeof(Bitmap))]
	[ToolboxItem(true)]
	[DesignTimeVisible(true)]	
	public class RapidSpellDialog : Component
	{
		
		
		
		/// <summary>
		/// The dialog form, created in Check through UserInterfaceFormProvider and reused for every
		/// component until it is disposed.
		/// </summary>
		private IUserInterfaceForm rs;
		private ICheckerEngine theSpellChecker;
		/// <summary>
		/// The spell checker engine to use.  
		/// By default this will return an instance of the empty dictionary checker engine class RapidSpellChecker.  To actually implement spell checking you should replace this with your Dictionary .NET assemblies checker engine class.
		/// </summary>
		public ICheckerEngine CheckerEngine
		{
			get
			{
				// Created on first read; the setter ignores null, so this getter never returns
				// null.
				if(theSpellChecker==null)theSpellChecker = new RapidSpellChecker();
				return theSpellChecker;
			}
			set
			{
				if(value!=null)theSpellChecker=value;
			}
		}
	
		
		private LanguageType guiLanguage;
		/// <summary>
		/// The language to show the UI in.
		/// </summary>
		[RefreshProperties(RefreshProperties.All),NotifyParentProperty(true), Category("Appearance"), Description("The language to show the UI in.")]
		public LanguageType GUILanguage
		{
			set
			{
				// ApplyLanguage receives both the new and the current language, so it must run
				// before the field is overwritten.
				Texts.ApplyLanguage(value, guiLanguage);				
				guiLanguage = value;
			}get{return guiLanguage;}
		}

		private LanguageType languageParser;
		/// <summary>
		/// The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.
		/// </summary>
		[Category("Behavior"), Description("The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.")]
		public LanguageType LanguageParser
		{
			get{return languageParser;}
			set{languageParser=value;}
		}

		private System.Windows.Forms.TextBoxBase referenceTextBoxBase;
		/// <summary>
		/// A text component to spell check.
		/// </summary>
		[Category("Behavior"), Description("A text component to spell check.")]
		public System.Windows.Forms.TextBoxBase TextBoxBaseToCheck
		{
			get{return referenceTextBoxBase;}
			set
			{				
				// A single box is stored as a one-element list; a null value gives a list whose
				// only slot is null, which Check rejects. The third-party flag is cleared so
				// ThirdPartyTextComponentToCheck returns null.
				TextBoxBase[] txts = new TextBoxBase[1];
				txts[0]=value;
				referenceTextBoxBase=value;
				TextBoxBasesToCheck=txts;
				isChecking3rdParty=false;
			}
		}
	
		private SuggestionsMethodType suggestionsMethod;
		/// <summary>
		/// The suggestions algorithm to use.
		/// </summary>
		[Category("Behavior"), Description("The suggestions algorithm to use.")]
		public SuggestionsMethodType SuggestionsMethod
		{
			get{return suggestionsMethod;}
			set{suggestionsMethod=value;}
		}
	
		private string userDictionaryFile;
		/// <summary>
		/// (Optional) The user dictionary file path, if this file doesn't exist it will be created.
		/// </summary>
		[Category("Behavior"), Description("(Optional) The user dictionary file path, if this file doesn't exist it will be created.")]
		public string UserDictionaryFile
		{
			get{return userDictionaryFile;}
			set{userDictionaryFile=value;}
		}
	
		private string dictFilePath;
		/// <summary>
		/// (Optional) The file path to the main dictionary .dict file to use.  This should be set if the dictionary DLL should not be used.
		/// </summary>
		[Category("Behavior"), Description("(Optional) The file path to the main dictionary .dict file to use.  This should be set if the dictionary DLL should not be used.")]
		public string DictFilePath
		{
			get{return dictFilePath;}
			set{dictFilePath=value;}
		}
	
		private bool separateHyphenWords;
		/// <summary>
		/// Whether to treat hyphenated (-) words as separate words.
		/// </summary>
		[Category("Behavior"), Description("Whether to treat hyphenated (-) words as separate words.")]
		public bool SeparateHyphenWords
		{
			get{return separateHyphenWords;}
			set{separateHyphenWords=value;}
		}
		
		private bool ignoreXML;
		/// <summary>
		/// Whether to ignore XML/HTML tags.  
		/// </summary>
		[Category("Behavior"), Description("Whether to ignore XML/HTML tags.  ")]
		public bool IgnoreXML
		{
			get{return ignoreXML;}
			set{ignoreXML=value;}
		}
		
		private bool showFinishedBoxAtEnd;
		/// <summary>
		/// Whether to show the spell check complete dialog box at the end.
		/// </summary>
		[Category("Behavior"), Description("Whether to show the spell check complete dialog box at the end.")]
		public bool ShowFinishedBoxAtEnd
		{
			get{return showFinishedBoxAtEnd;}
			// origShowMessage keeps the caller's choice, because Check overwrites
			// showFinishedBoxAtEnd for each component of a multi-component run.
			set{showFinishedBoxAtEnd=value; origShowMessage=value;}
		}
	
		private bool includeUserDictionaryInSuggestions;
		/// <summary>
		/// Whether the user dictionary should be used in finding suggestions for misspelt words.
		/// </summary>
		[Category("Behavior"), Description("Whether the user dictionary should be used in finding suggestions for misspelt words.")]
		public bool IncludeUserDictionaryInSuggestions
		{
			get{return includeUserDictionaryInSuggestions;}
			set{includeUserDictionaryInSuggestions=value;}
		}

		private bool ignoreCapitalizedWords;
		/// <summary>
		/// Whether to ignore words with capital letters.
		/// </summary>
		[Category("Behavior"), Description("Whether to ignore words with capital letters.")]
		public bool IgnoreCapitalizedWords
		{
			get{return ignoreCapitalizedWords;}
			set{ignoreCapitalizedWords=value;}
		}

		private int considerationRange;
		/// <summary>
		/// Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything.
		/// </summary>
		[Category("Advanced"), Description("Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything.")]
		public int ConsiderationRange
		{
			get{return considerationRange;}
			set{considerationRange=value;}
		}

		private bool lookIntoHyphenatedText;
		/// <summary>
		/// Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.
		/// </summary>
		[Category("Advanced"), Description("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.")]
		public bool LookIntoHyphenatedText
		{
			get{return lookIntoHyphenatedText;}
			set{lookIntoHyphenatedText=value;}
		}
		
		private bool modal;
		/// <summary>
		/// Whether the spell checker will run modally. (Modal operation blocks the parent form).
		/// </summary>
		[Category("Behavior"), Description("Whether the spell checker will run modally. (Modal operation blocks the parent form).")]
		public bool Modal
		{
			get{return modal;}
			set{modal=value;}
		}

		private bool warnDuplicates;
		/// <summary>
		/// Whether to show duplicate words as errors (eg. 'this is is an error').
		/// </summary>
		[Category("Behavior"), Description("Whether to show duplicate words as errors (eg. 'this is is an error').")]
		public bool WarnDuplicates
		{
			get{return warnDuplicates;}
			set{warnDuplicates=value;}
		}

		private bool ignoreURLsAndEmailAddresses;
		/// <summary>
		/// Whether to ignore URLs and email addresses (requires V2Parser=true).
		/// </summary>
		[Category("Behavior"), Description("Whether to ignore URLs and email addresses (requires V2Parser=true).")]
		public bool IgnoreURLsAndEmailAddresses
		{
			get{return ignoreURLsAndEmailAddresses;}
			set{ignoreURLsAndEmailAddresses=value;}
		}

		private bool v2Parser;
		/// <summary>
		/// Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.
		/// </summary>
		[Category("Behavior"), Description("Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.")]
		public bool V2Parser
		{
			get{return v2Parser;}
			set{v2Parser=value;}
		}

		private bool allowMixedCase;
		/// <summary>
		/// Whether to allow words spelt with mixed case, eg. MIxEd.
		/// </summary>
		[Category("Behavior"), Description("Whether to allow words spelt with mixed case, eg. MIxEd.")]
		public bool AllowMixedCase
		{
			get{return allowMixedCase;}
			set{allowMixedCase=value;}
		}
	
		private bool minimizeBox;
		/// <summary>
		/// Whether the minimize button is displayed in the caption bar of the form.
		/// </summary>
		[Category("Appearance"), Description("Whether the minimize button is displayed in the caption bar of the form.")]
		public bool MinimizeBox
		{
			get{return minimizeBox;}
			set{minimizeBox=value;}
		}

		private bool topMost;
		/// <summary>
		/// Whether the form is 'always on top'.
		/// </summary>
		[Category("Appearance"), Description("Whether the form is 'always on top'.")]
		public bool TopMost
		{
			get{return topMost;}
			set{topMost=value;}
		} 

		private bool topLevel;
		/// <summary>
		/// Whether to display the form as a top-level window.
		/// </summary>
		[Category("Appearance"), Description("Whether to display the form as a top-level window.")]
		public bool TopLevel
		{
			get{return topLevel;}
			set{topLevel=value;}
		} 

		private bool queryTextBoxMultiline;
		/// <summary>
		/// Whether 'not in dictionary' text box is multiline or single line.
		/// </summary>
		[Category("Appearance"), Description("Whether 'not in dictionary' text box is multiline or single line.")]
		public bool QueryTextBoxMultiline
		{
			get{return queryTextBoxMultiline;}
			set{queryTextBoxMultiline=value;}
		} 

		private System.Windows.Forms.Form mdiParent;
		/// <summary>
		/// Gets or sets the current multiple document interface (MDI) parent form of this form.
		/// </summary>
		[Category("Appearance"), Description("Gets or sets the current multiple document interface (MDI) parent form of this form.")]
		public System.Windows.Forms.Form MdiParent
		{
			get{return mdiParent;}
			set{mdiParent=value;}
		}

		private System.Drawing.Icon icon;
		/// <summary>
		///Gets or sets the icon for the form.
		/// </summary>
		[Category("Appearance"), Description("Gets or sets the icon for the form.")]
		public System.Drawing.Icon Icon
		{
			get{return icon;}
			set{icon=value;}
		}

		private bool showInTaskBar;
		/// <summary>
		/// Gets or sets a value indicating whether the form is displayed in the Windows taskbar.
		/// </summary>
		[Category("Appearance"), Description("Gets or sets a value indicating whether the form is displayed in the Windows taskbar.")]
		public bool ShowInTaskbar
		{
			get{return showInTaskBar;}
			set{showInTaskBar=value;}
		}

		private System.Windows.Forms.Control parent;
		[Browsable(false)]
		public System.Windows.Forms.Control Parent
		{
			get{return parent;}
			set{parent=value;}
		}

		/// <summary>
		/// Defaults to DefaultUserInterfaceFormProvider; Check creates the form through it.
		/// </summary>
		private IUserInterfaceFormProvider userInterfaceFormProvider = new DefaultUserInterfaceFormProvider();

		[Browsable(false)]
		public IUserInterfaceFormProvider UserInterfaceFormProvider
		{
			get
			{
				return userInterfaceFormProvider;
			}
			set
			{
				userInterfaceFormProvider = value;
			}
		}

		private class DefaultUserInterfaceFormProvider : IUserInterfaceFormProvider
		{
			public IUserInterfaceForm CreateUserInterfaceForm()
			{
				return new RapidSpellGUI();
			}
		}


		public void Close()
		{
			// Does nothing if no form exists yet or it has already been disposed.
			if(rs!=null && !rs.IsDisposed) 
			{
				rs.Close();
			}
		}
	

		/// <summary>
		/// Causes the checker to begin. If Modal=true, then when this function returns it means that the checker
		/// has been closed. Use the SpellCheckFinished event instead for the non-modal case, as the function will 
		/// return immediately.
		/// </summary>
		public void Check()
		{
            // A component list must have been set: cptr indexes it, and a null slot at the current
            // position raises this exception.
            if (textComponents[cptr] == null) throw new Exception("Cannot call RapidSpellDialog.Check() without setting either text component to check (null reference passed). See TextBoxBaseToCheck or ThirdPartyTextComponentToCheck properties.");

			// The form and its event subscriptions are created once and reused for the following
			// components, until the form is disposed.
			if(rs==null || rs.IsDisposed)
			{
				rs=UserInterfaceFormProvider.CreateUserInterfaceForm();
				// The engine is handed over only here, so replacing CheckerEngine later does not
				// reach a form that already exists.
				rs.CheckerEngine=CheckerEngine;
				rs.Icon=Icon;
				rs.ShowInTaskbar=ShowInTaskbar;
				rs.SpellCheckStarted+=new Zallavio.RapidSpell.RapidSpellGUI.SpellCheckEventHandler(this.RSListenerStart);
				rs.SpellCheckFinished+=new Zallavio.RapidSpell.RapidSpellGUI.SpellCheckEventHandler(this.RSListenerEnd);
				rs.WordIgnored+=new Zallavio.RapidSpell.RapidSpellGUI.WordIgnoredEventHandler(this.RSListenerIgnored);
				rs.WordChanged+=new Zallavio.RapidSpell.RapidSpellGUI.WordChangedEventHandler(this.RSListenerChanged);
				rs.WordAdded+=new Zallavio.RapidSpell.RapidSpellGUI.WordAddedEventHandler(this.RSListenerAdded);	
			}
			// All options are copied into the form on every call, so changes made between checks
			// take effect on the next component.
			if(SuggestionsMethod==SuggestionsMethodType.PhoneticSuggestions)
				rs.SetSuggestionsMethod(RapidSpellGUI.PHONETIC_SUGGESTIONS);
			else
				rs.SetSuggestionsMethod(RapidSpellGUI.HASHING_SUGGESTIONS);
			rs.WarnDuplicates=WarnDuplicates;
			rs.MinimizeBox=MinimizeBox;
			rs.TopMost=TopMost;
			rs.TopLevel=TopLevel;			
			rs.Parent=Parent;
			rs.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);
			rs.SetConsiderationRange(considerationRange);
			rs.SetSeparateHyphenWords(separateHyphenWords);
			rs.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);
			rs.LookIntoHyphenatedText=lookIntoHyphenatedText;
			rs.IgnoreXML=ignoreXML;
			// An empty path leaves the form's setting as it was; null clears it.
			if(dictFilePath!=null && !dictFilePath.Equals("")) rs.DictFilePath=dictFilePath;
			else if(dictFilePath==null)rs.DictFilePath=null;
			rs.LanguageParser=languageParser;
			rs.GUILanguage=guiLanguage;

			// The completion box is shown only after the last component. Example: with 3
			// components, cptr 0 and 1 suppress it and cptr 2 restores the caller's
			// ShowFinishedBoxAtEnd.
			if(cptr<textComponents.Length-1)showFinishedBoxAtEnd=false;
			else showFinishedBoxAtEnd=origShowMessage;

			rs.SetShowFinishedMessageBox(showFinishedBoxAtEnd);
			if(userDictionaryFile!=null && !userDictionaryFile.Equals(""))
				rs.SetUserDictionaryFile(userDictionaryFile);
			rs.CheckerEngine.IgnoreURLsAndEmailAddresses=ignoreURLsAndEmailAddresses;
			rs.CheckerEngine.V2Parser=v2Parser;
			rs.CheckerEngine.AllowMixedCase=allowMixedCase;
			rs.CheckCompoundWords=checkCompoundWords;
			rs.SuggestSplitWords=suggestSplitWords;
			rs.IgnoreWordsWithDigits=IgnoreWordsWithDigits;
			rs.ModalMode=Modal;
			rs.ModalOwner=modalOwner;
			rs.QueryTextBoxMultiline=QueryTextBoxMultiline;
			if(MdiParent!=null)rs.MdiParent=MdiParent;
			rs.Load+=new EventHandler(CheckerLoaded);
			
			Texts.ApplyToRSGUI(rs);
			// Every component but the last keeps the form alive so the next Check reuses it; a
			// single component, or the last one, disposes it at the end.
			if(textComponents.Length>1 && cptr!=textComponents.Length-1)
				rs.DisposeAtEnd=false;
			else
				rs.DisposeAtEnd=true;
			// Carries the index of the component about to be checked.
			if(this.SpellCheckStartedTextBox!=null)this.SpellCheckStartedTextBox(this,new Zallavio.RapidSpell.Event.TextBoxSpellCheckEventArgs(cptr));

			// With AlwaysShowDialog false the text is pre-checked; a clean component never opens
			// the dialog and instead goes straight to RSListenerEnd, which advances to the next
			// one. Clean components are thus chained by recursion through Check and RSListenerEnd.
			if(AlwaysShowDialog)
				rs.Check(textComponents[cptr]);
			else if(errorsInTextBox(textComponents[cptr], rs.CheckerEngine))
				rs.Check(textComponents[cptr]);
			else
			{
				if(showFinishedBoxAtEnd)
					MessageBox.Show(CultureText.Get(Texts.CheckCompletePopUpText,guiLanguage),CultureText.Get(Texts.CheckCompletePopUpTitle,guiLanguage),MessageBoxButtons.OK,MessageBoxIcon.Information);
				// On the last component a form left open by an earlier one is removed, since the
				// dialog is not shown for this one.
				if(rs.DisposeAtEnd && rs.Visible)rs.Remove();
				RSListenerEnd(this,new Zallavio.RapidSpell.Event.SpellCheckEventArgs(false));
			}
		}

		private bool errorsInTextBox(ISpellCheckableTextComponent textComponent, ICheckerEngine engine)
		{
			// Runs the whole text through the engine; one bad word is enough to open the dialog.
			engine.Check(textComponent.Text);
			if(engine.NextBadWord()==null)
				return false;
			else
				return true;
		}

		private void CheckerLoaded(object sender, EventArgs e)
		{			
			// (-1,-1) means no check has finished yet, so the first opening uses Location; later
			// openings reuse the position saved in RSListenerEnd.
			if(guiLoc.X!=-1 && guiLoc.Y!=-1)
				rs.Location=guiLoc;
			else
				rs.Location=Location;
		}

		//location of dialog the first time it is opened
		private Point dialogLocation;
		[Category("Appearance"), Description("Where to position dialog the first time it is opened.")]
		public Point Location
		{
			set{dialogLocation=value;}
			get{return dialogLocation;}
		}


		/// <summary>
		/// Position of the form at the end of the last completed component; (-1,-1) until then.
		/// </summary>
		Point guiLoc = new Point(-1,-1);

		System.Windows.Forms.TextBoxBase[] refComponentsToCheck;
		/// <summary>
		/// The list Check walks. Filled by TextBoxBasesToCheck, TextBoxBaseToCheck or the
		/// third-party setters; each later assignment replaces it.
		/// </summary>
		ISpellCheckableTextComponent[] textComponents;

		[Category("Behavior"), Description("Whether to show dialog even when there are no errors in the text box. If set to false causes a spell check before opening the dialog, if there are no errors a message box appears instead of the dialog.")]
		public bool AlwaysShowDialog
		{
			get{return alwaysShowDialog;}
			set{alwaysShowDialog=value;}
		}
		bool alwaysShowDialog;

		/// <summary>
		/// The text components to spell check.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public System.Windows.Forms.TextBoxBase[] TextBoxBasesToCheck
		{
			get{return refComponentsToCheck;}
			set
			{
				// A null value clears the box array but keeps the wrapped list from before. Null
				// entries stay null, so Check throws when cptr reaches one.
				if(value!=null)
				{
					refComponentsToCheck=value;
					textComponents = new ISpellCheckableTextComponent[value.Length];
					for(int i=0; i< value.Length; i++)
					{
						if(refComponentsToCheck[i]!=null)
							textComponents[i] = new TextComponentProxy(refComponentsToCheck[i]);
						else textComponents[i]=null;
					}
				}
				else refComponentsToCheck=null;
			}
		}

		bool ignoreWordsWithDigits;
		[Category("Behavior"), Description("Whether to ignore words with numbers in them (eg. A10 or 7-11).")]
		public bool IgnoreWordsWithDigits
		{
			get{return ignoreWordsWithDigits;}
			set{ignoreWordsWithDigits=value;}
		}

		System.Windows.Forms.IWin32Window modalOwner;
		/// <summary>
		/// Owner of the checker form when it is shown modally
		/// </summary>
		[Category("Behavior"), Description("Owner of the checker form when it is shown modally")]
		public System.Windows.Forms.IWin32Window ModalOwner
		{
			get{return modalOwner;}
			set{modalOwner=value;}
		}


		bool checkCompoundWords;
		[Category("Behavior"), Description("Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.")]
		public bool CheckCompoundWords
		{
			set{checkCompoundWords=value;}
			get{return checkCompoundWords;}
		}


		bool suggestSplitWords;
		[Category("Behavior"), Description("Whether to look for connected words in suggestions. Eg.myhouse -> my house")]
		public bool SuggestSplitWords
		{
			set{suggestSplitWords=value;}
			get{return suggestSplitWords;}
		}



		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ISpellCheckableTextComponent[] ThirdPartyTextComponentsToCheck
		{
			get{return textComponents;}
			// Null is ignored, and the third-party flag is not set here.
			set{if(value!=null)textComponents=value;}
		}

		bool isChecking3rdParty;
		/// <summary>
		/// A 3rd Party Component that this GUI will spell check.
		/// </summary>
		[Category("Behavior"), Description("A 3rd Party Component that this GUI will spell check.")]
		public ISpellCheckableTextComponent ThirdPartyTextComponentToCheck
		{
			// Returns the first component only when it was set through this property; after
			// TextBoxBaseToCheck it returns null.
			get{if(isChecking3rdParty)return textComponents[0];return null;}
			set
			{
				try
				{
					// Null leaves the current list untouched.
					if(value!=null)
					{
						this.textComponents = new ISpellCheckableTextComponent[1];
						textComponents[0] = value;
						isChecking3rdParty=true;
					}
				}catch(Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
		}

		/// <summary>
		/// cptr is the index of the component being checked; it returns to 0 after the last one or
		/// a cancel. origShowMessage is the caller's ShowFinishedBoxAtEnd.
		/// </summary>
		int cptr;
		bool origShowMessage;


		public delegate void WordAddedEventHandler(object sender, Zallavio.RapidSpell.Event.WordAddedEventArgs e);
		/// <summary>
		/// Fired when a word is added to user dictionary.
		/// </summary>
		[Description("Fired when a word is added to user dictionary.")]
		public event WordAddedEventHandler WordAdded;

		public delegate void SpellCheckEventHandler(object sender,Zallavio.RapidSpell.Event.SpellCheckEventArgs e);
		
		/// <summary>
		/// Fired when spell checking starts.
		/// </summary>
		[Description("Fired when spell checking starts.")]
		public event SpellCheckEventHandler SpellCheckStarted;
		
		/// <summary>
		/// Fired when spell checking ends.
		/// </summary>
		[Description("Fired when spell checking ends.")]
		public event SpellCheckEventHandler SpellCheckFinished;



		public delegate void WordIgnoredEventHandler(object sender, Zallavio.RapidSpell.Event.WordIgnoredEventArgs e);
		/// <summary>
		/// Fired when a word (or all instances of) is ignored.
		/// </summary>
		[Description("Fired when a word (or all instances of) is ignored.")]
		public event WordIgnoredEventHandler WordIgnored;

		public delegate void WordChangedEventHandler(object sender, Zallavio.RapidSpell.Event.WordChangedEventArgs e);
		/// <summary>
		/// Fired when a word (or all instances of) is changed.
		/// </summary>
		[Description("Fired when a word (or all instances of) is changed.")]
		public event WordChangedEventHandler WordChanged;



		public delegate void TextBoxSpellCheckEventHandler(object sender,Zallavio.RapidSpell.Event.TextBoxSpellCheckEventArgs e);
		/// <summary>
		/// Fired when spell check starts on a text box (used in multiple text box checking situations).
		/// </summary>
		[Description("Fired when spell check starts on a text box (used in multiple text box checking situations).")]
		public event TextBoxSpellCheckEventHandler SpellCheckStartedTextBox;

		/// <summary>
		/// Fired when spell check finishes on a text box (used in multiple text box checking situations).
		/// </summary>
		[Description("Fired when spell check starts on a text box (used in multiple text box checking situations).")]
		public event TextBoxSpellCheckEventHandler SpellCheckFinishedTextBox;
		
		private DialogTexts texts;
		/// <summary>
		/// The UI texts.
		/// </summary>
		[Category("Appearance"), Description("The UI texts."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DialogTexts Texts
		{
			get{return texts;}
			set{texts=value;}
		}
		
		internal object ProxyInvoke(System.Delegate d)
		{
			// Invoke runs d on the form's UI thread and blocks the caller until it returns.
			// Without a created Form, d is not run and null is returned.
			if(rs is System.Windows.Forms.Form && ((System.Windows.Forms.Form)rs).Created)
				return ((Control)rs).Invoke(d);
			return null;
		}
			
		
		private void RSListenerStart(object sender, Zallavio.RapidSpell.Event.SpellCheckEventArgs e)
		{
			// fire SpellCheckStarted event
			if(SpellCheckStarted!=null)SpellCheckStarted(this,e);
		}
		
		
		private void RSListenerEnd(object sender, Zallavio.RapidSpell.Event.SpellCheckEventArgs e)
		{			
			// Saved so the next opening of the dialog appears where the user left it.
			guiLoc = rs.Location;	

			// Fired with the index of the component just finished, before cptr moves on.
			if(SpellCheckFinishedTextBox!=null)SpellCheckFinishedTextBox(this, new Zallavio.RapidSpell.Event.TextBoxSpellCheckEventArgs(cptr));

			// Advance to the next component unless the user cancelled; a cancel skips the rest and
			// fires SpellCheckFinished right away.
			cptr++;			
			if(cptr<textComponents.Length && !rs.Cancelled)
			{
				Check();
			}
			else
			{
				cptr=0; // reset ctr
				// fire events
				if(SpellCheckFinished!=null)
					SpellCheckFinished(this,e);
			}
		}
		

		private void RSListenerIgnored(object sender, Zallavio.RapidSpell.Event.WordIgnoredEventArgs e)
		{	
			// Forwards the form as sender, not this component.
			if(WordIgnored!=null)WordIgnored(sender,e);
	}
		private void RSListenerChanged(object sender, Zallavio.RapidSpell.Event.WordChangedEventArgs e)
		{
			if(WordChanged!=null)WordChanged(sender,e);
		}
		private void RSListenerAdded(object sender, Zallavio.RapidSpell.Event.WordAddedEventArgs e)
		{
			if(WordAdded!=null)WordAdded(sender,e);
		}
	}
}
