using System;
using System.Windows.Forms;
using Zallavio.RapidSpell.Options;

namespace Zallavio.RapidSpell.DialogViews
{
    /// <summary>
    /// The options dialog as OptionsPresenter drives it; WindowsFormsOptions is the default view.
    /// </summary>
    public interface IDialogViewOptions : IDisposable
    {
        event EventHandler RecheckDocumentRequest;
        event EventHandler SelectUserDictionary;

        UserOptions Options { get; set; }
        DialogResult ShowDialog(object owner, bool showCheckAsYouTypeOption, bool showFindSuggestionsOption, bool showUserDictionaryButton);

        string OptionsFormAdvancedSettingsText { get; set; }
        string OptionsFormUserDictionaryEditText { get; set; }
        string OptionsFormOKText { get; set; }
        string OptionsFormAlwaysSuggestCorrectionsText { get; set; }
        string OptionsFormIgnoreInternetAddressesText { get; set; }
        string OptionsFormIgnoreWordsWithNumbersText { get; set; }
        string OptionsFormIgnoreWordsInUppercaseText { get; set; }
        string OptionsFormSuggestFromMainDictionaryOnlyText { get; set; }
        string OptionsFormIgnoreImproperCaseText { get; set; }
        string OptionsFormBasicSettingsText { get; set; }
        string OptionsFormRecheckTextText { get; set; }
        string OptionsFormTitleText { get; set; }
        string OptionsFormCancelText { get; set; }
        string OptionsFormCheckAsYouTypeText { get; set; }
    }
}
