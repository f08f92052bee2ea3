/*
 * Maps a mute byte both ways: 0 is on, 255 is bypassed with On false, and anything else is off.
 * ToSysconValue checks Bypassed first, so 255 round-trips.
 */
namespace Communication.Zensania.Messages
{
  public class MuteStatus
  {
    public bool On { get; set; }

    public bool Bypassed { get; set; }

    public static MuteStatus FromSysconValue(int muted) => new MuteStatus()
    {
      On = muted == 0,
      Bypassed = muted == byte.MaxValue
    };

    public byte ToSysconValue() => this.Bypassed ? byte.MaxValue : (byte) (this.On ? 0 : 1);
  }
}
