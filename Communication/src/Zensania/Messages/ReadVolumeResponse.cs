/*
 * Volume reply for one channel. The payload is the channel and then the value, each truncated to
 * one byte.
 */
namespace Communication.Zensania.Messages
{
    public class ReadVolumeResponse : ZensaniaMessage
    {
        private int channel;
        private int value;
        
        public ReadVolumeResponse(Destination d, int channel, int value) : base(d)
        {
            this.channel = channel;
            this.value = value;
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.ReadVolumeResponse;

        protected override byte[] EncodePayload()
        {
            return new[] { (byte)channel, (byte)value };
        }
    }
}
