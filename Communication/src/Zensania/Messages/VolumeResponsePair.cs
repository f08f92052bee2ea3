/*
 * One volume/port pair decoded by SetVolumeResponse.
 */
namespace Communication.Zensania.Messages
{
  public class VolumeResponsePair
  {
    public int Volume { get; set; }

    public int Port { get; set; }
  }
}
