/*
 * Wraps a DspSourceVolume in a JSON request. The object is the payload, so its source, volume,
 * mute and hide fields sit beside cmd.
 */
namespace Communication.Zensania.Messages
{
	public class DspSourceVolumeZensaniaRequest : JsonRequest
	{
		public DspSourceVolumeZensaniaRequest(Destination d, DspSourceVolume dspSourceVolume) : base(d)
		{
			this.DspSourceVolume = dspSourceVolume;
		}

		protected override JsonCommandType CommandType
		{
			get
			{
				return JsonCommandType.DspSourceVolume;
			}
		}

		public DspSourceVolume DspSourceVolume { get; }

		protected override object GetPayload()
		{
			return this.DspSourceVolume;
		}
	}
}
