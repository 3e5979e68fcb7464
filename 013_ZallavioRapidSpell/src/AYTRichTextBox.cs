/*
 * Extends RichTextBox so the as-you-type spelling agent can drive it through IAYTTextBox. It
 * re-raises scroll, paint, background-erase, caret-scroll, paste and font changes as events and
 * measures where an underline should sit under a line. WndProc is the hub, raising each
 * notification before or after the base control handles the message, depending on whether
 * listeners need the state before or after it. Baseline offsets come from one of two measurements
 * chosen by UseAccurateBaselineOffsetMethod, both shifted by UnderlineYOffset and scaled by
 * ZoomFactor. Text and TextLength can be read through Win32API, and GetTBU shares a lazily built
 * TextBoxUtilityAdapter.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// RichTextBox with special access to methods and events for RapidSpell Asyt Agent
    /// </summary>
    [ToolboxBitmap(typeof(Bitmap))]
    [ToolboxItem(true)]
    [DesignTimeVisible(true)]
    public class AYTRichTextBox : RichTextBox, IAYTTextBox
    {
        //WM_PASTE for intercepting pastes for graphical updating
        private const int WM_PASTE = 0x302;
        //WM_PAINT
        private const int WM_PAINT = 0xF;
        private const int WM_ERASEBKGND = 0x0014;
        //WM_SCROLL for intercepting scrolls for graphical updating:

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
        /// <summary>
        /// WndProc compares the message's whole WParam with this value to detect the end of a
        /// vertical scroll.
        /// </summary>
        private const int SB_ENDSCROLL = 8;

        private const int EM_SCROLLCARET = 0x00B7;
        private const int WM_HSCROLL = 0x0114;
        private const int WM_SETREDRAW = 0x000B;

        /// <summary>
        /// Raised for WM_PASTE and for Ctrl+V or Shift+Insert key-downs, each time before the base
        /// control processes the message, so handlers see the text as it was before the paste.
        /// </summary>
        public event System.EventHandler Pasting;
        /// <summary>
        /// Used only inside GetBaselineOffsetAtCharIndex_Cheap, which creates it from the window
        /// handle and disposes it again on each call.
        /// </summary>
        private Graphics thisCanvas;
        /// <summary>
        /// Subtracted from the measured height before zoom scaling, so a larger value moves the
        /// underline up.
        /// </summary>
        private int underlineYOffset;
        [DllImport("User32", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(
                            IntPtr hWnd,			// handle to destination window
                            int msg,			    // message
                            int wParam,             // first message parameter
                            int lParam              // second message parameter
                            );

        /// <summary>
        /// Controls the position of the underline relative to the baseline.
        /// The position is given in hundreths of an inch.
        /// </summary>
        [Description("Controls the position of the underline relative to the baseline")]
        [Category("Appearance")]
        public int UnderlineYOffset
        {
            get { return underlineYOffset; }
            set { underlineYOffset = value; }
        }
        private TextBoxUtilityAdapter tbu;

        /// <summary>
        /// When true, the Text getter and TextLength read through Win32API instead of the base
        /// RichTextBox members.
        /// </summary>
        private bool _UseUndoCompatibleTextAccess;

        [Description("Please see Api docs for this property before setting this")]
        [Category("Behavior")]
        public bool UseUndoCompatibleTextAccess
        {
            get { return _UseUndoCompatibleTextAccess; }
            set { _UseUndoCompatibleTextAccess = value; }
        }

        public event System.EventHandler ScrollCaret;

        /// <summary>
        /// Only reading is redirected; assignment always goes through base.Text whatever
        /// UseUndoCompatibleTextAccess says.
        /// </summary>
        public override string Text
        {
            get
            {
                string win32APIText;
                if (UseUndoCompatibleTextAccess)
                    win32APIText = Win32API.getText(this);
                else
                    win32APIText = base.Text;
                return win32APIText;
            }
            set
            {
                base.Text = value;
            }
        }

        public override int TextLength
        {
            get
            {
                if (UseUndoCompatibleTextAccess)
                    return Win32API.getTextLength(this, true);
                else
                    return base.TextLength;
            }
        }

        public Point GetPosFromCharIndex(int ind)
        {
            return this.GetPositionFromCharIndex(ind);
        }

        public int GetCharIndexFromPos(Point pos)
        {
            return this.GetCharIndexFromPosition(pos);
        }

        /// <summary>
        /// Builds a new adapter the first time or once the previous one reports IsFinished, so
        /// repeated callers share one instance until it finishes.
        /// </summary>
        public TextBoxUtilityAdapter GetTBU()
        {
            if (tbu == null || tbu.IsFinished)
                tbu = new TextBoxUtilityAdapter(this);

            return tbu;
        }

        /// <summary>
        /// Converts the number of the topmost visible line into the character index at which that
        /// line starts.
        /// </summary>
        public int GetFirstVisibleCharIndex()
        {
            return Win32API.getLineIndex(Win32API.getFirstVisibleLine(this), this);
        }

        /// <summary>
        /// Formats just the line holding i into a rectangle one hundredth of an inch tall and as
        /// wide as the client width, then takes the height of frange.rc after doFormatRange,
        /// converted back from twips. The result is (height - UnderlineYOffset) * ZoomFactor,
        /// truncated: a height of 15 with offset 2 and zoom 1.5 gives 13 * 1.5 = 19.5, returned as
        /// 19.
        /// </summary>
        private int GetBaselineOffsetAtCharIndex_Cheap(int i)
        {
            //Calculates baseline offset quickly, but might not handle odd fonts with other characterers
            //much taller or deeper or baseline differences within the line, also
            //(i.e. Mixed fonts might not be considered.)

            int currentLine = GetLineFromCharIndex(i);
            int sind = findStartOfLineIndex(i, currentLine);
            try
            {
                // A line that begins on '\n' is moved on one character so the range starts at
                // visible text; the bound keeps sind+1 inside the text, and any exception from the
                // read is swallowed, leaving sind as it was.
                if (sind + 1 < TextLength && Text[sind] == '\n')
                    sind++; //presumably \r\n?
            }
            catch (Exception) { } //do nothing           
            // End index is the line start plus the length Win32API.getLineLength reports for the
            // line containing i.
            int eind = findEndOfLineIndex(i, currentLine);


            // The same HDC serves as rendering and target device; it is released before the
            // Graphics object is disposed.
            thisCanvas = Graphics.FromHwnd(this.Handle);
            IntPtr hdc = thisCanvas.GetHdc();

            CHARRANGE chars;
            chars.cpMin = sind;
            chars.cpMax = eind;

            RECT canvasRect;
            canvasRect.top = Win32API.HundredthInchToTwips(0);
            canvasRect.bottom = Win32API.HundredthInchToTwips(1);
            canvasRect.left = Win32API.HundredthInchToTwips(0);
            canvasRect.right = Win32API.HundredthInchToTwips(this.ClientSize.Width);

            RECT canvasRect2;
            canvasRect2.top = Win32API.HundredthInchToTwips(0);
            canvasRect2.bottom = Win32API.HundredthInchToTwips(1);
            canvasRect2.left = Win32API.HundredthInchToTwips(0);
            canvasRect2.right = Win32API.HundredthInchToTwips(this.ClientSize.Width);

            FORMATRANGE frange;
            frange.chrg = chars;
            frange.hdc = hdc;
            frange.hdcTarget = hdc;
            frange.rc = canvasRect;
            frange.rcPage = canvasRect2;

            Win32API.doFormatRange(this, ref frange);

            thisCanvas.ReleaseHdc(hdc);
            thisCanvas.Dispose();

            return (int)(((Win32API.TwipsToHundredthInch(frange.rc.bottom - frange.rc.top) -
                UnderlineYOffset) * ZoomFactor));
        }

        /// <summary>
        /// Collapses the selection at i, reads that position's format with EM_GETCHARFORMAT and
        /// SCF_SELECTION, then restores the saved SelectionStart and SelectionLength. yHeight is
        /// the character height in twips and is widened by 1.2 before conversion, offset and zoom,
        /// so a 10 point font (200 twips) counts as 240 twips.
        /// </summary>
        private int GetBaselineOffsetAtCharIndex_Accurate(int i)
        {
            //Accurate method, very slow if reselect the text, slow if cant select it..
            int oldStart = SelectionStart, oldLen = SelectionLength;

            CHARRANGE chars;
            chars.cpMin = i;
            chars.cpMax = i;
            Win32API.SendMessage(new HandleRef(this, this.Handle), Win32API.EM_EXSETSEL, 0, ref chars);

            // cbSize must hold the structure size before the call so the control knows how much of
            // CHARFORMAT2 to fill.
            CHARFORMAT2 format = new CHARFORMAT2();
            format.cbSize = Marshal.SizeOf(format);
            Win32API.SendMessage(new HandleRef(this, Handle), Win32API.EM_GETCHARFORMAT, Win32API.SCF_SELECTION, ref format);

            chars.cpMin = oldStart;
            chars.cpMax = oldStart + oldLen;
            Win32API.SendMessage(new HandleRef(this, this.Handle), Win32API.EM_EXSETSEL, 0, ref chars);

            //depending if there are super / sub scripts, it may be even lower,
            //but don't want to iterate through all the chars in the line to find
            //the biggest one, because then might as well use getformatrange
            //also I don't know what the underline actually does..
            return (int)((Win32API.TwipsToHundredthInch((int)(format.yHeight * 1.2))
                - UnderlineYOffset) * ZoomFactor);
        }

        /// <summary>
        /// False by default, which selects the cheap measurement.
        /// </summary>
        private bool useAccurateBaselineOffsetMethod;

        public bool UseAccurateBaselineOffsetMethod
        {
            get { return useAccurateBaselineOffsetMethod; }
            set { useAccurateBaselineOffsetMethod = value; }
        }

        /// <summary>
        /// Both branches return line height minus UnderlineYOffset, scaled by ZoomFactor; only the
        /// accurate one moves the selection.
        /// </summary>
        public int GetBaselineOffsetAtCharIndex(int i)
        {
            if (!UseAccurateBaselineOffsetMethod)
                return GetBaselineOffsetAtCharIndex_Cheap(i);
            else
                return GetBaselineOffsetAtCharIndex_Accurate(i);
        }

        /// <summary>
        /// Occurs whenever the control is vertically scrolled in any way
        /// </summary>
        public event System.EventHandler VScrolled;

        /// <summary>
        /// Occurs at the very end of a scroll down, and is fired each time.
        /// </summary>
        public event System.EventHandler VScrollEnd;

        /// <summary>
        /// Occurs whenever the control is horizontally scrolled
        /// </summary>
        public event System.EventHandler HScrolled;

        /// <summary>
        /// Occurs after the raw control's WM_PAINT has been handled.
        /// </summary>
        public event System.EventHandler ControlPaint;

        /// <summary>
        /// Occurs whenever the raw control's WM_ERASEBKGND is fired, which is normally anytime the control is resized.
        /// The control has already been properly resized when this event occurs
        /// </summary>
        public event System.EventHandler ControlBackgroundPaint;

        /// <summary>
        /// Occurs whenever the control's format is changed
        /// </summary>
        public event System.EventHandler FormatChanged;
        private bool showCutCopyPasteContextMenuStrip = true;

        /// <summary>
        /// FontChanged is forwarded as FormatChanged, and both subscriptions made here are undone
        /// in OnDisposed.
        /// </summary>
        public AYTRichTextBox()
        {
            Disposed += new EventHandler(OnDisposed);
            FontChanged += new EventHandler(OnFormatChanged);

            this.SetStyle(ControlStyles.DoubleBuffer, false);
            this.SetStyle(ControlStyles.Opaque, false);
        }

        /// <summary>
        /// Treats a change of HideSelection like a resize, so Resize listeners run again.
        /// </summary>
        protected override void OnHideSelectionChanged(EventArgs e)
        {
            base.OnHideSelectionChanged(e);
            this.OnResize(e);
        }

        private void OnDisposed(object s, System.EventArgs e)
        {
            FontChanged -= new EventHandler(OnFormatChanged);
            Disposed -= new EventHandler(OnDisposed);
        }

        private void OnFormatChanged(object sender, System.EventArgs evt)
        {
            if (FormatChanged != null)
            {
                FormatChanged(this, evt);
            }
        }

        /// <summary>
        /// Exposed through ContextMenuStripDefault; setting ShowCutCopyPasteContextMenuStrip to
        /// true replaces it with a newly built strip. Although that flag starts out true, nothing
        /// is built until its setter runs, so this stays null until then unless assigned directly.
        /// </summary>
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
            get { return defaultContextMenuStrip; }
            set { defaultContextMenuStrip = value; }
        }

        /// <summary>
        /// Overridden only to add Browsable(true); get and set pass straight to the base property.
        /// </summary>
        [Browsable(true)]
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
        /// <summary>
        /// Modifier state tracked from this control's WM_KEYDOWN and WM_KEYUP messages, used to
        /// recognise Ctrl+V and Shift+Insert as pastes.
        /// </summary>
        bool ctrlDown;
        bool shiftDown;

        /// <summary>
        /// keepGoing decides whether the base control handles the message at the end. Cases whose
        /// events must follow base processing call base.WndProc themselves and clear keepGoing so
        /// the message is not handled twice. Paste, caret-scroll and key cases leave it set, so
        /// their events fire first and the base runs afterwards. Exceptions from any case are
        /// caught and written to the console instead of leaving the window procedure.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            bool keepGoing = true;
            try
            {
                switch (m.Msg)
                {
                    // HScrolled is raised before the base control scrolls.
                    case Win32API.WM_HSCROLL:
                        if (HScrolled != null)
                            HScrolled(this, null);
                        base.WndProc(ref m);
                        keepGoing = false;
                        break;

                    // VScrollEnd fires only for the end-of-scroll request, VScrolled for every
                    // vertical scroll message; both run before the base scrolls.
                    case WM_VSCROLL:

                        if (VScrollEnd != null)
                        {
                            if (m.WParam.Equals(new IntPtr(SB_ENDSCROLL)))
                            {
                                VScrollEnd(this, null);
                            }
                        }
                        if (VScrolled != null)
                            VScrolled(this, null);

                        base.WndProc(ref m);
                        keepGoing = false;

                        break;
                    case Win32API.WM_PASTE:
                        OnPasting();
                        keepGoing = true;
                        break;
                    // Base painting runs first so ControlPaint handlers draw on top of the
                    // finished text.
                    case WM_PAINT://will be thrown by autoscroll too
                        base.WndProc(ref m);

                        if (ControlPaint != null)
                            ControlPaint(this, null);

                        keepGoing = false;
                        break;
                    // ControlBackgroundPaint is raised after the base has erased the background,
                    // when any resize has already taken effect.
                    case WM_ERASEBKGND:
                        base.WndProc(ref m);

                        if (ControlBackgroundPaint != null)
                            ControlBackgroundPaint(this, null);

                        keepGoing = false;
                        break;
                    // No base call here; keepGoing stays set, so the base scrolls the caret after
                    // ScrollCaret listeners run.
                    case Win32API.EM_SCROLLCARET:
                        if (ScrollCaret != null)
                            ScrollCaret(this, null);
                        break;
                    // Ctrl+V counts as a paste only if Ctrl's key-down was seen earlier, and
                    // Shift+Insert likewise; either raises Pasting.
                    case Win32API.WM_KEYDOWN:
                        if ((int)m.WParam == Win32API.VK_CONTROL)
                            ctrlDown = true;
                        if ((int)m.WParam == Win32API.VK_SHIFT)
                            shiftDown = true;
                        if ((int)m.WParam == Win32API.VK_V && ctrlDown)
                        {
                            OnPasting();
                        }
                        if ((int)m.WParam == Win32API.VK_INSERT && shiftDown)
                        {
                            OnPasting();
                        }
                        break;
                    case Win32API.WM_KEYUP:
                        if ((int)m.WParam == Win32API.VK_CONTROL)
                        {
                            ctrlDown = false;
                        }
                        if ((int)m.WParam == Win32API.VK_SHIFT)
                            shiftDown = false;
                        break;
                }
            }
            catch (Exception ex)
            { Console.WriteLine("NullRef caused by:" + ex.Source + ", " + ex.Message + " Inner Exception:" + (ex.InnerException != null ? ex.InnerException.Message : "") + "\n" + ex.StackTrace); }
            if (keepGoing)
                base.WndProc(ref m);
        }

        private void OnPasting()
        {
            if (Pasting != null)
                Pasting(this, EventArgs.Empty);
        }

        /// <summary>
        /// Character index where line currentLine starts, from Win32API.getLineIndex.
        /// </summary>
        private int findStartOfLineIndex(int i, int currentLine)
        {
            return Win32API.getLineIndex(currentLine, this);
        }

        /// <summary>
        /// Adds the length Win32API reports for the line containing i to that line's start index.
        /// </summary>
        private int findEndOfLineIndex(int i, int currentLine)
        {
            return findStartOfLineIndex(i, currentLine) + Win32API.getLineLength(i, this);
        }

        private bool showCutCopyPasteContextMenu = false;

        /// <summary>
        /// Whether to show the standard Cut/Copy/Paste/Delete/Select All context menu.
        /// </summary>
        [Description("Whether to show the standard Cut/Copy/Paste/Delete/Select All context menu.")]
        [Category("Behavior")]
        public bool ShowCutCopyPasteContextMenu
        {
            get { return showCutCopyPasteContextMenu; }
            set 
            { 
                showCutCopyPasteContextMenu = value;
            }
        }


        /// <summary>
        /// Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu strip.
        /// </summary>
        [Description("Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu strip.")]
        [Category("Behavior")]
        public virtual bool ShowCutCopyPasteContextMenuStrip
        {
            get { return showCutCopyPasteContextMenuStrip; }
            set
            { 
                showCutCopyPasteContextMenuStrip = value;
                if (showCutCopyPasteContextMenuStrip)
                {
                    CutCopyPasteContextMenuStripMaker maker = new CutCopyPasteContextMenuStripMaker(this,false);
                    defaultContextMenuStrip = maker.GetMenu();
                }
            }
        }

        #region " Explicit Interface Implementations "

        /// <summary>
        /// Each explicit member below forwards to the matching RichTextBox or Control member, so
        /// the agent can drive this control through IAYTTextBox alone.
        /// </summary>
        System.Windows.Forms.Control IAYTTextBox.Parent
        {
            get
            {
                return base.Parent;
            }
        }
        bool IAYTTextBox.Disposing
        {
            get
            {
                return base.Disposing;
            }
        }
        bool IAYTTextBox.RecreatingHandle
        {
            get
            {
                return base.RecreatingHandle;
            }
        }
        bool IAYTTextBox.ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
        }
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
                return base.Enabled;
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
        event System.Windows.Forms.KeyEventHandler IAYTTextBox.KeyUp
        {
            add
            {
                base.KeyUp += value;
            }
            remove
            {
                base.KeyUp -= value; ;
            }
        }
        event System.Windows.Forms.KeyEventHandler IAYTTextBox.KeyDown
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
        event System.Windows.Forms.MouseEventHandler IAYTTextBox.MouseDown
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
        event System.Windows.Forms.MouseEventHandler IAYTTextBox.MouseUp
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
        event System.Windows.Forms.MouseEventHandler IAYTTextBox.MouseWheel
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
        bool IAYTTextBox.IsHandleCreated
        {
            get
            {
                return base.IsHandleCreated;
            }
        }
        /// <summary>
        /// Queues d on the thread that owns the control's handle, so callers on other threads can
        /// reach it.
        /// </summary>
        IAsyncResult IAYTTextBox.BeginInvoke(Delegate d)
        {
            return BeginInvoke(d);
        }
        int IAYTTextBox.SelectionStart
        {
            get
            {
                return base.SelectionStart;
            }
            set
            {
                base.SelectionStart = value;
            }
        }
        int IAYTTextBox.Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }
        int IAYTTextBox.Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }
        System.Drawing.Size IAYTTextBox.ClientSize
        {
            get
            {
                return base.ClientSize;
            }
            set
            {
                base.ClientSize = value;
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
                return this.IsDisposed;
            }
        }

        #endregion

    }
}
