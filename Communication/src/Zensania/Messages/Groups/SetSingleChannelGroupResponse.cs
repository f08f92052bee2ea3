/*
 * Decodes the single-channel group response: the channel at index 1 is written to the Destination,
 * and group id, master flag and name follow one byte later than in the base layout.
 */
namespace Communication.Zensania.Messages.Groups
{
  public class SetSingleChannelGroupResponse : SetGroupResponse
  {
    public SetSingleChannelGroupResponse(Destination d, byte[] payload)
      : base(d, payload)
    {
    }

    protected override void ParsePayload(byte[] payload)
    {
      this.Destination.Channel = (ControlChannel) payload[1];
      byte groupId = payload[2];
      bool isMaster = payload[3] == 1;
      string name = payload.SubArray(4).DecodeZensaniaString();
      this.Group = new Group(groupId, isMaster, name);
    }
  }
}
