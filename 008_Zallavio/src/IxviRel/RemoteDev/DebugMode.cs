using System;

namespace IxviRel.RemoteDev
{
    /// <summary>
    /// The debugger's state: editing (Design), running the program (Run) or stopped at a breakpoint (Break).
    /// </summary>
    public enum DebugMode
    {
        Design,
        Run,
        Break
    }

    public class DebugModeChangedEventArgs : EventArgs
    {
        public DebugModeChangedEventArgs(object source, DebugMode action)
        {
            Source = source;
            Action = action;
        }

        public object Source { get; }

        public DebugMode Action { get; }
    }
}
