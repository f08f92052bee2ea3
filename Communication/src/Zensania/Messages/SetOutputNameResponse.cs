/*
 * Decodes an output name reply: the output at index 0 and a null-terminated ASCII name in the next
 * 16 bytes, so at least 17 bytes are needed. The raw bytes are returned as its payload.
 */
namespace Communication.Zensania.Messages
{
  public class SetOutputNameResponse : SysconMessage
  {
    private byte[] _payload;

    public SetOutputNameResponse(Destination d, byte[] payload)
      : base(d)
    {
      this._payload = payload;
      this.Output = payload[0];
      this.Name = payload.SubArray(1, 16).ToAsciiNullTerminated();
    }

    public int Output { get; set; }

    public string Name { get; set; }

    protected override SysconMessageType SubType => SysconMessageType.SetOutputNameResponse;

    protected override byte[] GetPayload() => this._payload;
  }
}
