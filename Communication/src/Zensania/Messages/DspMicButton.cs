/*
 * Plain data object whose Type text is serialized as a mic-button payload.
 */
namespace Communication.Zensania.Messages
{
	public class DspMicButton
	{
		public string Type { get; set; }
	}
}
