/*
 * Native GETTEXTEX layout: buffer size in bytes, flags, code page and default-character pointers,
 * in that order.
 */
using System.Windows.Forms;
using System;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	// Used by RichTexbox
    internal struct GETTEXTEX
    {
        public int cb;
        public int flags;
        public int codepage;
        public IntPtr lpDefaultChar;
        public IntPtr lpUsedDefChar;
    }
}
