/*
 * Binary request with an empty payload, so the message type alone carries the request.
 */
namespace Communication.Zensania.Messages
{
	public class PanelConfigurationRequest : ZensaniaMessage
	{
		public PanelConfigurationRequest(Destination d) : base(d)
		{ }

		protected override ZensaniaMessageType MessageType => ZensaniaMessageType.PanelConfigurationRequest;

		protected override byte[] EncodePayload()
		{
			return new byte[] { };
		}
	}
}
