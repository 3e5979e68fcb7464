/*
 * Runs the spelling options dialog and the user dictionary dialogs that open from it. Show raises
 * CreateDialogViewOptions so a handler can supply the view, and falls back to the Windows Forms
 * view if none is supplied. It wires the view's recheck and select-dictionary events and returns
 * whether anything changed. Selecting a dictionary opens a file-select dialog in multi-file mode,
 * or goes straight to the word editor otherwise. The editor works on a word list held in a field
 * that the add and remove handlers change, and the list is saved only on OK. Show resets the
 * changeMade flag, and any handler that alters settings sets it.
 */
using Zallavio.RapidSpell.DialogViews;
using System;
using System.Windows.Forms;
using Zallavio.RapidSpell.Event;
using System.Collections.Generic;

namespace Zallavio.RapidSpell.Options
{
	public class OptionsPresenter
	{
		/// <summary>
		/// The four visibility flags default to true, so every optional control is offered unless a
		/// caller turns it off.
		/// </summary>
		private bool showCheckAsYouTypeOption = true;
		private bool showOptionForMultipleUserDictionaries= true;
		private bool showUserDictionaryButton = true;
		private bool showFindSuggestionsOption = true;
		/// <summary>
		/// Show resets this flag. Show, the recheck handler, the dictionary-select handler and the
		/// word editor can each set it to true while the dialog is open, and none of them clears
		/// it.
		/// </summary>
		private bool changeMade;
		private UserOptions userOptions;
		/// <summary>
		/// Kept from Show so the dictionary-select dialog, opened later from an event, can use the
		/// same owner.
		/// </summary>
		private object modalOwner;
		private IDialogViewUserDictionaryEdit _IDialogViewUserDictionaryEdit;
		private IDialogViewUserDictionarySelect _IDialogViewUserDictionarySelect;
		

		#region Public Properties
		public bool ShowCheckAsYouTypeOption
		{
			get {return this.showCheckAsYouTypeOption;}
			set {this.showCheckAsYouTypeOption = value;}
		}
        
        public bool ShowUserDictionaryButton
        {
            get { return this.showUserDictionaryButton; }
            set { this.showUserDictionaryButton = value; }
        }

        public bool ShowFindSuggestionsOption
        {
            get { return this.showFindSuggestionsOption; }
            set { this.showFindSuggestionsOption = value; }
        }
        
        /// <summary>
        /// Controls whether the option for editing other user dictionary files (such as supplemental dictionaries) will be shown.
        /// This is useful if users want to be able to add another dictionary file at runtime.
        /// </summary>
        public bool ShowOptionForMultipleUserDictionaries
        {
            get { return this.showOptionForMultipleUserDictionaries; }
            set { this.showOptionForMultipleUserDictionaries = value; }
        }

        [System.ComponentModel.Description("Fired when a word is removed from user dictionary.")]
        public event WordRemovedEventHandler WordRemoved;
		#endregion

        #region Create view event wrappers

        /// <summary>
        /// Event that is triggered when a for user in an options dialog to change
        /// settings is created.
        /// </summary>
        public event CreateDialogViewOptionsEventHandler
            CreateDialogViewOptions;

            /// <summary>
        /// Event that is triggered when a for user in an options dialog to change
        /// the user dictionary is created.
        /// </summary>
        public event CreateDialogViewUserDictionaryEditEventHandler
            CreateDialogViewUserDictionaryEdit;

        /// <summary>
        /// Event that is triggered when a for user to select a user dictionary
        /// file to edit.
        /// </summary>
        public event CreateDialogViewUserDictionarySelectEventHandler
            CreateDialogViewUserDictionarySelect;

		#endregion

		#region Method - OnCreateDialogViewOptions
		///<summary>
		///Triggers the Event for the options form 
		///</summary>
		///<param name="ev">
		///The event data.
		///</param>
		protected virtual void OnCreateDialogViewOptions(
			CreateDialogViewOptionsEventArgs ev)
		{
			// Handlers are optional, and with none attached the caller keeps whatever view the
			// args already hold.
			if (CreateDialogViewOptions != null)
			{
				CreateDialogViewOptions(this, ev);
			}
		} 
		#endregion

		#region Method - Show()
		/// <summary>
		/// Shows the options dialog form, and returns a boolean indicating whether a change was made 
		/// </summary>
		/// <param name="modalOwner">The form that calls the options form, which is informed when it loses modality at the end</param>
		/// <param name="userOptions">The start options</param>
		/// <returns>True if a change was made.</returns>
		public virtual bool Show(object modalOwner, UserOptions userOptions)
		{
			this.modalOwner = modalOwner;
			this.userOptions = userOptions;
			// The args start with no view, so a handler can set NewView; a null view after the
			// event selects the default form.
			CreateDialogViewOptionsEventArgs args = new CreateDialogViewOptionsEventArgs(null, userOptions);
			// Reset before any view is created, so only changes made during this call count.
			this.changeMade = false;
			this.OnCreateDialogViewOptions(args);
			IDialogViewOptions dialogView = args.NewView;
			if (dialogView == null)
			{
				dialogView = new WindowsFormsOptions();
			}
			
			// The options come from the event args, not from the userOptions parameter, so the
			// view edits whatever options the args carry.
			dialogView.Options = args.Options;
			dialogView.RecheckDocumentRequest += new EventHandler(Options_RecheckDocumentRequest);
			dialogView.SelectUserDictionary += new EventHandler(Options_SelectUserDictionary);

            // The user dictionary button is hidden when there is no user dictionary or it is not
            // valid, even if ShowUserDictionaryButton is true.
            bool farShowUserDictionaryButton = ShowUserDictionaryButton;
            if (userOptions.UserDictionary == null || !userOptions.UserDictionary.IsValid())
                farShowUserDictionaryButton = false;

            // Both conditions are needed: OK with unchanged options leaves changeMade alone. The
            // flag may already be true from dictionary edits or recheck requests made while the
            // dialog was open.
            if (dialogView.ShowDialog(modalOwner, ShowCheckAsYouTypeOption, 
                ShowFindSuggestionsOption, farShowUserDictionaryButton) == DialogResult.OK
                &&  args.Options.OptionsHaveChanged())
				this.changeMade = true;
			// Removing a newly built delegate works because delegates compare equal by target and
			// method, so this detaches the handler added above.
			dialogView.RecheckDocumentRequest -= new EventHandler(Options_RecheckDocumentRequest);
			dialogView.SelectUserDictionary -= new EventHandler(Options_SelectUserDictionary);
			dialogView.Dispose();
			return this.changeMade;
		}

        /// <summary>
        /// Builds the select view the same way Show builds its view: raise the create event, then
        /// fall back to the Windows Forms view.
        /// </summary>
        private void Options_SelectUserDictionary(object sender, EventArgs e) {
            CreateDialogViewUserDictionarySelectEventArgs args = new CreateDialogViewUserDictionarySelectEventArgs(null);
            this.OnCreateDialogViewUserDictionarySelect(args);
            _IDialogViewUserDictionarySelect = args.NewView;
            if (_IDialogViewUserDictionarySelect == null)
            {
                _IDialogViewUserDictionarySelect =
                    new WindowsFormsUserDictionarySelect();
            }

            _IDialogViewUserDictionarySelect.AddFile += dialogView_AddFile;
            _IDialogViewUserDictionarySelect.RemoveFile += dialogView_RemoveFile;
            _IDialogViewUserDictionarySelect.EditFile += dialogView_EditFile;

            List<string> fileList;

            // The file list is filled only in multi-file mode, which needs both the flag and a
            // MultiFileUserDictionary.
            if (this.ShowOptionForMultipleUserDictionaries && this.userOptions.UserDictionary is MultiFileUserDictionary)
                fileList = ((MultiFileUserDictionary)this.userOptions.UserDictionary).GetFileNames();
            else
                fileList = new List<string>();

            // In single-dictionary mode the select dialog is never shown; the null args make
            // dialogView_EditFile open the editor with no file, which edits
            // UserOptions.UserDictionary directly.
            if (!this.ShowOptionForMultipleUserDictionaries || !(this.userOptions.UserDictionary is MultiFileUserDictionary)){
                this.dialogView_EditFile(this, null);
                return;
            }
            else{
                // The dictionary's current default file is passed in so the view can show it as
                // the starting default.
                if (_IDialogViewUserDictionarySelect.ShowDialog(this.modalOwner, fileList, ((MultiFileUserDictionary)this.userOptions.UserDictionary).defaultUserDictionary.dictFile) == DialogResult.OK)
                {
                    this.changeMade = true;
                    // On OK in multi-file mode, listeners are told the dictionary content changed.
                    // The editor does not request a document recheck in this mode, so this
                    // notification stands in for it.
                    this.userOptions.OnUserDictionaryContentChanged();
                    if (this.ShowOptionForMultipleUserDictionaries && this.userOptions.UserDictionary is MultiFileUserDictionary)
                        this.userOptions.SetDefaultUserDictionaryFile((string)_IDialogViewUserDictionarySelect.DefaultUserDictionaryItem);
                }
            }
            _IDialogViewUserDictionarySelect.AddFile -= dialogView_AddFile;
            _IDialogViewUserDictionarySelect.RemoveFile -= dialogView_RemoveFile;
            _IDialogViewUserDictionarySelect.Dispose();
        }

        private void dialogView_RemoveWord(object s, UserDictionaryEditEventArgs e)
        {
            // The editor's removal goes into the shared list. ArrayList.Remove does nothing if the
            // word is absent, yet WordRemoved is still raised.
            this.userDictionaryContents.Remove(e.Word);
            if (WordRemoved != null)
                WordRemoved(this, new WordRemovedEventArgs(e.Word));
        }

		private void dialogView_AddWord(object s, UserDictionaryEditEventArgs e)
		{
            // Empty words and duplicates are ignored. New words are inserted at index 0, so the
            // most recent addition comes first in the list.
            if (e.Word.Length > 0 && !this.userDictionaryContents.Contains(e.Word))
			    this.userDictionaryContents.Insert(0,e.Word);
		}

        private void dialogView_AddFile(object s, UserDictionaryFormEventArgs e)
        {
            ((MultiFileUserDictionary)this.userOptions.UserDictionary).AddFile(e.File);
            // Each file is registered both on the live dictionary and in the options' supplemental
            // file list, so the two stay in step.
            this.userOptions.SupplementalUserDictionaryFiles.Add(e.File);
        }

        private void dialogView_RemoveFile(object s, UserDictionaryFormEventArgs e)
        {
            ((MultiFileUserDictionary)this.userOptions.UserDictionary).RemoveFile(e.File);
            this.userOptions.SupplementalUserDictionaryFiles.Remove(e.File);
            // The options list may hold the name in plain form or with a leading asterisk, and
            // both forms are removed.
            this.userOptions.SupplementalUserDictionaryFiles.Remove("*" + e.File);
        }
        
        private void dialogView_EditFile(object s, UserDictionaryFormEventArgs e)
        {
            // The select view passes the chosen file, while the single-dictionary path passes null
            // args, which map to a null file.
            if (e != null)
            {
                this.ShowEditUserDictionaryFile(e.File);
                return;
            }

            this.ShowEditUserDictionaryFile(null);
        }

        /// <summary>
        /// Holds the words of the dictionary being edited. ShowEditUserDictionaryFile recreates it
        /// each time, and dialogView_AddWord and dialogView_RemoveWord change it while the edit
        /// dialog is open.
        /// </summary>
        System.Collections.ArrayList userDictionaryContents;
        public void ShowEditUserDictionaryFile(string file){

            CreateDialogViewUserDictionaryEditEventArgs args = new CreateDialogViewUserDictionaryEditEventArgs(null);
            this.OnCreateDialogViewUserDictionaryEdit(args);
            _IDialogViewUserDictionaryEdit = args.NewView;
            if (_IDialogViewUserDictionaryEdit == null)
            {
                _IDialogViewUserDictionaryEdit =
                    new WindowsFormsUserDictionaryEdit();
            }

            _IDialogViewUserDictionaryEdit.AddWord += this.dialogView_AddWord;
            _IDialogViewUserDictionaryEdit.RemoveWord += this.dialogView_RemoveWord;

            this.userDictionaryContents = new System.Collections.ArrayList();
            
            UserDictionary userDictionary = null;
            if (this.ShowOptionForMultipleUserDictionaries && this.userOptions.UserDictionary is MultiFileUserDictionary)
            {
                // A file that is not yet part of the multi-file dictionary is added to it, so
                // editing an unknown file registers it.
                userDictionary = ((MultiFileUserDictionary)this.userOptions.UserDictionary).GetUserDictionary(file);
                if(userDictionary == null)
                    userDictionary = ((MultiFileUserDictionary)this.userOptions.UserDictionary).AddFile(file);
                
            }else{
                userDictionary = this.userOptions.UserDictionary;
            }
            
            // The dialog edits this in-memory copy, and the dictionary itself changes only through
            // SaveList on OK. Cancelling discards the edits.
            userDictionary.ReadAll(this.userDictionaryContents);

            // The select view is passed as the dialog's owner.
            if (_IDialogViewUserDictionaryEdit.ShowDialog(this._IDialogViewUserDictionarySelect, this.userDictionaryContents) == DialogResult.OK)
            {
                this.changeMade = true;
                userDictionary.SaveList(this.userDictionaryContents);

                // Only single-dictionary mode requests a recheck here; in multi-file mode the
                // select handler sends its content-changed notification after its own OK.
                if(!this.ShowOptionForMultipleUserDictionaries || !(this.userOptions.UserDictionary is MultiFileUserDictionary))
			        this.Options_RecheckDocumentRequest(this, EventArgs.Empty);
            }
            
			_IDialogViewUserDictionaryEdit.AddWord -= this.dialogView_AddWord;
			_IDialogViewUserDictionaryEdit.RemoveWord -= this.dialogView_RemoveWord;
			_IDialogViewUserDictionaryEdit.Dispose();
        }

        #region Events - OnCreateDialogViewUserDictionaryEdit
        /// <summary>
        /// Triggers <see cref="CreateDialogViewUserDictionaryEdit"/>.
        /// </summary>
        /// <param name="ev">args triggered by event.</param>
        protected virtual void OnCreateDialogViewUserDictionaryEdit(
            CreateDialogViewUserDictionaryEditEventArgs ev)
        {
            if (CreateDialogViewUserDictionaryEdit != null)
            {
                CreateDialogViewUserDictionaryEdit(this, ev);
            }
        } 
        #endregion

        #region Events - OnCreateDialogViewUserDictionarySelect
        /// <summary>
        /// Triggers <see cref="CreateDialogViewUserDictionarySelect"/> 
        /// </summary>
        /// <param name="ev">args triggered by event.</param>
        private void OnCreateDialogViewUserDictionarySelect(
            CreateDialogViewUserDictionarySelectEventArgs ev)
        {
            if (CreateDialogViewUserDictionarySelect != null)
            {
                CreateDialogViewUserDictionarySelect(this, ev);
            }
        } 
        #endregion

        #region Method - Options_RecheckDocumentRequest
        /// <summary>
        /// Triggers the <see cref="UserOptions.OnRecheckDocumentRequest"/> method.
        /// </summary>
        /// <param name="s">The sender.</param>
        /// <param name="e"><see cref="EventArgs.Empty"/></param>
        private void Options_RecheckDocumentRequest(object s, EventArgs e)
        {
            // Forwards the request to the options' listeners and counts it as a change, so Show
            // returns true even if the options dialog is cancelled afterwards.
            this.userOptions.OnRecheckDocumentRequest(EventArgs.Empty);
            this.changeMade = true;
        }
        #endregion
		#endregion
    }
}
