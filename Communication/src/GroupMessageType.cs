/*
 * Numbers group messages 0x01 to 0x07; each request except GroupStatusChangeRequest is followed by
 * its response's code.
 */
namespace Communication
{
    public enum GroupMessageType
    {
        SetGroupRequest = 0x01,
        SetGroupResponse = 0x02,
        GroupStatusRequest = 0x03,
        GroupStatusResponse = 0x04,
        GroupStatusChangeRequest = 0x05,

        SetSingleChannelGroupRequest = 0x06,
        SetSingleChannelGroupResponse = 0x07,
    }
}
