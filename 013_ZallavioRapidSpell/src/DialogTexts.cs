/*
 * Holds the editable caption and message strings for the spell-check dialog, its options form and
 * the two user-dictionary forms, and copies them into those views on request. Each text has a
 * working field, read and written through a public property, and a second field with its English
 * default that is only read, as the lookup key for CultureText.Get. ApplyLanguage records the new
 * language and swaps in a translation only for texts that still equal the old language's
 * translation, so hand-edited captions survive a language change. The design-time ResetText setter
 * instead overwrites the texts it lists with translations for the recorded language. The ApplyTo
 * overloads copy the current values onto a presenter or view, so an edit or language change
 * reaches a view only when ApplyTo runs afterwards.
 */
namespace Zallavio.RapidSpell
{
    using System.ComponentModel;
    using Zallavio.RapidSpell.DialogViews;

    /// <summary>
    /// ExpandableObjectConverter lets a property grid show an instance, when it is exposed as a
    /// property, as an expandable node with each public property below it as its own editable row;
    /// the ResetText row relies on this to be reachable in the designer.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DialogTexts
    {
        private string ignoreButtonText = "&Ignore";
        private string notInDictionaryLabelText = "Not In Dictionary:";
        private string inDictionaryLabelText = "In Dictionary:";
        /// <summary>
        /// The matching default is written as two concatenated literals, which the compiler joins
        /// into one constant, so the two strings are identical and compare equal with ==.
        /// </summary>
        private string finishedCheckingSelectionPopUpText = "Finished checking selection, would you like to check the rest of the text?";
        private string finishedCheckingSelectionPopUpTitle = "Finished Checking Selection";
        private string checkCompletePopUpText = "The spelling check is complete.";
        private string checkCompletePopUpTitle = "Spelling";
        private string checkingSpellingText = "Checking Document...";
        /// <summary>
        /// Across the dialog buttons the access keys are distinct letters: I, R, A (Ignore All), D
        /// (Add), C (Change), G (Change All) and E (Cancel). A replacement text that reuses one of
        /// these letters gives two buttons the same Alt shortcut.
        /// </summary>
        private string resumeButtonText = "&Resume";
        private string dialogTitleText = "Spelling";

        //NEW
        private string ignoreAllButtonText = "Ignore &All";
        /// <summary>
        /// The "A&amp;dd" placement gives Add the D key because A is already taken by Ignore All.
        /// </summary>
        private string addButtonText = "A&dd";
        private string suggestionsLabelText = "Suggestions:";
        private string changeButtonText = "&Change";
        private string changeAllButtonText = "Chan&ge All";
        private string cancelButtonText = "Canc&el";
        private string findSuggestionsLabelText = "Find Suggestions?";
        private string findingSuggestionsLabelText = "Finding Suggestions...";
        private string removeDuplicateWordText = "Remove duplicate word";
        private string noSuggestionsText = "No Suggestions.";
        /// <summary>
        /// Backs the OptionsButtonText property; the field name leaves out "Button", and ResetText
        /// and ApplyLanguage look it up with defaultOptionsText.
        /// </summary>
        private string optionsText = "Options...";
        private string undoButtonText = "Undo";
        /// <summary>
        /// Read and written through LoadingDictionaryText. ApplyLanguage translates it, but neither
        /// ResetText nor any ApplyTo overload in this class touches it, so a view has to read the
        /// property itself.
        /// </summary>
        private string loadingDictionaryText = "Loading Dictionary...";

        /// <summary>
        /// Working values for the options form, copied out by ApplyTo(IDialogViewOptions). None
        /// carries an ampersand, so these captions define no access keys.
        /// </summary>
        private string optionsFormCheckAsYouTypeText = "Check spelling as you type";
		private string optionsFormAlwaysSuggestCorrectionsText = "Always suggest corrections";
		private string optionsFormIgnoreInternetAddressesText = "Ignore internet addresses and emails";
		private string optionsFormIgnoreWordsWithNumbersText = "Ignore words with numbers";
		private string optionsFormIgnoreWordsInUppercaseText = "Ignore words in UPPERCASE";
		private string optionsFormSuggestFromMainDictionaryOnlyText = "Suggest from main dictionary only";
		/// <summary>
		/// The escaped quotes put literal double quotes around the two sample words in the
		/// displayed caption.
		/// </summary>
		private string optionsFormIgnoreImproperCaseText = "Ignore improper case (eg. \"australia\", \"tABle\")";
		private string optionsFormBasicSettingsText = "Basic Settings";
		private string optionsFormAdvancedSettingsText = "Advanced Settings";
		private string optionsFormRecheckTextText = "Recheck Text";
		private string optionsFormUserDictionaryEditText = "User Dictionary...";
		private string optionsFormTitleText = "Spelling";
		private string optionsFormOKText = "OK";
		private string optionsFormCancelText = "Cancel";

        /// <summary>
        /// Working values for the user-dictionary edit form, copied out by
        /// ApplyTo(IDialogViewUserDictionaryEdit).
        /// </summary>
        private string userDictionaryFormContentsText = "User Dictionary Contents";
        private string userDictionaryFormTitleText = "User Dictionary";
        private string userDictionaryFormWordLabelText = "Word:";
        private string userDictionaryFormDictionaryLabelText = "Dictionary:";
        /// <summary>
        /// The select form's dictionary label has its own field, so it can be edited apart from the
        /// edit form's label above it even though both start as "Dictionary:".
        /// </summary>
        private string userDictionarySelectFormDictionaryLabelText = "Dictionary:";

        /// <summary>
        /// Two separate delete captions: one for the edit form, one for the select form.
        /// ApplyLanguage checks both against the same default key.
        /// </summary>
        private string userDictionaryFormDeleteText = "Delete";
        private string userDictionarySelectFormDeleteText = "Delete";
        private string userDictionaryFormAddText = "Add";
        /// <summary>
        /// These button fields are named after the edit form but are exposed through the
        /// UserDictionarySelectForm... properties and copied out by
        /// ApplyTo(IDialogViewUserDictionarySelect).
        /// </summary>
        private string userDictionaryFormAddFileText = "Add...";
        private string userDictionaryFormChangeDefaultText = "Change Default";
        private string userDictionaryFormEditFileText = "Edit Word List...";
        private string userDictionaryFormNewFileText = "New...";
        private string userDictionaryFormRemoveFileText = "Remove";
        private string userDictionaryFormSelectTitleText = "User Dictionary";
        private string userDictionaryFormGroupBoxTitleText = "Dictionary List";

		/// <summary>
		/// OK and Cancel exist twice, once per user-dictionary form, each pair with its own field
		/// so the two forms can be captioned differently.
		/// </summary>
		private string userDictionaryFormOKText = "OK";
        private string userDictionarySelectFormOKText = "OK";
		private string userDictionaryFormCancelText = "Cancel";
        private string userDictionarySelectFormCancelText = "Cancel";

        //IUserInterface Form
        private string defaultIgnoreButtonText = "&Ignore";
        /// <summary>
        /// English defaults, used only as keys passed to CultureText.Get together with a language.
        /// Nothing in this class assigns them after initialization, so a reset or language switch
        /// always starts from these literals, not from whatever the working fields hold.
        /// </summary>
        private string defaultNotInDictionaryLabelText = "Not In Dictionary:";
        private string defaultInDictionaryLabelText = "In Dictionary:";
        /// <summary>
        /// Joined by the compiler into one constant equal to the working field's initial value
        /// above.
        /// </summary>
        private string defaultFinishedCheckingSelectionPopUpText = "Finished checking selection, would you like to " +
            "check the rest of the text?";
        private string defaultFinishedCheckingSelectionPopUpTitle = "Finished Checking Selection";
        private string defaultCheckCompletePopUpText = "The spelling check is complete.";
        private string defaultCheckCompletePopUpTitle = "Spelling";
        private string defaultCheckingSpellingText = "Checking Document...";
        private string defaultResumeButtonText = "&Resume";
        private string defaultDialogTitleText = "Spelling";

        //New
        private string defaultIgnoreAllButtonText = "Ignore &All";
        /// <summary>
        /// Defaults for the second group of dialog texts; each key is passed to CultureText.Get in
        /// both ResetText and ApplyLanguage.
        /// </summary>
        private string defaultAddButtonText = "A&dd";
        private string defaultSuggestionsLabelText = "Suggestions:";
        private string defaultChangeButtonText = "&Change";
        private string defaultChangeAllButtonText = "Chan&ge All";
        private string defaultCancelButtonText = "Canc&el";
        private string defaultFindSuggestionsLabelText = "Find Suggestions?";
        private string defaultFindingSuggestionsLabelText = "Finding Suggestions...";
        private string defaultRemoveDuplicateWordText = "Remove duplicate word";
        private string defaultNoSuggestionsText = "No Suggestions.";
        private string defaultOptionsText = "Options...";
        private string defaultUndoButtonText = "Undo";
        /// <summary>
        /// Used only by ApplyLanguage; ResetText has no line for the loading text.
        /// </summary>
        private string defaultLoadingDictionaryText = "Loading Dictionary...";

        //OptionsForm
        private string defaultOptionsFormCheckAsYouTypeText = "Check spelling as you type";
        /// <summary>
        /// Defaults for the options form, one per OptionsForm... property, used with the same
        /// property in both ResetText and ApplyLanguage.
        /// </summary>
        private string defaultOptionsFormAlwaysSuggestCorrectionsText = "Always suggest corrections";
        private string defaultOptionsFormIgnoreInternetAddressesText = "Ignore internet addresses and emails";
        private string defaultOptionsFormIgnoreWordsWithNumbersText = "Ignore words with numbers";
        private string defaultOptionsFormIgnoreWordsInUppercaseText = "Ignore words in UPPERCASE";
        private string defaultOptionsFormSuggestFromMainDictionaryOnlyText = "Suggest from main dictionary only";
        private string defaultOptionsFormIgnoreImproperCaseText = "Ignore improper case (eg. \"australia\", \"tABle\")";
        private string defaultOptionsFormBasicSettingsText = "Basic Settings";
        private string defaultOptionsFormAdvancedSettingsText = "Advanced Settings";
        private string defaultOptionsFormRecheckTextText = "Recheck Text";
        private string defaultOptionsFormUserDictionaryEditText = "User Dictionary...";
        private string defaultOptionsFormTitleText = "Spelling";
        private string defaultOptionsFormOKText = "OK";
        private string defaultOptionsFormCancelText = "Cancel";

        //UserDictionaryForm
        private string defaultUserDictionaryFormContentsText = "User Dictionary Contents";
        /// <summary>
        /// Defaults for the user-dictionary edit form. Several also serve as keys for the select
        /// form's matching texts in ApplyLanguage: the delete, dictionary label and cancel captions
        /// share a key across both forms.
        /// </summary>
        private string defaultUserDictionaryFormTitleText = "User Dictionary";
        private string defaultUserDictionaryFormWordLabelText = "Word:";
        private string defaultUserDictionaryFormDictionaryLabelText = "Dictionary:";
        private string defaultUserDictionaryFormDeleteText = "Delete";
        private string defaultUserDictionaryFormOKText = "OK";
        /// <summary>
        /// Read only by ResetText. ApplyLanguage has no block for the select form's OK caption, so
        /// a language switch leaves that caption as it was.
        /// </summary>
        private string defaultUserDictionarySelectFormOKText = "OK";
        private string defaultUserDictionaryFormCancelText = "Cancel";

        /// <summary>
        /// Defaults for the select form's file buttons, title and group box, paired with the
        /// UserDictionarySelectForm... properties in ResetText and ApplyLanguage.
        /// </summary>
        private string defaultUserDictionaryFormAddText = "Add";
        private string defaultUserDictionaryFormAddFileText = "Add...";
        private string defaultUserDictionaryFormChangeDefaultText = "Change Default";
        private string defaultUserDictionaryFormEditFileText = "Edit Word List...";
        private string defaultUserDictionaryFormNewFileText = "New...";
        private string defaultUserDictionaryFormRemoveFileText = "Remove";
        private string defaultUserDictionaryFormSelectTitleText = "User Dictionary";
        private string defaultUserDictionaryFormGroupBoxTitleText = "Dictionary List";


        /// <summary>
        /// Plain pass-through to its backing field, whose name says "Form" instead of "SelectForm".
        /// ApplyTo(IDialogViewUserDictionarySelect) copies it onto the view's
        /// UserDictionarySelectFormAddText.
        /// </summary>
        public string UserDictionarySelectFormAddFileText
        {
            get
            {
                return userDictionaryFormAddFileText;
            }
            set
            {
                userDictionaryFormAddFileText = value;
            }
        }

        /// <summary>
        /// Pass-through; like the other select-form file buttons it is backed by a
        /// userDictionaryForm... field.
        /// </summary>
        public string UserDictionarySelectFormChangeDefaultText
        {
            get
            {
                return userDictionaryFormChangeDefaultText;
            }
            set
            {
                userDictionaryFormChangeDefaultText = value;
            }
        }

        /// <summary>
        /// Pass-through; copied onto the view's UserDictionarySelectFormEditText.
        /// </summary>
        public string UserDictionarySelectFormEditFileText
        {
            get
            {
                return userDictionaryFormEditFileText;
            }
            set
            {
                userDictionaryFormEditFileText = value;
            }
        }

        /// <summary>
        /// Pass-through; copied onto the view's UserDictionarySelectFormNewText.
        /// </summary>
        public string UserDictionarySelectFormNewFileText
        {
            get
            {
                return userDictionaryFormNewFileText;
            }
            set
            {
                userDictionaryFormNewFileText = value;
            }
        }

        /// <summary>
        /// Pass-through; copied onto the view's UserDictionarySelectFormRemoveText.
        /// </summary>
        public string UserDictionarySelectFormRemoveFileText
        {
            get
            {
                return userDictionaryFormRemoveFileText;
            }
            set
            {
                userDictionaryFormRemoveFileText = value;
            }
        }

        /// <summary>
        /// Caption for the edit form's add button, separate from the select form's "Add..." file
        /// button.
        /// </summary>
        public string UserDictionaryFormAddText
        {
            get
            {
                return userDictionaryFormAddText;
            }
            set
            {
                userDictionaryFormAddText = value;
            }
        }
        
        /// <summary>
        /// Backed by userDictionaryFormSelectTitleText, not by userDictionaryFormTitleText, so the
        /// two forms keep independent titles.
        /// </summary>
        public string UserDictionarySelectFormTitleText
        {
            get
            {
                return userDictionaryFormSelectTitleText;
            }
            set
            {
                userDictionaryFormSelectTitleText = value;
            }
        }

        /// <summary>
        /// Caption of the select form's group box; pass-through like the others.
        /// </summary>
        public string UserDictionarySelectFormGroupBoxTitleText
        {
            get
            {
                return userDictionaryFormGroupBoxTitleText;
            }
            set
            {
                userDictionaryFormGroupBoxTitleText = value;
            }
        }

        /// <summary>
        /// Edit form's cancel caption; the select form has its own property just below.
        /// </summary>
        public string UserDictionaryFormCancelText
        {
            get
            {
                return userDictionaryFormCancelText;
            }
            set
            {
                userDictionaryFormCancelText = value;
            }
        }

        /// <summary>
        /// Separately stored select-form cancel caption. ApplyLanguage translates it using the edit
        /// form's cancel default as key.
        /// </summary>
        public string UserDictionarySelectFormCancelText
        {
            get
            {
                return userDictionarySelectFormCancelText;
            }
            set
            {
                userDictionarySelectFormCancelText = value;
            }
        }

        /// <summary>
        /// Edit form's OK caption, copied by ApplyTo(IDialogViewUserDictionaryEdit).
        /// </summary>
        public string UserDictionaryFormOKText
        {
            get
            {
                return userDictionaryFormOKText;
            }
            set
            {
                userDictionaryFormOKText = value;
            }
        }

        /// <summary>
        /// Select form's OK caption, copied onto the view's UserDictionarySelectFormOkText;
        /// ResetText sets it, ApplyLanguage does not.
        /// </summary>
        public string UserDictionarySelectFormOKText
        {
            get
            {
                return userDictionarySelectFormOKText;
            }
            set
            {
                userDictionarySelectFormOKText = value;
            }
        }

        /// <summary>
        /// Select form's delete caption. ApplyLanguage translates it using the edit form's delete
        /// key, and ResetText does not set it.
        /// </summary>
        public string UserDictionarySelectFormDeleteText
        {
            get
            {
                return userDictionarySelectFormDeleteText;
            }
            set
            {
                userDictionarySelectFormDeleteText = value;
            }
        }

        /// <summary>
        /// Edit form's delete caption, translated and reset with
        /// defaultUserDictionaryFormDeleteText.
        /// </summary>
        public string UserDictionaryFormDeleteText
        {
            get
            {
                return userDictionaryFormDeleteText;
            }
            set
            {
                userDictionaryFormDeleteText = value;
            }
        }

        /// <summary>
        /// Select form's dictionary label. ApplyLanguage translates it, but neither ResetText nor
        /// ApplyTo(IDialogViewUserDictionarySelect) reads or writes it.
        /// </summary>
        public string UserDictionarySelectFormDictionaryLabelText
        {
            get
            {
                return userDictionarySelectFormDictionaryLabelText;
            }
            set
            {
                userDictionarySelectFormDictionaryLabelText = value;
            }
        }

        /// <summary>
        /// Edit form's dictionary label, copied by ApplyTo(IDialogViewUserDictionaryEdit).
        /// </summary>
        public string UserDictionaryFormDictionaryLabelText
        {
            get
            {
                return userDictionaryFormDictionaryLabelText;
            }
            set
            {
                userDictionaryFormDictionaryLabelText = value;
            }
        }

        /// <summary>
        /// Pass-through for the loading message; see its backing field for which methods use it.
        /// </summary>
        public string LoadingDictionaryText
        {
            get
            {
                return loadingDictionaryText;
            }
            set
            {
                loadingDictionaryText = value;
            }
        }

        /// <summary>
        /// Edit form's heading for the word list; pass-through.
        /// </summary>
        public string UserDictionaryFormContentsText
		{
			get
			{
				return userDictionaryFormContentsText;
			}
			set
			{
				userDictionaryFormContentsText = value;
			}
		}

		public string UserDictionaryFormTitleText
		{
			get
			{
				return userDictionaryFormTitleText;
			}
			set
			{
				userDictionaryFormTitleText = value;
			}
		}

		public string UserDictionaryFormWordLabelText
		{
			get
			{
				return userDictionaryFormWordLabelText;
			}
			set
			{
				userDictionaryFormWordLabelText = value;
			}
		}

		/// <summary>
		/// Options-form properties from here on are plain pass-throughs with no validation; a null
		/// assigned here is copied to the view as is.
		/// </summary>
		public string OptionsFormAdvancedSettingsText
		{
			get
			{
				return optionsFormAdvancedSettingsText;
			}
			set
			{
				optionsFormAdvancedSettingsText = value;
			}
		}

		public string OptionsFormUserDictionaryEditText
		{
			get
			{
				return optionsFormUserDictionaryEditText;
			}
			set
			{
				optionsFormUserDictionaryEditText = value;
			}
		}

		public string OptionsFormOKText
		{
			get
			{
				return optionsFormOKText;
			}
			set
			{
				optionsFormOKText = value;
			}
		}

		/// <summary>
		/// Like every setter in this class it accepts any string, including null or empty, without
		/// checks.
		/// </summary>
		public string OptionsFormAlwaysSuggestCorrectionsText
		{
			get
			{
				return optionsFormAlwaysSuggestCorrectionsText;
			}
			set
			{
				optionsFormAlwaysSuggestCorrectionsText = value;
			}
		}

		public string OptionsFormIgnoreInternetAddressesText
		{
			get
			{
				return optionsFormIgnoreInternetAddressesText;
			}
			set
			{
				optionsFormIgnoreInternetAddressesText = value;
			}
		}

		public string OptionsFormIgnoreWordsWithNumbersText
		{
			get
			{
				return optionsFormIgnoreWordsWithNumbersText;
			}
			set
			{
				optionsFormIgnoreWordsWithNumbersText = value;
			}
		}

		public string OptionsFormIgnoreWordsInUppercaseText
		{
			get
			{
				return optionsFormIgnoreWordsInUppercaseText;
			}
			set
			{
				optionsFormIgnoreWordsInUppercaseText = value;
			}
		}

		public string OptionsFormSuggestFromMainDictionaryOnlyText
		{
			get
			{
				return optionsFormSuggestFromMainDictionaryOnlyText;
			}
			set
			{
				optionsFormSuggestFromMainDictionaryOnlyText = value;
			}
		}

		public string OptionsFormIgnoreImproperCaseText
		{
			get
			{
				return optionsFormIgnoreImproperCaseText;
			}
			set
			{
				optionsFormIgnoreImproperCaseText = value;
			}
		}

		public string OptionsFormBasicSettingsText
		{
			get
			{
				return optionsFormBasicSettingsText;
			}
			set
			{
				optionsFormBasicSettingsText = value;
			}
		}

		/// <summary>
		/// The doubled "Text" in the name is kept consistent across the field, the default key and
		/// the IDialogViewOptions member.
		/// </summary>
		public string OptionsFormRecheckTextText
		{
			get
			{
				return optionsFormRecheckTextText;
			}
			set
			{
				optionsFormRecheckTextText = value;
			}
		}

		public string OptionsFormTitleText
		{
			get
			{
				return optionsFormTitleText;
			}
			set
			{
				optionsFormTitleText = value;
			}
		}

		public string OptionsFormCancelText
		{
			get
			{
				return optionsFormCancelText;
			}
			set
			{
				optionsFormCancelText = value;
			}
		}

        /// <summary>
        /// Checkbox caption for check-as-you-type, copied first by ApplyTo(IDialogViewOptions).
        /// </summary>
        public string OptionsFormCheckAsYouTypeText
        {
            get
            {
                return optionsFormCheckAsYouTypeText;
            }
            set
            {
                optionsFormCheckAsYouTypeText = value;
            }
        }

		/// <summary>
		/// Dialog ignore-button caption; ApplyLanguage checks it first.
		/// </summary>
		public string IgnoreButtonText
        {
            get
            {
                return ignoreButtonText;
            }
            set
            {
                ignoreButtonText = value;
            }
        }

        /// <summary>
        /// Action disguised as a bool property so it shows in the designer's grid.
        /// RefreshProperties.All makes the grid re-read every property after a set, so the reset
        /// values show at once. DesignOnly marks it as settable only at design time, and
        /// NotifyParentProperty tells the owning property that a child changed.
        /// </summary>
        [Description("(Design Only) Resets the UI texts to default values for GUILanguage.")]
        [RefreshProperties(RefreshProperties.All)]
		[DesignOnly(true)]
		[NotifyParentProperty(true)]
        public bool ResetText
        {
            // Always reads false, so the grid keeps offering the property as unset and a user can
            // trigger the reset again.
            get { return false; }
            // Any assignment runs the reset, whether the value is true or false; the value itself
            // is ignored.
            set
            {
                // Unlike ApplyLanguage, each text is overwritten without comparing it to anything,
                // so customized captions are lost. The language is curLang, which only
                // ApplyLanguage sets. For example, a caption changed to "Skip" becomes
                // CultureText.Get("&Ignore", curLang).
                IgnoreButtonText = CultureText.Get(defaultIgnoreButtonText, curLang);
                NotInDictionaryLabelText = CultureText.Get(defaultNotInDictionaryLabelText, curLang);
                InDictionaryLabelText = CultureText.Get(defaultInDictionaryLabelText, curLang);
                FinishedCheckingSelectionPopUpText = CultureText.Get(defaultFinishedCheckingSelectionPopUpText, curLang);
                FinishedCheckingSelectionPopUpTitle = CultureText.Get(defaultFinishedCheckingSelectionPopUpTitle, curLang);
                CheckCompletePopUpText = CultureText.Get(defaultCheckCompletePopUpText, curLang);
                CheckCompletePopUpTitle = CultureText.Get(defaultCheckCompletePopUpTitle, curLang);
                CheckingSpellingText = CultureText.Get(defaultCheckingSpellingText, curLang);
                ResumeButtonText = CultureText.Get(defaultResumeButtonText, curLang);
                DialogTitleText = CultureText.Get(defaultDialogTitleText, curLang);

                //New
                IgnoreAllButtonText = CultureText.Get(defaultIgnoreAllButtonText, curLang);
                // The second group of dialog texts is reset the same way; LoadingDictionaryText is
                // not among them.
                AddButtonText = CultureText.Get(defaultAddButtonText, curLang);
                SuggestionsLabelText = CultureText.Get(defaultSuggestionsLabelText, curLang);
                ChangeButtonText = CultureText.Get(defaultChangeButtonText, curLang);
                ChangeAllButtonText = CultureText.Get(defaultChangeAllButtonText, curLang);
                CancelButtonText = CultureText.Get(defaultCancelButtonText, curLang);
                FindSuggestionsLabelText = CultureText.Get(defaultFindSuggestionsLabelText, curLang);
                FindingSuggestionsLabelText = CultureText.Get(defaultFindingSuggestionsLabelText, curLang);
                RemoveDuplicateWordText = CultureText.Get(defaultRemoveDuplicateWordText, curLang);
                NoSuggestionsText = CultureText.Get(defaultNoSuggestionsText, curLang);
                // OptionsButtonText's key is defaultOptionsText, whose name leaves out "Button".
                OptionsButtonText = CultureText.Get(defaultOptionsText, curLang);
                UndoButtonText = CultureText.Get(defaultUndoButtonText, curLang);

                //Options Form
                OptionsFormCheckAsYouTypeText = CultureText.Get(defaultOptionsFormCheckAsYouTypeText, curLang);
		        // The options-form lines follow the same order as ApplyTo(IDialogViewOptions);
		        // reordering them changes nothing, since each assignment is independent.
		        OptionsFormAdvancedSettingsText = CultureText.Get(defaultOptionsFormAdvancedSettingsText, curLang);
		        OptionsFormAlwaysSuggestCorrectionsText = CultureText.Get(defaultOptionsFormAlwaysSuggestCorrectionsText, curLang);
		        OptionsFormSuggestFromMainDictionaryOnlyText = CultureText.Get(defaultOptionsFormSuggestFromMainDictionaryOnlyText, curLang);
		        OptionsFormOKText = CultureText.Get(defaultOptionsFormOKText, curLang);
		        OptionsFormCancelText = CultureText.Get(defaultOptionsFormCancelText, curLang);
		        OptionsFormBasicSettingsText = CultureText.Get(defaultOptionsFormBasicSettingsText, curLang);
		        OptionsFormIgnoreImproperCaseText = CultureText.Get(defaultOptionsFormIgnoreImproperCaseText, curLang);
		        OptionsFormIgnoreWordsInUppercaseText = CultureText.Get(defaultOptionsFormIgnoreWordsInUppercaseText, curLang);
		        OptionsFormIgnoreInternetAddressesText = CultureText.Get(defaultOptionsFormIgnoreInternetAddressesText, curLang);
		        OptionsFormRecheckTextText = CultureText.Get(defaultOptionsFormRecheckTextText, curLang);
		        OptionsFormTitleText = CultureText.Get(defaultOptionsFormTitleText, curLang);
		        OptionsFormUserDictionaryEditText = CultureText.Get(defaultOptionsFormUserDictionaryEditText, curLang);
		        OptionsFormIgnoreWordsWithNumbersText = CultureText.Get(defaultOptionsFormIgnoreWordsWithNumbersText, curLang);

                //User Dictionary Form
                UserDictionaryFormAddText = CultureText.Get(defaultUserDictionaryFormAddText, curLang);
                // Edit-form texts, each reset from its own default key.
                UserDictionaryFormCancelText = CultureText.Get(defaultUserDictionaryFormCancelText, curLang);
                UserDictionaryFormContentsText = CultureText.Get(defaultUserDictionaryFormContentsText, curLang);
                UserDictionaryFormDeleteText = CultureText.Get(defaultUserDictionaryFormDeleteText, curLang);
                UserDictionaryFormDictionaryLabelText = CultureText.Get(defaultUserDictionaryFormDictionaryLabelText, curLang);
                UserDictionaryFormOKText = CultureText.Get(defaultUserDictionaryFormOKText, curLang);
                UserDictionaryFormTitleText = CultureText.Get(defaultUserDictionaryFormTitleText, curLang);
                UserDictionaryFormWordLabelText = CultureText.Get(defaultUserDictionaryFormWordLabelText, curLang);

                //User Dictionary Select Form
                UserDictionarySelectFormAddFileText = CultureText.Get(defaultUserDictionaryFormAddFileText, curLang);
                // Select-form texts. Delete, dictionary label and cancel on the select form are
                // not listed, so they keep their current values through a reset.
                UserDictionarySelectFormChangeDefaultText = CultureText.Get(defaultUserDictionaryFormChangeDefaultText, curLang);
                UserDictionarySelectFormEditFileText = CultureText.Get(defaultUserDictionaryFormEditFileText, curLang);
                UserDictionarySelectFormNewFileText = CultureText.Get(defaultUserDictionaryFormNewFileText, curLang);
                UserDictionarySelectFormRemoveFileText = CultureText.Get(defaultUserDictionaryFormRemoveFileText, curLang);
                // The select form's OK caption uses defaultUserDictionarySelectFormOKText, the
                // only place that key is read.
                UserDictionarySelectFormOKText = CultureText.Get(defaultUserDictionarySelectFormOKText, curLang);
                UserDictionarySelectFormTitleText = CultureText.Get(defaultUserDictionaryFormSelectTitleText, curLang);
                UserDictionarySelectFormGroupBoxTitleText = CultureText.Get(defaultUserDictionaryFormGroupBoxTitleText, curLang);

                // Shown after all assignments, and it blocks the designer until dismissed; if any
                // lookup throws, the texts assigned before it keep their new values and no message
                // appears.
                System.Windows.Forms.MessageBox.Show("UI text reset to default values");
            }
        }

		/// <summary>
		/// Backed by optionsText; copied to the presenter's OptionsButtonText by the first ApplyTo
		/// overload.
		/// </summary>
		public string OptionsButtonText
        {
            get
            {
                return optionsText;
            }
            set
            {
                optionsText = value;
            }
        }

        /// <summary>
        /// Undo button caption; has no access-key ampersand, unlike most dialog buttons.
        /// </summary>
        public string UndoButtonText
        {
            get
            {
                return undoButtonText;
            }
            set
            {
                undoButtonText = value;
            }
        }

		/// <summary>
		/// Caption with Alt+A as access key in the default text.
		/// </summary>
		public string IgnoreAllButtonText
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

		/// <summary>
		/// Caption with Alt+C as access key in the default text.
		/// </summary>
		public string ChangeButtonText
        {
            get
            {
                return changeButtonText;
            }
            set
            {
                changeButtonText = value;
            }
        }

		/// <summary>
		/// Caption with Alt+G as access key in the default text.
		/// </summary>
		public string ChangeAllButtonText
        {
            get
            {
                return changeAllButtonText;
            }
            set
            {
                changeAllButtonText = value;
            }
        }

		/// <summary>
		/// Caption with Alt+D as access key in the default text.
		/// </summary>
		public string AddButtonText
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

		/// <summary>
		/// Caption with Alt+E as access key in the default text.
		/// </summary>
		public string CancelButtonText
        {
            get
            {
                return cancelButtonText;
            }
            set
            {
                cancelButtonText = value;
            }
        }

		/// <summary>
		/// Label text offering a suggestion search; pass-through.
		/// </summary>
		public string FindSuggestionsLabelText
        {
            get
            {
                return findSuggestionsLabelText;
            }
            set
            {
                findSuggestionsLabelText = value;
            }
        }

		/// <summary>
		/// Progress label shown while suggestions are gathered; pass-through.
		/// </summary>
		public string FindingSuggestionsLabelText
        {
            get
            {
                return findingSuggestionsLabelText;
            }
            set
            {
                findingSuggestionsLabelText = value;
            }
        }

		/// <summary>
		/// Text offered for a repeated word; pass-through.
		/// </summary>
		public string RemoveDuplicateWordText
        {
            get
            {
                return removeDuplicateWordText;
            }
            set
            {
                removeDuplicateWordText = value;
            }
        }

		/// <summary>
		/// Text for an empty suggestion list; pass-through.
		/// </summary>
		public string NoSuggestionsText
        {
            get
            {
                return noSuggestionsText;
            }
            set
            {
                noSuggestionsText = value;
            }
        }

        /// <summary>
        /// Label above the word that was not found; pass-through.
        /// </summary>
        public string NotInDictionaryLabelText
        {
            get
            {
                return notInDictionaryLabelText;
            }
            set
            {
                notInDictionaryLabelText = value;
            }
        }

        /// <summary>
        /// Label used for a word that is in the dictionary; pass-through.
        /// </summary>
        public string InDictionaryLabelText
        {
            get
            {
                return inDictionaryLabelText;
            }
            set
            {
                inDictionaryLabelText = value;
            }
        }

		/// <summary>
		/// Label above the suggestions list; pass-through.
		/// </summary>
		public string SuggestionsLabelText
        {
            get
            {
                return suggestionsLabelText;
            }
            set
            {
                suggestionsLabelText = value;
            }
        }

        /// <summary>
        /// Question text shown after a selection has been checked; pass-through.
        /// </summary>
        public string FinishedCheckingSelectionPopUpText
        {
            get
            {
                return finishedCheckingSelectionPopUpText;
            }
            set
            {
                finishedCheckingSelectionPopUpText = value;
            }
        }

        /// <summary>
        /// Title for that question's pop-up; pass-through.
        /// </summary>
        public string FinishedCheckingSelectionPopUpTitle
        {
            get
            {
                return finishedCheckingSelectionPopUpTitle;
            }
            set
            {
                finishedCheckingSelectionPopUpTitle = value;
            }
        }

        /// <summary>
        /// Message text for the completion pop-up; pass-through.
        /// </summary>
        public string CheckCompletePopUpText
        {
            get
            {
                return checkCompletePopUpText;
            }
            set
            {
                checkCompletePopUpText = value;
            }
        }

        /// <summary>
        /// Title for the completion pop-up; pass-through.
        /// </summary>
        public string CheckCompletePopUpTitle
        {
            get
            {
                return checkCompletePopUpTitle;
            }
            set
            {
                checkCompletePopUpTitle = value;
            }
        }

        /// <summary>
        /// Progress text during a check; pass-through.
        /// </summary>
        public string CheckingSpellingText
        {
            get
            {
                return checkingSpellingText;
            }
            set
            {
                checkingSpellingText = value;
            }
        }

        /// <summary>
        /// Caption with Alt+R as access key in the default text.
        /// </summary>
        public string ResumeButtonText
        {
            get
            {
                return resumeButtonText;
            }
            set
            {
                resumeButtonText = value;
            }
        }

        /// <summary>
        /// Main dialog title; pass-through.
        /// </summary>
        public string DialogTitleText
        {
            get
            {
                return dialogTitleText;
            }
            set
            {
                dialogTitleText = value;
            }
        }

        /// <summary>
        /// Copies the dialog texts onto the presenter's matching properties, one assignment each. A
        /// null presenter throws NullReferenceException on the first assignment, before anything is
        /// copied. Each call passes the strings current at that moment; a text changed afterwards
        /// is not passed on until ApplyTo runs again. LoadingDictionaryText is not passed.
        /// </summary>
        public void ApplyTo(IUserInterfaceFormPresenter rs)
        {
            rs.IgnoreButtonText = IgnoreButtonText;
            rs.NotInDictionaryLabelText = NotInDictionaryLabelText;
            rs.InDictionaryLabelText = InDictionaryLabelText;
            rs.FinishedCheckingSelectionPopUpText = FinishedCheckingSelectionPopUpText;
            rs.FinishedCheckingSelectionPopUpTitle = FinishedCheckingSelectionPopUpTitle;
            rs.CheckCompletePopUpText = CheckCompletePopUpText;
            rs.CheckCompletePopUpTitle = CheckCompletePopUpTitle;
            rs.CheckingSpellingText = CheckingSpellingText;
            rs.ResumeButtonText = ResumeButtonText;
            rs.DialogTitleText = DialogTitleText;

			//NEW
			rs.IgnoreAllButtonText = IgnoreAllButtonText;
			rs.AddButtonText = AddButtonText;
            rs.SuggestionsLabelText = SuggestionsLabelText;
            rs.ChangeButtonText = ChangeButtonText;
            rs.ChangeAllButtonText = ChangeAllButtonText;
            rs.CancelButtonText = CancelButtonText;
            rs.FindSuggestionsLabelText = FindSuggestionsLabelText;
            rs.FindingSuggestionsLabelText = FindingSuggestionsLabelText;
            rs.RemoveDuplicateWordText = RemoveDuplicateWordText;
            rs.NoSuggestionsText = NoSuggestionsText;
            rs.OptionsButtonText = OptionsButtonText;
            rs.UndoButtonText = UndoButtonText;
         
        }

        /// <summary>
        /// Copies the eight edit-form texts onto the view's same-named properties. A null view
        /// throws before anything is copied.
        /// </summary>
        public void ApplyTo(IDialogViewUserDictionaryEdit o)
		{
			o.UserDictionaryFormCancelText = UserDictionaryFormCancelText;
			o.UserDictionaryFormContentsText = UserDictionaryFormContentsText;
			o.UserDictionaryFormDeleteText = UserDictionaryFormDeleteText;
			o.UserDictionaryFormDictionaryLabelText = UserDictionaryFormDictionaryLabelText;
			o.UserDictionaryFormOKText = UserDictionaryFormOKText;
			o.UserDictionaryFormTitleText = UserDictionaryFormTitleText;
			o.UserDictionaryFormWordLabelText = UserDictionaryFormWordLabelText;
			o.UserDictionaryFormAddText = UserDictionaryFormAddText;
        }

		/// <summary>
		/// Copies the select-form texts, mapping property names onto the view's shorter ones:
		/// AddFile to Add, EditFile to Edit, NewFile to New, RemoveFile to Remove and OK to Ok. The
		/// select form's delete caption and dictionary label are not passed.
		/// </summary>
		public void ApplyTo(IDialogViewUserDictionarySelect o)
		{
			o.UserDictionarySelectFormAddText = UserDictionarySelectFormAddFileText;
			o.UserDictionarySelectFormChangeDefaultText = UserDictionarySelectFormChangeDefaultText;
			o.UserDictionarySelectFormEditText = UserDictionarySelectFormEditFileText;
			o.UserDictionarySelectFormNewText = UserDictionarySelectFormNewFileText;
			o.UserDictionarySelectFormRemoveText = UserDictionarySelectFormRemoveFileText;
			o.UserDictionarySelectFormOkText = UserDictionarySelectFormOKText;
			o.UserDictionarySelectFormCancelText = UserDictionarySelectFormCancelText;
            o.UserDictionarySelectFormTitleText = UserDictionarySelectFormTitleText;
            o.UserDictionarySelectFormGroupBoxTitleText = UserDictionarySelectFormGroupBoxTitleText;
		}

		/// <summary>
		/// Copies all fourteen options-form texts onto the view's same-named properties, in the
		/// same order ResetText uses.
		/// </summary>
		public void ApplyTo(IDialogViewOptions o)
		{
			o.OptionsFormCheckAsYouTypeText = OptionsFormCheckAsYouTypeText;
			o.OptionsFormAdvancedSettingsText = OptionsFormAdvancedSettingsText;
			o.OptionsFormAlwaysSuggestCorrectionsText = OptionsFormAlwaysSuggestCorrectionsText;
			o.OptionsFormSuggestFromMainDictionaryOnlyText = OptionsFormSuggestFromMainDictionaryOnlyText;
			o.OptionsFormOKText = OptionsFormOKText;
			o.OptionsFormCancelText = OptionsFormCancelText;
			o.OptionsFormBasicSettingsText = OptionsFormBasicSettingsText;
			o.OptionsFormIgnoreImproperCaseText = OptionsFormIgnoreImproperCaseText;
			o.OptionsFormIgnoreWordsInUppercaseText = OptionsFormIgnoreWordsInUppercaseText;
			o.OptionsFormIgnoreInternetAddressesText = OptionsFormIgnoreInternetAddressesText;
			o.OptionsFormRecheckTextText = OptionsFormRecheckTextText;
			o.OptionsFormTitleText = OptionsFormTitleText;
			o.OptionsFormUserDictionaryEditText = OptionsFormUserDictionaryEditText;
			o.OptionsFormIgnoreWordsWithNumbersText = OptionsFormIgnoreWordsWithNumbersText;
		}
        /// <summary>
        /// Language last given to ApplyLanguage, and the only language ResetText reads. Until
        /// ApplyLanguage first runs it holds default(LanguageType).
        /// </summary>
        private LanguageType curLang;

        /// <summary>
        /// Moves texts still at their stock value into newlang while leaving edited ones alone. For
        /// each text it compares the current value with CultureText.Get(default, oldlang); only on
        /// a match does it assign CultureText.Get(default, newlang). So oldlang must be the
        /// language the texts were last translated into, or nothing matches and nothing changes. A
        /// text typed to exactly equal the old translation can't be told apart from an untouched
        /// one and is replaced too.
        /// </summary>
        public void ApplyLanguage(LanguageType newlang, LanguageType oldlang)
        {
            // Stored before any comparison so that a ResetText run later uses the new language
            // even if no text matched here.
            curLang = newlang;

            //check for ones that have been changed
            if (IgnoreButtonText == CultureText.Get(defaultIgnoreButtonText, oldlang))
            {
                IgnoreButtonText = CultureText.Get(defaultIgnoreButtonText, newlang); //change to new language
            }
            // Same test for each text. The comparison is string ==, which is ordinal and
            // case-sensitive and handles null on either side, so a caption set to null never
            // matches unless the lookup also returns null.
            if (NotInDictionaryLabelText == CultureText.Get(defaultNotInDictionaryLabelText, oldlang))
            {
                NotInDictionaryLabelText = CultureText.Get(defaultNotInDictionaryLabelText, newlang); //change to new language
            }
            if (InDictionaryLabelText == CultureText.Get(defaultInDictionaryLabelText, oldlang))
            {
                InDictionaryLabelText = CultureText.Get(defaultInDictionaryLabelText, newlang); //change to new language
            }
            if (FinishedCheckingSelectionPopUpText == CultureText.Get(defaultFinishedCheckingSelectionPopUpText, oldlang))
            {
                FinishedCheckingSelectionPopUpText = CultureText.Get(defaultFinishedCheckingSelectionPopUpText, newlang); //change to new language
            }
            if (FinishedCheckingSelectionPopUpTitle == CultureText.Get(defaultFinishedCheckingSelectionPopUpTitle, oldlang))
            {
                FinishedCheckingSelectionPopUpTitle = CultureText.Get(defaultFinishedCheckingSelectionPopUpTitle, newlang); //change to new language
            }
            if (CheckCompletePopUpText == CultureText.Get(defaultCheckCompletePopUpText, oldlang))
            {
                CheckCompletePopUpText = CultureText.Get(defaultCheckCompletePopUpText, newlang); //change to new language
            }
            if (CheckCompletePopUpTitle == CultureText.Get(defaultCheckCompletePopUpTitle, oldlang))
            {
                CheckCompletePopUpTitle = CultureText.Get(defaultCheckCompletePopUpTitle, newlang); //change to new language
            }
            if (CheckingSpellingText == CultureText.Get(defaultCheckingSpellingText, oldlang))
            {
                CheckingSpellingText = CultureText.Get(defaultCheckingSpellingText, newlang); //change to new language
            }
            if (ResumeButtonText == CultureText.Get(defaultResumeButtonText, oldlang))
            {
                ResumeButtonText = CultureText.Get(defaultResumeButtonText, newlang); //change to new language
            }
            if (DialogTitleText == CultureText.Get(defaultDialogTitleText, oldlang))
            {
                DialogTitleText = CultureText.Get(defaultDialogTitleText, newlang); //change to new language
            }

            //New
            if (IgnoreAllButtonText == CultureText.Get(defaultIgnoreAllButtonText, oldlang))
            {
                IgnoreAllButtonText = CultureText.Get(defaultIgnoreAllButtonText, newlang); //change to new language
            }
            // The blocks are independent of each other, so their order has no effect; adding a
            // text means adding a block here with the same default key used in ResetText.
            if (AddButtonText == CultureText.Get(defaultAddButtonText, oldlang))
            {
                AddButtonText = CultureText.Get(defaultAddButtonText, newlang); //change to new language
            }
            if (SuggestionsLabelText == CultureText.Get(defaultSuggestionsLabelText, oldlang))
            {
                SuggestionsLabelText = CultureText.Get(defaultSuggestionsLabelText, newlang); //change to new language
            }
            if (ChangeButtonText == CultureText.Get(defaultChangeButtonText, oldlang))
            {
                ChangeButtonText = CultureText.Get(defaultChangeButtonText, newlang); //change to new language
            }
            if (ChangeAllButtonText == CultureText.Get(defaultChangeAllButtonText, oldlang))
            {
                ChangeAllButtonText = CultureText.Get(defaultChangeAllButtonText, newlang); //change to new language
            }
            if (CancelButtonText == CultureText.Get(defaultCancelButtonText, oldlang))
            {
                CancelButtonText = CultureText.Get(defaultCancelButtonText, newlang); //change to new language
            }
            if (FindSuggestionsLabelText == CultureText.Get(defaultFindSuggestionsLabelText, oldlang))
            {
                FindSuggestionsLabelText = CultureText.Get(defaultFindSuggestionsLabelText, newlang); //change to new language
            }
            if (FindingSuggestionsLabelText == CultureText.Get(defaultFindingSuggestionsLabelText, oldlang))
            {
                FindingSuggestionsLabelText = CultureText.Get(defaultFindingSuggestionsLabelText, newlang); //change to new language
            }
            if (RemoveDuplicateWordText == CultureText.Get(defaultRemoveDuplicateWordText, oldlang))
            {
                RemoveDuplicateWordText = CultureText.Get(defaultRemoveDuplicateWordText, newlang); //change to new language
            }
            if (NoSuggestionsText == CultureText.Get(defaultNoSuggestionsText, oldlang))
            {
                NoSuggestionsText = CultureText.Get(defaultNoSuggestionsText, newlang); //change to new language
            }
            if (OptionsButtonText == CultureText.Get(defaultOptionsText, oldlang))
            {
                OptionsButtonText = CultureText.Get(defaultOptionsText, newlang); //change to new language
            }
            if (UndoButtonText == CultureText.Get(defaultUndoButtonText, oldlang))
            {
                UndoButtonText = CultureText.Get(defaultUndoButtonText, newlang); //change to new language
            }
            // The loading text is translated here even though ResetText does not reset it.
            if (LoadingDictionaryText == CultureText.Get(defaultLoadingDictionaryText, oldlang))
            {
                LoadingDictionaryText = CultureText.Get(defaultLoadingDictionaryText, newlang); //change to new language
            }

            //OptionsForm
            if (OptionsFormCheckAsYouTypeText == CultureText.Get(defaultOptionsFormCheckAsYouTypeText, oldlang))
            {
                // Options-form texts, each tested against its own default key, in the same order
                // ResetText and ApplyTo(IDialogViewOptions) use.
                OptionsFormCheckAsYouTypeText = CultureText.Get(defaultOptionsFormCheckAsYouTypeText, newlang); //change to new language
            }
            if (OptionsFormAdvancedSettingsText == CultureText.Get(defaultOptionsFormAdvancedSettingsText, oldlang))
            {
                OptionsFormAdvancedSettingsText = CultureText.Get(defaultOptionsFormAdvancedSettingsText, newlang); //change to new language
            }
            if (OptionsFormAlwaysSuggestCorrectionsText == CultureText.Get(defaultOptionsFormAlwaysSuggestCorrectionsText, oldlang))
            {
                OptionsFormAlwaysSuggestCorrectionsText = CultureText.Get(defaultOptionsFormAlwaysSuggestCorrectionsText, newlang); //change to new language
            }
            if (OptionsFormSuggestFromMainDictionaryOnlyText == CultureText.Get(defaultOptionsFormSuggestFromMainDictionaryOnlyText, oldlang))
            {
                OptionsFormSuggestFromMainDictionaryOnlyText = CultureText.Get(defaultOptionsFormSuggestFromMainDictionaryOnlyText, newlang); //change to new language
            }
            if (OptionsFormOKText == CultureText.Get(defaultOptionsFormOKText, oldlang))
            {
                OptionsFormOKText = CultureText.Get(defaultOptionsFormOKText, newlang); //change to new language
            }
            if (OptionsFormCancelText == CultureText.Get(defaultOptionsFormCancelText, oldlang))
            {
                OptionsFormCancelText = CultureText.Get(defaultOptionsFormCancelText, newlang); //change to new language
            }
            if (OptionsFormBasicSettingsText == CultureText.Get(defaultOptionsFormBasicSettingsText, oldlang))
            {
                OptionsFormBasicSettingsText = CultureText.Get(defaultOptionsFormBasicSettingsText, newlang); //change to new language
            }
            if (OptionsFormIgnoreImproperCaseText == CultureText.Get(defaultOptionsFormIgnoreImproperCaseText, oldlang))
            {
                OptionsFormIgnoreImproperCaseText = CultureText.Get(defaultOptionsFormIgnoreImproperCaseText, newlang); //change to new language
            }
            if (OptionsFormIgnoreWordsInUppercaseText == CultureText.Get(defaultOptionsFormIgnoreWordsInUppercaseText, oldlang))
            {
                OptionsFormIgnoreWordsInUppercaseText = CultureText.Get(defaultOptionsFormIgnoreWordsInUppercaseText, newlang); //change to new language
            }
            if (OptionsFormIgnoreInternetAddressesText == CultureText.Get(defaultOptionsFormIgnoreInternetAddressesText, oldlang))
            {
                OptionsFormIgnoreInternetAddressesText = CultureText.Get(defaultOptionsFormIgnoreInternetAddressesText, newlang); //change to new language
            }
            if (OptionsFormRecheckTextText == CultureText.Get(defaultOptionsFormRecheckTextText, oldlang))
            {
                OptionsFormRecheckTextText = CultureText.Get(defaultOptionsFormRecheckTextText, newlang); //change to new language
            }
            if (OptionsFormTitleText == CultureText.Get(defaultOptionsFormTitleText, oldlang))
            {
                OptionsFormTitleText = CultureText.Get(defaultOptionsFormTitleText, newlang); //change to new language
            }
            if (OptionsFormUserDictionaryEditText == CultureText.Get(defaultOptionsFormUserDictionaryEditText, oldlang))
            {
                OptionsFormUserDictionaryEditText = CultureText.Get(defaultOptionsFormUserDictionaryEditText, newlang); //change to new language
            }
            if (OptionsFormIgnoreWordsWithNumbersText == CultureText.Get(defaultOptionsFormIgnoreWordsWithNumbersText, oldlang))
            {
                OptionsFormIgnoreWordsWithNumbersText = CultureText.Get(defaultOptionsFormIgnoreWordsWithNumbersText, newlang); //change to new language
            }

            //User Dictionary Form
            if (UserDictionaryFormAddText == CultureText.Get(defaultUserDictionaryFormAddText, oldlang))
            {
                // Edit-form texts begin here; the select form's delete caption and dictionary
                // label are tested within this group.
                UserDictionaryFormAddText = CultureText.Get(defaultUserDictionaryFormAddText, newlang); //change to new language
            }
            if (UserDictionaryFormCancelText == CultureText.Get(defaultUserDictionaryFormCancelText, oldlang))
            {
                UserDictionaryFormCancelText = CultureText.Get(defaultUserDictionaryFormCancelText, newlang); //change to new language
            }
            if (UserDictionaryFormContentsText == CultureText.Get(defaultUserDictionaryFormContentsText, oldlang))
            {
                UserDictionaryFormContentsText = CultureText.Get(defaultUserDictionaryFormContentsText, newlang); //change to new language
            }
            if (UserDictionaryFormDeleteText == CultureText.Get(defaultUserDictionaryFormDeleteText, oldlang))
            {
                UserDictionaryFormDeleteText = CultureText.Get(defaultUserDictionaryFormDeleteText, newlang); //change to new language
            }
            // The select form's delete caption is tested and translated with the edit form's key,
            // so both stay in step only while both are untouched.
            if (UserDictionarySelectFormDeleteText == CultureText.Get(defaultUserDictionaryFormDeleteText, oldlang))
            {
                UserDictionarySelectFormDeleteText = CultureText.Get(defaultUserDictionaryFormDeleteText, newlang); //change to new language
            }
            if (UserDictionaryFormDictionaryLabelText == CultureText.Get(defaultUserDictionaryFormDictionaryLabelText, oldlang))
            {
                UserDictionaryFormDictionaryLabelText = CultureText.Get(defaultUserDictionaryFormDictionaryLabelText, newlang); //change to new language
            }
             // Shares the edit form's dictionary-label key for the same reason as the delete
             // caption above.
             if (UserDictionarySelectFormDictionaryLabelText == CultureText.Get(defaultUserDictionaryFormDictionaryLabelText, oldlang))
            {
                UserDictionarySelectFormDictionaryLabelText = CultureText.Get(defaultUserDictionaryFormDictionaryLabelText, newlang); //change to new language
            }
            if (UserDictionaryFormOKText == CultureText.Get(defaultUserDictionaryFormOKText, oldlang))
            {
                UserDictionaryFormOKText = CultureText.Get(defaultUserDictionaryFormOKText, newlang); //change to new language
            }
            if (UserDictionaryFormTitleText == CultureText.Get(defaultUserDictionaryFormTitleText, oldlang))
            {
                UserDictionaryFormTitleText = CultureText.Get(defaultUserDictionaryFormTitleText, newlang); //change to new language
            }
            if (UserDictionaryFormWordLabelText == CultureText.Get(defaultUserDictionaryFormWordLabelText, oldlang))
            {
                UserDictionaryFormWordLabelText = CultureText.Get(defaultUserDictionaryFormWordLabelText, newlang); //change to new language
            }

            //User Dictionary Select Form
            if(UserDictionarySelectFormCancelText==CultureText.Get(defaultUserDictionaryFormCancelText, oldlang))
            {
                // The select form's cancel caption also uses the edit form's cancel key.
                UserDictionarySelectFormCancelText = CultureText.Get(defaultUserDictionaryFormCancelText, newlang);
            }
            // The select form's file buttons use their own default keys; its OK caption has no
            // block here.
            if (UserDictionarySelectFormAddFileText == CultureText.Get(defaultUserDictionaryFormAddFileText, oldlang))
            {
                UserDictionarySelectFormAddFileText = CultureText.Get(defaultUserDictionaryFormAddFileText, newlang); //change to new language
            }
            if (UserDictionarySelectFormChangeDefaultText == CultureText.Get(defaultUserDictionaryFormChangeDefaultText, oldlang))
            {
                UserDictionarySelectFormChangeDefaultText = CultureText.Get(defaultUserDictionaryFormChangeDefaultText, newlang); //change to new language
            }
            if (UserDictionarySelectFormEditFileText == CultureText.Get(defaultUserDictionaryFormEditFileText, oldlang))
            {
                UserDictionarySelectFormEditFileText = CultureText.Get(defaultUserDictionaryFormEditFileText, newlang); //change to new language
            }
            if (UserDictionarySelectFormNewFileText == CultureText.Get(defaultUserDictionaryFormNewFileText, oldlang))
            {
                UserDictionarySelectFormNewFileText = CultureText.Get(defaultUserDictionaryFormNewFileText, newlang); //change to new language
            }
            if (UserDictionarySelectFormRemoveFileText == CultureText.Get(defaultUserDictionaryFormRemoveFileText, oldlang))
            {
                UserDictionarySelectFormRemoveFileText = CultureText.Get(defaultUserDictionaryFormRemoveFileText, newlang); //change to new language
            }
            // The select-form title key differs from the edit-form title key, so the two titles
            // translate independently.
            if (UserDictionarySelectFormTitleText == CultureText.Get(defaultUserDictionaryFormSelectTitleText, oldlang))
            {
                UserDictionarySelectFormTitleText = CultureText.Get(defaultUserDictionaryFormSelectTitleText, newlang); //change to new language
            }
            // Last text handled; after this block every untouched text that has a block here is in
            // newlang, and an ApplyTo call is needed to show the result in a view.
            if (UserDictionarySelectFormGroupBoxTitleText == CultureText.Get(defaultUserDictionaryFormGroupBoxTitleText, oldlang))
            {
                UserDictionarySelectFormGroupBoxTitleText = CultureText.Get(defaultUserDictionaryFormGroupBoxTitleText, newlang); //change to new language
            }
        }
    }
}
