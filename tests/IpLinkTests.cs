using System.Net;
using System.Threading.Tasks;

using Communication;
using Communication.Zensania;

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
            using (TestProcess.Device())
                await service.Post("connect-ip", new { });

            service.WaitFor(e => (string)e["type"] == "connectionlost");
        }

        [Fact]
        public void ReadPanelPublishesThePanelItReads()
        {
            using var device = TestProcess.Device();
            var broadcaster = new MessageBroadcaster();
            PanelReadFinished finished = null;
            broadcaster.SubscribeTo<PanelReadFinished>("PanelReadFinished", m => finished = m);
            var bus = new MessageBus(broadcaster);
            bus.InitIpConnection(IPAddress.Loopback, 9876);

            new ReadPanel(bus, broadcaster).Start(new Destination(OutputZone.None, UnitType.CPMX4, new UnitAddress(3)));
            var read = TestProcess.Eventually(() => finished, f => f != null);
            bus.Disconnect();

            Assert.Equal((UnitType.CPMX4, 3), (read.Destination.Type, read.Destination.Address));
            var column = Assert.Single(read.PanelState.Columns);
            Assert.Equal((1, 1, 1), (column.GroupId, column.PresetId, column.ButtonArguments[0].Arg1));
        }
    }
}
