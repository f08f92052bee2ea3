using System.IO;
using System.Threading.Tasks;

using Xunit;

namespace Tests
{
    [Collection("bus")]
    public class SerialBusTests
    {
        [Fact]
        public async Task CpvStartupAndPingGoOverTheSerialLine()
        {
            using var pty = new TestProcess("socat", "pty,raw,echo=0,link=/tmp/bus-app", "pty,raw,echo=0,link=/tmp/bus-dev");
            TestProcess.Eventually(() => File.Exists("/tmp/bus-app") && File.Exists("/tmp/bus-dev"), linked => linked);
            using var device = TestProcess.Device("/tmp/bus-dev", "115200");
            using var service = new ServiceWithEvents();

            await service.Post("connect", new { port = "/tmp/bus-app", baudRate = 115200 });
            await service.Post("cpvstartup", new { baudRateBus = 19200 });
            Assert.Equal(3, device.WaitFor(l => l == "in  text BAUD19200", 3).Length);

            await service.Post("ping", new { destination = new { port = -1, type = 2, address = 9 } });
            Assert.Equal("BusDevice", (string)service.Answer("PingResponse", 9)["name"]);
            await service.Post("disconnect", new { });
        }
    }
}
