/*
 * Parses equalizer filter lines from text into EqualizerBand objects, one per regex match in order
 * of appearance.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Communication
{
    public class Importer
    {
        public IEnumerable<EqualizerBand> Import(string content)
        {
            // Groups 2, 3 and 4 capture frequency, gain and Q; text with no matching line yields
            // an empty list.
            Regex r = new Regex(@"Filter\s+\d:\s(ON|OFF)\s+[A-Z]+\s+Fc+\s+([\d,]+)\sHz\s+Gain+\s+([-\d,]+)\sdB\s+Q\s+([\d,]+)");

            var matches = r.Matches(content);
            // The numbers have a decimal comma whatever the machine's culture.
            var format = new NumberFormatInfo { NumberDecimalSeparator = "," };

            // ToList runs the parsing at once, so a malformed number throws here rather than
            // during later enumeration; "Gain -3,5" gives -3.5.
            return matches.OfType<Match>().Select(m =>
            {
                var groups = m.Groups;
                return new EqualizerBand
                {
                    Frequency = double.Parse(groups[2].Value, NumberStyles.Float, format),
                    Gain = double.Parse(groups[3].Value, NumberStyles.Float, format),
                    QValue = double.Parse(groups[4].Value, NumberStyles.Float, format)
                };
            }).ToList();
        }
    }
}
