/*
 * Carries a DSP gain level as a JSON response. The block picks the command exactly as DspGain
 * does, and the level is sent back as Level.
 */
namespace Communication.Zensania.Messages
{
	public class DspGainResponse : JsonResponse
	{
		private readonly int level;
		private readonly DspFilterBlock block;
		public DspGainResponse(Destination d, DspFilterBlock block, int level) : base(d)
		{
			this.level = level;
			this.block = block;
		}

		/// <summary>
		/// Returns the level given to the constructor, which is the same value GetPayload encodes.
		/// </summary>
		public int Gain => this.level;

		protected override JsonCommandType CommandType
		{
			get
			{
				// Same mapping as DspGain: Block2 gives Block2, None and Block1 give Block1.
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
			return new Payload
			{
				Level = this.level
			};
		}

		public class Payload
		{
			public int Level { get; set; }
		}
	}
}
