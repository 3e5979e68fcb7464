using System;
using System.ComponentModel;
using System.Linq;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;

namespace Zallavio.Conveyor.ReverseProxyService
{
    /// <summary>
    /// The proxied sites shown in the status window.
    /// </summary>
    public class ProxyServers : BindingList<IReverseProxyServer>
    {
        /// <summary>Adds through the given dispatcher, since the list is bound to the UI.</summary>
        public void Add(IReverseProxyServer item, Action<Action> dispatcherInvoke)
        {
            dispatcherInvoke(() => Add(item));
        }

        public IReverseProxyServer FindServerForGUID(ConveyorGUID conveyorGUID, bool https)
        {
            return this.FirstOrDefault(s => Equals(s.ConveyorGUID, conveyorGUID) && s.IsHTTPS == https);
        }

        public IReverseProxyServer FindServerForURL(string url)
        {
            return this.FirstOrDefault(s => s.IsHandlingBackendURL(url));
        }

        public bool IsRunning
        {
            get { return this.Any(s => s.ProxyRunning); }
        }

        /// <summary>Switches every proxy on.</summary>
        public void Run()
        {
            foreach (var server in this.ToList())
            {
                server.Enabled = true;
            }
        }

        /// <summary>Switches every proxy off and frees its port.</summary>
        public void Stop()
        {
            foreach (var server in this.ToList())
            {
                server.Enabled = false;
                server.Stop();
            }
        }
    }
}
