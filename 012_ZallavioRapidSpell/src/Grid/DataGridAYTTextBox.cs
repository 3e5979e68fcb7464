/*
 * Wraps the legacy DataGrid cell text box so an as-you-type spell checker can watch it and draw
 * over it through IAYTTextBox. WndProc turns paint, background erase, caret scroll and scroll
 * messages into events. The paint events are raised only after the base control has drawn, so a
 * listener can draw underlines on top. Selection setters raise SelectionChanged, and font changes
 * raise FormatChanged. Position and line queries go through FrameWorkSpecific.Win32API, and GetTBU
 * hands out a TextBoxUtilityAdapter bound to this box, building a new one once the previous one
 * reports it is finished.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Zallavio.RapidSpell;



using Zallavio.RapidSpell.Grid; 

namespace Zallavio.RapidSpell.Grid 
{
	/// <summary>
	/// Summary description for DataGridAYTTextBox.
	/// </summary>
	[DesignTimeVisible(true)]
	[ToolboxItem(false)]
	[ToolboxBitmap(typeof(Bitmap))]
	public class DataGridAYTTextBox : DataGridTextBox, IAYTTextBox
	{
		#region Constants

		/// <summary>
		/// Win32 message identifiers matched in WndProc, plus the scroll request codes carried in
		/// WParam. Pairs such as LINEUP and LINELEFT share a value because the message, WM_VSCROLL
		/// or WM_HSCROLL, decides the direction.
		/// </summary>
		private const int WM_PAINT				= 0x000F;
		private const int WM_ERASEBKGND			= 0x0014;
		private const int WM_HSCROLL			= 0x0114;
		private const int WM_VSCROLL			= 0x0115;
		private const int SB_LINEUP				= 0;
		private const int SB_LINELEFT			= 0;
		private const int SB_LINEDOWN			= 1;
		private const int SB_LINERIGHT			= 1;
		private const int SB_PAGEUP				= 2;
		private const int SB_PAGELEFT			= 2;
		private const int SB_PAGEDOWN			= 3;
		private const int SB_PAGERIGHT			= 3;
		private const int SB_THUMBPOSITION		= 4;
		private const int SB_THUMBTRACK			= 5;
		private const int SB_TOP				= 6;
		private const int SB_LEFT				= 6;
		private const int SB_BOTTOM				= 7;
		private const int SB_RIGHT				= 7;
		private const int SB_ENDSCROLL			= 8;
		private const int EM_SCROLLCARET		= 0x00B7;
		private const int WM_SETREDRAW			= 0x000B;

		#endregion

		#region Member Variables

		/// <summary>
		/// Backing delegates for the custom events below. Each stays null until a handler is added,
		/// so every raise site checks for null first. Each is raised with null EventArgs, so
		/// handlers must not read their second argument.
		/// </summary>
		private EventHandler SelectionChangedEvent;
		private EventHandler ScrollCaretEvent;
		private EventHandler VScrolledEvent;
		private EventHandler VScrollEndEvent;
		private EventHandler HScrolledEvent;
		private EventHandler ControlPaintEvent;
		private EventHandler ControlBackgroundPaintEvent;
		private EventHandler FormatChangedEvent;
		/// <summary>
		/// Pixels subtracted from the font height in GetBaselineOffsetAtCharIndex; the default is
		/// 1.
		/// </summary>
		private int underlineYOffset = 1;
		/// <summary>
		/// Adapter cached by GetTBU; it is null until the first request.
		/// </summary>
		TextBoxUtilityAdapter tbu = null;
		/// <summary>
		/// Menu for right clicks that are not on a misspelled word. Setting
		/// ShowCutCopyPasteContextMenu to true overwrites it.
		/// </summary>
		private ContextMenu defaultContextMenu = null;
		private ContextMenuStrip defaultContextMenuStrip = null;

		#endregion

		#region Public Events

		public event EventHandler SelectionChanged 
		{
			add {SelectionChangedEvent += value;}
			remove {SelectionChangedEvent -= value;}
		}

		public event EventHandler ScrollCaret 
		{
			add {ScrollCaretEvent += value;}
			remove {ScrollCaretEvent -= value;}
		}
        #endregion

        #region Public Properties

        [Category("Appearance")]
        [Description("Controls the position of the underline relative to the baseline")]
        public int UnderlineYOffset
        {
            get { return underlineYOffset; }
            set { underlineYOffset = value; }
        }

		#endregion

		#region Public Methods & DllImports

		[System.Runtime.InteropServices.DllImport("User32")]
		private static extern bool SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        public int GetLineFromCharIndex(int ind)
        {
            return FrameWorkSpecific.Win32API.getLineFromCharIndex(ind, this);
        }

        public Point GetPosFromCharIndex(int ind)
        {
            // For the index just past the last character, the Win32 position is moved right by
            // half the font height; with a 16 px font, X grows by 8. Every other index returns the
            // Win32 position unchanged.
            if (ind == TextLength)
            {
                Point toReturn = FrameWorkSpecific.Win32API.getPosFromCharIndex(ind, (IAYTTextBox)this);
                toReturn.X += Font.Height / 2;
                return toReturn;
            }
            else return FrameWorkSpecific.Win32API.getPosFromCharIndex(ind, (IAYTTextBox)this);
        }

        public int GetCharIndexFromPos(Point pos)
        {
            return FrameWorkSpecific.Win32API.getCharIndexFromPos(pos, this);
        }

        /// <summary>
        /// The index is ignored, so every character gets the same offset. With Font.Height 13 and
        /// UnderlineYOffset 1, the result is 12.
        /// </summary>
        public int GetBaselineOffsetAtCharIndex(int i)
        {
            return Font.Height - UnderlineYOffset;
        }

        public int GetFirstVisibleCharIndex()
        {
            // Finds the first visible line, then converts it to the index of that line's first
            // character.
            int firstLine = FrameWorkSpecific.Win32API.getFirstVisibleLine(this);
            return FrameWorkSpecific.Win32API.getLineIndex(firstLine, this);
        }

		public TextBoxUtilityAdapter GetTBU()
		{
            // Reuses the cached adapter until it reports IsFinished, then builds a fresh one for
            // this box, so callers never receive a finished adapter.
            if (tbu == null || tbu.IsFinished)
                tbu = new TextBoxUtilityAdapter((IAYTTextBox)this);
            
			return tbu;
		}
        #endregion

        #region TextBase

        /// <summary>
		/// Gets or sets a value indicating the position in the text where
		/// selected text should start.
		/// </summary>
		/// <value>A value indicating the position in the text where
		/// selected text should start.</value>
		/// <remarks>
		/// If no text is selected, this property indicates the insertion
		/// point in the text. If text is selected, this property indicates
		/// the absolute start position of the selected text.
		/// </remarks>
		public new int SelectionStart 
        {
			get { return base.SelectionStart; }
			// Declared with new rather than override, so SelectionChanged fires only when this
			// setter is reached through a DataGridAYTTextBox reference. Assignments made through a
			// TextBoxBase or Control reference skip it. The event is raised after the base has
			// moved the selection.
			set 
            {
				base.SelectionStart = value;

				if (SelectionChangedEvent != null)
					SelectionChangedEvent(this, null);
			}
		}

		/// <summary>
		/// Gets or sets the length, in characters, of the current selection in
		/// the text box.
		/// </summary>		
		/// <value>The length, in characters, of the selected text.</value>
		/// <remarks>
		/// If no text is selected, this property indicates the number of
		/// characters after the insertion point.
		/// </remarks>
		public override int SelectionLength 
        {
			get { return base.SelectionLength; }
			// Because this property is an override, the event fires whatever reference type is
			// used to set the length.
			set 
            {
				base.SelectionLength = value;

				if (SelectionChangedEvent != null)
					SelectionChangedEvent(this, null);		
			}
		}

		/// <summary>
		/// Gets or sets the currently selected text in the control.
		/// </summary>
		/// <value>The currently selected text.</value>
		/// <remarks>
		/// If no text is selected, this property indicates text to insert in
		/// the control.
		/// </remarks>
		public override string SelectedText 
        {
			get { return base.SelectedText; }
			set 
            {
				// Replacing the selection changes the text. The column's Commit writes back only
				// while IsInEditOrNavigateMode is false, so that property must be cleared here.
				base.SelectedText = value;

				// Indicate that we're now back in edit mode
				IsInEditOrNavigateMode = false;
			}
		}
        #endregion

        #region Public Events
		public event EventHandler VScrolled 
		{
			add {VScrolledEvent += value;}
			remove {VScrolledEvent -= value;}
		}

		public event EventHandler VScrollEnd 
		{
			add {VScrollEndEvent += value;}
			remove {VScrollEndEvent -= value;}
		}

		public event EventHandler HScrolled 
		{
			add {HScrolledEvent += value;}
			remove {HScrolledEvent -= value;}
		}

		public event EventHandler ControlPaint 
		{
			add {ControlPaintEvent += value;}
			remove {ControlPaintEvent -= value;}
		}

		public event EventHandler ControlBackgroundPaint 
		{
			add {ControlBackgroundPaintEvent += value;}
			remove {ControlBackgroundPaintEvent -= value;}
		}

		public event EventHandler FormatChanged 
		{
			add {FormatChangedEvent += value;}
			remove {FormatChangedEvent -= value;}
		}
	
		#endregion

		#region Public Methods

		public DataGridAYTTextBox() : base()
		{
			// Attach to Disposed event to unhook from FontChange event
			Disposed += new EventHandler(OnDisposed);

			// Font changes are re-raised as FormatChanged through OnFormatChanged.
			FontChanged += new EventHandler(OnFormatChanged);
		}

		#endregion
		
		#region Private Methods

		/// <summary>
		/// Removing a new EventHandler instance works because delegate equality compares target and
		/// method, so this detaches the handlers added in the constructor.
		/// </summary>
		private void OnDisposed(object s, EventArgs e)
		{
			// Unhook FontChanged event
			FontChanged -= new EventHandler(OnFormatChanged);

			// Unhook from the Dispose event
			Disposed -= new EventHandler(OnDisposed);
		}

		private void OnFormatChanged(object sender, EventArgs evt)
		{
			if (FormatChangedEvent != null)
				FormatChangedEvent(this, null);
		}
		#endregion

		#region Context Menus

		[NotifyParentProperty(true)]
		[Description("The context menu that will be shown when the right click is not on a misspelled word.")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Behavior")]
		public virtual ContextMenu ContextMenuDefault
		{
			get { return defaultContextMenu; }
			set { defaultContextMenu = value; }
		}

		/// <summary>
		/// Obsolete alias that reads and writes ContextMenuDefault. It is hidden from the designer
		/// and not serialized, so only ContextMenuDefault is persisted.
		/// </summary>
		[Browsable(false)]
		[Obsolete("Use ContextMenuDefault instead.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ContextMenu DefaultContextMenu
		{
			get { return ContextMenuDefault; }
			set { ContextMenuDefault = value; }
		}

		[Category("Behavior")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The context menu strip that will be shown when the right click is not on a misspelled word.")]
		public ContextMenuStrip ContextMenuStripDefault
		{
			get { return defaultContextMenuStrip; }
			set { defaultContextMenuStrip = value; }
		}

		/// <summary>
		/// Plain pass-through to the base property.
		/// </summary>
		public override ContextMenuStrip ContextMenuStrip
		{
			get { return base.ContextMenuStrip; }
			set { base.ContextMenuStrip = value; }
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Paint and erase messages run the base handler first and then raise their event, so a
		/// listener's drawing lands on top. Caret-scroll and scroll messages instead raise their
		/// events before the base handler processes the message.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// Indicates whether to call the overridden WndProc method or not
			bool noBaseWndProc = true;

			// Process the incoming Windows messages
			switch (m.Msg)
			{
				case WM_PAINT :
				{

					// Call the base WndProc to repaint the control
					base.WndProc(ref m);

					// Fire event so that listener can paint over the decorations
					if (ControlPaintEvent != null)
						ControlPaintEvent(this, null);

					// Do not call overridden WndProc
					noBaseWndProc = false;
					break;
				}
				case WM_ERASEBKGND :
				{
					// Call the base WndProc to repaint the control
					base.WndProc(ref m);

					// Fire event so that listener can paint over the background
					if (ControlBackgroundPaintEvent != null)
						ControlBackgroundPaintEvent(this, null);
                    
					// Do not call overridden WndProc
					noBaseWndProc = false;
					break;
				}

				case EM_SCROLLCARET :
				{
					if (ScrollCaretEvent != null)
						ScrollCaretEvent(this, null);

					break;
				}
				case WM_VSCROLL:
				{
					// TBU doesn't need to handle the SB_ENDSCROLL message - only handles
					// other scroll messages
					if (VScrolledEvent != null && m.WParam.Equals(new IntPtr(SB_ENDSCROLL)))
					{
						if (VScrollEndEvent != null)
							VScrollEndEvent(this, null);
					}
					else if (VScrolledEvent != null)
						VScrolledEvent(this, null);

					break;
				}


				case WM_HSCROLL:
				{
					if (HScrolledEvent != null)
						HScrolledEvent(this, null);

					break;
				}
			}

			if (noBaseWndProc)
			{
				// Call overridden WndProc
				base.WndProc(ref m);
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// The character index is not used; the result depends on currentLine alone.
		/// </summary>
		private int findStartOfLineIndex(int i, int currentLine)
		{
            return FrameWorkSpecific.Win32API.getLineIndex(currentLine, this);
		}

		private int findEndOfLineIndex(int i, int currentLine)
		{
			// Adds the length that getLineLength reports for index i to the start of currentLine.
			// For a line starting at 20 with length 7, the result is 27, one past its last
			// character.
			return findStartOfLineIndex(i, currentLine) +
				   FrameWorkSpecific.Win32API.getLineLength(i, this);
		}
		#endregion

        #region CutCopyPaste Context Menu

        private bool showCutCopyPasteContextMenu = false;
        [Category("Behavior")]
        [Description("Whether to show the standard Undo/Cut/Copy/Paste/Delete/Select All context menu.")]
        public virtual bool ShowCutCopyPasteContextMenu
        {
            get { return showCutCopyPasteContextMenu; }
            set
            {
                showCutCopyPasteContextMenu = value;
                // Only a true value builds a new menu and overwrites defaultContextMenu, and each
                // true assignment builds another menu. Setting false keeps whatever menu is
                // already there.
                if (showCutCopyPasteContextMenu)
                {
                    
                    CutCopyPasteContextMenuMaker cm = new CutCopyPasteContextMenuMaker(this,true);
                    defaultContextMenu = cm.GetMenu();
                }
            }
        }

        #endregion

        #region IAYTTextBox Members

        /// <summary>
        /// These explicit IAYTTextBox members forward to the control's own events and properties,
        /// so the spell checker can attach to this box through the interface alone.
        /// </summary>
        event System.EventHandler IAYTTextBox.TextChanged
        {
            add { this.TextChanged += value; }
            remove { this.TextChanged -= value; }
        }

        event System.Windows.Forms.KeyEventHandler IAYTTextBox.KeyUp
        {
            add { this.KeyUp += value; }
            remove { this.KeyUp -= value; }
        }

        event System.Windows.Forms.KeyEventHandler IAYTTextBox.KeyDown
        {
            add { this.KeyDown += value; }
            remove { this.KeyDown -= value; }
        }

        event System.Windows.Forms.MouseEventHandler IAYTTextBox.MouseDown
        {
            add { this.MouseDown += value; }
            remove { this.MouseDown -= value; }
        }

        event System.EventHandler IAYTTextBox.Enter
        {
            add { this.Enter += value; }
            remove { this.Enter -= value; }
        }

        event System.EventHandler IAYTTextBox.Leave
        {
            add { this.Leave += value; }
            remove { this.Leave -= value; }
        }

        event System.Windows.Forms.MouseEventHandler IAYTTextBox.MouseUp
        {
            add { this.MouseUp += value; }
            remove { this.MouseUp -= value; }
        }

        event System.Windows.Forms.MouseEventHandler IAYTTextBox.MouseWheel
        {
            add { this.MouseWheel += value; }
            remove { this.MouseWheel -= value; }
        }

        event System.EventHandler IAYTTextBox.Resize
        {
            add { this.Resize += value; }
            remove { this.Resize -= value; }
        }

        bool IAYTTextBox.IsHandleCreated
        {
            get { return this.IsHandleCreated; }
        }

        IAsyncResult IAYTTextBox.BeginInvoke(Delegate a)
        {
            // Forwards to the control's BeginInvoke, which runs the delegate on the thread that
            // owns the window handle.
            return base.BeginInvoke(a);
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

        System.Drawing.Size IAYTTextBox.ClientSize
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
