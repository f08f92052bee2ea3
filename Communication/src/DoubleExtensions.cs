/*
 * Scales a double by 2^23 and truncates toward zero to an int, so 0.5 becomes 4194304.
 */
namespace Communication
{
    public static class DoubleExtensions
    {
        private const double SHIFT = 8388608;

        public static int ToFixed(this double input)
        {
            return (int)(input * SHIFT);
        }
    }
}
