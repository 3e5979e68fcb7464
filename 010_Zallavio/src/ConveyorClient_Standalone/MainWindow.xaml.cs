/*
 * Hosts the standalone conveyor client's main window and decides at construction whether to run at
 * all. The "registerstartup", "unregisterstartup" and (for non-Pro users) "msiLaunch" arguments
 * each do one startup-registration step and shut the application down before any UI is built.
 * Otherwise the constructor creates logging, loads user settings, builds an IIS Express manager
 * and passes both to a controller that drives the status control. Closing the window only
 * minimizes and hides it to the tray; the Quit item stops the controller and ends the application.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Zallavio.Conveyor;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Standalone;
using Zallavio.Conveyor.Client.WindowsService;
using Zallavio.Conveyor.ReverseProxyService;
using IxviRel.RemoteDev;
using Application = System.Windows.Application;

namespace ConveyorClient_Standalone
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Objects

        /// <summary>
        /// Created only after the startup-registration switches are checked, so it stays null when
        /// the constructor returns early.
        /// </summary>
        private Logging logging;
        private ProxyServers ProxyServers { get; set; }
        private IISExpressManager iISExpressManager;
        private ConveyorClientStandaloneController conveyorController;

        #endregion

        #region Constructors

        /// <summary>
        /// The null-conditional call covers the early-return paths, where the controller was never
        /// created.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            conveyorController?.Shutdown();
            base.OnClosed(e);
        }

        /// <summary>
        /// True when the current Windows identity is in the built-in Administrators role.
        /// </summary>
        static bool IsAdministrator()
        {
            return new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent()).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        }

        public MainWindow()
        {
            // Matching is exact and case-sensitive, and the argument may appear anywhere. The
            // return skips InitializeComponent and everything after it.
            if (System.Environment.GetCommandLineArgs().Count(a => a == "registerstartup") > 0)
            {
                Zallavio.Conveyor.StandaloneTool.CompleteRegisterForStartUp();
                Application.Current.Shutdown();
                return;
            }
            if (System.Environment.GetCommandLineArgs().Count(a => a == "unregisterstartup") > 0)
            {
                Zallavio.Conveyor.StandaloneTool.CompleteUnregisterForStartUp();
                System.Windows.Application.Current.Shutdown();
                return;
            }

            InitializeComponent();
            logging = new Logging("Standalone", ProjectSettings.GetHolder().Get("ConveyorClientFileName"));
            AppDomain.CurrentDomain.UnhandledException += (object o, UnhandledExceptionEventArgs e) => {
                logging.WriteOutputLog("APPDOMAIN:: " + e.ExceptionObject.ToString());
            };
            var userSettings = new UserSettings2(logging);
            userSettings.Load();

            // Placed after settings are loaded because it depends on IsPro; a Pro install launched
            // by the installer continues normally.
            if (System.Environment.GetCommandLineArgs().Count(a => a == "msiLaunch") > 0 && !userSettings.IsPro)
            {
                WindowsRegistry.UnregisterForStartUp();
                System.Windows.Application.Current.Shutdown();
                return;
            }

            // Logs only whether a local key exists, never its value.
            if (userSettings.LocalKey != null && userSettings.LocalKey.Length > 0)
            {
                logging.WriteOutputLog(string.Format("IsPro={0} localkey present Machine {1}", userSettings.IsPro, Environment.MachineName));
            }
            else
            {
                logging.WriteOutputLog(string.Format("IsPro={0} no localkey Machine {1}", userSettings.IsPro, Environment.MachineName));
            }
            iISExpressManager = new IISExpressManager(logging);

            conveyorController =
                new ConveyorClientStandaloneController(
                    GetStatusWindowControl(), logging, userSettings, iISExpressManager);
            // Clears only the in-memory credentials; nothing is saved here.
            conveyorController.ForgetCredentialsRequested += (o, e) => {
                userSettings.Credentials = "";
            };
            // The "tray" argument starts the app hidden. The splash appears once: the flag is
            // cleared and saved, so later launches show it only when "splash" is passed.
            Loaded += (o, e) => {
                if (System.Environment.GetCommandLineArgs().Count(a => a == "tray") > 0)
                    Hide();
                conveyorController.ApplicationLoaded();
                if (userSettings.ShowAboutSplash || Environment.GetCommandLineArgs().Count(a => a == "splash") > 0) {
                    userSettings.ShowAboutSplash = false;
                    aboutpopup.IsOpen = true;
                    UserSettings2.Save(userSettings);
                }
            };

            notifyIcon.TrayLeftMouseUp += NotifyIcon_TrayLeftMouseUp;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling turns the close button into hide-to-tray. InvalidOperationException from
            // changing window state is ignored.
            e.Cancel = true;
            try
            {
                ToggleVisibility();
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void NotifyIcon_TrayLeftMouseUp(object sender, RoutedEventArgs e)
        {
            ToggleVisibility();
        }

        private void ToggleVisibility()
        {
            try
            {
                // The window is minimized first and hidden 600 ms later. The delay continuation
                // runs off the UI thread, so Hide is marshalled through the Dispatcher.
                if (WindowState == WindowState.Maximized || WindowState == WindowState.Normal)
                {
                    WindowState = WindowState.Minimized;

                    Task.Delay(600).ContinueWith((_) =>
                        Dispatcher.BeginInvoke(new Action(() => Hide())));
                }
                else
                {
                    // Reached when minimized, which includes the state left behind by a previous
                    // hide.
                    Show();
                    WindowState = WindowState.Normal;
                    BringIntoView();
                }
            }
            catch (InvalidOperationException)
            {
            }
        }


        private void ConveyorController_ServiceNotRunning(object sender, EventArgs e)
        {
        }

        #endregion

        #region GUI Methods

        public StatusWindowControl GetStatusWindowControl() { return statusWindowControl; }

        private void QuitItem_Click(object sender, RoutedEventArgs e)
        {
            // The null check covers the case where construction returned early; stopping happens
            // before the window and application close.
            if (conveyorController != null) conveyorController.Stop();
            Close();
            System.Windows.Application.Current.Shutdown();
        }

        #endregion
    }
}
