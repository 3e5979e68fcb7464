using System;
namespace Zallavio.RapidSpell.Event
{
	/// <summary>
	/// Passed when the spell check
	/// is done..
	/// </summary>
	public class SpellCheckEventArgs : EventArgs	{
		/// <summary>
		/// True when the check ended before reaching the end of the text.
		/// </summary>
		public bool Cancelled {
			get {
				return this.cancelled;
			}
		}

		private bool cancelled = false;

		/// <summary>
		/// Leaves Cancelled false.
		/// </summary>
		public SpellCheckEventArgs() {
		}

		public SpellCheckEventArgs(bool cancelled)
		{
			this.cancelled = cancelled;
		}
	}
}
