/*
 * Holds one filter band: gain, frequency, Q, and its type as text.
 */
namespace Communication.Audio
{
    public class Band
    {
        public double Gain { get; set; }
        public double Frequency { get; set; }
        public double Q { get; set; }
        public string Type { get; set; }
    }
}
