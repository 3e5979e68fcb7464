using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.IPC;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;

namespace Zallavio.Conveyor.Client.WindowService.IPC
{
    /// <summary>
    /// Visual Studio's connection to the tray app.
    /// </summary>
    public class VSClientServiceClient
    {
        private readonly Logging logging;
        private DuplexChannelFactory<IVSClientService> channelFactory;
        private IVSClientService service;
        private bool isFaulted;

        public VSClientServiceClient(Logging logging)
        {
            this.logging = logging;
        }

        /// <summary>Raised when the connection breaks or is made again.</summary>
        public event EventHandler<FaultedChangedEventArgs> FaultedChanged;

        public bool IsConnected
        {
            // Also false after a failed Connect, which sets service to null.
            get { return service != null && ((ICommunicationObject)service).State == CommunicationState.Opened; }
        }

        /// <summary>
        /// Connects and registers the callbacks that answer the tray app; false when the tray app does not answer.
        /// </summary>
        public bool Connect(Func<string, Tuple<ConveyorGUID, string, int>> needProjectDetails, Action<List<ReverseProxyServerWrapper>> broadcastTunnelInfo)
        {
            try
            {
                // The callback object answers the tray app's calls to this instance for the life
                // of the factory.
                channelFactory = new DuplexChannelFactory<IVSClientService>(new InstanceContext(new Callback(needProjectDetails, broadcastTunnelInfo)),
                    VSClientServiceEndpoint.Binding, new EndpointAddress(VSClientServiceEndpoint.Address));
                // Creating the channel does not connect; the first call, Subscribe, opens it, so
                // an absent tray app fails there.
                service = channelFactory.CreateChannel();
                ((ICommunicationObject)service).Faulted += (o, e) => SetFaulted(true);
                service.Subscribe();
                // Reported healthy only once Subscribe has gone through.
                SetFaulted(false);
                logging.WriteOutputLog("Connected to the Conveyor tray app");
                return true;
            }
            catch (Exception exception) when (exception is CommunicationException || exception is TimeoutException)
            {
                logging.WriteOutputLog("Could not connect to the Conveyor tray app: " + exception.Message);
                // Left null so IsConnected reads false.
                service = null;
                SetFaulted(true);
                return false;
            }
        }

        private void SetFaulted(bool faulted)
        {
            // Listeners hear only changes, so repeated failures raise FaultedChanged once.
            if (faulted != isFaulted)
            {
                isFaulted = faulted;
                FaultedChanged?.Invoke(this, new FaultedChangedEventArgs(faulted));
            }
        }

        /// <summary>The proxy that the tray app runs for the site; null when it cannot be had.</summary>
        public ReverseProxyServerWrapper GetProxyServer(IISWebSite website, bool useSSL, bool isHttpShadow)
        {
            return Call(() => service.GetProxyServer(website, useSSL, isHttpShadow), null);
        }

        public void RemoveProxyServers(IEnumerable<ReverseProxyServerWrapper> servers)
        {
            // Copied to a List because the contract takes one; a failure is only logged and
            // flagged.
            Call(() => { service.RemoveProxyServers(servers.ToList()); return true; }, false);
        }

        public StartTunnelRequestEventArgs StartTunnel()
        {
            return Call(() => service.StartTunnel(),
                new StartTunnelRequestEventArgs { StartedOK = false, Message = "Sorry, the Conveyor tray app is not answering, please restart it." });
        }

        public List<ReverseProxyServerWrapper> GetCurrentProxyServers()
        {
            // An empty list on failure, which looks the same as a tray app running no proxies.
            return Call(() => service.GetCurrentProxyServers(), new List<ReverseProxyServerWrapper>());
        }

        private T Call<T>(Func<T> call, T whenFailed)
        {
            try
            {
                return call();
            }
            catch (Exception exception) when (exception is CommunicationException || exception is TimeoutException)
            {
                // FaultException derives from CommunicationException, so errors thrown by the tray
                // app's code also end here and yield whenFailed; other exceptions propagate.
                logging.WriteOutputLog("Conveyor tray app call failed: " + exception.Message);
                SetFaulted(true);
                return whenFailed;
            }
        }

        /// <summary>
        /// Callbacks run on WCF threads, possibly at once, not on the UI thread; the delegates must
        /// marshal themselves, and a callback arriving while the UI thread waits on a call here is
        /// not queued behind it.
        /// </summary>
        [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
        private class Callback : IVSClientCallback
        {
            private readonly Func<string, Tuple<ConveyorGUID, string, int>> needProjectDetails;
            private readonly Action<List<ReverseProxyServerWrapper>> broadcastTunnelInfo;

            public Callback(Func<string, Tuple<ConveyorGUID, string, int>> needProjectDetails, Action<List<ReverseProxyServerWrapper>> broadcastTunnelInfo)
            {
                this.needProjectDetails = needProjectDetails;
                this.broadcastTunnelInfo = broadcastTunnelInfo;
            }

            public Tuple<ConveyorGUID, string, int> NeedProjectDetails(string websitePath)
            {
                return needProjectDetails(websitePath);
            }

            public void BroadcastTunnelInfo(List<ReverseProxyServerWrapper> servers)
            {
                broadcastTunnelInfo(servers);
            }
        }
    }
}
