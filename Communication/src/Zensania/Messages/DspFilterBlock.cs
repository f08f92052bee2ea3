/*
 * Filter block choice: None is −1, Block1 is 0 and Block2 is 1.
 */
namespace Communication.Zensania.Messages
{
    public enum DspFilterBlock
    {
        None = -1,
        Block1,
        Block2
    }
}
