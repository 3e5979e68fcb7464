/*
 * Turns Visual Studio debugger mode notifications into a .NET event and answers whether the
 * debugger is currently running. The constructor must run on the UI thread, and it registers this
 * sink with the debugger right away. OnModeChange then raises DebugModeChange for the Run, Break
 * and Design modes only. Dispose unregisters the sink using the cookie kept from registration, and
 * IsRunning asks the debugger for its current mode.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.ComponentModel.Composition;

namespace IxviRel.RemoteDev
{
    [Export] // Must be marked as Export
    public sealed class DebuggerEventsSink : IVsDebuggerEvents
    {
        /// <summary>
        /// The empty default handler keeps the event non-null, so OnModeChange raises it without a
        /// null check.
        /// </summary>
        public event EventHandler<DebugModeChangedEventArgs> DebugModeChange = (sender, args) => { };
        private IVsDebugger debugger;
        private uint debugEventsCookie;
        /// <summary>
        /// These are built once and reused for every notification, so handlers get the same
        /// instance each time for a given mode.
        /// </summary>
        private readonly DebugModeChangedEventArgs runEventArgs;
        private readonly DebugModeChangedEventArgs breakEventArgs;
        private readonly DebugModeChangedEventArgs designEventArgs;

        public DebuggerEventsSink(IVsDebugger debugger)
        {
            runEventArgs   = new DebugModeChangedEventArgs(this, DebugMode.Run);
            breakEventArgs = new DebugModeChangedEventArgs(this, DebugMode.Break);
            designEventArgs = new DebugModeChangedEventArgs(this, DebugMode.Design);

            //
            // Must be initialized on the UI thread
            //
            ThreadHelper.ThrowIfNotOnUIThread();

            Initialize(debugger);
        }

        private void Initialize(IVsDebugger debugger)
        {
            //
            // Must be initialized on the UI thread
            //
            ThreadHelper.ThrowIfNotOnUIThread();

            // The debugger is kept so that Dispose can unregister and IsRunning can query the mode
            // later.
            this.debugger = debugger;
            // Register for debugger events
            ErrorHandler.ThrowOnFailure(debugger.AdviseDebuggerEvents(this, out this.debugEventsCookie));
        }

        public void Dispose()
        {
            if (debugEventsCookie != VSConstants.VSCOOKIE_NIL && debugger != null)
            {
                // Unregister debugger events
                ErrorHandler.CallWithCOMConvention(() =>
                {
                    //
                    // This must be called on the UI thread
                    //
                    ThreadHelper.ThrowIfNotOnUIThread();
                    return debugger.UnadviseDebuggerEvents(debugEventsCookie);
                }, false);
                // Resetting the cookie to the nil value makes a repeated Dispose skip the
                // unadvise.
                debugEventsCookie = 0;
            }
        }

        int IVsDebuggerEvents.OnModeChange(DBGMODE dbgmodeNew)
        {
            // Clearing the EncMask bits means a Break mode that carries one of those bits still
            // matches the plain Break case.
            switch ((DBGMODE)((uint)dbgmodeNew & (uint)~DBGMODE.DBGMODE_EncMask))
            {
                case DBGMODE.DBGMODE_Run:
                    DebugModeChange(this, runEventArgs);
                    break;
                case DBGMODE.DBGMODE_Break:
                    DebugModeChange(this, breakEventArgs);
                    break;
                case DBGMODE.DBGMODE_Design:
                    DebugModeChange(this, designEventArgs);
                    break;
                    // Other modes are ignored.
            }
            // S_OK is returned for every mode, including the ignored ones.
            return VSConstants.S_OK;
        }

        internal bool IsRunning()
        {
            //
            // This must be called on the UI thread
            //
            ThreadHelper.ThrowIfNotOnUIThread();

            DBGMODE[] dbgModes = new DBGMODE[1];
            debugger.GetMode(dbgModes);
            // This uses the same masking as OnModeChange, so Run with EncMask bits set still
            // counts as running.
            DBGMODE mode = (DBGMODE)((uint)dbgModes[0] & (uint)~DBGMODE.DBGMODE_EncMask);

            return mode == DBGMODE.DBGMODE_Run;
        }
    }
}
