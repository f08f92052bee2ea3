/*
 * Assigns a group to a destination, choosing the form from the destination's channel. The Master
 * channel uses the SetGroupRequest subtype and layout. Any other channel uses
 * SetSingleChannelGroupRequest, with the channel byte inserted after the subtype.
 */
using System.Linq;

namespace Communication.Zensania.Messages.Groups
{
  public class SetGroupRequest : GroupMessage
  {
    public SetGroupRequest(Destination d, Group group)
      : base(d)
    {
      this.Group = group;
    }

    public SetGroupRequest(Destination d, byte[] payload)
      : base(d)
    {
      this.ParsePayload(payload);
    }

    /// <summary>
    /// Virtual so the single-channel subclass can read its extra channel byte. It is called from
    /// the base constructor, so overrides run before any subclass constructor body. Here the name
    /// starts at index 3, after subtype, id and master flag.
    /// </summary>
    protected virtual void ParsePayload(byte[] payload)
    {
      byte groupId = payload[1];
      bool isMaster = payload[2] == 1;
      string name = payload.SubArray(3).DecodeZensaniaString();
      this.Group = new Group(groupId, isMaster, name);
    }

    public Group Group { get; internal set; }

    protected override GroupMessageType SubType => this.Destination.Channel != ControlChannel.Master ? GroupMessageType.SetSingleChannelGroupRequest : GroupMessageType.SetGroupRequest;

    protected override byte[] EncodePayload() => this.Destination.Channel != ControlChannel.Master ? new byte[3]
    {
      (byte) GroupMessageType.SetSingleChannelGroupRequest,
      (byte) this.Destination.Channel,
      (byte) this.Group.GroupId
    }.Concat(new byte[1]
    {
      this.Group.IsMaster.ToByte()
    }).Concat(this.Group.Name.ZensaniaEncoded()).ToArray() : new byte[2]
    {
      (byte) GroupMessageType.SetGroupRequest,
      (byte) this.Group.GroupId
    }.Concat(new byte[1]
    {
      this.Group.IsMaster.ToByte()
    }).Concat(this.Group.Name.ZensaniaEncoded()).ToArray();
  }
}
