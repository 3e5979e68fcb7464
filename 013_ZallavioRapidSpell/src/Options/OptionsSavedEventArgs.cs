using System;

namespace Zallavio.RapidSpell.Options
{
    /// <summary>
    /// Passed when the user options are saved.
    /// </summary>
    public class OptionsSavedEventArgs : EventArgs
    {
        private bool textRecheckRequired;

        public OptionsSavedEventArgs(bool textRecheckRequired)
        {
            this.textRecheckRequired = textRecheckRequired;
        }

        /// <summary>
        /// Whether a changed setting means the text should be checked again.
        /// </summary>
        public bool TextRecheckRequired
        {
            get { return textRecheckRequired; }
        }
    }

    public delegate void OptionsSavedEventHandler(object sender, OptionsSavedEventArgs e);

    /// <summary>
    /// Handles the file events of the user dictionary select view.
    /// </summary>
    public delegate void UserDictionaryFormEventHandler(object sender, UserDictionaryFormEventArgs e);
}
