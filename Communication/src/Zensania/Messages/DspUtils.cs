/*
 * Converts decibels to the DSP's linear format and back. The reverse divides by 2^23, so 8388608
 * gives 0 dB.
 */
using System;

namespace Communication.Zensania.Messages
{
	public static class DspUtils
	{
		public static int FromdBToDspFormat(double vol)
		{
			return Math.Pow(10, vol / 20).ToFixed();
		}

		public static double FromDspToDbFormat(double vol)
		{
			return 20d * Math.Log10(vol / Math.Pow(2, 23));
		}
	}
}
