using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.RapidSpell.DialogViews
{
    /// <summary>
    /// The spell check dialog as the presenter drives it; WindowsForms is the default view.
    /// </summary>
    public interface IDialogView : IDisposable
    {
        /// <summary>
        /// Runs the delegate on the thread that owns the view's controls.
        /// </summary>
        void UIThreadInvoke(Delegate d);
        void UIThreadInvoke(Delegate d, object[] parameters);
        DialogResult ShowDialog(object owner);
        DialogResult ShowDialog();
        DialogResult ShowMessageBox(string message, String title, MessageBoxButtons buttons, MessageBoxIcon icon);
        void Show();
        void Close();
        bool Focus();
        bool IsDisposed { get; }
        bool Visible { get; set; }
        Point Location { get; set; }

        /// <summary>
        /// The sentence is passed in three parts so the view can highlight the word with
        /// HighlightFontColor and HighlightFontStyle.
        /// </summary>
        void SetQuery(string beforeSentence, string word, string afterSentence);
        string GetQueryCorrection();
        Color HighlightFontColor { get; set; }
        FontStyle HighlightFontStyle { get; set; }
        bool QueryTextBoxMultiline { get; set; }

        string NotInDictionaryLabelText { get; set; }
        string Title { get; set; }
        string IgnoreButtonText { get; set; }
        string IgnoreAllButtonText { get; set; }
        string AddButtonText { get; set; }
        string ChangeButtonText { get; set; }
        string ChangeAllButtonText { get; set; }
        string CancelButtonText { get; set; }
        string OptionsButtonText { get; set; }
        string UndoButtonText { get; set; }
        string SuggestionFinderCheckBoxText { get; set; }
        string SuggestionsLabelText { get; set; }

        bool IgnoreButtonEnabled { get; set; }
        bool IgnoreAllButtonEnabled { get; set; }
        bool AddButtonEnabled { get; set; }
        bool AddButtonVisible { get; set; }
        bool ChangeButtonEnabled { get; set; }
        bool ChangeAllButtonEnabled { get; set; }
        bool UndoButtonEnabled { get; set; }
        bool ShowOptionsButton { get; set; }
        bool ShowUndoButton { get; set; }
        bool SuggestionFinderCheckBoxEnabled { get; set; }
        bool SuggestionFinderCheckBoxChecked { get; set; }
        bool SuggestionsListEnabled { get; set; }
        bool SuggestionsLabelEnabled { get; set; }

        void IgnoreButtonSelect();
        void SuggestionsListClear();
        void SuggestionsListDeselect();
        String SuggestionsListSelectedItem { get; }
        /// <summary>
        /// Typed as object, so the presenter and the view must agree on the collection type it
        /// holds.
        /// </summary>
        Object SuggestionsListItems { get; set; }

        /// <summary>
        /// Pair with UnregisterEvents using the same handler instance, or the view keeps calling
        /// the old handler.
        /// </summary>
        void RegisterEvents(IDialogViewEventHandler handler);
        void UnregisterEvents(IDialogViewEventHandler handler);
    }
}
