/*
 * Carries a port and its direction, with the raw direction byte cast to PortDirection without a
 * range check; its payload is port then direction.
 */
namespace Communication.Zensania.Messages
{
  public class SetDirectionResponse : SysconMessage
  {
    public SetDirectionResponse(Destination d, byte port, byte dir)
      : base(d)
    {
      this.Port = port;
      this.Dir = (PortDirection) dir;
    }

    public byte Port { get; }

    public PortDirection Dir { get; }

    protected override SysconMessageType SubType => SysconMessageType.SetDirectionResponse;

    protected override byte[] GetPayload() => new byte[2]
    {
      this.Port,
      (byte) this.Dir
    };
  }
}
