/*
 * Sets one port's volume. The constructor rejects volumes outside 0 to 99 with ArgumentException
 * before casting, so the volume byte sent is always in range; the port byte follows it.
 */
using System;

namespace Communication.Zensania.Messages
{
  public class SetVolume : SysconMessage
  {
    private readonly byte volume;
    private readonly byte port;

    public SetVolume(Destination d, int volume, SysconPort port)
      : base(d)
    {
      if (volume < 0 || volume > 99)
        throw new ArgumentException(string.Format("{0} is not a legal value", volume), nameof (volume));
      this.volume = (byte) volume;
      this.port = (byte) port.Port;
    }

    protected override SysconMessageType SubType => SysconMessageType.SetVolume;

    protected override byte[] GetPayload() => new byte[2]
    {
      this.volume,
      this.port
    };
  }
}
