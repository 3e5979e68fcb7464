using System;
using System.Collections.Generic;
using System.ServiceModel;
using Zallavio.Conveyor.Client.Core.IPC;

namespace Zallavio.Conveyor.Client.Standalone.IPC
{
    /// <summary>
    /// The Conveyor Windows service's list of running proxies, which it reports to the clients listening to it.
    /// </summary>
    [ServiceContract(Namespace = "urn:zallavio-conveyor-ipc", CallbackContract = typeof(IRunningProxiesCallback), SessionMode = SessionMode.Required)]
    public interface IRunningProxies
    {
        /// <summary>Registers the caller for ProxiesChanged.</summary>
        [OperationContract]
        void ListenToCallBacks();

        [OperationContract]
        void Ping();

        [OperationContract]
        List<ReverseProxyServerWrapper> GetReverseProxies();
    }

    public interface IRunningProxiesCallback
    {
        [OperationContract(IsOneWay = true)]
        void ProxiesChanged(List<ReverseProxyServerWrapper> proxies);
    }

    /// <summary>
    /// Hands the service's changed proxy list to the given action.
    /// </summary>
    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class RunningProxiesCallback : IRunningProxiesCallback
    {
        private readonly Action<List<ReverseProxyServerWrapper>> proxiesChanged;

        public RunningProxiesCallback(Action<List<ReverseProxyServerWrapper>> proxiesChanged)
        {
            this.proxiesChanged = proxiesChanged;
        }

        public void ProxiesChanged(List<ReverseProxyServerWrapper> proxies)
        {
            proxiesChanged(proxies);
        }
    }
}
