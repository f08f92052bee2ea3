/*
 * Converts floats to int by scaling with 2^23 and truncating; ToDspHex splits that int into four
 * big-endian bytes.
 */
namespace Communication
{
    public static class FloatExtensions
    {
        private const float SHIFT = 8388608f;

        public static byte[] ToDspHex(this float input)
        {
            var inputValues = (int)(input * SHIFT);
            // For example 0.5 scales to 0x400000 and gives {0x00, 0x40, 0x00, 0x00}; negatives
            // come out in two's complement.
            return new byte[]
            {
                (byte)((inputValues >> 24) & 0xFF),
                (byte)((inputValues >> 16) & 0xFF),
                (byte)((inputValues >> 8) & 0xFF),
                (byte)((inputValues >> 0) & 0xFF),
            };
        }

        public static int ToFixed(this float input)
        {
            return (int)(input * SHIFT);
        }
    }
}
