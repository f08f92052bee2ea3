/*
 * Computes one second-order filter section for shelves, a peak, and Butterworth low- and high-pass
 * at a given sample rate; each factory works out six raw coefficients and the private constructor
 * divides five of them by a0, so a0 becomes one and is not kept.
 */
using System;

namespace Communication.Audio
{
    /// <summary>
    /// One biquad section from the Audio EQ Cookbook, normalised by the cookbook's a0: b0 to b2
    /// are the feed-forward terms, and a1 and a2 the feedback terms.
    /// </summary>
    public class BiQuadFilter
    {
        public double b0;
        public double b1;
        public double b2;
        public double a1;
        public double a2;

        private BiQuadFilter(double b0, double b1, double b2, double a0, double a1, double a2)
        {
            this.b0 = b0 / a0;
            this.b1 = b1 / a0;
            this.b2 = b2 / a0;
            this.a1 = a1 / a0;
            this.a2 = a2 / a0;
        }

        public static BiQuadFilter LowShelf(float sampleRate, double frequency, double shelfSlope, double dbGain)
        {
            // Frequency in radians per sample: 1000 Hz at a 48000 Hz rate gives 2π/48 ≈ 0.131.
            var w0 = 2 * Math.PI * frequency / sampleRate;
            var cos = Math.Cos(w0);
            // Linear amplitude as 10^(dB/40): +6 dB gives about 1.41, and 0 dB gives 1, where
            // numerator and denominator come out equal and the section changes nothing.
            var a = Math.Pow(10, dbGain / 40);
            // The radicand is 2 at slope 1 and grows for smaller slopes; above 1 it can go
            // negative, and Math.Sqrt then yields NaN.
            var alpha = Math.Sin(w0) / 2 * Math.Sqrt((a + 1 / a) * (1 / shelfSlope - 1) + 2);
            var k = 2 * Math.Sqrt(a) * alpha;
            return new BiQuadFilter(
                a * ((a + 1) - (a - 1) * cos + k),
                2 * a * ((a - 1) - (a + 1) * cos),
                a * ((a + 1) - (a - 1) * cos - k),
                (a + 1) + (a - 1) * cos + k,
                -2 * ((a - 1) + (a + 1) * cos),
                (a + 1) + (a - 1) * cos - k);
        }

        public static BiQuadFilter HighShelf(float sampleRate, double frequency, double shelfSlope, double dbGain)
        {
            var w0 = 2 * Math.PI * frequency / sampleRate;
            var cos = Math.Cos(w0);
            var a = Math.Pow(10, dbGain / 40);
            var alpha = Math.Sin(w0) / 2 * Math.Sqrt((a + 1 / a) * (1 / shelfSlope - 1) + 2);
            var k = 2 * Math.Sqrt(a) * alpha;
            // The LowShelf terms with the cosine signs reversed, which puts the gain above
            // frequency instead of below.
            return new BiQuadFilter(
                a * ((a + 1) + (a - 1) * cos + k),
                -2 * a * ((a - 1) + (a + 1) * cos),
                a * ((a + 1) + (a - 1) * cos - k),
                (a + 1) - (a - 1) * cos + k,
                2 * ((a - 1) - (a + 1) * cos),
                (a + 1) - (a - 1) * cos - k);
        }

        public static BiQuadFilter PeakingEQ(float sampleRate, double frequency, double q, double dbGain)
        {
            var w0 = 2 * Math.PI * frequency / sampleRate;
            var cos = Math.Cos(w0);
            var a = Math.Pow(10, dbGain / 40);
            var alpha = Math.Sin(w0) / (2 * q);
            return new BiQuadFilter(1 + alpha * a, -2 * cos, 1 - alpha * a, 1 + alpha / a, -2 * cos, 1 - alpha / a);
        }

        public static BiQuadFilter ButterworthLowPass(float sampleRate, double frequency)
        {
            var w0 = 2 * Math.PI * frequency / sampleRate;
            var cos = Math.Cos(w0);
            // Q is fixed at 1/√2 for a Butterworth response, so alpha is sin(w0)/√2, about 0.0923
            // at 1000 Hz and 48000 Hz.
            var alpha = Math.Sin(w0) / (2 * (1 / Math.Sqrt(2)));
            // The b terms sum to 2(1−cos) and the a terms to 2−2cos, so the gain at 0 Hz is
            // exactly 1.
            return new BiQuadFilter((1 - cos) / 2, 1 - cos, (1 - cos) / 2, 1 + alpha, -2 * cos, 1 - alpha);
        }

        public static BiQuadFilter ButterworthHighPass(float sampleRate, double frequency)
        {
            var w0 = 2 * Math.PI * frequency / sampleRate;
            var cos = Math.Cos(w0);
            var alpha = Math.Sin(w0) / (2 * (1 / Math.Sqrt(2)));
            // At half the sample rate b0−b1+b2 and the matching a sum both come to 2(1+cos), so
            // that frequency passes at gain 1.
            return new BiQuadFilter((1 + cos) / 2, -(1 + cos), (1 + cos) / 2, 1 + alpha, -2 * cos, 1 - alpha);
        }
    }
}
