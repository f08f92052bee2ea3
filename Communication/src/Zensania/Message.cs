/*
 * Builds outgoing unit frames. UnitAddress validates an address, and Destination carries where a
 * frame goes. ZensaniaMessage subclasses supply an identifier and payload bytes, which Encode
 * wraps in a header and checksum and then escapes. Raw re-encodes on every read to show the
 * escaped frame as hex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Communication.Zensania
{
    public class UnitAddress
    {
        private readonly int address;

        /// <summary>
        /// Rejects exactly 0xF0 and anything above 0xFF.
        /// </summary>
        public UnitAddress(int address)
        {
            if (address == 0xF0)
                throw new ArgumentException("0xF0 is not valid address");

            if (address > 0xFF)
            {
                throw new ArgumentException("address cannot exceed 255");
            }

            this.address = address;
        }

        public int Value => address;
    }

    public class Destination
    {
        [Required]
        public OutputZone Port { get; set; }
        [Required]
        public UnitType Type { get; set; }
        [Required]
        public int Address { get; set; }
        public ControlChannel Channel { get; set; }

        public Destination()
        {

        }

        public Destination(OutputZone zone, UnitType type, UnitAddress address, ControlChannel channel = ControlChannel.All)
        {
            Port = zone;
            Type = type;
            Address = address.Value;
            Channel = channel;
        }

        public Destination(Destination other)
        {
            Port = other.Port;
            Type = other.Type;
            Address = other.Address;
            Channel = other.Channel;
        }

        /// <summary>
        /// Copies the port and type but takes a new address, checked by UnitAddress, and resets the
        /// channel to All instead of keeping it.
        /// </summary>
        public Destination WithAddress(int address)
        {
            return new Destination(this.Port, this.Type, new UnitAddress(address), ControlChannel.All);
        }

        /// <summary>
        /// Syscon and Incoming both return a Destination with every property at its default value.
        /// </summary>
        public static Destination Syscon()
        {
            return new Destination();
        }

        public static Destination Incoming()
        {
            return new Destination();
        }
        
    }
    public abstract class ZensaniaMessage
    {
        protected abstract ZensaniaMessageType MessageType { get; }

        public ZensaniaMessage(Destination d)
        {
            this.Destination = d;
            // Set to local time when the object is constructed, not when it is encoded or sent.
            Created = DateTime.Now;
        }

        protected byte MessageIdentifier => (byte)MessageType;
        public virtual string Type => MessageType.ToString();
        public Destination Destination { get; }
        public DateTime Created { get; set; }
        

        public bool SentByZensaniaAdmin { get; set; }

        protected abstract byte[] EncodePayload();

        public virtual string Raw => "[" + string.Join(", ", Encode().Select(b => b.ToString("X"))) + "]";

        public byte[] Encode()
        {
            var payloadData = EncodePayload();

            // Frame size is the payload plus five header bytes plus one checksum byte, so a 2-byte
            // payload gives an 8-byte buffer.
            var buffer = new byte[payloadData.Length + 5 + 1 /* checksum */];
            buffer[0] = 0xF0;
            // Counts unit type, address and identifier (3) plus checksum (1) plus payload, so a
            // 2-byte payload writes 6.
            buffer[1] = (byte)(payloadData.Length + 1 + 3);
            buffer[2] = (byte)Destination.Type;
            buffer[3] = (byte)Destination.Address;
            buffer[4] = this.MessageIdentifier;

            for (int i = 0; i < payloadData.Length; i++)
            {
                buffer[5 + i] = payloadData[i];
            }

            // The checksum is written last, so every other byte is already in place when it is
            // computed.
            buffer[buffer.Length - 1] = Checksum.Calculate(buffer, 1, buffer.Length);

            // Escaping runs after the checksum, so the length byte and checksum describe the
            // unescaped frame.
            return Escape(buffer);
        }

        byte[] Escape(byte[] buffer)
        {
            var escapedBuffer = new List<byte>();

            for (int i = 0; i < buffer.Length; i++)
            {
                // Every 0xF0 except the leading one is doubled. For example, F0 06 F0 becomes F0
                // 06 F0 F0, so only the first byte is a lone 0xF0.
                if (i != 0 && buffer[i] == 0xF0)
                {
                    escapedBuffer.Add(0xF0);
                }

                escapedBuffer.Add(buffer[i]);
            }

            return escapedBuffer.ToArray();
        }
    }
}
