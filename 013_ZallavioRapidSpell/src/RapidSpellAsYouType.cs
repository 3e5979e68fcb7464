/*
 * Spell checks any number of text boxes as the user types. Each registered text box gets its own
 * RapidSpellAsYouTypeAgent, kept in the agents list, while one lazily created RapidSpellChecker,
 * one UserOptions object and one autocorrection table are shared by all of them. Text boxes come
 * in through AddTextComponent, AddTextBoxBase, the TextComponent and TextBoxBase properties or
 * AutoCheckAllTextComponentsUnder, and the first registration with options enabled loads the
 * stored user options before any agent is created. Most behavior properties write through to the
 * shared checker and then, while RecheckTextOnPropertyChange is true, call ForceCheckAll so the
 * agents recheck and redraw underlines. Checker and options events come back here, trigger a
 * recheck and are raised again as this component's own events, and the context-menu methods at the
 * end act through whichever agent CurrentAgent holds.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using Zallavio.RapidSpell.Design;
using Zallavio.RapidSpell.Options;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// The designer attributes put the component in the toolbox, make TextComponent the default
    /// property in the property grid and name KLicenseProvider as the license provider that
    /// LicenseManager.Validate consults in the constructor.
    /// </summary>
    [ToolboxBitmapAttribute(typeof(System.Drawing.Bitmap))] 
    [ToolboxItem(true)]
    [DesignTimeVisible(true)]
    [Designer("System.ComponentModel.Design.ComponentDesigner, System.Design")]
    [DefaultProperty("TextComponent")]
    [LicenseProvider(typeof(Zallavio.RapidSpell.KLicenseProvider))]
    public class RapidSpellAsYouType : System.ComponentModel.Component
		{
        /// <summary>
        /// Autocorrection is on from the start. Because AutoCorrectionMap builds its built-in table
        /// only when it is first read while this flag is true, turning the flag off before any
        /// spelling error is reported means the table is never built.
        /// </summary>
        private bool _AutoCorrectEnabled = true;

        #region private member variables

        /// <summary>
        /// Backs WarnDuplicates. The setter stores it and rechecks the text boxes while
        /// RecheckTextOnPropertyChange is true.
        /// </summary>
        private bool warnDuplicates = true;

        /// <summary>
        /// The getter of SuggestSplitWords returns this field. The checker receives the value only
        /// when the SuggestSplitWords setter runs, so the initializer alone does not configure the
        /// checker.
        /// </summary>
        private bool suggestSplitWords = true;
        /// <summary>
        /// The suggestion context-menu methods near the end forward to this agent. While it is null
        /// they return null or do nothing.
        /// </summary>
        internal RapidSpellAsYouTypeAgent CurrentAgent = null;
        /// <summary>
        /// Holds the last value passed to SetRepaintTimer. The timer value each text box actually
        /// uses is stored on that box's TextBoxUtilityAdapter.
        /// </summary>
        internal int repaintTimer;
        /// <summary>
        /// OnWordAdded shifts the reported BadWord by this offset before raising WordAdded. It is
        /// protected, so a derived class can set it.
        /// </summary>
        protected int checkFromPosition;
        /// <summary>
        /// Static, so a single flag is shared by every RapidSpellAsYouType instance in the process
        /// rather than one per component.
        /// </summary>
        internal static bool lockScanText = false;
        /// <summary>
        /// Copied into UserOptions.UserOptionsFileName when Options is assigned and again just
        /// before the first Options.Load in AddTextComponent. A later change does not reach an
        /// already loaded options object.
        /// </summary>
        private string settingsFileName = "RapidSpell_UserSettings.xml";
        private bool showSuggestionsContextMenu = true;
        private static int OPTIMIZE_FOR_SPEED = 1;
        private int optimization = OPTIMIZE_FOR_SPEED;
        /// <summary>
        /// Like the other field-backed flags, this reaches the checker only through the
        /// IgnoreWordsWithDigits setter, which UseUserOptions also calls when user options are
        /// enabled.
        /// </summary>
        private bool ignoreWordsWithDigits = true;
        /// <summary>
        /// Hashing is the default. The SuggestionsMethod setter maps PhoneticSuggestions to the
        /// checker's phonetic constant and every other value to the hashing constant.
        /// </summary>
        private SuggestionsMethodType suggestionsMethod = SuggestionsMethodType.HashingSuggestions; 
        private bool lookIntoHyphenatedText = true;

        private bool checkAsYouType = true;

        /// <summary>
        /// Passed to SetConsiderationRange when the RapidSpellChecker getter first creates the
        /// checker, so a value set at design time is applied even if the property setter never runs
        /// again.
        /// </summary>
        private int considerationRange = 500;
        /// <summary>
        /// Both underline appearance setters clear every highlight before rechecking. Without that,
        /// underlines drawn in the old style or color would stay on screen when the recheck is
        /// suppressed.
        /// </summary>
        private UnderlineStyle underlineStyle = UnderlineStyle.Wavy;
        private Color underlineColor = Color.Red;
        private Zallavio.RapidSpell.Options.OptionsPresenter _OptionsPresenter;
        private bool showAddMenuOption = true;
        /// <summary>
        /// Passed to TextBoxBaseIAYTAdapter.Create each time a TextBoxBase is wrapped, by the
        /// TextBoxBase property or by AddTextBoxBase. Set it before those calls, because this class
        /// does not push a later change into adapters that already exist.
        /// </summary>
        private bool showCutCopyPasteMenuStripOnTextBoxBase = true;
        private bool _ContextMenuStripEnabled = true;
        private bool checkCompoundWords;
        private bool separateHyphenWords;
        private string dictFilePath;
        private bool showSuggestionsWhenTextIsSelected;

        /// <summary>
        /// Backs UpdateAllTextBoxes. When true, ForceCheckAll and ClearAllHighlights act on every
        /// agent; when false, they act only on the agent of theCurrentTextComponent.
        /// </summary>
        private bool checkAll = true;

        /// <summary>
        /// The default menu texts are the English keys that the GUILanguage setter looks up through
        /// CultureText.Get. This is how it tells whether a displayed text still holds its default
        /// value.
        /// </summary>
        private string defaultIgnoreAllMenuText = "Ignore All";
        private string defaultIgnoreMenuText = "Ignore";
        private string defaultAddMenuText = "Add";

        /// <summary>
        /// The texts actually shown on the menu, read and written through IgnoreAllMenuText,
        /// IgnoreMenuText and AddMenuText. They start out equal to the English defaults above.
        /// </summary>
        private string ignoreAllButtonText = "Ignore All";
        private string ignoreButtonText = "Ignore";
        private string addButtonText = "Add";

        /// <summary>
        /// The current text of the duplicate-word menu item. Its partner on the next line is the
        /// lookup key the GUILanguage setter uses to recognise the default and translate it.
        /// </summary>
        private string removeDuplicateWordText = "Remove duplicate word";
        private string defaultRemoveDuplicateWordText = "Remove duplicate word";

        #endregion

        [Description("Whether to show a cut copy paste context menu on TextBoxBase controls being checked.")]
        public bool ShowCutCopyPasteMenuOnTextBoxBase
        {
            get { return showCutCopyPasteMenuStripOnTextBoxBase;}
            set { showCutCopyPasteMenuStripOnTextBoxBase = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Zallavio.RapidSpell.Options.OptionsPresenter OptionsPresenter
        {
            // The presenter is created on first read through the property setter, not by writing
            // the field directly, so even the default presenter has its WordRemoved event wired to
            // DeIgnoreWord.
            get {
                if (_OptionsPresenter == null)
                {
                    OptionsPresenter = new Zallavio.RapidSpell.Options.OptionsPresenter();
                }
                return _OptionsPresenter; 
            }
            // Every assignment subscribes WordRemoved on the new presenter. No handler is removed
            // from the presenter being replaced.
            set { _OptionsPresenter = value;
            _OptionsPresenter.WordRemoved += new WordRemovedEventHandler(_OptionsPresenter_WordRemoved);
            }
        }

        /// <summary>
        /// When the options presenter reports a removed word, the word is taken out of the shared
        /// checker's ignore list. No recheck is started here.
        /// </summary>
        void _OptionsPresenter_WordRemoved(object sender, WordRemovedEventArgs e)
        {
            DeIgnoreWord(e.Word);
        }

        #region public events
        /// <summary>
        /// For each agent, uses its currentTbUtilityAdapter, or asks the agent's
        /// theCurrentTextComponent for one through GetTBU when that field is null, and sets its
        /// RepaintTimer. With no agents registered the loop body never runs, so neither any adapter
        /// nor repaintTimer changes.
        /// </summary>
        public void SetRepaintTimer(int milliseconds)
        {
            foreach (RapidSpellAsYouTypeAgent curAgent in agents)
            {
                TextBoxUtilityAdapter currentTbUtilityAdapter = curAgent.currentTbUtilityAdapter;
                if (currentTbUtilityAdapter == null)
                    currentTbUtilityAdapter = curAgent.theCurrentTextComponent.GetTBU();
                currentTbUtilityAdapter.RepaintTimer = milliseconds;
                repaintTimer = milliseconds;
            }
        }

        /// <summary>
        /// Raised by GetNewAgent once for each text component being registered. A handler may put
        /// its own agent into NewAgent; if none does, a default RapidSpellAsYouTypeAgent is
        /// created.
        /// </summary>
        public event NeedRapidSpellAsYouTypeAgentEventHandler NeedRapidSpellAsYouTypeAgent;

        [Description("Fired when a request is made (usually by a right click on an underlined word) for context menu.")]
        public event SpellContextMenuRequestEventHandler SpellContextMenuRequest;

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
        [Description("Fired when words have been entered (typed or pasted).")]
        public event WordsEnteredEventHandler WordsEntered;
        [Description("Fired when a spelling error is found.")]
        public event FoundSpellingErrorEventHandler FoundSpellingError;
        
        /// <summary>
        /// Subscribers to FoundSpellingError run first, so they see the args before autocorrection
        /// touches them. After that, if autocorrection applies and a map entry is found,
        /// e.Replacement is overwritten, replacing any value a handler set.
        /// </summary>
        protected internal void OnFoundSpellingError(FoundSpellingErrorEventArgs e, bool useAutoCorrectionMap) {
            if (HasFoundSpellingErrorEventHandlers()) {
                FoundSpellingError(this, e);
            }

            // The && skips reading AutoCorrectionMap when AutoCorrectEnabled is false. Reading it
            // otherwise builds the built-in table on first use. The caller's useAutoCorrectionMap
            // flag can still veto the lookup.
            if ((AutoCorrectEnabled && AutoCorrectionMap != null) & useAutoCorrectionMap) {
                string replacement = null;
                if (e.BadWord.Word != null)
                {
                    // A word flagged for capitalization skips both case-adapting lookups and goes
                    // straight to the exact-key lookup below.
                    if (e.BadWord.Reason != BadWord.REASON_CAPITALIZATION)
                    {
                        //eg. THe -> the,  not -> Not

                        // is all caps?

                        if (RapidSpellChecker.IsAllCaps(e.BadWord.Word))
                        {
                            // For a word IsAllCaps accepts, such as TEH, the lowercased key teh
                            // finds the, and the result is upper-cased to THE so the replacement
                            // keeps the word's casing.
                            replacement = AutoCorrectionMap[e.BadWord.Word.ToLower()] as string;
                            if (replacement != null)
                                replacement = replacement.ToUpper();
                        }
                        else if (RapidSpellChecker.IsStartsWithCap(e.BadWord.Word))
                        {
                            // For a word that starts with a capital, such as Teh, the lowercased
                            // key teh is looked up and its value is passed through MakeCap, so the
                            // replacement is capitalized like the original.
                            replacement = RapidSpellChecker.MakeCap(AutoCorrectionMap[e.BadWord.Word.ToLower()] as string);
                        }
                    }
                    // Reached when the case-adapting lookups were skipped or found nothing.
                    // Hashtable string keys compare case-sensitively, so here the word must match
                    // a key exactly, as with mixed-case keys such as Ameria or UnitedStates.
                    if (replacement == null)
                    {
                        replacement = AutoCorrectionMap[e.BadWord.Word] as string;
                    }
                    // Only a found replacement is written back. With no map entry, e.Replacement
                    // keeps whatever a FoundSpellingError handler left in it.
                    if (replacement != null)
                    {
                        e.Replacement = replacement;
                    }
                }
            }            
        }

        /// <summary>
        /// True when at least one FoundSpellingError handler is subscribed. OnFoundSpellingError
        /// uses it to decide whether to raise the event.
        /// </summary>
        internal bool HasFoundSpellingErrorEventHandlers()
        {
            return FoundSpellingError != null;
        }

      
        #endregion

        #region constructor

        /// <summary>
        /// Chains to the container constructor with null, so the component is not added to any
        /// container and must be disposed by its owner.
        /// </summary>
        public RapidSpellAsYouType() : this(null) {

        }
        

        /// <summary>
        /// Create a new RapidSpellAsYouType object and AddTextComponent property.
        /// <seealso cref="RapidSpellAsYouType.AddTextComponent"/>
        /// </summary>
        /// <param name="container">containter to add to.</param>
        public RapidSpellAsYouType(System.ComponentModel.IContainer container) {

            if (Zallavio.RapidSpell.ComClientInteropSupport._key == null) {
                try {
                    System.ComponentModel.LicenseManager.Validate(typeof(RapidSpellAsYouType), this);
                } catch (LicenseException) {
                }
            }

            // Adding to the container lets the container dispose this component together with its
            // other components.
            if (container != null)
                container.Add(this);

            // OnDisposed unwires the options and checker events and disposes the agents and the
            // checker. The agents list is created here, before any property can add an agent to
            // it.
            Disposed+=new EventHandler(OnDisposed);
            agents = new ArrayList();
        }
        #endregion

        #region event handlers

        /// <summary>
        /// The private checker handlers only forward to the protected internal On methods, so
        /// derived classes and agents can raise the same events without going through the checker.
        /// </summary>
        private void RapidSpellChecker_WordAdded(object sender, WordAddedEventArgs e)
        {
            OnWordAdded(e);
        }

        /// <summary>
        /// The recheck runs before subscribers are told, so the text boxes are updated by the time
        /// WordAdded handlers run. The shift is applied to the value returned by Clone, not to
        /// e.BadWord, and new args carry the shifted word with the original UndoableState and
        /// TextBox.
        /// </summary>
        protected internal void OnWordAdded(WordAddedEventArgs e)
        {
            ForceCheckAll();
            BadWord shiftedWord = e.BadWord.Clone();
            shiftedWord.Shift(checkFromPosition);
            if (WordAdded != null)
            {
                WordAdded(this, new WordAddedEventArgs(shiftedWord, e.UndoableState, e.TextBox));
            }
        }

        private void RapidSpellChecker_WordChanged(object sender, WordChangedEventArgs e)
        {
            OnWordChanged(e);
        }

        /// <summary>
        /// Rechecks first, then raises WordChanged with the same args object it received, unlike
        /// OnWordAdded, which builds new args.
        /// </summary>
        protected internal void OnWordChanged(WordChangedEventArgs e)
        {
            ForceCheckAll();
            if (WordChanged != null)
            {
                WordChanged(this, e);
            }
        }

        private void RapidSpellChecker_WordIgnored(object sender, WordIgnoredEventArgs e)
        {
            OnWordIgnored(e);
        }

        /// <summary>
        /// Same order as OnWordChanged: recheck, then WordIgnored with the original args.
        /// </summary>
        protected internal void OnWordIgnored(WordIgnoredEventArgs e)
        {
            ForceCheckAll();
            if (WordIgnored != null)
            {
                WordIgnored(this, e);
            }
        }

        /// <summary>
        /// Only raises WordsEntered; no recheck. IsWordsEnteredListeners reports whether anyone is
        /// listening.
        /// </summary>
        protected internal void OnWordsEntered(WordsEnteredEventArgs e)
        {
            if (WordsEntered != null)
            {
                WordsEntered(this, e);
            }
        }

        #endregion


        #region public functions




      

        #region formatting

        /// <summary>
        /// Raises SpellContextMenuRequest when it has subscribers.
        /// IsSpellContextMenuRequestHandlers gives the same test to other code.
        /// </summary>
        protected internal void OnSpellContextMenuRequest(SpellContextMenuEventArgs e) {
            if (SpellContextMenuRequest!=null) {
                SpellContextMenuRequest(this, e);
            }
        }


        #endregion

        [Description("Whether to show the suggestion context menu through a ContextMenuStrip (true) or a ContextMenu (false).")]
        public virtual bool ContextMenuStripEnabled {
            // Stored only. No shown code in this class reads it; it is exposed for whatever builds
            // the suggestion menu.
            get { return _ContextMenuStripEnabled; }
            set { _ContextMenuStripEnabled = value; }
        }

        #region TextBoundary

        /// <summary>
        /// The word-boundary helper whose LanguageParsing the LanguageParser setter switches
        /// between the English, German and French rules.
        /// </summary>
        private Zallavio.RapidSpell.FrameWorkSpecific.AdvancedTextBoundary wordIt = new Zallavio.RapidSpell.FrameWorkSpecific.AdvancedTextBoundary();

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Zallavio.RapidSpell.FrameWorkSpecific.AdvancedTextBoundary TextBoundary {
            get { return wordIt; }
            set { wordIt = value; }
        }
        #endregion

        #region Options
        
        [Category("Behavior")]
        [Description("The file name used to store the settings (by default in IsolatedStorage).  Changing this can ensure different applications have unique user settings.")]
        public string OptionsFileName {
            // A plain field. It takes effect only when Options is next assigned or when the first
            // AddTextComponent loads the options.
            get { return settingsFileName; }
            set { settingsFileName = value; }
        }        

        [Category("Behavior")]
        [Description("Whether to show duplicate words as errors (eg. 'this is is an error').")]
        public bool WarnDuplicates {
            get {
                return warnDuplicates;
            }
            set {
                 // Every field-backed option setter follows this pattern: store the value, then
                 // call ForceCheckAll only while RecheckTextOnPropertyChange is true, so
                 // UseUserOptions can apply several options with one recheck at the end.
                 warnDuplicates = value;
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }

        /// <summary>
        /// Copied into UserOptions.StorageLocation at the same two points as OptionsFileName: when
        /// Options is assigned and before the first load.
        /// </summary>
        private Zallavio.RapidSpell.Options.UserOptions.StorageType _StorageLocation;

        [Category("Behavior")]
        [Description("Where the user's options are stored.")]
        public UserOptions.StorageType OptionsStorageLocation
        {
            get { return _StorageLocation; }
            set { _StorageLocation = value; }
        }

        [Category("Behavior")]
           [Description("Whether to auto-correct common spelling/typographical mistakes (default is English errors).  To set a custom list (eg. other languages see AutoCorrectionMap)")]
        public bool AutoCorrectEnabled {
            get {
                return _AutoCorrectEnabled;
            }
            set {
                 // Only stores the flag. It neither builds nor discards the table, and it starts
                 // no recheck, so existing autocorrections on screen are unaffected.
                 _AutoCorrectEnabled=value;
            }
        }

        /// <summary>
        /// Null until AutoCorrectionMap is read while autocorrection is enabled, or until a caller
        /// assigns its own table. Once built, it stays even if AutoCorrectEnabled is later turned
        /// off.
        /// </summary>
        private Hashtable _AutoCorrectionMap;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("Behavior")]
        [Description("Whether to auto-correct common spelling/typographical mistakes (default is English errors).  To set a custom list (eg. other languages see AutoCorrectionMap)")]
        public virtual Hashtable AutoCorrectionMap {
            // Returns null when no table exists and autocorrection is disabled. It builds the
            // table only when both the field is null and AutoCorrectEnabled is true.
            get {
                if (_AutoCorrectionMap == null && AutoCorrectEnabled) {
                        // Each entry maps an exact typo key to its replacement. Assigning through
                        // the Hashtable indexer overwrites rather than throws on a repeated key,
                        // and keys are compared case-sensitively, so most keys are lowercase to
                        // match the lowercase lookups in OnFoundSpellingError.
                        _AutoCorrectionMap = new Hashtable();
                        _AutoCorrectionMap["abbout"] = "about";
                        _AutoCorrectionMap["abotu"] = "about";
                        // Some replacements contain more than one word, so an autocorrection can
                        // insert a space, as with abouta becoming about a.
                        _AutoCorrectionMap["abouta"] = "about a";
                        _AutoCorrectionMap["aboutit"] = "about it";
                        _AutoCorrectionMap["aboutthe"] = "about the";
                        _AutoCorrectionMap["abscence"] = "absence";
                        _AutoCorrectionMap["accesories"] = "accessories";
                        _AutoCorrectionMap["accidant"] = "accident";
                        _AutoCorrectionMap["accomodate"] = "accommodate";
                        _AutoCorrectionMap["accordingto"] = "according to";
                        _AutoCorrectionMap["accross"] = "across";
                        _AutoCorrectionMap["acheive"] = "achieve";
                        _AutoCorrectionMap["acheived"] = "achieved";
                        _AutoCorrectionMap["acheiving"] = "achieving";
                        _AutoCorrectionMap["acn"] = "can";
                        _AutoCorrectionMap["acommodate"] = "accommodate";
                        _AutoCorrectionMap["acomodate"] = "accommodate";
                        _AutoCorrectionMap["actualyl"] = "actually";
                        _AutoCorrectionMap["additinal"] = "additional";
                        _AutoCorrectionMap["addtional"] = "additional";
                        _AutoCorrectionMap["adequit"] = "adequate";
                        _AutoCorrectionMap["adequite"] = "adequate";
                        _AutoCorrectionMap["adn"] = "and";
                        _AutoCorrectionMap["advanage"] = "advantage";
                        _AutoCorrectionMap["affraid"] = "afraid";
                        _AutoCorrectionMap["afterthe"] = "after the";
                        // Keys such as this one contain a space. They can match only when a
                        // BadWord's Word itself contains a space, because the lookup uses the
                        // whole word string as the key.
                        _AutoCorrectionMap["againstt he"] = "against the";
                        _AutoCorrectionMap["aganist"] = "against";
                        _AutoCorrectionMap["aggresive"] = "aggressive";
                        _AutoCorrectionMap["agian"] = "again";
                        _AutoCorrectionMap["agreemeent"] = "agreement";
                        _AutoCorrectionMap["agreemeents"] = "agreements";
                        _AutoCorrectionMap["agreemnet"] = "agreement";
                        _AutoCorrectionMap["agreemnets"] = "agreements";
                        _AutoCorrectionMap["agressive"] = "aggressive";
                        _AutoCorrectionMap["ahppen"] = "happen";
                        _AutoCorrectionMap["ahve"] = "have";
                        _AutoCorrectionMap["allwasy"] = "always";
                        _AutoCorrectionMap["allwyas"] = "always";
                        _AutoCorrectionMap["almots"] = "almost";
                        _AutoCorrectionMap["almsot"] = "almost";
                        _AutoCorrectionMap["alomst"] = "almost";
                        // A single key can expand to two words, as alot becomes a lot, so the
                        // replacement text can be longer than the word it replaces.
                        _AutoCorrectionMap["alot"] = "a lot";
                        _AutoCorrectionMap["alraedy"] = "already";
                        _AutoCorrectionMap["alreayd"] = "already";
                        _AutoCorrectionMap["alreday"] = "already";
                        _AutoCorrectionMap["alwasy"] = "always";
                        _AutoCorrectionMap["alwats"] = "always";
                        _AutoCorrectionMap["alway"] = "always";
                        _AutoCorrectionMap["alwyas"] = "always";
                        _AutoCorrectionMap["amde"] = "made";
                        // A key stored with a capital letter is never reached by the lowercased
                        // lookups. It matches only in the final exact-key lookup of
                        // OnFoundSpellingError.
                        _AutoCorrectionMap["Ameria"] = "America";
                        _AutoCorrectionMap["amke"] = "make";
                        _AutoCorrectionMap["amkes"] = "makes";
                        _AutoCorrectionMap["anbd"] = "and";
                        _AutoCorrectionMap["andone"] = "and one";
                        _AutoCorrectionMap["andt he"] = "and the";
                        _AutoCorrectionMap["andteh"] = "and the";
                        _AutoCorrectionMap["andthe"] = "and the";
                        _AutoCorrectionMap["anothe"] = "another";
                        _AutoCorrectionMap["anual"] = "annual";
                        _AutoCorrectionMap["apparant"] = "apparent";
                        _AutoCorrectionMap["apparrent"] = "apparent";
                        _AutoCorrectionMap["appearence"] = "appearance";
                        _AutoCorrectionMap["appeares"] = "appears";
                        _AutoCorrectionMap["applicaiton"] = "application";
                        _AutoCorrectionMap["applicaitons"] = "applications";
                        _AutoCorrectionMap["applyed"] = "applied";
                        _AutoCorrectionMap["appointiment"] = "appointment";
                        _AutoCorrectionMap["approrpiate"] = "appropriate";
                        _AutoCorrectionMap["approrpriate"] = "appropriate";
                        _AutoCorrectionMap["aquisition"] = "acquisition";
                        _AutoCorrectionMap["aquisitions"] = "acquisitions";
                        // Keys with a semicolon cover an apostrophe typed as the neighbouring key.
                        // They match only if the word text handed to OnFoundSpellingError still
                        // contains the semicolon.
                        _AutoCorrectionMap["aren;t"] = "aren't";
                        _AutoCorrectionMap["arguement"] = "argument";
                        _AutoCorrectionMap["arguements"] = "arguments";
                        _AutoCorrectionMap["arn't"] = "aren't";
                        _AutoCorrectionMap["arond"] = "around";
                        _AutoCorrectionMap["artical"] = "article";
                        _AutoCorrectionMap["articel"] = "article";
                        _AutoCorrectionMap["asdvertising"] = "advertising";
                        _AutoCorrectionMap["askt he"] = "ask the";
                        _AutoCorrectionMap["assistent"] = "assistant";
                        _AutoCorrectionMap["asthe"] = "as the";
                        _AutoCorrectionMap["aswell"] = "as well";
                        _AutoCorrectionMap["atention"] = "attention";
                        _AutoCorrectionMap["atmospher"] = "atmosphere";
                        _AutoCorrectionMap["attentioin"] = "attention";
                        _AutoCorrectionMap["atthe"] = "at the";
                        _AutoCorrectionMap["audeince"] = "audience";
                        _AutoCorrectionMap["audiance"] = "audience";
                        _AutoCorrectionMap["availalbe"] = "available";
                        _AutoCorrectionMap["awya"] = "away";
                        _AutoCorrectionMap["aywa"] = "away";
                        _AutoCorrectionMap["bakc"] = "back";
                        _AutoCorrectionMap["balence"] = "balance";
                        _AutoCorrectionMap["ballance"] = "balance";
                        _AutoCorrectionMap["baout"] = "about";
                        _AutoCorrectionMap["bcak"] = "back";
                        _AutoCorrectionMap["beacuse"] = "because";
                        _AutoCorrectionMap["becasue"] = "because";
                        _AutoCorrectionMap["becaus"] = "because";
                        _AutoCorrectionMap["becausea"] = "because a";
                        _AutoCorrectionMap["becauseof"] = "because of";
                        _AutoCorrectionMap["becausethe"] = "because the";
                        _AutoCorrectionMap["becauseyou"] = "because you";
                        _AutoCorrectionMap["becomeing"] = "becoming";
                        _AutoCorrectionMap["becomming"] = "becoming";
                        _AutoCorrectionMap["becuase"] = "because";
                        _AutoCorrectionMap["becuse"] = "because";
                        _AutoCorrectionMap["befoer"] = "before";
                        _AutoCorrectionMap["beggining"] = "beginning";
                        _AutoCorrectionMap["begining"] = "beginning";
                        _AutoCorrectionMap["beginining"] = "beginning";
                        _AutoCorrectionMap["beleiev"] = "believe";
                        _AutoCorrectionMap["beleieve"] = "believe";
                        _AutoCorrectionMap["beleif"] = "belief";
                        _AutoCorrectionMap["beleive"] = "believe";
                        _AutoCorrectionMap["beleived"] = "believed";
                        _AutoCorrectionMap["beleives"] = "believes";
                        _AutoCorrectionMap["benifit"] = "benefit";
                        _AutoCorrectionMap["benifits"] = "benefits";
                        _AutoCorrectionMap["betwen"] = "between";
                        _AutoCorrectionMap["beutiful"] = "beautiful";
                        // Some replacements add accented characters to an unaccented word, so a
                        // replacement can differ from its key in accents alone, with the same
                        // letters otherwise.
                        _AutoCorrectionMap["blase"] = "blasé";
                        _AutoCorrectionMap["boxs"] = "boxes";
                        _AutoCorrectionMap["brodcast"] = "broadcast";
                        _AutoCorrectionMap["butthe"] = "but the";
                        _AutoCorrectionMap["bve"] = "be";
                        _AutoCorrectionMap["byt he"] = "by the";
                        _AutoCorrectionMap["cafe"] = "café";
                        _AutoCorrectionMap["caharcter"] = "character";
                        _AutoCorrectionMap["calcullated"] = "calculated";
                        _AutoCorrectionMap["calulated"] = "calculated";
                        // Several keys are whole phrases. Like the other keys containing spaces,
                        // they match only a BadWord whose text spans those words exactly.
                        _AutoCorrectionMap["can't of been"] = "can't have been";
                        _AutoCorrectionMap["can;t"] = "can't";
                        _AutoCorrectionMap["candidtae"] = "candidate";
                        _AutoCorrectionMap["candidtaes"] = "candidates";
                        _AutoCorrectionMap["catagory"] = "category";
                        _AutoCorrectionMap["categiory"] = "category";
                        _AutoCorrectionMap["certian"] = "certain";
                        _AutoCorrectionMap["challange"] = "challenge";
                        _AutoCorrectionMap["challanges"] = "challenges";
                        _AutoCorrectionMap["chaneg"] = "change";
                        _AutoCorrectionMap["chanegs"] = "changes";
                        _AutoCorrectionMap["changable"] = "changeable";
                        _AutoCorrectionMap["changeing"] = "changing";
                        _AutoCorrectionMap["changng"] = "changing";
                        _AutoCorrectionMap["charachter"] = "character";
                        _AutoCorrectionMap["charachters"] = "characters";
                        _AutoCorrectionMap["charactor"] = "character";
                        _AutoCorrectionMap["charecter"] = "character";
                        _AutoCorrectionMap["charector"] = "character";
                        _AutoCorrectionMap["cheif"] = "chief";
                        _AutoCorrectionMap["chekc"] = "check";
                        _AutoCorrectionMap["chnage"] = "change";
                        _AutoCorrectionMap["cieling"] = "ceiling";
                        _AutoCorrectionMap["circut"] = "circuit";
                        _AutoCorrectionMap["claer"] = "clear";
                        _AutoCorrectionMap["claered"] = "cleared";
                        _AutoCorrectionMap["claerly"] = "clearly";
                        _AutoCorrectionMap["cliant"] = "client";
                        _AutoCorrectionMap["cliche"] = "cliché";
                        _AutoCorrectionMap["cna"] = "can";
                        _AutoCorrectionMap["colection"] = "collection";
                        _AutoCorrectionMap["comanies"] = "companies";
                        _AutoCorrectionMap["comany"] = "company";
                        _AutoCorrectionMap["comapnies"] = "companies";
                        _AutoCorrectionMap["comapny"] = "company";
                        _AutoCorrectionMap["combintation"] = "combination";
                        _AutoCorrectionMap["comited"] = "committed";
                        _AutoCorrectionMap["comittee"] = "committee";
                        _AutoCorrectionMap["commadn"] = "command";
                        _AutoCorrectionMap["comming"] = "coming";
                        _AutoCorrectionMap["commitee"] = "committee";
                        _AutoCorrectionMap["committe"] = "committee";
                        _AutoCorrectionMap["committment"] = "commitment";
                        _AutoCorrectionMap["committments"] = "commitments";
                        _AutoCorrectionMap["committy"] = "committee";
                        _AutoCorrectionMap["comntain"] = "contain";
                        _AutoCorrectionMap["comntains"] = "contains";
                        _AutoCorrectionMap["compair"] = "compare";
                        _AutoCorrectionMap["company;s"] = "company's";
                        _AutoCorrectionMap["compleated"] = "completed";
                        _AutoCorrectionMap["compleatly"] = "completely";
                        _AutoCorrectionMap["compleatness"] = "completeness";
                        _AutoCorrectionMap["completly"] = "completely";
                        _AutoCorrectionMap["completness"] = "completeness";
                        _AutoCorrectionMap["composate"] = "composite";
                        _AutoCorrectionMap["comtain"] = "contain";
                        _AutoCorrectionMap["comtains"] = "contains";
                        _AutoCorrectionMap["comunicate"] = "communicate";
                        _AutoCorrectionMap["comunity"] = "community";
                        _AutoCorrectionMap["condolances"] = "condolences";
                        _AutoCorrectionMap["conected"] = "connected";
                        _AutoCorrectionMap["conferance"] = "conference";
                        _AutoCorrectionMap["confirmmation"] = "confirmation";
                        _AutoCorrectionMap["considerit"] = "considerate";
                        _AutoCorrectionMap["considerite"] = "considerate";
                        _AutoCorrectionMap["consonent"] = "consonant";
                        _AutoCorrectionMap["conspiricy"] = "conspiracy";
                        _AutoCorrectionMap["consultent"] = "consultant";
                        _AutoCorrectionMap["convertable"] = "convertible";
                        _AutoCorrectionMap["cooparate"] = "cooperate";
                        _AutoCorrectionMap["cooporate"] = "cooperate";
                        _AutoCorrectionMap["corproation"] = "corporation";
                        _AutoCorrectionMap["corproations"] = "corporations";
                        _AutoCorrectionMap["corruptable"] = "corruptible";
                        _AutoCorrectionMap["cotten"] = "cotton";
                        _AutoCorrectionMap["coudl"] = "could";
                        _AutoCorrectionMap["coudln't"] = "couldn't";
                        _AutoCorrectionMap["coudn't"] = "couldn't";
                        _AutoCorrectionMap["couldn;t"] = "couldn't";
                        _AutoCorrectionMap["couldnt"] = "couldn't";
                        _AutoCorrectionMap["couldthe"] = "could the";
                        _AutoCorrectionMap["cpoy"] = "copy";
                        _AutoCorrectionMap["creme"] = "crème";
                        _AutoCorrectionMap["ctaegory"] = "category";
                        _AutoCorrectionMap["cusotmer"] = "customer";
                        _AutoCorrectionMap["cusotmers"] = "customers";
                        _AutoCorrectionMap["cutsomer"] = "customer";
                        _AutoCorrectionMap["cutsomers"] = "customers";
                        _AutoCorrectionMap["cxan"] = "can";
                        _AutoCorrectionMap["danceing"] = "dancing";
                        _AutoCorrectionMap["dcument"] = "document";
                        _AutoCorrectionMap["deatils"] = "details";
                        _AutoCorrectionMap["decison"] = "decision";
                        _AutoCorrectionMap["decisons"] = "decisions";
                        _AutoCorrectionMap["decor"] = "décor";
                        _AutoCorrectionMap["defendent"] = "defendant";
                        _AutoCorrectionMap["definately"] = "definitely";
                        _AutoCorrectionMap["deja vu"] = "déjà vu";
                        _AutoCorrectionMap["deptartment"] = "department";
                        _AutoCorrectionMap["desicion"] = "decision";
                        _AutoCorrectionMap["desicions"] = "decisions";
                        _AutoCorrectionMap["desision"] = "decision";
                        _AutoCorrectionMap["desisions"] = "decisions";
                        _AutoCorrectionMap["detente"] = "détente";
                        _AutoCorrectionMap["develeoprs"] = "developers";
                        _AutoCorrectionMap["devellop"] = "develop";
                        _AutoCorrectionMap["develloped"] = "developed";
                        _AutoCorrectionMap["develloper"] = "developer";
                        _AutoCorrectionMap["devellopers"] = "developers";
                        _AutoCorrectionMap["develloping"] = "developing";
                        _AutoCorrectionMap["devellopment"] = "development";
                        _AutoCorrectionMap["devellopments"] = "developments";
                        _AutoCorrectionMap["devellops"] = "develop";
                        _AutoCorrectionMap["develope"] = "develop";
                        _AutoCorrectionMap["developement"] = "development";
                        _AutoCorrectionMap["developements"] = "developments";
                        _AutoCorrectionMap["developor"] = "developer";
                        _AutoCorrectionMap["developors"] = "developers";
                        _AutoCorrectionMap["develpment"] = "development";
                        _AutoCorrectionMap["diaplay"] = "display";
                        _AutoCorrectionMap["didint"] = "didn't";
                        _AutoCorrectionMap["didn;t"] = "didn't";
                        _AutoCorrectionMap["didnot"] = "did not";
                        _AutoCorrectionMap["didnt"] = "didn't";
                        _AutoCorrectionMap["difefrent"] = "different";
                        _AutoCorrectionMap["diferences"] = "differences";
                        _AutoCorrectionMap["differance"] = "difference";
                        _AutoCorrectionMap["differances"] = "differences";
                        _AutoCorrectionMap["differant"] = "different";
                        _AutoCorrectionMap["differemt"] = "different";
                        _AutoCorrectionMap["differnt"] = "different";
                        _AutoCorrectionMap["diffrent"] = "different";
                        _AutoCorrectionMap["directer"] = "director";
                        _AutoCorrectionMap["directers"] = "directors";
                        _AutoCorrectionMap["directiosn"] = "direction";
                        _AutoCorrectionMap["disatisfied"] = "dissatisfied";
                        _AutoCorrectionMap["discoverd"] = "discovered";
                        _AutoCorrectionMap["disign"] = "design";
                        _AutoCorrectionMap["dispaly"] = "display";
                        _AutoCorrectionMap["dissonent"] = "dissonant";
                        _AutoCorrectionMap["distribusion"] = "distribution";
                        _AutoCorrectionMap["divsion"] = "division";
                        _AutoCorrectionMap["do'nt"] = "don't";
                        _AutoCorrectionMap["docuement"] = "documents";
                        _AutoCorrectionMap["docuemnt"] = "document";
                        _AutoCorrectionMap["documetn"] = "document";
                        _AutoCorrectionMap["documnet"] = "document";
                        _AutoCorrectionMap["documnets"] = "documents";
                        _AutoCorrectionMap["doe snot"] = "does not";
                        _AutoCorrectionMap["doens't"] = "doesn't";
                        _AutoCorrectionMap["doese"] = "does";
                        _AutoCorrectionMap["doesn;t"] = "doesn't";
                        _AutoCorrectionMap["doesnt"] = "doesn't";
                        _AutoCorrectionMap["doign"] = "doing";
                        _AutoCorrectionMap["doimg"] = "doing";
                        _AutoCorrectionMap["doind"] = "doing";
                        _AutoCorrectionMap["dollers"] = "dollars";
                        _AutoCorrectionMap["don't no"] = "don't know";
                        _AutoCorrectionMap["don;t"] = "don't";
                        _AutoCorrectionMap["donig"] = "doing";
                        _AutoCorrectionMap["dont"] = "don't";
                        _AutoCorrectionMap["dosn't"] = "doesn't";
                        _AutoCorrectionMap["driveing"] = "driving";
                        _AutoCorrectionMap["drnik"] = "drink";
                        _AutoCorrectionMap["eclair"] = "éclair";
                        _AutoCorrectionMap["efel"] = "feel";
                        _AutoCorrectionMap["effecient"] = "efficient";
                        _AutoCorrectionMap["efort"] = "effort";
                        _AutoCorrectionMap["eforts"] = "efforts";
                        _AutoCorrectionMap["ehr"] = "her";
                        _AutoCorrectionMap["eligable"] = "eligible";
                        _AutoCorrectionMap["embarass"] = "embarrass";
                        _AutoCorrectionMap["emigre"] = "émigré";
                        _AutoCorrectionMap["enought"] = "enough";
                        _AutoCorrectionMap["entree"] = "entrée";
                        _AutoCorrectionMap["equippment"] = "equipment";
                        _AutoCorrectionMap["equivalant"] = "equivalent";
                        _AutoCorrectionMap["esle"] = "else";
                        _AutoCorrectionMap["especally"] = "especially";
                        _AutoCorrectionMap["especialyl"] = "especially";
                        _AutoCorrectionMap["espesially"] = "especially";
                        _AutoCorrectionMap["excellant"] = "excellent";
                        _AutoCorrectionMap["excercise"] = "exercise";
                        _AutoCorrectionMap["exchagne"] = "exchange";
                        _AutoCorrectionMap["exchagnes"] = "exchanges";
                        _AutoCorrectionMap["excitment"] = "excitement";
                        _AutoCorrectionMap["exhcange"] = "exchange";
                        _AutoCorrectionMap["exhcanges"] = "exchanges";
                        _AutoCorrectionMap["experiance"] = "experience";
                        _AutoCorrectionMap["experienc"] = "experience";
                        _AutoCorrectionMap["exprience"] = "experience";
                        _AutoCorrectionMap["exprienced"] = "experienced";
                        _AutoCorrectionMap["eyt"] = "yet";
                        _AutoCorrectionMap["facade"] = "façade";
                        _AutoCorrectionMap["faeture"] = "feature";
                        _AutoCorrectionMap["faetures"] = "features";
                        _AutoCorrectionMap["familair"] = "familiar";
                        _AutoCorrectionMap["familar"] = "familiar";
                        _AutoCorrectionMap["familliar"] = "familiar";
                        _AutoCorrectionMap["fammiliar"] = "familiar";
                        _AutoCorrectionMap["feild"] = "field";
                        _AutoCorrectionMap["feilds"] = "fields";
                        _AutoCorrectionMap["fianlly"] = "finally";
                        _AutoCorrectionMap["fidn"] = "find";
                        _AutoCorrectionMap["finalyl"] = "finally";
                        _AutoCorrectionMap["firends"] = "friends";
                        _AutoCorrectionMap["firts"] = "first";
                        _AutoCorrectionMap["follwo"] = "follow";
                        _AutoCorrectionMap["follwoing"] = "following";
                        _AutoCorrectionMap["fora"] = "for a";
                        _AutoCorrectionMap["foriegn"] = "foreign";
                        _AutoCorrectionMap["forthe"] = "for the";
                        _AutoCorrectionMap["forwrd"] = "forward";
                        _AutoCorrectionMap["forwrds"] = "forwards";
                        _AutoCorrectionMap["foudn"] = "found";
                        _AutoCorrectionMap["foward"] = "forward";
                        _AutoCorrectionMap["fowards"] = "forwards";
                        _AutoCorrectionMap["freind"] = "friend";
                        _AutoCorrectionMap["freindly"] = "friendly";
                        _AutoCorrectionMap["freinds"] = "friends";
                        _AutoCorrectionMap["frmo"] = "from";
                        _AutoCorrectionMap["fromt he"] = "from the";
                        _AutoCorrectionMap["fromthe"] = "from the";
                        _AutoCorrectionMap["furneral"] = "funeral";
                        _AutoCorrectionMap["fwe"] = "few";
                        _AutoCorrectionMap["garantee"] = "guarantee";
                        _AutoCorrectionMap["gaurd"] = "guard";
                        _AutoCorrectionMap["gemeral"] = "general";
                        _AutoCorrectionMap["gerat"] = "great";
                        _AutoCorrectionMap["geting"] = "getting";
                        _AutoCorrectionMap["gettin"] = "getting";
                        _AutoCorrectionMap["gievn"] = "given";
                        _AutoCorrectionMap["giveing"] = "giving";
                        _AutoCorrectionMap["gloabl"] = "global";
                        _AutoCorrectionMap["goign"] = "going";
                        _AutoCorrectionMap["gonig"] = "going";
                        _AutoCorrectionMap["govenment"] = "government";
                        _AutoCorrectionMap["goverment"] = "government";
                        _AutoCorrectionMap["gruop"] = "group";
                        _AutoCorrectionMap["gruops"] = "groups";
                        _AutoCorrectionMap["grwo"] = "grow";
                        _AutoCorrectionMap["guidlines"] = "guidelines";
                        _AutoCorrectionMap["hadbeen"] = "had been";
                        _AutoCorrectionMap["hadn;t"] = "hadn't";
                        _AutoCorrectionMap["haev"] = "have";
                        _AutoCorrectionMap["hapen"] = "happen";
                        _AutoCorrectionMap["hapened"] = "happened";
                        _AutoCorrectionMap["hapening"] = "happening";
                        _AutoCorrectionMap["hapens"] = "happens";
                        _AutoCorrectionMap["happend"] = "happened";
                        _AutoCorrectionMap["hasbeen"] = "has been";
                        _AutoCorrectionMap["hasn;t"] = "hasn't";
                        _AutoCorrectionMap["hasnt"] = "hasn't";
                        _AutoCorrectionMap["havebeen"] = "have been";
                        _AutoCorrectionMap["haveing"] = "having";
                        _AutoCorrectionMap["haven;t"] = "haven't";
                        _AutoCorrectionMap["hda"] = "had";
                        _AutoCorrectionMap["he;ll"] = "he'll";
                        _AutoCorrectionMap["hearign"] = "hearing";
                        _AutoCorrectionMap["helpfull"] = "helpful";
                        _AutoCorrectionMap["herat"] = "heart";
                        _AutoCorrectionMap["here;s"] = "here's";
                        _AutoCorrectionMap["hesaid"] = "he said";
                        _AutoCorrectionMap["hewas"] = "he was";
                        _AutoCorrectionMap["hge"] = "he";
                        _AutoCorrectionMap["hismelf"] = "himself";
                        _AutoCorrectionMap["hlep"] = "help";
                        _AutoCorrectionMap["hsa"] = "has";
                        _AutoCorrectionMap["hsi"] = "his";
                        _AutoCorrectionMap["hte"] = "the";
                        _AutoCorrectionMap["htere"] = "there";
                        _AutoCorrectionMap["htese"] = "these";
                        _AutoCorrectionMap["htey"] = "they";
                        _AutoCorrectionMap["hting"] = "thing";
                        _AutoCorrectionMap["htink"] = "think";
                        _AutoCorrectionMap["htis"] = "this";
                        _AutoCorrectionMap["htp:"] = "http:";
                        // In C# source the doubled backslash is one character, so this key is
                        // http: followed by a single backslash.
                        _AutoCorrectionMap["http:\\"] = "http://";
                        _AutoCorrectionMap["httpL"] = "http:";
                        _AutoCorrectionMap["hvae"] = "have";
                        _AutoCorrectionMap["hvaing"] = "having";
                        _AutoCorrectionMap["hwich"] = "which";
                        _AutoCorrectionMap["i"] = "I";
                        // The escaped quote makes this key I, a double quote, then m: a double
                        // quote typed in place of the apostrophe.
                        _AutoCorrectionMap["I\"m"] = "I'm";
                        _AutoCorrectionMap["I;d"] = "I'd";
                        _AutoCorrectionMap["I;ll"] = "I'll";
                        _AutoCorrectionMap["idae"] = "idea";
                        _AutoCorrectionMap["idaes"] = "ideas";
                        _AutoCorrectionMap["identofy"] = "identify";
                        _AutoCorrectionMap["ihs"] = "his";
                        _AutoCorrectionMap["imediate"] = "immediate";
                        _AutoCorrectionMap["imediatly"] = "immediately";
                        _AutoCorrectionMap["immediatly"] = "immediately";
                        _AutoCorrectionMap["importent"] = "important";
                        _AutoCorrectionMap["importnat"] = "important";
                        _AutoCorrectionMap["impossable"] = "impossible";
                        _AutoCorrectionMap["improvemnt"] = "improvement";
                        _AutoCorrectionMap["improvment"] = "improvement";
                        _AutoCorrectionMap["includ"] = "include";
                        _AutoCorrectionMap["indecate"] = "indicate";
                        _AutoCorrectionMap["indenpendence"] = "independence";
                        _AutoCorrectionMap["indenpendent"] = "independent";
                        _AutoCorrectionMap["indepedent"] = "independent";
                        _AutoCorrectionMap["independance"] = "independence";
                        _AutoCorrectionMap["independant"] = "independent";
                        _AutoCorrectionMap["influance"] = "influence";
                        _AutoCorrectionMap["infomation"] = "information";
                        _AutoCorrectionMap["informatoin"] = "information";
                        _AutoCorrectionMap["inital"] = "initial";
                        _AutoCorrectionMap["instaleld"] = "installed";
                        _AutoCorrectionMap["insted"] = "instead";
                        _AutoCorrectionMap["insurence"] = "insurance";
                        _AutoCorrectionMap["int he"] = "in the";
                        _AutoCorrectionMap["inteh"] = "in the";
                        _AutoCorrectionMap["interum"] = "interim";
                        _AutoCorrectionMap["inthe"] = "in the";
                        _AutoCorrectionMap["inwhich"] = "in which";
                        _AutoCorrectionMap["isn;t"] = "isn't";
                        _AutoCorrectionMap["isthe"] = "is the";
                        _AutoCorrectionMap["it snot"] = "it's not";
                        _AutoCorrectionMap["it' snot"] = "it's not";
                        _AutoCorrectionMap["it;ll"] = "it'll";
                        _AutoCorrectionMap["it;s"] = "it's";
                        _AutoCorrectionMap["itis"] = "it is";
                        _AutoCorrectionMap["ititial"] = "initial";
                        _AutoCorrectionMap["itnerest"] = "interest";
                        _AutoCorrectionMap["itnerested"] = "interested";
                        _AutoCorrectionMap["itneresting"] = "interesting";
                        _AutoCorrectionMap["itnerests"] = "interests";
                        _AutoCorrectionMap["itwas"] = "it was";
                        _AutoCorrectionMap["iwll"] = "will";
                        _AutoCorrectionMap["iwth"] = "with";
                        _AutoCorrectionMap["jsut"] = "just";
                        _AutoCorrectionMap["jugment"] = "judgment";
                        _AutoCorrectionMap["knowldge"] = "knowledge";
                        _AutoCorrectionMap["knowlege"] = "knowledge";
                        _AutoCorrectionMap["knwo"] = "know";
                        _AutoCorrectionMap["knwon"] = "known";
                        _AutoCorrectionMap["knwos"] = "knows";
                        _AutoCorrectionMap["konw"] = "know";
                        _AutoCorrectionMap["konwn"] = "known";
                        _AutoCorrectionMap["konws"] = "knows";
                        _AutoCorrectionMap["labratory"] = "laboratory";
                        _AutoCorrectionMap["lastyear"] = "last year";
                        _AutoCorrectionMap["learnign"] = "learning";
                        _AutoCorrectionMap["lenght"] = "length";
                        _AutoCorrectionMap["let's him"] = "lets him";
                        _AutoCorrectionMap["let's it"] = "lets it";
                        _AutoCorrectionMap["let;s"] = "let's";
                        _AutoCorrectionMap["levle"] = "level";
                        _AutoCorrectionMap["libary"] = "library";
                        _AutoCorrectionMap["librarry"] = "library";
                        _AutoCorrectionMap["librery"] = "library";
                        _AutoCorrectionMap["liek"] = "like";
                        _AutoCorrectionMap["liekd"] = "liked";
                        _AutoCorrectionMap["lieutenent"] = "lieutenant";
                        _AutoCorrectionMap["liev"] = "live";
                        _AutoCorrectionMap["likly"] = "likely";
                        _AutoCorrectionMap["lisense"] = "license";
                        _AutoCorrectionMap["littel"] = "little";
                        _AutoCorrectionMap["litttle"] = "little";
                        _AutoCorrectionMap["liuke"] = "like";
                        _AutoCorrectionMap["liveing"] = "living";
                        _AutoCorrectionMap["loev"] = "love";
                        _AutoCorrectionMap["lonly"] = "lonely";
                        _AutoCorrectionMap["lookign"] = "looking";
                        _AutoCorrectionMap["maintenence"] = "maintenance";
                        _AutoCorrectionMap["makeing"] = "making";
                        _AutoCorrectionMap["managment"] = "management";
                        _AutoCorrectionMap["mantain"] = "maintain";
                        _AutoCorrectionMap["marraige"] = "marriage";
                        _AutoCorrectionMap["memeber"] = "member";
                        _AutoCorrectionMap["merchent"] = "merchant";
                        _AutoCorrectionMap["mesage"] = "message";
                        _AutoCorrectionMap["mesages"] = "messages";
                        _AutoCorrectionMap["mispell"] = "misspell";
                        _AutoCorrectionMap["mispelling"] = "misspelling";
                        _AutoCorrectionMap["mispellings"] = "misspellings";
                        _AutoCorrectionMap["mkae"] = "make";
                        _AutoCorrectionMap["mkaes"] = "makes";
                        _AutoCorrectionMap["mkaing"] = "making";
                        _AutoCorrectionMap["moeny"] = "money";
                        _AutoCorrectionMap["morgage"] = "mortgage";
                        _AutoCorrectionMap["mroe"] = "more";
                        _AutoCorrectionMap["mysefl"] = "myself";
                        _AutoCorrectionMap["myu"] = "my";
                        _AutoCorrectionMap["naive"] = "naïve";
                        _AutoCorrectionMap["necassarily"] = "necessarily";
                        _AutoCorrectionMap["necassary"] = "necessary";
                        _AutoCorrectionMap["neccessarily"] = "necessarily";
                        _AutoCorrectionMap["neccessary"] = "necessary";
                        _AutoCorrectionMap["necesarily"] = "necessarily";
                        _AutoCorrectionMap["necesary"] = "necessary";
                        _AutoCorrectionMap["negotiaing"] = "negotiating";
                        _AutoCorrectionMap["nkow"] = "know";
                        _AutoCorrectionMap["nothign"] = "nothing";
                        _AutoCorrectionMap["nver"] = "never";
                        _AutoCorrectionMap["nwe"] = "new";
                        _AutoCorrectionMap["nwo"] = "now";
                        _AutoCorrectionMap["obediant"] = "obedient";
                        _AutoCorrectionMap["ocasion"] = "occasion";
                        _AutoCorrectionMap["occassion"] = "occasion";
                        _AutoCorrectionMap["occured"] = "occurred";
                        _AutoCorrectionMap["occurence"] = "occurrence";
                        _AutoCorrectionMap["occurrance"] = "occurrence";
                        _AutoCorrectionMap["ocur"] = "occur";
                        _AutoCorrectionMap["oeprator"] = "operator";
                        _AutoCorrectionMap["ofits"] = "of its";
                        _AutoCorrectionMap["oft he"] = "of the";
                        _AutoCorrectionMap["ofthe"] = "of the";
                        _AutoCorrectionMap["oging"] = "going";
                        _AutoCorrectionMap["ohter"] = "other";
                        _AutoCorrectionMap["omre"] = "more";
                        _AutoCorrectionMap["oneof"] = "one of";
                        _AutoCorrectionMap["onepoint"] = "one point";
                        _AutoCorrectionMap["ont he"] = "on the";
                        _AutoCorrectionMap["onthe"] = "on the";
                        _AutoCorrectionMap["onyl"] = "only";
                        _AutoCorrectionMap["oppasite"] = "opposite";
                        _AutoCorrectionMap["opperation"] = "operation";
                        _AutoCorrectionMap["oppertunity"] = "opportunity";
                        _AutoCorrectionMap["opposate"] = "opposite";
                        _AutoCorrectionMap["opposible"] = "opposable";
                        _AutoCorrectionMap["opposit"] = "opposite";
                        _AutoCorrectionMap["oppotunities"] = "opportunities";
                        _AutoCorrectionMap["oppotunity"] = "opportunity";
                        _AutoCorrectionMap["orginization"] = "organization";
                        _AutoCorrectionMap["orginized"] = "organized";
                        _AutoCorrectionMap["otehr"] = "other";
                        _AutoCorrectionMap["otu"] = "out";
                        _AutoCorrectionMap["outof"] = "out of";
                        _AutoCorrectionMap["overthe"] = "over the";
                        _AutoCorrectionMap["owrk"] = "work";
                        _AutoCorrectionMap["owuld"] = "would";
                        _AutoCorrectionMap["oxident"] = "oxidant";
                        _AutoCorrectionMap["papaer"] = "paper";
                        _AutoCorrectionMap["parliment"] = "parliament";
                        _AutoCorrectionMap["partof"] = "part of";
                        _AutoCorrectionMap["paymetn"] = "payment";
                        _AutoCorrectionMap["paymetns"] = "payments";
                        _AutoCorrectionMap["pciture"] = "picture";
                        _AutoCorrectionMap["peice"] = "piece";
                        _AutoCorrectionMap["peices"] = "pieces";
                        _AutoCorrectionMap["peolpe"] = "people";
                        _AutoCorrectionMap["peopel"] = "people";
                        _AutoCorrectionMap["percentof"] = "percent of";
                        _AutoCorrectionMap["percentto"] = "percent to";
                        _AutoCorrectionMap["performence"] = "performance";
                        _AutoCorrectionMap["perhasp"] = "perhaps";
                        _AutoCorrectionMap["perhpas"] = "perhaps";
                        _AutoCorrectionMap["permanant"] = "permanent";
                        _AutoCorrectionMap["perminent"] = "permanent";
                        _AutoCorrectionMap["personalyl"] = "personally";
                        _AutoCorrectionMap["pleasent"] = "pleasant";
                        _AutoCorrectionMap["poeple"] = "people";
                        _AutoCorrectionMap["porblem"] = "problem";
                        _AutoCorrectionMap["porblems"] = "problems";
                        _AutoCorrectionMap["porvide"] = "provide";
                        _AutoCorrectionMap["possable"] = "possible";
                        _AutoCorrectionMap["postition"] = "position";
                        _AutoCorrectionMap["potentialy"] = "potentially";
                        _AutoCorrectionMap["pregnent"] = "pregnant";
                        _AutoCorrectionMap["presance"] = "presence";
                        _AutoCorrectionMap["probelm"] = "problem";
                        _AutoCorrectionMap["probelms"] = "problems";
                        _AutoCorrectionMap["prominant"] = "prominent";
                        _AutoCorrectionMap["protege"] = "protégé";
                        _AutoCorrectionMap["protoge"] = "protégé";
                        _AutoCorrectionMap["psoition"] = "position";
                        _AutoCorrectionMap["ptogress"] = "progress";
                        _AutoCorrectionMap["puting"] = "putting";
                        _AutoCorrectionMap["pwoer"] = "power";
                        _AutoCorrectionMap["quater"] = "quarter";
                        _AutoCorrectionMap["quaters"] = "quarters";
                        _AutoCorrectionMap["quesion"] = "question";
                        _AutoCorrectionMap["quesions"] = "questions";
                        _AutoCorrectionMap["questioms"] = "questions";
                        _AutoCorrectionMap["questiosn"] = "questions";
                        _AutoCorrectionMap["questoin"] = "question";
                        _AutoCorrectionMap["quetion"] = "question";
                        _AutoCorrectionMap["quetions"] = "questions";
                        _AutoCorrectionMap["realyl"] = "really";
                        _AutoCorrectionMap["reccomend"] = "recommend";
                        _AutoCorrectionMap["reccommend"] = "recommend";
                        _AutoCorrectionMap["receieve"] = "receive";
                        _AutoCorrectionMap["recieve"] = "receive";
                        _AutoCorrectionMap["recieved"] = "received";
                        _AutoCorrectionMap["recieving"] = "receiving";
                        _AutoCorrectionMap["recomend"] = "recommend";
                        _AutoCorrectionMap["recomendation"] = "recommendation";
                        _AutoCorrectionMap["recomendations"] = "recommendations";
                        _AutoCorrectionMap["recomended"] = "recommended";
                        _AutoCorrectionMap["reconize"] = "recognize";
                        _AutoCorrectionMap["recrod"] = "record";
                        _AutoCorrectionMap["religous"] = "religious";
                        _AutoCorrectionMap["reluctent"] = "reluctant";
                        _AutoCorrectionMap["remeber"] = "remember";
                        _AutoCorrectionMap["reommend"] = "recommend";
                        _AutoCorrectionMap["representativs"] = "representatives";
                        _AutoCorrectionMap["representives"] = "representatives";
                        _AutoCorrectionMap["represetned"] = "represented";
                        _AutoCorrectionMap["represnt"] = "represent";
                        _AutoCorrectionMap["reserach"] = "research";
                        _AutoCorrectionMap["resollution"] = "resolution";
                        _AutoCorrectionMap["resorces"] = "resources";
                        _AutoCorrectionMap["respomd"] = "respond";
                        _AutoCorrectionMap["respomse"] = "response";
                        _AutoCorrectionMap["responce"] = "response";
                        _AutoCorrectionMap["responsability"] = "responsibility";
                        _AutoCorrectionMap["responsable"] = "responsible";
                        _AutoCorrectionMap["responsibile"] = "responsible";
                        _AutoCorrectionMap["responsiblity"] = "responsibility";
                        _AutoCorrectionMap["restaraunt"] = "restaurant";
                        _AutoCorrectionMap["restuarant"] = "restaurant";
                        _AutoCorrectionMap["reult"] = "result";
                        _AutoCorrectionMap["reveiw"] = "review";
                        _AutoCorrectionMap["reveiwing"] = "reviewing";
                        _AutoCorrectionMap["rumers"] = "rumors";
                        _AutoCorrectionMap["rwite"] = "write";
                        _AutoCorrectionMap["rythm"] = "rhythm";
                        _AutoCorrectionMap["saidhe"] = "said he";
                        _AutoCorrectionMap["saidit"] = "said it";
                        _AutoCorrectionMap["saidt he"] = "said the";
                        _AutoCorrectionMap["saidthat"] = "said that";
                        _AutoCorrectionMap["saidthe"] = "said the";
                        _AutoCorrectionMap["scedule"] = "schedule";
                        _AutoCorrectionMap["sceduled"] = "scheduled";
                        _AutoCorrectionMap["seance"] = "séance";
                        _AutoCorrectionMap["secratary"] = "secretary";
                        _AutoCorrectionMap["sectino"] = "section";
                        _AutoCorrectionMap["seh"] = "she";
                        _AutoCorrectionMap["selectoin"] = "selection";
                        _AutoCorrectionMap["sentance"] = "sentence";
                        _AutoCorrectionMap["separeate"] = "separate";
                        _AutoCorrectionMap["seperate"] = "separate";
                        _AutoCorrectionMap["sercumstances"] = "circumstances";
                        _AutoCorrectionMap["shcool"] = "school";
                        _AutoCorrectionMap["she;ll"] = "she'll";
                        _AutoCorrectionMap["shesaid"] = "she said";
                        _AutoCorrectionMap["shineing"] = "shining";
                        _AutoCorrectionMap["shiped"] = "shipped";
                        _AutoCorrectionMap["shoudl"] = "should";
                        _AutoCorrectionMap["shoudln't"] = "shouldn't";
                        _AutoCorrectionMap["should of been"] = "should have been";
                        _AutoCorrectionMap["should of had"] = "should have had";
                        _AutoCorrectionMap["shouldent"] = "shouldn't";
                        _AutoCorrectionMap["shouldn;t"] = "shouldn't";
                        _AutoCorrectionMap["shouldnt"] = "shouldn't";
                        _AutoCorrectionMap["showinf"] = "showing";
                        _AutoCorrectionMap["signifacnt"] = "significant";
                        _AutoCorrectionMap["simalar"] = "similar";
                        _AutoCorrectionMap["similiar"] = "similar";
                        _AutoCorrectionMap["simpyl"] = "simply";
                        _AutoCorrectionMap["sincerly"] = "sincerely";
                        _AutoCorrectionMap["sitll"] = "still";
                        _AutoCorrectionMap["smae"] = "same";
                        _AutoCorrectionMap["smoe"] = "some";
                        _AutoCorrectionMap["soem"] = "some";
                        _AutoCorrectionMap["sohw"] = "show";
                        _AutoCorrectionMap["soical"] = "social";
                        _AutoCorrectionMap["somethign"] = "something";
                        _AutoCorrectionMap["someting"] = "something";
                        _AutoCorrectionMap["somewaht"] = "somewhat";
                        _AutoCorrectionMap["somthing"] = "something";
                        _AutoCorrectionMap["somtimes"] = "sometimes";
                        _AutoCorrectionMap["soudn"] = "sound";
                        _AutoCorrectionMap["soudns"] = "sounds";
                        _AutoCorrectionMap["speach"] = "speech";
                        _AutoCorrectionMap["specificaly"] = "specifically";
                        _AutoCorrectionMap["specificalyl"] = "specifically";
                        _AutoCorrectionMap["statment"] = "statement";
                        _AutoCorrectionMap["statments"] = "statements";
                        _AutoCorrectionMap["stnad"] = "stand";
                        _AutoCorrectionMap["stopry"] = "story";
                        _AutoCorrectionMap["stoyr"] = "story";
                        _AutoCorrectionMap["stpo"] = "stop";
                        _AutoCorrectionMap["strentgh"] = "strength";
                        _AutoCorrectionMap["stroy"] = "story";
                        _AutoCorrectionMap["struggel"] = "struggle";
                        _AutoCorrectionMap["strugle"] = "struggle";
                        _AutoCorrectionMap["studnet"] = "student";
                        _AutoCorrectionMap["successfull"] = "successful";
                        _AutoCorrectionMap["successfuly"] = "successfully";
                        _AutoCorrectionMap["successfulyl"] = "successfully";
                        _AutoCorrectionMap["sucess"] = "success";
                        _AutoCorrectionMap["sucessfull"] = "successful";
                        _AutoCorrectionMap["sufficiant"] = "sufficient";
                        _AutoCorrectionMap["suposed"] = "supposed";
                        _AutoCorrectionMap["suppossed"] = "supposed";
                        _AutoCorrectionMap["suprise"] = "surprise";
                        _AutoCorrectionMap["suprised"] = "surprised";
                        _AutoCorrectionMap["swiming"] = "swimming";
                        _AutoCorrectionMap["tahn"] = "than";
                        _AutoCorrectionMap["taht"] = "that";
                        _AutoCorrectionMap["talekd"] = "talked";
                        _AutoCorrectionMap["talkign"] = "talking";
                        _AutoCorrectionMap["tath"] = "that";
                        _AutoCorrectionMap["tecnical"] = "technical";
                        _AutoCorrectionMap["teh"] = "the";
                        _AutoCorrectionMap["tehy"] = "they";
                        _AutoCorrectionMap["tellt he"] = "tell the";
                        _AutoCorrectionMap["termoil"] = "turmoil";
                        _AutoCorrectionMap["tghe"] = "the";
                        _AutoCorrectionMap["tghis"] = "this";
                        _AutoCorrectionMap["thansk"] = "thanks";
                        _AutoCorrectionMap["thats"] = "that's";
                        _AutoCorrectionMap["thatt he"] = "that the";
                        _AutoCorrectionMap["thatthe"] = "that the";
                        _AutoCorrectionMap["thecompany"] = "the company";
                        _AutoCorrectionMap["thefirst"] = "the first";
                        _AutoCorrectionMap["thegovernment"] = "the government";
                        _AutoCorrectionMap["their are"] = "there are";
                        _AutoCorrectionMap["their is"] = "there is";
                        _AutoCorrectionMap["themself"] = "themselves";
                        _AutoCorrectionMap["themselfs"] = "themselves";
                        _AutoCorrectionMap["thenew"] = "the new";
                        _AutoCorrectionMap["there's is"] = "theirs is";
                        _AutoCorrectionMap["theri"] = "their";
                        _AutoCorrectionMap["thesame"] = "the same";
                        _AutoCorrectionMap["thetwo"] = "the two";
                        _AutoCorrectionMap["they're are"] = "there are";
                        _AutoCorrectionMap["they're is"] = "there is";
                        _AutoCorrectionMap["they;l"] = "they'll";
                        _AutoCorrectionMap["they;ll"] = "they'll";
                        _AutoCorrectionMap["they;r"] = "they're";
                        _AutoCorrectionMap["they;re"] = "they're";
                        _AutoCorrectionMap["they;v"] = "they've";
                        _AutoCorrectionMap["they;ve"] = "they've";
                        _AutoCorrectionMap["theyll"] = "they'll";
                        _AutoCorrectionMap["theyve"] = "they've";
                        _AutoCorrectionMap["thgat"] = "that";
                        _AutoCorrectionMap["thge"] = "the";
                        _AutoCorrectionMap["thier"] = "their";
                        _AutoCorrectionMap["thigsn"] = "things";
                        _AutoCorrectionMap["thisyear"] = "this year";
                        _AutoCorrectionMap["thna"] = "than";
                        _AutoCorrectionMap["thne"] = "then";
                        _AutoCorrectionMap["thnig"] = "thing";
                        _AutoCorrectionMap["thnigs"] = "things";
                        _AutoCorrectionMap["threatend"] = "threatened";
                        _AutoCorrectionMap["thsi"] = "this";
                        _AutoCorrectionMap["thsoe"] = "those";
                        _AutoCorrectionMap["thta"] = "that";
                        _AutoCorrectionMap["tihs"] = "this";
                        _AutoCorrectionMap["timne"] = "time";
                        _AutoCorrectionMap["tiogether"] = "together";
                        _AutoCorrectionMap["tje"] = "the";
                        _AutoCorrectionMap["tjhe"] = "the";
                        _AutoCorrectionMap["tkae"] = "take";
                        _AutoCorrectionMap["tkaes"] = "takes";
                        _AutoCorrectionMap["tkaing"] = "taking";
                        _AutoCorrectionMap["tlaking"] = "talking";
                        _AutoCorrectionMap["todya"] = "today";
                        _AutoCorrectionMap["togehter"] = "together";
                        _AutoCorrectionMap["toldt he"] = "told the";
                        _AutoCorrectionMap["tomorow"] = "tomorrow";
                        _AutoCorrectionMap["tongiht"] = "tonight";
                        _AutoCorrectionMap["tonihgt"] = "tonight";
                        _AutoCorrectionMap["tot he"] = "to the";
                        _AutoCorrectionMap["totaly"] = "totally";
                        _AutoCorrectionMap["totalyl"] = "totally";
                        _AutoCorrectionMap["tothe"] = "to the";
                        _AutoCorrectionMap["towrad"] = "toward";
                        _AutoCorrectionMap["traditionalyl"] = "traditionally";
                        _AutoCorrectionMap["transfered"] = "transferred";
                        _AutoCorrectionMap["truely"] = "truly";
                        _AutoCorrectionMap["truley"] = "truly";
                        _AutoCorrectionMap["tryed"] = "tried";
                        _AutoCorrectionMap["tthe"] = "the";
                        _AutoCorrectionMap["tyhat"] = "that";
                        _AutoCorrectionMap["tyhe"] = "the";
                        _AutoCorrectionMap["udnerstand"] = "understand";
                        _AutoCorrectionMap["understnad"] = "understand";
                        _AutoCorrectionMap["undert he"] = "under the";
                        // Another mixed-case key, reachable only through the exact-key lookup in
                        // OnFoundSpellingError.
                        _AutoCorrectionMap["UnitedStates"] = "United States";
                        _AutoCorrectionMap["unliek"] = "unlike";
                        _AutoCorrectionMap["unpleasently"] = "unpleasantly";
                        _AutoCorrectionMap["untilll"] = "until";
                        _AutoCorrectionMap["useing"] = "using";
                        _AutoCorrectionMap["usualyl"] = "usually";
                        _AutoCorrectionMap["veyr"] = "very";
                        _AutoCorrectionMap["virtualyl"] = "virtually";
                        // The replacement keeps the hyphens and only adds the accent, so
                        // hyphenated text must reach the lookup as a single word for this key to
                        // match.
                        _AutoCorrectionMap["vis-a-vis"] = "vis-à-vis";
                        _AutoCorrectionMap["vrey"] = "very";
                        _AutoCorrectionMap["vulnerible"] = "vulnerable";
                        _AutoCorrectionMap["wa snot"] = "was not";
                        _AutoCorrectionMap["waht"] = "what";
                        _AutoCorrectionMap["warrent"] = "warrant";
                        _AutoCorrectionMap["wasnt"] = "wasn't";
                        _AutoCorrectionMap["watn"] = "want";
                        _AutoCorrectionMap["we;d"] = "we'd";
                        _AutoCorrectionMap["we;ll"] = "we'll";
                        _AutoCorrectionMap["we;re"] = "we're";
                        _AutoCorrectionMap["we;ve"] = "we've";
                        _AutoCorrectionMap["wehn"] = "when";
                        _AutoCorrectionMap["wern't"] = "weren't";
                        _AutoCorrectionMap["werre"] = "were";
                        _AutoCorrectionMap["what;s"] = "what's";
                        _AutoCorrectionMap["whcih"] = "which";
                        _AutoCorrectionMap["where;s"] = "where's";
                        _AutoCorrectionMap["wherre"] = "where";
                        _AutoCorrectionMap["whic"] = "which";
                        _AutoCorrectionMap["whicht he"] = "which the";
                        _AutoCorrectionMap["whihc"] = "which";
                        _AutoCorrectionMap["who;s"] = "who's";
                        _AutoCorrectionMap["who;ve"] = "who've";
                        _AutoCorrectionMap["whta"] = "what";
                        _AutoCorrectionMap["wief"] = "wife";
                        _AutoCorrectionMap["wierd"] = "weird";
                        _AutoCorrectionMap["wihch"] = "which";
                        _AutoCorrectionMap["wiht"] = "with";
                        _AutoCorrectionMap["willbe"] = "will be";
                        _AutoCorrectionMap["windoes"] = "windows";
                        _AutoCorrectionMap["witha"] = "with a";
                        _AutoCorrectionMap["withe"] = "with";
                        _AutoCorrectionMap["witht he"] = "with the";
                        _AutoCorrectionMap["withthe"] = "with the";
                        _AutoCorrectionMap["wiull"] = "will";
                        _AutoCorrectionMap["wnat"] = "want";
                        _AutoCorrectionMap["wnated"] = "wanted";
                        _AutoCorrectionMap["wnats"] = "wants";
                        _AutoCorrectionMap["wo'nt"] = "won't";
                        _AutoCorrectionMap["woh"] = "who";
                        _AutoCorrectionMap["wohle"] = "whole";
                        _AutoCorrectionMap["wokr"] = "work";
                        _AutoCorrectionMap["won;t"] = "won't";
                        _AutoCorrectionMap["woudl"] = "would";
                        _AutoCorrectionMap["woudln't"] = "wouldn't";
                        _AutoCorrectionMap["wouldbe"] = "would be";
                        _AutoCorrectionMap["wouldn;t"] = "wouldn't";
                        _AutoCorrectionMap["wouldnt"] = "wouldn't";
                        _AutoCorrectionMap["wriet"] = "write";
                        _AutoCorrectionMap["writting"] = "writing";
                        _AutoCorrectionMap["wrod"] = "word";
                        _AutoCorrectionMap["wroet"] = "wrote";
                        _AutoCorrectionMap["wroking"] = "working";
                        _AutoCorrectionMap["wtih"] = "with";
                        _AutoCorrectionMap["wuould"] = "would";
                        _AutoCorrectionMap["wya"] = "way";
                        _AutoCorrectionMap["yera"] = "year";
                        _AutoCorrectionMap["yeras"] = "years";
                        _AutoCorrectionMap["yersa"] = "years";
                        _AutoCorrectionMap["yoiu"] = "you";
                        _AutoCorrectionMap["you're own"] = "your own";
                        _AutoCorrectionMap["you;d"] = "you'd";
                        _AutoCorrectionMap["youre"] = "you're";
                        _AutoCorrectionMap["youare"] = "you are";
                        _AutoCorrectionMap["youve"] = "you've";
                        _AutoCorrectionMap["ytou"] = "you";
                        _AutoCorrectionMap["yuo"] = "you";
                        _AutoCorrectionMap["yuor"] = "your";
                }
                // Returns either the freshly built table, a table assigned by a caller, or null
                // when autocorrection was disabled before any table existed.
                return _AutoCorrectionMap;
            }
            // A caller-supplied table fully replaces the built-in one. Assigning null while
            // AutoCorrectEnabled is true makes the next read build the built-in table again.
            set { _AutoCorrectionMap=value;
            }
        }
        #endregion

        [Category("Behavior")]
        [Description("Whether to spell check textboxes which are disabled.")]
        public bool CheckDisabledTextBoxes {
            // Only stored here. Nothing in this class rechecks when it changes.
            get { return _CheckDisabledTextBoxes; }
            set { _CheckDisabledTextBoxes = value; }
        }
        private bool _CheckDisabledTextBoxes = false;

        [Category("Behavior")]
        [Description("Whether to spell check textboxes which are readonly.")]
        public bool CheckReadOnlyTextBoxes {
            // Only stored here, like CheckDisabledTextBoxes, with no recheck on change.
            get { return _CheckReadOnlyTextBoxes; }
            set { _CheckReadOnlyTextBoxes = value; }
        }
        private bool _CheckReadOnlyTextBoxes = false;

        #region spell checker options

        [Category("Behavior")]
        [Description("Whether to use user options.")]
        public virtual bool OptionsEnabled
        {
            // Reading or writing this property goes through Options, so it creates the UserOptions
            // object, with its event wiring, if none exists yet.
            get { return Options.Enabled; }
            set { Options.Enabled = value; }
        }

        /// <summary>
        /// Null until first read through Options, or after OnDisposed assigns null to unwire the
        /// events.
        /// </summary>
        private Zallavio.RapidSpell.Options.UserOptions _UserOptions;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Zallavio.RapidSpell.Options.UserOptions Options {
            get {
                if (_UserOptions == null) {
                    // Created through the property setter rather than the field, so the new object
                    // also receives the file name, the storage location and the three event
                    // subscriptions.
                    Options = new Zallavio.RapidSpell.Options.UserOptions();
                }
                return _UserOptions; 
            }
            set {
                // Removal with a fresh delegate works because delegates compare equal when their
                // target and method match, so the old options object stops calling back into this
                // component.
                if (_UserOptions != null) {
                    _UserOptions.OptionsSaved-=new OptionsSavedEventHandler(UserOptions_OptionsSaved);
                    _UserOptions.RecheckDocumentRequest -= new EventHandler(UserOptions_RecheckDocumentRequest);
                    _UserOptions.UserDictionaryContentChanged -= new UserOptions.UserDictionaryContentChangeEventHandler(UserOptions_UserDictionaryContentChanged);
                }
                _UserOptions = value;
                if (_UserOptions != null)
                {
                    // Name and location are pushed before the handlers are attached, so the
                    // options object points at this component's settings file from the moment it
                    // is wired.
                    _UserOptions.UserOptionsFileName = OptionsFileName;
                    _UserOptions.StorageLocation = OptionsStorageLocation;
                    _UserOptions.OptionsSaved+=new OptionsSavedEventHandler(UserOptions_OptionsSaved);
                    _UserOptions.RecheckDocumentRequest += new EventHandler(UserOptions_RecheckDocumentRequest);
                    _UserOptions.UserDictionaryContentChanged += new UserOptions.UserDictionaryContentChangeEventHandler(UserOptions_UserDictionaryContentChanged);
                }
            }
        }

        /// <summary>
        /// A recheck request from the options resets ignores: ResetIgnoredWords clears the ignore
        /// list, reloads the user dictionary, clears highlights and rechecks, in that order.
        /// </summary>
        void UserOptions_RecheckDocumentRequest(object sender, EventArgs e)
        {
            ResetIgnoredWords();
        }

        void UserOptions_UserDictionaryContentChanged(object sender, UserDictionaryContentChangedEventArgs e)
        {
            // When the checker uses a multi-file user dictionary, its file list is replaced with
            // the one in the event before the reload, so ReloadUserDictionary reads the new set.
            if (this.RapidSpellChecker.userDictionary is MultiFileUserDictionary)
            {
                (this.RapidSpellChecker.userDictionary as MultiFileUserDictionary).dictionaries = e.UserDictionaries;
            }
            
            this.RapidSpellChecker.ReloadUserDictionary();
        }

        /// <summary>
        /// Applies the saved user options.
        /// </summary>
        private void UserOptions_OptionsSaved(object sender, OptionsSavedEventArgs e) {
            // After the user saves options, UseUserOptions copies them into the component's
            // properties and then either rechecks or clears highlights.
            UseUserOptions();
        }

        #endregion

        #region GUI appeareance

        /// <summary>
        /// The language the menu texts are currently in. The setter compares texts against the
        /// defaults for this value before overwriting it, so the order of statements in the setter
        /// matters.
        /// </summary>
        private LanguageType guiLanguage = LanguageType.ENGLISH;
        [Description("The language to show the UI in."), Category("Appearance"), NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
        public LanguageType GUILanguage {
            get {
                return guiLanguage;
            }
            // Each menu text is replaced only if it still equals the default text in the old
            // language. For example, a custom AddMenuText of Append is kept when the language
            // changes. guiLanguage is assigned last because the comparisons need the old language.
            set {         
                // update user settings if default text
                if (AddMenuText == CultureText.Get(defaultAddMenuText, guiLanguage))
                    AddMenuText = CultureText.Get(defaultAddMenuText,value);
                if (IgnoreAllMenuText == CultureText.Get(defaultIgnoreAllMenuText, guiLanguage))
                    IgnoreAllMenuText = CultureText.Get(defaultIgnoreAllMenuText,value);
                if (IgnoreMenuText == CultureText.Get(defaultIgnoreMenuText, guiLanguage))
                    IgnoreMenuText = CultureText.Get(defaultIgnoreMenuText,value);
                if (RemoveDuplicateWordText == CultureText.Get(defaultRemoveDuplicateWordText, guiLanguage))
                    RemoveDuplicateWordText = CultureText.Get(defaultRemoveDuplicateWordText,value);

                guiLanguage = value;
            }
        }
        [Category("Appearance"),Description("Ignore All button text.")]
        public String IgnoreAllMenuText {
            // IgnoreAllMenuText, IgnoreMenuText and AddMenuText are plain accessors over the
            // current-text fields. The GUILanguage setter also writes them.
            get { return ignoreAllButtonText; }
            set { ignoreAllButtonText = value; }
        }

        [Category("Appearance"),Description("Ignore button text.")]
        public String IgnoreMenuText
        {
            get { return ignoreButtonText; }
            set { ignoreButtonText = value; }
        }

        [Description("Add button text."), Category("Appearance")]
        public String AddMenuText {
            get { return addButtonText; }
            set { addButtonText = value; }
        }

        /// <summary>
        /// Depth-first walk in Controls order. A TextBoxBase is collected and its own children are
        /// not searched; any other control is searched recursively. A control with no children adds
        /// nothing.
        /// </summary>
        private void AddChildTextBoxes(ArrayList boxes, Control textComponentsUnder)
        {
            foreach (Control childControl in textComponentsUnder.Controls) {
                if (childControl is TextBoxBase) {
                    boxes.Add(childControl);
                }
                else {
                    AddChildTextBoxes(boxes,childControl);
                }
            }
        }

        /// <summary>
        /// Every TextBoxBase found under the control is registered through AddTextBoxBase. Nothing
        /// checks whether a box is already managed, so running this twice over the same parent
        /// registers each box a second time.
        /// </summary>
        public void AutoCheckAllTextComponentsUnder(System.Windows.Forms.Control textComponentsUnder) {
            ArrayList listOfChildTextBoxes = new ArrayList();
            AddChildTextBoxes(listOfChildTextBoxes, textComponentsUnder);
            foreach (TextBoxBase ctrl in listOfChildTextBoxes) {
                AddTextBoxBase(ctrl);
            }
        }

        [Description("Whether to show the Add option in the context menu."), Category("Behavior")]
        public bool ShowAddMenuOption {
            get {
                return showAddMenuOption;
            }
            set {
                // The comparison only skips a redundant write; the result is the same as a plain
                // assignment.
                if (showAddMenuOption != value) {
                    showAddMenuOption = value;
                }
            }
        }

        [Description("Whether to update all text boxes when ForceCheckAll is called, usually this should be true.")]
        public bool UpdateAllTextBoxes {
            get {
                return checkAll;
            }
            set {
                // Only stored. It takes effect at the next ForceCheckAll or ClearAllHighlights.
                checkAll=value;
            }
        }

        #endregion

        #region advanced


        [Category("Behavior"),Description("Whether to ignore URLs and email addresses (requires V2Parser=true).")]
        public bool IgnoreURLsAndEmailAddresses
        {
            // Checker-backed properties read straight from RapidSpellChecker, creating it on first
            // access, so their getters report the checker's current value rather than a copy kept
            // in this class.
            get
            {
                return RapidSpellChecker.IgnoreURLsAndEmailAddresses;
            }
            set
            {
                this.RapidSpellChecker.IgnoreURLsAndEmailAddresses = value;
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }
       
        [Category("Behavior"), Description("Whether to look for capitalized suggestions, note this will slow FindSuggestions down by about 7 times.")]
        public bool FindCapitalizedSuggestions
        {
            get
            {
                return RapidSpellChecker.FindCapitalizedSuggestions;
            }
            // Unlike most options here, this setter starts no recheck of the text boxes.
            set
            {
                RapidSpellChecker.FindCapitalizedSuggestions = value;

            }
        }
        [Category("Behavior"), Description("Whether to allow words spelt with incorrect case, eg. 'africa', instead of 'Africa', this is more relaxed than AllowMixedCase.")]
        public bool AllowAnyCase
        {
            get
            {
                return this.RapidSpellChecker.AllowAnyCase;
            }
            // Changing case tolerance changes which words are flagged, so the setter rechecks
            // while RecheckTextOnPropertyChange allows it.
            set
            {
                this.RapidSpellChecker.AllowAnyCase = value;
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }

        [Category("Behavior"), Description("Whether to use parser version 2 - Set to false for backwards (pre v3.4) compatibility.")]

        public bool V2Parser {
            get { return RapidSpellChecker.V2Parser; }
            // Writes the parser flag to the checker and rechecks. IgnoreURLsAndEmailAddresses
            // depends on this parser according to its own description.
            set {
                RapidSpellChecker.V2Parser = value;
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        
        }

        [Category("Behavior"),Description("Whether to allow words spelt with mixed case, eg. MIxEd.")]
        public bool AllowMixedCase
        {
            get
            {
                return RapidSpellChecker.AllowMixedCase;
            }
            // Same write-then-optional-recheck pattern as AllowAnyCase. UseUserOptions also calls
            // this setter.
            set
            {
                RapidSpellChecker.AllowMixedCase = value;

                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();


            }
        }

        [Description("The suggestions algorithm to use."),Category("Behavior")]
        public SuggestionsMethodType SuggestionsMethod {
            get { return suggestionsMethod; }
            // Anything other than PhoneticSuggestions, including HashingSuggestions and any other
            // enum value, selects the checker's hashing constant. No recheck is started.
            set { 
                suggestionsMethod=value;
                if (suggestionsMethod == SuggestionsMethodType.PhoneticSuggestions)
                    RapidSpellChecker.SetSuggestionsMethod(RapidSpellChecker.PHONETIC_SUGGESTIONS);
                else
                    RapidSpellChecker.SetSuggestionsMethod(RapidSpellChecker.HASHING_SUGGESTIONS);
            }
        }

        [Description("Whether to ignore words with numbers in them (eg. A10 or 7-11)."), Category("Behavior")]
        public bool IgnoreWordsWithDigits {
            get {
                return ignoreWordsWithDigits;
            }
            // Keeps the field and the checker in step. The getter returns the field, not the
            // checker's value.
            set {
                ignoreWordsWithDigits=value;
                RapidSpellChecker.IgnoreWordsWithDigits = value;
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }

        private bool ignoreXML = false;
        [Description("Whether to ignore XML/HTML tags.  "), Category("Behavior")]
        public bool IgnoreXML
        {
            get
            {
                return ignoreXML;
            }
            // Stores the flag in the field and the checker, then rechecks while
            // RecheckTextOnPropertyChange is true.
            set
            {
                ignoreXML = value;
                RapidSpellChecker.IgnoreXML = ignoreXML;
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }

        [Category("Behavior"),Description("Whether the user dictionary should be used in finding suggestions for misspelt words.")]
        public bool IncludeUserDictionaryInSuggestions {
            get { return includeUserDictionaryInSuggestions; }
            // Pushed to the checker with no recheck. Text boxes are not rechecked when this option
            // changes.
            set { includeUserDictionaryInSuggestions = value;
                RapidSpellChecker.SetIncludeUserDictionaryInSuggestions(includeUserDictionaryInSuggestions);
            }
        }

        private bool includeUserDictionaryInSuggestions;

        [Description("Whether to ignore words with capital letters."), Category("Behavior")]
        public bool IgnoreCapitalizedWords {
            get {
                return ignoreCapitalizedWords;
            }
            // Goes through SetIgnoreCapitalizedWords on the checker, then rechecks like the other
            // flagging options.
            set {
                ignoreCapitalizedWords=value;
                RapidSpellChecker.SetIgnoreCapitalizedWords(ignoreCapitalizedWords);
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }

        private bool _IgnoreIncorrectSentenceCapitalization;
        [Description("Whether to ignore incorrect sentence capitalization."), Category("Behavior")]
        public bool IgnoreIncorrectSentenceCapitalization
        {
            get
            {
                return _IgnoreIncorrectSentenceCapitalization;
            }
            // Field and checker are both updated before the optional recheck, so the agents see
            // the new value when they recheck.
            set
            {
                _IgnoreIncorrectSentenceCapitalization = value;
                RapidSpellChecker.IgnoreIncorrectSentenceCapitalization = value;
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }

        [Description("Whether to ignore lower case 'i' chars in English."), Category("Behavior")]
        public bool IgnoreInEnglishLowerCaseI {
            get {
                return ignoreInEnglishLowerCaseI;
            }
            // Same pattern as the other ignore options: field, then checker, then optional
            // recheck.
            set {
                ignoreInEnglishLowerCaseI=value;
                RapidSpellChecker.IgnoreInEnglishLowerCaseI = value;
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }
        private bool ignoreCapitalizedWords = false;
        private bool ignoreInEnglishLowerCaseI = false;

        /// <summary>
        /// When false, option setters skip their own ForceCheckAll. UseUserOptions sets it false
        /// while applying several options, restores the previous value, and then performs a single
        /// recheck or clear.
        /// </summary>
        private bool _RecheckTextOnPropertyChange = true;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RecheckTextOnPropertyChange
        {
            get { return _RecheckTextOnPropertyChange; }
            set { _RecheckTextOnPropertyChange = value; }
        }

        [Description("Sets the factor for words to consider for suggestions, lower values are faster but consider less words for suggestions. If this <= 1 this method won't do anything."), Category("Advanced")]
        public int ConsiderationRange {
            get {
                return considerationRange;
            }
            // Stored and pushed to the checker with no recheck. The getter returns the field.
            set {
                considerationRange=value;
                RapidSpellChecker.SetConsiderationRange(considerationRange);
            }
        }

        [Description("Whether to treat hyphenated (-) words as separate words."), Category("Behavior")]
        public bool SeparateHyphenWords {
            get {
                return separateHyphenWords;
            }
            // Stores the flag, pushes it to the checker, then rechecks while
            // RecheckTextOnPropertyChange is true.
            set {
                separateHyphenWords=value;
                RapidSpellChecker.SetSeparateHyphenWords(separateHyphenWords);
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }

        [Description("Whether to show a context menu with suggestions when a misspelt word is right clicked, has no effect on developer set context menu."), Category("Behavior")]
        public bool ShowSuggestionsContextMenu {
            get {
                return showSuggestionsContextMenu;
            }
            // Only stored. This class does not rebuild any menu when it changes.
            set {
                showSuggestionsContextMenu=value;
            }
        }

        [Description("Whether to check for compound words, setting this to true is essential for languages such as German which allow for compound words."), Category("Behavior")]
        public bool CheckCompoundWords {
            get {
                return checkCompoundWords;
            }
            // Pushed to the checker and followed by the optional recheck, like the other options
            // that change which words are flagged.
            set {
                checkCompoundWords=value;
                RapidSpellChecker.CheckCompoundWords = value;
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }

        [Description("Whether to look for connected words in suggestions. Eg.myhouse -> my house"), Category("Behavior")]
        public bool SuggestSplitWords {
            get {
                return suggestSplitWords;
            }
            // Stored and pushed to the checker with no recheck. The getter returns the field.
            set {
                suggestSplitWords=value;
                RapidSpellChecker.SuggestSplitWords = value;
            }
        }


 

        [Description("(Optional) The user dictionary file path, if this file doesn't exist it will be created.")]
        [Category("Behavior")]
        public string UserDictionaryFile
        {
            get { return userDictionaryFile; }
            // The field is stored even in design mode, but the checker, the options and the
            // recheck are touched only outside the designer.
            set 
            {
                userDictionaryFile = value;
                if (!DesignMode)
                {
                    // Any non-null path, the empty string included, is handed to
                    // SetUserDictionary. Only null reaches the next branch.
                    if (userDictionaryFile != null)
                    {
                        RapidSpellChecker.SetUserDictionary(userDictionaryFile);
                    }
                    else if (userDictionaryFile == null || userDictionaryFile.Equals(""))
                    {
                        // A string-typed local carries the null so the call binds to the string
                        // parameter of SetUserDictionary.
                        string dummy = null;
                        RapidSpellChecker.SetUserDictionary(dummy);
                    }
                    // After the checker has loaded or dropped its user dictionary, the options
                    // object is pointed at the same dictionary instance.
                    Options.UserDictionary = RapidSpellChecker.userDictionary;
                    if (RecheckTextOnPropertyChange)
                        ForceCheckAll();
                }
            }
        }
        private string userDictionaryFile;

        [Category("Behavior")]
        [Description("(Optional) The file to be used as the main dictionary (either a full file path, or the name of an embedded resource), if this is null then the built-in US English dictionary is used.")]
        public string DictFilePath {
            get { return dictFilePath; }
            // The field keeps exactly what was assigned, but the checker receives null for both
            // null and the empty string, so the two cases behave alike at run time.
            set 
            { 
                dictFilePath = value;
                if (!DesignMode)
                {
                    if (dictFilePath != null && !dictFilePath.Equals(""))
                        RapidSpellChecker.DictFilePath = dictFilePath;
                    else if (dictFilePath == null || dictFilePath.Equals(""))   
                        RapidSpellChecker.DictFilePath = null;
                    if (RecheckTextOnPropertyChange)
                        ForceCheckAll();
                }
            }
        }




        [Description("Whether to 'look into' text with hyphens (-), if the word has hyphens in it and this is true,  the parts of the text around the hyphens will be checked individually.")]
        [Category("Advanced")]
        public bool LookIntoHyphenatedText {
            get {
                return lookIntoHyphenatedText;
            }
            // Stores the field, pushes the flag to the checker, then rechecks while
            // RecheckTextOnPropertyChange is true.
            set {
                lookIntoHyphenatedText = value;
                if (RapidSpellChecker != null)
                    RapidSpellChecker.LookIntoHyphenatedText = value;
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }
        
        

        private LanguageType languageParser = LanguageType.ENGLISH;

        [Description("The type of language parsing to use. Eg. If the dictionary is set to French, you should use the French parser."), Category("Behavior")]
        public LanguageType LanguageParser {
            get { return languageParser; }
            // The recheck starts before the TextBoundary language is switched. Every language
            // other than English (British or American) and German uses the French boundary rules.
            set { 
                languageParser = value;
                RapidSpellChecker.LanguageParser = languageParser;
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
                if (value == LanguageType.ENGLISH || value == LanguageType.AMERICAN)
                {
                    TextBoundary.LanguageParsing = Zallavio.RapidSpell.FrameWorkSpecific.SimpleTextBoundary.ENGLISH;
                }
                else if (value == LanguageType.GERMAN)
                {
                    TextBoundary.LanguageParsing = Zallavio.RapidSpell.FrameWorkSpecific.SimpleTextBoundary.GERMAN;
                }
                else
                {
                    TextBoundary.LanguageParsing = Zallavio.RapidSpell.FrameWorkSpecific.SimpleTextBoundary.FRENCH;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RapidSpellChecker RapidSpellChecker {
            // Created on first access, before any property pushes settings into it. The stored
            // considerationRange is applied at once, and the add, change and ignore events are
            // hooked.
            get {
                if (theSpellChecker == null) {
                    theSpellChecker = new RapidSpellChecker();
					theSpellChecker.SetConsiderationRange(considerationRange);
                    AddRapidSpellCheckerHandlers();
                }
                return theSpellChecker;
            }
            // The outgoing checker's handlers are removed first. UseUserOptions then reapplies
            // user options, when enabled, to the new checker, and its events are hooked last.
            set {
                if (theSpellChecker != null)
                {
                    RemoveRapidSpellCheckerHandlers();
                }
                theSpellChecker = value;
                UseUserOptions();
                AddRapidSpellCheckerHandlers();

                
            }
        }

        /// <summary>
        /// Hooks add, change and ignore so the checker's events come back through the On methods,
        /// which recheck and raise this component's events.
        /// </summary>
        private void AddRapidSpellCheckerHandlers()
        {
            if (theSpellChecker != null)
            {
                theSpellChecker.WordAdded += new WordAddedEventHandler(RapidSpellChecker_WordAdded);
                theSpellChecker.WordChanged += new WordChangedEventHandler(RapidSpellChecker_WordChanged);
                theSpellChecker.WordIgnored += new WordIgnoredEventHandler(RapidSpellChecker_WordIgnored);
            }
        }

        /// <summary>
        /// The mirror of AddRapidSpellCheckerHandlers. It is called before a checker is replaced
        /// and on disposal.
        /// </summary>
        private void RemoveRapidSpellCheckerHandlers()
        {
            if (theSpellChecker != null)
            {
                theSpellChecker.WordAdded -= new WordAddedEventHandler(RapidSpellChecker_WordAdded);
                theSpellChecker.WordChanged -= new WordChangedEventHandler(RapidSpellChecker_WordChanged);
                theSpellChecker.WordIgnored -= new WordIgnoredEventHandler(RapidSpellChecker_WordIgnored);
            }
        }
        
        #endregion

        #region warning dialogs

        [Description("Whether to show the spelling context menu regardless of whether text is currently selected."), Category("Behavior")]
        public bool ShowSuggestionsWhenTextIsSelected {
            get {
                // Only stored. Nothing in this class reads it.
                return showSuggestionsWhenTextIsSelected;
            }
            set {
                showSuggestionsWhenTextIsSelected=value;
            }
        }


        [Description("The underline style to use with mis-spelt words."), Category("Appearance"), RefreshPropertiesAttribute(RefreshProperties.Repaint)]
        public UnderlineStyle UnderlineStyle {
            get {
                return underlineStyle;
            }
            // Highlights are cleared before the recheck so underlines drawn in the previous style
            // disappear even while RecheckTextOnPropertyChange is false.
            set {
                underlineStyle=value;
                ClearAllHighlights();
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }
        [Description("The underline color to use with mis-spelt words."), Category("Appearance"), RefreshPropertiesAttribute(RefreshProperties.Repaint)]
        public Color UnderlineColor {
            get {
                return underlineColor;
            }
            // Same order as UnderlineStyle: clear, then optional recheck.
            set {
                underlineColor=value;
                ClearAllHighlights();
                if (RecheckTextOnPropertyChange)
                    ForceCheckAll();
            }
        }

        [Description("Remove duplicate word text."), Category("Appearance")]
        public String RemoveDuplicateWordText {
            // Also rewritten by the GUILanguage setter while it still equals the default text.
            get { return removeDuplicateWordText; }
            set { removeDuplicateWordText = value; }
        }

        #endregion

        [Description("Whether to spell check words as the user types/modifies text. True turns spell checking on, false turns it off."), Category("Behavior")]
        public bool CheckAsYouType {
            get {
                return checkAsYouType;
            }
            // Turning checking on raises SpellCheckStarted, optionally rechecks and forces each
            // agent to repaint. Turning it off raises SpellCheckFinished and clears highlights,
            // but only when agents exist. Every assignment, including one that changes nothing,
            // ends by calling TXPainterUpdate on each agent.
            set {
                if (value && !checkAsYouType) {
                    checkAsYouType=value;

                    FireSpellCheckStarted();

                    if (RecheckTextOnPropertyChange)
                        ForceCheckAll();
                    foreach (RapidSpellAsYouTypeAgent agent in agents)
                    {
                        agent.TXPaint(true);
                    }
                } else if (!value && checkAsYouType) {
                    checkAsYouType=value;

                    if (agents.Count > 0)
                    {
                        FireSpellCheckFinished();
                        ClearAllHighlights();
                    }
                }
                foreach(RapidSpellAsYouTypeAgent agent in agents)
                {
                    agent.TXPainterUpdate();
                }
            }
        }

        /// <summary>
        /// The shared checker, created lazily by the RapidSpellChecker getter and disposed in
        /// OnDisposed.
        /// </summary>
        private Zallavio.RapidSpell.RapidSpellChecker theSpellChecker;
        /// <summary>
        /// The component set through TextComponent, or the adapter created by the TextBoxBase
        /// property. When UpdateAllTextBoxes is false, ForceCheckAll and ClearAllHighlights act
        /// only on its agent.
        /// </summary>
        IAYTTextBox theCurrentTextComponent;
        [Category("Behavior")]
        [Description("The IAYTTextBox text box to check as the user types/modifies text.")]
        public IAYTTextBox TextComponent
        {
            get 
            {
                // While a TextBoxBase is managed through the TextBoxBase property, this reads as
                // null even though theCurrentTextComponent holds the adapter.
                if (isCheckingTextBoxBase)
                    return null;
                return theCurrentTextComponent; 
            }
            set 
            {
                // Assigning null while a TextBoxBase is managed does nothing, so the adapter stays
                // registered. Otherwise the previous component's agent is removed before the new
                // component is stored and registered.
                if (!isCheckingTextBoxBase || value != null)
                { 
                    RemoveTextComponent(theCurrentTextComponent);

                    theCurrentTextComponent = value;

                    if (value != null)
                    {
                        AddTextComponent(value);
                    }
                }
            }
        }
        /// <summary>
        /// True while the TextBoxBase property owns theCurrentTextComponent. It controls the getter
        /// and the null guard of TextComponent.
        /// </summary>
        bool isCheckingTextBoxBase = false;
        private System.Windows.Forms.TextBoxBase refTextBoxBase;

        [Category("Behavior"),Description("The TextBoxBase text box to check as the user types/modifies text. Do NOT set an AYTRichTextBox or AYTTextBox control here, use the TextComponent property instead.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public TextBoxBase TextBoxBase
        {
            get { return refTextBoxBase; }
            // Example: setting a box clears the flag so the TextComponent setter accepts the new
            // adapter and removes the old one, then sets the flag again. Setting null while the
            // flag is set clears the flag first, so TextComponent = null actually detaches the
            // adapter.
            set { 
                if (value != null)
                {
                    isCheckingTextBoxBase = false;
                    TextComponent = TextBoxBaseIAYTAdapter.Create(value, ShowCutCopyPasteMenuOnTextBoxBase);
                    isCheckingTextBoxBase = true;
                }
                else if (isCheckingTextBoxBase)
                {
                    isCheckingTextBoxBase = false;
                    TextComponent = null;
                }
                refTextBoxBase = value; 
            }
        }

        /// <summary>
        /// Matches an agent whose adapter wraps this control, or one whose TextComponent is the
        /// very same object. Returns null for a null box or when no agent matches.
        /// </summary>
        internal RapidSpellAsYouTypeAgent FindTextComponentsAgent(System.Windows.Forms.TextBoxBase tb)
        {
            if (tb == null) {
                return null;
            }
            foreach (RapidSpellAsYouTypeAgent curAgent in agents)
            {
                if (curAgent.TextComponent is TextBoxBaseIAYTAdapter &&
                    (curAgent.TextComponent as TextBoxBaseIAYTAdapter).IsManagingSameControl(tb))
                {
                    return curAgent;
                }
                if (curAgent.TextComponent == tb)
                    return curAgent;
            }
            return null;
        }

        /// <summary>
        /// Get the number of spelling errors in a text box (that this instance is managing).  This number can be used for any other purpose, such as a required field validator.  This instance manages text boxes that are added using either the TextBoxBase or TextComponent property, or the AddTextComponent method.  If this text box is not being managed by this instance of the RapidSpellAsYouType object, the return value will be -1.
        /// </summary>
        /// <param name="tb">textbox to get number of spelling errors for.</param>
        /// <returns>The number of spelling errors in text box, -1 if text box is not being managed.</returns>
        public int GetNumberOfCurrentSpellingErrors(System.Windows.Forms.TextBoxBase tb)
        {
            // The lookup follows the same matching rules as FindTextComponentsAgent, so -1 is
            // returned both for a null box and for one registered with no agent here.
            RapidSpellAsYouTypeAgent agent  =  FindTextComponentsAgent(tb);
            if (agent == null) { return -1; }
            return agent.GetNumberOfCurrentSpellingErrors();
        }

        /// <summary>
        /// Get the number of spelling errors in a text box (that this instance is managing).  This number can be used for any other purpose, such as a required field validator.  This instance manages text boxes that are added using either the TextBoxBase or TextComponent property, or the AddTextComponent method.  If this text box is not being managed by this instance of the RapidSpellAsYouType object, the return value will be -1.
        /// </summary>
        /// <param name="tb">textbox to get number of spelling errors for.</param>
        /// <returns>The number of spelling errors in text box, -1 if text box is not being managed.</returns>
        public int GetNumberOfCurrentSpellingErrors(IAYTTextBox tb)
        {
            // Same as the TextBoxBase overload, but matched through the IAYTTextBox overload of
            // FindTextComponentsAgent.
            RapidSpellAsYouTypeAgent agent  =  FindTextComponentsAgent(tb);
            if (agent == null) { return -1; }
            return agent.GetNumberOfCurrentSpellingErrors();
        }




        /// <summary>
        /// Two adapters match when IsManagingSameControl says they wrap the same control, so a
        /// different adapter over an already managed control still finds the existing agent. Any
        /// other component must be the same object.
        /// </summary>
        internal RapidSpellAsYouTypeAgent FindTextComponentsAgent(IAYTTextBox tb) {
            if (tb == null) {
                return null;
            }
            foreach (RapidSpellAsYouTypeAgent curAgent in agents) {
                if (curAgent.TextComponent is TextBoxBaseIAYTAdapter &&
                    tb is TextBoxBaseIAYTAdapter &&
                    (tb as TextBoxBaseIAYTAdapter).IsManagingSameControl((curAgent.TextComponent as TextBoxBaseIAYTAdapter))) {
                    return curAgent;
                }
                if (curAgent.TextComponent == tb)
                    return curAgent;
            }
            return null;
        }

        /// <summary>
        /// Set the UserOption properties where possible
        /// </summary>
        private void SetUserOptionDefaults() {
            // Seeds the options object with the component's current values so that Options.Load,
            // which runs next in AddTextComponent, overrides them with whatever the stored
            // settings contain.
            Options.SetUserOptions(this.CheckAsYouType, this.IncludeUserDictionaryInSuggestions, this.IgnoreWordsWithDigits, this.IgnoreURLsAndEmailAddresses, this.IgnoreCapitalizedWords, this.AllowMixedCase, this.AllowAnyCase, Options.FindSuggestions, true);
        }

        /// <summary>
        /// Transfer the user options to member variables.
        /// </summary>
        private void UseUserOptions() {
            // Does nothing while options are disabled. Otherwise it turns off per-property
            // rechecks, copies seven options in, restores the flag, and then does one
            // ForceCheckAll, or clears highlights when checking as you type is off.
            if (Options.Enabled) {
                bool origVal = RecheckTextOnPropertyChange;
                RecheckTextOnPropertyChange = false;

                CheckAsYouType = Options.CheckAsYouType;
                AllowAnyCase = Options.AllowAnyCase;
                AllowMixedCase = Options.AllowMixedCase;
                IgnoreCapitalizedWords = Options.IgnoreCapitalizedWords;
                IgnoreURLsAndEmailAddresses = Options.IgnoreURLsAndEmailAddresses;
                IgnoreWordsWithDigits = Options.IgnoreWordsWithDigits;
                IncludeUserDictionaryInSuggestions = Options.IncludeUserDictionaryInSuggestions;
                
                RecheckTextOnPropertyChange = origVal;
                if (CheckAsYouType)
                    ForceCheckAll();
                else
                    ClearAllHighlights();
            }
        }
        #endregion

        /// <summary>
        /// Set after the first successful Options.Load in AddTextComponent, so the settings file is
        /// read once per component.
        /// </summary>
        internal bool haveLoadedUserOptions = false;
        #region agent functionality


        /// <summary>
        /// agents[i--] reads index 0 and the loop's i++ brings i back to 0, so each pass removes
        /// the first agent until the list is empty. SpellCheckFinished is then raised once.
        /// </summary>
        public void ClearTextComponents() {
            for (int i = 0; i < agents.Count; i++) {
                RapidSpellAsYouTypeAgent agent = agents[i--] as RapidSpellAsYouTypeAgent;
                agents.Remove(agent);
                agent.ClearAllHighlights();
                agent.Dispose();
            }
            if (agents.Count == 0)
                FireSpellCheckFinished();
        }
        /// <summary>
        /// Adds a text component to be managed by this instance. The RapidSpellAsYouType instance will watch and spell check the textbox as the user types (regardless of the setting of CheckAsYouType). For more information see <see cref="TextBoxBase.TextComponent">TextComponent</see>, <see cref="RapidSpellAsYouType.RemoveTextComponent">RemoveTextComponent</see> method and <see cref="RapidSpellAsYouType.RemoveAllTextComponents">RemoveAllTextComponents</see> method.
        /// </summary>
        /// <param name="textComponent">The text component to manage.</param>
        public virtual void AddTextComponent(IAYTTextBox textComponent)
        {
            // With options enabled, the first registration seeds defaults, points the options at
            // the settings file and loads them. An IOException is rethrown at run time and
            // swallowed only in the designer, and in either case haveLoadedUserOptions is not set.
            // Every registration then reapplies the options.
            if (Options.Enabled)
            {
                if (!haveLoadedUserOptions)
                {
                    SetUserOptionDefaults();
                    Options.UserOptionsFileName = OptionsFileName;
                    Options.StorageLocation = OptionsStorageLocation;
                        try
                        {
                            Options.Load();
                        }
                        catch (System.IO.IOException)
                        {
                            if (!DesignMode)
                            {
                                throw;
                            }
                        }
                    haveLoadedUserOptions = true;
                }
                UseUserOptions();
            }
            // No lookup for an existing agent happens here, so each call appends a new agent, even
            // for a component already being managed.
            RapidSpellAsYouTypeAgent rper = GetNewAgent();
            rper.TextComponent = textComponent;
            agents.Add(rper);
            // SpellCheckStarted fires only on the transition from zero to one registered
            // component.
            if (agents.Count == 1)
                FireSpellCheckStarted();
        }

        public System.Collections.Generic.List<IAYTTextBox> GetTextComponents()
        {
            // Returns a new list in registration order, so changing it does not affect which
            // components are managed.
            System.Collections.Generic.List<IAYTTextBox> list = new System.Collections.Generic.List<IAYTTextBox>(agents.Count);
            foreach (RapidSpellAsYouTypeAgent agent in agents)
            {
                list.Add(agent.TextComponent);
            }
            return list;
        }
        /// <summary>
        /// Creates a new agent/coordinator instance for each textbox this instance is mananging.  This allows one instance of RapidSpellAsYouType for multiple text boxes, but means that each textbox has it's own instance of ContextMenu, Hashtable to store underlined words, etc.
        /// </summary>
        /// <returns></returns>
        private RapidSpellAsYouTypeAgent GetNewAgent()
        {
            // Gives NeedRapidSpellAsYouTypeAgent subscribers the chance to supply an agent, for
            // example a subclass, and falls back to a default agent bound to this component.
            NeedRapidSpellAsYouTypeAgentEventArgs args = new NeedRapidSpellAsYouTypeAgentEventArgs();
            OnNeedRapidSpellAsYouTypeAgent(args);
            if (args.NewAgent == null)
            {
                args.NewAgent = new RapidSpellAsYouTypeAgent(this);
            }
            return args.NewAgent;
        }

        /// <summary>
        /// Virtual, so a subclass can supply agents without subscribing to the event.
        /// </summary>
        protected virtual void OnNeedRapidSpellAsYouTypeAgent(NeedRapidSpellAsYouTypeAgentEventArgs e)
        {
            if (NeedRapidSpellAsYouTypeAgent != null)
            {
                NeedRapidSpellAsYouTypeAgent(this, e);
            }
        }

        public virtual void AddTextBoxBase(System.Windows.Forms.TextBoxBase textComponent)
        {
            // Wraps the box with the current ShowCutCopyPasteMenuOnTextBoxBase setting and
            // registers it like any other component.
            AddTextComponent(TextBoxBaseIAYTAdapter.Create(textComponent, ShowCutCopyPasteMenuOnTextBoxBase));
 
            
        }
        public virtual void RemoveTextBoxBase(System.Windows.Forms.TextBoxBase textComponent)
        {
            // An unmanaged box is ignored, but SpellCheckFinished is still raised whenever the
            // list ends up empty, even if it was already empty before the call.
            RapidSpellAsYouTypeAgent agent = FindTextComponentsAgent(textComponent);
            if (agent != null) {
                agents.Remove(agent);
                agent.ClearAllHighlights();
                agent.Dispose();
            }
            if (agents.Count == 0)
                FireSpellCheckFinished();
        }

        public virtual void RemoveAllTextComponents()
        {
            // Walks backwards so RemoveAt never shifts an index still to be visited. Null entries
            // are removed without being disposed.
            for (int i = agents.Count - 1; i >= 0; i--)
            {
                if (agents[i] != null) {
                    (agents[i] as RapidSpellAsYouTypeAgent).ClearAllHighlights();
                    (agents[i] as RapidSpellAsYouTypeAgent).Dispose();
                }
                agents.RemoveAt(i);
            }
			// Raised unconditionally, even when there were no agents to remove.
			FireSpellCheckFinished();
        }

        /// <summary>
        /// Stop monitoring the passed text component for spelling mistakes.
        /// </summary>
        /// <param name="textComponent">The text component.</param>
        public virtual void RemoveTextComponent(IAYTTextBox textComponent) {
            // Finds the agent by the same matching rules as FindTextComponentsAgent, then removes
            // it, clears its highlights and disposes it. The TextComponent setter uses this to
            // drop the previous component.
            RapidSpellAsYouTypeAgent agent = FindTextComponentsAgent(textComponent);
            if (agent != null) {
                agents.Remove(agent);
                agent.ClearAllHighlights();
                agent.Dispose();
            }
                if (agents.Count == 0)
                    FireSpellCheckFinished();
        }

        /// <summary>
        /// Raises the SpellCheckStarted event.
        /// </summary>
        void FireSpellCheckStarted()
        {
            // SpellCheckStarted is raised by AddTextComponent for the first component and by
            // CheckAsYouType when it turns on.
            if (SpellCheckStarted != null)
            {
                SpellCheckStarted(this, new SpellCheckEventArgs());
            }
        }

        /// <summary>
        /// Raises the SpellCheckFinished event.
        /// </summary>
        void FireSpellCheckFinished()
        {
            // Raised when the last agent is removed, by RemoveAllTextComponents, and when
            // CheckAsYouType turns off while agents exist.
            if (SpellCheckFinished != null)
                SpellCheckFinished(this, new SpellCheckEventArgs());
        }

        /// <summary>
        /// One agent per managed text component, in registration order. Created in the constructor.
        /// </summary>
        ArrayList agents;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IAYTTextBox[] TextComponents {
            // Write-only. Highlights are cleared while the old agents still exist, every old agent
            // is disposed, the list is emptied, and each new component is registered through
            // AddTextComponent, which loads options the first time.
            set {
                ClearAllHighlights();
                if (agents != null)
                {
                    foreach (RapidSpellAsYouTypeAgent agent in agents)
                    {
                        agent.Dispose();
                    }
                }
                agents.Clear();
                if (value != null)
                {
                    foreach (IAYTTextBox ctrl in value)
                    {
                        AddTextComponent(ctrl);
                    }
                }
            }
        }

        #endregion agent functionality

        #region constructor - disposal etc

        /// <summary>
        /// Assigning null through Options unsubscribes the options events. Checker handlers are
        /// removed before the checker is disposed, and each agent is disposed, though the agents
        /// list itself is left as it is.
        /// </summary>
        private void OnDisposed(object s, EventArgs e)
        {
            this.Options = null;

            RemoveRapidSpellCheckerHandlers();

            foreach (RapidSpellAsYouTypeAgent agent in agents)
            {
                agent.Dispose();
            }

            if (theSpellChecker != null) theSpellChecker.Dispose();
        }
        #endregion

        /// <summary>
        /// Lets other code skip building WordsEnteredEventArgs when no one listens.
        /// </summary>
        internal bool IsWordsEnteredListeners() {
            if (WordsEntered != null) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tells other code whether a SpellContextMenuRequest handler will receive the request.
        /// </summary>
        internal bool IsSpellContextMenuRequestHandlers() {
            if (SpellContextMenuRequest != null) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The public ignore and unignore methods find the agent that manages the given box and
        /// forward to it. For a box this component does not manage they do nothing.
        /// </summary>
        public virtual void IgnoreOnce(BadWord badWord, IAYTTextBox textBox)
        {
            RapidSpellAsYouTypeAgent agent = FindTextComponentsAgent(textBox);
            if (agent != null) {
                agent.IgnoreOnce(badWord);
            }
        }

        public virtual void IgnoreOnce(BadWord badWord, TextBoxBase textBox)
        {
            RapidSpellAsYouTypeAgent agent = FindTextComponentsAgent(textBox);
            if (agent != null) {
                agent.IgnoreOnce(badWord);
            }
        }

        /// <summary>
        /// Same routing as IgnoreOnce, but calls the agent's ProcessIgnoreOnce.
        /// </summary>
        internal void ProcessIgnoreOnce(BadWord badWord, IAYTTextBox textBox) {
            RapidSpellAsYouTypeAgent agent = FindTextComponentsAgent(textBox);
            if (agent != null) {
                agent.ProcessIgnoreOnce(badWord);
            }
        }

        internal void ProcessIgnoreOnce(BadWord badWord, TextBoxBase textBox) {
            RapidSpellAsYouTypeAgent agent = FindTextComponentsAgent(textBox);
            if (agent != null) {
                agent.ProcessIgnoreOnce(badWord);
            }
        }

        /// <summary>
        /// Unignores the word only in the agent for this one box.
        /// </summary>
        public virtual void UnignoreWord(BadWord badWord, IAYTTextBox textBox)
        {
            RapidSpellAsYouTypeAgent agent = FindTextComponentsAgent(textBox);
            if (agent != null) {
                agent.UnignoreWord(badWord);
            }
        }

        public virtual void UnignoreWord(BadWord badWord, TextBoxBase textBox)
        {
            RapidSpellAsYouTypeAgent agent = FindTextComponentsAgent(textBox);
            if (agent != null) {
                agent.UnignoreWord(badWord);
            }
        }

        /// <summary>
        /// Without a box, every agent is asked to unignore the word.
        /// </summary>
        public virtual void UnignoreWord(BadWord badWord)
        {
            foreach (RapidSpellAsYouTypeAgent agent in agents)
            {
                agent.UnignoreWord(badWord);
            }
        }

        /// <summary>
        /// Remove a word a user wants all instances of (case insensitive) of to be spell checked as correct
        /// </summary>
        /// <param name="word">The word to stop ignoring.</param>
        internal void DeIgnoreWord(string word)
        {
            // Removes the word from the shared checker's ignore list. No recheck happens here, so
            // underlines return at the next check.
            RapidSpellChecker.IgnoreList.Remove(word);

        }

        /// <summary>
        /// Forces the RapidSpell instance (or instances if the UpdateAllTextBoxes property is true) to spell check all text it is registered as a  manager (see methods like AddTextComponent, TextComponent and TextBoxBase properties).  In implentations where no textbox is focused, but the text component is registered via the AddTextComponent method or TextBoxBase/TextComponent properties, this method will force the spell check to occur, by forcing a paint event to correctly draw the underlines.
        /// </summary>
        public void ForceCheckAll()
        {
            // With UpdateAllTextBoxes on, every agent rechecks. Otherwise only the agent of
            // theCurrentTextComponent does, so components registered only through AddTextComponent
            // are not rechecked on this path.
            if (UpdateAllTextBoxes)
            {
                foreach (RapidSpellAsYouTypeAgent agent in agents)
                {
                    agent.ForceCheckAll();
                }
                return;
            }
            if (theCurrentTextComponent != null)
            {
                RapidSpellAsYouTypeAgent curAgent = FindTextComponentsAgent(theCurrentTextComponent);
                if (curAgent != null)
                    curAgent.ForceCheckAll();
            }
        }


        public void ClearAllHighlights()
        {
            // Mirrors ForceCheckAll, with a null guard on agents. With UpdateAllTextBoxes off and
            // no TextComponent set, nothing is cleared.
            if (UpdateAllTextBoxes && agents != null)
            {
                foreach (RapidSpellAsYouTypeAgent agent in agents)
                {
                    agent.ClearAllHighlights();
                }
                return;
            }
            if (theCurrentTextComponent != null)
            {
                RapidSpellAsYouTypeAgent curAgent = FindTextComponentsAgent(theCurrentTextComponent);
                if (curAgent != null)
                {
                    curAgent.ClearAllHighlights();
                }
            }
        }

        /// <summary>
        /// Calls Refresh on every managed component, whatever the UpdateAllTextBoxes setting.
        /// </summary>
        internal void RefreshTextBoxes()
        {
            foreach (RapidSpellAsYouTypeAgent agent in agents)
            {
                agent.TextComponent.Refresh();
            }
        }

        /// <summary>
        /// Forces every agent's text-box utility adapter to paint in full, redrawing underlines on
        /// all managed components.
        /// </summary>
        public void RepaintUnderlines()
        {
            foreach (RapidSpellAsYouTypeAgent agent in agents)
            {
                agent.TextComponent.GetTBU().FullPaint(true);
            }
        }

        /// <summary>
        /// Clear all words which are currently being ignored such as ignore all words. Also clears highlighting and causes a recheck of the document.
        /// <seealso cref="RapidSpellAsYouType.ClearAllHighlights"/>
        /// <seealso cref="RapidSpellAsYouType.ForceCheckAll"/>
        /// </summary>
        public virtual void ResetIgnoredWords()
        {
            // Order: clear the ignore list, reload the user dictionary, clear every highlight,
            // then recheck, so no underline from before the reset survives.
            RapidSpellChecker.IgnoreList.Clear();
            RapidSpellChecker.ReloadUserDictionary();
            ClearAllHighlights();

            ForceCheckAll();
        }

        #region suggestion context menu

        /// <summary>
        /// Both context-menu helpers return null when no agent is current.
        /// </summary>
        public virtual ToolStripItem[] GetSuggestionsToolStripItems()
        {
            if (CurrentAgent != null)
            {
                return CurrentAgent.GetSuggestionsToolStripItems();
            }
            return null;
        }

        public ContextMenuInformation GetSuggestionContextMenuInformation()
        {
            if (CurrentAgent != null)
            {
                return CurrentAgent.GetSuggestionContextMenuInformation();
            }
            return null;
        }

        /// <summary>
        /// The menu-click forwarders do nothing while CurrentAgent is null. Otherwise the current
        /// agent carries out the change, ignore or add.
        /// </summary>
        public void ChangeWordMenuItem_Click(String replacementWord, bool isRemoveDuplicateItem)
        {
            if (CurrentAgent != null) CurrentAgent.ChangeWordMenuItem_Click(replacementWord, isRemoveDuplicateItem);
        }

        public void IgnoreOnceMenuItem_Click()
        {
            if (CurrentAgent != null) CurrentAgent.IgnoreOnceMenuItem_Click();
        }

        public void IgnoreAllMenuItem_Click()
        {
            if (CurrentAgent != null) CurrentAgent.IgnoreAllMenuItem_Click();
        }

        public void AddMenuItem_Click()
        {
            if (CurrentAgent != null) CurrentAgent.AddMenuItem_Click();
        }
        #endregion
    }
}
