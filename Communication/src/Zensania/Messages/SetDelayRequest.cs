/*
 * Delay-setting request identified by the SetDelayRequest message type. Its encoded payload is
 * empty.
 */
namespace Communication.Zensania.Messages
{
    public class SetDelayRequest : ZensaniaMessage
    {
        public SetDelayRequest(Destination d, byte block, int value) : base(d)
        {
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.SetDelayRequest;

        protected override byte[] EncodePayload()
        {
            return new byte[] {};
        }
    }
}
