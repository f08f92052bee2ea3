/*
 * Asks for one preset by number; the payload is the single preset byte, placed after the subtype
 * byte that SysconMessage prepends.
 */
namespace Communication.Zensania.Messages
{
  public class GetPreset : SysconMessage
  {
    private readonly int preset;

    public GetPreset(Destination d, int preset)
      : base(d)
    {
      this.preset = preset;
    }

    protected override SysconMessageType SubType => SysconMessageType.GetPreset;

    protected override byte[] GetPayload() => new byte[1]
    {
      (byte) this.preset
    };
  }
}
