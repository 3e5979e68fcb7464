using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Zallavio.Conveyor.Client.Core.Firewall
{
    /// <summary>
    /// Starts the firewall helper (installed beside Conveyor), which asks for administrator rights to let other
    /// devices reach the proxy ports.
    /// </summary>
    public static class HelperLauncher
    {
        public static void Launch(IProjectSettingsHolder projectSettings, Logging logging, Action<string> showMessage)
        {
            var folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var helperPath = Path.Combine(folder, projectSettings.Get("ConveyorFirewallFileName"));
            // A missing helper is logged and reported to the user, never thrown.
            if (!File.Exists(helperPath))
            {
                logging.WriteOutputLog("Firewall helper not found at " + helperPath);
                showMessage("Sorry, the Conveyor firewall helper could not be found, please reinstall Conveyor or allow incoming connections to ports 45455 and above in your firewall.");
                return;
            }
            try
            {
                // The runas verb needs UseShellExecute and shows the elevation prompt; declining
                // it throws Win32Exception, reported below rather than thrown.
                Process.Start(new ProcessStartInfo(helperPath) { UseShellExecute = true, Verb = "runas" });
            }
            catch (Win32Exception exception)
            {
                logging.WriteOutputLog("Firewall helper not started: " + exception.Message);
                showMessage("The firewall helper was not started, so other devices may not reach Conveyor's ports.");
            }
        }
    }
}
