/*
 * Wraps a DspSourceActive in a JSON request. The wrapped object is serialized directly as the
 * payload, so Source sits beside cmd.
 */
namespace Communication.Zensania.Messages
{
	public class DspSourceActiveZensaniaRequest : JsonRequest
	{
		public DspSourceActiveZensaniaRequest(Destination d, DspSourceActive dspSourceActive) : base(d)
		{
			this.DspSourceActive = dspSourceActive;
		}

		protected override JsonCommandType CommandType
		{
			get
			{
				return JsonCommandType.DspSourceActive;
			}
		}

		public DspSourceActive DspSourceActive { get; }

		protected override object GetPayload()
		{
			return this.DspSourceActive;
		}
	}
}
