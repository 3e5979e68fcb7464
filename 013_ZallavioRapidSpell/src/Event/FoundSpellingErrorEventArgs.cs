using System;

namespace Zallavio.RapidSpell.Event
{
    /// <summary>
    /// Passed when a spelling error is found as you type; a handler may set Replacement to
    /// correct the word.
    /// </summary>
    public class FoundSpellingErrorEventArgs : EventArgs
    {
        private BadWord badWord;
        private object textBox;
        private string replacement;

        public FoundSpellingErrorEventArgs(BadWord badWord, object textBox)
        {
            this.badWord = badWord;
            this.textBox = textBox;
        }

        public BadWord BadWord
        {
            get { return badWord; }
        }

        public object TextBox
        {
            get { return textBox; }
        }

        public string Replacement
        {
            get { return replacement; }
            set { replacement = value; }
        }
    }

    public delegate void FoundSpellingErrorEventHandler(object sender, FoundSpellingErrorEventArgs e);
}
