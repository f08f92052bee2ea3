/*
 * Permanent is 0 and the default, and Temporary is 1.
 */
namespace Communication.Zensania.Messages
{
    public enum StateDuration
    {
        Permanent,
        Temporary
    }
}
