/*
 * Base for binary panel messages. The encoded payload is one subtype byte followed by the subclass
 * bytes, and Type reads Panel: plus the subtype name.
 */
using System;
using System.Linq;

namespace Communication.Zensania.Messages
{
	public abstract class PanelMessage : ZensaniaMessage
	{
		public PanelMessage(Destination d) : base(d)
		{
		}

		protected override ZensaniaMessageType MessageType => ZensaniaMessageType.PanelMessage;

		public override string Type => "Panel:" + this.SubType.ToString();

		protected abstract PanelMessageType SubType { get; }

		protected abstract byte[] GetPayload();

		protected override byte[] EncodePayload()
		{
			// The subtype must come first, and it is cast to a single byte before the subclass
			// bytes are appended.
			return new byte[] { (byte)this.SubType }.Concat(this.GetPayload()).ToArray();
		}
	}
}
