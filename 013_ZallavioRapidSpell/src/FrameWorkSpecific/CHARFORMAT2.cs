using System.Runtime.InteropServices;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
    /// <summary>
    /// The rich edit CHARFORMAT2 structure (EM_GETCHARFORMAT); field order and sizes match the
    /// native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal struct CHARFORMAT2
    {
        /// <summary>
        /// Set cbSize to Marshal.SizeOf of this struct before sending. With CharSet.Auto,
        /// szFaceName takes 64 bytes under Unicode and 32 under ANSI, so the size depends on the
        /// platform.
        /// </summary>
        public int cbSize;
        public int dwMask;
        public int dwEffects;
        public int yHeight;
        public int yOffset;
        public int crTextColor;
        public byte bCharSet;
        public byte bPitchAndFamily;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szFaceName;
        public short wWeight;
        public short sSpacing;
        public int crBackColor;
        public int lcid;
        public int dwReserved;
        public short sStyle;
        public short wKerning;
        public byte bUnderlineType;
        public byte bAnimation;
        public byte bRevAuthor;
        public byte bReserved1;
    }
}
