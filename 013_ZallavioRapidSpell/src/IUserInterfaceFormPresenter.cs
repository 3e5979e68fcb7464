using System;

using System.ComponentModel;
using Zallavio.RapidSpell.FrameWorkSpecific;
using System.Collections;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.DialogViews;
using Zallavio.RapidSpell.Options;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{
    ///<remarks>
	/// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
	///</remarks>
	public interface IUserInterfaceFormPresenter
    {
        /// <summary>
        /// Reads the backing field without creating a view, so it can be called before DialogView
        /// is first read.
        /// </summary>
        bool IsDialogViewCreated();

        /// <summary>
        /// In RapidSpellGUIPresenter the getter creates the view on first read, raising
        /// CreateDialogView first and falling back to the Windows Forms view.
        /// </summary>
        IDialogView DialogView { get; set; }

        OptionsPresenter OptionsPresenter { get; set; }

        /// <summary>
        /// Setting a new instance moves the OptionsSaved and RecheckDocumentRequest handlers to it;
        /// null detaches them.
        /// </summary>
        UserOptions Options { get; set; }

        /// <summary>
        /// AllAssignedTextBoxes replays earlier Change All operations on each later text component.
        /// CurrentTextBox clears the ignore list at each pass.
        /// </summary>
        OperationScope AllOperationScope { get; set; }

        bool IsDisposed { get; }

        /// <summary>
        /// Disposes the view as well as the component.
        /// </summary>
        void Dispose();

        System.Drawing.Point Location { get; set;}
        
        void Close();

        string DialogTitleText { get; set; }

        string ResumeButtonText { get; set; }

        string CheckingSpellingText { get; set; }

        string CheckCompletePopUpTitle { get; set; }

        string CheckCompletePopUpText { get; set; }

        string FinishedCheckingSelectionPopUpTitle { get; set; }

        string FinishedCheckingSelectionPopUpText { get; set; }

        string SuggestionsKeyboardText { get; set; }

        string SuggestionsLabelText { get; set; }

        string InDictionaryLabelText { get; set; }

        string NotInDictionaryLabelText { get; set; }

        string NoSuggestionsText { get; set; }

        string OptionsButtonText { get; set; }

        string UndoButtonText { get; set; }

        string RemoveDuplicateWordText { get; set; }

        string FindingSuggestionsLabelText { get; set; }

        string FindSuggestionsLabelText { get; set; }

        string CancelButtonText { get; set; }

        string ChangeAllButtonText { get; set; }

        string ChangeButtonText { get; set; }

        string AddButtonText { get; set; }

        string IgnoreAllButtonText { get; set; }

        string IgnoreButtonText { get; set; }

        bool FindCapitalizedSuggestions { get; set; }

        bool NumberSuggestionList { get; set; }

        bool CheckFromStartOfText { get; set; }

        /// <summary>
        /// True after Cancel or after the view closes; a cancelled run shows no completion box.
        /// </summary>
        bool Cancelled { get; }

        bool ShowFinishedMessageBox { get; set; }

        bool ShowContextSentence { get; set; }

        bool ModalMode { get; set; }

        AdvancedTextBoundary TextBoundary { get; set; }

        /// <summary>
        /// With DisposeAtEnd false the view stays open after the run; Cancel sets it back to true.
        /// </summary>
        bool DisposeAtEnd { get; set; }

        bool ModalAutoDispose { get; set; }

        bool CheckCompoundWords { get; set; }

        bool IgnoreWordsWithDigits { get; set; }

        bool QueryTextBoxMultiline { get; set; }

        string DictFilePath { get; set; }

        LanguageType LanguageParser { get; set; }

        bool LookIntoHyphenatedText { get; set; }

        LanguageType GUILanguage { get; set; }

        bool IgnoreXML { get; set; }

        ICheckerEngine CheckerEngine { get; set; }

        bool WarnDuplicates { get; set; }

        int MaximumContextualWords { get; set; }

        SuggestionsMethodType SuggestionsMethod { get; set; }

        object ModalOwner { get; set; }
        
        /// <summary>
        /// Write-only. Null throws ArgumentNullException, and a valid dictionary makes the Add
        /// button visible.
        /// </summary>
        string UserDictionaryFile { set; }

        UserDictionary UserDictionary { get; set; }

        bool IncludeUserDictionaryInSuggestions { get; set; }

        bool IgnoreCapitalizedWords { get; set; }

        bool IgnoreIncorrectSentenceCapitalization { get; set; }

        bool IgnoreInEnglishLowerCaseI { get; set; }

        int ConsiderationRange { get; set; }

        bool SeparateHyphenWords { get; set; }

        bool SuggestSplitWords { get; set; }

        /// <summary>
        /// Needs a text component set beforehand, otherwise NoTextComponentException is thrown.
        /// </summary>
        void Check();

        /// <summary>
        /// A missing component surfaces as ArgumentNullException.
        /// </summary>
        void Check(System.Windows.Forms.TextBoxBase textComponent);

        void Check(ISpellCheckableTextComponent textComponent);


        void SetTextComponentToCheck(System.Windows.Forms.TextBoxBase textComponent);
        void SetTextComponentToCheck(ISpellCheckableTextComponent textComponent);
         
        void DialogView_QueryTextBoxEnter(object sender, System.EventArgs e);
        void DialogView_UserNeedsSuggestionsChanged(object sender, System.EventArgs e);

        void DialogView_OptionsButtonClick(object sender, System.EventArgs e);

        void DialogView_UndoButtonClick(object sender, System.EventArgs e);

        void DialogView_Load(Object sender, System.EventArgs e);

        /// <summary>
        /// While checking is inactive after the user edited the text, this restarts checking from
        /// the caret instead of ignoring.
        /// </summary>
        void DialogView_IgnoreButtonClick(object sender, System.EventArgs e);

        void DialogView_IgnoreAllButtonClick(object sender, System.EventArgs e);

        void DialogView_AddButtonClick(object sender, System.EventArgs e);

        void DialogView_ChangeButtonClick(object sender, System.EventArgs e);

        void DialogView_ChangeAllButtonClick(object sender, System.EventArgs e);

        void DialogView_CancelButtonClick(object sender, System.EventArgs e);

        void DialogView_QueryTextBoxTextChanged(object sender, EventArgs e);

        void DialogView_SuggestionsListDoubleClick(object sender, EventArgs e);

        /// <summary>
        /// Marks the run cancelled and ends it without the completion box.
        /// </summary>
        void DialogView_Closing(object sender, System.ComponentModel.CancelEventArgs e);


        ///<summary>
        ///Fires when the text component has loaded and will be checked.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        event EventHandler Load;
        ///<summary>
        /// Fires when the spell check begins the run (ie when CheckSpelling() or Check() is first called() )
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, JIT form, and RapidSpell Settings.
        ///</remarks>
        event RapidSpellGUIPresenter.SpellCheckEventHandler SpellCheckStarted;
        ///<summary>
        /// Fires when the spell check completes the run (ie when text has been checked).
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, JIT form, and RapidSpell Settings.
        ///</remarks>
        event RapidSpellGUIPresenter.SpellCheckEventHandler SpellCheckFinished;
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
        event WordIgnoredEventHandler WordIgnored;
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
        event WordChangedEventHandler WordChanged;
        ///<summary>
        /// Fires when an 'add word' request has been processed.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        event WordAddedEventHandler WordAdded;
        ///<summary>
        /// Fires when the text is about to be altered via changeword or changeall.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        event WordChangedEventHandler WordChanging;
        ///<summary>
        /// Fires when a custom provider is needed for the dialog view,  otherwise the default windows forms view is used.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        event CreateDialogViewEventHandler CreateDialogView;
        ///<summary>
        /// Fires when a custom provider is needed for the dialog view for options,  otherwise the default windows forms view is used.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        event CreateDialogViewOptionsEventHandler CreateDialogViewOptions;
        ///<summary>
        /// Fires when a custom provider is needed for the dialog view for the user dictionary edit form,  otherwise the default windows forms view is used.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        event CreateDialogViewUserDictionaryEditEventHandler CreateDialogViewUserDictionaryEdit;
        ///<summary>
        /// Fires when a custom provider is needed for the dialog view for the user dictionary select form,  otherwise the default windows forms view is used.
        ///</summary>
        ///<remarks>
        /// Supported By: Basic Spell Check Form, Lite Spell Check Form, Modal Spell Check Form, and JIT form.
        ///</remarks>
        event CreateDialogViewUserDictionarySelectEventHandler CreateDialogViewUserDictionarySelect;

        /// <summary>
        /// Fired when the options ask for the text to be checked again.
        /// </summary>
        event EventHandler RecheckDocumentRequest;

        /// <summary>
        /// Fired when the dialog is ready for the user.
        /// </summary>
        event EventHandler Ready;

        /// <summary>
        /// Fired when an operation has been undone.
        /// </summary>
        event UndoEventHandler Undone;

        /// <summary>
        /// Fired when a bad word is shown to the user.
        /// </summary>
        event UserQueryEventHandler UserQuery;

        /// <summary>
        /// Closes the dialog view and stops listening to it.
        /// </summary>
        void Remove();

        /// <summary>
        /// Entries are compared with BadWord.Equals at absolute positions. The list may be null,
        /// and a recheck request clears it.
        /// </summary>
        void SetIgnoreOnceBadWords(ArrayList ignoreOnceBadWords);
    }
}
