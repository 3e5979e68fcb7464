using System;
using System.Collections;
using System.Windows.Forms;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell.DialogViews
{
    /// <summary>
    /// The dialog that edits the words of a user dictionary; the presenter keeps the word list
    /// up to date from the AddWord and RemoveWord events.
    /// </summary>
    public interface IDialogViewUserDictionaryEdit : IDisposable
    {
        event UserDictionaryEditEventHandler AddWord;
        event UserDictionaryEditEventHandler RemoveWord;

        /// <summary>
        /// Shows words, the list that AddWord and RemoveWord handlers change.
        /// </summary>
        DialogResult ShowDialog(object owner, ArrayList words);

        string UserDictionaryFormCancelText { get; set; }
        string UserDictionaryFormContentsText { get; set; }
        string UserDictionaryFormDeleteText { get; set; }
        string UserDictionaryFormDictionaryLabelText { get; set; }
        string UserDictionaryFormOKText { get; set; }
        string UserDictionaryFormTitleText { get; set; }
        string UserDictionaryFormWordLabelText { get; set; }
        string UserDictionaryFormAddText { get; set; }
    }
}
