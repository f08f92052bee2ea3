/*
 * Covers Communication's helpers that work without the bus. It checks biquad coefficients from
 * Equalizer, parsing of filter text by Importer, the layout of ExceptionFormatter's chain, and a
 * line-based SendCommandAsync over a serial port. Coefficient tests compare B0, B1, B2, A1 and A2
 * against worked values to nine decimal places.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Communication;
using Communication.Audio;

using Xunit;

namespace Tests
{
    /// <summary>
    /// What Communication offers any caller beside the bus.
    /// </summary>
    public class LibraryTests
    {
        private static void AssertClose(double[] expected, EqualizerCoefficients c)
        {
            // Pairs the expected values, in B0, B1, B2, A1, A2 order, with the coefficients. Zip
            // stops at the shorter sequence, so an expected array of fewer than five values checks
            // only a prefix.
            Assert.All(expected.Zip(new[] { c.B0, c.B1, c.B2, c.A1, c.A2 }), p => Assert.Equal(p.First, p.Second, 9));
        }

        [Fact]
        public void PeakingBandCoefficients()
        {
            // 1 kHz, Q 1, +6 dB at 48 kHz: alpha = sin(w0)/2, and the gain scales the b terms.
            var c = new Equalizer().ComputeCoefficients(6, 1000, 1, EqualizerType.Peaking);

            AssertClose(new[] { 1.9952623149688795, -3.7139981221397553, 1.750783750561581, 1.8614084445321082, -0.8774704646235392 }, c);
        }

        [Fact]
        public void LowPassBandCoefficientsKeepTheGainAtDc()
        {
            // 1 kHz, Q 0.7071, +6 dB at 48 kHz: b0 = b2 = (1 - cos w0) g / 2 and b1 = (1 - cos w0) g.
            var c = new Equalizer().ComputeCoefficients(6, 1000, 0.7071, EqualizerType.Lowpass);

            AssertClose(new[] { 0.00781369361468776, 0.01562738722937552, 0.00781369361468776, 1.8153396116625289, -0.8310041056111547 }, c);
            // A1 and A2 enter the DC gain as 1 - A1 - A2. Here the b terms sum to about 0.03125
            // and the denominator is about 0.01566, giving about 1.995, which is 10^(6/20) for +6
            // dB.
            Assert.Equal(Math.Pow(10, 6 / 20.0), (c.B0 + c.B1 + c.B2) / (1 - c.A1 - c.A2), 9);
        }

        [Theory]
        [InlineData(EqualizerType.Bandpass, 10000, 0.31997188865063836, 0.0, -0.31997188865063836, 0.35200845284462484, -0.36005622269872334)]
        [InlineData(EqualizerType.Bandstop, 10000, 0.6800281113493617, -0.35200845284462484, 0.6800281113493617, 0.35200845284462484, -0.36005622269872334)]
        [InlineData(EqualizerType.ButterworthLp, 1000, 0.003916126660547383, 0.007832253321094766, 0.003916126660547383, 1.815341082704568, -0.8310055893467576)]
        public void FixedShapeBandCoefficients(EqualizerType type, double frequency, params double[] expected)
        {
            // 0 dB at 48 kHz: one octave for the band filters, Q 1/√2 for Butterworth; q is ignored.
            AssertClose(expected, new Equalizer().ComputeCoefficients(0, frequency, 5, type));
        }

        [Theory]
        [InlineData("da-DK")]
        [InlineData("en-US")]
        public void ImporterReadsOneBandPerFilterLineWithDecimalCommasInAnyCulture(string name)
        {
            var culture = CultureInfo.CurrentCulture;
            // The current culture is switched so both a comma-decimal and a dot-decimal culture
            // must read "-3,5" as -3.5. The finally restores it even when an assertion fails.
            CultureInfo.CurrentCulture = new CultureInfo(name);
            try
            {
                var text = "Filter Settings file\nFilter 1: ON PK Fc 1000 Hz Gain -3,5 dB Q 1,41\nFilter 2: ON LS Fc 120 Hz Gain 4,0 dB Q 0,71\n";

                var bands = new Importer().Import(text).Select(b => (b.Frequency, b.Gain, b.QValue));
                Assert.Equal(new[] { (1000.0, -3.5, 1.41), (120.0, 4.0, 0.71) }, bands);
                // A file with no Filter lines yields no bands.
                Assert.Empty(new Importer().Import("Filter Settings file\nNo filters\n"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ExceptionChainIsNumberedWithTypes()
        {
            var chain = ExceptionFormatter.FormatChain(new InvalidOperationException("outer failed", new ArgumentException("inner failed")));

            var nl = Environment.NewLine;
            // The first message has no number prefix, and the second starts with "2)" after a
            // blank line. Each is followed by a row of 50 asterisks and the full type name.
            Assert.StartsWith("outer failed" + nl + new string('*', 50) + nl + "Type: System.InvalidOperationException", chain);
            Assert.Contains(nl + nl + "2)inner failed" + nl + new string('*', 50) + nl + "Type: System.ArgumentException", chain);
        }

        [Fact]
        public async Task SendCommandWritesALineAndReadsTheAnswerLine()
        {
            // The pair links the two paths so that what one port writes, the other reads.
            using var pty = TestProcess.PtyPair("/tmp/ext-a", "/tmp/ext-b");
            using var port = new SerialPort("/tmp/ext-a") { NewLine = "\r\n" };
            using var unit = new SerialPort("/tmp/ext-b");
            port.Open();
            unit.Open();

            var answer = port.SendCommandAsync("VERSION?");
            var received = new StringBuilder();
            // Reads one byte at a time up to the line feed, so the whole command is captured
            // before the reply is written.
            while (!received.ToString().EndsWith("\n"))
                received.Append((char)unit.BaseStream.ReadByte());
            unit.Write("2.1\r\n");

            Assert.Equal("VERSION?\r\n", received.ToString());
            // The reply's trailing \r\n is not part of the returned answer, and WaitAsync caps the
            // wait at ten seconds.
            Assert.Equal("2.1", await answer.WaitAsync(TimeSpan.FromSeconds(10)));
        }
    }
}
