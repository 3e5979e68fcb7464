namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	    // Structure used when printing the contents of a rich edit control
    internal struct FORMATRANGE
    {
        /// <summary>
        /// Field order matches the Win32 FORMATRANGE for marshaling. rc and rcPage are measured in
        /// twips.
        /// </summary>
        internal System.IntPtr hdc; // HDC
        internal System.IntPtr hdcTarget; // HDC
        internal RECT rc; // RECT
        internal RECT rcPage;// RECT
        internal CHARRANGE chrg;// CHARRANGE
    }
}
