using System.Linq;
using Xunit;
using Zallavio.Conveyor.Client.Core;
using Zallavio.Conveyor.Client.Core.Auth;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.ReverseProxyService;
using Zallavio.Conveyor.WAN.SubdomainRegister;

namespace Zallavio.Conveyor.Tests
{
    public class SubdomainRegistryTests
    {
        /// <summary>
        /// The guid string is used both as the project id and as the name, so each proxy gets its
        /// own "/sites/" path and a fresh free port.
        /// </summary>
        private static ReverseProxyServer Proxy(UserSettings2 settings, ProxyServers proxyServers, string guid, string vfolder)
        {
            return TestPlace.Proxy("http://127.0.0.1:5000/", TestPlace.FreePort(), new ConveyorGUID(guid), guid, true, vfolder, false, settings, proxyServers);
        }

        [Fact]
        public void FillExternalURLsUsesKeptSubdomainsAndLeavesOthersUnset()
        {
            TestPlace.Use();
            var settings = new UserSettings2();
            var logging = new Logging("Tests", "ConveyorClient");
            // The cache key is "KEPT" but the proxy guid is "kept", so the first assertion below
            // holds only if this lookup ignores case.
            settings.SubdomainCacheMap[new ConveyorGUID("KEPT")] = "myshop";
            var proxyServers = new ProxyServers();
            var kept = Proxy(settings, proxyServers, "kept", "/app");
            var other = Proxy(settings, proxyServers, "other", "");
            proxyServers.Add(kept);
            proxyServers.Add(other);

            SubdomainRegistry.FillExternalURLs("user@example.com", new TunnelToken(), proxyServers,
                new WebAPIClient(logging, ProjectSettings.GetHolder(), null, settings), settings, logging, false, true).Wait();

            Assert.Equal("https://myshop.conveyor.cloud/app", kept.ExternalURL);
            Assert.Equal("", other.ExternalURL);
            // The proxy without a cached subdomain adds nothing to the map.
            Assert.Single(settings.SubdomainCacheMap);
            // A fresh instance loaded from disk shows that the map was saved, not only kept in
            // memory.
            var saved = new UserSettings2();
            saved.Load();
            Assert.Equal("myshop", saved.SubdomainCacheMap.Single().Value);

            SubdomainRegistry.ResetCache(settings);
            Assert.Empty(settings.SubdomainCacheMap);
        }

        [Fact]
        public void SavedCredentialsAreReadBackAndUnreadableOnesIgnored()
        {
            TestPlace.Use();
            // The password contains a newline, so the encoding has to keep one intact.
            var settings = new UserSettings2 { Credentials = PassiveLoginManager.Encode("user@example.com", "pa\nss") };
            var credentials = SubdomainRegistry.LoadSavedCredentials(settings);
            Assert.Equal("user@example.com", credentials.Item1);
            Assert.Equal("pa\nss", credentials.Item2);
            // The stored value must not hold the address as plain text.
            Assert.DoesNotContain("user@example.com", settings.Credentials);

            // A value the loader cannot read and an empty value both give null instead of
            // throwing.
            settings.Credentials = "bm12NPZke5UdG0ZrJX==";
            Assert.Null(SubdomainRegistry.LoadSavedCredentials(settings));
            settings.Credentials = "";
            Assert.Null(SubdomainRegistry.LoadSavedCredentials(settings));
        }
    }
}
