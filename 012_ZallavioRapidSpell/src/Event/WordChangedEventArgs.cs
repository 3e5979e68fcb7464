using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Passed when a word is changed..
	/// </summary>
	public class WordChangedEventArgs : EventArgs	{
		/// <summary>
		/// True when every occurrence is replaced, not just this one.
		/// </summary>
		private bool all = false;
		private BadWord badWord = null;
		private string replacement = null;

		public bool All {
			get {
				return this.all;
			}
		}

		public string Replacement {
			get {
				return this.replacement;
			}
		}

		public BadWord BadWord {
			get {
				return badWord;
			}
		}

		/// <summary>
		/// The replacement is stored as given; null or empty is not rejected.
		/// </summary>
		public WordChangedEventArgs(bool all, BadWord badWord,string replacement)	{
			this.all = all;
			this.badWord = badWord;
			this.replacement = replacement;
		}
	}
}
