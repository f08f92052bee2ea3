/*
 * Encodes a DspRestore JSON response with an empty payload object, so the resulting JSON carries
 * only cmd.
 */
namespace Communication.Zensania.Messages
{
	public class DspRestoreResponse : JsonResponse
	{
		public DspRestoreResponse(Destination d) : base(d)
		{ }

		protected override JsonCommandType CommandType => JsonCommandType.DspRestore;

		protected override object GetPayload()
		{
			return new Payload();
		}

		private class Payload
		{ }
	}
}
