/*
 * Extends the Windows Forms rich text box so spell-checking code can watch and measure it through
 * IAYTTextBox. WndProc turns paint, background-erase, scroll and caret-scroll window messages into
 * .NET events. Character, line and position queries go to Win32API helpers, and
 * GetBaselineOffsetAtCharIndex combines them to measure the rendered height of the line holding a
 * character. Two context menus are tracked: the one the control shows, and a default menu. The
 * default is either copied from the first menu ever assigned or built by
 * CutCopyPasteContextMenuMaker. The explicit IAYTTextBox members at the end forward to the
 * inherited control members.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.RapidSpell.FrameWorkSpecific;


namespace Zallavio.RapidSpell
{

    [ToolboxItem(true)]
    [ToolboxBitmapAttribute(typeof(System.Drawing.Bitmap))]
    [DesignTimeVisibleAttribute(true)]
    public class AYTRichTextBox : RichTextBox, IAYTTextBox
    {
        /// <summary>
        /// Null until the first GetTBU call, then kept for the life of the control.
        /// </summary>
        private TextBoxUtilityAdapter tbu = null;

        /// <summary>
        /// Read only by the Text and TextLength getters below.
        /// </summary>
        private bool _UseUndoCompatibleTextAccess = false;
        [Category("Behavior"), Description("Please See Api Docs For This Property Before Setting It")]
        public bool UseUndoCompatibleTextAccess
        {
            get { return _UseUndoCompatibleTextAccess; }
            set { _UseUndoCompatibleTextAccess = value; }
        }
        /// <summary>
        /// Raised when EM_SCROLLCARET arrives, before the base control handles the message; its
        /// EventArgs is null.
        /// </summary>
        public event EventHandler ScrollCaret;
        /// <summary>
        /// Message and scroll request codes that WndProc compares against m.Msg and m.WParam.
        /// </summary>
        const int WM_PAINT = 0x000F;
        const int WM_ERASEBKGND = 0x0014;
        const int WM_HSCROLL = 0x0114;
        const int WM_VSCROLL = 0x0115;
        const int SB_LINEUP = 0;
        const int SB_LINELEFT = 0;
        const int SB_LINEDOWN = 1;
        const int SB_LINERIGHT = 1;
        const int SB_PAGEUP = 2;
        const int SB_PAGELEFT = 2;
        const int SB_PAGEDOWN = 3;
        const int SB_PAGERIGHT = 3;
        const int SB_THUMBPOSITION = 4;
        const int SB_THUMBTRACK = 5;
        const int SB_TOP = 6;
        const int SB_LEFT = 6;
        const int SB_BOTTOM = 7;
        const int SB_RIGHT = 7;
        const int SB_ENDSCROLL = 8;
        const int EM_SCROLLCARET = 0x00B7;
	const int  WM_SETREDRAW = 0x000B;
        /// <summary>
        /// Assigned a new Graphics in each GetBaselineOffsetAtCharIndex call and disposed at the
        /// end of that call, so it is not usable between calls.
        /// </summary>
        Graphics thisCanvas;

        [System.Runtime.InteropServices.DllImport("User32")]
        private static extern bool SendMessage(
           IntPtr hWnd, // handle to destination window 
           int msg, // message 
           int wParam, // first message parameter 
           int lParam // second message parameter 
           );

        /// <summary>
        /// The getter follows UseUndoCompatibleTextAccess; the setter always writes through the
        /// base control, whatever the flag says.
        /// </summary>
        public override string Text
        {
            get
            {
                if (this.UseUndoCompatibleTextAccess)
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
        /// Follows the same flag as Text, so the length and the text read under one setting come
        /// from the same source.
        /// </summary>
        public override int TextLength
        {
            get
            {
                if (this.UseUndoCompatibleTextAccess)
                    return Win32API.getTextLength(this, true);
                else
                    return base.TextLength;
            }
        }

        /// <summary>
        /// These three queries map between character index, line number and client-area point by
        /// passing this control to Win32API.
        /// </summary>
        public int GetLineFromCharIndex(int ind)
        {
            return Win32API.getLineFromCharIndex(ind, this);
        }

        public Point GetPosFromCharIndex(int ind)
        {
            return Win32API.getPosFromCharIndex(ind, this);
        }

        public int GetCharIndexFromPos(Point pos)
        {
            return Win32API.getCharIndexFromPos(pos, this);
        }

        /// <summary>
        /// Returns the same adapter on every call after the first, so all callers work with one
        /// instance.
        /// </summary>
        public TextBoxUtilityAdapter GetTBU()
        {
            if (tbu == null)
                tbu = new TextBoxUtilityAdapter(this);

            return tbu;
        }

        public int GetFirstVisibleCharIndex()
        {
            
            int line = Win32API.getFirstVisibleLine(this);
            

            return Win32API.getLineIndex(line, this);
        }

        /// <summary>
        /// Measures the height, in hundredths of an inch, of the line containing character i. The
        /// start comes from the line number, and the end is that start plus the length Win32API
        /// reports for the line holding i. The range goes to Win32API.doFormatRange with a
        /// rectangle as wide as the client area. The rectangle's height afterwards is the result.
        /// </summary>
        public int GetBaselineOffsetAtCharIndex(int i)
        {
             int line = this.GetLineFromCharIndex(i);
             // Start is derived from the line number alone. The bounds test below stops
             // Text[start] from throwing when start equals the text length.
             int start = findStartOfLineIndex(i, line);
             
             //start of line is always a newline, in which case we need the start to be the start of actual line text, otherwise character formatting will fail...
             if(start < this.Text.Length)
                 if(this.Text[start]=='\n')
                     start++;

             // End is recomputed from the unadjusted line start, so when a leading newline was
             // skipped the range is one character shorter than the reported line length.
             int end = findEndOfLineIndex(i, line);

             // The device context taken here must be released with ReleaseHdc before the Graphics
             // is disposed; the finally block keeps that order even if formatting throws.
             thisCanvas = Graphics.FromHwnd(this.Handle); 
             IntPtr thisHDC = thisCanvas.GetHdc();
             try
             {

             //start of character range
             CHARRANGE charRange;
             charRange.cpMin = start;
             charRange.cpMax = end;

             RECT thisRect;
             // The target rectangle starts at 0, is one unit tall before conversion to twips and
             // is as wide as the client area; its bottom minus top after doFormatRange is what is
             // returned.
             thisRect.top = Win32API.HundredthInchToTwips(0);
             thisRect.bottom = Win32API.HundredthInchToTwips(1);
             thisRect.left = Win32API.HundredthInchToTwips(0);
             thisRect.right = Win32API.HundredthInchToTwips(
                                this.ClientSize.Width);

             // The page rectangle uses exactly the same bounds as the target rectangle.
             RECT thisPageRect;
             thisPageRect.top = Win32API.HundredthInchToTwips(0);
             thisPageRect.bottom = Win32API.HundredthInchToTwips(1);
             thisPageRect.left = Win32API.HundredthInchToTwips(0);
             thisPageRect.right = Win32API.HundredthInchToTwips(
                        this.ClientSize.Width);
             FORMATRANGE fmtRange;
             fmtRange.chrg = charRange;
             // One handle serves as both the rendering device and the target device.
             fmtRange.hdc = thisHDC;
             fmtRange.hdcTarget = thisHDC;
             fmtRange.rc = thisRect;
             fmtRange.rcPage = thisPageRect;

             Win32API.doFormatRange(this,ref fmtRange);

             // The return sits inside try, so the finally still releases the handle and disposes
             // the Graphics after the twips are converted back.
             return Win32API.TwipsToHundredthInch(fmtRange.rc.bottom - fmtRange.rc.top);
             }
             finally
             {
             thisCanvas.ReleaseHdc(thisHDC);
             thisCanvas.Dispose();
             }
        }
        /// <summary>
        /// Scroll events fire before the base control handles the message, while paint and erase
        /// events fire after base painting so handlers can draw over the finished control.
        /// FormatChanged fires on a font change. All except FormatChanged pass null EventArgs.
        /// </summary>
        public event EventHandler VScrolled;
        public event EventHandler VScrollEnd;
        public event EventHandler HScrolled;
        public event EventHandler ControlPaint;
        public event EventHandler ControlBackgroundPaint;
        public event EventHandler FormatChanged;

        /// <summary>
        /// Links FontChanged to FormatChanged and Disposed to the cleanup below, and turns off
        /// double buffering and the opaque style.
        /// </summary>
        public AYTRichTextBox()
            : base()
        {
            this.Disposed += new EventHandler(OnDisposed);
            this.FontChanged += new EventHandler(OnFormatChanged);
            SetStyle(ControlStyles.DoubleBuffer, false);
            this.SetStyle(ControlStyles.Opaque,false);
        }
        /// <summary>
        /// Detaching with new delegates works because delegates to the same method on the same
        /// instance compare equal.
        /// </summary>
        private void OnDisposed(object s, EventArgs e)
        {
            this.FontChanged -= new EventHandler(OnFormatChanged);
            this.Disposed -= new EventHandler(OnDisposed);
        }
        /// <summary>
        /// Unlike the message events, this passes on the EventArgs received from FontChanged.
        /// </summary>
        private void OnFormatChanged(object sender, EventArgs evt)
        {
            if (FormatChanged != null)
                FormatChanged(this, evt);
        }

        /// <summary>
        /// Holds the copy of the first assigned context menu, the menu built when
        /// ShowCutCopyPasteContextMenu becomes true, or whatever is set through DefaultContextMenu;
        /// null until then.
        /// </summary>
        System.Windows.Forms.ContextMenu defaultContextMenu = null;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.ContextMenu DefaultContextMenu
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

        public override ContextMenu ContextMenu
        {
            get
            {
                // get existing menu.
                return base.ContextMenu;
            }
            // Only the first non-null menu assigned while no default exists is cloned item by item
            // into defaultContextMenu. Later assignments, and null, change only the shown menu.
            // The clones are new items, so later edits to the assigned menu's items leave the
            // default unchanged.
            set
            {
                // check if no other menu type set yet
                if (defaultContextMenu == null && value != null)
                {
                    // get aleady existing values
                    ContextMenu oldmenu = value;

                    // create new default menu
                    defaultContextMenu = new System.Windows.Forms.ContextMenu();

                    // copy entries from aleady existing menu to default storage.
                    for (int idx = 0; idx < oldmenu.MenuItems.Count; idx++)
                    {
                        defaultContextMenu.MenuItems.Add(oldmenu.MenuItems[idx].CloneMenu());
                    }
                }

                // store new menu.
                base.ContextMenu = value;
            }
        }

        /// <summary>
        /// Cases that call base.WndProc themselves clear doEndPaint so the message is not processed
        /// twice; EM_SCROLLCARET and all other messages reach the base call at the end. An
        /// exception inside the switch is written to the console and not rethrown.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            bool doEndPaint = true;
            {
                
                        try
                        {
                            switch (m.Msg)
                            {
                                case WM_PAINT:
                                    base.WndProc(ref m);
                                    if (ControlPaint != null)
                                        ControlPaint(this, null);

                                    doEndPaint = false;
                                    break;

                                case WM_ERASEBKGND:
                                    base.WndProc(ref m);
                                    if (ControlBackgroundPaint != null)
                                        ControlBackgroundPaint(this, null);
                                    doEndPaint = false;
                                    break;
                                case EM_SCROLLCARET:

                                    if (ScrollCaret != null)
                                        ScrollCaret(this, null);
                                    break;
                                //WM_VSCROLL is the 277
                                case WM_VSCROLL:

                                    //if we are at the bottom of the scroll
                                    if (m.WParam.Equals(new IntPtr(SB_ENDSCROLL)))
                                    {
                                        // The whole WParam is compared with SB_ENDSCROLL (8), so
                                        // only a WParam of exactly 8 raises VScrollEnd; every
                                        // other vertical scroll request raises VScrolled.
                                        if (VScrollEnd != null)
                                            VScrollEnd(this, null);
                                    }
                                    else if (VScrolled != null)
                                        VScrolled(this, null);

                                    base.WndProc(ref m);
                                    doEndPaint = false;


                                    break;

                                case WM_HSCROLL:

                                    if (HScrolled != null)
                                        HScrolled(this, null);
                                    base.WndProc(ref m);
                                    doEndPaint = false;
                                    break;
                            }
                        }
                        catch (System.Exception e)
                        {
                            System.Console.WriteLine("NullRef caused by:" + e.Source + ", " + e.Message + " Inner Exception:" + (e.InnerException != null ? e.InnerException.Message : "") + "\n" + e.StackTrace);
                        }
                    
            }

            // Hands EM_SCROLLCARET and every message not switched on above to the base control.
            if (doEndPaint)
                base.WndProc(ref m);
        }

        private int findStartOfLineIndex(int i, int currentLine)
        {
            return Win32API.getLineIndex(currentLine, this);
        }

        /// <summary>
        /// Line start plus the length Win32API reports for the line holding i; a line starting at
        /// 40 with length 12 ends at 52.
        /// </summary>
        private int findEndOfLineIndex(int i, int currentLine)
        {
            return findStartOfLineIndex(i, currentLine) +  Win32API.getLineLength(i, this);
        }

        private bool showCutCopyPasteContextMenu = false;

        [Category("Behavior"), Description("Whether to show the standard Cut/Copy/Paste/Delete/Select All context menu.")]
        public bool ShowCutCopyPasteContextMenu
        {
            get
            {
                return showCutCopyPasteContextMenu;
            }
            // Setting true replaces defaultContextMenu with a new menu without Undo. Setting false
            // leaves the existing default as it is. Neither value changes the menu the control
            // currently shows.
            set
            {
                showCutCopyPasteContextMenu = value;
                if (showCutCopyPasteContextMenu)
                {
                    CutCopyPasteContextMenuMaker maker = new CutCopyPasteContextMenuMaker(this, false);
                    this.defaultContextMenu = maker.GetMenu();
                }
            }
        }
        #region IAYTTextBox Members

        /// <summary>
        /// Each explicit IAYTTextBox member below forwards to the inherited control member of the
        /// same name.
        /// </summary>
        event EventHandler IAYTTextBox.TextChanged
        {
            add { this.TextChanged += value; }
            remove { this.TextChanged -= value; }
        }

        event KeyEventHandler IAYTTextBox.KeyUp
        {
            add { this.KeyUp += value; }
            remove { this.KeyUp -= value; }
        }

        event KeyEventHandler IAYTTextBox.KeyDown
        {
            add { this.KeyDown += value; }
            remove { this.KeyDown -= value; }
        }

        event MouseEventHandler IAYTTextBox.MouseDown
        {
            add { this.MouseDown += value; }
            remove { this.MouseDown -= value; }
        }

        event EventHandler IAYTTextBox.Enter
        {
            add { base.Enter += value; }
            remove { base.Enter -= value; }
        }

        event EventHandler IAYTTextBox.Leave
        {
            add { this.Leave += value; }
            remove { this.Leave -= value; }
        }

        event MouseEventHandler IAYTTextBox.MouseUp 
        {
            add { this.MouseUp += value; }
            remove { this.MouseUp -= value; }
        }


        event MouseEventHandler IAYTTextBox.MouseWheel
        {
            add { this.MouseWheel += value; }
            remove { this.MouseWheel -= value; }
        }

        event EventHandler IAYTTextBox.Resize
        {
            add { this.Resize += value; }
            remove { this.Resize -= value; }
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
            this.SuspendLayout();
        }
        bool IAYTTextBox.IsDisposed
        {
            get { return this.IsDisposed; }
        }
        #endregion
    }

}
