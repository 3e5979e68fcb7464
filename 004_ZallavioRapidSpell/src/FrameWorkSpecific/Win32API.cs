/*
 * Wraps Win32 window messages so the rest of the library can query and drive edit and rich edit
 * controls, which it reaches through IAYTTextBox handles. The public helpers each build the
 * message arguments, send them through one of the interop_SendMessageW wrappers, and unpack the
 * result. Each wrapper picks the SendMessageW entry point on Win32NT platforms and SendMessageA
 * otherwise. BeginPaint and EndPaint share one static PAINTSTRUCT, so they must be called as a
 * pair and not overlap. The rest converts twips to hundredths of an inch and back, and builds an
 * Image from a screen-compatible bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	[SuppressUnmanagedCodeSecurity]
	internal class Win32API
	{
		#region WindowsConstants
		private const int WM_PAINT = 0x00F;
		
		/// <summary>
		/// Rich edit messages are numbered upward from WM_USER, so EM_GETTEXTEX is 0x400 + 94 and
		/// EM_EXLINEFROMCHAR is 0x400 + 54.
		/// </summary>
		private const int WM_USER = 0x400;
		
		private const int EM_GETTEXTEX = WM_USER + 94;
		
		private const int EM_POSFROMCHAR = 0x00D6;
		
		private const int EM_CHARFROMPOS = 0x00D7;
		
		private const int EM_LINEFROMCHAR = 0x00C9;
		
		private const int EM_EXLINEFROMCHAR = WM_USER + 54;
		
		private const int EM_FORMATRANGE = WM_USER + 57;
		
		private const int EM_LINEINDEX = 187;
		
		private const int EM_LINELENGTH = 193;
		
		private const int EM_GETFIRSTVISIBLELINE = 206;
		
		/// <summary>
		/// The PRF_ values are bit flags that are OR-ed together into the lParam of WM_PRINT, as
		/// PrintClient does.
		/// </summary>
		private const int WM_PRINT = 0x0317;
		private const int PRF_CLIENT = 0x00000004;
		
		private const int WM_PRINTCLIENT = 0x0318;
		private const int PRF_CHILDREN = 0x00000010;
		private const int PRF_OWNED = 0x00000020;
		private const int PRF_CHECKVISIBLE  = 0x00000001;
		private const int PRF_ERASEBKGND = 0x00000008;// Draw the background if nec.. for controls w/ transparent backgrounds
		private const int PRF_NONCLIENT = 0x00000002;
		
		private const int EM_GETTEXTLENGTHEX = WM_USER + 95;


		/// <summary>
		/// GTL_ flags are OR-ed into GETTEXTLENGTHEX.uiFlags, and the CP_ values are code page
		/// numbers placed in the codepage fields of the text structs.
		/// </summary>
		private const int GTL_DEFAULT = 0;
		private const int GT_USECRLF = 1;
		private const int GTL_USECRLF = 1;
		private const int GTL_PRECISE = 2;
		private const int GTL_NUMCHARS = 8;
		private const int GTL_NUMBYTES = 0x10;
		private const int CP_ANSI = 1252;
		private const int CP_UNICODE = 1200;
		private const int GT_DEFAULT = 0;

		#endregion
		#region Gdi32


		[DllImport("gdi32.dll", ExactSpelling = true)]
		internal static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
		[DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
		internal static extern Bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// These overloads all bind to the same SendMessageW export and differ only in how the
		/// arguments are marshalled; a ref struct parameter passes a pointer to that struct.
		/// </summary>
		[DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
		internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl,int mesg, IntPtr wP, IntPtr lP);
		[DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
		internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl,int mesg, IntPtr wP, ref POINTL lP);
		[DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
		internal static extern int interop_SendMessageWU(IntPtr hWndControl,int mesg, ref POINTL wP, IntPtr lP);
		[DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
		internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl,int mesg, IntPtr wP, ref FORMATRANGE lP);
		[DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
		internal static extern IntPtr interop_SendMessageWU( IntPtr hWndControl,int mesg, ref GETTEXTEX wP, StringBuilder lP);
		[DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Auto)]
		internal static extern int interop_SendMessageWU(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam);

		/// <summary>
		/// These mirror the SendMessageW overloads one for one and bind to SendMessageA, for the
		/// non-NT branch of the wrappers below.
		/// </summary>
		[DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
		internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl,int mesg, IntPtr wP, IntPtr lP);
		[DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
		internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl,int mesg, IntPtr wP, ref POINTL lP);
		[DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
		internal static extern int interop_SendMessageA(IntPtr hWndControl,int mesg, ref POINTL wP, IntPtr lP);
		[DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
		internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl,int mesg, IntPtr wP, ref FORMATRANGE lP);
		[DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
		internal static extern IntPtr interop_SendMessageA( IntPtr hWndControl,int mesg, ref GETTEXTEX wP, StringBuilder lP);
		[DllImport("user32.dll", EntryPoint = "SendMessageA", CharSet = CharSet.Auto)]
		internal static extern int interop_SendMessageA(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam);
		
		[DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "BeginPaint")]
		internal static extern IntPtr interop_BeginPaint(IntPtr hWndControl,ref PAINTSTRUCT lpPaint);
		[DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "EndPaint")]
		internal static extern IntPtr interop_EndPaint(IntPtr hWndControl,ref PAINTSTRUCT lpPaint);


		

		#endregion Gdi32

		/// <summary>
		/// Shared by BeginPaint and EndPaint: EndPaint must receive the structure that BeginPaint
		/// filled in, so a second BeginPaint before the matching EndPaint would overwrite it.
		/// </summary>
		private static PAINTSTRUCT lpPaint;
		

		
		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg,  IntPtr wParam, long lParam);

		[DllImport("user32.dll")] 
		private static extern IntPtr GetDC(IntPtr hWnd); 

		
		[DllImport("user32.dll")] 
		private static extern int ReleaseDC (IntPtr hWnd, IntPtr hDC);

		[DllImport("gdi32.dll")] 
		private static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int width, int height);

		internal static void PrintClient(IAYTTextBox txtBox,IntPtr dc){
			// Asks the control to draw its client area, non-client area, children and owned
			// windows into dc; PRF_ERASEBKGND and PRF_CHECKVISIBLE are left out of the mask.
			Win32API.interop_SendMessageW(txtBox.Handle, WM_PRINT, dc, new IntPtr(PRF_CLIENT | PRF_CHILDREN | PRF_OWNED | PRF_NONCLIENT));
		}

		
		/// <summary>
		/// Maps the integer that DeleteObject returns, where 0 means failure.
		/// </summary>
		public enum Bool
		{
			False = 0,
			True = 1
		}

		/// <summary>
		/// Retrieves the position of the character at the given index in the text box
		/// </summary>
		/// <param name="index"></param>
		/// <param name="txtBox"></param>

		internal static System.Drawing.Point getPosFromCharIndex(int index, IAYTTextBox txtBox)
		{
			// Calls the three-argument overload with recurse set to true, so it may try a
			// neighbouring index when the first answer is out of range.
			return getPosFromCharIndex(index, txtBox, true);
		}

		internal static void SetLockWindowUpdate(IntPtr ptr, bool lwu)
		{
			// WM_SETREDRAW with wParam 0 stops the control from redrawing, and 1 turns redrawing
			// back on, so true here means lock.
			if (lwu) 
				interop_SendMessageW(ptr, WM_SETREDRAW, new IntPtr(0), new IntPtr(0));
			else
				interop_SendMessageW(ptr, WM_SETREDRAW, new IntPtr(1), new IntPtr(0));
		}
		private const int WM_SETREDRAW = 11;
		
		
		/// <summary>
		/// Retrieves the text of the control.
		/// </summary>
		/// <param name="txtBox"></param>
		/// <returns></returns>
		internal static String getText(IAYTTextBox txtBox)
		{
			GETTEXTEX gt=new GETTEXTEX();
			// The control reports the length in bytes, not characters, because numChars is false;
			// the buffer is sized from that count plus 2.
			gt.cb=Win32API.getTextLength(txtBox,false)+2;//do +2, to avoid buffer overrun when \n

			gt.flags=GT_DEFAULT;
			gt.codepage=CP_UNICODE;
			// The StringBuilder's capacity gives the marshaller a buffer for the control to fill
			// in; its contents become the returned string.
			StringBuilder sb = new StringBuilder(gt.cb);
			Win32API.interop_SendMessageW(txtBox.Handle, EM_GETTEXTEX, ref gt, sb);
			return sb.ToString();

		}
		
		internal static int getTextLength(IAYTTextBox txtBox, bool numChars)
		{
			int result;
			GETTEXTLENGTHEX gt = new GETTEXTLENGTHEX();
			//flags
			if (numChars) 
				gt.uiFlags = GTL_NUMCHARS | GTL_PRECISE;
			else 
				gt.uiFlags = GTL_NUMBYTES | GTL_PRECISE;

			//codepage
			if (Marshal.SystemDefaultCharSize == 1)
				gt.uiCodePage = CP_ANSI; 
			else
				gt.uiCodePage = CP_UNICODE;

			result = Win32API.interop_SendMessageW(
				txtBox.Handle,
				EM_GETTEXTLENGTHEX,
				ref gt,
				new IntPtr());

			return result;

		}

		internal static int getFirstVisibleLine(IAYTTextBox txtBox)
		{
			// Returns the zero-based index of the top visible line.
			return (int)Win32API.interop_SendMessageW(txtBox.Handle, EM_GETFIRSTVISIBLELINE, (IntPtr)0, (IntPtr)0);
		}


		/// <summary>
		/// Retrieves the pixel position of the character at the given index in the control.
		/// (0,0) is returned if there was an error.
		/// 
		/// </summary>
		/// <param name="index"></param>
		/// <param name="txtBox"></param>
		/// <param name="recurse"></param>
		/// <returns></returns>
		internal static System.Drawing.Point getPosFromCharIndex(int index, IAYTTextBox txtBox, bool recurse)
		{
			//How it differs from microsoft's:
			//1. Unicode
			//2. different errors
			//3. different return type
			try 
			{
				// A rich edit control takes EM_POSFROMCHAR in another form: a POINTL by reference
				// in wParam and the index in lParam, with the point written back into p. A return
				// of -1 falls through to the plain edit form below.
				if (txtBox is AYTRichTextBox)
				{
					POINTL p = new POINTL();
					p.x = 1;
					p.y = 1;
					int err = Win32API.interop_SendMessageW(txtBox.Handle,Win32API.EM_POSFROMCHAR, ref p, (IntPtr)index);
					if (err != -1)
						return new System.Drawing.Point(p.x, p.y);
				}
				
				
				
				// The plain edit form returns the point packed into one value, with X in the low
				// word and Y in the high word.
				Point pt = getPointFromIntPtr(Win32API.interop_SendMessageW(txtBox.Handle,Win32API.EM_POSFROMCHAR, (IntPtr)index, (IntPtr)0));
				// An X of 32767 or more is treated as an index with no position. With recurse the
				// neighbours index-1 and then index+1 are tried once each. If both fail, the
				// result is (0, Y). Without recurse the bad point is returned as is.
				if (pt.X >= 32767)
					if (recurse)
					{
					   
						pt = getPosFromCharIndex(index - 1, txtBox, false);
                        if (pt.X >= 32767)
					       pt = getPosFromCharIndex(index + 1, txtBox, false);
                        if (pt.X >= 32767)
						    return new Point(0, pt.Y);

					}
					else return pt;
				
				return pt;
			}
			catch(Exception excep) 
			{
				// Any exception gives (0, 0), which callers cannot tell apart from a real position
				// at the origin.
				Console.WriteLine(excep.Message);
				return new Point(0, 0);
			}
		} 
        

		
		/// <summary>
		/// This function allows one to find the text position nearest to a pixel position in the control. 
		/// To use it, it must be passed the text box, and a point in pixel co-ordinates.
		/// 
		/// </summary>
		/// <param name="position"></param>
		/// <param name="txtBox"></param>
		/// <returns></returns>
		internal static int getCharIndexFromPos(Point position, IAYTTextBox txtBox)
		{
			//point needs to be a 'word' for some bizzar reason
			try 
			{
				// This branch tests for System.Windows.Forms.RichTextBox, whereas
				// getPosFromCharIndex tests for AYTRichTextBox.
				if (txtBox is System.Windows.Forms.RichTextBox) 
				{
					POINTL p=new POINTL(position.X, position.Y);
					return (int)Win32API.interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, new IntPtr(0), ref p);
				}
				else
				{
					// Packs the point as Y in the high word and X in the low word; for (10, 20)
					// that is 20 * 65536 + 10 = 1310730.
					IntPtr pos=(IntPtr)((((int)position.Y) << 16) + (int)position.X);
					IntPtr wp=new IntPtr((0));
					// Only the low 16 bits of the reply are kept, so the result is always in the
					// range 0 to 65535.
					return (int)Win32API.interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, wp, pos) & 0xffff;//takes min word.
				}

			}
			catch (Exception exp) 
			{
				Console.WriteLine("TextBoxUtilityAdapter.getCharIndexFromPos failed: "+exp.Message);
				return 0;
			}
		}

		/// <summary>
		/// Retrieves the line index for the specified character index.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="txtBox"></param>
		/// <returns></returns>
		internal static int getLineFromCharIndex(int index, IAYTTextBox txtBox) 
		{
			try 
			{
				// EM_EXLINEFROMCHAR takes the index in lParam, so indices above 65535 in a rich
				// text box use it, while smaller ones use EM_LINEFROMCHAR with the index in
				// wParam.
				if ((txtBox is System.Windows.Forms.RichTextBox) && (index > 65535))
				{ //low word or high...
					return (int)Win32API.interop_SendMessageW(txtBox.Handle, EM_EXLINEFROMCHAR, (IntPtr)0, (IntPtr)index);
				} 
				else
				{
					return (int)Win32API.interop_SendMessageW(txtBox.Handle, EM_LINEFROMCHAR, (IntPtr)index, (IntPtr)0);
				}
				
			}
			catch (Exception exp) 
			{
				Console.WriteLine("TextBoxUtilityAdapter.getLineFromCharIndex failed: "+exp.Message);
				return 0;
			}
		}

		internal static int getLineIndex(int line, IAYTTextBox txtBox)
		{
			return (int)interop_SendMessageW(txtBox.Handle, EM_LINEINDEX, (IntPtr)line, (IntPtr)0);
		}

		internal static int getLineLength(int index, IAYTTextBox txtBox)
		{
			return (int)interop_SendMessageW(txtBox.Handle, EM_LINELENGTH, (IntPtr)index, (IntPtr)0);
		}

		internal static int doFormatRange(IAYTTextBox txtBox, ref FORMATRANGE fr)
		{
			// The first send formats and renders the range described by fr and returns the
			// control's result; the second send, with a zero lParam, lets the control release the
			// formatting data it cached.
			int result = (int)interop_SendMessageW(txtBox.Handle, EM_FORMATRANGE, IntPtr.Zero, ref fr);
			interop_SendMessageW(txtBox.Handle, EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero);
			return result;
		}


		
		internal static void BeginPaint(IntPtr hwnd){
			interop_BeginPaint(hwnd, ref lpPaint);
		}
		internal static void EndPaint(IntPtr hwnd){
			interop_EndPaint(hwnd, ref lpPaint);
		}

		/// <summary>
		/// The wrappers below all share this NT versus non-NT dispatch; they differ only in
		/// argument and return types.
		/// </summary>
		internal static IntPtr interop_SendMessageW(IntPtr hWndControl,int mesg, IntPtr wP, IntPtr lP)
		{
			//Does not work on Windows 95/98/Me!!!
			if (Environment.OSVersion.Platform == PlatformID.Win32NT) 
				return interop_SendMessageWU(hWndControl, mesg, wP, lP);
			else  
				return interop_SendMessageA(hWndControl, mesg, wP, lP);
		}
		internal static IntPtr interop_SendMessageW(IntPtr hWndControl,int mesg, IntPtr wP, ref POINTL lP)
		{
			//Does not work on Windows 95/98/Me!!!
			if (Environment.OSVersion.Platform == PlatformID.Win32NT) 
				return interop_SendMessageWU(hWndControl, mesg, wP, ref lP);
			else  
				return interop_SendMessageA(hWndControl, mesg, wP, ref lP);
		}
		internal static int interop_SendMessageW(IntPtr hWndControl,int mesg, ref POINTL wP, IntPtr lP)
		{
			//Does not work on Windows 95/98/Me!!!
			if (Environment.OSVersion.Platform == PlatformID.Win32NT) 
				return interop_SendMessageWU(hWndControl, mesg, ref wP, lP);
			else  
				return interop_SendMessageA(hWndControl, mesg, ref wP, lP);

		}
		internal static IntPtr interop_SendMessageW(IntPtr hWndControl,int mesg, IntPtr wP, ref FORMATRANGE lP)
		{
			//Does not work on Windows 95/98/Me!!!
			if (Environment.OSVersion.Platform == PlatformID.Win32NT) 
				return interop_SendMessageWU(hWndControl, mesg, wP, ref lP);
			else  
				return interop_SendMessageA(hWndControl, mesg, wP, ref lP);
		}
		internal static IntPtr interop_SendMessageW( IntPtr hWndControl,int mesg, ref GETTEXTEX wP, StringBuilder lP)
		{
			//Does not work on Windows 95/98/Me!!!
			if (Environment.OSVersion.Platform == PlatformID.Win32NT) 
				return interop_SendMessageWU(hWndControl, mesg, ref wP, lP);
			else  
				return interop_SendMessageA(hWndControl, mesg, ref wP, lP);
		}
		internal static int interop_SendMessageW(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT) 
				return interop_SendMessageWU(hWnd, Msg, ref wParam, lParam);
			else  
				return interop_SendMessageA(hWnd, Msg, ref wParam, lParam);
		}
		
		private static Point getPointFromIntPtr(IntPtr ptr)
		{
			// Splits a packed reply into words: the mask keeps the low 16 bits as X and the signed
			// shift takes the high word as Y. For example, 0x00140032 gives X = 50 and Y = 20.
			return new Point(unchecked((int)ptr & 0xffff), unchecked((int)ptr >> 16));
		}



		
		internal static int HundredthInchToTwips(int n)
		{
			// One inch is 1440 twips, so a hundredth of an inch is 14.4 twips: 100 gives 1440. The
			// cast truncates, so 1 gives 14.
			return (int)(n*14.4);
		}

		internal static int TwipsToHundredthInch(int n)
		{
			// Inverse of HundredthInchToTwips with truncation, so 1440 gives 100 but 14 gives 0.
			return (int)(n/14.4);
		}

		internal static Image GetImage(IntPtr handle, int width, int height)
		{
			// GetDC with a zero handle returns the screen's device context, so the bitmap is
			// created compatible with the screen.
			IntPtr dc=GetDC(IntPtr.Zero);
			IntPtr bitmap=CreateCompatibleBitmap(dc, width, height);
			// The managed Image is built from the GDI bitmap before that bitmap is deleted on the
			// next line.
			Image img = Image.FromHbitmap(bitmap);
			DeleteObject(bitmap);
			Console.WriteLine(img.Width+" & "+img.Height);
			Graphics graphics=Graphics.FromImage(img);
			IntPtr hdcThis = graphics.GetHdc();
			graphics.ReleaseHdc(hdcThis);
			graphics.Dispose();
			// The screen DC is released before the image is returned, so the caller owns only the
			// Image.
			ReleaseDC(IntPtr.Zero, dc);
			return img;
		}


	}
	# region class POINTL
	/// <summary>
	/// Passed by reference to EM_POSFROMCHAR and EM_CHARFROMPOS; the two int fields are laid out in
	/// order as x then y.
	/// </summary>
	internal struct POINTL 
	{
		public int x;
		public int y;

		public  POINTL(int x0, int y0)
		{
			x = x0;
			y = y0;
		}
	}
	# endregion class POINTL


}
