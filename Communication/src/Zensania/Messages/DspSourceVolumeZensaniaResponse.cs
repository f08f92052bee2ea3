/*
 * Wraps a DspSourceVolume in a JSON response. The object is serialized directly as the payload,
 * and the base class appends cmd.
 */
namespace Communication.Zensania.Messages
{
	public class DspSourceVolumeZensaniaResponse : JsonResponse
	{
		public DspSourceVolumeZensaniaResponse(Destination d, DspSourceVolume dspSourceVolume) : base(d)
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
