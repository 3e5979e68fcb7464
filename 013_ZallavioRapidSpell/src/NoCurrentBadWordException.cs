using System;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Exception thrown when an operation needs the current bad word and there is none.
	/// </summary>
	public class NoCurrentBadWordException : Exception
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public NoCurrentBadWordException():base(){}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="mesg"></param>
		public NoCurrentBadWordException(string mesg):base(mesg){}
	}
}
