/*
 * Tests the TCP link using either a device process or a plain TcpListener started inside each
 * test, with no shared fixture. It checks that a unit closing the link is reported and the link
 * can be reopened. It checks that an IpTransport set up before any MessageBus can be handed to one
 * with InitCustomTransport. It also checks that ReadPanel publishes the panel it reads over a
 * direct bus connection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using Communication;
using Communication.Zensania;
using Communication.Zensania.Messages;

using Xunit;

namespace Tests
{
    /// <summary>
    /// The TCP link to a stand-in started by the test itself.
    /// </summary>
    [Collection("bus")]
    public class IpLinkTests
    {
        [Fact]
        public async Task UnitClosingTheLinkIsReportedAsConnectionLost()
        {
            using var service = new ServiceWithEvents();
            // The using block disposes the device right after connect-ip returns, so the service
            // sees the unit close the link.
            using (TestProcess.Device())
                await service.Post("connect-ip", new { });

            service.WaitFor(e => (string)e["type"] == "connectionlost");
            // A second device is then started and connected, and a ping at address 4 being
            // answered shows the service reconnected.
            using var again = TestProcess.Device();
            await service.Post("connect-ip", new { });
            await service.Post("ping", new { destination = new { port = -1, type = 2, address = 4 } });
            service.Answer("PingResponse", 4);
        }

        [Fact]
        public void TransportHandedToTheBusDeliversWhatTheUnitSendsAfterBytesWithNoHandler()
        {
            // Port 0 lets the operating system pick a free port, which is read back from
            // LocalEndpoint for the transport.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var broadcaster = new MessageBroadcaster();
            var pings = new List<PingRequest>();
            broadcaster.SubscribeToZensania<PingRequest>("PingRequest", p => { lock (pings) pings.Add(p); });
            var transport = new IpTransport(broadcaster);
            transport.Init(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            using var unit = listener.AcceptTcpClient();

            // This first ping reaches the transport before any bus is attached, and the sleep
            // gives it time to be read in that state.
            unit.GetStream().Write(new PingRequest(new Destination(OutputZone.None, UnitType.Amp200, new UnitAddress(1))).Encode());
            Thread.Sleep(300);
            var bus = new MessageBus(broadcaster);
            bus.InitCustomTransport(transport);
            unit.GetStream().Write(new PingRequest(new Destination(OutputZone.None, UnitType.Amp200, new UnitAddress(2))).Encode());

            // Only address 2 is required. Eventually polls the list under the same lock the
            // handler uses, and whether the first ping was delivered is not asserted.
            Assert.Contains(2, TestProcess.Eventually(() => { lock (pings) return pings.Select(p => p.Destination.Address).ToArray(); }, a => a.Contains(2)));
            bus.Disconnect();
            listener.Stop();
        }

        [Fact]
        public void ReadPanelPublishesThePanelItReads()
        {
            using var device = TestProcess.Device();
            var broadcaster = new MessageBroadcaster();
            PanelReadFinished finished = null;
            broadcaster.SubscribeTo<PanelReadFinished>("PanelReadFinished", m => finished = m);
            var bus = new MessageBus(broadcaster);
            // Connects straight to the device process on its fixed port 9876.
            bus.InitIpConnection(IPAddress.Loopback, 9876);

            new ReadPanel(bus, broadcaster).Start(new Destination(OutputZone.None, UnitType.CPMX4, new UnitAddress(3)));
            // Polls until the subscription's handler has stored the finished message.
            var read = TestProcess.Eventually(() => finished, f => f != null);
            bus.Disconnect();

            Assert.Equal((UnitType.CPMX4, 3), (read.Destination.Type, read.Destination.Address));
            var column = Assert.Single(read.PanelState.Columns);
            Assert.Equal((1, 1, 1), (column.GroupId, column.PresetId, column.ButtonArguments[0].Arg1));
        }
    }
}
