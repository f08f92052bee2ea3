/*
 * Sends the DspSpeakerSignal command as a JSON request whose empty payload leaves only cmd in the
 * JSON.
 */
namespace Communication.Zensania.Messages
{
	public class DspSpeakerSignal : JsonRequest
	{
		public DspSpeakerSignal(Destination d) : base(d)
		{ }

		protected override JsonCommandType CommandType => JsonCommandType.DspSpeakerSignal;

		protected override object GetPayload()
		{
			return new Payload();
		}

		private class Payload
		{ }
	}
}
