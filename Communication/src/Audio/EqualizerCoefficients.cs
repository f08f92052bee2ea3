/*
 * Holds one biquad section's results: B0 to B2, plus A1 and A2, which Equalizer fills sign-flipped
 * and divided by a0.
 */
namespace Communication.Audio
{
    public class EqualizerCoefficients
    {
        public double B0 { get; set; }

        public double B1 { get; set; }

        public double B2 { get; set; }

        public double A1 { get; set; }

        public double A2 { get; set; }
    }
}
