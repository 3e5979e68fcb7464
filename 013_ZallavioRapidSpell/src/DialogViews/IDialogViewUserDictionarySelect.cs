using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zallavio.RapidSpell.Options;

namespace Zallavio.RapidSpell.DialogViews
{
    /// <summary>
    /// The dialog that chooses the user dictionary files and the default one.
    /// </summary>
    public interface IDialogViewUserDictionarySelect : IDisposable
    {
        event UserDictionaryFormEventHandler AddFile;
        event UserDictionaryFormEventHandler RemoveFile;
        event UserDictionaryFormEventHandler EditFile;

        /// <summary>
        /// Shows files with defaultFile chosen as the default.
        /// </summary>
        DialogResult ShowDialog(object owner, List<string> files, string defaultFile);

        /// <summary>
        /// The file chosen as the default.
        /// </summary>
        object DefaultUserDictionaryItem { get; }

        string UserDictionarySelectFormAddText { get; set; }
        string UserDictionarySelectFormChangeDefaultText { get; set; }
        string UserDictionarySelectFormEditText { get; set; }
        string UserDictionarySelectFormNewText { get; set; }
        string UserDictionarySelectFormRemoveText { get; set; }
        string UserDictionarySelectFormOkText { get; set; }
        string UserDictionarySelectFormCancelText { get; set; }
        string UserDictionarySelectFormTitleText { get; set; }
        string UserDictionarySelectFormGroupBoxTitleText { get; set; }
    }
}
