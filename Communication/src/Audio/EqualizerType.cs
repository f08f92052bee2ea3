namespace Communication.Audio
{
    /// <summary>
    /// Every value has a case in Equalizer, but only the six from Parametric to Highpass can be
    /// parsed from a string.
    /// </summary>
    public enum EqualizerType
    {
        /// <summary>
        /// Used by Parametric and peaking type filters.
        /// Is formula is identical for the both.
        /// </summary>
        Parametric,

        /// <summary>
        /// Used by Parametric and peaking type filters.
        /// Is formula is identical for the both.
        /// </summary>
        Peaking,

        LowShelf,
        HighShelf,
        Lowpass,
        Highpass,
        Bandpass,
        Bandstop,
        ButterworthLp,
        ButterworthHp,
        BesselLp,
        BesselHp
    }
}
