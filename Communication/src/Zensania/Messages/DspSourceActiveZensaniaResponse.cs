/*
 * Wraps a DspSourceActive in a JSON response. The object is serialized as the payload itself, and
 * the base class appends cmd.
 */
namespace Communication.Zensania.Messages
{
	public class DspSourceActiveZensaniaResponse : JsonResponse
	{
		public DspSourceActiveZensaniaResponse(Destination d, DspSourceActive dspSourceActive) : base(d)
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
