/*
 * Attaches spell checking to one or more IAYTTextBox controls and re-checks only the part of the
 * text around each edit, drawing underlines through each box's TextBoxUtilityAdapter. The check()
 * method collects the boxes, which come from a single TextComponent, a TextComponents array or
 * every IAYTTextBox found under a container. It then builds parallel arrays of adapters and
 * last-checked texts and hooks focus, key, mouse, text-change and context-menu events. An edit
 * flows into scanChange, which diffs the text against the last checked copy in IdentifyChange,
 * widens the range to word boundaries in AdjustAroundWords and passes the substring to
 * CheckNewText for the shared RapidSpellChecker. A right click builds suggestion items through a
 * context-menu manager, and choosing one adds, ignores or replaces the word before a full
 * re-check. Most methods read and write a set of "current component" fields, so ForceCheckAll and
 * OnFocus swap those fields in and out.
 */
using System;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Zallavio.RapidSpell.Event;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Component that adds facilities to Windows Forms applications for spell checking textboxes and similar Windows Forms controls as the user types / modifies text.
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(System.Drawing.Bitmap))]
	[System.ComponentModel.Designer(typeof(System.ComponentModel.Design.ComponentDesigner))]	
    [ToolboxItem(true)]
    [LicenseProvider(typeof(KLicenseProvider))]
    [DesignTimeVisible(true)]
	public class RapidSpellAsYouType : Component
	{
        /// <summary>
        /// Create a RapidSpellAsYouType component.
        /// </summary>
        public RapidSpellAsYouType()
        {
            try
            {
                // License validation runs at construction; a LicenseException is caught here, so
                // construction continues either way.
                LicenseManager.Validate(typeof(RapidSpellAsYouType), this);
            }
            catch (LicenseException) { }
            // Subscribing to its own Disposed event makes OnDisposed run on disposal, so it can
            // detach the handlers this component placed on the boxes and adapters.
            Disposed += new EventHandler(OnDisposed);
        }

		/// <summary>
		/// Create a RapidSpellAsYouType component.
		/// </summary>
		public RapidSpellAsYouType(IContainer container)
		{
            try
            {
                LicenseManager.Validate(typeof(RapidSpellAsYouType), this);
            }
            catch (LicenseException) { }
			// Adding itself to the container ties this component's disposal to the container's,
			// and that disposal in turn runs OnDisposed.
			container.Add(this);

            Disposed += new EventHandler(OnDisposed);
		}

        /// <summary>
        /// Walks theTextComponents and tbUtilityAdapters by the same index, so the two arrays must
        /// be parallel. Each step detaches the handlers and calls Finish on the adapter. Any
        /// exception is written to the console rather than rethrown, and the finally block clears
        /// the references regardless. Because the RapidSpellChecker getter creates a checker
        /// whenever its field is null, reading that property after disposal yields a new checker,
        /// not null.
        /// </summary>
        private void OnDisposed(object s, EventArgs e)
        {
            try
            {
                //Cleanup in case object isn't garbage collected
                if (theTextComponents != null)
                {
                    for (int index = 0; index < theTextComponents.Length; index++)
                    {
                        theTextComponents[index].Enter -= new EventHandler(OnFocus);
                        tbUtilityAdapters[index].TextChanged -= new EventHandler(OnTextChanged);
                        tbUtilityAdapters[index].KeyUp -= new KeyEventHandler(OnKeyUp);
                        tbUtilityAdapters[index].KeyDown -= new KeyEventHandler(OnKeyDown);
                        tbUtilityAdapters[index].Leave -= new EventHandler(OnLeave);
                        tbUtilityAdapters[index].MouseReleased -= new MouseEventHandler(OnMouseUp);
                        tbUtilityAdapters[index].Finish();
                        if (theTextComponents[index].ContextMenu != null)
                            theTextComponents[index].ContextMenu.Popup -= new EventHandler(OnPopup);
                    }
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
                Console.WriteLine(err.StackTrace);
            }
            finally
            {
                theCurrentTextComponent = null;
                theTextComponents = null;
                tbUtilityAdapters = null;
                RapidSpellChecker = null;
            }
        }

        #region Events, delegates and helper eventargs classes

        /// <summary>
        /// A spell check event handler delegate.
        /// </summary>
        public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);

        /// <summary>
        /// Fired when spell checking starts.
        /// </summary>
        [Description("Fired when spell checking starts.")]
        public event SpellCheckEventHandler SpellCheckStarted;

        /// <summary>
        /// Fired when spell checking finishes.
        /// </summary>
        [Description("Fired when spell checking finishes.")]
        public event SpellCheckEventHandler SpellCheckFinished;

        /// <summary>
        /// Word Added event handler
        /// </summary>
        public delegate void WordAddedEventHandler(object sender, WordAddedEventArgs e);

        /// <summary>
        /// Fired when a word is added to user dictionary.
        /// </summary>
        [Description("Fired when a word is added to user dictionary.")]
        public event WordAddedEventHandler WordAdded;

        /// <summary>
        /// Word ignored event handler
        /// </summary>
        public delegate void WordIgnoredEventHandler(object sender, WordIgnoredEventArgs e);

        /// <summary>
        /// Fired when a word (or all instances of) is ignored.
        /// </summary>
        [Description("Fired when a word (or all instances of) is ignored.")]
        public event WordIgnoredEventHandler WordIgnored;

        /// <summary>
        /// Word changed event handler
        /// </summary>
        public delegate void WordChangedEventHandler(object sender, WordChangedEventArgs e);

        /// <summary>
        /// Fired when a word (or all instances of) is changed.
        /// </summary>
        [Description("Fired when a word (or all instances of) is changed.")]
        public event WordChangedEventHandler WordChanged;

        /// <summary>
        /// Words entered handler
        /// </summary>
        public delegate void WordsEnteredEventHandler(object sender, WordsEnteredEventArgs e);

        /// <summary>
        /// Fired when words have been entered (typed or pasted).
        /// </summary>
        [Description("Fired when words have been entered (typed or pasted).")]
        public event WordsEnteredEventHandler WordsEntered;

        /// <summary>
        /// Spell context menu request handler
        /// </summary>
        public delegate void SpellContextMenuRequestEventHandler(object sender, SpellContextMenuEventArgs e);

        /// <summary>
        /// Fired when a request is made (usually by a right click on an underlined word) for context menu.
        /// </summary>
        [Description("Fired when a request is made (usually by a right click on an underlined word) for context menu.")]
        public event SpellContextMenuRequestEventHandler SpellContextMenuRequest;

        #endregion

        #region Accessor methods
		/// <summary>
		/// Backing field for the shared checker; it stays null until the RapidSpellChecker getter
		/// first runs or a caller assigns one.
		/// </summary>
		private RapidSpellChecker theSpellChecker = null;
		/// <summary>
		/// Suggestion items from the most recent CreateMenuItems call when the context-menu manager
		/// builds MenuItems; otherwise it keeps whatever it held before.
		/// </summary>
		private System.Windows.Forms.MenuItem[] menuItems;
        /// <summary>
        /// Suggestion items from the most recent CreateMenuItems call when the manager builds
        /// ToolStripItems; otherwise it keeps its earlier value.
        /// </summary>
        private ToolStripItem[] toolStripMenuItems;
        /// <summary>
        /// Adapter of the component being checked; HighlightText, DeHighlightText and CheckNewText
        /// draw through it, so it has to stay matched with theCurrentTextComponent.
        /// </summary>
        private TextBoxUtilityAdapter currentTbUtilityAdapter;
        /// <summary>
        /// Parallel to theTextComponents: entry i is the adapter returned by GetTBU for component
        /// i, or null when that component was null or disposed when check() ran.
        /// </summary>
        private TextBoxUtilityAdapter[] tbUtilityAdapters;
        /// <summary>
        /// Set by OnKeyDown to the caret position before the key takes effect, then consumed and
        /// cleared by the next OnTextChanged as a hint for IdentifyChange.
        /// </summary>
        private TextChangeHint keyUpHint;
        private IAYTContextMenuManager _aytCMM = null;
        private bool _ContextMenuStripEnabled = true;

        /// <summary>
        /// Whether to show the suggestion context menu through a ContextMenuStrip (true) or a ContextMenu (false).
        /// </summary>
        [Description("Whether to show the suggestion context menu through a ContextMenuStrip (true) or a ContextMenu (false).")]
        public virtual bool ContextMenuStripEnabled
        {
            get { return _ContextMenuStripEnabled; }
            set
            {
                _ContextMenuStripEnabled = value;
            }
            
        }

        /// <summary>
        /// Created on first use, choosing a ToolStrip-based or ContextMenu-based manager from
        /// ContextMenuStripEnabled at that moment; changing that property later does not replace a
        /// manager that already exists.
        /// </summary>
        private IAYTContextMenuManager AYTCMManager
        {
            get 
            {
                if (_aytCMM == null)
                {
                    if (ContextMenuStripEnabled)
                    {
                        _aytCMM = new AYTContextMenuStripManager();
                    }
                    else
                    {
                        _aytCMM = new AYTContextMenuManager();
                    }
                }

                return _aytCMM; 
            }
        }

		/// <summary>
		/// Component whose text is being diffed and checked; ForceCheckAll points it at each
		/// component in turn and then restores it.
		/// </summary>
		private IAYTTextBox theCurrentTextComponent = null;
        /// <summary>
        /// Index into theTextComponents, tbUtilityAdapters and oldTexts for the current component.
        /// </summary>
        private int currentComponentIndex = 0;
        private IAYTTextBox[] theTextComponents = null;
        /// <summary>
        /// Last checked text of each component, parallel to theTextComponents; an empty entry makes
        /// the next scan treat the whole text as new.
        /// </summary>
        private string[] oldTexts = null;
        bool showSuggestionsWhenTextIsSelected = false;
        UnderlineStyle underlineStyle = UnderlineStyle.Wavy;
        Color underlineColor = Color.Red;
        bool showAddMenuOption = true;
        /// <summary>
        /// Container that check() searches recursively when it is set; the boxes found there
        /// replace any array assigned through TextComponents.
        /// </summary>
        Control textComponentsUnder = null;
        /// <summary>
        /// When false, ForceCheckAll and ClearAllHighlights act only on the current component
        /// instead of all of them.
        /// </summary>
        Boolean checkAll = true;
        /// <summary>
        /// Word-boundary iterator shared by every scan and word lookup; each user calls SetText
        /// with the current text first, because the text may have changed since the previous use.
        /// </summary>
        AdvancedTextBoundary wordIt = new AdvancedTextBoundary();
        /// <summary>
        /// Start offset, within the full text, of the range last handed to the checker; the checker
        /// reports word positions relative to this range, so they are shifted by it.
        /// </summary>
        protected int checkFromPosition;
        /// <summary>
        /// Exclusive end offset of that same range; CheckNewText can move it further right when
        /// IgnoreXML extends the range over a tag.
        /// </summary>
        protected int checkToPosition;
        /// <summary>
        /// English keys passed to CultureText.Get to look up the localized default captions of the
        /// Ignore All and Add items.
        /// </summary>
        string defaultIgnoreAllMenuText = "Ignore All";
        string defaultAddMenuText = "Add";
        string ignoreAllButtonText = "Ignore All";
        string addButtonText = "Add";

        bool checkCompoundWords = false;
        bool suggestSplitWords = true;
        bool showSuggestionsContextMenu = true;
        bool ignoreXML = false;
        /// <summary>
        /// Static, so it is shared by every instance in the process: while it is true, scanChange
        /// checks nothing.
        /// </summary>
        internal static bool lockScanText = false;
        static int OPTIMIZE_FOR_SPEED = 1;
        int optimization = OPTIMIZE_FOR_SPEED;
        /// <summary>
        /// Working copy of oldTexts[currentComponentIndex]; IdentifyChange diffs the current text
        /// against it.
        /// </summary>
        string currentOldText = "";
        bool ignoreWordsWithDigits = true;
        LanguageType guiLanguage = LanguageType.ENGLISH;
        LanguageType languageParser = LanguageType.ENGLISH;
        SuggestionsMethodType suggestionsMethod = SuggestionsMethodType.HashingSuggestions;
        string userDictionaryFile = null;
        string dictFilePath = null;
        bool separateHyphenWords = false;
        bool lookIntoHyphenatedText = true;
        bool includeUserDictionaryInSuggestions = false;
        bool ignoreCapitalizedWords = false;
        bool checkAsYouType = true;
        /// <summary>
        /// Applied to the checker when the getter creates it and again whenever ConsiderationRange
        /// is set.
        /// </summary>
        int considerationRange = 500;

        /// <summary>
        /// Whether to update all text boxes when ForceCheckAll is called, usually this should be true.
        /// </summary>
        [Description("Whether to update all text boxes when ForceCheckAll is called, usually this should be true.")]
        public bool UpdateAllTextBoxes
        {
            get { return checkAll; }
            set { checkAll = value; }
        }

        /// <summary>
        /// Exposes the shared boundary iterator; assigning a new one changes the object used by all
        /// scans, word lookups and the LanguageParser setter.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Zallavio.RapidSpell.FrameWorkSpecific.AdvancedTextBoundary TextBoundary
        {
            get { return wordIt; }
            set { wordIt = value; }
        }

        /// <summary>
		/// Gets or sets the common Core.SpellChecker object used among all controls 
		/// processed by this component.
		///</summary>
		///<value>A <see cref="Zallavio.RapidSpell.RapidSpellChecker"/>.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RapidSpellChecker RapidSpellChecker
		{
			get
			{
				// Properties that forward to the checker call this getter, so reading or writing
				// any of them creates the checker if none exists; the stored considerationRange is
				// applied to a newly created one.
				if (theSpellChecker == null)
				{
					theSpellChecker = new RapidSpellChecker();
					theSpellChecker.SetConsiderationRange(considerationRange);
				}
				return theSpellChecker;
			}
			set
			{
				// An assigned checker replaces the shared one as it is; values held in this
				// component's fields, such as considerationRange or the user dictionary path, are
				// not reapplied to it.
				theSpellChecker = value;
			}
		}

        /// <summary>
        /// Autochecks the text components under a Control (optional). Each text field should implement IAYTTextBox, or have a specific adapter for it.
        /// </summary>
        public void AutoCheckAllTextComponentsUnder(Control textComponentsUnder)
        {
            // Storing the container first makes check() collect every IAYTTextBox beneath it, hook
            // them and, when CheckAsYouType is on, check all of them.
            this.textComponentsUnder = textComponentsUnder;
            check();
        }

        /// <summary>
        /// Whether to show the spelling context menu regardless of whether text is currently selected.
        /// </summary>
        [Description("Whether to show the spelling context menu regardless of whether text is currently selected.")]
        [Category("Behavior")]
        public bool ShowSuggestionsWhenTextIsSelected
        {
            get { return showSuggestionsWhenTextIsSelected; }
            set { showSuggestionsWhenTextIsSelected = value; }
        }

        [Description("Whether to ignore URLs and email addresses (requires V2Parser=true).")]
        [Category("Behavior")]
        public bool IgnoreURLsAndEmailAddresses
        {
            get { return RapidSpellChecker.IgnoreURLsAndEmailAddresses; }
            set { RapidSpellChecker.IgnoreURLsAndEmailAddresses = value; }
        }

        /// <summary>
        /// Whether to look for capitalized suggestions, note this will slow FindSuggestions down by about 7 times.
        /// </summary>
        [Description("Whether to look for capitalized suggestions, note this will slow FindSuggestions down by about 7 times.")]
        [Category("Behavior")]
        public bool FindCapitalizedSuggestions
        {
            get { return RapidSpellChecker.FindCapitalizedSuggestions; }
            set { RapidSpellChecker.FindCapitalizedSuggestions = value; }
        }

        /// <summary>
        /// Whether to allow words spelt with incorrect case, eg. 'africa', instead of 'Africa', this is more relaxed than AllowMixedCase.
        /// </summary>
        [Description("Whether to allow words spelt with incorrect case, eg. 'africa', instead of 'Africa', this is more relaxed than AllowMixedCase.")]
        [Category("Behavior")]
        public bool AllowAnyCase
        {
            get { return RapidSpellChecker.AllowAnyCase; }
            set { RapidSpellChecker.AllowAnyCase = value; }
        }

        /// <summary>
        /// Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.
        /// </summary>
        [Category("Behavior")]
        [Description("Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.")]
        public bool V2Parser
        {
            get { return RapidSpellChecker.V2Parser; }
            set { RapidSpellChecker.V2Parser = value; }
        }

        /// <summary>
        /// Whether to allow words spelt with mixed case, eg. MIxEd.
        /// </summary>
        [Description("Whether to allow words spelt with mixed case, eg. MIxEd.")]
        [Category("Behavior")]
        public bool AllowMixedCase
        {
            get { return RapidSpellChecker.AllowMixedCase; }
            set { RapidSpellChecker.AllowMixedCase = value; }
        }

        /// <summary>
        /// The suggestions algorithm to use. 
        /// </summary>
        [Description("The suggestions algorithm to use.")]
        [Category("Behavior")]
        public SuggestionsMethodType SuggestionsMethod
        {
            get { return suggestionsMethod; }
            set
            {
                suggestionsMethod = value;
                // Only PhoneticSuggestions selects the phonetic method; every other value maps to
                // hashing suggestions.
                if (suggestionsMethod == SuggestionsMethodType.PhoneticSuggestions)
                    RapidSpellChecker.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);
                else
                    RapidSpellChecker.SetSuggestionsMethod(RapidSpellChecker.HASHING_SUGGESTIONS);
            }
        }

        /// <summary>
        /// Whether to show the Add option in the context menu.
        /// </summary>
        [Description("Whether to show the Add option in the context menu.")]
        [Category("Behavior")]
        public bool ShowAddMenuOption
        {
            get { return showAddMenuOption; }
            set { showAddMenuOption = value; }
        }

        /// <summary>
        /// Whether to ignore words with numbers in them (eg. A10 or 7-11).
        /// </summary>
        [Description("Whether to ignore words with numbers in them (eg. A10 or 7-11).")]
        [Category("Behavior")]
        public bool IgnoreWordsWithDigits
        {
            get { return ignoreWordsWithDigits; }
            // The value is kept locally for the getter and also forwarded, which creates the
            // checker if needed.
            set { ignoreWordsWithDigits = value; RapidSpellChecker.IgnoreWordsWithDigits = value; }
        }

        /// <summary>
        /// (Optional) The user dictionary file path, if this file doesn't exist it will be created.
        /// </summary>
        [Description("(Optional) The user dictionary file path, if this file doesn't exist it will be created.")]
        [Category("Behavior")]
        public string UserDictionaryFile
        {
            get { return userDictionaryFile; }
            set
            {
                userDictionaryFile = value;
                // A non-null path, including an empty string, is passed to the checker unchanged,
                // while null clears the user dictionary. ForceCheckAll then re-checks, so words
                // that the changed dictionary now accepts or rejects get their underlines updated.
                if (userDictionaryFile != null) RapidSpellChecker.SetUserDictionary(userDictionaryFile);
                else if (userDictionaryFile == null || userDictionaryFile.Equals(""))
                {
                    string nullString = null;
                    RapidSpellChecker.SetUserDictionary(nullString);
                }
                ForceCheckAll();
            }
        }

        /// <summary>
        /// Whether to treat hyphenated (-) words as separate words.
        /// </summary>
        [Description("Whether to treat hyphenated (-) words as separate words.")]
        [Category("Behavior")]
        public bool SeparateHyphenWords
        {
            get { return separateHyphenWords; }
            set { separateHyphenWords = value; 
                RapidSpellChecker.SetSeparateHyphenWords(separateHyphenWords);
            }
        }

        /// <summary>
        /// Whether to show a context menu with suggestions when a misspelt word is right clicked, has no effect on developer set context menu.
        /// </summary>
        [Description("Whether to show a context menu with suggestions when a misspelt word is right clicked, has no effect on developer set context menu.")]
        [Category("Behavior")]
        public bool ShowSuggestionsContextMenu
        {
            get { return showSuggestionsContextMenu; }
            set { showSuggestionsContextMenu = value; }
        }

        /// <summary>
        /// Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.
        /// </summary>
        [Description("Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.")]
        [Category("Behavior")]
        public bool CheckCompoundWords
        {
            get { return checkCompoundWords; }
            set { checkCompoundWords = value; RapidSpellChecker.CheckCompoundWords = value; }
        }

        /// <summary>
        /// Whether to look for connected words in suggestions. Eg.myhouse -> my house
        /// </summary>
        [Description("Whether to look for connected words in suggestions. Eg.myhouse -> my house")]
        [Category("Behavior")]
        public bool SuggestSplitWords
        {
            get { return suggestSplitWords; }
            set { suggestSplitWords = value; RapidSpellChecker.SuggestSplitWords = value; }
        }

        /// <summary>
        /// (Optional) The file path to the main dictionary .dict file to use.  This should be set if the dictionary DLL should not be used.
        /// </summary>
        [Description("(Optional) The file path to the main dictionary .dict file to use.  This should be set if the dictionary DLL should not be used.")]
        [Category("Behavior")]
        public string DictFilePath
        {
            get { return dictFilePath; }
            set 
            { 
                dictFilePath = value;
                // Both null and an empty string reach the checker as null.
                if (dictFilePath != null && !dictFilePath.Equals("")) RapidSpellChecker.DictFilePath = dictFilePath;
                else if (dictFilePath == null || dictFilePath.Equals("")) RapidSpellChecker.DictFilePath = null;
            }
        }

        /// <summary>
        /// Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.
        /// </summary>
        [Description("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.")]
        [Category("Advanced")]
        public bool LookIntoHyphenatedText
        {
            get { return lookIntoHyphenatedText; }
            set { lookIntoHyphenatedText = value;
            if (RapidSpellChecker != null) RapidSpellChecker.LookIntoHyphenatedText = value;
            }
        }

        /// <summary>
        /// The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.
        /// </summary>
        [Description("The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.")]
        [Category("Behavior")]
        public LanguageType LanguageParser
        {
            get { return languageParser; }
            set 
            {
                languageParser = value;
                RapidSpellChecker.LanguageParser = languageParser;
                // ENGLISH selects English word-boundary rules on the shared TextBoundary; every
                // other language selects the French rules.
                if (value == LanguageType.ENGLISH)
                {
                    TextBoundary.LanguageParsing = FrameWorkSpecific.SimpleTextBoundary.ENGLISH;
                }
                else
                {
                    TextBoundary.LanguageParsing = FrameWorkSpecific.SimpleTextBoundary.FRENCH;
                }
            }
        }

        /// <summary>
        /// The language to show the UI in.
        /// </summary>
        [Description("The language to show the UI in.")]
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public LanguageType GUILanguage
        {
            get { return guiLanguage; }
            set 
            { 
                // Each caption is replaced only while it still equals the localized default for
                // the old language, so a custom caption survives a language change. For example,
                // an Add caption left at its default is swapped for the new language's default,
                // while a caption set by the developer is kept.
                if (AddMenuText == CultureText.Get(defaultAddMenuText, guiLanguage))
                    AddMenuText = CultureText.Get(defaultAddMenuText, value);
                if (IgnoreAllMenuText == CultureText.Get(defaultIgnoreAllMenuText, guiLanguage))
                    IgnoreAllMenuText = CultureText.Get(defaultIgnoreAllMenuText, value);
                // Assigned last because the comparisons above need the old language.
                guiLanguage = value;                
            }
        }

        /// <summary>
        /// Ignore All button text.
        /// </summary>
        [Description("Ignore All button text.")]
        [Category("Appearance")]
        public string IgnoreAllMenuText
        {
            get { return ignoreAllButtonText; }
            set { ignoreAllButtonText = value; }
        }

        /// <summary>
        /// Add button text.
        /// </summary>
        [Description("Add button text.")]
        [Category("Appearance")]
        public string AddMenuText
        {
            get { return addButtonText; }
            set { addButtonText = value; }
        }

        /// <summary>
        /// Whether to ignore XML/HTML tags.  
        /// </summary>
        [Description("Whether to ignore XML/HTML tags.  ")]
        [Category("Behavior")]
        public bool IgnoreXML
        {
            get { return ignoreXML; }
            set { ignoreXML = value; RapidSpellChecker.IgnoreXML = ignoreXML; }
        }

        /// <summary>
        /// The index of the currently selected text component.
        /// </summary>
        public int CurrentComponentIndex
        {
            get { return currentComponentIndex; }
        }

        /// <summary>
        /// Whether the user dictionary should be used in finding suggestions for misspelt words.
        /// </summary>
        [Description("Whether the user dictionary should be used in finding suggestions for misspelt words.")]
        [Category("Behavior")]
        public bool IncludeUserDictionaryInSuggestions
        {
            get { return includeUserDictionaryInSuggestions; }
            set
            {
                includeUserDictionaryInSuggestions = value;
                RapidSpellChecker.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);
            }
        }

        /// <summary>
        /// Whether to ignore words with capital letters.
        /// </summary>
        [Description("Whether to ignore words with capital letters.")]
        [Category("Behavior")]
        public bool IgnoreCapitalizedWords
        {
            get { return ignoreCapitalizedWords; }
            set
            {
                ignoreCapitalizedWords = value;
                RapidSpellChecker.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);
            }
        }

        /// <summary>
        /// Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything.
        /// </summary>
        [Description("Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything.")]
        [Category("Advanced")]
        public int ConsiderationRange
        {
            get { return considerationRange; }
            set
            {
                considerationRange = value;
                // Stored so that a checker created later gets it, and forwarded at once to the
                // current checker.
                RapidSpellChecker.SetConsiderationRange(considerationRange);
            }
        }

        /// <summary>
        /// Whether to spell check words as the user types/modifies text. True turns spell checking on, false turns it off.
        /// </summary>
        [Description("Whether to spell check words as the user types/modifies text. True turns spell checking on, false turns it off.")]
        [Category("Behavior")]
        public bool CheckAsYouType
        {
            get { return checkAsYouType; }
            set
            {
                // Only a real change of state does anything, so assigning the current value has no
                // effect. Turning checking on fires SpellCheckStarted and then re-checks all text.
                if (value && !checkAsYouType)
                {
                    //Spell check only been enabled
                    checkAsYouType = value;
                    FireSpellCheckStarted();
                    ForceCheckAll();
                }
                else if (!value && checkAsYouType)
                {
                    // Turning checking off fires SpellCheckFinished and removes the underlines,
                    // but only when a current component exists.
                    checkAsYouType = value;
                    //Spell check only been disabled, and was previously enabled.
                    if (theCurrentTextComponent != null)
                    {
                        FireSpellCheckFinished();
                        ClearAllHighlights();
                    }
                }
            }
        }

        /// <summary>
        /// The IAYTTextBox text box to check as the user types/modifies text.
        /// </summary>
        [Description("The IAYTTextBox text box to check as the user types/modifies text.")]
        [Category("Behavior")]
        public IAYTTextBox TextComponent
        {
            get { return theCurrentTextComponent; }
            set
            {
                // When an array of components is in use, assigning TextComponents null detaches
                // the handlers from all of them; otherwise the single previous component is
                // detached here directly.
                if (theTextComponents != null)
                    TextComponents = null;
                else if (theCurrentTextComponent != null)
                {
                    theCurrentTextComponent.Enter -= new EventHandler(OnFocus);
                    theCurrentTextComponent.Disposed -= new EventHandler(OnTBDisposed);
                    theCurrentTextComponent.GetTBU().TextChanged -= new EventHandler(OnTextChanged);
                    theCurrentTextComponent.GetTBU().KeyUp -= new KeyEventHandler(OnKeyUp);
                    theCurrentTextComponent.GetTBU().KeyDown -= new KeyEventHandler(OnKeyDown);
                    theCurrentTextComponent.GetTBU().Leave -= new EventHandler(OnLeave);
                    theCurrentTextComponent.GetTBU().MouseReleased -= new MouseEventHandler(OnMouseUp);
                    theCurrentTextComponent.GetTBU().Finish();
                    if (theCurrentTextComponent.ContextMenu != null)
                        theCurrentTextComponent.ContextMenu.Popup -= new EventHandler(OnPopup);
                    if (theCurrentTextComponent.ContextMenuStrip != null)
                        theCurrentTextComponent.ContextMenuStrip.Opening -= new System.ComponentModel.CancelEventHandler(OnPopup);
                }
                if (value != null)
                {
                    // Clearing theTextComponents makes check() build a one-element array holding
                    // only this component, unless textComponentsUnder is set.
                    theCurrentTextComponent = value;
                    theTextComponents = null;
                    check();
                }
                else
                {
                    theCurrentTextComponent = null;
                }
            }
        }

        /// <summary>
        /// The IAYTTextBox text boxes to check as the user types/modifies text.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IAYTTextBox[] TextComponents
        {
            get { return theTextComponents; }
            set
            {
                // Detaching uses tbUtilityAdapters, which check() sized to match the previous
                // array, so both arrays are walked by the same index.
                if (theTextComponents != null)
                {
                    for (int i = 0; i < theTextComponents.Length; i++)
                    {
                        theTextComponents[i].Enter -= new EventHandler(OnFocus);
                        theTextComponents[i].Disposed -= new EventHandler(OnTBDisposed);
                        tbUtilityAdapters[i].TextChanged -= new EventHandler(OnTextChanged);
                        tbUtilityAdapters[i].KeyUp -= new KeyEventHandler(OnKeyUp);
                        tbUtilityAdapters[i].KeyDown -= new KeyEventHandler(OnKeyDown);
                        tbUtilityAdapters[i].Leave -= new EventHandler(OnLeave);
                        tbUtilityAdapters[i].MouseReleased -= new MouseEventHandler(OnMouseUp);
                        tbUtilityAdapters[i].Finish();
                        if (theTextComponents[i].ContextMenu != null)
                            theTextComponents[i].ContextMenu.Popup -= new EventHandler(OnPopup);
                        if (theTextComponents[i].ContextMenuStrip != null)
                            theTextComponents[i].ContextMenuStrip.Opening -= new System.ComponentModel.CancelEventHandler(OnPopup);
                    }
                }
                if (value != null)
                {
                    // The current index is resolved against the new array before check() rebuilds
                    // the adapters; a current component that is not in the array leaves the index
                    // at 0.
                    theTextComponents = value;
                    identifyCurrentTextComponentIndex();
                    check();
                }
                else
                {
                    theTextComponents = null;
                }
            }
        }

        /// <summary>
        /// The underline style to use with mis-spelt words.
        /// </summary>
        [Description("The underline style to use with mis-spelt words.")]
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public UnderlineStyle UnderlineStyle
        {
            get { return underlineStyle; }
            // Clearing first removes underlines drawn in the old style, and ForceCheckAll then
            // redraws flagged words in the new one.
            set { underlineStyle = value; ClearAllHighlights(); ForceCheckAll(); }
        }

        /// <summary>
        /// The underline color to use with mis-spelt words.
        /// </summary>
        [Description("The underline color to use with mis-spelt words.")]
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public Color UnderlineColor
        {
            get { return underlineColor; }
            // Same sequence as the style setter, so existing underlines are redrawn in the new
            // color.
            set { underlineColor = value; ClearAllHighlights(); ForceCheckAll(); }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Forces a check of all text, and not just the newly typed words, useful for when the user dictionary changes.
        /// </summary>
        public void ForceCheckAll()
        {
            // Without UpdateAllTextBoxes only the current component is rescanned, and this branch
            // runs whether or not CheckAsYouType is on. Passing true to scanChange also forces the
            // last word into the range.
            if (!checkAll)
            {
                //empty current old text so that even a text change
                //of no length will be checked
                currentOldText = "";
                if (theCurrentTextComponent != null)
                    scanChange(true);
            }
            else
            {
                // This branch needs check() to have run, because oldTexts and tbUtilityAdapters
                // must already exist and be parallel to theTextComponents.
                if (theTextComponents != null && theTextComponents.Length > 0 && CheckAsYouType)
                {

                    for (int i = 0; i < theTextComponents.Length; i++)
                    {
                        currentOldText = "";
                        // scanChange and CheckNewText work only on the current-component fields,
                        // so each component is made current in turn.
                        theCurrentTextComponent = theTextComponents[i];
                        // A TXTextControlAdapter also has its held text reset before the rescan.
                        if (theCurrentTextComponent is TXTextControlAdapter) (theCurrentTextComponent as TXTextControlAdapter).ResetHeldText();
                        currentTbUtilityAdapter = tbUtilityAdapters[i];

                        // Clearing both copies of the saved text makes IdentifyChange treat the
                        // whole text as changed, so every word is re-checked.
                        oldTexts[i] = "";
                        if (theCurrentTextComponent != null)
                            scanChange(true);
                    }
                    //reset to current
                    theCurrentTextComponent = theTextComponents[currentComponentIndex];
                    currentTbUtilityAdapter = tbUtilityAdapters[currentComponentIndex];
                    // Restoring currentOldText from oldTexts means the next incremental diff
                    // starts from the text that was just checked.
                    currentOldText = oldTexts[currentComponentIndex];
                }
            }
        }

        /// <summary>
        /// Removes all spelling highlights from the text.
        /// </summary>
        public void ClearAllHighlights()
        {
            // With UpdateAllTextBoxes, underlines are removed from every adapter that exists;
            // otherwise only from the current adapter. Nothing happens until a component array has
            // been built.
            if (theTextComponents != null && checkAll)
            {
                for (int i = 0; i < theTextComponents.Length; i++)
                    if (tbUtilityAdapters[i] != null)
                        tbUtilityAdapters[i].RemoveAllUnderlines();
            }
            else
                if (theTextComponents != null && !checkAll && currentTbUtilityAdapter != null)
                    currentTbUtilityAdapter.RemoveAllUnderlines();
        }

        /// <summary>
        /// Makes each existing adapter repaint all its underlines; OnPopUpClick calls it after a
        /// replacement so that underlines moved by the edit are redrawn.
        /// </summary>
        public void RepaintUnderlines()
        {
            if (theTextComponents != null)
            {
                for (int i = 0; i < theTextComponents.Length; i++)
                    if (tbUtilityAdapters[i] != null)
                        tbUtilityAdapters[i].FullPaint(true);
            }
        }

        /// <summary>
        /// Sets the user dictionary to use for RapidSpell.
        /// </summary>
        /// <param name="userDictionaryFile">File to use for the user dictionary.  Note that file is automatically created if it doesn't exist.  If you want to use this method in web scenarios, you have three options: use a UNC path e.g.\\server\usr.dic; map a local drive e.g. c:\usr.dic; or have the user make it writable. Most common is perhaps the third option, since if server relative paths are used e.g. C:\Program Files\MyApp\usr.dic then only servers can write there, and if web relative paths are used then you must ensure your app has write access to /MyWebApp or if the path given is/bin/usr.dic then you would need to ensure your web user/group is able to write to /bin.</param>
        public void SetUserDictionaryFile(string userDictionaryFile)
        {
            // Unlike the UserDictionaryFile property, this rejects null, leaves userDictionaryFile
            // unchanged and does not re-check the text.
            if (userDictionaryFile == null) throw new ArgumentNullException("Null file name string passed to SetUserDictionaryFile(File userDictionaryFile) - ensure userDictionaryFile parameter is not null.");
            RapidSpellChecker.SetUserDictionary(userDictionaryFile);
        }

        #endregion

        #region Private methods

        //Fires spell check started event
        private void FireSpellCheckStarted()
        {
            // Raised only when a handler is attached.
            if (SpellCheckStarted != null)
                SpellCheckStarted(this, new SpellCheckEventArgs());
        }

        //Fires spell check finished event
        private void FireSpellCheckFinished()
        {
            if (SpellCheckFinished != null)
                SpellCheckFinished(this, new SpellCheckEventArgs());
        }

		// Underlines a misspelt word
		protected virtual void HighlightText(BadWord theBadWord) 
		{
            // BadWord positions are relative to the checked substring, so adding checkFromPosition
            // gives positions in the full text. For example, with checking from 40 and a bad word
            // at 5 to 9 in the substring, characters 45 to 49 are underlined.
            currentTbUtilityAdapter.Underline(theBadWord.GetStartPosition() + checkFromPosition, theBadWord.GetEndPosition() + checkFromPosition, underlineStyle, underlineColor);
        }

		// Removes the underline from a word
		protected virtual void DeHighlightText(BadWord theBadWord) 
		{
            // Uses the same offset rule, so a caller holding full-text positions must subtract
            // checkFromPosition first, as OnPopUpClick does.
            currentTbUtilityAdapter.RemoveUnderline(theBadWord.GetStartPosition() + checkFromPosition, theBadWord.GetEndPosition() + checkFromPosition, underlineStyle, underlineColor);
        }
		
		// Runs when the mouse right clicks - constructs the context (popup) menu.
		public virtual void OnPopup(object sender, EventArgs e)
		{
			// Handles both ContextMenu.Popup and ContextMenuStrip.Opening, since the one handler
			// is hooked to either; menus of components other than the current one are left
			// untouched.
			if (theCurrentTextComponent != null && (sender == theCurrentTextComponent.ContextMenu || sender == theCurrentTextComponent.ContextMenuStrip))
            {
                // LastRightClickChar is -1 when the adapter knows no character position for the
                // last right click.
                int wordPos = currentTbUtilityAdapter.LastRightClickChar;
				// Suggestions are built only when a character was hit and no text is selected,
				// unless ShowSuggestionsWhenTextIsSelected is on. It also needs either the
				// built-in menu to be shown or a SpellContextMenuRequest handler to receive the
				// items.
				if( wordPos != -1 && (theCurrentTextComponent.SelectionLength == 0 || ShowSuggestionsWhenTextIsSelected) && !(!ShowSuggestionsContextMenu && SpellContextMenuRequest == null))
				{
					//Create the suggestion entries
					CreateMenuItems();

                    //Assign the context menu items
                    if (menuItems != null && ShowSuggestionsContextMenu) 
                    {
                        // The existing ContextMenu items are replaced by the suggestions when the
                        // manager produced MenuItems.
                        theCurrentTextComponent.ContextMenu.MenuItems.Clear();
						theCurrentTextComponent.ContextMenu.MenuItems.AddRange(menuItems);
                    }
                    else if (toolStripMenuItems != null && ShowSuggestionsContextMenu)
                    {
                        theCurrentTextComponent.ContextMenuStrip.Items.Clear();
                        theCurrentTextComponent.ContextMenuStrip.Items.AddRange(toolStripMenuItems);
                        // Clearing Cancel lets the strip open now that it holds the suggestion
                        // items.
                        if (e is System.ComponentModel.CancelEventArgs) ((System.ComponentModel.CancelEventArgs)e).Cancel = false;
                    }
                    else if (ShowSuggestionsContextMenu)
                       ShowExistingCM(e);

					// Word bounds are passed to SpellContextMenuRequest handlers together with the
					// items, so a handler can build its own menu for the word.
					int wordStart = FindWordStart(wordPos);
					int wordEnd = FindWordEnd(wordPos);
                    if (SpellContextMenuRequest != null)
						SpellContextMenuRequest(this, new SpellContextMenuEventArgs(menuItems, wordPos, wordStart, wordEnd));
				}
				else
				{
                    if (ShowSuggestionsContextMenu)
                    {
                        // With no suggestions to offer, the component's default menu is shown
                        // instead.
                        ShowExistingCM(e);
                    }
                }
            }
        }

        /// <summary>
        /// For a ContextMenuStrip, the suggestion strip is emptied and its opening cancelled. The
        /// default strip is then shown at the strip's location if the menu came from the keyboard,
        /// or at the mouse cursor otherwise. For a ContextMenu, clones of the default items are
        /// copied into it, so the default menu keeps its own items.
        /// </summary>
        private void ShowExistingCM(EventArgs e)
        {
            if (ContextMenuStripEnabled)
            {
                theCurrentTextComponent.ContextMenuStrip.Items.Clear();
                if (e is System.ComponentModel.CancelEventArgs) ((System.ComponentModel.CancelEventArgs)e).Cancel = true;
                if (theCurrentTextComponent.ContextMenuStripDefault != null)
                    if (theCurrentTextComponent.GetTBU().LastContextMenuFromKeyboard)
                        theCurrentTextComponent.ContextMenuStripDefault.Show(theCurrentTextComponent.ContextMenuStrip.Location);
                    else
                        theCurrentTextComponent.ContextMenuStripDefault.Show(Cursor.Position);
            }
            else
            {
                theCurrentTextComponent.ContextMenu.MenuItems.Clear();
                if (theCurrentTextComponent.ContextMenuDefault != null)
                {
                    for (int i = 0; i < theCurrentTextComponent.ContextMenuDefault.MenuItems.Count; i++)
                        theCurrentTextComponent.ContextMenu.MenuItems.Add(theCurrentTextComponent.ContextMenuDefault.MenuItems[i].CloneMenu());
                }
            }
        }

        /// <summary>
        /// Finds suggestions for the misspelt word that the context menu was created over.
        /// </summary>
        public virtual MenuItem[] GetSuggestions()
        {
            // Rebuilds the items for the last right-clicked word and returns menuItems; when the
            // manager builds ToolStripItems only the other array is rebuilt, so
            // GetSuggestionsToolStripItems is the matching call.
            CreateMenuItems();
            return menuItems;
        }

       /// <summary>
        /// Finds suggestions for the misspelt word that the context menu was created over, as a ToolStripItem array.
        /// </summary>
        public virtual ToolStripItem[] GetSuggestionsToolStripItems()
        {
            CreateMenuItems();
            return toolStripMenuItems;
        }

        /// <summary>
        /// Finds the word around the last right-click position, gets its suggestions from the
        /// checker and has the context-menu manager turn them into items. Whether a user dictionary
        /// exists and is valid is passed to the manager along with the Add and Ignore All captions.
        /// With no click position or an empty word, both arrays are cleared.
        /// </summary>
        private void CreateMenuItems()
        {
            ArrayList suggestions;
            int wordPos = currentTbUtilityAdapter.LastRightClickChar;
            if (wordPos != -1)
            {
                int wordStart = FindWordStart(wordPos);
                int wordEnd = FindWordEnd(wordPos);
                string theWord = "";
                // The start is inclusive and the end exclusive, so the length is end minus start;
                // equal bounds leave the word empty.
                if (wordEnd > wordStart)
                    theWord = theCurrentTextComponent.Text.Substring(wordStart, wordEnd - wordStart);

                if (theWord.Length != 0)
                {
                    // Find Suggestions
                    suggestions = RapidSpellChecker.FindSuggestions(theWord);

                    bool userDictionaryActive = RapidSpellChecker.userDictionary != null && RapidSpellChecker.userDictionary.IsValid();
                    // Add the suggestions to the PopupMenu
                    object cMItems = AYTCMManager.CreateMenuItems(suggestions, userDictionaryActive, this, ShowAddMenuOption, AddMenuText, IgnoreAllMenuText);
                    // Only the array matching the manager's type is overwritten; the other one
                    // keeps its earlier value.
                    if (AYTCMManager.CreatesToolStripItems)
                        toolStripMenuItems = (ToolStripItem[])cMItems;
                    else
                        menuItems = (MenuItem[])cMItems;
                }
                else
                {
                    menuItems = null;
                    toolStripMenuItems = null;
                }
            }
            else
            {
                toolStripMenuItems = null;
                menuItems = null;
            }
        }

		// Runs when a menu item is selected.
		public virtual void OnPopUpClick(object sender, EventArgs e)
		{
			// The clicked item is identified by its index in the last built array. The last item
			// counts as Add when ShowAddMenuOption is on, and the item before it counts as Ignore
			// All; with Add hidden, the last item is Ignore All. For example, three suggestions
			// plus Ignore All and Add make five items: index 4 adds, 3 ignores, and 0 to 2
			// replace.
			int index = -1;
			int menuItemCount = -1;
			string mispelledWordReplacement = "";

            // The index is -1 when the sender is not one of the items in that array.
            index = AYTCMManager.GetItemIndex(sender, AYTCMManager.CreatesToolStripItems ? (object[])toolStripMenuItems : (object[])menuItems);
            menuItemCount = AYTCMManager.CreatesToolStripItems ? toolStripMenuItems.Length : menuItems.Length;
            if (index > -1)
                mispelledWordReplacement = AYTCMManager.CreatesToolStripItems ? toolStripMenuItems[index].Text : menuItems[index].Text;

            // An item not found in the array falls back to its own text as the replacement.
            if (index < 0)
                mispelledWordReplacement = AYTCMManager.GetMenuItemText(sender);
	        
            if ( index > -1 ||  mispelledWordReplacement.Length > 0)
			{				
                int wordPos = currentTbUtilityAdapter.LastRightClickChar;
                if (wordPos != -1)
                {
                    int wordStart = FindWordStart(wordPos);
                    int wordEnd = FindWordEnd(wordPos);
                    string theWord = "";
                    if (wordEnd > wordStart)
                        theWord = theCurrentTextComponent.Text.Substring(wordStart, wordEnd - wordStart);

                    // This BadWord carries full-text positions and is handed to the event handlers
                    // below.
                    BadWord bw = new BadWord(theWord, wordStart, wordEnd);
                    if (index == menuItemCount - 1 && ShowAddMenuOption) // Add was clicked
                    {
                        // Handlers hear about the word before it is added; ForceCheckAll
                        // afterwards clears its underlines wherever it appears in the checked
                        // components.
                        if (WordAdded != null)
                            WordAdded(this, new WordAddedEventArgs(bw)); 
                        
                        RapidSpellChecker.AddWord(theWord);
                        ForceCheckAll();
                    }
                    else if (index == menuItemCount - 2 && ShowAddMenuOption || index == menuItemCount - 1 && !ShowAddMenuOption) //Ignore All was clicked
                    {
                        // The true argument marks this as ignoring all instances; the checker's
                        // ignore list then keeps CheckNewText from underlining the word again.
                        if (WordIgnored != null)
                            WordIgnored(this, new WordIgnoredEventArgs(true, bw));

                        RapidSpellChecker.IgnoreAll(theWord);
                        ForceCheckAll();
                    }
                    else // replace was clicked
                    {
                        // DeHighlightText adds checkFromPosition back, so subtracting it here
                        // leaves the underline removed at the word's full-text bounds.
                        DeHighlightText(new BadWord(theWord, wordStart - checkFromPosition, wordEnd - checkFromPosition));
                        // Selecting the word and then assigning SelectedText replaces it in place.
                        theCurrentTextComponent.SelectionStart = wordStart; theCurrentTextComponent.SelectionLength = wordEnd - wordStart;
                        theCurrentTextComponent.SelectedText = mispelledWordReplacement;
                        if (WordChanged != null)
                            WordChanged(this, new WordChangedEventArgs(false, bw, mispelledWordReplacement));

                        // ForceCheckAll re-checks with the replacement word in place, and
                        // RepaintUnderlines redraws underlines whose positions shifted by the
                        // difference in length.
                        ForceCheckAll(); RepaintUnderlines();
                        // Marks a TextBoxBase as modified, as a typed edit would.
                        if (theCurrentTextComponent is TextBoxBase) ((TextBoxBase)theCurrentTextComponent).Modified = true;
                    }
                }
            }
		}

        /// <summary>
        /// Returns the component whose adapter is tbu, or the first component when none matches.
        /// </summary>
        private IAYTTextBox GetTextBoxForTBU(TextBoxUtilityAdapter tbu)
        {
            for (int i = 0; i < theTextComponents.Length; i++)
                if (theTextComponents[i].GetTBU() == tbu) return theTextComponents[i];
            return theTextComponents[0];
        }

		// Called when the text of the text box changes.
		protected void OnTextChanged(object sender, EventArgs e)
        {
            // Text can change before any box has received focus; treating the event as a focus on
            // the box that owns the adapter sets up the current-component fields first.
            if (theCurrentTextComponent == null)
            {
                OnFocus(GetTextBoxForTBU((TextBoxUtilityAdapter)sender), e);
            }
            if (CheckAsYouType)
            {
                TextChangeHint hint = null;
                // The KeyDown hint is used once: its location is copied and keyUpHint cleared, so
                // a later change without a key press is diffed without a stale hint.
                if (keyUpHint != null)
                {
                    hint = new TextChangeHint();
                    hint.ActionLocation = keyUpHint.ActionLocation;
                    keyUpHint = null;
                }
                scanChange(false, hint);
            }
        }

        protected virtual void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Navigation keys move the caret without editing; the hint lets IdentifyChange return
            // at once when the text still equals the last checked text, and otherwise the normal
            // diff runs.
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Home || e.KeyCode == Keys.End || e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown)
            {
                if (CheckAsYouType)
                {
                    TextChangeHint hint = new TextChangeHint();
                    hint.ActionUnlikelyToMeanChangeMade = true;
                    scanChange(false, hint);
                }
            }

        }

        protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
            // For editing keys the caret position is recorded before the key is applied, so the
            // TextChanged that follows can tell IdentifyChange where one character was probably
            // inserted.
            if (e.KeyCode != Keys.Down && e.KeyCode != Keys.Up && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Home && e.KeyCode != Keys.End && e.KeyCode != Keys.PageUp && e.KeyCode != Keys.PageDown)
            {
                if (theCurrentTextComponent != null)
                {
                    keyUpHint = new TextChangeHint();
                    keyUpHint.ActionLocation = theCurrentTextComponent.SelectionStart;
                }
            }
        }

        protected void OnLeave(object sender, EventArgs e)
        {
            // Leaving a box forces the last word into the range, so a word still being typed when
            // focus moves is checked.
            if (CheckAsYouType) scanChange(true);
        }

        protected void OnMouseUp(object sender, MouseEventArgs e)
        {
            // A left click only moves the caret or the selection, so the hint marks the action as
            // unlikely to have changed the text.
            if (e.Button == MouseButtons.Left)
            {
                TextChangeHint hint = new TextChangeHint();
                hint.ActionUnlikelyToMeanChangeMade = true;
                if (CheckAsYouType) scanChange(false, hint);
            }
        }

        protected void OnFocus(object sender, EventArgs e)
        {
            // ForceCheckAll runs while the previous box is still current, so its restore step uses
            // the old index; only afterwards does the sender become current.
            ForceCheckAll();
            theCurrentTextComponent = (IAYTTextBox)sender;
            identifyCurrentTextComponentIndex();
            // tbUtilityAdapters and oldTexts must already have been built by check(); loading
            // currentOldText makes the next diff start from this box's last checked text.
            currentTbUtilityAdapter = tbUtilityAdapters[currentComponentIndex];
            currentOldText = oldTexts[currentComponentIndex];
            if (currentTbUtilityAdapter != null)
                currentTbUtilityAdapter.Refresh();
        }

        /// <summary>
        /// The last matching entry wins, and when the current component is not in the array the
        /// index falls back to 0.
        /// </summary>
        private void identifyCurrentTextComponentIndex()
        {
            bool found = false;
            for (int i = 0; i < theTextComponents.Length; i++)
                if (theTextComponents[i] == theCurrentTextComponent)
                {
                    currentComponentIndex = i;
                    found = true;
                }
            if (!found) currentComponentIndex = 0; //if component somehow not found, start at first box
        }

        /// <summary>
        /// Applies only to a hint that carries an edit location and is not marked as a non-edit. It
        /// tests the word boundary one position past that location in the current text, and a true
        /// result makes scanChange return without checking.
        /// </summary>
        bool canShortCut(TextChangeHint hint)
        {
            if (hint != null && hint.ActionLocation > -1 && !hint.ActionUnlikelyToMeanChangeMade)
            {
                wordIt.SetText(theCurrentTextComponent.Text);
                return wordIt.IsBoundaryRight(hint.ActionLocation + 1);
            }
            else return false;
        }

        private void scanChange(bool forceIncludeLastWord)
        {
            scanChange(forceIncludeLastWord, null);
        }

        private void scanChange(bool forceIncludeLastWord, TextChangeHint hint)
        {
                ArrayList keyWordOccurrences = null;
                // Nothing is scanned while scanning is locked for all instances, when no component
                // is current, or when it has been disposed.
                if (!lockScanText && theCurrentTextComponent != null && !theCurrentTextComponent.IsDisposed)
            {
                // The shortcut is never taken when the last word has to be included.
                if (!forceIncludeLastWord && canShortCut(hint))
                {
                    return;
                }
                int[] positions = IdentifyChange(hint);
                // A start of -1 from IdentifyChange means no change was found.
                if (positions[0] > -1)
                {
                    wordIt.SetText(theCurrentTextComponent.Text);
                    // The word at the end of the change is included when the text got shorter,
                    // when inclusion is forced, when the change ends at a left boundary, or when
                    // the caret is not at a right boundary. Otherwise that word is left out of
                    // this check.
                    bool includeLastWord = theCurrentTextComponent.TextLength < currentOldText.Length || 
                                           forceIncludeLastWord || wordIt.IsBoundaryLeft(positions[1]) ||
                                           !wordIt.IsBoundaryRight(theCurrentTextComponent.SelectionStart);
                    
                    positions = AdjustAroundWords(positions, wordIt, includeLastWord, theCurrentTextComponent.SelectionStart);                    
                    checkFromPosition = positions[0];
                    checkToPosition = positions[1];

                   // Checks when the range is non-empty, or is an empty point left by a deletion,
                   // and when it either starts before the last word, or the text shrank, or the
                   // last word is included. Only then is the saved text advanced, so a skipped
                   // change stays pending and is diffed again on the next event.
                   if ((checkToPosition > checkFromPosition || (positions[0] == positions[1] && theCurrentTextComponent.TextLength < currentOldText.Length)) &&
                        (checkFromPosition < theCurrentTextComponent.TextLength && !currentWordIsLast() || theCurrentTextComponent.TextLength < currentOldText.Length || includeLastWord))
                    {
                        keyWordOccurrences = CheckNewText();
                        currentOldText = theCurrentTextComponent.Text;

                        // Keeps the per-component copy in step with the working copy, so OnFocus
                        // and ForceCheckAll see the same saved text.
                        oldTexts[currentComponentIndex] = currentOldText;
                    }
                }
            }
            // The list is non-null only when CheckNewText found a WordsEntered handler attached.
            if (keyWordOccurrences != null)
                WordsEntered(this, new WordsEnteredEventArgs(keyWordOccurrences));
        }

        /// <summary>
        /// True when the word boundary following checkFromPosition is the end of the text, meaning
        /// the range starts in the last word.
        /// </summary>
        private bool currentWordIsLast()
        { return wordIt.Following(checkFromPosition) == theCurrentTextComponent.TextLength; }

		// Identifies the changed range between the old text and the current text
        protected int[] IdentifyChange(TextChangeHint hint)
        {
            // Returns the changed region of the current text as a start and an exclusive end,
            // found by comparing it with currentOldText.
            string curText = theCurrentTextComponent.Text;

            int mismatch = -1, mismatchFromRight = -1;
            
            // A navigation key or left click that left the text unchanged reports no change.
            if (hint != null && hint.ActionUnlikelyToMeanChangeMade && curText == currentOldText)
            {
                return new int[] { -1, -1 }; //no change
            }
            else
            {
                //If a single character was inserted at the hint location, the
                //changed range is exactly that character.
                if (hint != null && !hint.ActionUnlikelyToMeanChangeMade && hint.ActionLocation > -1)
                {
                    // Fast path for one inserted character: when the text is exactly one longer
                    // and matches on both sides of the hint location, the range is that single
                    // character. For example, "helo world" becoming "hello world" with a hint
                    // location of 3 gives 3 to 4.
                    if (curText.Length == currentOldText.Length + 1 && hint.ActionLocation < currentOldText.Length)
                    {
                        if (curText.Substring(0, hint.ActionLocation) == currentOldText.Substring(0, hint.ActionLocation))
                            if (curText.Substring(hint.ActionLocation + 1) == currentOldText.Substring(hint.ActionLocation))
                            {
                                mismatch = hint.ActionLocation;
                                mismatchFromRight = hint.ActionLocation + 1;
                            }
                    }
                }

                // General case: a forward scan finds the first differing character within the
                // shorter length.
                int minLength = curText.Length > currentOldText.Length ? currentOldText.Length : curText.Length;
                int i;
                for (i = 0; i < minLength && mismatch < 0; i++)
                {
                    if (curText[i] != currentOldText[i])
                    {
                        mismatch = i;
                    }
                }

                // If no character differs within the shorter length, the change starts where the
                // shorter text ends.
                if (mismatch == -1) mismatch = curText.Length > currentOldText.Length ? currentOldText.Length : curText.Length;

                // A backward scan compares from the ends, limited so that it never crosses the
                // forward mismatch.
                for (i = 1; i <= currentOldText.Length - mismatch && i <= curText.Length - mismatch && mismatchFromRight < 0; i++)
                {
                    if (curText[curText.Length - i] != currentOldText[currentOldText.Length - i])
                    {
                        mismatchFromRight = (curText.Length - i) + 1;
                        break;
                    }
                }

                if (mismatchFromRight == -1)
                {
                    // If the suffixes match all the way back to the mismatch, the end is the new
                    // length minus the old text's unmatched tail. Tracing "helo world" to "hello
                    // world" without a hint gives a mismatch at 3, and the end is 11 minus (10
                    // minus 3), which is 4.
                    mismatchFromRight = (curText.Length - (currentOldText.Length - mismatch));
                }

                // A change starting at or past the end of the old text is an append, so it runs to
                // the end of the new text.
                if (mismatch >= currentOldText.Length) mismatchFromRight = curText.Length;

                if (mismatchFromRight == -1 && curText.Length > currentOldText.Length)
                {
                    mismatchFromRight = curText.Length - currentOldText.Length;
                }

                // A pure deletion can leave the end before the start; clamping makes it an empty
                // point. For example, "abcd" becoming "abd" gives a start of 2 and a computed end
                // of 3 minus 2, which is 1, so the result is 2 to 2.
                if (mismatchFromRight < mismatch) mismatchFromRight = mismatch;

                // When either text is empty, the whole current text is the changed range.
                if (minLength == 0)
                {
                    mismatch = 0;
                    mismatchFromRight = curText.Length;
                }

                return new int[] { mismatch, mismatchFromRight };
            }
        }

        /// <summary>
        /// Widens the changed range to whole words. The start moves back to the start of its word
        /// unless it already sits on a left boundary.
        /// </summary>
        private int[] AdjustAroundWords(int[] positions, FrameWorkSpecific.SimpleTextBoundary stb, bool includeLastWord, int cursorPos)
        {
            int from = positions[0];
            int to = positions[1];

            if (!wordIt.IsBoundaryLeft(from))
                from = FindWordStart(from);

            if (includeLastWord)
            {
                // When the last word is included, the end moves to the end of its word if the
                // caret sits at the end or the end lies inside a word.
                if (cursorPos == to)
                    to = FindWordEnd(to);
                else
                    if (!wordIt.IsBoundaryRight(to))
                    {
                        to = FindWordEnd(to);
                    }
            }
            else
            {
                // When the last word is excluded, the end is pulled back to the start of its word,
                // so a partial word is not checked yet.
                to = FindWordStart(to);
            }

            positions[0] = from;
            positions[1] = to;
            return positions;
        }
                
        /// <summary>
        /// Checks the text between checkFromPosition and checkToPosition, underlines flagged words
        /// and removes underlines from accepted ones. It returns the words found when WordsEntered
        /// has a handler, and null otherwise.
        /// </summary>
        private ArrayList CheckNewText()
        {
            // Declarations
            string curText = theCurrentTextComponent.Text;
            string textToChk = curText.Substring(checkFromPosition, checkToPosition - checkFromPosition);

            if (IgnoreXML)
            {
                // With IgnoreXML, a '<' in the range moves the end out to the next '>' after it,
                // or to the end of the text, so a tag is not cut off.
                int openTagPos = textToChk.IndexOf("<");
                if (openTagPos > -1)
                {
                    int closeTagPos = curText.IndexOf(">", openTagPos + checkFromPosition);
                    if (closeTagPos == -1) closeTagPos = curText.Length; // take as end of text if unclosed

                    if (closeTagPos > checkToPosition)
                        checkToPosition = closeTagPos;

                    textToChk = curText.Substring(checkFromPosition, checkToPosition - checkFromPosition);
                }
                else
                {
                    // With no '<' in the range, a '>' means the range starts inside a tag; the end
                    // then moves out to the next '<' after that '>', or to the end of the text.
                    int closeTagPos = textToChk.IndexOf(">");
                    if (closeTagPos > -1)
                    {
                        openTagPos = curText.IndexOf("<", closeTagPos + checkFromPosition);
                        if (openTagPos == -1) openTagPos = curText.Length; // take as end of text if unclosed

                        if (openTagPos > checkToPosition)
                            checkToPosition = openTagPos;

                        textToChk = curText.Substring(checkFromPosition, checkToPosition - checkFromPosition);
                    }
                }
            }

            int currentPos;

            //Re-check the text
            lock (RapidSpellChecker)
            {
                
                // Only Check itself runs under the lock on the shared checker; the word loop below
                // reads its results after the lock is released.
                RapidSpellChecker.Check(textToChk);
            }
            currentPos = theCurrentTextComponent.SelectionStart;

           

			// Get bad spelling positions
            ArrayList keyWordOccurrences = null;
            // Occurrences are collected only when a WordsEntered handler is attached.
            if (WordsEntered != null) keyWordOccurrences = new ArrayList();
			
            string word;
            

            // GetNextWord walks the words found by the last Check; _WordStart and _WordEnd are
            // relative to textToChk, hence the checkFromPosition shift for full-text positions.
            while ((word = RapidSpellChecker.GetNextWord()) != null)
			{
                if (keyWordOccurrences != null)
                    keyWordOccurrences.Add(new WordOccurrence(word, RapidSpellChecker._WordStart + checkFromPosition, RapidSpellChecker._WordEnd + checkFromPosition));

			    // A word is underlined when the checker flags it, it is not on the ignore list and
			    // it does not start inside a tag. Otherwise any underline left over from an
			    // earlier state of the text is removed.
			    if (RapidSpellChecker.Flagged(word) && !RapidSpellChecker.IgnoreList.Contains(word) && !IsInIgnorePos(checkFromPosition + RapidSpellChecker._WordStart))
                    HighlightText(new BadWord(word, RapidSpellChecker._WordStart, RapidSpellChecker._WordEnd));

                else DeHighlightText(new BadWord(word, RapidSpellChecker._WordStart, RapidSpellChecker._WordEnd));
			}

            // A full repaint after the loop shows all underline changes from this pass at once.
            currentTbUtilityAdapter.FullPaint(true);

            return keyWordOccurrences;
        }

        /// <summary>
        /// Returns true when IgnoreXML is on and pos lies inside a tag. It walks back from pos
        /// minus 1 to the nearest '&lt;' or '&gt;', stopping at index 0, and reports whether that
        /// character is '&lt;'. For example, in "x &lt;b" position 3 finds '&lt;' at 2, so it
        /// returns true. Position 0 is never inside a tag.
        /// </summary>
        protected virtual bool IsInIgnorePos(int pos)
        {
            if (pos == 0) return false;
            else if (IgnoreXML)
            {
                int i = pos - 1;
                string text = theCurrentTextComponent.Text.Substring(0, pos);
                while (i > 0 && text[i] != '>' && text[i] != '<')
                    i--;
                return (text[i] == '<');
            }
            else
                return false;
        }

        // Find the inclusive start of the word where the cursor is
        private int FindWordStart(int pos)
        {
            // A position inside the text but not on a left boundary moves back to the preceding
            // boundary; any other position is returned unchanged, except that negative results are
            // clamped to 0.
            int start = pos;
            wordIt.SetText(theCurrentTextComponent.Text);
            
            if (pos < theCurrentTextComponent.TextLength && pos >= 0)
                if (!wordIt.IsBoundaryLeft(pos))
                    start = wordIt.Preceding(pos);
            
            if (start < 0) start = 0;
            
            return start;                                
        }

        // Find the exclusive end of the word where the cursor is
        private int FindWordEnd(int pos)
        {
            // A position inside the text but not on a right boundary moves forward to the
            // following boundary; positions at or past the end are returned unchanged, and
            // negative results are clamped to 0.
            int stop = pos;
            wordIt.SetText(theCurrentTextComponent.Text);
            
            if (theCurrentTextComponent.TextLength > pos && !wordIt.IsBoundaryRight(pos))
                if (!wordIt.IsBoundaryRight(pos))
                    stop = wordIt.Following(pos);
            
            if (stop < 0) stop = 0;
            
            return stop;            
        }

        /// <summary>
        /// Depth-first search; a control that is itself an IAYTTextBox is added without searching
        /// its children.
        /// </summary>
        private void AddChildTextBoxes(ArrayList boxes, Control textComponentsUnder)
        {
            foreach (Control c in textComponentsUnder.Controls)
            {
                if (c is IAYTTextBox) boxes.Add(c);
                else AddChildTextBoxes(boxes, c);
            }
        }

        /// <summary>
        /// Builds the component list and its parallel adapter and saved-text arrays, hooks each
        /// live component's events, and starts checking when CheckAsYouType is on.
        /// </summary>
        private void check()
        {
            if (theTextComponents == null || theTextComponents.Length == 0)
            {
                // Without an array, the single current component becomes a one-element array.
                theTextComponents = new IAYTTextBox[1];
                theTextComponents[0] = theCurrentTextComponent;
            }

            if (textComponentsUnder != null)
            {
                ArrayList boxes = new ArrayList();
                AddChildTextBoxes(boxes, textComponentsUnder);

                // Type.GetType supplies the element type, so ToArray returns an IAYTTextBox[] that
                // can be cast.
                theTextComponents = (IAYTTextBox[])boxes.ToArray(Type.GetType("Zallavio.RapidSpell.IAYTTextBox"));
            }
            // Both arrays are rebuilt to the new length on every call.
            tbUtilityAdapters = new TextBoxUtilityAdapter[theTextComponents.Length];
            oldTexts = new string[theTextComponents.Length];
            identifyCurrentTextComponentIndex();
            for (int i = 0; i < theTextComponents.Length; i++)
            {
                if (theTextComponents[i] != null && !theTextComponents[i].IsDisposed)
                {
                    // Each handler is removed before it is added, so calling check() again does
                    // not subscribe it twice; removing a delegate that was never added has no
                    // effect.
                    theTextComponents[i].Enter -= new EventHandler(OnFocus);
                    theTextComponents[i].Enter += new EventHandler(OnFocus);
                    theTextComponents[i].Disposed -= new EventHandler(OnTBDisposed);
                    theTextComponents[i].Disposed += new EventHandler(OnTBDisposed);
                    // The saved text starts as the current text, so existing text is not treated
                    // as an edit; the ForceCheckAll below is what checks it.
                    oldTexts[i] = theTextComponents[i].Text;
                    tbUtilityAdapters[i] = theTextComponents[i].GetTBU();
                    tbUtilityAdapters[i].TextChanged -= new EventHandler(OnTextChanged);
                    tbUtilityAdapters[i].TextChanged += new EventHandler(OnTextChanged);
                    tbUtilityAdapters[i].KeyUp -= new KeyEventHandler(OnKeyUp);
                    tbUtilityAdapters[i].KeyUp += new KeyEventHandler(OnKeyUp);
                    tbUtilityAdapters[i].KeyDown -= new KeyEventHandler(OnKeyDown);
                    tbUtilityAdapters[i].KeyDown += new KeyEventHandler(OnKeyDown);
                    tbUtilityAdapters[i].Leave -= new EventHandler(OnLeave);
                    tbUtilityAdapters[i].Leave += new EventHandler(OnLeave);
                    tbUtilityAdapters[i].MouseReleased -= new MouseEventHandler(OnMouseUp);
                    tbUtilityAdapters[i].MouseReleased += new MouseEventHandler(OnMouseUp);
                    if (ContextMenuStripEnabled)
                    {
                        // An empty strip is created when none exists, so Opening can be hooked and
                        // suggestions shown even for boxes without a menu of their own.
                        if (theTextComponents[i].ContextMenuStrip == null) theTextComponents[i].ContextMenuStrip = new ContextMenuStrip();
                        theTextComponents[i].ContextMenuStrip.Opening -= new System.ComponentModel.CancelEventHandler(OnPopup);
                        theTextComponents[i].ContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(OnPopup);
                    }
                    else
                    {
                        // Likewise an empty ContextMenu is created when the ContextMenu path is
                        // used, so its Popup can be hooked.
                        if (theTextComponents[i].ContextMenu == null) theTextComponents[i].ContextMenu = new ContextMenu();
                        theTextComponents[i].ContextMenu.Popup -= new EventHandler(OnPopup);
                        theTextComponents[i].ContextMenu.Popup += new EventHandler(OnPopup);
                    }
                }
            }
            // When checking as you type is on, SpellCheckStarted fires and then every hooked
            // component is checked in full.
            if (CheckAsYouType)
            {
                FireSpellCheckStarted();
                ForceCheckAll();
            }
        }

        private void OnTBDisposed(object s, EventArgs e)
        {
            
        }
        #endregion

    }
}
