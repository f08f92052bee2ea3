/*
 * Decodes volume replies as (volume, port) byte pairs into VolumeResponsePair entries; e.g. bytes
 * 40, 3, 55, 4 give volume 40 on port 3 and 55 on port 4. Its payload is empty, as the message is
 * inbound only.
 */
using System;
using System.Collections.Generic;

namespace Communication.Zensania.Messages
{
  public class SetVolumeResponse : SysconMessage
  {
    private readonly List<VolumeResponsePair> values = new List<VolumeResponsePair>();

    public SetVolumeResponse(Destination d, byte[] payload)
      : base(d)
    {
      for (int index = 0; index < payload.Length; index += 2)
      {
        this.values.Add(new VolumeResponsePair()
        {
          Volume = payload[index],
          Port = payload[index + 1]
        });
      }
    }

    public List<VolumeResponsePair> Values => this.values;

    protected override SysconMessageType SubType => SysconMessageType.SetVolumeResponse;

    protected override byte[] GetPayload() => Array.Empty<byte>();
  }
}
