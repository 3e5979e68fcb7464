using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Gui Event Args passed to events in FormSpellChecker.TextBoxSpellChecked delgate.
	/// </summary>
	public class TextBoxSpellCheckEventArgs : EventArgs
	{
		/// <summary>
		/// Index into the list of text box entries, not a position within the text.
		/// </summary>
		private int textBoxIndex=0;

		/// <summary>
		/// The index of the text box that was just checked.
		/// </summary>
		public int TextBoxIndex
		{
			get {return textBoxIndex;}
		}
		
        /// <summary>
        /// Initializes a new instance of the TextBoxSpellCheckEventArgs class.
		/// Gui Event Args passed to events in FormSpellChecker.TextBoxSpellChecked delgate and AddTextBoxEntry deleg=gate
        /// </summary>
        /// <param name="textBoxIndex">the index in the textboxentry arraylist of the textbox just checked</param>
		public TextBoxSpellCheckEventArgs(int textBoxIndex)
		{
			// Identifies which registered text box has just been checked.
			this.textBoxIndex=textBoxIndex;

		}//method

	}//class spelleventargs
}//namespace
