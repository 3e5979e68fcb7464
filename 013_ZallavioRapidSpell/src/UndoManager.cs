using System;
using System.Collections;
using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// Keeps the operations of the spell check dialog, newest on top, from the word ignored,
    /// changed and added events.
    /// </summary>
    public class UndoManager : IDisposable
    {
        private Stack operations = new Stack();

        /// <summary>
        /// Raised when an operation is stored.
        /// </summary>
        public event EventHandler BufferAddedTo;

        /// <summary>
        /// Raised when the last operation is taken or all are dropped.
        /// </summary>
        public event EventHandler BufferEmptied;

        /// <summary>
        /// Takes the newest operation, null when there is none.
        /// </summary>
        public UndoableOperation Pop()
        {
            if (operations.Count == 0)
                return null;
            UndoableOperation op = (UndoableOperation)operations.Pop();
            if (operations.Count == 0 && BufferEmptied != null)
                BufferEmptied(this, EventArgs.Empty);
            return op;
        }

        /// <summary>
        /// Drops every operation.
        /// </summary>
        public void Reset()
        {
            operations.Clear();
            if (BufferEmptied != null)
                BufferEmptied(this, EventArgs.Empty);
        }

        private void Push(UndoableOperation.Operation type, IUndoableWordEventArgs e)
        {
            operations.Push(new UndoableOperation(type, e));
            if (BufferAddedTo != null)
                BufferAddedTo(this, EventArgs.Empty);
        }

        public void g_WordIgnored(object sender, WordIgnoredEventArgs e)
        {
            Push(e.All ? UndoableOperation.Operation.IgnoreAll : UndoableOperation.Operation.Ignore, e);
        }

        public void g_WordChanged(object sender, WordChangedEventArgs e)
        {
            Push(e.All ? UndoableOperation.Operation.ChangeAll : UndoableOperation.Operation.Change, e);
        }

        public void g_WordAdded(object sender, WordAddedEventArgs e)
        {
            Push(UndoableOperation.Operation.Add, e);
        }

        public void Dispose()
        {
            operations.Clear();
            BufferAddedTo = null;
            BufferEmptied = null;
        }
    }
}
