/*
 * Sets the four logical inputs mapped to one output, copying them from a SetInputMappingPayload
 * into a 5-byte payload of output followed by the inputs.
 */
using System.Linq;

namespace Communication.Zensania.Messages
{
  public class SetInputMapping : SysconMessage
  {
    private int output;
    private int logicalInput1;
    private int logicalInput2;
    private int logicalInput3;
    private int logicalInput4;

    /// <summary>
    /// Inputs must hold at least four entries, or indexing throws; entries past the fourth are
    /// ignored.
    /// </summary>
    public SetInputMapping(Destination d, SetInputMappingPayload payload)
      : base(d)
    {
      this.output = payload.Output;
      this.logicalInput1 = payload.Inputs[0];
      this.logicalInput2 = payload.Inputs[1];
      this.logicalInput3 = payload.Inputs[2];
      this.logicalInput4 = payload.Inputs[3];
    }

    protected override SysconMessageType SubType => SysconMessageType.SetInputMapping;

    protected override byte[] GetPayload() => new int[5]
    {
      this.output,
      this.logicalInput1,
      this.logicalInput2,
      this.logicalInput3,
      this.logicalInput4
    }.Select(n => (byte) n).ToArray();
  }
}
