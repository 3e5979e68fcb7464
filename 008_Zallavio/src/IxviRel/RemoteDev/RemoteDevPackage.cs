using Zallavio.Conveyor;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.ReverseProxyService;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Analytics = Zallavio.Conveyor.Analytics;


namespace IxviRel.RemoteDev
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell. These attributes tell the pkgdef creation
    /// utility what data to put into .pkgdef file.
    /// </para>
    /// <para>
    /// To get loaded into VS, the package must be referred by &lt;Asset Type="Microsoft.VisualStudio.VsPackage" ...&gt; in .vsixmanifest file.
    /// </para>
    /// </remarks>
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [ProvideAutoLoad("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}", PackageAutoLoadFlags.BackgroundLoad)]
    // This attribute is used to register the information needed to show this package in the Help/About dialog of Visual Studio.
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [Guid("2cb9791f-b46d-4e4a-bead-6c6c8923c801")]
    [ProvideToolWindow(typeof(StatusWindow),
        Style = VsDockStyle.Tabbed, 
        Window = "{90243340-BD7A-11D0-93EF-00A0C90F2734}", 
        Orientation = ToolWindowOrientation.Bottom,
        Transient = false)]
    [ProvideToolWindowVisibility(typeof(StatusWindow), UIContextGuids80.SolutionExists)]
    public sealed class RemoteDevPackage : AsyncPackage, IDisposable, IAsyncLoadablePackageInitialize
    {
        /// <summary>
        /// Set on the first command that runs after initialization, so the controller is
        /// initialized only once however many commands follow.
        /// </summary>
        private bool haveInitializedController = false;
        private DebuggerEventsSink sink=null;
        private ProjectSettingsHolder projectSettings;
#pragma warning disable 169 // The field is never used warning being generated as field is used in other process
        private SolutionProxies solutionProxies;
#pragma warning restore 169

        /// <summary>
        /// Product name for instance value.
        /// </summary>
        internal const string productName = "Conveyor by Zallavio";

        /// <summary>
        /// Delegate shapes for logging and for fetching the status window control;
        /// GetStatusWindowControl matches the second one.
        /// </summary>
        public delegate void WriteLogDelegate(string message);
        public delegate StatusWindowControl GetStatusWindowControlDelegate();
        private MenuCommand menuItem;
        private EnvDTE.DTE dte;

        /// <summary>
        /// DTE.
        /// </summary>
        public EnvDTE.DTE Dte
        {
            get
            {
                // The DTE is a COM object tied to the UI thread, so the first lookup and the
                // logging that follows must run there.
                ThreadHelper.ThrowIfNotOnUIThread("Dte");
                if (dte==null)
                {
                    object service = GetService(typeof(EnvDTE.DTE));
                    dte=service as EnvDTE.DTE;
                    // The version is logged only when the service resolved; if it did not, dte
                    // stays null and the next call tries the lookup again.
                    if (service != null)
                    {
                        logging.WriteOutputLog("Got dte ver " + dte.Version);
                        logging.WriteOutputLog(String.Format("Full VS version {0} OS {1}", VSVersion.FullVersion, VSVersion.OSVersion));
                    }
                }
                return dte;
                
            }
        }
        private Logging logging;
        private EnvDTE.CommandEvents commandEvents;
        private ConveyorController conveyorController;

       

        /// <summary>
        /// This is async void, so an exception after the await is not returned to the caller. It
        /// switches to the main thread first because the controller's debugging handlers run there.
        /// </summary>
        private async void DebugModeChange(object sender, DebugModeChangedEventArgs e)
        {
            await JoinableTaskFactory.SwitchToMainThreadAsync();

            switch (e.Action)
            {
                case DebugMode.Break:
                    conveyorController.RemoteDevPackage_DebuggingBreak();
                    break;
                case DebugMode.Run:
                    conveyorController.RemoteDevPackage_DebuggingStart();
                    // Proxies start only when the user has switched the feature on. Break and
                    // Design only pass the state change along to the controller.
                    if (conveyorController.UserSettings.Enabled)
                    {
                        conveyorController.RunProxies();
                        if(Analytics.Analytics.Singleton!=null)
                            Analytics.Analytics.Singleton.RegisterHit("General", "Launch Local Proxies", false);
                    }
                    break;
                case DebugMode.Design:
                    conveyorController.RemoteDevPackage_DebuggingStopped();
                    break;
            }
        }

        /// <summary>
        /// status window visibility is toggle by the click for this item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            // Checked shows the current state: it is set from Enabled at start and on each change.
            // If Enabled equals it, Enabled is set to the opposite, which is the toggle.
            // Otherwise Enabled is forced true only when the item shows unchecked, so a click
            // always leaves Enabled different from what was displayed.
            if (conveyorController.UserSettings.Enabled == (((sender as MenuCommand).Checked)))
            {
                conveyorController.UserSettings.Enabled = ! ((sender as MenuCommand).Checked);
                if (Analytics.Analytics.Singleton != null)
                    Analytics.Analytics.Singleton.RegisterHit("General", conveyorController.UserSettings.Enabled ? "Activate" : "Deactivate", false);

            }
            else if(!((sender as MenuCommand).Checked))
            {
                conveyorController.UserSettings.Enabled = !((sender as MenuCommand).Checked);
                if (Analytics.Analytics.Singleton != null)
                    Analytics.Analytics.Singleton.RegisterHit("General", conveyorController.UserSettings.Enabled ? "Activate" : "Deactivate", false);

            }
        }

        private void ShowMessage(string message)
        {

            ThreadHelper.ThrowIfNotOnUIThread("ShowMessage");
            // Show a message box to prove we were here
            IVsUIShell uiShell = (IVsUIShell)GetService(typeof(SVsUIShell));
            if(uiShell!=null)
            {
                Guid clsid = Guid.Empty;
                int result;
                // ShowMessageBox returns an HRESULT, and ThrowOnFailure turns a failure code into
                // an exception. The message is used as a format string with this package's name as
                // argument {0}, so literal braces in it would break the formatting.
                Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(uiShell.ShowMessageBox(
                       0,
                       ref clsid,
                       "RemoteDev",
                       string.Format(CultureInfo.CurrentCulture, message, this.ToString()),
                       string.Empty,
                       0,
                       OLEMSGBUTTON.OLEMSGBUTTON_OK,
                       OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST,
                       OLEMSGICON.OLEMSGICON_INFO,
                       0,        // false
                       out result));
            }
        }

        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteDevPackage"/> class.
        /// </summary>
        public RemoteDevPackage()
        {
            // Inside this method you can place any initialization code that does not require
            // any Visual Studio service because at this point the package object is created but
            // not sited yet inside Visual Studio environment. The place to do all the other
            // initialization is the Initialize method.
            projectSettings = ProjectSettings.GetHolder();
            logging = new Logging("VSExtension", projectSettings.Get("ConveyorClientFileName"));

       
        }

        /// <summary>
        /// Hooked into AssemblyResolve so that dependencies sitting next to this extension's dll
        /// are found when the editor's own probing paths miss them. Returning null lets other
        /// resolvers or the default failure proceed.
        /// </summary>
        private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            AssemblyName name = new AssemblyName(args.Name);
            string pathToDll = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), name.Name + ".dll");

            if (File.Exists(pathToDll))
            {
                return Assembly.LoadFrom(pathToDll);
            }
            return null;
        }


        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            await JoinableTaskFactory.SwitchToMainThreadAsync();
            // When initialized asynchronously, the current thread may be a background thread at this point.
            // Do any initialization that requires the UI thread after switching to the UI thread.

            // Note: this method only gets called once, the 1st time the solution gets loaded UNLESS the package was specified to load in the background,
            // in which case it is initialized in the background after the solution has loaded (and every subsequent time a solution is loaded).

            if (ConveyorController.verboseLog)
                logging.WriteOutputLog("InitializeAsync 1");

            // Registered before anything below can touch the dependency assemblies that this
            // resolver locates.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(RemoteDevPackage.ResolveAssembly);

            if (ConveyorController.verboseLog)
                logging.WriteOutputLog("InitializeAsync 2");

            // Writing under LocalMachine needs rights to that hive. CreateSubKey opens the key if
            // it already exists, so running this on every initialization just rewrites InstallDir.
            try
            {
                Microsoft.Win32.RegistryKey regMachineKey = Microsoft.Win32.Registry.LocalMachine;
                string reg = "Software\\Zallavio\\" + productName;
                Microsoft.Win32.RegistryKey regKeyAppRoot = regMachineKey.CreateSubKey(reg);

                regKeyAppRoot.SetValue("InstallDir", System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            }
            catch (Exception e)
            {
                logging.WriteOutputLog("Could not write InstallDir: " + e.Message);
            }

            // The base initialization must finish before the menu command service is requested
            // below.
            await base.InitializeAsync(cancellationToken, progress);

            // Add our command handlers for menu (commands must exist in the .vsct file)
            if (await this.GetServiceAsync(typeof(IMenuCommandService)).ConfigureAwait(true) is OleMenuCommandService mcs)
            {
                // Create the command for the menu item.
                CommandID menuCommandID = new CommandID(new Guid(RemoteDevConstants.guidRemoteDevCmdSet), (int)PkgCmdIDList.cmdidSimpleCommand);
                menuItem = new MenuCommand(MenuItemCallback, menuCommandID);
                mcs.AddCommand(menuItem);
                // Create the command for the tool window
                StatusWindowCommand.Initialize(this);
            }
            // The controller works on the solution's web projects and gets the tool window's
            // control through GetStatusWindowControl; the sink reports the debugger's mode changes.
            var userSettings2 = new UserSettings2(logging);
            userSettings2.Load();
            solutionProxies = new SolutionProxies(Dte, await GetServiceAsync(typeof(SVsSolution)) as IVsSolution, logging);
            conveyorController = new ConveyorController(GetStatusWindowControl,
                GetLegacyCredentials(new Microsoft.VisualStudio.Shell.Settings.ShellSettingsManager(this).GetWritableSettingsStore(Microsoft.VisualStudio.Settings.SettingsScope.UserSettings)),
                logging, userSettings2, solutionProxies, JoinableTaskFactory);
            menuItem.Checked = conveyorController.UserSettings.Enabled;
            sink = new DebuggerEventsSink(await GetServiceAsync(typeof(SVsShellDebugger)) as IVsDebugger);
            sink.DebugModeChange += DebugModeChange;

            commandEvents = ((EnvDTE80.Events2)Dte.Events).CommandEvents;
            if (ConveyorController.verboseLog)
                logging.WriteOutputLog("conveyorController created");
            // Controller setup is deferred to the first executed command rather than done at load
            // time. After setup, if a debug session is already running, a Run change is replayed
            // so that proxies still start.
            commandEvents.AfterExecute += (Guid, ID, CustomIn, CustomOut) =>
            {
                if (ConveyorController.verboseLog)
                    logging.WriteOutputLog("AfterExecute " + Guid + " " + ID + " " + CustomIn +" "+CustomOut);

               

                Microsoft.VisualStudio.Shell.ThreadHelper.ThrowIfNotOnUIThread("InitializeAsync");
                if (!haveInitializedController)
                {

                    haveInitializedController = true;
                    conveyorController.Initialize();
                    if (Analytics.Analytics.Singleton != null)
                    {
                        Analytics.Analytics.Singleton.RegisterHit("VS Version", VSVersion.FullVersion.ToString(), false);
                        Analytics.Analytics.Singleton.RegisterHit("DTE Version", dte.Version, false);
                    }

                    // The sink field is used here without a null check.
                    if (sink.IsRunning())
                    {
                        DebugModeChange(this, new DebugModeChangedEventArgs(sink, DebugMode.Run));
                    }
                }
                string CmdName = GetCommandName(Guid, ID);
                // With a Pro licence, "Start Without Debugging" toggles the controller's active
                // state, because no debug mode event will arrive to do it.
                if (CmdName == "Debug.StartWithoutDebugging" && conveyorController.UserSettings.IsPro)
                {
                    conveyorController.ToggleActive();
                    if (ConveyorController.verboseLog)
                        logging.WriteOutputLog("AfterExecute DONE");
                }
            };
            // Keeps the menu check mark in step with Enabled whenever Enabled changes from
            // anywhere, not only from the menu click.
            conveyorController.UserSettings.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == GetPropertyName(() => conveyorController.UserSettings.Enabled))
                {
                    menuItem.Checked = conveyorController.UserSettings.Enabled;
                }

            };
            // The settings store and the settings object are captured now so the exit handler does
            // not need to resolve services during shutdown.
            Microsoft.VisualStudio.Settings.WritableSettingsStore userSettingsStoreLegacy = new Microsoft.VisualStudio.Shell.Settings.ShellSettingsManager(this).GetWritableSettingsStore(Microsoft.VisualStudio.Settings.SettingsScope.UserSettings);
            var userSettings = conveyorController.UserSettings;
            System.Windows.Application.Current.Exit += (o, e) =>
            {
                // On exit, credentials in the legacy "Conveyor" collection are blanked, both in
                // the store and in memory. This happens only when that collection exists.
                if (userSettingsStoreLegacy != null && userSettingsStoreLegacy.CollectionExists("Conveyor")){
                    userSettingsStoreLegacy.SetString("Conveyor", "Credentials", ""); //clear them to push user to use new secure storage
                    userSettings.Credentials = "";
                }
            };

            // Runs on every activation of the editor window and shows the status tool window,
            // creating it if needed, each time.
            System.Windows.Application.Current.Activated += (o, e) =>
            {
                if (ConveyorController.verboseLog)
                    logging.WriteOutputLog("InitializeAsync active 1");
                ThreadHelper.ThrowIfNotOnUIThread("InitializeAsync");
                if (ConveyorController.verboseLog)
                    logging.WriteOutputLog("InitializeAsync active 2");

                ToolWindowPane window = this.FindToolWindow(typeof(StatusWindow), 0, true);
                logging.WriteOutputLog("FindToolWindow done");
                if (window != null && window.Frame is IVsWindowFrame)
                {
                    (window.Frame as IVsWindowFrame).Show();
                }
            };
        }

        /// <summary>
        /// Returns "" when no legacy credentials are stored, and null when reading the store
        /// throws. Callers must tell these two apart.
        /// </summary>
        public static string GetLegacyCredentials(Microsoft.VisualStudio.Settings.WritableSettingsStore userSettingsStoreLegacy)
        {
            try {
                string credentialsLegacy = "";
                if (userSettingsStoreLegacy.PropertyExists("Conveyor", "Credentials"))
                {
                    credentialsLegacy = userSettingsStoreLegacy.GetString("Conveyor", "Credentials");
                }
                return credentialsLegacy;
            }catch(Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns "null" for a null Guid and "" when the command cannot be resolved. Lookup
        /// failures are swallowed because this runs for every executed command.
        /// </summary>
        private string GetCommandName(string Guid, int ID)
        {
            ThreadHelper.ThrowIfNotOnUIThread("GetCommandName");
            var commands = dte.Commands as EnvDTE80.Commands2;
            if (Guid == null)
                return "null";
            string Result = "";
            if (commands != null)
            {
                try
                {
                    Result = commands.Item(Guid, ID).Name;
                }
                catch (Exception e)
                {
                }
            }
          
            return Result;
        }

        /// <summary>
        /// Gives the member name from an expression such as () =&gt; x.Enabled, which yields
        /// "Enabled". The body must be a member access, or the cast throws.
        /// </summary>
        public static string GetPropertyName<TValue>(System.Linq.Expressions.Expression<Func<TValue>> propertyId)
        {
            return ((System.Linq.Expressions.MemberExpression)propertyId.Body).Member.Name;
        }

        /// <summary>
        /// Passing true makes FindToolWindow create the window if it is missing. The Content cast
        /// can give null, and then setting IsInVS would throw.
        /// </summary>
        public StatusWindowControl GetStatusWindowControl()
        {
            ToolWindowPane toolWindowPane = this.FindToolWindow(typeof(StatusWindow), 0, true);

            if (toolWindowPane != null)
            {
                StatusWindowControl statusWindow = toolWindowPane.Content as StatusWindowControl;
                statusWindow.IsInVS = true;

                return statusWindow;
            }
            else
                return null;
        }
        protected override void Dispose(bool disposing)
        {

            try
            {
                // The controller is shut down on every Dispose call, even repeated ones. Only the
                // sink is protected by disposedValue.
                if (conveyorController!=null)
                conveyorController.Shutdown();

                // Note: don't try to lock here because commandEvents and sink are
                // in use on the main thread, specifically GetCommandName and IsRunning
                // so we end up stalling the UI

                ThreadHelper.ThrowIfNotOnUIThread("Dispose");

                // Guards against disposing the sink twice when Dispose is called more than once.
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        if (sink != null)
                        {
                           sink.Dispose();
                        }
                    }

                    disposedValue = true;
                }

                base.Dispose(disposing);
            }
            catch (Exception e)
            {
            }
        }


        
        /// <summary>
        /// Exceptions, including a call from the wrong thread, are swallowed so that disposal never
        /// throws during shutdown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                ThreadHelper.ThrowIfNotOnUIThread("Dispose");
                Dispose(true);
            }
            catch (Exception e)
            {
            }
        }

    }
}
