/*
 * Decodes a reply made of input/output byte pairs into one InputResponsePair per pair, and keeps
 * the raw bytes for GetPayload.
 */
using System.Collections.Generic;

namespace Communication.Zensania.Messages
{
  public class SetInputResponse : SysconMessage
  {
    private byte[] _payload;
    private List<InputResponsePair> values = new List<InputResponsePair>();

    public SetInputResponse(Destination d, byte[] payload)
      : base(d)
    {
      this._payload = payload;
      // Steps by two, so an odd length makes the last payload[index + 1] read past the end and
      // throw IndexOutOfRangeException. An empty payload yields an empty list.
      for (int index = 0; index < payload.Length; index += 2)
      {
        this.values.Add(new InputResponsePair()
        {
          Input = payload[index],
          Output = payload[index + 1]
        });
      }
    }

    public List<InputResponsePair> Values => this.values;

    protected override SysconMessageType SubType => SysconMessageType.SetInputResponse;

    protected override byte[] GetPayload() => this._payload;
  }
}
