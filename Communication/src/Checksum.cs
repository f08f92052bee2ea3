/*
 * Returns the two's complement of the byte sum over [offset, end), so the bytes plus the checksum
 * total zero modulo 256; 0x10 and 0x20 give 0xD0.
 */
namespace Communication
{
    public class Checksum
    {
        public static byte Calculate(byte[] input, int offset, int end)
        {
            byte sum = 0;

            for (int i = offset; i < end; i++)
            {
                sum += input[i];
            }

            sum = (byte)(~sum + 1);

            return sum;
        }
    }
}
