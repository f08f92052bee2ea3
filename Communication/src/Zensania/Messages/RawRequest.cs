/*
 * Sends caller-supplied bytes unchanged as a RawRequest payload; InnerType is a label kept
 * alongside them and is not written into the bytes.
 */
namespace Communication.Zensania.Messages
{
  public class RawRequest : ZensaniaMessage
  {
    private byte[] buffer;

    public RawRequest(Destination d, byte[] buffer, string innerType)
      : base(d)
    {
      this.buffer = buffer;
      this.InnerType = innerType;
    }

    public string InnerType { get; }

    protected override ZensaniaMessageType MessageType => ZensaniaMessageType.RawRequest;

    protected override byte[] EncodePayload() => this.buffer;
  }
}
