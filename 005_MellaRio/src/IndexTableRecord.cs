/*
 * Reads a font's character-to-glyph table in the OpenType cmap layout and writes it back as one
 * Windows format-4 subtable. A format-12 subtable fills charToGlyph; a format-4 subtable fills the
 * segment arrays. GetCellRanges turns whatever was read into CellReference entries, taking
 * charToGlyph first and then the segments. InitializeValueTable rebuilds the segments from a
 * code-to-glyph table with one segment per code, so that WriteRecordHeader can emit them
 * afterwards.
 */
using System;

/// <summary>
/// Character to glyph index table of a font.
/// </summary>
internal class IndexTableRecord : SpreadsheetRecord
{
    private int platformId;
    private int encodingId;
    private int language;
    private int segCountX2;
    private int searchRange;
    private int entrySelector;
    private int rangeShift;
    private int[] endCodes;
    private int[] startCodes;
    private int[] idDeltas;
    private int[] idRangeOffsets;
    private int[] glyphIds;
    private ValueTable charToGlyph;

    /// <summary>
    /// Reads the table and picks the first supported Windows subtable.
    /// </summary>
    internal IndexTableRecord(RecordReader2 reader)
    {
        charToGlyph = new ValueTable();
        // Subtable offsets in the encoding records are relative to this position.
        int tableStart = (int)reader.ajin().Position;
        int version = reader.ajir();
        if (version != 0)
            throw new InvalidOperationException("");

        int tableCount = reader.ajir();
        for (int index = 0; index < tableCount; index++)
        {
            platformId = reader.ajir();
            encodingId = reader.ajir();
            int offset = reader.ajio();
            // Only platform 3 records with encoding 0, 1 or 10 are considered; other records are
            // skipped after their three fields are read.
            if (platformId != 3 || (encodingId != 1 && encodingId != 10 && encodingId != 0))
                continue;

            // Saved so the loop can return to the next encoding record after jumping into a
            // subtable.
            int nextEntry = (int)reader.ajin().Position;
            int subtableStart = tableStart + offset;
            reader.ajin().Position = subtableStart;
            int format = reader.ajir();
            // A format-12 subtable ends the search at once; the position is rewound because
            // ReadSegmentedCoverage consumes the format field itself.
            if (format == 12)
            {
                reader.ajin().Position = subtableStart;
                ReadSegmentedCoverage(reader);
                return;
            }
            if (format != 4)
                continue;

            reader.ajin().Position = subtableStart;
            ReadSegmentMapping(reader);
            // A format-4 subtable does not end the search: unless this was the last record, later
            // matching records are still read and can replace these arrays.
            if (index >= tableCount - 1)
                return;
            reader.ajin().Position = nextEntry;
        }
        // Reached when the loop ends without returning.
        throw new InvalidOperationException("");
    }

    /// <summary>
    /// Reads a segment mapping subtable (format 4).
    /// </summary>
    private void ReadSegmentMapping(RecordReader2 reader)
    {
        int subtableStart = (int)reader.ajin().Position;
        int format = reader.ajir();
        if (format != 4)
            throw new InvalidOperationException("");

        int length = reader.ajir();
        language = reader.ajir();
        segCountX2 = reader.ajir();
        searchRange = reader.ajir();
        entrySelector = reader.ajir();
        rangeShift = reader.ajir();
        // segCountX2 holds twice the segment count, as in the cmap layout.
        int segCount = segCountX2 / 2;
        endCodes = ReadUInt16Array(reader, segCount);
        // Skips the padding value that sits between the end code and start code arrays.
        reader.ajir();
        startCodes = ReadUInt16Array(reader, segCount);
        idDeltas = ReadInt16Array(reader, segCount);
        idRangeOffsets = ReadUInt16Array(reader, segCount);

        int subtableEnd = subtableStart + length;
        // The remaining entries up to the subtable end form the glyph id array; for example, a
        // subtable of length 40 with 32 already consumed leaves (40 - 32) / 2 = 4 entries.
        int glyphCount = (subtableEnd - (int)reader.ajin().Position) / 2;
        // When at least four more positions follow the subtable end in the stream, two extra
        // entries past that end are read as well.
        if (subtableEnd + 4 <= reader.ajin().Length)
            glyphCount += 2;
        glyphIds = ReadUInt16Array(reader, glyphCount);
    }

    /// <summary>
    /// Reads a segmented coverage subtable (format 12).
    /// </summary>
    private void ReadSegmentedCoverage(RecordReader2 reader)
    {
        // Skips the header fields that come before the group count.
        reader.ajir();
        reader.ajir();
        reader.ajio();
        reader.ajio();
        int groupCount = reader.ajio();
        charToGlyph = new ValueTable();
        for (int group = 0; group < groupCount; group++)
        {
            int startCode = reader.ajio();
            int endCode = reader.ajio();
            int glyphId = reader.ajio();
            // Rejects reversed or negative ranges and codes above 0x10FFFF, the Unicode maximum,
            // which also keeps the inner loop from overflowing.
            if (startCode > endCode || startCode < 0 || glyphId < 0 || endCode > 0x10FFFF)
                throw new InvalidOperationException("");

            // Each code in a group takes the next glyph id: start 0x41, end 0x43 and glyph 10 pair
            // 0x41 with 10, 0x42 with 11 and 0x43 with 12.
            for (int code = startCode; code <= endCode; code++)
                charToGlyph.acpv(code, glyphId++);
        }
        // A final 65535 to 0 pair is added, which is the terminator that InitializeValueTable
        // checks for.
        charToGlyph.acpv(65535, 0);
    }

    /// <summary>
    /// Gets every mapped character together with its glyph.
    /// </summary>
    internal CellRangeCollection GetCellRanges(SheetCellSource source, string name)
    {
        CellRangeCollection ranges = new CellRangeCollection();
        // This pass runs only when charToGlyph holds entries.
        if (charToGlyph != null && charToGlyph.acpv() > 0)
        {
            for (int i = 0; i < charToGlyph.acpv(); i++)
            {
                int code = charToGlyph.acpy(i);
                int glyph = (int)charToGlyph.acpv(i);
                CellData data = source.askx(glyph);
                CellReference reference = new CellReference(code, glyph, data.vmb, data.vmc);
                ranges.avqr(reference);
                // Every reference is passed to avqr, and those whose jnn() is 0 are also passed to
                // avqs.
                if (reference.jnn() == 0)
                    ranges.avqs(reference);
            }
        }

        // Segments are walked only when endCodes has been set by ReadSegmentMapping or
        // InitializeValueTable.
        int segCount = endCodes == null ? 0 : endCodes.Length;
        for (int segment = 0; segment < segCount; segment++)
        {
            for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
            {
                int glyph;
                // Code 65535 always maps to glyph 0.
                if (code == 65535)
                {
                    glyph = 0;
                }
                else if (idRangeOffsets[segment] == 0)
                {
                    // Addition binds before the mask, so the sum wraps into 16 bits: code 32 with
                    // delta -40 gives -8 & 65535 = 65528.
                    glyph = code + idDeltas[segment] & 65535;
                    if (glyph == 65535)
                        glyph = 0;
                }
                else if (idRangeOffsets[segment] == 65535)
                {
                    // An offset of 65535 is treated as no glyph.
                    glyph = 0;
                }
                else
                {
                    // idRangeOffset counts from its own slot in idRangeOffsets, which glyphIds
                    // follows, so the remaining segCount - segment slots are subtracted: with
                    // segCount 4, segment 1, offset 8 and code start + 2, the index is 4 + 2 - 4 +
                    // 1 = 3.
                    int glyphIndex = idRangeOffsets[segment] / 2 + (code - startCodes[segment]) - segCount + segment;
                    // An index outside glyphIds falls back to glyph 0 instead of throwing.
                    if (glyphIds == null || glyphIndex < 0 || glyphIndex >= glyphIds.Length)
                    {
                        glyph = 0;
                    }
                    else
                    {
                        glyph = glyphIds[glyphIndex];
                        // Glyph 0 from the array stays 0; any other value gets the segment delta,
                        // wrapped to 16 bits.
                        if (glyph != 0)
                            glyph = glyph + idDeltas[segment] & 65535;
                    }
                }

                CellData data = source.askx(glyph);
                int charCode = code;
                // When source.askv has fewer than 255 entries, codes above 61440 keep only their
                // low 12 bits: 0xF041 becomes 0x041.
                if (source.askv.Length < 255 && code > 61440 && code != 65535)
                    charCode &= 4095;

                CellReference reference = new CellReference(charCode, glyph, data.vmb, data.vmc);
                ranges.avqr(reference);
                if (reference.jnn() == 0)
                    ranges.avqs(reference);
            }
        }
        return ranges;
    }

    /// <summary>
    /// Builds the segment mapping from a character to glyph table.
    /// </summary>
    internal void InitializeValueTable(ValueTable table)
    {
        // If format-12 data is present, the table simply replaces charToGlyph and no segments are
        // built.
        if (charToGlyph != null && charToGlyph.acpv() > 0)
        {
            charToGlyph = table;
            return;
        }

        int last = table.acpv() - 1;
        // The table must end with the 65535 to 0 pair, which becomes the final segment.
        if (table.acpy(last) != 65535 || (int)table.acpv(last) != 0)
            throw new InvalidOperationException("");

        int count = table.acpv();
        segCountX2 = count * 2;
        // searchRange is twice the largest power of two not above count: count 5 gives 2 << 2 = 8,
        // entrySelector log2(4) = 2 and rangeShift 10 - 8 = 2.
        searchRange = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2d));
        entrySelector = (int)(Math.Log(searchRange / 2d) / Math.Log(2d));
        rangeShift = 2 * count - searchRange;
        endCodes = new int[count];
        startCodes = new int[count];
        idDeltas = new int[count];
        idRangeOffsets = new int[count];
        glyphIds = new int[0];
        // Each entry becomes a one-code segment with idRangeOffset 0, so GetCellRanges recovers
        // the glyph as code + (glyph - code) = glyph.
        for (int i = 0; i < count; i++)
        {
            int code = table.acpy(i);
            int glyph = (int)table.acpv(i);
            endCodes[i] = code;
            startCodes[i] = code;
            idDeltas[i] = glyph - code;
        }
    }

    internal override void WriteRecordHeader(RecordWriter2 writer)
    {
        // Writes cmap version 0 and a single encoding record with the stored platform and encoding
        // ids; offset 12 places the subtable right after this header.
        writer.ajik(0);
        writer.ajik(1);
        writer.ajik(platformId);
        writer.ajik(encodingId);
        writer.ajik(12u);
        WriteSegmentMapping(writer);
    }

    private void WriteSegmentMapping(RecordWriter2 writer)
    {
        writer.ajik(4);
        // The 16 covers the seven header fields and the padding value, the four segment arrays add
        // segCountX2 * 4, and each glyph id adds 2: five segments and no glyph ids give 16 + 40 =
        // 56.
        int length = 16 + segCountX2 * 4 + glyphIds.Length * 2;
        writer.ajik(length);
        writer.ajik(language);
        writer.ajik(segCountX2);
        writer.ajik(searchRange);
        writer.ajik(entrySelector);
        writer.ajik(rangeShift);
        // The field order mirrors ReadSegmentMapping, including the padding 0 between the end
        // codes and the start codes.
        WriteArray(endCodes, writer);
        writer.ajik(0);
        WriteArray(startCodes, writer);
        WriteArray(idDeltas, writer);
        WriteArray(idRangeOffsets, writer);
        WriteArray(glyphIds, writer);
    }

    private static int[] ReadUInt16Array(RecordReader2 reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
            values[i] = reader.ajir();
        return values;
    }

    private static int[] ReadInt16Array(RecordReader2 reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
            values[i] = reader.ajiq();
        return values;
    }

    private static void WriteArray(int[] values, RecordWriter2 writer)
    {
        foreach (int value in values)
            writer.ajik(value);
    }
}
