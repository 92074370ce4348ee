/*
 * Builds a four-byte 0xA0 record: value as two bytes, then 'd', then a zero byte.
 */
using System;

internal class PaneRecord : RecordBase2
{
    internal PaneRecord(int value)
    {
        RecordType = 0xA0;
        DataSize = 4;
        RecordData = new byte[4];
        Array.Copy(BitConverter.GetBytes((ushort)value), 0, RecordData, 0, 2);
        RecordData[2] = (byte)'d';
    }
}
