/*
 * One port's mute state from a SetMuteResponse, where Muted is true for a 0 byte.
 */
namespace Communication.Zensania.Messages
{
  public class MuteResponsePair
  {
    public bool Muted { get; set; }

    public int Port { get; set; }
  }
}
