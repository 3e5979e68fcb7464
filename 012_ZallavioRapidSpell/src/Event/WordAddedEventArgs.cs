using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Passed when a word is added..
	/// </summary>
	public class WordAddedEventArgs : EventArgs	{
		private BadWord badWord = null;

		public BadWord BadWord {
			get {
				return badWord;
			}
		}

		/// <summary>
		/// The bad word is stored as given; null is not rejected.
		/// </summary>
		public WordAddedEventArgs(BadWord badWord)
		{
			this.badWord = badWord;
		}
	}
}
