using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;

// The tests share the settings file of the run's application-data folder.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Zallavio.Conveyor.Tests
{
    /// <summary>
    /// Points the application-data folders (settings, log, certificate stores) at a temporary folder of this run.
    /// </summary>
    internal static class TestPlace
    {
        private static readonly string Parent = Path.Combine(Path.GetTempPath(), "conveyor-tests");

        public static readonly string Root = Path.Combine(Parent, Guid.NewGuid().ToString("N"));

        static TestPlace()
        {
            // The test host may end without running ProcessExit, so folders of earlier runs go here.
            foreach (var old in Directory.Exists(Parent) ? Directory.GetDirectories(Parent) : new string[0])
            {
                if (Directory.GetCreationTimeUtc(old) < DateTime.UtcNow.AddHours(-1))
                {
                    try { Directory.Delete(old, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
                }
            }
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("LOCALAPPDATA", Path.Combine(Root, "data"));
            AppDomain.CurrentDomain.ProcessExit += (o, e) => { try { Directory.Delete(Root, true); } catch (IOException) { } };
        }

        public static void Use()
        {
        }

        /// <summary>A proxy for the site at url, made as the program makes one.</summary>
        public static ReverseProxyServer Proxy(string url, int port, ConveyorGUID guid, string name, bool useSSL, string virtualFolder,
            bool isHttpShadow, UserSettings2 settings, ProxyServers proxyServers)
        {
            return ReverseProxyServer.ObtainProxyServer("/sites/" + name, url, port, guid, name, useSSL, virtualFolder, isHttpShadow, "",
                new Logging("Tests", "ConveyorClient"), ProjectSettings.GetHolder(), false, new RemoteIPResolver(settings), proxyServers, () => { });
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
