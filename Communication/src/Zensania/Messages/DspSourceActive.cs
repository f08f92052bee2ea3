/*
 * Plain data object whose Source text is serialized as an active-source payload.
 */
namespace Communication.Zensania.Messages
{
	public class DspSourceActive
	{
		public string Source { get; set; }
	}
}
