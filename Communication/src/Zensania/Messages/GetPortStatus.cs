/*
 * Requests the status of one port. The payload is the port number as a single byte.
 */
namespace Communication.Zensania.Messages
{
    public class GetPortStatus : SysconMessage
    {
        private readonly int port;

        public GetPortStatus(Destination d, int port) : base(d)
        {
            this.port = port;
        }

        protected override SysconMessageType SubType => SysconMessageType.GetPortStatus;

        protected override byte[] GetPayload()
        {
            return new[] { (byte)port };
        }
    }
}
