/*
 * Turns a stream of received bytes into protocol messages. Decode runs a byte-by-byte state
 * machine that finds the 0xF0 start byte, reads five header bytes and the payload, reads a doubled
 * 0xF0 as one data byte, ends the frame by its length byte and checks the checksum. Each complete
 * frame goes through CreateMessage and GetParts to CreateMessageAux, which picks a message by the
 * header's type byte and hands syscon, panel, group and JSON frames to their own decoders. Buffer,
 * index and state survive between Decode calls, so a frame may span chunks. Callers drain results
 * through HasMessage and Dequeue.
 */
namespace Communication.Zensania
{
    using Communication.Zensania.Messages.Groups;
    using Communication.Logging;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class MessageDecoder
    {
        /// <summary>
        /// Header stores the first five bytes of a frame, and Payload stores bytes until the end
        /// index set by the length byte. CheckForEscape is entered after a 0xF0 inside a frame; the
        /// byte after it decides whether that 0xF0 was a data byte or the start of a new frame.
        /// </summary>
        enum DecoderState
        {
            Header,
            CheckForEscape,
            Payload
        }

        /// <summary>
        /// Next write position in currentMessage. When a frame ends, it is the index of the byte
        /// taken as the checksum, which is also the frame's size without that byte. It stays at or
        /// below 254 because the end checks cap it at currentMessage.Length - 1.
        /// </summary>
        private byte currentMessageIndex;

        // message or header
        private byte[] currentMessage = new byte[255];

        /// <summary>
        /// Decoded messages and InvalidResponse entries in arrival order. Decode and its helpers
        /// only enqueue, and Dequeue only removes.
        /// </summary>
        private Queue<ZensaniaMessage> receivedMessages = new Queue<ZensaniaMessage>();

        /// <summary>
        /// Starts as Header, the enum's first value. Together with currentMessageIndex and
        /// currentMessage, it carries a half-read frame from one Decode call into the next.
        /// </summary>
        private DecoderState decoderState;

        /// <summary>
        /// Start byte, length byte, unit type, address and message type, at indexes 0 to 4.
        /// </summary>
        const int headerLength = 5;

        public MessageDecoder()
        {
        }

        /// <summary>
        /// Copies bytes 0 through index inclusive, so index 3 yields four bytes. The copy is made
        /// at once, so the error keeps its bytes when the shared buffer is later overwritten by the
        /// next frame.
        /// </summary>
        private Messages.InvalidResponse InvalidResponse(string reason, byte[] current, int index)
        {
            return new Messages.InvalidResponse(
                reason,
                current.SubArray(0, index + 1)
                        .ToArray());
        }

        /// <summary>
        /// The pieces of one frame that the type-specific decoders need. Raw is the byte array
        /// handed to GetPartsWithZone, and it is what every InvalidResponse from these decoders
        /// reports.
        /// </summary>
        class MessageParts
        {
            public byte[] Raw { get; set; }

            public byte[] Payload { get; set; }

            public ZensaniaMessageType Type { get; set; }

            public Destination Destination { get; set; }
        }

        /// <summary>
        /// Top-level frames carry no output zone; only syscon embedded frames supply one.
        /// </summary>
        private MessageParts GetParts(byte[] msg)
        {
            return GetPartsWithZone(msg, OutputZone.None);
        }

        /// <summary>
        /// Reads the header at fixed indexes and sizes the payload from the length byte, not from
        /// the array's length. The frame is msg[1] + 2 bytes including the checksum, so the payload
        /// is msg[1] - 4 bytes starting at index 5. An array shorter than five bytes makes msg[4]
        /// throw to the caller's catch.
        /// </summary>
        private MessageParts GetPartsWithZone(byte[] msg, OutputZone zone)
        {
            var msgTypeByte = msg[4];

            var length = msg[1] + 2; // +1 index based, +1 checksum
            var checksum = 1;
            // Example: msg[1] = 7 gives length 9 and payloadlength 9 - 5 - 1 = 3, so the payload
            // is msg[5] to msg[7], with the checksum at index 8 of the received frame. A length
            // byte of 4 gives an empty payload.
            var payloadlength = length - headerLength - checksum;

            var payload = msg.SubArray(headerLength, payloadlength);

            // Port comes only from the zone argument. Unit type and address come from bytes 2 and
            // 3 of the frame.
            var dest = new Destination
            {
                Port = zone,
                Type = (UnitType)msg[2],
                Address = msg[3]
            };

            return new MessageParts
            {
                Payload = payload,
                Raw = msg,
                Type = (ZensaniaMessageType)msgTypeByte,
                Destination = dest,
            };
        }

        /// <summary>
        /// Decodes a syscon frame. Its first payload byte picks the syscon subtype, and the
        /// remaining bytes are that subtype's payload. Results go through onCreated rather than a
        /// return value, because an embedded frame is decoded again through CreateMessageAux and
        /// may produce several messages.
        /// </summary>
        private void CreateSysconMessage(MessageParts parts, Action<ZensaniaMessage> onCreated)
        {
            var dest = parts.Destination;
            // An empty payload makes this index throw before the try below. The exception then
            // reaches the catch of CreateMessage, or the catch of an outer syscon frame when this
            // frame is embedded.
            var sysconType = (SysconMessageType)parts.Payload[0];
            var payload = parts.Payload.SubArray(1, parts.Payload.Length - 1)
                    .ToArray();
            // A subtype byte outside the enum is rejected here, with its numeric value in the
            // text. A defined subtype that has no case below falls to the default branch instead.
            if (!Enum.IsDefined(typeof(SysconMessageType), sysconType))
            {
                onCreated(new Messages.InvalidResponse($"Unknown syscon messagetype {sysconType}", parts.Raw));
                return;
            }

            // Several cases read fixed indexes, such as payload[1] for direction and trigger
            // responses. A payload too short for its subtype throws inside this try and is logged
            // and reported as an InvalidResponse for this frame.
            try
            {
                switch (sysconType)
                {
                    case SysconMessageType.SetPresetResponse:
                        {
                            onCreated(new Messages.AddPresetResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.SetMuteResponse:
                        {
                            onCreated(new Messages.SetMuteResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.SetVolumeResponse:
                        {
                            onCreated(new Messages.SetVolumeResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.SetDirectionResponse:
                        {
                            onCreated(new Messages.SetDirectionResponse(dest, payload[0], payload[1]));
                            break;
                        }
                    case SysconMessageType.GetHardwareStatusResponse:
                        {
                            onCreated(new Messages.GetHardwareStatusResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.GetPresetResponse:
                        {
                            onCreated(new Messages.GetPresetResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.SetInputResponse:
                        {
                            onCreated(new Messages.SetInputResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.GetPortStatusResponse:
                        {
                            onCreated(new Messages.GetPortStatusResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.GetSystemStateResponse:
                        {
                            onCreated(new Messages.GetSystemStateResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.SetSystemStateResponse:
                        {
                            onCreated(new Messages.SetSystemStateResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.SetInputMappingResponse:
                        {
                            onCreated(new Messages.SetInputMappingResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.SetOutputNameResponse:
                        {
                            onCreated(new Messages.SetOutputNameResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.ExecuteTriggerResponse:
                        {
                            onCreated(new Messages.ExecuteTriggerResponse(dest, payload[0], payload[1]));
                            break;
                        }
                    case SysconMessageType.GetCustomMessageResponse:
                        {
                            onCreated(new Messages.GetCustomMessageResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.SetCustomMessageResponse:
                        {
                            onCreated(new Messages.SetCustomMessageResponse(dest, payload));
                            break;
                        }
                    case SysconMessageType.EmbeddedMessage:
                        {
                            // The first byte names the output zone, and the rest, with a 0xF0 put
                            // in front, is laid out as a whole frame. Example: remaining bytes [2,
                            // 7, t, a, m, x, y, z] give zone 2 and the inner frame [F0, 7, t, a,
                            // m, x, y, z], whose length byte 7 yields payload x, y, z. No checksum
                            // of the inner frame is checked.
                            var zone = payload[0];
                            var innerFrame = new byte[1] { 0xF0 }.Concat(payload.SubArray(1, payload.Length - 1))
                            .ToArray();
                            var embeddedParts = GetPartsWithZone(innerFrame, (OutputZone)zone);
                            // Going through CreateMessageAux lets the inner frame be of any
                            // top-level type, including another syscon embedded frame. Errors not
                            // handled inside the inner decoding reach this method's catch and are
                            // reported with the outer frame's raw bytes.
                            CreateMessageAux(embeddedParts, onCreated);
                            break;
                        }
                    case SysconMessageType.GetHardwareStatus:
                        {
                            onCreated(new Messages.GetHardwareStatus(dest));
                            break;
                        }
                    default:
                        {
                            onCreated(new Messages.InvalidResponse($"Unknown syscon messagetype {sysconType}", parts.Raw));
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, $"error during handling of syscon messagetype {sysconType}");
                onCreated(new Messages.InvalidResponse($"Error during handling of syscon messagetype {sysconType}", parts.Raw));
            }
        }

        /// <summary>
        /// Decodes a panel frame. The first payload byte picks the panel subtype and is stripped
        /// from the payload handed on. It returns one message, unlike the syscon path. An empty
        /// payload throws at Payload[0] outside the try and is handled by CreateMessage.
        /// </summary>
        private ZensaniaMessage CreatePanelMessage(MessageParts parts)
        {
            var dest = parts.Destination;
            var msgType = (PanelMessageType)parts.Payload[0];
            var payload = parts.Payload.SubArray(1, parts.Payload.Length - 1)
                    .ToArray();
            try
            {
                switch (msgType)
                {
                    case PanelMessageType.ReadPanelRequest:
                        {
                            return new Messages.ReadPanelRequest(dest);
                        }
                    case PanelMessageType.ReadPanelResponse:
                        {
                            return new Messages.ReadPanelResponse(dest, payload);
                        }
                    case PanelMessageType.UpdatePanelRequest:
                        {
                            return new Messages.UpdatePanelRequest(dest, payload);
                        }
                    case PanelMessageType.UpdatePanelResponse:
                        {
                            return new Messages.UpdatePanelResponse(dest, payload);
                        }
                    default:
                        {
                            return new Messages.InvalidResponse($"Unknown syscon messagetype {msgType}", parts.Raw);
                        }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, $"error during handling of panel messagetype {msgType}");
                return new Messages.InvalidResponse($"Error during handling of panel messagetype {msgType}", parts.Raw);
            }
        }

        /// <summary>
        /// Unlike the syscon and panel paths, this path keeps the subtype byte. Each group message
        /// receives the whole payload, with its own type byte at index 0.
        /// </summary>
        private ZensaniaMessage CreateGroupMessage(MessageParts parts)
        {
            var dest = parts.Destination;
            var msgType = (GroupMessageType)parts.Payload[0];
            var payload = parts.Payload
                .SubArray(0, parts.Payload.Length)
                .ToArray();
            try
            {
                switch (msgType)
                {
                    case GroupMessageType.SetGroupRequest:
                        {
                            return new SetGroupRequest(dest, payload);
                        }
                    case GroupMessageType.SetGroupResponse:
                        {
                            return new SetGroupResponse(dest, payload);
                        }
                    case GroupMessageType.SetSingleChannelGroupRequest:
                        {
                            return new SetSingleChannelGroupRequest(dest, payload);
                        }
                    case GroupMessageType.SetSingleChannelGroupResponse:
                        {
                            return new SetSingleChannelGroupResponse(dest, payload);
                        }
                    case GroupMessageType.GroupStatusChangeRequest:
                        {
                            return new GroupStatusChangeRequest(dest, payload);
                        }
                    case GroupMessageType.GroupStatusRequest:
                        {
                            return new GroupStatusRequest(dest, payload);
                        }
                    case GroupMessageType.GroupStatusResponse:
                        {
                            return new GroupStatusResponse(dest, payload);
                        }
                    default:
                        {
                            return new Messages.InvalidResponse($"Unknown group messagetype {msgType}", parts.Raw);
                        }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, $"error during handling of group messagetype {msgType}");
                return new Messages.InvalidResponse($"Error during handling of group messagetype {msgType}", parts.Raw);
            }
        }

        /// <summary>
        /// Only cmd is read from this type to choose the command. The full text is then
        /// deserialized again into the payload type of that command.
        /// </summary>
        class JsonCmd
        {
            public string Cmd { get; set; }
        }

        /// <summary>
        /// Chooses a message by the header's type byte and passes each result to onCreated; for
        /// most types that is one message. Fixed-index reads such as payload[1] are not guarded
        /// here, so a short payload throws to the caller, whose catch reports it.
        /// </summary>
        private void CreateMessageAux(MessageParts parts, Action<ZensaniaMessage> onCreated)
        {
            var dest = parts.Destination;
            var payload = parts.Payload;
            var type = parts.Type;
            switch (type)
            {
                case ZensaniaMessageType.ReadVolumeResponse:
                    {
                        // Needs at least two payload bytes.
                        onCreated(new Messages.ReadVolumeResponse(dest, payload[0], payload[1]));
                        break;
                    }
                case ZensaniaMessageType.FirmwareRequest:
                    {
                        onCreated(new Messages.FirmwareRequest(dest));

                        break;
                    }
                case ZensaniaMessageType.FirmwareResponse:
                    {
                        onCreated(new Messages.FirmwareResponse(dest, payload.ToAscii()));

                        break;
                    }
                case ZensaniaMessageType.PingRequest:
                    {
                        onCreated(new Messages.PingRequest(dest));
                        break;
                    }
                case ZensaniaMessageType.BootLoaderAck:
                    {
                        onCreated(new Messages.BootLoaderAck(dest));
                        break;
                    }
                case ZensaniaMessageType.CodeBlockAck:
                    {
                        // Needs at least three payload bytes. FirmwareUpdater reads the next block
                        // offset from the resulting ack.
                        onCreated(new Messages.CodeBlockAck(dest, payload[0], payload[1], payload[2]));
                        break;
                    }
                case ZensaniaMessageType.PingResponse:
                    {
                        // One ping response frame may produce several messages, each passed on in
                        // the order the builder yields them.
                        foreach (var r in Messages.PingResponseBuilder.FromPayload(dest, payload))
                        {
                            onCreated(r);
                        }
                        break;
                    }
                case ZensaniaMessageType.ButtonVolumePushResponse:
                    {
                        onCreated(Messages.ButtonVolumePushResponse.Create(dest, payload));
                        break;
                    }
                case ZensaniaMessageType.PanelConfigurationResponse:
                    {
                        onCreated(new Messages.PanelConfigurationResponse(dest, payload));
                        break;
                    }
                case ZensaniaMessageType.Syscon:
                    {

                        // Passes onCreated on instead of returning a value, since an embedded
                        // syscon frame can expand to several messages.
                        CreateSysconMessage(parts, onCreated);

                        break;
                    }
                case ZensaniaMessageType.Json:
                    {
                        onCreated(HandleJsonRequest(parts, dest, payload));
                        break;
                    }
                case ZensaniaMessageType.JsonResponse:
                    {
                        onCreated(HandleJsonResponse(parts, dest, payload));
                        break;
                    }
                case ZensaniaMessageType.PanelMessage:
                    {
                        onCreated(CreatePanelMessage(parts));
                        break;
                    }
                case ZensaniaMessageType.GroupMessage:
                    {
                        onCreated(CreateGroupMessage(parts));
                        break;
                    }
                default:
                    {
                        onCreated(new Messages.InvalidResponse($"Unknown ZENSANIA messagetype {parts.Type}", parts.Raw));
                        break;
                    }
            }
        }

        /// <summary>
        /// Reads the payload as ASCII JSON, maps its cmd through JsonCommandTypeHelper and builds a
        /// request message. Any exception from parsing, from a JSON null, or from a constructor is
        /// logged and turned into an InvalidResponse that quotes the text.
        /// </summary>
        private ZensaniaMessage HandleJsonRequest(MessageParts parts, Destination dest, byte[] payload)
        {
            var text = payload.ToAscii();

            try
            {
                var json = Json.Deserialize<JsonCmd>(text);
                var cmd = json.Cmd;
                // The same response-string mapping serves requests and responses. A command that
                // has no request case here falls to default.
                var type = JsonCommandTypeHelper.FromResponseString(cmd);
                switch (type)
                {
                    case JsonCommandType.HardwareStatus:
                        {
                            return new Messages.HardwareStatus(dest);
                        }
                    case JsonCommandType.DspDumpData:
                        {
                            return new Messages.DspDumpDataRequest(dest);
                        }
                    case JsonCommandType.DspMux:
                        {
                            // The request reuses DspMuxResponse.Payload to read the mux data and
                            // mode from the same text.
                            var mux = Json.Deserialize<Messages.DspMuxResponse.Payload>(payload.ToAscii());
                            return new Messages.DspMux(dest, mux.Mux_data, mux.Mux_mode);
                        }
                    case JsonCommandType.DspDelay:
                        {
                            var data = Json.Deserialize<Messages.DspDelayResponse.Payload>(text);
                            // The request carries distances rather than times. Each channel's
                            // milliseconds are converted by SoundSpeed.DistanceTravelled, while
                            // the DspDelay response below keeps the raw Ms_left and Ms_right.
                            return new Messages.DspDelay(dest, Audio.SoundSpeed.DistanceTravelled(TimeSpan.FromMilliseconds(data.Ms_left)), Audio.SoundSpeed.DistanceTravelled(TimeSpan.FromMilliseconds(data.Ms_right)));
                        }
                    case JsonCommandType.DspCompressor:
                        {
                            var threshold = Json.Deserialize<Messages.DspCompressor.Payload>(text);
                            return new Messages.DspCompressor(dest, threshold.Threshold);
                        }
                    case JsonCommandType.DspRestore:
                        {
                            return new Messages.DspRestore(dest);
                        }
                    case JsonCommandType.DspSpeakerSignal:
                        {
                            return new Messages.DspSpeakerSignal(dest);
                        }
                    case JsonCommandType.Unknown:
                        {
                            return new Messages.InvalidResponse("Did not recognize json request command " + cmd, parts.Raw);
                        }
                    case JsonCommandType.SetupUnit:
                        {
                            var jsonMessage = Json.Deserialize<Messages.SetupUnitRequest.Payload>(text);
                            return new Messages.SetupUnitRequest(dest, jsonMessage.Address, jsonMessage.Name);
                        }
                    default:
                        {
                            return new Messages.InvalidResponse("Did not recognize json request command " + cmd, parts.Raw);
                        }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "error during handling of json message");
                return new Messages.InvalidResponse("Error during json parsing, got " + text, parts.Raw);
            }
        }

        /// <summary>
        /// Follows the same flow as HandleJsonRequest but maps each command to its response
        /// message. A command with no case here becomes an InvalidResponse naming cmd, even when
        /// the helper knows it.
        /// </summary>
        private ZensaniaMessage HandleJsonResponse(MessageParts parts, Destination dest, byte[] payload)
        {

            var text = payload.ToAscii();

            try
            {

                var cmdJson = Json.Deserialize<JsonCmd>(text);
                var cmd = cmdJson.Cmd;
                var type = JsonCommandTypeHelper.FromResponseString(cmd);

                switch (type)
                {
                    case JsonCommandType.SetupUnit:
                        {
                            var jsonMessage = Json.Deserialize<Messages.SetupUnitResponse.Payload>(text);
                            return new Messages.SetupUnitResponse(dest, jsonMessage.Address, jsonMessage.Name);
                        }

                    case JsonCommandType.DspVolume:
                        {
                            var data = Json.Deserialize<Messages.DspVolumeResponse.Payload>(text);
                            return new Messages.DspVolumeResponse(dest, data.Volume);
                        }
                    case JsonCommandType.DspMux:
                        {
                            var data = Json.Deserialize<Messages.DspMuxResponse.Payload>(text);
                            return new Messages.DspMuxResponse(dest, data.Mux_data, data.Mux_mode);
                        }
                    case JsonCommandType.DspEqParams:
                        {
                            var data = Json.Deserialize<Messages.DspEqParamsResponse.Payload>(text);
                            return new Messages.DspEqParamsResponse(dest, data.Band, data.Hz, data.Db, data.Q);
                        }
                    case JsonCommandType.DspDelay:
                        {
                            var data = Json.Deserialize<Messages.DspDelayResponse.Payload>(text);
                            return new Messages.DspDelayResponse(dest, data.Ms_left, data.Ms_right);
                        }
                    case JsonCommandType.DspCompressor:
                        {
                            var data = Json.Deserialize<Messages.DspCompressorResponse.Payload>(text);
                            return new Messages.DspCompressorResponse(dest, data.Threshold);
                        }
                    case JsonCommandType.DspStore:
                        {
                            return new Messages.DspStoreResponse(dest);
                        }
                    case JsonCommandType.DspReset:
                        {
                            return new Messages.DspResetResponse(dest);
                        }
                    case JsonCommandType.DspRestore:
                        {
                            return new Messages.DspRestoreResponse(dest);
                        }
                    case JsonCommandType.DspEqParamsParametric:
                        {
                            var data = Json.Deserialize<Messages.DspEqParamsParametricResponse.Payload>(text);
                            return new Messages.DspEqParamsParametricResponse(dest, data.Band, data.Hz, data.Db, data.Q);
                        }
                    case JsonCommandType.DspFilterParams:
                        {
                            var data = Json.Deserialize<Messages.DspFilterParamsResponse.Payload>(text);
                            // The three filter commands share one payload shape and differ only in
                            // the block passed on: None for the plain command, and Block1 or
                            // Block2 for the suffixed ones.
                            return new Messages.DspFilterParamsResponse(dest, Messages.DspFilterBlock.None, data.Hz, data.Type, data.Phase);
                        }
                    case JsonCommandType.DspFilterParamsBlock1:
                        {
                            var data = Json.Deserialize<Messages.DspFilterParamsResponse.Payload>(text);
                            return new Messages.DspFilterParamsResponse(dest, Messages.DspFilterBlock.Block1, data.Hz, data.Type, data.Phase);
                        }
                    case JsonCommandType.DspFilterParamsBlock2:
                        {
                            var data = Json.Deserialize<Messages.DspFilterParamsResponse.Payload>(text);
                            return new Messages.DspFilterParamsResponse(dest, Messages.DspFilterBlock.Block2, data.Hz, data.Type, data.Phase);
                        }
                    case JsonCommandType.DspGainBlock1:
                        {
                            var data = Json.Deserialize<Messages.DspGainResponse.Payload>(text);
                            return new Messages.DspGainResponse(dest, Messages.DspFilterBlock.Block1, data.Level);
                        }
                    case JsonCommandType.DspGainBlock2:
                        {
                            var data = Json.Deserialize<Messages.DspGainResponse.Payload>(text);
                            return new Messages.DspGainResponse(dest, Messages.DspFilterBlock.Block2, data.Level);
                        }
                    case JsonCommandType.DspBalance:
                        {
                            var data = Json.Deserialize<Messages.DspBalanceResponse.Payload>(text);
                            return new Messages.DspBalanceResponse(dest, data.Left, data.Right);
                        }
                    case JsonCommandType.HardwareStatus:
                        {
                            var data = Json.Deserialize<Messages.HardwareStatusResponse.Payload>(text);
                            return new Messages.HardwareStatusResponse(dest, data.Spkr_sns, data.Volts, data.Stby, data.Amp_flt, data.Pwr, data.Temp, data.Split);
                        }
                    case JsonCommandType.DspDynamicBass:
                        {
                            var data = Json.Deserialize<Messages.DspDynamicBassResponse.Payload>(text);
                            return new Messages.DspDynamicBassResponse(dest, data.Level);
                        }
                    case JsonCommandType.DspDynamicBassV2:
                        {
                            var data = Json.Deserialize<Messages.DspDynamicBassV2Response.Payload>(text);
                            // If reading either Value throws, the catch below turns the frame into
                            // an InvalidResponse.
                            return new Messages.DspDynamicBassV2Response(dest, data.Boost.Value, data.Freq.Value);
                        }
                    case JsonCommandType.DspCompressorPeak:
                        {
                            // From here to DspMicButton, the JSON is deserialized straight into
                            // the setting type, which is wrapped unchanged in its response
                            // message.
                            var data = Json.Deserialize<Messages.DspCompressorPeak>(text);
                            return new Messages.DspCompressorPeakZensaniaResponse(dest, data);
                        }
                    case JsonCommandType.DspDucking:
                        {
                            var data = Json.Deserialize<Messages.DspDucking>(text);
                            return new Messages.DspDuckingZensaniaResponse(dest, data);
                        }
                    case JsonCommandType.DspSourceVolume:
                        {
                            var data = Json.Deserialize<Messages.DspSourceVolume>(text);
                            return new Messages.DspSourceVolumeZensaniaResponse(dest, data);
                        }
                    case JsonCommandType.DspSourceActive:
                        {
                            var data = Json.Deserialize<Messages.DspSourceActive>(text);
                            return new Messages.DspSourceActiveZensaniaResponse(dest, data);
                        }
                    case JsonCommandType.DspMicGain:
                        {
                            var data = Json.Deserialize<Messages.DspMicGain>(text);
                            return new Messages.DspMicGainZensaniaResponse(dest, data);
                        }
                    case JsonCommandType.DspMicPhantom:
                        {
                            var data = Json.Deserialize<Messages.DspMicPhantom>(text);
                            return new Messages.DspMicPhantomZensaniaResponse(dest, data);
                        }
                    case JsonCommandType.DspMicButton:
                        {
                            var data = Json.Deserialize<Messages.DspMicButton>(text);
                            return new Messages.DspMicButtonZensaniaResponse(dest, data);
                        }
                    case JsonCommandType.DspSpeakerSignal:
                        {
                            var data = Json.Deserialize<Messages.DspSpeakerSignalResponse.Payload>(text);
                            return new Messages.DspSpeakerSignalResponse(dest, data);
                        }
                    case JsonCommandType.Unknown:
                        {
                            return new Messages.InvalidResponse("Did not recognize json response command " + cmd, parts.Raw);
                        }
                    default:
                        {
                            return new Messages.InvalidResponse("Did not recognize json response command " + cmd, parts.Raw);
                        }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "error during handling of json message");
                return new Messages.InvalidResponse("Error during json parsing, got " + text, parts.Raw);
            }
        }

        /// <summary>
        /// length is the frame's size without the checksum byte, so msg holds only the start byte,
        /// the header and the payload; a length byte of 7 gives 8 bytes. Messages already passed to
        /// onCreated before a failure stay in place, and the InvalidResponse follows them.
        /// </summary>
        private void CreateMessage(byte[] messageBuffer, int length, Action<ZensaniaMessage> onCreated)
        {
            var msg = messageBuffer.SubArray(0, length).ToArray();

            // A frame too short for its length byte or its type, such as a read-volume frame with
            // one payload byte, becomes an InvalidResponse.
            try
            {
                var parts = GetParts(msg);
                CreateMessageAux(parts, onCreated);
            }
            catch (Exception e)
            {
                Logger.Error(e, "error during handling of message");
                onCreated(new Messages.InvalidResponse("Error during handling of message", msg));
            }
        }

        /// <summary>
        /// True while results remain queued. Check it before each Dequeue, because Queue.Dequeue
        /// throws InvalidOperationException when the queue is empty.
        /// </summary>
        public bool HasMessage => receivedMessages.Any();

        private static readonly ILog Logger = LogProvider.For<MessageDecoder>();

        /// <summary>
        /// Removes the oldest result, in the order frames and errors were found.
        /// </summary>
        public ZensaniaMessage Dequeue()
        {
            return receivedMessages.Dequeue();
        }

        /// <summary>
        /// Feeds one chunk of received bytes through the frame state machine. Complete or failed
        /// frames are enqueued as they end, and a frame still open at the end of the chunk is
        /// continued by the next call. An empty array changes nothing.
        /// </summary>
        public void Decode(byte[] stream)
        {
            // Clears only the index and the state. The buffer keeps its old bytes, which the next
            // frame overwrites as it fills.
            void restart()
            {
                currentMessageIndex = 0;
                decoderState = DecoderState.Header;
            }
            // Index 4, the message type byte; payload bytes follow it.
            var lastHeaderIndex = headerLength - 1;
            for (var i = 0; i < stream.Length; i++)
            {
                var current = stream[i];

                // Declared inside the loop so it captures the current byte, which is the received
                // checksum when a frame ends. It queues either the frame's messages or an error,
                // and it restarts the decoder in both cases.
                void verifyChecksum()
                {
                    var expected = current;
                    // The last argument is the end index, which is not summed, so the range starts at
                    // index 1 and excludes the checksum byte that has just been stored at
                    // currentMessageIndex.
                    var computedChecksum = Checksum.Calculate(currentMessage, 1, currentMessageIndex);
                    if (expected != computedChecksum)
                    {
                        // The error's bytes run through currentMessageIndex, so they include the
                        // received checksum byte.
                        receivedMessages.Enqueue(
                            InvalidResponse($"Checksum failure, got {expected.ToString("X")} expected {computedChecksum.ToString("X")}", currentMessage, currentMessageIndex)
                            );
                        restart();
                        return;
                    }
                    // Passes the queue's Enqueue as the callback, so every message from one frame,
                    // including several from a ping response, lands in receivedMessages in order.
                    CreateMessage(currentMessage, currentMessageIndex, receivedMessages.Enqueue);
                    restart();
                }

                //skip to next start byte
                if (currentMessageIndex == 0 && current != 0xF0)
                {
                    // Collects every byte up to the next 0xF0, or to the end of the chunk, into
                    // one error instead of one error per byte.
                    var unprocessed = new List<byte>();
                    while (i < stream.Length)
                    {
                        var c = stream[i];
                        if (c == 0xF0)
                        {
                            // Steps back so that the for loop's increment lands on this 0xF0,
                            // which then starts the next frame.
                            i--;
                            break;
                        }
                        else
                        {
                            unprocessed.Add(c);
                        }
                        i++;
                    }
                    // Count - 1 as the end index keeps all collected bytes. When the chunk ends
                    // first, i equals stream.Length and the continue leaves the loop.
                    receivedMessages.Enqueue(InvalidResponse("Missing start byte", unprocessed.ToArray(), unprocessed.Count - 1));
                    restart();
                    continue;
                }

                // A 0xF0 after the start byte is either the first half of an escaped data byte or
                // the start of a new frame. It is not stored yet; the next byte decides in
                // CheckForEscape. A chunk that ends on this 0xF0 leaves that decision to the next
                // Decode call.
                if (decoderState != DecoderState.CheckForEscape && current == 0xF0 && currentMessageIndex != 0)
                {
                    decoderState = DecoderState.CheckForEscape;
                    continue;
                }

                switch (decoderState)
                {
                    case DecoderState.Header:
                        {
                            // Header bytes are stored without an end check. At index 4 the state
                            // switches to Payload, and the index still advances, so the payload
                            // begins at index 5.
                            currentMessage[currentMessageIndex] = current;
                            if (currentMessageIndex == lastHeaderIndex)
                            {
                                decoderState = DecoderState.Payload;
                            }
                            currentMessageIndex++;
                            break;
                        }
                    case DecoderState.Payload:
                        {
                            currentMessage[currentMessageIndex] = current;
                            // Example: for F0 04 u a m c, a length byte of 4 ends the frame at
                            // index 5, so c is the checksum and the payload is empty. A length
                            // byte of 7 ends it at index 8, after three payload bytes.
                            var lengthOffset = currentMessage[1];
                            // Only this path and the escape path end a frame. Header bytes never
                            // end one, so a length below 4 ends the frame at the first payload
                            // byte, and a length above 252 at the last byte of the buffer.
                            var end = currentMessageIndex >= Math.Min(lengthOffset + 1, currentMessage.Length - 1);
                            if (end)
                            {
                                verifyChecksum();
                            }
                            else
                            {
                                currentMessageIndex++;
                            }
                            break;
                        }
                    case DecoderState.CheckForEscape:
                        {
                            // Two 0xF0 bytes in a row inside a frame stand for one 0xF0 data byte.
                            // It is stored once and gets the same end check as the Payload case.
                            if (current == 0xF0)
                            {
                                // Returns to the state the escape interrupted: Header while the
                                // index to fill is below 4. At index 4 the byte is the type byte,
                                // and the frame continues in Payload.
                                decoderState = currentMessageIndex < lastHeaderIndex ? DecoderState.Header : DecoderState.Payload;
                                currentMessage[currentMessageIndex] = current;
                                var lengthOffset = currentMessage[1];
                                var end = currentMessageIndex >= Math.Min(lengthOffset + 1, currentMessage.Length - 1);
                                if (end)
                                {
                                    verifyChecksum();
                                }
                                else
                                {
                                    currentMessageIndex++;
                                }

                                break;
                            }

                            {
                                // The bytes written so far end before currentMessageIndex.
                                receivedMessages.Enqueue(InvalidResponse("Incomplete", currentMessage, currentMessageIndex - 1));
                                // Otherwise the earlier 0xF0 began a new frame. The unfinished
                                // frame has been queued as Incomplete before the buffer is
                                // overwritten. The current byte becomes the new frame's length
                                // byte at index 1, and the header continues at index 2.
                                currentMessage[0] = 0xF0;
                                currentMessage[1] = current;
                                currentMessageIndex = 2;
                                decoderState = DecoderState.Header;
                                break;
                            }
                        }
                }
            }

        }
    }
}
