/*
 * Data object for a source volume payload. Its two hide flags use DefaultValueHandling.Populate,
 * so Json.NET writes them even at default and fills in defaults when they are absent on read.
 */
using Newtonsoft.Json;

namespace Communication.Zensania.Messages
{
	public class DspSourceVolume
	{
		public string Source { get; set; }
		public double Volume { get; set; }
		public byte Mute { get; set; }

		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public byte Hide_src { get; set; }

		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
		public byte Hide_vol { get; set; }
	}
}
