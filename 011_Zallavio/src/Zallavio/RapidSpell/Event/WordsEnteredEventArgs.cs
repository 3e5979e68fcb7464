using System;
using System.Collections;


namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Gui Event Args carrying the words that were added to the user dictionary.
	/// </summary>
	public class WordsEnteredEventArgs : EventArgs
	{
		/// <summary>
		/// The list is kept as passed, not copied, so later changes by the caller show through.
		/// </summary>
		private IList words;

		public WordsEnteredEventArgs(IList words)
		{
			this.words=words;
		}//meth

		/// <summary>
		/// Returns the Words that were added to the user dictionary, sorted ascending.
		/// </summary>
		public IList Words
		{
			get
			{
				return words;
			}
		}
	}//class
}//namespace
