/*
 * Plain data object whose double Level is serialized as a mic-gain payload.
 */
namespace Communication.Zensania.Messages
{
	public class DspMicGain
	{
		public double Level { get; set; }
	}
}
