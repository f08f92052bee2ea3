/*
 * Decodes a custom-message reply. Byte 0 is the id, byte 1 the port and byte 2 the size; the
 * remaining bytes are kept only as a hex text string.
 */
using System;
using System.Linq;

namespace Communication.Zensania.Messages
{
    public class GetCustomMessageResponse : SysconMessage
    {
        public GetCustomMessageResponse(Destination d, byte[] payload) : base(d)
        {
            Id = payload[0];
            Port = payload[1];
            Size = payload[2];
            // Each byte is written in lowercase hex without zero padding and joined by spaces, so
            // {0x0A, 0xFF, 0x05} becomes "a ff 5".
            Payload = String.Join(" ", payload.SubArray(3).Select(b => Convert.ToString(b, 16)));
        }

        public int Id { get; }
        public int Port { get; }
        public int Size { get; }
        public string Payload { get; }

        protected override SysconMessageType SubType => SysconMessageType.GetCustomMessageResponse;

        protected override byte[] GetPayload()
        {
            return new byte[] {};
        }
    }
}
