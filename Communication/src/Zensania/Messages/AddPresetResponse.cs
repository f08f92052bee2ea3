/*
 * Decodes the reply to a set-preset request by parsing the payload with GetPresetResponse, so the
 * reply has the same layout as a get-preset reply. It exposes the resulting preset and encodes an
 * empty payload.
 */
namespace Communication.Zensania.Messages
{
    public class AddPresetResponse : SysconMessage
    {
        private SysconPreset preset;
        
        public AddPresetResponse(Destination d, byte[] payload) : base(d)
        {
            var response = new GetPresetResponse(d, payload);
            preset = response.Preset;
        }

        public SysconPreset Preset => preset;

        protected override SysconMessageType SubType => SysconMessageType.SetPresetResponse;

        protected override byte[] GetPayload()
        {
            return new byte[] {};
        }
    }
}
