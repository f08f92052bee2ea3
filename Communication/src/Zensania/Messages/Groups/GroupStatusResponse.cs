/*
 * Wraps a GroupStatus for a status reply; both decoding and encoding go through GroupStatus, so
 * the byte layout is defined in one place.
 */
namespace Communication.Zensania.Messages.Groups
{
  public class GroupStatusResponse : GroupMessage
  {
    public GroupStatusResponse(Destination d, byte[] payload)
      : base(d)
    {
      this.GroupStatus = new GroupStatus(payload);
    }

    public GroupStatus GroupStatus { get; }

    protected override GroupMessageType SubType => GroupMessageType.GroupStatusResponse;

    protected override byte[] EncodePayload() => this.GroupStatus.ToPayload();
  }
}
