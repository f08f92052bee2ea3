/*
 * Holds one group's id, volume and mute state, decodable from and encodable to a 4-byte block
 * whose first byte is the GroupStatusResponse subtype.
 */
namespace Communication.Zensania.Messages.Groups
{
  public class GroupStatus
  {
    public GroupStatus(int groupId, int volume, bool mute)
    {
      this.GroupId = groupId;
      this.Volume = volume;
      this.Mute = mute;
    }

    /// <summary>
    /// Skips payload[0], the subtype byte; only a mute byte of exactly 1 counts as muted.
    /// </summary>
    public GroupStatus(byte[] payload)
    {
      this.GroupId = payload[1];
      this.Volume = payload[2];
      this.Mute = payload[3] == 1;
    }

    public byte[] ToPayload() => new byte[4]
    {
      (byte) GroupMessageType.GroupStatusResponse,
      (byte) this.GroupId,
      (byte) this.Volume,
      this.Mute ? (byte) 1 : (byte) 0
    };

    public int GroupId { get; private set; }

    public int Volume { get; private set; }

    public bool Mute { get; private set; }
  }
}
