/*
 * Holds a DSP filter's frequency, phase and type text, and encodes them as a JSON response through
 * JsonResponse. Which command goes out depends on the filter block.
 */
using System;

namespace Communication.Zensania.Messages
{
	public class DspFilterParamsResponse : JsonResponse
	{
		private double freq;
		private int phase;
		private string type;
		private DspFilterBlock block;

		public DspFilterParamsResponse(Destination d, DspFilterBlock block, double freq, string type, int phase)
			: base(d)
		{
			this.freq = freq;
			this.type = type;
			this.phase = phase;
			this.block = block;
		}

		public double Frequency => this.freq;
		public int Phase => this.phase;
		public string FilterType => this.type;

		protected override JsonCommandType CommandType
		{
			get
			{
				// None maps to the command without a block number. Any enum value without a case
				// here throws NotSupportedException, so a new block needs its own case.
				switch (block)
				{
					case DspFilterBlock.None:
						return JsonCommandType.DspFilterParams;
					case DspFilterBlock.Block1:
						return JsonCommandType.DspFilterParamsBlock1;
					case DspFilterBlock.Block2:
						return JsonCommandType.DspFilterParamsBlock2;
					default:
						throw new NotSupportedException();
				}
			}
		}

		protected override object GetPayload()
		{
			// The double frequency is truncated toward zero for Hz, so 99.9 is sent as 99.
			return new Payload()
			{
				Hz = (int)this.freq,
				Phase = this.phase,
				Type = this.type,
			};
		}

		public class Payload
		{
			public int Hz { get; set; }
			public int Phase { get; set; }
			public String Type { get; set; }
		}
	}
}
