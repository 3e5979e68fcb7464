using System;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Gives an ISpellCheckableTextComponent the ISpellCheckableTextComponent2 members, through
    /// its selection.
    /// </summary>
    public class SpellCheckableTextComponentWrapper : ISpellCheckableTextComponent2
    {
        private ISpellCheckableTextComponent inner;

        public SpellCheckableTextComponentWrapper(ISpellCheckableTextComponent inner)
        {
            this.inner = inner;
        }

        /// <summary>
        /// The wrapped component.
        /// </summary>
        public ISpellCheckableTextComponent InnerSpellCheckableTextComponent
        {
            get { return inner; }
        }

        /// <summary>
        /// Reading gives the selection start. Setting it moves the caret to value and collapses the
        /// selection to zero length.
        /// </summary>
        public int CaretPosition
        {
            get { return inner.SelectionStart; }
            set
            {
                inner.SelectionStart = value;
                inner.SelectionLength = 0;
            }
        }

        public int SelectionEnd
        {
            // The index just past the selection. It equals SelectionStart when nothing is
            // selected.
            get { return inner.SelectionStart + inner.SelectionLength; }
        }

        /// <summary>
        /// end is exclusive, so Select(2, 5) selects three characters. An end below start gives a
        /// negative length, which is passed on as it is.
        /// </summary>
        public void Select(int start, int end)
        {
            inner.SelectionStart = start;
            inner.SelectionLength = end - start;
        }

        public bool HideSelection
        {
            get { return inner.HideSelection; }
            set { inner.HideSelection = value; }
        }

        public string Text
        {
            get { return inner.Text; }
            set { inner.Text = value; }
        }

        public int SelectionStart
        {
            get { return inner.SelectionStart; }
            set { inner.SelectionStart = value; }
        }

        public int SelectionLength
        {
            get { return inner.SelectionLength; }
            set { inner.SelectionLength = value; }
        }

        public string SelectedText
        {
            get { return inner.SelectedText; }
            set { inner.SelectedText = value; }
        }

        public bool Enabled
        {
            get { return inner.Enabled; }
        }

        public bool ReadOnly
        {
            get { return inner.ReadOnly; }
        }

        public void ScrollToCaret()
        {
            inner.ScrollToCaret();
        }

        /// <summary>
        /// Handlers are attached to the inner component itself, and removing one through the
        /// wrapper detaches it from that component.
        /// </summary>
        public event EventHandler GotFocus
        {
            add { inner.GotFocus += value; }
            remove { inner.GotFocus -= value; }
        }

        public event EventHandler Disposed
        {
            add { inner.Disposed += value; }
            remove { inner.Disposed -= value; }
        }
    }
}
