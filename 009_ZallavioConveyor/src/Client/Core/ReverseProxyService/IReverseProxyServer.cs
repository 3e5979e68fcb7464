using System.ComponentModel;
using Zallavio.Conveyor.Client.Core.IPC;

namespace Zallavio.Conveyor.Client.Core.ReverseProxyService
{
    /// <summary>
    /// A proxied site: the proxy running here (ReverseProxyServer) or one that the tray app runs
    /// (ReverseProxyServerWrapper).
    /// </summary>
    public interface IReverseProxyServer : INotifyPropertyChanged
    {
        /// <summary>
        /// Compared by project GUID only, so the http and https proxies of one project share it and
        /// IsHTTPS tells them apart.
        /// </summary>
        ConveyorGUID ConveyorGUID { get; set; }
        string ProjectName { get; set; }
        string ProxiedURL { get; set; }
        /// <summary>
        /// Separate from Enabled; ProxyServers.IsRunning reads this one.
        /// </summary>
        bool ProxyRunning { get; }
        string RemoteURL { get; set; }
        string VirtualFolder { get; }
        bool Enabled { get; set; }
        string ExternalSubdomain { get; }
        string ExternalURL { get; set; }
        bool IsHttpShadow { get; }
        string LocalURL { get; set; }
        string PhysicalPath { get; set; }
        int Port { get; set; }
        bool IsHTTPS { get; }
        int LocalPort { get; }
        bool IsUserDefined { get; set; }
        string LocalStartupURL { get; set; }
        string RemoteStartupURL { get; }
        string ExternalStartupURL { get; }

        event ReverseProxyServer.LocalServerRedirectRequestedEventHandler LocalServerRedirectRequested;

        void AddExternalUrl(string externalSubdomain);
        void AddAndStart();
        ReverseProxyServerWrapper GetProxiedWebSite();
        bool IsHandlingBackendURL(string url);
        /// <summary>
        /// ProxyServers.Stop calls this after setting Enabled to false, to free the port.
        /// </summary>
        void Stop();
        bool TestRemoteURLConnection();
        bool TestInternetURLConnection();
        void UpdateRemoteIPResolver(RemoteIPResolver remoteIPResolver);
    }
}
