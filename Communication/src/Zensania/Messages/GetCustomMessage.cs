/*
 * Requests one stored custom message. The payload is a single byte holding the id, truncated to
 * its low 8 bits.
 */
using Communication;
using Communication.Zensania.Messages;

namespace Communication.Zensania.Messages
{
    public class GetCustomMessage : SysconMessage
    {
        private readonly int id;

        public GetCustomMessage(Destination d, int id) : base(d)
        {
            this.id = id;
        }

        protected override SysconMessageType SubType => SysconMessageType.GetCustomMessage;

        protected override byte[] GetPayload()
        {
            return new[] {(byte) id};
        }
    }
}
