/*
 * Event data holding the list of words entered and, with the two-argument constructor, the text
 * box they came from; otherwise TextBox stays null.
 */
using System;
using System.Collections;
namespace Zallavio.RapidSpell.Event
{
	public class WordsEnteredEventArgs : EventArgs {
		private IList words;
		private object textBox;

		public WordsEnteredEventArgs(IList words) {
			this.words = words;
		}

		public WordsEnteredEventArgs(IList words, object textBox) {
			this.words = words;
			this.textBox = textBox;
		}

		/// <summary>
		/// The text box the words were entered in.
		/// </summary>
		public object TextBox
		{
			get{return this.textBox;}
		}

		public IList Words
		{
			get{return this.words;}
		}
	}
}
