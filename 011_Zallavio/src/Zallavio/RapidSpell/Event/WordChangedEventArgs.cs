using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Arguments of the event that happens every time a misspelled word is changed.
	/// </summary>
	public class WordChangedEventArgs : System.EventArgs
	{
		/// <summary>
		/// All three values are fixed at construction and exposed read-only to handlers.
		/// </summary>
		private bool all=false;
		private BadWord badWord=null;
		private string replacement=null;
	
		/// <summary>
		/// Whether the change was for all instances of this word, or for one instance only
		/// </summary>
		public bool All
		{
			get {return all;}
		}

		/// <summary>
		/// The replacement word the word was changed to.
		/// </summary>
		public string Replacement
		{
			get {return replacement;}
		}
		

		/// <summary>
		/// The BadWord that was changed
		/// </summary>
		public BadWord BadWord
		{
			get {return badWord;}
		}

        /// <summary>
        /// Initializes a new instance of the WordChangedEventArgs class The Gui Event Args passed to events in FormSpellChecker.WordChanged delgate 
        /// </summary>
        /// <param name="all">Whether or not the change was for all instances of the word</param>
        /// <param name="badWord">The BadWord that was changed for this instance</param>
        /// <param name="replacement">The replacement word the word was changed to</param>
		public WordChangedEventArgs(bool all, BadWord badWord, string replacement)
		{
			this.all=all;
			this.badWord=badWord;
			// The text that now stands where the bad word was.
			this.replacement=replacement;	

		}//method
	}//class
}//namespace
