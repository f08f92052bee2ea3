/*
 * Plain data holder for one equalizer band, filled by Importer from parsed text.
 */
namespace Communication
{
    public class EqualizerBand
    {
        public double Frequency { get; set; }
        public double Gain { get; set; }
        public double QValue { get; set; }
    }
}
