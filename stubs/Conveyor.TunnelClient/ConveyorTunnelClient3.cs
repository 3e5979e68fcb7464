// Stands in for Conveyor's tunnel client, whose whole work is connecting the local proxies to the Conveyor tunnel
// server so that they get public internet URLs. That server cannot be had here: this stand-in reports every
// connection attempt as failed (the server did not answer) and is never connected.
using System;
using System.Threading.Tasks;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.ReverseProxyService;

namespace Zallavio.Conveyor.WAN
{
    public enum LoginFailReason
    {
        ClientToServerConnection,
        ClientToServerSSLAuthentication,
        ConnectRefused,
        Connect = ClientToServerConnection
    }

    public class TunnelLoginFailedEventArgs : EventArgs
    {
        public TunnelLoginFailedEventArgs(LoginFailReason reason, string data)
        {
            Reason = reason;
            Data = data;
        }

        public LoginFailReason Reason { get; }

        public string Data { get; }
    }

    public class TunnelConnectedEventArgs : EventArgs
    {
    }

    public class NeedDownloadMSIEventArgs : EventArgs
    {
        public string ExeFile { get; set; }

        public string ClientMsiUrl { get; set; }
    }

    public interface IConveyorTunnelClient
    {
        bool IsConnected { get; }

        event EventHandler IsConnectedChanged;
        event EventHandler<NeedDownloadMSIEventArgs> NeedDownloadMSI;
        event EventHandler<TunnelConnectedEventArgs> TunnelConnected;
        event EventHandler<TunnelLoginFailedEventArgs> TunnelLoginFailed;
        event EventHandler TunnelTimeOveruse;
        event EventHandler TunnelTrafficOveruse;

        Task TunnelProxies(ProxyServers proxyServers, string userName, string password, string proxyAddress, string proxyPort,
            string proxyUserName, string proxyPassword, TunnelToken token, Action onConnected = null);

        Task<bool> CheckMinimumClientVersion();

        void Shutdown();
    }

    public class ConveyorTunnelClient3 : IConveyorTunnelClient
    {
        private readonly Logging logging;

        public ConveyorTunnelClient3(UserSettings2 userSettings, ProjectSettingsHolder projectSettings, Logging logging, System.Net.WebProxy webProxy)
        {
            this.logging = logging;
        }

        public bool IsConnected { get; private set; }

        public event EventHandler IsConnectedChanged;
        public event EventHandler<NeedDownloadMSIEventArgs> NeedDownloadMSI;
        public event EventHandler<TunnelConnectedEventArgs> TunnelConnected;
        public event EventHandler<TunnelLoginFailedEventArgs> TunnelLoginFailed;
        public event EventHandler TunnelTimeOveruse;
        public event EventHandler TunnelTrafficOveruse;

        public Task TunnelProxies(ProxyServers proxyServers, string userName, string password, string proxyAddress, string proxyPort,
            string proxyUserName, string proxyPassword, TunnelToken token, Action onConnected = null)
        {
            logging.WriteOutputLog("Tunnel not connected: the Conveyor tunnel server is not available");
            TunnelLoginFailed?.Invoke(this, new TunnelLoginFailedEventArgs(LoginFailReason.ClientToServerConnection, "The Conveyor tunnel server is not available."));
            return Task.CompletedTask;
        }

        /// <summary>No server says this client is too old.</summary>
        public Task<bool> CheckMinimumClientVersion()
        {
            return Task.FromResult(true);
        }

        public void Shutdown()
        {
            if (IsConnected)
            {
                IsConnected = false;
                IsConnectedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
