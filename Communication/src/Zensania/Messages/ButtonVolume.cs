/*
 * Handles zone volume messages. A push response is decoded from three raw bytes, and a volume
 * request encodes its zone and volume as two bytes.
 */
using Newtonsoft.Json;
using System;

namespace Communication.Zensania.Messages
{
    public class ButtonVolumePushResponse : ZensaniaMessage
    {
        private byte zone;
        private byte dir;
        private byte stepSize;

        public ButtonVolumePushResponse(Destination d, byte zone, byte dir, byte stepSize) : base(d)
        {
            this.zone = zone;
            this.dir = dir;
            this.stepSize = stepSize;
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.ButtonVolumePushResponse;

        public static ButtonVolumePushResponse Create(Destination d, byte[] msg)
        {
            // Reads msg[0] as zone, msg[1] as direction and msg[2] as step size. A message shorter
            // than three bytes throws IndexOutOfRangeException, and bytes past the third are
            // ignored. The new message is addressed with Destination.Incoming().
            return new ButtonVolumePushResponse(Destination.Incoming(), msg[0], msg[1], msg[2]);
        }

        protected override byte[] EncodePayload()
        {
            throw new NotImplementedException();
        }
    }


    public class ButtonVolumeRequest : ZensaniaMessage
    {
        private byte zone;
        private byte vol;

        public ButtonVolumeRequest(Destination d, byte zone, byte vol) : base(d)
        {
            this.zone = zone;
            this.vol = vol;
        }

        protected override ZensaniaMessageType MessageType => ZensaniaMessageType.ButtonVolumeRequest;
        
        protected override byte[] EncodePayload()
        {
            // Zone comes first, then volume: zone 2 at volume 40 encodes as [2, 40].
            return new byte[] { zone, vol };
        }
    }

    
}
