/*
 * Holds a zeroed 20-byte body with a flag byte and a page index.
 */
using System;

internal class VERTICALPAGEBREAKS : PacketBase
{
    internal VERTICALPAGEBREAKS()
    {
        base.SetType(0x1014); // Record identifier
        base.SetDataLen(20); // Record data length
        _data = new byte[20];
    }

    internal void MarkDirty()
    {
        _data[0x10] = 0x01;
    }

    internal void SetIndex(int PageIndex)
    {
        // The index is cut to 16 bits and stored at 0x12 and 0x13 in the platform's byte order.
        Array.Copy(BitConverter.GetBytes((ushort)PageIndex), 0, _data, 0x12, 2);
    }
}
