using System.Net;
using System.Net.Sockets;
using Xunit;
using Zallavio.Conveyor.Client.Core.ReverseProxyService;
using Zallavio.Conveyor.WAN;

namespace Zallavio.Conveyor.Tests
{
    public class TunnelClientTests
    {
        [Fact]
        public void GetPortForKeepsAProjectsPortOnlyWithUniquePortNumbers()
        {
            TestPlace.Use();
            var settings = new UserSettings2 { UseUniquePortNumbers = true };
            var project = new ConveyorGUID("project-a");
            var start = TestPlace.FreePort();
            // Binding the first candidate port on all interfaces forces GetPortFor to skip past
            // it.
            var taken = new TcpListener(IPAddress.Any, start);
            taken.Start();
            try
            {
                var next = start;
                var port = ConveyorTunnelClient.GetPortFor(project, true, ref next, settings, m => Assert.Fail(m));
                Assert.NotEqual(start, port);
                // next is moved one past the returned port, so a later call starts after it.
                Assert.Equal(port + 1, next);
                Assert.Equal(port, settings.ProjectPortMap[new ProjectGUIDHTTPSKey2 { ConveyorGUID = project, Secure = true }]);

                // With the same project and scheme, the stored port comes back even though next
                // starts at the taken port again.
                var again = start;
                Assert.Equal(port, ConveyorTunnelClient.GetPortFor(project, true, ref again, settings, m => Assert.Fail(m)));
                // The map key includes Secure, so the same project over plain HTTP gets a
                // different port.
                Assert.NotEqual(port, ConveyorTunnelClient.GetPortFor(project, false, ref again, settings, m => Assert.Fail(m)));

                var plain = new UserSettings2();
                var plainNext = start;
                // Without UseUniquePortNumbers a free port is still found, but nothing is stored
                // in the map.
                var plainPort = ConveyorTunnelClient.GetPortFor(project, true, ref plainNext, plain, m => { });
                Assert.NotEqual(start, plainPort);
                Assert.Empty(plain.ProjectPortMap);
            }
            finally
            {
                taken.Stop();
            }
        }

        [Fact]
        public void KeptPortInUseIsReportedAndReplacedForNow()
        {
            TestPlace.Use();
            var settings = new UserSettings2 { UseUniquePortNumbers = true };
            var project = new ConveyorGUID("project-b");
            var kept = TestPlace.FreePort();
            // The kept port is stored and then bound below, so it cannot be used.
            settings.ProjectPortMap[new ProjectGUIDHTTPSKey2 { ConveyorGUID = project, Secure = false }] = kept;
            var taken = new TcpListener(IPAddress.Any, kept);
            taken.Start();
            try
            {
                string problem = null;
                var next = kept;
                var port = ConveyorTunnelClient.GetPortFor(project, false, ref next, settings, m => problem = m);
                Assert.NotEqual(kept, port);
                // The report names the busy port, and a different port is returned.
                Assert.Contains(kept.ToString(), problem);
            }
            finally
            {
                taken.Stop();
            }
        }
    }
}
