/*
 * Mutes or unmutes one port. The payload is the mute byte (0 for muted, 1 for unmuted), then the
 * port number already range-checked by SysconPort.
 */
namespace Communication.Zensania.Messages
{
  public class SetMute : SysconMessage
  {
    private readonly bool muted;
    private readonly byte port;

    public SetMute(Destination d, bool muted, SysconPort port)
      : base(d)
    {
      this.muted = muted;
      this.port = (byte) port.Port;
    }

    protected override SysconMessageType SubType => SysconMessageType.SetMute;

    protected override byte[] GetPayload() => new byte[2]
    {
      this.muted ? (byte) 0 : (byte) 1,
      this.port
    };
  }
}
