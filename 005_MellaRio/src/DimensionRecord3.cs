/*
 * Builds a zero-filled record of type 2172, sized by GetLength after SetLength(20), whose fields
 * WriteHeader fills.
 */
using System;

internal class DimensionRecord3 : PacketBase
{
    internal DimensionRecord3()
    {
        SetType((short)2172);
        SetLength(20);
        Data = new byte[(int)GetLength()];
    }

    internal void WriteHeader(int value, uint flags)
    {
        Data[0] = 124;
        Data[1] = 8;
        // Only value's low 16 bits are kept, at offset 14.
        Array.Copy((Array)BitConverter.GetBytes((ushort)value), 0, (Array)Data, 14, 2);
        Array.Copy((Array)BitConverter.GetBytes(flags), 0, (Array)Data, 16, 4);
    }
}
