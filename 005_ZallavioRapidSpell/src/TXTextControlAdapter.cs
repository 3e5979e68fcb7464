/*
 * Wraps a TX Text Control editor so the spell checker can treat it both as an IAYTTextBox host and
 * as an ISpellCheckableTextComponent. Attaching the editor, through the constructor or the
 * TextControl property, subscribes private handlers to eight of its events. Seven of those
 * handlers re-raise the matching event of this adapter with the adapter as sender, and the eighth,
 * on disposal, detaches them all; the finalizer detaches them as well. Selection, text, size and
 * font members forward to the editor; Text strips newlines, and TextLength measures that stripped
 * string.
 */
using System;
using System.ComponentModel.Design;
using TXTextControl;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Zallavio.RapidSpell.FrameWorkSpecific;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// An IAYTTextBox implementation using TXTextControl#
    /// </summary>
    [DesignerAttribute(typeof(ComponentDesigner)), ToolboxItem(true), DesignTimeVisible(true), DefaultProperty("TextControl")]
    public class TXTextControlAdapter : System.ComponentModel.Component, IAYTTextBox, ISpellCheckableTextComponent
    {
        /// <summary>
        /// The wrapped editor, null until the constructor or the TextControl setter supplies one;
        /// only HideSelection checks for null, so it must be set before the other members are used.
        /// </summary>
        TextControl txc;
        /// <summary>
        /// A copy of the editor's context menu, taken when the first editor that has one is
        /// attached; once non-null it is kept, so DefaultContextMenu still returns the original
        /// items after ContextMenu is replaced.
        /// </summary>
        ContextMenu defaultContextMenu = null;

        /// <summary>
        /// Parameterless so the designer and toolbox can create the component; TextControl must be
        /// assigned before use.
        /// </summary>
        public TXTextControlAdapter()
        { }

        public TXTextControlAdapter(TextControl txc)
        {
            // A null argument leaves the adapter unattached, exactly as the parameterless
            // constructor does.
            if (txc != null)
                setTextControl(txc);
        }

        /// <summary>
        /// Runs when the wrapped editor is disposed and removes all eight handlers that
        /// setTextControl added, so the disposed editor no longer references this adapter.
        /// </summary>
        void OnTBDisposed(object s, EventArgs e)
        {
            if (txc != null)
            {
                txc.Changed -= OnTextChanged;
                txc.KeyDown -= OnKeyDown;
                txc.KeyUp -= OnKeyUp;
                txc.MouseDown -= OnMousePressed;
                txc.MouseUp -= OnMouseReleased;
                txc.GotFocus -= OnEnter;
                txc.Leave -= OnLeave;
                txc.Disposed -= OnTBDisposed;
            }

        }
        /// <summary>
        /// GotFocus is wired to OnEnter, so a single focus change on the editor raises both the
        /// adapter's Enter and its GotFocus.
        /// </summary>
        void setTextControl(TextControl txc)
        {
            this.txc = txc;
            txc.Changed += OnTextChanged;
            txc.KeyDown += OnKeyDown;
            txc.KeyUp += OnKeyUp;
            txc.MouseDown += OnMousePressed;
            txc.MouseUp += OnMouseReleased;
            txc.GotFocus += OnEnter;
            txc.Disposed += OnTBDisposed;
            txc.Leave += OnLeave;

            // CloneMenu copies each item, so the snapshot does not follow later edits to the live
            // menu; for example, attaching an editor with a three-item menu stores three cloned
            // items, and an editor attached later leaves them unchanged.
            if (defaultContextMenu == null && txc.ContextMenu != null)
            {
                defaultContextMenu = new ContextMenu();
                for (int x = 0;
                x < txc.ContextMenu.MenuItems.Count;
                x++)
                    defaultContextMenu.MenuItems.Add(txc.ContextMenu.MenuItems[x].CloneMenu());
            }

        }

        /// <summary>
        /// Setting a non-null editor attaches it; setting null only clears the reference.
        /// </summary>
        [Category("Behavior"), Description("The TXTextControl to be spell checked.")]
        public TextControl TextControl
        {
            get
            {
                return txc;
            }
            set
            {
                if (value != null)
                {
                    setTextControl(value);
                }
                else
                    txc = null;
            }
        }

        /// <summary>
        /// Unlike the other members, this one checks for a missing editor and throws
        /// InvalidOperationException with guidance instead of failing on a null reference.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool HideSelection 
        { 
            get 
            {
                if (txc == null)
                    throw new InvalidOperationException("TextControl property not set to (non-null) instance (set TextControl property before starting spell check).");

                return txc.HideSelection;
            } 
            set
            {
                if (txc == null)
                    throw new InvalidOperationException("TextControl property not set to (non-null) instance (set TextControl property before starting spell check).");

                txc.HideSelection=value;
            } 
        }

        [Browsable(false)]
        public void ScrollToCaret()
        { }

        /// <summary>
        /// Removes the same eight handlers as OnTBDisposed, in case the adapter is collected while
        /// the editor is still alive.
        /// </summary>
        ~TXTextControlAdapter()
        {
            if (txc != null)
            {
                txc.Changed -= OnTextChanged;
                txc.KeyDown -= OnKeyDown;
                txc.KeyUp -= OnKeyUp;
                txc.MouseDown -= OnMousePressed;
                txc.MouseUp -= OnMouseReleased;
                txc.GotFocus -= OnEnter;
                txc.Disposed -= OnTBDisposed;
                txc.Leave -= OnLeave;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContextMenu DefaultContextMenu
        {
            get { return defaultContextMenu; }
        }

        #region IAYTTextBox Members

        /// <summary>
        /// Each forwarder re-raises with this adapter as sender, so subscribers see the adapter
        /// rather than the TextControl; the null check skips raising when there are no subscribers.
        /// </summary>
        void OnTextChanged(object sender, EventArgs e)
        {
            if (TextChanged != null)TextChanged(this,e);
        }
        void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (KeyDown != null)KeyDown(this, e);
        }
        void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (KeyUp != null)KeyUp(this, e);
        }
        void OnMousePressed(object sender, MouseEventArgs e)
        {
            if (MouseDown != null)MouseDown(this, e);
        }
        void OnMouseReleased(object sender, MouseEventArgs e)
        {
            if (MouseUp != null)MouseUp(this, e);
        }
        /// <summary>
        /// One focus event feeds two: Enter for IAYTTextBox and GotFocus for
        /// ISpellCheckableTextComponent.
        /// </summary>
        void OnEnter(object sender, EventArgs e)
        {
            if (Enter != null)Enter(this, e);
            if (GotFocus != null)GotFocus(this, e);
        }
        void OnLeave(object sender, EventArgs e)
        {
            if (Leave != null)Leave(this, e);
        }

        public event EventHandler VScrolled;

        public event EventHandler VScrollEnd;

        public event EventHandler HScrolled;

        public event EventHandler ControlPaint;

        public event EventHandler TextChanged;

        public event KeyEventHandler KeyUp;

        public event KeyEventHandler KeyDown;

        public event MouseEventHandler MouseDown;

        public event EventHandler Enter;

        public event EventHandler Leave;

		public event EventHandler GotFocus;

        public event EventHandler Disposed;

        public event EventHandler FormatChanged;

        public event MouseEventHandler MouseUp;

        public event MouseEventHandler MouseWheel;

        public event EventHandler ScrollCaret;

        public event EventHandler Resize;

        public int GetLineFromCharIndex(int index)
        {
            return 0;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public int SelectionStart 
        {
            // Returns 0 when the editor has no Selection object.
            get
            {
                if (txc.Selection == null)
                    return 0;
                return txc.Selection.Start;
                }
            // Also moves the caret through InputPosition, even when there is no Selection object
            // to update.
            set 
            {
                if (txc.Selection != null)
                    txc.Selection.Start = value; 
            
                txc.InputPosition = new InputPosition(value);
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public int SelectionLength 
        {
            get
            {
                return txc.Selection.Length;
            }
            // Reselects from the current start with the new length; for example, with start 10 and
            // value 4, characters 10 to 13 are selected.
            set
            {
                if(txc.Selection != null)
                    txc.Select(SelectionStart, value);
            }
        }

        public int GetBaselineOffsetAtCharIndex(int index)
        {
            return 0;
        }

        /// <summary>
        /// Maps a client-area point to a text position through TXAPI, using the editor's window
        /// handle.
        /// </summary>
        public int GetCharIndexFromPos(Point pos)
        {
            return TXAPI.InputPosFromPoint(txc.Handle, pos.X, pos.Y);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string SelectedText 
        { 
            get { return txc.Selection.Text; } 
            set { txc.Selection.Text = value; }
        }

        public Point GetPosFromCharIndex(int index)
        {
            return new Point(0, 0);
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string Text 
        {
            // Removes every newline, so the result can be shorter than the editor's own text; for
            // example, the lines "ab" and "cd" come back as "abcd", length 4. The setter stores
            // the value unchanged, so reading it back may differ from what was set.
            get { return txc.Text.Replace("\n", string.Empty); } 
            set { txc.Text = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public int TextLength 
        { 
            get { return Text.Length; } 
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public ContextMenu ContextMenu 
        {
            get
            {
                return txc.ContextMenu;
            }
            set
            {
                // Replacing the menu here leaves the copy held by DefaultContextMenu untouched.
                txc.ContextMenu = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public IntPtr Handle 
        {
            get
            {
                return txc.Handle;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Size ClientSize 
        {
            get
            {
                return txc.ClientSize;
            }
            set
            {
                txc.ClientSize = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public Font Font 
        {
            get
            {
                return txc.Font;
            }
            set
            {
                txc.Font = value;
            }
        }

        public void Refresh()
        {
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public int Width 
        { 
            get 
            {
                return txc.Width;
            } 
            set 
            {
                txc.Width = value;
            } 
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public int Height 
        {
            get
            {
                return txc.Height;
            }
            set
            {
                txc.Height = value;
            }
        }

        public void SuspendLayout()
        {
            txc.SuspendLayout(); 
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public bool IsDisposed
        {
            get
            {
                return txc.IsDisposed;
            }
        }

        /// <summary>
        /// Created on the first GetTBU call and reused afterwards, so every caller shares one
        /// utility adapter per wrapper.
        /// </summary>
        TXTextBoxUtilityAdapter tbu = null;

        public TextBoxUtilityAdapter GetTBU()
        {
            if (tbu == null)
                tbu = new TXTextBoxUtilityAdapter(this);
            return tbu;
        }

        public int GetFirstVisibleCharIndex()
        {
            return 0;
        }

        #endregion
    }
}
