/*
 * Turns a gain in decibels, a centre or corner frequency in hertz, a Q and a filter type into one
 * normalized biquad section at a fixed 48 kHz sample rate. ComputeCoefficients first runs
 * CalculateParameters, which picks a cookbook formula by type and writes the six raw coefficients
 * into instance fields. It then passes those fields to ToSigmaCoefficients, which divides them by
 * a0 and negates the feedback terms. Because the raw coefficients live in fields, two calls
 * running at once on one instance can mix their values.
 */
using System;

namespace Communication.Audio
{
    public class Equalizer
    {

        //Parameters for computing coefficients
        private const float SamplingFrequency = 48000F;

        //Computed coefficients
        private double b0, b1, b2, a0, a1, a2;

        //Calculate parameters
        private void CalculateParameters(double gain, double frequency, double q,
            EqualizerType type)
        {
            //Formulas from https://webaudio.github.io/Audio-EQ-Cookbook/audio-eq-cookbook.html and
            //             https://www.w3.org/TR/audio-eq-cookbook/

            const double dbGain = 0;
            // With a slope of 1 the shelf alpha term reduces to sin(w0)/2·√2, that is sin(w0)/√2,
            // since (a + 1/a)·(1/1 − 1) is zero.
            const double shelfSlope = 1;
            // Bandwidth in octaves for the Bandpass and Bandstop alpha; those two cases use it in
            // place of q.
            const double bandwidth = 1;
            // With dbGain fixed at 0, a = 10^(0/40) = 1, so the requested gain reaches the
            // coefficients only through linearGain below.
            var a = Math.Pow(10, dbGain / 40);

            // Angular frequency in radians per sample: 1000 Hz gives 2π·1000/48000 ≈ 0.1309.
            // Frequencies of 24000 Hz or more give π or more, at or past the Nyquist point.
            var w0 = 2 * Math.PI * frequency / SamplingFrequency;
            double alpha;
            // Converts decibels to amplitude: 6 dB gives about 1.995, 0 dB gives 1 and −6 dB about
            // 0.501. Every case multiplies only the b terms by it, which scales the whole
            // response.
            var linearGain = Math.Pow(10, gain / 20);

            // Each of the twelve EqualizerType members has a case. A value cast from any other
            // integer matches none and leaves the fields from the previous call, or all zeros on a
            // new instance, which makes every normalized coefficient NaN.
            switch (type)
            {
                case EqualizerType.Parametric:
                case EqualizerType.Peaking:
                    // Parametric and Peaking share this formula. A q of zero divides by zero and
                    // gives an infinite alpha, so the normalized result is not finite.
                    alpha = Math.Sin(w0) / (2 * q);
                    a0 = 1 + alpha / a;
                    a1 = -2 * Math.Cos(w0);
                    a2 = 1 - alpha / a;
                    b0 = (1 + alpha * a) * linearGain;
                    b1 = -(2 * Math.Cos(w0)) * linearGain;
                    b2 = (1 - alpha * a) * linearGain;
                    break;
                case EqualizerType.LowShelf:
                    alpha = Math.Sin(w0) / 2 * Math.Sqrt((a + 1 / a) * (1 / shelfSlope - 1) + 2);
                    a0 = a + 1 + (a - 1) * Math.Cos(w0) + 2 * Math.Sqrt(a) * alpha;
                    a1 = -2 * (a - 1 + (a + 1) * Math.Cos(w0));
                    a2 = a + 1 + (a - 1) * Math.Cos(w0) - 2 * Math.Sqrt(a) * alpha;
                    b0 = a * (a + 1 - (a - 1) * Math.Cos(w0) + 2 * Math.Sqrt(a) * alpha) * linearGain;
                    b1 = 2 * a * (a - 1 - (a + 1) * Math.Cos(w0)) * linearGain;
                    b2 = a * (a + 1 - (a - 1) * Math.Cos(w0) - 2 * Math.Sqrt(a) * alpha) * linearGain;
                    break;
                case EqualizerType.HighShelf:
                    alpha = Math.Sin(w0) / 2 * Math.Sqrt((a + 1 / a) * (1 / shelfSlope - 1) + 2);
                    a0 = a + 1 - (a - 1) * Math.Cos(w0) + 2 * Math.Sqrt(a) * alpha;
                    a1 = 2 * (a - 1 - (a + 1) * Math.Cos(w0));
                    a2 = a + 1 - (a - 1) * Math.Cos(w0) - 2 * Math.Sqrt(a) * alpha;
                    b0 = a * (a + 1 + (a - 1) * Math.Cos(w0) + 2 * Math.Sqrt(a) * alpha) * linearGain;
                    b1 = -2 * a * (a - 1 + (a + 1) * Math.Cos(w0)) * linearGain;
                    b2 = a * (a + 1 + (a - 1) * Math.Cos(w0) - 2 * Math.Sqrt(a) * alpha) * linearGain;
                    break;
                case EqualizerType.Lowpass:
                    alpha = Math.Sin(w0) / (2 * q);
                    a0 = 1 + alpha;
                    a1 = -2 * Math.Cos(w0);
                    a2 = 1 - alpha;
                    b0 = (1 - Math.Cos(w0)) * (linearGain / 2);
                    b1 = (1 - Math.Cos(w0)) * linearGain;
                    b2 = (1 - Math.Cos(w0)) * (linearGain / 2);
                    break;
                case EqualizerType.Highpass:
                    alpha = Math.Sin(w0) / (2 * q);
                    a0 = 1 + alpha;
                    a1 = -2 * Math.Cos(w0);
                    a2 = 1 - alpha;
                    b0 = (1 + Math.Cos(w0)) * (linearGain / 2);
                    b1 = -(1 + Math.Cos(w0)) * linearGain;
                    b2 = (1 + Math.Cos(w0)) * (linearGain / 2);
                    break;
                case EqualizerType.Bandpass:
                    // Ignores q. At 1000 Hz, w0/sin(w0) ≈ 1.0029, so alpha ≈ 0.1305·sinh(0.3476) ≈
                    // 0.046. At 0 Hz the ratio is 0/0 and the result is NaN.
                    alpha = Math.Sin(w0) * Math.Sinh(Math.Log(2) / 2 * bandwidth * w0 / Math.Sin(w0));
                    a0 = 1 + alpha;
                    a1 = -2 * Math.Cos(w0);
                    a2 = 1 - alpha;
                    // The Bandpass numerator is ±alpha with no middle term, so the gain at 0 Hz,
                    // (b0+b1+b2)/(a0+a1+a2), is zero.
                    b0 = alpha * linearGain;
                    b1 = 0;
                    b2 = -alpha * linearGain;
                    break;
                case EqualizerType.Bandstop:
                    alpha = Math.Sin(w0) * Math.Sinh(Math.Log(2) / 2 * bandwidth * w0 / Math.Sin(w0));
                    a0 = 1 + alpha;
                    a1 = -2 * Math.Cos(w0);
                    a2 = 1 - alpha;
                    // The Bandstop numerator 1, −2cos(w0), 1 places its zeros exactly at w0, so
                    // the centre frequency is removed.
                    b0 = (1) * linearGain;
                    b1 = -2 * Math.Cos(w0) * linearGain;
                    b2 = (1) * linearGain;
                    break;
                case EqualizerType.ButterworthLp:
                    // Ignores q: alpha = sin(w0)/√2, the same as q = 1/√2.
                    alpha = Math.Sin(w0) / (2 * (1 / Math.Sqrt(2)));
                    a0 = 1 + alpha;
                    a1 = -2 * Math.Cos(w0);
                    a2 = 1 - alpha;
                    b0 = ((1 - Math.Cos(w0)) * linearGain) / 2;
                    b1 = (1 - Math.Cos(w0)) * linearGain;
                    b2 = ((1 - Math.Cos(w0)) * linearGain) / 2;
                    break;
                case EqualizerType.ButterworthHp:
                    alpha = Math.Sin(w0) / (2 * (1 / Math.Sqrt(2)));
                    a0 = 1 + alpha;
                    a1 = -2 * Math.Cos(w0);
                    a2 = 1 - alpha;
                    b0 = ((1 + Math.Cos(w0)) * linearGain) / 2;
                    b1 = -(1 + Math.Cos(w0)) * linearGain;
                    b2 = ((1 + Math.Cos(w0)) * linearGain) / 2;
                    break;
                case EqualizerType.BesselLp:
                    // Ignores q: alpha = sin(w0)·√3/2, the same as q = 1/√3.
                    alpha = Math.Sin(w0) / (2 * (1 / Math.Sqrt(3)));
                    a0 = 1 + alpha;
                    a1 = -2 * Math.Cos(w0);
                    a2 = 1 - alpha;
                    b0 = ((1 - Math.Cos(w0)) * linearGain) / 2;
                    b1 = (1 - Math.Cos(w0)) * linearGain;
                    b2 = ((1 - Math.Cos(w0)) * linearGain) / 2;
                    break;
                case EqualizerType.BesselHp:
                    alpha = Math.Sin(w0) / (2 * (1 / Math.Sqrt(3)));
                    a0 = 1 + alpha;
                    a1 = -2 * Math.Cos(w0);
                    a2 = 1 - alpha;
                    b0 = ((1 + Math.Cos(w0)) * linearGain) / 2;
                    b1 = -(1 + Math.Cos(w0)) * linearGain;
                    b2 = ((1 + Math.Cos(w0)) * linearGain) / 2;
                    break;
            }
        }

        //Convert to sigma studio1 format
        private EqualizerCoefficients ToSigmaCoefficients(double a0, double a1, double a2, double b0, double b1, double b2)
        {
            // Divides every term by a0 so that the leading feedback coefficient becomes 1, and
            // negates a1 and a2. For a lowpass at 1000 Hz, q 0.7071 and 0 dB, the raw a0 ≈ 1.0923,
            // a1 ≈ −1.9829, a2 ≈ 0.9077, b0 = b2 ≈ 0.00428 and b1 ≈ 0.00856 become B0 = B2 ≈
            // 0.00392, B1 ≈ 0.00784, A1 ≈ 1.8153 and A2 ≈ −0.8310.
            return new EqualizerCoefficients
            {
                B0 = b0 / a0,
                B1 = b1 / a0,
                B2 = b2 / a0,
                A1 = -1 * a1 / a0,
                A2 = -1 * a2 / a0
            };
        }

        public EqualizerCoefficients ComputeCoefficients(double gain, double frequency, double q, 
            EqualizerType type)
        {
            // This must run first, because ToSigmaCoefficients reads the fields it writes.
            CalculateParameters(gain, frequency, q, type);
            return ToSigmaCoefficients(a0, a1, a2, b0, b1, b2);
        }
    }
}
