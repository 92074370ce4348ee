/*
 * Reads a character-to-glyph table laid out like a font cmap, keeping either the segment arrays of
 * the format 4 layout or an explicit code-to-glyph map built from format 12 groups. The
 * constructor scans the encoding records, and the first usable one is loaded by ReadSegmentTable
 * or ReadGroupTable. LookupCellRefs turns whichever data is held into one entry per code. SetTable
 * either swaps the explicit map or rebuilds one single-code segment per entry. WriteRecord always
 * emits a single record followed by a format 4 subtable built from the segment fields.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Reads and writes a character-to-glyph mapping table stored either as segments or as explicit groups.
/// </summary>
internal class TableRecordReader : RecordBase
{
    /// <summary>
    /// These fields hold the last encoding record examined and the format 4 header values.
    /// WriteRecord and WriteSegmentTable write them back unchanged.
    /// </summary>
    private int platformId;
    private int encodingId;
    private int language;
    /// <summary>
    /// This is twice the segment count, as stored in the header. The arrays below hold one entry
    /// per segment.
    /// </summary>
    private int segCountX2;
    private int searchRange;
    private int entrySelector;
    private int rangeShift;
    private int[] endCodes;
    private int[] startCodes;
    private int[] idDeltas;
    private int[] idRangeOffsets;
    private int[] glyphIds;
    /// <summary>
    /// Code-to-glyph pairs taken from format 12 groups or passed to SetTable. A non-empty map
    /// decides how LookupCellRefs and SetTable behave.
    /// </summary>
    private RecordTable glyphMap;

    /// <summary>Initializes a new instance of the <see cref="TableRecordReader"/> class. </summary>
    internal TableRecordReader(RecordReader reader)
    {
        glyphMap = new RecordTable();
        // Subtable offsets in the encoding records are relative to this position, not to the start
        // of the stream.
        int start = (int)reader.ajiu().Position;
        int version = reader.ajiy();
        if (version != 0)
            throw new InvalidOperationException(RecordTableEnumerator.b("", 13));

        int tableCount = reader.ajiy();
        for (int index = 0; index < tableCount; index++)
        {
            platformId = reader.ajiy();
            encodingId = reader.ajiy();
            // This value is read as a separate field from the 16-bit ids before it and is used
            // only as an offset.
            int offset = reader.ajiv();

            // Only platform 3 records with encoding 0, 1 or 10 are loaded, and every other record
            // is skipped.
            if (platformId != 3 || (encodingId != 1 && encodingId != 10 && encodingId != 0))
                continue;

            // This remembers where the next encoding record begins, so that scanning can resume
            // after jumping into a subtable.
            int next = (int)reader.ajiu().Position;
            int tableStart = start + offset;
            reader.ajiu().Position = tableStart;
            int format = reader.ajiy();

            // The format 12 case returns at once. A format 4 subtable instead restores the
            // position and keeps scanning the remaining records.
            if (format == 12)
            {
                reader.ajiu().Position = tableStart;
                ReadGroupTable(reader);
                return;
            }

            if (format == 4)
            {
                reader.ajiu().Position = tableStart;
                ReadSegmentTable(reader);
                if (index >= tableCount - 1)
                    return;
                reader.ajiu().Position = next;
            }
        }

        // Reached when no record led to a return, which includes a table with zero records.
        throw new InvalidOperationException(RecordTableEnumerator.b("", 13));
    }

    /// <summary>
    /// Reads a table whose characters are described by segments.
    /// </summary>
    private void ReadSegmentTable(RecordReader reader)
    {
        int start = (int)reader.ajiu().Position;
        int format = reader.ajiy();
        if (format != 4)
            throw new InvalidOperationException(RecordTableEnumerator.b("", 3));

        int length = reader.ajiy();
        language = reader.ajiy();
        segCountX2 = reader.ajiy();
        searchRange = reader.ajiy();
        entrySelector = reader.ajiy();
        rangeShift = reader.ajiy();

        int segmentCount = segCountX2 / 2;
        endCodes = ReadIntegers(reader, segmentCount);
        // This skips the reserved pad value that sits between the end codes and the start codes.
        reader.ajiy();
        startCodes = ReadIntegers(reader, segmentCount);
        idDeltas = ReadDeltas(reader, segmentCount);
        idRangeOffsets = ReadIntegers(reader, segmentCount);

        int end = start + length;
        // The glyph id array fills the rest of the subtable. Its count is the remaining bytes
        // divided by two, plus 2 when at least 4 more bytes remain in the stream.
        int glyphCount = (end - (int)reader.ajiu().Position) / 2;
        if (end + 4 <= reader.ajiu().Length)
            glyphCount += 2;
        if (glyphCount < 0)
            throw new InvalidOperationException(RecordTableEnumerator.b("", 3));

        glyphIds = ReadIntegers(reader, glyphCount);
    }

    /// <summary>
    /// Reads a table whose characters are described by groups of consecutive codes.
    /// </summary>
    private void ReadGroupTable(RecordReader reader)
    {
        reader.ajiy();
        reader.ajiy();
        reader.ajiv();
        reader.ajiv();
        int groupCount = reader.ajiv();

        glyphMap = new RecordTable();
        for (int group = 0; group < groupCount; group++)
        {
            int firstCode = reader.ajiv();
            int lastCode = reader.ajiv();
            int glyph = reader.ajiv();

            // A group is rejected if it runs backwards, has a negative code or glyph, or ends past
            // 0x10FFFF.
            if (firstCode > lastCode || firstCode < 0 || glyph < 0 || lastCode > 0x10FFFF)
                throw new InvalidOperationException(RecordTableEnumerator.b("", 13));

            // Consecutive codes map to consecutive glyphs. For example, codes 65 to 67 with glyph
            // 10 give 65→10, 66→11 and 67→12.
            for (int code = firstCode; code <= lastCode; code++)
                glyphMap.acqe(code, glyph++);
        }

        // This adds the 65535→0 terminator that SetTable later requires as the last entry.
        glyphMap.acqe(65535, 0);
    }

    /// <summary>
    /// Lists every mapped character together with its glyph.
    /// </summary>
    internal CellRangeCollection LookupCellRefs(Worksheet2 sheet, string text)
    {
        CellRangeCollection result = new CellRangeCollection();

        // Explicit map entries are added first. The segment arrays are then walked as well.
        if (glyphMap != null && glyphMap.acqe() > 0)
        {
            for (int index = 0; index < glyphMap.acqe(); index++)
            {
                int code = glyphMap.acqh(index);
                int glyph = (int)glyphMap.acqe(index);
                CellBlock block = sheet.aslo(glyph);
                CellPosition position = new CellPosition(code, glyph, block.vmf, block.vmg);
                result.avrf(position);
                if (position.jna() == 0)
                    result.avrg(position);
            }
        }

        int segmentCount = endCodes.Length;
        text.ToLower().StartsWith(RecordTableEnumerator.b("", 17));

        for (int segment = 0; segment < segmentCount; segment++)
        {
            for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
            {
                int glyph;
                if (code == 65535)
                {
                    glyph = 0;
                }
                else
                {
                    int rangeOffset = idRangeOffsets[segment];
                    if (rangeOffset == 0)
                    {
                        // With no range offset the glyph is the code plus the delta, wrapped to 16
                        // bits. For example, code 65 with a delta of -29 gives glyph 36.
                        glyph = (code + idDeltas[segment]) & 65535;
                        if (glyph == 65535)
                            glyph = 0;
                    }
                    else if (rangeOffset == 65535)
                    {
                        glyph = 0;
                    }
                    else
                    {
                        // This indexes into glyphIds relative to this segment's slot in the range
                        // offset array. For example, with 4 segments, segment 1, an offset of 8
                        // and code = start + 2, the index is 4 + 2 - 4 + 1 = 3. An index out of
                        // range yields glyph 0.
                        int glyphIndex = idRangeOffsets[segment] / 2 + (code - startCodes[segment]) - segmentCount + segment;
                        glyph = glyphIndex >= 0 && glyphIndex < glyphIds.Length ? glyphIds[glyphIndex] : 0;
                        if (glyph != 0)
                            glyph = (glyph + idDeltas[segment]) & 65535;
                    }
                }

                CellBlock block = sheet.aslo(glyph);
                int charCode = code;
                // When sheet.aslm has fewer than 255 entries, codes above 61440 keep only their
                // low 12 bits. For example, 61505 becomes 65.
                if (sheet.aslm.Length < 255 && code > 61440 && code != 65535)
                    charCode &= 4095;

                CellPosition position = new CellPosition(charCode, glyph, block.vmf, block.vmg);
                result.avrf(position);
                if (position.jna() == 0)
                    result.avrg(position);
            }
        }

        return result;
    }

    /// <summary>
    /// Replaces the mapping, or rebuilds the segments from it when no explicit mapping is held.
    /// </summary>
    internal void SetTable(RecordTable table)
    {
        // A held explicit map is simply replaced, and the segment fields stay as they were.
        if (glyphMap != null && glyphMap.acqe() > 0)
        {
            glyphMap = table;
            return;
        }

        // The last entry must map 65535 to glyph 0, otherwise the table is rejected.
        int last = table.acqe() - 1;
        if (table.acqh(last) != 65535)
            throw new InvalidOperationException(RecordTableEnumerator.b("", 5));
        if ((int)table.acqe(last) != 0)
            throw new InvalidOperationException(RecordTableEnumerator.b("", 5));

        int count = table.acqe();
        segCountX2 = count * 2;
        // For 5 entries, floor(log2 5) = 2, so searchRange = 2 << 2 = 8, entrySelector = log2(4) =
        // 2 and rangeShift = 10 - 8 = 2.
        searchRange = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2));
        entrySelector = (int)(Math.Log(searchRange / 2.0) / Math.Log(2));
        rangeShift = 2 * count - searchRange;

        endCodes = new int[count];
        startCodes = new int[count];
        idDeltas = new int[count];
        idRangeOffsets = new int[count];
        glyphIds = new int[0];

        for (int index = 0; index < table.acqe(); index++)
        {
            int code = table.acqh(index);
            int glyph = (int)table.acqe(index);
            endCodes[index] = code;
            startCodes[index] = code;
            // Each entry becomes a one-code segment with a range offset of 0. Lookup then computes
            // (code + delta) & 65535, which gives back the glyph.
            idDeltas[index] = glyph - code;
        }
    }

    internal override void WriteRecord(RecordWriter2 writer)
    {
        writer.ajir(0);
        writer.ajir(1);
        writer.ajir(platformId);
        writer.ajir(encodingId);
        // This offset of 12 equals the 4-byte table header plus one 8-byte encoding record, so the
        // subtable directly follows it.
        writer.ajir(12u);

        WriteSegmentTable(writer);
    }

    private void WriteSegmentTable(RecordWriter2 writer)
    {
        writer.ajir(4);
        // The header fields take 14 bytes and the pad 2 more, and the four segment arrays take
        // segCountX2 bytes each. For 5 segments and no glyph ids this gives 16 + 40 = 56.
        int length = 16 + segCountX2 * 4 + glyphIds.Length * 2;
        writer.ajir(length);
        writer.ajir(language);
        writer.ajir(segCountX2);
        writer.ajir(searchRange);
        writer.ajir(entrySelector);
        writer.ajir(rangeShift);

        CopyTo(endCodes, writer);
        // This writes the reserved pad between end codes and start codes, matching the value
        // skipped when reading.
        writer.ajir(0);
        CopyTo(startCodes, writer);
        CopyTo(idDeltas, writer);
        CopyTo(idRangeOffsets, writer);
        CopyTo(glyphIds, writer);
    }

    private static int[] ReadIntegers(RecordReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
            values[index] = reader.ajiy();

        return values;
    }

    private static int[] ReadDeltas(RecordReader reader, int count)
    {
        int[] values = new int[count];
        // Deltas are read with ajix, while the other arrays use ajiy.
        for (int index = 0; index < count; index++)
            values[index] = reader.ajix();

        return values;
    }

    private static void CopyTo(int[] values, RecordWriter2 writer)
    {
        int[] items = values;
        for (int index = 0; index < items.Length; index++)
        {
            int value = items[index];
            writer.ajir(value);
        }
    }
}
