/*
 * Defines the bootloader messages as ZensaniaMessage subclasses. Each one fixes its message type
 * and builds its payload bytes in EncodePayload for the base class to carry. The firmware request,
 * bootloader ack, code block ack, reset and start-bootloader messages encode empty payloads. The
 * firmware response encodes its name, and a code block puts two bytes in front of its data.
 */
using System.Linq;

namespace Communication.Zensania.Messages
{
    public class FirmwareRequest : ZensaniaMessage
    {
        public FirmwareRequest(Destination d) : base(d)
        {
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.FirmwareRequest;

        protected override byte[] EncodePayload()
        {
            return new byte[0];
        }
    }

    public class FirmwareResponse : ZensaniaMessage
    {
        private string name;

        public FirmwareResponse(Destination d, string name) : base(d)
        {
            this.name = name;
        }

        public string Name => name;

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.FirmwareResponse;

        protected override byte[] EncodePayload()
        {
            // The payload is the name's bytes alone. No length prefix or terminator is added here.
            return Name.Bytes();
        }
    }


    public class BootLoaderAck : ZensaniaMessage
    {
        public BootLoaderAck(Destination d) : base(d)
        {
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.BootLoaderAck;

        protected override byte[] EncodePayload()
        {
            return new byte[0];
        }
    }
                
    public class CodeBlock : ZensaniaMessage
    {
        private readonly byte low;
        private readonly byte high;

        /// <summary>
        /// The constructor keeps the payload array by reference, so changes made to that array
        /// before encoding are what gets sent.
        /// </summary>
        public CodeBlock(Destination d, byte low, byte high, byte[] payload) : base(d)
        {
            this.low = low;
            this.high = high;
            Payload = payload;
        }

        public byte[] Payload { get; }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.CodeBlock;

        protected override byte[] EncodePayload()
        {
            // Low comes first, then high, then the data unchanged. For example, low 0x00, high
            // 0x10 and a block [A, B] encode as [0x00, 0x10, A, B]. A null payload makes Concat
            // throw when the message is encoded, not when it is built.
            return new byte[] { low, high }.Concat(Payload).ToArray();
        }
    }

    
    public class CodeBlockAck : ZensaniaMessage
    {
        /// <summary>
        /// The three bytes are exposed only as read-only properties and take no part in
        /// EncodePayload, which returns an empty payload.
        /// </summary>
        public CodeBlockAck(Destination d, byte nextlow, byte nexthigh, byte ack) : base(d)
        {
            Nextlow = nextlow;
            Nexthigh = nexthigh;
            Ack = ack;
        }

        public byte Nextlow { get; }
        public byte Nexthigh { get; }
        public byte Ack { get; }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.CodeBlockAck;

        protected override byte[] EncodePayload()
        {
            return new byte[0];
        }
    }

    public class ResetUnitRequest : ZensaniaMessage
    {
        public ResetUnitRequest(Destination d) : base(d)
        {
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.ResetUnitRequest;

        protected override byte[] EncodePayload()
        {
            return new byte[] { };
        }
    }
    
    public class StartBootLoader : ZensaniaMessage
    {
        public StartBootLoader(Destination d) : base(d)
        {
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.StartBootLoader;

        protected override byte[] EncodePayload()
        {
            return new byte[] { };
        }
    }
}
