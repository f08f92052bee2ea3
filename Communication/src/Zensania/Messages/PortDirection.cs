/*
 * Port direction: Output is 0 and the default, and Input is 1.
 */
namespace Communication.Zensania.Messages
{
    public enum PortDirection
    {
        Output,
        Input
    }
}
