/*
 * Each method sets record length 12, replaces m_bytes with a new zeroed buffer sized by
 * GetStoreSize, stamps the two leading bytes and writes its payload, so a later call discards
 * earlier contents.
 */
using System;

internal class PacketBuilder : PacketBase
{
    internal PacketBuilder()
    {
        SetRecordType(2131);
    }

    internal void WriteHeaderWords(int x, int y, int width, int height)
    {
        SetRecordLength(12);
        m_bytes = new byte[GetStoreSize()];
        m_bytes[0x00] = 0x53;
        m_bytes[0x01] = 0x08;

        // Each value is cut to 16 bits (70000 becomes 4464) and written in the machine's byte
        // order.
        Array.Copy(BitConverter.GetBytes((ushort)x), 0, m_bytes, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)y), 0, m_bytes, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort)width), 0, m_bytes, 8, 2);
        Array.Copy(BitConverter.GetBytes((ushort)height), 0, m_bytes, 10, 2);
    }

    internal void SetCommandByte(int c)
    {
        SetRecordLength(12);
        m_bytes = new byte[GetStoreSize()];
        m_bytes[0x00] = 0x53;
        m_bytes[0x01] = 0x08;

        // Only the low 8 bits of c are kept, so 300 becomes 44.
        m_bytes[4] = (byte)c;
    }

    internal void WriteStatusByte(int c)
    {
        SetRecordLength(12);
        m_bytes = new byte[GetStoreSize()];
        m_bytes[0x00] = 0x53;
        m_bytes[0x01] = 0x08;

        m_bytes[4] = (byte)c;
    }
}
