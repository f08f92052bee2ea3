/*
 * Decodes mute replies as (mute byte, port) pairs, reading a 0 byte as muted, the same convention
 * SetMute writes. It is inbound only, so its payload is empty.
 */
using System;
using System.Collections.Generic;

namespace Communication.Zensania.Messages
{
  public class SetMuteResponse : SysconMessage
  {
    private List<MuteResponsePair> values = new List<MuteResponsePair>();

    public SetMuteResponse(Destination d, byte[] payload)
      : base(d)
    {
      // An odd-length payload makes the last pair's port read throw.
      for (int index = 0; index < payload.Length; index += 2)
      {
        this.values.Add(new MuteResponsePair()
        {
          Muted = payload[index] == 0,
          Port = payload[index + 1]
        });
      }
    }

    public List<MuteResponsePair> Values => this.values;

    protected override SysconMessageType SubType => SysconMessageType.SetMuteResponse;

    protected override byte[] GetPayload() => Array.Empty<byte>();
  }
}
