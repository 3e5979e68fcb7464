using System.Drawing;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// An extension of Underline class that is able to hold the original foreground and background colour.
	/// </summary>
	internal class Underline2: Underline
	{
		
		/// <summary>
		/// The range, style and colour go to the base class, with o as the back colour and of as
		/// the fore colour.
		/// </summary>
		public Underline2(int start, int end, UnderlineStyle u, Color c, Color o, Color of) : base (start,end,u,c)
		{
			this.OriginalBackColor = o;
			this.OriginalForeColor = of;
		}

		public  Color OriginalBackColor;
		public  Color OriginalForeColor;
	}
}
