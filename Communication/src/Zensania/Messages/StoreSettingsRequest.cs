/*
 * Asks the unit to store its settings, sending the StoreSettingsRequest message type with an empty
 * payload.
 */
namespace Communication.Zensania.Messages
{
    public class StoreSettingsRequest : ZensaniaMessage
    {
        public StoreSettingsRequest(Destination d) : base(d)
        {
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.StoreSettingsRequest;

        protected override byte[] EncodePayload()
        {
            return new byte[] {};
        }
    }
}
