/*
 * Liveness probe with an empty payload, sent as a PingRequest message type.
 */
namespace Communication.Zensania.Messages
{
    public class PingRequest : ZensaniaMessage
    {
        public PingRequest(Destination d) : base(d)
        {
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.PingRequest;

        protected override byte[] EncodePayload()
        {
            return new byte[] { };
        }
    }
}
