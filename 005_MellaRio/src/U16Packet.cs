/*
 * Stores the low 16 bits of the value in a two-byte buffer, so 70000 becomes 4464.
 */
using System;
using System.Text;

internal class U16Packet : BiffRecord3
{

    internal U16Packet(int value)
        : base()
    {
        fwg(0x1026);
        fwc(2);
        buffer = new byte[2];
        System.Array.Copy(System.BitConverter.GetBytes((ushort)value), buffer, 2);
    }
}
