using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Holds the twenty user-editable texts of the spell-check dialog. The
    /// ExpandableObjectConverter lets a property grid show this object as an expandable node, so
    /// each text can be edited in place. Each text starts at its English default. ApplyLanguage
    /// translates a text only while it still equals the previous language's default.
    /// </summary>
    [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class DialogTexts
    {
        /// <summary>
        /// A "&amp;" marks the next letter as the button's access key, so "&amp;Ignore" is
        /// triggered with Alt+I. The buttons use I, R, A, d, C, g and e. A new or translated
        /// caption that reuses one of these letters gives two buttons the same shortcut.
        /// </summary>
        string ignoreButtonText = "&Ignore";
        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI for the  Ignore button.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string IgnoreButtonText
        {
            get
            {
                return this.ignoreButtonText;
            }
            set
            {
                this.ignoreButtonText = value;
            }
        }


        string notInDictionaryLabelText = "Not In Dictionary:";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string NotInDictionaryLabelText
        {
            get
            {
                return this.notInDictionaryLabelText;
            }
            set
            {
                this.notInDictionaryLabelText = value;
            }
        }


        string inDictionaryLabelText = "In Dictionary:";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string InDictionaryLabelText
        {
            get
            {
                return this.inDictionaryLabelText;
            }
            set
            {
                this.inDictionaryLabelText = value;
            }
        }


        string finishedCheckingSelectionPopUpText = "Finished checking selection, would you like to check the rest of the text?";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string FinishedCheckingSelectionPopUpText
        {
            get
            {
                return this.finishedCheckingSelectionPopUpText;
            }
            set
            {
                this.finishedCheckingSelectionPopUpText = value;
            }
        }


        string finishedCheckingSelectionPopUpTitle = "Finished Checking Selection";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string FinishedCheckingSelectionPopUpTitle
        {
            get
            {
                return this.finishedCheckingSelectionPopUpTitle;
            }
            set
            {
                this.finishedCheckingSelectionPopUpTitle = value;
            }
        }


        string checkCompletePopUpText = "The spelling check is complete.";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string CheckCompletePopUpText
        {
            get
            {
                return this.checkCompletePopUpText;
            }
            set
            {
                this.checkCompletePopUpText = value;
            }
        }


        string checkCompletePopUpTitle = "Spelling";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string CheckCompletePopUpTitle
        {
            get
            {
                return this.checkCompletePopUpTitle;
            }
            set
            {
                this.checkCompletePopUpTitle = value;
            }
        }

        string checkingSpellingText = "Checking Document...";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string CheckingSpellingText
        {
            get
            {
                return this.checkingSpellingText;
            }
            set
            {
                this.checkingSpellingText = value;
            }
        }

        string resumeButtonText = "&Resume";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI for the  Resume button.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string ResumeButtonText
        {
            get
            {
                return this.resumeButtonText;
            }
            set
            {
                this.resumeButtonText = value;
            }
        }

        /// <summary>
        /// Shares the default "Spelling" with CheckCompletePopUpTitle, but each is looked up and
        /// translated on its own.
        /// </summary>
        string dialogTitleText = "Spelling";

        /// <summary>
        /// Gets or sets a value indicating the title of the dialog of the usercontrol.
        /// </summary>
        /// <value>The title shown on the user control.</value>
        public string DialogTitleText
        {
            get
            {
                return this.dialogTitleText;
            }
            set
            {
                this.dialogTitleText = value;
            }
        }

        

        string ignoreAllButtonText = "Ignore &All";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI for the  Ignore All button.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string IgnoreAllButtonText
        {
            get
            {
                return this.ignoreAllButtonText;
            }
            set
            {
                this.ignoreAllButtonText = value;
            }
        }

        string addButtonText = "A&dd";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI for the  Add button.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string AddButtonText
        {
            get
            {
                return this.addButtonText;
            }
            set
            {
                this.addButtonText = value;
            }
        }


        string suggestionsLabelText = "Suggestions:";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string SuggestionsLabelText
        {
            get
            {
                return this.suggestionsLabelText;
            }
            set
            {
                this.suggestionsLabelText = value;
            }
        }


        string changeButtonText = "&Change";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string ChangeButtonText
        {
            get
            {
                return this.changeButtonText;
            }
            set
            {
                this.changeButtonText = value;
            }
        }


        /// <summary>
        /// "Chan&amp;ge All" takes g because C is already the access key of Change.
        /// </summary>
        string changeAllButtonText = "Chan&ge All";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string ChangeAllButtonText
        {
            get
            {
                return this.changeAllButtonText;
            }
            set
            {
                this.changeAllButtonText = value;
            }
        }


        string cancelButtonText = "Canc&el";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string CancelButtonText
        {
            get
            {
                return this.cancelButtonText;
            }
            set
            {
                this.cancelButtonText = value;
            }
        }


        string findSuggestionsLabelText = "Find Suggestions?";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string FindSuggestionsLabelText
        {
            get
            {
                return this.findSuggestionsLabelText;
            }
            set
            {
                this.findSuggestionsLabelText = value;
            }
        }


        string findingSuggestionsLabelText = "Finding Suggestions...";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string FindingSuggestionsLabelText
        {
            get
            {
                return this.findingSuggestionsLabelText;
            }
            set
            {
                this.findingSuggestionsLabelText = value;
            }
        }


        string removeDuplicateWordText = "Remove duplicate word";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string RemoveDuplicateWordText
        {
            get
            {
                return this.removeDuplicateWordText;
            }
            set
            {
                this.removeDuplicateWordText = value;
            }
        }


        string noSuggestionsText = "No Suggestions.";

        /// <summary>
        /// Gets or sets a value indicating the text shown on the GUI.
        /// </summary>
        /// <value>The text shown on the GUI.</value>
        public string NoSuggestionsText
        {
            get
            {
                return this.noSuggestionsText;
            }
            set
            {
                this.noSuggestionsText = value;
            }
        }

        /// <summary>
        /// Works as a command rather than a stored value. The getter always returns false, and
        /// assigning either true or false runs the reset. RefreshProperties.All makes the grid
        /// re-read the texts the setter just rewrote. NotifyParentProperty marks the owning
        /// property as changed.
        /// </summary>
        [DesignOnly(true)]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("(Design Only) Resets the UI texts to default values for GUILanguage.")]
        public Boolean ResetText
        {
            get
            {
                // Always false, so the grid never shows a pending state and every pick triggers
                // the reset again.
                return false;
            }
            set
            {
                // Uses curLang, the language last passed to ApplyLanguage. Every text is
                // overwritten, including ones the user customised.
                this.IgnoreButtonText = CultureText.Get(defaultIgnoreButtonText, curLang);
                this.NotInDictionaryLabelText = CultureText.Get(defaultNotInDictionaryLabelText, curLang);
                this.InDictionaryLabelText = CultureText.Get(defaultInDictionaryLabelText, curLang);
                this.FinishedCheckingSelectionPopUpText = CultureText.Get(defaultFinishedCheckingSelectionPopUpText, curLang);
                this.FinishedCheckingSelectionPopUpTitle = CultureText.Get(defaultFinishedCheckingSelectionPopUpTitle, curLang);
                this.CheckCompletePopUpText = CultureText.Get(defaultCheckCompletePopUpText, curLang);
                this.CheckCompletePopUpTitle = CultureText.Get(defaultCheckCompletePopUpTitle, curLang); 
                this.CheckingSpellingText = CultureText.Get(defaultCheckingSpellingText, curLang);
                this.ResumeButtonText = CultureText.Get(defaultResumeButtonText, curLang);
                this.DialogTitleText = CultureText.Get(defaultDialogTitleText, curLang);
                this.IgnoreAllButtonText = CultureText.Get(defaultIgnoreAllButtonText, curLang);
                this.AddButtonText = CultureText.Get(defaultAddButtonText, curLang);
                this.SuggestionsLabelText = CultureText.Get(defaultSuggestionsLabelText, curLang);
                this.ChangeButtonText = CultureText.Get(defaultChangeButtonText, curLang);
                this.ChangeAllButtonText = CultureText.Get(defaultChangeAllButtonText, curLang);
                this.CancelButtonText = CultureText.Get(defaultCancelButtonText, curLang);
                this.FindSuggestionsLabelText = CultureText.Get(defaultFindSuggestionsLabelText, curLang);
                this.FindingSuggestionsLabelText = CultureText.Get(defaultFindingSuggestionsLabelText, curLang);
                this.RemoveDuplicateWordText = CultureText.Get(defaultRemoveDuplicateWordText, curLang);
                this.NoSuggestionsText = CultureText.Get(defaultNoSuggestionsText, curLang);
                // Shown on every assignment, so setting this property from code also opens a
                // message box.
                MessageBox.Show("UI text reset to default values");
            }
        }

        //Default values
        string defaultIgnoreButtonText = "&Ignore";
        /// <summary>
        /// These are the keys passed to CultureText.Get and are never reassigned. Keep each one
        /// equal to the matching field's initial value above. ApplyLanguage compares the current
        /// texts with these keys looked up for the old language.
        /// </summary>
        string defaultNotInDictionaryLabelText = "Not In Dictionary:";
        string defaultInDictionaryLabelText = "In Dictionary:";
        string defaultFinishedCheckingSelectionPopUpText = "Finished checking selection, would you like to check the rest of the text?";
        string defaultFinishedCheckingSelectionPopUpTitle = "Finished Checking Selection";
        string defaultCheckCompletePopUpText = "The spelling check is complete.";
        string defaultCheckCompletePopUpTitle = "Spelling";
        string defaultCheckingSpellingText = "Checking Document...";
        string defaultResumeButtonText = "&Resume";
        string defaultDialogTitleText = "Spelling";
        string defaultIgnoreAllButtonText = "Ignore &All";
        string defaultAddButtonText = "A&dd";
        string defaultSuggestionsLabelText = "Suggestions:";
        string defaultChangeButtonText = "&Change";
        string defaultChangeAllButtonText = "Chan&ge All";
        string defaultCancelButtonText = "Canc&el";
        string defaultFindSuggestionsLabelText = "Find Suggestions?";
        string defaultFindingSuggestionsLabelText = "Finding Suggestions...";
        string defaultRemoveDuplicateWordText = "Remove duplicate word";
        string defaultNoSuggestionsText = "No Suggestions.";


        /// <summary>
        /// Copies every text onto the dialog, one property per text; rs must not be null. The
        /// strings are assigned, not bound, so later edits here reach the dialog only on the next
        /// call.
        /// </summary>
        internal void ApplyToRSGUI(IUserInterfaceForm rs)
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
        }

        /// <summary>
        /// Starts as English to match the English initial texts. ResetText reads it, so it must
        /// hold the language the texts are currently meant to be in.
        /// </summary>
        LanguageType curLang = LanguageType.ENGLISH;
        /// <summary>
        /// Translates only the texts the user left at their default. Each text is compared with the
        /// default looked up for oldlang, using an exact, case-sensitive match, and is replaced
        /// with the newlang lookup only when they are equal. For example, when switching from
        /// English, "&amp;Ignore" is replaced, while a user's "Skip" stays as it is. A custom text
        /// that happens to equal the old default is translated too. oldlang must be the language
        /// the texts are actually in; texts that don't match are left untouched.
        /// </summary>
        internal void ApplyLanguage(LanguageType newlang, LanguageType oldlang)
        {
            // Set before the comparisons so that a later ResetText uses the new language, even
            // when none of the texts below match.
            curLang = newlang; //update cur language
            if (this.IgnoreButtonText == CultureText.Get(defaultIgnoreButtonText, oldlang))
                this.IgnoreButtonText = CultureText.Get(defaultIgnoreButtonText, newlang);
            
            if (this.NotInDictionaryLabelText == CultureText.Get(defaultNotInDictionaryLabelText, oldlang))
                this.NotInDictionaryLabelText = CultureText.Get(defaultNotInDictionaryLabelText, newlang);

            if (this.InDictionaryLabelText == CultureText.Get(defaultInDictionaryLabelText, oldlang))
                this.InDictionaryLabelText = CultureText.Get(defaultInDictionaryLabelText, newlang);

            if (this.FinishedCheckingSelectionPopUpText == CultureText.Get(defaultFinishedCheckingSelectionPopUpText, oldlang))
                this.FinishedCheckingSelectionPopUpText = CultureText.Get(defaultFinishedCheckingSelectionPopUpText, newlang);

            if (this.FinishedCheckingSelectionPopUpTitle == CultureText.Get(defaultFinishedCheckingSelectionPopUpTitle, oldlang))
                this.FinishedCheckingSelectionPopUpTitle = CultureText.Get(defaultFinishedCheckingSelectionPopUpTitle, newlang);

            if (this.CheckCompletePopUpText == CultureText.Get(defaultCheckCompletePopUpText, oldlang))
                this.CheckCompletePopUpText = CultureText.Get(defaultCheckCompletePopUpText, newlang);

            if (this.CheckCompletePopUpTitle == CultureText.Get(defaultCheckCompletePopUpTitle, oldlang))
                this.CheckCompletePopUpTitle = CultureText.Get(defaultCheckCompletePopUpTitle, newlang);

            if (this.CheckingSpellingText == CultureText.Get(defaultCheckingSpellingText, oldlang))
                this.CheckingSpellingText = CultureText.Get(defaultCheckingSpellingText, newlang);

            if (this.ResumeButtonText == CultureText.Get(defaultResumeButtonText, oldlang))
                this.ResumeButtonText = CultureText.Get(defaultResumeButtonText, newlang);

            if (this.DialogTitleText == CultureText.Get(defaultDialogTitleText, oldlang))
                this.DialogTitleText = CultureText.Get(defaultDialogTitleText, newlang);

            if (this.IgnoreAllButtonText == CultureText.Get(defaultIgnoreAllButtonText, oldlang))
                this.IgnoreAllButtonText = CultureText.Get(defaultIgnoreAllButtonText, newlang);

            if (this.AddButtonText == CultureText.Get(defaultAddButtonText, oldlang))
                this.AddButtonText = CultureText.Get(defaultAddButtonText, newlang);

            if (this.SuggestionsLabelText == CultureText.Get(defaultSuggestionsLabelText, oldlang))
                this.SuggestionsLabelText = CultureText.Get(defaultSuggestionsLabelText, newlang);

            if (this.ChangeButtonText == CultureText.Get(defaultChangeButtonText, oldlang))
                this.ChangeButtonText = CultureText.Get(defaultChangeButtonText, newlang);

            if (this.ChangeAllButtonText == CultureText.Get(defaultChangeAllButtonText, oldlang))
                this.ChangeAllButtonText = CultureText.Get(defaultChangeAllButtonText, newlang);

            if (this.CancelButtonText == CultureText.Get(defaultCancelButtonText, oldlang))
                this.CancelButtonText = CultureText.Get(defaultCancelButtonText, newlang);

            if (this.FindSuggestionsLabelText == CultureText.Get(defaultFindSuggestionsLabelText, oldlang))
                this.FindSuggestionsLabelText = CultureText.Get(defaultFindSuggestionsLabelText, newlang);

            if (this.FindingSuggestionsLabelText == CultureText.Get(defaultFindingSuggestionsLabelText, oldlang))
                this.FindingSuggestionsLabelText = CultureText.Get(defaultFindingSuggestionsLabelText, newlang);

            if (this.RemoveDuplicateWordText == CultureText.Get(defaultRemoveDuplicateWordText, oldlang))
                this.RemoveDuplicateWordText = CultureText.Get(defaultRemoveDuplicateWordText, newlang);

            if (this.NoSuggestionsText == CultureText.Get(defaultNoSuggestionsText, oldlang))
                this.NoSuggestionsText = CultureText.Get(defaultNoSuggestionsText, newlang);
        }
    }
}
