using System;

namespace Communication.Audio
{
    /// <summary>
    /// Class for computing delays based on distance.
    /// </summary>
    public class SoundSpeed
    {
        // Sound speed at 20 degrees in meters.
        private const int approximateSoundSpeedInAir = 343;

        /// <summary>
        /// Convert distance given in meters to time needed to travel that many meters in the air.
        /// </summary>
        public static TimeSpan FromMeters(double meters)
        {
            // Uses a fixed 343 m/s, so 3.43 m gives 10 ms. On .NET Framework, FromSeconds rounds
            // to whole milliseconds, so 1 m (2.915 ms) becomes 3 ms.
            return TimeSpan.FromSeconds(meters / approximateSoundSpeedInAir);
        }

        /// <summary>
        /// Convert a timespan given to a distance travelled.
        /// </summary>
        public static double DistanceTravelled(TimeSpan duration)
        {
            // Inverse of FromMeters: 10 ms gives 3.43 m.
            return duration.TotalSeconds * approximateSoundSpeedInAir;
        }
    }
}
