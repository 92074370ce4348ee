/*
 * Fills a 16-byte body: bytes 0–1 repeat the record type, bytes 12–13 hold the third scale value
 * or 100, and byte 14 holds 64 plus page-layout and ruler bits.
 */
using System;

internal class GzipHeader : PacketBase
{
    internal GzipHeader()
    {
        SetRecordType((short)0x88B);
    }

    internal void WriteHeader(SheetContext3 context) 
    {
        SetLength(16);
        _data = new byte[GetLength()];
        _data[0] = 0x8B;
        _data[1] = 0x08;

        if(context.GetScaleValues() == null)
            _data[12] = 100;
        else
            System.Array.Copy(BitConverter.GetBytes((ushort)context.GetScaleValues()[2]), 0, _data, 12, 2);

        _data[14] = 64;

        if(context.GetViewMode() == SheetViewMode.PageLayout)
            _data[14] |= 1;

        if(context.IsRulerVisible())
        {
            _data[14] |= 2;
        }
    }
}
