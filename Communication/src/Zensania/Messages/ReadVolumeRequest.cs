/*
 * Asks for the volume of one channel. The payload is the single channel byte given to the
 * constructor.
 */
namespace Communication.Zensania.Messages
{
    public class ReadVolumeRequest : ZensaniaMessage
    {
        private byte _channel;
        
        public ReadVolumeRequest(Destination d, byte channel) : base(d)
        {
            _channel = channel;
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.ReadVolumeRequest;

        protected override byte[] EncodePayload()
        {
            return new byte[] { _channel };
        }
    }
}
