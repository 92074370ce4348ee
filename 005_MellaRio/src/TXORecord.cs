/*
 * A two-byte record body whose only content is the ushort that WriteValue stores at bytes 0–1.
 */
using System;

internal class TXORecord : PacketBase
{
    internal TXORecord()
    {
        SetRecordType((short)0x16);
        SetLength(2);
        this._data = new Byte[ 2 ];
    }

    internal void WriteValue(ushort length)
    {
        Array.Copy(BitConverter.GetBytes((ushort)length), 0, _data, 0, 2);
    }
}
