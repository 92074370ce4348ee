/*
 * Creates a six-byte record of kind 0x216. It holds the workbook's tfk value in bytes 0 and 1, and
 * bit 0 (tfj) and bit 1 (tcz) in byte 4; the rest stays zero.
 */
using System;
using System.Runtime.CompilerServices;

internal class FlagsRecord3 : SerializableRecord
{
    internal FlagsRecord3(Workbook2 workbook)
    {
        base.Kind = 0x216;
        base.Payload = new byte[6];
        Array.Copy(BitConverter.GetBytes(workbook.tfk()), 0, base.Payload, 0, 2);
        if (workbook.tfj())
        {
            base.Payload[4] = (byte) (base.Payload[4] | 1);
        }
        if (workbook.tcz())
        {
            base.Payload[4] = (byte) (base.Payload[4] | 2);
        }
    }
}
