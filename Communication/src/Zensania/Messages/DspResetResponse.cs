/*
 * Encodes a DspReset JSON response whose empty payload leaves only the cmd field in the JSON.
 */
namespace Communication.Zensania.Messages
{
	public class DspResetResponse : JsonResponse
	{
		public DspResetResponse(Destination d) : base(d)
		{ }

		protected override JsonCommandType CommandType => JsonCommandType.DspReset;

		protected override object GetPayload()
		{
			return new Payload();
		}

		private class Payload
		{ }
	}
}
