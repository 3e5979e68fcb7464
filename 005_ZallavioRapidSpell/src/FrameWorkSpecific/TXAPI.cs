using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	/// <summary>
	/// Native calls here skip the runtime security stack walk.
	/// </summary>
	[System.Security.SuppressUnmanagedCodeSecurity()]
	class TXAPI
	{
		/// <summary>
		/// Sequential layout keeps x then y in memory as the control reads them.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct POINTL 
		{
			public int x;
			public int y;
			
			public POINTL(int x0, int y0){
				x = x0; y = y0;
			}
		}
		/// <summary>
		/// Message numbers specific to the TX Text Control window.
		/// </summary>
		private const int TX_SETFONTATTR = 1154;  
		private const int TX_INPUTPOSFROMPOINT = 1215;
		private const int TX_GETFONTATTR = 1126;
		private const int TX_SETSEL = 1158;
		private const int TX_SETMODE = 1157;
		private const int WM_SETREDRAW = 11;
		private const int WM_PAINT = 0x0000f;

		#region Unicode&Non-unicode
		//The pain comes from the fact that the .NET framework uses Unicode strings
		//,however in windows 95,98 and Me the SendMessage interop method will only
		//accept Non-Unicode strings(marshalled as CharSet.Ansi).
		//Note: the Win98 version also uses IntPtr instead of Int32

		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP);

		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);

		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet = CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP);

		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet = CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);

		[DllImport("user32.dll", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, long lParam);

		#endregion
		/// <summary>
		/// Font attribute flags that set and remove the wavy underline. The others stay at IntPtr.Zero; 0 is the pixel unit flag.
		/// </summary>
		private static IntPtr FA_UL_REDZIGZAG = (IntPtr)0x10000, FA_UL_NOREDZIGZAG = (IntPtr)0x20000, UF_PIXEL,TF_LOCKWINDOWUPDATE,TF_UNLOCKWINDOWUPDATE;
		/// <summary> 
		/// Invokes /// <see cref="TX_SETFONTATTR"/> with *lParam==FA_UL_REDZIGZAG
		/// </summary>
		public static void UnderlineWavy(IntPtr ptr)
		{
			// The font attribute message takes a point by reference; it is passed as zeros.
			POINTL point = new POINTL(0,0);
			interop_SendMessageW(ptr, TX_SETFONTATTR, FA_UL_REDZIGZAG, ref point);
		}
		/// <summary> 
		/// Invokes /// <see cref="TX_SETFONTATTR"/> with *lParam==FA_UL_NOREDZIGZAG
		/// </summary>
		public static void RemoveUnderlineWavy(IntPtr ptr)
		{
			POINTL point = new POINTL(0,0);
			interop_SendMessageW(ptr, TX_SETFONTATTR, FA_UL_NOREDZIGZAG, ref point);		
		}
		/// <summary> 
		/// Invokes /// <see cref="TX_GETFONTATTR"/> 
		/// </summary>
		public static bool IsWavyUnderline(IntPtr ptr)
		{
			// The underline state is read from the high word of the result; 1 means wavy
			// underline.
			return (long)interop_SendMessageW(ptr, TX_GETFONTATTR, (IntPtr)0, (IntPtr)0) >> 16 == 1;
		}
	
		/// <summary>
		/// Sets whether the control should stop redrawing itself when its contents are changed.
		/// </summary>
		/// <param name="ptr">The pointer to the control in question</param>
		/// <param name="lwu">TRUE switches lock on, FALSE lock off.</param>
		internal static void SetLockWindowUpdate(IntPtr ptr, bool lwu)
		{
			if(lwu)
				interop_SendMessageW(ptr, WM_SETREDRAW, (IntPtr)0, (IntPtr)0);
			else
				interop_SendMessageW(ptr, WM_SETREDRAW, (IntPtr)1, (IntPtr)0);
		}

		internal static void Paint(IntPtr ptr)
		{
			interop_SendMessageW(ptr, WM_PAINT, (IntPtr)0, (IntPtr)0);
		}

		public static int InputPosFromPoint(IntPtr ptr, int x, int y)
		{
			POINTL param = new POINTL(x,y);
			// The pixel-unit flag is passed in wParam and the point by reference.
			return (int)TXAPI.interop_SendMessageW(ptr, TX_INPUTPOSFROMPOINT, TXAPI.UF_PIXEL, ref param);
		}

		#region Mimic overloads, determine win9x or not
		internal static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP)
		{
			if(Environment.OSVersion.Platform==System.PlatformID.Win32NT)
				return interop_SendMessageWU(hWndControl, mesg, wP, lP);
			else//Windows9x
				return interop_SendMessageA(hWndControl, mesg, wP, lP);	
		}

		internal static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP)
		{
			if(Environment.OSVersion.Platform==System.PlatformID.Win32NT)
				return interop_SendMessageWU(hWndControl, mesg, wP, ref lP);
			else//Windows9x
				return interop_SendMessageA(hWndControl, mesg, wP, ref lP);	
		}
		#endregion

		public enum Bool
		{
			/// <summary>false</summary>
			False = 0,
			/// <summary>true</summary>
			True = 1
		}
	}
}
