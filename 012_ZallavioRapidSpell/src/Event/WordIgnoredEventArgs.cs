using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Passed when a word is ignored..
	/// </summary>
	public class WordIgnoredEventArgs : EventArgs, IUndoableWordEventArgs	{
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

		public WordIgnoredEventArgs(bool all, BadWord badWord, object textBox, RapidSpellChecker.State undoableState)
		{
			this.all = all;
			this.badWord = badWord;
			this.textBox = textBox;
			this.undoableState = undoableState;
		}
	}
}
