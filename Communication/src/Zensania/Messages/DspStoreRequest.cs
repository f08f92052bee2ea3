/*
 * Sends the DspStore command as a JSON request with an empty payload object, so only cmd is
 * encoded.
 */
namespace Communication.Zensania.Messages
{
	public class DspStoreRequest : JsonRequest
	{
		public DspStoreRequest(Destination d) : base(d)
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
