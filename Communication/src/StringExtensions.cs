/*
 * Encodes strings as ASCII bytes, optionally zero-terminated or prefixed with a one-byte length,
 * and pads byte arrays with zeros.
 */
using System.Linq;
using System.Text;

namespace Communication
{
    public static class StringExtensions
    {
        public static byte[] Bytes(this string s)
            => Encoding.ASCII.GetBytes(s);

        public static byte[] NullTermBytes(this string s)
            => Bytes(s).Concat(new byte[] { 0x00 }).ToArray();

        public static byte[] ZensaniaEncoded(this string s)
        {
            // The length wraps above 255 characters, so a 300-character string gets prefix 44.
            byte length = (byte)s.Length;
            byte[] bytes = Bytes(s);
            return new byte[] { length }.Concat(bytes).ToArray();
        }

        public static byte[] PadTo(this byte[] bytes, int len)
        {
            // If bytes is longer than len, pads is negative and the array creation throws.
            int pads = len - bytes.Length;

            return bytes.Concat(new byte[pads]).ToArray();
        }
    }
}
