/*
 * Packs three ushort values and a double into a fresh 14-byte buffer on each WriteCellValue call;
 * the constructor allocates none.
 */
using System;

internal class NumberCellRecord : PacketBase
{
  internal NumberCellRecord()
  {
    this.fye((short) 515);
    this.fya(14);
  }

  internal void WriteCellValue(ushort A_0, ushort A_1, ushort A_2, double A_3)
  {
    this.fxw = new byte[14];
    Array.Copy(BitConverter.GetBytes(A_0), this.fxw, 2);
    Array.Copy(BitConverter.GetBytes(A_1), 0, this.fxw, 2, 2);
    Array.Copy(BitConverter.GetBytes(A_2), 0, this.fxw, 4, 2);
    Array.Copy(BitConverter.GetBytes(A_3), 0, this.fxw, 6, 8);
  }
}
