/*
 * Wires the options panel's requests to actions on the user settings and login manager: start-up
 * registration, forgetting credentials, resetting settings, opening the client log, installing the
 * tray package, editing the proxy and forwarding firewall checks. ShowOptions must be called with
 * the hosting control. Its first call subscribes every handler as a lambda that captures that
 * call's settings, login manager and control, and each call refreshes the parent window that the
 * lambdas read for their message boxes. The proxy handler takes a snapshot of the current proxy,
 * shows a modal dialog bound to the settings, then restores, replaces or clears the proxy
 * depending on the dialog result.
 */
using Zallavio.Conveyor.Analytics;
using Zallavio.ConveyorControls;
using IxviRel.RemoteDev;
using IxviRel.RemoteDev.Login;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;

namespace Zallavio.Conveyor.Client.Core
{
    public class OptionsController
    {
        /// <summary>
        /// Guards the one-time subscription. Later ShowOptions calls skip it, so the handlers keep
        /// the settings, login manager and control passed on the first call even if later calls
        /// pass other ones.
        /// </summary>
        private bool haveAttachedHandlers;
        /// <summary>
        /// Refreshed on every ShowOptions call and read by the handlers only when they run, so
        /// message boxes and start-up registration use the window that hosts the most recently
        /// shown control.
        /// </summary>
        private Window parentWindow;

        public void ShowOptions(UserSettings2 userSettings, ILoginManager login, OptionsUserControl optionsWindow)
        {
            parentWindow = Window.GetWindow(optionsWindow);

            if (!haveAttachedHandlers)
            {
                haveAttachedHandlers = true; //so we don't attach twice
                userSettings.PropertyChanged += (o, e) =>
                {
                    if(e.PropertyName == RemoteDevPackage.GetPropertyName(() => userSettings.StartAutomatically))
                    {
                        // Registration changes only when the current registration differs from the
                        // setting, so changing the setting to the state already in effect does
                        // nothing.
                        if(userSettings.StartAutomatically && StandaloneTool.IsRegisteredForStartUp() == false)
                        {
                            StandaloneTool.RegisterForStartUp(parentWindow, true);
                        }
                        else if(userSettings.StartAutomatically == false && StandaloneTool.IsRegisteredForStartUp() == true)
                        {
                            StandaloneTool.RegisterForStartUp(null, false);
                        }
                    }
                };

                #region Attach Event Handlers
                optionsWindow.ForgetCredentialsRequested += (s2, e2) =>
                {
                    login.ForgetCredentials();
                    Analytics.Analytics.Singleton.RegisterHit("Tunnel", "Forget Credentials");
                    MessageBox.Show(parentWindow, "Stored credentials have been erased.");
                };
                optionsWindow.ResetRequested += (s2, e2) =>
                {
                    // The subdomain cache is reset first, while the settings object still holds
                    // its current values, and the settings are reset after it.
                    WAN.SubdomainRegister.SubdomainRegistry.ResetCache(userSettings);
                    UserSettings2.Reset(userSettings);
                    Analytics.Analytics.Singleton.RegisterHit("General", "Reset Settings");
                    MessageBox.Show(parentWindow, "Settings have been reset.");
                };
                optionsWindow.LogRequested += (s2, e2) =>
                {
                    // The log is expected at the application data folder, then Conveyor, then
                    // ConveyorClient.log. If it exists it is handed to Process.Start, otherwise a
                    // message is shown, and the hit is recorded in both cases.
                    string folder = Environment.GetFolderPath(Helper.GetApplicationDataFolder());
                    string cloudNetFolder = System.IO.Path.Combine(folder, "Conveyor");
                    string filePath = System.IO.Path.Combine(cloudNetFolder, "ConveyorClient.log");
                    if (File.Exists(filePath))
                    {
                        Process.Start(@filePath);
                    }
                    else
                    {
                        MessageBox.Show(parentWindow, "Sorry there doesn't appear to be a log file created yet, have you run your project?  Please email support@relay-host.example for help.", "Conveyor");
                    }

                    Analytics.Analytics.Singleton.RegisterHit("General", "ViewLog");
                };
                optionsWindow.InstallTrayRequested += (s3, e3) =>
                {
                    StandaloneTool.InstallMSI(parentWindow);

                    Analytics.Analytics.Singleton.RegisterHit("General", "Install Tray MSI");
                };
                optionsWindow.ProxySettingsRequested += (s4, e4) =>
                {
                    var proxyWindow = new ProxyServerWindow();
                    proxyWindow.DataContext = userSettings;

                    // A system proxy is looked up only when a proxy object exists but its host is
                    // empty. A null ProxyServer makes the comparison false, which skips this
                    // block.
                    if (userSettings.ProxyServer?.Address.Host.Length == 0)
                    {
                        var autoProxy = WebRequest.DefaultWebProxy?.GetProxy(new Uri("https://gateway.relay-host.example/"));
                        // The default proxy gives back the target URI itself when no proxy applies
                        // to it, so a host equal to the target means there is nothing to copy.
                        if (autoProxy != null && autoProxy.Host != "gateway.relay-host.example")
                        {
                            // This is built from scheme, host and port, for example "http",
                            // "proxy.local" and 8080 give "http://proxy.local:8080/".
                            userSettings.ProxyServer.Address = new UriBuilder(autoProxy.Scheme, autoProxy.Host, autoProxy.Port).Uri;
                        }
                    }
                    // The dialog's password box is filled by hand here, and on confirm the
                    // password is read back from that box rather than from the settings.
                    proxyWindow.Password.Password = userSettings.ProxyServerPassword;

                    //make properties setting user settings not update while doing this:
                    var proxyAddress = userSettings.ProxyServer?.Address.Host;
                    // Snapshot of the proxy taken before the dialog edits the bound settings; the
                    // port falls back to 0 when no proxy is set. Only the restore branch uses
                    // these values.
                    var proxyUsername = userSettings.ProxyServerUsername;
                    var proxyPassword= userSettings.ProxyServerPassword;
                    var proxyPort = userSettings.ProxyServer?.Address.Port ?? 0;

                    // The flag is raised only while the modal dialog is open and lowered as soon
                    // as ShowDialog returns, before the result is applied.
                    userSettings.ignorePropertyUpdate = true;                    
                    var showWindow = proxyWindow.ShowDialog();                    
                    userSettings.ignorePropertyUpdate = false;

                    // A null result, or a cancel while a proxy host was set before, restores the
                    // saved address and credentials. A cancel with no host set before clears
                    // the proxy below.
                    if(showWindow == null || (showWindow == false && string.IsNullOrEmpty(proxyAddress) == false))
                    {
                        //set it back to what it was before
                        userSettings.ProxyServer.Address = new UriBuilder("http", proxyAddress, proxyPort).Uri;
                        // Credentials are rebuilt from the snapshot, so any name or password typed
                        // in the dialog is discarded. The rebuilt address always uses the http
                        // scheme, whatever scheme it had before.
                        userSettings.ProxyServer.Credentials = new NetworkCredential(proxyUsername, proxyPassword);
                    }
                    else if (showWindow == true && string.IsNullOrEmpty(userSettings.ProxyServerAddress) == false)
                    {
                        // On confirm with an address, a new WebProxy is built from the settings'
                        // address and port. Its credentials take the password from the dialog box,
                        // and that password is also saved back to the settings before the proxy is
                        // stored.
                        var proxyServer = new WebProxy(userSettings.ProxyServerAddress, userSettings.ProxyServerPort);
                        proxyServer.Credentials = new NetworkCredential(userSettings.ProxyServerUsername, proxyWindow.Password.Password);
                        userSettings.ProxyServerPassword = proxyWindow.Password.Password;
                        userSettings.ProxyServer = proxyServer;
                    }
                    else
                    {
                        // Confirming with an empty address, or cancelling with no host set
                        // before, clears the proxy.
                        userSettings.ProxyServer = null;
                    }

                    // Recorded for every outcome of the dialog.
                    Analytics.Analytics.Singleton.RegisterHit("General", "Proxy Settings");
                };
                optionsWindow.FirewallCheckRequested += (s5, e5) =>
                {
                    // Forwarded as this controller's own event; with no subscriber, nothing
                    // happens.
                    FirewallCheckRequested?.Invoke(this, EventArgs.Empty);
                };
                #endregion
            }
        }

        public event EventHandler FirewallCheckRequested;
    }
}
