using Zallavio.RapidSpell.Event;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// An operation of the spell check dialog that can be undone: what it was and the event that
    /// reported it.
    /// </summary>
    public class UndoableOperation
    {
        /// <summary>
        /// The kinds of operation.
        /// </summary>
        public enum Operation
        {
            Ignore, IgnoreAll, Change, ChangeAll, Add
        };

        private Operation operationType;
        private IUndoableWordEventArgs sourceEvent;

        public UndoableOperation(Operation operationType, IUndoableWordEventArgs sourceEvent)
        {
            this.operationType = operationType;
            this.sourceEvent = sourceEvent;
        }

        public Operation OperationType
        {
            get { return operationType; }
        }

        public IUndoableWordEventArgs SourceEvent
        {
            get { return sourceEvent; }
        }
    }
}
