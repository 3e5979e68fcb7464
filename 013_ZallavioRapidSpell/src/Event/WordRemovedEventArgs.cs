using System;

namespace Zallavio.RapidSpell.Event
{
    /// <summary>
    /// Passed when a word is removed from the user dictionary.
    /// </summary>
    public class WordRemovedEventArgs : EventArgs
    {
        private string word;

        public WordRemovedEventArgs(string word)
        {
            this.word = word;
        }

        public string Word
        {
            get { return word; }
        }
    }

    public delegate void WordRemovedEventHandler(object sender, WordRemovedEventArgs e);
}
