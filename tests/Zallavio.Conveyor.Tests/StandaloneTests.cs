using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Xunit;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.Client.WindowService.IPC;
using Zallavio.Conveyor.Client.WindowsService;
using Zallavio.Conveyor.ReverseProxyService;

namespace Zallavio.Conveyor.Tests
{
    public class StandaloneTests
    {
        /// <summary>
        /// Each binding is "protocol|bindingInformation"; "http|*:5100:localhost" gives protocol
        /// http and "*:5100:localhost". A binding without '|' throws IndexOutOfRangeException.
        /// </summary>
        private static string Site(string name, string path, params string[] bindings)
        {
            return "<site name=\"" + name + "\" id=\"1\"><application path=\"/\"><virtualDirectory path=\"/\" physicalPath=\"" + path + "\" /></application><bindings>"
                + string.Concat(bindings.Select(b => "<binding protocol=\"" + b.Split('|')[0] + "\" bindingInformation=\"" + b.Split('|')[1] + "\" />"))
                + "</bindings></site>";
        }

        private static void WriteConfig(string file, params string[] sites)
        {
            File.WriteAllText(file, "<?xml version=\"1.0\"?><configuration><system.applicationHost><sites>" + string.Concat(sites)
                + "<siteDefaults /></sites></system.applicationHost></configuration>");
        }

        [Fact]
        public void IISExpressManagerListsTheConfiguredSitesAndReportsChanges()
        {
            TestPlace.Use();
            var folder = Path.Combine(TestPlace.Root, "iisexpress");
            Directory.CreateDirectory(folder);
            var config = Path.Combine(folder, "applicationhost.config");
            // The ftp site yields no web sites, so only Shop's http and https bindings are listed,
            // in binding order.
            WriteConfig(config, Site("Shop", "/srv/shop", "http|*:5100:localhost", "https|*:44300:localhost"), Site("Ftp", "/srv/ftp", "ftp|*:21:"));
            var manager = new IISExpressManager(new Logging("Tests", "ConveyorClient")) { ConfigPath = config };

            var sites = manager.GetWebSites();
            Assert.Equal(new[] { "http://localhost:5100/", "https://localhost:44300/" }, sites.Select(s => s.Uri.AbsoluteUri));
            Assert.All(sites, s => Assert.Equal("/srv/shop", s.PhysicalPath));
            Assert.Equal("Shop", sites[0].SiteName);
            Assert.True(sites[1].IsHTTPS);

            var added = new List<IISWebSite>();
            var removed = new List<IISWebSite>();
            manager.WebSitesAdded += (o, e) => { lock (added) added.AddRange(e.Change); };
            manager.WebSitesRemoved += (o, e) => { lock (removed) removed.AddRange(e.Change); };
            // FromVS is announced before it appears in the config. When the refresh finds it, it
            // is not reported as added, so only Blog is. Blog's empty host still gives a localhost
            // URL.
            manager.NotifyNewWebsite(new IISWebSite("FromVS", "/srv/vs", new Uri("http://localhost:5300/"), "", new ConveyorGUID("vs"), false));
            WriteConfig(config, Site("Blog", "/srv/blog", "http|*:5200:"), Site("FromVS", "/srv/vs", "http|*:5300:localhost"));
            manager.Refresh();

            Assert.Equal(new[] { "http://localhost:5200/" }, added.Select(s => s.Uri.AbsoluteUri));
            // Both of Shop's sites left the config, so both are reported removed.
            Assert.Equal(2, removed.Count);
        }

        [Fact]
        public void ProxyRequestedOverIPCIsCreatedListedAndRemoved()
        {
            TestPlace.Use();
            var settings = new UserSettings2();
            var logging = new Logging("Tests", "ConveyorClient");
            var proxyServers = new ProxyServers();
            // Binding and Address are static and must be set before Create. The address is a free
            // port on loopback, with no security.
            VSClientServiceEndpoint.Binding = new NetTcpBinding(SecurityMode.None) { SendTimeout = TimeSpan.FromSeconds(20) };
            VSClientServiceEndpoint.Address = new Uri("net.tcp://127.0.0.1:" + TestPlace.FreePort() + "/VSClientService");
            var service = new VSClientService(proxyServers, e => { e.StartedOK = false; return System.Threading.Tasks.Task.CompletedTask; }, settings, logging);
            service.ProxyServerRequested += (o, e) =>
            {
                // The handler picks the port, starts the proxy and hands its description back for
                // the service to return over IPC.
                e.HttpPort = TestPlace.FreePort();
                var proxy = TestPlace.Proxy(e.Website.Uri.AbsoluteUri, e.HttpPort, e.Website.ConveyorGUID, e.Website.SiteName, e.UseSSL, "", e.IsHttpShadow, settings, proxyServers);
                proxyServers.Add(proxy, action => action());
                proxy.AddAndStart();
                e.CreatedReverseProxyServer = proxy.GetProxiedWebSite();
            };
            service.ProxyServersStopped += (o, e) =>
            {
                foreach (var stopped in e.Servers)
                {
                    // Each stopped server is found by GUID and HTTPS flag, stopped and removed, so
                    // proxyServers ends empty.
                    var server = proxyServers.FindServerForGUID(stopped.ConveyorGUID, stopped.IsHTTPS);
                    server.Stop();
                    proxyServers.Remove(server);
                }
            };
            service.Create();
            try
            {
                var client = new VSClientServiceClient(logging);
                var guid = new ConveyorGUID("vs-web", "/srv/web");
                // The callback reads this variable at call time, so the broadcast handler can be
                // swapped in below. A broadcast while it is still null would throw
                // NullReferenceException.
                Action<List<Client.Core.IPC.ReverseProxyServerWrapper>> clientTold = null;
                Assert.True(client.Connect(path => null, servers => clientTold(servers)));

                var created = client.GetProxyServer(new IISWebSite("web", "/srv/web", new Uri("http://127.0.0.1:5000/"), "", guid, false), false, false);
                Assert.Equal(guid, created.ConveyorGUID);
                // The trailing slash of the site's Uri is absent from ProxiedURL.
                Assert.Equal("http://127.0.0.1:5000", created.ProxiedURL);
                Assert.True(proxyServers.Single().ProxyRunning);
                Assert.Equal(created.Port, client.GetCurrentProxyServers().Single().Port);

                var broadcast = new ManualResetEventSlim();
                List<Client.Core.IPC.ReverseProxyServerWrapper> told = null;
                clientTold = servers => { told = servers; broadcast.Set(); };
                service.BroadcastTunnelInfo();
                // The broadcast arrives over IPC; wait up to 10 seconds.
                Assert.True(broadcast.Wait(10000));
                Assert.Equal(created.Port, told.Single().Port);

                client.RemoveProxyServers(new[] { created });
                Assert.Empty(proxyServers);
                Assert.Empty(client.GetCurrentProxyServers());
            }
            finally
            {
                // Closing in finally frees the endpoint's port even when an assertion fails.
                service.Close();
            }
        }
    }
}
