/*
 * Numbers the unit message types, mostly as request and response pairs one apart.
 */
namespace Communication
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleType", Justification = "Reviewed. Suppression is OK here.")]
    public enum ZensaniaMessageType
    {
        SetVolumeRequest = 0x00,

        SetVolumeResponse = 0x01,

        ReadVolumeRequest = 0x02,

        ReadVolumeResponse = 0x03,

        StoreSettingsRequest = 0x04,

        StoreSettingsResponse = 0x05,

        /// <summary>
        /// Here the response, 0x06, comes before its request, 0x07, the reverse of the volume and
        /// settings pairs above.
        /// </summary>
        SetDelayResponse = 0x06,

        SetDelayRequest = 0x07,

        Equalizer = 0x13,

        FirmwareRequest = 0x16,

        FirmwareResponse = 0x17,

        /// <summary>
        /// 0xFF still fits in one byte, unlike InvalidResponse, RawRequest and RawJsonResponse at
        /// 0x0100 to 0x0102, which need more than eight bits.
        /// </summary>
        Incomplete = 0xFF,

        PingRequest = 0x28,
        PingResponse = 0x29,

        ButtonVolumePushResponse = 0x22,
        ButtonVolumeRequest = 0x23,

        /// <summary>
        /// Message not supported by this version of the protocol
        /// </summary>
        InvalidResponse = 0x0100,

        PanelConfigurationRequest = 0x2A,
        PanelConfigurationResponse = 0x2B,

        Json = 0x40,
        JsonResponse = 0x41,
        PanelMessage = 0x42,
        GroupMessage = 0x43,
        RawRequest = 0x0101,
        RawJsonResponse = 0x0102,

        Syscon = 0x60,
        /// <summary>
        /// ResetUnitRequest is listed after 0x60 but takes 0x59, just past the boot-loader codes
        /// 0x55 to 0x58.
        /// </summary>
        ResetUnitRequest = 0x59,

        StartBootLoader = 0x55,
        BootLoaderAck = 0x56,

        CodeBlock = 0x57,
        CodeBlockAck = 0x58,
    }
}
