/*
 * Takes a volume in DSP format, keeps it as whole decibels, and re-encodes it as a left-channel
 * payload with slew 2048.
 */
using System;

namespace Communication.Zensania.Messages
{
	public class DspVolumeResponse : JsonResponse
	{
		private int volume;
		public DspVolumeResponse(Destination d, double dspVolume) : base(d)
		{
			// For example, 8388608 gives 0 dB. Because rounding happens before storage, GetPayload
			// re-encodes the rounded dB and the fraction is lost.
			this.volume = (int)Math.Round(DspUtils.FromDspToDbFormat(dspVolume));
		}

		protected override JsonCommandType CommandType => JsonCommandType.DspVolume;

		public int Volume => this.volume;

		protected override object GetPayload()
		{
			return new Payload()
			{
				Channel = "left",
				Volume = DspUtils.FromdBToDspFormat(this.volume),
				Slew = 2048,
			};
		}

		public class Payload
		{
			public string Channel { get; set; }
			public int Volume { get; set; }
			public int Slew { get; set; }
		}
	}
}
