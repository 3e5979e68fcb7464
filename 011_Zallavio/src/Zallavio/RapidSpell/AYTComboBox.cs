using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Timers;
using System.Security.Permissions;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
	[ToolboxBitmapAttribute(typeof(System.Drawing.Bitmap))]		
	[ToolboxItem(true) , DesignTimeVisible(true)]
	internal class AYTComboBox:ComboBox, IAYTTextBox
	{
		
		private TextBoxUtilityAdapter tbu=null;

		#region Private Methods
		[DllImport("User32", EntryPoint="SendMessage")]
		static extern private bool SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

		[DllImport("User32")]
		static extern private IntPtr GetWindow(IntPtr hWnd, int uCmd);
		#endregion

        #region Constants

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
        private const int EM_SCROLLCARET = 0x00B7;
        private const int WM_SETREDRAW = 11;
        private const int GW_CHILD = 5;
        #endregion

		#region Events
		public event EventHandler SelectionChanged;
		public event EventHandler ScrollCaret;
		#endregion

		#region IAYTRichTextBox Implementation

		public int GetLineFromCharIndex(int ind){
			int i = Win32API.getLineFromCharIndex(ind,this);
			Console.WriteLine("GetLineFromCharIndex " + i);
			return i;
		}

		public int GetFirstVisibleCharIndex(){
			// The first visible line is turned into the index of its first char.
			Int32 startLine = Win32API.getFirstVisibleLine(this);
			return Win32API.getLineIndex(startLine, this);
		}

		public Point GetPosFromCharIndex(int ind){
			Point p = Win32API.getPosFromCharIndex(ind, this);
			Console.WriteLine("GetPosFromCharIndex " + p.ToString());
			return p;
		}

		public int GetCharIndexFromPos(Point pos){
			int i = Win32API.getCharIndexFromPos(pos, this);
			Console.WriteLine("GetCharIndexFromPos " + i);
			return i;
		}

		public int GetBaselineOffsetAtCharIndex(int i){
			// Every index gets the font height, since the argument is not used.
			int height =	this.Font.Height;
			Console.WriteLine("GetBaselineOffsetAtCharIndex " + height);
			return height;
		}
			
		/// <summary>
		/// The adapter is created on first request and the same instance is returned afterwards.
		/// </summary>
		public TextBoxUtilityAdapter GetTBU()
		{
			if (tbu == null)
				tbu = new TextBoxUtilityAdapter(this);
			return tbu;
		}

		/// <summary>
		/// Gets or sets the selection start.
		/// </summary>
		/// <value></value>
		/// <remarks>Fires the event SelectionChanged, since the
		/// winforms controls don't throw events when selection 
		/// start property is changed. </remarks>
		public new int SelectionStart
		{
			get{return base.SelectionStart;} 
			// The event fires after the base value is set. Because of 'new', setting it through a
			// ComboBox-typed reference raises nothing.
			set{base.SelectionStart = value;
				if(SelectionChanged!=null) SelectionChanged(this, null);
			}
		}
		public new int SelectionLength
		{
			get{return base.SelectionLength;} 
			set{base.SelectionLength = value;
				if(SelectionChanged!=null) SelectionChanged(this, null);}
		}
		#endregion // ITextBox Members

		#region Constructor

		public AYTComboBox()
		{
			// Font changes are raised as FormatChanged; OnDisposed removes both handlers.
			base.Disposed+=new EventHandler(OnDisposed);
			base.FontChanged += new EventHandler(OnFormatChanged); 
		}

		public int TextLength {
			get
			{
				return this.Text.Length;
			}
		}
		
		#endregion // Constructor

		#region WinProc Overrides

		protected override void WndProc(ref Message m)
		{
			// Paint cases call the base themselves and clear this flag, so the base runs exactly
			// once per message.
			bool handled = true; //True for default case. Must call base win proc.
			switch (m.Msg)
			{
				case WM_PAINT:
					// Base painting runs first so subscribers draw on top of the control's own
					// output.
					base.WndProc(ref m);
					if(ControlPaint != null)
						ControlPaint(this, null);
					handled = false;
					break;
				case WM_ERASEBKGND:
					base.WndProc(ref m);
					if(ControlBackgroundPaint != null)
						ControlBackgroundPaint(this, null);
					handled = false;
					break;
				case WM_VSCROLL:
					// VScrollEnd fires only when VScrolled also has a subscriber. SB_ENDSCROLL
					// goes to VScrollEnd instead of VScrolled.
					if(VScrolled != null)
						if (m.WParam.Equals(new IntPtr(SB_ENDSCROLL)))
						{
							if(VScrollEnd != null)
								VScrollEnd(this,null);
						}
						else
							VScrolled(this, null);
					break;
				case WM_HSCROLL:
					if(HScrolled != null)
						HScrolled(this, null);
					break;
				// Scroll and caret events fire before the base handles the message.
				case EM_SCROLLCARET:
					if(ScrollCaret != null)
						ScrollCaret(this,null);
					break;
			}
			if (handled)
				base.WndProc (ref m);
		}

		#endregion // WinProc Overrides

		private int findStartOfLineIndex(int i,int currentLine){
			return Win32API.getLineIndex(currentLine, this);
		}

		private int findEndOfLineIndex(int i,int currentLine){
			return findStartOfLineIndex(i,currentLine) + Win32API.getLineLength(i,this);
        }

		#region Control Overrides

		private System.Windows.Forms.ContextMenu defaultContextMenu = null;

		/// <summary>
		/// The defaultContextMenu parameter of textbox utility will return the original
		/// ContextMenu (i.e. the one which was set before the TBU was created).
		/// </summary>
		public System.Windows.Forms.ContextMenu DefaultContextMenu{
			get{
				return defaultContextMenu; 
			}
		}

		/// <summary>
		/// Gets or sets the context menu.
		/// </summary>
		/// <value></value>
		/// <remarks>Saves the original context menu so that it may later be
		/// recalled with the DefaultContextMenu parameter.
		/// </remarks>
		public override System.Windows.Forms.ContextMenu ContextMenu{
			set{
				// Only the first menu assigned is kept as the default, and later assignments do
				// not replace it. Assigning null first lets a later menu become the default.
				if(this.defaultContextMenu == null)
					this.defaultContextMenu = value;
				base.ContextMenu = value;
			}
		}

		private System.Windows.Forms.ContextMenuStrip defaultContextMenuStrip = null;

		/// <summary>
		/// The original ContextMenuStrip (i.e. the one which was set before the TBU was created),
		/// kept the same way as <see cref="DefaultContextMenu"/>.
		/// </summary>
		public System.Windows.Forms.ContextMenuStrip ContextMenuStripDefault{
			get{
				return defaultContextMenuStrip; 
			}
		}

		/// <summary>
		/// Gets or sets the context menu strip.
		/// </summary>
		/// <remarks>Saves the original context menu strip so that it may later be
		/// recalled with the ContextMenuStripDefault parameter.
		/// </remarks>
		public override System.Windows.Forms.ContextMenuStrip ContextMenuStrip{
			set{
				if(this.defaultContextMenuStrip == null)
					this.defaultContextMenuStrip = value;
				base.ContextMenuStrip = value;
			}
		}

		/// <summary>
		/// A drop-down list takes no typed text, so it counts as read-only.
		/// </summary>
		bool IAYTTextBox.ReadOnly
		{ get { return base.DropDownStyle == ComboBoxStyle.DropDownList;}}


		#endregion
		#region Implement IAYTTextBoxMembers

		/// <summary>
		/// The edit box inside the combo box: the edit-control messages and the underline canvas
		/// go to it, not to the combo box window.
		/// </summary>
		IntPtr IAYTTextBox.Handle
		{ get {return GetWindow(base.Handle, GW_CHILD);}
		}

		/// <summary>
		/// These forward to the base events, so subscribers attach directly to the ComboBox.
		/// </summary>
		event EventHandler IAYTTextBox.TextChanged
		{ add {base.TextChanged += value;}
			remove {base.TextChanged -= value;}
		}
		 
		event KeyEventHandler IAYTTextBox.KeyUp
		{ add {base.KeyUp += value;}
			remove {base.KeyUp -= value;}
		}
		 
		event KeyEventHandler IAYTTextBox.KeyDown
		{ add {base.KeyDown += value;}
			remove {base.KeyDown -= value;}
		}
		 
		event MouseEventHandler IAYTTextBox.MouseDown
		{ add {base.MouseDown += value;}
			remove {base.MouseDown -= value;}
		}
		 

		 
		event EventHandler IAYTTextBox.Enter
		{ add {base.Enter += value;}
			remove {base.Enter -= value;}
		}
		 
		event EventHandler IAYTTextBox.Leave
		{ add {base.Leave += value;}
			remove {base.Leave -= value;}
		}

		event MouseEventHandler IAYTTextBox.MouseUp
		{ add {base.MouseUp += value;}
			remove {base.MouseUp -= value;}
		}

		event MouseEventHandler IAYTTextBox.MouseWheel
		{ add {base.MouseWheel += value;}
			remove {base.MouseWheel -= value;}
		}

		 
		event EventHandler IAYTTextBox.Resize
		{ add {base.Resize += value;}
			remove {base.Resize -= value;}
		}
		int IAYTTextBox.Width
		{ get { return base.Width;} set {base.Width = value;}}
		int IAYTTextBox.Height
		{ get { return base.Height;} set {base.Height = value;}}
		string IAYTTextBox.SelectedText
		{ get { return base.SelectedText;} set {base.SelectedText = value;}}
		Size IAYTTextBox.ClientSize
		{ get { return base.ClientSize;} set {base.ClientSize = value;}}
		void IAYTTextBox.SuspendLayout()
		{  base.SuspendLayout();}

		bool IAYTTextBox.IsDisposed
		{ get { return base.IsDisposed;}}

		public event EventHandler VScrolled;
		public event EventHandler VScrollEnd;
		public event EventHandler HScrolled;
		public event EventHandler ControlPaint;
		public event EventHandler ControlBackgroundPaint;
		public event EventHandler FormatChanged;

        private void OnDisposed(object s, EventArgs e)
        {
            // A new delegate removes the earlier one because delegates compare equal by target and
            // method.
            base.FontChanged -= new EventHandler(OnFormatChanged);
            base.Disposed -= new EventHandler(OnDisposed);
        }
		private void OnFormatChanged(object sender, EventArgs evt){
			if(FormatChanged!=null)
				FormatChanged(this,null);		
		}
		#endregion
	}
}
