/*
 * Wraps a DspMicGain in a JSON request. The wrapped object is serialized directly, so Level
 * becomes a field next to cmd.
 */
namespace Communication.Zensania.Messages
{
	public class DspMicGainZensaniaRequest : JsonRequest
	{
		public DspMicGainZensaniaRequest(Destination d, DspMicGain dspMicGain) : base(d)
		{
			this.DspMicGain = dspMicGain;
		}

		protected override JsonCommandType CommandType
		{
			get
			{
				return JsonCommandType.DspMicGain;
			}
		}

		public DspMicGain DspMicGain { get; }

		protected override object GetPayload()
		{
			return this.DspMicGain;
		}
	}
}
