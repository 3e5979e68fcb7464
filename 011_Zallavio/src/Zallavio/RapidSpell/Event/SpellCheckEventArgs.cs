using System;

namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Arguments of the event which happens after a spelling check is reported back from formspellchecker.SpellCheckCompleted()
	/// , allowing spell checking of all text components on the form.
	/// </summary>
	public class SpellCheckEventArgs : System.EventArgs
	{
		/// <summary>
		/// Defaults to false, so the parameterless constructor reports a check that finished
		/// normally.
		/// </summary>
		private bool cancelled=false;

		/// <summary>
		/// Whether the spell check was cancelled or not
		/// </summary>
		public bool Cancelled
		{
			get {return cancelled;}
		}

        /// <summary>
        /// Initializes a new instance of the SpellCheckEventArgs class.
		/// Gui Event Args passed to events in FormSpellChecker.SpellCheckCompleted delgate
        /// </summary>
		public SpellCheckEventArgs()
		{

		}//method

        /// <summary>
        /// Initializes a new instance of the SpellCheckEventArgs class.
		/// Gui Event Args passed to events in FormSpellChecker.SpellCheckCompleted delgate
        /// </summary>
        /// <param name="cancelled">true: the SpellcheckCompleted method was cancelled by user: false: it completed normally</param>
		public SpellCheckEventArgs(bool cancelled)
		{
			// True when the user cancelled the check, false when it ran to the end.
			this.cancelled=cancelled;

		}//method

	}//class spelleventargs
}//namespace
