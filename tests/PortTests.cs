/*
 * Hosts the web app in-process through WebApplicationFactory and checks that the ports route lists
 * exactly the serial ports SerialPort reports, each with a description, and no adapter. It also
 * checks that PortDetector lists the same ports and that it and Detector can start their watchers.
 */
using System.IO.Ports;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Communication;

using Microsoft.AspNetCore.Mvc.Testing;

using Newtonsoft.Json.Linq;

using SerialPortUtils;

using Xunit;

namespace Tests
{
    public class PortTests : IClassFixture<WebApplicationFactory<Program>>
    {
        private readonly HttpClient client;

        public PortTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
        }

        [Fact]
        public async Task PortsRouteListsTheMachinesSerialPortsAndNoAdapter()
        {
            var response = await client.GetAsync("api/bus/ports");

            response.EnsureSuccessStatusCode();
            var json = JObject.Parse(await response.Content.ReadAsStringAsync());
            // The key must be present as a JSON null; if it were missing, the indexer would return
            // null and reading Type would throw.
            Assert.Equal(JTokenType.Null, json["zensaniaAdapter"].Type);
            Assert.Equal(SerialPort.GetPortNames(), json["ports"].Select(p => (string)p["port"]));
            // Each port is described by the device caption that names it.
            Assert.All(json["ports"], p => Assert.EndsWith($"({p["port"]})", (string)p["description"]));
        }

        [Fact]
        public void PortDetectorListsThePortsAndBothWatchersStart()
        {
            using var portDetector = new PortDetector();
            using var detector = new Detector();

            // Compared in order, so both sides must list the ports in the same sequence.
            Assert.Equal(SerialPort.GetPortNames(), portDetector.GetAvailablePorts().Select(p => p.Value));
            portDetector.StartWatcher();
            detector.StartWatcher();
        }
    }
}
