/*
 * Adds nothing to MouseEventArgs; its distinct type marks right-button-down events that MyFilter
 * builds from raw window messages.
 */
using System.Windows.Forms;
using Zallavio.RapidSpell.FrameWorkSpecific.MyWinForms;

namespace Zallavio.RapidSpell
{
    internal class FilteredMouseEventArgs : MouseEventArgs
    {
        public FilteredMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
            : base(button, clicks, x, y, delta)
        {

        }
    }
}
