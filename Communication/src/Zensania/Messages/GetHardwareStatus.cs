/*
 * Requests the unit's hardware status with an empty payload, using the GetHardwareStatus subtype.
 */
namespace Communication.Zensania.Messages
{
    public class GetHardwareStatus : SysconMessage
    {
        public GetHardwareStatus(Destination d) : base(d)
        {
        }

        protected override SysconMessageType SubType => SysconMessageType.GetHardwareStatus;

        protected override byte[] GetPayload()
        {
            return new byte[] {};
        }
    }
}
