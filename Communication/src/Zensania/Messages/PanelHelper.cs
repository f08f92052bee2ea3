/*
 * Decodes panel button bytes. Bytes 0 to 4 are fixed button types, and higher bytes are function
 * buttons whose number comes from an offset of 128.
 */
namespace Communication.Zensania.Messages
{
	public class PanelHelper
	{
		public static int? GetFunctionNumber(byte b)
		{
			// Bytes below 5 give null. Others subtract 128, so 130 gives 2.
			return b >= 5
				? (int?)(b - 128)
				: null;
		}

		public static PanelButtonType FromButtonByte(byte b)
		{
			// Any byte of 5 or more falls to Function, the same threshold GetFunctionNumber uses.
			switch (b)
			{
				case 0:
					return PanelButtonType.Disabled;
				case 1:
					return PanelButtonType.VolumeUp;
				case 2:
					return PanelButtonType.VolumeDown;
				case 3:
					return PanelButtonType.Mute;
				case 4:
					return PanelButtonType.Source;
				default:
					return PanelButtonType.Function;
			}
		}
	}
}
