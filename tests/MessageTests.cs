/*
 * Checks how message classes encode and provides the helpers DecoderTests imports. Amp is a fixed
 * Amp200 destination at address 5. Decode feeds chunks in order to one MessageDecoder and then
 * drains its queue. JsonPayload encodes a message and parses the JSON object out of the frame.
 * Each encode test also decodes or inspects the frame again to confirm the fields survive.
 */
using System.Linq;
using System.Text;

using Communication;
using Communication.Zensania;
using Communication.Zensania.Messages;
using Communication.Zensania.Messages.Groups;

using Newtonsoft.Json.Linq;

using Xunit;

namespace Tests
{
    public class MessageTests
    {
        internal static readonly Destination Amp = new Destination(OutputZone.None, UnitType.Amp200, new UnitAddress(5));

        internal static ZensaniaMessage[] Decode(params byte[][] chunks)
        {
            var decoder = new MessageDecoder();
            foreach (var chunk in chunks)
                decoder.Decode(chunk);
            var messages = new System.Collections.Generic.List<ZensaniaMessage>();
            // Draining only after every chunk is fed means messages completed by any chunk are all
            // returned in decode order.
            while (decoder.HasMessage)
                messages.Add(decoder.Dequeue());
            return messages.ToArray();
        }

        internal static JObject JsonPayload(ZensaniaMessage message)
        {
            var text = Encoding.ASCII.GetString(message.Encode());
            // Keeps the text from the first '{' to the last '}', dropping the frame bytes on
            // either side of the JSON.
            return JObject.Parse(text.Substring(text.IndexOf('{'), text.LastIndexOf('}') - text.IndexOf('{') + 1));
        }

        [Fact]
        public void JsonRequestEncodesLowerCaseFieldsAndDecodesAgain()
        {
            var request = new SetupUnitRequest(Amp, 7, "Kitchen");

            // Fields come out in lowercase, address and name first and cmd last, and decoding the
            // same frame gives back the address, name and destination.
            Assert.Equal("{\"address\":7,\"name\":\"Kitchen\",\"cmd\":\"setup_unit\"}", JsonPayload(request).ToString(Newtonsoft.Json.Formatting.None));
            var decoded = Assert.IsType<SetupUnitRequest>(Assert.Single(Decode(request.Encode())));
            Assert.Equal((7, "Kitchen", UnitType.Amp200, 5), (decoded.Address, decoded.Name, decoded.Destination.Type, decoded.Destination.Address));
        }

        [Fact]
        public void DspGainOfEachBlockSendsThatBlocksCommand()
        {
            var commands = new[] { DspFilterBlock.Block1, DspFilterBlock.Block2 }.Select(b => (string)JsonPayload(new DspGain(Amp, b, 3))["cmd"]);

            Assert.Equal(new[] { "dsp_gain_0_1", "dsp_gain_2_3" }, commands);
        }

        [Theory]
        [InlineData("peaking", 1000, 0, 1, 8388608, -15614625, 7360755, 15614625, -7360755)]
        [InlineData("lowshelf", 100, 6, 1, 8415601, -16646055, 8232468, 16646557, -8258959)]
        public void DspEqBandSendsTheCookbookCoefficientsInFixedPoint(string type, double freq, double gain, double q, int b0, int b1, int b2, int a1, int a2)
        {
            var payload = JsonPayload(new DspEqBand(Amp, 0, type, freq, gain, q));

            Assert.Equal("dsp_eq", (string)payload["cmd"]);
            // A bandIndex of 0 is sent as band 1.
            Assert.Equal(1, (int)payload["band"]);
            var expected = new[] { b0, b1, b2, a1, a2 };
            var actual = new[] { "b0", "b1", "b2", "a1", "a2" }.Select(k => (int)payload[k]).ToArray();
            // Each coefficient may differ by one from the expected fixed-point value, to absorb
            // rounding.
            Assert.All(expected.Zip(actual), p => Assert.InRange(p.Second, p.First - 1, p.First + 1));
        }

        [Fact]
        public void MasterGroupMessageEncodesInItsMasterForm()
        {
            var master = new Destination(OutputZone.None, UnitType.Amp200, new UnitAddress(5), ControlChannel.Master);
            var frame = new SetGroupRequest(master, new Group(3, true, "Hall")).Encode();

            // Bytes 4 to 8 of the frame are checked, and re-encoding the decoded request must
            // reproduce the whole frame byte for byte.
            Assert.Equal(new byte[] { 0x43, 0x01, 3, 1, 4 }, frame.Skip(4).Take(5));
            var decoded = Assert.IsType<SetGroupRequest>(Assert.Single(Decode(frame)));
            Assert.Equal((3, true, "Hall"), (decoded.Group.GroupId, decoded.Group.IsMaster, decoded.Group.Name));
            Assert.Equal(frame, decoded.Encode());
        }
    }
}
