/*
 * Master state: False is 0 and the default, True is 1 and CannotBeMaster is 2.
 */
namespace Communication.Zensania.Messages
{
    public enum MasterState
    {
        False,
        True,
        CannotBeMaster
    }
}
