/*
 * Sends a volume given in dB as a JSON request. The payload converts it with FromdBToDspFormat and
 * fixes the channel to left and the slew to 2048.
 */
namespace Communication.Zensania.Messages
{
	public class DspVolume : JsonRequest
	{
		private double volume;

		public DspVolume(Destination d, double volume) : base(d)
		{
			this.volume = volume;
		}

		protected override JsonCommandType CommandType => JsonCommandType.DspVolume;

		/// <summary>
		/// Returns the dB value as given, not the converted DSP number.
		/// </summary>
		public double Volume => this.volume;

		protected override object GetPayload()
		{
			return new Payload()
			{
				Channel = "left",
				Volume = DspUtils.FromdBToDspFormat(this.volume),
				Slew = 2048,
			};
		}

		private class Payload
		{
			public string Channel { get; set; }
			public int Volume { get; set; }
			public int Slew { get; set; }
		}
	}
}
