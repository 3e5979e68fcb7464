using System;

namespace Zallavio.Thesaurus.Windows
{
	/// <summary>
	/// The Win32 POINTL structure passed to EM_CHARFROMPOS of a rich edit control.
	/// </summary>
	internal struct POINTL
	{
		public int x;
		public int y;

		public POINTL(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
