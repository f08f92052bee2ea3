/*
 * Reports a group assignment using SetGroupRequest's byte layout: subtype, optional channel, group
 * id, master flag and encoded name.
 */
using System.Linq;

namespace Communication.Zensania.Messages.Groups
{
  public class SetGroupResponse : GroupMessage
  {
    public SetGroupResponse(Destination d, byte[] payload)
      : base(d)
    {
      this.ParsePayload(payload);
    }

    /// <summary>
    /// Reads the Master-channel layout. It is called from the constructor and overridden by
    /// SetSingleChannelGroupResponse, which shifts every field one byte right.
    /// </summary>
    protected virtual void ParsePayload(byte[] payload)
    {
      byte groupId = payload[1];
      bool isMaster = payload[2] == 1;
      string name = payload.SubArray(3).DecodeZensaniaString();
      this.Group = new Group(groupId, isMaster, name);
    }

    public SetGroupResponse(Destination d, Group group)
      : base(d)
    {
      this.Group = group;
    }

    public Group Group { get; internal set; }

    protected override GroupMessageType SubType => GroupMessageType.SetGroupResponse;

    /// <summary>
    /// Chooses the single-channel layout whenever the destination channel is not Master; e.g.
    /// channel 2, group 5 with master set gives subtype, 2, 5, 1 and then the name bytes.
    /// </summary>
    protected override byte[] EncodePayload() => this.Destination.Channel != ControlChannel.Master ? new byte[3]
    {
      (byte) GroupMessageType.SetSingleChannelGroupResponse,
      (byte) this.Destination.Channel,
      (byte) this.Group.GroupId
    }.Concat(new byte[1]
    {
      this.Group.IsMaster.ToByte()
    }).Concat(this.Group.Name.ZensaniaEncoded()).ToArray() : new byte[2]
    {
      (byte) GroupMessageType.SetGroupResponse,
      (byte) this.Group.GroupId
    }.Concat(new byte[1]
    {
      this.Group.IsMaster.ToByte()
    }).Concat(this.Group.Name.ZensaniaEncoded()).ToArray();
  }
}
