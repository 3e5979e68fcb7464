using System;
using System.Threading;

using System.ComponentModel;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.Event;
using Zallavio.RapidSpell.FrameWorkSpecific;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// <para>A spell-checking gui to be added to your project. Usebasic operations with two lines of code:
	/// using a combination of <b>Check</b> and <b>SetTextComponentToCheck</b>.</para>
	/// <h2>Examples using RapidSpellGUI</h2>
	/// <p>For example, to spell check the content of a TextBox source code, you
	/// would do the following (inside a button's click handler for example): </p>
	/// <br><pre><b>
	/// &nbsp;&nbsp;rapidSpell.SetTextComponentToCheck(source);<br>
	/// &nbsp;&nbsp;rapidSpell.Check();
	/// </b></pre><br>
	/// <p>If you may check more than one textComponent, you can specify the text component first like this:</p>
	/// <br><pre><b>
	/// &nbsp;&nbsp;rapidSpell.Check(textComponent);<br>
	/// </b></pre><br>
	/// </p>
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false)]
	public class RapidSpellGUI : System.Windows.Forms.Form, IComponent, IUserInterfaceForm
	{
        public Zallavio.RapidSpell.FrameWorkSpecific.AdvancedTextBoundary TextBoundary
        {
            get { return wordIt; }
            set { wordIt = value; }
        }

        public bool FindCapitalizedSuggestions
        {
            get { return CheckerEngine.FindCapitalizedSuggestions; }
            set { CheckerEngine.FindCapitalizedSuggestions = value; }
        }

		/// <summary>
		/// An optional method to specify a delegate to be called when the check is started.
		/// </summary>
		public event Zallavio.RapidSpell.RapidSpellGUI.SpellCheckEventHandler SpellCheckStarted;
		/// <summary>
		/// An optional method to specify a delegate to be called when the check has finished or been cancelled.
		/// </summary>
		public event Zallavio.RapidSpell.RapidSpellGUI.SpellCheckEventHandler SpellCheckFinished;
		/// <summary>
		/// An optional method to specify a delegate to be called when a word is ignored.
		/// </summary>
		public event Zallavio.RapidSpell.RapidSpellGUI.WordIgnoredEventHandler WordIgnored;
		/// <summary>
		/// An optional method to specify a delegate to be called when a word is changed.
		/// </summary>
		public event Zallavio.RapidSpell.RapidSpellGUI.WordChangedEventHandler WordChanged;
		/// <summary>
		/// An optional method to specify a delegate to be called when a word is added.
		/// </summary>
		public event Zallavio.RapidSpell.RapidSpellGUI.WordAddedEventHandler WordAdded;

        /// <summary>
        /// Delegate for the SpellCheckEvent event.
        /// </summary>
        public delegate void SpellCheckEventHandler(Object sender, SpellCheckEventArgs e);

        /// <summary>
        /// Delegate for the WordAddedEvent event.
        /// </summary>
        public delegate void WordAddedEventHandler(Object sender, WordAddedEventArgs e);

        /// <summary>
        /// Delegate for the WordChanged event.
        /// </summary>
        public delegate void WordChangedEventHandler(Object sender, WordChangedEventArgs e);

        /// <summary>
        /// Delegate for the WordIgnored event.
        /// </summary>
        public delegate void WordIgnoredEventHandler(Object sender, WordIgnoredEventArgs e);

        /// <summary>
        /// Delegate without arguments, used to invoke methods on the GUI thread.
        /// </summary>
        private delegate void NoArgsDelegate();


        /// <summary>
        /// Constant for Phonetic Search method
        /// </summary>
        public static int PHONETIC_SUGGESTIONS = 1;

        /// <summary>
        /// Constant for Hashing Search method
        /// </summary>
        public static int HASHING_SUGGESTIONS = 2;

        #region Declarations

        /// <summary>
        /// Whether the checker is active (not waiting for the user to resume)
        /// </summary>
        protected bool active;

        /// <summary>
        /// Whether only a selection is being checked
        /// </summary>
        protected bool checkingSelection;

        /// <summary>
        /// Whether the check has wrapped around to the beginning of the text
        /// </summary>
        protected bool wrapped;

        /// <summary>
        /// position the check started from
        /// </summary>
        protected int fromPosition;

        /// <summary>
        /// position the check ends at
        /// </summary>
        protected int toPosition;

        /// <summary>
        /// start of the text currently passed to the checker engine
        /// </summary>
        protected int subFromPosition;

        /// <summary>
        /// end of the text currently passed to the checker engine
        /// </summary>
        protected int subToPosition;

        /// <summary>
        /// finds suggestions for the current bad word
        /// </summary>
        private SuggestionFinder suggestionFinder;

        /// <summary>
        /// thread performing the background check
        /// </summary>
        private Thread preCheckThread;

        /// <summary>
        /// HideSelection value of the text component before the check
        /// </summary>
        private bool oldHideSelection;
        
        /// <summary>
        /// Whether spell check has been cancelled
        /// </summary>
        internal bool cancelled = false;

        /// <summary>
        /// Whether exit event fired
        /// </summary>
        private bool firedFinishedEvent = false;

        /// <summary>
        /// Whether gui is shown
        /// </summary>
        protected bool guiShowing = false;

        /// <summary>
        /// Whether form loaded listener added
        /// </summary>
        private bool addedFormLoadedListener = false;

        /// <summary>
        /// Whether a message box is open
        /// </summary>
        private bool messageBoxOpen = false;

        /// <summary>
        /// null if gui not built, else CheckerEngine instance
        /// </summary>
        protected ICheckerEngine theSpellChecker = null;

        /// <summary>
        /// Default button size
        /// </summary>
        protected System.Drawing.Size defaultButtonSize = new System.Drawing.Size(80,22);

        /// <summary>
        /// whether to find suggestions
        /// </summary>
        protected bool findSuggestions = true;

        /// <summary>
        /// the BadWord most currently being checked
        /// </summary>
        protected BadWord theBadWord = null;

        /// <summary>
        /// whether the gui is modal or nonmodal
        /// </summary>
        private bool modalMode = false;

        /// <summary>
        /// the window to set as an owner when showing dialog modally
        /// </summary>
        private IWin32Window modalOwner = null;

        /// <summary>
        /// whether to dispose the modal dialog at the end of the check
        /// </summary>
        private bool modalAutoDispose = true;

        /// <summary>
        /// whether to close the dialog at the end of the check
        /// </summary>
        internal bool disposeAtEnd = true;

        /// <summary>
        /// the word segmentation method instance
        /// </summary>
        private Zallavio.RapidSpell.FrameWorkSpecific.AdvancedTextBoundary wordIt = new Zallavio.RapidSpell.FrameWorkSpecific.AdvancedTextBoundary();

        /// <summary>
        /// whether to show a popup window at end of check 
        /// </summary>
        protected bool showMessageBoxAtEnd = true;

        /// <summary>
        /// checker gui language
        /// </summary>
        private LanguageType guiLanguage = LanguageType.ENGLISH;

        /// <summary>
        /// the component being checked
        /// </summary>
        protected ISpellCheckableTextComponent theTextComponent = null;

        /// <summary>
        /// spell checker GUI regions
        /// </summary>
        protected System.Windows.Forms.Button changeButton = new System.Windows.Forms.Button();

        /// <summary>
        /// spell checker GUI region
        /// </summary>
        protected System.Windows.Forms.Button ignoreButton = new System.Windows.Forms.Button();

        /// <summary>
        /// spell checker GUI region
        /// </summary>
        protected System.Windows.Forms.Button ignoreAllButton = new System.Windows.Forms.Button();

        /// <summary>
        /// spell checker GUI region
        /// </summary>
        protected System.Windows.Forms.Button addButton = new System.Windows.Forms.Button();

        /// <summary>
        /// spell checker GUI region
        /// </summary>
        protected System.Windows.Forms.Button changeAllButton = new System.Windows.Forms.Button();

        /// <summary>
        /// spell checker GUI region
        /// </summary>
        protected System.Windows.Forms.Button cancelButton = new System.Windows.Forms.Button();

        /// <summary>
        /// spell checker GUI region
        /// </summary>
        protected System.Windows.Forms.CheckBox suggestionFinderCheckBox = new System.Windows.Forms.CheckBox();

        /// <summary>
        /// spell checker GUI region
        /// </summary>
        protected System.Windows.Forms.TextBox queryWordPane = new System.Windows.Forms.TextBox();

        /// <summary>
        /// spell checker GUI region
        /// </summary>
        protected System.Windows.Forms.ListBox suggestionsList = new System.Windows.Forms.ListBox(); 

        /// <summary>
        /// spell checker GUI region
        /// </summary>
        protected System.Windows.Forms.Label suggestionsLabel = new System.Windows.Forms.Label();

        /// <summary>
        /// spell checker GUI region
        /// </summary>
        protected System.Windows.Forms.Label notInDictionaryLabel = new System.Windows.Forms.Label();

        /// <summary>
        /// whether to allow multi line selection of words
        /// </summary>
        private bool queryTextBoxMultiline = true;


        #endregion

        /// <summary>
        /// Constructor.  
        /// </summary>
        public RapidSpellGUI()
			: base()
		{
			// This location marks the dialog as not yet placed. Check replaces it with (300, 200)
			// only while it is still exactly (-1, -1).
			this.Location = new System.Drawing.Point(-1, -1);
			// Escape clicks cancelButton, which reaches ActionPerformed and cancels the check.
			this.CancelButton = cancelButton;
		}

        
        /// <summary>
        /// adds listeners to GUI components
        /// </summary>
        private void addListeners(){
			ignoreButton.Click += new System.EventHandler(this.ActionPerformed);
			ignoreAllButton.Click += new System.EventHandler(this.ActionPerformed);
			addButton.Click += new System.EventHandler(this.ActionPerformed);
			changeButton.Click += new System.EventHandler(this.ActionPerformed);
			changeAllButton.Click += new System.EventHandler(this.ActionPerformed);
			cancelButton.Click += new System.EventHandler(this.ActionPerformed);
			queryWordPane.TextChanged += new System.EventHandler(this.OnQueryPaneTextChanged);
			suggestionsList.DoubleClick += new System.EventHandler(this.OnSuggestionsDoubleClick);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CancelActionPerformed);
			suggestionFinderCheckBox.CheckedChanged += new System.EventHandler(this.ItemStateChanged);
            queryWordPane.Enter += new System.EventHandler(this.FocusGained);
            // Focus returning to the text pauses the check through FocusGained and RSDeactivate.
            // This line requires theTextComponent to be set.
            theTextComponent.GotFocus += new System.EventHandler(this.FocusGained);
        }
        
        /// <summary>
        /// removes listeners
        /// </summary>
        private void removeListeners(){
            ignoreButton.Click -= new System.EventHandler(this.ActionPerformed);
            ignoreAllButton.Click -= new System.EventHandler(this.ActionPerformed);
            addButton.Click -= new System.EventHandler(this.ActionPerformed);
            changeButton.Click -= new System.EventHandler(this.ActionPerformed);
            changeAllButton.Click -= new System.EventHandler(this.ActionPerformed);
            cancelButton.Click -= new System.EventHandler(this.ActionPerformed);
            queryWordPane.TextChanged -= new System.EventHandler(this.OnQueryPaneTextChanged);
            suggestionsList.DoubleClick -= new System.EventHandler(this.OnSuggestionsDoubleClick);
            this.Closing -= new System.ComponentModel.CancelEventHandler(this.CancelActionPerformed);
            suggestionFinderCheckBox.CheckedChanged -= new System.EventHandler(this.ItemStateChanged);
            queryWordPane.Enter -= new System.EventHandler(this.FocusGained);
            // Removing with a new delegate works because delegates compare equal by target and
            // method. This line requires theTextComponent to be set.
            theTextComponent.GotFocus -= new System.EventHandler(this.FocusGained);
        }

        /// <summary>
        /// should check compound words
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

        /// <summary>
        /// should check words with digits in
        /// </summary>
        public bool IgnoreWordsWithDigits
        {
            get
            {
                return this.CheckerEngine.IgnoreWordsWithDigits;
            }
            set
            {
                this.CheckerEngine.IgnoreWordsWithDigits = value;
            }
        }

        private string ignoreButtonText = "&Ignore";


        /// <summary>
        /// Set the text on the Ignore button in the spelling dialog.
        /// </summary>
        public string IgnoreButtonText
        {
            get { return ignoreButtonText; }
            set { ignoreButtonText = value; }
        }

        private string ignoreAllButtonText = "Ignore &All";

        /// <summary>
        /// Set the text on the Ignore All button in the spelling dialog.
        /// </summary>
        public string IgnoreAllButtonText
        {
            get { return ignoreAllButtonText; }
            set { ignoreAllButtonText = value; }
        }

        private string changeButtonText = "&Change";

        /// <summary>
        /// Set the text on the Change button in the spelling dialog.
        /// </summary>
        public string ChangeButtonText
        {
            get { return changeButtonText; }
            set { changeButtonText = value; }
        }

        private string changeAllButtonText = "Chan&ge All";

        /// <summary>
        /// Set the text on the Change All button in the spelling dialog.
        /// </summary>
        public string ChangeAllButtonText
        {
            get { return changeAllButtonText; }
            set { changeAllButtonText = value; }
        }

        private string addButtonText = "A&dd";

        /// <summary>
        /// Set the text on the Add button in the spelling dialog.
        /// </summary>
        public string AddButtonText
        {
            get { return addButtonText; }
            set { addButtonText = value; }
        }

        private string cancelButtonText = "Canc&el";

        /// <summary>
        /// Set the text on the Cancel button in the spelling dialog.
        /// </summary>
        public string CancelButtonText
        {
            get { return cancelButtonText; }
            set { cancelButtonText = value; }
        }

        private string findSuggestionsLabelText = "Find Suggestions?";

        /// <summary>
        /// Set the text on the Find Suggestions label in the spelling dialog.
        /// </summary>
        public string FindSuggestionsLabelText
        {
            get { return findSuggestionsLabelText; }
            set { findSuggestionsLabelText = value; }
        }

        private string findingSuggestionsLabelText = "Finding Suggestions...";

        /// <summary>
        /// Set the text on the Finding Suggestions label in the spelling dialog.
        /// </summary>
        public string FindingSuggestionsLabelText
        {
            get { return findingSuggestionsLabelText; }
            set { findingSuggestionsLabelText = value; }
        }

        private string removeDuplicateWordText = "Remove duplicate word";

        /// <summary>
        /// Set the text on the remove duplicate word label in the spelling dialog.
        /// </summary>
        public string RemoveDuplicateWordText
        {
            get { return removeDuplicateWordText; }
            set { removeDuplicateWordText = value; }
        }

        private string noSuggestionsText = "No Suggestions.";

        /// <summary>
        /// Set the text on the no suggestions label in the spelling dialog.
        /// </summary>
        public string NoSuggestionsText
        {
            get { return noSuggestionsText; }
            set { noSuggestionsText = value; }
        }

        private string notInDictionaryLabelText = "Not In Dictionary:";

        /// <summary>
        /// Set the text on the Not In Dictionary label in the spelling dialog.
        /// </summary>
        public string NotInDictionaryLabelText
        {
            get { return notInDictionaryLabelText; }
            set { notInDictionaryLabelText = value; }
        }

        private string inDictionaryLabelText = "In Dictionary:";

        /// <summary>
        /// Set the text on the In Dictionary label in the spelling dialog.
        /// </summary>
        public string InDictionaryLabelText
        {
            get { return inDictionaryLabelText; }
            set { inDictionaryLabelText = value; }
        }

        private string suggestionsLabelText = "Suggestions:";


        /// <summary>
        /// Set the text on the Suggestions label in the spelling dialog.
        /// </summary>
        public string SuggestionsLabelText
        {
            get { return suggestionsLabelText; }
            set { suggestionsLabelText = value; }
        }

        private string finishedCheckingSelectionPopUpText = "Finished checking selection, would you like to check the rest of the text?";

        /// <summary>
        /// Set the text of the popup that occurs after finishing checking a selection of text. The popup
        /// lets the user chose whether to check the rest of the text.
        /// </summary>
        public string FinishedCheckingSelectionPopUpText
        {
            get { return finishedCheckingSelectionPopUpText; }
            set { finishedCheckingSelectionPopUpText = value; }
        }

        private string finishedCheckingSelectionPopUpTitle = "Finished Checking Selection";


        /// <summary>
        /// Set the title of the popup that occurs after finishing checking a selection of text. The popup
        /// lets the user chose whether to check the rest of the text.
        /// </summary>
        public string FinishedCheckingSelectionPopUpTitle
        {
            get { return finishedCheckingSelectionPopUpTitle; }
            set { finishedCheckingSelectionPopUpTitle = value; }
        }

        private string checkCompletePopUpText = "The spelling check is complete.";


        /// <summary>
        /// Set the text on the spelling check complete popup window.
        /// </summary>
        public string CheckCompletePopUpText
        {
            get { return checkCompletePopUpText; }
            set { checkCompletePopUpText = value; }
        }

        private string checkCompletePopUpTitle = "Spelling";


        /// <summary>
        /// Set the title on the spelling check complete popup window.
        /// </summary>
        public string CheckCompletePopUpTitle
        {
            get { return checkCompletePopUpTitle; }
            set { checkCompletePopUpTitle = value; }
        }

        private string checkingSpellingText = "Checking Document...";


        /// <summary>
        /// Set the text on the top of the spelling dialog while check is performing background processing (e.g. checking document or selection).
        /// </summary>
        public string CheckingSpellingText
        {
            get { return checkingSpellingText; }
            set { checkingSpellingText = value; }
        }

        private string resumeButtonText = "&Resume";

        /// <summary>
        /// Set the text on the Resume button in the spelling dialog during background processing.
        /// </summary>
        public string ResumeButtonText
        {
            get { return resumeButtonText; }
            set { resumeButtonText = value; }
        }

        private string dialogTitleText = "Spelling";

        /// <summary>
        /// Set the title of the main spelling dialog.
        /// </summary>
        public string DialogTitleText
        {
            get { return dialogTitleText; }
            set { dialogTitleText = value; }
        }

        /// <summary>
        /// Should the checker attempt to split unrecognized words into smaller chunks, suggesting those chunks?
        /// This functionality can be useful for those applications which uses words containing numbers, in which
        /// case the checker will find good suggestions in the words after stripping out the digits.
        /// By default = false; words like "shell32.dll" will return a suggestion like "shell.dll". 
        /// "400million" will return "4 million". "Summer2003" will return "Summer". Always false for Chinese.
        /// </summary>
        public bool SuggestSplitWords
        {
            get { return CheckerEngine.SuggestSplitWords; }
            set { CheckerEngine.SuggestSplitWords = value; }
        }

        /// <summary>
        /// Get the CheckerEngine object that this GUI is using for all spell checker operations.
        /// </summary>
        /// <returns>the checker engine object containing the spelling dialog.</returns>
        public virtual ICheckerEngine CheckerEngine
        {
            get
            {
                if (theSpellChecker == null)
                {
                    // The engine is created lazily and given the same word boundary object as the
                    // caret movements, so both split words alike.
                    theSpellChecker = new Zallavio.RapidSpell.RapidSpellChecker();
                    theSpellChecker.TextBoundary = TextBoundary;
                }
                return theSpellChecker;
            }
            set
            {
                // Null is ignored, so after a set the getter still returns an engine.
                if (value != null)
                    theSpellChecker = value;
            }
        }

        private bool warnDuplicates = true;

        [Category("Behavior")]
        [Description("Whether to show duplicate words as errors (eg. 'this is is an error').")]
        public bool WarnDuplicates
        {
            get { return warnDuplicates; }
            // The getter returns the local copy. An engine assigned later through CheckerEngine
            // does not get this value unless it is set again.
            set { warnDuplicates = value; CheckerEngine.WarnDuplicates = value; }
        }

        /// <summary>
        /// Sets the method to use for finding suggestions.
        /// Use RapidSpellGUI.PHONETIC_SUGGESTIONS or RapidSpellGUI.HASHING_SUGGESTIONS.
        /// Default value = RapidSpellGUI.HASHING_SUGGESTIONS.
        /// </summary>
        /// <param name="method">the suggestion method to use</param>
        public void SetSuggestionsMethod(int method)
        {
            // Any value other than the two constants is silently ignored.
            if (method == PHONETIC_SUGGESTIONS || method == HASHING_SUGGESTIONS)
                CheckerEngine.SetSuggestionsMethod(method);
        }

        /// <summary>
        /// Get whether the gui is modal.
        /// </summary>
        /// <returns>true if gui modal, else false</returns>
        public bool ModalMode
        {
            get { return modalMode; }
            set { modalMode = value; }
        }

        /// <summary>
        /// Whether the dialog is closed at the end of the check.
        /// </summary>
        public bool DisposeAtEnd
        {
            get { return disposeAtEnd; }
            set { disposeAtEnd = value; }
        }

        /// <summary>
        /// Set whether the dialog is closed at the end of the check.
        /// </summary>
        /// <param name="v">true to close the dialog at the end of the check</param>
        protected void SetDisposeAtEnd(bool v)
        {
            disposeAtEnd = v;
        }

        /// <summary>
        /// Whether a modal dialog is disposed at the end of the check.
        /// </summary>
        public bool ModalAutoDispose
        {
            get { return modalAutoDispose; }
            set { modalAutoDispose = value; }
        }

       /// <summary>
        /// Set whether words with hyphens in them should be treated separately. 
        /// When true, the necessity for subdictionaries containing common hyphenated words is removed, 
        /// since hyphenated words like X-ray can be treated like "X" AND "ray". Hyphens in words
        /// will be ignored as errors.
        /// </summary>
        /// <param name="treatSeparately">true if hyphenated words to be separated out</param>
		public void SetSeparateHyphenWords(bool treatSeparately)
		{
			CheckerEngine.SetSeparateHyphenWords(treatSeparately);
			// The engine and the caret movements are kept on the same hyphen rule. The getter
			// reads the word iterator's value.
			wordIt.SeparateHyphenWords = treatSeparately;
        }

        /// <summary>
        /// Get whether checker treats hyphenated words separately.
        /// </summary>
        /// <returns>true if checker treats hyphenated words separately</returns>
        public bool GetSeparateHyphenWords()
		{
			return wordIt.SeparateHyphenWords;
        }

        /// <summary>
        /// method called when one of the spell checker gui buttons clicked
        /// </summary>
        /// <param name="sender">the button that was clicked</param>
        /// <param name="e">not used</param>
		protected virtual void ActionPerformed (System.Object sender, System.EventArgs e)
		{
			if (sender.Equals (cancelButton))
			{
				cancelled = true;
                // A cancel always closes the dialog, even when the caller set DisposeAtEnd to
                // false.
                this.disposeAtEnd = true;
                End();
				return ;
			}

			if (sender.Equals (changeButton))
			{
				ChangeWord();
				return ;
			}

			if (sender.Equals (changeAllButton))
            {
				ChangeAll();
				return ;
			}

			if (sender.Equals (ignoreButton))
            {
                // While the check is paused this button reads Resume. It recomputes the range from
                // the caret and reruns the background check.
                if( active )
				    Ignore();
                else
                {
                    this.SetEnterState();
                    this.RSActivate();
                }

                return ;
			}

			if (sender.Equals (addButton))
            {
				AddWord();
				return ;
			}

			if (sender.Equals (ignoreAllButton))
            {
				IgnoreAll();
				return ;
			}

			if (sender.Equals (suggestionsList))
            {
				ChangeWord();
				return ;
			}
		}

		/// <summary>
		/// Event Listener to detect double clicks of suggestions
		/// </summary>
		protected void OnSuggestionsDoubleClick(System.Object sender, System.EventArgs e) 
		{
			// A worker thread Invokes ChangeWord back onto the UI thread. ChangeWord therefore
			// runs after this double-click handler has returned.
			Thread suggestionDbClick = new Thread(new ThreadStart(SuggestionDoubleClick));
			suggestionDbClick.IsBackground = true;
            suggestionDbClick.Start();

		}

		/// <summary>
		/// Updates GUI so that the change button is pressed when the user doubleclicks on the suggestions.
		/// </summary>
		private void SuggestionDoubleClick()
		{
			this.Invoke(new NoArgsDelegate(ChangeWord));
		}


		/// <summary>
		/// This is set to textChanged in the underlying operating
		/// system, so is fired when the contents of the queryWordPane change.
		/// </summary>
		/// <param name='sender'>sender of the event
		/// </param>
		/// <param name='e'>the event obj
		/// </param>
		protected void OnQueryPaneTextChanged (System.Object sender, System.EventArgs e)
		{
			if (sender.Equals (queryWordPane))
			{
				// Typing in the query pane updates the label from a dictionary lookup of the typed
				// text.
				if (CheckerEngine.LookUp(queryWordPane.Text))
                {
					notInDictionaryLabel.Text = CultureText.Get(inDictionaryLabelText, guiLanguage);
					suggestionsList.SelectedIndex=-1;
                }
				else
                {
					notInDictionaryLabel.Text = CultureText.Get(notInDictionaryLabelText, guiLanguage);	
					suggestionsList.SelectedIndex=-1;
				}

                // Clearing the list selection makes MakeChange use the typed text rather than a
                // suggestion.
                suggestionsList.SelectedIndex = -1;
			}
		}

        /// <summary>
        /// method fired when the gui form is closed
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">the event</param>
		protected virtual void CancelActionPerformed(System.Object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing the window counts as a cancel. No completion box is shown and
			// SpellCheckFinished reports cancelled.
			guiShowing = false;
			cancelled = true;
			End();
		}

		/// <summary>
		/// Check the component. This can be called ready immediately after
        /// constructing the dialog, or after SetTextComponentToCheck has
        /// been called (i.e. it doesn't have to be specified here).
		/// </summary>
		public virtual void Check()
		{
            // Check needs a component set first. The Check overloads turn this exception into
            // ArgumentNullException.
            if (theTextComponent == null)
                throw new NoTextComponentException("Use SetTextComponentToCheck() before calling check().");

            lock (theTextComponent)
            {
                wrapped = false;
                cancelled = false;
                this.firedFinishedEvent = false;

                // (-1, -1) is the mark set in the constructor for a dialog that has not been
                // placed yet. Any other location is kept.
                if (Location.X == -1 && Location.Y == -1)
                {
                    this.Location = new System.Drawing.Point(300, 200);
                }
                //else leave default location, the location the user has dragged it to or
                //otherwise specified.


                removeListeners();
                addListeners();

                // This fires on every Check call, including when the dialog is already showing.
                FireSpellCheckStarted();

                if (guiShowing == false)
                {
                    try
                    {
                        BuildGUI();

                        // After BuildGUI these two fields hold the text as displayed, already
                        // passed through CultureText.Get. Later code passes them through Get
                        // again.
                        ignoreButtonText = ignoreButton.Text;
                        notInDictionaryLabelText = notInDictionaryLabel.Text;

                    }
                    catch (System.Security.SecurityException)
                    {//swallow, already built
                    }
                    catch (System.Exception ex)
                    {
                        Console.WriteLine("Problem building GUI: " + ex);
                    }
                }


                // A new finder is made on each Check. It captures the GUI language and texts as
                // they are now, so later changes apply from the next Check.
                suggestionFinder = new SuggestionFinder(suggestionsList, CheckerEngine, suggestionsLabel, guiLanguage,findingSuggestionsLabelText, removeDuplicateWordText, noSuggestionsText);

                // The range and textToCheck must be set before the form is shown, because
                // FormLoaded starts RunCheck, which reads them.
                SetEnterState();

                // Selection is kept visible so that the highlighted bad word shows while focus
                // is in the dialog.
                oldHideSelection = theTextComponent.HideSelection;
                theTextComponent.HideSelection = false;

                if (guiShowing == false)
                {
                    guiShowing = true;
                    // The flag keeps repeated Check calls from adding FormLoaded to Load more than
                    // once.
                    if (addedFormLoadedListener == false)
                    {
                        addedFormLoadedListener = true;
                        this.Load += new System.EventHandler(FormLoaded);
                    }
                    // In modal mode ShowDialog blocks until the dialog closes, so everything after
                    // it in Check runs only once the check has ended.
                    if (modalMode && modalOwner == null)
                        ShowDialog();
                    else if (modalMode && modalOwner != null)
                        ShowDialog(modalOwner);
                    else
                        base.Show();
                }
                else
                {
                    // The form is already shown and Load does not fire again, so the background
                    // check is restarted directly.
                    RSActivate();
                }
            }

            try
            {
                //select the ignore button as the default
                ignoreButton.Select();
            }
            catch (System.Security.SecurityException)
            {//swallow
            }
		}

        /// <summary>
        /// the window to set as an owner when showing dialog modally
        /// </summary>
        public IWin32Window ModalOwner
        {
            get { return modalOwner; }
            set { modalOwner = value; }
        }

        /// <summary>
        /// method fired when form is loaded
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">the event</param>
		private void FormLoaded(System.Object sender, System.EventArgs e)
		{
			//set the focus to the GUI so its buttons get focus
			RSActivate();
		}

        /// <summary>
        /// sets this form's cancel button
        /// </summary>
        /// <param name="b">the button to set as the form's cancel button</param>
        protected void SetFormCancelButton(IButtonControl b)
        {//forms
            this.CancelButton = b;
        }

		/// <summary>
		/// Sets the text component to check and starts the check.
		/// </summary>
		public void Check(TextBoxBase textComponent)
		{
			SetTextComponentToCheck(textComponent);
            try
            {
                Check();
            }
            catch(NoTextComponentException e)
            {
                // NoTextComponentException from Check is rethrown as ArgumentNullException.
                throw new System.ArgumentNullException("Null text component set to check." + e);
            }

		}

		/// <summary>
		/// Sets the text component to check and starts the check.
		/// </summary>
		public void Check(ISpellCheckableTextComponent textComponent)
		{
			SetTextComponentToCheck(textComponent);

		    try
            {
                Check();
            }
            catch(NoTextComponentException e)
            {
                throw new System.ArgumentNullException("Null text component set to check." + e);
            }
		}

        /// <summary>
        /// can the text in query text box be multiline, i.e. can the user paste in multiline suggestions?
        /// </summary>
        public bool QueryTextBoxMultiline
        {
            get { return queryTextBoxMultiline; }
            set { queryTextBoxMultiline = value; }
        }

        /// <summary>
        /// the dictionary files to use for finding suggestions. All dictionary files specified will be 
        /// loaded lazily on need. More than one dictionary file can be selected, seperated by semi-colons,
        /// eg "US-EN.zsdic;US-EN.zaddonsdic".
        /// </summary>
        public string DictFilePath
        {
            get { return CheckerEngine.DictFilePath; }
            set { CheckerEngine.DictFilePath = value; }
        }

        /// <summary>
        /// Set the language of the component text to check. Set this language if you are checking French, else leave default.
        /// </summary>
        public LanguageType LanguageParser
        {
            get { return CheckerEngine.LanguageParser; }
            set
            {
                // Every language other than ENGLISH uses the FRENCH word parsing.
                if (value == LanguageType.ENGLISH)
                    this.wordIt.LanguageParsing =  Zallavio.RapidSpell.FrameWorkSpecific.SimpleTextBoundary.ENGLISH;
                else
                    this.wordIt.LanguageParsing = Zallavio.RapidSpell.FrameWorkSpecific.SimpleTextBoundary.FRENCH;
                
                CheckerEngine.LanguageParser = value;
            }
        }

        /// <summary>
        /// Whether to look into hyphenated text to catch errors such as "Mary-John".
        /// Words that don't start with a capital won't be looked into.
        /// </summary>
        public bool LookIntoHyphenatedText
        {
            get { return this.CheckerEngine.LookIntoHyphenatedText; }
            set { this.CheckerEngine.LookIntoHyphenatedText = value; }
        }

        /// <summary>
        /// Set the language of the spelling dialog gui. Leave as is if using English spelling dialog.
        /// </summary>
        public LanguageType GUILanguage
        {
            get { return guiLanguage; }
            set { guiLanguage = value; }
        }

        /// <summary>
        /// Whether the checker should just look at text that looks like it is xml in the component to check and validate or ignore
        /// any xml constructs it finds. Or, if false, the checker will look for english text wherever it finds it, ignoring the xml
        /// constructs.
        /// </summary>
        public bool IgnoreXML
        {
            get { return this.CheckerEngine.IgnoreXML; }
            // The engine and the word iterator are kept in step so that caret movements split
            // words as the engine does.
            set { this.CheckerEngine.IgnoreXML = value; wordIt.IgnoreXML = value; }
        }

        /// <summary>
        /// Set the message box to show when a spell check has finished whether there were no
        /// spelling errors or not.
        /// </summary>
        /// <param name="b">true to show message box when check finishes</param>
        public void SetShowFinishedMessageBox(bool b)
		{//gui
			showMessageBoxAtEnd = b;
		}

		/// <summary>
		/// Whether the gui is set to show a finished message box when a spell check ends.
		/// </summary>
		/// <returns>true if gui showing messagebox when check finishes.</returns>
		public bool IsShowFinishedMessageBox()
		{//gui
			return showMessageBoxAtEnd;
		}

		/// <summary>
		/// Set the text component that the checker should check when check() is called.  This either need
		/// to be called before calling  check(), or check(TextComponent) called instead.
		/// </summary>
        /// <param name="textComponent"> the text box to check </param>
		public void SetTextComponentToCheck(TextBoxBase textComponent)
		{
			if (textComponent == null)
				throw new System.ArgumentNullException("Null TextBoxBase passed to SetTextComponentToCheck() - ensure textComponent parameter is not null.");
			// A TextBoxBase is wrapped in a TextComponentProxy, so everything else works through
			// ISpellCheckableTextComponent.
			SetTextComponentToCheck(new TextComponentProxy(textComponent));
		}

        /// <summary>
        /// Set the text component that the checker should check when check() is called.  This either need
        /// to be called before calling  check(), or check(TextComponent) called instead.
        /// 
        /// Use this method to set this gui to check any component that isn't a
        /// TextBoxBase. Implement ISpellCheckableTextComponent as a proxy
        /// for the component you intend to check; see TextComponentProxy
        /// for an example.
        /// </summary>
        /// <param name="textComponent"></param>
		public void SetTextComponentToCheck(ISpellCheckableTextComponent textComponent)
		{
			if (textComponent == null)
				throw new System.ArgumentNullException("Null ISpellCheckableTextComponent passed to SetTextComponentToCheck() - ensure textComponent parameter is not null.");
			theTextComponent = textComponent;
			// A negative caret is clamped to 0 before the range is computed.
			if (theTextComponent.SelectionStart < 0)
				theTextComponent.SelectionStart = 0;
			// This is only a starting value. SetEnterState recomputes the range on each Check.
			toPosition = theTextComponent.Text.Length;
			wrapped = false;
		}


        /// <summary>
        /// Set the file containing user defined words.  
        /// </summary>
        /// <param name="userDictionaryFile">fully qualified path and filename to the dictionary file e.g "My Docs/Mydict.txt
        /// </param>
        public void SetUserDictionaryFile(string userDictionaryFile)
		{
			if (userDictionaryFile == null)
				throw new System.ArgumentNullException("Null file name string passed to SetUserDictionaryFile(File userDictionaryFile) - ensure userDictionaryFile parameter is not null.");
			CheckerEngine.SetUserDictionary(userDictionaryFile);
			// Add is made visible only for a valid user dictionary. It is enabled here only while
			// the check is active.
			if (CheckerEngine.userDictionary.IsValid())
            {
				addButton.Visible = true;
			}
			if (active)
				addButton.Enabled = true;
		}

		/// <summary>
		/// Set the user dictionary this checker should use to store words it doesn't know to.  Note that the checker will not
		/// catch specified words if they match the user dictionary but have different capitalization.
		/// </summary>
		/// <param name="userDictionary">instance of UserDictionary.
		/// </param>
		public void  SetUserDictionary(UserDictionary userDictionary)
		{
			if (userDictionary == null)
				throw new System.ArgumentNullException("Null file name string passed to SetUserDictionary(UserDictionary userDictionary) - ensure userDictionary parameter is not null.");
			CheckerEngine.SetUserDictionary(userDictionary);
			if (CheckerEngine.userDictionary.IsValid())
            {
				addButton.Visible = true;
			}
			if (active)
				addButton.Enabled = true;
		}


		/// <summary>
		/// called when user clicks Change button
		/// </summary>
		protected virtual void  ChangeWord()
		{
			string changedTo = MakeChange();
			
			// The event carries the replacement actually written, and is raised before Resume
			// moves to the next word.
			if (WordChanged != null)
			{
				WordChanged(this, new WordChangedEventArgs(false, theBadWord, changedTo));
            }
			
			Resume();
		}

		/// <summary>
		/// called when user clicks change all button
		/// </summary>
		protected virtual void  ChangeAll()
		{
            // The loop below overwrites theBadWord, so the original is kept for the WordChanged
            // event.
            BadWord sourceWord = theBadWord;
			// Only later bad words with exactly this string, compared case-sensitively, are
			// replaced.
			System.String sourceStr = theBadWord.GetWord();
            string changedTo = MakeChange();

            // The caret is read after the first change. After the loop the engine is rewound to
            // here, so that non-matching words the loop passed over are reported again by Resume.
            int savePos = theTextComponent.SelectionStart;

            while ((theBadWord = CheckerEngine.NextBadWord()) != null)
            {
                SelectText(theBadWord);
                if (sourceStr.Equals(theBadWord.GetWord()))
                    MakeChange(true);
            }
            theTextComponent.SelectionStart = savePos;
            // Engine positions are relative to the substring it was given. For example, a caret at
            // 120 with subFromPosition 100 sets the engine to 20.
            CheckerEngine.SetPosition(savePos - subFromPosition);
						
			// The replacement is passed to the engine's IgnoreAll before the check continues.
			CheckerEngine.IgnoreAll(changedTo);
			
			if (WordChanged != null)
			{
				WordChanged(this, new WordChangedEventArgs(true, sourceWord, changedTo));
            }
			Resume();
		}

		/// <summary>
		/// called when user clicks ignore button
		/// </summary>
		protected virtual void  Ignore()
		{
			if (WordIgnored != null)
			{
				WordIgnored(this, new WordIgnoredEventArgs(false, theBadWord));
            }
			Resume();
		}

		/// <summary>
		/// Set the caret to the beginning of the current word.
		/// </summary>
		protected virtual void  MoveCaretToWordStart()
		{
			wordIt.SetText(theTextComponent.Text);

			// A caret at or past the text end is left where it is. Otherwise it moves back to the
			// start of the word it is in.
			if (theTextComponent.Text.Length > theTextComponent.SelectionStart && !wordIt.IsBoundary(theTextComponent.SelectionStart)) {
                theTextComponent.SelectionStart = wordIt.Preceding(theTextComponent.SelectionStart);
            }
		}

		/// <summary>
		/// Set the caret to the end of the current word.
		/// </summary>
		protected virtual void  MoveCaretToWordEnd()
		{
			theTextComponent.SelectionStart = FindWordEnd(theTextComponent.SelectionStart);
		}

		protected virtual int FindWordEnd(int fromPos){
			wordIt.SetText(theTextComponent.Text);

			// Inside a word this returns the next boundary. At a boundary, or at or past the text
			// end, fromPos is returned unchanged.
			if (theTextComponent.Text.Length > fromPos && !wordIt.IsBoundary(fromPos)) {
				return wordIt.Following(fromPos);
            }
			else {
                return fromPos;
            }
		}

        /// <summary>
        /// resets the gui so that checker can proceed
        /// </summary>
		protected virtual void  Resume()
		{
			ResetTextComponents();
			
            // Each bad word is selected in the text and its text is shown in the query pane, which
            // runs the dictionary lookup through OnQueryPaneTextChanged.
            if ((theBadWord = CheckerEngine.NextBadWord()) != null)
            {
                SelectText(theBadWord);
				SetButtonState(theBadWord.Reason == BadWord.REASON_DUPLICATE);
                int cursorPos = theTextComponent.SelectionStart;
                // A bad word starting past subToPosition lies outside the current range, so it is
                // treated as reaching the end of that range.
                if (cursorPos > subToPosition)
                {
                    ProceedFromEnd();
					return;
                }

                queryWordPane.Text = theBadWord.GetWord();
                try
                {
                    ignoreButton.Select();
                }
                catch (System.Security.SecurityException)
                {//swallow
                }
				// Duplicates start the suggestion finder even when suggestions are switched off.
				// The finder is the one given RemoveDuplicateWordText.
				if (findSuggestions || theBadWord.Reason == BadWord.REASON_DUPLICATE)
					suggestionFinder.Start();
            }
            else
            {
                ProceedFromEnd();
            }
			
		}

		/// <summary>
		/// Set the state of buttons on dialog
		/// </summary>
		private void SetButtonState(bool errorIsDuplicateWord) {
			// Ignore All, Change All and Add act on the word itself, so they are disabled for a
			// repeated word.
			if (errorIsDuplicateWord) {
				ignoreAllButton.Enabled = false;
				changeAllButton.Enabled = false;
				addButton.Enabled = false;
			} else {
				ignoreAllButton.Enabled = true;
				changeAllButton.Enabled = true;
				// Add follows ShouldEnableAddButton, so it stays disabled unless the engine has a
				// valid user dictionary.
				addButton.Enabled = ShouldEnableAddButton();
			}
			
		}

		/// <summary>
		/// This method is called when end of text is reached .  If checking only a selection, it asks
		/// whether to proceed to end and start from beginning of selection.  Else, it checks whether
		/// wrapping has already occured, and either wraps or ends the spell checker is wrapping occured.
		/// </summary>
		protected virtual void  ProceedFromEnd()
		{
			// The range covers the whole text only when toPosition - fromPosition reaches the text
			// length. For example, a selection from 0 to 500 in a 500-character text counts. In a
			// caret check toPosition equals fromPosition, so the difference is 0 and this is true
			// only for empty text, which then ends at once.
			bool checkingFullDoc = toPosition - fromPosition >= theTextComponent.Text.Length;

			if (checkingSelection && !checkingFullDoc)
			{
				if (System.Windows.Forms.MessageBox.Show(this, CultureText.Get(finishedCheckingSelectionPopUpText, guiLanguage), CultureText.Get(finishedCheckingSelectionPopUpTitle, guiLanguage), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Checks the rest of the text around the selection. For a selection from 40 to
                    // 60 in a 200-character text, this pass covers 60 to 200 and the wrap later
                    // covers 0 to 40.
                    int save = fromPosition;
					MoveCaretToWordEnd();
					fromPosition = toPosition;
					toPosition = save;
					subFromPosition = fromPosition;
					subToPosition = theTextComponent.Text.Length;
                    // Changes made during the selection pass can shorten the text below the old
                    // selection end, and Substring would then throw.
                    if (subFromPosition > subToPosition) //too big selection, will give exception
                        subFromPosition = subToPosition;
					// Both flags are cleared so that the next end of range wraps round to the
					// start, rather than asking about the selection again.
					wrapped = false;
					checkingSelection = false;
					theTextComponent.SelectionStart = fromPosition;
                    
                    try
                    {
                        CheckerEngine.Check(theTextComponent.Text.Substring(subFromPosition, subToPosition - subFromPosition));
                        Resume();
                    }
                    catch (System.ArgumentOutOfRangeException e)
                    {

                        Console.WriteLine("Argument out of range exception occured in RapidSpellGUI.ProceedFromEnd() " + e);
						End();
	                }
				}
				else
				{
					// The completion box is suppressed only for this End and the caller's setting
					// is restored afterwards.
					bool save = showMessageBoxAtEnd;
					showMessageBoxAtEnd = false;
					End();
					showMessageBoxAtEnd = save;
				}
			}
			else if (!wrapped && !checkingFullDoc)
				Wrap();
            else
                End();
		}

        /// <summary>
        /// This method handles wrapping around end of text to beginning
        /// </summary>
		protected virtual void  Wrap()
		{
			// This is set before Resume so that reaching the end of the wrap pass ends the check
			// instead of wrapping again.
			wrapped = true;
			subFromPosition = 0;
			// The wrap pass covers the text from 0 up to where the check began. For a check
			// started at 300 in a 1000-character text, the passes are 300 to 1000 and then 0 to
			// 300.
			subToPosition = toPosition;
            try
            {
                CheckerEngine.Check(theTextComponent.Text.Substring(subFromPosition, subToPosition - subFromPosition));
            }
            catch (System.ArgumentOutOfRangeException e)
            {

                Console.WriteLine("Argument out of range exception occured in RapidSpellGUI.Wrap " + e);
				End();
				return;
            }
			Resume();
		}



        /// <summary>
        /// called when user clicks ignore all button
        /// </summary>
		protected virtual void  IgnoreAll()
		{
			CheckerEngine.IgnoreAll(theBadWord.GetWord());
			if (WordIgnored != null)
			{
				WordIgnored(this, new WordIgnoredEventArgs(true, theBadWord));
			}
			Resume();
		}

		/// <summary>
		/// called when use clicks add button
		/// </summary>
		protected virtual void  AddWord()
		{
			CheckerEngine.AddWord(theBadWord.GetWord());

			if (WordAdded != null)
			{
				WordAdded(this, new WordAddedEventArgs(theBadWord));
            }
			

			Resume();
		}

        bool IUserInterfaceForm.IsDisposed { get => this.IsDisposed; }
        System.Drawing.Icon IUserInterfaceForm.Icon { get => this.Icon; set => this.Icon = value; }
        bool IUserInterfaceForm.ControlBox { get => this.ControlBox; set => this.ControlBox = value; }
        System.Drawing.Rectangle IUserInterfaceForm.DesktopBounds { get => this.DesktopBounds; set => this.DesktopBounds = value; }
        System.Drawing.Point IUserInterfaceForm.DesktopLocation { get => this.DesktopLocation; set => this.DesktopLocation = value; }
        System.Windows.Forms.SizeGripStyle IUserInterfaceForm.SizeGripStyle { get => this.SizeGripStyle; set => this.SizeGripStyle = value; }
        bool IUserInterfaceForm.ShowInTaskbar { get => this.ShowInTaskbar; set => this.ShowInTaskbar = value; }
        System.Windows.Forms.FormBorderStyle IUserInterfaceForm.FormBorderStyle { get => this.FormBorderStyle; set => this.FormBorderStyle = value; }
        bool IUserInterfaceForm.MinimizeBox { get => this.MinimizeBox; set => this.MinimizeBox = value; }
        bool IUserInterfaceForm.TopMost { get => this.TopMost; set => this.TopMost = value; }
        bool IUserInterfaceForm.TopLevel { get => this.TopLevel; set => this.TopLevel = value; }
        System.Windows.Forms.Control IUserInterfaceForm.Parent { get => this.Parent; set => this.Parent = value; }
        System.Windows.Forms.Form IUserInterfaceForm.MdiParent { get => this.MdiParent; set => this.MdiParent = value; }
        event System.EventHandler IUserInterfaceForm.Load { add => this.Load += value; remove => Load -= value; }
        System.Drawing.Point IUserInterfaceForm.Location { get => this.Location; set => this.Location = value; }
        bool IUserInterfaceForm.Visible { get => this.Visible; set => this.Visible = value; }
        void IUserInterfaceForm.Close() => Close();
        System.Windows.Forms.FormStartPosition IUserInterfaceForm.StartPosition { get => this.StartPosition; set => this.StartPosition = value; }

		public bool Cancelled
        {//spellproviderform
            get
            {
                return cancelled;
            }
        }

        internal bool suppressEvalMesg = false;

		/// <summary>
		/// method to call to end the spell checker
		/// </summary>
		protected virtual void  End()
		{
            // MessageBox.Show pumps messages, so End can be reached again while the box is open.
            // The flag keeps a second box from opening.
            if (showMessageBoxAtEnd && !cancelled && !messageBoxOpen)
            {
                messageBoxOpen = true;
                MessageBox.Show(this, CultureText.Get(checkCompletePopUpText, guiLanguage), CultureText.Get(checkCompletePopUpTitle, guiLanguage), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                messageBoxOpen = false;
            }
            
            // Remove runs whether or not the completion box was shown.
            this.Remove();
		}

        private void resetTextSelection()
        {
            lock (theTextComponent)
            {
                // Changes may have shortened the text below toPosition.
                if (toPosition > theTextComponent.Text.Length)
                    toPosition = theTextComponent.Text.Length;
                // The caret is left at toPosition with nothing selected. That is the selection end
                // in a selection check, and the start point in a caret check.
                theTextComponent.SelectionStart = toPosition;
                theTextComponent.SelectionLength = 0;
                theTextComponent.HideSelection = oldHideSelection;
            }
        }

        /// <summary>
        /// Method to call when you want the check to end. (remove)
        /// </summary>
		public void Remove()
		{
            if (suggestionFinder != null)
                suggestionFinder.Stop();

            // The thread is not aborted when Remove runs on it. RunCheck catches the abort and
            // resets it.
            if (preCheckThread != null && preCheckThread.IsAlive && Thread.CurrentThread != preCheckThread)
            {
                preCheckThread.Abort();
            }

            if (theTextComponent != null && this.IsHandleCreated)
            {//calling form Invoke before the form has been rendered causes a deadlock, so ensure handle exists.
                // Invoke runs resetTextSelection on the UI thread, even when Remove is reached
                // from the background check.
                this.Invoke(new NoArgsDelegate(resetTextSelection));
            }

            // Listeners are removed before Close so that the Closing handler does not run End and
            // Remove a second time.
            removeListeners();
			if (disposeAtEnd)
			{
				guiShowing = false;
				
				if (modalMode == false)//if modal, dont hide, but return
					this.Visible = false;
				Close();
                // Closing a modeless form disposes it, but a form shown with ShowDialog is not
                // disposed by Close. Hence the explicit Dispose here.
                if (modalMode && modalAutoDispose)
                    base.Dispose();
			}

            // The finished event fires at most once per Check, because the flag is reset at the
            // start of Check.
            if (firedFinishedEvent == false)
            {
                firedFinishedEvent = true;
                FireSpellCheckFinished();
            }
        }

        private void dis()
        {
            ((Form)modalOwner).Focus(); //ensure focus goes back to the owner
            base.Dispose();
        }

		/// <summary>
		/// Detects state changes in checkboxes
		/// </summary>
		protected virtual void  ItemStateChanged(System.Object sender, System.EventArgs e)
		{
			if (sender.Equals(suggestionFinderCheckBox) && suggestionFinderCheckBox.Checked)
			{
				findSuggestions=true;
				suggestionsList.Enabled=true;
				suggestionsLabel.Enabled=true; 
				
				// While paused, suggestions start on the next Resume instead.
				if (active)
					suggestionFinder.Start();
			}
			else if (sender.Equals(suggestionFinderCheckBox) && !suggestionFinderCheckBox.Checked)
			{
				{
                    findSuggestions=false;
					suggestionsList.Enabled=false;
					suggestionsLabel.Enabled=false;
				}

			}
		}

        /// <summary>
        /// Dispose the GUI and all resources it might be holding.
        /// </summary>
        /// <param name="disposing">whether it's safe to dispose any managed resources within this method</param>
		protected override void  Dispose(bool disposing)
		{
			this.suggestionFinder = null;
			// Clearing the engine means any later CheckerEngine access creates a fresh default
			// engine, without the settings made earlier.
			theSpellChecker = null;
			this.modalOwner = null;
			base.Dispose(disposing);
		}

        /// <summary>
        /// method called to appropriately set the gui when textbox becomes active
        /// </summary>
		private void RSActivate()
		{
			// active stays true until the user focuses the text again. Ignore is disabled until
			// the background check finishes.
			active = true;
            notInDictionaryLabel.Text = CultureText.Get(checkingSpellingText, guiLanguage);
			ignoreButton.Enabled = false;

            try
            {
                // A new thread is started on each activation, and preCheckThread holds only the
                // latest one.
                preCheckThread = new Thread(new ThreadStart(RunCheck));
                preCheckThread.Name = "RSGUI:PreCheck Thread";
                // As a background thread it does not keep the process alive.
                preCheckThread.IsBackground = true;
                preCheckThread.Start();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("RapidSpellGUI Error: " + e);
            }
		}


        /// <summary>
        /// method to override to specify whether the add button can be clicked
        /// If not overridden, returns true if checker has a userdictionary
        /// </summary>
        protected virtual bool ShouldEnableAddButton()
        {
            // This is false when no user dictionary is set, as well as when the one set is not
            // valid.
            return CheckerEngine.userDictionary != null && CheckerEngine.userDictionary.IsValid();
        }

        /// <summary>
        /// sets gui appropriately when finishing background check
        /// </summary>
		private void RSEndActivation()
		{
            notInDictionaryLabel.Text = CultureText.Get(notInDictionaryLabelText, guiLanguage);
			ignoreButton.Enabled = true;
			changeButton.Enabled = true;
			changeAllButton.Enabled = true;

			if (ShouldEnableAddButton())
				addButton.Enabled = true;

			ignoreAllButton.Enabled = true;
			ignoreButton.Text = CultureText.Get(ignoreButtonText, guiLanguage);
			suggestionFinderCheckBox.Enabled = true;
			// Resume shows the first bad word found by the background check.
			Resume();
		}

        /// <summary>
        /// method to call when blurring occurs on checker
        /// </summary>
		private void RSDeactivate()
		{
			active = false;
			changeButton.Enabled = false;
			changeAllButton.Enabled = false;
			addButton.Enabled = false;
			ignoreAllButton.Enabled = false;
			// The Ignore button becomes Resume, and ActionPerformed uses active to tell the two
			// apart.
			ignoreButton.Text = CultureText.Get(resumeButtonText, guiLanguage);
            // Clearing the selection means a later Resume reads a caret, not the old bad word.
            // Otherwise SetEnterState would check only that word as a selection.
            theTextComponent.SelectionLength = 0;
            ResetTextComponents();
		}

        /// <summary>
        /// constructs gui
        /// </summary>
		protected virtual void BuildGUI()
		{
            this.Size = new System.Drawing.Size(320, 270);
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.MinimumSize = this.Size;
			this.MaximizeBox = false;

			this.Text = CultureText.Get(dialogTitleText, guiLanguage);
			
			
			notInDictionaryLabel.Text = CultureText.Get(notInDictionaryLabelText, guiLanguage);
			notInDictionaryLabel.Location = new System.Drawing.Point(1, 4);
			notInDictionaryLabel.Size = new System.Drawing.Size(200,13);
			notInDictionaryLabel.FlatStyle = FlatStyle.System;
			this.Controls.Add(notInDictionaryLabel);
			
			
			ignoreButton.Text = CultureText.Get(ignoreButtonText, guiLanguage);
			// Buttons other than Cancel start disabled. RSEndActivation enables them when the
			// background check finishes.
			ignoreButton.Enabled = false;
			ignoreButton.Size = defaultButtonSize;
			ignoreButton.Select();
			ignoreButton.Location = new System.Drawing.Point(225, 20);
			ignoreButton.FlatStyle = FlatStyle.System;
            ignoreButton.TabIndex = 1;
			this.Controls.Add(ignoreButton);
			
			
			ignoreAllButton.Text = CultureText.Get(ignoreAllButtonText, guiLanguage);
			ignoreAllButton.Enabled = false;
			ignoreAllButton.Size = defaultButtonSize;
			ignoreAllButton.Location = new System.Drawing.Point(225,50 );
            ignoreAllButton.TabIndex = 2;
			ignoreAllButton.FlatStyle = FlatStyle.System;
			this.Controls.Add(ignoreAllButton);


			addButton.Text = CultureText.Get(addButtonText, guiLanguage);
			addButton.Enabled = false;
			addButton.Size = defaultButtonSize;
            addButton.Location = new System.Drawing.Point(225, 80);
            addButton.TabIndex = 3;
			addButton.FlatStyle = FlatStyle.System;
			this.Controls.Add(addButton);
			
	
			
			queryWordPane.AutoSize = false;
			queryWordPane.Size = new System.Drawing.Size(210,82);
			queryWordPane.Location = new System.Drawing.Point(3, 20);
			queryWordPane.AcceptsReturn = true;
			// This property is read only when the GUI is built.
			queryWordPane.Multiline = this.QueryTextBoxMultiline;
			queryWordPane.ScrollBars = ScrollBars.Vertical;
            queryWordPane.TabIndex = 0;
			this.Controls.Add(queryWordPane);
			
			suggestionsLabel.Text = CultureText.Get(suggestionsLabelText, guiLanguage);
			suggestionsLabel.Location = new System.Drawing.Point(1, 113);
			suggestionsLabel.Size = new System.Drawing.Size(200,13);
			suggestionsLabel.FlatStyle = FlatStyle.System;
			this.Controls.Add(suggestionsLabel);
			
			suggestionsList.Size = new System.Drawing.Size(210, 82);
			suggestionsList.Location = new System.Drawing.Point(3, 129);
            suggestionsList.TabIndex = 4;
			this.Controls.Add(suggestionsList);

			
			
			changeButton.Text = CultureText.Get(changeButtonText, guiLanguage);
			changeButton.Enabled = false;
			changeButton.Size = defaultButtonSize;
			changeButton.Location = new System.Drawing.Point(225, 129);
            changeButton.TabIndex = 5;
			changeButton.FlatStyle = FlatStyle.System;
			this.Controls.Add(changeButton);
			
			
			changeAllButton.Text = CultureText.Get(changeAllButtonText, guiLanguage);
			changeAllButton.Enabled = false;
			changeAllButton.Size = defaultButtonSize;
			changeAllButton.Location = new System.Drawing.Point(225, 159);
            changeAllButton.TabIndex = 6;
			changeAllButton.FlatStyle = FlatStyle.System;
			this.Controls.Add(changeAllButton);
			
	
			cancelButton.Text = CultureText.Get(cancelButtonText, guiLanguage);
			cancelButton.Enabled = true;
			cancelButton.Size = defaultButtonSize;    
			cancelButton.Location = new System.Drawing.Point(225, 189);
            cancelButton.TabIndex = 7;
			cancelButton.FlatStyle = FlatStyle.System;
			this.Controls.Add(cancelButton);
			
			
			suggestionFinderCheckBox.Text = CultureText.Get(findSuggestionsLabelText, guiLanguage);
			// Listeners are already attached by this point, so setting Checked can run
			// ItemStateChanged.
			suggestionFinderCheckBox.Checked = findSuggestions;
			suggestionFinderCheckBox.Location = new System.Drawing.Point(3, 211);
			suggestionFinderCheckBox.Width = 200;
            suggestionFinderCheckBox.TabIndex = 8;
			suggestionFinderCheckBox.FlatStyle = FlatStyle.System;
			this.Controls.Add(suggestionFinderCheckBox);

            // This runs last, so it replaces the defaultButtonSize set on each button above.
            setUIObjectSizes(guiLanguage);
		}

        private void setUIObjectSizes(LanguageType l)
        {
            System.Drawing.Size bs = defaultButtonSize;
            if (l == LanguageType.GERMAN)
            {
                // German gets wider buttons. All other languages keep the 80 by 22 default.
                bs = new System.Drawing.Size(85, 22);
            }

            
			changeButton.Size = bs;
			ignoreButton.Size = bs;
			ignoreAllButton.Size = bs;
			addButton.Size = bs;
			changeAllButton.Size = bs;
			cancelButton.Size = bs;
        }

		/// <summary>
		/// Button focus gained listener
		/// </summary>
		protected virtual void FocusGained(System.Object sender, System.EventArgs e)
		{
			if (sender.Equals (queryWordPane))
            {
                suggestionsList.SelectedIndex=-1;
                suggestionsList.SelectedIndex=-1; //twice, make sure we get out of suggestion list.
			}
			if (sender == theTextComponent)
				RSDeactivate();
        }

        /// <summary>
        /// method to fire the start event
        /// </summary>
		private void FireSpellCheckStarted()
		{
			if (SpellCheckStarted != null)
				SpellCheckStarted(this, new SpellCheckEventArgs());
        }

        /// <summary>
        /// method to fire when the check ends
        /// </summary>
		private void FireSpellCheckFinished()
		{
			if (SpellCheckFinished != null)
			{
				// This reports whether the check was cancelled by the Cancel button or by closing
				// the window.
				SpellCheckFinished(this, new SpellCheckEventArgs(cancelled));
            }
        }
        /// <summary>
        /// Set whether user dictionary should be included in suggestions.
        /// </summary>
        /// <param name="v">true to include user dictionary in suggestions</param>
        public void SetIncludeUserDictionaryInSuggestions(System.Boolean v)
        {
            CheckerEngine.SetIncludeUserDictionaryInSuggestions(v);
        }

        /// <summary>
        /// whether user dictionary is to be included in suggestions
        /// </summary>
        /// <returns>true if user dictionary should be included in suggestions</returns>
        public bool GetIncludeUserDictionaryInSuggestions()
        {
            return CheckerEngine.GetIncludeUserDictionaryInSuggestions();
        }

        /// <summary>
        /// Set whether words beginning with a capital letter should be skipped (i.e. not checked)
        /// </summary>
        /// <param name="v">true to skip words beginning with a capital letter</param>
        public void SetIgnoreCapitalizedWords(System.Boolean v)
        {
            CheckerEngine.SetIgnoreCapitalizedWords(v);
        }

        /// <summary>
        /// Whether words beginning with a capital letter will be skipped (i.e. not checked)
        /// </summary>
        /// <returns>true to skip words beginning with a capital letter</returns>
        public bool GetIgnoreCapitalizedWords()
        {
            return CheckerEngine.GetIgnoreCapitalizedWords();
        }

        /// <summary>
        /// Set the character range within which a word should be considered when suggestions are routined.
        /// </summary>
        /// <param name="w">
        /// </param>
        public void SetConsiderationRange(int w)
        {
            CheckerEngine.SetConsiderationRange(w);
        }


        /// <summary>
        /// get the distance within which a word is considered when suggestions are routined
        /// </summary>
        /// <returns>the distance within which a word is considered when suggestions are routined</returns>
        public int GetConsiderationRange()
        {
            return CheckerEngine.GetConsiderationRange();
        }

        /// <summary>
        /// Clear the spell checkers gui components of bad words, suggestions etc.
        /// </summary>
        private void ResetTextComponents()
        {
            // Clearing the query pane also raises TextChanged, which looks up the empty string.
            queryWordPane.Text = "";
            System.String[] emptyData = new System.String[0];
            // Binding an empty array clears the suggestions list.
            suggestionsList.DataSource = emptyData;
        }


        /// <summary>
        /// Sets the initial gui appearance and content, when the component is activated.
        /// </summary>
        private void SetEnterState()
        {
            // This is the end of the user's selection, read before the caret is moved to a word
            // start.
            int cursorPos = theTextComponent.SelectionStart + theTextComponent.SelectionLength;
            // The start is moved back to the start of its word so that a partly selected word is
            // checked whole.
            MoveCaretToWordStart();
            int selStart = theTextComponent.SelectionStart;
            int selLen = theTextComponent.SelectionLength;
            int textLen = theTextComponent.Text.Length;

            fromPosition = selStart;


            if (selLen > 0)
            {
                // The end is pushed to the end of its word. For "hello world" with "llo w"
                // selected (2, length 5), the checked range becomes 0 to 11.
                toPosition = FindWordEnd(cursorPos);
                selLen = toPosition - fromPosition;
                subFromPosition = fromPosition;
                subToPosition = toPosition;
                checkingSelection = true;
            }
            else
            {
                // In a caret check the first pass runs from the caret to the text end, and
                // toPosition marks where the wrap pass must stop.
                toPosition = fromPosition;
                subFromPosition = fromPosition;
                subToPosition = textLen;
                checkingSelection = false;
                wrapped = false;
            }

            // This is stored for RunCheck on the background thread. Bad word offsets from the
            // engine are relative to subFromPosition.
            textToCheck = theTextComponent.Text.Substring(subFromPosition, subToPosition - subFromPosition);

        }


        private string textToCheck;


        /// <summary>
        /// check the text in a thread and then end activation
        /// </summary>
        private void RunCheck()
        {
            try
            {
                // The engine is locked while it checks. The lock on theTextComponent in Check is a
                // separate lock.
                lock (CheckerEngine)
                {
                    CheckerEngine.Check(textToCheck);
                }
                // Invoke blocks this thread until RSEndActivation has run on the UI thread and
                // shown the first bad word.
                this.Invoke(new NoArgsDelegate(RSEndActivation));
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Remove aborts this thread. Resetting the abort lets it end without the exception
                // propagating further.
                Thread.ResetAbort();
            }
        }


        /// <summary>
        /// method to select the text in the component being checked
        /// </summary>
        /// <param name="theBadWord"></param>
        protected virtual void SelectText(BadWord theBadWord)
        {
            // Engine offsets are relative to the checked substring. A bad word at 5 to 9 in a
            // substring that starts at 100 selects from 105 with length 4.
            theTextComponent.SelectionStart = theBadWord.GetStartPosition() + subFromPosition;
            theTextComponent.SelectionLength = theBadWord.GetEndPosition() - theBadWord.GetStartPosition();
	        theTextComponent.ScrollToCaret();
        }

        /// <summary>
        /// method to call default change method = false
        /// </summary>
        protected virtual string MakeChange()
        {
            return MakeChange(false);
        }

        /// <summary>
        /// makes change to bad word in text component
        /// </summary>
        /// <param name="inChangeAllProcess"></param>
        /// <returns></returns>
        protected virtual string MakeChange(bool inChangeAllProcess)
        {
            // This is the length of the bad word before any duplicate handling, and it is used for
            // the offset adjustment below.
            int origWordSize = theBadWord.GetWord().Length;
            // A selected suggestion takes precedence. Typed text in the query pane is used only
            // when nothing is selected in the list.
            string replaceChanged = (string)suggestionsList.SelectedItem;
            if (replaceChanged == null)
                replaceChanged = queryWordPane.Text;
            else if (theBadWord.Reason == BadWord.REASON_DUPLICATE && inChangeAllProcess == false)
            {
                // Removing a duplicate also removes the space before it. With "is is" and the
                // second "is" at 3 to 5, the selection becomes 2 to 5 (" is") and is replaced by
                // "", which leaves "is".
                replaceChanged = "";
                theBadWord.StartPosition -= 1;
                theBadWord.Word = " " + theBadWord.Word;
                theTextComponent.SelectionStart = theTextComponent.SelectionStart - 1;
                theTextComponent.SelectionLength = origWordSize + 1;
            }


            try
            {
                // The engine is told first. If it throws NoCurrentBadWordException, the text and
                // offsets are left unchanged, but the replacement is still returned.
                CheckerEngine.ChangeBadWord(replaceChanged);

                theTextComponent.SelectedText = replaceChanged;

                //possible that replaceChange was bigger or smaller, must make sure we can set to check from
                //the correct end pos.
                subToPosition += (replaceChanged.Length - origWordSize);
                // When a full text is checked, toPosition marks where the check started and is not
                // moved. Changing "colour" (6) to "color" (5) shifts the end offsets by -1.
                if (checkingSelection)
                    toPosition += (replaceChanged.Length - origWordSize);
            }
            catch (NoCurrentBadWordException e)
            {//swallow
                Console.WriteLine("NoCurrentBadWordException: " + e);
            }

            return replaceChanged;
        }
    }
}
