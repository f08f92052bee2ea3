/*
 * Holds a raw JSON reply as bytes and encodes them back unchanged under the RawJsonResponse type.
 */
namespace Communication.Zensania.Messages
{
  public class RawJsonResponse : ZensaniaMessage
  {
    private byte[] buffer;

    public RawJsonResponse(Destination d, byte[] buffer)
      : base(d)
    {
      this.buffer = buffer;
    }

    protected override ZensaniaMessageType MessageType => ZensaniaMessageType.RawJsonResponse;

    protected override byte[] EncodePayload() => this.buffer;
  }
}
