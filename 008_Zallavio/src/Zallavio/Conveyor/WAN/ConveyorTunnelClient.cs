using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;

namespace Zallavio.Conveyor.WAN
{
    /// <summary>
    /// What the tunnel clients share: the tray app installer, local key protection and the proxy ports.
    /// </summary>
    public static class ConveyorTunnelClient
    {
        /// <summary>The tray app installer that matches this version of Conveyor.</summary>
        public static string MsiVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public static string ClientMsiUrl
        {
            get { return "https://devtunnel.example/downloads/ConveyorClient_Standalone-" + MsiVersion + ".msi"; }
        }

        /// <summary>
        /// Protects the text for the current Windows user on this machine.
        /// </summary>
        public static string Encrypt(string text)
        {
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// The port for a project's HTTP or HTTPS proxy. With unique port numbers, a project keeps the port recorded
        /// for it (unless another program holds it, which is reported) and a new port is recorded; otherwise the next
        /// free port from nextPortNumber is used. nextPortNumber moves past the port given.
        /// </summary>
        public static int GetPortFor(ConveyorGUID conveyorGUID, bool ssl, ref int nextPortNumber, UserSettings2 userSettings, Action<string> notifyProblem)
        {
            var key = new ProjectGUIDHTTPSKey2 { ConveyorGUID = conveyorGUID, Secure = ssl };
            if (userSettings.UseUniquePortNumbers && userSettings.ProjectPortMap.TryGetValue(key, out int keptPort))
            {
                if (IsPortFree(keptPort))
                {
                    return keptPort;
                }
                notifyProblem("Sorry, port " + keptPort + " kept for this project is in use by another program, so Conveyor is using another port for now.");
            }

            while (!IsPortFree(nextPortNumber) || (userSettings.UseUniquePortNumbers && userSettings.ProjectPortMap.ContainsValue(nextPortNumber)))
            {
                nextPortNumber++;
            }
            var port = nextPortNumber++;
            if (userSettings.UseUniquePortNumbers)
            {
                userSettings.ProjectPortMap[key] = port;
                UserSettings2.Save(userSettings);
            }
            return port;
        }

        private static bool IsPortFree(int port)
        {
            var listener = new TcpListener(IPAddress.Any, port);
            try
            {
                listener.Start();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
