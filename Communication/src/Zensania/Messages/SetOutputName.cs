/*
 * Names an output; the payload is the output number followed by the name's bytes padded to 16, the
 * same 16-byte field SetOutputNameResponse reads back.
 */
using System.Linq;

namespace Communication.Zensania.Messages
{
  public class SetOutputName : SysconMessage
  {
    private readonly int output;
    private readonly string name;

    public SetOutputName(Destination d, int output, string name)
      : base(d)
    {
      this.output = output;
      this.name = name;
    }

    protected override SysconMessageType SubType => SysconMessageType.SetOutputName;

    protected override byte[] GetPayload() => new byte[1]
    {
      (byte) this.output
    }.Concat(this.name.Bytes().PadTo(16)).ToArray();
  }
}
