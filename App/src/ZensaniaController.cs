/*
 * Exposes the bus as HTTP endpoints under api/bus, turning JSON or form bodies into messages on
 * one injected MessageBus. The ports, connect, connect-ip and disconnect routes manage the bus
 * transport, and every other route sends through it. Most handlers build one typed message from
 * the body's Destination plus a few fields and call _bus.Send. The cpvstartup and invalidchecksum
 * routes instead push hand-built bytes through _bus.SendRaw. Apart from ports, the actions return
 * nothing, so callers only get a status code and any reply from a unit must arrive by another
 * path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using Communication;
using Communication.Audio;
using Communication.Zensania;
using Communication.Zensania.Messages;
using Communication.Zensania.Messages.Groups;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

using SerialPortUtils;

using static Communication.StringExtensions;

namespace App
{
    /// <summary>
    /// Base body for every unit-targeted endpoint. Derived request types add their own fields on
    /// top of Destination, which [Required] marks for model validation.
    /// </summary>
    public class ZensaniaRequest
    {
        [Required]
        public Destination Destination { get; set; }
    }

    /// <summary>
    /// Every action route is relative to this prefix, so the ping action answers POST api/bus/ping.
    /// </summary>
    [Route("api/bus")]
    public class ZensaniaController : ControllerBase
    {
        /// <summary>
        /// The controller keeps no connection state of its own: connecting, disconnecting and every
        /// send act on this injected bus instance.
        /// </summary>
        private MessageBus _bus;
        private readonly ILogger logger;
        /// <summary>
        /// Used only to hand to FirmwareUpdater, so the updater can publish through the same
        /// broadcaster the host injects.
        /// </summary>
        private readonly MessageBroadcaster broadcaster;

        /// <summary>
        /// All three dependencies come from dependency injection, so the bus a request sees is
        /// whatever instance the container provides.
        /// </summary>
        public ZensaniaController(ILogger<ZensaniaController> logger, MessageBus bus, MessageBroadcaster broadcaster)
        {
            _bus = bus;
            this.logger = logger;
            this.broadcaster = broadcaster;
        }

        /// <summary>
        /// Detector.GetAvailablePorts returns a tuple of the detected adapter and the port list,
        /// and the method repackages both unchanged into the JSON response.
        /// </summary>
        [HttpGet, Route("ports")]
        public PortDetectionResponse GetPorts()
        {
            (var adapter, var ports) = Detector.GetAvailablePorts();

            return new PortDetectionResponse
            {
                ZensaniaAdapter = adapter,
                Ports = ports
            };
        }

        /// <summary>
        /// Opens a serial link using the port name and baud rate from the body. This body type is
        /// also what connect-ip binds.
        /// </summary>
        [HttpPost, Route("connect")]
        public void PostConnect([FromBody] ConnectRequest req)
        {
            _bus.InitSerialPortConnection(req.Port, req.BaudRate);
        }

        [HttpPost, Route("cpvstartup")]
        public void PostCpvStartupMessages([FromBody] SendCpvStartupMessagesRequest req)
        {
            // Writes the text "BAUD" plus the requested rate and a newline straight to the bus,
            // bypassing message encoding. For BaudRateBus 115200 it sends "BAUD115200\n". It then
            // blocks the request thread for 200 ms.
            void SendBaudRate()
            {
                _bus.SendRaw($"BAUD{req.BaudRateBus}\n".Bytes());

                Thread.Sleep(200);
            }

            // The command goes out three times in a row, so this request blocks for at least about
            // 600 ms of Thread.Sleep before it returns.
            SendBaudRate();
            SendBaudRate();
            SendBaudRate();
        }

        [HttpPost, Route("connect-ip")]
        public void PostConnectIp([FromBody] ConnectRequest req)
        {
            // Connects over IP to the loopback address on port 9876, whatever the body holds.
            _bus.InitIpConnection(IPAddress.Loopback, 9876);
        }

        [HttpPost, Route("disconnect")]
        public void PostDisconnect()
        {
            _bus.Disconnect();
        }

        /// <summary>
        /// Keeps the detected adapter apart from the full port list, so a client can preselect it.
        /// </summary>
        public class PortDetectionResponse
        {
            public DetectionResult ZensaniaAdapter { get; set; }
            public IEnumerable<DetectionResult> Ports { get; set; }
        }

        /// <summary>
        /// Shared by connect and connect-ip. Port is the serial port name passed through unchanged
        /// to the bus.
        /// </summary>
        public class ConnectRequest
        {
            public string Port { get; set; }
            public int BaudRate { get; set; }
        }

        /// <summary>
        /// BaudRateBus is formatted with default integer formatting into the BAUD command text.
        /// </summary>
        public class SendCpvStartupMessagesRequest
        {
            public int BaudRateBus { get; set; }
        }

        /// <summary>
        /// Plain integers that PostScan casts to OutputZone and UnitAddress. A C# enum cast does
        /// not check the value, so any int reaches the message.
        /// </summary>
        public class ScanRequest
        {
            public int Address { get; set; }
            public int Zone { get; set; }
        }

        [HttpPost, Route("scan")]
        public void PostScan([FromBody] ScanRequest req)
        {
            // Pings with UnitType.Any, so every unit type at the given zone and address is
            // addressed rather than one kind.
            _bus.Send(new PingRequest(new Destination(zone: (OutputZone)req.Zone, type: UnitType.Any, address: new UnitAddress(req.Address))));
        }

        /// <summary>
        /// Bound from a multipart form, not JSON, because File is an IFormFile. Type is cast
        /// straight to UnitType when the destination is built.
        /// </summary>
        public class FirmwareUpdateRequest
        {
            public int Address { get; set; }
            public int Type { get; set; }

            public IFormFile File { get; set; }
        }

        [HttpPost, Route("setupunit")]
        public void PostSetupUnit([FromBody] SetupUnitReq req)
        {
            // Passes the new Address and Name together with the Destination, which still names the
            // unit as currently addressed.
            _bus.Send(new SetupUnitRequest(req.Destination, req.Address, req.Name));
        }

        public class SetupUnitReq : ZensaniaRequest
        {
            public int Address { get; set; }
            public string Name { get; set; }
        }

        [HttpPost, Route("ping")]
        public void PostPing([FromBody] ZensaniaRequest req)
        {
            // Sends a bare ping to the given destination, with no fields beyond Destination.
            _bus.Send(new PingRequest(req.Destination));
        }

        [HttpPost, Route("firmware")]
        public void PostFirmware([FromBody] ZensaniaRequest req)
        {
            // Sends a FirmwareRequest carrying only the destination.
            _bus.Send(new FirmwareRequest(req.Destination));
        }

        [HttpPost, Route("panelconfig")]
        public void PostPanelConfiguration([FromBody] ZensaniaRequest req)
        {
            // Sends a PanelConfigurationRequest carrying only the destination.
            _bus.Send(new PanelConfigurationRequest(req.Destination));
        }

        /// <summary>
        /// Shared by the four DSP EQ endpoints. BandIndex selects the band and Band carries its
        /// type, frequency, gain and Q.
        /// </summary>
        public class ZensaniaEqRequest : ZensaniaRequest
        {
            public byte BandIndex { get; set; }
            public Band Band { get; set; }
        }

        public class ZensaniaVolRequest : ZensaniaRequest
        {
            public double Vol { get; set; }
        }

        public class ZensaniaRawJson : ZensaniaRequest
        {
            public string Json { get; set; }
        }

        public class ZensaniaRawBytes : ZensaniaRequest
        {
            public string Bytes { get; set; }
        }

        public class ReadVol : ZensaniaRequest
        {
            public byte Channel { get; set; }
        }

        /// <summary>
        /// The params variants leave out band.Type, so only frequency, gain and Q are sent, and
        /// whatever Type the client posts is ignored here.
        /// </summary>
        [HttpPost, Route("dspeqparams_parametric")]
        public void PostDspEqParamsParametric([FromBody] ZensaniaEqRequest req)
        {
            var band = req.Band;
            _bus.Send(new DspEqParamsParametric(req.Destination, req.BandIndex, band.Frequency, band.Gain, band.Q));
        }

        /// <summary>
        /// Same fields as dspeqparams_parametric plus band.Type, sent as a DspEqBandParametric
        /// message.
        /// </summary>
        [HttpPost, Route("dspeq_parametric")]
        public void PostDspEqParametric([FromBody] ZensaniaEqRequest req)
        {
            var band = req.Band;
            _bus.Send(new DspEqBandParametric(req.Destination, req.BandIndex, band.Type, band.Frequency, band.Gain, band.Q));
        }

        [HttpPost, Route("dspeq")]
        public void PostDspEq([FromBody] ZensaniaEqRequest req)
        {
            var band = req.Band; 
            // Sends the full band, type included, as a DspEqBand message, the counterpart of
            // dspeq_parametric.
            _bus.Send(new DspEqBand(req.Destination, req.BandIndex, band.Type, band.Frequency, band.Gain,
                band.Q));
        }

        [HttpPost, Route("dspeqparams")]
        public void PostDspEqParams([FromBody] ZensaniaEqRequest req)
        {
            var band = req.Band;
            // Type is again left out, as in the parametric params route.
            _bus.Send(new DspEqParams(req.Destination, req.BandIndex, band.Frequency, band.Gain, band.Q));
        }

        [HttpPost, Route("dspvolume")]
        public void PostDspVolume([FromBody] ZensaniaVolRequest req)
        {
            // Vol is a double and is passed as-is; any scaling or range handling belongs to
            // DspVolume.
            _bus.Send(new DspVolume(req.Destination, req.Vol));
        }

        /// <summary>
        /// Left and Right are independent doubles handed to DspBalance without normalisation.
        /// </summary>
        public class DspBalanceRequest : ZensaniaRequest
        {
            public double Left { get; set; }
            public double Right { get; set; }
        }

        public class DspTestToneRequest : ZensaniaRequest
        {
            public bool On { get; set; }
        }
        [HttpPost, Route("dsptesttone")]
        public void PostDspTestTone([FromBody] DspTestToneRequest req)
        {
            // Test tone is one DspMux switch named "test_tone", set to 1 when On is true and 0
            // when it is false.
            _bus.Send(new DspMux(req.Destination, req.On ? 1 : 0, "test_tone"));
        }

        [HttpPost, Route("dspstore")]
        public void PostDspStore([FromBody] ZensaniaRequest req)
        {
            // Sends a DspStoreRequest with no parameters beyond the destination.
            _bus.Send(new DspStoreRequest(req.Destination));
        }

        [HttpPost, Route("dspreset")]
        public void PostDspReset([FromBody] ZensaniaRequest req)
        {
            // Sends a DspResetRequest with no parameters beyond the destination.
            _bus.Send(new DspResetRequest(req.Destination));
        }

        /// <summary>
        /// Delay is given as a distance in meters per side, passed to DspDelay unchanged.
        /// </summary>
        public class DspDelayHttpRequest : ZensaniaRequest
        {
            public double MetersLeft { get; set; }
            public double MetersRight { get; set; }
        }
        [HttpPost, Route("dspdelay")]
        public void PostDspDelay([FromBody] DspDelayHttpRequest req)
        {
            _bus.Send(new DspDelay(req.Destination, req.MetersLeft, req.MetersRight));
        }

        public class DspCompressorHttpRequest : ZensaniaRequest
        {
            /// <summary>
            /// The threshold is a plain int passed to DspCompressor without a range check here.
            /// </summary>
            public int Threshold { get; set; }
        }
        [HttpPost, Route("dspcompressor")]
        public void PostCompressor([FromBody] DspCompressorHttpRequest req)
        {
            _bus.Send(new DspCompressor(req.Destination, req.Threshold));
        }

        public class DspBypassHttpRequest : ZensaniaRequest
        {
            /// <summary>
            /// Type is used directly as the mux name, so this one route can toggle any mux switch
            /// the caller names.
            /// </summary>
            public string Type { get; set; }
            public bool On { get; set; }
        }
        [HttpPost, Route("dspbypass")]
        public void PostDspBypass([FromBody] DspBypassHttpRequest req)
        {
            _bus.Send(new DspMux(req.Destination, req.On ? 1 : 0, req.Type));
        }

        public class DspSourceRoutingRequest : ZensaniaRequest
        {
            /// <summary>
            /// The enum's numeric value is what goes on the wire, via the int cast in
            /// PostDspSourceRouting.
            /// </summary>
            public DspMux.InputSourceRouting SourceRouting { get; set; }
        }

        [HttpPost, Route("dspsourcerouting")]
        public void PostDspSourceRouting([FromBody] DspSourceRoutingRequest req)
        {
            // Routing reuses DspMux under the fixed name "src_route", with the enum value as the
            // switch value.
            _bus.Send(new DspMux(req.Destination, (int)req.SourceRouting, "src_route"));
        }

        /// <summary>
        /// Shared by dspfilter and dspfilterparams. Hz, Type and Phase are passed to both, but in a
        /// different argument order.
        /// </summary>
        public class DspFilterHttpRequest : ZensaniaRequest
        {
            public DspFilterBlock FilterBlock { get; set; }
            public int Hz { get; set; }
            public string Type { get; set; }
            public int Phase { get; set; }
        }

        [HttpPost, Route("dspfilter")]
        public void PostDspFilter([FromBody] DspFilterHttpRequest req)
        {
            // DspFilter takes Type before Hz, which is the reverse of DspFilterParams below.
            _bus.Send(new DspFilter(req.Destination, req.FilterBlock, req.Type, req.Hz, req.Phase));
        }

        [HttpPost, Route("dspfilterparams")]
        public void PostDspFilterParams([FromBody] DspFilterHttpRequest req)
        {
            // DspFilterParams takes Hz before Type, so swapping the message class also means
            // swapping these two arguments.
            _bus.Send(new DspFilterParams(req.Destination, req.FilterBlock, req.Hz, req.Type, req.Phase));
        }

        public class DspGainRequest : ZensaniaRequest
        {
            /// <summary>
            /// Channels is typed as a DspFilterBlock, so the gain targets a filter block rather
            /// than a single channel.
            /// </summary>
            public DspFilterBlock Channels { get; set; }
            public int Gain { get; set; }
        }

        [HttpPost, Route("dspgain")]
        public void PostDspGain([FromBody] DspGainRequest req)
        {
            _bus.Send(new DspGain(req.Destination, req.Channels, req.Gain));
        }

        [HttpPost, Route("readunitstate")]
        public async Task PostReadUnitState([FromBody] ZensaniaRequest req)
        {
            var type = req.Destination.Type;
            // A panel that also has a DSP gets both reads. A DSP-only unit gets the dump and a
            // panel-only unit gets the panel read. A type with neither gets no message, and the
            // request still completes normally.
            if (type.IsPanel() && type.HasDsp())
            {
                // Because of timing issues / whatnots in the controller firmware, we need the dspdumpdatarequest to come after the readpanelrequest
                _bus.Send(new ReadPanelRequest(req.Destination));
                // This awaits the 100 ms gap without blocking a thread, unlike the Thread.Sleep
                // calls in cpvstartup.
                await Task.Delay(TimeSpan.FromSeconds(0.1)).ConfigureAwait(false);
                _bus.Send(new DspDumpDataRequest(req.Destination));
            }
            else if (type.HasDsp())
                _bus.Send(new DspDumpDataRequest(req.Destination));
            else if (type.IsPanel())
            {
                _bus.Send(new ReadPanelRequest(req.Destination));
            }
        }

        [HttpPost, Route("invalidchecksum")]
        public void PostInvalidChecksum([FromBody] ZensaniaRequest req)
        {
            // The message is built with fixed values of 1 for band index, frequency, gain and Q,
            // only to get a validly encoded frame.
            var msg = new DspEqParams(req.Destination, 1, 1, 1, 1);
            var data = msg.Encode();
            // Decrements the final encoded byte so the frame no longer matches its own trailing
            // byte. Byte arithmetic wraps here, so 0x00 becomes 0xFF.
            data[data.Length - 1]--;
            // SendRaw is used because Send would encode the message again and restore the correct
            // byte.
            _bus.SendRaw(data);
        }

        [HttpPost, Route("hwstatus")]
        public void PostHardwareStatus([FromBody] ZensaniaRequest req)
        {
            // Sends a HardwareStatus message carrying only the destination.
            _bus.Send(new HardwareStatus(req.Destination));
        }

        [HttpPost, Route("outputmode")]
        public void PostOutputMode([FromBody] OutputModeRequest req)
        {
            void Parse()
            {
                // Block1 maps to the mux "enable_sum_0_1" and Block2 to "enable_sum_2_3", and Mono
                // true sends 1. Any other block throws ArgumentException before anything is sent.
                if (req.Channels == DspFilterBlock.Block1)
                    _bus.Send(new DspMux(req.Destination, req.Mono ? 1 : 0, "enable_sum_0_1"));
                else if (req.Channels == DspFilterBlock.Block2)
                    _bus.Send(new DspMux(req.Destination, req.Mono ? 1 : 0, "enable_sum_2_3"));
                else throw new ArgumentException($"{req.Channels} is not a valid channel set");
            }

            Parse();
        }

        public class OutputModeRequest : ZensaniaRequest
        {
            public bool Mono { get; set; }
            public DspFilterBlock Channels { get; set; }
        }

        [HttpPost, Route("dspbalance")]
        public void PostDspBalance([FromBody] DspBalanceRequest req)
        {
            // Sends both sides in one DspBalance message.
            _bus.Send(new DspBalance(req.Destination, req.Left, req.Right));
        }

        public class DspDynamicBassRequest : ZensaniaRequest
        {
            /// <summary>
            /// One level value for the first dynamic bass message. The dynamicbassv2 route takes
            /// boost and frequency instead.
            /// </summary>
            public double Level { get; set; }
        }

        [HttpPost, Route("dspdynamicbass")]
        public void PostDspDynamicBass([FromBody] DspDynamicBassRequest req)
        {
            // Sends Level unchanged in a DspDynamicBass message.
            _bus.Send(new DspDynamicBass(req.Destination, req.Level));
        }

        public class DspDynamicBassV2Request : ZensaniaRequest
        {
            public double Boost { get; set; }
            public int Frequency { get; set; }
        }

        [HttpPost, Route("dspdynamicbassv2")]
        public void PostDspDynamicBassV2([FromBody] DspDynamicBassV2Request req)
        {
            // Boost and Frequency are sent together in a single DspDynamicBassV2 message.
            _bus.Send(new DspDynamicBassV2(req.Destination, req.Boost, req.Frequency));
        }

        [HttpPost, Route("customjson")]
        public void PostRawJson([FromBody] ZensaniaRawJson req)
        {
            // The Json string is handed to RawJsonRequest unchanged; this route does not parse or
            // check it.
            _bus.Send(new RawJsonRequest(req.Destination, req.Json));
        }

        [HttpPost, Route("custombytes")]
        public void PostRawBytes([FromBody] ZensaniaRawBytes req)
        {
            // Bytes arrives as a string and goes unchanged to RawBytesRequest, which owns turning
            // it into bytes.
            _bus.Send(new RawBytesRequest(req.Destination, req.Bytes));
        }

        [HttpPost, Route("firmwareupdate")]
        public void PostFirmwareUpdate([FromForm] FirmwareUpdateRequest req)
        {
            // Buffers the whole upload in memory, so the file must fit in RAM before the updater
            // sees it.
            var ms = new MemoryStream();
            req.File.CopyTo(ms);

            var updater = new FirmwareUpdater(_bus, broadcaster);
            // Firmware targets use OutputZone.None, so only Type and Address from the form pick
            // the unit.
            var dest = new Destination(zone: OutputZone.None, type: (UnitType)req.Type, address: new UnitAddress(req.Address));
            // Each upload creates a new FirmwareUpdater that shares the controller's bus and
            // broadcaster. The action returns once Start returns.
            updater.Start(ms.ToArray(), dest);
        }

        public class ByteTest
        {
            public byte B { get; set; }
            public int D { get; set; }
        }

        [HttpPost, Route("dspSourceVolume")]
        public void PostDspSourceVolume([FromBody] DspSourceVolumeApiRequest req)
        {
            // The typed DspSourceVolume settings object is passed whole into the matching bus
            // message, and the same pattern holds for the DSP routes down to dspMicButtonType.
            _bus.Send(new DspSourceVolumeZensaniaRequest(req.Destination, req.DspSourceVolume));
        }

        public class DspSourceVolumeApiRequest : ZensaniaRequest
        {
            public DspSourceVolume DspSourceVolume { get; set; }
        }

        [HttpPost, Route("dspCompressorPeak")]
        public void PostDspCompressorPeak([FromBody] DspCompressorPeakApiRequest req)
        {
            // Wraps the posted DspCompressorPeak settings in a DspCompressorPeakZensaniaRequest.
            _bus.Send(new DspCompressorPeakZensaniaRequest(req.Destination, req.DspCompressorPeak));
        }

        public class DspCompressorPeakApiRequest : ZensaniaRequest
        {
            public DspCompressorPeak DspCompressorPeak { get; set; }
        }

        [HttpPost, Route("dspDucking")]
        public void PostDspDucking([FromBody] DspDuckingApiRequest req)
        {
            // Wraps the posted DspDucking settings in a DspDuckingZensaniaRequest.
            _bus.Send(new DspDuckingZensaniaRequest(req.Destination, req.DspDucking));
        }

        public class DspDuckingApiRequest : ZensaniaRequest
        {
            public DspDucking DspDucking { get; set; }
        }

        [HttpPost, Route("dspSourceActive")]
        public void PostDspSourceActive([FromBody] DspSourceActiveApiRequest req)
        {
            // Wraps the posted DspSourceActive settings in a DspSourceActiveZensaniaRequest.
            _bus.Send(new DspSourceActiveZensaniaRequest(req.Destination, req.DspSourceActive));
        }

        public class DspSourceActiveApiRequest : ZensaniaRequest
        {
            public DspSourceActive DspSourceActive { get; set; }
        }

        [HttpPost, Route("dspMicGain")]
        public void PostDspMicGain([FromBody] DspMicGainApiRequest req)
        {
            // Wraps the posted DspMicGain settings in a DspMicGainZensaniaRequest.
            _bus.Send(new DspMicGainZensaniaRequest(req.Destination, req.DspMicGain));
        }

        public class DspMicGainApiRequest : ZensaniaRequest
        {
            public DspMicGain DspMicGain { get; set; }
        }

        [HttpPost, Route("dspMicPhantom")]
        public void PostDspMicPhantom([FromBody] DspMicPhantomApiRequest req)
        {
            // Wraps the posted DspMicPhantom settings in a DspMicPhantomZensaniaRequest.
            _bus.Send(new DspMicPhantomZensaniaRequest(req.Destination, req.DspMicPhantom));
        }

        public class DspMicPhantomApiRequest : ZensaniaRequest
        {
            public DspMicPhantom DspMicPhantom { get; set; }
        }

        [HttpPost, Route("dspMicButtonType")]
        public void PostDspMicButtonType([FromBody] DspMicButtonApiRequest req)
        {
            // The route says button type, but the body field and message are DspMicButton.
            _bus.Send(new DspMicButtonZensaniaRequest(req.Destination, req.DspMicButton));
        }

        public class DspMicButtonApiRequest : ZensaniaRequest
        {
            public DspMicButton DspMicButton { get; set; }
        }
        
        // "restore original" slider op DSP i admin
        [HttpPost, Route("dsprestore")]
        public void PostDspRestore([FromBody] ZensaniaRequest req)
        {
            // Carries only the destination; the restore itself happens on the unit.
            _bus.Send(new DspRestore(req.Destination));
        }

        [HttpPost, Route("speakerSignal")]
        public void PostDspSpeakerSignal([FromBody] ZensaniaRequest req)
        {
            // Sends a DspSpeakerSignal message carrying only the destination.
            _bus.Send(new DspSpeakerSignal(req.Destination));
        }

        //request the group status from a element
        public class GetGroupStatusRequest : ZensaniaRequest
        {
            /// <summary>
            /// Identifies which group on the destination unit the status is asked for.
            /// </summary>
            public int GroupId { get; set; }
            
        }

        [HttpPost, Route("getGroupStatus")]
        public void PostGroupStatus([FromBody] GetGroupStatusRequest req)
        {
            // Only sends the query; any status reply comes back over the bus, not in this HTTP
            // response.
            _bus.Send(new GroupStatusRequest(req.Destination, req.GroupId));
        }

        //Change the Volume on a choosen group id member
        public class SetGroupStatusVolumeRequest : ZensaniaRequest
        {
            public int GroupId { get; set; }
            public int Volume { get; set; }

        }

        [HttpPost, Route("setGroupVolume")]
        public void PostGroupVolume([FromBody] SetGroupStatusVolumeRequest req)
        {
            // Sets the group volume as an exact value with GroupParameterType.VolumeExact, and the
            // trailing argument is always 0 for this route.
            _bus.Send(new GroupStatusChangeRequest(req.Destination, req.GroupId, GroupParameterType.VolumeExact, req.Volume, 0));
        }

        //Change the Mute true/false on a choosen group id member
        public class SetGroupStatusMuteRequest : ZensaniaRequest
        {
            public int GroupId { get; set; }
            public bool Mute { get; set; }

        }

        [HttpPost, Route("setGroupMute")]
        public void PostGroupMute([FromBody] SetGroupStatusMuteRequest req)
        {
            // Mute reuses the same change message with GroupParameterType.Mute, encoding true as 1
            // and false as 0.
            _bus.Send(new GroupStatusChangeRequest(req.Destination, req.GroupId, GroupParameterType.Mute, req.Mute ? 1 : 0, 0));
        }

    }
}
