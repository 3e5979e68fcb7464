/*
 * Extends the Windows Forms plain text box with the same IAYTTextBox surface as the rich text
 * variant. WndProc turns paint, erase, scroll and caret-scroll messages into .NET events, and the
 * selection setters raise SelectionChanged. Index, line and position queries go to Win32API
 * helpers, while the baseline offset is just the font height. Context menus are handled as in the
 * rich text box, except that the built menu includes Undo and DefaultContextMenu cannot be set
 * from outside.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Zallavio.RapidSpell.FrameWorkSpecific;
using System.Drawing;

namespace Zallavio.RapidSpell
{
    [ToolboxItem(true)]
    [ToolboxBitmapAttribute(typeof(System.Drawing.Bitmap))]
    [DesignTimeVisibleAttribute(true)]
    public class AYTTextBox : TextBox, IAYTTextBox
    {
        /// <summary>
        /// Message and scroll request codes compared against m.Msg and m.WParam in WndProc.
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
        const int WM_SETREDRAW = 0x000B;

        [System.Runtime.InteropServices.DllImport("User32")]
        private static extern bool SendMessage(
           IntPtr hWnd, // handle to destination window 
           int msg, // message 
           int wParam, // first message parameter 
           int lParam // second message parameter 
           );
        /// <summary>
        /// Raised with null EventArgs only from the SelectionStart and SelectionLength setters, so
        /// selection changes made by the user with mouse or keyboard do not raise it.
        /// </summary>
        public event EventHandler SelectionChanged;
        /// <summary>
        /// Raised when EM_SCROLLCARET arrives, before the base text box handles it.
        /// </summary>
        public event EventHandler ScrollCaret;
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
        /// Returns the font's line height for every i without looking at the text; for a font 13
        /// pixels high, every index gives 13.
        /// </summary>
        public int GetBaselineOffsetAtCharIndex(int i)
        {
            return this.Font.Height;
        }

        /// <summary>
        /// Converts the first visible line number into the index of its first character.
        /// </summary>
        public int GetFirstVisibleCharIndex()
        {
           
            int line = Win32API.getFirstVisibleLine(this);
           

            return Win32API.getLineIndex(line, this);
        }

        /// <summary>
        /// Created on the first GetTBU call and reused afterwards, so all callers share one
        /// adapter.
        /// </summary>
        TextBoxUtilityAdapter tbu = null;
        public TextBoxUtilityAdapter GetTBU()
        {
            if (tbu == null)
                tbu = new TextBoxUtilityAdapter(this);

            return tbu;
        }
        /// <summary>
        /// Hides rather than overrides the base property, so SelectionChanged fires only when the
        /// property is set through this class; a TextBox or TextBoxBase reference runs the base
        /// setter and raises nothing.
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
        /// An override, so the event fires whatever reference type the caller holds, even when the
        /// length does not change.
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
        /// <summary>
        /// Scroll events fire before the base text box handles the message, while paint and erase
        /// events fire after base painting. FormatChanged fires on a font change. All pass null
        /// EventArgs.
        /// </summary>
        public event EventHandler VScrolled;
        public event EventHandler VScrollEnd;
        public event EventHandler HScrolled;
        public event EventHandler ControlPaint;
        public event EventHandler ControlBackgroundPaint;
        public event EventHandler FormatChanged;

        /// <summary>
        /// Links FontChanged to FormatChanged and arranges for both handlers to be detached on
        /// disposal.
        /// </summary>
        public AYTTextBox()
            : base()
        {
            this.Disposed += new EventHandler(OnDisposed);
            this.FontChanged += new EventHandler(OnFormatChanged);
        }
        private void OnDisposed(object s, EventArgs e)
        {
            this.FontChanged -= new EventHandler(OnFormatChanged);
            this.Disposed -= new EventHandler(OnDisposed);
        }
        /// <summary>
        /// The EventArgs from FontChanged is dropped and null is passed instead.
        /// </summary>
        private void OnFormatChanged(object sender, EventArgs evt)
        {
            if (FormatChanged != null)
                FormatChanged(this, null);
        }
        /// <summary>
        /// Holds the copy of the first assigned menu or the Undo/Cut/Copy/Paste menu built when
        /// ShowCutCopyPasteContextMenu becomes true; read-only from outside.
        /// </summary>
        System.Windows.Forms.ContextMenu defaultContextMenu = null;

        public System.Windows.Forms.ContextMenu DefaultContextMenu
        {
            get
            {
                return defaultContextMenu;
            }
        }

        public override ContextMenu ContextMenu
        {
            get
            {
                // get existing menu.
                return base.ContextMenu;
            }
            // Only the first non-null menu is copied into defaultContextMenu; once a default
            // exists, assignments change only the displayed menu.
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
        /// Paint and erase go to the base first and then to their event, with doEndPaint cleared so
        /// they are not processed twice. Scroll and caret-scroll cases only raise their events and
        /// leave doEndPaint set, so the base handles them afterwards. Nothing is caught here, so an
        /// exception from a handler reaches the caller.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            bool doEndPaint = true;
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
                        // A WParam equal to SB_ENDSCROLL (8) raises VScrollEnd; every other value
                        // raises VScrolled.
                        if (VScrollEnd != null)
                            VScrollEnd(this, null);
                    }
                    else if (VScrolled != null)
                        VScrolled(this, null);

                    break;

                case WM_HSCROLL:

                    if (HScrolled != null)
                        HScrolled(this, null);
                    break;
            }
            
            // Passes every message not already handed to the base above, including the scroll
            // ones.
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
            return findStartOfLineIndex(i, currentLine) + Win32API.getLineLength(i, this);
        }

        private bool showCutCopyPasteContextMenu = false;

        [Category("Behavior"), Description("Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu.")]
        public virtual bool ShowCutCopyPasteContextMenu
        {
            get
            {
                return showCutCopyPasteContextMenu;
            }
            // Setting true builds a fresh menu that includes Undo and stores it as
            // defaultContextMenu; false keeps the old default. Being virtual, subclasses can
            // replace this.
            set
            {
                showCutCopyPasteContextMenu = value;
                if (showCutCopyPasteContextMenu)
                {
                    CutCopyPasteContextMenuMaker maker = new CutCopyPasteContextMenuMaker(this, true);
                    this.defaultContextMenu = maker.GetMenu();
                }
            }
        }
        #region IAYTTextBox Members

        /// <summary>
        /// Each explicit member forwards to the inherited member of the same name; SelectionStart
        /// is served by the public property above.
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
