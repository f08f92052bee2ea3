/*
 * Builds a JSON request that carries an integer gain for a DSP block. The block only picks the
 * command, and only the gain appears in the payload fields.
 */
namespace Communication.Zensania.Messages
{
	public class DspGain : JsonRequest
	{
		private readonly int gain;
		private readonly DspFilterBlock block;

		public DspGain(Destination d, DspFilterBlock block, int gain)
			: base(d)
		{
			this.gain = gain;
			this.block = block;
		}

		protected override JsonCommandType CommandType
		{
			get
			{
				// Block2 selects the Block2 command, and None and Block1 select Block1.
				if (this.block != DspFilterBlock.Block2)
				{
					return JsonCommandType.DspGainBlock1;
				}
				else
				{
					return JsonCommandType.DspGainBlock2;
				}
			}
		}

		protected override object GetPayload()
		{
			// The gain is sent unchanged as Level, and the block never reaches the payload.
			return new Payload
			{
				Level = this.gain
			};
		}

		private class Payload
		{
			public int Level { get; set; }
		}
	}
}
