/*
 * Runs the local reverse proxies that expose the host's web projects, and optionally tunnels them
 * to the internet, either in-process or through a standalone tray process reached over IPC by
 * vsClientService. The constructor wires handlers on the host context, the proxy list and the
 * status view model. Initialize then creates the login manager, hooks settings changes and wires
 * the status window. login and subdomainsController stay null until then, and
 * GetExternalServiceURLsAsync depends on both. RunProxies reconciles ProxyServers with the host's
 * current sites, adding new entries through CreateProxyServer and SetupProxyServer.
 * GetExternalServiceURLsAsync logs in and starts the tunnel, and most settings changes are written
 * back through UserSettings2.Save.
 */
using ConveyorClient_FirewallApp;
using IxviRel.RemoteDev;
using IxviRel.RemoteDev.Login;
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using Zallavio.Conveyor.Analytics;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.Auth;
using Zallavio.Conveyor.Client.Core.Firewall;
using Zallavio.Conveyor.Client.Core.IPC;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.Client.WindowService.IPC;
using Zallavio.Conveyor.Licensing;
using Zallavio.Conveyor.ReverseProxyService;
using Zallavio.Conveyor.ViewModels;
using Zallavio.Conveyor.WAN;
using Zallavio.Conveyor.WAN.SubdomainRegister;
using Path = System.IO.Path;
using System.Diagnostics;

namespace Zallavio.Conveyor
{
    public class ConveyorController
    {
        public static bool verboseLog = false;

        private StatusWindowViewModel statusWindowViewModel;
        UserSettings2 userSettings;
        /// <summary>
        /// Port search cursor passed by ref to ConveyorTunnelClient.GetPortFor, which may advance
        /// it. CreateProxyServer returns it and RunProxies stores it back, so each new proxy
        /// continues from where the previous search stopped. C# allows the const initializer below
        /// to be declared after its use.
        /// </summary>
        int nextPortNumber = startPortSearch;
        const int startPortSearch = 45455;
        IHostContext hostContext;

        /// <summary>
        /// Web API client for the tunnel service, built in the constructor with the WebProxy value
        /// at that moment. It is used for authentication tokens, subdomains and user messages.
        /// </summary>
        WebAPIClient externalService;
        /// <summary>
        /// IPC client for the standalone process, created only when the Pro flag is set at
        /// construction. While null or disconnected, proxies and tunnels are run in-process
        /// instead.
        /// </summary>
        VSClientServiceClient vsClientService;

        ILoginManager login;
        Window parentWindow;
        private RemoteIPResolver remoteIPResolver;
        private StandaloneTool proComponentManager;
        /// <summary>
        /// Created lazily by RunProxies and never replaced afterwards. After DebuggingBreak cancels
        /// it, every later connection test task scheduled with its token is cancelled as well.
        /// </summary>
        private CancellationTokenSource testConnectionCancellationTokenSource;
        private CancellationToken testConnectionCancellationToken;
        private bool isDebugPaused;
        private bool isDebugging = false;
        /// <summary>
        /// Cached authentication token, reused across GetExternalServiceURLsAsync calls until it is
        /// missing, expired or carries an authentication error.
        /// </summary>
        private TunnelToken tunnelServiceJWT;
        private System.Net.WebProxy systemProxyConfiguration;
        private ProjectSettingsHolder projectSettings;
        RemoteDevPackage.GetStatusWindowControlDelegate statusWindowControlGetter;

        private Client.Core.Logging logging;

        /// <summary>
        /// Built on first read only when an address is set and the port is above zero, with the
        /// configured username and password as credentials. Otherwise it returns null and re-checks
        /// the settings on every read. Once built, the object is kept even if the proxy settings
        /// change later. The getter reads the logging and userSettings fields, so the constructor
        /// must assign both before it reads this property.
        /// </summary>
        private System.Net.WebProxy WebProxy
        {
            get
            {
                if (systemProxyConfiguration == null && !string.IsNullOrEmpty(userSettings.ProxyServerAddress) && userSettings.ProxyServerPort > 0)
                {
                    logging.WriteOutputLog(string.Format("Using outgoing internet proxy: {0}:{1}", userSettings.ProxyServerAddress, userSettings.ProxyServerPort));
                    systemProxyConfiguration = new System.Net.WebProxy(userSettings.ProxyServerAddress, userSettings.ProxyServerPort);
                    systemProxyConfiguration.Credentials = new NetworkCredential(userSettings.ProxyServerUsername, userSettings.ProxyServerPassword);
                }

                return systemProxyConfiguration;
            }
        }

        public UserSettings2 UserSettings
        {
            get
            {
                return userSettings;
            }
        }

        /// <summary>
        /// Credentials from an older storage location. Initialize copies them into
        /// userSettings.Credentials only when that value is null or empty.
        /// </summary>
        private string legacyCredentials;
        private OptionsController optionsController = new OptionsController();
        private SubdomainsController subdomainsController;

        private JoinableTaskFactory joinableTaskFactory;

        public ConveyorController(
            RemoteDevPackage.GetStatusWindowControlDelegate statusWindowControlGetter,
            string legacyCredentials,
            Client.Core.Logging logging,
            UserSettings2 userSettings,
            IHostContext hostContext,
            JoinableTaskFactory joinableTaskFactory
        )
        {
            // The resolver is built from the constructor parameter here, because the userSettings
            // field is not assigned until a few lines below.
            this.remoteIPResolver = new RemoteIPResolver(userSettings);
            this.projectSettings = ProjectSettings.GetHolder();
            this.statusWindowControlGetter = statusWindowControlGetter;
            this.legacyCredentials = legacyCredentials;
            this.logging = logging;

            // The proxy list must exist before the view model and SetUpNewProxyHandler, which both
            // bind to it.
            ProxyServers = new ProxyServers();
            this.userSettings = userSettings;
            // This runs after logging and userSettings are assigned, because the WebProxy getter
            // uses both of them.
            externalService = new WebAPIClient(logging, projectSettings, WebProxy, userSettings);
            this.joinableTaskFactory = joinableTaskFactory;

            // parentWindow has not been set yet at this point, so the standalone tool receives
            // null for its window.
            proComponentManager = new StandaloneTool(this.UserSettings, this.parentWindow, projectSettings.Get("ConveyorStandaloneFileName"));
            if (userSettings.IsPro)
            {
                vsClientService = new VSClientServiceClient(this.logging);

                // When the standalone process is already running, fault changes are marshalled to
                // the main thread before the bound view model flag is touched. The connection
                // attempt then starts in the background.
                if (proComponentManager.IsStandaloneRunning())
                {
                    vsClientService.FaultedChanged += (o, e) => joinableTaskFactory.RunAsync(async () =>
                    {
                        await joinableTaskFactory.SwitchToMainThreadAsync();
                        statusWindowViewModel.IsCannotConnectIPC = e.IsFaulted;
                    });
                    CheckIPCConnection();
                }
            }

            statusWindowViewModel = new StatusWindowViewModel(ProxyServers, userSettings, remoteIPResolver);
            SetUpNewProxyHandler();

            optionsController.FirewallCheckRequested += OptionsController_FirewallCheckRequested;

            this.hostContext = hostContext;
            // On host shutdown, the standalone process is asked in a background task to drop the
            // sites this instance registered, and the local proxies are then stopped. The
            // background task is not awaited, so shutdown does not wait for the IPC call.
            this.hostContext.HostStopping += (o, e) =>
            {
                if ((vsClientService != null) && vsClientService.IsConnected)
                {
                    Task.Run(() => { vsClientService.RemoveProxyServers(ProxyServers.Select(t => t.GetProxiedWebSite())); });
                }
                ProxyServers.Stop();
            };
            this.hostContext.NeedDockerPortToBeSet += (o, e) =>
            {
                // The flag is set only when the user answers Yes, so answering No lets the same
                // prompt appear again on the next request.
                if (!haveShownDockerMessage && MessageBoxResult.Yes == MessageBoxShow(this.ParentWindow,
                    "You have a Docker project but Conveyor cannot determine the port, please explicitly set the sslPort or httpPort in launchSettings.json, under the 'Docker' section, click Yes to open a Help page on this.", "Docker projects need sslPort to be set.",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Exclamation))
                {
                    haveShownDockerMessage = true;
                    Process.Start("https://devtunnel.example/Help/Connecting_to_Docker_remotely_during_development");
                }
            };

            statusWindowViewModel.DeleteCommand.BeforeExecute += (sender, he) =>
            {
                // Setting Handled to true cancels the delete. Any answer other than OK, including
                // closing the box, keeps the rows.
                he.Handled = MessageBoxShow(
                    this.ParentWindow,
                    "This will remove both the HTTP and HTTPS Remote URL rows.", "Are you sure?",
                    MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) !=
                MessageBoxResult.OK;
            };

            // Presumably this lets the settings object notice edits made to its file by other
            // processes.
            this.userSettings.EnsureFileSystemWatcher();

            //run this so there is transferred over pipe incase standalone tray launch after RD launched
            if (userSettings.IsPro && !proComponentManager.IsStandaloneRunning())
            {
                // Polls every 5 seconds on a thread pool thread while the standalone process is
                // absent. When it appears, the timer stops so that ReconnectToIPC runs only once.
                System.Timers.Timer standaloneMonitorTimer = new System.Timers.Timer(5000);
                standaloneMonitorTimer.AutoReset = true;

                standaloneMonitorTimer.Elapsed += (o, e) =>
                {
                    if (proComponentManager.IsStandaloneRunning())
                    {
                        standaloneMonitorTimer.Stop();
                        ReconnectToIPC();
                    }
                };

                standaloneMonitorTimer.Start();
            }
        }

        /// <summary>
        /// Makes sure the tray process runs and then connects. The callback runs only if the
        /// connection was down when the check began. If it is then connected, local proxies are
        /// stopped, and during a debug session ToggleActive rebuilds them through the IPC path.
        /// </summary>
        private void ReconnectToIPC()
        {
            proComponentManager.EnsureStandaloneTrayRunning();
            CheckIPCConnection(() =>
            {
                if (vsClientService.IsConnected)
                {
                    ProxyServers.Stop();
                    if (isDebugging) ToggleActive();
                }
            });
        }

        /// <summary>
        /// Runs on demand from the options UI. The helper is launched when firewall issues are
        /// found; otherwise a plain confirmation is shown.
        /// </summary>
        private void OptionsController_FirewallCheckRequested(object sender, EventArgs e)
        {
            if (ConveyorClient_FirewallApp.Firewall.IsFirewallIssues())
            {
                Analytics.Analytics.Singleton.RegisterHit("Firewall issues", "Launch helper by user request");
                HelperLauncher.Launch(projectSettings, logging, message => MessageBox.Show(parentWindow, message, "Conveyor"));
            }
            else
            {
                MessageBoxShow(ParentWindow, "No firewall issues detected.");
            }
        }

        /// <summary>
        /// Overload that also passes a default result and discards the user's answer. Like the
        /// other overloads, it shows an unowned box when no parent window is known.
        /// </summary>
        private static void MessageBoxShow(Window parentWindow, string text, string caption, MessageBoxButton oK1, MessageBoxImage error, MessageBoxResult oK2)
        {
            if (parentWindow != null)
            {
                MessageBox.Show(parentWindow, text, caption, oK1, error, oK2);
            }
            else
            {
                MessageBox.Show(text, caption, oK1, error, oK2);
            }
        }

        /// <summary>
        /// Starting a session clears any earlier paused state, so the delayed connection check in
        /// RunProxies can show its warning again.
        /// </summary>
        internal void RemoteDevPackage_DebuggingStart()
        {
            isDebugPaused = false;
            isDebugging = true;
        }

        internal void RemoteDevPackage_DebuggingBreak()
        {
            // Pausing the debugger cancels a pending connection test through the shared token
            // source, and sets the flag that suppresses the warning dialog in a test that is
            // already running.
            isDebugPaused = true; /// this might never get fired! 
            if (testConnectionCancellationTokenSource != null)
            {
                if (testConnectionCancellationTokenSource.Token.CanBeCanceled)
                {
                    testConnectionCancellationTokenSource.Cancel();
                }
            }
        }

        /// <summary>
        /// Public overload that returns the user's choice. Callers compare the result with Yes or
        /// OK to decide whether to go on.
        /// </summary>
        public static MessageBoxResult MessageBoxShow(Window parentWindow, string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            if (parentWindow != null)
            {
                return MessageBox.Show(parentWindow, text, caption, button, icon);
            }
            else
            {
                return MessageBox.Show(text, caption, button, icon);
            }
        }

        private static MessageBoxResult MessageBoxShow(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }

        private static MessageBoxResult MessageBoxShow(Window parentWindow, string text)
        {
            if (parentWindow != null)
            {
                return MessageBox.Show(parentWindow, text);
            }
            else
            {
                return MessageBox.Show(text);
            }
        }

        private static MessageBoxResult MessageBoxShow(Window parentWindow, string text, string caption)
        {
            if (parentWindow != null)
            {
                return MessageBox.Show(parentWindow, text, caption);
            }
            else
            {
                return MessageBox.Show(text, caption);
            }
        }

        /// <summary>
        /// Lets the user add a site by typing into the grid's blank row. AddingNew supplies a
        /// placeholder wrapper, and ListChanged turns an edited placeholder into a real proxy and a
        /// persisted custom site.
        /// </summary>
        public void SetUpNewProxyHandler()
        {
            ProxyServers.AllowNew = true;
            ProxyServers.AddingNew += (s, e) =>
            {
                // The placeholder starts with tab-only LocalURL text and is marked
                // IsNewItemPlaceholder, which is the only way the ListChanged handler tells it
                // apart from real rows.
                e.NewObject = new ReverseProxyServerWrapper
                {
                    LocalURL = "\t\t",
                    RemoteURL = "",
                    ExternalURL = "",
                    IsNewItemPlaceholder = true
                };
            };
            ProxyServers.ListChanged += (s, e) =>
            {
                try
                {
                    // Only edits of an existing index are handled. The RemoveAt below raises its
                    // own ListChanged of a different type, which this filter ignores.
                    if (e.ListChangedType == ListChangedType.ItemChanged && e.NewIndex < ProxyServers.Count && e.NewIndex >= 0)
                    {
                        IReverseProxyServer prs = ProxyServers[e.NewIndex];
                        if (prs != null)
                            if (prs is ReverseProxyServerWrapper)
                                if ((prs as ReverseProxyServerWrapper).IsNewItemPlaceholder)
                                {
                                    //force a pasted URL into two parts
                                    ProxyServers.RemoveAt(e.NewIndex);
                                    // The outer else further down handles text that is not an
                                    // absolute URI, and the inner else handles absolute URIs whose
                                    // scheme is not http or https.
                                    if (Uri.IsWellFormedUriString(prs.LocalStartupURL, System.UriKind.Absolute))
                                        if (prs.LocalStartupURL.StartsWith("http://") || prs.LocalStartupURL.StartsWith("https://"))
                                        {
                                            var localStartupURL = prs.LocalStartupURL;
                                            var uriBuilder = new UriBuilder(localStartupURL);
                                            prs.LocalURL = uriBuilder.Scheme + "://" + uriBuilder.Host + ":" + uriBuilder.Port;

                                            //Check for dupe local URLs that are already in the master list of proxies
                                            if (!UrlIsProxied(prs.LocalURL, ProxyServers))
                                            {
                                                //new tab added.  Ask for name :) so its persistable :S

                                                string suggestion = prs.LocalURL.ToLower();
                                                //trim off http:// https://
                                                suggestion = suggestion.Replace("http://", "");
                                                suggestion = suggestion.Replace("https://", "");

                                                suggestion = suggestion.Replace('/', '-');
                                                suggestion = suggestion.Replace(':', '-');
                                                suggestion = suggestion.Replace('.', '-');
                                                suggestion = AskForSiteName(suggestion);
                                                // An empty answer means the dialog was cancelled.
                                                // The placeholder has already been removed, so
                                                // nothing is added.
                                                if (suggestion.Length > 0)
                                                {
                                                    // The GUID is derived from the local URL, and the
                                                    // site is flagged as user defined, so RunProxies
                                                    // later avoids picking it as the connection test
                                                    // server.
                                                    IISWebSite newWebSite = new IISWebSite(suggestion, prs.LocalURL, new Uri(prs.LocalURL), "", new ConveyorGUID(prs.LocalURL), true);
                                                    this.CreateProxyServer(newWebSite);
                                                    // CreateProxyServer has just saved the settings.
                                                    // They are reloaded from disk before the site is
                                                    // appended, so that the second save keeps any
                                                    // changes made elsewhere.
                                                    userSettings.Load();
                                                    userSettings.CustomReverseProxyServers.Add(newWebSite);
                                                    try
                                                    {
                                                        UserSettings2.Save(userSettings);
                                                    }
                                                    catch (UnauthorizedAccessException unauthorizedAccessException)
                                                    {
                                                        MessageBoxShow(this.ParentWindow, "Sorry, Conveyor doesn't have permission to write its settings file.  Please give Write permission to your user for the folder " + Environment.GetFolderPath(Client.Core.Helper.GetApplicationDataFolder()), "Cannot write settings file!");
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                MessageBoxShow(this.ParentWindow, "Sorry, that URL is already listed.", "Invalid URL", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                                            }
                                        }
                                        else
                                        {
                                            MessageBoxShow(this.ParentWindow, "Sorry, that URL is invalid, remember to include HTTP:// or HTTPS://.", "Invalid URL", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                                        }
                                        else
                                    {
                                        MessageBoxShow(this.ParentWindow, "Sorry, that URL is invalid, remember to include HTTP:// or HTTPS://.", "Invalid URL", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                                    }

                                }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in this handler, including a URI that cannot be parsed inside
                    // UrlIsProxied, ends up here and is shown with its full exception text.
                    MessageBoxShow(this.ParentWindow, ex.ToString(), "Error");
                }
            };
        }

        /// <summary>
        /// Returns the edited text only when the dialog result is true. Cancel or close returns an
        /// empty string.
        /// </summary>
        private string AskForSiteName(string suggestion)
        {
            QuestionWindow nameDialog = new QuestionWindow();
            nameDialog.Owner = this.ParentWindow;
            nameDialog.QuestionLabel.Text = "Please enter a unique site name, this will be used in the Conveyor subdomain.";
            nameDialog.AnswerTB.Text = suggestion;
            nameDialog.AnswerTB.SelectAll();
            if (nameDialog.ShowDialog() == true)
            {
                return nameDialog.AnswerTB.Text;
            }
            return "";
        }

        /// <summary>
        /// Compares with Uri equality, so differences that the Uri class normalizes, such as host
        /// letter case, still count as a match. Only entries of type ReverseProxyServer count, so
        /// wrapper rows with the same URL do not block a new entry.
        /// </summary>
        public static bool UrlIsProxied(String localURL, ProxyServers proxyServers)
        {
            Uri baseUri = new Uri(localURL);

            //Check for dupe local URLs that are already in the master list of proxies
            foreach (IReverseProxyServer p in proxyServers)
            {
                if (baseUri == new Uri(p.LocalURL))
                {
                    //is there an existing fresh one?
                    if (p is ReverseProxyServer)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal void Shutdown()
        {
            // The TunnelClient getter builds the client on first read, so this call constructs one
            // when none exists yet before shutting it down.
            if (TunnelClient != null) TunnelClient.Shutdown();
        }

        StatusWindowControl _StatusWindowControl;

        /// <summary>
        /// Created on first access through the host delegate. The first access also records the
        /// owning window and attaches the thread factory and the view model, so every later use
        /// shares that one bound instance.
        /// </summary>
        private StatusWindowControl StatusWindowControl
        {
            get
            {
                if (_StatusWindowControl == null)
                {
                    _StatusWindowControl = statusWindowControlGetter();
                    parentWindow = Window.GetWindow(_StatusWindowControl);
                    _StatusWindowControl.JoinableTaskFactory = joinableTaskFactory;
                    _StatusWindowControl.DataContext = statusWindowViewModel;
                }
                return _StatusWindowControl;
            }
        }

        public ProxyServers ProxyServers { get; internal set; }

        /// <summary>
        /// Resolved again whenever the cached window is missing or hidden. It can still be null,
        /// which every MessageBoxShow overload handles by showing an unowned box.
        /// </summary>
        public Window ParentWindow
        {
            get
            {
                if (parentWindow == null || !parentWindow.IsVisible)
                {
                    parentWindow = Window.GetWindow(StatusWindowControl);
                }
                return parentWindow;
            }
        }

        /// <summary>
        /// The lambda body must be a plain member access, otherwise the cast throws
        /// InvalidCastException. For example, () =&gt; userSettings.Enabled yields "Enabled", which
        /// the settings handler compares with PropertyChanged names.
        /// </summary>
        public static string GetPropertyName<TValue>(System.Linq.Expressions.Expression<Func<TValue>> propertyId)
        {
            return ((System.Linq.Expressions.MemberExpression)(propertyId.Body)).Member.Name;
        }

        internal void RemoteDevPackage_DebuggingStopped()
        {
            isDebugPaused = false;
            isDebugging = false;
            // Ending a session only updates the status display. The proxies themselves keep
            // running.
            StatusWindowControl.NotifyProxiesStopped();
        }

        /// <summary>
        /// Disabling stops every proxy. Enabling runs the full reconcile in RunProxies and then
        /// raises BecameActive.
        /// </summary>
        public void ToggleActive()
        {
            if (!userSettings.Enabled)
            {
                ProxyServers.Stop();
            }
            else
            {
                RunProxies();

                BecameActive?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ForgetCredentialsRequested;
        public event EventHandler BecameActive;

        /// <summary>
        /// Matches existing proxies to the host's current sites by GUID and scheme, creates the
        /// missing ones, and drops the ones whose sites have gone. It then starts the list and
        /// schedules a delayed remote connection test.
        /// </summary>
        public void RunProxies()
        {
            StatusWindowControl.NotifyProxiesRunning();
            // A null site list skips everything except the running notice. The custom sites are
            // appended to the list returned by the host.
            var sites = this.hostContext.GetWebSites();
            if (sites != null)
            {
                if (this.UserSettings.CustomReverseProxyServers != null)
                    sites.AddRange(this.UserSettings.CustomReverseProxyServers);

                //use this for connection test on regular web UI, not the debug proxy as it will probably fail because its not web UI
                IReverseProxyServer connectionTestServer = null;

                // Collects every URL a surviving proxy may handle. An existing match adds only the
                // site URI, while a new one also adds the last proxy's LocalURL.
                var foundUniqueWebsites = new List<string>();
                string s = "";
                foreach (var website in sites)
                {
                    int port = 0;

                    // Lookup is by GUID plus the HTTPS flag, so the http and https proxies of one
                    // site are separate entries.
                    IReverseProxyServer prs = ProxyServers.FindServerForGUID(website.ConveyorGUID, website.IsHTTPS);
                    if (prs != null)
                    {
                        port = prs.Port;

                        if (prs.LocalPort != website.Uri.Port)
                        {
                            //The local port in DevelopmentServerPort has changed since the proxy was set up, must refresh it!!
                            string normalizedLocalURL;
                            var normalized = SolutionProxies.GenerateNormalizedUri(website.Uri.AbsoluteUri, out normalizedLocalURL, this.logging);
                            prs.ProxiedURL = ReverseProxyServer.NormalizeUrl(normalized.AbsoluteUri);
                        }

                        s += website.Uri.AbsoluteUri + " on " + port + "\r\n";

                        // The first proxy that is not user defined becomes the test target, so
                        // custom user-entered sites are never used for the connection check.
                        if (!prs.IsUserDefined && connectionTestServer == null)
                            connectionTestServer = prs;

                    }
                    else
                    {
                        // When the settings folder is not writable, CreateProxyServer returns 0,
                        // which then becomes the next port cursor. It can add two proxies, and the
                        // last list entry is the SSL one added second.
                        nextPortNumber = CreateProxyServer(website);
                        if (ProxyServers.Count > 0)
                        {
                            foundUniqueWebsites.Add(ProxyServers[ProxyServers.Count - 1].LocalURL);
                            s += website.Uri.AbsoluteUri + " on " + ProxyServers[ProxyServers.Count - 1].Port + "\r\n";

                            if (!ProxyServers[ProxyServers.Count - 1].IsUserDefined && connectionTestServer == null)
                                connectionTestServer = ProxyServers[ProxyServers.Count - 1];
                        }
                    }

                    foundUniqueWebsites.Add(website.Uri.AbsoluteUri);
                }

                //Now remove the proxyservers that are not in the foundUniqueWebsites list, i.e. they have died since the last time we asked
                for (int i = 0; i < ProxyServers.Count; i++)
                {
                    bool found = false;
                    foreach (var site in foundUniqueWebsites)
                    {
                        if (ProxyServers[i].IsHandlingBackendURL(site))
                        {
                            found = true;
                        }
                        else
                        {
                            this.logging.WriteOutputLog("ProxyServers[i] " + ProxyServers[i].ProxiedURL + " != " + site + ", and LocalURL was " + ProxyServers[i].LocalURL);
                        }
                    }
                    if (!found)
                    {
                        try
                        {
                            ProxyServers[i].Stop();
                        }
                        catch (Exception) { }
                        // The post-decrement keeps the loop on the same slot after removal. For
                        // example, with [A,B,C], removing B at i=1 sets i to 0, and the loop's
                        // increment brings it back to 1, which now holds C.
                        ProxyServers.RemoveAt(i--);
                    }
                }

                ProxyServers.Run();

                if (testConnectionCancellationTokenSource == null)
                    testConnectionCancellationTokenSource = new CancellationTokenSource();

                testConnectionCancellationToken = testConnectionCancellationTokenSource.Token;

                // Passing the token only stops the task if cancellation happens before it starts.
                // Task.Delay does not observe it, so a pause during the wait is handled instead by
                // the isDebugPaused check below.
                Task.Run(async () =>
                {
                    await Task.Delay(10000); // Ensure connection has fully resolved

                    var connectionOK = true;
                    if (connectionTestServer != null)
                    {
                        connectionOK = connectionTestServer.TestRemoteURLConnection();
                    }

                    // The flag is set by Initialize when GrantPro fails. It is shown here once, on
                    // the main thread, and then cleared.
                    if (needShowProWarning)
                    {
                        await joinableTaskFactory.SwitchToMainThreadAsync();
                        MessageBoxShow(ParentWindow, "Sorry, your settings indicate that you have the Pro upgrade however the key is invalid on this machine, please contact support@devtunnel.example, including the log file (available under Options) would help.", "Conveyor");
                        needShowProWarning = false;
                    }

                    // Opens the options panel with the IP hint when the test fails while proxies
                    // run and the debugger is not paused. With counts 0, 1 and 2 passing the
                    // check, this happens at most three times per controller.
                    if (timesHaveShownConnectionWarning <= 2 && ProxyServers.IsRunning && !connectionOK && !isDebugPaused)
                    {
                        await joinableTaskFactory.SwitchToMainThreadAsync();
                        optionsController.ShowOptions(this.userSettings, this.login, StatusWindowControl.OptionsUserControl);
                        statusWindowViewModel.IsOptionsOpen = true;
                        statusWindowViewModel.IsTryChangingIPVisible = true;
                        timesHaveShownConnectionWarning++;
                    }
                }, testConnectionCancellationToken);
            }
        }

        /// <summary>
        /// Runs the connect attempt on a thread pool worker and does nothing if already connected.
        /// The callback is queued to the main thread whether or not ConnectToService succeeded,
        /// because its bool result is ignored. The worker disposes itself at the end of its own
        /// DoWork.
        /// </summary>
        private void CheckIPCConnection(Action andThen = null)
        {
            var bw = new BackgroundWorker();
            bw.DoWork += (o, e) =>
            {
                if (!vsClientService.IsConnected)
                {
                    ConnectToService();
                    if (andThen != null)
                        joinableTaskFactory.RunAsync(async () =>
                        {
                            await joinableTaskFactory.SwitchToMainThreadAsync();
                            andThen();
                        });
                }
                bw.Dispose();
            };
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Records the site's path, GUID and name in settings and creates its proxies. It returns
        /// the port cursor after any advance by GetPortFor, or 0 without creating anything when
        /// settings cannot be written.
        /// </summary>
        private int CreateProxyServer(IISWebSite website)
        {
            if (!userSettings.hasNeededPermission)
            {
                return 0;
            }
            userSettings.Load(); //multiple instances of VS might have changed the settings file
            // Paths are keyed in upper case, so the same folder with different letter case maps to
            // one entry.
            if (userSettings.ProjectPathMap.ContainsKey(website.PhysicalPath.ToUpper()))
            {
                //Project has changed GUID
                if (userSettings.ProjectPathMap[website.PhysicalPath.ToUpper()] != website.ConveyorGUID)
                {
                    ConveyorGUID oldGUID = userSettings.ProjectPathMap[website.PhysicalPath.ToUpper()];
                    // When a project's GUID changes, its old name entry is dropped and both its
                    // secure and insecure reserved ports move to the new GUID, so the remote ports
                    // stay the same.
                    userSettings.ProjectGUIDNameMap.Remove(oldGUID);

                    //UPDATE the port maps! 
                    ProjectGUIDHTTPSKey2 oldKey = new ProjectGUIDHTTPSKey2() { ConveyorGUID = oldGUID, Secure = true };
                    //remove existing entry and replace it
                    if (userSettings.ProjectPortMap.ContainsKey(oldKey))
                    {
                        //switch port for ProjectGUIDHTTPSKey2 (when 'secure')
                        int port = userSettings.ProjectPortMap[oldKey];
                        userSettings.ProjectPortMap.Remove(oldKey);
                        userSettings.ProjectPortMap[new ProjectGUIDHTTPSKey2() { ConveyorGUID = website.ConveyorGUID, Secure = true }] = port;
                    }

                    //And again for insecure version
                    oldKey = new ProjectGUIDHTTPSKey2() { ConveyorGUID = oldGUID, Secure = false };
                    if (userSettings.ProjectPortMap.ContainsKey(oldKey))
                    {
                        //switch port for ProjectGUIDHTTPSKey2 (when 'not secure')
                        int port = userSettings.ProjectPortMap[oldKey];
                        userSettings.ProjectPortMap.Remove(oldKey);
                        userSettings.ProjectPortMap[new ProjectGUIDHTTPSKey2() { ConveyorGUID = website.ConveyorGUID, Secure = false }] = port;
                    }
                }
            }

            userSettings.ProjectPathMap[website.PhysicalPath.ToUpper()] = website.ConveyorGUID;
            userSettings.ProjectGUIDNameMap[website.ConveyorGUID] = website.SiteName;

            bool notifiedProblem;

            try
            {
                // A failed save only shows a message. Proxy creation still goes ahead with the
                // in-memory settings.
                UserSettings2.Save(userSettings);
            }
            catch (UnauthorizedAccessException)
            {
                MessageBoxShow(this.ParentWindow, "Sorry, Conveyor doesn't have permission to write its settings file.  Please give Write permission to your user for the folder " + Environment.GetFolderPath(Client.Core.Helper.GetApplicationDataFolder()), "Cannot write settings file!");
            }

            notifiedProblem = false;

            // An http site gets a non-SSL shadow proxy plus an SSL proxy, while an https site gets
            // only the SSL proxy. The second call overwrites notifiedProblem from the first.
            if (website.Uri.AbsoluteUri.StartsWith("http:") )
            {
                SetupProxyServer(website, false, true, out notifiedProblem);
            }
            SetupProxyServer(website, true, false, out notifiedProblem);

            return nextPortNumber;
        }

        /// <summary>
        /// Callback passed to ObtainProxyServer. It may be raised off the UI thread, so it switches
        /// to the main thread before showing the dialog.
        /// </summary>
        private async void NewRootCertificateCreatedHandlerAsync()
        {
            await joinableTaskFactory.SwitchToMainThreadAsync();
            MessageBoxShow(this.ParentWindow, "A new root certificate has been created for you, you should install it on any devices connecting to the Remote URL, if you have done this in the past you MUST install this new certificate as the old one has expired.  Please click the certificate icon for further instructions.", "Certificates");
        }

        /// <summary>
        /// Without a connected IPC client, a port is reserved and a proxy is built and started
        /// in-process. Otherwise the standalone process supplies it, and the result can be null, in
        /// which case nothing is added.
        /// </summary>
        private IReverseProxyServer SetupProxyServer(IISWebSite website, bool useSSL, bool isHttpShadow, out bool notifiedProblem)
        {
            if (vsClientService == null || !vsClientService.IsConnected)
            {
                // The flag lives only for this call, so the callback can show at most one message
                // box per GetPortFor call.
                var didNotifyProblem = false; //don't notify twice, since this call happens once for http and once for https version
                int port = ConveyorTunnelClient.GetPortFor(website.ConveyorGUID, useSSL, ref nextPortNumber, userSettings, (message) =>
               {
                   if (!didNotifyProblem)
                   {
                       didNotifyProblem = true;
                       MessageBoxShow(this.ParentWindow, message, "Conveyor");
                   }
               });
                notifiedProblem = didNotifyProblem;

                IReverseProxyServer newPRS = ReverseProxyServer.ObtainProxyServer(
                    website.PhysicalPath,
                    website.Uri.AbsoluteUri,
                    port,
                    website.ConveyorGUID,
                    website.SiteName,
                    useSSL,
                    website.VirtualFolder,
                    isHttpShadow,
                    website.StartupPath,
                    logging,
                    projectSettings,
                    website.IsUserDefined,
                    this.remoteIPResolver,
                    this.ProxyServers,
                    NewRootCertificateCreatedHandlerAsync);

                // Dispatcher.Invoke is handed over so that the list change can run on the UI
                // thread the bound grid needs.
                this.ProxyServers.Add(newPRS, System.Windows.Application.Current.Dispatcher.Invoke);
                newPRS.AddAndStart();
                return newPRS;
            }

            var vsProxy = vsClientService.GetProxyServer(website, useSSL, isHttpShadow);
            if (vsProxy != null)
            {
                // Proxies from the standalone process get this instance's resolver before joining
                // the list.
                vsProxy.UpdateRemoteIPResolver(remoteIPResolver);
                this.ProxyServers.Add(vsProxy, Application.Current.Dispatcher.Invoke);
            }
            notifiedProblem = false;

                return vsProxy;
        }

        /// <summary>
        /// Hooks the status window's user commands and creates subdomainsController.
        /// GetExternalServiceURLsAsync uses that controller, so this must run, through Initialize,
        /// before any tunnel start.
        /// </summary>
        private void IntializeStatusWindow()
        {
            StatusWindowControl.AccessOverInternetRequested += async (sender, e) =>
            {
                await GetExternalServiceURLsAsync(true);
                Analytics.Analytics.Singleton.RegisterHit("Tunnel", "Open Login");
            };

            StatusWindowControl.ResendRequestRequested += async (sender, e) =>
            {
                await ResendRequest(e.RequestResponsePair);
            };

            StatusWindowControl.ShowOptionsRequested += (s, e) => { optionsController.ShowOptions(userSettings, login, StatusWindowControl.OptionsUserControl); };
            StatusWindowControl.upgradeProUserControl.Register += StatusWindowControl_Register;

            StatusWindowControl.cannotConnectUserControl.ReconnectToIPCRequested += (o, e) => ReconnectToIPC();

            subdomainsController = new SubdomainsController(externalService, StatusWindowControl.SubdomainsUserControl, userSettings, joinableTaskFactory, this.ProxyServers);

            statusWindowViewModel.ChangeSubdomainRequested += (object sender, string url) =>
            {
                subdomainsController.ChangeSubdomain(url);
            };
            // After a subdomain changes, the panel is closed and the tunnel is started again so
            // the new subdomain takes effect.
            subdomainsController.SubdomainUpdated += async (object sender, SubdomainViewModel subdomainViewModel) =>
            {
                Analytics.Analytics.Singleton.RegisterHit("Tunnel", "Reconnect subdomain update");
                statusWindowViewModel.IsSubdomainsOpen = false;
                await GetExternalServiceURLsAsync(true);
            };

            StatusWindowControl.UpgradeWindowRequested += (s, e) =>
            {
                if (Analytics.Analytics.Singleton != null) Analytics.Analytics.Singleton.RegisterHit("Upgrade", "Show Pro upgrade window");
                statusWindowViewModel.IsUpgradeOpen = true;
            };
        }

        /// <summary>
        /// Replays a captured request and discards the response. A WebException, which
        /// HttpWebRequest raises for error status codes as well as for network failures, is
        /// ignored.
        /// </summary>
        private async Task ResendRequest(RequestResponsePair requestResponsePair)
        {
            var request = requestResponsePair.GenerateHttpWebRequest();
            try
            {
                await request.GetResponseAsync();

            }
            catch (WebException ex)
            {

            }
        }

        private async void StatusWindowControl_Register(object sender, EventArgs e)
        {
            await RegisterUpgrade(userSettings, logging, projectSettings, ParentWindow, statusWindowViewModel, WebProxy);
        }

        /// <summary>
        /// Static, so it can be called without a controller. Outcomes: a null result means the
        /// server could not be reached, ActivateOK turns on the Pro flags and their defaults,
        /// AlreadyActivated means no slots are left, and anything else shows the server's message.
        /// Exceptions are caught and shown.
        /// </summary>
        public static async Task RegisterUpgrade(UserSettings userSettings, Client.Core.Logging logging, ProjectSettingsHolder projectSettings, Window parentWindow, StatusWindowViewModel statusWindowViewModel, System.Net.WebProxy systemProxyConfiguration)
        {
            try
            {
                if (Analytics.Analytics.Singleton != null) Analytics.Analytics.Singleton.RegisterHit("Upgrade", "Key Entered");
                var result = await new Licensing.Activator(logging, projectSettings, systemProxyConfiguration, userSettings).Activate(new ViewModels.ActivationViewModel() { Key = userSettings.LicenseKey, AnonymousId = userSettings.AnonymousId });
                if (result != null && result.ActivateOK)
                {
                    MessageBoxShow(parentWindow, "Thank you for registering, Conveyor has been upgraded to Pro.  Please restart Visual Studio. You can use the gear icon in Conveyor to activate Pro features and install the Conveyor tray application if desired.", "Conveyor");
                    // The confirmation is shown before the flags change. LocalKey holds the
                    // machine name passed through ConveyorTunnelClient.Encrypt.
                    userSettings.LocalKey = ConveyorTunnelClient.Encrypt(Environment.MachineName);
                    userSettings.IsPro = true;
                    statusWindowViewModel.IsPro = true;
                    statusWindowViewModel.IsUpgradeInvisible = true;
                    statusWindowViewModel.IsUpgradeVisible = false;
                    userSettings.UseUniquePortNumbers = true;
                    userSettings.RunConveyorWithoutDebugging = true;
                }
                else if (result == null)
                {
                    MessageBoxShow(parentWindow, "Sorry, could not connect to the devtunnel.example server to activate, please retry later or contact support@devtunnel.example.", "Conveyor");
                }
                else if (result.AlreadyActivated)
                {
                    MessageBoxShow(parentWindow, "Sorry, activation failed because there are no remaining activation slots, please contact support@devtunnel.example " + result.ErrorMessage + ".", "Conveyor");
                }
                else
                {
                    MessageBoxShow(parentWindow, "Sorry, activation failed, please contact support@devtunnel.example " + result.ErrorMessage + ".", "Conveyor");
                }
            }
            catch (Exception ex)
            {
                MessageBoxShow(parentWindow, "Sorry, an exception occurred during register, please contact support@devtunnel.example.\r\n\r\n" + ex.ToString(), "Conveyor");
            }
        }

        /// <summary>
        /// Second setup stage after the constructor. The analytics singleton must come first,
        /// because later lines here call Analytics.Singleton without a null check. After that come
        /// the config folder, login, the settings-change handler, the status window wiring, the Pro
        /// licence and firewall checks, and finally the user message poller.
        /// </summary>
        public void Initialize()
        {
            Analytics.Analytics.InitializeAnalyticsSingleton(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), userSettings, logging);
            string configFolder = Path.Combine(Environment.GetFolderPath(Client.Core.Helper.GetApplicationDataFolder()), "Conveyor");

            if (!Directory.Exists(configFolder))
            {
                Directory.CreateDirectory(configFolder);
            }

            login = new PassiveLoginManager(userSettings);
            login.ForgetCredentialsRequested += (o, e) => ForgetCredentialsRequested?.Invoke(this, EventArgs.Empty);

            if (userSettings.Credentials == null || userSettings.Credentials.Length == 0)
            {
                //Upgrade to new credential storage method
                if (this.legacyCredentials != null && this.legacyCredentials.Length > 0)
                {
                    userSettings.Credentials = this.legacyCredentials;
                }
            }

            // Every change saves the whole settings file first. Only Enabled, UseUniquePortNumbers
            // when switched on, and ProxyServerAddress then get extra handling.
            userSettings.PropertyChanged += (o, e) =>
            {
                try
                {
                    UserSettings2.Save(userSettings);
                }
                catch (UnauthorizedAccessException unauthorizedAccessException)
                {
                    MessageBoxShow(this.ParentWindow, "Sorry, Conveyor doesn't have permission to write its settings file.  Please give Write permission to your user for the folder " + Environment.GetFolderPath(Client.Core.Helper.GetApplicationDataFolder()), "Cannot write settings file!");
                }

                if (e.PropertyName == GetPropertyName(() => userSettings.Enabled))
                {
                    ToggleActive();
                    StatusWindowControl.UpdateStatus(userSettings.Enabled);
                }
                else if (e.PropertyName == GetPropertyName(() => userSettings.UseUniquePortNumbers) && userSettings.UseUniquePortNumbers)
                {
                    // Switching unique ports on freezes each running proxy's current port into the
                    // map, keyed by GUID and by whether its remote URL is https.
                    foreach (IReverseProxyServer prs in this.ProxyServers)
                    {
                        // An existing entry for the same GUID and scheme pair is replaced by the
                        // running proxy's port.
                        this.userSettings.ProjectPortMap[new ProjectGUIDHTTPSKey2() { ConveyorGUID = prs.ConveyorGUID, Secure = prs.RemoteURL.StartsWith("https:") }] = prs.Port;
                    }
                }
                else if (e.PropertyName == GetPropertyName(() => userSettings.ProxyServerAddress))
                {
                    // Changing the outgoing proxy address only stops the local proxies. The cached
                    // WebProxy object is not rebuilt.
                    ProxyServers.Stop();
                }

            };

            StatusWindowControl.UpdateStatus(userSettings.Enabled);

            StatusWindowControl.NotifyProxiesStopped();

            // Missing write permission only warns here, and setup continues. CreateProxyServer
            // later refuses to create proxies in that state.
            if (!userSettings.hasNeededPermission)
            {
                MessageBoxShow(this.ParentWindow, "Sorry Conveyor cannot run because you need to grant permission for your user account to write to " + Path.Combine(Environment.GetFolderPath(Client.Core.Helper.GetApplicationDataFolder()), "Conveyor"), "Error");
            }

            IntializeStatusWindow();

            if (userSettings.IsPro)
            {
                // A failed licence grant keeps the Pro settings flag but hides Pro in the UI. It
                // also queues the warning that the RunProxies test task shows.
                if (!Licensing.Activator.GrantPro(userSettings, logging))
                {
                    statusWindowViewModel.IsPro = false;
                    needShowProWarning = true;
                }
                else
                {
                    statusWindowViewModel.IsPro = true;
                }
            }

            // The firewall helper launches automatically only once. After that it runs only on
            // request from the options UI.
            if (ConveyorClient_FirewallApp.Firewall.IsFirewallIssues() && !userSettings.HaveShownFirewallHelper)
            {
                userSettings.HaveShownFirewallHelper = true;
                Analytics.Analytics.Singleton.RegisterHit("Firewall issues", "Launch helper");
                HelperLauncher.Launch(projectSettings, logging, message => MessageBox.Show(parentWindow, message, "Conveyor"));
            }

            logging.WriteOutputLog("Initialized " + System.Reflection.Assembly.GetExecutingAssembly().GetName().ToString() + " id " + userSettings.AnonymousId);

            var message = new UserMessageController(joinableTaskFactory, userSettings, this.externalService, statusWindowViewModel, StatusWindowControl);
            message.Start();
        }

        /// <summary>
        /// Hands the IPC client two callbacks, one to answer project lookups by path and one to
        /// receive external URLs broadcast by the standalone process.
        /// </summary>
        private bool ConnectToService()
        {
            return vsClientService.Connect(VSClientService_NeedProjectGUID, VSClientService_BroadcastTunnelInfo);
        }

        /// <summary>
        /// Copies external URLs onto proxies matched by GUID and shadow flag. Entries without a
        /// match or without a URL are left unchanged, and the switch to the main thread covers the
        /// bound property setter.
        /// </summary>
        private async void VSClientService_BroadcastTunnelInfo(List<ReverseProxyServerWrapper> incomingServers)
        {
            foreach (var server in ProxyServers)
            {
                var incomingServer = incomingServers.FirstOrDefault(s => s.ConveyorGUID.Equals(server.ConveyorGUID) && s.IsHttpShadow == server.IsHttpShadow);
                if (incomingServer != null && incomingServer.ExternalURL != null)
                {
                    await joinableTaskFactory.SwitchToMainThreadAsync();
                    server.ExternalURL = incomingServer.ExternalURL;
                }
            }
        }

        /// <summary>
        /// Returns the first proxy whose physical path matches exactly, including letter case, or
        /// null when none does.
        /// </summary>
        private Tuple<ConveyorGUID, String, Int32> VSClientService_NeedProjectGUID(string websitePath)
        {
            foreach (var server in ProxyServers)
            {
                if (server.PhysicalPath == websitePath)
                {
                    return new Tuple<ConveyorGUID, string, int>(server.ConveyorGUID, server.ProjectName, server.Port);
                }
            }           
            return null;
        }

        /// <summary>
        /// Starts internet tunnelling for the current proxies. It requires at least one proxy and
        /// turns proxies on if they were disabled. It gets non-empty credentials from login, then
        /// tunnels either in-process with an authentication token or through the standalone
        /// process. Credential failures call it again without awaiting, so the user is prompted
        /// again.
        /// </summary>
        private async Task GetExternalServiceURLsAsync(bool autolaunchURLs)
        {
            if (ProxyServers.Count == 0)
            {
                MessageBoxShow(ParentWindow, "Please start a project, first.");
                return;
            }

            if (!userSettings.Enabled)
            {
                userSettings.Enabled = true;
                ToggleActive();
            }

            await StatusWindowControl.NotifyStartingTunnelAsync(joinableTaskFactory);
            logging.WriteOutputLog("Accessing Conveyor server...");

            Analytics.Analytics.Singleton.RegisterHit("Tunnel", "Start");

            var challengeResult = login.RequestLogin();

            // Both the username and the password must be non-empty to proceed. Anything else falls
            // to the else branch at the end.
            if (challengeResult != null && challengeResult.Item1 != null && challengeResult.Item1.Length > 0 && challengeResult.Item2 != null && challengeResult.Item2.Length > 0)
            {
                string userName = challengeResult.Item1;
                string password = challengeResult.Item2;

                // The version check is fire-and-forget, so the tunnel start below does not wait
                // for it.
                _ = Task.Run(async () =>
                {
                    if (!await TunnelClient.CheckMinimumClientVersion())
                    {
                        await joinableTaskFactory.SwitchToMainThreadAsync();
                        MessageBoxShow(ParentWindow, "You must update Conveyor to use tunnelling, please go to the Extensions menu and update Conveyor.");
                    }
                });

                // The TunnelClient getter creates the client here if needed. The handler switches
                // to the main thread before writing the status text.
                TunnelClient.IsConnectedChanged += async (o, e) =>
                {
                    try
                    {
                        await joinableTaskFactory.SwitchToMainThreadAsync();
                        if (!TunnelClient.IsConnected) StatusWindowControl.Status = "Tunnel disconnected...";
                        else StatusWindowControl.Status = "Tunnel connected";
                    }
                    catch (Exception) { }
                };

                if (vsClientService == null || !vsClientService.IsConnected)
                {
                    try
                    {
                        //autoreconnect will already check IsExpired, but we'll do it here too since an existing token may be stale
                        if (tunnelServiceJWT == null || tunnelServiceJWT.IsExpired() || tunnelServiceJWT.AuthenticationError != AuthenticationError.None)
                        {
                            tunnelServiceJWT = await externalService.GetAuthenticationToken(new CredentialsViewModel() { Email = userName, Password = password });
                            this.userSettings.UserId = tunnelServiceJWT.UserId;
                        }

                        if (tunnelServiceJWT.AuthenticationError == AuthenticationError.None)
                        {
                            if (tunnelServiceJWT.IsFreePlan && !statusWindowViewModel.haveShownUpdateTunneling)
                            {
                                statusWindowViewModel.IsUpgradeTunnelingOpen = true;
                                statusWindowViewModel.haveShownUpdateTunneling = true;
                            }
                            statusWindowViewModel.IsLoggedInFreePlanSubscriber = tunnelServiceJWT.IsFreePlan;
                            subdomainsController.SetSubdomainLimit(tunnelServiceJWT.ReservedSubdomainLimit);

                            // The external URLs are filled before tunnelling starts.
                            // canShowOverUseMessage is re-armed so that one overuse warning can
                            // appear per successful start.
                            await SubdomainRegistry.FillExternalURLs(userName, tunnelServiceJWT, ProxyServers, externalService, userSettings, logging, false, true);

                            subdomainsController.UpdateRegisteredSubdomains();

                            canShowOverUseMessage = true;

                            await TunnelClient.TunnelProxies(ProxyServers, userName, password, userSettings.ProxyServerAddress, userSettings.ProxyServerPort.ToString(), userSettings.ProxyServerUsername, userSettings.ProxyServerPassword, tunnelServiceJWT);
                        }
                        else
                        {
                            Analytics.Analytics.Singleton.RegisterHit("Tunnel", "Login Failed");
                            await joinableTaskFactory.SwitchToMainThreadAsync();

                            // Invalid credentials are marked failed so the login manager can ask
                            // again. The method then re-enters itself and returns at once.
                            if (tunnelServiceJWT.AuthenticationError == AuthenticationError.Credentials)
                            {
                                login.CredentialFail();

                                await StatusWindowControl.NotifyCompletingTunnelAsync(joinableTaskFactory);
                                Analytics.Analytics.Singleton.RegisterHit("Tunnel", "F_CR");
                                MessageBoxShow(ParentWindow, "Sorry your credentials are invalid please try again, click 'Forgot' or contact support@devtunnel.example for help. \r\n\r\n", "Conveyor");
                                GetExternalServiceURLsAsync(true); //again
                                return;
                            }

                            await StatusWindowControl.NotifyCompletingTunnelAsync(joinableTaskFactory);
                            // Only the three listed errors show a message. Any other error value
                            // ends here silently after the analytics hit.
                            switch (tunnelServiceJWT.AuthenticationError)
                            {
                                case AuthenticationError.BackendError:
                                    Analytics.Analytics.Singleton.RegisterHit("Tunnel", "F_SevErr_" + tunnelServiceJWT.ErrorDetails);
                                    MessageBoxShow(ParentWindow, "Sorry couldn't log you in because of a server error: " + tunnelServiceJWT.ErrorDetails + "  Perhaps contact support@devtunnel.example for help. \r\n\r\n", "Conveyor");
                                    break;
                                case AuthenticationError.TokenExpired:
                                    Analytics.Analytics.Singleton.RegisterHit("Tunnel", "F_TE_" + tunnelServiceJWT.ErrorDetails);
                                    MessageBoxShow(ParentWindow, "Sorry couldn't log you in because the auth token couldn't be validated, are you running some kind of network intercept software like Fiddler or Wireshark(?), you could contact support@devtunnel.example for help. \r\n\r\n", "Conveyor");
                                    break;
                                case AuthenticationError.NotAuthorized:
                                    MessageBoxShow(ParentWindow, "Sorry couldn't log you in because you appear to have been banned, you could contact support@devtunnel.example for help. \r\n\r\n", "Conveyor");
                                    break;
                            }
                        }
                    }
                    catch (ConveyorServiceException csException)
                    {
                        Analytics.Analytics.Singleton.RegisterHit("Tunnel", csException.Message);
                        // Service error codes map to numbered messages. A code not listed is only
                        // recorded in analytics.
                        switch (csException.Message)
                        {
                            case "InvCreds":
                                logging.WriteOutputLog("Error 101: Sorry your credentials are invalid or your subscription has expired, please try again or contact help@toolmaker.example for help.");
                                MessageBoxShow(ParentWindow, "Error 101: Sorry your credentials are invalid or your subscription has expired, please try again or contact help@toolmaker.example for help.", "Conveyor");
                                break;
                            case "CannotTargSock":
                                logging.WriteOutputLog("Error 102: Sorry, critical error with Conveyor service (target not responding), please email help@toolmaker.example for an update/help.");
                                MessageBoxShow(ParentWindow, "Error 102: Sorry, critical error with Conveyor service (target not responding), please email help@toolmaker.example for an update/help.", "Conveyor");
                                break;
                            case "ClientOld":
                                logging.WriteOutputLog("Error 103: Sorry, your version of the Conveyor extension is out of date, please update it https://toolmaker.example/products/extension/.");
                                MessageBoxShow(ParentWindow, "Error 103: Sorry, your version of the Conveyor extension is out of date, please update it https://toolmaker.example/products/extension/.", "Conveyor");
                                break;
                            case "NoConnect":
                                logging.WriteOutputLog("Error 104: Sorry, cannot connect to service, if you have a network proxy server please check the settings by clicking the gear icon, please try again or contact help@toolmaker.example for help.");
                                MessageBoxShow(ParentWindow, "Error 104: Sorry, cannot connect to service, if you have a network proxy server please check the settings by clicking the gear icon, please try again or contact help@toolmaker.example for help.", "Conveyor");
                                break;
                            case "NoConnect2":
                                logging.WriteOutputLog("Error 105: Sorry, cannot connect to service, if you have a network proxy server please check the settings by clicking the gear icon, please try again or contact help@toolmaker.example for help.");
                                MessageBoxShow(ParentWindow, "Error 105: Sorry, cannot connect to service, if you have a network proxy server please check the settings by clicking the gear icon, please try again or contact help@toolmaker.example for help.", "Conveyor");
                                break;
                            case "NoConnectAuth":
                                // The timeout case is told apart only by searching the exception
                                // text for that socket message.
                                if (csException.ToString().Contains("connected party did not properly respond after a period of time"))
                                {
                                    logging.WriteOutputLog("Error 106: Sorry, cannot connect to service for authentication - the connection timed out (if you have a network proxy server please check the settings by clicking the gear icon), please try again or contact help@toolmaker.example for help. \r\n\r\n" + csException.ToString());
                                    MessageBoxShow(ParentWindow, "Error 106: Sorry, cannot connect to service for authentication - the connection timed out (if you have a network proxy server please check the settings by clicking the gear icon), please try again or contact help@toolmaker.example for help. \r\n\r\n" + csException.ToString(), "Conveyor");
                                }
                                else
                                {
                                    logging.WriteOutputLog("Error 106: Sorry, cannot connect to service for authentication, if you have a network proxy server please check the settings by clicking the gear icon, please try again or contact help@toolmaker.example for help. \r\n\r\n" + csException.ToString());
                                    MessageBoxShow(ParentWindow, "Error 106: Sorry, cannot connect to service for authentication, if you have a network proxy server please check the settings by clicking the gear icon, please try again or contact help@toolmaker.example for help. \r\n\r\n" + csException.ToString(), "Conveyor");
                                }
                                break;
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any other failure is written to the log only, with no dialog.
                        logging.WriteOutputLog("Error 105: Sorry, an unhandled exception occurred, please email help@toolmaker.example for an update/help.\r\n\r\n" + exception.ToString());
                    }
                }
                else
                {
                    var resultFromStandalone = vsClientService.StartTunnel();
                    if (!resultFromStandalone.StartedOK)
                    {
                        MessageBoxShow(ParentWindow, resultFromStandalone.Message, "Conveyor");
                        // A failed start from the standalone process is treated like bad
                        // credentials: the failure is marked and the whole flow runs again.
                        login.CredentialFail();

                        GetExternalServiceURLsAsync(true); //again
                    }
                    else
                    {
                        var incomingServers = vsClientService.GetCurrentProxyServers();
                        // Replaces the local list with the standalone process's proxies, keeping
                        // only those whose LocalURL was already listed here. The browser is opened
                        // only for non-shadow proxies that have an external URL, and only when
                        // autolaunchURLs is true.
                        var localURLs = new List<string>(ProxyServers.Select(ps => ps.LocalURL));
                        ProxyServers.Clear();
                        foreach (var proxyServer in incomingServers.Where(cs => localURLs.Contains(cs.LocalURL)))
                        {
                            ProxyServers.Add(proxyServer, Application.Current.Dispatcher.Invoke);
                            if (autolaunchURLs && !proxyServer.IsHttpShadow && proxyServer.ExternalURL != null && proxyServer.ExternalURL.Length > 0) System.Diagnostics.Process.Start(proxyServer.ExternalURL);
                        }

                        await StatusWindowControl.NotifyCompletingTunnelAsync(joinableTaskFactory);
                    }
                }
            }
            else
            {
                // A message is shown only when a result came back with an empty password. A null
                // result ends silently.
                if (challengeResult != null && challengeResult.Item2.Length == 0)
                {
                    await StatusWindowControl.NotifyCompletingTunnelAsync(joinableTaskFactory);
                    await joinableTaskFactory.SwitchToMainThreadAsync();
                    logging.WriteOutputLog("...incomplete credentials provided - cannot access service");
                    MessageBoxShow(ParentWindow, "Sorry you could not be logged in, please try again.", "Conveyor");
                }
            }
        }

        public delegate Task<Tuple<string, bool, bool>> ChallengeLoginMethod(bool firstAttempt);
        public delegate Tuple<string, string> ChallengeLoginPassiveMethod(bool firstAttempt);

        /// <summary>
        /// Set by Initialize and read, then cleared, by the background task that RunProxies
        /// schedules.
        /// </summary>
        private bool needShowProWarning = false;
        /// <summary>
        /// Counts how often the failed-connection options panel has been opened. It caps that panel
        /// at three showings.
        /// </summary>
        private int timesHaveShownConnectionWarning = 0;
        private bool haveShownDockerMessage = false;

        private WAN.IConveyorTunnelClient _conveyorTunnelClient;
        /// <summary>
        /// Shared by the time and traffic overuse handlers, so only the first of them shows per
        /// tunnel start. Each successful authenticated start sets it back to true.
        /// </summary>
        private bool canShowOverUseMessage = false;

        /// <summary>
        /// Created on first read, with handlers attached only at creation, so each handler is
        /// registered once per controller. It uses the WebProxy value at that moment.
        /// </summary>
        public WAN.IConveyorTunnelClient TunnelClient
        {
            get
            {
                if (_conveyorTunnelClient == null)
                {
                    _conveyorTunnelClient = new ConveyorTunnelClient3(this.UserSettings, this.projectSettings, this.logging, WebProxy);

                    _conveyorTunnelClient.NeedDownloadMSI += (o, e) =>
                    {
                        //show window with automated download and several options to close the window
                        if(new DownloadMSIWindow() { WaitFor = e.ExeFile, DownloadURL = e.ClientMsiUrl }.ShowDialog() != true)
                        {
                            MessageBoxShow(ParentWindow, "Sorry Conveyor will not function unless you a) set your machine policy to allow executables to run from the %localappdata% folder or b) install the MSI");
                        }
                    };

                    _conveyorTunnelClient.TunnelTimeOveruse += (async (o, e) =>
                    {
                        try
                        {
                            if (this.canShowOverUseMessage)
                            {
                                await joinableTaskFactory.SwitchToMainThreadAsync();
                                logging.WriteOutputLog("You have overused your internet tunneling time, please restart Visual Studio to refresh it, or consider upgrading your tunneling plan");
                                MessageBoxShow(ParentWindow, "You have overused your internet tunneling time, please restart Visual Studio to refresh it, or consider upgrading your tunneling plan.", "Conveyor");
                                this.canShowOverUseMessage = false;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    });

                    _conveyorTunnelClient.TunnelTrafficOveruse += (async (o, e) =>
                    {
                        try
                        {
                            if (this.canShowOverUseMessage)
                            {
                                await joinableTaskFactory.SwitchToMainThreadAsync();
                                logging.WriteOutputLog("You have overused your internet tunneling traffic, please consider upgrading your tunneling plan");
                                MessageBoxShow(ParentWindow, "You have overused your internet tunneling traffic, please consider upgrading your tunneling plan.", "Conveyor");
                                this.canShowOverUseMessage = false;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    });

                    _conveyorTunnelClient.TunnelConnected += (async (s, e) =>
                    {
                        await StatusWindowControl.NotifyCompletingTunnelAsync(joinableTaskFactory);
                    });

                    // Connection and SSL handshake failures get the server-unreachable text, and
                    // every other reason gets the credentials text. The flow is then restarted
                    // without awaiting, and errors in the handler are logged.
                    _conveyorTunnelClient.TunnelLoginFailed += (async (s, e) =>
                    {
                        try
                        {
                            await joinableTaskFactory.SwitchToMainThreadAsync();
                            login.CredentialFail();
                            await StatusWindowControl.NotifyCompletingTunnelAsync(joinableTaskFactory);
                            if (e.Reason == LoginFailReason.ClientToServerConnection || e.Reason == LoginFailReason.ClientToServerSSLAuthentication)
                            {
                                MessageBoxShow(ParentWindow, "Error 101: Sorry the connection to devtunnel.example couldn't be made because the server didn't respond, if you have a network proxy server please check the settings by clicking the gear icon, or please try again or contact help@toolmaker.example for help. \r\n\r\n" + e.Data, "Conveyor");
                            }
                            else
                            {
                                MessageBoxShow(ParentWindow, "Error 102: Sorry your credentials are invalid or your subscription has expired, please try again or contact help@toolmaker.example for help. \r\n\r\n" + e.Data, "Conveyor");
                            }
                            GetExternalServiceURLsAsync(true); //again
                        }
                        catch (Exception ex)
                        {
                            logging.WriteOutputLog(ex.ToString());
                            //silent fail
                        }
                    });
                }
                return _conveyorTunnelClient;
            }
        }

        private System.Net.Http.HttpClient _ResendHttpClient;
        /// <summary>
        /// Created on first read and then reused for the controller's lifetime.
        /// </summary>
        private System.Net.Http.HttpClient ResendHttpClient
        {
            get
            {
                if (_ResendHttpClient == null)
                {
                    _ResendHttpClient = new System.Net.Http.HttpClient();
                }
                return _ResendHttpClient;
            }
        }
    }
}
