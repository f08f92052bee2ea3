/*
 * Wraps a DspMicPhantom in a JSON response. The object is serialized directly, and the base class
 * adds cmd.
 */
namespace Communication.Zensania.Messages
{
	public class DspMicPhantomZensaniaResponse : JsonResponse
	{
		public DspMicPhantomZensaniaResponse(Destination d, DspMicPhantom dspMicPhantom) : base(d)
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
