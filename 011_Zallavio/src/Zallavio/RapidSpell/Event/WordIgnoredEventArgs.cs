using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Arguments of the event that happens every time a misspelled word is ignored.
	/// </summary>
    public class WordIgnoredEventArgs : System.EventArgs
    {
        /// <summary>
        /// Both fields are set only by the constructor; the event args are read-only to handlers.
        /// </summary>
        private bool all = false;
        private BadWord badWord = null;

        /// <summary>
        /// Whether the ignore was for all instances of this word, or for one instance only
        /// </summary>
        public bool All
        {
            get {return all;}
        }
        /// <summary>
        /// The BadWord that was ignored
        /// </summary>
        public BadWord BadWord
        {
            get { return badWord; }
        }

        /// <summary>
        /// Initializes a new instance of the WordIgnoredEventArgs class.  
		/// Gui Event Args passed to events in FormSpellChecker.WordIgnored delgate.
        /// </summary>
        /// <param name="all">whether or not this instance was part of an "ignore all" change</param>
        /// <param name="badWord">The BadWord that was just ignored</param>
        public WordIgnoredEventArgs(bool all, BadWord badWord)
        {
            // True for an "ignore all" action, false when only this one occurrence was ignored.
            this.all = all;
            this.badWord = badWord;

        }//method
    }//class
}//namespace
