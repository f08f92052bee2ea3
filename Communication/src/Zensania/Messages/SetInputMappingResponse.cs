using System.Collections.Generic;

namespace Communication.Zensania.Messages
{
  /// <summary>
  /// Expects at least 5 bytes: output then four inputs; the raw bytes are kept for re-encoding.
  /// </summary>
  public class SetInputMappingResponse : SysconMessage
  {
    private byte[] _payload;

    protected override SysconMessageType SubType => SysconMessageType.SetInputMappingResponse;

    private SetInputMappingPayload mapping = new SetInputMappingPayload();

    public SetInputMappingResponse(Destination d, byte[] payload)
      : base(d)
    {
      this._payload = payload;
      this.mapping.Output = (int) payload[0];
      this.mapping.Inputs = new List<int>()
      {
        (int) payload[1],
        (int) payload[2],
        (int) payload[3],
        (int) payload[4]
      };
    }

    public SetInputMappingPayload Mapping => this.mapping;

    protected override byte[] GetPayload() => this._payload;
  }
}
