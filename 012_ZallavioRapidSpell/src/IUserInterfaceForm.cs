/*
 * Defines the contract for a spell-check dialog and a factory that creates one. Many members share
 * names and types with System.Windows.Forms.Form, so a Form subclass satisfies them through
 * inherited members. Only the spell-check settings, text targets, events and label strings then
 * need new code. Callers get an instance from IUserInterfaceFormProvider.CreateUserInterfaceForm
 * and work through this interface alone, without knowing the concrete form type.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
    public interface IUserInterfaceForm
    {
        /// <summary>
        /// Windows Forms will not show a form again after Dispose, so a caller holding this
        /// reference checks IsDisposed before reusing it.
        /// </summary>
        bool IsDisposed { get; }
        Zallavio.RapidSpell.ICheckerEngine CheckerEngine { get; set; }
        System.Drawing.Icon Icon { get; set; }

        void Dispose();

        bool ControlBox { get; set; }
        System.Drawing.Rectangle DesktopBounds { get; set; }
        System.Drawing.Point DesktopLocation { get; set; }
        System.Windows.Forms.SizeGripStyle SizeGripStyle { get; set; }
        bool ShowInTaskbar { get; set; }

        /// <summary>
        /// The event delegate types are nested in RapidSpellGUI, so handlers of those delegate
        /// types attach here as well.
        /// </summary>
        event RapidSpellGUI.SpellCheckEventHandler SpellCheckStarted;

        event RapidSpellGUI.SpellCheckEventHandler SpellCheckFinished;

        event RapidSpellGUI.WordIgnoredEventHandler WordIgnored;

        event RapidSpellGUI.WordChangedEventHandler WordChanged;

        event RapidSpellGUI.WordAddedEventHandler WordAdded;

        /// <summary>
        /// Takes a plain int; SuggestionsMethodType is int-backed with PhoneticSuggestions 0 and
        /// HashingSuggestions 1, so its values can be passed with a cast.
        /// </summary>
        void SetSuggestionsMethod(int method);

        bool CheckCompoundWords { get; set; }

        bool IgnoreWordsWithDigits { get; set; }


        string IgnoreButtonText { get; set; }

        string IgnoreAllButtonText { get; set; }

        System.Windows.Forms.FormBorderStyle FormBorderStyle { get; set; }

        string ChangeButtonText { get; set; }

        string ChangeAllButtonText { get; set; }

        string AddButtonText { get; set; }

        string CancelButtonText { get; set; }

        string FindSuggestionsLabelText { get; set; }

        string FindingSuggestionsLabelText { get; set; }

        string RemoveDuplicateWordText { get; set; }

        string NoSuggestionsText { get; set; }

        string NotInDictionaryLabelText { get; set; }

        string InDictionaryLabelText { get; set; }

        string SuggestionsLabelText { get; set; }

        string FinishedCheckingSelectionPopUpText { get; set; }

        string FinishedCheckingSelectionPopUpTitle { get; set; }

        string CheckCompletePopUpText { get; set; }

        string CheckCompletePopUpTitle { get; set; }

        string CheckingSpellingText { get; set; }

        string ResumeButtonText { get; set; }

        string DialogTitleText { get; set; }

        bool SuggestSplitWords { get; set; }

        bool WarnDuplicates { get; set; }

        bool ModalMode { get; set; }

        bool ModalAutoDispose { get; set; }

        void SetSeparateHyphenWords(bool f);

        bool GetSeparateHyphenWords();

        void Check();

        System.Windows.Forms.IWin32Window ModalOwner { get; set; }

        /// <summary>
        /// The two overloads let the check target either a standard Windows Forms TextBoxBase or
        /// any ISpellCheckableTextComponent, so controls outside the TextBoxBase hierarchy can
        /// still be reached through that interface.
        /// </summary>
        void Check(System.Windows.Forms.TextBoxBase textComponent);
        void Check(ISpellCheckableTextComponent textComponent);

        bool QueryTextBoxMultiline { get; set; }

        string DictFilePath { get; set; }

        LanguageType LanguageParser { get; set; }

        bool LookIntoHyphenatedText { get; set; }

        LanguageType GUILanguage { get; set; }

        bool IgnoreXML { get; set; }

        void SetShowFinishedMessageBox(bool b);

        bool IsShowFinishedMessageBox();

        void SetTextComponentToCheck(System.Windows.Forms.TextBoxBase textComponent);
        void SetTextComponentToCheck(ISpellCheckableTextComponent textComponent);

        void SetUserDictionaryFile(string userDictionaryFile);

        void SetUserDictionary(UserDictionary userDictionary);

        void Remove();

        void SetIncludeUserDictionaryInSuggestions(bool v);

        bool GetIncludeUserDictionaryInSuggestions();

        void SetIgnoreCapitalizedWords(bool v);

        bool GetIgnoreCapitalizedWords();

        void SetConsiderationRange(int w);

        int GetConsiderationRange();

        bool MinimizeBox { get; set; }

        bool TopMost { get; set; }

        /// <summary>
        /// Windows Forms rejects a Parent for a form whose TopLevel is true, so TopLevel has to be
        /// set false before Parent when the dialog is placed inside another control.
        /// </summary>
        bool TopLevel { get; set; }

        System.Windows.Forms.Control Parent { get; set; }

        System.Windows.Forms.Form MdiParent { get; set; }

        event EventHandler Load;

        bool DisposeAtEnd { get; set; }

        /// <summary>
        /// Get-only, so only the implementing form decides whether a check counts as cancelled.
        /// </summary>
        bool Cancelled { get; }

        System.Drawing.Point Location { get; set; }

        bool Visible { get; set; }

        void Close();

        System.Drawing.Color BackColor { get; set; }

        System.Drawing.Color ForeColor { get; set; }

        System.Windows.Forms.FormStartPosition StartPosition { get; set; }

        bool FindCapitalizedSuggestions { get; set; }
    }

    public interface IUserInterfaceFormProvider
    {
        IUserInterfaceForm CreateUserInterfaceForm();
    }
}
