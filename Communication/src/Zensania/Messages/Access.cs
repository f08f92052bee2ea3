/*
 * Two access states: Locked is 0 and the default, and Open is 1.
 */
namespace Communication.Zensania.Messages
{
    public enum Access
    {
        Locked,
        Open
    }
}
