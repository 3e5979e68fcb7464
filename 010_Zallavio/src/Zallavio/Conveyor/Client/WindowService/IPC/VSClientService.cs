using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.IPC;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;

namespace Zallavio.Conveyor.Client.WindowService.IPC
{
    /// <summary>
    /// Visual Studio asks for a proxy for the site; a handler sets HttpPort and CreatedReverseProxyServer.
    /// </summary>
    public class ProxyServerRequestEventArgs : EventArgs
    {
        public IISWebSite Website { get; set; }

        public bool UseSSL { get; set; }

        public bool IsHttpShadow { get; set; }

        public int HttpPort { get; set; }

        public ReverseProxyServerWrapper CreatedReverseProxyServer { get; set; }
    }

    /// <summary>
    /// Visual Studio no longer needs these proxies.
    /// </summary>
    public class ProxyServerRemovedEventArgs : EventArgs
    {
        public ProxyServerRemovedEventArgs(List<ReverseProxyServerWrapper> servers)
        {
            Servers = servers;
        }

        public List<ReverseProxyServerWrapper> Servers { get; }
    }

    /// <summary>
    /// The tray app's side of the connection with Visual Studio: runs proxies and the tunnel for the Visual Studio
    /// instances connected to it, and asks them about their projects.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class VSClientService : IVSClientService
    {
        private readonly ProxyServers proxyServers;
        private readonly Func<StartTunnelRequestEventArgs, Task> startTunnel;
        private readonly Logging logging;
        /// <summary>
        /// One instance serves every Visual Studio at once and calls run concurrently, so this list
        /// is only touched under a lock on itself.
        /// </summary>
        private readonly List<IVSClientCallback> clients = new List<IVSClientCallback>();
        private ServiceHost host;

        public VSClientService(ProxyServers proxyServers, Func<StartTunnelRequestEventArgs, Task> startTunnel, UserSettings2 userSettings, Logging logging)
        {
            this.proxyServers = proxyServers;
            this.startTunnel = startTunnel;
            this.logging = logging;
        }

        public event EventHandler<ProxyServerRequestEventArgs> ProxyServerRequested;

        public event EventHandler<ProxyServerRemovedEventArgs> ProxyServersStopped;

        /// <summary>Starts listening for Visual Studio.</summary>
        public void Create()
        {
            // Passing an instance to ServiceHost requires InstanceContextMode.Single, which the
            // class attribute sets.
            host = new ServiceHost(this);
            host.AddServiceEndpoint(typeof(IVSClientService), VSClientServiceEndpoint.Binding, VSClientServiceEndpoint.Address);
            host.Open();
            logging.WriteOutputLog("Listening for Visual Studio on " + VSClientServiceEndpoint.Address);
        }

        public void Close()
        {
            // Does nothing if Create was never called.
            host?.Close();
        }

        public void Subscribe()
        {
            // Repeated calls from the same session give the same channel, so Contains keeps each
            // instance from being notified twice.
            var client = OperationContext.Current.GetCallbackChannel<IVSClientCallback>();
            lock (clients)
            {
                if (!clients.Contains(client))
                {
                    clients.Add(client);
                }
            }
        }

        public ReverseProxyServerWrapper GetProxyServer(IISWebSite website, bool useSSL, bool isHttpShadow)
        {
            var request = new ProxyServerRequestEventArgs { Website = website, UseSSL = useSSL, IsHttpShadow = isHttpShadow };
            // Handlers fill in the request. Without a handler, or if none sets
            // CreatedReverseProxyServer, the caller gets null.
            ProxyServerRequested?.Invoke(this, request);
            return request.CreatedReverseProxyServer;
        }

        public void RemoveProxyServers(List<ReverseProxyServerWrapper> servers)
        {
            ProxyServersStopped?.Invoke(this, new ProxyServerRemovedEventArgs(servers));
        }

        public StartTunnelRequestEventArgs StartTunnel()
        {
            var request = new StartTunnelRequestEventArgs();
            // Blocks this WCF thread until the tunnel task ends, and rethrows the task's exception
            // to the caller. The handler fills in the request.
            startTunnel(request).GetAwaiter().GetResult();
            return request;
        }

        public List<ReverseProxyServerWrapper> GetCurrentProxyServers()
        {
            return proxyServers.ToList().Select(s => s.GetProxiedWebSite()).ToList();
        }

        /// <summary>
        /// The project GUID, name and port that a connected Visual Studio uses for the site at the path; null when
        /// none knows it.
        /// </summary>
        public Tuple<ConveyorGUID, string, int> OnNeedProjectDetails(string websitePath)
        {
            // Clients are asked in subscription order and the first non-null answer wins. Clients
            // is a copy, so Ask may drop a client during the loop.
            foreach (var client in Clients)
            {
                var details = Ask(client, () => client.NeedProjectDetails(websitePath));
                if (details != null)
                {
                    return details;
                }
            }
            return null;
        }

        /// <summary>Sends the proxies, with their external URLs, to every connected Visual Studio.</summary>
        public void BroadcastTunnelInfo()
        {
            // Read once and sent to every client.
            var servers = GetCurrentProxyServers();
            foreach (var client in Clients)
            {
                // Ask takes only reference types, so the void call is wrapped to return a null
                // object.
                Ask(client, () => { client.BroadcastTunnelInfo(servers); return (object)null; });
            }
        }

        private List<IVSClientCallback> Clients
        {
            get
            {
                lock (clients)
                {
                    // Returns a copy so that calls out to Visual Studio happen without holding the
                    // lock.
                    return clients.ToList();
                }
            }
        }

        private T Ask<T>(IVSClientCallback client, Func<T> call) where T : class
        {
            try
            {
                return call();
            }
            catch (Exception exception) when (exception is CommunicationException || exception is TimeoutException)
            {
                logging.WriteOutputLog("Visual Studio instance gone: " + exception.Message);
                lock (clients)
                {
                    clients.Remove(client);
                }
                return null;
            }
        }
    }
}
