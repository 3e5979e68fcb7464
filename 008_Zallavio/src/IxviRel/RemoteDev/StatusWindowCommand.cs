using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Task = System.Threading.Tasks.Task;

namespace IxviRel.RemoteDev
{
    /// <summary>
    /// Command handler
    /// </summary>
    internal sealed class StatusWindowCommand
    {
        /// <summary>
        /// Command ID.
        /// </summary>
        public const int CommandId = 256;

        /// <summary>
        /// Together with CommandId this must match the command table entry, or the handler will
        /// never be invoked.
        /// </summary>
        public static readonly Guid CommandSet = new Guid("69f5870f-b423-4ca2-9a3e-7ea7e96b97e1");

        /// <summary>
        /// VS package that provides this command, not null.
        /// </summary>
        private readonly Package package;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusWindowCommand"/> class.
        /// Adds our command handlers for menu (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        private StatusWindowCommand(Package package)
        {
            // Checked before anything else because the package is also the service provider used
            // just below.
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            this.package = package;

            OleMenuCommandService commandService = ServiceProvider.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            // If the command service is not available, the command is silently not registered.
            if (commandService != null)
            {
                var menuCommandID = new CommandID(CommandSet, (int)CommandId);
                var menuItem = new MenuCommand(this.ShowToolWindow, menuCommandID);
                commandService.AddCommand(menuItem);
            }
        }

        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static StatusWindowCommand Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the service provider from the owner package.
        /// </summary>
        private IServiceProvider ServiceProvider
        {
            get
            {
                return this.package;
            }
        }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static void Initialize(Package package)
        {
            // Each call replaces the instance and registers the command again, so this is expected
            // to run once per package.
            Instance = new StatusWindowCommand(package);
        }

        /// <summary>
        /// Shows the tool window when the menu item is clicked.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        public void ShowToolWindow(object sender, EventArgs e)
        {
            // Get the instance number 0 of this tool window. This window is single instance so this instance
            // is actually the only one.
            // The last flag is set to true so that if the tool window does not exists it will be created.
            ThreadHelper.ThrowIfNotOnUIThread("ShowToolWindow");
            ToolWindowPane window = package.FindToolWindow(typeof(StatusWindow), 0, true);
            // Passing true to FindToolWindow requests creation, so a null window or frame here
            // means creation failed, and that is raised as an error.
            if ((null == window) || (null == window.Frame))
            {
                throw new NotSupportedException("Cannot create tool window");
            }

                // Throws if the frame fails to show.
                Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
        }
    }
}
