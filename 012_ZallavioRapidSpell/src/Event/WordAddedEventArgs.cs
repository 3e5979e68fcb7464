using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Passed when a word is added..
	/// </summary>
	public class WordAddedEventArgs : EventArgs, IUndoableWordEventArgs	{
		private RapidSpellChecker.State undoableState = null;
		private object textBox = null;

		/// <summary>
		/// The checker state to return to when this operation is undone.
		/// </summary>
		public RapidSpellChecker.State UndoableState {
			get {
				return undoableState;
			}
		}

		/// <summary>
		/// The text box the word is in.
		/// </summary>
		public object TextBox {
			get {
				return textBox;
			}
		}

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

		public WordAddedEventArgs(BadWord badWord, RapidSpellChecker.State undoableState, object textBox)
		{
			this.badWord = badWord;
			this.undoableState = undoableState;
			this.textBox = textBox;
		}
	}
}
