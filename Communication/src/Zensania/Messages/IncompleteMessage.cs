/*
 * Holds bytes that did not form a full message, exposed through Message; it is receive-only, since
 * encoding it throws NotSupportedException.
 */
using System;

namespace Communication.Zensania.Messages
{
  public class IncompleteMessage : ZensaniaMessage
  {
    private byte[] _message;

    public IncompleteMessage(Destination d, byte[] msg)
      : base(d)
    {
      this._message = msg;
    }

    public byte[] Message => this._message;

    protected override ZensaniaMessageType MessageType => ZensaniaMessageType.Incomplete;

    protected override byte[] EncodePayload() => throw new NotSupportedException();
  }
}
