/*
 * Writes one sprᩛ record into the first 12 bytes of epv: ksp, ksq, ksr, then three 2-byte values
 * and two 255 bytes.
 */
using System;

internal class RecordWriter3 : PacketBase
{
    internal RecordWriter3()
    {
        ᜁ(256);
        ᜂ(20);
        epv = new byte[ᜋ()];
    }

    internal void WriteRecord(sprᩛ record)
    {
        int offset = 0;
        // BitConverter uses host byte order, and only the first two bytes of each converted value
        // are copied.
        Array.Copy(BitConverter.GetBytes(record.ksp), 0, epv, offset, 2);
        epv[offset + 2] = record.ksq;
        epv[offset + 3] = record.ksr;
        offset += 4;
        Array.Copy(BitConverter.GetBytes(record.ᜂ()), 0, epv, offset, 2);
        Array.Copy(BitConverter.GetBytes(record.ᜁ()), 0, epv, offset + 2, 2);
        Array.Copy(BitConverter.GetBytes(record.ᜃ), 0, epv, offset + 4, 2);
        offset += 6;
        epv[offset++] = 255;
        epv[offset++] = 255;
    }
}
