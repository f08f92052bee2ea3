/*
 * Decodes the nine-byte system state echo into a SystemState, using the same offsets as
 * GetSystemStateResponse; it is inbound only, so GetPayload is empty.
 */
using System;

namespace Communication.Zensania.Messages
{
  public class SetSystemStateResponse : SysconMessage
  {
    private readonly SystemState systemState;

    public SetSystemStateResponse(Destination d, byte[] payload)
      : base(d)
    {
      // Nonzero bytes count as true for Enabled and Cancelable; Duration and Access take whatever
      // byte value arrives.
      this.systemState = new SystemState()
      {
        Id = payload[0],
        Enabled = payload[1] > 0,
        TriggerPort = payload[2],
        TriggerNumber = payload[3],
        Priority = payload[4],
        Cancelable = payload[5] > 0,
        Duration = (StateDuration) payload[6],
        Access = (Access) payload[7],
        PresetId = payload[8]
      };
    }

    protected override SysconMessageType SubType => SysconMessageType.SetSystemStateResponse;

    public SystemState SystemState => this.systemState;

    protected override byte[] GetPayload() => Array.Empty<byte>();
  }
}
