/*
 * Turns raw hardware status values into typed flags, speaker-sense and voltage objects, and
 * encodes them back into the same payload fields. Byte flags become nullable bools where only 1
 * counts as true. Voltages are rounded to one decimal.
 */
using System;
using System.Collections.Generic;

namespace Communication.Zensania.Messages
{
	/// <summary>
	/// Right is null when only one sense byte arrived, and Btl is true only when both bytes are 2.
	/// </summary>
	public class SpeakerSense
	{
		public bool Left { get; set; }
		public bool? Right { get; set; }
		public bool Btl { get; set; }
	}

	public class VoltStatus
	{
		/// <summary>
		/// Both values are rounded to one decimal, so 23.96 is stored as 24.0.
		/// </summary>
		public VoltStatus(double expected, double actual)
		{
			this.Expected = Math.Round(expected, 1);
			this.Actual = Math.Round(actual, 1);
		}

		public double Expected { get; set; }
		public double Actual { get; set; }
	}

	public class HardwareStatusResponse: JsonResponse
	{
		public HardwareStatusResponse(Destination d, byte[] speakersense, double[] volts, byte? standby, byte? fault, string pwrsrc, byte? temp, byte? split) : base(d)
		{
			// A non-null array needs at least one byte. For example, [2,2] gives Left false, Right
			// false and Btl true, and [1] gives Left true with Right null.
			this.SpeakerSense = speakersense != null
				? new SpeakerSense()
				{
					Left = speakersense[0] == 1,
					Right = speakersense.Length > 1 ? (bool?)(speakersense[1] == 1) : null,
					Btl = speakersense[0] == 2 && speakersense.Length > 1 && speakersense[1] == 2,
				}
				: null;
			// A non-null array needs at least two entries: index 0 is read as expected and index 1
			// as actual.
			this.Volts = volts != null ? new VoltStatus(volts[0], volts[1]) : null;
			// Null stays null. Otherwise only 1 means true, so 0 and 2 both give false.
			this.Standby = standby == null
				? (bool?)null
				: standby == 1;
			this.Fault = fault == null
				? (bool?)null
				: fault == 1;
			this.Pwrsrc = pwrsrc;
			this.Temperature = temp;
			this.Split = split == null
				? (bool?)null
				: split == 1;
		}

		public SpeakerSense SpeakerSense { get; }
		public VoltStatus Volts { get; }
		public bool? Standby { get; }
		public bool? Fault { get; }
		public string Pwrsrc { get; }
		public byte? Temperature { get; }
		public bool? Split { get; }

		protected override JsonCommandType CommandType => JsonCommandType.HardwareStatus;

		protected override object GetPayload()
		{
			// Btl encodes back as [2,2]. A null Right is encoded from false, and a null Standby,
			// Fault or Split is written as ToByte(false) rather than null. Only Temperature and
			// Pwrsrc pass through unchanged.
			return new Payload()
			{
				Spkr_sns = this.SpeakerSense == null
					? null
					: this.SpeakerSense.Btl
						? new byte[] { 2, 2 }
						: new byte[] { this.SpeakerSense.Left.ToByte(), this.SpeakerSense.Right.GetValueOrDefault().ToByte() },

				Volts = this.Volts != null
					? new double[] { this.Volts.Expected, this.Volts.Actual }
					: null,

				Stby = this.Standby.GetValueOrDefault().ToByte(),

				Amp_flt = this.Fault.GetValueOrDefault().ToByte(),

				Pwr = this.Pwrsrc,

				Temp = this.Temperature,

				Split = this.Split.GetValueOrDefault().ToByte(),
			};
		}

		public class Payload
		{
			public byte[] Spkr_sns { get; set; }
			public double[] Volts { get; set; }
			public byte? Stby { get; set; }
			public byte? Amp_flt { get; set; }
			public string Pwr { get; set; }
			public byte? Temp { get; set; }
			public byte? Split { get; set; }
		}
	}
}
