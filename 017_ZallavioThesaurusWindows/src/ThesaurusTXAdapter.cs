/*
 * Wraps a TX Text Control editor so that it can be driven through IThesaurusableTextComponent. The
 * text and selection properties read and write the wrapped control, and Text drops newline
 * characters when it is read. Enter, KeyDown and MouseDown from the control are raised again with
 * the adapter as sender, so listeners subscribe to the adapter instead. The control comes either
 * from the constructor or from the Control property, and setting that property to null detaches
 * the handlers. GetCharIndexFromPoint sends a window message to the control's handle to turn a
 * pixel point into a text position.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using TXTextControl;

namespace Zallavio.Thesaurus.Windows
{
    public class ThesaurusTXAdapter : Component, IThesaurusableTextComponent
	{
        /// <summary>
        /// Message id and unit flag that GetCharIndexFromPoint sends to the control; the flag
        /// travels as wParam.
        /// </summary>
        private const int TX_INPUTPOSFROMPOINT = 1215;
        private const int UF_PIXEL = 0;

        /// <summary>
        /// Two 32-bit integers in sequential layout, passed by reference as lParam so the receiving
        /// window can read the coordinates.
        /// </summary>
        internal struct POINTL
        {
            public int x;
            public int y;

            public POINTL(int x0, int y0)
            {
                x = x0;
                y = y0;
            }
        }

        /// <summary>
        /// Wide and ANSI imports of the same user32 message call; GetCharIndexFromPoint chooses
        /// between them by platform.
        /// </summary>
        [DllImport("USER32.DLL", EntryPoint = "SendMessageW", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_SendMessageWU(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);

        [DllImport("USER32.DLL", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_SendMessageA(IntPtr hWndControl, int mesg, IntPtr wP, ref POINTL lP);


        /// <summary>
        /// Every property dereferences this field, so a control must be attached before any of them
        /// is used.
        /// </summary>
        public TextControl tb;
        
        /// <summary>
        /// Subscribes to the control's events so the adapter can raise them again as its own.
        /// </summary>
        public ThesaurusTXAdapter(TextControl tb)
		{
			this.tb = tb;
            this.tb.Enter += new System.EventHandler(tb_GotFocus);

            tb.KeyDown += new KeyEventHandler(OnKeyDown);
            tb.MouseDown += new MouseEventHandler(OnMouseDown);
		}

        /// <summary>
        /// Leaves tb unset; the control is attached later through the Control property.
        /// </summary>
        public ThesaurusTXAdapter()
        {
            
        }

        #region IDisposable Members
        private void OnTBDisposed(object s, EventArgs e)
        {
            if (tb != null)
            {
                // A newly built delegate removes the earlier one because delegate equality
                // compares target and method.
                tb.KeyDown -= new KeyEventHandler(OnKeyDown);
                tb.MouseDown -= new MouseEventHandler(OnMouseDown);
                this.tb.Enter -= new System.EventHandler(tb_GotFocus);
                tb.Disposed -= new System.EventHandler(this.OnTBDisposed);
            }
        }
        #endregion
        #region properties

        [Description("The TXTextControl to be spell checked.")]
        [Category("Behavior")]
        public Control Control
        {
            get { return this.tb; }
            set
            {
                if (value != null)
                {
                    // The cast throws InvalidCastException for any control that is not a
                    // TextControl.
                    this.tb = (TextControl)value;
                    this.tb.Enter += new System.EventHandler(tb_GotFocus);

                    tb.KeyDown += new KeyEventHandler(OnKeyDown);
                    tb.MouseDown += new MouseEventHandler(OnMouseDown);
                    tb.Disposed += new System.EventHandler(this.OnTBDisposed);
                }
                else
                {
                    //if one was already attached, disable it before changing:
                    if (tb != null)
                    {
                        tb.KeyDown -= new KeyEventHandler(OnKeyDown);
                        tb.MouseDown -= new MouseEventHandler(OnMouseDown);
                        this.tb.Enter -= new System.EventHandler(tb_GotFocus);
                        tb.Disposed -= new System.EventHandler(this.OnTBDisposed);
                    }
                    // value is null here, so this clears the field.
                    tb = (TextControl)value;

                    
                }
            }
        }

        ~ThesaurusTXAdapter()
        {
            base.Dispose();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string Text
        {
            get
            {
                // For example, text "a\nb" reads back as "ab".
                return tb.Text.Replace("\n", string.Empty);
            }
            set
            {
                tb.Text = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int SelectionStart
        {
            get
            {
                // Without a selection object the start reads as 0.
                if (tb.Selection == null) return 0;
                return tb.Selection.Start;
            }
            set
            {
                if (tb.Selection != null) tb.Selection.Start = value;
                // Moves the caret to the given position even when Selection is null.
                tb.InputPosition = new TXTextControl.InputPosition(value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionLength
        {
            get
            {
                return this.tb.Selection.Length;
            }
            set
            {
                // Reselects from the current start; with a start of 5 and a value of 3, characters
                // 5 to 7 are selected.
                if (tb.Selection != null) tb.Select(SelectionStart, value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedText
        {
            get
            {
                return tb.Selection.Text;
            }
            set
            {
                tb.Selection.Text = value;
            }
        }

        #endregion

        private void tb_GotFocus(object sender, System.EventArgs e)
        {
            // Raises the event with the adapter, not the control, as sender.
            if (Enter != null)
                Enter(this, e);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (KeyDown != null)
                KeyDown(this, e);
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (MouseDown != null)
                MouseDown(this, e);
        }

        public int GetCharIndexFromPoint(System.Drawing.Point pos)
        {
            POINTL point = new POINTL(pos.X, pos.Y);            
            int m = TX_INPUTPOSFROMPOINT;
            // The UInt16 cast keeps only the low 16 bits of the flag.
            int wP = (UInt16)UF_PIXEL;
            // Win32NT platforms use the wide entry point and other platforms use the ANSI one; the
            // message result is returned as the character position.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return (int)interop_SendMessageWU(tb.Handle, m, (IntPtr)wP, ref point);
            else
                return (int)interop_SendMessageA(tb.Handle, m, (IntPtr)wP, ref point);
        }


        /// <summary>
        /// These events are raised only through the relay handlers above.
        /// </summary>
        public event EventHandler Enter;
        public event KeyEventHandler KeyDown;
        public event MouseEventHandler MouseDown;
    }
}
