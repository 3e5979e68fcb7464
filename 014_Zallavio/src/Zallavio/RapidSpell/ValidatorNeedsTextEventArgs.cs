using System;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Event data carrying the text a validator needs to check.
	/// </summary>
	public class ValidatorNeedsTextEventArgs : EventArgs
	{
		/// <summary>
		/// Both fields default to null; the constructor stores the values as given.
		/// </summary>
		private string _textBoxText = null;
		private string _textComponentID = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="textBoxText"></param>
		/// <param name="textComponentID"></param>
		public ValidatorNeedsTextEventArgs(string textBoxText, string textComponentID)
		{
			_textBoxText = textBoxText;
			_textComponentID = textComponentID;
		}

		/// <summary>
		/// Gets or sets text taken from the textbox
		/// </summary>
		public virtual string TextBoxText
		{
			// Settable so a handler can supply or replace the text, while TextComponentID stays
			// fixed after construction.
			get{ return _textBoxText;}
			set{   _textBoxText = value;}
		}

		/// <summary>
		/// Gets the ID of the text-entry component (i.e. TextBox)
		/// </summary>
		public virtual string TextComponentID
		{
			get{ return _textComponentID;}
		}
	}
}
