using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Zallavio.RapidSpell;
using Zallavio.RapidSpell.FrameWorkSpecific;
using System.Runtime.InteropServices;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// This extends the Windows Rich Text Box to add extra functionality.
    /// </summary>
    [ToolboxBitmapAttribute(typeof(Bitmap))]
    [DesignTimeVisible(true)]
    [ToolboxItem(true)]
    public class AYTRichTextBox : RichTextBox, IAYTTextBox
    {
        
        #region Private constants
        private const int WM_PAINT = 0xF;
        private const int WM_ERASEBKGND = 0x14;
        private const int WM_HSCROLL = 0x114;
        private const int WM_VSCROLL = 0x115;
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
        private const int EM_SCROLLCARET = 183;
        private const int WM_SETREDRAW = 0x000B;
        #endregion

        #region Private fields
        private Graphics thisCanvas;
        #endregion

        /// <summary>
        /// Windows API method for sending messages to windows
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        [DllImport("User32", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        #region AYTTextBox Members + control paint + scroll caret

        /// <summary>
        /// Controls the position of the underline relative to the baseline
        /// </summary>
        private int underlineYOffset = 0;

        /// <summary>
        /// Controls the position of the underline relative to the baseline
        /// </summary>
        [Description("Controls the position of the underline relative to the baseline")]
        [Category("Appearance")]
        public int UnderlineYOffset
        {
            get { return underlineYOffset; }
            set { underlineYOffset = value; }
        }

        private TextBoxUtilityAdapter tbu = null;

        private bool _UseUndoCompatibleTextAccess = false;
        /// <summary>
        /// Please see Api docs for this property before setting this
        /// </summary>
        [Description("Please see Api docs for this property before setting this")]
        [Category("Behavior")]
        public bool UseUndoCompatibleTextAccess
        {
            get { return _UseUndoCompatibleTextAccess; }
            set { _UseUndoCompatibleTextAccess = value; }
        }

        /// <summary>
        /// Raised before a ScrollCaret is done.
        /// </summary>
        public event EventHandler ScrollCaret;

        /// <summary>
        /// Gets or sets the text, optionally using an Undo compatible method.
        /// </summary>
        override public string Text
        {
            get
            {
                // When undo-compatible access is on, text is read through Win32API instead of
                // base.Text; the setter always goes through the base either way.
                if (UseUndoCompatibleTextAccess)
                    return Win32API.getText(this);
                else
                    return base.Text;
            }

            set
            {

                base.Text = value;
            }
        }

        /// <summary>
        /// Gets the text length, optionally using an Undo compatible method.
        /// </summary>
        override public int TextLength
        {
            get
            {
                if (UseUndoCompatibleTextAccess)
                    return Win32API.getTextLength(this, true);
                else
                    return base.TextLength;
            }
        } 

        /// <summary>
        /// Gets the zero based line that the character index is on.
        /// </summary>
        /// <param name="ind"></param>
        /// <returns></returns>
        public int GetLineFromCharIndex(int ind)
        {
            return Win32API.getLineFromCharIndex(ind, this);
        }

        /// <summary>
        /// Gets the position of the index.
        /// </summary>
        /// <param name="ind"></param>
        /// <returns></returns>
        public Point GetPosFromCharIndex(int ind)
        {
            // In right-to-left text the position of the preceding character is used, so the
            // underline stays aligned after a space.
            if (this.RightToLeft == RightToLeft.Yes) //to work around underline position issue after space in RTL text
            {
                // Index zero has no preceding character, so its X is set to the control's full
                // width, which is the leading edge in right-to-left layout.
                if (ind == 0)
                {
                    Point pt = Win32API.getPosFromCharIndex(ind, this);
                    pt.X = this.Width;
                    return pt;
                }
                else return Win32API.getPosFromCharIndex(ind - 1, this);
            }
            return Win32API.getPosFromCharIndex(ind, this);
        }

        /// <summary>
        /// Gets the index of the character closest to the specified control position.
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public int GetCharIndexFromPos(Point pos)
        {
            return Win32API.getCharIndexFromPos(pos, this);
        }

        /// <summary>
        /// Gets a TextBoxUtility, creating it if none already exists.
        /// </summary>
        /// <returns></returns>
        public TextBoxUtilityAdapter GetTBU()
        {
            // A new adapter is created when none exists or when the previous one reports it is
            // finished, so callers never get back a finished instance.
            if (tbu == null || tbu.IsFinished) tbu = new TextBoxUtilityAdapter(this);
            return tbu;
        }

        /// <summary>
        /// Gets the first visible character index in the control.
        /// </summary>
        /// <returns></returns>
        public int GetFirstVisibleCharIndex()
        {
            int fVisibleLine = Win32API.getFirstVisibleLine(this);

            // The first visible line number is turned into the character index where that line
            // begins.
            return Win32API.getLineIndex(fVisibleLine, this);
        }

        /// <summary>
        /// Gets the baseline offset at the specified character index by formatting that line as a range and then measuring its height
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public int GetBaselineOffsetAtCharIndex(int i)
        {
            int currentLine = GetLineFromCharIndex(i);
            int begin = findStartOfLineIndex(i, currentLine);
            // When the line index lands on a newline character, the measured range starts after it
            // so that character is not counted as part of the line being measured.
            if (begin < Text.Length && Text[begin] == '\n') begin++;
            int end = findEndOfLineIndex(i, currentLine);

            // The canvas is kept in a field and the device context is released after formatting;
            // every GetHdc must be matched by ReleaseHdc before the Graphics is used again.
            thisCanvas = Graphics.FromHwnd(this.Handle);
            IntPtr hdc = thisCanvas.GetHdc();

            CHARRANGE cr;
            cr.cpMin = begin;
            cr.cpMax = end;

            RECT rc;
            // The layout rectangle is only one hundredth of an inch tall; the formatting pass
            // reports back in fr.rc how far the line actually extends, and that is the figure used
            // below.
            rc.top = Win32API.HundredthInchToTwips(0);
            rc.bottom = Win32API.HundredthInchToTwips(1);
            rc.left = Win32API.HundredthInchToTwips(0);
            // Client width is passed through the same hundredths-to-twips conversion, so the line
            // wraps at the same width the control uses on screen.
            rc.right = Win32API.HundredthInchToTwips(this.ClientSize.Width);

            RECT rcPage;
            rcPage.top = Win32API.HundredthInchToTwips(0);
            rcPage.bottom = Win32API.HundredthInchToTwips(1);
            rcPage.left = Win32API.HundredthInchToTwips(0);
            rcPage.right = Win32API.HundredthInchToTwips(this.ClientSize.Width);

            FORMATRANGE fr;
            fr.chrg = cr;
            fr.hdc = hdc;
            fr.hdcTarget = hdc;
            fr.rc = rc;
            fr.rcPage = rcPage;

            // The same device context serves as both render and target, so the measurement
            // reflects this window's own display metrics.
            Win32API.doFormatRange(this, ref fr);

            thisCanvas.ReleaseHdc(hdc);
            thisCanvas.Dispose();

            // Twips-to-hundredths conversion is applied to the height the formatting pass reported
            // for the line, so the result is the line height in hundredths of an inch minus
            // UnderlineYOffset; a larger offset moves the underline up.
            int offsetInHundrethsOfAnInch = Win32API.TwipsToHundredthInch(fr.rc.bottom - fr.rc.top) - UnderlineYOffset;

            // Scaling by ZoomFactor keeps the offset in step with the zoomed rendering; the cast
            // truncates, so with a 20 hundredths height, offset 2 and zoom 1.5 the result is 27.
            return (int)(offsetInHundrethsOfAnInch * ZoomFactor);
            
        }
        #endregion

        /// <summary>
        /// Raised when this control vertically scrolls.
        /// </summary>
        public event EventHandler VScrolled;

        /// <summary>
        /// Raised when vertical scrolling of this control ends.
        /// </summary>
        public event EventHandler VScrollEnd;

        /// <summary>
        /// Raised when this control horizontally scrolls.
        /// </summary>
        public event EventHandler HScrolled;

        /// <summary>
        /// This event is raised when the control paint event is hit. It also occurs on certains scrolls.
        /// </summary>
        public event EventHandler ControlPaint;

        /// <summary>
        /// Raised when the control background is painted.
        /// </summary>
        public event EventHandler ControlBackgroundPaint;
        

        #region public event EventHandler FormatChanged
        /// <summary>
        /// Occurs when the font of the text box is changed
        /// </summary>
        public event EventHandler FormatChanged;
        #endregion

        /// <summary>
        /// Creates a new instance of the AYTRichTextBox class.
        /// </summary>
        public AYTRichTextBox()
            : base()
        {
            // The handlers subscribed here are removed in OnDisposed, so the control does not keep
            // its FontChanged subscription once disposed.
            Disposed += new EventHandler(OnDisposed);

            FontChanged += new EventHandler(OnFormatChanged);
            // Double buffering and opaque painting are turned off so that painting and background
            // erasing arrive as the messages that WndProc forwards to handlers.
            this.SetStyle(ControlStyles.DoubleBuffer, false);
            this.SetStyle(ControlStyles.Opaque, false);
        }

        private void OnDisposed(object s, EventArgs e)
        {
            // Removing with a new delegate works because delegates that wrap the same method on
            // the same instance compare equal.
            FontChanged -= new EventHandler(OnFormatChanged);
            Disposed -= new EventHandler(OnDisposed);
        }

        private void OnFormatChanged(object sender, EventArgs evt)
        {
            if (FormatChanged != null)
                FormatChanged(this, evt);
        }


        private ContextMenu defaultContextMenu = null;

        /// <summary>
        /// The default context menu.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Obsolete("Use ContextMenuDefault instead.")]
        public virtual ContextMenu DefaultContextMenu
        {
            // This property forwards to ContextMenuDefault, so both names read and write the same
            // field.
            get { return ContextMenuDefault; }
            set { ContextMenuDefault = value; }
        }

        /// <summary>
        /// The context menu that will be shown when the right click is not on a misspelled word.
        /// </summary>
        [Category("Behavior")]
        [Description("The context menu that will be shown when the right click is not on a misspelled word.")]
        [RefreshProperties(RefreshProperties.All), NotifyParentProperty(true)]
        public virtual ContextMenu ContextMenuDefault
        {
            get { return defaultContextMenu; }
            set { defaultContextMenu = value; }
        }

        private ContextMenuStrip defaultContextMenuStrip = null;

        /// <summary>
        /// The context menu strip that will be shown when the right click is not on a misspelled word.
        /// </summary>
        [Category("Behavior")]
        [Description("The context menu strip that will be shown when the right click is not on a misspelled word.")]
        [RefreshProperties(RefreshProperties.All), NotifyParentProperty(true)]
        public ContextMenuStrip ContextMenuStripDefault
        {
            get { return defaultContextMenuStrip; }
            set { defaultContextMenuStrip = value; }
        }

        /// <summary>
        /// The context menu strip that will be shown when the right click is not on a misspelled word.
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
        /// Override of the window procedure. For internal use.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            bool callBase = true;

            try
           {
               switch (m.Msg)
               {
                   // The base paints first and ControlPaint is raised afterwards, so anything
                   // drawn by handlers, such as underlines, sits on top of the text; callBase is
                   // cleared so the message is not processed a second time.
                   case WM_PAINT:
                       
                       
                        base.WndProc(ref m);

                        if (ControlPaint != null)
                            ControlPaint(this, null);
                        callBase = false;
                        break;
                   
                   // Background erasing follows the same order: base handling first, then the
                   // event, so handler drawing is not wiped out.
                   case WM_ERASEBKGND:

                        base.WndProc(ref m);
                        if (ControlBackgroundPaint != null)
                            ControlBackgroundPaint(this, null);
                        callBase = false;
                        break;

                   
                   // ScrollCaret is raised before the base scrolls the caret into view, because
                   // callBase stays true here.
                   case EM_SCROLLCARET:
                        if (ScrollCaret != null)
                            ScrollCaret(this, null);
                        break;

                   case WM_VSCROLL:
                        if (m.WParam.Equals(new IntPtr(SB_ENDSCROLL)))
                        {
                            if (VScrollEnd != null)
                                VScrollEnd(this, null);
                        }
                        else if (VScrolled != null)
                            VScrolled(this, null);
                        // Events are raised before the base scrolls, so handlers run while the
                        // view still has its old position.
                        base.WndProc(ref m);
                        
                        callBase = false;
                        break;

                    case WM_HSCROLL:
                        if (HScrolled != null)
                            HScrolled(this, null);
                        base.WndProc(ref m);
                        
                        callBase = false;
                        break;                   
               }      

           }
           catch(Exception ex)
           {
               // Every exception thrown inside the switch is caught and written to the console,
               // whatever its type, so a faulty event handler cannot break message processing; the
               // text label is the same for every kind of exception.
               Console.WriteLine("NullRef caused by:" + ex.Source + ", " + ex.Message + " Inner Exception:" + (ex.InnerException != null ? ex.InnerException.Message : "") + "\n" + ex.StackTrace);
               
           }
            // Messages that were already passed to the base in the switch skip this call; every
            // other message, including one whose handler threw, reaches the base here.
            if(callBase)
                base.WndProc(ref m);
            
        }

        private int findStartOfLineIndex(int i, int currentLine)
        {
            return Win32API.getLineIndex(currentLine, this);
        }

        
        private int findEndOfLineIndex(int i, int currentLine)
        {
            // The length is looked up by character index rather than line number, and is added to
            // the line's starting index to give the end of the range.
            return findStartOfLineIndex(i, currentLine) + Win32API.getLineLength(i, this);
        }

        
        /// <summary>
        /// Gets or sets whether to show the standard Cut/Copy/Paste/Delete/Select All contextMenu.
        /// </summary>
        [Category("Behavior")]
        [Description("Whether to show the standard Cut/Copy/Paste/Delete/Select All context menu.")]
        public bool ShowCutCopyPasteContextMenu
        {
            get
            {
                return showCutCopyPasteContextMenu;
            }
            set
            {
                showCutCopyPasteContextMenu = value;
                // Turning this off leaves the generated menu in place; only the menu strip
                // property below clears its menu when set to false.
                if (showCutCopyPasteContextMenu)
                {
                    // Setting the property to true again always builds a new menu and replaces
                    // whatever ContextMenuDefault held, including a menu assigned from outside.
                    CutCopyPasteContextMenuMaker maker = new CutCopyPasteContextMenuMaker(this, false);
                    defaultContextMenu = maker.GetMenu();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu strip.
        /// </summary>
        [Category("Behavior")]
        [Description("Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu strip.")]
        public virtual bool ShowCutCopyPasteContextMenuStrip
        {
            get
            {
                return showCutCopyPasteContextMenuStrip;
            }
            set
            {
                showCutCopyPasteContextMenuStrip = value;
                if (showCutCopyPasteContextMenuStrip)
                {
                    CutCopyPasteContextMenuStripMaker maker = new CutCopyPasteContextMenuStripMaker(this, false);
                    defaultContextMenuStrip = maker.GetMenu();
                }
                else
                    defaultContextMenuStrip = null;
            }
        }

        private bool showCutCopyPasteContextMenu = false;

        private bool showCutCopyPasteContextMenuStrip = false;

        #region Implementation of IAYTTextBox

        /// <summary>
        /// Each interface event forwards add and remove to the control's own event, so handlers
        /// attached through IAYTTextBox receive the control itself as sender.
        /// </summary>
        event EventHandler IAYTTextBox.TextChanged
        {
            add
            {
                TextChanged += value;
            }
            remove
            {
                TextChanged -= value;
            }
        }

        event KeyEventHandler IAYTTextBox.KeyUp
        {
            add
            {
                KeyUp += value;
            }
            remove
            {
                KeyUp -= value;
            }
        }

        event KeyEventHandler IAYTTextBox.KeyDown
        {
            add
            {
                KeyDown += value;
            }
            remove
            {
                KeyDown -= value;
            }
        }

        event MouseEventHandler IAYTTextBox.MouseDown
        {
            add
            {
                MouseDown += value;
            }
            remove
            {
                MouseDown -= value;
            }
        }

        event EventHandler IAYTTextBox.Enter
        {
            add
            {
                Enter += value;
            }
            remove
            {
                Enter -= value;
            }
        }

        event EventHandler IAYTTextBox.Leave
        {
            add
            {
                Leave += value;
            }
            remove
            {
                Leave -= value;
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
                MouseWheel += value;
            }
            remove
            {
                MouseWheel -= value;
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

        bool IAYTTextBox.IsHandleCreated
        {
            get 
            {
                return this.IsHandleCreated;
            }
        }

        IAsyncResult IAYTTextBox.BeginInvoke(Delegate a)
        {
            return BeginInvoke(a);
        }

        int IAYTTextBox.SelectionStart
        {
            get { return this.SelectionStart; }
            set { this.SelectionStart = value; }
        }

        int IAYTTextBox.Width
        {
            get { return this.Width; }
            set { this.Width = value; }
        }

        int IAYTTextBox.Height
        {
            get { return this.Height; }
            set { this.Height = value; }
        }

        Size IAYTTextBox.ClientSize
        {
            get { return this.ClientSize; }
            set { this.ClientSize = value; }
        }

        void IAYTTextBox.SuspendLayout()
        {
            SuspendLayout();
        }

        bool IAYTTextBox.IsDisposed
        {
            get { return IsDisposed; }
        }


        #endregion
    }
}
