/*
 * Group parameters are numbered by declaration order, from VolumeUp at 0x00 through Function at 7.
 */
namespace Communication.Zensania.Messages.Groups
{
    public enum GroupParameterType
    {
        VolumeUp = 0x00,
        VolumeUpHold,
        VolumeDown,
        VolumeDownHold,
        VolumeExact,
        Mute,
        Source,
        Function
    }
}
