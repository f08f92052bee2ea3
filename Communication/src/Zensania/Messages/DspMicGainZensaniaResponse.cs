/*
 * Wraps a DspMicGain in a JSON response. The object is serialized as the payload, and the base
 * class appends cmd.
 */
namespace Communication.Zensania.Messages
{
	public class DspMicGainZensaniaResponse : JsonResponse
	{
		public DspMicGainZensaniaResponse(Destination d, DspMicGain dspMicGain) : base(d)
		{
			this.DspMicGain = dspMicGain;
		}

		public DspMicGain DspMicGain { get; }

		protected override JsonCommandType CommandType
		{
			get
			{
				return JsonCommandType.DspMicGain;
			}
		}

		protected override object GetPayload()
		{
			return this.DspMicGain;
		}
	}
}
