using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Communication
{
    public class Importer
    {
        public IEnumerable<EqualizerBand> Import(string content)
        {
            Regex r = new Regex(@"Filter\s+\d:\s(ON|OFF)\s+[A-Z]+\s+Fc+\s+([\d,]+)\sHz\s+Gain+\s+([-\d,]+)\sdB\s+Q\s+([\d,]+)");

            var matches = r.Matches(content);

            return matches.OfType<Match>().Select(m =>
            {
                var groups = m.Groups;
                return new EqualizerBand
                {
                    Frequency = double.Parse(groups[2].Value),
                    Gain = double.Parse(groups[3].Value),
                    QValue = double.Parse(groups[4].Value)
                };
            }).ToList();
        }
    }
}
