/*
 * Routes an input to an output; the two-byte payload is input then output, following the subtype
 * byte added by SysconMessage.
 */
namespace Communication.Zensania.Messages
{
  public class SetInput : SysconMessage
  {
    private readonly byte input;
    private readonly byte output;

    public SetInput(Destination d, byte input, byte output)
      : base(d)
    {
      this.input = input;
      this.output = output;
    }

    protected override SysconMessageType SubType => SysconMessageType.SetInput;

    protected override byte[] GetPayload() => new byte[2]
    {
      this.input,
      this.output
    };
  }
}
