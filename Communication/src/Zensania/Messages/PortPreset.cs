/*
 * Per-port settings inside a SysconPreset, filled from a 4-byte block by GetPresetResponse.
 */
namespace Communication.Zensania.Messages
{
  public class PortPreset
  {
    public int Id { get; set; }

    public bool Enabled { get; set; }

    public int Volume { get; set; }

    public MuteStatus Muted { get; set; }

    public int Input { get; set; }
  }
}
