/*
 * Drives a text-control window by its handle through Win32 SendMessage: reading its text, setting
 * or querying a red zigzag underline font attribute, mapping a pixel point to a text position, and
 * turning redraw off and on. Every message goes through the interop_SendMessageW overloads, which
 * choose the Unicode or ANSI SendMessage export at run time. GetText sizes its buffer with a
 * length query before it fetches the text, so it sends two messages in that order. ISUNDERLINING
 * is shared static state that is raised only while an underline attribute is being sent.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Zallavio.RapidSpell.FrameWorkSpecific{
	/// <summary>
	/// A class containing calls to external API in textcontrol DLL
	/// </summary>	
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal class TXAPI
	{
		//flags
		private static IntPtr FA_UL_REDZIGZAG = (IntPtr)0x10000;
		/// <summary>
		/// wParam flags for TX_SETFONTATTR; 0x10000 is 1 &lt;&lt; 16 and 0x20000 is 2 &lt;&lt; 16,
		/// which is what IsWavyUnderline's shift relies on.
		/// </summary>
		private static IntPtr FA_UL_NOREDZIGZAG = (IntPtr)0x20000;
		private static IntPtr UF_PIXEL = (IntPtr)0;
		private static IntPtr TF_LOCKWINDOWUPDATE = (IntPtr)128;
		private static IntPtr TF_UNLOCKWINDOWUPDATE = (IntPtr)256;
		//messages
		private const int TX_SETFONTATTR = 0x482;
		private const int TX_INPUTPOSFROMPOINT = 0x4bf;
		private const int TX_GETFONTATTR = 0x466;
		private const int TX_SETSEL = 0x486;
		private const int TX_SETMODE = 0x485;
		private const int WM_SETREDRAW = 0x0b;
		private const int WM_PAINT = 0x000F;
		private const int TX_GETTEXT = 0x0678;
		private const int TX_GETTEXTSIZE = 0x0470;

		/// <summary>
		/// Shared zero handle passed as an unused wParam or lParam.
		/// </summary>
		static IntPtr zero = new IntPtr(0);
		
		public static bool ISUNDERLINING = false;

		[DllImport("user32.dll", EntryPoint="FindWindowExA")]
		internal extern static int FindWindowEx(int hWnd1, int hWnd2, string lpsz1, int lpsz2);

		[DllImport("user32.dll", EntryPoint="GetFocus")]
		internal extern static int GetFocus();

		[DllImport("USER32.DLL", EntryPoint="SendMessageW",ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl,Int32 mesg,IntPtr wP,IntPtr lP);

		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl,Int32 mesg,IntPtr wP, StringBuilder lP);
		      
		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl,Int32 mesg,IntPtr wP,ref POINTL lP);




		[DllImport("USER32.DLL", EntryPoint="SendMessageA",ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl,Int32 mesg,IntPtr wP,IntPtr lP);
		      
		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl,Int32 mesg,IntPtr wP, StringBuilder lP);

		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl,Int32 mesg,IntPtr wP,ref POINTL lP);

		[DllImport("user32.dll", EntryPoint="SendMessageW",ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, long lParam);

		/// <summary>
		/// Passed by reference as lParam, so the control receives a pointer to two 32-bit integers.
		/// </summary>
		internal struct POINTL //used in sendmessage
		{
			public Int32 x;
			public Int32 y;

			public POINTL(Int32 x0, Int32 y0)
			{
				x = x0;
				y = y0;
			}
		}
		
		public enum Bool
		{
			False = 0, 
			True 
		}

		public static StringBuilder GetText(IntPtr ptr)
		{
			// One extra slot leaves room for the terminating null the control writes; for 5
			// characters the buffer capacity is 6.
			int len = getTextLength(ptr) + 1;
			StringBuilder txt = new StringBuilder(len);
			interop_SendMessageW(ptr,TXAPI.TX_GETTEXT,zero,txt);
			return txt;
		}

		private static int getTextLength (IntPtr ptr) 
		{
			return (int)interop_SendMessageW(ptr,TXAPI.TX_GETTEXTSIZE,zero,zero);
		}		
		
		public static void UnderlineWavy (IntPtr ptr)
		{ 
			// The flag is true only while the set-attribute message is in flight.
			TXAPI.ISUNDERLINING = true;
			// The attribute itself travels in wParam; this zero point only fills the by-reference
			// lParam.
			POINTL wantsredzigzag = new POINTL(0, 0);			
			interop_SendMessageW(ptr,TXAPI.TX_SETFONTATTR,FA_UL_REDZIGZAG,ref wantsredzigzag);
			TXAPI.ISUNDERLINING = false;
		}

		public static void RemoveUnderlineWavy (IntPtr ptr)
		{
			TXAPI.ISUNDERLINING = true;
			POINTL noredzig = new POINTL(0, 0);         
			interop_SendMessageW(ptr,TXAPI.TX_SETFONTATTR,FA_UL_NOREDZIGZAG,ref noredzig);
			TXAPI.ISUNDERLINING = false;
		}

		public static bool IsWavyUnderline (IntPtr ptr)
		{
			// The attribute is read from the upper 16 bits: a result of 0x10000 shifts to 1 and
			// gives true, while 0x20000 shifts to 2 and gives false.
			return ((long)interop_SendMessageW(ptr,TXAPI.TX_GETFONTATTR,new IntPtr(0),new IntPtr(0))>>16) == 1;
		}

		internal static void SetLockWindowUpdate(IntPtr ptr, bool lwu)
		{			
			// WM_SETREDRAW with wParam 0 stops the window repainting; wParam 1 lets it repaint
			// again, so lwu true locks updates and false releases them.
			if (lwu)
			{ 
				interop_SendMessageW(ptr, WM_SETREDRAW, new IntPtr(0), new IntPtr(0));
			}
			else
			{
				interop_SendMessageW(ptr ,WM_SETREDRAW, new IntPtr(1), new IntPtr(0));
			}
		}

		internal static void Paint(IntPtr ptr)
		{
			// Sends WM_PAINT straight to the window instead of invalidating it.
			interop_SendMessageW(ptr, WM_PAINT, new IntPtr(0), new IntPtr(0));
		}

		public static int InputPosFromPoint(IntPtr ptr, int x, int y)
		{	
			POINTL pl = new POINTL(x, y);
			// UF_PIXEL in wParam gives the unit of the point; the result is cast to an int text
			// position.
			return (int)interop_SendMessageW(ptr,TXAPI.TX_INPUTPOSFROMPOINT, TXAPI.UF_PIXEL,ref pl);
		}	


		internal static IntPtr interop_SendMessageW(IntPtr hWndControl,Int32 mesg,IntPtr wP,IntPtr lP)
		{
			// Win32NT systems take the wide-character SendMessageW; every other platform takes
			// SendMessageA.
			if(System.Environment.OSVersion.Platform==PlatformID.Win32NT)
			{
				return interop_SendMessageWU(hWndControl,mesg,wP,lP) ;
			}
			else
			{
				return interop_SendMessageA(hWndControl,mesg,wP,lP) ;
			}

		}
		
		internal static IntPtr interop_SendMessageW(IntPtr hWndControl,Int32 mesg,IntPtr wP,StringBuilder lP)
		{
			if(System.Environment.OSVersion.Platform==PlatformID.Win32NT)
			{
				//use unicode function
				return interop_SendMessageWU(hWndControl,mesg,wP,lP) ;
			}
			else
			{
				//use ANSI function
				return interop_SendMessageA(hWndControl,mesg,wP,lP) ;
			}
		}

		internal static IntPtr interop_SendMessageW(IntPtr hWndControl,Int32 mesg,IntPtr wP,ref POINTL lP)
		{
			if(System.Environment.OSVersion.Platform==PlatformID.Win32NT)
			{
				//use unicode function
				return interop_SendMessageWU(hWndControl,mesg,wP,ref lP) ;
			}
			else
			{
				//use ANSI function
				return interop_SendMessageA(hWndControl,mesg,wP,ref lP) ;
			}
	}
	}
}
