/*
 * Turns a bool into a single byte, 1 for true and 0 for false.
 */
namespace Communication
{
    public static class BoolExtensions
    {
        public static byte ToByte(this bool b)
            => (byte)(b ? 0x01 : 0x00);
    }
}
