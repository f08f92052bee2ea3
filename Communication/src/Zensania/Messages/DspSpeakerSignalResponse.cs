/*
 * Turns a received speaker-signal byte array into Left and optional Right flags, and can rebuild
 * that array when encoding. A one-byte array yields Left only.
 */
namespace Communication.Zensania.Messages
{
	public class DspSpeakerSignalResponse : JsonResponse
	{
		public DspSpeakerSignalResponse(Destination d, Payload payload) : base(d)
		{
			this.Signal = SpeakerSignal.FromPayload(payload);
		}

		public SpeakerSignal Signal { get; }

		protected override JsonCommandType CommandType => JsonCommandType.DspSpeakerSignal;

		protected override object GetPayload()
		{
			return this.Signal.ToPayload();
		}

		public class Payload
		{
			public byte[] Signal { get; set; }
		}

		public class SpeakerSignal
		{
			public bool Left { get; set; }
			public bool? Right { get; set; }

			public static SpeakerSignal FromPayload(Payload payload)
			{
				// Null or empty input gives a null Signal. Only a byte equal to 1 counts as true,
				// and bytes after the second are ignored, so [1,0,1] gives Left true and Right
				// false.
				switch (payload.Signal?.Length)
				{
					case null:
					case 0:
						return null;
					case 1:
						return new SpeakerSignal() { Left = payload.Signal[0] == 1 };
					default:
						return new SpeakerSignal() { Left = payload.Signal[0] == 1, Right = payload.Signal[1] == 1 };
				}
			}

			public Payload ToPayload()
			{
				// The array length follows Right: two bytes when Right has a value, otherwise one,
				// so a one-byte input round-trips to one byte.
				if (this.Right != null)
				{
					return new Payload
					{
						Signal = new byte[]
						{
							this.Left.ToByte(), this.Right.Value.ToByte()
						}
					};
				}
				else
				{
					return new Payload { Signal = new byte[] { this.Left.ToByte() } };
				}
			}
		}
	}
}
