/*
 * A list of input numbers, marked Required for data-annotation validation and starting empty
 * rather than null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Communication.Zensania.Messages
{
  public class InputMapping
  {
    [Required]
    public List<int> Inputs { get; set; } = new List<int>();
  }
}
