/*
 * System state fields written as bytes by SetSystemState and read back by the two responses; int
 * fields must fit in a byte to survive encoding.
 */
namespace Communication.Zensania.Messages
{
  public class SystemState
  {
    public int Id { get; set; }

    public bool Enabled { get; set; }

    public int TriggerPort { get; set; }

    public int TriggerNumber { get; set; }

    public int Priority { get; set; }

    public bool Cancelable { get; set; }

    public StateDuration Duration { get; set; }

    public Access Access { get; set; }

    public int PresetId { get; set; }
  }
}
