using Zallavio.RapidSpell.Event;
using System;
using System.Windows.Forms;
using System.Threading;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Summary description for RapidSpellGUI.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    [System.ComponentModel.ToolboxItem(false)]
    public class RapidSpellGUI : System.Windows.Forms.Form, IUserInterfaceForm
    {
        /// <summary>
        /// Use this value for SetSuggestionsMethod() to switch the suggestion
        /// finding methods to the phonetic method
        /// </summary>		
        public static int PHONETIC_SUGGESTIONS = 1;
        /// <summary>
        /// Use this value for SetSuggestionsMethod() to switch the suggestion
        /// finding methods to the hashtables method, the default
        /// </summary>
        public static int HASHING_SUGGESTIONS = 2;

        protected System.Windows.Forms.Button changeButton;
        protected System.Windows.Forms.Button ignoreButton;
        protected System.Windows.Forms.Button ignoreAllButton;
        protected System.Windows.Forms.Button addButton;
        protected System.Windows.Forms.Button changeAllButton;
        protected System.Windows.Forms.Button cancelButton;
        protected System.Windows.Forms.CheckBox suggestionFinderCheckBox;
        protected System.Windows.Forms.TextBox queryWordPane;
        protected System.Windows.Forms.ListBox suggestionsList;
        protected System.Windows.Forms.Label suggestionsLabel;
        protected System.Windows.Forms.Label notInDictionaryLabel;
        protected ICheckerEngine theSpellChecker;
        protected bool active;
        protected bool checkingSelection;
        protected System.Drawing.Size defaultButtonSize;
        protected int fromPosition;
        protected int toPosition;
        protected int subFromPosition;
        protected int subToPosition;
        private bool queryTextBoxMultiline;

        protected bool findSuggestions;

        //keep a reference to the suggestion finding thread
        private SuggestionFinder suggestionFinder;
        private System.Threading.Thread preCheckThread;

        //indicates whether the checking has wrapped around
        protected bool wrapped;

        //what is the bad word that we are workin on
        protected BadWord theBadWord;

        private AdvancedTextBoundary wordIt;

        //events

        //the event that holds the delegates to be ran when spell check is started
        public event SpellCheckEventHandler SpellCheckStarted;
        public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);

        //the event that holds the delegates to be ran when spell check is ended
        public event SpellCheckEventHandler SpellCheckFinished;

        //the event that holds the delegates to be ran when a word is ignored
        public event WordIgnoredEventHandler WordIgnored;
        public delegate void WordIgnoredEventHandler(object sender, WordIgnoredEventArgs e);

        //the event that holds the delegates to be ran when a word is changed
        public event WordChangedEventHandler WordChanged;
        public delegate void WordChangedEventHandler(object sender, WordChangedEventArgs e);

        //the event that holds the delegates to be ran when a word is added
        public event WordAddedEventHandler WordAdded;
        public delegate void WordAddedEventHandler(object sender, WordAddedEventArgs e);

        //whether duplicate words are reported as errors
        private bool warnDuplicates;

        //============== UI TEXT ============
        private string ignoreButtonText;
        private string notInDictionaryLabelText;
        private string inDictionaryLabelText;

        //-------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to diplay when finished checking the selection text, 
        /// asking if user wants to continue checking the whole
        /// text.
        /// </summary>
        public string FinishedCheckingSelectionPopUpText { get; set; }

        //-------------------------------------------------------
        /// <summary>
        /// Gets or sets the caption of the window appearing when finished checking the selection text, 
        /// asking if user wants to continue checking the whole
        /// text
        /// </summary>
        public string FinishedCheckingSelectionPopUpTitle { get; set; }

        //-------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to display when the check is complete.
        /// </summary>
        public string CheckCompletePopUpText { get; set; }

        //-------------------------------------------------------
        /// <summary>
        /// Gets or sets the caption of the window appearing when the check is complete.
        /// </summary>
        public string CheckCompletePopUpTitle { get; set; }

        private string checkingSpellingText;
        private string resumeButtonText;
        private string dialogTitleText;
        private string ignoreAllButtonText;
        private string addButtonText;

        private bool showMessageBoxAtEnd = false;
        internal bool cancelled = false;
        private bool firedFinishedEvent = false;
        private bool guiShowing;
        private bool oldHideSelection;
        private bool addedFormLoadedListener;
        private LanguageType guiLanguage;
        private ISpellCheckableTextComponent theTextComponent;
        internal bool suppressEvalMesg;
        private System.Windows.Forms.IWin32Window modalOwner;
        internal bool disposeAtEnd;

        //-----------------------------------------------------------------------
        /// <summary>
        /// Returns true if the user cancelled the SpellCheck by clicking the 
        /// cancel button, else returns false.
        /// </summary>
        public bool Cancelled
        {
            get
            {
                return cancelled;
            }
        }

        /// <summary>
        /// Gets or sets whether the form is disposed once the spell check ends.
        /// </summary>
        public bool DisposeAtEnd
        {
            get
            {
                return disposeAtEnd;
            }
            set
            {
                disposeAtEnd = value;
            }
        }

        /// <summary>
        /// Protected setter method for disposeAtEnd.
        /// </summary>
        /// <see cref="DisposeAtEnd"/>
        protected void SetDisposeAtEnd(bool v)
        {
            disposeAtEnd = v;
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets whether or not to check compound words.
        /// </summary>
        public bool CheckCompoundWords
        {
            get
            {
                return CheckerEngine.CheckCompoundWords;
            }

            set
            {
                CheckerEngine.CheckCompoundWords = value;
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets whether or not to ignore words with digits within.
        /// </summary>
        /// <remarks>If IgnoreWordsWithDigits is set to true, the GUI won't check words with digits within, so words like
        /// 18th or MS2008 will not be spell checked.</remarks>
        public bool IgnoreWordsWithDigits
        {
            get
            {
                return CheckerEngine.IgnoreWordsWithDigits;
            }

            set
            {
                CheckerEngine.IgnoreWordsWithDigits = value;
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear on the Ignore button.
        /// </summary>
        public string IgnoreButtonText
        {
            get { return ignoreButtonText; }
            set { ignoreButtonText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear on the Ignore all button.
        /// </summary>
        public string IgnoreAllButtonText
        {
            get { return ignoreAllButtonText; }
            set { ignoreAllButtonText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear on the Change button.
        /// </summary>
        public string ChangeButtonText
        {
            get { return changeButtonText; }
            set { changeButtonText = value; }
        }

        //-------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear on the Change all button.
        /// </summary>
        public string ChangeAllButtonText
        {
            get { return changeAllButtonText; }
            set { changeAllButtonText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear on the Add button.
        /// </summary>
        public string AddButtonText
        {
            get { return addButtonText; }
            set { addButtonText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear on the cancel button.
        /// </summary>
        public string CancelButtonText
        {
            get { return cancelButtonText; }
            set { cancelButtonText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear by the button to enable/disable background suggestions
        /// </summary>
        public string FindSuggestionsLabelText
        {
            get { return findSuggestionsLabelText; }
            set { findSuggestionsLabelText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear in the suggestion list when suggestions
        /// are being found.
        /// </summary>
        public string FindingSuggestionsLabelText
        {
            get { return findingSuggestionsLabelText; }
            set { findingSuggestionsLabelText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear in the suggestion list when a duplicate
        /// word suggestion has been shown.
        /// </summary>
        public string RemoveDuplicateWordText
        {
            get { return removeDuplicateWordText; }
            set { removeDuplicateWordText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear in the suggestion list when no
        /// suggestions have been found.
        /// </summary>
        public string NoSuggestionsText
        {
            get { return noSuggestionsText; }
            set { noSuggestionsText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear next to the query word pane when the 
        /// query word is not in the dictionary.
        /// </summary>
        public string NotInDictionaryLabelText
        {
            get { return notInDictionaryLabelText; }
            set { notInDictionaryLabelText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear next to the query word pane when the 
        /// query word is in the dictionary.
        /// </summary>
        public string InDictionaryLabelText
        {
            get { return inDictionaryLabelText; }
            set { inDictionaryLabelText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear above the suggestions.
        /// </summary>
        public string SuggestionsLabelText
        {
            get { return suggestionsLabelText; }
            set { suggestionsLabelText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear while the text is being checked.
        /// </summary>
        public string CheckingSpellingText
        {
            get { return checkingSpellingText; }
            set { checkingSpellingText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the text to appear on the Ignore button when checking can be resumed.
        /// </summary>
        public string ResumeButtonText
        {
            get { return resumeButtonText; }
            set { resumeButtonText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the title of the spell check window.
        /// </summary>
        public string DialogTitleText
        {
            get { return dialogTitleText; }
            set { dialogTitleText = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets whether split words are suggested.
        /// </summary>
        public bool SuggestSplitWords
        {
            get { return CheckerEngine.SuggestSplitWords; }
            set { CheckerEngine.SuggestSplitWords = value; }
        }


        private string suggestionsLabelText;
        private string changeButtonText;
        private string changeAllButtonText;
        private string cancelButtonText;

        private string findSuggestionsLabelText;
        private string findingSuggestionsLabelText;
        private string removeDuplicateWordText;
        private string noSuggestionsText;

        //================================================================


        public ICheckerEngine CheckerEngine
        {
            get
            {
                // The engine is created lazily, so this getter never returns null.
                if (theSpellChecker == null)
                {
                    theSpellChecker = new RapidSpellChecker();
                }
                return theSpellChecker;
            }
            set
            {
                // A null engine is ignored and the current one is kept.
                if (value != null)
                    theSpellChecker = value;
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Determines whether to show unusual duplicate word errors in the text.
        /// The default is false.
        /// </summary>
        [System.ComponentModel.CategoryAttribute("Behavior"),
        System.ComponentModel.DescriptionAttribute("Whether to show duplicate words as errors (eg. 'this is is an error').")]
        public bool WarnDuplicates
        {
            get { return warnDuplicates; }
            set
            {
                warnDuplicates = value;
                // The value is stored locally as well as passed to the engine.
                CheckerEngine.WarnDuplicates = value;
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Sets ths suggestions method used
        /// </summary>
        /// <param name="method">either PHONETIC_SUGGESTIONS or HASHING SUGGESTIONS, the hashing suggestions is the default</param>
        public void SetSuggestionsMethod(int method)
        {
            // Values other than the two constants are ignored without error.
            if (method == PHONETIC_SUGGESTIONS ||
                method == HASHING_SUGGESTIONS)
                CheckerEngine.SetSuggestionsMethod(method);
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets whether the spell check GUI window should be opened in modal mode.
        /// </summary>
        public bool ModalMode { get; set; }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Sets whether hyphenated words should be separated. For example, if <paramref name="f"/> is true
        /// then the words <i>mother-in-law</i> or <i>sister-in-law</i> would be
        /// considered as three distinct words <i>mother</i>, <i>in</i>, and <i>law</i>. If <paramref name="f"/> is false then
        /// if <i>sister-in-law</i> or any of its substrings are not in the dictionary then the enitre
        /// hyphenated word would be reported as misspelled. Default is true.
        /// </summary>
        /// <param name="f">whether to separate hyphenated words</param>
        public void SetSeparateHyphenWords(bool f)
        {
            CheckerEngine.SetSeparateHyphenWords(f);
            // The word iterator gets the same setting so caret moves use the same word boundaries
            // as the engine.
            wordIt.SeparateHyphenWords = f;
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets whether hyphenataed words should be separated.
        /// </summary>
        public bool GetSeparateHyphenWords()
        {
            return wordIt.SeparateHyphenWords;
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Makes sure that the actionPerformed method is invoked when an action is done.
        /// </summary>
        protected void ActionPerformed(System.Object sender, System.EventArgs e)
        {
            if (sender == cancelButton)
            {
                // Cancel sets disposeAtEnd, so the form is always disposed when the user cancels.
                cancelled = true;
                disposeAtEnd = true;
                End();
            }

            if (sender == changeButton)
                ChangeWord();

            if (sender == changeAllButton)
                ChangeAll();

            // While the dialog is inactive the Ignore button acts as Resume. It starts a new check
            // from the current caret.
            if (sender == ignoreButton)
                if (active)
                    Ignore();
                else
                {
                    SetEnterState();
                    RSActivate();
                }

            if (sender == addButton)
                AddWord();

            if (sender == ignoreAllButton)
                IgnoreAll();

            // Suggestion list clicks routed here apply the selected suggestion as a change.
            if (sender == suggestionsList)
            {
                ChangeWord();
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Sets whether to spellcheck xml within the documents you are spell checking.
        /// </summary>
        public bool IgnoreXML
        {
            get { return CheckerEngine.IgnoreXML; }
            set
            {
                CheckerEngine.IgnoreXML = value;
                // The word iterator gets the same setting so caret moves treat markup like the
                // engine does.
                wordIt.IgnoreXML = value;
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Makes sure that the doubleClickPerformed method is invoked
        /// when the suggestionsList item is double clicked.
        /// </summary>
        protected void OnSuggestionsDoubleClick(System.Object sender,
                                                System.EventArgs e)
        {
            // The change is sent through a worker thread and Invoke, so ChangeWord runs on the UI
            // thread after the double-click has been handled.
            Thread doubleClickThread = new Thread(new ThreadStart(SuggestionDoubleClick));

            //invoke the doubleClick method now (skips the click)
            doubleClickThread.Start();
        }

        private delegate void NoArgsDelegate();

        //-----------------------------------------------------------------------
        /// <summary>
        /// Performs the change when the suggestionsList item is double clicked.
        /// </summary>
        private void SuggestionDoubleClick()
        {
            Invoke(new NoArgsDelegate(ChangeWord));
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Updates the dictionary label for the query word pane and clears the
        /// suggestionsList selection.
        /// </summary>
        protected void OnQueryPaneTextChanged(System.Object sender,
                                              System.EventArgs e)
        {
            if (sender == queryWordPane)
            {
                // The label tells whether the word typed in the pane is a dictionary word.
                if (CheckerEngine.LookUp(queryWordPane.Text))
                    notInDictionaryLabel.Text = CultureText.Get(inDictionaryLabelText, guiLanguage);
                else
                    notInDictionaryLabel.Text = CultureText.Get(notInDictionaryLabelText, guiLanguage);

                // Clearing the list selection makes MakeChange use the typed text and not a
                // suggestion.
                suggestionsList.SelectedIndex = -1;
                suggestionsList.SelectedIndex = -1;
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Ends when the form is closing.
        /// </summary>
        protected virtual void CancelActionPerformed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // guiShowing is cleared so the next Check builds and shows the dialog again.
            guiShowing = false;
            cancelled = true;
            End();
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Checks all the misspelt words in the JTextComponent specified
        /// by SetTextComponentToCheck(). In modal mode this method
        /// will block when the GUI is actve. To make sure the rest of the interface doesn't
        /// freeze up if the GUI is active for a long time, it is reccommended this method is 
        /// called on a seperate thread, or set ModalMode to false.
        /// </summary>
        public void Check()
        {
            if (theTextComponent == null)
                throw new NoTextComponentException("Use SetTextComponentToCheck() before calling check().");

            // Remove takes the same lock on the text component.
            lock (theTextComponent)
            {
                wrapped = false;
                cancelled = false;
                firedFinishedEvent = false;

                // A location of (-1, -1) is treated as unset and replaced by a fixed screen
                // position.
                if (Location.X == -1)
                    if (Location.Y == -1)
                        Location = new System.Drawing.Point(300, 200);

                //fire off event:
                FireSpellCheckStarted();

                if (!guiShowing)
                {
                    // build UI
                    try
                    {
                        // The UI is built only on the first check while the dialog is not showing;
                        // later checks reuse it.
                        BuildGUI();
                        // These fields keep the texts the built controls show, for use when the
                        // controls are restored later.
                        ignoreButtonText = ignoreButton.Text;
                        notInDictionaryLabelText = notInDictionaryLabel.Text;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Problem building GUI: " + e);
                    }
                }

                // A new finder is made for each check so it uses the current labels and GUI
                // language.
                suggestionFinder = new SuggestionFinder(suggestionsList, CheckerEngine, suggestionsLabel,
                    guiLanguage, findingSuggestionsLabelText, removeDuplicateWordText, noSuggestionsText);

                SetEnterState();

                if (!guiShowing)
                {
                    guiShowing = true;

                    // Load is subscribed only once, because each call would otherwise add another
                    // handler and start another check when the form loads.
                    if (!addedFormLoadedListener)
                    {
                        addedFormLoadedListener = true;
                        Load += FormLoaded;
                    }

                    // ShowDialog returns only when the dialog closes, so in modal mode the rest of
                    // Check runs after that. Show returns at once.
                    if (ModalMode && modalOwner == null)
                        ShowDialog();
                    else if (ModalMode && modalOwner != null)
                        ShowDialog(modalOwner);
                    else
                        Show();
                }
                else
                    RSActivate(); // so user can type and check without leaving the textbox
            }

            lock (theTextComponent)
            {
                oldHideSelection = theTextComponent.HideSelection;
                // HideSelection is turned off so the selected bad word stays highlighted while the
                // dialog has focus.
                theTextComponent.HideSelection = false;
            }
        }

        /// <summary>
        /// Gets or sets the window that will own the spell check GUI. Set this to ensure
        /// the GUI window stays on top of the correct window (the window that owns the text being checked).
        /// </summary>
        public System.Windows.Forms.IWin32Window ModalOwner
        {
            get { return modalOwner; }
            set { modalOwner = value; }
        }

        private void FormLoaded(object sender, EventArgs e)
        {
            RSActivate();
        }

        /// <summary>
        /// Sets the button to be pressed when escape is pressed.
        /// </summary>
        protected void SetFormCancelButton(IButtonControl b)
        {
            CancelButton = b;
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Checks all the misspelt words in the specified JTextComponent. This method
        /// will block and can potentially freeze up the main user interface, so either
        /// invoke it on a different thread, or set ModalMode to false so it doesn't 
        /// matter.
        /// </summary>
        ///<exception cref="System.ArgumentNullException">
        ///The TextBoxBase param was null, no TextBoxBase passed.
        ///</exception>
        public void Check(System.Windows.Forms.TextBoxBase textComponent)
        {
            SetTextComponentToCheck(textComponent);

            try
            {
                Check();
            }
            catch (NoTextComponentException e)
            {
                throw new ArgumentNullException("Null text component set to check." + e);
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Checks all the misspelt words in the specified ISpellCheckableTextComponent. This method
        /// will block and can potentially freeze up the main user interface, so either
        /// invoke it on a different thread, or set ModalMode to false so it doesn't 
        /// matter.
        /// </summary>
        ///<exception cref="System.ArgumentNullException">
        ///The Object param was null, no ISpellCheckableTextComponent passed.
        ///</exception>
        public void Check(ISpellCheckableTextComponent textComponent)
        {
            SetTextComponentToCheck(textComponent);

            try
            {
                Check();
            }
            catch (NoTextComponentException e)
            {
                throw new ArgumentNullException("Null text component set to check." + e);
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Sets the spell check GUI to have a multiline textbox for showing the
        /// search query.
        /// </summary>
        public bool QueryTextBoxMultiline
        {
            get { return queryTextBoxMultiline; }
            set { queryTextBoxMultiline = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the file path to the dictionary used by the program.
        /// </summary>
        public string DictFilePath
        {
            get
            {
                return CheckerEngine.DictFilePath;
            }

            set
            {
                CheckerEngine.DictFilePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the language to parse the text in for spell checking (this is NOT the GUI
        /// language, see RapidSpellGUI.GUILanguage for that.
        /// </summary>
        public LanguageType LanguageParser
        {
            get
            {
                return CheckerEngine.LanguageParser;
            }

            set
            {
                // Only the default and French change the word iterator's parsing; other languages
                // leave it as it was.
                if (value == default(LanguageType))
                    wordIt.LanguageParsing = SimpleTextBoundary.ENGLISH;

                if (value == LanguageType.FRENCH)
                    wordIt.LanguageParsing = SimpleTextBoundary.FRENCH;


                CheckerEngine.LanguageParser = value;
            }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Gets or sets whether hyphenated text is looked into.
        /// </summary>
        public bool LookIntoHyphenatedText
        {
            get
            {
                return CheckerEngine.LookIntoHyphenatedText;
            }

            set
            {
                CheckerEngine.LookIntoHyphenatedText = value;
            }
        }

        /// <summary>
        /// Gets or sets the language the GUI is going to appear in.
        /// </summary>
        public LanguageType GUILanguage
        {
            get { return guiLanguage; }
            set { guiLanguage = value; }
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Sets the TextBox to be checked.
        /// </summary>
        ///<exception cref="System.ArgumentNullException">
        ///The TextBoxBase param was null, no TextBoxBase passed to 
        ///SetTextComponentToCheck().
        ///</exception>
        public void SetTextComponentToCheck(System.Windows.Forms.TextBoxBase textComponent)
        {
            if (textComponent == null)
                throw new ArgumentNullException("Null TextBoxBase passed to "
                    + "SetTextComponentToCheck() - "
                    + "ensure textComponent parameter is not null.");

            SetTextComponentToCheck(new TextComponentProxy(textComponent));
        }

        //-------------------------------------------------------
        /// <summary>
        /// Sets the text component to be checked. ITextComponent is an interface
        /// implemented to allow use of textbox components that don't inherit
        /// from JTextcomponent.
        /// </summary>
        ///<exception cref="System.ArgumentNullException">
        ///The Object param was null, no ISpellCheckableTextComponent passed to
        ///SetTextComponentToCheck().
        ///</exception>
        public void SetTextComponentToCheck(ISpellCheckableTextComponent textComponent)
        {
            if (textComponent == null)
                throw new ArgumentNullException("Null ISpellCheckableTextComponent passed to "
                    + "SetTextComponentToCheck() - "
                    + "ensure textComponent parameter is not null.");

            this.theTextComponent = textComponent;
            // Returning focus to the text box deactivates the dialog so the user can edit; the
            // Resume button then restarts checking.
            theTextComponent.GotFocus += new System.EventHandler(FocusGained);
            // Until a range is set by SetEnterState, the check range ends at the current text
            // length.
            toPosition = theTextComponent.Text.Length;
            wrapped = false;
        }

        /// <summary>
        /// Gets or sets whether the final completion dialog should appear once
        /// <b>Check()</b> has finished checking.
        /// </summary>
        public void SetShowFinishedMessageBox(bool b)
        {
            showMessageBoxAtEnd = b;
        }

        public bool IsShowFinishedMessageBox()
        {
            return showMessageBoxAtEnd;
        }

        //-------------------------------------------------------
        /// <summary>
        /// Sets the file name and path to the users user dictionary.
        /// </summary>
        public void SetUserDictionaryFile(string userDictionaryFile)
        {
            if (userDictionaryFile == null)
                throw new ArgumentNullException("Null file name string passed to SetUserDictionaryFile(File userDictionaryFile) - "
                    + "ensure userDictionaryFile parameter is not null.");

            CheckerEngine.SetUserDictionary(userDictionaryFile);

            // The Add button is shown only for a valid user dictionary; when inactive it is
            // enabled later by RSEndActivation.
            if (CheckerEngine.userDictionary.IsValid())
                addButton.Visible = true;

            // It is enabled right away only while a check is active.
            if (active) addButton.Enabled = true;
        }

        //-------------------------------------------------------
        /// <summary>
        /// Sets the <see cref="Zallavio.RapidSpell.UserDictionary"/> to be used by the checker engine.
        /// </summary>
        public void SetUserDictionary(UserDictionary userDictionary)
        {
            if (userDictionary == null)
                throw new ArgumentNullException("Null file name string passed to SetUserDictionary(UserDictionary userDictionary) - "
                    + "ensure userDictionary parameter is not null.");

            CheckerEngine.SetUserDictionary(userDictionary);

            if (CheckerEngine.userDictionary.IsValid())
                addButton.Visible = true;

            if (active) addButton.Enabled = true;
        }

        //======================= action methods ==================

        private void ChangeWord()
        {
            string word = MakeChange();
            if (WordChanged != null) WordChanged(this, new WordChangedEventArgs(false, theBadWord, word));
            Resume();
        }

        private void ChangeAll()
        {
            // The word is captured before MakeChange, which can alter theBadWord for a duplicate.
            BadWord oldBadWord = theBadWord;
            string oldWord = theBadWord.GetWord();

            string word = MakeChange();

            int oldCaretPosition = theTextComponent.SelectionStart;

            // This walks the remaining bad words the engine reports for the current range and
            // replaces those equal to the old word; string.Equals is case sensitive, so "Teh" is
            // left alone when "teh" was changed.
            while ((theBadWord = CheckerEngine.NextBadWord()) != null)
            {
                SelectText(theBadWord);

                if (oldWord.Equals(theBadWord.GetWord()))
                    MakeChange();

            }

            // Caret and engine go back to where Change All started, so checking continues from the
            // first change instead of from the last one.
            theTextComponent.SelectionStart = oldCaretPosition;
            // The engine works on positions relative to the checked substring, so subFromPosition
            // is subtracted from the absolute caret position.
            CheckerEngine.SetPosition(oldCaretPosition - subFromPosition);
            // The replacement is ignored from now on, so a typed replacement the dictionary lacks
            // is not reported again.
            CheckerEngine.IgnoreAll(word);


            if (WordChanged != null) WordChanged(this, new WordChangedEventArgs(true, oldBadWord, word));
            Resume();
        }

        private void Ignore()
        {
            if (WordIgnored != null) WordIgnored(this, new WordIgnoredEventArgs(false, theBadWord));
            Resume();
        }

        // moves caret to the beginning of a word
        private void MoveCaretToWordStart()
        {
            wordIt.SetText(theTextComponent.Text);
            // The caret is moved back only when it is inside a word, so checking never starts
            // mid-word; at the end of the text it stays put.
            if (theTextComponent.Text.Length > theTextComponent.SelectionStart && !wordIt.IsBoundary(theTextComponent.SelectionStart))
                theTextComponent.SelectionStart = wordIt.Preceding(theTextComponent.SelectionStart);
        }

        private void MoveCaretToWordEnd()
        {
            theTextComponent.SelectionStart = FindWordEnd(theTextComponent.SelectionStart);
        }

        //-------------------------------------------------------
        /// <summary>
        /// Returns the position of the end of the word containing fromPos
        /// </summary>
        ///<returns>
        /// Position of the end of the word.
        ///</returns>
        private int FindWordEnd(int fromPos)
        {
            wordIt.SetText(theTextComponent.Text);
            // E.g. in "hello world" a position of 8 gives 11. A position on a boundary or at the
            // end of the text is returned unchanged.
            if (theTextComponent.Text.Length > fromPos && !wordIt.IsBoundary(fromPos))
                return (wordIt.Following(fromPos));
            else
                return (fromPos);
        }

        private void Resume()
        {
            ResetTextComponents();

            if ((theBadWord = CheckerEngine.NextBadWord()) != null)
            {
                SelectText(theBadWord);

                int a = theTextComponent.SelectionStart;

                // A bad word past the end of the current range means this range is done, so it
                // counts the same as finding none.
                if (a <= subToPosition)
                {
                    queryWordPane.Text = theBadWord.GetWord();


                    // Suggestions are fetched only when the finder is switched on, but a duplicate
                    // always gets one, the entry that removes it.
                    if (findSuggestions || theBadWord.Reason == BadWord.REASON_DUPLICATE)
                        suggestionFinder.Start();
                }
                else
                    ProceedFromEnd();
            }
            else
                ProceedFromEnd();
        }

        private void ProceedFromEnd()
        {
            // This is true only when the checked range spans the whole text, e.g. a selection from
            // 0 to the text length; then there is nothing left to wrap to.
            bool entTextChecked = toPosition - fromPosition == theTextComponent.Text.Length;

            if (checkingSelection && !entTextChecked)
            {
                // After a selection, the user is asked whether to go on with the rest of the text.
                if (MessageBox.Show(CultureText.Get(FinishedCheckingSelectionPopUpText, guiLanguage),
                        CultureText.Get(FinishedCheckingSelectionPopUpTitle, guiLanguage),
                        MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    // From and to are swapped so the rest of the text is checked around the
                    // selection. E.g. with a selection 10..25 in 100 characters, this pass checks
                    // 25..100 and the wrap later checks 0..10.
                    int temp = fromPosition;

                    MoveCaretToWordEnd();
                    fromPosition = toPosition;
                    toPosition = temp;

                    subFromPosition = fromPosition;
                    subToPosition = theTextComponent.Text.Length;

                    // A fresh pass over the rest of the text may wrap once more.
                    wrapped = false;
                    checkingSelection = false;

                    theTextComponent.SelectionStart = fromPosition;

                    try
                    {
                        CheckerEngine.Check(theTextComponent.Text.Substring(subFromPosition, (subToPosition - subFromPosition)));
                    }
                    catch (ArgumentOutOfRangeException e)
                    {
                        System.Console.WriteLine("Argument out of range exception occured in RapidSpellGUI.ProceedFromEnd() " + e);
                        End();
                    }
                    Resume();
                }
                else
                {
                    // The user declined to go on, so the "check complete" box is skipped for this
                    // end only, and the setting is put back for the next check.
                    bool oldShowMBEnd = showMessageBoxAtEnd;
                    showMessageBoxAtEnd = false;
                    End();
                    showMessageBoxAtEnd = oldShowMBEnd;
                }
            }
            else if (!wrapped && !entTextChecked)
                Wrap();
            else
                End();

        }

        private void Wrap()
        {
            wrapped = true;

            // The wrap pass covers the text from 0 up to where checking began. E.g. with a caret
            // at 20 in a 50 character text, the first pass checks 20..50 and this pass checks
            // 0..20.
            subFromPosition = 0;
            subToPosition = toPosition;

            try
            {
                CheckerEngine.Check(theTextComponent.Text.Substring(subFromPosition, (subToPosition - subFromPosition)));
            }
            catch (ArgumentOutOfRangeException e)
            {
                System.Console.WriteLine("Argument out of range exception occured in RapidSpellGUI.Wrap " + e);
                End();
                return;
            }
            Resume();
        }

        private void IgnoreAll()
        {
            CheckerEngine.IgnoreAll(theBadWord.GetWord());
            if (WordIgnored != null) WordIgnored(this, new WordIgnoredEventArgs(true, theBadWord));
            Resume();
        }

        private void AddWord()
        {
            CheckerEngine.AddWord(theBadWord.GetWord());
            if (WordAdded != null) WordAdded(this, new WordAddedEventArgs(theBadWord));
            Resume();
        }

        bool messageBoxOpen = false;
        private void End()
        {
            // No completion box appears after a cancel.
            if (showMessageBoxAtEnd && !cancelled && !messageBoxOpen)
            {
                // MessageBox.Show pumps messages, so End can be entered again while the box is
                // open; the flag keeps a second box from appearing.
                messageBoxOpen = true;
                System.Windows.Forms.MessageBox.Show(CultureText.Get(CheckCompletePopUpText, guiLanguage),
                    CultureText.Get(CheckCompletePopUpTitle, guiLanguage),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                messageBoxOpen = false;
            }
            Remove();
        }

        //-------------------------------------------------------
        /// <summary>
        /// Removes all references from this object and itself from the objects
        /// it was referencing.
        /// </summary>
        public void Remove()
        {
            if (suggestionFinder != null)
                suggestionFinder.Stop();

            // The check thread is not aborted when Remove runs on that thread itself, because
            // aborting the current thread would cut Remove short.
            if (preCheckThread != null && preCheckThread.IsAlive && Thread.CurrentThread != preCheckThread)
                preCheckThread.Abort();

            if (theTextComponent != null)
            {
                lock (theTextComponent)
                {
                    // The text may have become shorter since the range was set, e.g. after edits
                    // while the dialog was inactive, so the caret position is clamped to the text
                    // length.
                    if (toPosition > theTextComponent.Text.Length)
                        toPosition = theTextComponent.Text.Length;

                    // The caret is left at the end of the checked range with no selection.
                    theTextComponent.SelectionStart = toPosition;

                    theTextComponent.SelectionLength = 0;
                }
            }

            if (disposeAtEnd)
            {
                // In modal mode the form is not hidden here.
                if (!ModalMode)
                    Visible = false;

                // Handlers are detached before disposal. The text component outlives this form, so
                // its GotFocus handler in particular must go.
                ignoreButton.Click -= ActionPerformed;
                ignoreAllButton.Click -= ActionPerformed;
                addButton.Click -= ActionPerformed;
                changeButton.Click -= ActionPerformed;
                changeAllButton.Click -= ActionPerformed;
                cancelButton.Click -= ActionPerformed;
                queryWordPane.TextChanged -= OnQueryPaneTextChanged;
                Closing -= CancelActionPerformed;
                suggestionFinderCheckBox.CheckedChanged -= ItemStateChanged;
                queryWordPane.Enter -= FocusGained;
                theTextComponent.GotFocus -= FocusGained;
                suggestionsList.DoubleClick -= ActionPerformed;

                suggestionFinder = null;
                // After this, CheckerEngine would build a new RapidSpellChecker with default
                // settings.
                theSpellChecker = null;
                Dispose();
            }
            // End can be reached more than once for a check, e.g. from Cancel and from form
            // closing; the flag, reset in Check, lets SpellCheckFinished fire only once per check.
            if (!firedFinishedEvent)
            {
                firedFinishedEvent = true;
                FireSpellCheckFinished();
            }
        }

        //-------------------------------------------------------
        /// <summary>
        /// Emits events for what has been performed on the ItemSelectable
        /// components.
        /// </summary>
        private void ItemStateChanged(object sender, System.EventArgs e)
        {
            if (sender == suggestionFinderCheckBox && suggestionFinderCheckBox.Checked)
            {
                findSuggestions = true;
                suggestionsList.Enabled = true;
                suggestionsLabel.Enabled = true;
                // Switching the finder on mid-check fetches suggestions for the current word at
                // once.
                if (active)
                    suggestionFinder.Start();
            }
            else if (sender == suggestionFinderCheckBox && !suggestionFinderCheckBox.Checked)
            {
                // Switching it off only disables the list; suggestions already fetched are not
                // stopped here.
                findSuggestions = false;
                suggestionsList.Enabled = false;
                suggestionsLabel.Enabled = false;
            }
        }

        //-------------------------------------------------------
        /// <summary>
        /// Activates the interface and starts checking the text
        /// on the preCheck thread.
        /// </summary>
        private void RSActivate()
        {
            // The engine check runs on a background thread so the dialog stays responsive; Ignore
            // stays disabled until RSEndActivation runs on the UI thread.
            active = true;
            // The label shows the checking text until the background check ends.
            notInDictionaryLabel.Text = CultureText.Get(checkingSpellingText, guiLanguage);
            ignoreButton.Enabled = false;

            try
            {
                preCheckThread = new Thread(new ThreadStart(RunCheck));
                preCheckThread.Name = "RSGUI:PreCheck Thread";
                preCheckThread.Start();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("RapidSpellGUI Error: " + e);
            }
        }

        //-------------------------------------------------------
        /// <summary>
        /// Ends the preCheck thread's work by setting the
        /// interface buttons to the correct state
        /// </summary>
        private void RSEndActivation()
        {
            notInDictionaryLabel.Text = CultureText.Get(notInDictionaryLabelText, guiLanguage);
            ignoreButton.Enabled = true;
            changeButton.Enabled = true;
            changeAllButton.Enabled = true;

            // Add is enabled only when a valid user dictionary is set.
            if (CheckerEngine.userDictionary != null && CheckerEngine.userDictionary.IsValid())
                addButton.Enabled = true;

            ignoreAllButton.Enabled = true;
            ignoreButton.Text = CultureText.Get(ignoreButtonText, guiLanguage);
            suggestionFinderCheckBox.Enabled = true;

            Resume();
        }

        //-------------------------------------------------------
        /// <summary>
        /// Sets the interface to be deactivated
        /// </summary>
        private void RSDeactivate()
        {
            // While inactive the edit buttons are disabled and Ignore shows the Resume text.
            active = false;

            changeButton.Enabled = false;
            changeAllButton.Enabled = false;
            addButton.Enabled = false;
            ignoreAllButton.Enabled = false;
            ignoreButton.Text = CultureText.Get(resumeButtonText, guiLanguage);
            // The selection is cleared so that typing in the text box does not overwrite the
            // highlighted word.
            theTextComponent.SelectionLength = 0;
            ResetTextComponents();
        }

        //-------------------------------------------------------
        /// <summary>
        /// Builds the Graphical User Interface.
        /// </summary>
        virtual protected void BuildGUI()
        {
            // frame objects
            this.Size = new System.Drawing.Size(320, 270);
            this.MinimumSize = this.Size;
            this.MaximizeBox = false;

            // Title
            this.Text = CultureText.Get(dialogTitleText, guiLanguage);

            // not in dictionary label
            notInDictionaryLabel.Text = CultureText.Get(notInDictionaryLabelText, guiLanguage);
            notInDictionaryLabel.Location = (new System.Drawing.Point(0, 4));
            notInDictionaryLabel.Size = (new System.Drawing.Size(200, 13));

            this.Controls.Add(notInDictionaryLabel);

            // ignore button
            ignoreButton.Text = CultureText.Get(ignoreButtonText, guiLanguage);
            ignoreButton.Enabled = false;
            ignoreButton.Size = defaultButtonSize;
            // Of the two Select calls, Cancel is selected last.
            ignoreButton.Select();
            ignoreButton.Location = (new System.Drawing.Point(225, 20));
            this.Controls.Add(ignoreButton);

            // ignore all button
            ignoreAllButton.Text = CultureText.Get(ignoreAllButtonText, guiLanguage);
            ignoreAllButton.Enabled = false;
            ignoreAllButton.Size = defaultButtonSize;
            ignoreAllButton.Location = (new System.Drawing.Point(225, 50));
            this.Controls.Add(ignoreAllButton);

            // add button
            addButton.Text = CultureText.Get(addButtonText, guiLanguage);
            addButton.Enabled = false;
            addButton.Size = defaultButtonSize;
            addButton.Location = (new System.Drawing.Point(225, 80));
            this.Controls.Add(addButton);

            // query word pane
            queryWordPane.AutoSize = false;
            queryWordPane.Size = new System.Drawing.Size(210, 82);
            queryWordPane.Location = new System.Drawing.Point(3, 20);
            queryWordPane.AcceptsReturn = true;
            queryWordPane.Multiline = QueryTextBoxMultiline;
            queryWordPane.ScrollBars = ScrollBars.Vertical;
            this.Controls.Add(queryWordPane);

            // suggestions label
            suggestionsLabel.Text = CultureText.Get(suggestionsLabelText, guiLanguage);
            suggestionsLabel.Location = new System.Drawing.Point(0, 113);
            suggestionsLabel.Size = (new System.Drawing.Size(200, 13));

            this.Controls.Add(suggestionsLabel);

            // suggestions list
            suggestionsList.Size = new System.Drawing.Size(210, 82);
            suggestionsList.Location = new System.Drawing.Point(3, 129);
            this.Controls.Add(suggestionsList);

            // change button
            changeButton.Text = CultureText.Get(changeButtonText, guiLanguage);
            changeButton.Enabled = false;
            changeButton.Size = defaultButtonSize;
            changeButton.Location = (new System.Drawing.Point(225, 129));
            this.Controls.Add(changeButton);

            // change all button
            changeAllButton.Text = CultureText.Get(changeAllButtonText, guiLanguage);
            changeAllButton.Enabled = false;
            changeAllButton.Size = defaultButtonSize;
            changeAllButton.Location = (new System.Drawing.Point(225, 159));
            this.Controls.Add(changeAllButton);

            // cancel button
            cancelButton.Text = CultureText.Get(cancelButtonText, guiLanguage);
            cancelButton.Enabled = true;
            cancelButton.Size = defaultButtonSize;
            cancelButton.Select();
            cancelButton.Location = (new System.Drawing.Point(225, 189));
            this.Controls.Add(cancelButton);

            // suggestion finder check box
            suggestionFinderCheckBox.Text = CultureText.Get(findSuggestionsLabelText, guiLanguage);
            suggestionFinderCheckBox.Checked = findSuggestions;
            suggestionFinderCheckBox.Location = (new System.Drawing.Point(3, 211));
            suggestionFinderCheckBox.Width = 200;
            this.Controls.Add(suggestionFinderCheckBox);

            // This runs after each button got defaultButtonSize, so the language size wins.
            setUIObjectSizes(guiLanguage);
        }

        private void setUIObjectSizes(LanguageType l)
        {
            System.Drawing.Size buttonSize = defaultButtonSize;
            // German labels are longer, so the buttons are widened to 85 by 22.
            if (l == LanguageType.GERMAN)
                buttonSize = new System.Drawing.Size(85, 22);

            changeButton.Size = buttonSize;
            ignoreButton.Size = buttonSize;
            ignoreAllButton.Size = buttonSize;
            addButton.Size = buttonSize;
            changeAllButton.Size = buttonSize;
            cancelButton.Size = buttonSize;
        }

        //-------------------------------------------------------
        /// <summary>
        /// Method that is called when a GainedFocus event
        /// is emitted for a focusable component, updates the various
        /// variables for the component to be checked.
        /// </summary>
        private void FocusGained(object sender, System.EventArgs e)
        {
            if (sender == queryWordPane)
            {
                suggestionsList.SelectedIndex = -1;
                suggestionsList.SelectedIndex = -1;
            }
            if (sender == theTextComponent)
                RSDeactivate();
        }

        //-------------------------------------------------------
        /// <summary>
        /// Fires an event when the check is started.
        /// </summary>	
        private void FireSpellCheckStarted()
        {
            if (SpellCheckStarted != null) SpellCheckStarted(this, new SpellCheckEventArgs());
        }

        //-------------------------------------------------------
        /// <summary>
        /// Fires the SpellCheckFinished delegates in the 
        /// listener list once the check is finished.
        /// </summary>	
        private void FireSpellCheckFinished()
        {
            if (SpellCheckFinished != null) SpellCheckFinished(this, new SpellCheckEventArgs(cancelled));
        }

        //-----------------------------------------------------------------------
        /// <summary>
        /// Sets whether to include user dictionary words in the word suggestions.
        /// </summary>
        /// <param name="v"></param>
        public void SetIncludeUserDictionaryInSuggestions(bool v)
        {
            CheckerEngine.SetIncludeUserDictionaryInSuggestions(v);
        }

        //-------------------------------------------------------
        /// <summary>
        /// Gets the value stating whether to include the user dictionary words
        /// in the suggestions.
        /// </summary>
        /// <returns></returns>
        public bool GetIncludeUserDictionaryInSuggestions()
        {
            return CheckerEngine.GetIncludeUserDictionaryInSuggestions();
        }

        //-------------------------------------------------------
        /// <summary>
        /// Sets whether to ignore capitalized words.
        /// </summary>
        /// <param name="v"></param>
        public void SetIgnoreCapitalizedWords(bool v)
        {
            CheckerEngine.SetIgnoreCapitalizedWords(v);
        }

        //-------------------------------------------------------
        /// <summary>
        /// Gets the value stating whether to ignore capitalized words.
        /// </summary>
        /// <returns></returns>
        public bool GetIgnoreCapitalizedWords()
        {
            return CheckerEngine.GetIgnoreCapitalizedWords();
        }

        //-------------------------------------------------------
        /// <summary>
        /// Sets the size of the phonetic search used by the rapidspell.
        /// </summary>
        /// <param name="w">size of the phonetic search</param>
        public void SetConsiderationRange(int w)
        {
            CheckerEngine.SetConsiderationRange(w);
        }

        //-------------------------------------------------------
        /// <summary>
        /// Gets the int stating the size of the phonetic search range
        /// the rapidspell spell checker will use.
        /// </summary>
        /// <returns></returns>
        public int GetConsiderationRange()
        {
            return CheckerEngine.GetConsiderationRange();
        }

        //-------------------------------------------------------
        /// <summary>
        /// Resets the text pane and the list pane
        /// </summary>
        private void ResetTextComponents()
        {
            queryWordPane.Text = "";
            string[] temp;
            // An empty array as the data source clears the list.
            string[] empty = new string[0];
            temp = empty;
            suggestionsList.DataSource = (temp);
        }

        string textToCheck;

        //-------------------------------------------------------
        /// <summary>
        /// Sets the caret to the first misspelt word in the component.
        /// </summary>
        private void SetEnterState()
        {
            // The original selection end is read before the caret is moved to a word start.
            int selectionEnd = theTextComponent.SelectionStart + theTextComponent.SelectionLength;

            MoveCaretToWordStart();

            int selectionStart = theTextComponent.SelectionStart;
            int selectionLength = theTextComponent.SelectionLength;

            int textLength = theTextComponent.Text.Length;

            fromPosition = selectionStart;

            // With a selection, the range is the selection widened to whole words, e.g. in "hello
            // world" a selection from 3 to 8 becomes 0..11. It is checked once, with no wrap.
            if (selectionLength > 0)
            {
                toPosition = FindWordEnd(selectionEnd);
                selectionLength = toPosition - fromPosition;

                subFromPosition = fromPosition;
                subToPosition = toPosition;

                checkingSelection = true;
            }
            else
            {
                // Without a selection, checking runs from the caret to the end of the text;
                // toPosition then marks where a later wrap must stop.
                toPosition = fromPosition;
                subFromPosition = fromPosition;
                subToPosition = textLength;
                checkingSelection = false;
                wrapped = false;
            }

            // The substring is stored for RunCheck, which checks it on the background thread.
            textToCheck = theTextComponent.Text.Substring(subFromPosition, (subToPosition - subFromPosition));
        }

        private void RunCheck()
        {
            try
            {
                // The engine is locked so a check cannot overlap with another thread using the
                // same engine.
                lock (CheckerEngine)
                {
                    CheckerEngine.Check(textToCheck);
                }
                // Control updates must run on the UI thread, so the end of activation is
                // marshalled back with Invoke.
                Invoke(new NoArgsDelegate(RSEndActivation));
            }
            catch (ThreadAbortException)
            {
                // Remove aborts this thread when the check ends early; ResetAbort stops the abort
                // being rethrown at the end of the handler.
                Thread.ResetAbort();
            }
        }

        //-------------------------------------------------------
        /// <summary>
        /// Selects the specified bad word in the JTextComponent.
        /// </summary>
        virtual protected void SelectText(BadWord theBadWord)
        {
            // Engine positions are relative to the substring that was checked, so subFromPosition
            // is added. E.g. with subFromPosition 25 and a bad word at 3..7, the text box selects
            // from 28 with length 4.
            theTextComponent.SelectionStart = theBadWord.GetStartPosition() + subFromPosition;
            theTextComponent.SelectionLength = (theBadWord.GetEndPosition()) - theBadWord.GetStartPosition();
            theTextComponent.ScrollToCaret();
        }

        //-------------------------------------------------------
        /// <summary>
        /// Changes the currently selected "Bad Word" in the JTextArea
        /// with a new word.
        /// </summary>
        private string MakeChange()
        {
            // The length is taken before a duplicate's bad word gets its leading space.
            int oldLength = theBadWord.GetWord().Length;
            // A selected suggestion wins over the query pane text; the pane text is used only when
            // nothing is selected in the list.
            string newWord = (string)suggestionsList.SelectedItem;
            if (newWord == null)
                newWord = queryWordPane.Text;
            else if (theBadWord.Reason == BadWord.REASON_DUPLICATE)
            {
                newWord = "";
                // A duplicate is removed together with the space before it, so "this is is an"
                // becomes "this is an" instead of keeping two spaces; the bad word and the
                // selection both grow one character to the left.
                theBadWord.StartPosition -= 1;
                theBadWord.Word = " " + theBadWord.Word;
                theTextComponent.SelectionStart -= 1;
                theTextComponent.SelectionLength += 1;
            }

            try
            {
                CheckerEngine.ChangeBadWord(newWord);
                theTextComponent.SelectedText = newWord;
                // The range end moves by the length change so that it stays on the same text, e.g.
                // "colr" changed to "colour" moves subToPosition 2 to the right.
                subToPosition += newWord.Length - oldLength;
                // toPosition follows edits only while a selection is checked, where it marks the
                // selection end.
                if (checkingSelection) toPosition += newWord.Length - oldLength;
            }
            catch (NoCurrentBadWordException e)
            {
                System.Console.WriteLine("NoCurrentBadWordException: " + e);
            }
            return newWord;
        }

        //============================================================

        bool IUserInterfaceForm.IsDisposed
        {
            // These members forward the interface to the same Form members.
            get
            {
                return IsDisposed;
            }
        }

        System.Drawing.Icon IUserInterfaceForm.Icon
        {
            get
            {
                return Icon;
            }
            set
            {
                Icon = value;
            }
        }

        bool IUserInterfaceForm.ShowInTaskbar
        {
            get
            {
                return ShowInTaskbar;
            }
            set
            {
                ShowInTaskbar = value;
            }
        }

        bool IUserInterfaceForm.MinimizeBox
        {
            get
            {
                return MinimizeBox;
            }
            set
            {
                MinimizeBox = value;
            }
        }

        bool IUserInterfaceForm.TopMost
        {
            get
            {
                return TopMost;
            }
            set
            {
                TopMost = value;
            }
        }

        bool IUserInterfaceForm.TopLevel
        {
            get
            {
                return TopLevel;
            }
            set
            {
                TopLevel = value;
            }
        }

        System.Windows.Forms.Control IUserInterfaceForm.Parent
        {
            get
            {
                return Parent;
            }
            set
            {
                Parent = value;
            }
        }

        System.Windows.Forms.Form IUserInterfaceForm.MdiParent
        {
            get
            {
                return MdiParent;
            }
            set
            {
                MdiParent = value;
            }
        }

        event EventHandler IUserInterfaceForm.Load
        {
            add
            {
                Load += value;
            }
            remove
            {
                Load -= value;
            }
        }

        System.Drawing.Point IUserInterfaceForm.Location
        {
            get
            {
                return Location;
            }
            set
            {
                Location = value;
            }
        }

        bool IUserInterfaceForm.Visible
        {
            get
            {
                return Visible;
            }
            set
            {
                Visible = value;
            }
        }

        void IUserInterfaceForm.Close()
        {
            Close();
        }
    }
}
