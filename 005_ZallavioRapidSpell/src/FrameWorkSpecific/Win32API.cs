/*
 * Wraps Win32 window messages and GDI calls that query and drive edit and rich edit controls
 * through an IAYTTextBox's Handle: converting between characters, positions and lines, reading the
 * text and its length, printing into a device context, and formatting ranges. Every message goes
 * through the interop_SendMessageW overloads, which call SendMessageW on Win32NT platforms and
 * SendMessageA otherwise, so callers never pick an entry point. BeginPaint and EndPaint share one
 * static PAINTSTRUCT, so they must be called as a pair on the same window. The position, character
 * and line lookups catch any exception, write its message to the console and return 0 or the
 * origin instead of throwing.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	/// <summary>
	/// SuppressUnmanagedCodeSecurity drops the runtime's permission stack walk on each native call
	/// made through this class's imports.
	/// </summary>
	[System.Security.SuppressUnmanagedCodeSecurity()]
	class Win32API
	{
		#region Message constants
		//Windows constants...for more than you should ever 
		//want to know, see the windows API reference
		private const int WM_PAINT=0x0000f;
		/// <summary>
		/// Rich edit messages are numbered upward from WM_USER, while the plain edit EM_ codes
		/// below are fixed values.
		/// </summary>
		private const int WM_USER = 0x400;
		private const int EM_GETTEXTEX = WM_USER + 94;
		private const int EM_POSFROMCHAR = 214;
		private const int EM_CHARFROMPOS = 215;
		private const int EM_LINEFROMCHAR = 201;
		private const int EM_EXLINEFROMCHAR = (WM_USER + 54);
		private const int EM_FORMATRANGE      = (WM_USER + 57);
		private const int EM_LINEINDEX = 187;
		private const int EM_LINELENGTH = 193;
		private const int EM_GETFIRSTVISIBLELINE = 206;
		private const int WM_PRINT			= 0x0317;
		private const int WM_PRINTCLIENT	= 0x0318;
		private const int PRF_CLIENT		= 0x00000004;  /* Draw the client area */
		private const int PRF_CHILDREN		= 0x00000010;  /* Draw all visible children */
		private const int PRF_OWNED			= 0x00000020;  /* Draw all owned windows */
		private const int PRF_CHECKVISIBLE = 0x00000001;
		private const int PRF_ERASEBKGND = 0x00000008;  /* Erase the background */ 
		private const int PRF_NONCLIENT = 0x00000002;
		/// Gets the length of the extended text.
		private const int EM_GETTEXTLENGTHEX = (WM_USER + 95);
		/// <summary>
		/// Flag values for GETTEXTLENGTHEX.uiFlags and GETTEXTEX.flags; getTextLength adds them,
		/// e.g. GTL_NUMBYTES + GTL_PRECISE gives 18.
		/// </summary>
		private const int GTL_DEFAULT = 0;
		private const int GT_USECRLF = 1;
		private const int GTL_USECRLF = 1;
		private const int GTL_PRECISE = 2;
		private const int GTL_NUMCHARS = 8;
		private const int GTL_NUMBYTES = 16;
		/// <summary>
		/// getTextLength picks between these two code pages according to
		/// Marshal.SystemDefaultCharSize; getText always asks for CP_UNICODE.
		/// </summary>
		private const int CP_ANSI = 1252;
		private const int CP_UNICODE = 1200;
		private const int GT_DEFAULT = 0;
		private const int WM_SETREDRAW = 11;
		/// <summary>
		/// One PAINTSTRUCT for the whole class: BeginPaint fills it and EndPaint hands the same
		/// struct back.
		/// </summary>
		private static PAINTSTRUCT lpPaint;

		#endregion

		[DllImport("gdi32.dll", ExactSpelling = true)]
		internal static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		internal static extern Bool DeleteObject(IntPtr hObject);
		
		
		/// <summary>
		/// A boolean type, for unmanaged code.
		/// </summary>
		public enum Bool
		{
			/// <summary>
			/// false, 
			/// </summary>
			False = 0,
			/// <summary>
			/// true
			/// </summary>
			True = 1
		}

		#region Unicode&Non-unicode
		//The pain comes from the fact that the .NET framework uses Unicode strings
		//,however in windows 95,98 and Me the SendMessage interop method will only
		//accept Non-Unicode strings(marshalled as CharSet.Ansi).
		//Note: the Win98 version also uses IntPtr instead of Int32

		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP);

		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);

		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP);

		/// <summary>
		/// The StringBuilder is marshalled as the output buffer that EM_GETTEXTEX writes the text
		/// into.
		/// </summary>
		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, System.Text.StringBuilder lP);

		/// <summary>
		/// Returns int rather than IntPtr, which getTextLength returns directly.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="SendMessageW", CharSet=CharSet.Auto)]
		internal static extern int interop_SendMessageWU(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam);

		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet = CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP);

		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet = CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);

		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet = CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP);

		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet = CharSet.Auto)]
		internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, System.Text.StringBuilder lP);

		[DllImport("user32.dll", EntryPoint="SendMessageA", CharSet=CharSet.Auto)]
		internal static extern int interop_SendMessageA(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam);

		[DllImport("USER32.DLL", EntryPoint="BeginPaint", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_BeginPaint(IntPtr hWndControl, ref PAINTSTRUCT lpPaint);

		[DllImport("USER32.DLL", EntryPoint="EndPaint", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern IntPtr interop_EndPaint(IntPtr hWndControl, ref PAINTSTRUCT lpPaint);
		
		[DllImport("user32.dll",EntryPoint="SendMessage")]
		static extern IntPtr SendMessage(IntPtr hWnd,int msg,IntPtr wParam,long lParam);
		[DllImport("user32.dll",EntryPoint="GetDC")]
		static extern IntPtr GetDC(IntPtr hWnd);
		[DllImport("user32.dll",EntryPoint="ReleaseDC")]
		static extern int ReleaseDC( IntPtr hWnd, IntPtr hDC);
		[DllImport("gdi32.dll",EntryPoint="CreateCompatibleBitmap")]
		static extern IntPtr CreateCompatibleBitmap(IntPtr hDC,int width,int height);


		#endregion

		#region Public Methods
		/// <summary>
		/// Print a text control.
		/// </summary>
		/// <param name="txtBox"></param>
		/// <param name="dc"></param>
		internal static void PrintClient(IAYTTextBox txtBox, IntPtr dc)
		{
			// The flags add up to 4 + 16 + 32 = 52, asking the control to draw its client area,
			// visible children and owned windows into dc, without the nonclient area or a
			// background erase.
			interop_SendMessageW(txtBox.Handle, WM_PRINT, dc, (IntPtr)(PRF_CLIENT + PRF_CHILDREN + PRF_OWNED));
		}

		internal static Point getPosFromCharIndex(int index, IAYTTextBox txtBox)
		{
			// Allows one step of neighbour retries when the first position is out of range.
			return getPosFromCharIndex(index, txtBox, true);
		}

		internal static void SetLockWindowUpdate(IntPtr ptr, bool lwu)
		{
			// WM_SETREDRAW with wParam 0 stops the control redrawing and 1 lets it redraw again,
			// so every lock must be followed by an unlock.
			if(lwu)
				interop_SendMessageW(ptr, WM_SETREDRAW, (IntPtr)0, (IntPtr)0);
			else
				interop_SendMessageW(ptr, WM_SETREDRAW, (IntPtr)1, (IntPtr)0);
		}

		internal static string getText(IAYTTextBox txtBox)
		{
			var getTextEx = new GETTEXTEX();
			// Buffer size is the text length in bytes (numChars false) plus 2, room for a two-byte
			// terminator.
			getTextEx.cb = Win32API.getTextLength(txtBox, false) + 2;

			getTextEx.flags = GT_DEFAULT;
			// UTF-16 is requested whatever the system character size, so the text can be read into
			// the StringBuilder.
			getTextEx.codepage = Win32API.CP_UNICODE;
			var sb = new System.Text.StringBuilder(getTextEx.cb);
			interop_SendMessageW(txtBox.Handle, EM_GETTEXTEX, ref getTextEx, sb);
			return sb.ToString();
		}

		internal static int getTextLength(IAYTTextBox txtBox, bool numChars)
		{
			var result = 0;
			var getTextEx = new GETTEXTLENGTHEX();
            if (numChars)
                getTextEx.uiFlags = GTL_NUMCHARS + GTL_PRECISE;
            else
                getTextEx.uiFlags = GTL_NUMBYTES + GTL_PRECISE;
			
			// A one-byte default character size means ANSI marshalling, so the length is measured
			// in the ANSI code page; otherwise in UTF-16.
			if (Marshal.SystemDefaultCharSize == 1)
				getTextEx.uiCodePage = CP_ANSI; //ANSI
			else
				getTextEx.uiCodePage = CP_UNICODE; //Unicode

			result = interop_SendMessageW(txtBox.Handle, EM_GETTEXTLENGTHEX, ref getTextEx, IntPtr.Zero);
			return result;
		}

		internal static int getFirstVisibleLine(IAYTTextBox txtBox)
		{
			return (int) (IntPtr)interop_SendMessageW(txtBox.Handle, EM_GETFIRSTVISIBLELINE, (IntPtr)0, (IntPtr)0);
		}

		internal static Point getPosFromCharIndex(int index, IAYTTextBox txtBox, bool recurse)
		{
			try
			{
				// EM_POSFROMCHAR packs the client coordinates into its return value;
				// getPointFromIntPtr splits them into X and Y.
				var result=getPointFromIntPtr(interop_SendMessageW(txtBox.Handle, Win32API.EM_POSFROMCHAR, (IntPtr) index, (IntPtr) 0));

				// An X of 32767 or more is treated as no usable position, so neighbouring
				// characters are tried.
				if (result.X >= 32767)
				{
					if( recurse){ //used to stop infinite loop
						
						// Example: index 50 fails, so 49 is tried, then 51; if both fail the
						// result is (0, Y of the last attempt). The nested calls pass recurse
						// false, so they return their raw result and cannot recurse again.
						result=getPosFromCharIndex(index - 1, txtBox, false);
						if (result.X >= 32767)
							result=getPosFromCharIndex(index + 1, txtBox, false);
						if (result.X >= 32767)
							return new Point(0, result.Y);
					}
					else
						return result;
				}

				return result;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return new Point(0,0);
			}
		}

		internal static int getCharIndexFromPos(Point position, IAYTTextBox txtBox)
		{
			try
			{
				// A rich edit control takes a pointer to a POINTL for EM_CHARFROMPOS, while a
				// plain edit control takes the coordinates packed into lParam.
				if(txtBox is System.Windows.Forms.RichTextBox)
				{
					POINTL point = new POINTL(position.X, position.Y);

					var result = (int) (IntPtr) interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, (IntPtr) 0, ref point);
					return result;
				}
				else
				{
					// Y goes in the high word and X in the low word: (10, 20) gives (20 << 16) +
					// 10 = 1310730.
					var param = (IntPtr) ((position.Y << 16) + position.X);
					var result = (int) (IntPtr) interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, (IntPtr) 0, param);
					// The plain edit control returns the character index in the low word, so the
					// high word is masked off.
					return result & 0xffff;
				}
			}
			catch(Exception ex)
			{
				Console.WriteLine("TextBoxUtilityAdapter.getCharIndexFromPos failed: " + ex.Message);
				return 0;
			}
		}

		internal static int getLineFromCharIndex(int index, IAYTTextBox txtBox)
		{
			try
			{
				// Above 0xffff the index is sent through lParam with EM_EXLINEFROMCHAR, and only
				// for a RichTextBox; otherwise EM_LINEFROMCHAR takes it in wParam.
				if((txtBox is System.Windows.Forms.RichTextBox)&&(index>0xffff))
					return (int) (IntPtr) interop_SendMessageW(txtBox.Handle, EM_EXLINEFROMCHAR, (IntPtr) 0 ,(IntPtr) index);
				else
					return (int) (IntPtr) interop_SendMessageW(txtBox.Handle, EM_LINEFROMCHAR, (IntPtr) index, (IntPtr) 0);
			}
			catch(Exception ex)
			{
				Console.WriteLine("TextBoxUtilityAdapter.getLineFromCharIndex failed: " + ex.Message);
				return 0;
			}
		}

		internal static int getLineIndex(int line, IAYTTextBox txtBox)
		{
			// Gives the character index at which the given line starts.
			return (int) (IntPtr) interop_SendMessageW(txtBox.Handle, EM_LINEINDEX, (IntPtr) line, (IntPtr) 0);
		}

		internal static int getLineLength(int index, IAYTTextBox txtBox)
		{
			// EM_LINELENGTH takes a character index, not a line number, and returns the length of
			// the line holding it.
			return (int) (IntPtr) interop_SendMessageW(txtBox.Handle, EM_LINELENGTH, (IntPtr) index, (IntPtr) 0);
		}

		internal static int doFormatRange(IAYTTextBox txtBox, ref FORMATRANGE fr)
		{
			// The returned value is the index of the first character that did not fit in the
			// range.
			int result = (int) (IntPtr) interop_SendMessageW(txtBox.Handle, EM_FORMATRANGE, IntPtr.Zero, ref fr);
			// A second EM_FORMATRANGE with a zero lParam frees the formatting data the control
			// cached for the first call, so each formatting run is followed by one.
			interop_SendMessageW(txtBox.Handle, EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero);
			return result;
		}

		internal static void BeginPaint(IntPtr hwnd)
		{
			// Must be matched by EndPaint on the same window before any other BeginPaint, since
			// both use the single static lpPaint.
			interop_BeginPaint(hwnd, ref lpPaint);
		}

		internal static void EndPaint(IntPtr hwnd)
		{
			interop_EndPaint(hwnd, ref lpPaint);
		}
		#endregion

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

		internal static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP)
		{
			if(Environment.OSVersion.Platform==System.PlatformID.Win32NT)
				return interop_SendMessageWU(hWndControl, mesg, wP, ref lP);
			else//Windows9x
				return interop_SendMessageA(hWndControl, mesg, wP, ref lP);	
		}

		internal static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, System.Text.StringBuilder lP)
		{
			if(Environment.OSVersion.Platform==System.PlatformID.Win32NT)
				return interop_SendMessageWU(hWndControl, mesg, ref wP, lP);
			else//Windows9x
				return interop_SendMessageA(hWndControl, mesg, ref wP, lP);	
		}

		internal static int interop_SendMessageW(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam)
		{
			if(Environment.OSVersion.Platform==System.PlatformID.Win32NT)
				return interop_SendMessageWU(hWnd, Msg, ref wParam, lParam);
			else//Windows9x
				return interop_SendMessageA(hWnd, Msg, ref wParam, lParam);
		}
		#endregion

		private static Point getPointFromIntPtr(IntPtr ptr)
		{
			// The low 16 bits are X and the bits above are Y: 0x00140005 gives (5, 20).
			return new Point((int)(IntPtr)ptr & 0xffff, (int)(IntPtr)ptr >> 16);
		}

		internal static int HundredthInchToTwips(int n)
		{
			// A twip is 1/1440 inch, so a hundredth of an inch is 14.4 twips; 100 gives 1440 and 1
			// gives 14, as the cast truncates.
			return (int)(n * 14.4);
		}

		internal static int TwipsToHundredthInch(int n)
		{
			// Inverse of HundredthInchToTwips, truncating too: 1440 gives 100, 10 gives 0.
			return (int)(n / 14.4);
		}

		internal static Image GetImage(IntPtr handle,int width, int height){
		
			// A zero window handle gives the screen DC, so the bitmap is created compatible with
			// the screen.
			IntPtr dc      = GetDC( IntPtr.Zero );
			IntPtr hBitmap = CreateCompatibleBitmap( dc, width, height );
			// Image.FromHbitmap makes a GDI+ copy of the bitmap, so the GDI handle can be deleted
			// on the next line while bmp stays valid.
			Image bmp = Image.FromHbitmap(hBitmap);
			DeleteObject(hBitmap);
			Console.WriteLine(bmp.Width + " & " + bmp.Height);
			Graphics gfx = Graphics.FromImage(bmp);
			IntPtr hdc = gfx.GetHdc();
			// The control draws itself with WM_PRINT onto the HDC of a Graphics wrapping bmp, and
			// the HDC must be released before the Graphics is disposed.
			interop_SendMessageW(handle, WM_PRINT, hdc, (IntPtr)(PRF_CLIENT + PRF_CHILDREN + PRF_OWNED));
			gfx.ReleaseHdc(hdc);
			gfx.Dispose();
			ReleaseDC( IntPtr.Zero, dc );
			// The caller owns the returned image and is responsible for disposing it.
			return bmp;
		}
	}

	/// <summary>
	/// Two sequential ints giving the POINTL layout that rich edit EM_CHARFROMPOS reads through its
	/// lParam pointer.
	/// </summary>
	internal struct POINTL
	{
		public int x;
		public int y;

		public POINTL(int x0, int y0){
			x = x0; y = y0;
		}
	}
}
