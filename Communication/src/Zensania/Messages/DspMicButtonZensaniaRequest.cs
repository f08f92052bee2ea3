/*
 * Wraps a DspMicButton in a JSON request. The wrapped object itself is the payload, so its
 * properties become JSON fields beside cmd.
 */
namespace Communication.Zensania.Messages
{
	public class DspMicButtonZensaniaRequest : JsonRequest
	{
		public DspMicButtonZensaniaRequest(Destination d, DspMicButton dspMicButton) : base(d)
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
