/*
 * Reply to a delay-setting request, identified by the SetDelayResponse message type. Its encoded
 * payload is empty.
 */
namespace Communication.Zensania.Messages
{
    public class SetDelayResponse : ZensaniaMessage
    {
        public SetDelayResponse(Destination d, byte block, int value) : base(d)
        {
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.SetDelayResponse;

        protected override byte[] EncodePayload()
        {
            return new byte[] {};
        }
    }
}
