/*
 * Writes record type 163 as six bytes: aris in bytes 0 to 3, then a flag byte with bit 0 for arin
 * and bit 1 when arip is false.
 */
using System;

internal class HeaderRecord2 : TaggedPayload
{
    internal HeaderRecord2(Cell4 A_0)
        : base()
    {
        typeCode = 163;
        payload = new byte[6];
        Array.Copy(BitConverter.GetBytes(A_0.aris()), 0, payload, 0, 4);
        byte b = 0;
        if (A_0.arin())
        {
            b |= 1;
        }

        if (!A_0.arip())
        {
            b |= 2;
        }

        payload[4] = b;
    }
}
