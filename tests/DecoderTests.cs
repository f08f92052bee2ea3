/*
 * Feeds byte frames to MessageDecoder, mostly through MessageTests.Decode, and checks which
 * messages come out. The cases cover frames split across chunks, start bytes in the payload or
 * checksum, checksum and framing failures, and embedded syscon frames. They also cover ping
 * payloads that expand into several responses, and JSON and panel payloads. Frames are built
 * either by encoding a message class or with RawFrame, which can frame any type byte with any
 * payload. Several tests put a good frame after a bad input to show the decoder recovers.
 */
using System.Linq;
using System.Text;

using Communication;
using Communication.Zensania;
using Communication.Zensania.Messages;
using Communication.Zensania.Messages.Groups;

using Xunit;

using static Tests.MessageTests;

namespace Tests
{
    /// <summary>
    /// The rules of MessageDecoder that the bus jobs rest on.
    /// </summary>
    public class DecoderTests
    {
        /// <summary>
        /// A frame of any message type, framed by the project's RawBytesRequest.
        /// </summary>
        private static byte[] RawFrame(ZensaniaMessageType type, params byte[] payload)
        {
            // The type byte and payload become decimal numbers joined by spaces, the text form
            // RawBytesRequest takes; for example, a type of 40 with payload 7 gives "40 7". Amp is
            // always the destination.
            return new RawBytesRequest(Amp, string.Join(" ", new[] { (byte)type }.Concat(payload))).Encode();
        }

        [Fact]
        public void FrameSplitAcrossTwoChunksDecodesOnce()
        {
            var frame = new FirmwareResponse(Amp, "v1.2").Encode();

            // The first chunk holds only 4 bytes, so the decoder must keep the partial frame
            // between Decode calls and produce a single FirmwareResponse once the rest arrives.
            var response = Assert.IsType<FirmwareResponse>(Assert.Single(Decode(frame.Take(4).ToArray(), frame.Skip(4).ToArray())));
            Assert.Equal("v1.2", response.Name);
        }

        [Fact]
        public void EscapedStartByteInPayloadAndAsChecksum()
        {
            // A volume of 0xF0 places the start byte inside the payload.
            var inPayload = new GroupStatusResponse(Amp, new GroupStatus(1, 0xF0, true).ToPayload()).Encode();
            // Searches addresses 1 to 239 for a ping whose last byte is 0xF0, so a start byte also
            // appears in the checksum position.
            var asChecksum = Enumerable.Range(1, 239)
                .Select(a => new PingRequest(new Destination(OutputZone.None, UnitType.Amp200, new UnitAddress(a))).Encode())
                .First(f => f[^1] == 0xF0);

            var messages = Decode(inPayload, asChecksum);
            Assert.Equal(0xF0, Assert.IsType<GroupStatusResponse>(messages[0]).GroupStatus.Volume);
            // The decoded address is compared with byte 3 of the encoded frame, which is where
            // this ping's address sits.
            Assert.Equal(asChecksum[3], Assert.IsType<PingRequest>(messages[1]).Destination.Address);
            // Exactly two messages must come out, so neither inner 0xF0 may open a spurious frame.
            Assert.Equal(2, messages.Length);
        }

        [Fact]
        public void WrongChecksumGivesAChecksumFailure()
        {
            var frame = new PingRequest(Amp).Encode();
            // The byte increment wraps 0xFF to 0x00, so the last byte always changes while the
            // header stays intact.
            frame[^1]++;

            var invalid = Assert.IsType<InvalidResponse>(Assert.Single(Decode(frame)));
            Assert.StartsWith("Checksum failure", invalid.Reason);
        }

        [Fact]
        public void BytesBeforeAStartByteAreReportedAndTheFrameStillDecodes()
        {
            // The two ASCII bytes ahead of the frame come out as one InvalidResponse, with Raw
            // holding 65 and 66, before the ping decodes.
            var messages = Decode(Encoding.ASCII.GetBytes("AB").Concat(new PingRequest(Amp).Encode()).ToArray());

            var invalid = Assert.IsType<InvalidResponse>(messages[0]);
            Assert.Equal("Missing start byte", invalid.Reason);
            Assert.Equal(new[] { (int)'A', 'B' }, invalid.Raw);
            Assert.IsType<PingRequest>(messages[1]);
        }

        [Fact]
        public void EmbeddedSysconFrameGivesTheInnerMessageWithItsZone()
        {
            var inner = new PingRequest(new Destination(OutputZone.Zone3, UnitType.Amp200, new UnitAddress(7)));
            // The Zone3 ping to an Amp200 at address 7 is wrapped in a message to a Syscon at
            // address 1. Decoding yields only the inner ping, with the inner message's zone, type
            // and address.
            var frame = new EmbeddedMessage(new Destination(OutputZone.None, UnitType.Syscon, new UnitAddress(1)), inner).Encode();

            var ping = Assert.IsType<PingRequest>(Assert.Single(Decode(frame)));
            Assert.Equal((OutputZone.Zone3, UnitType.Amp200, 7), (ping.Destination.Port, ping.Destination.Type, ping.Destination.Address));
        }

        [Fact]
        public void PingPayloadWithSeveralGroupsGivesOneResponsePerGroupOnItsChannel()
        {
            // A leading name "Amp", then two entries, each an id and a byte followed by a
            // null-terminated group name: 4, 1, "Hall" and 9, 2, "Yard".
            var payload = Encoding.ASCII.GetBytes("Amp\0").Concat(new byte[] { 4, 1 }).Concat(Encoding.ASCII.GetBytes("Hall\0"))
                .Concat(new byte[] { 9, 2 }).Concat(Encoding.ASCII.GetBytes("Yard\0")).ToArray();

            var responses = Decode(PingResponse.GetFakeEnvResponse(Amp, payload).Encode()).Cast<PingResponse>().ToArray();
            // The expected tuples put the first entry on the Left channel, as master and able to
            // be master, and the second on Right with both flags false.
            Assert.Equal(
                new[] { (ControlChannel.Left, 4, "Hall", true, true), (ControlChannel.Right, 9, "Yard", false, false) },
                responses.Select(r => (r.Destination.Channel, r.Group.GroupId, r.Group.Name, r.Group.IsMaster, r.Capabilities.CanBeMaster)));
            Assert.All(responses, r => Assert.Equal("Amp", r.Name));
        }

        [Fact]
        public void PingPayloadWithANameAndNoCompleteGroupGivesOneResponseWithNoGroup()
        {
            // The id and byte are not followed by a name, so no complete group exists and the
            // single response carries NoGroup's id.
            var payload = Encoding.ASCII.GetBytes("Amp\0").Concat(new byte[] { 4, 1 }).ToArray();

            var response = Assert.IsType<PingResponse>(Assert.Single(Decode(PingResponse.GetFakeEnvResponse(Amp, payload).Encode())));
            Assert.Equal(("Amp", Group.NoGroup.GroupId), (response.Name, response.Group.GroupId));
        }

        /// <summary>
        /// Frames that pass the framing but not the decoding, and lengths that no frame can have:
        /// each gives one InvalidResponse as it ends, and the frame after it still decodes.
        /// </summary>
        [Theory]
        [InlineData("read volume with one byte")]
        [InlineData("empty syscon")]
        [InlineData("length below the header")]
        [InlineData("length past the buffer")]
        public void BadFrameGivesOneInvalidResponseAndTheNextFrameDecodes(string kind)
        {
            // The last case writes 254 after the start byte but supplies only 253 more bytes.
            var frame = kind switch
            {
                "read volume with one byte" => RawFrame(ZensaniaMessageType.ReadVolumeResponse, 7),
                "empty syscon" => RawFrame(ZensaniaMessageType.Syscon),
                "length below the header" => new byte[] { 0xF0, 2, 2, 5, 0x28, 0xCF },
                _ => new byte[] { 0xF0, 254 }.Concat(Enumerable.Repeat((byte)1, 253)).ToArray(),
            };

            // One decoder instance is kept throughout so any bytes left over from the bad frame
            // would disturb the ping decoded after it.
            var decoder = new MessageDecoder();
            decoder.Decode(frame);
            Assert.IsType<InvalidResponse>(decoder.Dequeue());
            // Only one InvalidResponse may be queued for the bad frame.
            Assert.False(decoder.HasMessage);
            decoder.Decode(new PingRequest(Amp).Encode());
            Assert.IsType<PingRequest>(decoder.Dequeue());
        }

        [Fact]
        public void JsonResponseWithUnknownCmdIsInvalid()
        {
            var frame = RawFrame(ZensaniaMessageType.JsonResponse, Encoding.ASCII.GetBytes("{\"cmd\":\"dsp_teleport\"}"));

            var invalid = Assert.IsType<InvalidResponse>(Assert.Single(Decode(frame)));
            // The reason names the unrecognized cmd value.
            Assert.Equal("Did not recognize json response command dsp_teleport", invalid.Reason);
        }

        [Fact]
        public void DspDelayResponseKeepsEachSideWhenEncodedAgain()
        {
            var frame = RawFrame(ZensaniaMessageType.JsonResponse, Encoding.ASCII.GetBytes("{\"cmd\":\"dsp_delay\",\"ms_left\":10.0,\"ms_right\":4.3731}"));

            // The response is decoded and then encoded again. Reading its JSON back must keep
            // ms_left and ms_right apart and unchanged, including the four-decimal 4.3731.
            var payload = JsonPayload(Assert.IsType<DspDelayResponse>(Assert.Single(Decode(frame))));
            Assert.Equal((10.0, 4.3731), ((double)payload["ms_left"], (double)payload["ms_right"]));
        }

        [Fact]
        public void DspGainResponseOfTheFirstBlockKeepsItsCommandWhenEncodedAgain()
        {
            var frame = RawFrame(ZensaniaMessageType.JsonResponse, Encoding.ASCII.GetBytes("{\"cmd\":\"dsp_gain_0_1\",\"level\":3}"));

            // dsp_gain_0_1 is the command DspGain sends for Block1, and the decoded response must
            // encode it back unchanged.
            Assert.Equal("dsp_gain_0_1", (string)JsonPayload(Assert.IsType<DspGainResponse>(Assert.Single(Decode(frame))))["cmd"]);
        }

        [Fact]
        public void CodeBlockAckFrameDecodesWithTheNextOffset()
        {
            var ack = Assert.IsType<CodeBlockAck>(Assert.Single(Decode(RawFrame(ZensaniaMessageType.CodeBlockAck, 0x10, 0x02, 1))));

            // The three payload bytes map in order onto Nextlow, Nexthigh and Ack.
            Assert.Equal((0x10, 0x02, 1), (ack.Nextlow, ack.Nexthigh, ack.Ack));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ReadPanelResponseWithAndWithoutTheDynamicGroupsPair(bool withPair)
        {
            // One column (group 2, preset 3, one button 4/5), one preset (volume up, function 2).
            var layout = new byte[] { (byte)PanelMessageType.ReadPanelResponse, 1, 2, 3, 1, 4, 5, 1, 2, 1, 130 };
            // The trailing 1, 1 pair is what the assertions tie to UseDynamicGroups: with it,
            // IsSupported and Value are both true; without it, both are false.
            var payload = withPair ? layout.Concat(new byte[] { 1, 1 }).ToArray() : layout;

            var panel = Assert.IsType<ReadPanelResponse>(Assert.Single(Decode(RawFrame(ZensaniaMessageType.PanelMessage, payload)))).Panel;
            var column = Assert.Single(panel.Columns);
            Assert.Equal((2, 3, 4, 5), (column.GroupId, column.PresetId, column.ButtonArguments[0].Arg1, column.ButtonArguments[0].Arg2));
            Assert.Equal(new[] { PanelButtonType.VolumeUp, PanelButtonType.Function }, Assert.Single(panel.Presets));
            Assert.Equal((withPair, withPair), (panel.UseDynamicGroups.IsSupported, panel.UseDynamicGroups.Value));
        }
    }
}
