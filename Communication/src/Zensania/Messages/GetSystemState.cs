/*
 * Requests a system state by id; the id is sent as one byte, so values above 255 keep only their
 * low 8 bits.
 */
namespace Communication.Zensania.Messages
{
  public class GetSystemState : SysconMessage
  {
    private readonly int id;

    public GetSystemState(Destination d, int id)
      : base(d)
    {
      this.id = id;
    }

    protected override SysconMessageType SubType => SysconMessageType.GetSystemState;

    protected override byte[] GetPayload() => new byte[1]
    {
      (byte) this.id
    };
  }
}
