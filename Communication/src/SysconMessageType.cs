/*
 * Numbers system-controller messages, each request followed by a response code one higher, except
 * EmbeddedMessage at 0x00.
 */
namespace Communication
{
    public enum SysconMessageType
    {
        EmbeddedMessage = 0x00,

        GetPreset = 0x01,
        GetPresetResponse = 0x02,
        SetPreset = 0x03,
        SetPresetResponse = 0x04,

        GetSystemState = 0x05,
        GetSystemStateResponse = 0x06,
        SetSystemState = 0x07,
        SetSystemStateResponse = 0x08,

        /// <summary>
        /// The codes jump from 0x08 to 0x10 here, so this enum uses none of 0x09 to 0x0F.
        /// </summary>
        GetPortStatus = 0x10,
        GetPortStatusResponse = 0x11,

        SetInput = 0x12,
        SetInputResponse = 0x13,

        SetVolume = 0x14,
        SetVolumeResponse = 0x15,
        SetMute = 0x16,
        SetMuteResponse = 0x17,
        SetDirection = 0x18,
        SetDirectionResponse = 0x19,

        GetHardwareStatus = 0x20,
        GetHardwareStatusResponse = 0x21,

        /// <summary>
        /// These are listed out of numeric order: 0x1E and 0x1F come after 0x20 and 0x21, and 0x22
        /// comes after 0x24. The assigned values, not their position, set each code.
        /// </summary>
        SetInputMapping = 0x1E,
        SetInputMappingResponse = 0x1F,

        ExecuteTriggerRequest = 0x24,
        ExecuteTriggerResponse = 0x25,

        SetOutputName = 0x22,
        SetOutputNameResponse = 0x23,

        GetCustomMessage = 0x26,
        GetCustomMessageResponse = 0x27,
        SetCustomMessage = 0x28,
        SetCustomMessageResponse = 0x29
    }
}
