/*
 * Decodes ASCII byte arrays into strings, in length-prefixed and zero-terminated forms, and wraps
 * one byte as a sequence for concatenation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Communication
{
    public static class ByteExtensions
    {
        public static string DecodeZensaniaString(this byte[] s)
        {
            // The first byte gives the character count, so {3,'a','b','c'} decodes to "abc"; this
            // reverses ZensaniaEncoded.
            var length = s[0];
            return s.SubArray(1, length).ToAscii();
        }

        public static string ToAscii(this byte[] s)
            => Encoding.ASCII.GetString(s);

        public static string ToAsciiNullTerminated(this byte[] s)
            => new string(Encoding.ASCII.GetString(s).TakeWhile(c => c > '\0').ToArray());

        public static IEnumerable<byte> AsEnumerable(this byte s)
            => new[] { s };
    }
}
