/*
 * Exercises the service's bus HTTP routes end to end against one shared IpBus fixture. IpBus
 * starts a device process and posts connect-ip. On dispose it posts disconnect, then disposes the
 * device and finally its base. Each test posts a JSON body, with a destination built by Dest, to a
 * route. It then checks either the service's events (WaitFor, Answer, Events) or the lines the
 * device process logs (Device.WaitFor). Tests send to distinct unit addresses so one request's
 * answers cannot be taken for another's. The "bus" collection keeps these tests from running at
 * the same time as other classes in that collection, which use the same device.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

using Xunit;

namespace Tests
{
    /// <summary>
    /// The service connected over TCP to the bus device stand-in on 127.0.0.1:9876.
    /// </summary>
    public class IpBus : ServiceWithEvents
    {
        /// <summary>
        /// The device process is started before connect-ip is posted so the service has something
        /// to connect to. Wait blocks the constructor, so the link is already open when any test
        /// runs.
        /// </summary>
        public IpBus()
        {
            Device = TestProcess.Device();
            Post("connect-ip", new { }).Wait();
        }

        public TestProcess Device { get; }

        /// <summary>
        /// Tears down in reverse order of setup: the service's link is closed first, then the
        /// device process is disposed, and the base Dispose runs last.
        /// </summary>
        public override void Dispose()
        {
            Post("disconnect", new { }).Wait();
            Device.Dispose();
            base.Dispose();
        }
    }

    [Collection("bus")]
    public class BusRoutesTests : IClassFixture<IpBus>
    {
        /// <summary>
        /// The single fixture instance xUnit shares across every test in this class, so the
        /// connection and device outlive each test and a test that breaks the link must restore it.
        /// </summary>
        private readonly IpBus bus;

        public BusRoutesTests(IpBus bus)
        {
            this.bus = bus;
        }

        /// <summary>
        /// Builds the destination object the routes expect, always with port -1 and with type 2
        /// unless given. For example, Dest(13) gives { port = -1, type = 2, address = 13 }.
        /// </summary>
        private static object Dest(int address, int type = 2) => new { port = -1, type, address };

        [Fact]
        public async Task PingAndScanAreAnsweredUntilDisconnect()
        {
            await bus.Post("ping", new { destination = Dest(1) });
            // The answer is looked up by message type and by the address 1 the ping went to.
            Assert.Equal("BusDevice", (string)bus.Answer("PingResponse", 1)["name"]);

            await bus.Post("scan", new { address = 2, zone = 3 });
            // scan is given address 2 and zone 3, and the answer's destination port of 3 shows the
            // zone carried into the response; the device's log line for the Zone3 response is also
            // checked for its bytes.
            Assert.Equal(3, (int)bus.Answer("PingResponse", 2)["destination"]["port"]);
            Assert.Contains(bus.Device.WaitFor(l => l.StartsWith("out PingResponse Zone3")), l => l.Contains("-60-00-03-"));

            // Disconnect is confirmed by the device logging the closed connection. connect-ip is
            // posted again so the shared fixture is connected for the tests that follow.
            await bus.Post("disconnect", new { });
            bus.Device.WaitFor(l => l == "Connection closed");
            await bus.Post("connect-ip", new { });
        }

        /// <summary>
        /// Each row holds a route, a request body, the expected event type, a JSON path into that
        /// event and the value expected there as text. A null path means only the event's arrival
        /// is checked. Row order also fixes each route's unit address in
        /// RouteIsAnsweredWithItsResponse, so inserting a row shifts the addresses of every row
        /// after it.
        /// </summary>
        public static IEnumerable<object[]> Routes()
        {
            var rows = new List<object[]>
            {
                new object[] { "dspeq", new { bandIndex = 0, band = new { type = "peaking", frequency = 1000, gain = 3, q = 1 } }, "DspEqRequest", null, null },
                new object[] { "dspeq_parametric", new { bandIndex = 0, band = new { type = "highshelf", frequency = 8000, gain = -2, q = 1 } }, "DspEqParametricRequest", null, null },
                new object[] { "dspeqparams", new { bandIndex = 1, band = new { frequency = 1000, gain = 3, q = 1.4 } }, "DspEqParams", "gain", "3" },
                new object[] { "dspeqparams_parametric", new { bandIndex = 2, band = new { frequency = 250, gain = -4, q = 0.7 } }, "DspEqParamsParametric", "frequency", "250" },
                new object[] { "dspvolume", new { vol = -6 }, "DspVolume", "volume", "-6" },
                new object[] { "dspbalance", new { left = -3, right = -1 }, "DspBalance", "right", "-1" },
                new object[] { "dspgain", new { channels = 1, gain = 12 }, "DspGainBlock2", "gain", "12" },
                new object[] { "dspdelay", new { metersLeft = 1, metersRight = 2 }, "DspDelay", "metersRight", "2" },
                new object[] { "dspcompressor", new { threshold = -10 }, "DspCompressor", "threshold", "-10" },
                new object[] { "dspdynamicbass", new { level = 6 }, "DspDynamicBass", "level", "6" },
                new object[] { "dspdynamicbassv2", new { boost = 4.5, frequency = 80 }, "DspDynamicBassV2", "frequency", "80" },
                new object[] { "dspfilter", new { filterBlock = 0, hz = 100, type = "lowpass", phase = 0 }, "DspFilterBlock1Request", null, null },
                new object[] { "dspfilterparams", new { filterBlock = 1, hz = 120, type = "highpass", phase = 1 }, "DspFilterParamsBlock2", "frequency", "120" },
                new object[] { "dsptesttone", new { on = true }, "DspMux", "mode", "test_tone" },
                new object[] { "dspbypass", new { type = "bypass_eq", on = true }, "DspMux", "mode", "bypass_eq" },
                new object[] { "dspsourcerouting", new { sourceRouting = 2 }, "DspMux", "data", "2" },
                new object[] { "outputmode", new { mono = true, channels = 1 }, "DspMux", "mode", "enable_sum_2_3" },
                new object[] { "dspstore", new { }, "DspStore", null, null },
                new object[] { "dspreset", new { }, "DspReset", null, null },
                new object[] { "dsprestore", new { }, "DspRestore", null, null },
                new object[] { "dspSourceVolume", new { dspSourceVolume = new { source = "aux", volume = -10, mute = 0 } }, "DspSourceVolume", "dspSourceVolume.volume", "-10" },
                new object[] { "dspCompressorPeak", new { dspCompressorPeak = new { threshold = -6, ratio = 4, postgain = 1, attack = 5, hold = 10, decay = 100 } }, "DspCompressorPeak", "dspCompressorPeak.ratio", "4" },
                new object[] { "dspDucking", new { dspDucking = new { level = -12 } }, "DspDucking", "dspDucking.level", "-12" },
                new object[] { "dspSourceActive", new { dspSourceActive = new { source = "mic" } }, "DspSourceActive", "dspSourceActive.source", "mic" },
                new object[] { "dspMicGain", new { dspMicGain = new { level = 30 } }, "DspMicGain", "dspMicGain.level", "30" },
                new object[] { "dspMicPhantom", new { dspMicPhantom = new { state = 1 } }, "DspMicPhantom", "dspMicPhantom.state", "1" },
                new object[] { "dspMicButtonType", new { dspMicButton = new { type = "toggle" } }, "DspMicButton", "dspMicButton.type", "toggle" },
                new object[] { "setupunit", new { address = 7, name = "Kitchen" }, "SetupUnit", "name", "Kitchen" },
                new object[] { "firmware", new { }, "FirmwareResponse", "name", "BusDevice 1.0" },
                new object[] { "panelconfig", new { }, "PanelConfigurationResponse", "zone2", "2" },
                new object[] { "hwstatus", new { }, "HardwareStatus", "temperature", "41" },
                new object[] { "speakerSignal", new { }, "DspSpeakerSignal", "signal.left", "True" },
                new object[] { "customjson", new { json = "{\"cmd\":\"dsp_compressor\",\"threshold\":-20}" }, "DspCompressor", "threshold", "-20" },
                new object[] { "custombytes", new { bytes = "0x16" }, "FirmwareResponse", "name", "BusDevice 1.0" },
                new object[] { "getGroupStatus", new { groupId = 4 }, "GroupStatusResponse", "groupStatus.volume", "20" },
                new object[] { "setGroupVolume", new { groupId = 5, volume = 33 }, "GroupStatusResponse", "groupStatus.volume", "33" },
                new object[] { "setGroupMute", new { groupId = 6, mute = true }, "GroupStatusResponse", "groupStatus.mute", "True" },
            };
            return rows;
        }

        /// <summary>
        /// Each route at its own unit address, so an answer is told apart from the others'. Routes
        /// whose request has no response are seen to be sent.
        /// </summary>
        [Theory]
        [MemberData(nameof(Routes))]
        public async Task RouteIsAnsweredWithItsResponse(string route, object body, string type, string path, string value)
        {
            // The address is 10 plus the row's index: dspeq, the first row, gets 10 and dspvolume,
            // the fifth, gets 14. FindIndex matches on the route name, so two rows with the same
            // route would share an address.
            var address = 10 + Routes().ToList().FindIndex(r => (string)r[0] == route);
            var json = JObject.FromObject(body);
            // Setting the key replaces any destination the body already had.
            json["destination"] = JObject.FromObject(Dest(address));
            await bus.Post(route, json);

            // The choice rests only on the name suffix. DspEqRequest or DspFilterBlock1Request is
            // matched on the request event's own type and address, while DspMux or DspVolume goes
            // through Answer for the same address.
            var answer = type.EndsWith("Request")
                ? bus.WaitFor(e => (string)e["type"] == type && (int)e["destination"]["address"] == address)
                : bus.Answer(type, address);
            if (path != null)
            {
                var token = answer.SelectToken(path);
                // Floats are printed with at most two decimals in the invariant culture, so 1.4
                // compares as "1.4" and 3.0 as "3" whatever the machine's culture. Other tokens
                // use ToString, which gives "True" for a JSON true and the bare text for a string.
                Assert.Equal(value, token.Type == JTokenType.Float ? ((double)token).ToString("0.##", CultureInfo.InvariantCulture) : token.ToString());
            }
        }

        [Fact]
        public async Task ReadUnitStateOfAPanelWithDspSendsBothRequests()
        {
            // One post to unit type 16 at address 60 is expected to bring back two answers for
            // that address, a panel read and a DspVolume.
            await bus.Post("readunitstate", new { destination = Dest(60, type: 16) });

            Assert.NotNull(bus.Answer("Panel:ReadPanelResponse", 60)["panel"]["columns"][0]);
            Assert.NotNull(bus.Answer("DspVolume", 60));
        }

        [Fact]
        public async Task FirmwareUpdateSendsTheWholeFileInBlocks()
        {
            // Forty bytes counting up from 220, so values past 255 wrap when cast: the image runs
            // 220 to 255 and then 0 to 3.
            var image = Enumerable.Range(220, 40).Select(i => (byte)i).ToArray();
            // Address, Type and File are sent as multipart form fields, with the image as a file
            // named image.bin.
            var form = new MultipartFormDataContent { { new StringContent("12"), "Address" }, { new StringContent("2"), "Type" }, { new ByteArrayContent(image), "File", "image.bin" } };
            (await bus.Client.PostAsync("api/bus/firmwareupdate", form)).EnsureSuccessStatusCode();

            bus.WaitFor(e => (string)e["type"] == "FirmwareUpdateFinished");
            // The device must log all 40 bytes in BitConverter's dash-separated hex, so a block
            // lost, repeated or reordered on the way fails the comparison.
            bus.Device.WaitFor(l => l == "firmware 40 bytes: " + System.BitConverter.ToString(image));
        }

        [Fact]
        public async Task InvalidChecksumFrameFailsTheDevicesChecksum()
        {
            await bus.Post("invalidchecksum", new { destination = Dest(13) });

            // The frame of a JSON message (0x40) for unit type 2 at address 13, and no answer to it.
            Assert.Contains("-02-0D-40-7B-", bus.Device.WaitFor(l => l.StartsWith("in  Checksum failure"))[0]);
            // A ping to address 14 shows the link still works after the bad frame; only after its
            // answer is seen is the absence of any address-13 event asserted.
            await bus.Post("ping", new { destination = Dest(14) });
            bus.Answer("PingResponse", 14);
            Assert.Empty(bus.Events(e => (int?)e["destination"]?["address"] == 13));
        }

        [Theory]
        [InlineData("custombytes", "{\"bytes\":\"\"}")]
        [InlineData("outputmode", "{\"mono\":true,\"channels\":-1}")]
        [InlineData("dspeq", "{\"bandIndex\":0,\"band\":{\"type\":\"lowpass\",\"frequency\":100,\"gain\":0,\"q\":1}}")]
        public async Task InvalidRequestFailsAndSendsNothing(string route, string body)
        {
            // The bodies are an empty custom byte string, a channel count of -1, and a lowpass
            // band type on the dspeq route. Each gets the same destination at address 70.
            var json = JObject.Parse(body);
            json["destination"] = JObject.FromObject(Dest(70));
            // TryPost returns the response so its failing status can be checked.
            var response = await bus.TryPost(route, json);

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            await bus.Post("ping", new { destination = Dest(71) });
            // The ping's own request event at address 71 serves as a marker, and only after it is
            // seen is it asserted that nothing was raised for address 70.
            bus.WaitFor(e => (string)e["type"] == "PingRequest" && (int)e["destination"]["address"] == 71);
            Assert.Empty(bus.Events(e => (int?)e["destination"]?["address"] == 70));
        }
    }
}
