/*
 * Builds a two-byte payload that SetRecordType fills from a ushort, in BitConverter byte order.
 */
using System;

internal class IndexRecord : PacketBase
{
    internal IndexRecord()
    {
        fye(0x16);
        fya(2);
        fxw = new byte[2];
    }

    internal void SetRecordType(ushort value)
    {
        Array.Copy(BitConverter.GetBytes(value), 0, fxw, 0, 2);
    }
}
