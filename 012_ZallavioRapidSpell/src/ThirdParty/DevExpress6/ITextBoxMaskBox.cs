/*
 * Describes an edit control through events, text, selection and handle members whose signatures
 * match those of Windows Forms controls. Spell-check code can then hook input and rewrite text
 * without referencing the concrete control type. A wrapper can implement each member by forwarding
 * it to the control.
 */
using System;
using System.Windows.Forms;

namespace Zallavio.RapidSpell.ThirdParty.DevExpress6
{
    public interface ITextBoxMaskBox
    {
        event EventHandler Disposed;
        event EventHandler FontChanged;
        void Refresh();
        void SuspendLayout();
        bool IsDisposed { get; }
        event MouseEventHandler MouseUp;
        event MouseEventHandler MouseWheel;
        event KeyEventHandler KeyUp;
        event KeyEventHandler KeyDown;
        event MouseEventHandler MouseDown;
        event EventHandler Resize;
        event EventHandler TextChanged;
        event EventHandler Enter;
        event EventHandler Leave;
        ContextMenu ContextMenu { get; set; }
        ContextMenuStrip ContextMenuStrip { get; set; }
        void AppendText(string text);
        void Clear();
        void ClearUndo();
        void Copy();
        void Cut();
        void Paste();
        int TextLength { get;}
        System.Drawing.Font Font { get; set; }
        int Height { get; set; }
        int Width { get; set; }
        IntPtr Handle { get; }
        bool IsHandleCreated { get;  }
        /// <summary>
        /// Control.BeginInvoke needs a window handle, so callers check IsHandleCreated first. It
        /// queues the delegate to run on the control's UI thread.
        /// </summary>
        IAsyncResult BeginInvoke(Delegate d);
        IAsyncResult BeginInvoke(Delegate d, object[] parameters);
        /// <summary>
        /// Control.WndProc is protected, so this public member gives outside code a way to pass a
        /// Message into the control's window procedure.
        /// </summary>
        void CallWndProc(ref Message m);
        System.Drawing.Size ClientSize { get; set; }
        void SelectAll();
        void Undo();
        string EditText { get; set; }
        string MaskBoxSelectedText { get; set; }
        int MaskBoxSelectionLength { get; set; }
        int MaskBoxSelectionStart { get; set; }
        string MaskBoxText { get; }
        string SelectedText { get; set; }
        int SelectionLength { get; set; }
        int SelectionStart { get; set; }
        string Text { get; set; }
    }
}
