/*
 * Asks for one group's status. The 2-byte payload is the subtype followed by the group id, and the
 * byte-array constructor reads the id from index 1 to match.
 */
namespace Communication.Zensania.Messages.Groups
{
  public class GroupStatusRequest : GroupMessage
  {
    public GroupStatusRequest(Destination d, int groupId)
      : base(d)
    {
      this.GroupId = groupId;
    }

    public GroupStatusRequest(Destination d, byte[] payload)
      : base(d)
    {
      this.GroupId = payload[1];
    }

    public int GroupId { get; }

    protected override GroupMessageType SubType => GroupMessageType.GroupStatusRequest;

    protected override byte[] EncodePayload() => new byte[2]
    {
      (byte) GroupMessageType.GroupStatusRequest,
      (byte) this.GroupId
    };
  }
}
