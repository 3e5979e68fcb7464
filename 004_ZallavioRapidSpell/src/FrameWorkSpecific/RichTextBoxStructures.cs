using System;
using System.Runtime.InteropServices;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    #region RichTextBox Structures

    #region CharRange
    /// <summary>
    /// Defines a range of characters
    /// </summary>
    internal struct CHARRANGE
    {
        /// <summary>
        /// Character positions within the control's text. The field order must match the native
        /// layout, since the struct is passed to native code.
        /// </summary>
        internal int cpMin;
        internal int cpMax;
    }
    #endregion

    #region FormatRange
    /// <summary>
    /// This structure contains information about the range of characters to display or print, what
    /// device(s) to use when formatting or rendering, and where on the device (s) to render.
    /// </summary>
    internal struct FORMATRANGE
    {
        /// <summary>
        /// rc and rcPage are given in twips, not pixels, as the native FORMATRANGE expects.
        /// </summary>
        internal IntPtr hdc;
        internal IntPtr hdcTarget;
        internal RECT rc;
        internal RECT rcPage;
        internal CHARRANGE chrg;
    }
    #endregion

    #region GetTextEx
    internal struct GETTEXTEX
    {
        /// <summary>
        /// cb is the size of the receiving buffer in bytes.
        /// </summary>
        public int cb;
        public int flags;
        public int codepage;
        public System.IntPtr lpDefaultChar;
        public System.IntPtr lpUsedDefChar;
    }
    #endregion

    #region GetTextLengthEx
    internal struct GETTEXTLENGTHEX
    {
        public int uiFlags;
        public int uiCodePage;
    }
    #endregion

    [StructLayout(LayoutKind.Sequential)]
    internal struct PAINTSTRUCT
    {
        public IntPtr hdc;
        public bool fErase;
        public RECT rcPaint;
        public bool fRestore;
        public bool fIncUpdate;
        /// <summary>
        /// The native layout requires exactly 32 reserved bytes here.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] rgbReserved;
    }

    #region Rect
    internal struct RECT
    {
        /// <summary>
        /// right and bottom are edge coordinates, not width and height.
        /// </summary>
        internal int left;
        internal int top;
        internal int right;
        internal int bottom;
    }
    #endregion

    #endregion

}
