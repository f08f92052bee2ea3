/*
 * Sets a port's direction; the payload puts the direction byte first and the port second, the
 * reverse of the order SetDirectionResponse encodes.
 */
namespace Communication.Zensania.Messages
{
  public class SetDirection : SysconMessage
  {
    private readonly byte port;
    private readonly PortDirection dir;

    public SetDirection(Destination d, byte port, PortDirection dir)
      : base(d)
    {
      this.port = port;
      this.dir = dir;
    }

    protected override SysconMessageType SubType => SysconMessageType.SetDirection;

    protected override byte[] GetPayload() => new byte[2]
    {
      (byte) this.dir,
      this.port
    };
  }
}
