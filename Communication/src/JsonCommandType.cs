namespace Communication
{
    /// <summary>
    /// Values are implicit, and the examples show the ordinal sent as "cmd" (DspReset is 2,
    /// DspEqParamsParametric is 7). Inserting or reordering members shifts every later code, so add
    /// new ones at the end.
    /// </summary>
    public enum JsonCommandType
    {
        // Current generation
        DspStore, // {"cmd": 0, "msg": {"value": true}}

        // 3rd generation
        SetupUnit,

        // Current generation
        DspReset, // {"cmd": 2, "msg": {"value": true}}

        DspVolume, // {"cmd": 3, "msg": {"level": -100}
        DspEq, // {"cmd": 4, "msg": {"left": true, "band": 1, "value": false}}
        DspEqParams, // {"cmd": 5, "msg": {"left": true, "band": 1, "freq": 381, "q": 200, "gain": 200}}

        // 2nd generation
        DspEqParametric,

        // 3rd generation
        DspEqParamsParametric, // {"cmd": 7, "msg": { "band": 1, "freq": 381, "q": 200, "gain": 200, "type" : "Peaking" }}

        // Current generation
        DspMux,

        // Third generation
        Unknown,

        // Undocumented
        DspDumpData,
        DspDelay,
        DspCompressor,
        DspFilter,
        DspFilterBlock1,
        DspFilterBlock2,
        DspFilterParams,
        DspFilterParamsBlock1,
        DspFilterParamsBlock2,
        DspGainBlock1,
        DspGainBlock2,
        HardwareStatus,

        DspBalance,
        DspDynamicBass,
        DspDynamicBassV2,
        DspCompressorPeak,

        DspDucking,

        DspSourceVolume,
        DspSourceActive,

        DspMicGain,
        DspMicPhantom,
        DspMicButton,
        DspRestore,
        DspSpeakerSignal,
    }
}
