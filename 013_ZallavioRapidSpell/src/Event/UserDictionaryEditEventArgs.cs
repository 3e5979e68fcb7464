using System;

namespace Zallavio.RapidSpell.Event
{
    /// <summary>
    /// Passed when a word is added or deleted in the user dictionary edit view.
    /// </summary>
    public class UserDictionaryEditEventArgs : EventArgs
    {
        private string word;

        public UserDictionaryEditEventArgs(string word)
        {
            this.word = word;
        }

        public string Word
        {
            get { return word; }
        }
    }

    public delegate void UserDictionaryEditEventHandler(object sender, UserDictionaryEditEventArgs e);
}
