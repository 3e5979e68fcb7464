using System.Linq;
using Xunit;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;

namespace Zallavio.Conveyor.Tests
{
    /// <summary>
    /// The resolver must drop a stored address this machine lacks, fall back to the first IPv4
    /// address and keep one it has.
    /// </summary>
    public class RemoteIPResolverTests
    {
        [Fact]
        public void StoredAddressIsKeptOnlyWhileTheMachineHasIt()
        {
            var settings = new UserSettings2();
            var resolver = new RemoteIPResolver(settings);
            var machineAddresses = RemoteIPResolver.GetIPv4Addresses().Select(a => a.ToString()).ToList();

            // Reading SelectedIP replaces this address and writes the replacement back into the
            // settings.
            settings.SelectedRemoteURLIPAddress = "198.51.100.77"; // not an address of this machine
            var chosen = resolver.SelectedIP;
            Assert.NotEqual("198.51.100.77", chosen);
            Assert.Equal(chosen, settings.SelectedRemoteURLIPAddress);
            Assert.NotEqual("127.0.0.1", chosen);

            // With no IPv4 addresses on the machine, only the rejection above can be checked.
            if (machineAddresses.Count > 0)
            {
                Assert.Equal(machineAddresses.First(), chosen);
                Assert.Equal(machineAddresses, resolver.AvailableIPAddresses.ToList());
                settings.SelectedRemoteURLIPAddress = machineAddresses.Last();
                Assert.Equal(machineAddresses.Last(), resolver.SelectedIP);
            }
        }
    }
}
