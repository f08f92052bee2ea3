/*
 * Maps a filter-type name to an EqualizerType, ignoring letter case.
 */
namespace Communication.Audio
{
    public static class EqualizerTypeHelper
    {
        public static EqualizerType FromString(string type)
        {
            // A null name throws NullReferenceException here, before any case is tested.
            switch (type.ToLower())
            {
                case "peaking":
                    return EqualizerType.Peaking;
                case "parametric":
                    return EqualizerType.Parametric;
                case "lowshelf":
                    return EqualizerType.LowShelf;
                case "highshelf":
                    return EqualizerType.HighShelf;
                case "lowpass":
                    return EqualizerType.Lowpass;
                case "highpass":
                    return EqualizerType.Highpass;
                // Only six of the twelve types have names here; "bandpass", "bandstop" and the
                // Butterworth and Bessel names all land here and throw NotImplementedException.
                default:
                    throw new System.NotImplementedException();
            }
        }
    }
}
