/*
 * Carries a change to one group parameter, either built from values or decoded from received
 * bytes. It uses a 5-byte layout: subtype, group id, parameter type, then two argument bytes.
 */
namespace Communication.Zensania.Messages.Groups
{
  public class GroupStatusChangeRequest : GroupMessage
  {
    public GroupStatusChangeRequest(Destination d, byte[] payload)
      : base(d)
    {
      this.DecodePayload(payload);
    }

    public GroupStatusChangeRequest(
      Destination d,
      int groupId,
      GroupParameterType type,
      int arg1,
      int arg2)
      : base(d)
    {
      this.GroupId = groupId;
      this.ParamType = type;
      this.Arg1 = arg1;
      this.Arg2 = arg2;
    }

    protected override GroupMessageType SubType => GroupMessageType.GroupStatusChangeRequest;

    public int GroupId { get; private set; }

    public GroupParameterType ParamType { get; private set; }

    public int Arg1 { get; private set; }

    public int Arg2 { get; private set; }

    /// <summary>
    /// Each int is cast to a byte, so values above 255 keep only their low 8 bits; DecodePayload
    /// reads the same offsets back.
    /// </summary>
    protected override byte[] EncodePayload() => new byte[5]
    {
      (byte) GroupMessageType.GroupStatusChangeRequest,
      (byte) this.GroupId,
      (byte) this.ParamType,
      (byte) this.Arg1,
      (byte) this.Arg2
    };

    /// <summary>
    /// payload[0] holds the subtype and is not read; at least five bytes are required.
    /// </summary>
    private void DecodePayload(byte[] payload)
    {
      this.GroupId = payload[1];
      this.ParamType = (GroupParameterType) payload[2];
      this.Arg1 = payload[3];
      this.Arg2 = payload[4];
    }
  }
}
