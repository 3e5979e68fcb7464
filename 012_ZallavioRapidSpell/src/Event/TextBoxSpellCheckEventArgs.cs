using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Passed with the index of the text box being checked..
	/// </summary>
	public class TextBoxSpellCheckEventArgs : System.EventArgs	{
		private int textBoxIndex = 0;

		public int TextBoxIndex {
			get {
				return textBoxIndex;
			}
		}

		/// <summary>
		/// The index is stored as given, with no range check.
		/// </summary>
		public TextBoxSpellCheckEventArgs(int textBoxIndex)
		{
			this.textBoxIndex = textBoxIndex;
		}
	}
}
