/*
 * Builds a fixed eight-byte record holding a row, a column, a format index and a one-byte value,
 * with byte 7 marking whether that value is an error code.
 */
using System;

internal class BoolErrorRecord : PacketBase
{
    internal BoolErrorRecord()
    {
        SetRecordId((short)0x205);
        SetLength(8);
        m_data = new byte[8];
    }
    internal void SetBoolValue(UInt16 row, byte column, UInt16 xfIndex, bool value)
    {
        // Row fills bytes 0-1 and the format index fills bytes 4-5. Byte 3 stays zero, and byte 7
        // keeps whatever an earlier call on this object left.
        Array.Copy(BitConverter.GetBytes(row), m_data, 2);
        m_data[2] = column;
        Array.Copy(BitConverter.GetBytes(xfIndex), 0, m_data, 4, 2);
        if (value)
            m_data[6] = 0x01;
        else
            m_data[6] = 0x00;
    }
    internal void SetErrorValue(UInt16 row, byte column, UInt16 xfIndex, byte value)
    {
        Array.Copy(BitConverter.GetBytes(row), m_data, 2);
        m_data[2] = column;
        Array.Copy(BitConverter.GetBytes(xfIndex), 0, m_data, 4, 2);
        m_data[6] = value;
        m_data[7] = 0x01;
    }
    internal void SetValueWithFlag(UInt16 row, byte column, UInt16 xfIndex, byte value, bool flag)
    {
        Array.Copy(BitConverter.GetBytes(row), m_data, 2);
        m_data[2] = column;
        Array.Copy(BitConverter.GetBytes(xfIndex), 0, m_data, 4, 2);
        m_data[6] = value;
        // A false flag leaves byte 7 untouched rather than clearing it.
        if (flag == true)
            m_data[7] = 0x01;
    }
}
