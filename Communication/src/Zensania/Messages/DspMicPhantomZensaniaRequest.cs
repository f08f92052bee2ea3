/*
 * Wraps a DspMicPhantom in a JSON request. The wrapped object is the payload itself, so State
 * becomes a JSON field next to cmd.
 */
namespace Communication.Zensania.Messages
{
	public class DspMicPhantomZensaniaRequest : JsonRequest
	{
		public DspMicPhantomZensaniaRequest(Destination d, DspMicPhantom dspMicPhantom) : base(d)
		{
			this.DspMicPhantom = dspMicPhantom;
		}

		protected override JsonCommandType CommandType
		{
			get
			{
				return JsonCommandType.DspMicPhantom;
			}
		}

		public DspMicPhantom DspMicPhantom { get; }

		protected override object GetPayload()
		{
			return this.DspMicPhantom;
		}
	}
}
