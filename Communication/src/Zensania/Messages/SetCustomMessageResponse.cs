/*
 * Decodes a custom message reply. Payload renders every byte from index 3 on in lowercase hex
 * without padding, independent of Size; e.g. bytes 10 and 255 become "a ff".
 */
using System;
using System.Linq;

namespace Communication.Zensania.Messages
{
  public class SetCustomMessageResponse : SysconMessage
  {
    public SetCustomMessageResponse(Destination d, byte[] payload)
      : base(d)
    {
      this.Id = payload[0];
      this.Port = payload[1];
      this.Size = payload[2];
      this.Payload = string.Join(" ", payload.SubArray(3).Select(b => Convert.ToString(b, 16)));
    }

    public int Id { get; }

    public int Port { get; }

    public int Size { get; }

    public string Payload { get; }

    protected override SysconMessageType SubType => SysconMessageType.SetCustomMessageResponse;

    protected override byte[] GetPayload() => Array.Empty<byte>();
  }
}
