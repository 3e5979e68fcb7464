using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Wraps a TextBox, TextBoxBase or RichTextBox control without modifying the underlying control directly, so that
    /// RapidSpellChecker can correctly interface with its remote functions.
    /// </summary>
    public class TextBoxBaseIAYTAdapter : IAYTTextBox
    {

        /// <summary>
        /// Subclasses tbb's window so paint, scroll, caret and key messages reach this adapter. It
        /// is kept so RemoveEventHandlers can release it.
        /// </summary>
        private TextBoxBaseIAYTAdapter.TBBFilter fFilter;
        
        /// <summary>
        /// Text field being wrapped/controlled by this adapter
        /// </summary>
        protected internal TextBoxBase tbb;
        
        private const int WM_PAINT = 0x000F;
        private const int WM_ERASEBKGND = 0x0014;
        private const int WM_HSCROLL = 0x0114;
        private const int WM_VSCROLL = 0x0115;

        private const int SB_LINEUP = 0;
        private const int SB_LINELEFT = 0;
        private const int SB_LINEDOWN = 1;
        private const int SB_LINERIGHT = 1;
        private const int SB_PAGEUP = 2;
        private const int SB_PAGELEFT = 2;
        private const int SB_PAGEDOWN = 3;
        private const int SB_PAGERIGHT = 3;
        private const int SB_THUMBPOSITION = 4;
        private const int SB_THUMBTRACK = 5;
        private const int SB_TOP = 6;
        private const int SB_LEFT = 6;
        private const int SB_BOTTOM = 7;
        private const int SB_RIGHT = 7;
        private const int SB_ENDSCROLL = 8;
        private const int EM_SCROLLCARET = 0xB7;    


        /// <summary>
        /// Sends the specified message to a window or windows. The SendMessage function calls the window procedure for the 
        /// specified window and does not return until the window procedure has processed the message.
        /// </summary>
        /// <param name="hWnd">handle to the window whose window procedure will receive the message. If this parameter is 
        /// HWND_BROADCAST ((HWND)0xffff), the message is sent to all top-level windows in the system, including disabled or 
        /// invisible unowned windows, overlapped windows, and pop-up windows; but the message is not sent to child windows.</param>
        /// <param name="msg">message to be sent</param>
        /// <param name="wParam">additional message-specific information</param>
        /// <param name="lParam">additional message-specific information</param>
        /// <returns></returns>
        [DllImport("User32")]
        private static extern bool SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        
        /// <summary>
        /// Makes a new TextBoxBaseIAYTAdapter
        /// </summary>
        /// <param name="tbb">Text field being wrapped/controlled by this adapter</param>
        /// <param name="createCutCopyPasteReplacement">Whether to use a default context menu (containing cut, copy, paste 
        /// and delete)</param>
        protected TextBoxBaseIAYTAdapter(TextBoxBase tbb, bool createCutCopyPasteReplacement)
        {
            // Must be assigned before AddHandlers, which reads tbb.
            this.tbb = tbb;
            // AddHandlers is virtual and runs inside this base constructor. An override in a
            // derived adapter therefore runs before that class's constructor body, with only its
            // field initializers in place.
            AddHandlers();
            if(createCutCopyPasteReplacement)
            {
                // The menu built here is only stored as ContextMenuStripDefault; it is not set as
                // tbb's ContextMenuStrip.
                CutCopyPasteContextMenuStripMaker cutCopyPasteMenuMaker = new CutCopyPasteContextMenuStripMaker(tbb,true);
                defaultContextMenuStrip = cutCopyPasteMenuMaker.GetMenu();
            }
        }

        /// <summary>
        /// Adds handlers for events on the text field that is being adapted
        /// </summary>
        protected virtual void AddHandlers()
        {
            // Created first; it attaches to the window now, or when the window is created.
            this.fFilter = new TextBoxBaseIAYTAdapter.TBBFilter(this.tbb, this);
            this.tbb.Enter += new EventHandler(this.tbb_Enter);
            this.tbb.Leave += new EventHandler(this.tbb_Leave);
            this.tbb.Disposed += new EventHandler(this.tbb_Disposed);
            this.tbb.MouseUp += new MouseEventHandler(this.tbb_MouseUp);
            this.tbb.MouseDown += new MouseEventHandler(this.tbb_MouseDown);
            this.tbb.MouseWheel += new MouseEventHandler(this.tbb_MouseWheel);
            this.tbb.KeyDown += new KeyEventHandler(this.tbb_KeyDown);
            this.tbb.KeyPress += new KeyPressEventHandler(this.tbb_KeyPress);
            this.tbb.KeyUp += new KeyEventHandler(this.tbb_KeyUp);
            this.tbb.TextChanged += new EventHandler(this.tbb_TextChanged);
            this.tbb.Resize += new EventHandler(this.tbb_Resize);
            this.tbb.FontChanged += new EventHandler(this.tbb_FontChanged);
        }

        /// <summary>
        /// Raised after the TextBox has painted the contents of the client area of its background
        /// </summary>
        /// <param name="send">Object raising the event</param>
        /// <param name="e">Arguments of the event</param>
        private void OnControlBackgroundPaint(object send, EventArgs e)
        {
            // Passes the adapter, not the calling filter, as sender. When called from the filter's
            // WndProc, e is null.
            if (ControlBackgroundPaint != null)
                ControlBackgroundPaint(this, e);
        }

        /// <summary>
        /// Raised after the TextBox has painted its contents
        /// </summary>
        /// <param name="send">Object raising the event</param>
        /// <param name="e">Arguments of the event</param>
        private void OnControlPaint(object send, EventArgs e)
        {
            // Sender is the adapter. e is null when this is called from the filter after WM_PAINT
            // has been processed.
            if (ControlPaint != null)
                ControlPaint(this, e);
        }
        /// <summary>
        /// Called before the control handles EM_SCROLLCARET, so the caret has not yet been scrolled
        /// into view when subscribers run.
        /// </summary>
        private void OnScrollCaret(object sender, EventArgs e)
        {
            if (ScrollCaret != null)
            {
                ScrollCaret(this,e);
            }
        }
        
        /// <summary>
        /// Raised when the TextBox is scrolled vertically
        /// </summary>
        /// <param name="sender">Object raising the event</param>
        /// <param name="e">Arguments of the event</param>
        private void OnVScrolled(object sender, EventArgs e)
        {
            // Raised before the control processes WM_VSCROLL, so the visible lines are still those
            // from before the scroll.
            if (VScrolled != null)
                VScrolled(this,e);
        }

        /// <summary>
        /// Raised when the TextBox is scrolled horizontally
        /// </summary>
        /// <param name="sender">Object raising the event</param>
        /// <param name="e">Arguments of the event</param>
        private void OnHScrolled(object sender, EventArgs e)
        {
            // Raised before the control processes WM_HSCROLL, so the horizontal position is still
            // the one from before the scroll.
            if (HScrolled != null)
                HScrolled(this, e);
        }

        /// <summary>
        /// Raised after the TextBox has scrolled in a vertical direction
        /// </summary>
        /// <param name="sender">Object raising the event</param>
        /// <param name="e">Arguments of the event</param>
        private void OnVScrollEnd(object sender,EventArgs e)
        {
            // Raised for SB_ENDSCROLL in place of VScrolled, never together with it for the same
            // message.
            if (VScrollEnd != null)
                VScrollEnd(this,e);
        }

        #region IAYTTextBox Members

        /// <summary>
        /// Gets the parent container of the control.
        /// </summary>
        /// <returns>A Control that represents the parent or container of the control.</returns>
        public Control Parent
        {
            get
            {
                return tbb.Parent;
            }
        }
        /// <summary>
        /// Is the underlying control disposing
        /// </summary>
        public bool Disposing
        {
            get { return tbb.Disposing; }
        }

        /// <summary>
        /// Is the underlying control recreating its handle
        /// </summary>
        public bool RecreatingHandle
        {
            get { return tbb.RecreatingHandle; }
        }

        /// <summary>
        /// Removes the handlers
        /// </summary>
        protected virtual void RemoveEventHandlers()
        {
            // A new delegate instance still removes the handler added earlier, because delegates
            // compare equal when target and method match. Removing a handler that is not attached
            // does nothing, so this method can run more than once.
            tbb.Enter -= new EventHandler(this.tbb_Enter);
            tbb.Leave -= new EventHandler(this.tbb_Leave);
            tbb.Disposed -= new EventHandler(this.tbb_Disposed);
            tbb.MouseUp -= new MouseEventHandler(this.tbb_MouseUp);
            tbb.MouseDown -= new MouseEventHandler(this.tbb_MouseDown);
            tbb.MouseWheel -= new MouseEventHandler(this.tbb_MouseWheel);
            tbb.KeyDown -= new KeyEventHandler(this.tbb_KeyDown);
            tbb.KeyPress -= new KeyPressEventHandler(this.tbb_KeyPress);
            tbb.KeyUp -= new KeyEventHandler(this.tbb_KeyUp);
            tbb.TextChanged -= new EventHandler(this.tbb_TextChanged);
            tbb.Resize -= new EventHandler(this.tbb_Resize);
            tbb.FontChanged -= new EventHandler(this.tbb_FontChanged);
            // Guarded so the filter is released only once when both Dispose and the Disposed event
            // reach here.
            if(fFilter != null && !fFilter.IsDisposed)
                fFilter.Dispose();
        }

        /// <summary>
        /// Is there a windows handle associated with the control?
        /// </summary>
        public bool IsHandleCreated
        {
            get { return tbb.IsHandleCreated; }
        }

        /// <summary>
        /// Executes the specified delegate asynchronously with no arguments on the thread that the control's underlying handle
        /// was created on.
        /// </summary>
        /// <param name="d">A delegate that contains a method to be called in the control's thread context.</param>
        /// <returns>An interface that represents the result of the asynchronous operation, as returned by BeginInvoke, 
        /// which can be passed to the EndInvoke method.</returns>
        public IAsyncResult BeginInvoke(Delegate d)
        {
            // Control.BeginInvoke needs a window handle on tbb or one of its parents.
            return tbb.BeginInvoke(d); 
        }

        /// <summary>
        /// Executes the specified delegate asynchronously with the specified arguments on the thread that the control's underlying
        /// handle was created on.
        /// </summary>
        /// <param name="d"> A delegate that contains a method to be called in the control's thread context.</param>
        /// <param name="parameters">An array of objects to pass as arguments to the specified method (can be null)</param>
        /// <returns>An interface that represents the result of the asynchronous operation, as returned by BeginInvoke, 
        /// which can be passed to the EndInvoke method.</returns>
        public IAsyncResult BeginInvoke(Delegate d, object[] parameters)
        {
            return tbb.BeginInvoke(d, parameters);
        }

        /// <summary>
        /// Gets or sets the height and width of the client area of the control.
        /// </summary>
        /// <returns>A Size that represents the dimensions of the client area of the control.</returns>
        public Size ClientSize
        {
            get
            {
                return tbb.ClientSize;
            }
            set
            {
                tbb.ClientSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the shortcut menu associated with the control.
        /// </summary>
        /// <returns>a ContextMenu that represents the shortcut menu associated with the control.</returns>
        public ContextMenu ContextMenu
        {
            [DebuggerStepThrough]
            get
            {
                return tbb.ContextMenu;
            }
            set
            {
                tbb.ContextMenu = value;
            }
        }

        /// <summary>
        /// Occurs when the control is entered.
        /// </summary>
        public event EventHandler Enter;

        /// <summary>
        /// Occurs when the input focus leaves the control.
        /// </summary>
        public event EventHandler Leave;

        /// <summary>
        /// Occurs when the control font is changed using the Font property. 
        /// </summary>
        public event EventHandler FontChanged;

        /// <summary>
        /// Occurs after the control has been disposed
        /// </summary>
        public event EventHandler Disposed;
        /// <summary>
        /// Gets or sets the font of the text displayed by the control.
        /// </summary>
        /// <returns>The Font to apply to the text displayed by the control.</returns>
        public Font Font
        {
            [DebuggerStepThrough]
            get
            {
                return tbb.Font;
            }
            set
            {
                // Setting the font raises tbb's FontChanged, which reaches both FontChanged and
                // FormatChanged here.
                tbb.Font = value;
            }
        }

        /// <summary>
        /// Occurs when a key is pressed while the control has focus.
        /// </summary>
        public event KeyPressEventHandler KeyPress;

        /// <summary>
        /// Gets the window handle that the control is bound to.
        /// </summary>
        /// <returns>An IntPtr that represents the handle of the control.</returns>
        public IntPtr Handle
        {
            get
            {
                // Reading Handle creates the window if it does not exist yet.
                return tbb.Handle;
            }
        }

        /// <summary>
        /// Gets or sets the width of the control.
        /// </summary>
        /// <returns>The width of the control in pixels.</returns>
        public int Width
        {
            get
            {
                return tbb.Width;
            }
            set
            {
                tbb.Width = value;
            }
        }
        /// <summary>
        /// Gets or sets the height of the control.
        /// </summary>
        /// <returns>The height of the control in pixels.</returns>
        public int Height
        {
            get
            {
                return tbb.Height;
            }
            set
            {
                tbb.Height = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the control has been disposed of.
        /// </summary>
        public bool IsDisposed
        {
            get { return tbb.IsDisposed; }
        }

        /// <summary>
        /// Retrieves the Form that the control is on.
        /// </summary>
        /// <returns>A Form that represents the form that the control is on.</returns>
        public Form FindForm()
        {
            return tbb.FindForm();
        }

        /// <summary>
        /// Occurs when the mouse pointer is over the control and a mouse button is released.
        /// </summary>
        public event MouseEventHandler MouseUp;

        /// <summary>
        /// Occurs when the mouse wheel moves while the control has focus.
        /// </summary>
        public event MouseEventHandler MouseWheel;

        /// <summary>
        /// Occurs when a key is released while the control has focus.
        /// </summary>
        public event KeyEventHandler KeyUp;
        /// <summary>
        /// Occurs when a key is pressed down while the control has focus.
        /// </summary>
        public event KeyEventHandler KeyDown;

        /// <summary>
        /// Occurs when the mouse pointer is over the control and a mouse button is pressed.
        /// </summary>
        public event MouseEventHandler MouseDown;

        /// <summary>
        /// Forces the control to invalidate its client area and immediately redraw itself and any child controls.
        /// </summary>
        public void Refresh()
        {
            tbb.Refresh();
        }

        /// <summary>
        /// Occurs when the control is resized.
        /// </summary>
        public event EventHandler Resize;

        /// <summary>
        /// Occurs when the Text property value changes.
        /// </summary>
        public event EventHandler TextChanged;
        /// <summary>
        /// Temporarily suspends the layout logic for the control.
        /// </summary>
        public void SuspendLayout()
        {
            tbb.SuspendLayout();
        }

        /// <summary>
        /// The length, in characters, of the text in the text box.
        /// </summary>
        public int TextLength
        {
            get { return tbb.TextLength; }
        }

        /// <summary>
        /// Whether the underlying text field is read-only. If true, the text cannot be edited.
        /// </summary>
        public bool ReadOnly
        {
            get { return tbb.ReadOnly; }
        }

        /// <summary>
        /// Gets a value indicating whether the control can respond to user interaction.
        /// </summary>
        /// <returns>true if the control can respond to user interaction; otherwise, false.</returns>
        public bool Enabled
        {
            [DebuggerStepThrough]
            get
            {
                return tbb.Enabled;
            }
        }

        /// <summary>
        /// Pixels subtracted from Font.Height in GetBaselineOffsetAtCharIndex. Zero puts the
        /// underline at the full font height, positive values raise it and negative values lower
        /// it.
        /// </summary>
        private int underlineYOffset;

        /// <summary>
        /// Controls the position of the underline relative to the baseline
        /// </summary>
        [Category("Appearance"),
      Description("Controls the position of the underline relative to the baseline")]
        public int UnderlineYOffset
        {
            get { return underlineYOffset; }
            set { underlineYOffset = value; }
        }


        /// <summary>
        /// Raised after the selection start or selection length has moved
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Raised after the TextBox's Caret has been scrolled
        /// </summary>
        /// <remarks>This event listens for the EM_SCROLLCARET event, which is used by many controls internally in 
        /// Windows, as well as the user scrolling with the keyboard. This event does not occur when the user scrolls with the
        /// mouse wheel.</remarks>
        public event EventHandler ScrollCaret;

        /// <summary>
        /// Gets the zero-based index of the line that contains a specified character index in the multi-line text box.
        /// </summary>
        /// <param name="ind">A character index position in the multi-line text box.</param>
        /// <returns>A 32-bit signed integer that represents the zero-based index of the line that contains the character 
        /// at the specified location in the multi-line text box.</returns>
        public int GetLineFromCharIndex(int ind)
        {
            return FrameWorkSpecific.Win32API.getLineFromCharIndex(ind,this);
        }
        /// <summary>
        /// Retrieves the client area location of the specified text box character position.
        /// </summary>
        /// <param name="ind">A character index position within the text box control.</param>
        /// <returns>A Point structure that contains the client area location of the character at the specified index.</returns>
        /// <remarks>[Supported by the .NET Compact Framework.]</remarks>
        public Point GetPosFromCharIndex(int ind)
        {
            return FrameWorkSpecific.Win32API.getPosFromCharIndex(ind,this);
        }

        /// <summary>
        /// Retrieves the character index closest to the specified location.
        /// </summary>
        /// <param name="pos">Location of character to get index of</param>
        /// <returns>The zero-based character index of the nearest character to the location specified by the pt parameter.</returns>
        /// <remarks>[Supported by the .NET Compact Framework.]</remarks>
        public int GetCharIndexFromPos(Point pos)
        {
            return FrameWorkSpecific.Win32API.getCharIndexFromPos(pos,this);
        }

        /// <summary>
        /// Gets the position of the actual text shown, taking into account the space needed for descenders, 
        /// diacritics etc. That is, the height of the font minus spaces
        /// </summary>
        /// <remarks>Returns the value of the UnderlineYOffset property unless overriden</remarks>
        /// <param name="i">Index in the text of the character, if a TextBoxBase or derived class is used this is ignored and 
        /// instead the font height minus UnderlineYOffset is returned</param>
        /// <returns></returns>
        public virtual int GetBaselineOffsetAtCharIndex(int i)
        {
            // Example: a Font.Height of 16 and an UnderlineYOffset of 3 give 13. The index i is
            // ignored here; overrides may use it.
            return Font.Height - this.UnderlineYOffset;
        }

        /// <summary>
        /// Retrieves the index of the character that is first displayed in a multiline text box.
        /// </summary>
        /// <returns>The zero-based character index of the first character displayed in a multiline text box.</returns>
        /// <remarks>Calls GetLineIndex, with GetFirstVisibleLine passed as its argument</remarks>
        public int GetFirstVisibleCharIndex()
        {
            return FrameWorkSpecific.Win32API.getLineIndex(FrameWorkSpecific.Win32API.getFirstVisibleLine(this),this);
        }

        /// <summary>
        /// Gets the control utility which is used to abstract some things that are different in TextBoxes and RichTextBoxes
        /// </summary>
        /// <returns></returns>
        public TextBoxUtilityAdapter GetTBU()
        {
            // Created on the first call and cached, so every caller shares one instance per
            // adapter.
            if (tbu == null)
            {
                tbu = new TextBoxUtilityAdapter(this);
            }
            return tbu;
        }

        /// <summary>
        /// Control utility
        /// </summary>
        protected TextBoxUtilityAdapter tbu = null;

        /// <summary>
        /// Gets or sets the starting point of text selected in the text box.
        /// </summary>
        public int SelectionStart
        {
            [DebuggerStepThrough]
            get
            {
                return tbb.SelectionStart;
            }
            [DebuggerStepThrough]
            set
            {
                // TextBoxBase throws ArgumentOutOfRangeException for a negative value, and
                // SelectionChanged is then not raised.
                tbb.SelectionStart = value;
                // Within this class only these two setters raise SelectionChanged, always with
                // null EventArgs, so selection moves made by the user or through SelectedText do
                // not raise it. Setting start and then length raises it twice, the first time
                // while the old length still applies.
                if(SelectionChanged != null)
                    SelectionChanged(this,null);
            }
        }

        /// <summary>
        /// Gets or sets the number of characters selected in the text box.
        /// </summary>
        public int SelectionLength
        {
            [DebuggerStepThrough]
            get
            {
                return tbb.SelectionLength;
            }
            [DebuggerStepThrough]
            set
            {
                // A negative value throws ArgumentOutOfRangeException before the event is raised.
                tbb.SelectionLength = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, null);
            }
        }

        /// <summary>
        /// Gets or sets the current text in the TextBox.
        /// </summary>
        public string Text
        {
            [DebuggerStepThrough]
            get
            {
                return tbb.Text;
            }
            [DebuggerStepThrough]
            set
            {
                // tbb raises TextChanged, which reaches this adapter's TextChanged through
                // tbb_TextChanged.
                tbb.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets a string containing the currently selected text in the text box.
        /// </summary>
        public string SelectedText
        {
            [DebuggerStepThrough]
            get
            {
                return tbb.SelectedText;
            }
            [DebuggerStepThrough]
            set
            {
                tbb.SelectedText = value;
            }
        }

        /// <summary>
        /// Raised after the TextBox has been scrolled vertically
        /// </summary>
        public event EventHandler VScrolled;

        /// <summary>
        /// Raised after the TextBoxBase has finished vertically scrolling
        /// </summary>
        public event EventHandler VScrollEnd;

        /// <summary>
        /// Raised after the TextBoxBase has been scrolled horizontally
        /// </summary>
        public event EventHandler HScrolled;

        /// <summary>
        /// Raised after the TextBox has painted
        /// </summary>
        public event EventHandler ControlPaint;

        /// <summary>
        /// Raised after the TextBox has finished painting the background of the textbox client area
        /// </summary>
        public event EventHandler ControlBackgroundPaint;

        #endregion

        /// <summary>
        /// Raised when the font of the text box changes
        /// </summary>
        public event EventHandler FormatChanged;

        /// <summary>
        /// Handles Disposed event of the text field
        /// </summary>
        /// <param name="s">object firing the event</param>
        /// <param name="e">params of the event</param>
        private void OnDisposed(object s, EventArgs e)
        {
            RemoveEventHandlers();
        }

        /// <summary>
        /// Raises FormatChanged event
        /// </summary>
        /// <param name="sender">object firing the event</param>
        /// <param name="evt">params of the event</param>
        private void OnFormatChanged(object sender, EventArgs evt)
        {
            if (FormatChanged != null)
            {
                // Passes null EventArgs rather than the original arguments, so handlers must not
                // dereference them.
                FormatChanged(this,null);
            }
        }

        /// <summary>
        /// i is not used; the line start comes from currentLine alone.
        /// </summary>
        private int findStartOfLineIndex(int i, int currentLine)
        {
            return FrameWorkSpecific.Win32API.getLineIndex(currentLine,this);
        }

        private int findEndOfLineIndex(int i, int currentLine)
        {
            // The length is looked up from i while the start comes from currentLine, so both must
            // refer to the same line. Example: a line starting at 40 with 12 characters gives 52,
            // one past its last character.
            return findStartOfLineIndex(i,currentLine) + FrameWorkSpecific.Win32API.getLineLength(i, this);
        }

        /// <summary>
        /// The context menu strip that will be shown when the right click is not on a misspelled word.
        /// </summary>
        [Category("Behavior"),
        Description("The context menu strip that will be shown when the right click is not on a misspelled word."),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.All)]
        public System.Windows.Forms.ContextMenuStrip ContextMenuStripDefault
        {
            get
            {
                // Only stored here; setting it does not change tbb.ContextMenuStrip.
                return defaultContextMenuStrip;
            }
            set
            {
                defaultContextMenuStrip = value;
            } 
        }
        private ContextMenuStrip defaultContextMenuStrip;

        /// <summary>
        /// Gets/sets the context menu strip of the underlying control.
        /// </summary>
        [Browsable(false)]
        public System.Windows.Forms.ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return tbb.ContextMenuStrip;
            }
            set
            {
                tbb.ContextMenuStrip = value;
            }
        }

        private const int WM_SETREDRAW = 0xb;

        /// <summary>
        /// whether to show the standard undo-defualtcopy-cut-paste-selectall ontext menu strip.
        /// </summary>
        [Category("Behavior"),
        Description("Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu.")]
        public bool ShowCutCopyPasteContextMenu
        {
            get { return showCutCopyPasteContextMenu; }
            set 
            {
                // The constructor does not set this, so it stays false until assigned, whatever
                // createCutCopyPasteReplacement was.
                showCutCopyPasteContextMenu = value;
            }
        }
        private bool showCutCopyPasteContextMenu;

        #region Event Handlers
        
        /// <summary>
        /// Each handler re-raises the control's event with the adapter as sender and the original
        /// arguments, so subscribers see an IAYTTextBox rather than tbb.
        /// </summary>
        private void tbb_Enter(object sender, EventArgs e)
        {
            if (Enter != null)
                Enter(this, e);
        }

        private void tbb_Leave(object sender, EventArgs e)
        {
            if (Leave != null)
                Leave(this, e);
        }

        private void tbb_Disposed(object sender, EventArgs e)
        {
            // Subscribers are told first, while handlers and the filter are still attached.
            // Detaching afterwards drops the references to this adapter held by tbb's events.
            if(Disposed != null)
                Disposed(this, e);
            RemoveEventHandlers();
        }

        private void tbb_MouseUp(object sender, MouseEventArgs e)
        {
            if (MouseUp != null)
                MouseUp(this, e);
        }

        private void tbb_MouseDown(object sender, MouseEventArgs e)
        {
            if (MouseDown != null)
                MouseDown(this, e);
        }

        private void tbb_MouseWheel(object sender, MouseEventArgs e)
        {
            if (MouseWheel != null)
                MouseWheel(this, e);
        }

        private void tbb_KeyDown(object sender, KeyEventArgs e)
        {
            if (KeyDown != null)
                KeyDown(this, e);
        }

        private void tbb_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (KeyPress != null)
                KeyPress(this, e);
        }

        private void tbb_KeyUp(object sender, KeyEventArgs e)
        {
            if (KeyUp != null)
                KeyUp(this, e);
        }

        private void tbb_TextChanged(object sender, EventArgs e)
        {
            if (TextChanged != null)
                TextChanged(this, e);
        }

        private void tbb_Resize(object sender, EventArgs e)
        {
            if (Resize != null)
                Resize(this, e);
        }

        private void tbb_FontChanged(object sender, EventArgs e)
        {
            // FontChanged goes out first and FormatChanged second. Both fire for every font change
            // on tbb, including one made through the Font setter.
            if (FontChanged != null)
            {
                FontChanged(this, e);
            }
            OnFormatChanged(sender, e);
        }

        /// <summary>
        /// Does this adapter manage the passed control? Used to prevent more than one adapter being
        /// created for the same underlying control
        /// </summary>
        /// <param name="textBoxBaseIAYTAdapter"></param>
        /// <returns></returns>
        internal bool IsManagingSameControl(TextBoxBaseIAYTAdapter textBoxBaseIAYTAdapter)
        {
            // Reference comparison: two adapters match only if they wrap the very same control
            // instance.
            return (tbb == textBoxBaseIAYTAdapter.tbb);
        }

        /// <summary>
        /// Does this adapter manage the passed control? Used to prevent more than one adapter being
        /// created for the same underlying control
        /// </summary>
        /// <param name="textBoxBase"></param>
        /// <returns></returns>
        internal bool IsManagingSameControl(TextBoxBase textBoxBase)
        {
            return (tbb == textBoxBase);
        }

        #endregion

        /// <summary>
        /// TextBoxIAYTAdapter factory method.
        /// </summary>
        /// <param name="value">Control to wrap in an adapter</param>
        /// <param name="createCutCopyPaste">whether to use default context menu.</param>
        /// <returns>IAYTAdapter wrapper for the control</returns>
        public static IAYTTextBox Create(TextBoxBase value, bool createCutCopyPaste)
        {
            // RichTextBox, including classes derived from it, gets its own adapter, and every
            // other TextBoxBase uses this class. A null value is not checked and fails when the
            // constructor attaches handlers.
            if (value is RichTextBox)
            {
                return new RichTextBoxIAYTAdapter(value as RichTextBox, createCutCopyPaste);
            }
            else
            {
                return new TextBoxBaseIAYTAdapter(value,createCutCopyPaste);
            }
        }

        /// <summary>
        /// Interface method for disposing.
        /// </summary>
        internal void Dispose()
        {
            // Detaches from tbb and releases the filter; the adapter keeps its own reference to
            // tbb.
            RemoveEventHandlers();
        }

        #region TBBFilter
        /// <summary>
        /// Class with some special handling of TextBoxBase controls
        /// </summary>
        internal class TBBFilter : NativeWindow
        {
            #region ConstMessages

            /// <summary>
            /// from WinUser.h:
            /// Post the WM_PASTE message in the application queue. When the message is received, the application checks 
            /// whether the clipboard contains text in the CF_TEXT format. If it does, the text is copied from the clipboard, 
            /// and it is written at the current cursor position. If there is a text selection at the current cursor position, 
            /// the text that is written from the clipboard replaces the selected text.
            /// </summary>
            private const int WM_PASTE = 0x302;

            /// <summary>
            /// The WM_PAINT message is sent by the system or another application to cause a window to paint itself.
            /// </summary>
            private const int WM_PAINT = 0x000F;

            /// <summary>
            /// The WM_ERASEBKGND message is sent when the window background must be erased 
            /// Sent to the WndProc of the control.
            /// </summary>
            private const int WM_ERASEBKGND = 0x0014;

            /// <summary>
            /// The WM_HSCROLL message is sent to a window when a scroll event occurs in the window's standard horizontal scroll bar.
            /// </summary>
            private const int WM_HSCROLL = 0x0114;

            /// <summary>
            /// The WM_VSCROLL message is sent to a window when a scroll event occurs in the window's standard vertical scroll bar.
            /// </summary>
            private const int WM_VSCROLL = 0x0115;

            private const int SB_LINEUP = 0;
            private const int SB_LINELEFT = 0;
            private const int SB_LINEDOWN = 1;
            private const int SB_LINERIGHT = 1;
            private const int SB_PAGEUP = 2;
            private const int SB_PAGELEFT = 2;
            private const int SB_PAGEDOWN = 3;
            private const int SB_PAGERIGHT = 3;
            private const int SB_THUMBPOSITION = 4;
            private const int SB_THUMBTRACK = 5;
            private const int SB_TOP = 6;
            private const int SB_LEFT = 6;
            private const int SB_BOTTOM = 7;
            private const int SB_RIGHT = 7;
            private const int SB_ENDSCROLL = 8;

            private const int EM_SCROLLCARET = 0xB7;

            #endregion

            /// <summary>
            /// Control this filter is intercepting messages to
            /// </summary>
            private Control tbb;

            /// <summary>
            /// from WinUser.h
            /// The WM_RBUTTONDOWN message is posted when the user presses the right mouse button while the cursor is
            /// in the client area of a window. If the mouse is not captured, the message is posted to the window 
            /// beneath the cursor. Otherwise, the message is posted to the window that has captured the mouse.
            /// </summary>
            private const int WM_RBUTTONDOWN = 0x0204;

            /// <summary>
            /// from WinUser.h
            /// The WM_RBUTTONUP message is posted when the user releases the right mouse button while the cursor is in
            /// the client area of a window. If the mouse is not captured, the message is posted to the window beneath 
            /// the cursor. Otherwise, the message is posted to the window that has captured the mouse.
            /// </summary>
            private const int WM_RBUTTONUP = 0x0205;

            /// <summary>
            /// from WinUser.h
            /// The WM_KEYUP message is posted to the window with the keyboard focus when a nonsystem key is released. 
            /// A nonsystem key is a key that is pressed when the ALT key is not pressed.
            /// </summary>
            private const int WM_KEYUP = 0x0101;

            /// <summary>
            /// from WinUser.h
            /// The WM_KEYDOWN message is posted to the window with the keyboard focus when a nonsystem key is pressed. 
            /// A nonsystem key is a key that is pressed when the ALT key is not pressed.
            /// </summary>
            private const int WM_KEYDOWN = 0x0100;

            /// <summary>
            /// The WM_CHAR message is posted to the window with the keyboard focus when a WM_KEYDOWN message is 
            /// translated by the TranslateMessage function. The WM_CHAR message contains the character code of the key 
            /// that was pressed.
            /// </summary>
            private const int WM_CHAR = 0x0102;

            /// <summary>
            /// Is this object disposed
            /// </summary>
            private bool isDisposed;

            /// <summary>
            /// Is the control key pressed down
            /// </summary>
            private bool ctrlDown = false;

            /// <summary>
            /// Is the shift key pressed down
            /// </summary>
            private bool shiftDown = false;

            /// <summary>
            /// Adapter that receives the notifications of this filter
            /// </summary>
            private TextBoxBaseIAYTAdapter owner;

            /// <summary>
            /// Creates a new TBBFilter object. 
            /// </summary>
            /// <param name="tbb"></param>
            /// <param name="owner"></param>
            public TBBFilter(TextBoxBase tbb, TextBoxBaseIAYTAdapter owner)
            {
                this.tbb = tbb;
                this.owner = owner;
                // If the window already exists, the filter subclasses it now; it also attaches on
                // every HandleCreated. Messages sent before it attaches are not seen.
                if (tbb.IsHandleCreated)
                {
                    AssignHandle(tbb.Handle);
                }
                tbb.HandleCreated += new EventHandler(OnHandleCreated);
                // Releasing on HandleDestroyed keeps this NativeWindow from holding a handle to a
                // window that no longer exists.
                tbb.HandleDestroyed += new EventHandler(OnHandleDestroyed);
            }

            /// <summary>
            /// Creates a new TBBFilter object. 
            /// </summary>
            /// <param name="tbb"></param>
            /// <param name="owner"></param>
            public TBBFilter(ComboBox tbb, TextBoxBaseIAYTAdapter owner)
            {
                this.tbb = tbb;
                this.owner = owner;
                if (tbb.IsHandleCreated)
                {
                // Subclasses the window returned by Win32API.getComboBoxHandle, not the ComboBox's
                // own Handle.
                AssignHandle(Win32API.getComboBoxHandle(tbb));
                }
                else
                {
                    tbb.HandleCreated += new EventHandler(OnHandleCreated);
                }
                tbb.HandleDestroyed += new EventHandler(OnHandleDestroyed);
            }

            /// <summary>
            /// Handler for when the control assigned to this handle fires the HandleCreated event
            /// </summary>
            /// <param name="sender">object that fired the event</param>
            /// <param name="e">args of the event</param>
            internal void OnHandleCreated(object sender, EventArgs e)
            {
                // Attaches to the sender's own Handle.
                AssignHandle(((Control)sender).Handle);
            }
            /// <summary>
            /// Handler for when the control assigned to this handle fires the HandleDestroyed event
            /// </summary>
            /// <param name="sender">object that fired the event</param>
            /// <param name="e">args of the event</param>
            internal void OnHandleDestroyed(object sender, EventArgs e)
            {
                this.ReleaseHandle();
            }

            /// <summary>
            /// Is this object disposed
            /// </summary>
            public bool IsDisposed
            {
                get
                {
                    return isDisposed;
                }
            }
            /// <summary>
            /// Removes references and mark as disposed
            /// </summary>
            public void Dispose()
            {
                // ReleaseHandle stops message interception. After this, tbb is null and the filter
                // is not meant to be used again.
                ReleaseHandle();
                isDisposed = true;
                if (tbb != null)
                {
                    tbb.HandleCreated -= new EventHandler(OnHandleCreated);
                    tbb.HandleDestroyed -= new EventHandler(OnHandleDestroyed);
                }
                tbb = null;
            }

            /// <summary>
            /// Raises the Pasting event
            /// </summary>
            private void OnPasting()
            {
                // Raised from WM_KEYDOWN before the control handles the key, so the pasted text is
                // not yet in the control when subscribers run.
                if (Pasting != null)
                    Pasting(this, System.EventArgs.Empty);
            }

            /// <summary>
            /// Raised when the user presses a paste key combination in the text box
            /// </summary>
            public event EventHandler Pasting;

            /// <summary>
            /// Method that gets called for any message. Overriden to allow some special message handling
            /// </summary>
            /// <remarks>See MSDN WindProc for more ifno</remarks>
            /// <param name="m">Message passed to method</param>
            protected override void WndProc(ref Message m)
            {
                // Tracks whether base.WndProc still has to be called. Cases that call it
                // themselves clear this flag, so each message reaches the control exactly once on
                // the normal path.
                bool callBase = true;
                try
                {
                    switch (m.Msg)
                    {
                        case WM_KEYDOWN:
                            // Virtual-key codes: 17 is Ctrl and 16 is Shift. Each flag stays set
                            // until the matching WM_KEYUP arrives.
                            if ((int) m.WParam == 17)
                            {
                                ctrlDown = true;
                            }
                            else if ((int) m.WParam == 16)
                            {
                                this.shiftDown = true;
                            }
                            else if (this.ctrlDown &&
                                     ((int) m.WParam == 86))
                            {
                                // Ctrl+V (key code 86). Keyboard auto-repeat sends further
                                // WM_KEYDOWN messages, so holding the keys down raises Pasting
                                // repeatedly.
                                OnPasting();
                            }
                            else if (this.shiftDown &&
                                     ((int) m.WParam == 0x2D))
                            {
                                // Shift+Insert (key code 0x2D). Ctrl is tested first, so
                                // Ctrl+Shift+V raises Pasting once, as Ctrl+V.
                                OnPasting();
                            }
                            break;
                        case WM_KEYUP:
                            // Two separate checks rather than else-if, so each key release clears
                            // only its own flag.
                            if ((int) m.WParam == 17)
                            {
                                ctrlDown = false;
                            }
                            if ((int) m.WParam == 16)
                            {
                                shiftDown = false;
                            }
                            break;
                        case EM_SCROLLCARET:
                            // Subscribers run before the control handles EM_SCROLLCARET.
                            // base.WndProc runs after the switch because callBase stays true.
                            if (owner.ScrollCaret != null)
                            {
                                owner.OnScrollCaret(this, null);
                            }
                            break;
                        case WM_PAINT:
                            // The control paints first and subscribers draw afterwards, on top of
                            // it. In the other order the control's own painting would cover
                            // whatever subscribers drew, such as underlines.
                            base.WndProc(ref m);
                            if (owner.ControlPaint != null)
                            {
                                owner.OnControlPaint(this, null);
                            }
                            callBase = false;
                            break;
                        case WM_ERASEBKGND:
                            // The background is erased before subscribers are told, so their
                            // drawing is not wiped out by the erase.
                            base.WndProc(ref m);
                            if (owner.ControlBackgroundPaint != null)
                            {
                                owner.OnControlBackgroundPaint(this, null);
                            }
                            callBase = false;
                            break;
                        case WM_HSCROLL:
                            // Subscribers are notified before the scroll is applied, and
                            // base.WndProc is then called here directly.
                            if (owner.HScrolled != null)
                            {
                                owner.OnHScrolled(this, null);
                            }
                            base.WndProc(ref m);
                            callBase = false;
                            break;
                        case WM_VSCROLL:

                            // SB_ENDSCROLL raises VScrollEnd instead of VScrolled, so one message
                            // raises at most one of them. Either event goes out before the control
                            // scrolls.
                            if (owner.VScrollEnd != null && m.WParam.Equals(new IntPtr(SB_ENDSCROLL)))
                            {
                                owner.OnVScrollEnd(this, null);
                            }
                            else if (owner.VScrolled != null && !m.WParam.Equals(new IntPtr(SB_ENDSCROLL)))
                            {
                                owner.OnVScrolled(this, null);
                            }
                            base.WndProc(ref m);
                            callBase = false;
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions thrown by subscribers are written to the console and swallowed,
                    // so message processing continues. base.WndProc still runs below while
                    // callBase is true.
                    Console.WriteLine("NullRef caused by:" + e.Source + ", " + e.Message + " Inner Exception:" +
                                      (e.InnerException != null ? e.InnerException.Message : null) + "\n" + e.StackTrace);
                }
                if(callBase)
                    base.WndProc(ref m);
            }

            private static IntPtr WH_MOUSE = (IntPtr)7;
            private static IntPtr WM_LBUTTONUP = (IntPtr)0x0202;
        }

        #endregion
    }
}
