/*
 * Plain data object whose byte State is serialized as a mic phantom payload.
 */
namespace Communication.Zensania.Messages
{
	public class DspMicPhantom
	{
		public byte State { get; set; }
	}
}
