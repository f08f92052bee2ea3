/*
 * One input-to-output pair as decoded by SetInputResponse.
 */
namespace Communication.Zensania.Messages
{
  public class InputResponsePair
  {
    public int Input { get; set; }

    public int Output { get; set; }
  }
}
