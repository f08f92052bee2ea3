/*
 * Builds the request body for storing a SysconPreset on the device, sent with the SetPreset
 * subtype. The body is the preset id, the enabled flag, a 16-byte padded name, the custom message
 * id, a length-prefixed list of mapping bytes, and a count-prefixed block of four bytes for each
 * port.
 */
using System.Linq;
using Communication;
using Communication.Zensania.Messages;

namespace Communication.Zensania.Messages
{
    public class AddPreset : SysconMessage
    {
        private readonly SysconPreset preset;
        
        public AddPreset(Destination d, SysconPreset preset) : base(d)
        {
            this.preset = preset;
        }

        protected override SysconMessageType SubType => SysconMessageType.SetPreset;

        protected override byte[] GetPayload()
        {
            // chCfgN = <enab> <volume> <mute> <inputNo>
            var portPresets = preset.Ports.SelectMany(z => new[] { z.Enabled.ToByte(), (byte)z.Volume, z.Muted.ToSysconValue(), (byte)z.Input }).ToArray();
            var mapping = preset.Mapping.Select(n => (byte) n).ToArray();
            var paddedName = preset.Name.Bytes().PadTo(16);
            // Each port contributes exactly four bytes, so dividing by 4 gives the port count:
            // three ports make 12 bytes and a count of 3. Every int is cast to byte, so values
            // keep only their low 8 bits.
            return new byte[] { (byte)preset.Id, preset.Enabled ? (byte)1 : (byte)0 }
                .Concat(paddedName)
                .Concat(new[] {(byte)preset.CustomMessageId})
                .Concat(new[] { (byte)mapping.Length })
                .Concat(mapping)
                .Concat(new [] {(byte)(portPresets.Length / 4) })
                .Concat(portPresets)
                .ToArray();
        }
    }
}
