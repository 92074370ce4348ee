/*
 * Packs a drawing's rotation and skew as 16-bit values into bytes 0–3 of a six-byte buffer,
 * followed by a flag byte.
 */
using System;

#nullable disable

internal class AddressPacket : PacketBase
{
  internal AddressPacket(DrawingObject drawing)
  {
    this.fye((short) 4121);
    this.fya(6);
    this.fxw = new byte[6];
    Array.Copy((Array) BitConverter.GetBytes((ushort) drawing.Rotation()), 0, (Array) this.fxw, 0, 2);
    Array.Copy((Array) BitConverter.GetBytes((ushort) drawing.Skew()), 0, (Array) this.fxw, 2, 2);
    // Bit 1 stays set only for repeatable drawings, and bit 0 marks an updating drawing.
    this.fxw[4] = (byte) 2;
    if (drawing.IsUpdating())
      this.fxw[4] |= (byte) 1;
    if (drawing.IsRepeatable())
      return;
    this.fxw[4] &= (byte) 253;
  }
}
