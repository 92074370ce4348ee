/*
 * Copies the first four bytes of BitConverter output for a CellRange's nwb, ᜁ, ᜂ and ᜃ, in that
 * order, into a 16-byte flp buffer, using the machine's byte order.
 */
using System;
using System.Text;

internal class FourIntPayload : PayloadBase
{
  internal FourIntPayload(CellRange range)
  {
    this.ᜁ = 176;
    this.flp = new byte[16];
    Array.Copy((Array) BitConverter.GetBytes(range.nwb), 0, (Array) this.flp, 0, 4);
    Array.Copy((Array) BitConverter.GetBytes(range.ᜁ), 0, (Array) this.flp, 4, 4);
    Array.Copy((Array) BitConverter.GetBytes(range.ᜂ), 0, (Array) this.flp, 8, 4);
    Array.Copy((Array) BitConverter.GetBytes(range.ᜃ), 0, (Array) this.flp, 12, 4);
  }
}
