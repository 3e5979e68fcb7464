using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using Zallavio.Thesaurus;
using TXTextControl;

namespace Zallavio.Thesaurus.Windows
{
    /// <summary>
    /// Represents a class used to connect a TXTextControl to the thesaurus,
    /// implementing IThesaurusableTextComponent
    /// </summary>
    public class ThesaurusTXAdapter : System.ComponentModel.Component, IThesaurusableTextComponent
    {
        #region private members

        private const int TX_INPUTPOSFROMPOINT = 1215;
        private const int UF_PIXEL = 0;

        /// <summary>
        /// The textbox to spell check
        /// </summary>
        public TextControl tb;

        /// <summary>
        /// Occurs when the textbox is entered
        /// </summary>
        public event System.EventHandler Enter;

        /// <summary>
        /// A mousse was pressed while the textbox had focus
        /// </summary>
        public event System.Windows.Forms.MouseEventHandler MouseDown;

        /// <summary>
        /// A keyboard key was pressed while the textbox had focus
        /// </summary>
        public event KeyEventHandler KeyDown;

        #endregion

        /// <summary>
        /// Initializes a new instance of a ThesaurusAdapter class
        /// </summary>
        public ThesaurusTXAdapter(TextControl tb)
        {

            this.tb = tb;
            this.tb.Enter += new System.EventHandler(tb_GotFocus);
            tb.KeyDown += new KeyEventHandler(OnKeyDown);
            tb.MouseDown += new MouseEventHandler(OnMouseDown);

        }

        /// <summary>
        /// Initializes a new instance of a ThesaurusAdapter class
        /// </summary>
        public ThesaurusTXAdapter() : base()
        {
        }


        private void OnTBDisposed(object s, System.EventArgs e) {
            if (tb != null) {
                // Removal with a new delegate works because delegates compare equal when target
                // and method match.
                tb.KeyDown -= new KeyEventHandler(OnKeyDown);
                tb.MouseDown -= new MouseEventHandler(OnMouseDown);
                tb.Enter -= new System.EventHandler(tb_GotFocus);
                tb.Disposed -= new System.EventHandler(OnTBDisposed);
            }
        }

        /// <summary>
        /// The TXTextControl to be spell checked
        /// </summary>
        [Description("The TXTextControl to be spell checked.")]
        [Category("Behavior")]
        public System.Windows.Forms.Control Control
        {
            get
            {
                return this.tb;
            }
            set
            {
                if (value != null)
                {


                    // Throws InvalidCastException if the value is not a TextControl.
                    tb = (TextControl)value;
                    tb.Enter += new System.EventHandler(tb_GotFocus);
                    tb.KeyDown += new KeyEventHandler(OnKeyDown);
                    tb.MouseDown += new MouseEventHandler(OnMouseDown);
                    // Hooking Disposed lets OnTBDisposed detach the handlers when the control goes
                    // away.
                    tb.Disposed += new System.EventHandler(OnTBDisposed);
                }
                else
                {
                    if (tb != null)
                    {
                        tb.KeyDown -= new KeyEventHandler(OnKeyDown);
                        tb.MouseDown -= new MouseEventHandler(OnMouseDown);
                        tb.Enter -= new System.EventHandler(tb_GotFocus);
                        tb.Disposed -= new System.EventHandler(OnTBDisposed);
                    }
                    // value is null here, so this clears the reference.
                    tb = (TextControl)value;
                }
            }
        }

        ~ThesaurusTXAdapter()
        {
            this.Dispose();
        }

        /// <summary>
        /// Gets and sets the text of the textbox, with all newline characters
        /// removed
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get
            {
                // Every "\n" is dropped, so the result is shorter than tb.Text by one per newline;
                // "a\r\nb" comes back as "a\rb". The setter does not strip, so reading back after
                // a set can differ from what was set.
                return tb.Text.Replace("\n", string.Empty);
            }
            set
            {
                tb.Text = value;
            }
        }

        /// <summary>
        /// Sets or returns the position of the of the insert bar in the text of the textbox or returns 
        /// the starting position of the selected text.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionStart
        {
            get
            {
                // Reports 0 when the control has no selection object.
                if (tb.Selection == null)
                    return 0;
                else
                    return tb.Selection.Start;
            }
            set
            {
                if( tb.Selection != null)
                    tb.Selection.Start = value;
                // The input position is moved as well as the selection start, so the caret lands
                // at value.
                tb.InputPosition = new InputPosition(value);
            }
        }

        /// <summary>
        /// Sets or returns the number of text strokes contained in the textbox
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionLength
        {
            get
            {
                return tb.Selection.Length;
            }
            set
            {
                if (tb.Selection != null)
                    tb.Select(SelectionStart, value);
            }
        }

        /// <summary>
        /// Sets or returns a string that contains the currently selected text
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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


        /// <summary>
        /// Re-raised with the adapter as sender, so listeners see the adapter and not the
        /// TextControl.
        /// </summary>
        private void tb_GotFocus(object sender, EventArgs e)
        {
            if (Enter != null)
                Enter(this, e);

        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (this.KeyDown != null)
                this.KeyDown(this, e);
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (this.MouseDown != null)
                this.MouseDown(this, e);
        }

        /// <summary>
        /// Gets the character position within the textbox at 
        /// a specific location
        /// </summary>
        public int GetCharIndexFromPoint(Point pos)
        {
            // The point goes by reference, so lParam carries its address and the control reads
            // both coordinates from it.
            POINTL posL = new POINTL(pos.X, pos.Y);
            int WM_USER = TX_INPUTPOSFROMPOINT;
            int UF_PIXEL = 0;
            // Only the point is passed, no strings, so the W and A entry points differ here just
            // by which API the platform offers. The result is cast to int as the character
            // position.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT){
                return (int)interop_SendMessageWU(this.tb.Handle, WM_USER, new IntPtr(UF_PIXEL), ref posL);
            }
            else{
                return (int)interop_SendMessageA(this.tb.Handle, WM_USER, new IntPtr(UF_PIXEL), ref posL);
            }
        }

        [DllImport("USER32.DLL", EntryPoint = "SendMessageW", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_SendMessageWU(
        IntPtr hWndControl,
        int mesg,
        IntPtr wP,
        ref POINTL lP);

        [DllImport("USER32.DLL", EntryPoint = "SendMessageA", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr interop_SendMessageA(
            IntPtr hWndControl,
            int mesg,
            IntPtr wP,
            ref POINTL lP);

        /// <summary>
        /// Fields must stay x then y as two 32-bit ints, since the receiving side reads them in
        /// that order.
        /// </summary>
        internal struct POINTL
        {
            public int x;
            public int y;
            public POINTL(int x0, int y0)
            {
                x = x0; y = y0;
            }
        }

    
    }
}
