/*
 * Writes a SystemState as nine bytes in the order the two system state responses decode: id,
 * enabled, trigger port, trigger number, priority, cancelable, duration, access, preset id.
 */
namespace Communication.Zensania.Messages
{
  public class SetSystemState : SysconMessage
  {
    private readonly SystemState systemState;

    public SetSystemState(Destination d, SystemState systemState)
      : base(d)
    {
      this.systemState = systemState;
    }

    protected override SysconMessageType SubType => SysconMessageType.SetSystemState;

    /// <summary>
    /// Int fields keep only their low 8 bits, so an Id of 257 goes out as 1.
    /// </summary>
    protected override byte[] GetPayload() => new byte[9]
    {
      (byte) this.systemState.Id,
      this.systemState.Enabled.ToByte(),
      (byte) this.systemState.TriggerPort,
      (byte) this.systemState.TriggerNumber,
      (byte) this.systemState.Priority,
      this.systemState.Cancelable.ToByte(),
      (byte) this.systemState.Duration,
      (byte) this.systemState.Access,
      (byte) this.systemState.PresetId
    };
  }
}
