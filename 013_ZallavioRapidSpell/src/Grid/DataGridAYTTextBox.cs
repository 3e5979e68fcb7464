/*
 * A DataGridTextBox subclass that implements IAYTTextBox so a spell checker can work inside a
 * DataGrid cell editor. It maps between character indexes and pixel positions through Win32API
 * helpers. WndProc and the selection setters raise events for scrolling, painting, background
 * erasing, pasting, caret scrolling and selection changes. FontChanged is turned into
 * FormatChanged. GetTBU hands out a cached TextBoxUtilityAdapter that is rebuilt once it reports
 * finished, and the explicit IAYTTextBox members forward to the inherited control members.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using Zallavio.RapidSpell.FrameWorkSpecific;


namespace Zallavio.RapidSpell.Grid
{
    [ToolboxBitmap(typeof(System.Drawing.Bitmap))]
    [ToolboxItem(false)]
    [DesignTimeVisibleAttribute(true)]
    public class DataGridAYTTextBox : DataGridTextBox, IAYTTextBox
    {
        #region User32.dll Message Constants
        /// <summary>
        /// These match the Win32 message and scroll-code values; vertical and horizontal scroll
        /// codes share numbers, for example SB_LINEUP and SB_LINELEFT are both 0.
        /// </summary>
        private const int WM_PASTE = 0x0302;
        private const int WM_PAINT = 0xF;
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
        private const int WM_SETREDRAW = 0x000B;

        [DllImport("User32", EntryPoint = "SendMessage")]
        private static extern Boolean SendMessage(IntPtr hWnd, int msg, Int32 wParam, Int32 lParam);
       
        /// <summary>
        /// Raised from WndProc before the base handles WM_PASTE, so handlers run while the text is
        /// still unchanged.
        /// </summary>
        public event System.EventHandler Pasting;

        /// <summary>
        /// Raised with null EventArgs, and only from the SelectionStart and SelectionLength setters
        /// below; caret moves made by the user do not raise it.
        /// </summary>
        public event System.EventHandler SelectionChanged;

        /// <summary>
        /// Raised on EM_SCROLLCARET before the base control scrolls the caret into view.
        /// </summary>
        public event System.EventHandler ScrollCaret;

        #endregion

        private int underlineYOffset = 1;

        [Description("Controls the position of the underline relative to the baseline")]
        [Category("Appearance")]
        public int UnderlineYOffset
        {
            get { return underlineYOffset; }
            set { underlineYOffset = value; }
        }

        #region SpellChecker Delegates

        #region public methods

        /// <summary>
        /// For the index one past the last character, it measures the last character and moves X
        /// right by half the font height. For example, with text length 5 and Font.Height 14, index
        /// 5 gives index 4's point plus 7 pixels. With empty text, ind is 0 and index 0 is measured
        /// unchanged.
        /// </summary>
        public Point GetPosFromCharIndex(int ind)
        {
            if (ind == TextLength)
            {
                Point p = Win32API.getPosFromCharIndex(ind > 0 ? ind - 1 : ind, this);
                p.X += Font.Height / 2;
                return p;
            }
            return Win32API.getPosFromCharIndex(ind, this) ;
        }

        /// <summary>
        /// Gets the index of the nearest character from a given position
        /// </summary>
        /// <param name="pos">The position to check</param>
        /// <returns>The index of the nearest character</returns>
        public int GetCharIndexFromPos(Point pos)
        {
            return Win32API.getCharIndexFromPos(pos, this);
        }

        /// <summary>
        /// The index is ignored; every character gets Font.Height minus UnderlineYOffset, e.g. 14 -
        /// 1 = 13 with the default offset.
        /// </summary>
        public int GetBaselineOffsetAtCharIndex(int i)
        {
            return Font.Height - this.UnderlineYOffset;
        }

        
        public int GetFirstVisibleCharIndex()
        {
            //Get the first visible line, then get its index
            return Win32API.getLineIndex(Win32API.getFirstVisibleLine(this),this);
        }

        #endregion

        /// <summary>
        /// Because this is declared with new, not override, SelectionChanged fires only when the
        /// property is set through a DataGridAYTTextBox reference; setting it through a base-typed
        /// reference calls the base setter.
        /// </summary>
        public new int SelectionStart
        {
            get
            {
                return base.SelectionStart;
            }
            set
            {
                base.SelectionStart = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, null);
            }
        }

        /// <summary>
        /// Being an override, this raises SelectionChanged even when set through a TextBoxBase
        /// reference.
        /// </summary>
        public override int SelectionLength
        {
            get
            {
                return base.SelectionLength;
            }
            set
            {
                base.SelectionLength = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, null);
            }
        }

        public override string SelectedText
        {
            get
            {
                return base.SelectedText;
            }
            // Unlike the two setters above, replacing the selected text here does not raise
            // SelectionChanged.
            set
            {
                base.SelectedText = value;
                base.IsInEditOrNavigateMode = false;
            }
        }

        public event EventHandler VScrolled;

        public event EventHandler VScrollEnd;

        public event EventHandler HScrolled;

        /// <summary>
        /// Raised after the base has handled WM_PAINT, so anything handlers draw lands over the
        /// text that was just painted.
        /// </summary>
        public event EventHandler ControlPaint;

        public event EventHandler ControlBackgroundPaint;

        /// <summary>
        /// Raised with null EventArgs whenever FontChanged fires, through OnFormatChanged.
        /// </summary>
        public event EventHandler FormatChanged;

        TextBoxUtilityAdapter tbu = null;
        /// <summary>
        /// The same adapter is returned on every call until its IsFinished turns true; a fresh one
        /// is then built around this control.
        /// </summary>
        public TextBoxUtilityAdapter GetTBU()
        {
            if(tbu == null || tbu.IsFinished)
                tbu = new TextBoxUtilityAdapter(this);

            return tbu;
        }

        public DataGridAYTTextBox() : base()
        {
            // Both handlers are attached to this control's own events and are removed again in
            // OnDisposed.
            Disposed += new EventHandler(OnDisposed);
            FontChanged += new EventHandler(OnFormatChanged);
        }

        void OnDisposed(object s, EventArgs e)
        {
            // Removing with a new delegate works because delegates compare equal by target and
            // method.
            FontChanged -= new EventHandler(OnFormatChanged);
            Disposed -= new EventHandler(OnDisposed);
        }

        void OnFormatChanged(object sender, EventArgs evt)
        {
            if (FormatChanged != null)
                FormatChanged(this, null);
        }

        private ContextMenuStrip defaultContextMenuStrip;
        /// <summary>
        /// The context menu strip that will be shown when the right click is not on a misspelled word.
        /// </summary>
        [Description("The context menu strip that will be shown when the right click is not on a misspelled word.")]
        [Category("Behavior")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        public ContextMenuStrip ContextMenuStripDefault
        {
            get
            {
                return defaultContextMenuStrip;
            }
            set
            {
                defaultContextMenuStrip = value;
            }
        }

        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return base.ContextMenuStrip;
            }
            set
            {                
                base.ContextMenuStrip = value;
            }
        }

        #region Overrides
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // The paint cases call the base themselves before raising their events and then clear
            // this flag, so the base never handles the same message twice; every other message
            // reaches the base after the switch.
            bool send = true;
            switch (m.Msg)
            {
                case EM_SCROLLCARET:
                    if (ScrollCaret != null)
                        ScrollCaret(this, null);
                    break;
                // Scroll events fire before the base processes the message, because send stays
                // true for this case.
                case WM_VSCROLL:
                    // ENDSCROLL raises VScrollEnd, never VScrolled; with neither subscribed it falls
                    // through and raises nothing.
                    if (VScrolled != null || VScrollEnd != null)
                        if (m.WParam.Equals(new IntPtr(SB_ENDSCROLL)))
                        {
                            if (VScrollEnd != null)
                                VScrollEnd(this, null);
                            break;
                        }

                    if (VScrolled != null)
                        VScrolled(this, null);
                    
                    break;
                case WM_HSCROLL:
                    if (HScrolled != null)
                        HScrolled(this, null);
                    break;
                case WM_PAINT:
                    // The base must paint first, or the base's painting would cover what
                    // ControlPaint handlers draw.
                    base.WndProc(ref m);
                    if (ControlPaint != null)
                        ControlPaint(this, null);
                    send = false;
                    break;
                case WM_ERASEBKGND:
                    // The background is erased before ControlBackgroundPaint runs, so handlers
                    // draw on the cleared area.
                    base.WndProc(ref m);
                    if (ControlBackgroundPaint != null)
                        ControlBackgroundPaint(this, null);
                    send = false;
                    break;
                case WM_PASTE:
                    if (Pasting != null)
                        Pasting(this,EventArgs.Empty);
                    send = true;
                    break;
            }

            if(send)
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Returns the index of the first character of currentLine, as reported by
        /// Win32API.getLineIndex.
        /// </summary>
        private int findStartOfLineIndex(int i, int currentLine)
		{
			return Win32API.getLineIndex(currentLine,this);
		}

		private int findEndOfLineIndex(int i, int currentLine)
		{
			// Adds the length Win32API reports for i to currentLine's start index, e.g. start 20
			// and length 8 give 28.
			return this.findStartOfLineIndex(i, currentLine) + Win32API.getLineLength(i,this);
		}

        private bool showCutCopyPasteContextMenu = false;
        /// <summary>
        /// Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All 
        /// context menu.
        /// </summary>
        [Description("Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu.")]
        [Category("Behavior")]
        public virtual bool ShowCutCopyPasteContextMenu
        {
            get { return showCutCopyPasteContextMenu; }
            set
            {
                showCutCopyPasteContextMenu = value;
            }
        }
        #endregion


        #region Explicit Interface Stubs
        /// <summary>
        /// The explicit members below only forward to the inherited control members. Implementing
        /// them explicitly lets the interface expose get-only Parent, ReadOnly, Enabled and similar
        /// members while the class keeps its normal public ones.
        /// </summary>
        Control IAYTTextBox.Parent
        {
            get
            {
                return base.Parent;
            }
        }

        #region IAYTTextBox Members

        bool IAYTTextBox.ReadOnly
        {
            get
            {
                return this.ReadOnly;
            }
        }
        bool IAYTTextBox.Disposing
        {
            get { return this.Disposing; }
        }

        bool IAYTTextBox.RecreatingHandle
        {
            get { return this.RecreatingHandle; }
        }

        /// <summary>
        /// This and the following event accessors attach straight to the base events. A handler
        /// added through IAYTTextBox is therefore the same one the control raises, and it can be
        /// removed through either path with an equal delegate.
        /// </summary>
        event KeyPressEventHandler IAYTTextBox.KeyPress
        {
            add
            {
                base.KeyPress += value;
            }
            remove
            {
                base.KeyPress -= value;
            }
        }

        bool IAYTTextBox.Enabled
        {
            get
            {
                return this.Enabled;
            }
        }

        event EventHandler IAYTTextBox.TextChanged
        {
            add
            {
                base.TextChanged += value;
            }
            remove
            {
                base.TextChanged -= value;
            }
        }

        event KeyEventHandler IAYTTextBox.KeyUp
        {
            add
            {
                base.KeyUp += value;
            }
            remove
            {
                base.KeyUp -= value;
            }
        }

        event KeyEventHandler IAYTTextBox.KeyDown
        {
            add
            {
                base.KeyDown += value;
            }
            remove
            {
                base.KeyDown -= value;
            }
        }

        event MouseEventHandler IAYTTextBox.MouseDown
        {
            add
            {
                base.MouseDown += value;
            }
            remove
            {
                base.MouseDown -= value;
            }
        }

        event EventHandler IAYTTextBox.Enter
        {
            add
            {
                base.Enter += value;
            }
            remove
            {
                base.Enter -= value;
            }
        }

        event EventHandler IAYTTextBox.Leave
        {
            add
            {
                base.Leave += value;
            }
            remove
            {
                base.Leave -= value;
            }
        }

        event MouseEventHandler IAYTTextBox.MouseUp
        {
            add
            {
                base.MouseUp += value;
            }
            remove
            {
                base.MouseUp -= value;
            }
        }

        event MouseEventHandler IAYTTextBox.MouseWheel
        {
            add
            {
                base.MouseWheel += value;
            }
            remove
            {
                base.MouseWheel -= value;
            }
        }

        event EventHandler IAYTTextBox.Resize
        {
            add
            {
                base.Resize += value;
            }
            remove
            {
                base.Resize -= value;
            }
        }

        /// <summary>
        /// Callers can check this before calling BeginInvoke below, which needs a created window
        /// handle.
        /// </summary>
        bool IAYTTextBox.IsHandleCreated
        {
            get { return base.IsHandleCreated; }
        }

        /// <summary>
        /// Queues the delegate to run on the thread that owns this control's handle.
        /// </summary>
        IAsyncResult IAYTTextBox.BeginInvoke(Delegate d)
        {
            return base.BeginInvoke(d);
        }

        /// <summary>
        /// Setting size through the interface changes the real control, so it raises the normal
        /// Resize event that is forwarded above.
        /// </summary>
        int IAYTTextBox.Width
        {
            get
            {
                return this.Width;
            }
            set
            {
                this.Width = value;
            }
        }

        int IAYTTextBox.Height
        {
            get
            {
                return this.Height;
            }
            set
            {
                this.Height = value;
            }
        }

        Size IAYTTextBox.ClientSize
        {
            get
            {
                return this.ClientSize;
            }
            set
            {
                this.ClientSize = value;
            }
        }

        void IAYTTextBox.SuspendLayout()
        {
            base.SuspendLayout();
        }

        bool IAYTTextBox.IsDisposed
        {
            get
            {
                return base.IsDisposed;
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
