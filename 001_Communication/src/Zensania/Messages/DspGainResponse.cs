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
		/// Gain returns the level exactly as received.
		/// </summary>
		public int Gain => this.level;

		protected override JsonCommandType CommandType
		{
			get
			{
				// Same mapping as DspGain: None gives Block1, any other block gives Block2.
				if (this.block == DspFilterBlock.None)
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
