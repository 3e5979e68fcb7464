using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Zallavio.Conveyor.Client.Core.IPC;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;

namespace Zallavio.Conveyor.Client.WindowService.IPC
{
    /// <summary>
    /// What Visual Studio asks of the tray app, which runs the proxies (and the tunnel) for every Visual Studio
    /// instance when Conveyor Pro is installed.
    /// </summary>
    [ServiceContract(Namespace = "urn:zallavio-conveyor-ipc", CallbackContract = typeof(IVSClientCallback), SessionMode = SessionMode.Required)]
    public interface IVSClientService
    {
        /// <summary>Registers the caller for the callbacks.</summary>
        [OperationContract]
        void Subscribe();

        [OperationContract]
        ReverseProxyServerWrapper GetProxyServer(IISWebSite website, bool useSSL, bool isHttpShadow);

        [OperationContract]
        void RemoveProxyServers(List<ReverseProxyServerWrapper> servers);

        [OperationContract]
        StartTunnelRequestEventArgs StartTunnel();

        [OperationContract]
        List<ReverseProxyServerWrapper> GetCurrentProxyServers();
    }

    /// <summary>
    /// What the tray app asks of the Visual Studio instances connected to it.
    /// </summary>
    public interface IVSClientCallback
    {
        /// <summary>The project GUID, name and port Visual Studio uses for the site at the path, or null.</summary>
        [OperationContract]
        Tuple<ConveyorGUID, string, int> NeedProjectDetails(string websitePath);

        /// <summary>The proxies with their external URLs, once the tunnel is up.</summary>
        [OperationContract(IsOneWay = true)]
        void BroadcastTunnelInfo(List<ReverseProxyServerWrapper> servers);
    }

    /// <summary>
    /// Where the tray app listens. Named pipes on this machine; another binding and address may be set (both ends
    /// must agree), for instance net.tcp on 127.0.0.1 where named pipes are not available.
    /// </summary>
    public static class VSClientServiceEndpoint
    {
        public static Binding Binding { get; set; } = new NetNamedPipeBinding { SendTimeout = TimeSpan.FromMinutes(2) };

        public static Uri Address { get; set; } = new Uri("net.pipe://localhost/ConveyorClientStandaloneIPC/VSClientService");
    }

    /// <summary>
    /// A request to start the tunnel, and its outcome.
    /// </summary>
    [DataContract]
    public class StartTunnelRequestEventArgs : EventArgs
    {
        [DataMember]
        public bool StartedOK { get; set; }

        [DataMember]
        public string Message { get; set; }
    }

    public class FaultedChangedEventArgs : EventArgs
    {
        public FaultedChangedEventArgs(bool isFaulted)
        {
            IsFaulted = isFaulted;
        }

        public bool IsFaulted { get; }
    }
}
