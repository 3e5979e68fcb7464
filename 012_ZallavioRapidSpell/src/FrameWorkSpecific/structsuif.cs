/*
 * Win32 structures laid out sequentially so P/Invoke can marshal them: paint data filled by
 * BeginPaint, a rectangle, rich edit text-length and text-retrieval requests, and a print-range
 * request built from two rectangles and a character range.
 */
using System;
using System.Runtime.InteropServices;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct PAINTSTRUCT
    {
        public IntPtr hdc;
        /// <summary>
        /// UnmanagedType.Bool marshals each flag as a 4-byte Win32 BOOL rather than a 1-byte value.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean fErase;
        public RECT rcPaint;
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean fRestore;
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean fIncUpdate;
        /// <summary>
        /// ByValArray embeds the 32 reserved bytes inline rather than as a pointer, so the struct
        /// keeps the same size as the native one.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] rgbReserved;
    };

    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
    {
        public Int32 left;
        public Int32 top;
        public Int32 right;
        public Int32 bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct GETTEXTLENGTHEX
    {
        public Int32 uiFlags;
        public Int32 uiCodePage;
    }

    // This one is for ANSI controls.
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct GETTEXTEX
    {
        /// <summary>
        /// cb is the size in bytes of the buffer that receives the text.
        /// </summary>
        public Int32 cb;
        public Int32 flags;
        public Int32 codepage;
        public IntPtr lpDefaultChar;
        public IntPtr lpUsedDefChar;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct FORMATRANGE
    {
        public IntPtr hdc;
        public IntPtr hdcTarget;
        public RECT rc;
        public RECT rcPage;
        public CHARRANGE chrg;
    };

    [StructLayout(LayoutKind.Sequential)]
    internal struct CHARRANGE
    {
        public Int32 cpMin;
        public Int32 cpMax;
    }
}
