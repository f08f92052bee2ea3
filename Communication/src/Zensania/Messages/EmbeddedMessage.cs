/*
 * Wraps another ZensaniaMessage so that it travels inside a Syscon message, with a Type string
 * that names the inner message type.
 */
using System.Linq;
using Communication;

namespace Communication.Zensania.Messages
{
    public class EmbeddedMessage : ZensaniaMessage
    {
        private readonly ZensaniaMessage zensaniaMessage;

        public EmbeddedMessage(Destination d, ZensaniaMessage zensaniaMessage) : base(d)
        {
            this.zensaniaMessage = zensaniaMessage;
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.Syscon;

        public override string Type => "Syscon:EmbeddedMessage:" + zensaniaMessage.Type;

        protected override byte[] EncodePayload()
        {
            var encoded = zensaniaMessage.Encode();
            var withoutStart = encoded.SubArray(1, encoded.Length - 1); // strip NSP
            // For example, if the inner encoding is [S, a, b] and the inner port is 3, the payload
            // is [0, 3, a, b]: the inner start byte is dropped, and a zero and the inner
            // destination port are prepended.
            return new byte[] {0, (byte) zensaniaMessage.Destination.Port}.Concat(withoutStart).ToArray();
        }
    }
}
