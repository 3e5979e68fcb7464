/*
 * Wraps Win32 edit and rich edit control messages, a few GDI calls and the paint calls behind
 * static helpers that take an IAYTTextBox and act on its Handle. Every text-box helper sends
 * through the interop_SendMessageW overloads, which pick SendMessageW or SendMessageA at run time
 * by platform and pass to the matching extern overload. Values the control packs into one return,
 * such as a character position, are unpacked here into Points or masked indices. Three helpers
 * catch exceptions, write them to the console and return 0 or (0, 0). BeginPaint and EndPaint
 * share one static PAINTSTRUCT, so they must be called in pairs, and the structs at the end mirror
 * the native layouts these messages read and write.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	/// <summary>
	/// SuppressUnmanagedCodeSecurity drops the run-time security stack walk that would otherwise
	/// happen on each call into these native imports.
	/// </summary>
	[System.Security.SuppressUnmanagedCodeSecurity()]
	internal class Win32API
	{
        #region SELECTIVE_GRAPHICS_IMPORTS
        //USER32
        [DllImport("gdi32.dll")]
        static extern IntPtr CreateCompatibleBitmap(IntPtr hDC,
                                                 int width, int height);
        [DllImport("gdi32.dll", ExactSpelling = true)]
        internal static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
        /// <summary>
        /// SetLastError lets a failure code be read with Marshal.GetLastWin32Error right after a
        /// False result; GetImage calls this on the HBITMAP once Image.FromHbitmap has made its
        /// GDI+ copy.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern Win32API.Bool DeleteObject(IntPtr hObject);
        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd,
        int msg, IntPtr wParam, long lParam);
        /// <summary>
        /// GetDC with IntPtr.Zero gives the screen DC, which must be handed back through ReleaseDC
        /// with the same zero window handle, as GetImage does.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);


        #endregion

        private const int WM_PAINT = 0xf;
        private const int WM_USER = 0x400;
		/// <summary>
		/// Rich edit messages are offsets from WM_USER (0x400): EM_GETTEXTEX is 1118,
		/// EM_EXLINEFROMCHAR 1078 and EM_FORMATRANGE 1081, while the plain edit messages are given
		/// directly in decimal or hex.
		/// </summary>
		private const int EM_GETTEXTEX = WM_USER + 94;
		private const int EM_POSFROMCHAR = 214;
        private const int EM_CHARFROMPOS = 215;
		private const int EM_LINEFROMCHAR = 201;
		private const int EM_EXLINEFROMCHAR = WM_USER + 54;
		private const int EM_FORMATRANGE = WM_USER + 57;
        private const int EM_LINEINDEX = 187;
        private const int EM_LINELENGTH = 193;
		private const int EM_GETFIRSTVISIBLELINE = 0x0ce;

		private const int WM_PRINT = 0x0317;
		private const int WM_PRINTCLIENT = 0x0318;
		
		/// <summary>
		/// PrintClient sends 52, which is 0x34 = PRF_CLIENT (0x04) | PRF_CHILDREN (0x10) |
		/// PRF_OWNED (0x20); the other three PRF flags are left out of that value.
		/// </summary>
		private const int PRF_CLIENT = 0x00000004;
		private const int PRF_CHILDREN = 0x00000010;
		private const int PRF_OWNED = 0x00000020;
		private const int PRF_CHECKVISIBLE = 0x00000001;
		private const int PRF_ERASEBKGND = 0x00000008;
		private const int PRF_NONCLIENT = 0x00000002;

		//GetTextLengthEx constants
		private const int EM_GETTEXTLENGTHEX = 1119;
		/// <summary>
		/// getTextLength ORs GTL_PRECISE with GTL_NUMCHARS to give 10, or with GTL_NUMBYTES to give
		/// 18.
		/// </summary>
		private const int GTL_DEFAULT = 0; // do the default
		private const int GT_USECRLF = 1;
		private const int GTL_USECRLF = 1;
		private const int GTL_PRECISE = 2; // should be as accurate as possible.
		private const int GTL_NUMCHARS = 8; //count characters
		private const int GTL_NUMBYTES = 16; //count bytes instead of chars
		/// <summary>
		/// getTextLength picks CP_ANSI when the default marshaling char size is one byte and
		/// CP_UNICODE otherwise, while getText always asks for CP_UNICODE, which is UTF-16.
		/// </summary>
		private const int CP_ANSI = 1252;
		private const int CP_UNICODE = 1200;
		private const int GT_DEFAULT = 0;

        /// <summary>
        /// Shared by BeginPaint and EndPaint: EndPaint hands back the PAINTSTRUCT that BeginPaint
        /// filled, so calls must be paired per window and not interleaved, because a second
        /// BeginPaint overwrites it.
        /// </summary>
        private static PAINTSTRUCT lpPaint;

		#region USER32 - selective import



		#region [DllImport("USER32.DLL", EntryPoint = "SendMessageW", ExactSpelling = true, CharSet = CharSet.Auto)]

        /// <summary>
        /// Bound to SendMessageW by exact name; each overload types wParam or lParam for one
        /// message family, and with CharSet.Auto a StringBuilder argument is marshaled as UTF-16 on
        /// NT platforms.
        /// </summary>
        [DllImport("USER32.DLL", EntryPoint = "SendMessageW", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP);

        [DllImport("USER32.DLL", EntryPoint = "SendMessageW", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);

        [DllImport("USER32.DLL", EntryPoint = "SendMessageW", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP);


        [DllImport("USER32.DLL", EntryPoint = "SendMessageW", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, StringBuilder lP);

        /// <summary>
        /// Returns int rather than IntPtr, which is the type getTextLength hands back.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet=CharSet.Auto)]
		internal static extern int interop_SendMessageWU(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam);



		#endregion
		#region [DllImport("USER32.DLL", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Auto) 

		/// <summary>
		/// The same overload set bound to SendMessageA, reached by the wrappers when the platform
		/// is not Win32NT.
		/// </summary>
		[DllImport("USER32.DLL", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP);

        [DllImport("USER32.DLL", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);

        [DllImport("USER32.DLL", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP);


        [DllImport("USER32.DLL", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, StringBuilder lP);

        [DllImport("user32.dll", EntryPoint = "SendMessageA", CharSet=CharSet.Auto)]
		internal static extern int interop_SendMessageA(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam);


		#endregion

		#region [DllImport("USER32.DLL", EntryPoint = "BeginPaint", ExactSpelling = true, CharSet = CharSet.Auto)]

		
		[DllImport("USER32.DLL", EntryPoint = "BeginPaint", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_BeginPaint(IntPtr hWndControl, ref PAINTSTRUCT lpPaint);

		#endregion
		#region [DllImport("USER32.DLL", EntryPoint = "EndPaint", ExactSpelling = true, CharSet = CharSet.Auto)]

		
		[DllImport("USER32.DLL", EntryPoint = "EndPaint", ExactSpelling = true, CharSet = CharSet.Auto)]
		internal static extern IntPtr interop_EndPaint(IntPtr hWndControl, ref PAINTSTRUCT lpPaint);


		#endregion

        /// <summary>
        /// Mirrors a 32-bit Win32 BOOL return: DeleteObject gives True (1) on success and False (0)
        /// on failure.
        /// </summary>
        public enum Bool
        {
            False = 0,
            True = 1
        }
		#endregion

		#region RICHTEXTBOX
		/// <summary>
		/// Sends WM_PRINT so the control draws its client area, children and owned windows into dc,
		/// using the flag value 52 traced at the PRF constants.
		/// </summary>
		internal static void PrintClient(IAYTTextBox txtBox, IntPtr dc)
		{
			interop_SendMessageW(txtBox.Handle, WM_PRINT, dc, new System.IntPtr(52));
		}

		/// <summary>
		/// Shorthand that allows one retry at the neighbouring indices when the control reports X
		/// as 32767 or more.
		/// </summary>
		internal static System.Drawing.Point getPosFromCharIndex(int index, IAYTTextBox txtBox)
		{
			return getPosFromCharIndex(index,txtBox,true);
		}

		/// <summary>
		/// Reads the whole control text with EM_GETTEXTEX in UTF-16, sizing the buffer from
		/// getTextLength.
		/// </summary>
		internal static string getText(IAYTTextBox txtBox)
		{
			GETTEXTEX gtx = new GETTEXTEX();
			// The byte length (numChars false) plus 2 bytes for the UTF-16 null terminator: text
			// "abc" is 6 bytes, so cb is 8, and the StringBuilder gets that same number as its
			// capacity in characters.
			gtx.cb = getTextLength(txtBox, false)+2;
			gtx.flags = GT_DEFAULT;
			gtx.codepage = CP_UNICODE;

			StringBuilder sb = new StringBuilder(gtx.cb);
			interop_SendMessageW(txtBox.Handle, EM_GETTEXTEX, ref gtx, sb);
			return sb.ToString();
		}


		/// <summary>
		/// Asks the control for its text length with EM_GETTEXTLENGTHEX, counting characters when
		/// numChars is true and bytes otherwise, with GTL_PRECISE in both cases; the count comes
		/// back as the control reports it.
		/// </summary>
		internal static int getTextLength(IAYTTextBox txtBox, bool numChars)
		{
			int textLength;
			GETTEXTLENGTHEX gtlx = new GETTEXTLENGTHEX();
			if(numChars)
				gtlx.uiFlags = GTL_NUMCHARS | GTL_PRECISE;
			else
				gtlx.uiFlags = GTL_NUMBYTES | GTL_PRECISE; //NUMBER OF BYTES
			// A default char size of 1 means ANSI marshaling, as on Win9x, so the length is
			// measured in code page 1252; otherwise it is measured in UTF-16 (1200), where each
			// character takes 2 bytes.
			if (System.Runtime.InteropServices.Marshal.SystemDefaultCharSize == 1) //Win9x
				gtlx.uiCodePage = CP_ANSI;
			else //1200=WinNT
				gtlx.uiCodePage = CP_UNICODE;
			textLength = interop_SendMessageW(txtBox.Handle, EM_GETTEXTLENGTHEX, ref gtlx, System.IntPtr.Zero);
			return textLength;
		}

		/// <summary>
		/// EM_GETFIRSTVISIBLELINE returns the zero-based index of the top visible line of a
		/// multiline control.
		/// </summary>
		internal static int getFirstVisibleLine(IAYTTextBox txtBox)
		{
			return (int) interop_SendMessageW(txtBox.Handle, EM_GETFIRSTVISIBLELINE,(IntPtr) 0, (IntPtr) 0);
		}


        /// <summary>
        /// EM_POSFROMCHAR answers with X in the low 16 bits and Y in the high 16 bits, unpacked by
        /// getPointFromIntPtr. An X of 32767 or more counts as unusable: with recurse true the
        /// method tries index - 1 and then index + 1, each once with recurse false. If both still
        /// fail, it keeps the last Y and returns X as 0. For example, at index 10, if 10 and 9 both
        /// give X 32767 but 11 gives (40, 16), the result is (40, 16). With recurse false the point
        /// comes back unchanged, and any exception gives (0, 0).
        /// </summary>
        internal static System.Drawing.Point getPosFromCharIndex(int index, IAYTTextBox txtBox, bool recurse)
		{
            try
            {
                System.Drawing.Point point = Win32API.getPointFromIntPtr(interop_SendMessageW(txtBox.Handle, EM_POSFROMCHAR, (IntPtr)(index), (IntPtr)(0)));

                if (point.X >= 32767)
                    if (recurse)
                    {
                        point = getPosFromCharIndex(index - 1, txtBox, false);
                        if (point.X >= 32767)
                            point = getPosFromCharIndex(index + 1, txtBox, false);
                        if (point.X >= 32767)
                            return new System.Drawing.Point(0, point.Y); //don't return X Value, its 32767 for some reason
                    }
                    else
                        return point;
                return point;
            }
            catch (Exception e) { Console.WriteLine(e.Message); }
            return new System.Drawing.Point(0, 0);
		}


        /// <summary>
        /// A RichTextBox takes the point by reference as a POINTL and returns the full character
        /// index. Other controls take the point packed into lParam as (Y &lt;&lt; 16) + X, so X=10,
        /// Y=3 gives 0x0003000A, and return the index in the low word with the line in the high
        /// word. The 0xffff mask therefore limits results to 0 to 65535. Failures are logged and
        /// give 0.
        /// </summary>
        internal static int getCharIndexFromPos(System.Drawing.Point position, IAYTTextBox txtBox)
        {
            try
            {
                if (txtBox is System.Windows.Forms.RichTextBox)
                {
                    POINTL point = new POINTL(position.X, position.Y);
                    return (int)interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, (IntPtr)(0), ref point);
                }
                else
                {
                    IntPtr lParam = (IntPtr)((position.Y << 16) + position.X);
                    return ((int)interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, (IntPtr)(0), lParam)) & 0xffff;
                }
            }
            catch (Exception e) { Console.WriteLine("TextBoxUtilityAdapter.getCharIndexFromPos failed: " + e.Message); }
            return 0;
		}

        /// <summary>
        /// For a RichTextBox past index 0xffff (65535) it sends EM_EXLINEFROMCHAR, which takes the
        /// index in lParam; every other case uses EM_LINEFROMCHAR with the index in wParam. Either
        /// way the zero-based line number comes back, and failures are logged and give 0.
        /// </summary>
        internal static int getLineFromCharIndex(int index, IAYTTextBox txtBox)
        {
            try
            {
                if ((txtBox is System.Windows.Forms.RichTextBox) && (index > 0xffff))
                {
                    return (int)interop_SendMessageW(txtBox.Handle, EM_EXLINEFROMCHAR, (IntPtr)(0), (IntPtr)(index));
                }
                else
                {
                    return (int)interop_SendMessageW(txtBox.Handle, EM_LINEFROMCHAR, (IntPtr)(index), (IntPtr)(0));
                }
            }
            catch (Exception e) { Console.WriteLine("TextBoxUtilityAdapter.getLineFromCharIndex failed: " + e.Message); }
            return 0;
		}

        /// <summary>
        /// EM_LINEINDEX turns a zero-based line number into the character index where that line
        /// starts; there is no exception handling, so the control's value passes straight through.
        /// </summary>
        internal static int getLineIndex(int line, IAYTTextBox txtBox)
        {
            return (int)interop_SendMessageW(txtBox.Handle, EM_LINEINDEX, (IntPtr)(line), (IntPtr)(0));
        }

        /// <summary>
        /// EM_LINELENGTH takes a character index, not a line number, and returns the length of the
        /// line holding that character; the result of getLineIndex can be passed here to measure a
        /// given line.
        /// </summary>
        internal static int getLineLength(int index, IAYTTextBox txtBox)
        {
            return (int)interop_SendMessageW(txtBox.Handle, EM_LINELENGTH, (IntPtr)(index), (IntPtr)(0));
        }

        /// <summary>
        /// Measures fr.chrg for fr.hdc without drawing and returns the index of the first character
        /// that did not fit, where the next page starts. The second call, with a null range, releases
        /// the formatting data the control cached and must follow every call.
        /// </summary>
        internal static int doFormatRange(IAYTTextBox txtBox, ref FORMATRANGE fr)
        {
            int charLength = (int)interop_SendMessageW(txtBox.Handle, EM_FORMATRANGE, System.IntPtr.Zero, ref fr);
            interop_SendMessageW(txtBox.Handle, EM_FORMATRANGE, System.IntPtr.Zero, System.IntPtr.Zero);
            return charLength;
        }

        /// <summary>
        /// Fills the shared lpPaint for hwnd; the DC that BeginPaint returns is not passed back to
        /// the caller.
        /// </summary>
        internal static void BeginPaint( IntPtr hwnd)
        {
            interop_BeginPaint(hwnd, ref lpPaint);
        }

        /// <summary>
        /// Must follow BeginPaint for the same hwnd, since it hands back the PAINTSTRUCT stored in
        /// lpPaint.
        /// </summary>
        internal static void EndPaint(IntPtr hwnd)
        {
            interop_EndPaint(hwnd, ref lpPaint);
        }

		#endregion

        /// <summary>
        /// Each wrapper overload matches one pair of extern overloads and picks SendMessageW on
        /// Win32NT and SendMessageA elsewhere, so the helpers above never choose the entry point
        /// themselves.
        /// </summary>
        internal static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP)
        {
            // Determine the platform at runtime.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return interop_SendMessageWU(hWndControl, mesg, wP, lP);
            else
                return interop_SendMessageA(hWndControl, mesg, wP, lP);
        }
        internal static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP)
        {
            // Determine the platform at runtime.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return interop_SendMessageWU(hWndControl, mesg, wP, ref lP);
            else
                return interop_SendMessageA(hWndControl, mesg, wP, ref lP);
        }
        internal static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP)
        {
            // Determine the platform at runtime.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return interop_SendMessageWU(hWndControl, mesg, wP, ref lP);
            else
                return interop_SendMessageA(hWndControl, mesg, wP, ref lP);
        }
        internal static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, StringBuilder lP)
        {
            // Determine the platform at runtime.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return interop_SendMessageWU(hWndControl, mesg, ref wP, lP);
            else
                return interop_SendMessageA(hWndControl, mesg, ref wP, lP);
        }
        internal static int interop_SendMessageW(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam)
        {
            // Determine the platform at runtime.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return interop_SendMessageWU(hWnd, Msg, ref wParam, lParam);
            else
                return interop_SendMessageA(hWnd, Msg, ref wParam, lParam);
        }


        /// <summary>
        /// The low 16 bits become X, masked so X is never negative, and Y is the value shifted
        /// right by 16 with its sign kept: 0x00140032 gives (50, 20).
        /// </summary>
        private static Point getPointFromIntPtr(IntPtr ptr)
        {
            return new System.Drawing.Point((((int)ptr) & 0xffff), ((int)ptr) >>16);
        }

        /// <summary>
        /// A twip is 1/1440 inch, so one hundredth of an inch is 14.4 twips and 100 gives 1440; the
        /// cast truncates toward zero, so 1 gives 14.
        /// </summary>
        internal static int HundredthInchToTwips(int n)
        {
            return (int) (n * 14.4);
        }

        /// <summary>
        /// The inverse conversion also truncates: 1440 gives 100, but 14 gives 0, so a round trip
        /// through both can lose a unit.
        /// </summary>
        internal static int TwipsToHundredthInch(int n)
        {
            return (int)(n / 14.4);
        }

        /// <summary>
        /// Creates a bitmap compatible with the screen DC and copies it into a GDI+ Image with
        /// Image.FromHbitmap, so the GDI bitmap can be deleted at once, then releases the screen
        /// DC; the returned Image is the caller's to dispose.
        /// </summary>
        internal static Image GetImage(IntPtr handle, int width, int height)
        {
            IntPtr hdc = Win32API.GetDC(IntPtr.Zero);
            IntPtr memBitmap = Win32API.CreateCompatibleBitmap(hdc, width, height);
            Image img = Image.FromHbitmap(memBitmap);
            Win32API.DeleteObject(memBitmap);
            Console.WriteLine(img.Width + " & " + img.Height);
            Graphics memGraphics = Graphics.FromImage(img);
            IntPtr to = memGraphics.GetHdc();
            memGraphics.ReleaseHdc(to);
            memGraphics.Dispose();
            Win32API.ReleaseDC(System.IntPtr.Zero, hdc);
            return img;
        }
	}

	#region STRUCTS

	//For Paint method
	[StructLayout(LayoutKind.Sequential)]
	internal struct PAINTSTRUCT 
	{ 
		/// <summary>
		/// Sequential layout matches the native PAINTSTRUCT: the bool fields marshal as 4-byte
		/// Win32 BOOLs, and rgbReserved is marshaled as a 32-byte inline array.
		/// </summary>
		public IntPtr hdc; 
		public bool fErase; 
		public RECT rcPaint; 
		public bool fRestore; 
		public bool fIncUpdate; 
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
		public byte[] rgbReserved; 
	}
	
	/// <summary>
	/// There is no StructLayout attribute, but C# structs default to sequential layout, so the two
	/// ints line up with the native POINTL that EM_CHARFROMPOS reads for a rich edit control.
	/// </summary>
	internal struct POINTL 
	{
		public int x;
		public int y;
        public POINTL(int x0, int y0) { x = x0; y = y0; }
	}

	/// <summary>
	/// cb is the buffer size in bytes including the terminator, and getText leaves lpDefaultChar
	/// and lpUsedDefChar at zero.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct GETTEXTEX 
	{ 
		public int cb; 
		public int flags; 
		public int codepage; 
		public IntPtr lpDefaultChar; 
		public IntPtr lpUsedDefChar; 
	} 

	/// <summary>
	/// uiFlags holds the GTL_ bits and uiCodePage the code page the length is measured in;
	/// getTextLength sets both.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct GETTEXTLENGTHEX 
	{ 
		public int uiFlags; 
		public int uiCodePage; 
	} 


	internal struct CHARRANGE 
	{
		internal int cpMin;        // First character of range (0 for start of doc)
		internal int cpMax;           // Last character of range (-1 for end of doc)
	}

	/// <summary>
	/// rc and rcPage are in twips, and HundredthInchToTwips converts hundredth-inch values into
	/// these units.
	/// </summary>
	internal struct FORMATRANGE 
	{
		internal IntPtr hdc;            // Actual DC to draw on
		internal IntPtr hdcTarget;      // Target DC for determining text formatting
		internal RECT rc;               // Region of the DC to draw to (in twips)
		internal RECT rcPage;           // Region of the whole DC (page size) (in twips)
		internal CHARRANGE chrg;        // Range of text to draw (see earlier declaration)
       
	}

	/// <summary>
	/// Four ints in left, top, right, bottom order, matching the native RECT inside PAINTSTRUCT and
	/// FORMATRANGE.
	/// </summary>
	internal struct RECT
	{
		internal int left;
		internal int top;
		internal int right;
		internal int bottom;
	}

	#endregion
}
