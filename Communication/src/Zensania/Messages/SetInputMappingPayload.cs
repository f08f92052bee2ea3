/*
 * An output and its input list for SetInputMapping, which reads the first four inputs.
 */
using System.Collections.Generic;

namespace Communication.Zensania.Messages
{
  public class SetInputMappingPayload
  {
    public int Output { get; set; }

    public List<int> Inputs { get; set; }
  }
}
