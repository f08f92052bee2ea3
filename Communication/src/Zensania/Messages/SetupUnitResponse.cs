/*
 * Carries an address and name as a JSON SetupUnit response. It exposes both values and encodes
 * them as the Address and Name fields alongside cmd.
 */
namespace Communication.Zensania.Messages
{
	public class SetupUnitResponse : JsonResponse
	{
		private int address;
		private string name;

		public SetupUnitResponse(Destination d, int address, string name) : base(d)
		{
			this.address = address;
			this.name = name;
		}

		protected override JsonCommandType CommandType => JsonCommandType.SetupUnit;
		public string Name => this.name;
		public int Address => this.address;

		protected override object GetPayload()
		{
			// Both values are written exactly as received in the constructor, with no conversion.
			return new Payload()
			{
				Address = this.address,
				Name = this.name,
			};
		}

		public class Payload
		{
			public int Address { get; set; }
			public string Name { get; set; }
		}
	}
}
