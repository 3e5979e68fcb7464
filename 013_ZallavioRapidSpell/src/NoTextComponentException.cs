using System;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Exception thrown if a TextComponent cannot be found
	/// </summary>
	public class NoTextComponentException : Exception
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public NoTextComponentException():base(){}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="mesg"></param>
		public NoTextComponentException(string mesg):base(mesg){}

	}
}
