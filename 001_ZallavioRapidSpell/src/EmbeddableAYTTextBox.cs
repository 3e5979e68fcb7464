/*
 * Provides the text box that an AYTEditorWithText places in a grid cell, extending the
 * Infragistics embeddable text box with the hooks an as-you-type spell checker reads through
 * IAYTTextBox. WndProc watches window messages and raises Pasting, ControlPaint,
 * ControlBackgroundPaint, ScrollCaret, VScrolled, VScrollEnd and HScrolled, while the selection
 * setters raise SelectionChanged and font changes raise FormatChanged. Character, line and pixel
 * positions are translated through FrameWorkSpecific.Win32API, and GetTBU hands out a
 * TextBoxUtilityAdapter over this box. Default context menus are held for callers to read, and the
 * ContextMenu and ContextMenuStrip setters can refuse replacement once a menu is set.
 */
namespace Zallavio.RapidSpell
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using Infragistics.Win;    

    [ToolboxBitmap(typeof(Bitmap))]    
    [System.ComponentModel.ToolboxItem(true)]
    [System.ComponentModel.DesignTimeVisible(true)]
    public class EmbeddableAYTTextBox : Infragistics.Win.EmbeddableTextBoxWithUIPermissions, IAYTTextBox
    {
        /// <summary>
        /// Win32 window-message and scroll-bar request codes; pairs such as SB_LINEUP and
        /// SB_LINELEFT share a value because vertical and horizontal scroll requests use the same
        /// numbers.
        /// </summary>
        const int
       WM_PAINT = 0x0F,
            WM_ERASEBKGND = 0x14,
            WM_HSCROLL = 0x0116,
            WM_VSCROLL = 0x0115,
            SB_LINEUP = 0,
            SB_LINELEFT = 0,
            SB_LINEDOWN = 1,
            SB_LINERIGHT = 1,
            SB_PAGEUP = 2,
            SB_PAGELEFT = 2,
            SB_PAGEDOWN = 3,
            SB_PAGERIGHT = 3,
            SB_THUMBPOSITION = 4,
            SB_THUMBTRACK = 5,
            SB_TOP = 6,
            SB_LEFT = 6,
            SB_BOTTOM = 7,
            SB_RIGHT = 7,
            SB_ENDSCROLL = 8,
            EM_SCROLLCARET = 0x00B7,
            WM_PASTE = 0x0302,
            WM_SETREDRAW = 0x000B;


        [System.Runtime.InteropServices.DllImport("User32", EntryPoint = "SendMessage") ]
        private static extern bool SendMessage(IntPtr hWnd,int msg, int wParam, int lParam);
        
        /// <summary>
        /// Forwards subscriptions to the private PastingEvent delegate, which WndProc invokes on
        /// WM_PASTE before the paste is applied.
        /// </summary>
        public event System.EventHandler Pasting
        {
            add
            {
                PastingEvent += value;
            }
            remove
            {
                PastingEvent -= value;
            }
        }

        private TextBoxUtilityAdapter tbu = null;
        /// <summary>
        /// While true, OnTextChanged swallows the next text change; it is public, so outside code
        /// can set it too, and any text change clears it.
        /// </summary>
        public bool IgnoreTextChangedEvent = false;

        private System.EventHandler PastingEvent;

        private ContextMenu defaultContextMenu = null;

        private bool allowContextMenuOverride = true;

        private ContextMenuStrip defaultContextMenuStrip = null;
        private bool showCutCopyPasteContextMenu = false;
        private bool showCutCopyPasteContextMenuStrip = true;
        public EmbeddableAYTTextBox(Infragistics.Win.EditorWithText owningEditor) : base(owningEditor) 
        {
        }
        
        /// <summary>
        /// Sets the flag, assigns Text, then clears the flag again; the trailing reset covers an
        /// assignment that raises no TextChanged, so the flag cannot stay set and hide the next
        /// real edit.
        /// </summary>
        internal void SetTextWithoutFiringValueChangedEvent(string s)
        {
            IgnoreTextChangedEvent = true;
            this.Text = s;
            IgnoreTextChangedEvent = false;
        }

        /// <summary>
        /// Skips the base handler, and with it the TextChanged subscribers, while the flag is set,
        /// then always clears the flag so only one change is suppressed.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (!IgnoreTextChangedEvent)
            {
                base.OnTextChanged(e);
            }

            IgnoreTextChangedEvent = false;
        }

        public event System.EventHandler SelectionChanged;
        public event System.EventHandler ScrollCaret;
        public int GetLineFromCharIndex(int ind)
        {
            return Zallavio.RapidSpell.FrameWorkSpecific.Win32API.getLineFromCharIndex(ind, this);
        }

        /// <summary>
        /// At the end of the text (ind equal to TextLength) the point is moved right by half the
        /// font height; with a 16-pixel font, X 100 becomes X 108. Any other index returns the
        /// Win32API result unchanged.
        /// </summary>
        public System.Drawing.Point GetPosFromCharIndex(int ind)
        {
            if (ind == this.TextLength)
            {
                System.Drawing.Point p = Zallavio.RapidSpell.FrameWorkSpecific.Win32API.getPosFromCharIndex(ind, this);
                p.X += this.Font.Height / 2;
                return p;
            }
            else
                return Zallavio.RapidSpell.FrameWorkSpecific.Win32API.getPosFromCharIndex(ind, this);
        }

        public int GetCharIndexFromPos(System.Drawing.Point pos)
        {
            return Zallavio.RapidSpell.FrameWorkSpecific.Win32API.getCharIndexFromPos(pos, this);
        }

        /// <summary>
        /// Ignores i and uses the control's single font: with a font height of 16 the offset is 15
        /// for every character.
        /// </summary>
        public int GetBaselineOffsetAtCharIndex(int i)
        {
            return this.Font.Height - 1;
        }

        /// <summary>
        /// Gets the first visible line number, then converts it to the character index at which
        /// that line starts.
        /// </summary>
        public int GetFirstVisibleCharIndex()
        {
            int line = Zallavio.RapidSpell.FrameWorkSpecific.Win32API.getFirstVisibleLine(this);
            return Zallavio.RapidSpell.FrameWorkSpecific.Win32API.getLineIndex(line, this);
        }

        /// <summary>
        /// The first call creates an adapter; later calls reuse it until it reports IsFinished,
        /// then replace it with a new one bound to this box.
        /// </summary>
        public TextBoxUtilityAdapter GetTBU()
        {
          if (tbu == null || tbu.IsFinished)
                    tbu = new TextBoxUtilityAdapter(this);
                return tbu;
        }

        /// <summary>
        /// Not marked override, so it hides the base property: only assignments made through an
        /// EmbeddableAYTTextBox reference raise SelectionChanged, whereas SelectionLength below
        /// overrides and raises it for any caller.
        /// </summary>
        public int SelectionStart
        {
            get
            {
                return base.SelectionStart;
            }
            set
            {
                base.SelectionStart = value;
                // Raised after the base value is stored, with null event arguments.
                if (SelectionChanged != null)
                    SelectionChanged(this, null);
            }
        }

        public override int SelectionLength
        {
            get
            {
                return base.SelectionLength;
            }
            set
            {
                base.SelectionLength = value;
                if(SelectionChanged != null)
                    SelectionChanged(this, null);
            }
        }

        public event System.EventHandler VScrolled;
        public event System.EventHandler VScrollEnd;
        public event System.EventHandler HScrolled;
        public event System.EventHandler ControlPaint;
        public event System.EventHandler ControlBackgroundPaint;
		public event System.EventHandler FormatChanged;

		/// <summary>
		/// Only this constructor subscribes to Disposed and FontChanged, so boxes created with an
		/// owning editor never raise FormatChanged.
		/// </summary>
		public EmbeddableAYTTextBox()
		{
			this.Disposed += new EventHandler(this.OnDisposed);
			this.FontChanged += new EventHandler(this.OnFormatChanged);
		}
		/// <summary>
		/// Removes both handlers added by the parameterless constructor once the box is disposed.
		/// </summary>
		private void OnDisposed(object s, EventArgs e)
		{
			this.FontChanged -= new EventHandler(this.OnFormatChanged);
			this.Disposed -= new EventHandler(this.OnDisposed);
		}
		private void OnFormatChanged(object sender, EventArgs evt)
		{
			if (FormatChanged != null)
				FormatChanged(this, null);
		}

        /// <summary>
        /// When false, the ContextMenu and ContextMenuStrip setters ignore new values once a menu
        /// is assigned; assigning into an empty slot still works.
        /// </summary>
        public bool AllowContextMenuOverride
        {
            get { return allowContextMenuOverride; }
            set { allowContextMenuOverride = value; }
        }

        /// <summary>
        /// Only stored here; this class never shows it, and assigning true to
        /// ShowCutCopyPasteContextMenu overwrites it.
        /// </summary>
        [Category("Behavior"),
         Description("The context menu that will be shown when the right click is not on a misspelled word.")]
         [NotifyParentProperty(true),        
         RefreshProperties(RefreshProperties.All)]
        public virtual ContextMenu ContextMenuDefault
        {
            get
            {
                return defaultContextMenu;
            }
            set
            {
                defaultContextMenu = value;
            }
        }

        /// <summary>
        /// Reads and writes ContextMenuDefault, so both properties always hold the same menu.
        /// </summary>
        [Obsolete("Use ContextMenuDefault instead.")]
        [Browsable(false),        
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ContextMenu DefaultContextMenu
        {
            get
            {
                return this.ContextMenuDefault;
            }
            set
            {
                this.ContextMenuDefault = value;
            }
        }

        /// <summary>
        /// With AllowContextMenuOverride false, the first assigned menu stays in place, and
        /// assigning null is ignored as well.
        /// </summary>
        public override ContextMenu ContextMenu
        {
            get
            {
                return base.ContextMenu;
            }
            set
            {
                if (!AllowContextMenuOverride && base.ContextMenu != null)
                    return;

                base.ContextMenu = value;
            }
        }

        [Category("Behavior"),        
         Description("The context menu strip that will be shown when the right click is not on a misspelled word."),
        NotifyParentProperty(true),
         RefreshProperties(RefreshProperties.All)]
        public ContextMenuStrip ContextMenuStripDefault
        {
            get { return this.defaultContextMenuStrip; }
            set { this.defaultContextMenuStrip = value; }
        }

        /// <summary>
        /// Same guard as ContextMenu, applied to the strip; hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return base.ContextMenuStrip;
            }
            set
            {
                if (!AllowContextMenuOverride && base.ContextMenuStrip != null)
                    return;

                base.ContextMenuStrip = value;
            }
        }

        /// <summary>
        /// defaultHandling decides whether base.WndProc runs at the end; the paint cases already
        /// called it and set the flag false so the message is not processed twice.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            bool defaultHandling = true;
            switch (m.Msg)
            {
                // Raised before the base handles WM_PASTE, so handlers see the text as it was
                // before the paste.
                case WM_PASTE:
                    if (PastingEvent != null)
                        PastingEvent(this, EventArgs.Empty);
                    defaultHandling = true;
                    break;
                // The base paints first and ControlPaint follows, so handlers can draw over the
                // finished control.
                case WM_PAINT:
                    base.WndProc(ref m);
                    if (ControlPaint != null)
                        ControlPaint(this, null);
                    defaultHandling = false;
                    break;
                case WM_ERASEBKGND:
                    base.WndProc(ref m);
                    if (ControlBackgroundPaint != null)
                        ControlBackgroundPaint(this, null);
                    defaultHandling = false;
                    break;
                case EM_SCROLLCARET:
                    if (ScrollCaret != null)
                        ScrollCaret(this, null);
                    break;
                // An end-of-scroll request raises only VScrollEnd when it has subscribers; with
                // none, it raises VScrolled like any other vertical scroll. The scroll and caret
                // cases all get default handling afterwards.
                case WM_VSCROLL:
                    if (VScrollEnd != null && (int)m.WParam.ToInt32() == SB_ENDSCROLL)
                        VScrollEnd(this, null);
                    else if (VScrolled != null)
                        VScrolled(this, null);
                    break;
                case WM_HSCROLL:
                    if (HScrolled != null)
                        HScrolled(this, null);
                    break;
                default:
                    break;
            }

            if (defaultHandling)
                base.WndProc(ref m);
          
        }


        /// <summary>
        /// i is unused; the start comes from the line number alone.
        /// </summary>
        private int findStartOfLineIndex(int i, int currentLine)
        {            
                return Zallavio.RapidSpell.FrameWorkSpecific.Win32API.getLineIndex(currentLine, this);
        }
        /// <summary>
        /// Adds the length Win32API reports for character index i to the start index of
        /// currentLine.
        /// </summary>
        private int findEndOfLineIndex(int i, int currentLine)
        {
            return findStartOfLineIndex(i, currentLine) + Zallavio.RapidSpell.FrameWorkSpecific.Win32API.getLineLength(i, this);
        }

        [Category("Behavior"),        
        Description("Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu.")]
        public virtual bool ShowCutCopyPasteContextMenu
        {
            get { return showCutCopyPasteContextMenu; }
            // Assigning true builds a fresh menu that includes Undo and stores it as
            // ContextMenuDefault, replacing any earlier default; assigning false changes only the
            // flag and leaves the current default in place.
            set
            {
                showCutCopyPasteContextMenu = value;
                if (showCutCopyPasteContextMenu)
                {
                    CutCopyPasteContextMenuMaker ccpcm = new CutCopyPasteContextMenuMaker(this, true);
                    defaultContextMenu = ccpcm.GetMenu();

                }
            }
        }

        [Category("Behavior"),        
        Description("Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu strip.")]
        public virtual bool ShowCutCopyPasteContextMenuStrip
        {
            get { return showCutCopyPasteContextMenuStrip; }
            // Works like ShowCutCopyPasteContextMenu for the strip; the field starts as true, but
            // only assigning true here builds a strip, so ContextMenuStripDefault stays null until
            // then or until set directly.
            set
            {
                showCutCopyPasteContextMenuStrip = value;
                if (showCutCopyPasteContextMenuStrip)
                {
                    CutCopyPasteContextMenuStripMaker ccpcm = new CutCopyPasteContextMenuStripMaker(this, true);
                    defaultContextMenuStrip = ccpcm.GetMenu();
                }
            }
        }
        
        /// <summary>
        /// The explicit IAYTTextBox members from here on forward to the inherited Control members
        /// of the same name, so the spell checker can drive this box through the interface alone.
        /// </summary>
        System.IAsyncResult IAYTTextBox.BeginInvoke(Delegate m)
        {
            return this.BeginInvoke(m);
        }

        void IAYTTextBox.SuspendLayout()
        {
            this.SuspendLayout();
        }

        Control IAYTTextBox.Parent
        {
            get
            {
                return this.Parent;
            }
        }

        bool IAYTTextBox.Disposing
        {
            get
            {
                return this.Disposing;
            }
        }

        bool IAYTTextBox.RecreatingHandle
        {
            get
            {
                return this.RecreatingHandle;
            }
        }

        bool IAYTTextBox.ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
        }

        bool IAYTTextBox.Enabled
        {
            get
            {
                return this.Enabled;
            }
        }

        bool IAYTTextBox.IsHandleCreated
        {
            get
            {
                return this.IsHandleCreated;
            }
        }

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

        bool IAYTTextBox.IsDisposed
        {
            get
            {
                return base.IsDisposed;
            }
        }

        /// <summary>
        /// The interface events add and remove handlers directly on the control's own events, so a
        /// handler attached through IAYTTextBox behaves exactly like one attached to the box.
        /// </summary>
        event KeyPressEventHandler IAYTTextBox.KeyPress
        {
            add
            {
                this.KeyPress += value;
            }

            remove
            {
                this.KeyPress -= value;
            }
        }

        event EventHandler IAYTTextBox.TextChanged
        {
            add
            {
                this.TextChanged += value;
            }

            remove
            {
                this.TextChanged -= value;
            }
        }

        event KeyEventHandler IAYTTextBox.KeyUp
        {
            add
            {
                this.KeyUp += value;
            }

            remove
            {
                this.KeyUp -= value;
            }
        }

        event KeyEventHandler IAYTTextBox.KeyDown
        {
            add
            {
                this.KeyDown += value;
            }

            remove
            {
                this.KeyDown -= value;
            }
        }

        event MouseEventHandler IAYTTextBox.MouseDown
        {
            add
            {
                this.MouseDown += value;
            }

            remove
            {
                this.MouseDown -= value;
            }
        }

        event EventHandler IAYTTextBox.Enter
        {
            add
            {
                this.Enter += value;
            }

            remove
            {
                this.Enter -= value;
            }
        }

        event EventHandler IAYTTextBox.Leave
        {
            add
            {
                this.Leave += value;
            }

            remove
            {
                this.Leave -= value;
            }
        }

        event MouseEventHandler IAYTTextBox.MouseUp
        {
            add
            {
                MouseUp += value;
            }

            remove
            {
                MouseUp -= value;
            }
        }

        event MouseEventHandler IAYTTextBox.MouseWheel
        {
            add
            {
                this.MouseWheel += value;
            }

            remove
            {
                this.MouseWheel -= value;
            }
        }

        event EventHandler IAYTTextBox.Resize
        {
            add
            {
                Resize += value;
            }
            remove
            {
                Resize -= value;
            }
        }
    }
}
