/*
 * Decodes a five-byte mapping reply, output then four inputs, into a SetInputMappingPayload. It
 * keeps the received bytes so GetPayload returns them unchanged.
 */
using System.Collections.Generic;

namespace Communication.Zensania.Messages
{
  public class SetInputMappingResponse : SysconMessage
  {
    private byte[] _payload;

    protected override SysconMessageType SubType => SysconMessageType.SetInputMappingResponse;

    private SetInputMappingPayload mapping = new SetInputMappingPayload();

    /// <summary>
    /// payload must have at least five bytes; any later bytes are kept but not decoded.
    /// </summary>
    public SetInputMappingResponse(Destination d, byte[] payload)
      : base(d)
    {
      this._payload = payload;
      this.mapping.Output = payload[0];
      this.mapping.Inputs = new List<int>()
      {
        payload[1],
        payload[2],
        payload[3],
        payload[4]
      };
    }

    public SetInputMappingPayload Mapping => this.mapping;

    protected override byte[] GetPayload() => this._payload;
  }
}
