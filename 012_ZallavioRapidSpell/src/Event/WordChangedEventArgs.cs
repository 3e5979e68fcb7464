using System;
using System.Collections;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Passed when a word is changed..
	/// </summary>
	public class WordChangedEventArgs : EventArgs, IUndoableWordEventArgs	{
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
		private ArrayList changeIndices = null;
		private int wrappedChangeDelta = 0;

		/// <summary>
		/// For a change of all occurrences, the positions changed in the checked sub-text
		/// (negative for those before it).
		/// </summary>
		public ArrayList ChangeIndices {
			get {
				return changeIndices;
			}
		}

		/// <summary>
		/// The length change made before the checked sub-text by a change of all occurrences.
		/// </summary>
		public int WrappedChangeDelta {
			get {
				return wrappedChangeDelta;
			}
		}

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

		public WordChangedEventArgs(bool all, BadWord badWord, string replacement, RapidSpellChecker.State undoableState, ArrayList changeIndices, int wrappedChangeDelta, object textBox)
			: this(all, badWord, replacement)	{
			this.undoableState = undoableState;
			this.changeIndices = changeIndices;
			this.wrappedChangeDelta = wrappedChangeDelta;
			this.textBox = textBox;
		}
	}
}
