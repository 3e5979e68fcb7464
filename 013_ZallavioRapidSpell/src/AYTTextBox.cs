using Zallavio.RapidSpell.FrameWorkSpecific;
using Zallavio.RapidSpell.Design;
using Zallavio.RapidSpell;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Zallavio.RapidSpell
{
    [
    ToolboxBitmapAttribute(typeof(System.Drawing.Bitmap)),
    ToolboxItem(true),
    DesignTimeVisible(true)
    ]
    public class AYTTextBox : System.Windows.Forms.TextBox, IAYTTextBox

    {
        /// <summary>
        /// Win32 message numbers written in decimal; WndProc matches m.Msg against them.
        /// </summary>
        private const int WM_PASTE = 770;
        private const int WM_PAINT = 15;
        private const int WM_ERASEBKGND = 20;
        private const int WM_HSCROLL = 276;
        private const int WM_VSCROLL = 277;
        /// <summary>
        /// Scroll-bar codes carried in the low word of a scroll message's WParam. Vertical and
        /// horizontal names share values because both bars use the same code set.
        /// </summary>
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

        /// <summary>
        /// Subtracted from Font.Height in GetBaselineOffsetAtCharIndex. It defaults to zero, so the
        /// reported baseline offset equals the font height until this is set.
        /// </summary>
        private int underlineYOffset;

        /// <summary>
        /// Created lazily by GetTBU and replaced once it reports IsFinished.
        /// </summary>
        private TextBoxUtilityAdapter tbu;

        private bool _getFocusOnCM;

        private ContextMenuStrip defaultContextMenuStrip;

        private const int WM_SETREDRAW = 11;

        private bool showCutCopyPasteContextMenu;

        [DllImport("User32", EntryPoint = "SendMessage")]
        private static extern bool SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// Gets or sets whether to get focus when the user activates the context menu.
        /// </summary>
        [Description("Whether to get focus when the user activates the context menu."),Category("Behavior")]
        public virtual bool GetFocusOnContextMenu
        {
            get { return this._getFocusOnCM; }
            set {this._getFocusOnCM = value;}
        }



        #region Events

        /// <summary>
        /// Fired when the cursor moves (including when a selection is created or dismissed)
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Fires when the textbox is asked to scroll the caret into view
        /// </summary>
        public event EventHandler ScrollCaret;

        /// <summary>
        /// Fires when the user is about to paste data from the clipboard
        /// </summary>
        public event EventHandler Pasting;

        #endregion

        #region Methods

        /// <summary>
        /// Returns the position of the indexed char, relative to the control
        /// </summary>
        /// <param name="ind">The indexed char</param>
        /// <returns>The position</returns>
        public Point GetPosFromCharIndex(int ind)
        {
            return Win32API.getPosFromCharIndex(ind,(IAYTTextBox)this);
        }

        /// <summary>
        /// Maps coordinates within the control to the index of the character at that point
        /// </summary>
        /// <param name="pos">the coordinates</param>
        /// <returns>the corresponding character index</returns>
        public int GetCharIndexFromPos(Point pos)
        {
            return Win32API.getCharIndexFromPos(pos,this);
        }


        /// <summary>
        /// Returns the baseline offset at the char index passed in.
        /// The baseline offset is how far down the baseline of the text is from the top of the textbox's font's height
        /// </summary>
        /// <param name="i">The character index</param>
        /// <returns>The baseline offset</returns>
        public int GetBaselineOffsetAtCharIndex(int i)
        {
            // The result is the same for every character index. Example: a font height of 16 with
            // UnderlineYOffset 3 gives 13, and raising the offset moves the reported baseline up.
            return this.Font.Height - this.UnderlineYOffset;
        }

        /// <summary>
        /// Controls the position of the underline relative to the baseline
        /// </summary>
        [Description("Controls the position of the underline relative to the baseline"),Category("Appearance")]
        public int UnderlineYOffset
        {
            get { return this.underlineYOffset; }
            // There is no range check. A negative value pushes the offset past the font height;
            // with height 16 and offset -2 the result is 18.
            set { this.underlineYOffset = value; }
        }

        /// <summary>
        /// Returns the char index of the first visible character in the textbox, based on the scroll position
        /// </summary>
        /// <returns>A char index</returns>
        public int GetFirstVisibleCharIndex()
        {
            // Converts the topmost visible line number into the character index where that line
            // starts.
            return Win32API.getLineIndex(Win32API.getFirstVisibleLine(this),this);
        }


        /// <summary>
        /// Gets the textbox utility adapter, which provides a way to interact with the textbox
        /// </summary>
        /// <returns></returns>
        public TextBoxUtilityAdapter GetTBU()
        {            
            // One adapter is reused until it reports IsFinished, then a fresh one is built, so a
            // finished adapter is never handed out again.
            if (this.tbu == null || this.tbu.IsFinished)
                this.tbu = new TextBoxUtilityAdapter((IAYTTextBox)this);
            return this.tbu;
        }

        /// <summary>
        /// Gets or sets the start of the current text selection, in characters.
        /// </summary>
        /// <returns>
        /// The 0-based index of the first character in the selection. If nothing is selected this is the location of the text cursor in the control.
        /// </returns>
        /// <PermissionSet><IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1"
        ///   Flags="UnmanagedCode" /><IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" PathDiscovery="*AllFiles*" /></PermissionSet>
        public new int SelectionStart {
            get
            {
                return base.SelectionStart;
            }
            set
            {
                // SelectionChanged is raised only after the base has moved the caret, so handlers
                // read the new position. This property hides the base one with new, so setting
                // SelectionStart through a TextBox or TextBoxBase reference does not raise the
                // event.
                base.SelectionStart = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, null);
            }
        }

        /// <summary>
        /// Gets or sets the number of characters selected in the text box.
        /// </summary>
        /// <returns>
        /// The number of characters selected in the text box.
        /// </returns>
        /// <exception cref="T:System.ArgumentException">The assigned value is less than zero. </exception>
        /// <PermissionSet><IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1"
        ///   Flags="UnmanagedCode" /><IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" PathDiscovery="*AllFiles*" /></PermissionSet>
        public override int SelectionLength {
            get
            {
                return base.SelectionLength;
            }
            set
            {
                // Raised after the base update, as in SelectionStart. This member is an override,
                // so the event fires whatever reference type is used.
                base.SelectionLength = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, null);
            }
        }


        /// <summary>
        /// Scrolls the contents of the text box to the current caret position.
        /// </summary>
        public new void ScrollToCaret()
        {
            // Also hidden with new, so only calls through an AYTTextBox reference raise VScrolled
            // here. It is raised after the base scroll, so handlers see the new position.
            base.ScrollToCaret();
            if (VScrolled != null)
                VScrolled(this, null);
        }

        /// <summary>
        /// Fired when the textbox scrolls vertically
        /// </summary>
        public event EventHandler VScrolled;

        /// <summary>
        /// Fired when the textbox stops scrolling vertically
        /// </summary>
        public event EventHandler VScrollEnd;

        /// <summary>
        /// Fired when the textbox scrolls horizontally
        /// </summary>
        public event EventHandler HScrolled;

        /// <summary>
        /// Fired after the control has painted
        /// </summary>
        public event EventHandler ControlPaint;

        /// <summary>
        /// Fired when the control background is erased
        /// </summary>
        public event EventHandler ControlBackgroundPaint;

        /// <summary>
        /// Fired when the font changes
        /// </summary>
        public event EventHandler FormatChanged;
        
        #endregion

        #region Implementation

        /// <summary>
        /// Constructor
        /// </summary>
        public AYTTextBox()
        {
            //attach events for interactive spell checking
            this.Disposed += new EventHandler(this.OnDisposed);           
            // FontChanged is republished as FormatChanged. OnDisposed removes this subscription
            // and its own.
            this.FontChanged += new EventHandler(this.OnFormatChanged);            
            // Lets a menu-button press take focus when GetFocusOnContextMenu is set.
            this.MouseDown += new MouseEventHandler(this.OnMouseDown);            
        }
       
        void OnDisposed(object s, EventArgs e)
        {
            //remove from initial event attachment
            this.FontChanged -= new System.EventHandler(this.OnFormatChanged);
            this.Disposed -= new System.EventHandler(this.OnDisposed);                        
        }

      
        void OnFormatChanged(object sender, EventArgs evt)
        {
            if (this.FormatChanged != null)
                this.FormatChanged(this,null);
        }



        /// <summary>
        /// Starts true, but the menu is only built when the setter runs, so ContextMenuStripDefault
        /// stays null until ShowCutCopyPasteContextMenuStrip is assigned.
        /// </summary>
        private bool showCutCopyPasteContextMenuStrip = true;


        /// <summary>
        /// The context menu strip that will be shown when the right click is not on a misspelled word.
        /// </summary>
        [Description("The context menu strip that will be shown when the right click is not on a misspelled word."), Category("Behavior"),
         NotifyParentProperty(true), RefreshProperties(RefreshProperties.All)]
        public ContextMenuStrip ContextMenuStripDefault
        {            
            get { return this.defaultContextMenuStrip; }
            set { this.defaultContextMenuStrip = value; }
        }

        /// <summary>
        /// Overrides the standard .Net ContextMenuStrip which is only shown when the user right clicks over some text (not a misspelled word)        
        /// </summary>
        [Browsable(true)]
        public override System.Windows.Forms.ContextMenuStrip ContextMenuStrip
        {            
            get { return base.ContextMenuStrip; }
            set { base.ContextMenuStrip = value; }
        }

        /// <summary>
        /// Overrides windows procedures to return paint and caret scrolling events, for use by the interactive spell checker.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // opt decides whether the base handler runs after the switch. Cases that already
            // called base.WndProc clear it so the message is not handled twice.
            bool opt = true;
            switch (m.Msg)
            {
                case EM_SCROLLCARET:
                    // Raised before the base handles the message, so handlers run before the caret
                    // has been scrolled into view.
                    if (this.ScrollCaret != null)
                        this.ScrollCaret(this, null);
                    break;

                case WM_VSCROLL:
                    // Matches only when the whole WParam equals SB_ENDSCROLL. End-of-scroll raises
                    // VScrollEnd instead of VScrolled, but only when VScrollEnd has subscribers;
                    // otherwise it falls through and raises VScrolled like any other scroll code.
                    if (this.VScrollEnd != null)
                        if (m.WParam.Equals(new IntPtr(SB_ENDSCROLL)))
                        {
                            this.VScrollEnd(this, null);
                            break;
                        }
                    // Raised before the base scrolls, so any scroll position read inside handlers
                    // is still the old one.
                    if (this.VScrolled != null)
                        this.VScrolled(this, null);
                    break;

                case WM_HSCROLL:
                    // As with VScrolled, handlers run before the base applies the horizontal
                    // scroll.
                    if (this.HScrolled != null)
                        this.HScrolled(this, null);
                    break;

                case WM_PAINT:
                    // The base paints the text first, so anything ControlPaint handlers draw lands
                    // on top of it.
                    base.WndProc(ref m);
                    if (this.ControlPaint != null)
                        this.ControlPaint(this, null);
                    opt = false;
                    break;

                case WM_ERASEBKGND:
                    base.WndProc(ref m);//do first to make it automatically draw child controls
                    if (this.ControlBackgroundPaint != null)
                        this.ControlBackgroundPaint(this, null);
                    opt = false;
                    break;

                case WM_PASTE:
                    // Raised before the base inserts the clipboard text, so handlers see the text
                    // box as it was before the paste.
                    if (this.Pasting != null)
                        this.Pasting(this, EventArgs.Empty);
                    opt = true;
                    //don't return so the base wndproc is called!
                    break;
            }
            if (opt)
                base.WndProc(ref m);
        }





        
        private int findStartOfLineIndex(int i,int currentLine)
        {
            return Win32API.getLineIndex(currentLine,this);
        }

        private int findEndOfLineIndex(int i,int currentLine)
        {
            // The line's start index plus its length gives the index just past its last character.
            // For example, a line starting at 40 with 12 characters ends at 52. The length lookup
            // is given the character index i; the start lookup is given the line number.
            int le = Win32API.getLineLength(i,this);//find length of current line
            int lineIndex = Win32API.getLineIndex(currentLine,this);//find start index of current line          
            return lineIndex + le;
        }




        /// <summary>
        /// Show/hide undo, cut, copy, paste and delete in the built-in cut/copy/paste context menu strip.
        /// </summary>
        [Description("Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu."), Category("Behavior")]
        public virtual bool ShowCutCopyPasteContextMenu
        {
            get { return this.showCutCopyPasteContextMenu; }
            set {
                this.showCutCopyPasteContextMenu = value;
            }            
        }


        /// <summary>
        /// Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu strip.
        /// </summary>
        [Description("Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu strip."), Category("Behavior")]
        public virtual bool ShowCutCopyPasteContextMenuStrip
        {
            get { return this.showCutCopyPasteContextMenuStrip; }
            set
            {
                this.showCutCopyPasteContextMenuStrip = value;
                if (this.showCutCopyPasteContextMenuStrip)//setting CutCopyPasteContextMenuStrip on will replace whatever custom context menu strip they may have set
                {
                    // A new menu, with Undo, is built on every true assignment. Assigning false
                    // leaves the current ContextMenuStripDefault as it is.
                    CutCopyPasteContextMenuStripMaker contextMenu = new CutCopyPasteContextMenuStripMaker(this,true);
                    this.ContextMenuStripDefault = contextMenu.GetMenu();
                }
            }
        }

        void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Bitmask test: a press counts when it includes the menu button, even when combined
            // with other buttons.
            if ((e.Button & TextBoxUtilityAdapter.MenuMouseButton) != 0)
                if (this._getFocusOnCM)
                    this.Focus();
        }

        /// <summary>
        /// The explicit interface members below forward to the base control, so the checker reaches
        /// them through IAYTTextBox.
        /// </summary>
        Control IAYTTextBox.Parent
        {
            get { return base.Parent; }
        }

        #endregion

        #region Added in to make it abide by generic AYTTextBox interface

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

        /// <summary>
        /// Each accessor hands the handler straight to the base event, so removing a handler
        /// through the interface detaches the one added through it.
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

        bool IAYTTextBox.IsHandleCreated
        {
            get
            {
                return base.IsHandleCreated;
            }
        }

        IAsyncResult IAYTTextBox.BeginInvoke(Delegate d)
        {
            return base.BeginInvoke(d);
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

        Size IAYTTextBox.ClientSize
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
                return base.IsDisposed;
            }
        }



        #endregion
    }
}
