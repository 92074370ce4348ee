/*
 * Writes record type 461: the table's cell count in the first four bytes, then 16 bytes per range
 * starting at offset 8.
 */
using System;

internal class EntryListRecord : TaggedPayload
{
    internal EntryListRecord()
        : base()
    {
        typeCode = 461;
    }

    internal void WriteEntries(CellTable A_0)
    {
        int i = 12 + A_0.ranges.Count * 16;
        payload = new byte[i];
        byte[] value = BitConverter.GetBytes(A_0.CellCount());
        Array.Copy(value, 0, payload, 0, 4);
        PacketSerializer.WriteScreenRegions(A_0.ranges, payload, 8);
    }
}
