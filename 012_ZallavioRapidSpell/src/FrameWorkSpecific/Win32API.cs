/*
 * Wraps Win32 and GDI calls so text-box code can drive a native edit or rich edit control through
 * its window handle: reading its text and length, mapping between character indices, lines and
 * pixel positions, formatting a range for printing, pausing redraw and painting. Every
 * message-sending helper goes through the interop_SendMessageW overloads, which pick the wide or
 * ANSI SendMessage entry point depending on whether the platform is Win32NT. getText calls
 * getTextLength first to size its buffer. BeginPaint and EndPaint share one static PAINTSTRUCT, so
 * they must be called as a pair. Three position helpers catch exceptions, log them to the console
 * and return zero values instead of throwing.
 */
using System;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	#region Win32API
	/// <summary>
	/// Under Code Access Security this attribute skips the runtime's stack walk for unmanaged-code
	/// permission on every P/Invoke declared in this class.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal class Win32API
	{
		#region Win32 Constants
		private const int WM_PAINT = 0x000F;
		private const int WM_USER = 0x0400;
		
		/// <summary>
		/// Rich-edit messages are WM_USER-relative, so this evaluates to 0x0400 + 94 = 0x045E; the
		/// plain hex EM_ values below are shared edit-control messages.
		/// </summary>
		private const int EM_GETTEXTEX = (WM_USER + 94);
		
		private const int EM_POSFROMCHAR = 0x00D6;
		private const int EM_CHARFROMPOS = 0x00D7;
		
		private const int EM_LINEFROMCHAR = 0x00C9;
		/// <summary>
		/// Unlike EM_LINEFROMCHAR, this message takes the character index in lParam;
		/// getLineFromCharIndex relies on that for large indices.
		/// </summary>
		private const int EM_EXLINEFROMCHAR = (WM_USER + 54);
		
		private const int EM_FORMATRANGE = (WM_USER + 57);
		
		private const int EM_LINEINDEX = 0xBB;
		private const int EM_LINELENGTH = 0xC1;
		private const int EM_GETFIRSTVISIBLELINE = 0xCE;
		
		//Print constants
		private const int WM_PRINT = 0x0317; 
		private const int WM_PRINTCLIENT = 0x0318;
		private const int PRF_CLIENT = 0x00000004; 
		private const int PRF_CHILDREN = 0x00000010;
		private const int PRF_OWNED = 0x00000020; 
		private const int PRF_CHECKVISIBLE = 0x00000001;
		private const int PRF_ERASEBKGND = 0x00000008; 
		private const int PRF_NONCLIENT = 0x00000002; 
		
		private const int EM_GETTEXTLENGTHEX = (WM_USER + 95);
		// GETTEXTLENGTHEX.flags values
		private const int GTL_DEFAULT = 0; // default behavior
		private const int GT_USECRLF = 1; // compute answer using CR-LF to represent end-of-line
		private const int GTL_USECRLF = 1;
		private const int GTL_PRECISE = 2;
		/// <summary>
		/// These are bit flags. getTextLength ORs PRECISE (2) with either NUMCHARS (8) or NUMBYTES
		/// (16), sending 10 or 18.
		/// </summary>
		private const int GTL_NUMCHARS = 8;
		private const int GTL_NUMBYTES = 16;

		/// <summary>
		/// Code page values go into GETTEXTEX.codepage and GETTEXTLENGTHEX.uiCodePage; 1200 selects
		/// UTF-16 text.
		/// </summary>
		private const int CP_ANSI = 1252;
		private const int CP_UNICODE = 1200;
		private const int GT_DEFAULT = 0;
		#endregion Win32 Constants
		
		#region Win32 Structures
		
		/// <summary>
		/// Sequential layout keeps the native field order. cb is the receiving buffer size in
		/// bytes, and getText sets flags to 0 and codepage to 1200.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct GETTEXTEX
		{
			public Int32 cb;
			public

				Int32 flags;
			public int codepage;
			public int lpDefaultChar;
			public int lpUsedDefChar;
			/// <remarks>
			/// Not sure what to use in place of LPSTR (null terminated string).  Kept the
			/// reference to Buffer because it worked in the free version of VS.NET.
			/// </remarks>
			public

				Int32 Buffer;
		}
		
		

		//Declared Win32's PAINTSTRUCT Structure
		[StructLayout(LayoutKind.Sequential)]
		public struct PAINTSTRUCT
		{
			public IntPtr hdc;
			public bool fErase;
			public RECT rcPaint;
			public bool fRestore;
			public bool fIncUpdate;
			/// <summary>
			/// ByValArray with SizeConst 32 inlines exactly 32 bytes, so the managed layout matches
			/// the native struct size. The bool fields marshal as 4-byte BOOLs by default.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public byte[] rgbReserved;
		}


		[StructLayout(LayoutKind.Sequential)]
		public struct RECT 
		{
		      public int left;
		      public int top;
		      public int right;
		      public int bottom;
		}
		
		
		/// <summary>
		/// The SendMessage overloads pass this by ref, so the control writes its coordinates back
		/// into x and y, and ToPoint turns them into a System.Drawing.Point.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct POINTL 
		{
			public POINTL(Int32 _X, Int32 _Y)
			{
				x = _X;
				y = _Y;
			}
			public System.Drawing.Point ToPoint()
			{
				return new System.Drawing.Point(x,y);
			}
			public Int32 x;
			public Int32 y;
		}
		
		/// <summary>
		/// hdc is the device rendered to and hdcTarget the device formatted for. rc and rcPage are
		/// measured in twips, which HundredthInchToTwips can supply, and chrg limits the characters
		/// formatted.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct FORMATRANGE 
		{
			public IntPtr hdc; 
			public IntPtr hdcTarget; 
			public RectangleStruct rc;
			public RectangleStruct rcPage; 
			public CHARRANGE chrg;
		}
		
		[StructLayout(LayoutKind.Sequential)]
		public struct RectangleStruct 
		{
			//	Declares Win32's Rectangle Structure

			public int Left; //	Specifies the x-coordinate of the upper-left corner of the rectangle. 
			public int Top; //	Specifies the y-coordinate of the upper-left corner of the rectangle. 
			public int Right; //	Specifies the x-coordinate of the lower-right corner of the rectangle. 
			public int Bottom; //	Specifies the y-coordinate of the lower-right corner of the rectangle.


		}
		
		[StructLayout(LayoutKind.Sequential)]
		public struct CHARRANGE 
		{
			public Int32 cpMin;
			public Int32 cpMax;
		}


		[StructLayout(LayoutKind.Sequential)]
		public struct GETTEXTLENGTHEX 
		{
			public Int32 uiFlags;
			public Int32 uiCodePage;
		}
		
		/// <summary>
		/// Int-backed, so it is four bytes wide and maps the native BOOL result of DeleteObject
		/// onto False (0) and True (1).
		/// </summary>
		public enum Bool : int {False = 0, True = 1};
		
		#endregion Win32 Structures
		
		#region Win32 DllImports
				                                			
		/// <summary>
		/// Returns the handle that was selected before, which the caller has to put back before
		/// deleting the object it selected.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint="SelectObject", ExactSpelling=true)]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
		
		/// <summary>
		/// SetLastError keeps the Win32 error code so Marshal.GetLastWin32Error can report why a
		/// delete failed.
		/// </summary>
		[DllImport("gdi32.dll", EntryPoint="DeleteObject", ExactSpelling=true, SetLastError=true)]
		public static extern Bool DeleteObject(IntPtr hObject);
		
		#region Win32Paint

		[DllImport("user32.dll", EntryPoint="SendMessage")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, long lParam);
		#endregion Win32Paint

		#region GetDC

		/// <summary>
		/// Each GetDC must be matched by ReleaseDC with the same window handle; GetImage passes
		/// IntPtr.Zero for both to use the screen DC.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern IntPtr GetDC(IntPtr hWnd);
		[DllImport("user32.dll")]
		private static extern int ReleaseDC(IntPtr hWnd,IntPtr hDC);
		[DllImport("gdi32.dll")]
		private static extern IntPtr CreateCompatibleBitmap(
			IntPtr hDC, 
			int width, int height);

		#endregion GetDC

		#endregion Win32 DllImports
		


		#region Win32 Wrapper Methods
		
		/// <summary>
		/// ANSI entry points with fixed names. Each one has a SendMessageW twin below with
		/// identical parameters, so the dispatchers can switch between them without changing
		/// arguments.
		/// </summary>
		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP);
		
		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);
		
		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern int interop_SendMessageA(IntPtr hWndControl, int mesg, ref POINTL wP, IntPtr lP);
		
		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP);

		/// <summary>
		/// The StringBuilder is marshalled as a writable buffer the control fills with text, so its
		/// capacity must cover the size given in GETTEXTEX.cb.
		/// </summary>
		[DllImport("USER32.DLL", EntryPoint="SendMessageA", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, StringBuilder lP);
		
		[DllImport("user32.dll", EntryPoint="SendMessageA", CharSet=CharSet.Auto)]
		public static extern int interop_SendMessageA(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam);

		/// <summary>
		/// BeginPaint fills the PAINTSTRUCT, and EndPaint must later receive that same struct for
		/// the same window.
		/// </summary>
		[DllImport("USER32.DLL", EntryPoint="BeginPaint", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern IntPtr interop_BeginPaint(IntPtr hWndControl, ref PAINTSTRUCT lpPaint);

		[DllImport("USER32.DLL", EntryPoint="EndPaint", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern IntPtr interop_EndPaint(IntPtr hWndControl, ref PAINTSTRUCT lpPaint);

		
		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern IntPtr interop_SendMessageWU(IntPtr hWndControl,int mesg, IntPtr wP, IntPtr lP);
		
		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern IntPtr interop_SendMessageWU(IntPtr hWndControl,int mesg, IntPtr wP, ref POINTL lP);

		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern int interop_SendMessageWU(IntPtr hWndControl, int mesg, ref POINTL wP, IntPtr lP);
		
		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern IntPtr interop_SendMessageWU(IntPtr hWndControl,int mesg, IntPtr wP, ref FORMATRANGE lP);

		[DllImport("USER32.DLL", EntryPoint="SendMessageW", ExactSpelling=true, CharSet=CharSet.Auto)]
		public static extern IntPtr interop_SendMessageWU(IntPtr hWndControl,int mesg, ref GETTEXTEX wP, StringBuilder lP);
		
		[DllImport("user32.dll", EntryPoint="SendMessageW", CharSet=CharSet.Auto)]
		public static extern int interop_SendMessageWU(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam);

		/// <summary>
		/// All six interop_SendMessageW overloads apply the same rule: wide SendMessageW on
		/// Win32NT, ANSI SendMessageA otherwise. Only the marshalled argument shapes differ.
		/// </summary>
		public static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				return interop_SendMessageWU(hWndControl, mesg, wP, lP);
			else
				return interop_SendMessageA(hWndControl, mesg, wP, lP);
		}

		public static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				return interop_SendMessageWU(hWndControl, mesg, wP, ref lP);
			else
				return interop_SendMessageA(hWndControl, mesg, wP, ref lP);
		}

		/// <summary>
		/// This overload returns int so getPosFromCharIndex can compare the result with -1
		/// directly. The control's write to wP reaches the caller through ref.
		/// </summary>
		public static int interop_SendMessageW(IntPtr hWndControl, int mesg, ref POINTL wP, IntPtr lP)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				return interop_SendMessageWU(hWndControl, mesg, ref wP, lP);
			else
				return interop_SendMessageA(hWndControl, mesg, ref wP, lP);
		}

		public static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				return interop_SendMessageWU(hWndControl, mesg, wP, ref lP);
			else
				return interop_SendMessageA(hWndControl, mesg, wP, ref lP);
		}

		public static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, StringBuilder lP)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				return interop_SendMessageWU(hWndControl, mesg, ref wP, lP);
			else
				return interop_SendMessageA(hWndControl, mesg, ref wP, lP);
		}

		public static int interop_SendMessageW(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				return interop_SendMessageWU(hWnd, Msg, ref wParam, lParam);
			else
				return interop_SendMessageA(hWnd, Msg, ref wParam, lParam);
		}
		#endregion Win32 Wrapper Methods

		
		
		
		/// <summary>
		/// One static PAINTSTRUCT is shared by BeginPaint and EndPaint, so a Begin/End pair must
		/// complete before another starts.
		/// </summary>
		private static PAINTSTRUCT lpPaint; 
		/// <summary>
		/// Sends WM_PRINT so the control draws itself into dc; the literal 52 in lParam carries the
		/// drawing-option flags.
		/// </summary>
		public static void PrintClient(IAYTTextBox txtBox, IntPtr dc)
		{
			interop_SendMessageW(txtBox.Handle,WM_PRINT, dc, (IntPtr)52);
		}
		
		public static void BeginPaint(IntPtr hwnd)
		{
			interop_BeginPaint(hwnd, ref lpPaint);
		}
		public static void EndPaint(IntPtr hwnd)
		{
			interop_EndPaint(hwnd, ref lpPaint);
		}
		
		/// <summary>
		/// Defaults recurse to true, so an unplaceable index is retried with its neighbours.
		/// </summary>
		public static System.Drawing.Point getPosFromCharIndex(int index, IAYTTextBox txtBox)
		{
			return getPosFromCharIndex(index, txtBox, true);
		}
		
		/// <summary>
		/// Passing true sends WM_SETREDRAW with wParam 0, which stops the control repainting; false
		/// sends 1 to allow it again. Calls must be paired, or the control stays frozen.
		/// </summary>
		public static void SetLockWindowUpdate(IntPtr ptr, bool lwu)
		{
			if (lwu)
			{
				interop_SendMessageW(ptr, WM_SETREDRAW, (IntPtr)0, (IntPtr)0);
			}
			else
			{
				interop_SendMessageW(ptr, WM_SETREDRAW, (IntPtr)1, (IntPtr)0);
			}
		}
		
		public static string getText(IAYTTextBox txtBox)
		{
			GETTEXTEX gt = new GETTEXTEX();
			// The byte count from getTextLength plus 2 leaves room for a two-byte terminator. For
			// example, "hello" under code page 1200 measures 10 bytes, giving cb = 12.
			gt.cb = getTextLength(txtBox, false) + 2;
			//for unicode, buffer should be twice as big as num chars, for ansi it is fine as original text length
			gt.flags = 0;
			gt.codepage = CP_UNICODE;
			// cb is in bytes but the capacity is in chars, so the builder holds at least as many
			// characters as the text needs.
			StringBuilder text = new StringBuilder(gt.cb);
			interop_SendMessageW(txtBox.Handle, EM_GETTEXTEX, ref gt, text);
			return text.ToString();
		}
		
		public static int getTextLength(IAYTTextBox txtBox, bool numChars)
		{
			int numChars2;
			
			GETTEXTLENGTHEX gt = new GETTEXTLENGTHEX();
			//wParam =// The flags, can be either GTL_DEFAULT or GTL_NUMCHARS | GTL_PRECISE | GTL_USECRLF | GTL_NUMBYTES, which will return the number of bytes in the text.
			//lParam = This value is not used 
			if(numChars)
				gt.uiFlags = GTL_NUMCHARS | GTL_PRECISE;
			else
				gt.uiFlags = GTL_NUMBYTES | GTL_PRECISE; 
			//Controls that do not support Unicode (for example, rich edit 1.0) return the number of bytes regardless of whether GTL_NUMCHARS is specified. 
			//In addition, rich edit 2.0 and 3.0 can be built as unicode or ansi DLLs. ANSI DLLs will also return the number of bytes in the text even if GTL_NUMCHARS is set.
					

			// If sizeof(TCHAR) != 1 then its the unicode build of the dll
			if (System.Runtime.InteropServices.Marshal.SystemDefaultCharSize != 1)
				gt.uiCodePage = 1200; // 1200 - unicode
			else
				gt.uiCodePage = 1252; // 1252 - default latin ascii windows 1252
			// Returns the byte count or character count chosen by the flags above, for the code
			// page chosen by SystemDefaultCharSize.
			numChars2 = interop_SendMessageW(txtBox.Handle, EM_GETTEXTLENGTHEX, ref gt, IntPtr.Zero);
			return numChars2;
		}
		
		
		public static int getFirstVisibleLine(IAYTTextBox txtBox)
		{
			// Returns the zero-based index of the topmost visible line.
			return (int)interop_SendMessageW(txtBox.Handle, EM_GETFIRSTVISIBLELINE, (IntPtr)0, (IntPtr)0);
		}

		/// <summary>
		/// Tries the rich-edit form first, then the packed edit-control form, and treats an X of
		/// 32767 or more as no usable position. With recurse set, it retries index - 1 and then
		/// index + 1, each without further recursion.
		/// </summary>
		public static System.Drawing.Point getPosFromCharIndex(int index, IAYTTextBox txtBox, bool recurse)
		{
			try
			{	
				if(txtBox is AYTRichTextBox)
				{
					POINTL tempPOINTL = new POINTL();
					tempPOINTL.x = 1;
					tempPOINTL.y = 1;
					// The rich edit receives the POINTL by ref in wParam and the index in lParam.
					// A result of -1 falls through to the packed form below.
					int trca = interop_SendMessageW(txtBox.Handle, EM_POSFROMCHAR, ref tempPOINTL, (IntPtr)index);
					if(trca != -1)
						return new System.Drawing.Point(tempPOINTL.x,tempPOINTL.y);
				}
				// The packed result carries X in the low word and Y in the high word, split by
				// getPointFromIntPtr.
				System.Drawing.Point p = getPointFromIntPtr(interop_SendMessageW(txtBox.Handle, EM_POSFROMCHAR, (IntPtr)index, (IntPtr)0));
				if(p.X >= 32767 )
				{
					if(recurse)
					{
						// For example, if index 10 yields X = 65535, index 9 is tried; if that
						// gives (40, 20), the position (40, 20) is returned. If both neighbours
						// fail, X is forced to 0 and the last Y is kept.
						p = getPosFromCharIndex(index - 1, txtBox, false);
						if(p.X >= 32767)
							p = getPosFromCharIndex(index + 1, txtBox, false);
						if(p.X >= 32767)
							return new System.Drawing.Point(0, p.Y);
					}
					else
					{
						return p;
					}
				}
				return p;

			}
			catch(Exception posEx)
			{
				// Any failure is logged and reported as the origin, so callers cannot tell an
				// error from a character at (0, 0).
				System.Console.WriteLine(posEx.Message);
				return new System.Drawing.Point(0,0);
			}
		}
		
		public static int getCharIndexFromPos(System.Drawing.Point position, IAYTTextBox txtBox)
		{
			try{
				// A rich edit reads the point from a POINTL passed by reference in lParam.
				if(txtBox is System.Windows.Forms.RichTextBox)
				{
					POINTL d = new POINTL(position.X, position.Y);
					return (int)interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, (IntPtr)0, ref d);
				}
				else
				{
					// A plain edit control takes coordinates packed as Y in the high word and X in
					// the low word; the point (30, 5) becomes 0x0005001E = 327710.
					IntPtr v = (IntPtr)((position.Y << 16) + position.X);
					// The low word of the reply is the character index, so the mask keeps only
					// that and discards the line number in the high word.
					return (int)interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, (IntPtr)0, v) & 65535;
				}
			}
			catch( Exception e )
			{
				System.Console.WriteLine("TextBoxUtilityAdapter.getCharIndexFromPos failed: " + e.Message);
				return 0;
			}
		}

		public static int getLineFromCharIndex(int index, IAYTTextBox txtBox)
		{
			try
			{
				// EM_LINEFROMCHAR carries the index in wParam, while EM_EXLINEFROMCHAR, used for
				// rich text boxes past 65535, carries it in lParam.
				if(txtBox is System.Windows.Forms.RichTextBox && (long)index > 65535)
				{
					return (int)interop_SendMessageW(txtBox.Handle, EM_EXLINEFROMCHAR, (IntPtr)0, (IntPtr)index);
				}
				return (int)interop_SendMessageW(txtBox.Handle, EM_LINEFROMCHAR, (IntPtr)index, (IntPtr)0);
			}
			catch( Exception e )
			{
				System.Console.WriteLine("TextBoxUtilityAdapter.getLineFromCharIndex failed: " + e.Message);
				return 0;
			}
		}
		
		public static int getLineIndex(int line, IAYTTextBox txtBox)
		{
			// Returns the character index where the given line starts, or -1 if the line is past
			// the end of the text.
			return (int)interop_SendMessageW(txtBox.Handle, EM_LINEINDEX, (IntPtr)line, (IntPtr)0);
		}
		
		public static int getLineLength(int index, IAYTTextBox txtBox)
		{
			// EM_LINELENGTH takes a character index, not a line number, and returns the length of
			// the line containing that character.
			return (int)interop_SendMessageW(txtBox.Handle, EM_LINELENGTH, (IntPtr)index, (IntPtr)0);
		}
		
		public static int doFormatRange(IAYTTextBox txtBox, ref FORMATRANGE fr)
		{
			// Renders the range described by fr and returns the index of the first character that
			// did not fit, which lets a caller continue on the next page.
			int outnr = (int)interop_SendMessageW(txtBox.Handle, EM_FORMATRANGE, (IntPtr)0, ref fr);
			// Sending EM_FORMATRANGE with a zero lParam frees the formatting data the control
			// cached during the previous call.
			interop_SendMessageW(txtBox.Handle, EM_FORMATRANGE, (IntPtr)0, (IntPtr)0);
			return outnr;

		}
		
		private static System.Drawing.Point getPointFromIntPtr(IntPtr ptr)
		{
			// The low 16 bits give X and the shifted high bits give Y, so 0x00140032 yields (50,
			// 20).
			return new System.Drawing.Point((int)ptr & 65535, (int)ptr >> 16);
		}
		
		
		public static int HundredthInchToTwips(int n)
		{
			// There are 1440 twips to an inch, so 100 hundredths becomes 1440. The result is
			// truncated toward zero, so 7 becomes 100 rather than 100.8.
			return ( int ) ( n * 14.4 );
		}
		
		public static int TwipsToHundredthInch(int n)
		{
			// Reverses the conversion, so 1440 twips becomes 100; truncation means a round trip
			// can lose up to one unit.
			return ( int ) ( n / 14.4 );
		}
		
		/// <summary>
		/// Sent by SetLockWindowUpdate with wParam 0 or 1.
		/// </summary>
		private const int WM_SETREDRAW = 0xB;
		
		
		
		/// <summary>
		/// Creates a blank image of the given size, compatible with the desktop device context.
		/// </summary>
		public static System.Drawing.Image GetImage(IntPtr handle, int width, int height)
		{
			// Get the desktop device context
			IntPtr hDc = GetDC(IntPtr.Zero);
			//Creates a blank bitmap compatible with the desktop dc
			IntPtr hBitmap = CreateCompatibleBitmap(hDc,width,height);
			
			// FromHbitmap builds a GDI+ copy of the bitmap, which is why the GDI bitmap can be
			// deleted right after.
			System.Drawing.Image img=System.Drawing.Image.FromHbitmap(hBitmap);
			DeleteObject(hBitmap);
			// Writes the created image's dimensions to the console.
			Console.WriteLine(img.Width+" & "+img.Height);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(img);
			
			IntPtr imgDC = g.GetHdc();
			 
			g.ReleaseHdc(imgDC);
			g.Dispose();

			
			//Releases desktop dc
			ReleaseDC(IntPtr.Zero, hDc);
			//return finaly created graphics as a drawing.image instance
			return img;
		}

	}
	#endregion Win32API

}
