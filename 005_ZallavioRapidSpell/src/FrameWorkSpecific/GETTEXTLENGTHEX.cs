/*
 * Flags and code page for a rich edit text-length query.
 */
using System.Windows.Forms;

namespace Zallavio.RapidSpell.FrameWorkSpecific
{
	// Used by RichTexbox
    internal struct GETTEXTLENGTHEX
    {
        public int uiFlags;
        public int uiCodePage;
    }
}
