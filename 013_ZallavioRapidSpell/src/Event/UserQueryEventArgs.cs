using System;

namespace Zallavio.RapidSpell.Event
{
    /// <summary>
    /// Passed when the dialog shows the user a bad word.
    /// </summary>
    public class UserQueryEventArgs : EventArgs
    {
        private BadWord badWord;
        private object textBox;

        public UserQueryEventArgs(BadWord badWord, object textBox)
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
    }

    public delegate void UserQueryEventHandler(object sender, UserQueryEventArgs e);
}
