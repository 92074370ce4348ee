/*
 * Configure fills a twelve-byte buffer with fixed bytes 0–1 and, at offset 4, the channel's low
 * byte, so channel 300 stores 44.
 */
#nullable disable

internal class ChannelPacket : PacketBase
{
  internal ChannelPacket() => this.fye((short) 2133);

  internal void Configure(int channel)
  {
    this.fya(12);
    this.fxw = new byte[12];
    this.fxw[0] = (byte) 85;
    this.fxw[1] = (byte) 8;
    this.fxw[4] = (byte) channel;
  }
}
