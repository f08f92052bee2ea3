/*
 * Wraps a DspMicButton in a JSON response. The object is serialized as the payload itself, with
 * cmd added by the base class.
 */
namespace Communication.Zensania.Messages
{
	public class DspMicButtonZensaniaResponse : JsonResponse
	{
		public DspMicButtonZensaniaResponse(Destination d, DspMicButton dspMicButton) : base(d)
		{
			this.DspMicButton = dspMicButton;
		}

		protected override JsonCommandType CommandType
		{
			get
			{
				return JsonCommandType.DspMicButton;
			}
		}

		public DspMicButton DspMicButton { get; }

		protected override object GetPayload()
		{
			return this.DspMicButton;
		}
	}
}
