using System;
using System.Collections;
namespace Zallavio.RapidSpell.Event
{
	public class WordsEnteredEventArgs : EventArgs {
		private IList words;

		/// <summary>
		/// The list is stored by reference and may be null.
		/// </summary>
		public WordsEnteredEventArgs(IList words) {
			this.words = words;
		}

		public IList Words
		{
			get{return this.words;}
		}
	}
}
