/*
 * Describes the text control that the checking code works on: text and selection properties, size,
 * conversions between character index, position and line, and events for scrolling, painting,
 * focus, keys, mouse and format changes. Win32API's helpers take this interface and send their
 * messages to its Handle, testing whether the instance is a RichTextBox to choose between rich
 * edit and plain edit message forms.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zallavio.RapidSpell
{
	public interface IAYTTextBox
	{
        int GetLineFromCharIndex(int index);

        event System.EventHandler VScrolled;
        event System.EventHandler VScrollEnd;
        event System.EventHandler HScrolled;
        event System.EventHandler ControlPaint;
        event System.EventHandler TextChanged;
        event System.Windows.Forms.KeyEventHandler KeyUp;
        event System.Windows.Forms.KeyEventHandler KeyDown;
        event System.Windows.Forms.MouseEventHandler MouseDown;
        event System.EventHandler Enter;
        event System.EventHandler Leave;
        event System.EventHandler Disposed;
        event System.EventHandler FormatChanged;
        event System.Windows.Forms.MouseEventHandler MouseUp;
        event System.Windows.Forms.MouseEventHandler MouseWheel;
        event System.EventHandler ScrollCaret;
        event System.EventHandler Resize;

        int SelectionStart
        {
            get;
            set;
        }

        int SelectionLength
        {
            get;
            set;
        }

        int Width
        {
            get;
            set;
        }

        int Height
        {
            get;
            set;
        }

        int GetBaselineOffsetAtCharIndex(int index);
        int GetCharIndexFromPos(Point pos);
        string SelectedText
        {
            get;
            set;
        }

        string Text
        {
            get;
            set;
        }
        int TextLength {get;}
        ContextMenu ContextMenu { get; set; }
        /// <summary>
        /// Win32API sends every message to this handle, so it must be the window handle of an edit
        /// or rich edit control.
        /// </summary>
        IntPtr Handle { get; }
        Size ClientSize { get; set; }
        Font Font { get; set; }
        void Refresh();
        Point GetPosFromCharIndex(int index);
        void SuspendLayout();
        TextBoxUtilityAdapter GetTBU();
        ContextMenu DefaultContextMenu { get; }
        bool IsDisposed { get; }
        int GetFirstVisibleCharIndex();

    }
}
