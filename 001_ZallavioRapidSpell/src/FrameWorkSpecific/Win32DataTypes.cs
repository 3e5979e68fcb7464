using System;
using System.Runtime.InteropServices;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    internal struct POINTL
    {
        public int x, y;
        public POINTL(int x0, int y0)
        {
            x = x0;
            y = y0;
        }
    }

    internal struct CHARRANGE
    {
        internal int cpMin;         //First character of range (0 for start of doc)
        /// <summary>
        /// -1 in cpMax means the range runs to the end of the document.
        /// </summary>
        internal int cpMax;           //Last character of range (-1 for end of doc)
    }

    internal struct FORMATRANGE
    {
        internal IntPtr hdc;             //Actual DC to draw on
        internal IntPtr hdcTarget;        //Target DC for determining text formatting
        /// <summary>
        /// rc and rcPage are in twips. Convert from hundredths of an inch with
        /// HundredthInchToTwips.
        /// </summary>
        internal RECT rc;               //Region of the DC to draw to (in twips)
        internal RECT rcPage;           //Region of the entire DC (page size) (in twips)
        internal CHARRANGE chrg;        //Range of text to draw (see earlier declaration)
    }

    /// <summary>
    /// The field order and sizes must match the native GETTEXTEX layout, because the struct is
    /// passed by reference to SendMessage.
    /// </summary>
    internal struct GETTEXTEX
    {
        public Int32 cb;
        public Int32 flags;
        public Int32 codepage;
        public IntPtr lpDefaultChar;
        public IntPtr lpUsedDefChar;

    }

    internal struct GETTEXTLENGTHEX
    {
        public int uiFlags;
        public int uiCodePage;
    }

    /// <summary>
    /// The field layout must match the native PAINTSTRUCT, and the reserved array must stay 32
    /// bytes. Otherwise BeginPaint writes past the struct.
    /// </summary>
    internal struct PAINTSTRUCT
    {
        public IntPtr hdc;
        public bool fErase;
        public RECT rcPaint;
        public bool fRestore;
        public bool fIncUpdate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] rgbReserved;
    }


    internal struct RECT
    {
        internal int left, top, right, bottom;
    }
}
