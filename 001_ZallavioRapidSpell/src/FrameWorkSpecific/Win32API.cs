/*
 * Wraps Win32 edit and rich edit messages so a control behind IAYTTextBox can be queried for its
 * text, text lengths, line numbers and the screen positions of characters, and can be painted or
 * printed into another device context. Every message goes through the interop_SendMessageW
 * wrappers. They pick the Unicode SendMessageW entry on Windows NT platforms and the ANSI
 * SendMessageA entry otherwise. The position helpers send one of two forms of a message, chosen by
 * the control's type: the rich edit form passes a POINTL by reference, and the plain edit form
 * packs coordinates into one word pair. BeginPaint and EndPaint share one static PAINTSTRUCT, and
 * unit helpers convert between hundredths of an inch and twips for FORMATRANGE rectangles.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{

    /// <summary>
    /// SuppressUnmanagedCodeSecurity drops the per-call stack walk for unmanaged code permission on
    /// every P/Invoke declared in this class.
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]

    internal class Win32API
    {
        /// <summary>
        /// Message IDs are written partly as WM_USER offsets and partly as plain decimals;
        /// EM_FORMATRANGE at 1081 equals WM_USER + 57.
        /// </summary>
        const int WM_PAINT = 0xF;
        const int WM_USER = 0x0400;
        const int EM_GETTEXTEX = (WM_USER + 94);
        const int EM_POSFROMCHAR = 214;
        const int EM_CHARFROMPOS = 215;
		const int EM_LINEFROMCHAR = 201;
        const int EM_EXLINEFROMCHAR = WM_USER + 54;
        const int EM_FORMATRANGE = 1081;
		const int EM_LINEINDEX = 187;
		const int EM_LINELENGTH = 193;
        const int EM_GETFIRSTVISIBLELINE = 206;

        const int WM_PRINT = 791;
        const int WM_PRINTCLIENT = 792;

        const int PRF_CLIENT = 0x00000004;

        const int PRF_CHILDREN = 0x00000010;

        const int PRF_OWNED = 0x00000020;

        // draw only if visible
        const int PRF_CHECKVISIBLE = 0x00000001;

        const int PRF_ERASEBKGND = 0x00000008;
        const int PRF_NONCLIENT = 0x00000002;

        const int EM_GETTEXTLENGTHEX = (WM_USER + 95);

        // flags
        const int GTL_DEFAULT = (0);	// do the default	
        const int GT_DEFAULT = 0;

        const int GT_USECRLF = 1;
        const int GTL_USECRLF = 1;
        const int GTL_PRECISE = 2;
        const int GTL_NUMCHARS = 8;
        const int GTL_NUMBYTES = 16;

        // codepage identifiers
        const int CP_ANSI = 1252;
        const int CP_UNICODE = 1200;

        const int WM_SETREDRAW = 11;

        /// <summary>
        /// EndPaint hands back whatever BeginPaint filled in here, so a second BeginPaint before
        /// the matching EndPaint overwrites the first window's paint data.
        /// </summary>
        static PAINTSTRUCT lpPaint;

        /// <summary>
        /// ExactSpelling stops the marshaller from trying A or W suffixed names, so gdi32 must
        /// export these entry names exactly as written.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true)]
        internal static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern Bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Each SendMessageWU overload binds to SendMessageW. The overloads exist so POINTL,
        /// FORMATRANGE, GETTEXTEX and GETTEXTLENGTHEX can be passed by reference in the parameter
        /// slot each message expects.
        /// </summary>
        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
        internal extern static IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP);

        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
        internal extern static IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);

        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
        internal extern static int interop_SendMessageWU(IntPtr hWndControl, int mesg, ref POINTL wP, IntPtr lP);

        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
        internal extern static IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP);

        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
        internal extern static IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, System.Text.StringBuilder lP);

        [DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "SendMessageW")]
        internal extern static int interop_SendMessageWU(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam);

        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
        internal extern static IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP);

        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
        internal extern static IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);

        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
        internal extern static int interop_SendMessageA(IntPtr hWndControl, int mesg, ref POINTL wP, IntPtr lP);

        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
        internal extern static IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP);

        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
        internal extern static IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, System.Text.StringBuilder lP);

        [DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "SendMessageA")]
        internal extern static int interop_SendMessageA(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam);

        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "BeginPaint")]
        internal extern static IntPtr interop_BeginPaint(IntPtr hWndControl, ref PAINTSTRUCT lpPaint);

        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "EndPaint")]
        internal extern static IntPtr interop_EndPaint(IntPtr hWndControl, ref PAINTSTRUCT lpPaint);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, long lParam);

        [DllImport("user32.dll", EntryPoint = "GetDC")]
        static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleBitmap")]
        static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int width, int height);



        /// <summary>
        /// Asks the control to paint itself into dc through WM_PRINT. The flags are added together,
        /// which works only while each flag is a distinct bit.
        /// </summary>
        internal static void PrintClient(IAYTTextBox txtBox, IntPtr dc)
        {

            // PRF_CHILDREN + PRF_CLIENT + PRF_NONCLIENT is 0x10 + 0x04 + 0x02 = 0x16, so the
            // client area, the non-client frame and child windows are drawn, while PRF_ERASEBKGND
            // and PRF_CHECKVISIBLE are left out.
            interop_SendMessageW(txtBox.Handle, WM_PRINT,
                dc, new IntPtr(PRF_CHILDREN + PRF_CLIENT + PRF_NONCLIENT));



        }

        internal static Point getPosFromCharIndex(int index, IAYTTextBox txtBox)
        {
            // Passing recurse true lets the overflow fallback in the three-argument overload retry
            // the neighbouring indices once.
            return getPosFromCharIndex(index, txtBox, true);
        }

        internal static void SetLockWindowUpdate(IntPtr ptr, bool lwu)
        {
            // When lwu is true, WM_SETREDRAW with wParam 0 stops the control from repainting;
            // redraw stays off until a later call with false sends 1.
            if (lwu)
            {
                Win32API.interop_SendMessageW(ptr, WM_SETREDRAW, new IntPtr(0), new IntPtr(0));

            }
            else
            {
                Win32API.interop_SendMessageW(ptr, WM_SETREDRAW, new IntPtr(1), new IntPtr(0));
            }
        }

        internal static string getText(IAYTTextBox txtBox)
        {
            GETTEXTEX gt;
            gt = new GETTEXTEX();
            // Asks for the length in bytes (numChars false) and adds 2 for the two-byte UTF-16
            // terminator; a 5-character text measured as UTF-16 is 10 bytes, so cb is 12.
            gt.cb = getTextLength(txtBox, false)+ 2;
            gt.flags = 0;
            // Flags 0 is GT_DEFAULT, so line breaks come back as the control stores them rather
            // than expanded to CRLF, and code page 1200 asks for UTF-16 output into the
            // StringBuilder.
            gt.codepage = CP_UNICODE;

            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(gt.cb);
            //wParam = gt, lParam=strBuilder

            interop_SendMessageW(txtBox.Handle, EM_GETTEXTEX, ref gt, strBuilder);
            return strBuilder.ToString();
        }

        internal static int getTextLength(IAYTTextBox txtBox, bool numChars)
        {
            int lResult;
            GETTEXTLENGTHEX gtl;
            gtl = new GETTEXTLENGTHEX();

            // GTL_PRECISE is combined with either unit: 8 + 2 = 10 when counting characters, 16 +
            // 2 = 18 when counting bytes.
            if (numChars)
                gtl.uiFlags = GTL_NUMCHARS + GTL_PRECISE;
            else
                gtl.uiFlags = GTL_NUMBYTES + GTL_PRECISE;


            // The code page follows the runtime's default character size: 1 byte selects 1252,
            // otherwise 1200. For the same text, a byte count under 1200 is twice the one under
            // 1252.
            if (Marshal.SystemDefaultCharSize == 1)
                gtl.uiCodePage = CP_ANSI;
            else
                gtl.uiCodePage = CP_UNICODE;

            lResult = interop_SendMessageW(txtBox.Handle, EM_GETTEXTLENGTHEX, ref gtl, IntPtr.Zero);
            return lResult;
        }

        internal static int getFirstVisibleLine(IAYTTextBox txtBox)
        {
            // Returns the zero-based index of the topmost visible line; this message uses neither
            // parameter, so both are sent as zero.
            return (int)interop_SendMessageW(txtBox.Handle, EM_GETFIRSTVISIBLELINE, (IntPtr)0, (IntPtr)0);
        }
        internal static Point getPosFromCharIndex(int index, IAYTTextBox txtBox, bool recurse)
        {
            try
            {

                // Rich edit controls take a POINTL by reference in wParam and the index in lParam,
                // and fill in the point. A result of -1 falls through to the plain edit form
                // below.
                if (txtBox is AYTRichTextBox)
                {
                    POINTL pt = new POINTL();

                    pt.x = 1;
                    pt.y = 1;

                    int res = interop_SendMessageW(txtBox.Handle, EM_POSFROMCHAR, ref pt, (IntPtr)(index));
                    if (res != -1)
                    {
                        return new Point(pt.x, pt.y);
                    }
                }
                
                
                // The plain edit form takes the index in wParam and packs the client coordinates
                // into the return value, which getPointFromIntPtr then splits.
                Point result = getPointFromIntPtr(interop_SendMessageW(txtBox.Handle, EM_POSFROMCHAR, (IntPtr)(index), (IntPtr)0));
                // An X of 0x7fff or more is treated as an unusable position; a return of -1, for
                // example, unpacks to an X of 0xffff (65535).
                if (result.X >= 0x7fff)
                {
                    // Only the outer call retries. It tries index - 1 and then index + 1, each
                    // with recurse false so they return their raw result. If both still overflow,
                    // X is set to 0 and the Y from the index + 1 attempt is kept.
                    if (recurse)
                    {
                        //Overflow, so get it from the neighbouring index instead (might be off by a bit)
                        result = getPosFromCharIndex(index - 1, txtBox, false);
                        if (result.X >= 0x7fff)
                            result = getPosFromCharIndex(index + 1, txtBox, false);
                        if (result.X >= 0x7fff)
                            return new Point(0, result.Y);
                    }
                    else
                    {
                        return result;
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                // Any exception is written to the console and reported as the point (0, 0).
                System.Console.WriteLine(e.Message);
                return new System.Drawing.Point(0, 0);
            }
        }

        internal static int getCharIndexFromPos(System.Drawing.Point position, IAYTTextBox txtBox)
        {
            try
            {
                // RichTextBox expects a POINTL by reference in lParam and returns the full
                // character index.
                if (txtBox is System.Windows.Forms.RichTextBox)
                {
                    POINTL pos = new POINTL(position.X, position.Y);
                    return (int)interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, (IntPtr)(0), ref pos);
                }
                else
                {
                    // Edit controls take the point packed with y in the high word and x in the low
                    // word, so (10, 20) becomes (20 << 16) + 10 = 1310730. Only the low 16 bits of
                    // the reply are kept as the character index.
                    IntPtr _pos = (IntPtr)(position.Y << 16);
                    _pos += position.X;
                    return ((int)interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, (IntPtr)(0), _pos)) & 0xffff;

                }
            }
            catch (Exception e)
            {
                // Failures are logged and read as index 0, the start of the text.
                Console.WriteLine("TextBoxUtilityAdapter.getCharIndexFromPos failed: " + e.Message);
                return 0;
            }
        }

        internal static int getLineFromCharIndex(int index, IAYTTextBox txtBox)
        {
            try
            {
                // Indices above 0xffff on a rich text box use EM_EXLINEFROMCHAR, which takes the
                // index in lParam, so index 70000 takes this branch. Index 500, or any index on a
                // plain text box, uses EM_LINEFROMCHAR with the index in wParam.
                if ((txtBox is System.Windows.Forms.RichTextBox) && (index > 0xffff))
                {
                    return (int)interop_SendMessageW(txtBox.Handle, EM_EXLINEFROMCHAR, (IntPtr)0, (IntPtr)index);
                }
                else
                {
                    return (int)interop_SendMessageW(txtBox.Handle, EM_LINEFROMCHAR, (IntPtr)index, (IntPtr)0);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("TextBoxUtilityAdapter.getLineFromCharIndex failed: " + e.Message);
                return 0;
            }
        }

        internal static int getLineIndex(int line, IAYTTextBox txtBox)
        {
            // Gets the character index at which the given zero-based line starts.
            return (int)interop_SendMessageW(txtBox.Handle, EM_LINEINDEX, (IntPtr)line, (IntPtr)0);
        }

		internal static int getLineLength(int index, IAYTTextBox txtBox)
		{
			// EM_LINELENGTH takes a character index, not a line number, and returns the length of
			// the line that holds that character.
			return (int)interop_SendMessageW(txtBox.Handle, EM_LINELENGTH, (IntPtr)index, (IntPtr)0);
		}

        internal static int doFormatRange(IAYTTextBox txtBox, ref FORMATRANGE fr)
        {
            // Format the contents for the given device context
            int res = 0;
            // With wParam zero, the control only measures and does not draw. The result is the
            // index of the first character after the text that fits in fr.rc.
            res = (int)interop_SendMessageW(txtBox.Handle, EM_FORMATRANGE, System.IntPtr.Zero, ref fr);
            // reset device region
            // needed every time for format range to format properly.
            interop_SendMessageW(txtBox.Handle, EM_FORMATRANGE, System.IntPtr.Zero, System.IntPtr.Zero);
            return res;
        }

        internal static void BeginPaint(IntPtr hwnd)
        {
            // Fills the shared lpPaint for hwnd; its contents are kept only for the matching
            // EndPaint and are never returned to the caller.
            interop_BeginPaint(hwnd, ref lpPaint);
        }

        internal static void EndPaint(IntPtr hwnd)
        {
            interop_EndPaint(hwnd, ref lpPaint);

        }

        internal static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP)
        {
            // Win32NT selects the Unicode entry point, and any other platform value goes through
            // SendMessageA. The overloads below repeat the same test for their own parameter
            // shapes.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return interop_SendMessageWU(hWndControl, mesg, wP, lP);
            } else {
                return interop_SendMessageA(hWndControl, mesg, wP, lP);
            }
        }

        internal static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return interop_SendMessageWU(hWndControl, mesg, wP, ref lP);
            } else {
                return interop_SendMessageA(hWndControl, mesg, wP, ref lP);
            }
        }

        internal static int interop_SendMessageW(IntPtr hWndControl, int mesg, ref POINTL wP, IntPtr lP)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return interop_SendMessageWU(hWndControl, mesg, ref wP, lP);
            } else {
                return interop_SendMessageA(hWndControl, mesg, ref wP, lP);
            }
        }

        internal static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return interop_SendMessageWU(hWndControl, mesg, wP, ref lP);
            } else {
                return interop_SendMessageA(hWndControl, mesg, wP, ref lP);
            }
        }

        internal static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, System.Text.StringBuilder lP)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return interop_SendMessageWU(hWndControl, mesg, ref wP, lP);
            } else {
                return interop_SendMessageA(hWndControl, mesg, ref wP, lP);
            }
        }

        internal static int interop_SendMessageW(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return interop_SendMessageWU(hWnd, Msg, ref wParam, lParam);
            } else {
                return interop_SendMessageA(hWnd, Msg, ref wParam, lParam);
            }
        }


        /// <summary>
        /// The signed shift keeps Y negative when the high bit is set, so 0x00140005 gives (5, 20)
        /// and -1 gives (65535, -1).
        /// </summary>
        private static Point getPointFromIntPtr(IntPtr ptr)
        {
            // x co-ordinate is the low word, y co-ordinate is the high word.
            return new Point((int)ptr & 0xffff, (int)ptr >> 16);
        }

        /// <summary>
        /// DeleteObject's native BOOL is marshalled as this enum, so a non-zero result other than 1
        /// shows up as an unnamed value.
        /// </summary>
        public enum Bool
        {
            False = 0,
            True = 1
        }

        internal static int HundredthInchToTwips(int n)
        {
            // There are 1440 twips per inch, so 14.4 per hundredth, and the cast truncates: 100
            // gives 1440, while 7 gives 100 (100.8 cut down).
            return (int)(n * 14.4);
        }

        internal static int TwipsToHundredthInch(int n)
        {
            // Truncates toward zero: 1440 twips give 100, and 20 twips give 1 (1.39 cut down).
            return (int)(n / 14.4);
        }

        internal static Image GetImage(IntPtr handle, int width, int height)
        {
            // Uses the screen DC (GetDC with a zero handle) to make a bitmap of the requested
            // size. The GDI bitmap is deleted once it has been wrapped as an Image, and the screen
            // DC is released before returning.
            IntPtr hDC = GetDC(IntPtr.Zero);
            IntPtr hBitmap = CreateCompatibleBitmap(hDC, width, height);

            Image image = Image.FromHbitmap(hBitmap);
            DeleteObject(hBitmap);
            Console.WriteLine(image.Width + " & " + image.Height);
            Graphics g = Graphics.FromImage(image);
            IntPtr ihdc = g.GetHdc();

            g.ReleaseHdc(ihdc);
            g.Dispose();

            ReleaseDC(IntPtr.Zero, hDC);

            return image;
        }
    }
}
