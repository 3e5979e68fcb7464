using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Passed when a word is ignored..
	/// </summary>
	public class WordIgnoredEventArgs : EventArgs	{
		private bool all = false;
		private BadWord badWord = null;

		/// <summary>
		/// True when every occurrence of the word is ignored, not just this one.
		/// </summary>
		public bool All {
			get {
				return this.all;
			}
		}

		public BadWord BadWord {
			get {
				return badWord;
			}
		}

		public WordIgnoredEventArgs(bool all, BadWord badWord)
		{
			this.all = all;
			this.badWord = badWord;
		}
	}
}
