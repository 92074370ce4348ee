/*
 * Builds an 8-byte record body of type 392 that stores the count from format.fgj() twice, as two
 * 32-bit integers.
 */
using System;

internal class CountRecord : RecordBase
{
    internal CountRecord(CellFormat3 format) : base()
    {
        base.gkz = 392;
        gky = new byte[8];
        Array.Copy(BitConverter.GetBytes(format.fgj().Count), 0, gky, 0, 4);
        Array.Copy(BitConverter.GetBytes(format.fgj().Count), 0, gky, 4, 4);
    }
}
