/*
 * Encodes a DspStore JSON response with an empty payload object, which leaves just the cmd field.
 */
namespace Communication.Zensania.Messages
{
	public class DspStoreResponse : JsonResponse
	{
		public DspStoreResponse(Destination d) : base(d)
		{ }

		protected override JsonCommandType CommandType => JsonCommandType.DspStore;

		protected override object GetPayload()
		{
			return new Payload();
		}

		private class Payload
		{ }
	}
}
