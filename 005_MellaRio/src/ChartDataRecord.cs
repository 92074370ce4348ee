/*
 * Builds a 28-byte buffer from one Cell: a type tag and sub-value, a double, two flag bytes and
 * two more doubles.
 */
using System;

internal class ChartDataRecord : PacketBase
{
  internal ChartDataRecord()
  {
    this.fye((short) 4171);
    this.fya(28);
    this.fxw = new byte[28];
  }

  internal void WriteChartData(Cell A_0)
  {
    int i = 2;

    this.fxw[1] = (byte) 1;
    // Byte 1 defaults to 1. Error writes no tag, so byte 0 keeps its current value, which is 0 on
    // a fresh buffer.
    switch (A_0.augj())
    {
      case CellDataType2.Numeric:
        this.fxw[0] = (byte) 1;
        break;
      case CellDataType2.Text:
        this.fxw[0] = (byte) 2;
        break;
      case CellDataType2.Boolean:
        this.fxw[0] = (byte) 4;
        this.fxw[1] = (byte) A_0.augm();
        break;
      case CellDataType2.Error:
        this.fxw[1] = (byte) A_0.augl();
        break;
      case CellDataType2.Date:
        this.fxw[0] = (byte) 3;
        break;
    }
    Array.Copy((Array) BitConverter.GetBytes((double) A_0.augt()), 0, (Array) this.fxw, 2, 8);
    // When augu() is false, bytes 2–5 and 8–9 become 0xFF and byte 7 becomes 1, overwriting most
    // of the double just written.
    if (!A_0.augu())
    {
      for (; i < 6; ++i)
        this.fxw[i] = byte.MaxValue;
      this.fxw[7] = (byte) 1;
      this.fxw[8] = byte.MaxValue;
      this.fxw[9] = byte.MaxValue;
    }
    if (A_0.augg())
      this.fxw[10] = (byte) 1;
    if (A_0.augq())
      this.fxw[11] = (byte) 1;
    Array.Copy((Array) BitConverter.GetBytes((double) A_0.augh()), 0, (Array) this.fxw, 12, 8);
    Array.Copy((Array) BitConverter.GetBytes((double) A_0.augp()), 0, (Array) this.fxw, 20, 8);
  }
}
