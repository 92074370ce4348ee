/*
 * Holds a four-byte record body; WriteValues stores options at byte 0 and the height at bytes 2–3,
 * overwriting the constructor's 255.
 */
using System;

internal class DefaultRowHeightRecord : PacketBase
{
    internal DefaultRowHeightRecord()
    {
        SetRecordType((short)0x225);
        SetLength(4);
        byte[] data = new byte[4];
        data[2] = 255;
        _data = data;
    }

    internal void WriteValues(byte options, ushort height)
    {
        _data[0] = options;
        Array.Copy(BitConverter.GetBytes(height), 0, _data, 2, 2);
    }
}
