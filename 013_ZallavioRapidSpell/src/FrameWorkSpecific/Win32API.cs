using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Zallavio.RapidSpell.FrameWorkSpecific {
    
    
    /// <summary>
    /// Provides unified access to native Win32 methods that are commonly used by apps.
    /// </summary> 
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal class Win32API
    {
		/// <summary>
		/// WM_PRINT makes the control draw itself into dc, covering the client and nonclient areas,
		/// child windows and owned windows. The caller keeps ownership of dc, which must stay valid
		/// for the call.
		/// </summary>
		public static void PrintClient(IAYTTextBox txtBox, IntPtr dc)
		{
            interop_SendMessageW(txtBox.Handle, WM_PRINT, dc,
						   (IntPtr)(PRF_CLIENT|PRF_NONCLIENT|PRF_CHILDREN|PRF_OWNED));
			
		}
	
		
		internal const int WM_PAINT = 0xF;
		internal const int WM_USER = 0x400;
		internal const int WM_KEYDOWN = 0x100;
		internal const int WM_KEYUP = 0x101;
		internal const int WM_HSCROLL = 0x114;
		internal const int WM_PASTE = 0x302;
		internal const int EM_SCROLLCARET = 0xB7;
		internal const int VK_SHIFT = 0x10;
		internal const int VK_CONTROL = 0x11;
		internal const int VK_INSERT = 0x2D;
		internal const int VK_V = 0x56;

        /// <summary>
        /// Field order and sizes must match the native structure exactly. The leading fields are
        /// the PARAFORMAT layout, and the rest extend it. Being a class, it is passed as a pointer.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
		internal  class PARAFORMAT2 
		{
			public int cbSize;
			public int dwMask;
			public short wNumbering;
			public short wReserved;
			public int dxStartIndent;
			public int dxRightIndent;
			public int dxOffset;
			public short wAlignment;
			public short cTabCount;
			/// <summary>
			/// Marshalled in place as a fixed block of 32 ints.
			/// </summary>
			[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=32)]
			public int[] rgxTabs;
			// PARAFORMAT2 from here onwards.
			public int dySpaceBefore;
			public int dySpaceAfter;
			public int dyLineSpacing;
			public short sStyle;
			public byte bLineSpacingRule;
			public byte bOutlineLevel;
			public short wShadingWeight;
			public short wShadingStyle;
			public short wNumberingStart;
			public short wNumberingStyle;
			public short wNumberingTab;
			public short wBorderSpace;
			public short wBorderWidth;
			public short wBorders;
            public PARAFORMAT2()
            {
                // cbSize is the marshalled size and tells the control which layout it received.
                // Adding or removing fields changes it.
                cbSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(PARAFORMAT2));
            }
		}

        /// <summary>
        /// Int-sized, so it marshals like a Win32 BOOL.
        /// </summary>
        public enum Bool
        {
            False = 0,
            True = 1
        }

        public enum AdvRichTextBulletStyle
        {
            // Summary:
            //     Specifies that the right parenthesis style be used for numbering. (For example:
            //     1), 2), 3).)
            RightParenthesis = 0,
            //
            // Summary:
            //     Specifies that double parentheses be used for numbering paragraphs. (For example:
            //     (1), (2), (3).)
            DoubleParenthesis = 256,
            //
            // Summary:
            //     Specifies that a period be used for numbering. (For example: 1., 2., 3.)
            Period = 512,
            //
            // Summary:
            //     Specifies that no numbering extensions be used. (For example: 1, 2, 3)
            Plain = 768,
            //
            // Summary:
            //     Specifies that no numbering be used.
            NoNumber = 1024,

        }

        public enum AdvRichTextBulletType
        {
            //
            // Summary:
            //     Specifies a plain bulleted list.
            Normal = 1,
            //
            // Summary:
            //     Specifies a numbered list.
            Number = 2,
            //
            // Summary:
            //     Specifies a list with item numbering beginning at 1 and continuing with
            //     the lowercase alphabet (a-z).
            LowerCaseLetter = 3,
            //
            // Summary:
            //     Specifies a list with item numbering beginning at 1 and continuing with
            //     the uppercase alphabet (A-Z).
            UpperCaseLetter = 4,
            //
            // Summary:
            //     Specifies a list with item numbering beginning at 1 and continuing with
            //     uppercase Roman numerals (I, II, III, IV...).
            LowerCaseRoman = 5,
            //
            // Summary:
            //     Specifies a list with item numbering beginning at 1 and continuing with
            //     lowercase Roman numerals (I, II, III, IV...).
            UpperCaseRoman = 6,
        }

        /// <summary>
        /// Returns the object previously selected into hDC. It should be selected back in before
        /// the new object is deleted.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true)]
        public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error read the cause when False comes back.
        /// </summary>
        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern  Win32API.Bool DeleteObject(IntPtr hObject);


        private const int EM_GETTEXTEX = 0x045E;
        internal const int EM_POSFROMCHAR = 0xD6;
        private const int EM_CHARFROMPOS = 0xD7;
        private const int EM_LINEFROMCHAR = 0xC9;
        private const int EM_EXLINEFROMCHAR = 0x436;
        private const int EM_FORMATRANGE = 0x439;
        private const int EM_LINEINDEX = 0xBB;
        private const int EM_LINELENGTH = 0xC1;
        private const int EM_GETFIRSTVISIBLELINE = 0xCE;
        private const int CBEM_GETEDITCONTROL = 0x407;
        /// <summary>
        /// WM_USER + 55 = 0x437.
        /// </summary>
        public const int EM_EXSETSEL = (WM_USER + 55);
        

        private const int WM_PRINT = 0x0317;
        private const int WM_PRINTCLIENT = 0x0318;
        private const int PRF_CLIENT = 0x00000004;// Draw the client area.
        private const int PRF_CHILDREN = 0x00000010;// Draw all visible child windows.
        private const int PRF_OWNED = 0x00000020;// Draw all owned windows.
        private const int PRF_CHECKVISIBLE = 0x00000001;// Draw the window only if it is visible. 
        private const int PRF_ERASEBKGND = 0x00000008;// Erase the background before drawing the window.
        private const int PRF_NONCLIENT = 0x00000002;// Draw the nonclient area of the window.

        private const int GT_DEFAULT = 0;
        private const int GT_USECRLF = 1;
        private const int EM_GETTEXTLENGTHEX = 0x045F;
        public const int EM_GETPARAFORMAT = WM_USER + 61;
        public const int EM_GETCHARFORMAT = WM_USER + 58;

        private const int GTL_DEFAULT = 0; // Do the default (return # of chars).
        private const int GTL_USECRLF = 1; // Compute answer using CRLFs for hard line breaks.
        private const int GTL_PRECISE = 2; // Compute a precise answer.
        private const int GTL_NUMCHARS = 8; // Return the number of characters.
        private const int GTL_NUMBYTES = 16; // Return the number of _bytes_.

        /// <summary>
        /// Code page identifiers: 1200 is UTF-16 little-endian, 1252 is Western Windows ANSI.
        /// </summary>
        private const int CP_ANSI = 1252;
        private const int CP_UNICODE = 1200;

        private const int WM_SETREDRAW = 0x0B;

        /// <summary>
        /// BeginPaint and EndPaint share this single PAINTSTRUCT. Each BeginPaint must be closed by
        /// EndPaint on the same window, on one thread, before another begins.
        /// </summary>
        private static PAINTSTRUCT lpPaint;


            // Summary:
            //     Specifies bold text.
            public const int CFM_BOLD = 0x00000001;
            //
            // Summary:
            //     Specifies italic text.
            public const int CFM_ITALIC = 0x00000002;
            //
            // Summary:
            //     Specifies underlined text.
            public const int CFM_UNDERLINE = 0x00000004;
            //
            // Summary:
            //     Specifies strikethrough text.
            public const int CFM_STRIKEOUT = 0x00000008;
            // Specifies protected text.
            public const int CFM_PROTECTED = 0x00000010;
            // Specifies a hyperlink.
            public const int CFM_LINK = 0x00000020;
            //
            // Summary:
            //     Specifies the size of the text.
            public const uint CFM_SIZE = 0x80000000;
            //
            // Summary:
            //     Specifies the color of the text.
            public const uint CFM_COLOR = 0x40000000;
            //
            // Summary:
            //     Specifies the face name of the font.
            public const uint CFM_FACE = 0x20000000;
            //
            // Summary:
            //     Specifies the text offset, in twips, from the baseline of a nonsuperscript
            //     or nonsubscript character.
            public const uint CFM_OFFSET = 0x10000000;
            //
            // Summary:
            //     Specifies the character set of the font.
            public const uint CFM_CHARSET = 0x08000000;
            //
            // Summary:
            //     Specifies bold text.
            public const int CFE_BOLD = 0x0001;
            //
            // Summary:
            //     Specifies italic text.
            public const int CFE_ITALIC = 0x0002;
            //
            // Summary:
            //     Specifies underlined text.
            public const int CFE_UNDERLINE = 0x0004;
            //
            // Summary:
            //     Specifies strikethrough text.
            public const int CFE_STRIKEOUT = 0x0008;
            // Specifies protected text.
            public const int CFE_PROTECTED = 0x0010;
            // Specifies a hyperlink.
            public const int CFE_LINK = 0x0020;

            // Summary:
            //     Specifies indentation for lines other than the first line in a paragraph.
            private const uint PFM_STARTINDENT = 0x00000001;

            //
            // Summary:
            //     Specifies right indentation for a paragraph.
            private const uint PFM_RIGHTINDENT = 0x00000002;

            //
            // Summary:
            //     Specifies the indentation of the first line of text in a paragraph.
            private const uint PFM_OFFSET = 0x00000004;

            //
            // Summary:
            //     Specifies progressive indentation of paragraph lines.
            private const uint PFM_TABSTOPS = 0x00000010;

            private const uint PFM_NUMBERING = 0x00000020;
            //
            // Summary:
            //     Specifies an offset value as a negative indent.
            private const uint PFM_OFFSETINDENT = 0x80000000;

            private const uint PFM_SPACEBEFORE       =0x00000040;

            private const uint PFM_SPACEAFTER        =0x00000080;

            private const uint PFM_LINESPACING         =0x00000100;
            //
            // Summary:
            //     Specifies whether a paragraph is styled. If a paragraph is styled, the
            //     information on the style is contained in wStyle. wStyle is reserved for
            //     future versions of this feature.
            private const uint PFM_STYLE              =0x00000400;

            private const uint PFM_BORDER             =0x00000800;

            private const uint PFM_SHADING            =0x00001000;

            private const uint PFM_NUMBERINGSTYLE      =0x00002000;

            private const uint PFM_NUMBERINGTAB       =0x00004000;

            private const uint PFM_NUMBERINGSTART     =0x00008000;
            //
            // Summary:
            //     Specifies whether a paragraph is to be formatted in right-to-left format.
            //     A paragraph's format may be right-to-left or left-to-right, regardless
            //     of the surrounding text's format.
            private const uint PFM_RTLPARA             =0x00010000;
            //
            // Summary:
            //     Specifies whether to keep a paragraph and the next paragraph on the same
            //     line when you format a range.
            private const uint PFM_KEEP               =0x00020000;
            //
            // Summary:
            //     Specifies whether to keep a paragraph and the next paragraph on the same
            //     page when you format a range.
            private const uint PFM_KEEPNEXT           =0x00040000;
            //
            // Summary:
            //     Specifies whether a paragraph should have a page break before it.
            private const uint PFM_PAGEBREAKBEFORE    =0x00080000;
            //
            // Summary:
            //     Specifies whether the paragraph's line numbers are suppressed.
            private const uint PFM_NOLINENUMBER      = 0x00100000;

            private const uint PFM_NOWIDOWCONTROL     =0x00200000;
            //
            // Summary:
            //     Specifies whether automatic hyphenation is turned off for selected paragraphs
            //     when you format a range.
            private const uint PFM_DONOTHYPHEN        =0x00400000;
            //
            // Summary:
            //     Specifies whether formatting applies to the Side By Side paragraph.
            private const uint PFM_SIDEBYSIDE        =0x00800000;

            //
            // Summary:
            //     Specifies whether the paragraph is part of a table.
            private const uint PFM_TABLE           = 0x40000000;

            private const uint PFM_TEXTWRAPPINGBREAK    =0x20000000;

            private const uint PFM_TABLEROWDELIMITER   =0x10000000;

            private const uint PFM_COLLAPSED          =0x01000000;

            private const uint PFM_OUTLINELEVEL      = 0x02000000;
            //
            // Summary:
            //     Specifies that the paragraph is boxed, that is, the paragraph is placed
            //     in its own container, one that is similar to a text box.
            private const uint PFM_BOX              = 0x04000000;

            private const uint PFM_RESERVED2         =0x08000000;

        public const int PFM_ALIGNMENT = 0x00000008;

// Summary:
        //     Identifies paragraph alignment values.
            //
            // Summary:
            //     Specifies that text is aligned with the left margin.
            public const int PFA_LEFT = 1;
            //
            // Summary:
            //     Specifies that text is aligned with the right margin.
            public const int PFA_RIGHT = 2;
            //
            // Summary:
            //     Specifies that text is centered between the left and right margins.
            public const int PFA_CENTER = 3;

        
        // Summary:
        //     Formats the selected text.
        public const Int32 SCF_SELECTION = 0x0001;
        //
        // Summary:
        //     Formats the word containing or nearest to the insertion point.
        public const Int32 SCF_WORD = 0x0002;
        //
        // Summary:
        //     Formats the default character text, which is based on paragraph formatting
        //     the same as in SCF_SELECTION and SCF_WORD.
        public const Int32 SCF_DEFAULT = 0x0000;
        //
        // Summary:
        //     Formats the entire contents of the edit control.
        public const Int32 SCF_ALL = 0x0004;
            
            public const byte CFU_UNDERLINENONE = 0x0;

            // Summary:
            //     Specifies that a single continuous underline should be used.
            public const Byte CFU_UNDERLINE = 0x1;
            //
            // Summary:
            //     Specifies that a dotted line should be used.
            public const Byte CFU_UNDERLINEDOTTED = 0x4;
            //
            // Summary:
            //     Specifies that a dashed underline should be used.
            public const Byte CFU_UNDERLINEDASH = 0x5;
            //
            // Summary:
            //     Specifies that a line with alternating dashes and dots should be used.
            public const Byte CFU_UNDERLINEDASHDOT = 0x6;
            //
            // Summary:
            //     Specifies that a line with alternating dashes and double dots should be
            //     used.
            public const Byte CFU_UNDERLINEDASHDOTDOT = 0x7;
            //
            // Summary:
            //     Specifies that a wavy underline should be used.
            public const Byte CFU_UNDERLINEWAVE = 0x8;
            //
            // Summary:
            //     Specifies that a single bold underline should be used.
            public const Byte CFU_UNDERLINETHICK = 0x9;

        /// <summary>
        /// PARAFORMAT2 is a class, so LPStruct with In and Out passes its address and copies the
        /// control's changes back.
        /// </summary>
        [DllImport("user32.dll", CharSet=CharSet.Auto)]
        public static extern IntPtr SendMessage(System.Runtime.InteropServices.HandleRef hWnd, int msg, int wParam, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStruct)]PARAFORMAT2 lParam);
        [DllImport("user32.dll", CharSet=CharSet.Auto)]
        public static extern IntPtr SendMessage(System.Runtime.InteropServices.HandleRef hWnd, int msg, int wParam, ref CHARRANGE lParam);
        [DllImport("user32.dll", CharSet=CharSet.Auto)]
        public static extern IntPtr SendMessage(System.Runtime.InteropServices.HandleRef hWnd, int msg, int wParam, ref CHARFORMAT2 lParam);

        
        
        [DllImport("USER32.DLL", CharSet = CharSet.Auto,  ExactSpelling = true)]
        public static extern IntPtr interop_BeginPaint(IntPtr hWndControl, ref PAINTSTRUCT lpPaint);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern IntPtr interop_EndPaint(IntPtr hWndControl, ref PAINTSTRUCT lpPaint);
        

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, long lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int width, int height);


        /// <summary>
        /// The text box behind txtBox when the user32 edit messages do not answer (off Windows,
        /// where SendMessage returns 0): the helpers then ask the TextBoxBase itself for positions,
        /// lines and character indexes. Null on Windows or for a box that is no TextBoxBase.
        /// </summary>
        private static TextBoxBase managedTextBox(IAYTTextBox txtBox)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return null;
            if (txtBox is TextBoxBaseIAYTAdapter)
                return ((TextBoxBaseIAYTAdapter)txtBox).tbb;
            return txtBox as TextBoxBase;
        }

        public static Point getPosFromCharIndex(int index, IAYTTextBox txtBox)
        {
            // Defaults to allowing one round of neighbour retries.
            return getPosFromCharIndex(index, txtBox, true);
        }

        /// <summary>
        /// true sends WM_SETREDRAW 0 and stops the window repainting; false sends 1 to resume.
        /// Every true call needs a matching false, or the control stays frozen. Resuming does not
        /// by itself repaint changes made in between.
        /// </summary>
        public static void SetLockWindowUpdate(System.IntPtr ptr, bool lwu)
        {
            if (lwu)
                interop_SendMessageW(ptr, WM_SETREDRAW, (System.IntPtr)0, (System.IntPtr)0);
            else
                interop_SendMessageW(ptr, WM_SETREDRAW, (System.IntPtr)1, (System.IntPtr)0);
        }

        public static string getText(IAYTTextBox txtBox)
        {
            GETTEXTEX gt = new GETTEXTEX();
            // gt.cb is a byte count: the UTF-16 length in bytes plus 2 for the terminating null.
            // With code page 1200, "abc" gives 6 + 2 = 8. StringBuilder capacity counts
            // characters, so 8 characters leave room for 8 bytes.
            gt.cb = getTextLength(txtBox, false) + 2;
            gt.flags = 0;
            // Code page 1200 asks for UTF-16 text to fill the StringBuilder. Flags 0 leaves line
            // breaks as the control stores them.
            gt.codepage = CP_UNICODE;
            StringBuilder newText = new StringBuilder(gt.cb);
            interop_SendMessageW(txtBox.Handle, EM_GETTEXTEX, ref gt, newText);

            return newText.ToString();
        }

        /// <summary>
        /// numChars true counts characters, false counts bytes in the code page chosen below.
        /// GTL_PRECISE asks for an exact figure rather than an estimate.
        /// </summary>
        public static int getTextLength(IAYTTextBox txtBox,bool numChars) {
            GETTEXTLENGTHEX getLen = new GETTEXTLENGTHEX();
            if (numChars)
            {
                getLen.uiFlags = GTL_PRECISE | GTL_NUMCHARS;
            }
            else
            {
                getLen.uiFlags = GTL_PRECISE | GTL_NUMBYTES;
            }
            // A default char size of 1 means strings marshal as ANSI, so the count is taken in
            // code page 1252.
            if (System.Runtime.InteropServices.Marshal.SystemDefaultCharSize == 1) 
            {
                getLen.uiCodePage = CP_ANSI; //CP_ACP;
            // SystemDefaultCharSize is set to 2 for unicode, but for EM_GETTEXTLENGTHEX
            // with GTL_PRECISE, GTL_NUMBYTES specified we need 1200 instead of 2.
            } else
            {
                getLen.uiCodePage = CP_UNICODE; 
            }

            return interop_SendMessageW(txtBox.Handle,EM_GETTEXTLENGTHEX, ref getLen, IntPtr.Zero);
        }

        public static int getFirstVisibleLine(IAYTTextBox txtBox)
        {
            TextBoxBase managed = managedTextBox(txtBox);
            if (managed != null)
                return managed.GetLineFromCharIndex(managed.GetCharIndexFromPosition(new Point(1, 1)));
            // The result is zero-based.
            return (int)interop_SendMessageW(txtBox.Handle, EM_GETFIRSTVISIBLELINE, (IntPtr)0, (IntPtr)0);
        }

        /// <summary>
        /// The message fills a COMBOBOXINFO whose cbSize must be set first. Only the edit window
        /// handle is returned.
        /// </summary>
        public static IntPtr getComboBoxHandle(ComboBox box)
        {
            COMBOBOXINFO cbi = new COMBOBOXINFO();
            // The control reads cbSize to know how much of the structure it may write.
            cbi.cbSize = Marshal.SizeOf(cbi);
            SendMessageCb(box.Handle, 0x164, (IntPtr)0, out cbi);
            return cbi.hwndEdit;
        }



        /// <summary>
        /// Locates a character in client coordinates. Rich edit wrappers first try the form that
        /// fills a POINTL. If that reports -1, or for plain text boxes, the packed 16-bit result is
        /// decoded instead. An X of short.MaxValue or more counts as no usable position. Then index
        /// - 1 and index + 1 are each tried once, with recurse false so the retries cannot recurse
        /// again. If both also fail, X becomes 0 and the last Y is kept.
        /// </summary>
        public static Point getPosFromCharIndex(int index, IAYTTextBox txtBox, bool recurse)
        {
            Point pos;
            try
            {
                TextBoxBase managed = managedTextBox(txtBox);
                if (managed != null)
                    return managed.GetPositionFromCharIndex(index);
                
                if (txtBox is AYTRichTextBox || txtBox is RichTextBoxIAYTAdapter) {
                    POINTL point = new POINTL();
                    point.x = 1;
                    point.y = 1;

                    // For rich edit, wParam carries a POINTL that receives the coordinates and
                    // lParam carries the index. A result of -1 sends control on to the packed form
                    // below.
                    int val = (int)interop_SendMessageW(txtBox.Handle, EM_POSFROMCHAR, ref point, (IntPtr)index);
                    if (val != -1)
                        return new Point(point.x, point.y);
                }

		        // The packed result holds X in the low word and Y in the high word; see
		        // getPointFromIntPtr.
		        pos = getPointFromIntPtr(interop_SendMessageW(txtBox.Handle, EM_POSFROMCHAR, (IntPtr)index, (IntPtr)0));
                
                // X is decoded from 16 bits, so it is always 0..65535. An all-ones result, for
                // example, decodes to X = 65535 and trips this check.
                if (pos.X >= short.MaxValue) {
                    if (recurse) {
                        pos = getPosFromCharIndex(index - 1, txtBox, false);
                        if (pos.X >= short.MaxValue) {
                            pos = getPosFromCharIndex(index + 1, txtBox, false);
                        }
                        if (pos.X >= short.MaxValue) {
                            // Both neighbours failed too, so column 0 with the neighbour's Y is
                            // returned rather than an out-of-range X.
                            return new Point(0, pos.Y);
                        }
                    } else {
                        // This is the retry call, so the out-of-range X is returned unchanged and
                        // the caller can go on to the other neighbour.
                        return pos;
                    }
			    }
                return pos;
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
                return new Point(0, 0);
            }
	    }
	
	    public static int getCharIndexFromPos(Point position, IAYTTextBox txtBox) 
        {
            try
            {
                TextBoxBase managed = managedTextBox(txtBox);
                if (managed != null)
                    return managed.GetCharIndexFromPosition(position);
                // Rich edit takes a POINTL by reference and returns the full character index.
                if (txtBox is RichTextBox ||txtBox is RichTextBoxIAYTAdapter) 
                {
                    POINTL point = new POINTL(position.X, position.Y);
                    return (int)interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, (IntPtr)0, ref point);
                } else {
                    // Plain edit wants Y in the high word and X in the low word: (10, 20) packs to
                    // 0x0014000A. Both values must be non-negative and below 65536, or the two
                    // words overlap.
                    IntPtr param = (IntPtr)((position.Y << 16) + position.X);
                    // Only the low word is kept, so this path cannot report indexes above 65535.
                    // The high word is dropped.
                    return ((int)interop_SendMessageW(txtBox.Handle, EM_CHARFROMPOS, (IntPtr)0, param))&0x0000FFFF;
                }
            }
            catch (Exception x)
            {
                Console.WriteLine("TextBoxUtilityAdapter.getCharIndexFromPos failed: " + x.Message);
                return 0;
            }
	    }
    	
	    public static int getLineFromCharIndex(int index, IAYTTextBox txtBox) 
        {
            try
            {
                TextBoxBase managed = managedTextBox(txtBox);
                if (managed != null)
                    return managed.GetLineFromCharIndex(index);
                if (txtBox is RichTextBox || txtBox is RichTextBoxIAYTAdapter)
                {
                    // Indexes above 65535 go through the extended message. Smaller ones, and every
                    // plain text box, use EM_LINEFROMCHAR.
                    if (index > UInt16.MaxValue)
                    {

                         return (int)interop_SendMessageW(txtBox.Handle, EM_EXLINEFROMCHAR, (IntPtr)0, (IntPtr)index);
                    }
                }

                return (int)interop_SendMessageW(txtBox.Handle, EM_LINEFROMCHAR, (IntPtr)index, (IntPtr)0);
            }
            catch (Exception x) {
                Console.WriteLine("TextBoxUtilityAdapter.getLineFromCharIndex failed: "+x.Message);
                return 0;
            }
	    }

	    /// <summary>
	    /// line is zero-based, and -1 means the caret's line. Returns the index of the line's first
	    /// character, or -1 past the last line.
	    /// </summary>
	    public static int getLineIndex(int line, IAYTTextBox txtBox) {
            TextBoxBase managed = managedTextBox(txtBox);
            if (managed != null)
                return managed.GetFirstCharIndexFromLine(line < 0 ? managed.GetLineFromCharIndex(managed.SelectionStart) : line);
		    return (int)interop_SendMessageW(txtBox.Handle, EM_LINEINDEX, (IntPtr)line, (IntPtr)0);
	    }
    	
	    /// <summary>
	    /// EM_LINELENGTH takes a character index, not a line number, and returns the length of the
	    /// line that contains it.
	    /// </summary>
	    public static int getLineLength(int index, IAYTTextBox txtBox) {
            TextBoxBase managed = managedTextBox(txtBox);
            if (managed != null)
            {
                int line = managed.GetLineFromCharIndex(index);
                int start = managed.GetFirstCharIndexFromLine(line);
                int end = managed.GetFirstCharIndexFromLine(line + 1);
                if (end < 0)
                    end = managed.TextLength;
                string text = managed.Text;
                while (end > start && (text[end - 1] == '\n' || text[end - 1] == '\r'))
                    end--;
                return end - start;
            }
		    return (int)interop_SendMessageW(txtBox.Handle, EM_LINELENGTH, (IntPtr)index, (IntPtr)0);
	    }

	    /// <summary>
	    /// wParam 0 asks the control to measure the range in fr without drawing. The result is the
	    /// index of the first character that did not fit.
	    /// </summary>
	    public static int doFormatRange(IAYTTextBox txtBox, ref FORMATRANGE fr) {
            int rtn = (int)interop_SendMessageW(txtBox.Handle, EM_FORMATRANGE, (IntPtr)0, ref fr);
		    // Sending lParam 0 releases the information the control caches while formatting, so
		    // this must follow every formatting call.
		    interop_SendMessageW(txtBox.Handle, EM_FORMATRANGE, (IntPtr)0, (IntPtr)0);

		    return rtn;
	    }

        /// <summary>
        /// Prepares the system for painting and fills a PAINTSTRUCT structure with information about the painting.
        /// </summary>
        /// <param name="hwnd">Handle to the Control for which you want to update.</param>
        public static void BeginPaint(IntPtr hwnd)
        {
                 interop_BeginPaint(hwnd, ref lpPaint);
        }
        /// <summary>
        /// Marks the end of painting in the specified window. This function is required for each call to the BeginPaint function, 
        /// but only after painting is complete.
        /// </summary>
        /// <param name="hwnd">Handle to the Control for which you want to finish painting.</param>
        public static void EndPaint(IntPtr hwnd)
        {
            interop_EndPaint(hwnd, ref lpPaint);
        }
        
        /// <summary>
        /// Every wrapper uses the W entry point on NT platforms and the A entry point otherwise.
        /// New overloads should follow the same split, with matching signatures on both sides.
        /// </summary>
        public static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP)
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
                return interop_SendMessageWU(hWndControl, mesg, wP, lP);
            else
                return interop_SendMessageA(hWndControl, mesg, wP, lP);
        }

        public static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP){
            if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
                return interop_SendMessageWU(hWndControl, mesg, wP, ref lP);
            else
                return interop_SendMessageA(hWndControl, mesg, wP, ref lP);
        }

        public static int interop_SendMessageW(IntPtr hWndControl, int mesg, ref POINTL wP, IntPtr lP)
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
                return interop_SendMessageWU(hWndControl, mesg, ref wP, lP);
            else
                return interop_SendMessageA(hWndControl, mesg, ref wP, lP);
        }

        public static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP)
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
                return interop_SendMessageWU(hWndControl, mesg, wP, ref lP);
            else
                return interop_SendMessageA(hWndControl, mesg, wP, ref lP);
        }

        public static IntPtr interop_SendMessageW(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, StringBuilder lP)
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
                return interop_SendMessageWU(hWndControl, mesg, ref wP, lP);
            else
                return interop_SendMessageA(hWndControl, mesg, ref wP, lP);
        }

        public static int interop_SendMessageW(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam)
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT)
                return interop_SendMessageWU(hWnd, Msg, ref wParam, lParam);
            else
                return interop_SendMessageA(hWnd, Msg, ref wParam, lParam);
        }

        /// <summary>
        /// EntryPoint with ExactSpelling binds to SendMessageW by exact name, so the overloads
        /// differ only in how arguments are marshalled.
        /// </summary>
        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
        public static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
        public static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
        public static extern int interop_SendMessageWU(IntPtr hWndControl, int mesg, ref POINTL wP, IntPtr lP);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
        public static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageW")]
        public static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, StringBuilder lP);
        [DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "SendMessageW")]
        public static extern int interop_SendMessageWU(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam);


        [DllImport("user32.dll", CharSet = CharSet.Auto, EntryPoint = "SendMessageA")]
        public static extern long interop_SendMessageLong(long hWnd, long Msg, long wParam, long lParam);


        /// <summary>
        /// Same binding rule, for SendMessageA.
        /// </summary>
        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
        public static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, IntPtr lP);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
        public static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
        public static extern int interop_SendMessageA(IntPtr hWndControl, int mesg, ref POINTL wP, IntPtr lP);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
        public static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, ref FORMATRANGE lP);
        [DllImport("USER32.DLL", CharSet = CharSet.Auto, ExactSpelling = true, EntryPoint = "SendMessageA")]
        public static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, ref GETTEXTEX wP, StringBuilder lP);
        [DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, EntryPoint = "SendMessageA")]
        public static extern int interop_SendMessageA(IntPtr hWnd, int Msg, ref GETTEXTLENGTHEX wParam, IntPtr lParam);

        /// <summary>
        /// X takes the low 16 bits and is never negative. Y comes from an arithmetic shift, so bit
        /// 31 gives its sign. 0x0014000A gives (10, 20); 0xFFFFFFFF gives (65535, -1).
        /// </summary>
        internal static Point getPointFromIntPtr(IntPtr ptr)
        {           
            return new Point((int)ptr & 0xffff, (int) ptr >> 16);
        }
	
	    /// <summary>
	    /// At 1440 twips per inch, a hundredth of an inch is 14.4 twips. The cast truncates, so 7
	    /// becomes 100 (from 100.8).
	    /// </summary>
	    public static int HundredthInchToTwips(int n) {
		    return (int)(n * 14.4);
	    }
	    /// <summary>
	    /// Truncates too: 100 twips become 6 (from 6.94), so a round trip through both methods can
	    /// lose a unit.
	    /// </summary>
	    public static int TwipsToHundredthInch (int n){
		    return (int)(n / 14.4);
	    }

        [DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessageCb(IntPtr hWnd, int msg, IntPtr wp, out COMBOBOXINFO lp);

        private struct COMBOBOXINFO {
		    public int     cbSize;
		    public RECT   rcItem;
		    public RECT   rcButton;
		    public int    buttonState;
		    public IntPtr hwndCombo;
		    public IntPtr hwndEdit;
		    public IntPtr hwndList;
	    }

        
        /// <summary>
        /// Makes a width × height bitmap in the screen's format; its pixels are not drawn here. The
        /// screen DC is released before returning, and the caller owns the returned Image.
        /// </summary>
        public static System.Drawing.Image GetImage(IntPtr handle,int width, int height)
        {
            IntPtr hdc = GetDC(IntPtr.Zero);
            IntPtr hbmp = CreateCompatibleBitmap(hdc, width, height);
            Bitmap backbuffer = Image.FromHbitmap(hbmp);
            DeleteObject(hbmp);
            Graphics g = Graphics.FromImage(backbuffer);
            IntPtr ghdc = g.GetHdc();
            g.ReleaseHdc(ghdc);
            g.Dispose();
            ReleaseDC(IntPtr.Zero, hdc);

            return backbuffer;
        }



    }

    /// <summary>
    /// Two 32-bit ints in sequence, the native POINTL layout. It is passed by reference to the
    /// position messages.
    /// </summary>
    internal struct POINTL 
	{
		public int x;
		public int y;
		
		public POINTL(int x0,int y0) 
		{
			x=x0;
			y=y0;
		}
	}
}
