/*
 * Reply to a store-settings request, identified by the StoreSettingsResponse message type. Its
 * encoded payload is empty.
 */
namespace Communication.Zensania.Messages
{
    public class StoreSettingsResponse : ZensaniaMessage
    {
        public StoreSettingsResponse(Destination d, bool success) : base(d)
        {
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.StoreSettingsResponse;

        protected override byte[] EncodePayload()
        {
            return new byte[] {};
        }
    }
}
