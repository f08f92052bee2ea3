/*
 * Asks the device to run a trigger. The payload is two bytes: the trigger id truncated to a byte,
 * then the activate flag converted with ToByte.
 */
using Communication;
using Communication.Zensania.Messages;

namespace Communication.Zensania.Messages
{
    public class ExecuteTrigger : SysconMessage
    {
        private readonly int triggerId;
        private readonly bool activate;

        public ExecuteTrigger(Destination d, int triggerId, bool activate) : base(d)
        {
            this.triggerId = triggerId;
            this.activate = activate;
        }

        protected override SysconMessageType SubType => SysconMessageType.ExecuteTriggerRequest;

        protected override byte[] GetPayload()
        {
            return new[] {(byte) triggerId, activate.ToByte()};
        }
    }
}
