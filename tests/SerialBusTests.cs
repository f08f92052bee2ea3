/*
 * Two integration tests over pseudo-terminal pairs. The first drives the service against a
 * simulated device on the far end of the pair and checks the device sees the bus baud switch and
 * answers a ping. The second drives SerialPortTransport directly: bytes arriving while no
 * DataReceived handler is attached must not stop its receive loop, and a second transport must end
 * up disconnected with one connectionlost broadcast.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Communication;
using Communication.Zensania;

using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel with each other.
    /// </summary>
    [Collection("bus")]
    public class SerialBusTests
    {
        [Fact]
        public async Task CpvStartupAndPingGoOverTheSerialLine()
        {
            using var pty = TestProcess.PtyPair("/tmp/bus-app", "/tmp/bus-dev");
            using var device = TestProcess.Device("/tmp/bus-dev", "115200");
            using var ipDevice = TestProcess.Device();
            using var service = new ServiceWithEvents();

            await service.Post("connect-ip", new { });
            await service.Post("connect", new { port = "/tmp/bus-app", baudRate = 115200 });
            await service.Post("cpvstartup", new { baudRateBus = 19200 });
            // The startup has to reach the device three times, so the wait collects up to three
            // matching lines.
            Assert.Equal(3, device.WaitFor(l => l == "in  text BAUD19200", 3).Length);

            await service.Post("ping", new { destination = new { port = -1, type = 2, address = 9 } });
            // The answer is looked up by 9, the address the ping was sent to.
            Assert.Equal("BusDevice", (string)service.Answer("PingResponse", 9)["name"]);
            await service.Post("disconnect", new { });
        }

        [Fact]
        public void SerialTransportReceivesOnAfterBytesWithNoHandlerAndASecondReceiveLoopFailsVisibly()
        {
            using var pty = TestProcess.PtyPair("/tmp/tr-a", "/tmp/tr-b");
            var broadcaster = new MessageBroadcaster();
            var lost = 0;
            broadcaster.Subscribe(m => { if (m.Type == "connectionlost") Interlocked.Increment(ref lost); });
            using var first = new SerialPortTransport(broadcaster);
            first.Init("/tmp/tr-a", 115200);
            var received = new List<byte>();
            EventHandler<byte[]> handler = (sender, data) => { lock (received) received.AddRange(data); };
            // Polls until the given byte has arrived and returns a copy taken under the same lock
            // the handler writes under.
            byte[] Received(byte last) => TestProcess.Eventually(() => { lock (received) return received.ToArray(); }, r => r.Contains(last));
            using (var unit = new SerialPort("/tmp/tr-b"))
            {
                unit.Open();
                first.DataReceived += handler;
                unit.Write(new byte[] { 1 }, 0, 1);
                Received(1);
                first.DataReceived -= handler;
                unit.Write(new byte[] { 2 }, 0, 1);
                // Gives byte 2 time to arrive while no handler is attached.
                Thread.Sleep(300);
                first.DataReceived += handler;
                unit.Write(new byte[] { 3 }, 0, 1);
                // A slow relay may still hand byte 2 over after the handler is back; the loop must
                // just live on to deliver byte 3.
                Assert.Equal(3, Received(3)[^1]);
            }

            using var second = new SerialPortTransport(broadcaster);
            second.Init("/tmp/tr-b", 115200);
            // Eventually hands back the value that met the condition, so false here means the
            // transport did reach the disconnected state.
            Assert.False(TestProcess.Eventually(() => second.Connected, connected => !connected));
            // Both transports share one broadcaster, so exactly one connectionlost message arrived
            // from either transport.
            Assert.Equal(1, lost);
            Assert.True(first.Connected);
        }
    }
}
