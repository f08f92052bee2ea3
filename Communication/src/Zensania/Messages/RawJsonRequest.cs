/*
 * Sends JSON text as a Json-type message whose payload is the ASCII bytes of the string;
 * Encoding.ASCII turns each non-ASCII character into '?'. Raw shows the bytes as ints.
 */
using System;
using System.Linq;
using System.Text;

namespace Communication.Zensania.Messages
{
  public class RawJsonRequest : ZensaniaMessage
  {
    private byte[] buffer;

    public RawJsonRequest(Destination d, string json)
      : base(d)
    {
      this.buffer = Encoding.ASCII.GetBytes(json);
    }

    public int[] Raw => this.buffer.Select(b => (int) b).ToArray();

    protected override ZensaniaMessageType MessageType => ZensaniaMessageType.Json;

    protected override byte[] EncodePayload() => this.buffer;
  }
}
