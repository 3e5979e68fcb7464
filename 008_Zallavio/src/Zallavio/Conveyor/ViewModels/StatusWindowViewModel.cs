using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;

namespace Zallavio.Conveyor.ViewModels
{
    /// <summary>
    /// What the status window shows: the proxied sites, the remote address choice and which panels are open.
    /// </summary>
    public class StatusWindowViewModel : ObservableObject
    {
        private bool isPro;
        private bool isOptionsOpen;
        private bool isSubdomainsOpen;
        private bool isUpgradeOpen;
        /// <summary>
        /// The upgrade prompt is visible until something sets this false.
        /// </summary>
        private bool isUpgradeVisible = true;
        private bool isUpgradeInvisible;
        private bool isUpgradeTunnelingOpen;
        private bool isLoggedInFreePlanSubscriber;
        private bool isTryChangingIPVisible;
        private bool isNeedUpdate;
        private bool isCannotConnectIPC;
        private string marketplaceVersion;
        private RelayCommand<object> deleteCommand;
        private RelayCommand<object> changeSubdomainCommand;

        /// <summary>Set once the free-plan tunnelling notice has been shown.</summary>
        public bool haveShownUpdateTunneling;

        public StatusWindowViewModel(ProxyServers proxyServers, UserSettings2 userSettings, RemoteIPResolver remoteIPResolver)
        {
            ProxyServers = proxyServers;
            UserSettings = userSettings;
            RemoteIPResolver = remoteIPResolver;
        }

        public ProxyServers ProxyServers { get; }

        public UserSettings2 UserSettings { get; }

        /// <summary>The address choice for the remote URLs.</summary>
        public RemoteIPResolver RemoteIPResolver { get; }

        /// <summary>Raised with the external URL whose subdomain the user wants to change.</summary>
        public event EventHandler<string> ChangeSubdomainRequested;

        /// <summary>
        /// Removes a user-added site (a row's proxy server): its HTTP and HTTPS rows stop and leave the list and the
        /// settings.
        /// </summary>
        public RelayCommand<object> DeleteCommand
        {
            get
            {
                // Created on first read and the same instance returned after, so BeforeExecute
                // handlers attached to it stay attached.
                return deleteCommand ?? (deleteCommand = new RelayCommand<object>(row =>
                {
                    // A parameter that is not an IReverseProxyServer does nothing.
                    var server = row as IReverseProxyServer;
                    if (server == null)
                    {
                        return;
                    }
                    // ToList copies the matches first, as the servers are removed from the
                    // sequence being walked; every server sharing the ConveyorGUID (HTTP and
                    // HTTPS) is stopped before removal.
                    foreach (var s in ProxyServers.Where(s => Equals(s.ConveyorGUID, server.ConveyorGUID)).ToList())
                    {
                        s.Stop();
                        ProxyServers.Remove(s);
                    }
                    // Reloads first, so the saved settings are the current ones less this
                    // project's entries.
                    UserSettings.Load();
                    UserSettings.CustomReverseProxyServers.RemoveAll(w => Equals(w.ConveyorGUID, server.ConveyorGUID));
                    UserSettings2.Save(UserSettings);
                }));
            }
        }

        /// <summary>Asks to change the subdomain of the given external URL.</summary>
        public RelayCommand<object> ChangeSubdomainCommand
        {
            get
            {
                return changeSubdomainCommand ?? (changeSubdomainCommand = new RelayCommand<object>(url =>
                {
                    // A null, non-string or empty parameter does nothing; the subdomains panel is
                    // opened before the request is raised.
                    if (url is string externalURL && externalURL.Length > 0)
                    {
                        IsSubdomainsOpen = true;
                        ChangeSubdomainRequested?.Invoke(this, externalURL);
                    }
                }));
            }
        }

        public bool IsPro { get => isPro; set => Set(ref isPro, value); }

        public bool IsOptionsOpen { get => isOptionsOpen; set => Set(ref isOptionsOpen, value); }

        public bool IsSubdomainsOpen { get => isSubdomainsOpen; set => Set(ref isSubdomainsOpen, value); }

        public bool IsUpgradeOpen { get => isUpgradeOpen; set => Set(ref isUpgradeOpen, value); }

        public bool IsUpgradeVisible { get => isUpgradeVisible; set => Set(ref isUpgradeVisible, value); }

        public bool IsUpgradeInvisible { get => isUpgradeInvisible; set => Set(ref isUpgradeInvisible, value); }

        public bool IsUpgradeTunnelingOpen { get => isUpgradeTunnelingOpen; set => Set(ref isUpgradeTunnelingOpen, value); }

        public bool IsLoggedInFreePlanSubscriber { get => isLoggedInFreePlanSubscriber; set => Set(ref isLoggedInFreePlanSubscriber, value); }

        public bool IsTryChangingIPVisible { get => isTryChangingIPVisible; set => Set(ref isTryChangingIPVisible, value); }

        public bool IsNeedUpdate { get => isNeedUpdate; set => Set(ref isNeedUpdate, value); }

        public bool IsCannotConnectIPC { get => isCannotConnectIPC; set => Set(ref isCannotConnectIPC, value); }

        public string MarketplaceVersion { get => marketplaceVersion; set => Set(ref marketplaceVersion, value); }

        /// <summary>
        /// PropertyChanged is raised only on a real change, named after the calling property.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            if (!Equals(field, value))
            {
                field = value;
                RaisePropertyChangedEvent(propertyName);
            }
        }
    }
}
