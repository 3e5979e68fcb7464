/*
 * Adds spell checking as the user types to one or more text boxes and draws underlines under
 * flagged words. Each box's text, key, mouse, focus and leave events trigger a scan.
 * IdentifyChange compares the current text with the text from the last check, AdjustAroundWords
 * widens that span to whole words, and CheckNewText runs the checker over the slice and underlines
 * or clears each word through the box's TextBoxUtilityAdapter. theTextComponents,
 * tbUtilityAdapters and oldTexts are parallel arrays built by check(), and the current box, its
 * adapter and its old text are always swapped together by index. A right click builds a menu of up
 * to seven suggestions plus Ignore All and Add, and choosing an item replaces, ignores or adds the
 * word and then rechecks every box.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using Zallavio.RapidSpell.Event;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// The RapidSpellAsYouType class provides spell checking as the user types in one or more text boxes.
    /// Simply set the TextComponent property to your text box and the control will be spell checked.
    /// </summary>
    [ToolboxItem(true)]
    [Designer(typeof(ComponentDesigner))]
    [LicenseProvider(typeof(KLicenseProvider))]
    [DesignTimeVisible(true)]
    [ToolboxBitmap(typeof(Bitmap))]
    public class RapidSpellAsYouType : System.ComponentModel.Component
    {
        #region Delegates

        /// <summary>
        /// Handler signatures for the public events below; each passes this component as sender
        /// with an args type from the Event namespace.
        /// </summary>
        public delegate void WordsEnteredEventHandler(object sender, WordsEnteredEventArgs e);

        public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);

        public delegate void SpellContextMenuRequestEventHandler(object sender, SpellContextMenuEventArgs e);

        public delegate void WordChangedEventHandler(object sender, WordChangedEventArgs e);

        public delegate void WordIgnoredEventHandler(object sender, WordIgnoredEventArgs e);

        public delegate void WordAddedEventHandler(object sender, WordAddedEventArgs e);

        #endregion

        #region Global Variables

        /// <summary>
        /// Created on first read of the RapidSpellChecker property. Every setter below goes through
        /// that property, so it is never null when they use it.
        /// </summary>
        private RapidSpellChecker theSpellChecker = null;
        /// <summary>
        /// The box that scanChange, IdentifyChange, the popup handlers and the click handler work
        /// on. ForceCheckAll and OnFocus reassign it.
        /// </summary>
        private IAYTTextBox theCurrentTextComponent = null;
        /// <summary>
        /// Index of the current box in theTextComponents, tbUtilityAdapters and oldTexts.
        /// ForceCheckAll uses it to restore the current box after visiting every box.
        /// </summary>
        private int currentComponentIndex = 0;
        /// <summary>
        /// All boxes being checked. check() sizes tbUtilityAdapters and oldTexts to the same length
        /// as this array.
        /// </summary>
        private IAYTTextBox[] theTextComponents = null;

        // The text last time it was checked
        private string[] oldTexts = null;        

        /// <summary>
        /// Default look for underlines. Changing either property clears every underline and
        /// rechecks, so all marks are redrawn in the new style.
        /// </summary>
        private UnderlineStyle underlineStyle = UnderlineStyle.Wavy;
        private Color underlineColor = Color.Red;

   
        /// <summary>
        /// The menu most recently built by OnPopup or GetSuggestions. OnPopUpClick matches the
        /// clicked item against it by text, and uses the item's position from the end to tell Add,
        /// Ignore All and a suggestion apart.
        /// </summary>
        private MenuItem[] menuItems;

        /// <summary>
        /// Read both when a menu is built and when an item is clicked, because it decides whether
        /// the last slot is Add.
        /// </summary>
        private bool showAddMenuOption = true;

        /// <summary>
        /// When set, check() replaces the box list with every IAYTTextBox control found beneath
        /// this control.
        /// </summary>
        private Control textComponentsUnder = null ;

        /// <summary>
        /// Adapter of the current box. It draws and removes underlines and supplies
        /// LastRightClickChar for the menu code.
        /// </summary>
        private TextBoxUtilityAdapter currentTbUtilityAdapter;

        /// <summary>
        /// To look for boundaries in the text, typically spaces
        /// </summary>
        private AdvancedTextBoundary wordIt = new AdvancedTextBoundary();

        /// <summary>Tells other threads whether the text is being scanned</summary>
        internal static bool lockScanText = false;

        #region Language Settings and Text

        private string defaultIgnoreAllMenuText = "Ignore All";
        private string defaultAddMenuText = "Add";

        private string ignoreAllButtonText = "Ignore All";
        private string addButtonText = "Add";
        #endregion

        private string snapshotText = "";
        private int snapshotSelectionStartt = 0;

        private bool checkCompoundWords = false;
        private bool suggestSplitWords = true;

        private bool showSuggestionsContextMenu = true;

        private bool ignoreXML = false;

        private int optimization = OPTIMIZE_FOR_SPEED;
        private static int OPTIMIZE_FOR_SPEED = 1;

        /// <summary>
        /// Text of the current box at its last check, used as the base for the IdentifyChange diff.
        /// An empty string makes the whole text count as changed.
        /// </summary>
        private string currentOldText = "";

        private bool ignoreWordsWithDigits = true;

        private TextBoxUtilityAdapter[] tbUtilityAdapters;

        private LanguageType guiLanguage = LanguageType.ENGLISH;

        private LanguageType languageParser = LanguageType.ENGLISH;

        private SuggestionsMethodType suggestionsMethod = SuggestionsMethodType.HashingSuggestions;

        private string userDictionaryFile = null;

        private string dictFilePath = null;

        private bool separateHyphenWords = false;

        /// <summary>
        /// Holds a BadWord reference for this component.
        /// </summary>
        private BadWord theBadWord;

        /// <summary>
        /// Bounds of the slice handed to the checker. The checker reports word positions relative
        /// to checkFromPosition, so HighlightText and DeHighlightText add it back.
        /// </summary>
        private int checkFromPosition;
        private int checkToPosition;

        private bool lookIntoHyphenatedText = true;

        private bool includeUserDictionaryInSuggestions = false;

        private bool ignoreCapitalizedWords = false;

        private bool checkAsYouType = true;

        /// <summary>
        /// Passed to the checker when the lazy getter creates it, and again whenever the
        /// ConsiderationRange property is set.
        /// </summary>
        private int considerationRange = 500;

        #endregion

        #region Construction

        /// <summary>
        /// A failed license validation is caught and ignored, so construction always finishes and
        /// the Disposed handler is always hooked.
        /// </summary>
        public RapidSpellAsYouType()
        {
            try
            {
                // LicenseManager.Validate throws LicenseException when no valid license is found
                // for this type.
                LicenseManager.Validate(typeof(RapidSpellAsYouType), this);
            }
            catch (LicenseException)
            {
            }
            // OnDisposed unhooks every box, so the boxes keep no references to this component
            // after it is disposed.
            this.Disposed += new EventHandler(OnDisposed);
        }

        /// <summary>
        /// Adding itself to the container means disposing the container also disposes this
        /// component. This overload does not call LicenseManager.Validate.
        /// </summary>
        public RapidSpellAsYouType(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            this.Disposed += new EventHandler(OnDisposed);
        }

        /// <summary>
        /// Removes every handler that check() added and calls Finish on each adapter. The finally
        /// block drops all references even if unhooking throws part way.
        /// </summary>
        private void OnDisposed(object s, EventArgs e)
        {
            try
            {
                if (theTextComponents != null)
                {
                    // Indexes tbUtilityAdapters in step with theTextComponents, relying on check()
                    // having built them with equal length.
                    for (int i = 0; i < theTextComponents.Length; i++)
                    {
                        theTextComponents[i].Enter -= new EventHandler(OnFocus);
                        tbUtilityAdapters[i].TextChanged -= new EventHandler(OnTextChanged);
                        tbUtilityAdapters[i].KeyUp -= new KeyEventHandler(OnKeyUp);
                        tbUtilityAdapters[i].Leave -= new EventHandler(OnLeave);
                        tbUtilityAdapters[i].MouseReleased -= new MouseEventHandler(OnMouseUp);
                        tbUtilityAdapters[i].Finish();
                        if (theTextComponents[i].ContextMenu != null)
                            theTextComponents[i].ContextMenu.Popup -= new EventHandler(OnPopup);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here is written to the console instead of being thrown from the
                // Disposed event.
                System.Console.WriteLine(ex.Message);
                System.Console.WriteLine(ex.StackTrace);
            }
            finally
            {
                theCurrentTextComponent = null;
                theTextComponents = null;
                tbUtilityAdapters = null;
                // Goes through the property setter. A later read of RapidSpellChecker would create
                // a fresh checker.
                this.RapidSpellChecker = null;
            }
        }

        #endregion

        #region Events
        [Description("Fired when spell checking starts.")]
        public event SpellCheckEventHandler SpellCheckStarted;

        [Description("Fired when spell checking finishes.")]
        public event SpellCheckEventHandler SpellCheckFinished;

        [Description("Fired when a word is added to user dictionary.")]
        public event WordAddedEventHandler WordAdded;

        [Description("Fired when a word (or all instances of) is ignored.")]
        public event WordIgnoredEventHandler WordIgnored;

        [Description("Fired when a word (or all instances of) is changed.")]
        public event WordChangedEventHandler WordChanged;

        /// <summary>
        /// Raised by scanChange with every word found in the checked slice, whether or not it was
        /// flagged. The list is built only when this event has subscribers.
        /// </summary>
        [Description("Fired when words have been entered (typed or pasted).")]
        public event WordsEnteredEventHandler WordsEntered;

        /// <summary>
        /// Fired when a request is made (usually by a right click on an underlined word) for context menu.  
        /// </summary>
        [Description("Fired when a request is made (usually by a right click on an underlined word) for context menu.")]
        public event SpellContextMenuRequestEventHandler SpellContextMenuRequest;

        #endregion

        /// <summary>
        /// Gets and sets the text boundary to use. It is highly recommended this is left to its default - unless
        /// you make your own advanced text boundary class you cannot set this to anything!
        /// </summary>
        public AdvancedTextBoundary TextBoundary
        {
            // wordIt is what FindWordStart, FindWordEnd, AdjustAroundWords and currentWordIsLast
            // use to find where words begin and end.
            get
            {
                return wordIt;
            }
            set
            {
                wordIt = value;
            }
        }

        /// <summary>
        /// Encapsulates all the spell checking functionality (with no gui). See RapidSpellchecker class for more.  
        /// </summary>
        public RapidSpellChecker RapidSpellChecker
        {
            // Lazy creation applies only considerationRange. Other settings such as IgnoreXML or
            // CheckCompoundWords reach the checker only through their own setters, so a checker
            // assigned through the setter keeps whatever settings it already had.
            get
            {
                if (theSpellChecker == null)
                {
                    theSpellChecker = new RapidSpellChecker();
                    theSpellChecker.SetConsiderationRange(considerationRange);
                }
                return theSpellChecker;
            }
            set
            {
                theSpellChecker = value;
            }
        }

        /// <summary>
        /// Stores the parent control so that check() gathers every IAYTTextBox beneath it, hooks
        /// them all and, when checking as you type, checks them at once.
        /// </summary>
        public void AutoCheckAllTextComponentsUnder(Control textComponentsUnder)
        {
            this.textComponentsUnder = textComponentsUnder;
            check();
        }

        #region Properties

        #region In RapidSpellChecker
        /// <summary>
        /// Whether to ignore URLs and email addresses (requires V2Parser=true)
        /// </summary>
        [Category("Behavior")]
        [Description("Whether to ignore URLs and email addresses (requires V2Parser=true).")]
        public bool IgnoreURLsAndEmailAddresses
        {
            // Pass-through: the value lives only in the checker instance, with no copy kept here.
            get
            {
                return this.RapidSpellChecker.IgnoreURLsAndEmailAddresses;
            }
            set
            {
                this.RapidSpellChecker.IgnoreURLsAndEmailAddresses = value;
            }
        }

        [Description("Whether to allow words spelt with incorrect case, eg. 'africa', instead of 'Africa', this is more relaxed than AllowMixedCase.")]
        [Category("Behavior")]
        public bool AllowAnyCase
        {
            // Pass-through like the others in this region; getters read the checker, not a local
            // field.
            get { return this.RapidSpellChecker.AllowAnyCase; }
            set { this.RapidSpellChecker.AllowAnyCase = value; }
        }
        [Category("Behavior")]
        [Description("Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.")]
        public bool V2Parser
        {
            get { return this.RapidSpellChecker.V2Parser; }
            set { this.RapidSpellChecker.V2Parser = value; }
        }

        [Description("Whether to allow words spelt with mixed case, eg. MIxEd.")]
        [Category("Behavior")]
        public bool AllowMixedCase
        {
            get { return this.RapidSpellChecker.AllowMixedCase; }
            set { this.RapidSpellChecker.AllowMixedCase = value; }
        }

        [Description("The suggestions algorithm to use.")]
        [Category("Behavior")]
        public SuggestionsMethodType SuggestionsMethod
        {
            get
            {
                return suggestionsMethod;
            }
            // Only PhoneticSuggestions selects phonetic matching. Every other enum value maps to
            // hashing.
            set
            {
                suggestionsMethod = value;
                if (suggestionsMethod == SuggestionsMethodType.PhoneticSuggestions)
                    this.RapidSpellChecker.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);
                else
                    this.RapidSpellChecker.SetSuggestionsMethod(RapidSpellChecker.HASHING_SUGGESTIONS);
            }
        }

        [Description("Whether to show the Add option in the context menu.")]
        [Category("Behavior")]
        public bool ShowAddMenuOption
        {
            get
            {
                return showAddMenuOption;
            }
            set
            {
                showAddMenuOption = value;
            }
        }

        [Category("Behavior")]
        [Description("Whether to ignore words with numbers in them (eg. A10 or 7-11).")]
        public bool IgnoreWordsWithDigits
        {
            get
            {
                return ignoreWordsWithDigits;
            }
            // Kept both locally and in the checker. Existing underlines are not refreshed until
            // the next scan.
            set
            {
                ignoreWordsWithDigits = value;
                this.RapidSpellChecker.IgnoreWordsWithDigits = value;
            }
        }

        [Description("(Optional) The user dictionary file path, if this file doesn't exist it will be created.")]
        [Category("Behavior")]
        public String UserDictionaryFile
        {
            get
            {
                return userDictionaryFile;
            }
            // Null and empty both clear the user dictionary. The recheck that follows updates
            // underlines for words the dictionary now does or does not cover, but it does nothing
            // if no boxes are set or checking as you type is off.
            set
            {
                userDictionaryFile = value;
                if (userDictionaryFile != null && !userDictionaryFile.Equals(""))
                    this.RapidSpellChecker.SetUserDictionary(userDictionaryFile);
                else if (userDictionaryFile == null || userDictionaryFile.Equals(""))
                {
                    String nullFile = null;
                    this.RapidSpellChecker.SetUserDictionary(nullFile);
                }
                ForceCheckAll();
            }
        }

        [Description("Whether to treat hyphenated (-) words as separate words.")]
        [Category("Behavior")]
        public bool SeparateHyphenWords
        {
            get
            {
                return separateHyphenWords;
            }
            // Sent to the checker through a method call. No recheck is triggered.
            set
            {
                separateHyphenWords = value;
                this.RapidSpellChecker.SetSeparateHyphenWords(separateHyphenWords);
            }
        }

        /// <summary>
        /// Whether to show a context menu with suggstions when a misspelt word is right clicked, has no effect on developer set context menu
        /// </summary>
        [Category("Behavior")]
        [Description("Whether to show a context menu with suggestions when a misspelt word is right clicked, has no effect on developer set context menu.")]
        public bool ShowSuggestionsContextMenu
        {
            get
            {
                return showSuggestionsContextMenu;
            }
            set
            {
                showSuggestionsContextMenu = value;
            }
        }

        [Category("Behavior")]
        [Description("Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words.")]
        public bool CheckCompoundWords
        {
            get
            {
                return checkCompoundWords;
            }
            // Both the local copy and the checker are updated. Current underlines stay until the
            // next scan.
            set
            {
                checkCompoundWords = value;
                this.RapidSpellChecker.CheckCompoundWords = value;
            }
        }

        [Category("Behavior")]
        [Description("Whether to look for connected words in suggestions. Eg.myhouse -> my house")]
        public bool SuggestSplitWords
        {
            // Affects suggestion lists only, so there is nothing to redraw.
            get { return suggestSplitWords; }
            set { suggestSplitWords = value; this.RapidSpellChecker.SuggestSplitWords = value; }
        }

        [Category("Behavior")]
        [Description("(Optional) The file path to the main dictionary .dict file to use.  This should be set if the dictionary DLL should not be used.")]
        public String DictFilePath
        {
            get
            {
                return dictFilePath;
            }
            // An empty path is passed to the checker as null, the same as an unset one. No recheck
            // follows.
            set
            {
                dictFilePath = value;
                if (dictFilePath != null && !dictFilePath.Equals(""))
                    this.RapidSpellChecker.DictFilePath = dictFilePath;
                else if (dictFilePath == null || dictFilePath.Equals(""))
                    this.RapidSpellChecker.DictFilePath = null;
            }
        }

        [Category("Advanced")]
        [Description("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.")]
        public bool LookIntoHyphenatedText
        {
            get { return lookIntoHyphenatedText; }
            // The value is stored locally and then pushed to the checker.
            set
            {
                lookIntoHyphenatedText = value;
                if (this.RapidSpellChecker != null)
                    this.RapidSpellChecker.LookIntoHyphenatedText = value;
            }
        }

        [Description("The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser.")]
        [Category("Behavior")]
        public LanguageType LanguageParser
        {
            get
            {
                return languageParser;
            }
            // The parser choice is passed straight to the checker. Already drawn underlines are
            // unchanged.
            set
            {
                languageParser = value;
                this.RapidSpellChecker.LanguageParser = languageParser;
            }
        }
        #endregion

        [NotifyParentProperty(true)]
        [Description("The language to show the UI in.")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Appearance")]
        public LanguageType GUILanguage
        {
            get
            {
                return guiLanguage;
            }
            // The comparison uses the old guiLanguage before it is overwritten. Only menu texts
            // still equal to the old language's default are replaced, so custom text survives. For
            // example, text left at the English default "Add" is swapped for the new language's
            // version, while a custom "Save word" stays.
            set
            {
                if (AddMenuText == CultureText.Get(defaultAddMenuText, guiLanguage))
                    AddMenuText = CultureText.Get(defaultAddMenuText, value);
                if (IgnoreAllMenuText == CultureText.Get(defaultIgnoreAllMenuText, guiLanguage))
                    IgnoreAllMenuText = CultureText.Get(defaultIgnoreAllMenuText, value);
                guiLanguage = value;
            }
        }

        [Category("Appearance")]
        [Description("Ignore All button text.")]
        public String IgnoreAllMenuText
        {
            get
            {
                return ignoreAllButtonText;
            }
            set
            {
                ignoreAllButtonText = value;
            }
        }

        [Category("Appearance")]
        [Description("Add button text.")]
        public String AddMenuText
        {
            get
            {
                return addButtonText;
            }
            set
            {
                addButtonText = value;
            }
        }
        [Description("Whether to ignore XML/HTML tags.  ")]
        [Category("Behavior")]
        public bool IgnoreXML
        {
            get
            {
                return ignoreXML;
            }
            // Also read here directly by CheckNewText and IsInIgnorePos, which widen slices around
            // tags and skip words inside them.
            set
            {
                ignoreXML = value;
                this.RapidSpellChecker.IgnoreXML = ignoreXML;
            }
        }

        /// <summary>
        /// Read-only. Set by check() and OnFocus.
        /// </summary>
        public int CurrentComponentIndex
        {
            get
            {
                return currentComponentIndex;
            }
        }

        [Description("Whether the user dictionary should be used in finding suggestions for misspelt words.")]
        [Category("Behavior")]
        public bool IncludeUserDictionaryInSuggestions
        {
            get
            {
                return includeUserDictionaryInSuggestions;
            }
            // The new value is forwarded to the checker immediately. Open menus are not rebuilt.
            set
            {
                includeUserDictionaryInSuggestions = value;

                this.RapidSpellChecker.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);

            }
        }

        [Category("Behavior")]
        [Description("Whether to ignore words with capital letters.")]
        public bool IgnoreCapitalizedWords
        {
            get
            {
                return ignoreCapitalizedWords;
            }
            // The new value is forwarded to the checker. Existing underlines change only after a
            // later scan.
            set
            {
                ignoreCapitalizedWords = value;

                this.RapidSpellChecker.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);

            }
        }

        [Category("Advanced")]
        [Description("Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything.")]
        public int ConsiderationRange
        {
            get
            {
                return considerationRange;
            }
            set
            {
                considerationRange = value;
                this.RapidSpellChecker.SetConsiderationRange(considerationRange);
            }
        }

        [Category("Behavior")]
        [Description("Whether to spell check words as the user types/modifies text. True turns spell checking on, false turns it off.")]
        public bool CheckAsYouType
        {
            get
            {
                return checkAsYouType;
            }
            // Only a change of state does anything. Turning on raises SpellCheckStarted and
            // rechecks every box. Turning off raises SpellCheckFinished and clears underlines only
            // when a current box exists. Setting the same value again is ignored.
            set
            {
                if (value && !checkAsYouType) //check as you type turned on
                {
                    checkAsYouType = value;
                    FireSpellCheckStarted();
                    ForceCheckAll();
                }
                else if (!value && checkAsYouType) //check as you type turned off
                {
                    checkAsYouType = value;
                    if (theCurrentTextComponent != null)
                    {
                        FireSpellCheckFinished();
                        ClearAllHighlights();
                    }
                }
            }
        }

        [Description("The IAYTTextBox text box to check as the user types/modifies text.")]
        [Category("Behavior")]
        public IAYTTextBox TextComponent
        {
            get
            {
                return theCurrentTextComponent;
            }
            // Unhooks the previous current box through its own adapter before anything else.
            // Setting null only clears the current reference and leaves the list and the other
            // boxes' handlers in place.
            set
            {
                if (theCurrentTextComponent != null)
                {
                    theCurrentTextComponent.Enter -= new EventHandler(OnFocus);
                    theCurrentTextComponent.GetTBU().TextChanged -= new EventHandler(OnTextChanged);
                    theCurrentTextComponent.GetTBU().KeyUp -= new KeyEventHandler(OnKeyUp);
                    theCurrentTextComponent.GetTBU().Leave -= new EventHandler(OnLeave);
                    theCurrentTextComponent.GetTBU().MouseReleased -= new MouseEventHandler(OnMouseUp);
                    theCurrentTextComponent.GetTBU().Finish();
                    if (theCurrentTextComponent.ContextMenu != null)
                        theCurrentTextComponent.ContextMenu.Popup -= new EventHandler(OnPopup);
                }

                if (value != null)
                {
                    // Other boxes of an earlier list are unhooked too, as the list is dropped below.
                    if (theTextComponents != null && tbUtilityAdapters != null)
                    {
                        for (int i = 0; i < theTextComponents.Length && i < tbUtilityAdapters.Length; i++)
                        {
                            // Skips empty entries and the previous current box, whose handlers
                            // were already removed above.
                            if (theTextComponents[i] == null || theTextComponents[i] == theCurrentTextComponent || tbUtilityAdapters[i] == null)
                                continue;
                            theTextComponents[i].Enter -= new EventHandler(OnFocus);
                            tbUtilityAdapters[i].TextChanged -= new EventHandler(OnTextChanged);
                            tbUtilityAdapters[i].KeyUp -= new KeyEventHandler(OnKeyUp);
                            tbUtilityAdapters[i].Leave -= new EventHandler(OnLeave);
                            tbUtilityAdapters[i].MouseReleased -= new MouseEventHandler(OnMouseUp);
                            tbUtilityAdapters[i].Finish();
                            if (theTextComponents[i].ContextMenu != null)
                                theTextComponents[i].ContextMenu.Popup -= new EventHandler(OnPopup);
                        }
                    }
                    theCurrentTextComponent = value;
                    theTextComponents = null;
                    // With the list dropped, check() builds a one-entry list from the new box and
                    // hooks it.
                    check();
                }
                else
                    theCurrentTextComponent = null;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IAYTTextBox[] TextComponents
        {
            get
            {
                return theTextComponents;
            }
            // Unhooks every box of the old list first. A null value clears the list without
            // rebuilding adapters or old texts. A non-null list is hooked by check(), which keeps
            // the current box's index if it is in the list and uses 0 otherwise.
            set
            {
                if (theTextComponents != null)
                {
                    for (int i = 0; i < theTextComponents.Length; i++)
                    {
                        theTextComponents[i].Enter -= new EventHandler(OnFocus);
                        tbUtilityAdapters[i].TextChanged -= new EventHandler(OnTextChanged);
                        tbUtilityAdapters[i].KeyUp -= new KeyEventHandler(OnKeyUp);
                        tbUtilityAdapters[i].Leave -= new EventHandler(OnLeave);
                        tbUtilityAdapters[i].MouseReleased -= new MouseEventHandler(OnMouseUp);
                        tbUtilityAdapters[i].Finish();
                        if (theTextComponents[i].ContextMenu != null)
                            theTextComponents[i].ContextMenu.Popup -= new EventHandler(OnPopup);
                    }
                }
                if (value != null)
                {
                    theTextComponents = value;
                    check();
                }
                else
                    theTextComponents = null;
            }
        }

        [Description("The underline style to use with mis-spelt words.")]
        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public UnderlineStyle UnderlineStyle
        {
            get
            {
                return underlineStyle;
            }
            // Clearing first removes marks drawn in the old style, then the full recheck draws
            // them again in the new one.
            set
            {
                underlineStyle = value;
                ClearAllHighlights();
                ForceCheckAll();
            }
        }

        [Category("Appearance")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Description("The underline color to use with mis-spelt words.")]
        public Color UnderlineColor
        {
            get
            {
                return underlineColor;
            }
            // Same clear-then-recheck order as UnderlineStyle, for the same reason.
            set
            {
                underlineColor = value;
                ClearAllHighlights();
                ForceCheckAll();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// This is needed when the textbox has no modifications made to it, 
        /// but you want to check if the words that were ignored/added are now
        /// correct.  This forces a check on all the text regardless of whether
        /// modifications were made to the textbox.
        /// </summary>
        public void ForceCheckAll()
        {
            // Needs the parallel arrays built by check(). For each box it empties the stored old
            // text, so IdentifyChange reports the whole text as changed, and scans with the last
            // word forced in. For example, old "" and new "Helo world" give the span 0..10.
            // Afterwards the current box, adapter and old text are restored from
            // currentComponentIndex.
            if (theTextComponents != null && theTextComponents.Length > 0 && checkAsYouType)
            {
                for (int i = 0; i < theTextComponents.Length; i++)
                {
                    currentOldText = "";
                    theCurrentTextComponent = theTextComponents[i];
                    currentTbUtilityAdapter = tbUtilityAdapters[i];
                    // scanChange stores the new text back into this slot once it has checked the
                    // box.
                    oldTexts[i] = "";
                    if (theCurrentTextComponent != null)
                        scanChange(true);
                }
                theCurrentTextComponent = theTextComponents[currentComponentIndex];
                currentTbUtilityAdapter = tbUtilityAdapters[currentComponentIndex];
                currentOldText = oldTexts[currentComponentIndex];
            }
        }

        /// <summary>
        /// This method can remove the highlights made by the component from the textbox.
        /// </summary>
        public void ClearAllHighlights()
        {
            // Null adapter entries, left by null or disposed boxes in check(), are skipped.
            if (theTextComponents != null)
            {
                for (int i = 0; i < theTextComponents.Length; i++)
                    if (tbUtilityAdapters[i] != null)
                        tbUtilityAdapters[i].RemoveAllUnderlines();
            }
        }

        /// <summary>
        /// This method can be used to repaint the underlines drawn by the component.
        /// </summary>
        public void RepaintUnderlines()
        {
            // Redraws the stored underlines of every box without rescanning any text.
            if (theTextComponents != null)
            {
                for (int i = 0; i < theTextComponents.Length; i++)
                    if (tbUtilityAdapters[i] != null)
                        tbUtilityAdapters[i].FullPaint(true);
            }
        }

        /// <summary>
        /// Unlike the UserDictionaryFile property, this rejects null, does not update the
        /// userDictionaryFile field and does not recheck.
        /// </summary>
        public void SetUserDictionaryFile(string userDictionaryFile)
        {
            if (userDictionaryFile == null)
                throw new ArgumentNullException("Null file name string passed to SetUserDictionaryFile(File userDictionaryFile) - ensure userDictionaryFile parameter is not null.");
            this.RapidSpellChecker.SetUserDictionary(userDictionaryFile);
        }

        /// <summary>
        /// Raised only when handlers are attached.
        /// </summary>
        private void FireSpellCheckStarted()
        {
            if (SpellCheckStarted != null)
                SpellCheckStarted(this, new SpellCheckEventArgs());
        }

        /// <summary>
        /// Raised only when handlers are attached.
        /// </summary>
        private void FireSpellCheckFinished()
        {
            if (SpellCheckFinished != null)
                SpellCheckFinished(this, new SpellCheckEventArgs());
        }

        /// <summary>
        /// Converts slice-relative positions to box positions. For example, with checkFromPosition
        /// 10, a word at 0..5 is underlined at 10..15. Virtual, so a subclass can change how a
        /// flagged word is marked.
        /// </summary>
        protected virtual void HighlightText(BadWord theBadWord)
        {
            currentTbUtilityAdapter.Underline(theBadWord.GetStartPosition() + checkFromPosition, theBadWord.GetEndPosition() + checkFromPosition, underlineStyle, underlineColor);
        }

        /// <summary>
        /// Uses the same offset, style and color as HighlightText, so it targets the mark that
        /// HighlightText drew.
        /// </summary>
        protected virtual void DeHighlightText(BadWord theBadWord)
        {

            currentTbUtilityAdapter.RemoveUnderline(theBadWord.GetStartPosition() + checkFromPosition, theBadWord.GetEndPosition() + checkFromPosition, underlineStyle, underlineColor);
        }


        /// <summary>
        /// Acts only on the current box's menu. When a right-click position is known (-1 means
        /// none) and no text is selected, the menu gets suggestions. Otherwise the default menu
        /// items are restored.
        /// </summary>
        public virtual void OnPopup(Object sender, EventArgs e)
        {
            if (sender == theCurrentTextComponent.ContextMenu)
            {
                ArrayList suggestions;

                int carat = currentTbUtilityAdapter.LastRightClickChar;
                //user had selected text, continue working on that instead of the suggestions menu.
                if (carat != -1 && theCurrentTextComponent.SelectionLength == 0)
                {
                    if (ShowSuggestionsContextMenu || SpellContextMenuRequest != null)
                    {
                        int wordStart = FindWordStart(carat);
                        int wordEnd = FindWordEnd(carat);

                        String currentWord = theCurrentTextComponent.Text.Substring(wordStart, wordEnd - wordStart);

                        if (!currentWord.Equals(""))
                        {
                            // Trailing slots after the suggestions: Ignore All, plus Add when
                            // shown.
                            int additionalSuggestionNodes = 1;
                            if (ShowAddMenuOption)
                                additionalSuggestionNodes = 2;
                            else
                                additionalSuggestionNodes = 1;

                            suggestions = this.RapidSpellChecker.FindSuggestions(currentWord);

                            // At most seven suggestions are shown, plus a separator slot. For
                            // example, 3 suggestions with Add shown give 1+2+3 = 6 slots: 0–2
                            // suggestions, 3 separator, 4 Ignore All, 5 Add. With no suggestions,
                            // Ignore All is at 0 and Add at 1.
                            if (suggestions.Count >= 7)
                            {
                                menuItems = new MenuItem[8 + additionalSuggestionNodes];
                            }
                            else if (suggestions.Count > 0)
                            {
                                menuItems = new MenuItem[1 + additionalSuggestionNodes + suggestions.Count];
                            }
                            else
                            {
                                menuItems = new MenuItem[additionalSuggestionNodes + suggestions.Count];
                            }

                            int i = 0;
                            foreach (String s in suggestions)
                            {
                                if (i < 7)
                                {
                                    menuItems[i] = new MenuItem(s, new EventHandler(OnPopUpClick));
                                    i++;
                                }
                            }
                            // The separator is added only after at least one suggestion and is
                            // disabled so it cannot be clicked.
                            if (i > 0)
                            {
                                menuItems[i] = new MenuItem("-");
                                menuItems[i++].Enabled = false;//disable click method
                            }

                            menuItems[i] = new MenuItem("&" + IgnoreAllMenuText, new EventHandler(OnPopUpClick));
                            if (ShowAddMenuOption)
                            {
                                menuItems[i + 1] = new MenuItem("&" + AddMenuText, new EventHandler(OnPopUpClick));
                                // Add is disabled when the checker has no valid user dictionary to
                                // write to.
                                if (this.RapidSpellChecker.userDictionary == null || !this.RapidSpellChecker.userDictionary.IsValid())
                                    menuItems[i + 1].Enabled = false;
                            }

                            // The menu is replaced only when built-in suggestions are on. The
                            // request event receives the array either way, so a handler can show
                            // it itself.
                            if (ShowSuggestionsContextMenu)
                            {
                                (theCurrentTextComponent.ContextMenu).MenuItems.Clear();
                                (theCurrentTextComponent.ContextMenu).MenuItems.AddRange(menuItems);
                            }
                            if (SpellContextMenuRequest != null)
                                SpellContextMenuRequest(this, new SpellContextMenuEventArgs(menuItems, carat, wordStart, wordEnd));
                        }
                    }
                    // Returns here even when the word is empty, so the restore below runs only
                    // when no right-click position is known or text is selected.
                    return;
                }
                // Rebuilds the menu from clones of DefaultContextMenu, so the default menu keeps
                // its own items.
                if (ShowSuggestionsContextMenu)
                {
                    (theCurrentTextComponent.ContextMenu).MenuItems.Clear();
                    if (theCurrentTextComponent.DefaultContextMenu != null)
                    {
                        for (int i = 0; i < (theCurrentTextComponent.DefaultContextMenu).MenuItems.Count; i++)
                        {
                            (theCurrentTextComponent.ContextMenu).MenuItems.Add((theCurrentTextComponent.DefaultContextMenu).MenuItems[i].CloneMenu());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Call this from a right click event handler to get the required suggestions
        /// as a MenuItem array.
        /// </summary>
        public virtual MenuItem[] GetSuggestions()
        {
            ArrayList suggestions;

            int carat = currentTbUtilityAdapter.LastRightClickChar;
            if (carat != -1)
            {
                int wordStart = FindWordStart(carat);
                int wordEnd = FindWordEnd(carat);

                String currentWord = theCurrentTextComponent.Text.Substring(wordStart, wordEnd - wordStart);

                if (!currentWord.Equals(""))
                {
                    int additionalSuggestionNodes = 1;
                    if (ShowAddMenuOption)
                        additionalSuggestionNodes = 2;
                    else
                        additionalSuggestionNodes = 1;

                    suggestions = this.RapidSpellChecker.FindSuggestions(currentWord);

                    // Same sizing as OnPopup: up to seven suggestions and a separator, then Ignore
                    // All and optionally Add.
                    if (suggestions.Count >= 7)
                    {
                        menuItems = new MenuItem[8 + additionalSuggestionNodes];
                    }
                    else if (suggestions.Count > 0)
                    {
                        menuItems = new MenuItem[1 + additionalSuggestionNodes + suggestions.Count];
                    }
                    else
                    {
                        menuItems = new MenuItem[additionalSuggestionNodes + suggestions.Count];
                    }

                    int i = 0;
                    foreach (String s in suggestions)
                    {
                        if (i < 7)
                        {
                            menuItems[i] = new MenuItem(s, new EventHandler(OnPopUpClick));
                            i++;
                        }
                    }
                    if (i > 0)
                    {
                        menuItems[i] = new MenuItem("-");
                        menuItems[i++].Enabled = false;//disable click method
                    }

                    menuItems[i] = new MenuItem("&" + IgnoreAllMenuText, new EventHandler(OnPopUpClick));
                    if (ShowAddMenuOption)
                    {
                        menuItems[i + 1] = new MenuItem("&" + AddMenuText, new EventHandler(OnPopUpClick));
                        if (this.RapidSpellChecker.userDictionary == null || !this.RapidSpellChecker.userDictionary.IsValid())
                            menuItems[i + 1].Enabled = false;
                    }
                }
                else
                    return null;

                return menuItems;
            }
            else
                return null;
        }

        /// <summary>
        /// Finds the clicked item by comparing text. If two items share a text, the later one wins.
        /// The word is found again from the last right-click position, and the item's position from
        /// the end selects Add, Ignore All or a replacement.
        /// </summary>
        public void OnPopUpClick(Object sender, EventArgs e)
        {
            int menuItemWasClicked = -1;
            for (int i = 0; i < menuItems.Length; i++)
                if (((MenuItem)sender).Text == menuItems[i].Text)
                    menuItemWasClicked = i;

            if (menuItemWasClicked > -1)
            {
                int carat = currentTbUtilityAdapter.LastRightClickChar;
                if (carat != -1)
                {
                    int wordstart = FindWordStart(carat);
                    int wordend = FindWordEnd(carat);
                    String foundWord = theCurrentTextComponent.Text.Substring(wordstart, wordend - wordstart);

                    BadWord foundBadWord = new BadWord(foundWord, wordstart, wordend);
                    // With Add shown, the last slot is Add. WordAdded is raised before the checker
                    // stores the word, and the full recheck then clears its underlines.
                    if (menuItemWasClicked == (menuItems.Length - 1) && ShowAddMenuOption)
                    {
                        if (WordAdded != null)
                            WordAdded(this, new WordAddedEventArgs(foundBadWord));
                        this.RapidSpellChecker.AddWord(foundWord);
                        ForceCheckAll();

                    }
                    else if ((menuItemWasClicked == (menuItems.Length - 2) && ShowAddMenuOption) || (menuItemWasClicked == (menuItems.Length - 1) && !ShowAddMenuOption))
                    {
                        // Ignore All is second to last with Add shown, otherwise last. The event
                        // fires before the checker's ignore list changes.
                        if (WordIgnored != null)
                            WordIgnored(this, new WordIgnoredEventArgs(true, foundBadWord));
                        this.RapidSpellChecker.IgnoreAll(foundWord);
                        ForceCheckAll();

                    }
                    else
                    {
                        // Selecting the word and assigning SelectedText replaces exactly the
                        // characters between the word boundaries with the suggestion.
                        theCurrentTextComponent.SelectionStart = wordstart;
                        theCurrentTextComponent.SelectionLength = wordend - wordstart;
                        theCurrentTextComponent.SelectedText = menuItems[menuItemWasClicked].Text;

                        if (WordChanged != null)
                            WordChanged(this, new WordChangedEventArgs(false, foundBadWord, menuItems[menuItemWasClicked].Text));
                        // Rechecks all boxes so the replaced word, and any text that moved with
                        // it, is marked again.
                        ForceCheckAll();
                        // Marks TextBoxBase controls as edited, since the replacement came from
                        // code and not from typing.
                        if (theCurrentTextComponent is TextBoxBase)
                        {
                            (theCurrentTextComponent as TextBoxBase).Modified = true;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Each edit scans only the changed span and does not force in the last word, so a word
        /// still being typed is normally left alone.
        /// </summary>
        protected void OnTextChanged(Object sender, EventArgs e)
        {
            if (checkAsYouType)
                scanChange(false);
        }

        /// <summary>
        /// Only caret-moving keys trigger a scan here. Moving away from a word lets the word just
        /// typed be checked, while typed characters are handled by OnTextChanged.
        /// </summary>
        protected void OnKeyUp(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down ||
                e.KeyCode == Keys.Up ||
                e.KeyCode == Keys.Left ||
                e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.Home ||
                e.KeyCode == Keys.End ||
                e.KeyCode == Keys.PageUp ||
                e.KeyCode == Keys.PageDown)
                if (checkAsYouType)
                    scanChange(false);
        }

        /// <summary>
        /// Forces the last word in, so a word at the end of the text is checked when focus leaves.
        /// </summary>
        protected void OnLeave(Object sender, EventArgs e)
        {
            if (checkAsYouType)
                scanChange(true);
        }

        /// <summary>
        /// A left click may move the caret off a word, so the scan runs as for the navigation keys.
        /// </summary>
        protected void OnMouseUp(Object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                if (checkAsYouType)
                    scanChange(false);
        }

        /// <summary>
        /// ForceCheckAll runs first and ends on the previous current box. The current box, index,
        /// adapter and old text are then switched to the sender. If the sender is not in the list,
        /// the index stays unchanged.
        /// </summary>
        protected void OnFocus(Object sender, EventArgs e)
        {
            ForceCheckAll();
            theCurrentTextComponent = (IAYTTextBox)sender;

            //work out which text component (if more than one) is this one
            for (int i = 0; i < theTextComponents.Length; i++)
            {
                if (theTextComponents[i] == theCurrentTextComponent)
                    currentComponentIndex = i;
            }
            currentTbUtilityAdapter = tbUtilityAdapters[currentComponentIndex];
            currentOldText = oldTexts[currentComponentIndex];

            //need to re-highlight mispelt words, if the tb was a tbUtilityAdapter, the underlines are 
            //stored in its layers, so gets redrawn along with the text (ie. tb.Refresh())
            //needs to come before tbUtilityAdapter.getWordFromPosition (otherwise right click is out of synch)
            if (currentTbUtilityAdapter != null)
                currentTbUtilityAdapter.Refresh();
        }

        #region Spell Checking Methods

        /// <summary>
        /// Skipped while lockScanText is set or the box is disposed. Old text is updated only when
        /// a check actually runs, so a span that was skipped stays inside the next diff.
        /// </summary>
        private void scanChange(Boolean forceIncludeLastWord)
        {
            ArrayList allWordOccurrencesInDocument = null;
            if (!lockScanText && !theCurrentTextComponent.IsDisposed)
            {
                int[] positions = IdentifyChange();
                if (positions[0] > -1)
                {
                    wordIt.SetText(theCurrentTextComponent.Text);
                    // The word at the end of the change is included when the text got shorter,
                    // when forced, when wordIt reports a left boundary at the change end, or when
                    // it reports no right boundary at the caret.
                    bool includeLastWord = !(theCurrentTextComponent.TextLength >= currentOldText.Length && !forceIncludeLastWord && !wordIt.IsBoundaryLeft(positions[1])) || !wordIt.IsBoundaryRight(theCurrentTextComponent.SelectionStart);
                    positions = AdjustAroundWords(positions, wordIt, includeLastWord, theCurrentTextComponent.SelectionStart);
                    checkFromPosition = positions[0];
                    checkToPosition = positions[1];
                    // Checks a non-empty span, or an empty one when text was deleted. It also
                    // needs the span to start inside the text on a word that is not the last one,
                    // or the text to have shrunk, or the last word to be included.
                    if (checkToPosition > checkFromPosition || (positions[0] == positions[1] && theCurrentTextComponent.TextLength < currentOldText.Length))
                        if ((checkFromPosition < theCurrentTextComponent.TextLength && !currentWordIsLast()) || (theCurrentTextComponent.TextLength < currentOldText.Length || includeLastWord))
                        {
                            allWordOccurrencesInDocument = CheckNewText();
                            currentOldText = theCurrentTextComponent.Text;
                            oldTexts[currentComponentIndex] = currentOldText;
                        }
                }
            }

            // The list is non-null only when CheckNewText found WordsEntered subscribers.
            if (allWordOccurrencesInDocument != null)
                WordsEntered(this, new WordsEnteredEventArgs(allWordOccurrencesInDocument));
        }

        /// <summary>
        /// True when the next boundary after checkFromPosition is the end of the text, that is, the
        /// word there runs to the end.
        /// </summary>
        private bool currentWordIsLast()
        {
            return wordIt.Following(checkFromPosition) == theCurrentTextComponent.TextLength;
        }

        /// <summary>
        /// Uses diff style algorithm to find where in theTextBox text has changed... it could be improved on
        /// by using a classic diff algorithm (we just assume it is one continuous change).
        /// </summary>
        protected int[] IdentifyChange()
        {
            String newText = theCurrentTextComponent.Text;

            int changeStartAt = -1;

            // Length of the shorter of the two texts, which bounds the forward scan.
            int smallest = newText.Length > currentOldText.Length ? currentOldText.Length : newText.Length;
            for (int i = 0; i < smallest && changeStartAt < 0; i++)
            {
                if (newText[i] != currentOldText[i])
                    changeStartAt = i;
            }
            // No difference in the common part means text was only appended or cut at the end, so
            // the change starts where the shorter text ends.
            if (changeStartAt == -1)
                changeStartAt = (newText.Length > currentOldText.Length) ? currentOldText.Length : newText.Length;


            int changeEndAt = -1;
            int i2;
            // The backward scan never passes changeStartAt in either text. For example, old "the
            // cat" and new "the cart" start differing at 6. Only one backward step fits the old
            // text, and it matches, so the end comes from the line below as 8 − (7 − 6) = 7,
            // giving [6,7].
            for (i2 = 1; i2 <= currentOldText.Length - changeStartAt && i2 <= (newText.Length - changeStartAt) && changeEndAt < 0; i2++)
            {
                if (newText[newText.Length - i2] != currentOldText[currentOldText.Length - i2])
                    changeEndAt = newText.Length - i2 + 1;
            }

            // Without a differing character, the end is the start shifted by the length
            // difference.
            if (changeEndAt == -1)
                changeEndAt = newText.Length - (currentOldText.Length - changeStartAt);

            // A change starting at or after the end of the old text is an append, so it runs to
            // the end of the new text.
            if (changeStartAt >= currentOldText.Length)
                changeEndAt = newText.Length;

            if (changeEndAt == -1 && newText.Length > currentOldText.Length)
                changeEndAt = newText.Length - currentOldText.Length;

            // A pure deletion yields an empty span. For example, old "abcd" and new "abd" give 3 −
            // (4 − 2) = 1, which is clamped to [2,2].
            if (changeEndAt < changeStartAt)
                changeEndAt = changeStartAt;

            // When either text is empty, the whole new text counts as changed. ForceCheckAll
            // relies on this.
            if (smallest == 0)
            {
                changeStartAt = 0;
                changeEndAt = newText.Length;
            }


            return new int[] { changeStartAt, changeEndAt };
        }

        /// <summary>
        /// Changes the given array in place and returns it. The start moves back to its word's
        /// start unless it is already on a boundary. When the last word is excluded, the end moves
        /// back to the start of its word so a word still being typed is left out. When included,
        /// the end moves forward to the word end only if the caret sits there.
        /// </summary>
        private int[] AdjustAroundWords(int[] positions, SimpleTextBoundary stb, Boolean includeLastWord, int cursorPos)
        {
            int start = positions[0]; int end = positions[1];

            if (!wordIt.IsBoundaryLeft(start))
                start = FindWordStart(start);

            if (!includeLastWord)
            {
                end = FindWordStart(end);
            }
            else
            {
                if (cursorPos == end)
                    end = FindWordEnd(end);
            }
            positions[0] = start;
            positions[1] = end;
            return positions;
        }

        /// <summary>
        /// Checks the slice between checkFromPosition and checkToPosition, widened for tags when
        /// IgnoreXML is on. Each word in it is underlined or cleared, the box is repainted once,
        /// and the occurrence list is returned for WordsEntered.
        /// </summary>
        private ArrayList CheckNewText()
        {


            String textInput = theCurrentTextComponent.Text;
            String newText = textInput.Substring(checkFromPosition, checkToPosition - checkFromPosition);

            int indexEnd, indexStart;
            // Only the end of the slice moves. A '<' in the slice extends it to the next '>' after
            // that point, or to the end of the text. Failing that, a '>' extends it to the next
            // '<'. This way a tag cut by the slice edge is covered.
            if (IgnoreXML)
            {
                indexEnd = newText.IndexOf("<");
                if (indexEnd > -1)
                {
                    indexStart = textInput.IndexOf(">", indexEnd + checkFromPosition);
                    if (indexStart == -1)
                        indexStart = textInput.Length;

                    if (indexStart > checkToPosition)
                        checkToPosition = indexStart;

                    newText = textInput.Substring(checkFromPosition, checkToPosition - checkFromPosition);
                }
                else
                {

                    indexEnd = newText.IndexOf(">");
                    if (indexEnd > -1)
                    {
                        indexStart = textInput.IndexOf("<", indexEnd + checkFromPosition);
                        if (indexStart == -1)
                            indexStart = textInput.Length;

                        if (indexStart > checkToPosition)
                            checkToPosition = indexStart;

                        newText = textInput.Substring(checkFromPosition, checkToPosition - checkFromPosition);
                    }
                }
            }

            // The checker is locked only while Check runs. The word iteration below reads its
            // state after the lock is released.
            lock (this.RapidSpellChecker)
            {
                this.RapidSpellChecker.Check(newText);
            }

            int caratPosition = theCurrentTextComponent.SelectionStart;




            // Stays null unless WordsEntered has subscribers, which spares building the list.
            ArrayList allWordOccurrencesInDocument = null;
            if (WordsEntered != null)
                allWordOccurrencesInDocument = new ArrayList();

            String nextWord;
            while ((nextWord = this.RapidSpellChecker.GetNextWord()) != null)
            {
                // Occurrences are stored in box coordinates by adding checkFromPosition.
                if (allWordOccurrencesInDocument != null)
                    allWordOccurrencesInDocument.Add(new WordOccurrence(nextWord, this.RapidSpellChecker.WordStart + checkFromPosition, this.RapidSpellChecker.WordEnd + checkFromPosition));
                // A word is cleared when the checker does not flag it, when it is on the ignore
                // list, or when it lies inside a tag. Clearing is needed so that marks from
                // earlier scans disappear.
                if (!this.RapidSpellChecker.Flagged(nextWord) || this.RapidSpellChecker.IgnoreList.Contains(nextWord) || IsInIgnorePos(checkFromPosition + this.RapidSpellChecker.WordStart))
                {
                    DeHighlightText(new BadWord(nextWord, this.RapidSpellChecker.WordStart, this.RapidSpellChecker.WordEnd));
                }
                else
                {
                    HighlightText(new BadWord(nextWord, this.RapidSpellChecker.WordStart, this.RapidSpellChecker.WordEnd));
                }

            }

            // One full repaint after all underlines change, instead of one per word.
            currentTbUtilityAdapter.FullPaint(true);

            return allWordOccurrencesInDocument;
        }

        /// <summary>
        /// Position 0 is never inside a tag. With IgnoreXML on, it walks back from pos−1 to the
        /// nearest '&lt;' or '&gt;'. For example, in "a &lt;b&gt;c", position 3 finds '&lt;' and
        /// returns true, while position 5 finds '&gt;' and returns false.
        /// </summary>
        protected virtual Boolean IsInIgnorePos(int pos)
        {
            if (pos == 0)
                return false;
            if (IgnoreXML)
            {
                int tagStart;
                tagStart = pos - 1;
                String sText = theCurrentTextComponent.Text.Substring(0, pos);
                while (tagStart > 0 && (sText[tagStart] != '>' && sText[tagStart] != '<'))//find a > or <
                {
                    tagStart--;
                }

                if (sText[tagStart] == '<')
                    return true;//in a tag
                else
                    return false;//not in a tag
            }
            else
                return false;
        }



        /// <summary>
        /// Loads the box's current text into wordIt on every call. Positions outside the text,
        /// including its end, are returned unchanged, and a negative result is clamped to 0.
        /// </summary>
        private int FindWordStart(int pos)
        {
            int i = pos;
            wordIt.SetText(theCurrentTextComponent.Text);
            if (pos < theCurrentTextComponent.TextLength && pos >= 0)
                i = wordIt.Preceding(pos);
            if (i < 0)
                i = 0;
            return i;
        }

        /// <summary>
        /// Moves forward only when pos lies inside the text and is not already on a right boundary.
        /// Otherwise pos is returned as given.
        /// </summary>
        private int FindWordEnd(int pos)
        {
            int i = pos;
            wordIt.SetText(theCurrentTextComponent.Text);
            if (theCurrentTextComponent.TextLength > pos && !wordIt.IsBoundaryRight(pos))
                i = wordIt.Following(pos);
            if (i < 0)
                i = 0;
            return i;
        }

        #endregion 

        /// <summary>
        /// Depth-first search: an IAYTTextBox control is collected and its children are not
        /// searched. Any other control is searched recursively.
        /// </summary>
        private void AddChildTextBoxes(ArrayList boxes, Control textComponentsUnder)
        {
            foreach (Control c in textComponentsUnder.Controls)
            {
                if (c is IAYTTextBox)
                    boxes.Add(c);
                else
                    AddChildTextBoxes(boxes,c);
            }
        }
        /// <summary>
        /// Builds the box list: a single entry from the current box if there is no list, or every
        /// box under textComponentsUnder if that is set. It then recreates the parallel arrays,
        /// picks the current index (0 when the current box is not in the list), hooks each live
        /// box, and rechecks when checking as you type is on.
        /// </summary>
        private void check()
        {
            if (theTextComponents == null || theTextComponents.Length == 0)
            {
                theTextComponents = new IAYTTextBox[1];
                theTextComponents[0] = theCurrentTextComponent;
            }

            if (textComponentsUnder != null)
            {
                ArrayList textBoxes = new ArrayList();
                AddChildTextBoxes(textBoxes,textComponentsUnder);

                // ToArray with the IAYTTextBox type produces a correctly typed array for the cast.
                theTextComponents = (IAYTTextBox[])textBoxes.ToArray(Type.GetType("Zallavio.RapidSpell.IAYTTextBox"));
            }

            tbUtilityAdapters = new TextBoxUtilityAdapter[theTextComponents.Length];
            oldTexts = new String[theTextComponents.Length];
            // Array.IndexOf returns −1 when the current box is not in the list, and Math.Max turns
            // that into 0.
            currentComponentIndex = Math.Max(0, Array.IndexOf(theTextComponents, theCurrentTextComponent));

            for (int i = 0; i < theTextComponents.Length; i++)
            {
                if (theTextComponents[i] != null && !theTextComponents[i].IsDisposed)
                {
                    // Removing before adding keeps exactly one subscription per handler, even when
                    // check() runs several times for the same box.
                    theTextComponents[i].Enter -= new EventHandler(OnFocus);
                    theTextComponents[i].Enter += new EventHandler(OnFocus);
                    // Seeds each old text with the current text. The ForceCheckAll call below
                    // empties them again when checking as you type is on.
                    oldTexts[i] = theTextComponents[i].Text;
                    tbUtilityAdapters[i] = theTextComponents[i].GetTBU();
                    tbUtilityAdapters[i].TextChanged -= new EventHandler(OnTextChanged);
                    tbUtilityAdapters[i].KeyUp -= new KeyEventHandler(OnKeyUp);
                    tbUtilityAdapters[i].Leave -= new EventHandler(OnLeave);
                    tbUtilityAdapters[i].MouseReleased -= new MouseEventHandler(OnMouseUp);
                    tbUtilityAdapters[i].TextChanged += new EventHandler(OnTextChanged);
                    tbUtilityAdapters[i].KeyUp += new KeyEventHandler(OnKeyUp);
                    tbUtilityAdapters[i].Leave += new EventHandler(OnLeave);
                    tbUtilityAdapters[i].MouseReleased += new MouseEventHandler(OnMouseUp);
                    // Gives every box a menu, so OnPopup has a Popup event and a menu to fill.
                    if (theTextComponents[i].ContextMenu == null)
                        theTextComponents[i].ContextMenu = new ContextMenu();
                    theTextComponents[i].ContextMenu.Popup -= new EventHandler(OnPopup);
                    theTextComponents[i].ContextMenu.Popup += new EventHandler(OnPopup);
                }
            }
            // Boxes that were null or disposed keep null adapter and old-text entries, which
            // ClearAllHighlights and RepaintUnderlines skip.
            if (checkAsYouType)
            {
                FireSpellCheckStarted();
                ForceCheckAll();
            }
        }

        /// <summary>
        /// Alerts the checker an IAYTTextBox has been closed
        /// </summary>
        private void OnTBDisposed(object s, EventArgs e)
        {
            ((Control)s).Disposed -= new EventHandler(OnFocus);
            ((Control)s).GotFocus -= new EventHandler(OnFocus);

        }

        #endregion


    }
}
