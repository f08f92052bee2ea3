/*
 * Panel button actions 0 to 5; their numbers differ from the same-named GroupParameterType
 * members, for example Mute is 3 here and 5 there.
 */
namespace Communication.Zensania.Messages
{
    public enum PanelButtonType
    {
        Disabled = 0x00,
        VolumeUp = 0x01,
        VolumeDown = 0x02,
        Mute = 0x03,
        Source = 0x04,
        Function = 0x05
    }
}
