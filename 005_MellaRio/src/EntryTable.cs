/*
 * Reads a versioned table of fixed-stride entries from a ByteReader, starting right after a file
 * header, with each entry's last value read at the width given by valueSize.
 */
using System;
using Spire.License.Exceptions;
using Spire.License;
internal partial class EntryTable
{
    internal ushort Version;
    internal short EntryCount;
    private int entrySize;
    internal TableEntry[] Entries;
    internal EntryTable(ByteReader reader, FileHeader header, int valueSize)
    {
        // With no header the object stays unfilled, so Entries is null and both counts are zero.
        if (header == null)
        {
            return;
        }
        reader.aknt().Position = (long)header.Length;
        Version = reader.aknx();
        EntryCount = reader.aknw();
        entrySize = reader.aknu();
        Entries = new TableEntry[(int)EntryCount];
        for (int i = 0; i < EntryCount; i++)
        {
            // Seeking per entry places entries 8 bytes past the header and lets them be wider than
            // the fields read; header length 16 with entrySize 12 puts entry 2 at 48.
            reader.aknt().Position = (long)(header.Length + 8 + i * entrySize);
            TableEntry entry = default(TableEntry);
            entry.akjs = reader.akny();
            entry.akjt = reader.akny();
            entry.akju = reader.aknw(valueSize);
            Entries[i] = entry;
        }
    }
}
