/*
 * A Windows Forms dialog that steps through the text of an ISpellCheckableTextComponent with a
 * checker engine, one flagged word at a time. Check works out the range to check and shows the
 * form. RSActivate then runs the engine on a background thread (RunCheck), which hands control
 * back to the UI thread through RSEndActivation. Resume selects each bad word the engine reports
 * and fills the query pane and suggestions. Each button handler acts on the current word and calls
 * Resume again. When no words remain, ProceedFromEnd either checks the rest of the document, wraps
 * to the start, or calls End, and Remove then restores the text selection and fires the finished
 * event. The fields fromPosition and toPosition mark the whole session's range, while
 * subFromPosition and subToPosition mark the slice currently given to the engine, whose word
 * offsets are relative to that slice.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using Zallavio.RapidSpell.FrameWorkSpecific;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{
    /**
	 * RapidSpell is a GUI dialogue that provides spell checking for a text component. 
	 */
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class RapidSpellGUI : Form, IUserInterfaceForm
	{

        /// <summary>
        /// Word-boundary iterator used for caret snapping and by several settings. The
        /// CheckerEngine getter copies it into the engine only when it lazily creates the default
        /// engine, so setting it later does not reach an engine that already exists. It must be set
        /// before SetSeparateHyphenWords, LanguageParser, IgnoreXML or Check, because those use
        /// wordIt directly.
        /// </summary>
        public Zallavio.RapidSpell.FrameWorkSpecific.AdvancedTextBoundary TextBoundary
        {
            set
            {
                wordIt = value;
            }
            get
            {
                return wordIt;
            }

        }

        #region spellcheck event firing
        
        /// <summary>
        /// Handler signatures for the public events below; each event is raised synchronously on
        /// the thread that performed the action.
        /// </summary>
        public delegate void SpellCheckEventHandler(object sender, Zallavio.RapidSpell.Event.SpellCheckEventArgs e);
        public delegate void WordAddedEventHandler(object sender, Zallavio.RapidSpell.Event.WordAddedEventArgs e);
        public delegate void WordChangedEventHandler(object sender, Zallavio.RapidSpell.Event.WordChangedEventArgs e);
        public delegate void WordIgnoredEventHandler(object sender, Zallavio.RapidSpell.Event.WordIgnoredEventArgs e);

        // Use this event to be notified when a spell check starts.
        public event SpellCheckEventHandler SpellCheckStarted;

        // Use this event to be notified when a spell check finishes.
        public event SpellCheckEventHandler SpellCheckFinished;

        // Use this event to be notified when a word is ignored.
        public event WordIgnoredEventHandler WordIgnored;

        // Use this event to be notified when a word is changed.
        public event WordChangedEventHandler WordChanged;

        // Use this event to be notified when a word is added to the user dictionary.
        public event WordAddedEventHandler WordAdded;

#endregion

        #region UIText
        /// <summary>
        /// Text keys or texts for the dialog; each one is passed through CultureText.Get with
        /// guiLanguage at the moment it is displayed. After BuildGUI, Check overwrites
        /// ignoreButtonText and notInDictionaryLabelText with the text the controls actually show.
        /// </summary>
        private String ignoreButtonText;
        private String notInDictionaryLabelText;
        private String inDictionaryLabelText;
        private String finishedCheckingSelectionPopUpText;
        private String finishedCheckingSelectionPopUpTitle;
        private String checkCompletePopUpText;
        private String checkCompletePopUpTitle;
        private String checkingSpellingText;
        private String resumeButtonText;
        private String dialogTitleText;
        private String ignoreAllButtonText;
        private String addButtonText;
        private String suggestionsLabelText;
        private String changeButtonText;
        private String changeAllButtonText;
        private String cancelButtonText;
        private String findSuggestionsLabelText;
        private String findingSuggestionsLabelText;
        private String removeDuplicateWordText;
        private String noSuggestionsText;
        #endregion


		
		/// <summary>
		/// Forwards to the engine; reading or writing it creates the default engine if none has
		/// been set.
		/// </summary>
		public bool SuggestSplitWords
		{
			set
			{
				CheckerEngine.SuggestSplitWords = value;
			}
			get
			{
				return CheckerEngine.SuggestSplitWords;
			}
		}

		/// <summary>
		/// Backing field for CheckerEngine; it stays null until it is first accessed or set, and
		/// Dispose clears it.
		/// </summary>
		protected ICheckerEngine theSpellChecker;

		/// <summary>
		/// The setter ignores null, so an engine that has been set can only be dropped through
		/// Dispose. The getter creates a RapidSpellChecker on first use and gives it the current
		/// TextBoundary.
		/// </summary>
		public ICheckerEngine CheckerEngine
		{
			set
			{
				if(value != null) theSpellChecker = value;
			}
			get
			{
				if (theSpellChecker == null)
				{
					theSpellChecker = new RapidSpellChecker();
					theSpellChecker.TextBoundary = TextBoundary;
				}
				return this.theSpellChecker;
			}
		}

		/// <summary>
		/// True from RSActivate until RSDeactivate. While it is false, the Ignore button works as a
		/// resume button (see ActionPerformed).
		/// </summary>
		protected bool active;

		/// <summary>
		/// True when the session started from a non-empty selection; ProceedFromEnd then asks
		/// before going on to the rest of the text.
		/// </summary>
		protected bool checkingSelection;

		/// <summary>
		/// Width and height of every button, except that setUIObjectSizes narrows them for German.
		/// </summary>
		protected System.Drawing.Size defaultButtonSize = new System.Drawing.Size(100,22); 

		protected Button changeButton;
		protected Button ignoreButton;
		protected Button ignoreAllButton;
		protected Button addButton;
		protected Button changeAllButton;
		protected Button cancelButton;
		protected CheckBox suggestionFinderCheckBox;
		
		protected TextBox queryWordPane;
		protected ListBox suggestionsList;
		protected Label suggestionsLabel;
		protected Label notInDictionaryLabel;
		protected bool findSuggestions;
		/// <summary>
		/// Set by Wrap once the check has restarted from the top of the text; ProceedFromEnd then
		/// ends the session instead of wrapping again.
		/// </summary>
		protected bool wrapped;
		/// <summary>
		/// The error that Resume is currently showing; the change, ignore and add actions all work
		/// on it.
		/// </summary>
		protected BadWord theBadWord;
		/// <summary>
		/// Absolute bounds of the session. With no selection, toPosition equals fromPosition, so a
		/// later wrap checks from 0 up to where the caret was.
		/// </summary>
		protected int fromPosition;
		protected int toPosition;
		/// <summary>
		/// Absolute bounds of the slice handed to the engine. MakeChange moves subToPosition by the
		/// length difference of each replacement.
		/// </summary>
		protected int subFromPosition;
		protected int subToPosition;
		/// <summary>
		/// Local copy of the duplicate-word setting; the getter returns this copy, not the engine's
		/// value.
		/// </summary>
		private bool warnDuplicates;
		
		private bool queryTextBoxMultiline;
		private AdvancedTextBoundary wordIt;

		#region Suggestion 
		private SuggestionFinder suggestionFinder;
		/// <summary>
		/// Background thread running RunCheck; Remove aborts it unless Remove is itself running on
		/// that thread.
		/// </summary>
		private Thread preCheckThread;
		#endregion

		
		
		/// <summary>
		/// Whether End shows the completion message box.
		/// </summary>
		protected bool showMessageBoxAtEnd;
		/// <summary>
		/// Set when the user cancels or closes the form; End then skips the completion box, and the
		/// finished event reports it.
		/// </summary>
		internal bool cancelled;
		/// <summary>
		/// Makes Remove fire SpellCheckFinished once per Check call; Check resets it.
		/// </summary>
		private bool firedFinishedEvent;
		/// <summary>
		/// Whether the form is currently up; Check builds and shows the form only when this is
		/// false.
		/// </summary>
		protected bool guiShowing;
		/// <summary>
		/// The component's HideSelection value saved by Check and restored by resetTextSelection.
		/// </summary>
		private bool oldHideSelection;
		/// <summary>
		/// Ensures the Load handler is attached only once across repeated Check calls.
		/// </summary>
		private bool addedFormLoadedListener;
		/// <summary>
		/// Stops End from opening a second completion box while one is already on screen.
		/// </summary>
		private bool messageBoxOpen;

		/// <summary>
		/// Chooses ShowDialog over Show in Check, and changes how Remove closes the form.
		/// </summary>
		private bool modalMode;

		private LanguageType guiLanguage;

		protected ISpellCheckableTextComponent theTextComponent;

		internal bool suppressEvalMesg;

		/// <summary>
		/// The slice text prepared by SetEnterState on the UI thread and read by RunCheck on the
		/// background thread.
		/// </summary>
		private String textToCheck;

		
		#region Exposable Constants
		/// <summary>
		/// The two suggestion methods that SetSuggestionsMethod accepts.
		/// </summary>
		public static int PHONETIC_SUGGESTIONS = 1;
		public static int HASHING_SUGGESTIONS = 2;
		#endregion

		public bool Cancelled
		{
			get
			{
				return this.cancelled;
			}
		}

        
        /// <summary>
        /// Remove closes the form only when this is true. The Cancel button forces it to true.
        /// </summary>
        internal bool disposeAtEnd;
        public bool DisposeAtEnd
		{
			set
			{
				disposeAtEnd = value;
			}
			get
			{
				return disposeAtEnd;
			}
		}

		protected void SetDisposeAtEnd(bool v)
		{
			this.disposeAtEnd = v;
		}

        
        /// <summary>
        /// In modal mode, makes Remove dispose the form after closing it.
        /// </summary>
        public bool ModalAutoDispose
        {
            set
            {
                modalAutoDispose = value;
            }
            get { return modalAutoDispose; }
        }

        
        /// <summary>
        /// Every button click goes to ActionPerformed, which dispatches on the sender. This needs
        /// theTextComponent to be set, because its GotFocus event is hooked too.
        /// </summary>
        private void  addListeners()
		{
			this.ignoreButton.Click += new System.EventHandler(this.ActionPerformed);
			this.ignoreAllButton.Click += new System.EventHandler(this.ActionPerformed);
			this.addButton.Click += new System.EventHandler(this.ActionPerformed);
			this.changeButton.Click += new System.EventHandler(this.ActionPerformed);
			this.changeAllButton.Click += new System.EventHandler(this.ActionPerformed);
			this.cancelButton.Click += new System.EventHandler(this.ActionPerformed);
			this.queryWordPane.TextChanged += new System.EventHandler(this.OnQueryPaneTextChanged);
			this.suggestionsList.DoubleClick += new System.EventHandler(this.OnSuggestionsDoubleClick);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CancelActionPerformed);

			this.suggestionFinderCheckBox.CheckedChanged += new System.EventHandler(this.ItemStateChanged);
			this.queryWordPane.Enter += new System.EventHandler(this.FocusGained);
			this.theTextComponent.GotFocus += new System.EventHandler(this.FocusGained);
		}
        
        /// <summary>
        /// Removing a delegate that has the same target and method detaches the earlier
        /// subscription. Check therefore calls this before addListeners, so repeated checks never
        /// subscribe twice.
        /// </summary>
        private void removeListeners()
		{
			this.ignoreButton.Click -= new System.EventHandler(this.ActionPerformed);
			this.ignoreAllButton.Click -= new System.EventHandler(this.ActionPerformed);
			this.addButton.Click -= new System.EventHandler(this.ActionPerformed);
			this.changeButton.Click -= new System.EventHandler(this.ActionPerformed);
			this.changeAllButton.Click -= new System.EventHandler(this.ActionPerformed);
			this.cancelButton.Click -= new System.EventHandler(this.ActionPerformed);
			this.queryWordPane.TextChanged -= new System.EventHandler(this.OnQueryPaneTextChanged);
			this.suggestionsList.DoubleClick -= new System.EventHandler(this.OnSuggestionsDoubleClick);
			this.Closing -= new System.ComponentModel.CancelEventHandler(this.CancelActionPerformed);

			this.suggestionFinderCheckBox.CheckedChanged -= new System.EventHandler(this.ItemStateChanged);			
			this.queryWordPane.Enter -= new System.EventHandler(this.FocusGained);
			this.theTextComponent.GotFocus -= new System.EventHandler(this.FocusGained);
		}

		/// <summary>
		/// Forwards to the engine; like the other engine settings, it creates the default engine on
		/// first access.
		/// </summary>
		public bool CheckCompoundWords
		{
			set
			{
				CheckerEngine.CheckCompoundWords=value;
			}
			get
			{
				return CheckerEngine.CheckCompoundWords;
			}
		}

		public bool IgnoreWordsWithDigits
		{
			set
			{
				CheckerEngine.IgnoreWordsWithDigits = value;
			}
			get
			{
				return CheckerEngine.IgnoreWordsWithDigits;
			}

		}

		/// <summary>
		/// These UI texts are only looked up when they are shown. Changes made after BuildGUI
		/// therefore only affect strings read later, such as the pop-up texts and the Ignore/Resume
		/// caption.
		/// </summary>
		public String IgnoreButtonText
		{
			set
			{
				this.ignoreButtonText = value;
			}
			get
			{
				return ignoreButtonText;
			}
		}
		public String IgnoreAllButtonText
		{
			set
			{
				this.ignoreAllButtonText = value;
			}
			get
			{
				return ignoreAllButtonText;
			}
		}
		public String ChangeButtonText
		{
			set
			{
				this.changeButtonText = value;
			}
			get
			{
				return changeButtonText;
			}
		}
		public String ChangeAllButtonText
		{
			set
			{
				this.changeAllButtonText = value;
			}
			get
			{
				return changeAllButtonText;
			}
		}
		public String AddButtonText
		{
			set
			{
				this.addButtonText = value;
			}
			get
			{
				return addButtonText;
			}
		}

		public String CancelButtonText
		{
			set
			{
				this.cancelButtonText = value;
			}
			get
			{
				return cancelButtonText;
			}
		}
		public String FindSuggestionsLabelText
		{
			set
			{
				this.findSuggestionsLabelText = value;
			}
			get
			{
				return findSuggestionsLabelText;
			}
		}
		public String FindingSuggestionsLabelText
		{
			set
			{
				this.findingSuggestionsLabelText = value;
			}
			get
			{
				return findingSuggestionsLabelText;
			}
		}
		public String RemoveDuplicateWordText
		{
			set
			{
				this.removeDuplicateWordText = value;
			}
			get
			{
				return removeDuplicateWordText;
			}
		}
		public String NoSuggestionsText
		{
			set
			{
				this.noSuggestionsText = value;
			}
			get
			{
				return noSuggestionsText;
			}
		}
		public String NotInDictionaryLabelText
		{
			set
			{
				this.notInDictionaryLabelText = value;
			}
			get
			{
				return notInDictionaryLabelText;
			}
		}

		public String InDictionaryLabelText
		{
			set
			{
				this.inDictionaryLabelText = value;
			}
			get
			{
				return inDictionaryLabelText;
			}
		}

		public String SuggestionsLabelText
		{
			set
			{
				this.suggestionsLabelText = value;
			}
			get
			{
				return suggestionsLabelText;
			}
		}

		public String FinishedCheckingSelectionPopUpText
		{
			set
			{
				this.finishedCheckingSelectionPopUpText = value;
			}
			get
			{
				return finishedCheckingSelectionPopUpText;
			}
		}
		public String FinishedCheckingSelectionPopUpTitle
		{
			set
			{
				this.finishedCheckingSelectionPopUpTitle = value;
			}
			get
			{
				return finishedCheckingSelectionPopUpTitle;
			}
		}
		public String CheckCompletePopUpText
		{
			set
			{
				this.checkCompletePopUpText = value;
			}
			get
			{
				return checkCompletePopUpText;
			}
		}
		public String CheckCompletePopUpTitle
		{
			set
			{
				this.checkCompletePopUpTitle = value;
			}
			get
			{
				return checkCompletePopUpTitle;
			}
		}
		public String CheckingSpellingText
		{
			set
			{
				this.checkingSpellingText = value;
			}
			get
			{
				return checkingSpellingText;
			}
		}
		public String ResumeButtonText
		{
			set
			{
				this.resumeButtonText = value;
			}
			get
			{
				return resumeButtonText;
			}
		}
		public String DialogTitleText
		{
			set
			{
				this.dialogTitleText = value;
			}
			get
			{
				return dialogTitleText;
			}
		}
		
		
		/// <summary>
		/// Keeps the local flag and the engine in step. If the engine is replaced afterwards, the
		/// getter may no longer match the engine.
		/// </summary>
		[Description("Whether to show duplicate words as errors (eg. 'this is is an error').")]
		[Category("Behavior")]
		public bool WarnDuplicates
		{
			set
			{
				this.warnDuplicates = value;
				this.CheckerEngine.WarnDuplicates = value;
			}
			get
			{
				return this.warnDuplicates;
			}
		}
		/// <summary>
		/// Values other than PHONETIC_SUGGESTIONS and HASHING_SUGGESTIONS, such as 3, are ignored
		/// without error.
		/// </summary>
		public void SetSuggestionsMethod(int method)
		{
			if(method == PHONETIC_SUGGESTIONS || method == HASHING_SUGGESTIONS)
				CheckerEngine.SetSuggestionsMethod(method);
		}
        private IWin32Window modalOwner;
        private bool modalAutoDispose;

        /// <summary>
        /// Read when the form is shown and when it is removed.
        /// </summary>
        public bool ModalMode
		{
			set{
				this.modalMode = value;
			}
			get{
				return this.modalMode;
			}
		}


	
		/// <summary>
		/// Sets both the engine and the boundary iterator, so the engine's word splitting and the
		/// caret snapping treat hyphens the same way. The getter reads only the iterator.
		/// </summary>
		public void SetSeparateHyphenWords(bool f)
		{
			CheckerEngine.SetSeparateHyphenWords(f);
			wordIt.SeparateHyphenWords = f;
		}
		public bool GetSeparateHyphenWords()
		{
			return wordIt.SeparateHyphenWords;
		}


		/**
		 * Respond to the button press events fired by the GUI.
		 */
		protected void ActionPerformed(System.Object sender, System.EventArgs e)
		{
			
			// Cancel marks the session cancelled, so End shows no completion box and Remove closes
			// the form.
			if(sender == this.cancelButton)
			{
				this.cancelled = true;
				this.disposeAtEnd = true;
				End();
			}

			if(sender == this.changeButton)
				ChangeWord();
			if(sender == this.changeAllButton)
				ChangeAll();

			// When inactive, the Ignore button shows the resume text. Clicking it re-reads the
			// selection or caret and restarts the background check from there.
			if(sender == this.ignoreButton)
				if(active)
					Ignore();
				else
				{
					SetEnterState();
					RSActivate();
				}

			if(sender == this.addButton)
				AddWord();
			
			if(sender == this.ignoreAllButton)
				IgnoreAll();

			if(sender == this.suggestionsList)
				ChangeWord();
			
		}



		/// <summary>
		/// The change is queued through a worker thread that calls Invoke, so ChangeWord still runs
		/// on the UI thread.
		/// </summary>
		protected void OnSuggestionsDoubleClick(Object sender, System.EventArgs e) 
		{
            Thread t = new Thread(new ThreadStart(SuggestionDoubleClick));
            t.Start();
        }

        private delegate void NoArgsDelegate();

        // New for TX Support. Making the change should only take place in the main UI thread, otherwise, later when the
        // guiThread uses UI controls to execute the spell-check, there will be issues with the user changing 
        // text in the textcomponent while the suggestions are checked.
        private void SuggestionDoubleClick()
        {
            // Invoke blocks this worker until ChangeWord has finished on the UI thread.
            this.Invoke(new NoArgsDelegate(ChangeWord));
        }


        /// <summary>
        /// Looks up each edit of the query pane to update the label. Clearing the list selection
        /// makes MakeChange use the typed text instead of a suggestion.
        /// </summary>
        protected void OnQueryPaneTextChanged(Object sender, System.EventArgs e)
        {
            if (sender == this.queryWordPane)
            {
                if (this.CheckerEngine.LookUp(this.queryWordPane.Text))
                    this.notInDictionaryLabel.Text = CultureText.Get(inDictionaryLabelText, this.guiLanguage);
				else
                    this.notInDictionaryLabel.Text = CultureText.Get(notInDictionaryLabelText, this.guiLanguage);
				
                this.suggestionsList.SelectedIndex = -1;
				this.suggestionsList.SelectedIndex = -1;			
			}
		}

		/// <summary>
		/// Runs when the form is closing. Clearing guiShowing makes the next Check rebuild and show
		/// the form; e.Cancel is left as it is, so the close goes ahead.
		/// </summary>
		protected virtual void CancelActionPerformed(System.Object sender, System.ComponentModel.CancelEventArgs e) 
		{
			
			this.guiShowing = false;
			this.cancelled = true;
			End();
		}


		/**
		 * Begin the spell-checking process.
		 * 
		 * @exception NoTextComponentException if not TextComponent to check has been
		 * specified.
		 */
		public virtual void  Check()
		{
			if (this.theTextComponent == null)
				throw new RapidSpell.NoTextComponentException("Use SetTextComponentToCheck() before calling check().");

			// resetTextSelection locks the same object, so the session setup and the selection
			// restore do not interleave.
			lock (theTextComponent)
			{
				wrapped = false;
				this.cancelled = false;
				this.firedFinishedEvent = false;
				
				// A location of (-1, -1) in both coordinates counts as unset and places the form
				// at (300, 200).
				if (this.Location.X == - 1)
				{
					if (Location.Y == -1)
                        Location = new System.Drawing.Point(300, 200);
				}

				removeListeners();
				addListeners();

                this.FireSpellCheckStarted();

                // The form is built only when it is not already showing. A build failure is logged
                // and the check carries on.
                if (!this.guiShowing)
                {
                    try
                    {
                        BuildGUI();

                        this.ignoreButtonText = ignoreButton.Text;
                        this.notInDictionaryLabelText = notInDictionaryLabel.Text;
                    }
                    catch (System.Exception e)
                    {
                        System.Console.WriteLine("Problem building GUI: " + e);
                    }
                }                

				
				// A new suggestion finder is made for every check, bound to the list, the engine,
				// the label and the current language texts.
				this.suggestionFinder = new SuggestionFinder(this.suggestionsList, this.CheckerEngine, this.suggestionsLabel, this.guiLanguage, this.findingSuggestionsLabelText, this.removeDuplicateWordText, this.noSuggestionsText);
				SetEnterState();
				// SetEnterState has already read the selection. Turning HideSelection off keeps
				// the highlighted bad word visible while the dialog has focus.
				this.oldHideSelection = this.theTextComponent.HideSelection;
				this.theTextComponent.HideSelection = false;
				if (!this.guiShowing)
				{
					this.guiShowing = true;
					
					// The first showing starts the check from the Load event. Later checks on a
					// form that is already showing call RSActivate directly.
					if(!this.addedFormLoadedListener)
					{						
						this.addedFormLoadedListener = true;
						this.Load += new System.EventHandler(this.FormLoaded);
					}
					// ShowDialog does not return until the form closes, so in modal mode the whole
					// session runs inside this call.
					if(this.modalMode && modalOwner == null)
						this.ShowDialog();				
                    else if (this.modalMode && modalOwner != null)
				        this.ShowDialog(modalOwner);				
                    else
					    this.Show();
				}
				else
                    RSActivate();
			}
            ignoreButton.Select();

        }

        public IWin32Window ModalOwner
        {
            get => modalOwner;
            set => modalOwner = value;
        }

        private void FormLoaded(object sender, EventArgs e)
        {
            RSActivate();
        }


        /// <summary>
        /// Sets the Form.CancelButton property, the button that the Escape key clicks.
        /// </summary>
        protected void SetFormCancelButton(IButtonControl b)
        {
            this.CancelButton = b;
        }

        /// <summary>
        /// SetTextComponentToCheck already rejects null. The catch turns the same case raised by
        /// Check into ArgumentNullException.
        /// </summary>
        public void Check(System.Windows.Forms.TextBoxBase textComponent)
		{
			SetTextComponentToCheck(textComponent);
			try
			{
				Check();
			}
			catch (NoTextComponentException e)
			{
				throw new System.ArgumentNullException("Null text component set to check." + e);
			}
		}

		public void  Check(ISpellCheckableTextComponent textComponent)
		{
			SetTextComponentToCheck(textComponent);
			try
			{
				Check();
			}
			catch (NoTextComponentException e)
			{
				throw new System.ArgumentNullException("Null text component set to check." + e);
			}
		}
		
		/// <summary>
		/// Read only by BuildGUI, so it must be set before the first Check.
		/// </summary>
		public bool QueryTextBoxMultiline
		{
			set
			{
				queryTextBoxMultiline = value;
			}
			get
			{
				return queryTextBoxMultiline;
			}
		}

		public String DictFilePath
		{
			set
			{
				CheckerEngine.DictFilePath = value;
			}
			get
			{
				return CheckerEngine.DictFilePath;
			}
		}
		
		
		/// <summary>
		/// Only English and French change the iterator's parsing; any other language updates the
		/// engine alone.
		/// </summary>
		public LanguageType LanguageParser
		{
			set
			{ // set the checking language
				if (value == LanguageType.ENGLISH)
					wordIt.LanguageParsing = Zallavio.RapidSpell.FrameWorkSpecific.SimpleTextBoundary.ENGLISH;
				if (value == LanguageType.FRENCH)
					wordIt.LanguageParsing = Zallavio.RapidSpell.FrameWorkSpecific.SimpleTextBoundary.FRENCH;
				
				CheckerEngine.LanguageParser = value;
			}
			get
			{
				return CheckerEngine.LanguageParser;
			}
		}

		public bool LookIntoHyphenatedText
		{
			set
			{
				CheckerEngine.LookIntoHyphenatedText = value;
			}
			get
			{
				return CheckerEngine.LookIntoHyphenatedText;
			}
		}
		
		
		/// <summary>
		/// Used in every CultureText lookup and in setUIObjectSizes, where German narrows the
		/// buttons to 85 pixels.
		/// </summary>
		public LanguageType GUILanguage
		{
			set
			{
				this.guiLanguage = value;
			}
			get
			{
				return guiLanguage;
			}
		}

		/**
		 * If set to true, all XML tags will be ignored
		 * when checking text.
		 */
		public bool IgnoreXML
		{
			// Both the engine and the iterator are set, so word offsets and caret snapping skip
			// tags alike. The getter reports only the engine's value.
			set
			{
				CheckerEngine.IgnoreXML = value;
				wordIt.IgnoreXML = value;
			}
			get
			{
				return CheckerEngine.IgnoreXML;
			}
		}
		

		/**
		 * Specifies whether the GUI should use a MessageBox to tell the user the
		 * spell-checking is complete.
		 * 
		 * @param b the value to set the option to.
		 */
		public void  SetShowFinishedMessageBox(bool b)
		{
			showMessageBoxAtEnd = b;
		}
		
		/**
		 * Gets the boolean value that determines whether the 
		 * GUI will use a MessageBox to tell the user the spell check is 
		 * complete.
		 * 
		 * @return true if a MessageBox is shown when the spell check has finished.
		 */
		public bool  IsShowFinishedMessageBox()
		{
			return showMessageBoxAtEnd;
		}


		
		/**
		 * Sets the <code>TextComponent</code> to be spell-checked.
		 *  
		 *  @param textComponent
		 *  @exception ArgumentNullException if the component is null.
		 */
		public void  SetTextComponentToCheck(System.Windows.Forms.TextBoxBase textComponent)
		{
			// Wraps the box in a TextComponentProxy, which Dispose later disposes.
			if (textComponent == null)
				throw new System.ArgumentNullException("Null TextBoxBase passed to SetTextComponentToCheck() - ensure textComponent parameter is not null.");
			SetTextComponentToCheck(new TextComponentProxy(textComponent));
		}
		
		
		/**
		 * Sets the <code>TextComponent</code> to be spell-checked.
		 *  
		 *  @param textComponent
		 *  @exception ArgumentNullException if the component is null.
		 */
		public void  SetTextComponentToCheck(ISpellCheckableTextComponent textComponent)
		{
			if (textComponent == null)
				throw new System.ArgumentNullException("Null ISpellCheckableTextComponent passed to SetTextComponentToCheck() - ensure textComponent parameter is not null.");
			// Sets an initial range end at the text length; SetEnterState replaces it when Check
			// runs.
			theTextComponent = textComponent;
			toPosition = theTextComponent.Text.Length;
			wrapped = false;
		}
		
		
		/**
		 * Sets the path of the user dictionary file to use. The file
		 * does not need to exist yet.
		 * 
		 * @param userDictionaryFile the path of the file to use
		 * 
		 * @exception ArgumentNullException if null userDictionaryName string is passed.
		 */
		public void  SetUserDictionaryFile(String userDictionaryFile)
		{
			// The Add button is shown only when the dictionary is valid and enabled only during an
			// active session. An invalid dictionary does not hide a button that is already
			// visible.
			if (userDictionaryFile == null)
				throw new System.ArgumentNullException("Null file name string passed to SetUserDictionaryFile(File userDictionaryFile) - ensure userDictionaryFile parameter is not null.");
			CheckerEngine.SetUserDictionary(userDictionaryFile);
			if (CheckerEngine.userDictionary.IsValid())
				addButton.Visible = true;
			if (active)
				addButton.Enabled = true;
		}
		
		
		/**
		 * Sets the UserDictionary with which to check.
		 * @param userDictionary the UserDictionary to use for checking.
		 * @exception ArgumentNullException if null UserDictionary is passed.
		 */
		public void SetUserDictionary(UserDictionary userDictionary)
		{
			if (userDictionary == null)
				throw new System.ArgumentNullException("Null file name string passed to SetUserDictionary(UserDictionary userDictionary) - ensure userDictionary parameter is not null.");
			CheckerEngine.SetUserDictionary(userDictionary);
			if (CheckerEngine.userDictionary.IsValid())
				addButton.Visible = true;
			if (active)
				addButton.Enabled = true;
		}
		
		
		/**
		 * Changes the bad word to the word selected in the suggestions list (or the 
		 * word in the query pane if there no word is selected in the suggestions list.
		 *
		 */
		protected virtual void  ChangeWord()
		{
			// Replace, report, then move on to the next error.
			String theChange = MakeChange();
			if (WordChanged != null)
				WordChanged(this, new WordChangedEventArgs(false, theBadWord, theChange));
			Resume();
		}
		
		
		/**
		 * Changes the bad word and all the similiar bad words to the word selected 
		 * in the suggestions list (or the 
		 * word in the query pane if there no word is selected in the suggestions list.
		 *
		 */
		protected virtual void  ChangeAll()
		{
			// Replaces the current word, then drains the engine's remaining errors, replacing each
			// one whose text is ordinally equal to the original. It then returns the caret and the
			// engine to the position after the first replacement, so Resume still reports the
			// other errors. For example, with a slice starting at 100 and the caret at 130, the
			// engine resumes at 30. Ignoring theChange keeps the replacement itself from being
			// flagged.
			BadWord oldBadWord = theBadWord;
			String theWordBeingReplaced = theBadWord.GetWord();
			String theChange = MakeChange();
			int pos = theTextComponent.SelectionStart;
			while ((theBadWord = CheckerEngine.NextBadWord()) != null)
			{
				this.SelectText(theBadWord);
				if (theWordBeingReplaced.Equals(theBadWord.GetWord()))
					MakeChange(true);
			}
			
			theTextComponent.SelectionStart = pos;
			CheckerEngine.SetPosition(pos - subFromPosition);
			CheckerEngine.IgnoreAll(theChange);
			if (WordChanged != null)
				WordChanged(this, new WordChangedEventArgs(true, oldBadWord, theChange));
			Resume();
		}
		
		
		/**
		 * Ignores the current word.
		 *
		 */
		protected virtual void  Ignore()
		{
			
			// Ignore leaves the engine alone and simply advances to the next error.
			if (WordIgnored != null)
				WordIgnored(this, new WordIgnoredEventArgs(false, theBadWord));
			Resume();
		}
		
		
		/**
		 * Moves the caret in the text component to the start of the current word. This is to prevent 
		 * the spell-checker from selecting half a word.
		 *
		 */
		protected virtual void  MoveCaretToWordStart()
		{
			// The iterator is reloaded on every call because edits change the text. A caret at or
			// beyond the last character is left where it is.
			wordIt.SetText(theTextComponent.Text);
			if (theTextComponent.Text.Length > theTextComponent.SelectionStart)
			{
				if (!wordIt.IsBoundary(theTextComponent.SelectionStart))
					theTextComponent.SelectionStart = wordIt.Preceding(theTextComponent.SelectionStart);
			}
			
		}
		
		/**
		 * Moves the caret in the text component to the end of the current word. This is to prevent 
		 * the spell-checker from selecting half a word.
		 *
		 */
		protected virtual void  MoveCaretToWordEnd()
		{
			theTextComponent.SelectionStart = FindWordEnd(theTextComponent.SelectionStart);
		}
		
		/**
		 * Returns the index that specifies the end of the word at fromPos.
		 * @param fromPos
		 * @return
		 */
		protected virtual int FindWordEnd(int fromPos)
		{
			// Returns fromPos unchanged if it is already a boundary or at or past the end of the
			// text; otherwise returns wordIt.Following(fromPos).
			wordIt.SetText(theTextComponent.Text);
			if (theTextComponent.Text.Length > fromPos)
			{
				if (!wordIt.IsBoundary(fromPos))
					return wordIt.Following(fromPos);
			}
			return fromPos;
		}
		
		
		/**
		 * Resumes the spell-checking where the spell checker left off.
		 *
		 */
		protected virtual void  Resume()
		{
			// Clears the pane and list, then takes the engine's next error. An error that starts
			// past subToPosition is treated as the end of the slice. For example, with
			// subToPosition 50, an error selected at 55 goes to ProceedFromEnd. Suggestions are
			// searched when the option is on, or always for duplicates.
			this.ResetTextComponents();
			if ((theBadWord = CheckerEngine.NextBadWord()) != null)
			{
				SelectText(theBadWord);
				SetButtonState(theBadWord.Reason == BadWord.REASON_DUPLICATE);

				int selStart = theTextComponent.SelectionStart;
				if (selStart <= subToPosition)
				{
					queryWordPane.Text = theBadWord.GetWord();
					this.ignoreButton.Select();
					if (findSuggestions || theBadWord.Reason == BadWord.REASON_DUPLICATE)
						suggestionFinder.Start();
				}
				else
					ProceedFromEnd();
			}
			else
				ProceedFromEnd();
		}


        /// <summary>
        /// Ignore All, Change All and Add make no sense for a repeated word, so they are disabled
        /// for duplicate errors.
        /// </summary>
        private void SetButtonState(bool errorIsDuplicateWord)
		{
			if (errorIsDuplicateWord)
			{
				ignoreAllButton.Enabled = false;
				changeAllButton.Enabled = false;
				addButton.Enabled = false;				
			}
			else
			{
				ignoreAllButton.Enabled = true;
				changeAllButton.Enabled = true;
                addButton.Enabled = ShouldEnableAddButton();
			}
		}
		

		
		/**
		 * Called from within the resume method when the spell-checker reaches the
		 * end of its search area. It decides whether to continue
		 * checking from the beginning, or end the checking session, pops up dialogues and
		 * generally puts things back the way they were before the check started.
		 *
		 */
		protected virtual void  ProceedFromEnd()
		{
			// Example: a 500-character text with a selection from 100 to 200. If the user answers
			// yes, the range becomes 200 to 100 and the slice runs from 200 to 500. Once that
			// finishes, Wrap checks from 0 to 100, and the next pass ends the session. A check
			// started at caret 120 checks from 120 to 500, then wraps to check 0 to 120.
			bool checkedWholeDocument = ((toPosition - fromPosition) == theTextComponent.Text.Length);
			if (checkingSelection && !checkedWholeDocument)
			{
				if (System.Windows.Forms.MessageBox.Show(CultureText.Get(finishedCheckingSelectionPopUpText, guiLanguage), CultureText.Get(finishedCheckingSelectionPopUpTitle, guiLanguage),MessageBoxButtons.YesNo)==DialogResult.Yes)
				{

					int oldFromPos = fromPosition;
					MoveCaretToWordEnd();
					fromPosition = toPosition;
					toPosition = oldFromPos;
					subFromPosition = fromPosition;
					subToPosition = theTextComponent.Text.Length;
					wrapped = false;
					checkingSelection = false;
					theTextComponent.SelectionStart = fromPosition;
					try
					{
						CheckerEngine.Check(theTextComponent.Text.Substring(subFromPosition, (subToPosition) - (subFromPosition)));
					}
					catch (System.ArgumentOutOfRangeException e)
					{
						System.Console.WriteLine("Argument out of range exception occured in RapidSpellGUI.ProceedFromEnd() " + e);
						End();
					}
					Resume();
				}
				else
				{
					// Declining to continue ends the session without the completion box, and the
					// user's setting is restored afterwards.
					bool oldShow = showMessageBoxAtEnd;
					showMessageBoxAtEnd = false;
					End();
					showMessageBoxAtEnd = oldShow;
				}
			}
			else if (!wrapped && !checkedWholeDocument)
				Wrap();
			else
				End();
		}
		
		
		/**
		 * Called from the ProceedFromEnd method. It simply starts from the beginning of the document
		 * again (wrapping around to the selectedIndex it started at).
		 *
		 */
		protected virtual void  Wrap()
		{
			// Checks from the top of the text up to toPosition, the point where the session
			// started.
			wrapped = true;
			subFromPosition = 0;
			subToPosition = toPosition;
			try
			{
				CheckerEngine.Check(theTextComponent.Text.Substring(subFromPosition, (subToPosition) - (subFromPosition)));
			}
			catch (System.ArgumentOutOfRangeException e)
			{
				System.Console.WriteLine("Argument out of range exception occured in RapidSpellGUI.Wrap " + e);
				End();
				return;
			}
			Resume();
		}
		
		/**
		 * Ignores this word and every instance of it in the remainder of the area being
		 * spell-checked.
		 *
		 */
		protected virtual void  IgnoreAll()
		{
			// The engine skips this word for the rest of the slice.
			CheckerEngine.IgnoreAll(theBadWord.GetWord());
			if (WordIgnored != null)
				WordIgnored(this, new WordIgnoredEventArgs(true, theBadWord));
			Resume();
		}
		
		
		/**
		 * Adds the current word to the User dictionary.
		 *
		 */
		protected virtual void  AddWord()
		{
			// The engine takes the word for its user dictionary, and the word is then reported
			// through WordAdded.
			CheckerEngine.AddWord(theBadWord.GetWord());
			if (WordAdded != null)
				WordAdded(this, new WordAddedEventArgs(theBadWord));
			Resume();
		}
		
		
		/**
		 * Ends the current spell-check session, showing the completion message box
		 * if enabled and the check was not cancelled.
		 */
		protected virtual void  End()
		{
			// MessageBox.Show keeps processing messages while it is open; the flag stops a nested
			// End from opening a second box.
			if (showMessageBoxAtEnd && !this.cancelled && !this.messageBoxOpen)
			{
				this.messageBoxOpen = true;				
				System.Windows.Forms.MessageBox.Show(CultureText.Get(checkCompletePopUpText, guiLanguage), CultureText.Get(checkCompletePopUpTitle, guiLanguage), MessageBoxButtons.OK, MessageBoxIcon.Information);
				this.messageBoxOpen = false;
			}
			Remove();
		}

        /// <summary>
        /// Changes may have made the text shorter than toPosition. For example, a toPosition of 300
        /// with 290 characters left is clamped to 290 before the caret is placed there with no
        /// selection.
        /// </summary>
        private void resetTextSelection()
        {
            lock (theTextComponent)
            {
                if (toPosition > theTextComponent.Text.Length)
                    toPosition = theTextComponent.Text.Length;
                theTextComponent.SelectionStart = toPosition;
                theTextComponent.SelectionLength = 0;
                theTextComponent.HideSelection = oldHideSelection;
            }
        }

        
		/// <summary>
		/// Stops background work, restores the component's selection on the UI thread and unhooks
		/// the handlers. It closes the form only when disposeAtEnd is set, and fires
		/// SpellCheckFinished at most once per Check.
		/// </summary>
		public void  Remove()
		{
			if (suggestionFinder != null)
				suggestionFinder.Stop();

			// Aborting the current thread would abort Remove itself, so the pre-check thread is
			// aborted only from another thread.
			if ((preCheckThread != null) && (preCheckThread.IsAlive))
				if (Thread.CurrentThread != this.preCheckThread)
					preCheckThread.Abort();

            if (theTextComponent != null)
                this.Invoke(new NoArgsDelegate(resetTextSelection));

			removeListeners();
			
			if (this.disposeAtEnd)
			{
				this.guiShowing = false;
				// A form shown with ShowDialog is hidden rather than disposed when it closes, so
				// it is disposed here only if ModalAutoDispose is set.
				if(!modalMode)
					Visible = false;

				Close();
                if (modalMode && modalAutoDispose)
                {
                    Dispose();
                }
			}

			if (!firedFinishedEvent)
			{
				firedFinishedEvent = true;
				FireSpellCheckFinished();
			}
		}

		/// <summary>
		/// Turning the option on enables the list and starts a search for the current word if a
		/// session is active. Turning it off disables the list but does not stop a search already
		/// running.
		/// </summary>
		protected virtual void ItemStateChanged(System.Object sender, System.EventArgs e) 
		{
			if (sender == this.suggestionFinderCheckBox && suggestionFinderCheckBox.Checked)
			{
				this.findSuggestions = true;
				suggestionsList.Enabled = true;
				suggestionsLabel.Enabled = true;
				if (this.active)
					suggestionFinder.Start();
			}
			else if (sender == this.suggestionFinderCheckBox && !suggestionFinderCheckBox.Checked)
			{
				this.findSuggestions = false;
				suggestionsList.Enabled = false;
				suggestionsLabel.Enabled = false;
			}

		}
        
        /// <summary>
        /// A TextComponentProxy is disposed together with the form. Clearing theSpellChecker means
        /// any later access to CheckerEngine creates a new default engine.
        /// </summary>
        protected override void Dispose(bool disposing)
        {            
            if (this.theTextComponent != null && this.theTextComponent is TextComponentProxy)
            {
                ((TextComponentProxy)this.theTextComponent).Dispose();
            }
            suggestionFinder = null;
            this.theSpellChecker = null;

            base.Dispose(disposing);
        }

        
        /// <summary>
        /// Shows the checking text and disables Ignore until RunCheck finishes; a failure to start
        /// the thread is only logged.
        /// </summary>
        private void  RSActivate()
		{
            this.active = true;
            this.notInDictionaryLabel.Text = CultureText.Get(checkingSpellingText, this.guiLanguage);
            this.ignoreButton.Enabled = false;
			
			try
			{  
				preCheckThread = new Thread(new ThreadStart(this.RunCheck));
				preCheckThread.Name = "RSGUI:PreCheck Thread";
				preCheckThread.Start();						
			}
			catch (System.Exception e)
			{
				System.Console.WriteLine("RapidSpellGUI Error: " + e);
			}			
		}

        /// <summary>
        /// Overridable test for whether adding to the user dictionary is currently possible.
        /// </summary>
        protected virtual bool ShouldEnableAddButton()
        {
            return CheckerEngine.userDictionary != null
                                                            && CheckerEngine.userDictionary.IsValid();
        }
        /// <summary>
        /// Runs on the UI thread through Invoke from RunCheck. It re-enables the controls, restores
        /// the Ignore caption, and shows the first error.
        /// </summary>
        private void  RSEndActivation()
		{

			this.notInDictionaryLabel.Text = CultureText.Get(notInDictionaryLabelText, this.guiLanguage);
			this.ignoreButton.Enabled = true;			
			this.changeButton.Enabled = true;			
			this.changeAllButton.Enabled = true;
			if (ShouldEnableAddButton())
	            this.addButton.Enabled = true;			
			this.ignoreAllButton.Enabled = true;
			this.ignoreButton.Text = CultureText.Get(ignoreButtonText, this.guiLanguage);
			this.suggestionFinderCheckBox.Enabled = true;
			Resume();
		}
		
		/// <summary>
		/// Runs when the user focuses the text component to edit it. The dialog drops the current
		/// error, and Ignore becomes a resume button that re-checks from the new caret or
		/// selection.
		/// </summary>
		private void  RSDeactivate()
		{
			// dim buttons, fields etc
			active = false;
			
			changeButton.Enabled = false;
			changeAllButton.Enabled = false;
			addButton.Enabled = false;
			ignoreAllButton.Enabled = false;
			ignoreButton.Text = CultureText.Get(resumeButtonText, guiLanguage);
			theTextComponent.SelectionLength = 0;
			ResetTextComponents();
		}

        /// <summary>
        /// Fixed 320 by 270 layout: the query pane and suggestions on the left, and a column of
        /// buttons at x = 225 spaced 30 pixels apart. Tab order runs from the pane through to the
        /// checkbox.
        /// </summary>
        protected virtual void BuildGUI()
        {
		
			Size = new System.Drawing.Size(320, 270);
            MinimumSize = Size;
			
			this.MaximizeBox = false;

			this.Text = CultureText.Get(this.dialogTitleText, this.guiLanguage);

			
			notInDictionaryLabel.Text = CultureText.Get(notInDictionaryLabelText, guiLanguage);
			notInDictionaryLabel.Location = new System.Drawing.Point(0, 4);
			notInDictionaryLabel.Size = new System.Drawing.Size(200, 13);
			Controls.Add(notInDictionaryLabel);
			

			ignoreButton.Text = CultureText.Get(this.ignoreButtonText, this.guiLanguage);
			ignoreButton.Enabled = false;
			ignoreButton.Size = defaultButtonSize;
            ignoreButton.Select();
			ignoreButton.Location = new System.Drawing.Point(225, 20);
			ignoreButton.TabIndex = 1;
			Controls.Add(ignoreButton);
			
	
			ignoreAllButton.Text = CultureText.Get(ignoreAllButtonText, guiLanguage);
			ignoreAllButton.Enabled = false;
			ignoreAllButton.Size = defaultButtonSize;
			ignoreAllButton.Location = new System.Drawing.Point(225, 50);
			ignoreAllButton.TabIndex = 2;
			Controls.Add(ignoreAllButton);
			
			
			addButton.Text = CultureText.Get(addButtonText, guiLanguage);
			addButton.Enabled = false;
			addButton.Size = defaultButtonSize;
			addButton.Location = new System.Drawing.Point(225, 80);
			addButton.TabIndex = 3;
			Controls.Add(addButton);
			
			queryWordPane.AutoSize = false;
			queryWordPane.Size = new System.Drawing.Size(210, 82);
			queryWordPane.Location = new System.Drawing.Point(3, 20);
			queryWordPane.AcceptsReturn = true;
            queryWordPane.Multiline = QueryTextBoxMultiline;
            queryWordPane.ScrollBars = ScrollBars.Vertical;
            queryWordPane.TabIndex = 0;
            Controls.Add(queryWordPane);
				

			suggestionsLabel.Text = CultureText.Get(suggestionsLabelText, guiLanguage);
			suggestionsLabel.Location = new System.Drawing.Point(0, 113);
			suggestionsLabel.Size = new System.Drawing.Size(200, 13);
			Controls.Add(suggestionsLabel);
			
			suggestionsList.Size = new System.Drawing.Size(210, 82);
			suggestionsList.Location = new System.Drawing.Point(3, 129);
			suggestionsList.TabIndex = 4;
			Controls.Add(suggestionsList);
	
			
			changeButton.Text = CultureText.Get(changeButtonText, guiLanguage);
			changeButton.Enabled = false;
			changeButton.Size = defaultButtonSize;
			changeButton.Location = new System.Drawing.Point(225, 129);
			changeButton.TabIndex = 5;
			Controls.Add(changeButton);
			
			changeAllButton.Text = CultureText.Get(changeAllButtonText, guiLanguage);
			changeAllButton.Enabled = false;
			changeAllButton.Size = defaultButtonSize;
			changeAllButton.Location = new System.Drawing.Point(225, 159);
			changeAllButton.TabIndex = 6;
			Controls.Add(changeAllButton);
			
			cancelButton.Text = CultureText.Get(cancelButtonText, guiLanguage);
			cancelButton.Enabled = true;
			cancelButton.Size = defaultButtonSize;
			cancelButton.Location = new System.Drawing.Point(225, 189);
			cancelButton.TabIndex = 7;
			Controls.Add(cancelButton);
			
			
			suggestionFinderCheckBox.Text = CultureText.Get(findSuggestionsLabelText, guiLanguage);
			suggestionFinderCheckBox.Checked = findSuggestions;
			suggestionFinderCheckBox.Location = new System.Drawing.Point(3, 211);
			suggestionFinderCheckBox.Width = 200;
			suggestionFinderCheckBox.TabIndex = 8;
			Controls.Add(suggestionFinderCheckBox);
			
			// Applied last so the language-specific width overrides the sizes set above.
			setUIObjectSizes(this.guiLanguage);
		}
		
		/// <summary>
		/// Every button gets the same size, 85 by 22 for German and the default 100 by 22
		/// otherwise.
		/// </summary>
		private void  setUIObjectSizes(LanguageType l)
		{
			System.Drawing.Size defaultSize = defaultButtonSize;
			if (l == LanguageType.GERMAN)
				defaultSize = new System.Drawing.Size(85, 22);
			
			changeButton.Size = defaultSize;
			ignoreButton.Size = defaultSize;
			ignoreAllButton.Size = defaultSize;
			addButton.Size = defaultSize;
			changeAllButton.Size = defaultSize;
			cancelButton.Size = defaultSize;
		}




		/// <summary>
		/// Focus on the query pane clears the list selection so the typed word is used. Focus on
		/// the checked component pauses the session.
		/// </summary>
		protected virtual void FocusGained(System.Object sender, System.EventArgs e)
		{
			if (sender == this.queryWordPane)
			{
				this.suggestionsList.SelectedIndex = -1;
				this.suggestionsList.SelectedIndex = -1;
			}
			if (sender == this.theTextComponent)
				RSDeactivate();
		}
		
		private void  FireSpellCheckStarted()
		{
			if (this.SpellCheckStarted != null)
				this.SpellCheckStarted(this, new Zallavio.RapidSpell.Event.SpellCheckEventArgs());
		}
		/// <summary>
		/// The event arguments carry whether the session was cancelled.
		/// </summary>
		private void  FireSpellCheckFinished()
		{
			if (this.SpellCheckFinished != null)
				this.SpellCheckFinished(this, new Zallavio.RapidSpell.Event.SpellCheckEventArgs(cancelled));
		}
		
		public void  SetIncludeUserDictionaryInSuggestions(bool v)
		{
			CheckerEngine.SetIncludeUserDictionaryInSuggestions(v);
		}
		public bool  GetIncludeUserDictionaryInSuggestions()
		{
			return CheckerEngine.GetIncludeUserDictionaryInSuggestions();
		}
		
		public void  SetIgnoreCapitalizedWords(bool v)
		{
			CheckerEngine.SetIgnoreCapitalizedWords(v);
		}
		public bool  GetIgnoreCapitalizedWords()
		{
			return CheckerEngine.GetIgnoreCapitalizedWords();
		}
		
		public void  SetConsiderationRange(int w)
		{
			CheckerEngine.SetConsiderationRange(w);
		}
		public int GetConsiderationRange()
		{
			return CheckerEngine.GetConsiderationRange();
		}
		
		/// <summary>
		/// Giving the list an empty array as its data source clears its items and selection, so
		/// MakeChange falls back to the pane text until a new suggestion is chosen.
		/// </summary>
		private void  ResetTextComponents()
		{

			this.queryWordPane.Text = "";

			String[] emptyList;
			String[] temp_String = new String[0];
			emptyList = temp_String;
			this.suggestionsList.DataSource = emptyList;
		}
		
		/// <summary>
		/// The original selection is read before the caret is snapped to a word start. With a
		/// selection, the range runs from the snapped start to the word end after the old selection
		/// end. For example, with a selection starting at 12 and a preceding boundary at 10, the
		/// range starts at 10. Without a selection, the slice runs from the caret to the end of the
		/// text.
		/// </summary>
		private void  SetEnterState()
		{
			int pos, len;

            int selPos = this.theTextComponent.SelectionStart;
            int selLength = this.theTextComponent.SelectionLength;
			MoveCaretToWordStart();
			pos = this.theTextComponent.SelectionStart;
			len = this.theTextComponent.SelectionLength;
			int textLen = this.theTextComponent.Text.Length;
			this.fromPosition = pos;
			
			if (len > 0)
			{ // there is a selection that must be checked.
				toPosition = FindWordEnd(selPos + selLength);
				len = toPosition - fromPosition;
				subFromPosition = fromPosition;
				subToPosition = toPosition;
				checkingSelection = true;
			}
			else
			{
				toPosition = fromPosition;
				subFromPosition = fromPosition;
				subToPosition = textLen;
				checkingSelection = false;
				wrapped = false;
			}

			// RunCheck passes this slice, not the whole text, to the engine.
			textToCheck = theTextComponent.Text.Substring(subFromPosition, subToPosition - subFromPosition);
           
		}


        /// <summary>
        /// Runs on the pre-check thread. Holding the engine's lock keeps other code that locks the
        /// engine out while it checks, and the UI update is sent back with Invoke. An abort from
        /// Remove is reset so the thread ends quietly.
        /// </summary>
        private void RunCheck()
		{
			try
			{
                lock (CheckerEngine)
                {
                    CheckerEngine.Check(textToCheck);
                }
				this.Invoke(new NoArgsDelegate(RSEndActivation));
			}
			catch (ThreadAbortException)
			{
				Thread.ResetAbort();				
			}
		}
		


		/// <summary>
		/// Engine offsets are relative to the slice. For example, with a slice starting at 120, a
		/// word at 5 to 9 is selected from 125 with length 4.
		/// </summary>
		protected virtual void  SelectText(BadWord theBadWord)
		{
			theTextComponent.SelectionStart = theBadWord.GetStartPosition() + subFromPosition;
			theTextComponent.SelectionLength = theBadWord.GetEndPosition() - theBadWord.GetStartPosition();
			
			theTextComponent.ScrollToCaret();
		}
		
		
		protected virtual String MakeChange()
		{
			return MakeChange(false);
		}
		
		/// <summary>
		/// Uses the selected suggestion, or the pane text if none is selected. For a duplicate
		/// fixed from a suggestion, the selection is widened one character to the left and replaced
		/// with nothing. For example, in "is is", the second word at 3 to 5 becomes a selection
		/// from 2 of length 3, which removes " is". The length difference, such as -1 for "colour"
		/// to "color", shifts subToPosition, and shifts toPosition only when checking a selection.
		/// </summary>
		protected virtual String MakeChange(bool inChangeAllProcess)
		{
			
			int lengthOfBadWord = theBadWord.GetWord().Length;
			string selOnBad = (string)suggestionsList.SelectedItem;
			if (selOnBad == null)
                selOnBad = queryWordPane.Text;
            else if (theBadWord.Reason == BadWord.REASON_DUPLICATE && !inChangeAllProcess)
			{
				//here one of the suggestions is being pressed but it is duplicate word. so make a space.
				selOnBad = "";
				theBadWord.StartPosition -= 1;
				theBadWord.Word = " " + theBadWord.Word;
				theTextComponent.SelectionStart -= 1;
				theTextComponent.SelectionLength = lengthOfBadWord +1;
			}
			
			try
			{
				CheckerEngine.ChangeBadWord(selOnBad);
				theTextComponent.SelectedText = selOnBad;
				subToPosition += (selOnBad.Length - lengthOfBadWord);
				if (checkingSelection)
					toPosition += (selOnBad.Length - lengthOfBadWord);
			}
			catch (NoCurrentBadWordException e)
			{
				System.Console.WriteLine("NoCurrentBadWordException: " + e);
			}
			return selOnBad;
		}


        /// <summary>
        /// Explicit IUserInterfaceForm members below forward to the matching Form members.
        /// </summary>
        bool IUserInterfaceForm.IsDisposed => IsDisposed;

        

    Icon IUserInterfaceForm.Icon { get => Icon; set => Icon = value; }
    bool IUserInterfaceForm.ControlBox { get => ControlBox; set => ControlBox = value; }
    Rectangle IUserInterfaceForm.DesktopBounds { get => DesktopBounds; set => DesktopBounds = value; }
    Point IUserInterfaceForm.DesktopLocation { get => DesktopLocation; set => DesktopLocation = value; }
    SizeGripStyle IUserInterfaceForm.SizeGripStyle { get => SizeGripStyle; set => SizeGripStyle = value; }
    bool IUserInterfaceForm.ShowInTaskbar { get => ShowInTaskbar; set => ShowInTaskbar = value; }
    FormBorderStyle IUserInterfaceForm.FormBorderStyle { get => FormBorderStyle; set => FormBorderStyle = value; }
    bool IUserInterfaceForm.MinimizeBox { get => MinimizeBox; set => MinimizeBox = value; }
    bool IUserInterfaceForm.TopMost { get => TopMost; set => TopMost = value; }
    bool IUserInterfaceForm.TopLevel { get => TopLevel; set => TopLevel = value; }
    Control IUserInterfaceForm.Parent { get => Parent; set => Parent = value; }
    Form IUserInterfaceForm.MdiParent { get => MdiParent; set => MdiParent = value; }

    /// <summary>
    /// Handlers added through the interface go straight to the form's own Load event.
    /// </summary>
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

    Point IUserInterfaceForm.Location { get => Location; set => Location = value; }

    bool IUserInterfaceForm.Visible { get => base.Visible; set => base.Visible = value; }

    void IUserInterfaceForm.Close() => Close();

    FormStartPosition IUserInterfaceForm.StartPosition { get => StartPosition; set => StartPosition = value; }

    }

}
