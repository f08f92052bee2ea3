// Part of the bus device stand-in: what the units on the bus answer. It keeps the last value of
// each setting it is sent and the state of each group.
using System;
using System.Collections.Generic;
using System.Linq;

using Communication;
using Communication.Zensania;
using Communication.Zensania.Messages;
using Communication.Zensania.Messages.Groups;

using Newtonsoft.Json.Linq;

namespace BusDevice
{
    public class Unit
    {
        private readonly object stateLock = new object();
        private readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        private readonly Dictionary<int, GroupStatus> groups = new Dictionary<int, GroupStatus>();
        private List<byte> firmware = new List<byte>();

        private static readonly string[] FramingErrors = { "Checksum failure", "Incomplete", "Missing start byte" };

        public Unit()
        {
            JsonAnswer(new Destination(), JsonText(new DspVolume(new Destination(), 0).Encode()));
        }

        public IEnumerable<ZensaniaMessage> Answer(ZensaniaMessage message)
        {
            lock (stateLock)
            {
                return AnswerLocked(message).Where(m => m != null).ToList();
            }
        }

        private IEnumerable<ZensaniaMessage> AnswerLocked(ZensaniaMessage message)
        {
            var d = new Destination(message.Destination);
            switch (message)
            {
                case PingRequest _:
                    yield return new PingResponse(d, "BusDevice", new Group(1, true, "Living"), new UnitCapabilities { CanBeMaster = true });
                    break;
                case FirmwareRequest _:
                    yield return new FirmwareResponse(d, "BusDevice 1.0");
                    break;
                case ReadPanelRequest _:
                    yield return new ReadPanelResponse(d, Panel());
                    break;
                case GroupStatusRequest request:
                    yield return GroupAnswer(d, request.GroupId);
                    break;
                case GroupStatusChangeRequest change:
                    var status = GroupState(change.GroupId);
                    if (change.ParamType == GroupParameterType.VolumeExact)
                        groups[change.GroupId] = new GroupStatus(change.GroupId, change.Arg1, status.Mute);
                    if (change.ParamType == GroupParameterType.Mute)
                        groups[change.GroupId] = new GroupStatus(change.GroupId, status.Volume, change.Arg1 == 1);
                    yield return GroupAnswer(d, change.GroupId);
                    break;
                case HardwareStatus _:
                    yield return new HardwareStatusResponse(d, new byte[] { 1, 1 }, new[] { 24.0, 23.8 }, 0, 0, "mains", 41, 0);
                    break;
                case DspSpeakerSignal _:
                    yield return new DspSpeakerSignalResponse(d, new DspSpeakerSignalResponse.Payload { Signal = new byte[] { 1, 0 } });
                    break;
                case DspDumpDataRequest _:
                    foreach (var setting in settings.Values.ToList())
                        yield return JsonAnswer(d, setting);
                    break;
                case JsonRequest request:
                    yield return JsonAnswer(d, JsonText(request.Encode()));
                    break;
                // Requests the decoder has no class for come as InvalidResponse holding the frame;
                // bytes that failed the framing get no answer.
                case InvalidResponse invalid when invalid.Raw.Length > 4 && !FramingErrors.Any(invalid.Reason.StartsWith):
                    foreach (var reply in AnswerFrame(invalid.Raw.Select(b => (byte)b).ToArray()))
                        yield return reply;
                    break;
            }
        }

        private IEnumerable<ZensaniaMessage> AnswerFrame(byte[] frame)
        {
            var d = new Destination(OutputZone.None, (UnitType)frame[2], new UnitAddress(frame[3]));
            switch ((ZensaniaMessageType)frame[4])
            {
                case ZensaniaMessageType.Json when frame.Length > 5:
                    yield return JsonAnswer(d, JsonText(frame));
                    break;
                case ZensaniaMessageType.PanelConfigurationRequest:
                    yield return new Frame(d, ZensaniaMessageType.PanelConfigurationResponse, new byte[] { 1, 2, 0, 0, 0 });
                    break;
                case ZensaniaMessageType.StartBootLoader:
                    firmware = new List<byte>();
                    yield return new BootLoaderAck(d);
                    break;
                // A code block is low and high byte of its offset, then the code; the ack asks for
                // the offset after it.
                case ZensaniaMessageType.CodeBlock when frame.Length > 7:
                    var offset = frame[6] << 8 | frame[5];
                    firmware = firmware.Take(offset).Concat(frame.SubArray(7)).ToList();
                    var next = offset + frame.Length - 7;
                    Console.WriteLine($"firmware {firmware.Count} bytes: {BitConverter.ToString(firmware.ToArray())}");
                    yield return new Frame(d, ZensaniaMessageType.CodeBlockAck, new byte[] { (byte)next, (byte)(next >> 8), 1 });
                    break;
            }
        }

        /// <summary>
        /// The JSON text of a frame: its payload, whose length is the length byte less the header.
        /// </summary>
        private static string JsonText(byte[] frame) => frame.SubArray(5, frame[1] - 4).ToAscii();

        /// <summary>
        /// Answers a JSON request with the values it was sent, where the decoder knows a response
        /// for its cmd, and keeps them when they are a setting.
        /// </summary>
        private ZensaniaMessage JsonAnswer(Destination d, string text)
        {
            var reply = new Frame(d, ZensaniaMessageType.JsonResponse, text.Bytes());
            var decoder = new MessageDecoder();
            decoder.Decode(reply.Encode());
            if (decoder.Dequeue() is InvalidResponse)
                return null;
            var json = JObject.Parse(text);
            if (json.Count > 1)
                settings[(string)json["cmd"]] = text;
            return reply;
        }

        private GroupStatus GroupState(int groupId)
        {
            if (!groups.TryGetValue(groupId, out var status))
                groups[groupId] = status = new GroupStatus(groupId, 20, false);
            return status;
        }

        private GroupStatusResponse GroupAnswer(Destination d, int groupId)
        {
            return new GroupStatusResponse(d, GroupState(groupId).ToPayload());
        }

        private static PanelState Panel() => new PanelState
        {
            Columns = { new PanelColumn { Index = 0, GroupId = 1, PresetId = 1, ButtonArguments = new List<PanelColumnButton> { new PanelColumnButton(1, 0) } } },
            Presets = { new List<PanelButtonType> { PanelButtonType.VolumeUp, PanelButtonType.VolumeDown, PanelButtonType.Mute } },
            UseDynamicGroups = new Option<bool> { IsSupported = true, Value = false },
        };
    }

    /// <summary>
    /// A reply framed by the project's ZensaniaMessage whose own class does not encode it.
    /// </summary>
    public class Frame : ZensaniaMessage
    {
        private readonly ZensaniaMessageType type;
        private readonly byte[] payload;

        public Frame(Destination d, ZensaniaMessageType type, byte[] payload) : base(d)
        {
            this.type = type;
            this.payload = payload;
        }

        protected override ZensaniaMessageType MessageType => type;

        protected override byte[] EncodePayload() => payload;
    }
}
