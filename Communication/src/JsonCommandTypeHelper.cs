/*
 * Translates between JsonCommandType values and the command strings used on the wire. One static
 * dictionary serves both directions: ToCmdString looks a value up by key, and FromResponseString
 * scans the values for a matching string and falls back to Unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Communication
{
    public static class JsonCommandTypeHelper
    {
        /// <summary>
        /// Each string must stay unique, because FromResponseString uses SingleOrDefault and would
        /// throw InvalidOperationException if two entries shared a value; a command missing here
        /// makes ToCmdString throw.
        /// </summary>
        private static Dictionary<JsonCommandType, string> commandTypeMapping = new Dictionary<JsonCommandType, string>
        {
            {JsonCommandType.SetupUnit, "setup_unit"},
            {JsonCommandType.DspStore, "dsp_store"},
            {JsonCommandType.DspEq, "dsp_eq"},
            {JsonCommandType.DspEqParams, "dsp_eq_params"},
            {JsonCommandType.DspEqParametric, "dsp_par_eq"},
            {JsonCommandType.DspEqParamsParametric, "dsp_par_eq_params"},
            {JsonCommandType.DspMux, "dsp_mux"},
            {JsonCommandType.DspVolume, "dsp_volume"},
            {JsonCommandType.DspReset, "dsp_reset"},
            {JsonCommandType.DspDumpData, "dsp_dump_data"},
            {JsonCommandType.DspDelay, "dsp_delay"},
            {JsonCommandType.DspCompressor, "dsp_compressor"},
            {JsonCommandType.DspFilter, "dsp_filter"},
            {JsonCommandType.DspFilterBlock1, "dsp_filter_0_1"},
            {JsonCommandType.DspFilterBlock2, "dsp_filter_2_3"},
            {JsonCommandType.DspFilterParams, "dsp_filter_params"},
            {JsonCommandType.DspFilterParamsBlock1, "dsp_filter_0_1_params"},
            {JsonCommandType.DspFilterParamsBlock2, "dsp_filter_2_3_params"},
            {JsonCommandType.DspGainBlock1, "dsp_gain_0_1"},
            {JsonCommandType.DspGainBlock2, "dsp_gain_2_3"},
            {JsonCommandType.DspBalance, "dsp_balance"},
            {JsonCommandType.HardwareStatus, "hw_status"},
            {JsonCommandType.DspDynamicBassV2, "dsp_dynamic_bass_v2"},
            {JsonCommandType.DspDynamicBass, "dsp_dynamic_bass"},
            {JsonCommandType.DspCompressorPeak, "dsp_compressor_peak"},
            {JsonCommandType.DspDucking, "dsp_ducking"},
            {JsonCommandType.DspSourceVolume, "dsp_source_volume"},
            {JsonCommandType.DspSourceActive, "source_active"},
            {JsonCommandType.DspMicGain, "mic_gain"},
            {JsonCommandType.DspMicPhantom, "mic_phantom"},
            {JsonCommandType.DspMicButton, "mic_button"},
            {JsonCommandType.DspRestore, "dsp_restore"},
            {JsonCommandType.DspSpeakerSignal, "signal_detect"},
            {JsonCommandType.Unknown, "unknown"}
        };

        public static string ToCmdString(this JsonCommandType cmd)
        {
            // A value without an entry, such as one cast from an unlisted integer, raises a plain
            // Exception naming it.
            if (commandTypeMapping.ContainsKey(cmd))
            {
                return commandTypeMapping[cmd];
            }
            else
            {
                throw new Exception(string.Format("Case missing for {0} - {1}", cmd, cmd.ToString()));
            }
        }

        public static JsonCommandType FromResponseString (string type)
        {
            // Linear scan over all entries; a null or unlisted string finds no match and yields
            // the default pair.
            var m = commandTypeMapping.SingleOrDefault(p => p.Value == type);
            // The default pair holds a null string and no entry has a null value, so any real
            // match differs from it; "dsp_volume" returns DspVolume, "foo" returns Unknown.
            if (!m.Equals(default(KeyValuePair<JsonCommandType, string>)))
            {
                return m.Key;
            }
            return JsonCommandType.Unknown;
        }
    }
}
