/*
 * Preset data decoded by GetPresetResponse: name, enabled flag, input mapping, custom message id
 * and per-port settings.
 */
namespace Communication.Zensania.Messages
{
  public class SysconPreset
  {
    public int Id { get; set; }

    public bool Enabled { get; set; }

    public string Name { get; set; }

    public PortPreset[] Ports { get; set; }

    public int CustomMessageId { get; set; }

    public int[] Mapping { get; set; }
  }
}
