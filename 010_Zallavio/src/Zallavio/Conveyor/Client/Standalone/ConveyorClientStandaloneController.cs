/*
 * Runs the standalone window that turns local websites into reverse proxy servers and connects
 * them through an authenticated tunnel to external URLs. The constructor wires the view model,
 * login manager, VSClientService and subdomain controller. ApplicationLoaded then checks the Pro
 * licence and calls Initialize and RunProxies. RunProxies feeds custom and host websites into
 * HostContext_WebSitesAdded, which creates servers and, when saved tunnel credentials exist,
 * starts GetExternalServiceURLsAsync to log in, fill external URLs and open the tunnel. Creation
 * and removal of servers share proxyCreateLock and go through the UI dispatcher, and each tunnel
 * outcome is written onto the StartTunnelRequestEventArgs held in a field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows;
using IxviRel.RemoteDev;
using IxviRel.RemoteDev.Login;
using Zallavio.Conveyor.Analytics;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.Auth;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.Client.WindowService.IPC;
using Zallavio.Conveyor.ReverseProxyService;
using Zallavio.Conveyor.ViewModels;
using Zallavio.Conveyor.WAN;
using Zallavio.Conveyor.WAN.SubdomainRegister;
using Microsoft.VisualStudio.Threading;
namespace Zallavio.Conveyor.Client.Standalone
{
    internal class ConveyorClientStandaloneController
    {
        private System.Windows.Window parentWindow;
        private IxviRel.RemoteDev.StatusWindowControl statusWindowControl;
        private StatusWindowViewModel statusWindowViewModel;
        private Logging logging;
        private UserSettings2 userSettings;
        private OptionsController optionsController = new OptionsController();
        private SubdomainsController subdomainsController;
        private ILoginManager login;
        /// <summary>
        /// Cached login token. GetExternalServiceURLsAsync reuses it across calls and asks the web
        /// API for a new one only when it is null, expired, or carries an authentication error from
        /// the last attempt.
        /// </summary>
        private TunnelToken tunnelServiceJWT;
        private Zallavio.Conveyor.ReverseProxyService.IHostContext hostContext;
        private WebAPIClient externalService;
        private VSClientService vsClientService;
        /// <summary>
        /// The request currently being served. GetExternalServiceURLsAsync replaces it on every
        /// call, and the TunnelLoginFailed handler writes its message and StartedOK onto whatever
        /// request is stored here when that event fires. The handler therefore relies on a call to
        /// GetExternalServiceURLsAsync having set this field first.
        /// </summary>
        private StartTunnelRequestEventArgs startTunnelRequestEventArgs;
        ProjectSettingsHolder projectSettings;
        private RemoteIPResolver remoteIPResolver;
        /// <summary>
        /// Shared by the time and traffic overuse handlers. Once either message has been shown,
        /// neither handler shows a message again for the life of this controller.
        /// </summary>
        private bool canShowOverUseMessage = true;
        /// <summary>
        /// Set by the first RunProxies call, so later calls from ToggleActive or ApplicationLoaded
        /// do not subscribe the host context handlers a second time and process each change twice.
        /// </summary>
        private bool addedHostContextHandlers;

        /// <summary>
        /// Taken by VsClientService_ProxyServerRequested and by the host context added and removed
        /// handlers. A lookup by GUID or URL and the Add or Remove that follows it then run as one
        /// step and do not interleave with another caller's changes.
        /// </summary>
        private object proxyCreateLock = new object();
        public UserSettings2 UserSettings
        {
            get { return userSettings; }
        }
        #region Events
        /// <summary>
        /// An event raised when the system is about to overwrite the credentials file with blank username and password (called after tunnel login fails, or when "Fortgot" password requested)
        /// </summary>
        public event EventHandler ForgetCredentialsRequested;
        #endregion
        public ProxyServers ProxyServers { get; internal set; }
        private System.Net.WebProxy systemProxyConfiguration;
        /// <summary>
        /// Builds the outbound WebProxy from the user's proxy address, port and credentials on the
        /// first read and returns that same instance on later reads. While the address is empty it
        /// returns null and checks again on the next read, so every consumer must accept a null
        /// proxy.
        /// </summary>
        private System.Net.WebProxy SystemProxyConfiguration
        {
            get
            {
                if (systemProxyConfiguration == null && !String.IsNullOrEmpty(userSettings.ProxyServerAddress))
                {
                    systemProxyConfiguration = new System.Net.WebProxy(userSettings.ProxyServerAddress, userSettings.ProxyServerPort);
                    systemProxyConfiguration.Credentials = new System.Net.NetworkCredential(userSettings.ProxyServerUsername, userSettings.ProxyServerPassword);
                }
                return systemProxyConfiguration;
            }
        }
        private System.Net.Http.HttpClient _ResendHttpClient;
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
        private IConveyorTunnelClient _conveyorTunnelClient;
        /// <summary>
        /// Creates the tunnel client on its first read and attaches its event handlers in the same
        /// step, so the handlers are attached exactly once. The client receives
        /// SystemProxyConfiguration as it stands at that first read.
        /// </summary>
        public IConveyorTunnelClient TunnelClient
        {
            get
            {
                if (this._conveyorTunnelClient == null)
                {
                    this._conveyorTunnelClient = new ConveyorTunnelClient3(userSettings,
                                                                          projectSettings,
                                                                          logging, 
                                                                          SystemProxyConfiguration);



                    this._conveyorTunnelClient.TunnelTimeOveruse += async (object o, EventArgs e) =>
                    {
                        if (canShowOverUseMessage) // avoid multiple messages 
                        {
                            // Dispatcher.Invoke runs the log write and the message box on the UI
                            // thread. It blocks the thread that raised the event until the user
                            // closes the box, and the flag is cleared only after that.
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                logging.WriteOutputLog("You have overused your internet tunneling time");
                                MessageBox.Show(parentWindow, "You have overused your internet tunneling time, please restart Visual Studio to refresh it, or consider upgrading your tunneling plan.", "Conveyor");
                                canShowOverUseMessage = false;
                            }));
                        }
                    };

                    this._conveyorTunnelClient.TunnelTrafficOveruse += async (object o, EventArgs e) =>
                    {
                        if (canShowOverUseMessage) // avoid multiple messages 
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                logging.WriteOutputLog("You have overused your internet tunneling traffic");
                                MessageBox.Show(parentWindow, "You have overused your internet tunneling traffic, please consider upgrading your tunneling plan.", "Conveyor");
                                canShowOverUseMessage = false;
                            }));
                        }
                    };

                    this._conveyorTunnelClient.TunnelConnected += async (object s, TunnelConnectedEventArgs e) =>
                    {
                        // Ends the status window's starting state once the tunnel reports it is
                        // connected. A failed login ends it the same way in the handler below.
                        await this.statusWindowControl.NotifyCompletingTunnelAsync();
                    };

                    this._conveyorTunnelClient.TunnelLoginFailed += async (object s, TunnelLoginFailedEventArgs e) =>
                    {
                        // Chooses the message by reason. No response and a refused connection both
                        // get code 101 with advice about the proxy settings, and every other
                        // reason is reported as invalid credentials or an expired subscription
                        // with code 102. The event's extra data is appended after a blank line.
                        if (e.Reason == LoginFailReason.Connect)
                        {
                            startTunnelRequestEventArgs.Message = "Windows Service Error 101: Sorry the connection to tunnelhost.example couldn't be made because the server didn't respond, if you have a network proxy server please check the settings by clicking the gear icon, please try again or contact support@vendor.example for help. \r\n\r\n" + e.Data;
                            logging.WriteOutputLog(startTunnelRequestEventArgs.Message);

                        }
                        else if (e.Reason == LoginFailReason.ConnectRefused)
                        {
                            startTunnelRequestEventArgs.Message = "Windows Service Error 101: Sorry the connection to tunnelhost.example couldn't be made because the server refused connection, if you have a network proxy server please check the settings by clicking the gear icon, please try again or contact support@vendor.example for help. \r\n\r\n" + e.Data;
                            logging.WriteOutputLog(startTunnelRequestEventArgs.Message);
                        }
                        else
                        {
                            startTunnelRequestEventArgs.Message = "Windows Service Error 102: Sorry your credentials are invalid or your subscription has expired, please try again or contact support@vendor.example for help. \r\n\r\n" + e.Data;
                            logging.WriteOutputLog(startTunnelRequestEventArgs.Message);
                        }
                        // The failure flag is set before the status window is told the attempt is
                        // over, so the request already carries both the message and StartedOK =
                        // false at that point.
                        startTunnelRequestEventArgs.StartedOK = false;
                        await this.statusWindowControl.NotifyCompletingTunnelAsync();
                    };
                }
                return this._conveyorTunnelClient;
            }
        }
        public ConveyorClientStandaloneController(IxviRel.RemoteDev.StatusWindowControl statusWindowControl,
            Logging logging, UserSettings2 userSettings, Zallavio.Conveyor.ReverseProxyService.IHostContext hostContext)
        {


            // This is the same ProxyServers instance that is later handed to the view model, the
            // subdomain controller and each ObtainProxyServer call, so it must exist first.
            this.ProxyServers = new ProxyServers();
            remoteIPResolver = new RemoteIPResolver(userSettings);

            this.statusWindowControl = statusWindowControl;
            statusWindowControl.UpdateStatus(userSettings.Enabled);

            // parentWindow becomes the owner of every message box and of the licence dialog this
            // controller shows.
            parentWindow = Window.GetWindow(statusWindowControl); 
            projectSettings = ProjectSettings.GetHolder();
            this.logging = logging;
            this.userSettings = userSettings;

            // The web API client gets its proxy from the settings as they stand here, before the
            // Load call further down.
            externalService = new WebAPIClient(logging, projectSettings, SystemProxyConfiguration, userSettings);

            this.hostContext = hostContext;

            // The lambda reads statusWindowViewModel only when HostStopping fires. The field is
            // assigned further down in this constructor, so the event must not fire during
            // construction.
            hostContext.HostStopping += (object o, EventArgs e) => this.statusWindowViewModel.ProxyServers.Stop();

            this.statusWindowControl.RefreshSitesRequested += (s, e) => hostContext.Refresh();

            // login is read when the options are opened, not now, so the assignment on the next
            // line is what the options dialog receives.
            this.statusWindowControl.ShowOptionsRequested += (s, e) => optionsController.ShowOptions(userSettings, login, this.statusWindowControl.OptionsUserControl);

            this.login = new PassiveLoginManager(userSettings);
            // Forwards the login manager's forget request as this controller's
            // ForgetCredentialsRequested, with the controller as sender and empty event args.
            if (this.login is PassiveLoginManager)
            {
                ((PassiveLoginManager)login).ForgetCredentialsRequested += (object o, EventArgs e) =>
                {
                    //call on the controller that should overwrite the saved credentials when forget is requested
                    this.ForgetCredentialsRequested?.Invoke(this, EventArgs.Empty);
                };
            }

            

            // Analytics is set up with the executing assembly's version before the settings are
            // loaded. Initialize sets it up again later.
            Analytics.Analytics.InitializeAnalyticsSingleton(Assembly.GetExecutingAssembly().GetName().Version.ToString(), userSettings, logging);

            // The settings must be loaded before the view model reads them and before the client
            // service, the subdomain controller and the file watcher use them.
            this.userSettings.Load();

            statusWindowViewModel = new StatusWindowViewModel(ProxyServers, this.userSettings, remoteIPResolver);
            this.statusWindowControl.DataContext = this.statusWindowViewModel;

            ((RelayCommand<object>)statusWindowViewModel.DeleteCommand).BeforeExecute += (object sender, HandledEventArgs he) =>
            {

                var ret = MessageBox.Show(parentWindow, "This will remove both the HTTP and HTTPS Remote URL rows.", "Are you sure?", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.OK;
                he.Handled = !ret;
                return; 
            };
            // The placeholder-row handling is attached before the client service can start adding
            // servers to the collection.
            SetUpNewProxyHandler();

            // must be after project, userSettings
            this.vsClientService = new VSClientService(this.statusWindowViewModel.ProxyServers, StartTunnel, this.UserSettings, logging);
            this.vsClientService.ProxyServerRequested += VsClientService_ProxyServerRequested;
            this.vsClientService.ProxyServersStopped += VsClientService_ProxyServersStopped;
            // The request and stop handlers, and the StartTunnel delegate passed to the
            // constructor above, are all in place before Create is called.
            this.vsClientService.Create();


            logging.WriteOutputLog("Standalone: " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
            subdomainsController = new SubdomainsController(externalService, statusWindowControl.SubdomainsUserControl, userSettings, null, ProxyServers);
            // A subdomain change asked for from the view model is handed, as a URL, to the
            // subdomain controller.
            statusWindowViewModel.ChangeSubdomainRequested += (object sender, string url) =>
            {
                subdomainsController.ChangeSubdomain(url);
            };
            // After a subdomain is updated, the panel is closed on the UI thread and the whole
            // login, external URL and tunnel sequence runs again, so the proxies pick up the new
            // subdomain.
            subdomainsController.SubdomainUpdated += async (object sender, SubdomainViewModel subdomainViewModel) =>
            {

                Analytics.Analytics.Singleton.RegisterHit("Tunnel", "Reconnect subdomain update", false);
                System.Windows.Application.Current.Dispatcher.Invoke(() => statusWindowViewModel.IsSubdomainsOpen = false);
                await GetExternalServiceURLsAsync();
            };

            userSettings.EnsureFileSystemWatcher();
        }

        /// <summary>
        /// Shows a modal prompt owned by the application's main window, with the suggestion
        /// preselected so typing replaces it. On OK it returns the edited text. On cancel or close
        /// it returns an empty string, which the caller treats as no site.
        /// </summary>
        private string AskForSiteName(string suggestion)
        {
            QuestionWindow questionWindow = new QuestionWindow();
            questionWindow.Owner = Application.Current.MainWindow;
            questionWindow.QuestionLabel.Text = "Please enter a unique site name, this will be used in the Conveyor subdomain.";
            questionWindow.AnswerTB.Text = suggestion;
            questionWindow.AnswerTB.SelectAll();
            if (questionWindow.ShowDialog().GetValueOrDefault())
            {
                return questionWindow.AnswerTB.Text;
            }
            return "";
        }
        /// <summary>
        /// Makes the ProxyServers list editable with a new-row placeholder. When that placeholder
        /// is edited, it is swapped for a real user-defined proxy server. Each new server is also
        /// saved to CustomReverseProxyServers, so it is recreated on the next RunProxies.
        /// </summary>
        public void SetUpNewProxyHandler()
        {
            ProxyServers.AllowNew = true;
            ProxyServers.AddingNew += new AddingNewEventHandler(delegate (Object s, AddingNewEventArgs e)
            {
                // IsNewItemPlaceholder is the flag the ListChanged handler below checks to tell
                // the edited new row apart from the real servers.
                e.NewObject = new Zallavio.Conveyor.Client.Core.IPC.ReverseProxyServerWrapper { LocalURL = "\t\t", RemoteURL = "", ExternalURL = "", IsNewItemPlaceholder = true };
            });
            ProxyServers.ListChanged += delegate (object s, ListChangedEventArgs e)
            {
                // Only edits to an existing item matter here. The two index checks skip events
                // whose NewIndex falls outside the current list.
                if (e.ListChangedType == ListChangedType.ItemChanged)
                {
                    if (e.NewIndex < ProxyServers.Count)
                    {
                        if (e.NewIndex >= 0)
                        {
                            IReverseProxyServer changedServer = ProxyServers[e.NewIndex];
                            if (changedServer != null && changedServer is Zallavio.Conveyor.Client.Core.IPC.ReverseProxyServerWrapper
                               && (changedServer as Zallavio.Conveyor.Client.Core.IPC.ReverseProxyServerWrapper).IsNewItemPlaceholder)
                            {
                                // new obj added to collection
                                ProxyServers.RemoveAt(e.NewIndex);

                                if (Uri.IsWellFormedUriString(changedServer.LocalStartupURL, UriKind.Absolute))
                                {
                                    if (changedServer.LocalStartupURL.StartsWith("http://") ||
                                        changedServer.LocalStartupURL.StartsWith("https://"))
                                    {
                                        var localUri = new UriBuilder(changedServer.LocalStartupURL);
                                        changedServer.LocalURL = localUri.Scheme + "://" + localUri.Host + ":" + localUri.Port.ToString();
                                        // A URL that the collection already proxies is rejected
                                        // with a message rather than added twice.
                                        if (!ConveyorController.UrlIsProxied(changedServer.LocalURL, ProxyServers))
                                        {
                                            string suggestion = changedServer.LocalURL.ToLower();
                                            suggestion = suggestion.Replace("http://", "");
                                            suggestion = suggestion.Replace("https://", "");
                                            suggestion = suggestion.Replace('/', '-');
                                            suggestion = suggestion.Replace(':', '-');
                                            suggestion = suggestion.Replace('.', '-');
                                            var selectedName = AskForSiteName(suggestion);
                                            if (selectedName.Length > 0)
                                            {
                                                // The user-defined site uses the normalised URL both
                                                // as its path and as its address, and its
                                                // ConveyorGUID is constructed from that URL.
                                                IISWebSite newUserDefinedServer = new IISWebSite(selectedName, changedServer.LocalURL, new Uri(changedServer.LocalURL), "", new ConveyorGUID(changedServer.LocalURL), true, null);

                                                var createdServers = new List<IReverseProxyServer>();
                                                // Goes through the same creation path as host
                                                // websites. The empty site list means the shadow
                                                // HTTPS decision looks only at servers already in
                                                // the collection, and the port search starts at
                                                // 45455.
                                                CreateProxyServer(new List<IISWebSite>(), this.statusWindowViewModel.ProxyServers, createdServers, 45455, newUserDefinedServer);
                                                // The settings are reloaded before the add, so the
                                                // new site is appended to the current saved state,
                                                // and Save then writes that state back.
                                                userSettings.Load();
                                                userSettings.CustomReverseProxyServers.Add(newUserDefinedServer);
                                                UserSettings2.Save(userSettings);
                                            }
                                        }
                                        else 
                                        {
                                            MessageBox.Show(parentWindow, "Sorry, that URL is already listed.", "Invalid URL", MessageBoxButton.OK, MessageBoxImage.Error);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(parentWindow, "Sorry, that URL is invalid, remember to include HTTP:// or HTTPS://.", "Invalid URL", MessageBoxButton.OK, MessageBoxImage.Error);

                                    }
                                }
                                else
                                {
                                    MessageBox.Show(parentWindow, "Sorry, that URL is invalid, remember to include HTTP:// or HTTPS://.", "Invalid URL", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                        }
                    }
                }
            };
        }
        internal void Stop()
        {
            // Stops every server in the view model's collection, as the HostStopping handler and
            // ToggleActive also do.
            this.statusWindowViewModel.ProxyServers.Stop();
        }
        private void VsClientService_ProxyServersStopped(object sender, ProxyServerRemovedEventArgs e)
        {
            // Runs on the UI thread. The host context is told about the removed sites first, and
            // the matching servers are then stopped and taken out of the collection.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Each stopped server is turned back into an IISWebSite from its project name,
                // path, local URL, virtual folder, GUID and user-defined flag.
                this.hostContext.NotifyRemovedWebsites(
                        e.Servers.Select(s => new IISWebSite(s.ProjectName, s.PhysicalPath, new Uri(s.LocalURL), s.VirtualFolder, s.ConveyorGUID, s.IsUserDefined, null)).ToList()
                        );
                // just remove servers with same guid, should be http and https for one site
                try
                {
                    foreach(var ptr in e.Servers)
                    {
                        // The lookup uses both the GUID and the HTTPS flag, so the HTTP and HTTPS
                        // servers of one site are each matched by their own entry in e.Servers.
                        IReverseProxyServer server = statusWindowViewModel.ProxyServers.FindServerForGUID(ptr.ConveyorGUID, ptr.IsHTTPS);
                        // Only servers not flagged IsUserDefined are stopped and removed. An
                        // exception from Stop is swallowed, so the server is still removed from
                        // the collection.
                        if (server != null && !server.IsUserDefined)
                        {
                            try
                            {
                                server.Stop();
                            }
                            catch (Exception) { }
                            this.statusWindowViewModel.ProxyServers.Remove(server);
                        }

                    }
                }
                catch (System.InvalidOperationException)
                {
                    logging.WriteOutputLog("Could not iterate server collection because it was modified elsewhere");

                }
                OnProxiesChanged();
            }));
        }
        /// <summary>
        /// Passed to VSClientService as a delegate. The service's request args go straight into
        /// GetExternalServiceURLsAsync, so StartedOK and Message end up on the object the service
        /// supplied.
        /// </summary>
        private async Task StartTunnel(StartTunnelRequestEventArgs e)
        {
            logging.WriteOutputLog("StartTunnel");
            await GetExternalServiceURLsAsync(e);
        }
        internal void Shutdown()
        {
            // Reading TunnelClient creates and wires the client on first access, so this call
            // works even if no tunnel was ever started.
            if (this.TunnelClient != null)
            {
                this.TunnelClient.Shutdown();
            }
        }
        private void NewRootCertificateCreatedHandler()
        {
            // Passed as a callback to each ObtainProxyServer call and shown with parentWindow as
            // the owner.
            System.Windows.MessageBox.Show(parentWindow, "A new root certificate has been created for you, you should install it on any devices connecting to the Remote URL.  Please click the certificate icon for further instructions.", "Conveyor");
        }
        /// <summary>
        /// The Visual Studio add-in is asking prompting the standalone app to register a project GUID and create a reverse proxy for it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void VsClientService_ProxyServerRequested(object sender, ProxyServerRequestEventArgs e)
        {
            // An existing server with the same GUID and SSL flag is reused. The lock keeps two
            // requests for the same site from both missing the lookup and creating duplicates.
            lock (proxyCreateLock)
            {
                var existingServer = this.statusWindowViewModel.ProxyServers.FindServerForGUID(e.Website.ConveyorGUID, e.UseSSL);
                if (existingServer != null)
                {
                    e.CreatedReverseProxyServer = existingServer.GetProxiedWebSite();
                    return;
                }

                // Each request starts its port search at 45455. Here GetPortFor reports problems
                // in a message box rather than in the log.
                var nextHttpPort = 45455;
                e.HttpPort = ConveyorTunnelClient.GetPortFor(e.Website.ConveyorGUID, e.UseSSL, ref nextHttpPort, userSettings, message => MessageBox.Show(parentWindow, message, "Conveyor"));
                var proxyServer = Zallavio.Conveyor.Client.Core.ReverseProxyService.ReverseProxyServer.ObtainProxyServer(e.Website.PhysicalPath, e.Website.Uri.AbsoluteUri, e.HttpPort, e.Website.ConveyorGUID, e.Website.SiteName, e.UseSSL, "", e.IsHttpShadow, "", logging, projectSettings, e.Website.IsUserDefined, remoteIPResolver, ProxyServers, NewRootCertificateCreatedHandler);

                // The Add goes through Dispatcher.Invoke so the bound collection changes on the UI
                // thread, even when the request arrives on another thread.
                this.statusWindowViewModel.ProxyServers.Add(proxyServer, (Action<Action>)System.Windows.Application.Current.Dispatcher.Invoke);
                proxyServer.AddAndStart();
                // The caller gets its reply through the event args: CreatedReverseProxyServer is
                // the proxied website of the new server, and HttpPort is set from GetPortFor
                // above.
                e.CreatedReverseProxyServer = proxyServer.GetProxiedWebSite();


                var website = new IISWebSite(proxyServer.ProjectName,
                                proxyServer.PhysicalPath,
                                new Uri(proxyServer.LocalURL),
                                proxyServer.VirtualFolder, proxyServer.ConveyorGUID, proxyServer.IsUserDefined, "");
                // Only sites not flagged IsUserDefined are reported to the host context as new.
                if (!proxyServer.IsUserDefined)
                {
                    hostContext.NotifyNewWebsite(website);
                }
                OnProxiesChanged();
            }

        }
        /// <summary>
        /// Returns the member name of a property lambda. For example, () =&gt;
        /// userSettings.ProxyServerAddress gives "ProxyServerAddress". A lambda whose body is not a
        /// member access throws InvalidCastException.
        /// </summary>
        private string GetPropertyName<TValue>(System.Linq.Expressions.Expression<Func<TValue>> propertyId)
        {
            return ((System.Linq.Expressions.MemberExpression)propertyId.Body).Member.Name;
        }
        /// <summary>
        /// Stops or starts the proxying system, applying new settings if changed.
        /// </summary>
        public void ToggleActive()
        {
            // Reads the current Enabled setting: disabled stops all servers, and enabled runs the
            // full RunProxies pass again.
            if (!this.userSettings.Enabled)
            {
                this.statusWindowViewModel.ProxyServers.Stop();
            }
            else
            {
                RunProxies();
            }
        }

        /// <summary>
        /// Starts up the proxy framework to make projects accessible at "Remote URLs"
        /// </summary>
        public void RunProxies()
        {
            logging.WriteOutputLog("Run proxies");
            // If the host context throws, the error is logged and webSites stays null, so only the
            // custom sites are processed.
            List<IISWebSite> webSites = null;
            try
            {
                webSites = hostContext.GetWebSites();
            }
            catch (Exception ex)
            {
                logging.WriteOutputLog("Ex " + ex.ToString());
            }
            logging.WriteOutputLog("Got websites " + webSites?.Count);

            var allWebsites = new List<IISWebSite>();
            // Custom user-defined sites go first and host websites follow. CreateProxyServers
            // walks them in this order, so custom sites get their ports first.
            if (this.UserSettings.CustomReverseProxyServers != null)
                allWebsites.AddRange(this.UserSettings.CustomReverseProxyServers);
            if (webSites != null)
                allWebsites.AddRange(webSites);

            WebSitesChangeEventArgs args = new WebSitesChangeEventArgs(allWebsites);

            logging.WriteOutputLog("RunProxies");
            // The added handler is called directly with the full list, so the first pass uses the
            // same creation path as later host notifications.
            HostContext_WebSitesAdded(this, args);
            logging.WriteOutputLog("RunProxies2");

            if (!addedHostContextHandlers)
            {
                hostContext.WebSitesAdded += HostContext_WebSitesAdded;
                hostContext.WebSitesRemoved += HostContext_WebSitesRemoved;
                addedHostContextHandlers = true;
            }
        }

        /// <summary>
        /// Removes servers for sites the host context no longer reports. This runs on the control's
        /// dispatcher and under proxyCreateLock.
        /// </summary>
        private void HostContext_WebSitesRemoved(object sender, WebSitesChangeEventArgs e)
        {
            statusWindowControl.Dispatcher.Invoke(
                () =>
                {
                    lock (proxyCreateLock)
                    {
                        //remove all 
                        foreach (IISWebSite website in e.Change)
                        {
                            // Servers are matched by the site's absolute URL, and a missing match
                            // is skipped.
                            IReverseProxyServer server = this.statusWindowViewModel.ProxyServers.FindServerForURL(website.Uri.AbsoluteUri);
                            if (server != null)
                            {

                                this.statusWindowViewModel.ProxyServers.Remove(server);
                                // need to refresh again as we're not passed both http and https 
                                if (website.Uri.Scheme == "http")
                                {
                                    // For an http site, a second lookup with the same URL catches
                                    // another server still registered under it. One example is the
                                    // shadow HTTPS entry that CreateProxyServer obtains using the
                                    // http site's own URL.
                                    server = this.statusWindowViewModel.ProxyServers.FindServerForURL(website.Uri.AbsoluteUri);
                                    if (server != null)
                                    {
                                        this.statusWindowViewModel.ProxyServers.Remove(server);
                                    }
                                }
                            }
                        }
                        OnProxiesChanged();

                        //caused problem so cheking that interactive mode:
                        if (Environment.UserInteractive)
                        {
                            try
                            {
                                Console.WriteLine("Sites removed:");
                                Console.WriteLine(String.Join("\n", e.Change.Select(x => x.Uri.AbsoluteUri ?? "")));
                                Console.WriteLine("Current:");
                                Console.WriteLine(String.Join("\n", statusWindowViewModel.ProxyServers.Select(x => x.ProjectName + "\t" + x.LocalURL + "\t" + x.RemoteURL + "\t" + x.ExternalURL)));
                            }
                            catch (InvalidOperationException)
                            {
                                // concurrency errors can happen on fast machines, as we're trying to print in interactive (console) mode, just ignore
                            }
                        }
                    }
                }
            );
        }

        private void HostContext_WebSitesAdded(object sender, WebSitesChangeEventArgs e)
        {
            // Creates servers on the control's dispatcher under proxyCreateLock, so the collection
            // changes on the UI thread and never at the same time as a removal or a client service
            // request.
            statusWindowControl.Dispatcher.Invoke(
            () =>
            {
                lock (proxyCreateLock)
                {
                    List<IReverseProxyServer> newServers = CreateProxyServers(e.Change, this.statusWindowViewModel.ProxyServers);

                    //only do this if we know we have tunneling setup - otherwise causes quite an annoying dialog
                    if (Zallavio.Conveyor.WAN.SubdomainRegister.SubdomainRegistry.LoadSavedCredentials(userSettings) != null)
                    {
                        logging.WriteOutputLog("HostContext_WebSitesAdded");
                        // The tunnel refresh runs on the thread pool and is not awaited, so the
                        // lock is released before it finishes. The continuation runs after the
                        // task ends, whether or not it faulted, and logs the new servers.
                        var asyncTask = Task.Run(async () => await this.GetExternalServiceURLsAsync()).ContinueWith(
                        (Task t) =>
                        {
                            OnProxiesChanged();

                            if (Environment.UserInteractive) //caused problem so cheking that interactive mode:
                            {
                                Console.WriteLine("New sites found:");
                                Console.WriteLine(String.Join("\n", newServers.Select(x => x.ProjectName + "\t" + x.LocalURL + "\t" + x.RemoteURL + "\t" + x.ExternalURL)));
                            }
                            logging.WriteOutputLog("New sites found:");
                            logging.WriteOutputLog(String.Join("\n", newServers.Select(x => x.ProjectName + "\t" + x.LocalURL + "\t" + x.RemoteURL + "\t" + x.ExternalURL)));
                        });
                    }

                    if (Environment.UserInteractive) //caused problem so cheking that interactive mode:
                    {
                        // The count covers every server created in this pass, including shadow
                        // HTTPS entries.
                        Console.WriteLine(String.Format("{0} new sites found... loading external URL", newServers.Count));
                        Console.WriteLine(String.Join("\n", newServers.Select(x => x.ProjectName + "\t" + x.LocalURL + "\t" + x.RemoteURL)));
                    }
                }
            });
        }

        private void OnProxiesChanged(IISWebSite s = null)
        {
        }


        /// <summary>
        /// Returns the GUID stored for a path, creating and saving a new one if none exists. The
        /// key is upper-cased with one trailing backslash removed, so C:\Src\Site\ and c:\src\site
        /// both map to C:\SRC\SITE.
        /// </summary>
        private ConveyorGUID GetGUIDForWebsitePath(string physicalPath)
        {
            // The settings are reloaded first so a mapping saved by another writer is found, not
            // duplicated.
            userSettings.Load();
            string physicalPath2 = physicalPath.ToUpper();
            if (physicalPath2.EndsWith("\\"))
            {
                physicalPath2 = physicalPath2.Substring(0, physicalPath2.Length - 1);
            }

            if (userSettings.ProjectPathMap.ContainsKey(physicalPath2))
            {
                return userSettings.ProjectPathMap[physicalPath2];
            }
            else
            {
                var newGUID = Guid.NewGuid();
                userSettings.ProjectPathMap[physicalPath2] = new ConveyorGUID(newGUID.ToString(), physicalPath); // specifically not upped.
                logging.WriteOutputLog("Could not find mapped GUID for path " + physicalPath + ", creating new " + newGUID.ToString());
                // The new mapping is saved at once, so the next lookup and the next process start
                // both get the same GUID.
                UserSettings2.Save(userSettings);
                return userSettings.ProjectPathMap[physicalPath2];
            }
        }

        /// <summary>
        /// Returns the saved display name for a GUID, after reloading the settings. When there is
        /// none it logs this and returns the site's own name.
        /// </summary>
        private string GetNameForGUID(ConveyorGUID guid, string fallbackName)
        {
            userSettings.Load();
            if (userSettings.ProjectGUIDNameMap.ContainsKey(guid))
            {
                string ret = userSettings.ProjectGUIDNameMap[guid];
                return ret;
            }
            else
            {
                logging.WriteOutputLog(string.Format("Could not find mapped name for GUID {0}, using fallback {1}", guid, fallbackName));
                return fallbackName;
            }
        }

        /// <summary>
        /// Walks the sites with one shared port counter that starts at 45455. Each
        /// CreateProxyServer call returns the updated counter for the next site, and the returned
        /// list includes any shadow HTTPS servers.
        /// </summary>
        private List<IReverseProxyServer> CreateProxyServers(IEnumerable<IISWebSite> websites, ProxyServers proxyServers)
        {
            var createdServers = new List<IReverseProxyServer>();


            int nextHttpPort = 45455; // default
            foreach (IISWebSite website in websites)
            {
                nextHttpPort = CreateProxyServer(websites, proxyServers, createdServers, nextHttpPort, website);
            }
            return createdServers;
        }

        private int CreateProxyServer(IEnumerable<IISWebSite> websites, ProxyServers proxyServers, List<IReverseProxyServer> createdServers, int nextHttpPort, IISWebSite website)
        {
            // The SSL flag comes only from the URL scheme, so any scheme other than https is
            // handled as plain HTTP.
            var useSSL = website.Uri.Scheme == "https";
            ConveyorGUID guid;
            string name;
            int port;
            Tuple<ConveyorGUID, string, int> data = null;

            // Only paths with no entry in ProjectPathMap, looked up upper-cased, ask the client
            // service for GUID, name and port. A null reply falls back to the local map and
            // GetPortFor.
            if (!userSettings.ProjectPathMap.ContainsKey(website.PhysicalPath.ToUpper()))
            {
                data = vsClientService.OnNeedProjectDetails(website.PhysicalPath);
            }

            if (data != null)
            {
                guid = data.Item1;
                name = data.Item2;
                port = data.Item3;
            }
            else
            {
                guid = GetGUIDForWebsitePath(website.PhysicalPath);
                name = GetNameForGUID(guid, website.SiteName);
                // Unlike the client service path, problems from GetPortFor here go to the log
                // instead of a message box.
                port = ConveyorTunnelClient.GetPortFor(guid, useSSL, ref nextHttpPort, userSettings, (message) => logging.WriteOutputLog(message));
            }

            var proxyServer = ReverseProxyServer.ObtainProxyServer(website.PhysicalPath, website.Uri.AbsoluteUri, port, guid, name, useSSL, "", false, "", logging, projectSettings, website.IsUserDefined, remoteIPResolver, ProxyServers, NewRootCertificateCreatedHandler);

            // The server is added through Dispatcher.Invoke, recorded in createdServers and then
            // started, in that order.
            proxyServers.Add(proxyServer, (Action<Action>)System.Windows.Application.Current.Dispatcher.Invoke);

            createdServers.Add(proxyServer);
            proxyServer.AddAndStart();


            //if there is no external/internal setting (force https) then it was either set to neither or passthru. In these cases, we add a shadow internal entry that uses http
            if (!useSSL && websites.Count(w => w.PhysicalPath == website.PhysicalPath && w.Uri.Scheme == "https") == 0 && proxyServers.Count(w => w.PhysicalPath == website.PhysicalPath && w.IsHTTPS) == 0)
            {
                nextHttpPort += 1;
                port = ConveyorTunnelClient.GetPortFor(guid, true, ref nextHttpPort, userSettings, (message) => logging.WriteOutputLog(message));
                proxyServer = ReverseProxyServer.ObtainProxyServer(website.PhysicalPath, website.Uri.AbsoluteUri, port, guid, name, true, "", true, "", logging, projectSettings, website.IsUserDefined, remoteIPResolver, ProxyServers, NewRootCertificateCreatedHandler);

                proxyServers.Add(proxyServer, (Action<Action>)System.Windows.Application.Current.Dispatcher.Invoke);
                createdServers.Add(proxyServer);
                proxyServer.AddAndStart();
            }
            // The caller must pass this value on to the next CreateProxyServer call so that sites
            // in one pass do not start their port search from the same number.
            return nextHttpPort;
        }

        public void Initialize()
        {
            // Hooks the buttons of the status window. Each internet-access request builds fresh
            // request args and runs the full login and tunnel sequence.
            statusWindowControl.AccessOverInternetRequested += async (object sender, EventArgs e) =>
            {
                logging.WriteOutputLog("AccessOverInternetRequested");

                await this.GetExternalServiceURLsAsync(new StartTunnelRequestEventArgs());
                Zallavio.Conveyor.Analytics.Analytics.Singleton.RegisterHit("Tunnel", "Open Login", false);
                logging.WriteOutputLog("AccessOverInternetRequested2");

            };
            // A resend request from the window is passed to ResendRequest with the request and
            // response pair it carries.
            statusWindowControl.ResendRequestRequested += async (object sender, ResendRequestEventArgs e) =>
            {
                await ResendRequest(e.RequestResponsePair);
            };

            Analytics.Analytics.InitializeAnalyticsSingleton(Assembly.GetExecutingAssembly().GetName().Version.ToString(), userSettings, logging);

            // Makes sure a Conveyor folder exists under the application data folder before
            // anything writes there.
            string ConveyorLocalAppDataFolder = System.IO.Path.Combine(Environment.GetFolderPath(Helper.GetApplicationDataFolder()), "Conveyor");
            if (!System.IO.Directory.Exists(ConveyorLocalAppDataFolder))
            {
                System.IO.Directory.CreateDirectory(ConveyorLocalAppDataFolder);
            }
            logging.WriteOutputLog("Initialized " + System.Reflection.Assembly.GetExecutingAssembly().GetName().ToString() + " id " + userSettings.AnonymousId);

            // Every settings change is saved at once. A change to the proxy address also stops all
            // servers, because the proxies and the tunnel were built with the old proxy.
            userSettings.PropertyChanged += (object o, System.ComponentModel.PropertyChangedEventArgs e) =>
            {
                UserSettings2.Save(userSettings);
                if (e.PropertyName == GetPropertyName(() => userSettings.ProxyServerAddress))
                {
                    this.ProxyServers.Stop();
                }
            };
        }
        /// <summary>
        /// Resends an indentical http request sent earlier (actually creates a new request then calls it, so the timing of the sent request will have a fraction of a second difference). Used to resend a request in the wpf app.
        /// </summary>
        /// <param name="requestResponsePair"></param>
        /// <returns></returns>
        async System.Threading.Tasks.Task ResendRequest(RequestResponsePair requestResponsePair)
        {
            // A new request is built from the captured pair and sent. A WebException, such as a
            // server error response, is ignored because only sending the request matters here.
            System.Net.HttpWebRequest httpWebRequest =  requestResponsePair.GenerateHttpWebRequest();

            try
            {
                await httpWebRequest.GetResponseAsync();
            }
            catch (WebException)
            {
                //will throw 500 error but it doesn't matter because we are interesting in capturing the http request
            }
        }
        /// <summary>
        /// Checks the Pro licence, then initializes and starts the proxies
        /// </summary>
        internal void ApplicationLoaded()
        {

            // GrantPro decides whether this machine holds a valid Pro licence. Only a valid result
            // takes the direct path to Initialize and RunProxies at the end of this method.
            var proLicenseValid = Zallavio.Conveyor.Licensing.Activator.GrantPro(userSettings, logging);
            
            // When the licence is invalid, the user must enter a key or the application shuts
            // down. Initialize and RunProxies run only after RegisterUpgrade completes, and only
            // when the licence is then valid on this machine.
            if (!proLicenseValid)
            {
                // IsPro is turned off before the explanation and the licence dialog are shown.
                statusWindowViewModel.IsPro = false;
                System.Windows.MessageBox.Show(parentWindow, "Sorry, your settings indicate that you have the Pro upgrade however the key is invalid on this machine, please contact support@tunnelhost.example, including the log file (available under Options) would help, or register your license in the next dialog.", "Conveyor");
                // if we end up here, the proLicenseValid logic is bad (over-sensitive)
                LicenseEntryDialog licenseEntryDialog = new LicenseEntryDialog();
                licenseEntryDialog.Owner = parentWindow;
                // The entered key is stored and saved before RegisterUpgrade runs, so the
                // registration and the second GrantPro check both see it.
                if (licenseEntryDialog.ShowDialog().GetValueOrDefault())
                {
                    string newLicKey = licenseEntryDialog.lkText.Text;
                    userSettings.LicenseKey = newLicKey;

                    UserSettings2.Save(userSettings);
                    
                    
                    ConveyorController.RegisterUpgrade(userSettings, logging, projectSettings, parentWindow, statusWindowViewModel, SystemProxyConfiguration)
                        .ContinueWith(t =>{
                            Application.Current.Dispatcher.Invoke(() => {
                                if (!Zallavio.Conveyor.Licensing.Activator.GrantPro(userSettings, logging))
                                {
                                    Application.Current.Shutdown();
                                    return;
                                }
                                statusWindowViewModel.IsPro = true;
                                Initialize();
                                RunProxies();
                            });
                        });
                }
                else
                {
                    // Closing or cancelling the licence dialog shuts the application down.
                    Application.Current.Shutdown();
                }
                return;
            }
            statusWindowViewModel.IsPro = true;

            logging.WriteOutputLog("About to initialize");

            Initialize();

            RunProxies();
        }

        private async Task GetExternalServiceURLsAsync(StartTunnelRequestEventArgs startTunnelRequestEventArgs = null)
        {

            // A missing request gets fresh args, and storing it in the field lets the
            // TunnelLoginFailed handler write onto this same request.
            if (startTunnelRequestEventArgs == null)
                startTunnelRequestEventArgs = new StartTunnelRequestEventArgs();
            this.startTunnelRequestEventArgs = startTunnelRequestEventArgs;



            Tuple<string, string> challengeResult = null;
            // The status window enters its starting state here. The final
            // NotifyCompletingTunnelAsync at the end of this method runs on every path that
            // returns normally.
            await statusWindowControl.NotifyStartingTunnelAsync();


            logging.WriteOutputLog("Accessing Conveyor server...");

            // The login prompt runs on the UI thread. The result is a pair of user name and
            // password, or null.
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => { challengeResult = login.RequestLogin(); }));

            logging.WriteOutputLog("Accessing Conveyor server...1");

            // Both the user name and the password must be non-empty before any network call is
            // made. If RequestLogin returned null, neither branch runs.
            if (challengeResult != null && (challengeResult.Item1 != null && challengeResult.Item1.Length > 0) && (challengeResult.Item2 != null && challengeResult.Item2.Length > 0))
            {
                logging.WriteOutputLog("Accessing Conveyor server...2");


                try
                {

                    try
                    {
                        // The token is refreshed only when it is missing, expired, or marked with
                        // an authentication error. Otherwise the cached token from an earlier call
                        // is used without a network round trip.
                        if (tunnelServiceJWT == null || tunnelServiceJWT.IsExpired() || tunnelServiceJWT.AuthenticationError != AuthenticationError.None)
                        {
                            try
                            {
                                tunnelServiceJWT = await externalService.GetAuthenticationToken(new CredentialsViewModel { Email = challengeResult.Item1, Password = challengeResult.Item2 });
                                userSettings.UserId = tunnelServiceJWT.UserId;
                            }
                            catch (System.Net.Http.HttpRequestException e)
                            {

                                logging.WriteOutputLog("NoConnectAuth " + e.ToString());
                                // A network failure while getting the token becomes
                                // ConveyorServiceException "NoConnectAuth", which the outer catch
                                // turns into error 106.
                                throw new ConveyorServiceException("NoConnectAuth", e);
                            }



                        }
                    }
                    catch (System.Net.Http.HttpRequestException e)
                    {

                        logging.WriteOutputLog("NoConnectAuth " + e.ToString());
                        throw new ConveyorServiceException("NoConnectAuth", e);
                        

                    }

                    if (tunnelServiceJWT.AuthenticationError == AuthenticationError.None)
                    {

                        System.Windows.Application.Current.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            // The upgrade panel opens only once per view model for free-plan
                            // users. The free-plan flag is refreshed on every successful login.
                            if (tunnelServiceJWT.IsFreePlan && !this.statusWindowViewModel.haveShownUpdateTunneling)
                            {
                                this.statusWindowViewModel.IsUpgradeTunnelingOpen = true;
                                this.statusWindowViewModel.haveShownUpdateTunneling = true;
                            }

                            this.statusWindowViewModel.IsLoggedInFreePlanSubscriber = tunnelServiceJWT.IsFreePlan;


                        }));


                        // The subdomain limit and the registered subdomains are updated from the
                        // token before external URLs are filled in and the proxies are tunnelled.
                        subdomainsController.SetSubdomainLimit(tunnelServiceJWT.ReservedSubdomainLimit);
                        subdomainsController.UpdateRegisteredSubdomains();

                        await WAN.SubdomainRegister.SubdomainRegistry.FillExternalURLs(challengeResult.Item1, tunnelServiceJWT, this.ProxyServers, this.externalService, userSettings, logging, false, true);
                        // TunnelProxies receives the credentials, the proxy settings and the
                        // token. Its callback marks the request as started and then broadcasts the
                        // tunnel info from a background task, so the broadcast does not hold up
                        // the callback.
                        await this.TunnelClient.TunnelProxies(ProxyServers, challengeResult.Item1, challengeResult.Item2,
                                                              userSettings.ProxyServerAddress, userSettings.ProxyServerPort.ToString(), userSettings.ProxyServerUsername, userSettings.ProxyServerPassword,
                                                              tunnelServiceJWT,
                                                              () =>
                                                              {
                                                                  startTunnelRequestEventArgs.StartedOK = true;
                                                                  if (vsClientService != null)
                                                                  {
                                                                      Task.Run(() => vsClientService.BroadcastTunnelInfo());
                                                                  }

                                                                  OnProxiesChanged();
                                                              }
                                                             );
                    }
                    else
                    {
                        // Every failed login is counted in analytics. Only invalid credentials
                        // also make the login manager discard the credentials it holds.
                        Zallavio.Conveyor.Analytics.Analytics.Singleton.RegisterHit("Tunnel", "Login Failed", false);


                        if (tunnelServiceJWT.AuthenticationError == AuthenticationError.InvalidCredentials)
                        {
                            login.CredentialFail();
                        }

                        // The starting state ends before the message box, so the window is not
                        // stuck while the user reads the message.
                        await statusWindowControl.NotifyCompletingTunnelAsync();
                        switch (tunnelServiceJWT.AuthenticationError)
                        {
                            case AuthenticationError.InvalidCredentials:
                                System.Windows.MessageBox.Show(parentWindow, "Sorry your credentials are invalid please try again, click 'Forgot' or contact support@tunnelhost.example for help. \r\n\r\n", "Conveyor");
                                // The retry is awaited, so it finishes before this call returns.
                                // It passes the same event args, so any outcome of the retry is
                                // written onto the original request.
                                await GetExternalServiceURLsAsync(startTunnelRequestEventArgs);
                                break;
                            case AuthenticationError.ServerError:
                                System.Windows.MessageBox.Show(parentWindow, "Sorry couldn't log you in because of a server error: " + tunnelServiceJWT.ErrorDetails + " Perhaps contact support@tunnelhost.example for help. \r\n\r\n", "Conveyor");
                                break;
                            case AuthenticationError.InvalidToken:
                                System.Windows.MessageBox.Show(parentWindow, "Sorry couldn't log you in because the auth token couldn't be validated, are you running some kind of network intercept software like Fiddler or Wireshark(?), you could contact support@tunnelhost.example for help. \r\n\r\n", "Conveyor");
                                break;
                            case AuthenticationError.Banned:
                                System.Windows.MessageBox.Show(parentWindow, "Sorry couldn't log you in because you appear to have been banned, you could contact support@tunnelhost.example for help. \r\n\r\n", "Conveyor");
                                break;
                        }
                    }
                }
                catch (ConveyorServiceException e)
                {
                    // Turns the service error code in the message into a numbered text on the
                    // request. NoConnectAuth is thrown in this method; the other codes come from
                    // the calls it makes.
                    switch (e.Message)
                    {
                        case "InvCreds":
                            startTunnelRequestEventArgs.Message = "Windows Service Error 101: Sorry your credentials are invalid or your subscription has expired, please try again or contact support@vendor.example for help.";
                            break;
                        case "CannotTargSock":
                            startTunnelRequestEventArgs.Message = "Windows Service Error 102: Sorry, critical error with Conveyor service (target not responding), please email support@vendor.example for an update/help.";
                            break;
                        case "ClientOld":
                            startTunnelRequestEventArgs.Message = "Windows Service Error 103: Sorry, your version of the Conveyor extension is out of date, please update it https://vendor.example/downloads/.";
                            break;
                        case "NoConnect":
                            startTunnelRequestEventArgs.Message = "Windows Service Error 104: Sorry, cannot connect to service, please try again or contact support@vendor.example for help.";
                            break;
                        case "NoConnect2":
                            startTunnelRequestEventArgs.Message = "Windows Service Error 105: Sorry, cannot connect to service, please try again or contact support@vendor.example for help.";
                            break;
                        case "NoConnectAuth":
                            // ToString includes the inner exception text, so a socket timeout
                            // message deeper in the chain chooses the timed-out variant of error
                            // 106.
                            if (e.ToString().Contains("connected party did not properly respond after a period of time"))
                            {
                                startTunnelRequestEventArgs.Message = "Windows Service Error 106: Sorry, cannot connect to service for authentication - the connection timed out (perhaps the Conveyor service is down or you have a firewall blocking the port?), please try again or contact support@vendor.example for help. \r\n\r\n" + e.ToString();
                            }
                            else
                            {

                                startTunnelRequestEventArgs.Message = "Windows Service Error 106: Sorry, cannot connect to service for authentication, please try again or contact support@vendor.example for help. \r\n\r\n" + e.ToString();
                            }
                            break;
                    }
                    logging.WriteOutputLog(startTunnelRequestEventArgs.Message);
                    // Every mapped service error marks the request as failed and logs the text.
                    startTunnelRequestEventArgs.StartedOK = false;


                }

                catch (TaskCanceledException)
                {
                    //typically "connection attempt failed because connected party did not properly respond after a period of time" because the Conveyor-service is down
                }
                catch (Exception e)
                {

                    // Any other exception becomes error 105b with its full text. Like the service
                    // errors, it leaves the request marked as failed.
                    startTunnelRequestEventArgs.Message = "Windows Service Error 105b: Sorry, an unhandled exception occurred, please email support@vendor.example for an update/help.\r\n\r\n" + e.ToString();
                    logging.WriteOutputLog(startTunnelRequestEventArgs.Message);
                    startTunnelRequestEventArgs.StartedOK = false;
                }
            }
            else if (challengeResult != null && challengeResult.Item2.Length == 0)
            {
                await statusWindowControl.NotifyCompletingTunnelAsync();


                logging.WriteOutputLog("...incomplete credentials provided - cannot access service");
                System.Windows.MessageBox.Show(parentWindow, "Sorry you could not be logged in, please try again.", "Conveyor");
            }
            logging.WriteOutputLog("Accessing Conveyor server...8");
            // Runs after whichever branch was taken, so the status window always leaves its
            // starting state, even when the inner branches already notified it.
            await statusWindowControl.NotifyCompletingTunnelAsync();
            logging.WriteOutputLog("Accessing Conveyor server...9");
            return;
        }
    }

}
