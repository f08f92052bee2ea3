/*
 * Builds a message from space-separated byte text: the first byte becomes the message type and the
 * rest the payload; e.g. "0x10 5 7" gives type 16 and payload 5, 7. At least one token is needed
 * for MessageType.
 */
using System;
using System.Linq;

namespace Communication.Zensania.Messages
{
  public class RawBytesRequest : ZensaniaMessage
  {
    private byte[] buffer;

    public RawBytesRequest(Destination d, string bytes)
      : base(d)
    {
      this.buffer = bytes.Split(new string[1]
      {
        " "
      }, StringSplitOptions.RemoveEmptyEntries).Select(this.ToByte).ToArray();
    }

    /// <summary>
    /// Tokens starting with "0x" parse as hex and others as decimal; Convert.ToByte throws on
    /// values over 255 or on non-numeric text.
    /// </summary>
    private byte ToByte(string str) => str.StartsWith("0x") ? Convert.ToByte(str, 16) : Convert.ToByte(str);

    protected override ZensaniaMessageType MessageType => (ZensaniaMessageType) this.buffer[0];

    protected override byte[] EncodePayload()
    {
      if (this.buffer.Length == 1)
        return Array.Empty<byte>();
      return this.buffer.SubArray(1, this.buffer.Length - 1);
    }
  }
}
