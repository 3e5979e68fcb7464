using System; //EventArgs
using System.ComponentModel; //ToolboxItem
using System.Collections; //ArrayList
using System.Drawing;
using System.Windows.Forms;

using Zallavio.RapidSpell.FrameWorkSpecific;
using Zallavio.RapidSpell.DialogViews;
using System.Threading;
using Zallavio.RapidSpell.Options;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{

    ///<summary>
    /// Defines the different suggestions method that can be used.   The default method is Phonetic Suggestions.  Hashing Suggestions gives a moderate speed increase.  
    ///</summary>
    public enum SuggestionsMethodType
    {
	    PhoneticSuggestions ,HashingSuggestions
    };

    ///<summary>
    /// Defines the operation scope for the client to  
    /// decide what texeboxes/textcomponents to perform the operation on.
    ///</summary>
    public enum OperationScope
    {
        CurrentTextBox, AllAssignedTextBoxes
    };

    /// <summary>
    /// This component is responsible for presenting the Graphical User Interface that provides
    /// the actual spell-checking functionality.
    /// </summary>
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
	public class RapidSpellGUIPresenter : Component, IUserInterfaceFormPresenter, IDialogViewEventHandler
    {
        delegate void NoArgsDelegate();

        /// <summary>
        /// Handles the start and finish of a spell check run.
        /// </summary>
        public delegate void SpellCheckEventHandler(object sender, SpellCheckEventArgs e);

        #region ObsoleteMethods
        [Obsolete("Use UserDictionaryFile instead.", true)]
        public void SetUserDictionaryFile(String userDictionaryFile)
        {
            if (userDictionaryFile == null)
            {
                throw new ArgumentNullException("Null file name string passed to SetUserDictionaryFile(File userDictionaryFile) - ensure userDictionaryFile parameter is not null.");
            }
            CheckerEngine.SetUserDictionary(userDictionaryFile);
            if (CheckerEngine.userDictionary.IsValid())
            {
                DialogView.AddButtonVisible = true;
            }
            if (active)
            {
                DialogView.AddButtonEnabled = true;
            }
        }
        [Obsolete("Use UserDictionary instead.", true)]
        public void SetUserDictionary(UserDictionary userDictionary)
        {
            if(userDictionary == null)
            {
                throw new ArgumentNullException("Null file name string passed to SetUserDictionary(UserDictionary userDictionary) - ensure userDictionary parameter is not null.");       
            }
            CheckerEngine.SetUserDictionary(userDictionary);
            if (CheckerEngine.userDictionary.IsValid())
            {
                DialogView.AddButtonVisible = true;
            }
            if (active)
            {
                DialogView.AddButtonEnabled = true;
            }
        }
        [Obsolete("Use ShowFinishedMessageBox instead.", true)]
        public void SetShowFinishedMessageBox(bool b)
        {
            showMessageBoxAtEnd = b;
        }
        [Obsolete("Use ShowFinishedMessageBox instead.", true)]
        public bool IsShowFinishedMessageBox()
        {
            return showMessageBoxAtEnd;
        }
        [Obsolete("Use DialogView to set this property instead.", true)]
        protected void SetFormCancelButton(IButtonControl b)
        {

        }
        [Obsolete("Use DialogView_Closing instead.", true)]
        protected virtual void CancelActionPerformed(Object sender, CancelEventArgs e)
        {
            guiShowing = false;
            cancelled = true;
            End();
        }
        [Obsolete("Use SeparateHyphenWords instead.", true)]
        public void SetSeparateHyphenWords(bool f)
        {
            CheckerEngine.SetSeparateHyphenWords(f);
            wordIt.SeparateHyphenWords = f;
        }
        [Obsolete("Use SeparateHyphenWords instead.", true)]
        public bool GetSeparateHyphenWords()
        {
            return wordIt.SeparateHyphenWords;
        }
        [Obsolete("Use DialogView_* methods instead.", true)]
        protected virtual void ActionPerformed(Object sender, EventArgs e)
        {

        }
        [Obsolete("Use SuggestionsMethod instead.", true)]
        public void SetSuggestionsMethod(int method)
        {
             
        }
        [Obsolete("Use ConsiderationRange instead.", true)]
        public void SetConsiderationRange(int w)
        {
            CheckerEngine.SetConsiderationRange(w);
        }
        [Obsolete("Use ConsiderationRange instead.", true)]
        public int GetConsiderationRange()
        {
            return CheckerEngine.GetConsiderationRange();
        }
        [Obsolete("Use IncludeUserDictionaryInSuggestions instead.", true)]
        public void SetIncludeUserDictionaryInSuggestions(bool v)
        {
            CheckerEngine.SetIncludeUserDictionaryInSuggestions(v);
        }
        [Obsolete("Use IncludeUserDictionaryInSuggestions instead.", true)]
        public bool GetIncludeUserDictionaryInSuggestions()
        {
            return CheckerEngine.GetIncludeUserDictionaryInSuggestions();
        }
        [Obsolete("Use IgnoreCapitalizedWords instead.", true)]
        public void SetIgnoreCapitalizedWords(bool v)
        {
            CheckerEngine.SetIgnoreCapitalizedWords(v);
        }
        [Obsolete("Use IgnoreCapitalizedWords instead.", true)]
        public bool GetIgnoreCapitalizedWords()
        {
            return CheckerEngine.GetIgnoreCapitalizedWords();
        }
        #endregion

        internal void SetUserOptionDefaults()
        {
            // The current settings become the option defaults before any saved options are loaded.
            Options.SetUserOptions(Options.CheckAsYouType, IncludeUserDictionaryInSuggestions, IgnoreWordsWithDigits, CheckerEngine.IgnoreURLsAndEmailAddresses, IgnoreCapitalizedWords, CheckerEngine.AllowMixedCase, CheckerEngine.AllowAnyCase, findSuggestions, true);
        }

        void UseUserOptions()
        {
            if (Options.Enabled)
            {
                CheckerEngine.AllowAnyCase = Options.AllowAnyCase;
                CheckerEngine.AllowMixedCase = Options.AllowMixedCase;
                IgnoreCapitalizedWords = Options.IgnoreCapitalizedWords;
                CheckerEngine.IgnoreURLsAndEmailAddresses = Options.IgnoreURLsAndEmailAddresses;
                IgnoreWordsWithDigits = Options.IgnoreWordsWithDigits;
                IncludeUserDictionaryInSuggestions = Options.IncludeUserDictionaryInSuggestions;
                findSuggestions = Options.FindSuggestions;
                if (findSuggestions)
                {
                    ActivateSuggestions();
                }
                else
                {
                    DeactivateSuggestions();
                }
            }
        }

        #region Events (public)
        ///<summary>
        /// Fires when the user options request that the document is checked again.
        ///</summary>
        public event EventHandler RecheckDocumentRequest;
        ///<summary>
        /// Fires when there is an Undo Request. This returns a reference to a Undoable Operation 
        /// that stores all information of the operation in question that can be undone.   Undo should be freqeuntly required, 
        /// ideally when ever a spell check is finished (ie. on the last correction, the user will realise that they want to undo 
        /// a previous change when they read the new 'corrected' sentence).
        ///</summary>
        ///<remarks>
        /// Supported By: RapidSpell, AdvancedSpell, Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, JIT form.
        ///</remarks>
        public event UndoEventHandler Undone;
        ///<summary>
        /// Fires when the control has loaded.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        public event EventHandler Load;
        ///<summary>
        /// Fires when the control has loaded and parsed the text, and is about to find the first bad word.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        public event EventHandler Ready;
        ///<summary>
        /// Fires when the spell check begins the run (ie when CheckSpelling() or Check() is first called() )
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, JIT form, and RapidSpell Settings.
        ///</remarks>
        public event SpellCheckEventHandler SpellCheckStarted;
        ///<summary>
        /// Fires when the spell check finished the run (ie when text has been checked).
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, JIT form, and RapidSpell Settings.
        ///</remarks>
        public event SpellCheckEventHandler SpellCheckFinished;
        ///<summary>
        /// Fires when the user selects the 'Ignore' or 'Ignore All' button. 
        /// 
        /// This event returns a reference to the OptionalContextEventArgs which can be used to determine
        /// whether the 'ignore' was on an 'ignore all' or a correction of a capitalization error. 
        ///
        ///It also includes other information of interest: the bad word, the text component, and an UndoablePoint 
        ///which contains information about the state of the GUI at that point (for the UndoManager etc.)
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        public event WordIgnoredEventHandler WordIgnored;
        ///<summary>
        /// Fires when the user selects the 'Change' or 'Change All' button. 
        /// 
        /// This event returns a reference to the WordChangedEventArgs which can be used to determine
        /// whether the 'change' was on 'change all' or not. 
        ///
        ///It also includes other information of interest: the change-all list of indices in the text of what was changed,
        ///the text component, and an UndoablePoint 
        ///which contains information about the state of the GUI at that point (for the UndoManager etc.)
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        public event WordChangedEventHandler WordChanged;
        ///<summary>
        /// Fires when the user selects the 'Change' or 'Change All' button, immediately
        /// before performing the correction on the text. 
        /// 
        /// This event returns a reference to the WordChangedEventArgs which can be used to determine
        /// whether the 'change' was on 'change all' or not. 
        ///
        ///It also includes other information of interest: the change-all list of indices in the text of what was changed,
        ///the text component, and an UndoablePoint 
        ///which contains information about the state of the GUI at that point (for the UndoManager etc.)
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        public event WordChangedEventHandler WordChanging;
        ///<summary>
        /// Fires when an 'add word' request has been processed.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        public event WordAddedEventHandler WordAdded;
        ///<summary>
        /// Fires when a custom provider is needed for the dialog view,  otherwise the default windows forms view is used.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        public event CreateDialogViewEventHandler CreateDialogView;
        ///<summary>
        /// Fires when a custom provider is needed for the dialog view for options,  otherwise the default windows forms view is used.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        public event CreateDialogViewOptionsEventHandler CreateDialogViewOptions;
        ///<summary>
        /// Fires when a custom provider is needed for the dialog view for the user dictionary edit form,  otherwise the default windows forms view is used.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        public event CreateDialogViewUserDictionaryEditEventHandler CreateDialogViewUserDictionaryEdit;
        ///<summary>
        /// Fires when a custom provider is needed for the dialog view for the user dictionary select form,  otherwise the default windows forms view is used.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        public event CreateDialogViewUserDictionarySelectEventHandler CreateDialogViewUserDictionarySelect;
        public event UserQueryEventHandler UserQuery;

        public bool IsDialogViewCreated()
        {
            // Reads the field, so unlike DialogView it never creates a view.
            return dialogView != null;
        }
        #endregion


        internal bool disposeAtEnd = true;
        void addListeners()
        {            

            DialogView.RegisterEvents(this);
            //Use this instead of the GUI event because multiple replacements in one 
            //textbox can change the size of the text
            theTextComponent.GotFocus += new EventHandler(FocusGained);

            //Not OO-able as it modified the UndoManager (which belongs to RSGUI)
            WordIgnored += new WordIgnoredEventHandler(this.UndoManager.g_WordIgnored);
            WordChanged += new WordChangedEventHandler(this.UndoManager.g_WordChanged);
            WordAdded += new WordAddedEventHandler(this.UndoManager.g_WordAdded);
        
        }

        void removeListeners()
        {
            DialogView.UnregisterEvents(this);

            //Use this instead of the GUI event because multiple replacements in one 
            //textbox can change the size of the text
            if (theTextComponent != null)
                theTextComponent.GotFocus -= new EventHandler(FocusGained);

            //Not OO-able as it modified the UndoManager (which belongs to RSGUI)
            WordIgnored -= new WordIgnoredEventHandler(this.UndoManager.g_WordIgnored);
            WordChanged -= new WordChangedEventHandler(this.UndoManager.g_WordChanged);
            WordAdded -= new WordAddedEventHandler(this.UndoManager.g_WordAdded);
        }


        #region Properties (public)
        protected void SetDisposeAtEnd(bool b)
        {
            disposeAtEnd = b;
        }


		IDialogView dialogView = null;
		///<summary>
		/// Gets the DialogView that represents the GUI layer - either Windows Forms for .Net Framework or CLI for ASP.Net Web Pages - handled by RapidSpell internally
		///</summary>
        public virtual IDialogView DialogView
        {
            get
            {
                // Created on first read. CreateDialogView handlers may supply their own view, and
                // WindowsForms is used otherwise. Because of this, the null checks in IsDisposed,
                // Dispose, Location and Close only matter for an override that returns null.
                if (dialogView == null)
                {
                    CreateDialogViewEventArgs cdva = new CreateDialogViewEventArgs(null);
                    OnCreateDialogView(cdva);
                    dialogView = cdva.NewView;
                    if (dialogView == null)
                    {
                        dialogView = new WindowsForms();
                    }
                }
                return dialogView;
            }
            set
            {
                dialogView = value;
            }
        }

        protected virtual void OnCreateDialogView(CreateDialogViewEventArgs e)
        {
            if (CreateDialogView != null)
                CreateDialogView(this, e);
        }

        OptionsPresenter _OptionsPresenter;

        ///<summary>
        /// Gets the OptionsPresenter which has events used to update Options controls.
        ///</summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual OptionsPresenter OptionsPresenter
        {
            get
            {
                if (_OptionsPresenter == null)
                {
                    _OptionsPresenter = new OptionsPresenter();
                }
                return _OptionsPresenter;
            }
            set
            {
                _OptionsPresenter = value;                
            }
        }

        UserOptions _UserOptions;

        ///<summary>
        /// Gets the UserOptions which can be modified programatically.
        ///</summary>
        [Browsable(false)]
        public virtual UserOptions Options
        {
            get
            {
                if (_UserOptions == null)
                {
                    // Goes through the setter so the option handlers are attached.
                    this.Options = new UserOptions();                    
                }
                return _UserOptions;
            }
            set
            {
                // Handlers move from the old instance to the new one. Setting null, as Dispose
                // does, detaches them.
                if (_UserOptions != null)
                {
                    _UserOptions.OptionsSaved -= new OptionsSavedEventHandler(UserOptions_OptionsSaved);
                    _UserOptions.RecheckDocumentRequest -= new EventHandler(UserOptions_RecheckDocumentRequest);
                }
                _UserOptions = value;
                if (_UserOptions != null)
                {
                    _UserOptions.OptionsSaved += UserOptions_OptionsSaved;
                    _UserOptions.RecheckDocumentRequest += UserOptions_RecheckDocumentRequest;
                }
            }
        }

        ///<summary>
        /// The scope that ignore-all should have.  Set to AllAssignedTextBoxes to perform the operation on all textboxes.
        ///</summary>
        [Category("Behavior")]
        [Description("The scope that ignore-all should have.  Set to AllAssignedTextBoxes to perform the operation on all textboxes.")]
        public OperationScope AllOperationScope
        {
            get
            {
                return _AllOperationScope;
            }
            set
            {
                _AllOperationScope = value;
            }
        }

        public bool IsDisposed
        {
            get
            {
                if (DialogView == null)
                {
                    return true;
                }
                return DialogView.IsDisposed;
            }
        }

        ///<summary>
        /// Disposes the dialog view and this component.
        ///</summary>
        public void Dispose()
        {
            if (DialogView == null)
            {
                throw new InvalidOperationException("Cannot perform operation as a DialogView has not be set.");
            }
            DialogView.Dispose();
            base.Dispose();
        }

        public Point Location
        {
            get
            {
                if (DialogView == null)
                {
                    throw new InvalidOperationException("Cannot perform operation as a DialogView has not be set.");
                }
                return DialogView.Location;
            }
            set
            {
                if (DialogView == null)
                {
                    throw new InvalidOperationException("Cannot perform operation as a DialogView has not be set.");
                }
                DialogView.Location = value;
            }
        }

        /// <summary>
        /// Close the form.
        /// </summary>
        public void Close()
        {
            if (DialogView == null)
            {
                throw new InvalidOperationException("Cannot perform operation as a DialogView has not be set.");
            }
            DialogView.Close();
        }

        object modalOwner;
        /// <summary>
        /// The owner of the dialog when it is shown modally.
        /// </summary>
        public object ModalOwner
        {
            get
            {
                return modalOwner;
            }
            set
            {
                modalOwner = value;
            }
        }
        #region String Text properties
        ///<summary>
		/// String contains DialogTitle for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String DialogTitleText
		{
			set
			{
				dialogTitleText= value;
			}
			get
			{
				return dialogTitleText;
			}
		}	
		///<summary>
		/// String contains Resume button text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String ResumeButtonText
		{
			set
			{
				resumeButtonText= value;
			}
			get
			{
				return resumeButtonText;
			}
		}
		
		///<summary>
		/// String contains CheckingSpelling text for the GUI, ie the text that appears in the 'not in dictionary' box while the control is waiting to begin.
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String CheckingSpellingText
		{
			set
			{
				checkingSpellingText= value;
			}
			get
			{
				return checkingSpellingText;
			}
		}
		
		///<summary>
		/// String contains Check Complete Pop Up Title for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String CheckCompletePopUpTitle
		{
			set
			{
				checkCompletePopUpTitle=value;
			}
			get
			{
				return checkCompletePopUpTitle;
			}
		}
		
		///<summary>
		/// String contains Check Complete Pop Up Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String CheckCompletePopUpText
		{
			set
			{
				checkCompletePopUpText=value;
			}
			get
			{
				return checkCompletePopUpText;
			}
		}
		
		///<summary>
		/// String contains Finished Checking Selection Pop Up Title for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String FinishedCheckingSelectionPopUpTitle
		{
			set
			{
				finishedCheckingSelectionPopUpTitle=value;
			}
			get
			{
				return finishedCheckingSelectionPopUpTitle;
			}
		}
		
		///<summary>
		/// String contains Finished Checking Selection Pop Up Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String FinishedCheckingSelectionPopUpText
		{
			set
			{
				finishedCheckingSelectionPopUpText=value;
			}
			get
			{
				return finishedCheckingSelectionPopUpText;
			}
		}
		
		///<summary>
		/// String contains Suggestions Keyboard Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String SuggestionsKeyboardText
		{
			set
			{
				suggestionsKeyboardText=value;
			}
			get
			{
				return suggestionsKeyboardText;
			}
		}
		
		///<summary>
		/// String contains Suggestions Label Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String SuggestionsLabelText
		{
			set
			{
				suggestionsLabelText=value;
			}
			get
			{
				return suggestionsLabelText;
			}
		}
		
		///<summary>
		/// String contains In Dictionary Label Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String InDictionaryLabelText
		{
			set
			{
				inDictionaryLabelText=value;
			}
			get
			{
				return inDictionaryLabelText;
			}
		}
		
		///<summary>
		/// String contains Not In Dictionary Label Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String NotInDictionaryLabelText
		{
			set
			{
				notInDictionaryLabelText=value;
			}
			get
			{
				return notInDictionaryLabelText;
			}
		}
		
		///<summary>
		/// String contains No Suggestions Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String NoSuggestionsText
		{
			set
			{
				noSuggestionsText=value;
			}
			get
			{
				return noSuggestionsText;
			}
		}

        /// <summary>
        /// String contains Options Button Text for the GUI.  By default is set to "Options".
        /// </summary>
        /// <remarks>
        /// Supported By: RapidSpell, and AdvancedSpell.
        /// </remarks>
        public String OptionsButtonText
        {
            set
            {
                optionsButtonText = value;
            }
            get
            {
                return optionsButtonText;
            }
        } 

		///<summary>
		/// String contains Undo Button Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String UndoButtonText
		{
			set
			{
				undoButtonText=value;
			}
			get
			{
				return undoButtonText;
			}
		}
		///<summary>
		/// String contains Remove Duplicate Word Suggestion Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String RemoveDuplicateWordText
		{
			set
			{
				removeDuplicateWordText=value;
			}
			get
			{
				return removeDuplicateWordText;
			}
		}
		///<summary>
		/// String contains Finding Suggestions Label Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String FindingSuggestionsLabelText
		{
			set
			{
				findingSuggestionsLabelText=value;
			}
			get
			{
				return findingSuggestionsLabelText;
			}
		}
		
		///<summary>
		/// String contains Find Suggestions Label Text for the GUI.  Use this to change wording in your language of just the label under the Suggestions box.
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String FindSuggestionsLabelText
		{
			set
			{
				findSuggestionsLabelText=value;
			}
			get
			{
				return findSuggestionsLabelText;
			}
		}
		
		///<summary>
		/// String contains Cancel Button Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String CancelButtonText
		{
			set
			{
				cancelButtonText=value;
			}
			get
			{
				return cancelButtonText;
			}
		}
		///<summary>
		/// String contains Change All Button Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String ChangeAllButtonText
		{
			set
			{
				changeAllButtonText=value;
			}
			get
			{
				return changeAllButtonText;
			}
		}
		///<summary>
		/// String contains Change Button Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String ChangeButtonText
		{
			set
			{
				changeButtonText=value;
			}
			get
			{
				return changeButtonText;
			}
		}
		
		///<summary>
		/// String contains Add Button Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String AddButtonText
		{
			set
			{
				addButtonText=value;
			}
			get
			{
				return addButtonText;
			}
		}
		///<summary>
		/// String contains Ignore All Button Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String IgnoreAllButtonText
		{
            set
            {
                ignoreAllButtonText = value;
            }
            get
            {
                return ignoreAllButtonText;
            }
		}
		///<summary>
		/// String contains Ignore Button Text for the GUI
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public String IgnoreButtonText
		{
			set
			{
				ignoreButtonText=value;
			}
			get
			{
				return ignoreButtonText;
			}
		}
        #endregion
        #region GUI Driving Properties
		///<summary>
		/// Whether to check/show Capitalized suggestions (ie. for 'car' would contain 'Car' etc. which are grammatically incorrect because they don't begin with a capital)
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell and AdvancedSpell.
		///</remarks>
		public bool FindCapitalizedSuggestions
		{
			get
			{
				return CheckerEngine.FindCapitalizedSuggestions;
			}
			set
			{
				CheckerEngine.FindCapitalizedSuggestions = value;
			}
		}

        /// <summary>
        /// Whether to insert numbers before suggestions, for convenience when selecting a suggestion with the keyboard.
        /// </summary>
        public bool NumberSuggestionList
        {
            get
            {
                return numberSuggestionList;
            }
            set
            {
                numberSuggestionList = value;
            }
        }

		private bool _CheckFromStartOfText = false;
		///<summary>
		/// Whether to move the caret to the start of the text before checking begins, default is false.
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell and AdvancedSpell.
		///</remarks>
        public bool CheckFromStartOfText
		{
			get
			{
                return _CheckFromStartOfText;
			}
			set
			{
                _CheckFromStartOfText = value;
			}
		}

        internal bool cancelled;
        internal bool viewClosing;

		/// <summary>
		/// Ture if user has clicked cancel, otherwise false
		/// </summary>
		/// <remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
		///</remarks>
		public bool Cancelled{
			get{
				return cancelled;
			}
		}

        protected bool showMessageBoxAtEnd = true;
        
        /// <summary>
        /// Whether to show finished message box at the end of the checking operation, even if no errors were found, default is true.
		///</summary>
		///<remarks>
        /// Supported By: RapidSpell and AdvancedSpell.
		///</remarks>
        public bool ShowFinishedMessageBox{
			get{
				return showMessageBoxAtEnd;
			}
			set{
				showMessageBoxAtEnd = value;
			}
		}

		internal bool suppressEvalMesg = false;
		
        bool showContextSentence = true;
        /// <summary>
        /// Whether to show the query sentence, default is true
        /// </summary>
        /// <remarks><para>Setting this to false can speed up a typical operation, although one must move the cursor to the curent bad word
        /// to find it when this is false.</para>
        /// <para>Supported By: RapidSpell and AdvancedSpell.</para></remarks>
        public bool ShowContextSentence
		{
			get
			{
				return showContextSentence;
			}
			set
			{
				showContextSentence = value;
			}
        }

        /// <summary>
        ///  maximum amount of words to use to build the contextual sentence
        /// </summary>
        private int maximumContextualWords = 150;

        /// <summary>
        /// Gets or sets the maximum amount of words to use to build the contextual sentence.
        /// </summary>
        public int MaximumContextualWords
        {
            get
            {
                return maximumContextualWords;
            }
            set
            {
                maximumContextualWords = value;
            }
        }

        bool modalMode;

        ///<summary>
        /// Whether the dialog is shown modally.
        ///</summary>
        public bool ModalMode{
			set{
				modalMode = value;}
			get{return modalMode;
			}
		}

        AdvancedTextBoundary wordIt = new AdvancedTextBoundary();

        ///<summary>
        /// Gets or sets the TextBoundary (useful for client to check string boundaries in guifield etc.)
        ///</summary>
        ///<remarks>
        /// Supported By: RapidSpell and AdvancedSpell.
        ///</remarks>
        public AdvancedTextBoundary TextBoundary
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

		///<summary>
		/// This causes the GUI dispose itself at the end of the check (i.e. when spell checking is complete, and the user has 
		/// pressed ok on the 'Spellchecking complete OK' message).
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell and AdvancedSpell.
		///</remarks>
        public bool DisposeAtEnd{
			set
			{
				disposeAtEnd = value;
			}
			get
			{
				return disposeAtEnd;
			}
        }

        ///<summary>
        /// This allows you to dispose the gui (when in modalMode, which is when it is shown with gui.ShowDialog())
        /// when the spell check finishes.  To keep the dialogue open for some reason, so that they can scroll-to-caret
        /// etc, then set disposeAtEnd = false and modalAutoDispose = false.  In this way the dialog will stay open until the user 
        /// closes it, or you close it programttically, using gui.Dispose(), gui.close() etc.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        public bool ModalAutoDispose
        {
            get
            {
                return modalAutoDispose;
            }
            set
            {
                modalAutoDispose = value;
            }
        }
        bool modalAutoDispose = true;

		///<summary>
		/// Whether to accept compound words found in the dictionary such as multiple words with a space between them.
		///</summary>
		///<remarks>
		/// Supported By: AdvancedSpell and RapidSpell.
		///</remarks>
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

        ///<summary>
        /// True if you want to ignore words with digits (asn't, a1, four8, 1 etc) - defaults to false.
        ///</summary>
        ///<remarks>
        /// Supported By: AdvancedSpell and RapidSpell.
        ///</remarks>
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
		#endregion
        #endregion

        bool messageBoxOpen = false;
        
        LanguageType guiLanguage = LanguageType.AMERICAN;

        /// <summary>
        /// Creates the presenter.
        /// </summary>
        public RapidSpellGUIPresenter()
        {
            
        }

        bool queryTextBoxMultiline = true;

        ///<summary>
        ///Gets or sets whether the textbox is multiline.
        ///</summary>
        ///<remarks><para>When true, if the user needs more space,
        /// the textbox begins to expand and wrap and a scrollbar appears.
        /// If when true oversized text is to be represented in the textbox, the
        /// textbox will perform its necessary wrapping and flow.</para> 
        /// <para>When false, even if the user needs more
        /// space a single line is all that is provided and oversized, single-line content is represented as such within this single line.</para>
        /// <para>Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.</para></remarks>
		public bool QueryTextBoxMultiline
		{
			get{ return queryTextBoxMultiline;}
			set{ queryTextBoxMultiline = value;}
		}

        ///<summary>
        /// Gets or sets the path to the dictionary file.
        ///</summary>
        ///<remarks>
        /// Supported By: RapidSpell.
        ///</remarks>
        public String DictFilePath
        {
            set{
                CheckerEngine.DictFilePath = value;}
            get
            {
                return CheckerEngine.DictFilePath;
            }
        }

		///<summary>
		/// Sets the which language engine to use, this correctly modifies the wordboundaries
		///as well as the edit distance to suit the language.
		///</summary>
		///<remarks>
		/// Supported By: AdvancedSpell and RapidSpell.
		///</remarks>
		public LanguageType LanguageParser
		{
            set
            {
                if (value == LanguageType.ENGLISH || value == LanguageType.AMERICAN)
                {
                    wordIt.LanguageParsing = SimpleTextBoundary.ENGLISH;
                }
                else if (value == LanguageType.GERMAN)
                {
                    wordIt.LanguageParsing = SimpleTextBoundary.GERMAN;
                }
                else
                {
                    // Every language other than ENGLISH, AMERICAN and GERMAN gets French word boundaries.
                    wordIt.LanguageParsing = SimpleTextBoundary.FRENCH;
                }

                CheckerEngine.LanguageParser = value;
            }

            get
            {
                return CheckerEngine.LanguageParser;
            }

		}

        bool oldHideSelection;

		///<summary>
		/// This tells the RSGUI to consider hyphens for Hyphenated Words, dependent on the language in use.
		///</summary>
		///<remarks>
		/// Supported By: AdvancedSpell and RapidSpell.
		///</remarks>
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

		///<summary>
		/// Sets the language that the GUI is displayed in.
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell and AdvancedSpell.
		///</remarks>
		public LanguageType GUILanguage
		{
			set
			{
				guiLanguage = value;
			}
            get
            {
                return guiLanguage;
            }
		}

		///<summary>
		/// This cause XML and HTML tags to be completely hidden from the spell-checking (AdvancedSpell only)
		///</summary>
		///<remarks>
		/// Supported By: RapidSpell and AdvancedSpell.
		///</remarks>
        public bool IgnoreXML
        {
            get
            {
                return CheckerEngine.IgnoreXML;
            }
            set
            {
                CheckerEngine.IgnoreXML = value;
                // Set in both the engine and wordIt, so context sentences and wrapped scans split
                // words the same way as the checker.
                wordIt.IgnoreXML = value;
            }
        }

        /// <summary>
        /// Used internally by RapidSpellGUIPresenter - do not call.
        /// </summary>
        protected ISpellCheckableTextComponent2 theTextComponent;
        
        protected ICheckerEngine theSpellChecker = null;

        string textToCheck = null;
        bool addedFormLoadedListener;

        protected bool active = false;
        protected bool checkingSelection;
        protected bool wrapped;

        protected BadWord theBadWord;
        protected int fromPosition;
        protected int toPosition;
        protected int subFromPosition;
        protected int subToPosition;
        private SuggestionFinder suggestionFinder;
        protected bool findSuggestions = true;
        Thread preCheckThread;
        /// <summary>
        /// Called by the client to check the text in the given field, from the point from + to.
        /// </summary>
        /// <exception cref="NoTextComponentException">Thrown if the text component or value aren't set properly.</exception>
        public virtual void Check()
        {
            if (theTextComponent == null)
            {
                throw new NoTextComponentException("Use SetTextComponentToCheck() before calling check().");
            }

            // FROM HERE WE ASSUME WE ARE READY

            if (CheckFromStartOfText)
            {
                // Select(0, 0) also clears any selection, so SetEnterState checks from the start
                // instead of a selected range.
                theTextComponent.CaretPosition = 0;
                theTextComponent.Select(0, 0);
            }

            preCheckCompleted = false;
            active = false;

            // Defaults come first, then Load overrides them with any saved values, and
            // UseUserOptions pushes the result into the engine.
            if (Options.Enabled)
            {
                SetUserOptionDefaults();
                Options.Load();
                UseUserOptions();
            }

            lock (theTextComponent)
            {

                //reset session vars
                wrapped = false;
                cancelled = false;
                viewClosing = false;
                firedFinishedEvent = false;

                // A location of -1,-1 is taken as an unplaced view, which is then placed at
                // 300,200.
                if (Location.X == -1 && Location.Y == -1)
                {
                    Location = new Point(300, 200);
                }

                SetEnterState();
                // Keeps the highlighted bad word visible while focus is in the dialog. The
                // previous value is kept in oldHideSelection.
                oldHideSelection = theTextComponent.HideSelection;
                theTextComponent.HideSelection = false;

                if (!guiShowing)
                {
                    SetUITexts();

                    //Leaving this for backwards compatibility
                    ignoreButtonText = DialogView.IgnoreButtonText;
                    notInDictionaryLabelText = DialogView.NotInDictionaryLabelText;
                }

                // Removing before adding keeps handlers from stacking when Check runs again, as it
                // does after an options re-check.
                removeListeners();
                // A new finder is made for every run, so it picks up the current view, engine and
                // label texts.
                suggestionFinder = new SuggestionFinder(DialogView, CheckerEngine, GUILanguage, FindingSuggestionsLabelText, RemoveDuplicateWordText, NoSuggestionsText, IsWorkingWithTX(), NumberSuggestionList);
                addListeners();


                FireSpellCheckStarted();

                if (!guiShowing)
                {

                    guiShowing = true;
                    if (!addedFormLoadedListener)
                    {
                        addedFormLoadedListener = true;
                    }

                    // ModalOwner is used only in modal mode, and only when one is set.
                    if (modalMode && modalOwner == null)
                    {
                        DialogView.ShowDialog();
                    }
                    else if (modalMode && modalOwner != null)
                    {
                        DialogView.ShowDialog(modalOwner);
                    }
                    else
                    {
                        DialogView.Show();
                    }
                }
                else
                {
                    // The view is already showing, so Load will not fire again and activation
                    // starts directly.
                    RSActivate();
                }
            }
            try
            {

                DialogView.IgnoreButtonSelect();
            }
            catch (System.Security.SecurityException)
            {
                //can happen if the form is already disposed, so failing silently here.
            }
        }

        bool numberSuggestionList;

        ArrayList ignoreOnceBadWords;

        /// <summary>
        /// Set the bad words to ignore for a single document
        /// </summary>
        /// <param name="ignoreOnceBadWords">store of bad words</param>
        public void SetIgnoreOnceBadWords(ArrayList ignoreOnceBadWords)
        {
            this.ignoreOnceBadWords = ignoreOnceBadWords;
        }

        private void FormLoaded(Object sender, EventArgs e)
        {
            RSActivate();
            // The checkbox mirrors findSuggestions, which the loaded options may have changed.
            DialogView.SuggestionFinderCheckBoxChecked = findSuggestions;
        }


		///<summary>
		/// Used by the client to Check the text in a given TextBox
		///</summary>
		///<param name="textComponent">The TextBox to be checked</param>
		///<exception cref="ArgumentNullException">Thrown if the text component is Null</exception>
		///<exception cref="NoTextComponentException">Thrown if the text component or value aren't set properly.</exception>
        public virtual void Check(TextBoxBase textComponent)
        {
            SetTextComponentToCheck(textComponent);
            try
            {
                // A missing component is reported as ArgumentNullException.
                Check();
            }
            catch (NoTextComponentException ntc)
            {
                throw new ArgumentNullException("Null text component set to check." + ntc.ToString());
            }
        }

		///<summary>
		/// Used by the client to Check the text in a given ISpellCheckableTextComponent (such as a TextBox wrapper).
		///</summary>
		///<param name="textComponent">The ISpellCheckableTextComponent to be checked</param>
		///<exception cref="ArgumentNullException">Thrown if the text component is Null</exception>
		///<exception cref="NoTextComponentException">Thrown if the text component or value aren't set properly.</exception>
		///<remarks>
		/// Supported By: RapidSpell and AdvancedSpell.
		///</remarks>
        public virtual void Check(ISpellCheckableTextComponent textComponent)
        {
            if (textComponent is ISpellCheckableTextComponent2){
                SetTextComponentToCheck(textComponent as ISpellCheckableTextComponent2);
            }else{
                SetTextComponentToCheck(textComponent);
            }
            try
            {
                Check();
            }
            catch (NoTextComponentException ntc)
            {
                throw new ArgumentNullException("Null text component set to check." + ntc.ToString());
            }
        }

		///<summary>
		/// Sets the TextComponent to be checked before calling Check().
		///</summary>
		///<param name="textComponent">The TextCompnent to check.</param>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
        public virtual void SetTextComponentToCheck(TextBoxBase textComponent)
        {
            if (textComponent == null)
            {
                throw new ArgumentNullException("Null TextBoxBase passed to SetTextComponentToCheck() - ensure textComponent parameter is not null.");
            }
            // The TextBoxBase goes into a TextComponentProxy. The TextBox property and End's
            // data-binding step recognise that type.
            SetTextComponentToCheck((ISpellCheckableTextComponent2)TextComponentProxy.Create(textComponent));
        }

		///<summary>
		/// Sets the StringWrapper which represents a 'textComponent' this just ensures it is not null, but may be subclassed to add GUI checking that the wrapper is not all zero.
		///</summary>
		///<exception cref="ArgumentNullException">Thrown if the text component is Null</exception>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public virtual void SetTextComponentToCheck(ISpellCheckableTextComponent textComponent){
            if (textComponent == null)
            {
                throw new ArgumentNullException("Null ISpellCheckableTextComponent passed to SetTextComponentToCheck() - ensure textComponent parameter is not null.");
            }
			// The plain component is wrapped to give the ISpellCheckableTextComponent2 members.
			// Ignore unwraps it again, so event handlers see what the caller passed.
			this.theTextComponent = new SpellCheckableTextComponentWrapper(textComponent);
            if (textComponent.SelectionStart < 0)
            {
                textComponent.SelectionStart = 0;
            }
            // toPosition starts at the end of the text; SetEnterState recomputes it when Check
            // runs.
            this.toPosition = theTextComponent.Text.Length;
            wrapped = false;            
        }

		///<summary>
		/// Sets the StringWrapper which represents a 'textComponent' this just ensures it is not null, but may be subclassed to add GUI checking that the wrapper is not all zeros.
		///</summary>
		///<exception cref="ArgumentNullException">Thrown if the text component is Null</exception>
		///<remarks>
		/// Supported By: RapidSpell, and AdvancedSpell.
		///</remarks>
		public virtual void SetTextComponentToCheck(ISpellCheckableTextComponent2 textComponent){
            if (textComponent == null)
            {
                throw new ArgumentNullException("Null ISpellCheckableTextComponent passed to SetTextComponentToCheck() - ensure textComponent parameter is not null.");
            }
			this.theTextComponent = textComponent;
            if (theTextComponent.CaretPosition < 0)
            {
                theTextComponent.CaretPosition = 0;
            }
            this.toPosition = theTextComponent.Text.Length;
            wrapped = false;
        }

        /// <summary>
        /// Changes the word
        /// </summary>
		///<remarks>
		/// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
		///</remarks>
		protected virtual void ChangeWord()
        {
            TextBoxBase queryTextbox = this.TextBox as TextBoxBase;
            // Checked only when MaxLength is positive. Example: MaxLength 100 and 98 characters:
            // 'teh' to 'there' gives 100 and is allowed, while 'theres' gives 101 and is refused.
            if (queryTextbox != null && queryTextbox.MaxLength > 0 && (queryTextbox.TextLength + (GetChosenCorrection().Length-theBadWord.Word.Length)) > queryTextbox.MaxLength)
            {
                //not enough room
                MessageBox.Show("Sorry the chosen correction is too long for the text box, please revise.");
                return;
            }
            if (WordChanging != null)
            {
                // Handlers get a clone shifted to absolute positions, so theBadWord keeps its
                // sub-text offsets for MakeChange.
                BadWord bw = theBadWord.Clone();
                bw.Shift(subFromPosition);
                WordChanging(this, new WordChangedEventArgs(false, bw, null, null, null, 0, theTextComponent));
            }
            String change = MakeChange();
            if (WordChanged != null)
            {
                BadWord b = theBadWord.Clone();
                b.Shift(subFromPosition);
                WordChanged(this, new WordChangedEventArgs(false, b, change, CheckerEngine.GetUndoableStatePoint(), null,0, theTextComponent));
            }
            Resume();
        }

        ArrayList changeAllOperations = new ArrayList();

        private struct ChangeAllOperation
        {
            public String error;
            public String replacement;
            /// <summary>
            /// The replacement comes first and the misspelling second.
            /// </summary>
            public ChangeAllOperation(String replacement, String error)
            {
                this.error = error;
                this.replacement = replacement;
            }
        }

        /// <summary>
        /// Changes all the words in the text
        /// </summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        protected virtual void ChangeAll()
        {
            // Kept because the change-all loop reassigns theBadWord until it is null.
            BadWord origBadWord = theBadWord;
            // The state is taken before any replacement, so one undo restores the whole batch.
            RapidSpellChecker.State storedState = CheckerEngine.GetUndoableStatePoint();
            if (WordChanging != null)
            {
                BadWord boundbw = theBadWord.Clone();
                boundbw.Shift(subFromPosition);
                WordChanging(this, new WordChangedEventArgs(true, boundbw, null, null, null, 0, theTextComponent));
            }
            String change = MakeChange();
            // Recorded so RSEndActivation can replay it on other text boxes under
            // AllOperationScope.AllAssignedTextBoxes.
            changeAllOperations.Add(new ChangeAllOperation(change, theBadWord.Word));
            ArrayList al = new ArrayList();
            // Returns the total length change made before the sub-text, which the ChangeAll undo
            // needs.
            int wrappedChangeDelta = ChangeAll(change, theBadWord.Word, al);
            
            if (WordChanged != null)
            {
                BadWord b = origBadWord.Clone();
                b.Shift(subFromPosition);
                WordChanged(this, new WordChangedEventArgs(true, b, change, storedState, al,wrappedChangeDelta, theTextComponent));
            }
            Resume();
        }

        
        int ChangeAll(String replacement, String misspelling, ArrayList changeIndices)
        {
           
            // Each replacement moves the selection, so the caret is put back at the end.
            int savedPos = theTextComponent.CaretPosition;
     
            while((theBadWord = CheckerEngine.NextBadWord())!=null)
            {
                // String.Equals is an exact, case-sensitive match, so 'Teh' is not changed when
                // the bad word was 'teh'.
                if (misspelling.Equals(theBadWord.GetWord()))
                {
                    SelectText(theBadWord);
                    MakeChange(true, replacement, false);
                    if (changeIndices != null)
                    {
                        changeIndices.Add(theBadWord.StartPosition);
                    }
                }
            }
            // The NextBadWord loop ran the checker to the end of its sub-text. Its position is set
            // back to the caret, converted to a sub-text offset, so checking carries on from the
            // word just changed.
            CheckerEngine.SetPosition((savedPos - subFromPosition));
            // The replacement goes on the ignore list, so it is not queried later in this run even
            // when the dictionary lacks it.
            CheckerEngine.IgnoreAll(replacement);
            int wrappedChangeDelta = 0;
            // Until the run wraps, the text ahead of subFromPosition lies outside the checker's
            // sub-text. Matches there are replaced here by scanning the words directly.
            if (!wrapped)//if already checked the start of text
            {
                wrappedChangeDelta = ChangeWrappedWords(replacement, misspelling, changeIndices);
            }
            theTextComponent.CaretPosition = savedPos;
            return wrappedChangeDelta;
        }

        int ChangeWrappedWords(String replacement, String misspelling, ArrayList changeIndices)
        {
            if (subFromPosition == 0)
            {
                return 0; //nothing precedes the checked range
            }
            String tooNotRedackNo = theTextComponent.Text.Substring(0, subFromPosition);
            wordIt.SetText(tooNotRedackNo);
            int from = 0;
            int to = 0;
            int changed = 0; //the delta which occurs by changing the length of the text
            int block = subFromPosition;
            while (to < wordIt.Last())
            {
                from = to;
                to = wordIt.Following(to);
                // Only boundary pieces starting with a letter or digit are compared, so spaces and
                // punctuation between words are skipped.
                if (to - from > 0 && Char.IsLetterOrDigit(tooNotRedackNo[from]))
                {
                    String s = tooNotRedackNo.Substring(from, to - from);
                    if (s == misspelling)
                    {
                        // Stored relative to the original subFromPosition (block), so these
                        // indices come out negative. The Change All undo relies on that sign to
                        // tell wrapped changes from the others.
                        if (changeIndices != null) { changeIndices.Add(from + changed - block); }
                        // tooNotRedackNo is a fixed copy of the text taken before any replacement.
                        // A match at offset from therefore lies changed characters further on in
                        // the live text. SelectText adds the current subFromPosition, which has
                        // itself grown by changed, hence the subtraction here. Example: two
                        // earlier 'teh' to 'then' changes give changed 2, so a match at 30 in the
                        // copy is selected at 32.
                        SelectText(new BadWord(s, from - subFromPosition + changed, to - subFromPosition + changed));
                        theTextComponent.SelectedText = replacement;
                        changed += replacement.Length - s.Length;
                        // The text before the range grew or shrank, so every bound after it moves
                        // by the same difference and keeps pointing at the same characters.
                        subToPosition += replacement.Length - s.Length;
                        subFromPosition += replacement.Length - s.Length;
                        toPosition += replacement.Length - s.Length;
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Skips to next bad word
        /// </summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        protected virtual void Ignore()
        {
            if (WordIgnored != null)
            {
                // Handlers see the component the caller supplied, not the internal wrapper.
                Object tc = ((theTextComponent is SpellCheckableTextComponentWrapper) ? (theTextComponent as SpellCheckableTextComponentWrapper).InnerSpellCheckableTextComponent : theTextComponent);
                BadWord bw = null;
                if (!IsWorkingWithTX())
                {
                    // Absolute positions, matching the ignore-once entries and the Ignore undo.
                    // IsWorkingWithTX always returns false, so bw is always set.
                    bw = new BadWord(theBadWord.Word, theBadWord.StartPosition + subFromPosition, theBadWord.EndPosition + subFromPosition);
                }
                WordIgnored(this, new WordIgnoredEventArgs(false, bw, tc, CheckerEngine.GetUndoableStatePoint()));
            }

            Resume();
        }

        /// <summary>
        /// Moves the caret back to the start of the word it is in.
        /// </summary>
        protected virtual void MoveCaretToWordStart()
        {
            if (theTextComponent != null)
            {
                wordIt.SetText(theTextComponent.Text);
                if (theTextComponent.Text.Length > theTextComponent.CaretPosition) //caret can be at end of first
                {
                    // Inside a word the caret moves back to the previous boundary. A caret at the
                    // end of the text stays where it is.
                    if (!wordIt.IsBoundary(theTextComponent.CaretPosition))
                    {
                        theTextComponent.CaretPosition = wordIt.Preceding(theTextComponent.CaretPosition);
                    }
                }
            }

        }

        /// <summary>
        /// Moves the caret forward to the end of the word it is in.
        /// </summary>
        protected virtual void MoveCaretToWordEnd()
        {
            theTextComponent.CaretPosition = FindWordEnd(theTextComponent.CaretPosition);
        }

        /// <summary>
        /// Finds the end of the word containing the given position.
        /// </summary>
        protected virtual int FindWordEnd(int fromPos)
        {
            if (theTextComponent != null)
            {
                wordIt.SetText(theTextComponent.Text);
                if (theTextComponent.Text.Length > fromPos) //caret can be at end of first
                {
                    if (!wordIt.IsBoundary(fromPos))
                    {
                        return wordIt.Following(fromPos);
                    }
                }
                return fromPos;
            }
            else
            {
                wordIt.SetText(theTextComponent.Text);
                if (theTextComponent.Text.Length > fromPos) //caret can be at end of first
                {
                    if (!wordIt.IsBoundary(fromPos))
                    {
                        return wordIt.Following(fromPos);
                    }
                }
                return fromPos;
            }
        }

        /// <summary>
        /// Entries are matched with BadWord.Equals. A null list means nothing is ignored.
        /// </summary>
        internal static bool BadWordIsIgnored(BadWord theBadWord, ArrayList ignoreOnceBadWords)
        {
            if (ignoreOnceBadWords == null)
                return false;
            foreach(object o in ignoreOnceBadWords){
                 if (((BadWord)o).Equals(theBadWord)){
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes only the first matching entry; a null list is left alone.
        /// </summary>
        internal static void UnignoreBadWord(BadWord theBadWord, ArrayList ignoreOnceBadWords)
        {
            if (ignoreOnceBadWords == null)
                return;
            for (int i = 0; i < ignoreOnceBadWords.Count; ++i)
            {
                if ((ignoreOnceBadWords[i] as BadWord).Equals(theBadWord))
                {
                    ignoreOnceBadWords.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Always false, so every text-box branch guarded by it runs.
        /// </summary>
        bool IsWorkingWithTX()
        {
            return false;
        }

        private BadWord NextBadWord()
        {
            return CheckerEngine.NextBadWord();
        }

        /// <summary>
        /// Moves to next bad word
        /// </summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        protected virtual void Resume()
        {
            try
            {
                ResetTextComponents();
                if ((theBadWord = NextBadWord()) != null)
                {
                    // Ignore-once entries hold absolute positions, so the sub-text offsets are
                    // shifted by subFromPosition before comparing.
                    if (BadWordIsIgnored(new BadWord(theBadWord.Word, theBadWord.StartPosition + subFromPosition, theBadWord.EndPosition + subFromPosition), ignoreOnceBadWords))
                    {
                        // Each ignored-once word adds one more nested Resume before the next query
                        // is shown.
                        Resume();//if this bad word at this position has been ignore forever, move on
                    }
                    else
                    {
                        SelectText(theBadWord);

                        OnUserQuery(new UserQueryEventArgs(theBadWord, TextBox));

                        // For duplicate and capitalization errors, SetButtonState turns off Ignore
                        // All, Change All and Add.
                        bool errorIsDuplicateWordOrCapitalization
                            = theBadWord.Reason == BadWord.REASON_DUPLICATE
                            || theBadWord.Reason == BadWord.REASON_CAPITALIZATION;

                        SetButtonState(errorIsDuplicateWordOrCapitalization);

                        // A bad word starting past subToPosition lies outside the current range,
                        // which means the range is finished.
                        if (theBadWord.GetStartPosition() + subFromPosition <= subToPosition || IsWorkingWithTX())
                        {
                            String[] sentenceParts;
                            if (ShowContextSentence)
                            {
                                sentenceParts = GenerateSentenceParts(theBadWord.StartPosition + subFromPosition, theBadWord.EndPosition + subFromPosition);
                            }
                            else
                            {
                                // Two empty parts keep the indexing below the same as with a
                                // context sentence.
                                sentenceParts = new String[2] { "", "" };
                            }
                            DialogView.SetQuery(sentenceParts[0], theBadWord.GetWord(), sentenceParts[1]);
                            try
                            {
                                DialogView.IgnoreButtonSelect();
                            }
                            catch (System.Security.SecurityException)
                            {
                                //can happen if the form is already disposed, so failing silently here.
                            }

                            // Duplicate words start the finder even when suggestions are turned
                            // off.
                            if (findSuggestions 
                                || theBadWord.Reason == BadWord.REASON_DUPLICATE)
                            {
                                suggestionFinder.Start();
                            }

                        }
                        else //we are at the end of the sub-range
                        {
                            ProceedFromEnd();
                        }
                    }
                }
                else //we are out of bad words at end of text
                {
                    ProceedFromEnd();
                }
            }
            catch (OutOfMemoryException oom)
            {
                DialogView.ShowMessageBox("Sorry, there isn't enough memory to proceed and the spell checker must close.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.Console.Error.WriteLine("Ran out of memory in RapidSpellGUI; " + oom.Message + "\n" + oom.StackTrace);
                // The completion box is suppressed because the check did not complete.
                showMessageBoxAtEnd = false;
                End();
            }
        }

        /// <summary>
        /// The text box being checked, or the text component when it does not wrap a text box.
        /// </summary>
        public object TextBox
        {
            get
            {
                return (theTextComponent is TextComponentProxy ? (theTextComponent as TextComponentProxy).tbb : theTextComponent);
            }
        }

        protected void OnUserQuery(UserQueryEventArgs userQueryEventArgs)
        {
            if (UserQuery != null)
            {
                UserQuery(this, userQueryEventArgs);
            }
        }

        /// <summary>
        /// Builds the text around the bad word for the query box. pre runs back to just after the
        /// last end-of-sentence mark or line break. post runs forward up to the first '!', '?' or
        /// '.', which is kept, or up to a line break, which is left out. Each side takes at most
        /// maximumContextualWords boundary pieces. preEnd and postStart are the absolute start and
        /// end of the bad word.
        /// </summary>
        protected virtual String[] GenerateSentenceParts(int preEnd, int postStart)
        {
            String full = theTextComponent.Text;
            wordIt.SetText(full);
            String pre = "";
            String post = "";
            int wordsBack = 0;

            int mainSearchPosition = preEnd;
            int mainEnd = mainSearchPosition;
            String subString;
            char[] endOfSentence = new char[5] { '!', '?', '.', '\r', '\n' };
            int halteSentence = -1;//the position of LAST end of sentence or new line
            int foundEOS;
            bool foundSentenceStart = false; //indicates whether found start of sentence
            // Steps back one boundary piece per pass. The first pass adds nothing, because the
            // piece between mainSearchPosition and mainEnd is still empty.
            while (wordsBack < maximumContextualWords && mainSearchPosition >= 0)
            {
                if (mainSearchPosition < mainEnd) //it will be false to begin with if word is at start of text
                {
                    subString = full.Substring(mainSearchPosition, mainEnd - mainSearchPosition);
                    for (int j = 0; j < endOfSentence.Length; j++)
                    {
                        // Across the five marks the largest index wins, so the kept text starts
                        // after the mark nearest the bad word.
                        if ((foundEOS = subString.LastIndexOf(endOfSentence[j])) > halteSentence)
                        {
                            halteSentence = foundEOS;
                            foundSentenceStart = true;
                        }
                    }

                    if (halteSentence >= -1)
                    {
                        // With no mark found, halteSentence is -1 and the whole piece is kept.
                        // Otherwise the mark itself is dropped and only what follows it is kept.
                        subString = subString.Substring(halteSentence + 1);
                    }

                    pre = subString + pre;
                    ++wordsBack;

                    if (foundSentenceStart)
                    {
                        break;
                    }
                }
                mainEnd = mainSearchPosition;
                if (mainSearchPosition <= 0)
                {
                    break;
                }
                mainSearchPosition = wordIt.Preceding(mainSearchPosition);
            }

            int wordsForward = 0;
            mainSearchPosition = postStart;
            mainEnd = mainSearchPosition;
            int haltesentence = -1;

            //used to indicate whether the foudn the end of sentence or limit not searched all
            bool foundSentenceEnd = false;
            while (wordsForward < maximumContextualWords && mainSearchPosition <= wordIt.Last())
            {
                if (mainSearchPosition > mainEnd)
                {
                    subString = full.Substring(mainEnd, mainSearchPosition - mainEnd);
                    for (int j = 0; j < endOfSentence.Length; j++)
                    {
                        // Across the marks the smallest index wins, so the mark nearest the bad
                        // word ends the sentence.
                        if ((foundEOS = subString.IndexOf(endOfSentence[j])) < haltesentence || haltesentence == -1)
                        {
                            if (foundEOS > -1)
                            {
                                haltesentence = foundEOS;
                                foundSentenceEnd = true;
                            }
                        }
                    }

                    if (haltesentence > -1)
                    {
                        // A line break ends the sentence but is not shown, so the decrement drops
                        // it. '.', '!' and '?' stay in through the Substring below.
                        if (subString[haltesentence] == '\r' || subString[haltesentence] == '\n')
                        {
                            haltesentence--;
                        }
                        if (haltesentence >= -1) /*if it is -1, only line breaks are in */
                        {
                            subString = subString.Substring(0, haltesentence + 1);
                        }
                    }

                    post = post + subString;
                    wordsForward++;
                    if (foundSentenceEnd)
                    {
                        break;
                    }
                }
                mainEnd = mainSearchPosition;
                if (mainSearchPosition >= wordIt.Last())
                {
                    break;
                }
                mainSearchPosition = wordIt.Following(mainSearchPosition);
            }

            return new String[2] { pre, post };
        }

        /// <summary>
        /// Add stays off unless a valid user dictionary is set.
        /// </summary>
        private void SetButtonState(bool errorIsDuplicateWordOrCapitalization)
        {
            if (errorIsDuplicateWordOrCapitalization)
            {
                DialogView.IgnoreAllButtonEnabled = false;
                DialogView.ChangeAllButtonEnabled = false;
                DialogView.AddButtonEnabled = false;
            }
            else
            {
                DialogView.IgnoreAllButtonEnabled = true;
                DialogView.ChangeAllButtonEnabled = true;
                DialogView.AddButtonEnabled = ShouldEnableAddButton();
            }
        }
		///<summary>
		///Finishes up when the text has finished being
		///checked and resets text fields etc.
		///</summary>
		///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
		///</remarks>
		protected virtual void ProceedFromEnd()
        {
            int textLength = 0;
            textLength = theTextComponent.Text.Length;

            // The undo buffer is emptied at every range end, so Undo reaches back only within the
            // current pass.
            this.UndoManager.Reset();

            // Have we finished a selection?
            bool fromPositionIsLongerThanToPosition = (toPosition - fromPosition) >= textLength;

            if (checkingSelection && !fromPositionIsLongerThanToPosition)
            {
                if(DialogView.ShowMessageBox(
                    CultureText.Get(finishedCheckingSelectionPopUpText, guiLanguage), 
                    CultureText.Get(finishedCheckingSelectionPopUpTitle, guiLanguage), 
                    MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Question) == DialogResult.Yes){
                    // Worked case: text length 100, selection 10..30, answer Yes. The rest is
                    // checked from 30 to the end and a later Wrap covers 0..10. After the swap, to
                    // - from is negative and checkingSelection is false, so the next range end
                    // goes to Wrap rather than back here.
                    int temp = fromPosition;
                    MoveCaretToWordEnd();
                    fromPosition = toPosition;
                    toPosition = temp;
                    subFromPosition = fromPosition;
                    subToPosition = textLength;
                    // Clamped so the sub-range is never reversed when the selection reached the
                    // end of the text.
                    if (subFromPosition > subToPosition)
                    {
                        subFromPosition = subToPosition;
                    }

					wrapped = false;
					checkingSelection  =false;
					theTextComponent.CaretPosition=fromPosition;
                    try
                    {
                        CheckSubRange();

                        Resume();
                    }
                    catch (ArgumentOutOfRangeException aore)
                    {
                        System.Console.WriteLine("Argument out of range exception occured in RapidSpellGUI.ProceedFromEnd() " + aore);
                        End();
                    }
                }
                else
                {
                    // Declining the rest ends the run without the completion box. The caller's
                    // setting is put back afterwards for the next run.
                    bool tempShowMessageBox = showMessageBoxAtEnd;
                    showMessageBoxAtEnd = false;
                        
                    End();
                    
                    showMessageBoxAtEnd = tempShowMessageBox;
                    return;
                    
                }
            }
            else if (!wrapped && !fromPositionIsLongerThanToPosition){
        				// The text from 0 up to where this pass started has not been checked yet.
        				Wrap();
				}else{
				    End();
				}
        }

        void CheckSubRange()
        {
            // Text before the sub-range is passed as optional context. The flag is true only when
            // the sub-text starts at the very beginning of the text.
            CheckerEngine.SetOptionalContext((subFromPosition == 0 ? "" : theTextComponent.Text.Substring(0, subFromPosition)), null);
            CheckerEngine.Check(theTextComponent.Text.Substring(subFromPosition, subToPosition-subFromPosition), (subFromPosition == 0));
        }

        /// <summary>
        /// Checks the text before the starting point.
        /// </summary>
        protected virtual void Wrap()
        {
            // Set before checking, so any path back into ProceedFromEnd from this pass ends the
            // run instead of wrapping again.
            wrapped = true;
            subFromPosition = 0;
            // Wrap covers 0 up to toPosition: the caret word where the first pass started, or the
            // selection start after a swap.
            subToPosition = toPosition;
            try
            {
                CheckSubRange();
            }
            catch (ArgumentOutOfRangeException aore)
            {
                System.Console.WriteLine("Argument out of range exception occurred in RapidSpellGUI.Wrap " + aore);
                End();
                return;
            }
            Resume();
        }

        /// <summary>
        /// Adds word to ignorelist
        /// </summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        protected virtual void IgnoreAll()
        {
            CheckerEngine.IgnoreAll(theBadWord.GetWord());
            if (WordIgnored != null)
            {
                Object tc = ((theTextComponent is SpellCheckableTextComponentWrapper) ? (theTextComponent as SpellCheckableTextComponentWrapper).InnerSpellCheckableTextComponent : theTextComponent);
                WordIgnored(this, new WordIgnoredEventArgs(true, theBadWord, tc, CheckerEngine.GetUndoableStatePoint()));
            }
            Resume();
        }

        /// <summary>
        /// Adds word to userdictionary
        /// </summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        protected virtual void AddWord()
        {
            CheckerEngine.AddWord(theBadWord.GetWord());
            if (WordAdded != null)
            {
                BadWord bw = theBadWord.Clone();
                bw.Shift(subFromPosition);

                WordAdded(this, new WordAddedEventArgs(bw, CheckerEngine.GetUndoableStatePoint(), theTextComponent));
            }
            Resume();
        }

        /// <summary>
        /// Finishes spellchecking
        /// </summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        protected virtual void End()
        {
            // messageBoxOpen keeps a second End, reached while the box is open, from showing
            // another box. Cancelled runs never show it.
            if (showMessageBoxAtEnd && cancelled == false && !messageBoxOpen)
            {
                messageBoxOpen = true;
                DialogView.ShowMessageBox(
                    CultureText.Get(checkCompletePopUpText, guiLanguage),
                    CultureText.Get(checkCompletePopUpTitle, guiLanguage), 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Asterisk);
                messageBoxOpen = false;
            }
			if(theTextComponent is TextComponentProxy){
				// Binding.WriteValue pushes the corrected text to the data sources bound to the
				// text box.
				foreach(Binding b in (theTextComponent as TextComponentProxy).tbb.DataBindings)
				{
					b.WriteValue();
				}
			}
			
			Remove();
		}

        /// <summary>
        /// Leaves the caret at toPosition with no selection. toPosition is clamped because changes
        /// can have shortened the text.
        /// </summary>
        void resetTextSelection()
        {

            int textLength = 0;
            textLength = theTextComponent.Text.Length;
            lock (theTextComponent)
            {
                if (toPosition > textLength)
                {
                    toPosition = textLength;
                }
                theTextComponent.CaretPosition = toPosition;
                theTextComponent.SelectionLength = 0;
                theTextComponent.HideSelection = oldHideSelection;
            }
        }

        bool preCheckThreadCancel = false;
        /// <summary>
        /// Disposes of gui and all its resources and resets controls
        /// </summary>
        ///<remarks>
		/// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
		///</remarks>
		public void Remove()
        {
            // Set first, so a background check still finishing does not go on to RSEndActivation.
            preCheckThreadCancel = true; //so we dont try make any more changes to the text from another thread 
            //after checking has finished

            //stop background process of finding suggestions so the form wont block
            if (suggestionFinder != null)
            {
                suggestionFinder.Stop();
            }

            // The current-thread test stops the thread joining itself when End is reached from
            // RunCheck's out-of-memory path.
            if (preCheckThread != null && preCheckThread.IsAlive && Thread.CurrentThread != preCheckThread)
            {
                preCheckThread.Abort();
                preCheckThread.Join();
            }

            if (theTextComponent != null)
            {
                // Sent to the UI thread because Remove can also be reached from the background
                // thread.
                DialogView.UIThreadInvoke(new NoArgsDelegate(resetTextSelection));
            }
            removeListeners();

            if (disposeAtEnd)
            {
                guiShowing = false;

                // A view that is already closing is neither hidden nor closed again, because
                // DialogView_Closing started that.
                if (!modalMode && !viewClosing)
                {
                    DialogView.Visible = false;
                }
                if (!viewClosing)
                {
                    Close();
                }

                // A modeless view is always disposed here; a modal one only with ModalAutoDispose.
                if (modalAutoDispose || !modalMode)
                {
                    Dispose();
                }
            }

            // SpellCheckFinished fires once per run; Check clears the flag.
            if (!firedFinishedEvent)
            {
                firedFinishedEvent = true;
                FireSpellCheckFinished();
            }
            


        }

        bool firedFinishedEvent = false;

        /// <summary>
        /// dispose the gui itself
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            UndoManager.Dispose();
            // Setting null detaches the option handlers.
            this.Options = null;
            suggestionFinder = null;
            theSpellChecker = null;
            modalOwner = null;
            base.Dispose(disposing);

        }
        protected bool guiShowing = false;

        private String dialogTitleText = "Spelling";
        private String resumeButtonText = "&Resume";
        private String checkingSpellingText = "Checking Document...";
        private String checkCompletePopUpTitle = "Spelling";
        private String checkCompletePopUpText = "The spelling check is complete.";
        private String finishedCheckingSelectionPopUpTitle = "Finished Checking Selection";
        private String finishedCheckingSelectionPopUpText = "Finished checking selection, would you like to check the rest of the text?";
        private String suggestionsKeyboardText = "Suggestions:";
        private String suggestionsLabelText = "Suggestions:";
        private String inDictionaryLabelText = "In Dictionary:";
        private String notInDictionaryLabelText = "Not In Dictionary:";
        private String noSuggestionsText = "No Suggestions.";
        private String findingSuggestionsLabelText = "Finding Suggestions...";
        private String findSuggestionsLabelText = "Find Suggestions?";
        private String ignoreButtonText = "&Ignore";
        private String ignoreAllButtonText = "Ignore &All";
        private String addButtonText = "A&dd";
        private String changeButtonText = "&Change";
        private String changeAllButtonText = "Chan&ge All";
        private String cancelButtonText = "Canc&el";
        private String removeDuplicateWordText = "Remove duplicate word";
        private String optionsButtonText = "Options";
        private String undoButtonText = "Undo";


        private bool warnDuplicates = true;

        ///<summary>
        ///Whether to show duplicate words as errors (eg. 'this is is an error').
        ///</summary>
        ///<remarks>
        /// Supported By: RapidSpell and AdvancedSpell
        ///</remarks>
        [Category("Behavior")]
        [Description("Whether to show duplicate words as errors (eg. 'this is is an error').")]
        public bool WarnDuplicates
        {
            get
            {
                return warnDuplicates;
            }
            set
            {
                warnDuplicates = value;
                CheckerEngine.WarnDuplicates = value;
            }
        }


        ///<summary>
        /// Returns/sets whether to check US/UK capitalized words ie. John is considered a suggestion for john
        ///</summary>
        ///<remarks>
        /// Supported By: AdvancedSpell and RapidSpell.
        ///</remarks>
        public bool IgnoreCapitalizedWords
        {
            set
            {
                CheckerEngine.SetIgnoreCapitalizedWords(value);
            }
            get
            {
                return CheckerEngine.GetIgnoreCapitalizedWords();
            }
        }

        /// <summary>
        /// Whether to ignore incorrect sentence capitalization.
        /// </summary>
        [Description("Whether to ignore incorrect sentence capitalization.")]
        [Category("Behavior")]
        public bool IgnoreIncorrectSentenceCapitalization
        {
            get {
                return CheckerEngine.IgnoreIncorrectSentenceCapitalization;
            }
            set
            {
                CheckerEngine.IgnoreIncorrectSentenceCapitalization = value;
            }
        }

        /// <summary>
        /// Whether the lower case i pronoun should be ignored in English.
        /// </summary>
        [Description("Whether to ignore incorrect sentence capitalization.")]
        [Category("Behavior")]
        public bool IgnoreInEnglishLowerCaseI
        {
            get
            {
                return CheckerEngine.IgnoreInEnglishLowerCaseI;
            }
            set
            {
                CheckerEngine.IgnoreInEnglishLowerCaseI = value;
            }
        }

        ///<summary>
        /// Whether to include user dictionary entries as suggestions
        ///</summary>
        ///<remarks>
        /// Supported By: AdvancedSpell and RapidSpell.
        ///</remarks>
        public bool IncludeUserDictionaryInSuggestions
        {
            set
            {
                CheckerEngine.SetIncludeUserDictionaryInSuggestions(value);
            }
            get
            {
                return CheckerEngine.GetIncludeUserDictionaryInSuggestions();
            }
        }

        /// <summary>
        /// Allows the range of suggestions to be set, for the whole range, or for the alphabetical vincinity, default is vincinity (better speed)
        /// </summary>
        ///<remarks>
        /// Supported By: AdvancedSpell and RapidSpell.
        ///</remarks>
        public int ConsiderationRange
        {
            set
            {
                CheckerEngine.SetConsiderationRange(value);
            }
            get
            {
                return CheckerEngine.GetConsiderationRange();
            }
        }
        /// <summary>
        /// Allows management of how suggestions are made, the two options are Phonetic/Hashing suggestions.  
        /// Hashing_suggestions will find more examples.
        /// </summary>
        public SuggestionsMethodType SuggestionsMethod
        {
            get
            {
                // Any value other than hashing reads back as PhoneticSuggestions.
                if (CheckerEngine.GetSuggestionsMethod() != RapidSpellChecker.HASHING_SUGGESTIONS)
                {
                    return SuggestionsMethodType.PhoneticSuggestions;
                }
				return SuggestionsMethodType.HashingSuggestions;
			}
			set
            {
                CheckerEngine.SetSuggestionsMethod(value == SuggestionsMethodType.HashingSuggestions ?
                    RapidSpellChecker.HASHING_SUGGESTIONS : RapidSpellChecker.PHONETIC_SUGGESTIONS);
            }
		}

        /// <summary>
        /// Allows you to set the User-Dictionary using the path to the file
        /// </summary>
        ///<remarks>
        /// Supported By: AdvancedSpell and RapidSpell.
        ///</remarks>
        public String UserDictionaryFile
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Null file name string passed to SetUserDictionaryFile(File userDictionaryFile) - ensure userDictionaryFile parameter is not null.");
                }
                CheckerEngine.SetUserDictionary(value);
                // Add is shown once the dictionary is valid, but enabled only while a pass is
                // active.
                if (CheckerEngine.userDictionary.IsValid())
                {
                    DialogView.AddButtonVisible = true;
                }
                if (active)
                {
                    DialogView.AddButtonEnabled = true;
                }
            }
        }

        /// <summary>
        /// Set the user dictionary using an object stream
        /// </summary>
        ///<remarks>
        /// Supported By: AdvancedSpell and RapidSpell.
        ///</remarks>
        public UserDictionary UserDictionary
        {   
            set{
                if (value == null)
                {
                    throw new ArgumentNullException("Null file name string passed to SetUserDictionary(UserDictionary userDictionary) - ensure userDictionary parameter is not null.");
                }
                CheckerEngine.SetUserDictionary(value);
                if (CheckerEngine.userDictionary.IsValid())
                {
                    DialogView.AddButtonVisible = true;
                }
                if (active)
                {
                    DialogView.AddButtonEnabled = true;
                }
            }
            get
            {
                return CheckerEngine.userDictionary;
            }
        }


        /// <summary>
        /// Sets whether to consider spaces and hyphens as differing spellings eg. 'some-thing' could be corrected to 'some thing'
        /// eg. some thing could be corrected to some-thing, and the hyphen will be separated like a regular character
        /// </summary>
        ///<remarks>
        /// Supported By: AdvancedSpell and RapidSpell.
        ///</remarks>
        public bool SeparateHyphenWords
        {
            set
            {
                CheckerEngine.SetSeparateHyphenWords(value);
                // Set in both places for the same reason as IgnoreXML; the getter reads wordIt.
                wordIt.SeparateHyphenWords = value;
            }
            get
            {
                return wordIt.SeparateHyphenWords;
            }
        }

        /// <summary>
        /// Sets whether to consider splitting the word in two when correcting it as well as 'join the two words (A and B) into AB or A-B'
        /// </summary>
        ///<remarks>
        /// Supported By: AdvancedSpell and RapidSpell.
        ///</remarks>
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

        private OperationScope _AllOperationScope = OperationScope.CurrentTextBox;

        ///<summary>
        ///Gets or sets the ICheckerEngine, so that the object model can be used directly.
        ///A RapidSpellChecker is created when none has been set.
        ///</summary>
        ///<remarks>
        /// Supported By: RapidSpell and AdvancedSpell.
        ///</remarks>
        public virtual ICheckerEngine CheckerEngine
        {
            get
            {
                if (theSpellChecker == null)
                {
                    theSpellChecker = new RapidSpellChecker();
                }
                return theSpellChecker;
            }

            set
            {
                // A null engine is ignored, so the getter keeps the previous one or creates a
                // RapidSpellChecker.
                if (value != null)
                {
                    theSpellChecker = value;
                }
            }
        }

        /// <summary>
        /// Works out the range for a new pass. With a selection, the range is the selection widened
        /// to whole words and checkingSelection is set. Without one, the range runs from the start
        /// of the caret's word to the end of the text. toPosition then equals fromPosition, so Wrap
        /// later covers what came before.
        /// </summary>
        void SetEnterState()
        {
            int from, to;
            // Read before the caret moves to the word start, so the original selection end decides
            // toPosition.
            int selEnd = theTextComponent.SelectionEnd;
            MoveCaretToWordStart();

            from = theTextComponent.SelectionStart;

            int selLen = theTextComponent.SelectionEnd - from;
            to = theTextComponent.Text.Length;

            this.fromPosition = from;

            if (selLen > 0)
            {
                toPosition = FindWordEnd(selEnd);
                subFromPosition = fromPosition;
                subToPosition = toPosition;
                checkingSelection = true;
            }else{
                toPosition = fromPosition;
                subFromPosition = this.fromPosition;
                subToPosition = to;
                checkingSelection = false;
                wrapped = false;
            }
            // Snapshot taken here, on the calling thread, for RunCheck on the background thread.
            textToCheck = theTextComponent.Text.Substring(subFromPosition, subToPosition - subFromPosition);
        }

        /// <summary>
        /// Runs on preCheckThread. The engine is locked for the check. The UI step is sent back
        /// with UIThreadInvoke only if Remove has not cancelled the run in the meantime.
        /// </summary>
        void RunCheck()
        {
			// Remove sets this flag and a later Check starts another thread, so it is cleared at
			// every run.
			preCheckThreadCancel=false;//if this runs more than once, need to reset this
            try{
                lock (CheckerEngine)
                {
                    CheckerEngine.Check(textToCheck, (subFromPosition == 0));                   
                }
                if (!preCheckThreadCancel)
                {
                    DialogView.UIThreadInvoke(new NoArgsDelegate(RSEndActivation));
                }
            }catch(InvalidOperationException){                
            }catch(ThreadAbortException){
                Thread.ResetAbort();//This prevents abort exception bubling up at the higher finishing level
            }catch(OutOfMemoryException oom){
                DialogView.ShowMessageBox("Sorry, there isn't enough memory to proceed and the spell checker must close.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.Console.Error.WriteLine("Ran out of memory in RapidSpellGUI; " + oom.Message+"\n"+oom.StackTrace);
                showMessageBoxAtEnd = false;
                End();
            }
        }

		bool preCheckCompleted = false;

		/// <summary>
		/// The action buttons stay off until the background check reaches RSEndActivation. active
		/// is set first, so the Ignore button acts as Ignore again rather than as Resume.
		/// </summary>
		private void RSActivate()
        {
			active = true;
			DialogView.IgnoreButtonEnabled=false;
			DialogView.IgnoreAllButtonEnabled=false;
			DialogView.ChangeButtonEnabled=false;
			DialogView.ChangeAllButtonEnabled=false;
			DialogView.AddButtonEnabled=false;

            RSActivateStep2();
        }

        void RSActivateStep2()
        {
            // The label shows the checking text while the background check runs. RSEndActivation
            // puts the normal label back.
            DialogView.NotInDictionaryLabelText = CultureText.Get(checkingSpellingText, guiLanguage);

            //might as well (wont clear anything if already empty)
            this.UndoManager.Reset();

            try
            {
                preCheckThread = new Thread(RunCheck);
                preCheckThread.Name = "RSGUI:PreCheck Thread";
                preCheckThread.IsBackground = true;
                preCheckThread.Start();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("RapidSpellGUI Error: " + e);
            }
        }
			
		virtual protected bool ShouldEnableAddButton()
        {
            return CheckerEngine.userDictionary != null && CheckerEngine.userDictionary.IsValid();
        }

		/// <summary>
		/// Runs on the UI thread once the background check has finished.
		/// </summary>
		private void RSEndActivation()
        {		
			preCheckCompleted=true;
            DialogView.NotInDictionaryLabelText = CultureText.Get(notInDictionaryLabelText, guiLanguage);
            DialogView.IgnoreButtonEnabled=true;
			DialogView.ChangeButtonEnabled=true;
			DialogView.ChangeAllButtonEnabled=true;

            if (ShouldEnableAddButton())
            {
                DialogView.AddButtonEnabled = true;
            }

			DialogView.IgnoreAllButtonEnabled=true;
			DialogView.IgnoreButtonText = CultureText.Get(ignoreButtonText, guiLanguage);
			DialogView.SuggestionFinderCheckBoxEnabled = true;

            // With CurrentTextBox the ignore list is cleared at every pass. With
            // AllAssignedTextBoxes, every earlier Change All is replayed on this text, so those
            // corrections carry across text boxes.
            if (AllOperationScope == OperationScope.CurrentTextBox)
            {
                CheckerEngine.IgnoreList.Clear();
            }
            else
            {
                foreach (ChangeAllOperation o in changeAllOperations)
                {
                    ChangeAll(o.replacement, o.error, null);
                }
            }

            // Ready fires before Resume moves to the first bad word.
            if (Ready != null)
            {
                Ready(this, EventArgs.Empty);
            }
            Resume();

        }

		/// <summary>
		/// Runs when the user moves into the text to edit it. Change, the All buttons and Add go
		/// off, and Ignore becomes Resume. The next Ignore click recomputes the range from the new
		/// caret.
		/// </summary>
		private void RSDeactivate()
        {
			active = false;

			DialogView.ChangeButtonEnabled=false;
			DialogView.ChangeAllButtonEnabled=false;
			DialogView.AddButtonEnabled=false;
			DialogView.IgnoreAllButtonEnabled=false;
			DialogView.IgnoreButtonText = CultureText.Get(resumeButtonText, guiLanguage);
			// Collapses the highlight to its start.
			theTextComponent.Select(theTextComponent.SelectionStart,theTextComponent.SelectionStart);

            ResetTextComponents();
        }

        virtual protected void SetUITexts()
        {
            DialogView.Title = CultureText.Get(dialogTitleText, guiLanguage);
            DialogView.NotInDictionaryLabelText = CultureText.Get(notInDictionaryLabelText, guiLanguage);
            DialogView.IgnoreButtonText = CultureText.Get(ignoreButtonText, guiLanguage);
            DialogView.IgnoreAllButtonText = CultureText.Get(ignoreAllButtonText, guiLanguage);
            DialogView.AddButtonText = CultureText.Get(addButtonText, guiLanguage);
            DialogView.SuggestionsLabelText = CultureText.Get(suggestionsLabelText, guiLanguage);
            DialogView.ChangeButtonText = CultureText.Get(changeButtonText, guiLanguage);
            DialogView.ChangeAllButtonText = CultureText.Get(changeAllButtonText, guiLanguage);
            DialogView.CancelButtonText = CultureText.Get(cancelButtonText, guiLanguage);
            DialogView.SuggestionFinderCheckBoxText = CultureText.Get(findSuggestionsLabelText, guiLanguage);
            DialogView.OptionsButtonText = CultureText.Get(optionsButtonText, guiLanguage);
            DialogView.UndoButtonText = CultureText.Get(undoButtonText, guiLanguage);
        }

        /// <summary>
        /// Handles the text component gaining focus.
        /// </summary>
        protected virtual void FocusGained(Object sender, EventArgs e)
        {
            //the user is editing the text, so checking is deactivated
			if(sender==(Object)theTextComponent){
				RSDeactivate();
			}
        }

        private void FireSpellCheckStarted()
        {
            if (SpellCheckStarted != null)
            {
                SpellCheckStarted(this, new SpellCheckEventArgs());
            }
        }

        private void FireSpellCheckFinished()
        {
            if (SpellCheckFinished != null)
            {
                SpellCheckFinished(this, new SpellCheckEventArgs(cancelled));
            }
        }
        /// <summary>
        /// Resets suggestions box and not in dict box
        /// </summary>
        private void ResetTextComponents()
        {
            DialogView.SetQuery("", "", "");
            DialogView.SuggestionsListClear();
        }

        protected virtual void SelectText(BadWord theBadWord)
        {
            theTextComponent.Select(theBadWord.GetStartPosition() + subFromPosition, theBadWord.GetEndPosition() + subFromPosition);
            theTextComponent.ScrollToCaret();
        }
        
        /// <summary>
        /// Changes the current bad word to the chosen correction
        /// </summary>
        /// <returns>The correction made</returns>
        protected virtual String MakeChange()
        {
            return MakeChange(false);
        }

        protected String MakeChange(bool inChangeAllProcess)
        {
            String newWord = GetChosenCorrection();
            return MakeChange(inChangeAllProcess, newWord, DialogView.SuggestionsListSelectedItem != null);
        }

        String GetChosenCorrection()
        {
            String newWord = DialogView.SuggestionsListSelectedItem;
            if (newWord != null)
            {
                //trim off NumberedWord-list number if user selected from there.
                if (NumberSuggestionList && newWord.Length > 3 && newWord.Substring(1, 2) == ". ")
                {
                    newWord = newWord.Substring(3);
                }
            }
            else
            {
                // Line breaks are removed because the query box can be multiline.
                newWord = DialogView.GetQueryCorrection().Replace("\n", "").Replace("\r", "");
            }
            return newWord;
        }

        protected virtual String MakeChange(bool inChangeAllProcess, String newWord, bool removeDuplicate)
        {
            int length = theBadWord.GetWord().Length;

            if (!IsWorkingWithTX())
            {

                // Removing a duplicate widens the selection one character to the left, so the
                // separator goes with the word. Example: in 'is is' the second word at 3..5
                // becomes 2..5, ' is', and replacing it with nothing leaves 'is'.
                if (removeDuplicate
                    && theBadWord.Reason == BadWord.REASON_DUPLICATE
                    && !inChangeAllProcess)
                {
                    newWord = "";
                    theBadWord.StartPosition -= 1;
                    theBadWord.Word = " " + theBadWord.Word;
                    theTextComponent.Select(theTextComponent.SelectionStart - 1, theTextComponent.SelectionStart + length);

                    //set the selection
                }
            }


            try
            {

                if (!IsWorkingWithTX())
                {
                    CheckerEngine.ChangeBadWord(newWord);
                    theTextComponent.SelectedText = newWord;
                }

                // Example: 'teh' to 'then' moves subToPosition one character further.
                subToPosition = subToPosition + newWord.Length - length;
                // Outside a selection, toPosition marks the wrap stop before the range, so changes
                // inside the range do not move it.
                if (checkingSelection)
                {
                    toPosition = toPosition + newWord.Length - length;
                }
            }
            catch (NoCurrentBadWordException e)
            {
                Console.WriteLine("NoCurrentBadWordException: " + e);
            }

            return newWord;
        }


        ///<summary>
		/// Handles query textbox enter when user has changed the text in the query
        ///Deselects the suggestions box
		///</summary>
		///<param name="sender">Object that fired the event</param>
		///<param name="e">EventArgs  from event</param>
		///<remarks>
		/// Supported By: AdvancedSpell and RapidSpell.
		///</remarks>
		public virtual void DialogView_QueryTextBoxEnter(Object sender, EventArgs e)
        {
            DialogView.SuggestionsListDeselect();
        }

        ///<summary>
        /// Turns finding suggestions on or off as the user chose
        ///</summary>
        ///<param name="sender">Object that fired the event</param>
        ///<param name="e">EventArgs  from event</param>
        ///<remarks>
        /// Supported By: AdvancedSpell and RapidSpell.
        ///</remarks>
        public virtual void DialogView_UserNeedsSuggestionsChanged(Object sender, EventArgs e)
        {
            if (DialogView.SuggestionFinderCheckBoxChecked)
            {
                ActivateSuggestions();
            }
            else
            {
                DeactivateSuggestions();
            }
        }

        private void DeactivateSuggestions()
        {
            findSuggestions = false;
            DialogView.SuggestionsListEnabled = false;
            DialogView.SuggestionsLabelEnabled = false;
        }

        private void ActivateSuggestions()
        {
            findSuggestions = true;
            DialogView.SuggestionsListEnabled = true;
            DialogView.SuggestionsLabelEnabled = true;           

            // The finder starts only once the background check has finished and a pass is active;
            // otherwise Resume starts it.
            if (active && preCheckCompleted)
            {
                suggestionFinder.Start();
            }
        }

        ///<summary>
        ///Shows options in a dialog box and sets up the users search options accordingly.
        ///</summary>
        public virtual void  DialogView_OptionsButtonClick(Object sender, EventArgs e)
        {
            OptionsPresenter.CreateDialogViewOptions += DialogViewOptionsPresenter_CreateDialogViewOptions;
            OptionsPresenter.CreateDialogViewUserDictionaryEdit += DialogViewOptionsPresenter_CreateDialogViewUserDictionaryEdit;
            OptionsPresenter.CreateDialogViewUserDictionarySelect += DialogViewOptionsPresenter_CreateDialogViewUserDictionarySelect;

            optionsShowing = true;
            bool success = OptionsPresenter.Show(DialogView, Options);
            optionsShowing = false;
            OptionsPresenter.CreateDialogViewOptions -= DialogViewOptionsPresenter_CreateDialogViewOptions;
            OptionsPresenter.CreateDialogViewUserDictionaryEdit -= DialogViewOptionsPresenter_CreateDialogViewUserDictionaryEdit;
            OptionsPresenter.CreateDialogViewUserDictionarySelect -= DialogViewOptionsPresenter_CreateDialogViewUserDictionarySelect;

            if (success)
            {
                Options.Save();
            }
            if (recheckAfterOptions && guiShowing)
            {
                recheckAfterOptions = false;
                resetTextSelection();
                Check();
            }
        }

        /// <summary>
        /// While the options view is open, a recheck waits for it to close: Mono disables the
        /// forms behind a modal view, so the boxes after this one would be skipped as disabled.
        /// </summary>
        bool optionsShowing, recheckAfterOptions;

        void UserOptions_OptionsSaved(object sender, OptionsSavedEventArgs e)
        {
            // A re-check runs only while the dialog is showing. The selection is reset first so
            // Check starts from toPosition.
            if (e.TextRecheckRequired && guiShowing)
            {
                resetTextSelection();
                Check();

            }

        }

        void UserOptions_RecheckDocumentRequest(object sender, EventArgs e)
        {
            // A re-check queries every word again, so the ignore-once entries are dropped.
            if (ignoreOnceBadWords != null)
            {
                ignoreOnceBadWords.Clear();
            }

            if (RecheckDocumentRequest != null)
            {
                RecheckDocumentRequest(this, EventArgs.Empty);
            }

            if (optionsShowing)
            {
                recheckAfterOptions = true;
            }
            else if (guiShowing)
            {
                resetTextSelection();
                Check();
            }

        }

        UndoManager undoManager;
        UndoManager UndoManager
        {
            get
            {
                if (undoManager == null)
                {
                    undoManager = new UndoManager();
                    // The Undo button's enabled state follows the buffer.
                    undoManager.BufferAddedTo += new EventHandler(undoManager_BufferAddedTo);
                    undoManager.BufferEmptied += new EventHandler(undoManager_BufferEmptied);
                }
                return undoManager;
            }
        }

        void undoManager_BufferEmptied(object sender, EventArgs e)
        {
            DialogView.UndoButtonEnabled = false;
        }

        void undoManager_BufferAddedTo(object sender, EventArgs e)
        {
            DialogView.UndoButtonEnabled = true;
        }

        public virtual void Undo()
        {
            // Nothing happens when the buffer is empty. Each case reverts the engine state,
            // restores the text, and calls Resume to query again.
            UndoableOperation stackOldestOp = UndoManager.Pop();
            if (stackOldestOp != null)
            {
                switch (stackOldestOp.OperationType)
                {
                    case UndoableOperation.Operation.Ignore:
                        {
                            CheckerEngine.RevertToUndoableStatePoint(stackOldestOp.SourceEvent.UndoableState);

                            // Both the entry and the event hold absolute positions, because Ignore
                            // shifted them.
                            UnignoreBadWord(new BadWord(stackOldestOp.SourceEvent.BadWord.Word, stackOldestOp.SourceEvent.BadWord.StartPosition, stackOldestOp.SourceEvent.BadWord.EndPosition), ignoreOnceBadWords);

                            Resume();
                            
                            break;
                        }
                    case UndoableOperation.Operation.IgnoreAll:
                        {
                            CheckerEngine.RevertToUndoableStatePoint(stackOldestOp.SourceEvent.UndoableState);
                            CheckerEngine.IgnoreList.Remove(stackOldestOp.SourceEvent.BadWord.Word);

                            Resume();
                            
                            break;
                        }
                    case UndoableOperation.Operation.Change:
                        {
                            WordChangedEventArgs badwordChange = stackOldestOp.SourceEvent as WordChangedEventArgs;
                            CheckerEngine.RevertToUndoableStatePoint(stackOldestOp.SourceEvent.UndoableState);
                            // The engine works in sub-text offsets, so the absolute positions
                            // stored in the event are reduced by subFromPosition.
                            CheckerEngine.ChangeBadWord(new BadWord(badwordChange.Replacement,
                                stackOldestOp.SourceEvent.BadWord.StartPosition - subFromPosition,
                                stackOldestOp.SourceEvent.BadWord.StartPosition + badwordChange.Replacement.Length - subFromPosition),
                                stackOldestOp.SourceEvent.BadWord.Word);
                            
                            //reduce undoable state to revert text corrupted by restore above
                            CheckerEngine.RevertToUndoableStatePoint(stackOldestOp.SourceEvent.UndoableState);

                            // The replacement now runs from StartPosition for its own length.
                            // Example: 'helo' at 10..14 changed to 'hello' gives an end of 14 - (4
                            // - 5) = 15, which selects the five replaced characters.
                            theTextComponent.Select(stackOldestOp.SourceEvent.BadWord.StartPosition,
                                stackOldestOp.SourceEvent.BadWord.EndPosition -
                                    (stackOldestOp.SourceEvent.BadWord.Word.Length - badwordChange.Replacement.Length));
                            theTextComponent.SelectedText = stackOldestOp.SourceEvent.BadWord.Word;

                            Resume();
                            
                            break;
                        }
                    case UndoableOperation.Operation.ChangeAll:
                        {
                            WordChangedEventArgs badwordChange = stackOldestOp.SourceEvent as WordChangedEventArgs;
                            ArrayList changeIndicesInSubText = badwordChange.ChangeIndices;
                            // The word the user changed directly is not among ChangeIndices, so it
                            // is added here. Its absolute StartPosition is turned back into a
                            // sub-text offset to match the others.
                            changeIndicesInSubText.Add(stackOldestOp.SourceEvent.BadWord.StartPosition - subFromPosition);
                            changeIndicesInSubText.Sort();
                            // Indices are sorted and restored from the highest down, so each
                            // replacement changes the text only after the positions still waiting
                            // to be restored. Going upward would shift every later index by the
                            // length difference of the replacement.
                            for (int i = changeIndicesInSubText.Count - 1; i >= 0; --i)
                            {
                                //change parts of list before the sub-text after
                                if ((int)changeIndicesInSubText[i] >= 0)
                                {
                                    CheckerEngine.ChangeBadWord(new BadWord(badwordChange.Replacement,
                                        (int)changeIndicesInSubText[i],
                                        (int)changeIndicesInSubText[i] + badwordChange.Replacement.Length),
                                        stackOldestOp.SourceEvent.BadWord.Word);
                                }

                                //but do in-place changes
                                int extraAdjustment = 0;
                                // Changes made before the checked sub-text are stored as negative
                                // offsets from the subFromPosition of that time. Each of those
                                // changes also moved subFromPosition by its length difference, so
                                // the total WrappedChangeDelta is taken back off. Example:
                                // subFromPosition 20 and 'teh' at 5 changed to 'then' give index
                                // -15 and subFromPosition 21. Undo then selects -15 + 21 - 1 = 5.
                                if ((int)changeIndicesInSubText[i] < 0)
                                {
                                    //the 'wrapped changes' are stored in the list as negative indices,
                                    //so 0 -banana (find 'and' and change to 'banana' which happens before 'and')
                                    //would be -0 which in turn is 0 (so we get the change then)
                                    //so its inserted into list as negative, and we then wrap it as positve
                                    extraAdjustment = badwordChange.WrappedChangeDelta;
                                }
                                else
                                {
                                    extraAdjustment = 0;
                                }

                                theTextComponent.Select(
                                    (int)changeIndicesInSubText[i] + subFromPosition - (extraAdjustment),
                                    (int)changeIndicesInSubText[i] + subFromPosition - (extraAdjustment) + badwordChange.Replacement.Length);
                                theTextComponent.SelectedText = stackOldestOp.SourceEvent.BadWord.Word;
                            }
                            CheckerEngine.RevertToUndoableStatePoint(stackOldestOp.SourceEvent.UndoableState);

                            // Wrapped replacements had pushed the range bounds along by
                            // WrappedChangeDelta. With the original words back in place, the
                            // bounds move back by the same amount.
                            subFromPosition -= badwordChange.WrappedChangeDelta;
                            subToPosition -= badwordChange.WrappedChangeDelta;
                            toPosition -= badwordChange.WrappedChangeDelta;
                            Resume();
                            break;
                        }
                    case UndoableOperation.Operation.Add:
                        {
                            CheckerEngine.RevertToUndoableStatePoint(stackOldestOp.SourceEvent.UndoableState);
                            // Undoing Add takes the word off the ignore list and out of the user
                            // dictionary.
                            CheckerEngine.IgnoreList.Remove(stackOldestOp.SourceEvent.BadWord.Word);
                            //remove word from dictionary
                            if (CheckerEngine.userDictionary != null)
                            {
                                CheckerEngine.userDictionary.RemoveWord(stackOldestOp.SourceEvent.BadWord.Word);
                            }
                            Resume();
                            break;
                        }
                }
                // Undone fires after the text and the engine are restored and the next word is
                // queried.
                OnUndone(new UndoEventArgs(stackOldestOp));
            }
        }

        protected virtual void OnUndone(UndoEventArgs e)
        {
            if (Undone != null)
            {
                Undone(this, e);
            }
        }

        public virtual void DialogView_UndoButtonClick(Object sender, EventArgs e)
        {
            Undo();
        }

        protected internal virtual void DialogViewOptionsPresenter_CreateDialogViewOptions(Object s, CreateDialogViewOptionsEventArgs ev)
        {
            if (CreateDialogViewOptions != null)
            {
                CreateDialogViewOptions(this, ev);
            }
        }

        protected internal virtual void DialogViewOptionsPresenter_CreateDialogViewUserDictionaryEdit(Object sender, CreateDialogViewUserDictionaryEditEventArgs e)
        {
            if (CreateDialogViewUserDictionaryEdit != null)
            {
                CreateDialogViewUserDictionaryEdit(this, e);
            }
        }
        

        protected internal virtual void DialogViewOptionsPresenter_CreateDialogViewUserDictionarySelect(Object sender, CreateDialogViewUserDictionarySelectEventArgs e)
        {
            if (CreateDialogViewUserDictionarySelect != null)
            {
                CreateDialogViewUserDictionarySelect(this, e);
            }
        }

		///<summary>
		/// Called on load of the GUI to perform setup actions.
		///</summary>
        ///<param name="s">Object that fired the event</param>
        ///<param name="e">EventArgs  from event</param>
		///<remarks>
		/// Supported By: AdvancedSpell and RapidSpell.
		///</remarks>
        public virtual void DialogView_Load(Object s, EventArgs e)
        {
            FormLoaded(s, e);
            if (Load != null)
            {
                Load(this, e);
            }
        }

		///<summary>
		/// Handles ignore button
		///</summary>
		///<param name="s">Object that fired the event</param>
		///<param name="e">EventArgs  from event</param>
		///<remarks>
		/// Supported By: AdvancedSpell and RapidSpell.
		///</remarks>
        public virtual void DialogView_IgnoreButtonClick(Object s, EventArgs e)
        {
            if (active)
            {
                Ignore();
            }
            else
            {
                // While inactive after the user edited the text, this button acts as Resume and
                // recomputes the range from the caret.
                SetEnterState();
                RSActivate();
            }
        }

		///<summary>
		/// Handles ignore all button
		///</summary>
		///<param name="s">Object that fired the event</param>
		///<param name="e">EventArgs  from event</param>
		///<remarks>
		/// Supported By: AdvancedSpell and RapidSpell.
		///</remarks>
        public virtual void DialogView_IgnoreAllButtonClick(Object s, EventArgs e)
        {
            IgnoreAll();
        }

		///<summary>
		/// Handles add word button
		///</summary>
		///<param name="sender">Object that fired the event</param>
		///<param name="e">EventArgs  from event</param>
		///<remarks>
		/// Supported By: AdvancedSpell and RapidSpell.
		///</remarks>
        public virtual void DialogView_AddButtonClick(Object sender, EventArgs e)
        {
            AddWord();
        }

		///<summary>
		/// Handles change button click
		///</summary>
		///<param name="sender">Object that fired the event</param>
		///<param name="e">EventArgs  from event</param>
		///<remarks>
		/// Supported By: AdvancedSpell and RapidSpell.
		///</remarks>
        public virtual void DialogView_ChangeButtonClick(Object sender, EventArgs e)
        {
            ChangeWord();
        }

		///<summary>
		/// Handles 'Change All'
		///</summary>
		///<param name="sender">Object that fired the event</param>
		///<param name="e">EventArgs  from event</param>
		///<remarks>
		/// Supported By: AdvancedSpell and RapidSpell.
		///</remarks>
        public virtual void DialogView_ChangeAllButtonClick(Object sender, EventArgs e)
        {
            ChangeAll();
        }

		///<summary>
		/// Handles the cancel button
		///</summary>
		///<param name="sender">Object that fired the event</param>
		///<param name="e">EventArgs  from event</param>
		///<remarks>
		/// Supported By: AdvancedSpell and RapidSpell.
		///</remarks>
        public virtual void DialogView_CancelButtonClick(Object sender, EventArgs e)
        {
            cancelled = true;
            // Forced so the view closes even when DisposeAtEnd is false.
            disposeAtEnd = true;
            End();
        }

        /// <summary>
        /// Updates the dictionary status label for the text typed in the query box
        /// </summary>
        /// <param name="sender">Object that fired the event</param>
        /// <param name="e">EventArgs  from event</param>
        ///<remarks>
        /// Supported By: AdvancedSpell and RapidSpell.
        ///</remarks>
        public virtual void DialogView_QueryTextBoxTextChanged(Object sender, EventArgs e) 
		{
            
            // The label switches between in-dictionary and not-in-dictionary as the user types a
            // correction.
            if(CheckerEngine.LookUp(DialogView.GetQueryCorrection()))
                DialogView.NotInDictionaryLabelText = CultureText.Get(inDictionaryLabelText, guiLanguage);
			else
                DialogView.NotInDictionaryLabelText = CultureText.Get(notInDictionaryLabelText, guiLanguage);
		
            DialogView.SuggestionsListDeselect();
		}

		///<summary>
		/// Handles suggestion double click event to effect a change
		///</summary>
		///<param name="sender">Object that fired the event</param>
		///<param name="e">EventArgs  from event</param>
		///<remarks>
		/// Supported By: AdvancedSpell and RapidSpell.
		///</remarks>
		public virtual void DialogView_SuggestionsListDoubleClick(Object sender, EventArgs e)
        {
            OnSuggestionsDoubleClick(sender, e);
		}

        ///<summary>
        /// Ends the check when the dialog view is closing.
        ///</summary>
        ///<param name="sender">Object that fired the event</param>
        ///<param name="e">EventArgs  from event</param>
        ///<remarks>
        /// Supported By: AdvancedSpell and RapidSpell.
        ///</remarks>
        public virtual void DialogView_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // viewClosing stops Remove from hiding or closing the view again. cancelled suppresses
            // the completion box.
            viewClosing = true;
            guiShowing = false;
            cancelled = true;
            End();
        }


        /// <summary>
        /// Changes the current word to the chosen suggestion on the UI thread.
        /// </summary>
        /// <param name="s">Object that fired the event</param>
        /// <param name="e">EventArgs  from event</param>
        protected void OnSuggestionsDoubleClick(Object s, EventArgs e)
        {
           SuggestionDoubleClick();
        }

        private void SuggestionDoubleClick()
        {
            // ChangeWord is run through UIThreadInvoke.
            DialogView.UIThreadInvoke(new NoArgsDelegate(ChangeWord));
        }
    }

}
