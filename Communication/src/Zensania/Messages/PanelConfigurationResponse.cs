/*
 * Holds five zone-group bytes read from a received panel configuration. Encoding is not supported,
 * so the type can be built and read but not sent.
 */
using System;

namespace Communication.Zensania.Messages
{
	public class PanelConfigurationResponse : ZensaniaMessage
	{
		private byte zone1, zone2, zone3, zone4, zone5;

		/// <summary>
		/// zoneGroups needs at least five bytes. Only the first five are read, and a shorter array
		/// throws IndexOutOfRangeException.
		/// </summary>
		public PanelConfigurationResponse(Destination d, byte[] zoneGroups) : base(d)
		{
			this.zone1 = zoneGroups[0];
			this.zone2 = zoneGroups[1];
			this.zone3 = zoneGroups[2];
			this.zone4 = zoneGroups[3];
			this.zone5 = zoneGroups[4];
		}

		public byte Zone1 => this.zone1;
		public byte Zone2 => this.zone2;
		public byte Zone3 => this.zone3;
		public byte Zone4 => this.zone4;
		public byte Zone5 => this.zone5;

		protected override ZensaniaMessageType MessageType => ZensaniaMessageType.PanelConfigurationResponse;

		protected override byte[] EncodePayload()
		{
			throw new NotSupportedException();
		}
	}
}
