using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Arguments of the event that happens every time a word is added.
	/// </summary>
	public class WordAddedEventArgs : System.EventArgs
	{
		/// <summary>
		/// Set once by the constructor; handlers can only read it.
		/// </summary>
		private BadWord badWord=null;
	
		/// <summary>
		/// The BadWord that was added
		/// </summary>
		public BadWord BadWord
		{
			get {return badWord;}
		}

        /// <summary>
        /// Initializes a new instance of the WordAddedEventArgs class.  
		/// Gui Event Args passed to events in FormSpellChecker.WordAdded delgate
        /// </summary>
        /// <param name="badWord">The BadWord that was added</param>
		public WordAddedEventArgs(BadWord badWord)
		{
			this.badWord=badWord;	

		}//method
	}//class
}//namespace
