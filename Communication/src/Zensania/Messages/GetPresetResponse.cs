/*
 * Decodes a preset reply into a SysconPreset; the message only travels inbound, so its own payload
 * is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Communication.Zensania.Messages
{
  public class GetPresetResponse : SysconMessage
  {
    private readonly SysconPreset preset = new SysconPreset();

    /// <summary>
    /// Layout: id, enabled flag, a 16-byte name at 2, custom message id at 18, mapping count at 19,
    /// the mapping bytes, a port count, then four bytes per port. With a mapping count of 2, the
    /// port count sits at index 22 and ports start at 23.
    /// </summary>
    public GetPresetResponse(Destination d, byte[] payload)
      : base(d)
    {
      this.preset.Id = payload[0];
      this.preset.Enabled = payload[1] > 0;
      this.preset.Name = payload.SubArray(2, 16).ToAsciiNullTerminated();
      this.preset.CustomMessageId = payload[18];
      byte count = payload[19];
      this.preset.Mapping = payload.SubArray(20, count).Select(n => (int) n).ToArray();
      int index = 20 + count;
      byte numberOfPorts = payload[index];
      this.preset.Ports = this.GetPortConfigurations(payload.SubArray(index + 1, numberOfPorts * 4)).ToArray();
    }

    public SysconPreset Preset => this.preset;

    private List<PortPreset> GetPortConfigurations(byte[] payload)
    {
      List<PortPreset> portConfigurations = new List<PortPreset>();
      for (int index = 0; index < payload.Length; index += 4)
      {
        PortPreset portPreset = new PortPreset();
        // Ports are numbered by their position in the block, so the third 4-byte group gets Id 2.
        portPreset.Id = index / 4;
        portPreset.Enabled = payload[index] > 0;
        portPreset.Volume = payload[index + 1];
        portPreset.Muted = MuteStatus.FromSysconValue(payload[index + 2]);
        portPreset.Input = payload[index + 3];
        portConfigurations.Add(portPreset);
      }
      return portConfigurations;
    }

    protected override SysconMessageType SubType => SysconMessageType.GetPresetResponse;

    protected override byte[] GetPayload() => Array.Empty<byte>();
  }
}
