/*
 * Sends the HardwareStatus command as a JSON request whose empty payload leaves only cmd in the
 * JSON.
 */
namespace Communication.Zensania.Messages
{
	public class HardwareStatus : JsonRequest
	{
		public HardwareStatus(Destination d) : base(d)
		{}

		protected override JsonCommandType CommandType => JsonCommandType.HardwareStatus;

		protected override object GetPayload()
		{
			return new Payload();
		}

		private class Payload
		{}
	}
}
