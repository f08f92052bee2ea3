/*
 * Panel message with no extra bytes, so it encodes to the ReadPanelRequest subtype byte alone.
 */
namespace Communication.Zensania.Messages
{
	public class ReadPanelRequest : PanelMessage
	{
		public ReadPanelRequest(Destination d) : base(d)
		{ }

		protected override PanelMessageType SubType => PanelMessageType.ReadPanelRequest;

		protected override byte[] GetPayload()
		{
			return new byte[] { };
		}
	}
}
