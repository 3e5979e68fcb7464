/*
 * Holds the editable captions, labels and pop-up messages of the spell-check dialog, each as a
 * read/write property seeded with an English literal. ApplyLanguage moves the texts the caller has
 * not customised into a new language, and records that language in curLang. The design-time
 * _ResetText setter reads curLang to reset every text to the translated default. ApplyToRSGUI
 * pushes the current values onto an IUserInterfaceForm. Run ApplyLanguage before ApplyToRSGUI if
 * the form should show the new language, because the form only receives the values current when it
 * is called.
 */
using System.Collections.Generic;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// NotifyParentProperty on _ResetText goes with this converter, so a change made inside the
    /// expanded node is reported to the owning object's entry in the grid.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))] //show texts with a + to expand
    public class DialogTexts
    {
        /// <summary>
        /// Each backing field starts with the same literal as its matching default* field further
        /// down. ApplyLanguage only counts a text as untouched when it still equals CultureText.Get
        /// of that default for the old language.
        /// </summary>
        private string ignoreButtonText = "Ignore";
        /// <summary>Sets text to be used for the "Ignore" button.</summary>
        public string IgnoreButtonText
        {
            get { return ignoreButtonText; }
            // The setters do no checks, so null or empty strings are stored as given and are later
            // copied to the form unchanged.
            set { ignoreButtonText = value; }
        }

        /// <summary>
        /// Like every pair in this class, this field is held per instance, so two DialogTexts
        /// objects can carry different wording.
        /// </summary>
        private string notInDictionaryLabelText = "Not In Dictionary:";
        /// <summary>Sets text to be used for the "Not In Dictionary" label.</summary>
        public string NotInDictionaryLabelText
        {
            get { return notInDictionaryLabelText; }
            set { notInDictionaryLabelText = value; }
        }

        private string inDictionaryLabelText = "In Dictionary:";
        /// <summary>Sets text to be used for the "In Dictionary" label.</summary>
        public string InDictionaryLabelText
        {
            get { return inDictionaryLabelText; }
            set { inDictionaryLabelText = value; }
        }

        /// <summary>
        /// The longest default; it is both the body of the selection-finished prompt and, through
        /// its default* twin, the lookup key for its translation.
        /// </summary>
        private string finishedCheckingSelectionPopUpText = "Finished checking selection, would you like to check the rest of the text?";
        /// <summary>Sets text to be used for the finished checking selection pop up.</summary>
        public string FinishedCheckingSelectionPopUpText
        {
            get { return finishedCheckingSelectionPopUpText; }
            set { finishedCheckingSelectionPopUpText = value; }
        }

        private string finishedCheckingSelectionPopUpTitle = "Finished Checking Selection";
        /// <summary>Sets text to be used for the finished checking selection pop up title.</summary>
        public string FinishedCheckingSelectionPopUpTitle
        {
            get { return finishedCheckingSelectionPopUpTitle; }
            set { finishedCheckingSelectionPopUpTitle = value; }
        }

        private string checkCompletePopUpText = "The spelling check is complete.";
        /// <summary>Sets text to be used for the check complete pop up.</summary>
        public string CheckCompletePopUpText
        {
            get { return checkCompletePopUpText; }
            set { checkCompletePopUpText = value; }
        }

        private string checkCompletePopUpTitle = "Spelling";
        /// <summary>Sets text to be used for the check complete pop up title.</summary>
        public string CheckCompletePopUpTitle
        {
            get { return checkCompletePopUpTitle; }
            set { checkCompletePopUpTitle = value; }
        }

        /// <summary>
        /// CheckingSpellingText drops the usual Label/Button suffix, and its name differs from its
        /// default text; the property name is what ApplyToRSGUI and ApplyLanguage match on.
        /// </summary>
        private string checkingSpellingText = "Checking Document...";
        /// <summary>Sets text to be used for the "Checking Document..." label.</summary>
        public string CheckingSpellingText
        {
            get { return checkingSpellingText; }
            set { checkingSpellingText = value; }
        }

        private string resumeButtonText = "Resume";
        /// <summary>Sets text to be used for the "Resume" button.</summary>
        public string ResumeButtonText
        {
            get { return resumeButtonText; }
            set { resumeButtonText = value; }
        }

        /// <summary>
        /// This default is the same literal as CheckCompletePopUpTitle's default, but each is
        /// looked up and compared on its own, so customising one leaves the other free to follow a
        /// language change.
        /// </summary>
        private string dialogTitleText = "Spelling";
        /// <summary>Sets text to be used for the spell check dialog title.</summary>
        public string DialogTitleText
        {
            get { return dialogTitleText; }
            set { dialogTitleText = value; }
        }

        private string ignoreAllButtonText = "Ignore All";
        /// <summary>Sets text to be used for the "Ignore All" button.</summary>
        public string IgnoreAllButtonText
        {
            get { return ignoreAllButtonText; }
            set { ignoreAllButtonText = value; }
        }

        private string addButtonText = "Add";
        /// <summary>Sets text to be used for the "Add" button.</summary>
        public string AddButtonText
        {
            get { return addButtonText; }
            set { addButtonText = value; }
        }

        private string suggestionsLabelText = "Suggestions:";
        /// <summary>Sets text to be used for the "Suggestions" label.</summary>
        public string SuggestionsLabelText
        {
            get { return suggestionsLabelText; }
            set { suggestionsLabelText = value; }
        }

        private string changeButtonText = "Change";
        /// <summary>Sets text to be used for the "Change" button.</summary>
        public string ChangeButtonText
        {
            get { return changeButtonText; }
            set { changeButtonText = value; }
        }

        private string changeAllButtonText = "Change All";
        /// <summary>Sets text to be used for the "Change All" button.</summary>
        public string ChangeAllButtonText
        {
            get { return changeAllButtonText; }
            set { changeAllButtonText = value; }
        }

        private string cancelButtonText = "Cancel";
        /// <summary>Sets text to be used for the "Cancel" button.</summary>
        public string CancelButtonText
        {
            get { return cancelButtonText; }
            set { cancelButtonText = value; }
        }

        private string findSuggestionsLabelText = "Find Suggestions?";
        /// <summary>Sets text to be used for the "Find Suggestions" label.</summary>
        public string FindSuggestionsLabelText
        {
            get { return findSuggestionsLabelText; }
            set { findSuggestionsLabelText = value; }
        }

        private string findingSuggestionsLabelText = "Finding Suggestions...";
        /// <summary>Sets text to be used for the "Finding Suggestions..." label.</summary>
        public string FindingSuggestionsLabelText
        {
            get { return findingSuggestionsLabelText; }
            set { findingSuggestionsLabelText = value; }
        }

        private string removeDuplicateWordText = "Remove duplicate word";
        /// <summary>Sets text to be used for the "Remove duplicate word" label.</summary>
        public string RemoveDuplicateWordText
        {
            get { return removeDuplicateWordText; }
            set { removeDuplicateWordText = value; }
        }

        private string noSuggestionsText = "No Suggestions.";
        /// <summary>Sets text to be used for the "No Suggestions" label.</summary>
        public string NoSuggestionsText
        {
            get { return noSuggestionsText; }
            set { noSuggestionsText = value; }
        }

        //only here to make the property grid happy
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DesignOnly(true),System.ComponentModel.NotifyParentProperty(true)]
        [System.ComponentModel.Description("(Design Only) Resets the UI texts to default values for GUILanguage.")]
        public bool _ResetText
        {
            // The getter always returns false, so the grid never shows a stored state. Assigning
            // either true or false runs the setter, which ignores value.
            get { return false; }
            set {
                // Each text is overwritten with the curLang translation of its default, whether or
                // not it was customised; this discards edits that ApplyLanguage would have kept.
                // curLang is ENGLISH until ApplyLanguage first runs.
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
                IgnoreAllButtonText= CultureText.Get(defaultIgnoreAllButtonText, curLang);
                AddButtonText= CultureText.Get(defaultAddButtonText, curLang);
                SuggestionsLabelText= CultureText.Get(defaultSuggestionsLabelText, curLang);
                ChangeButtonText= CultureText.Get(defaultChangeButtonText, curLang);
                ChangeAllButtonText= CultureText.Get(defaultChangeAllButtonText, curLang);
                CancelButtonText= CultureText.Get(defaultCancelButtonText, curLang);
                FindSuggestionsLabelText= CultureText.Get(defaultFindSuggestionsLabelText, curLang);
                FindingSuggestionsLabelText= CultureText.Get(defaultFindingSuggestionsLabelText, curLang);
                RemoveDuplicateWordText= CultureText.Get(defaultRemoveDuplicateWordText, curLang); 
                NoSuggestionsText= CultureText.Get(defaultNoSuggestionsText, curLang);
                // The message box shows on every assignment; together with RefreshProperties.All
                // it gives the designer visible feedback that the reset happened.
                System.Windows.Forms.MessageBox.Show("UI text reset to default values");

            }
        }

        /// <summary>Applies all the dialog text texts to a userinterface class.</summary>
        /// <param name="rs">The user interface to apply the text to</param>
        internal void ApplyToRSGUI(IUserInterfaceForm rs)
        {
            // One-way copy of the current values into the form. Later edits to this object do not
            // reach the form until this method is called again.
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
            // The remaining assignments follow the same one-to-one pattern: each property of the
            // form is set from the property of the same name here, so a text added to this class
            // also needs a line here to reach the dialog.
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

        
        //these are here so property grid can refresh
        private string defaultIgnoreButtonText = "Ignore";
        private string defaultNotInDictionaryLabelText = "Not In Dictionary:";
        private string defaultInDictionaryLabelText = "In Dictionary:";
        private string defaultFinishedCheckingSelectionPopUpText = "Finished checking selection, would you like to check the rest of the text?";
        private string defaultFinishedCheckingSelectionPopUpTitle = "Finished Checking Selection";
        private string defaultCheckCompletePopUpText = "The spelling check is complete.";
        private string defaultCheckCompletePopUpTitle = "Spelling";
        private string defaultCheckingSpellingText = "Checking Document...";
        private string defaultResumeButtonText = "Resume";
        private string defaultDialogTitleText = "Spelling";
        private string defaultIgnoreAllButtonText = "Ignore All";
        private string defaultAddButtonText = "Add";
        private string defaultSuggestionsLabelText = "Suggestions:";
        private string defaultChangeButtonText = "Change";
        private string defaultChangeAllButtonText = "Change All";
        private string defaultCancelButtonText = "Cancel";
        private string defaultFindSuggestionsLabelText = "Find Suggestions?";
        private string defaultFindingSuggestionsLabelText = "Finding Suggestions...";
        private string defaultRemoveDuplicateWordText = "Remove duplicate word";
        private string defaultNoSuggestionsText = "No Suggestions.";
        /// <summary>
        /// The language the untouched texts are currently in. ApplyLanguage sets it, and the
        /// _ResetText setter uses it to choose which translation to restore.
        /// </summary>
        private LanguageType curLang = LanguageType.ENGLISH;

        /// <summary>
        /// curLang is updated before the comparisons, so a later reset uses newlang even if no text
        /// matched. Passing an oldlang other than the one the texts were produced in makes every
        /// comparison fail. In that case no text is changed.
        /// </summary>
        internal void ApplyLanguage(LanguageType newlang, LanguageType oldlang)
        {
            curLang = newlang;
                // Test for untouched text, with CancelButtonText as the example. If it was changed
                // to "Stop", it is compared with CultureText.Get("Cancel", oldlang), does not
                // match and is kept. Left as the old translation, it matches and is replaced by
                // CultureText.Get("Cancel", newlang). The comparison is an exact, case-sensitive
                // string equality.
                if (IgnoreButtonText == CultureText.Get(defaultIgnoreButtonText, oldlang))
                    IgnoreButtonText = CultureText.Get(defaultIgnoreButtonText, newlang);
                if (NotInDictionaryLabelText == CultureText.Get(defaultNotInDictionaryLabelText, oldlang))
                    NotInDictionaryLabelText = CultureText.Get(defaultNotInDictionaryLabelText, newlang);
                if (InDictionaryLabelText == CultureText.Get(defaultInDictionaryLabelText, oldlang))
                    InDictionaryLabelText = CultureText.Get(defaultInDictionaryLabelText, newlang);
                if (FinishedCheckingSelectionPopUpText == CultureText.Get(defaultFinishedCheckingSelectionPopUpText, oldlang))
                    FinishedCheckingSelectionPopUpText = CultureText.Get(defaultFinishedCheckingSelectionPopUpText, newlang);
                // Titles are checked on their own, so a custom pop-up body does not stop its
                // untouched title from being translated.
                if (FinishedCheckingSelectionPopUpTitle == CultureText.Get(defaultFinishedCheckingSelectionPopUpTitle, oldlang))
                    FinishedCheckingSelectionPopUpTitle = CultureText.Get(defaultFinishedCheckingSelectionPopUpTitle, newlang);
                if (CheckCompletePopUpText == CultureText.Get(defaultCheckCompletePopUpText, oldlang))
                    CheckCompletePopUpText = CultureText.Get(defaultCheckCompletePopUpText, newlang);
                if (CheckCompletePopUpTitle == CultureText.Get(defaultCheckCompletePopUpTitle, oldlang))
                    CheckCompletePopUpTitle = CultureText.Get(defaultCheckCompletePopUpTitle, newlang);
                if (CheckingSpellingText == CultureText.Get(defaultCheckingSpellingText, oldlang))
                    CheckingSpellingText = CultureText.Get(defaultCheckingSpellingText, newlang);
                if (ResumeButtonText == CultureText.Get(defaultResumeButtonText, oldlang))
                    ResumeButtonText = CultureText.Get(defaultResumeButtonText, newlang);
                // A dialog title that equals the old translation is treated as untouched even if
                // the caller typed that same wording by hand, because only the string value is
                // compared.
                if (DialogTitleText == CultureText.Get(defaultDialogTitleText, oldlang))
                    DialogTitleText = CultureText.Get(defaultDialogTitleText, newlang);
            // From here on the checks match the ones above: compare with the old translation of
            // the fixed default, and replace only on an exact match.
            if (IgnoreAllButtonText == CultureText.Get(defaultIgnoreAllButtonText, oldlang))
                IgnoreAllButtonText = CultureText.Get(defaultIgnoreAllButtonText, newlang);
            if (AddButtonText == CultureText.Get(defaultAddButtonText, oldlang))
                AddButtonText = CultureText.Get(defaultAddButtonText, newlang);
            if (SuggestionsLabelText == CultureText.Get(defaultSuggestionsLabelText, oldlang))
                SuggestionsLabelText = CultureText.Get(defaultSuggestionsLabelText, newlang);
            if (ChangeButtonText == CultureText.Get(defaultChangeButtonText, oldlang))
                ChangeButtonText = CultureText.Get(defaultChangeButtonText, newlang);
            if (ChangeAllButtonText == CultureText.Get(defaultChangeAllButtonText, oldlang))
                ChangeAllButtonText = CultureText.Get(defaultChangeAllButtonText, newlang);
            if (CancelButtonText == CultureText.Get(defaultCancelButtonText, oldlang))
                CancelButtonText = CultureText.Get(defaultCancelButtonText, newlang);
            if (FindSuggestionsLabelText == CultureText.Get(defaultFindSuggestionsLabelText, oldlang))
                FindSuggestionsLabelText = CultureText.Get(defaultFindSuggestionsLabelText, newlang);
            if (FindingSuggestionsLabelText == CultureText.Get(defaultFindingSuggestionsLabelText, oldlang))
                FindingSuggestionsLabelText = CultureText.Get(defaultFindingSuggestionsLabelText, newlang);
            // If oldlang and newlang are the same, each matching text is replaced by the same
            // translation, so the call leaves every text as it was.
            if (RemoveDuplicateWordText == CultureText.Get(defaultRemoveDuplicateWordText, oldlang))
                RemoveDuplicateWordText = CultureText.Get(defaultRemoveDuplicateWordText, newlang);
            // NoSuggestionsText is the last check. A text missing from this list would stay in the
            // old language after a language change while its siblings moved on.
            if (NoSuggestionsText == CultureText.Get(defaultNoSuggestionsText, oldlang))
                NoSuggestionsText = CultureText.Get(defaultNoSuggestionsText, newlang);
        }
    }
}
