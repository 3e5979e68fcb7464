using System;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Handles a change to the words of a user dictionary.
    /// </summary>
    public delegate void ListChangedEventHandler(object sender, ListChangedEventArgs e);

    /// <summary>
    /// Passed when the words of a user dictionary change.
    /// </summary>
    public class ListChangedEventArgs : EventArgs
    {
        /// <summary>
        /// What happened to the list.
        /// </summary>
        public enum ListChangeOperation
        {
            Add, Remove, ContentReload
        };

        private ListChangeOperation operation;
        private string word;

        /// <summary>
        /// word is the added or removed word, null for ContentReload.
        /// </summary>
        public ListChangedEventArgs(ListChangeOperation operation, string word)
        {
            this.operation = operation;
            this.word = word;
        }

        public ListChangeOperation Operation
        {
            get { return operation; }
        }

        public string Word
        {
            get { return word; }
        }
    }
}
