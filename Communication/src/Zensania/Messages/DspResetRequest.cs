/*
 * Sends the DspReset command as a JSON request with an empty payload object, so the JSON holds
 * only cmd.
 */
namespace Communication.Zensania.Messages
{
	public class DspResetRequest : JsonRequest
	{
		public DspResetRequest(Destination d) : base(d)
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
