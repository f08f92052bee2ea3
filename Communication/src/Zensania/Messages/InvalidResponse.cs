/*
 * Reports received bytes that could not be decoded, together with a reason text. It always uses an
 * incoming destination, exposes the bytes as ints through Raw and encodes an empty payload.
 */
using System;
using System.Linq;

namespace Communication.Zensania.Messages
{
  public class InvalidResponse : ZensaniaMessage
  {
    private string reason;
    private byte[] msg;

    public InvalidResponse(string reason, byte[] msg)
      : base(Destination.Incoming())
    {
      this.reason = reason;
      this.msg = msg;
    }

    public int[] Raw => this.msg.Select(b => (int) b).ToArray();

    public string Reason => this.reason;

    protected override ZensaniaMessageType MessageType => ZensaniaMessageType.InvalidResponse;

    protected override byte[] EncodePayload() => new byte[0];
  }
}
