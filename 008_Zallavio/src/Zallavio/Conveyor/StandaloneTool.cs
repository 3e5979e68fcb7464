/*
 * Manages a separately installed tray application for Pro users. It checks that the installed
 * version matches the version the client expects, starts the tray application when the relevant
 * settings are on, and adds or removes its start-up entry. The constructor runs the version check
 * first. It then starts the tray application if RunConveyorWithoutDebugging or StartAutomatically
 * is set, and subscribes to settings changes so that turning either one on later also starts it.
 * When the executable is missing or the versions differ, a DownloadMSIWindow is shown with the
 * registry path lookup as its wait provider. If that dialog does not end with a true result, a
 * Yes/No prompt lets the user retry by calling the same method again.
 */
using Zallavio.Conveyor;
using Zallavio.Conveyor.WAN;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Security.Principal;
using System.IO;
using System.Windows.Controls;
using System.Security.Cryptography;
using System.Security.Authentication;
using static Zallavio.Conveyor.ConveyorController;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Zallavio.Conveyor.Client.Core;

namespace Zallavio.Conveyor
{
    public class StandaloneTool
    {
        UserSettings userSettings;
        Window parentWindow;
        /// <summary>
        /// Matched as a substring against running process names in IsStandaloneRunning.
        /// </summary>
        string fileName;
        public StandaloneTool(UserSettings userSettings, Window parentWindow, string fileName)
        {
            this.userSettings = userSettings;
            this.parentWindow = parentWindow;
            this.fileName = fileName;
            if (userSettings.IsPro)
            {
                CheckStandaloneVersion();
                // The handler is attached only if the user was Pro at construction time. It reacts
                // only when one of the two settings becomes true; switching a setting off does not
                // stop the tray application.
                userSettings.PropertyChanged += (o, e) =>
                {
                    if (userSettings.IsPro)
                    {
                        // The event's property name is compared with the names taken from the two
                        // setting expressions, so only those settings trigger a start.
                        if ((e.PropertyName == GetPropertyName<bool>(() => userSettings.RunConveyorWithoutDebugging) && userSettings.RunConveyorWithoutDebugging)
                            || (e.PropertyName == GetPropertyName<bool>(() => userSettings.StartAutomatically) && userSettings.StartAutomatically))
                        {
                            EnsureStandaloneTrayRunning();
                        }
                    }
                };

                if (userSettings.RunConveyorWithoutDebugging || userSettings.StartAutomatically)
                {
                    EnsureStandaloneTrayRunning();
                }
            }
        }

        private void CheckStandaloneVersion()
        {
            var installedVersionString = WindowsRegistry.GetStandaloneToolVersion();
            // A null version means nothing is recorded in the registry, so the check is skipped. A
            // missing installation is handled later by EnsureStandaloneTrayRunning.
            if (installedVersionString != null)
            {
                Version version = new Version(installedVersionString);
                Version expectedVersion = new Version(ConveyorTunnelClient.MsiVersion);

                // Any difference counts, older or newer. For example, an installed 1.2 against an
                // expected 1.2.0 is a mismatch, because Version treats the missing build number as
                // -1.
                if (version.CompareTo(expectedVersion) != 0)
                {
                    bool? success = new DownloadMSIWindow
                    {
                        Owner = parentWindow,
                        WaitForProvider = GetStandaloneToolPath,
                        DownloadURL = ConveyorTunnelClient.ClientMsiUrl,
                        TitleMessage = "Your Conveyor stand-alone app. version does not match the Conveyor VS extension version, please download and install this MSI to update."
                    }.ShowDialog();

                    // The check treats both false and null as "not completed".
                    if (success != true)
                    {
                        if (MessageBox.Show("Sorry, Pro level features cannot run without the correct MSI version installed, click Yes to try again, or No to cancel.", "Need to install MSI", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            // Each Yes shows the download dialog again through recursion. No ends
                            // the check with the mismatch unresolved, and construction carries on.
                            CheckStandaloneVersion();
                        }
                    }
                }
            }
        }

        internal void EnsureStandaloneTrayRunning()
        {
            if (!IsStandaloneRunning())
            {
                var path = GetStandaloneToolPath();
                // The path can be null when nothing is registered, or it can point to a file that
                // has since been removed; either case leads to the installer dialog.
                if (path != null && File.Exists(path))
                {
                    Process.Start(path, "splash");
                }
                else
                {
                    bool? success = new DownloadMSIWindow
                    {
                        Owner = parentWindow,
                        WaitForProvider = GetStandaloneToolPath,
                        DownloadURL = ConveyorTunnelClient.ClientMsiUrl,
                        TitleMessage = "You have enabled Pro level features that need a stand-alone MSI to be installed (a system tray application)."
                    }.ShowDialog();

                    if (success != true)
                    {
                        if (MessageBox.Show("Sorry, Pro level features cannot run without the MSI installed, click Yes to try again, or No to cancel.", "Need to install MSI", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            // The retry reads the registry path again, so a newly finished
                            // installation is picked up.
                            EnsureStandaloneTrayRunning();
                        }
                        else
                        {
                            // After a declined retry, still try starting from the path read before
                            // the dialog, in case its file has appeared since the earlier check.
                            if (!IsStandaloneRunning() && path != null && path.Length > 0 && File.Exists(path))
                            {
                                Process.Start(path, "splash");
                            }
                        }
                    }
                }
            }
        }

        public static String GetStandaloneToolPath()
        {
            return WindowsRegistry.GetStandaloneToolPath();
        }

        public bool IsStandaloneRunning()
        {
            // Any process whose name contains fileName counts as running. For example, fileName
            // "Conveyor" would also match a process named "ConveyorHelper".
            return Process.GetProcesses().Where(p => p.ProcessName.Contains(fileName))?.Count() > 0;
        }

        /// <summary>
        /// Adds or removes the tray app's start-up entry. Writing it needs administrator rights, so the
        /// tray app is started elevated with the registerstartup or unregisterstartup switch to do it.
        /// </summary>
        internal static void RegisterForStartUp(Window parentWindow, bool register)
        {
            var path = GetStandaloneToolPath();
            if (path == null)
            {
                // The warning is shown only when registering; an unregister request with nothing
                // installed simply returns.
                if (register)
                {
                    MessageBoxShow(parentWindow, "Sorry, you cannot set Conveyor to start automatically until you have installed the Pro version MSI.", "Conveyor", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                return;
            }
            try
            {
                // Using the runas verb with shell execute brings up the elevation prompt.
                // Declining it raises Win32Exception, which is caught below. Process.Start returns
                // without waiting for the elevated process, so this method does not know whether
                // the entry was written.
                Process.Start(new ProcessStartInfo(path, register ? "registerstartup" : "unregisterstartup") { UseShellExecute = true, Verb = "runas" });
            }
            catch (System.ComponentModel.Win32Exception)
            {
                MessageBoxShow(parentWindow, "The start-up setting was not changed because administrator rights were not given.", "Conveyor", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Offers the tray app's installer and waits until it is installed.
        /// </summary>
        internal static void InstallMSI(Window parentWindow)
        {
            // The dialog's result is ignored. The method returns once the dialog closes, whether
            // or not the installation finished.
            new DownloadMSIWindow
            {
                Owner = parentWindow,
                WaitForProvider = GetStandaloneToolPath,
                DownloadURL = ConveyorTunnelClient.ClientMsiUrl,
                TitleMessage = "Install the Conveyor tray application (Pro): download and run this MSI."
            }.ShowDialog();
        }

        /// <summary>
        /// Writes the start-up entry directly with the registered tool path, needing no window. If
        /// no path is registered, it shows a plain message box and writes nothing.
        /// </summary>
        public static void CompleteRegisterForStartUp()
        {
            var path = GetStandaloneToolPath();            
            if (path == null)
            {
                MessageBox.Show("Sorry, you cannot set Conveyor to start automatically until you have installed the Pro version MSI.");
                return;
            }

            WindowsRegistry.RegisterForStartup(path);
        }

        internal static bool IsRegisteredForStartUp()
        {
            return WindowsRegistry.IsRegisteredForStartUp();
        }

        public static void CompleteUnregisterForStartUp()
        {
            WindowsRegistry.UnregisterForStartUp();
        }
    }
}
