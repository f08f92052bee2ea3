/*
 * Builds a JSON mux request from a mode name and an integer. The mode must be one of a fixed list,
 * and both values go out as Mux_mode and Mux_data.
 */
using System;
using System.Collections.Generic;

namespace Communication.Zensania.Messages
{
	public class DspMux : JsonRequest
	{
		private int data;
		private string mode = "";
		/// <summary>
		/// Each instance builds its own copy of this list, and only the constructor checks against
		/// it.
		/// </summary>
		private List<string> validModes = new List<string>() { "test_tone", "bypass_all", "bypass_dynamic_bass", "bypass_eq", "enable_sum_0_1", "enable_sum_2_3", "src_route" };

		public DspMux(Destination d, int data, string mode) : base(d)
		{
			// The check is case-sensitive because List.Contains uses default string equality. A
			// bad mode throws before any field is set.
			if (!validModes.Contains(mode))
			{
				throw new Exception(mode + " is not a valid mux");
			}

			this.data = data;
			this.mode = mode;
		}

		public int Data => this.data;
		public string Mode => this.mode;


		protected override JsonCommandType CommandType => JsonCommandType.DspMux;

		protected override object GetPayload()
		{
			return new Payload()
			{
				Mux_mode = this.mode,
				Mux_data = this.data,
			};
		}

		public enum InputSourceRouting
		{
			Default,
			LeftAll,
			RightAll
		}

		private class Payload
		{
			public string Mux_mode { get; set; }
			public int Mux_data { get; set; }
		}
	}
}
