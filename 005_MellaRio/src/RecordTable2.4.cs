internal partial class RecordTable2 {
    internal ushort Flags;
    internal short EntryCount;
    private int entrySize;
    internal TableEntry[] Entries;
    /// <summary>
    /// With a null header every field keeps its default and Entries stays null. Otherwise an 8-byte
    /// prefix (flags, count, entry size) is read at the header offset.
    /// </summary>
    internal RecordTable2(BinaryReader2 reader, BlockHeader header, int dataLength) {
        if (header == null) {
            return;
        }
        reader.GetStream().Position = (long)header.Offset;
        this.Flags = reader.ReadUInt16();
        this.EntryCount = reader.ReadInt16();
        this.entrySize = reader.ReadInt32();
        this.Entries = new TableEntry[(int)this.EntryCount];
        for (int i = 0; i < (int)this.EntryCount; i++) {
            // Entries use the declared entry size as their stride: with size 16, entry 2 starts at
            // Offset + 8 + 32. Bytes after the key, offset and dataLength bytes of data are
            // skipped.
            reader.GetStream().Position = (long)(header.Offset + 8 + i * this.entrySize);
            TableEntry entry = default(TableEntry);
            entry.Key = reader.ReadUInt32();
            entry.Offset = reader.ReadUInt32();
            entry.Data = reader.ReadBytes(dataLength);
            this.Entries[i] = entry;
        }
    }
}
