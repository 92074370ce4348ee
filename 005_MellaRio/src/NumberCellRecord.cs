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
    Array.Copy((Array) BitConverter.GetBytes(A_0), (Array) this.fxw, 2);
    Array.Copy((Array) BitConverter.GetBytes(A_1), 0, (Array) this.fxw, 2, 2);
    Array.Copy((Array) BitConverter.GetBytes(A_2), 0, (Array) this.fxw, 4, 2);
    Array.Copy((Array) BitConverter.GetBytes(A_3), 0, (Array) this.fxw, 6, 8);
  }
}
