/*
 * Lists the text box members an as-you-type checker needs: text and selection access, mapping
 * between character indexes, points, lines and baselines, a handle and BeginInvoke for running
 * work on the control's thread, context menu slots, state flags such as ReadOnly and Disposing,
 * and the key, mouse, scroll, paint, focus and format events to listen to. Any control can be
 * spell checked by implementing it, not just one class hierarchy.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IAsyncResult = System.IAsyncResult;
using ContextMenu = System.Windows.Forms.ContextMenu;
using Zallavio.RapidSpell.FrameWorkSpecific.MyWinForms;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// The interface to whatever text box we are providing spell checking for. This is required because TextControl and TextBoxBase.
    /// </summary>
    public interface IAYTTextBox
    {
        bool IsHandleCreated { get; }
        /// <summary>
        /// Mirrors Control.BeginInvoke, which on a Control needs a created window handle;
        /// IsHandleCreated reports that.
        /// </summary>
        IAsyncResult BeginInvoke(Delegate d);    
        IAsyncResult BeginInvoke(Delegate d, object[] parameters);
        int GetLineFromCharIndex(int index);
        int SelectionStart { get; set; }
        int SelectionLength { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        int GetBaselineOffsetAtCharIndex(int index);
        int GetCharIndexFromPos(Point pos);
        string SelectedText { get; set; }
        string Text { get; set; }
        int TextLength { get; }
        IntPtr Handle { get; }
        Size ClientSize { get; set; }
        Font Font { get; set; }
        void Refresh();
        Point GetPosFromCharIndex(int index);
        void SuspendLayout();
        TextBoxUtilityAdapter GetTBU();
        ContextMenu ContextMenu { get; set; }
        /// <summary>
        /// A read-only menu kept separate from the settable ContextMenuStrip below.
        /// </summary>
        ContextMenuStrip ContextMenuStripDefault { get; }
        ContextMenuStrip ContextMenuStrip { get; set; }
        bool IsDisposed { get; }
        Control Parent { get; }
        bool Disposing { get; }
        bool RecreatingHandle { get; }
        bool ReadOnly { get; }
        bool Enabled { get; }
        event KeyPressEventHandler KeyPress;
        int GetFirstVisibleCharIndex();
        event EventHandler VScrolled;
	    event EventHandler VScrollEnd;
	    event EventHandler HScrolled;
	    event EventHandler ControlPaint;
	    event EventHandler TextChanged;
	    event KeyEventHandler KeyUp;
	    event KeyEventHandler KeyDown;
	    event MouseEventHandler MouseDown;
	    event EventHandler Enter;
	    event EventHandler Leave;
	    event EventHandler Disposed;
	    event EventHandler FormatChanged;
	    event MouseEventHandler MouseUp;
	    event MouseEventHandler MouseWheel;
	    event EventHandler ScrollCaret;
	    event EventHandler Resize;
    }
}
