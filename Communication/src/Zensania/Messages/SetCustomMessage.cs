/*
 * Stores a custom message for an id and port. The payload is id, port, the data length, then the
 * data. The length is one byte, so 300 data bytes would be reported as 44.
 */
using System.Linq;

namespace Communication.Zensania.Messages
{
  public class SetCustomMessage : SysconMessage
  {
    private readonly int id;
    private readonly int port;
    private readonly byte[] payload;

    public SetCustomMessage(Destination d, int id, int port, byte[] payload)
      : base(d)
    {
      this.id = id;
      this.port = port;
      this.payload = payload;
    }

    protected override SysconMessageType SubType => SysconMessageType.SetCustomMessage;

    protected override byte[] GetPayload() => new byte[3]
    {
      (byte) this.id,
      (byte) this.port,
      (byte) this.payload.Length
    }.Concat(this.payload).ToArray();
  }
}
