using System;

namespace Zallavio.RapidSpell.Event
{
    /// <summary>
    /// Passed when an operation of the spell check dialog is undone.
    /// </summary>
    public class UndoEventArgs : EventArgs
    {
        private UndoableOperation undoneOperation;

        public UndoEventArgs(UndoableOperation undoneOperation)
        {
            this.undoneOperation = undoneOperation;
        }

        public UndoableOperation UndoneOperation
        {
            get { return undoneOperation; }
        }
    }

    public delegate void UndoEventHandler(object sender, UndoEventArgs e);
}
