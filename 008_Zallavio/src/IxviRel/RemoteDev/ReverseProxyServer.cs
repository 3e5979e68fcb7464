/*
 * Runs a reverse proxy on Titanium.Web.Proxy's ProxyServer that forwards requests arriving on a
 * given port to one backend URL. The constructor trims the backend URL and chooses http or https
 * from its scheme. It rewrites every request URI onto that backend and finds an address for the
 * machine, so RemoteURL shows how other devices can reach the proxy. AddAndStart binds the
 * listening endpoint. The Enabled setter starts or stops the server and raises OptionChanged only
 * when the state actually changes. OptionsChangedEventArgs carries the server and its new state to
 * those handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Titanium.Web.Proxy;
using Titanium.Web.Proxy.EventArguments;
using Titanium.Web.Proxy.Models;
using Titanium.Web.Proxy.Network;

namespace IxviRel.RemoteDev
{
    internal class ReverseProxyServer : ProxyServer
    {
        private string machineIP;

        internal event OptionsChangedEventHandler OptionChanged;

        public string LocalURL { get; set; }
        public string RemoteURL { get; set; }
        public string ExternalURL { get; set; }
        internal bool UserPreferEnabled { get; set; }

        internal string GetProxyURL()
        {
            string protocol = "http://";
            if (useSSL)
                protocol = "https://";

            if (machineIP.Contains(":")) //must be incoming IPv6
            {
                return protocol + "[" + machineIP + "]:" + Port;
            }
            else
            {
                return protocol + machineIP + ":" + Port;
            }
        }

        public int Port { get; private set; }

        /// <summary>
        /// The steps run in order: useSSL, Port and machineIP must all be set before GetProxyURL
        /// builds RemoteURL at the end.
        /// </summary>
        public ReverseProxyServer(string backendURL, int port, string projectGUID) : base("Zallavio Conveyor Root Certificate Authority - For development testing only!", "Zallavio Conveyor - For development testing only!")
        {
            ProjectGUID = projectGUID;
            LocalURL = NormalizeUrl(backendURL);

            useSSL = LocalURL.StartsWith("https:");

            this.Port = port;
            this.NewUri += delegate (object sender, SessionEventArgs ev)
            {
                Uri uri = new Uri(backendURL + ev.WebSession.Request.RequestUri.PathAndQuery);
                ev.WebSession.Request.RequestUri = uri;
            };
            this.TrustRootCertificate = true;

            this.ServerCertificateValidationCallback += delegate (object o, CertificateValidationEventArgs ev)
            {
                ev.IsValid = true;
                return Task.FromResult(0);
            };

            FindMachineIP();

            RemoteURL = GetProxyURL();
            ExternalURL = "";
      }

        public Tuple<Renci.SshNet.SshClient, Renci.SshNet.ForwardedPortRemote, string> SSHConnection { get; internal set; }



        private bool enabled = false;
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                // Setting the same value twice starts or stops nothing and raises no event; only
                // the field is rewritten.
                if (!enabled && value)
                { //turning on...
                    UserPreferEnabled = true;
                    this.Start(false);
                    // The event fires before the field changes at the end, so handlers must read
                    // the new state from the event args, not from Server.Enabled.
                    if (OptionChanged != null)
                        OptionChanged(this, new OptionsChangedEventArgs(this, value));
                }
                else if (enabled && !value)
                { //turning off...
                    UserPreferEnabled = false;
                    this.Stop();
                    if (OptionChanged != null)
                        OptionChanged(this, new OptionsChangedEventArgs(this, value));
                }
                enabled = value;
            }
        }
        public string ProjectGUID { get; internal set; }

        private bool useSSL = false;

        public void AddAndStart()
        {
            // Listens on every IPv4 interface at Port, with SSL only when the backend URL is
            // https.
            this.AddEndPoint(new TransparentProxyEndPoint(IPAddress.Any, Port, useSSL) { GenericCertificateName = "localhost" });
            this.Start(useSSL);
        }

        /// <summary>
        /// Gets a list of IPv4 addresses.
        /// </summary>
        /// <returns></returns>
        public static List<IPAddress> GetIPv4Addresses()
        {
            List<IPAddress> ipAddrList = new List<IPAddress>();
            foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (var ip in item.GetIPProperties().UnicastAddresses)
                {
                    // Interfaces are not filtered by status, so an address on an interface that is
                    // down is still listed.
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork
                        && !IPAddress.IsLoopback(ip.Address))
                        ipAddrList.Add(ip.Address);
                }
            }
            return ipAddrList;
        }

        private void FindMachineIP()
        {
            bool retrievedIP = false;

            string hostName = Dns.GetHostName();
            IPAddress[] hostIPs;
            try
            {
                // If the host name cannot be resolved, the list becomes empty and the search falls
                // through to the later options.
                hostIPs = Dns.GetHostAddresses(hostName);
            }
            catch (SocketException)
            {
                hostIPs = new IPAddress[0];
            }
            if (hostIPs.Length > 0 || GetIPv4Addresses().Count > 0)
            {
                var hostIPs2 = GetIPv4Addresses();

                if (hostIPs2.Count() > 0)
                {
                    //prioritize connecting to IP address of machine: 
                    machineIP = hostIPs2.FirstOrDefault(ip => ip.ToString().StartsWith("192.168"))?.ToString();
                    if (machineIP == null)
                        machineIP = hostIPs2.FirstOrDefault(ip => ip.ToString().StartsWith("172"))?.ToString();
                    if (machineIP == null)
                        machineIP = hostIPs2.FirstOrDefault(ip => ip.ToString().StartsWith("10."))?.ToString();
                    if (machineIP == null)
                        machineIP = hostIPs2.First().ToString();
                    retrievedIP = true;
                }

                //original implementation, doesn't seem to work on Linux:
                if (!retrievedIP)
                {
                    // The DNS results may include IPv6 addresses, which GetProxyURL then brackets.
                    var hostIPs3 = from ipAddress in hostIPs
                                   where !IPAddress.IsLoopback(ipAddress)
                                   select ipAddress;
                    if (hostIPs3.Count() > 0)
                    {
                        machineIP = hostIPs3.First().ToString();
                        retrievedIP = true;
                    }
                }
            }

            // Using the host name still leaves retrievedIP false.
            if (!retrievedIP && hostName != null && hostName.Length > 0) //last known option...
            {
                machineIP = hostName;
            }

            if (!retrievedIP)
            {
                hostName = "Could not determine your machine IP or name";
            }
        }

        private static string NormalizeUrl(string backendURL)
        {
            while (backendURL.EndsWith("/"))
            {
                backendURL = backendURL.Substring(0, backendURL.Length - 1);
            }
            return backendURL;
        }

        internal bool IsHandlingBackendURL(string url)
        {
            url = NormalizeUrl(url);
            return url == LocalURL;
        }
    }

    /// <summary>
    /// Carries the new state, because the server's own Enabled has not yet changed when the event
    /// is raised.
    /// </summary>
    internal class OptionsChangedEventArgs : EventArgs
    {
        public ReverseProxyServer Server { get; private set; }
        public bool Enabled { get; private set; }
        internal OptionsChangedEventArgs(ReverseProxyServer server, bool enabled)
        {
            Enabled = enabled;
            Server = server;
        }
    }
}
