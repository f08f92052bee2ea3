/*
 * Base for Syscon messages: it sets the outer type to Syscon, and its sealed EncodePayload writes
 * the SubType byte ahead of GetPayload. Subclasses therefore supply only the bytes after the
 * subtype.
 */
using System.Linq;

namespace Communication.Zensania.Messages
{
  public abstract class SysconMessage : ZensaniaMessage
  {
    protected abstract SysconMessageType SubType { get; }

    protected abstract byte[] GetPayload();

    public SysconMessage(Destination d)
      : base(d)
    {
    }

    protected override ZensaniaMessageType MessageType => ZensaniaMessageType.Syscon;

    public override string Type => "Syscon:" + this.SubType.ToString();

    protected sealed override byte[] EncodePayload() => new byte[1]
    {
      (byte) this.SubType
    }.Concat(this.GetPayload()).ToArray();
  }
}
