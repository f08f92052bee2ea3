/*
 * Holds the trigger id and error code that the caller supplies for a trigger-execution reply. Its
 * own encoding is an empty payload, so neither value is written out by GetPayload.
 */
using System.ComponentModel.DataAnnotations;

namespace Communication.Zensania.Messages
{
    public class ExecuteTriggerResponse : SysconMessage
    {
        public ExecuteTriggerResponse(Destination d, int triggerId, int errorCode) : base(d)
        {
            TriggerId = triggerId;
            ErrorCode = errorCode;
        }

        public int TriggerId { get; }
        public int ErrorCode { get; }

        protected override SysconMessageType SubType => SysconMessageType.ExecuteTriggerResponse;

        protected override byte[] GetPayload()
        {
            return new byte[]{};
        }
    }
}
