/*
 * Builds a named-range buffer with range values at offsets 2, 4, 6 and 8, followed by the name's
 * UTF-16 bytes from offset 10.
 */
using System;
using System.Text;

#nullable disable

internal partial class NamedPacket : PacketBase
{
  internal NamedPacket() => this.fye((short) 2048);

  internal void BuildNamedPacket(CellRange4 range, string name)
  {
    // Encoding.Unicode gives two little-endian bytes per char and no terminator, so "Sales" yields
    // 10 bytes and fya gets 22.
    byte[] bytes = Encoding.Unicode.GetBytes(name);
    this.fya((short) (bytes.Length + 12));
    this.fxw = new byte[(int) this.fxz()];
    this.fxw[1] = (byte) 8;
    Array.Copy((Array) BitConverter.GetBytes((ushort) range.aedv), 0, (Array) this.fxw, 2, 2);
    Array.Copy((Array) BitConverter.GetBytes((ushort) range.aedw), 0, (Array) this.fxw, 4, 2);
    this.fxw[6] = (byte) range.aedx;
    this.fxw[8] = (byte) range.aedy;
    Array.Copy((Array) bytes, 0, (Array) this.fxw, 10, bytes.Length);
  }
}
