/*
 * Represents a port status reply in both directions. One constructor decodes a received byte
 * payload at fixed offsets. The other takes field values and builds the same byte layout, which
 * GetPayload then returns unchanged. The layout is: id, input, volume, mute, direction, baud rate,
 * max volume, a 16-byte name, capabilities, a mapping count, and then one byte per mapping entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Communication.Zensania.Messages
{
  public class GetPortStatusResponse : SysconMessage
  {
    /// <summary>
    /// Raw mute byte, where 0 means muted, which is how Muted reads it.
    /// </summary>
    private readonly byte mute;
    private readonly byte direction;
    private readonly byte maxVolumeRef;
    private readonly byte[] payload;

    /// <summary>
    /// Expects at least 25 + payload[24] bytes; e.g. payload[24] = 3 reads mapping bytes 25, 26 and
    /// 27. The received array itself is kept as the payload to encode.
    /// </summary>
    public GetPortStatusResponse(Destination d, byte[] payload)
      : base(d)
    {
      this.payload = payload;
      this.Id = payload[0];
      this.Input = payload[1];
      this.Volume = payload[2];
      this.mute = payload[3];
      this.direction = payload[4];
      this.BaudRate = payload[5];
      this.maxVolumeRef = payload[6];
      this.Name = payload.SubArray(7, 16).ToAsciiNullTerminated();
      this.Capabilities = payload[23];
      byte num = payload[24];
      this.Mapping = new int[num];
      for (int index = 0; index < num; ++index)
        this.Mapping[index] = payload[25 + index];
    }

    public GetPortStatusResponse(
      Destination d,
      byte id,
      byte input,
      byte volume,
      byte mute,
      byte direction,
      byte baudRate,
      byte maxVolume,
      string name,
      byte capabilities,
      int[] mapping)
      : base(d)
    {
      this.Id = id;
      this.Input = input;
      this.Volume = volume;
      this.mute = mute;
      this.direction = direction;
      this.BaudRate = baudRate;
      this.maxVolumeRef = maxVolume;
      this.Name = name;
      this.Capabilities = capabilities;
      this.Mapping = mapping;
      // Rebuilds the decoding layout in the same order. Muted true writes 0, matching how Muted
      // reads byte 3. The name is padded to 16 bytes, and each mapping int keeps only its low 8
      // bits.
      this.payload = new byte[1]
      {
        this.Id
      }.Concat(new byte[1]{ this.Input }).Concat(new byte[1]
      {
        this.Volume
      }).Concat(new byte[1]
      {
        (byte) (this.Muted ? 0 : 1)
      }).Concat(new byte[1]
      {
        (byte) this.Direction
      }).Concat(new byte[1]{ (byte) this.BaudRate }).Concat(new byte[1]
      {
        (byte) this.MaxVolume
      }).Concat(StringExtensions.Bytes(this.Name).PadTo(16)).Concat(new byte[1]
      {
        (byte) this.Capabilities
      }).Concat(new byte[1]
      {
        (byte) this.Mapping.Length
      }).Concat(this.Mapping.Select(m => (byte) m)).ToArray();
    }

    public byte Id { get; }

    public byte Input { get; }

    public byte Volume { get; }

    public bool Muted => this.mute == 0;

    public PortDirection Direction => (PortDirection) this.direction;

    public int MaxVolume => this.maxVolumeRef;

    public int BaudRate { get; set; }

    public int Capabilities { get; set; }

    public string Name { get; set; }

    public int[] Mapping { get; set; }

    protected override SysconMessageType SubType => SysconMessageType.GetPortStatusResponse;

    protected override byte[] GetPayload() => this.payload;
  }
}
