using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace IxviRel.RemoteDev
{
    /// <summary>
    /// This class implements the tool window exposed by this package and hosts a user control.
    ///
    /// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
    /// usually implemented by the package implementer.
    ///
    /// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
    /// implementation of the IVsWindowPane interface.
    /// </summary>
    [Guid("d98f7c4d-b652-422c-bcdf-3d0e2b2da2c1")]
    public class StatusWindow : ToolWindowPane
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StatusWindow"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public StatusWindow() : base(null)
        {
            // Uses the shared product name so the window caption matches the name written to the
            // registry.
            this.Caption = RemoteDevPackage.productName;

            // This is the user control hosted by the tool window; Note that,
            // even if this class implements IDispose, we are not calling Dispose on this
            // object. This is because ToolWindowPane calls Dispose on 
            // the object returned by the Content property.
            this.Content = new StatusWindowControl();
        }
    }
}
