/*
 * Reads, looks up and writes an OpenType-style character map whose only supported subtable is
 * format 4 under platform 3 with encoding 1 or 0. The constructor scans the table directory and
 * hands the first matching format 4 subtable to ReadRecords, which fills the parallel segment
 * arrays; InitializeTables instead builds those arrays from key/value pairs. FindRecords walks
 * every code of every segment and turns it into a glyph index through a delta or the glyphIds
 * array. Serialize writes the arrays back as a table with a single directory entry.
 */
using System;

internal class CellTableRecord : RecordBase
{
    /// <summary>
    /// Hold the directory entry read last; after a successful read they are the entry whose
    /// subtable was used, and Serialize writes them back unchanged.
    /// </summary>
    private int platformId;
    private int encodingId;
    private int language;
    private int segCountX2;
    private int searchRange;
    private int entrySelector;
    private int rangeShift;
    /// <summary>
    /// Parallel per-segment arrays indexed by segment number; InitializeTables requires the last
    /// segment to end at 0xFFFF.
    /// </summary>
    private int[] endCodes;
    private int[] startCodes;
    private int[] idDeltas;
    private int[] idRangeOffsets;
    private int[] glyphIds;

    #region methods

    internal CellTableRecord(RecordReader reader)
    {
        // Subtable offsets in the directory are relative to this position, the start of the whole
        // table.
        int startIndex = (int)reader.GetStream().Position;
        int version = reader.ReadUInt16();

        if (version != 0)
            throw new InvalidOperationException("There is needed Future Record" +
                " TYPE at start of  shared formula record");

        int tableCount = reader.ReadUInt16();
        for (int table = 0; table < tableCount; table++)
        {
            platformId = reader.ReadUInt16();
            encodingId = reader.ReadUInt16();
            int offset = reader.ReadInt32();
            // Entries for any other platform or encoding are skipped without reading their
            // subtable.
            if (platformId != 3 || (encodingId != 1 && encodingId != 0))
                continue;

            int currentPosition = (int)reader.GetStream().Position;
            long tablePosition = (long)startIndex + offset;
            // Negative offsets and offsets that leave no room for the 2-byte format field are
            // skipped rather than followed.
            if (offset < 0 || tablePosition + 2 > reader.GetStream().Length)
                continue;
            reader.GetStream().Position = tablePosition;
            int format = reader.ReadUInt16();
            if (format == 4)
            {
                // Rewinds to the subtable start because ReadRecords reads the format field again
                // and measures the subtable length from there.
                reader.GetStream().Position = tablePosition;
                ReadRecords(reader);
                return;
            }
            // Restores the directory cursor so the next iteration reads the following 8-byte
            // entry.
            reader.GetStream().Position = currentPosition;
        }

        // Reached when no entry led to a format 4 subtable, including when tableCount is 0.
        throw new InvalidOperationException("There is needed Future Record" +
            " TYPE at start of  shared formula record");
    }

    private void ReadRecords(RecordReader reader)
    {
        // The subtable length is counted from here, so the caller must position the stream on the
        // format field.
        int startIndex = (int)reader.GetStream().Position;
        int format = reader.ReadUInt16();
        if (format != 4)
            throw new InvalidOperationException(
                "Future record type of current record is invalid");

        int length = reader.ReadUInt16();
        language = reader.ReadUInt16();
        segCountX2 = reader.ReadUInt16();
        searchRange = reader.ReadUInt16();
        entrySelector = reader.ReadUInt16();
        rangeShift = reader.ReadUInt16();

        int segmentCount = segCountX2 / 2;
        endCodes = ReadUInt16Values(reader, segmentCount);
        // Skips the 2-byte reserved pad between end and start codes; SaveRecordData writes it back
        // as 0.
        reader.ReadUInt16();
        startCodes = ReadUInt16Values(reader, segmentCount);
        // Deltas are read signed so that adding them to a code and masking with 0xFFFF wraps
        // modulo 65536.
        idDeltas = ReadInt16Values(reader, segmentCount);
        idRangeOffsets = ReadUInt16Values(reader, segmentCount);

        int endIndex = startIndex + length;
        // Remaining bytes up to the declared end become glyph entries, e.g. length 40 with the
        // cursor 32 bytes past the start gives 4 entries, or 6 if the stream extends at least 4
        // bytes past the end.
        int glyphCount = (endIndex - (int)reader.GetStream().Position) / 2;
        if (endIndex + 4 <= reader.GetStream().Length)
            glyphCount += 2;
        if (glyphCount < 0)
            glyphCount = 0;
        glyphIds = ReadUInt16Values(reader, glyphCount);
    }

    internal CellRecordList FindRecords(RecordSource source, string name)
    {
        CellRecordList records = new CellRecordList();
        int segmentCount = endCodes.Length;

        for (int segment = 0; segment < segmentCount; segment++)
        {
            // Every code in the segment is enumerated, so a segment spanning 0x0000 to 0xFFFF
            // yields 65536 records.
            for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
            {
                int index;
                if (code == 0xFFFF)
                {
                    index = 0;
                }
                else
                {
                    int rangeOffset = idRangeOffsets[segment];
                    if (rangeOffset == 0)
                    {
                        // Direct mapping through the delta, e.g. code 65 with delta -29 gives (65
                        // - 29) & 0xFFFF = 36.
                        index = (code + idDeltas[segment]) & 0xFFFF;
                        if (index == 0xFFFF)
                            index = 0;
                    }
                    else if (rangeOffset == 0xFFFF)
                    {
                        index = 0;
                    }
                    else
                    {
                        int offset = code - startCodes[segment];
                        // The range offset counts bytes from the segment's own idRangeOffsets
                        // slot; halving turns it into entries and subtracting the slots left
                        // (segmentCount - segment) lands in glyphIds, e.g. 4 segments, segment 1,
                        // offset 8, code two past start: 4 + 2 - 4 + 1 = 3.
                        int position = idRangeOffsets[segment] / 2 + offset - segmentCount + segment;
                        if (position < 0 || position >= glyphIds.Length)
                        {
                            index = 0;
                        }
                        else
                        {
                            index = glyphIds[position];
                            // A zero from glyphIds stays 0 instead of receiving the delta.
                            if (index != 0)
                                index = (index + idDeltas[segment]) & 0xFFFF;
                        }
                    }
                }

                FormatInfo info = source.GetInfo(index);
                long key = code;
                // With short source data, codes above 0xF000 keep only their low 12 bits, e.g.
                // 0xF041 becomes 0x041.
                if (source.Data.Length < 255 && code > 0xF000 && code != 0xFFFF)
                    key &= 0xFFF;

                CellValueRecord record = new CellValueRecord((char)key, index, info.Width, info.Height);
                records.Add(record);
                // Records whose index is 0 are also passed to Register besides being added.
                if (record.GetIndex() == 0)
                    records.Register(record);
            }
        }
        return records;
    }

    internal void InitializeTables(TableSource source)
    {
        // The last pair must map key 0xFFFF to value 0, forming the terminating segment.
        int last = source.GetCount() - 1;
        if (source.GetKey(last) != 0xFFFF)
            throw new InvalidOperationException("");
        if (source.GetValue(last) != 0)
            throw new InvalidOperationException("");

        int count = source.GetCount();
        segCountX2 = count * 2;
        // searchRange is twice the largest power of two not above count, e.g. count 5 gives 2 << 2
        // = 8, entrySelector 2 and rangeShift 10 - 8 = 2.
        searchRange = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2d));
        entrySelector = (int)(Math.Log(searchRange / 2d) / Math.Log(2d));
        rangeShift = 2 * count - searchRange;
        endCodes = new int[count];
        startCodes = new int[count];
        idDeltas = new int[count];
        idRangeOffsets = new int[count];
        glyphIds = new int[0];

        // Each pair becomes a one-code segment with a zero range offset, so FindRecords resolves
        // it through the delta alone.
        for (int index = 0; index < source.GetCount(); index++)
        {
            int key = source.GetKey(index);
            int value = source.GetValue(index);
            endCodes[index] = key;
            startCodes[index] = key;
            idDeltas[index] = value - key;
        }
    }

    internal override void Serialize(RecordWriter writer)
    {
        // Directory header with version 0 and one entry pointing at the subtable.
        writer.Write(0);
        writer.Write(1);
        writer.Write(platformId);
        writer.Write(encodingId);
        writer.Write(12u);
        SaveRecordData(writer);
    }

    private void SaveRecordData(RecordWriter output)
    {
        output.Write(4);
        // 16 header bytes plus four 2-byte arrays of segCount entries and the glyph array, e.g. 5
        // segments and no glyphs give 16 + 40 = 56.
        int dataSize = 16 + segCountX2 * 4 + glyphIds.Length * 2;
        output.Write(dataSize);
        output.Write(language);
        output.Write(segCountX2);
        output.Write(searchRange);
        output.Write(entrySelector);
        output.Write(rangeShift);
        SaveData(endCodes, output);

        // Reserved pad that ReadRecords skips between end and start codes.
        output.Write(0);

        SaveData(startCodes, output);
        SaveData(idDeltas, output);
        SaveData(idRangeOffsets, output);
        SaveData(glyphIds, output);
    }

    private static int[] ReadUInt16Values(RecordReader reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.ReadUInt16();
        }
        return values;
    }

    private static int[] ReadInt16Values(RecordReader reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.ReadInt16();
        }
        return values;
    }

    private static void SaveData(int[] data, RecordWriter output)
    {
        for (int i = 0; i < data.Length; i++)
        {
            int value = data[i];
            output.Write(value);
        }
    }
    #endregion
}
