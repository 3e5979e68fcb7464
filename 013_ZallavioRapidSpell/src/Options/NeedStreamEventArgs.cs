using System.IO;
using System;

namespace Zallavio.RapidSpell.Options
{
	#region Delegates
	/// <summary>
	/// Event data that carries a requested stream back from the event handler.
	/// </summary>
	public class NeedStreamEventArgs : EventArgs
	{
		/// <summary>
		/// Stays null unless a handler sets it, so whoever raised the event must check for null
		/// before reading from it.
		/// </summary>
		private Stream requiredStream;
		public Stream RequiredStream
		{
			get {return requiredStream;}
			set {requiredStream = value;}
		}
	}
	#endregion
}
