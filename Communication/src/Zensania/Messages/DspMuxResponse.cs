/*
 * Carries a mux mode and data value as a JSON response. Unlike DspMux, it accepts any mode text
 * without checking, and it encodes the same two fields.
 */
namespace Communication.Zensania.Messages
{
	public class DspMuxResponse : JsonResponse
	{
		private int data;
		private string mode;

		public DspMuxResponse(Destination d, int data, string mode) : base(d)
		{
			this.data = data;
			this.mode = mode;
		}

		public int Data => this.data;
		public string Mode => this.mode;

		protected override JsonCommandType CommandType => JsonCommandType.DspMux;

		protected override object GetPayload()
		{
			return new Payload()
			{
				Mux_mode = this.mode,
				Mux_data = this.data,
			};
		}

		public class Payload
		{
			public string Mux_mode { get; set; }
			public int Mux_data { get; set; }
		}
	}
}
