/*
 * Reads, looks up and writes a segment-based character-to-glyph table laid out as a TrueType cmap
 * format 4 subtable. The constructor scans the table directory for platform 3 entries with
 * encoding 0 or 1 and parses the first whose subtable has format 4 into parallel per-segment
 * arrays. LookupBorder expands every segment into one entry per code and pairs each with values
 * from the provider's XF record. LoadBorderTables rebuilds the arrays from key/value pairs as
 * single-code segments. WriteBorderData serializes the result as a one-entry directory followed by
 * the subtable.
 */
using System;

/// <summary>
/// Character to glyph mapping table (segment based, format 4).
/// </summary>
internal class BordersRecord : RecordBase2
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

    internal BordersRecord(RecordReader reader)
    {
        // Subtable offsets in the directory are relative to this table start.
        int start = (int)reader.GetStream().Position;
        int version = reader.ReadUInt16();
        if (version != 0)
            throw new InvalidOperationException("");

        int tableCount = reader.ReadUInt16();
        for (int index = 0; index < tableCount; index++)
        {
            platformId = reader.ReadUInt16();
            encodingId = reader.ReadUInt16();
            int offset = reader.ReadInt32();
            // platformId and encodingId are overwritten on every directory entry, so after a
            // successful return they hold the matching entry, which WriteBorderData writes back.
            if (platformId == 3 && (encodingId == 1 || encodingId == 0))
            {
                // Saved so that a subtable in another format lets the scan continue with the next
                // directory entry.
                int current = (int)reader.GetStream().Position;
                int subtableStart = start + offset;
                reader.GetStream().Position = subtableStart;
                int format = reader.ReadUInt16();
                if (format == 4)
                {
                    // Rewinds because ReadSubtable reads and checks the format word again.
                    reader.GetStream().Position = subtableStart;
                    ReadSubtable(reader);
                    return;
                }
                reader.GetStream().Position = current;
            }
        }
        // Reached when no entry matched, including a directory with zero entries.
        throw new InvalidOperationException("");
    }

    private void ReadSubtable(RecordReader reader)
    {
        int start = (int)reader.GetStream().Position;
        int format = reader.ReadUInt16();
        if (format != 4)
            throw new InvalidOperationException("");

        int length = reader.ReadUInt16();
        language = reader.ReadUInt16();
        segCountX2 = reader.ReadUInt16();
        searchRange = reader.ReadUInt16();
        entrySelector = reader.ReadUInt16();
        rangeShift = reader.ReadUInt16();
        int segCount = segCountX2 / 2;
        endCodes = ReadUInt16Array(reader, segCount);
        // Skips the reserved word that sits between endCodes and startCodes.
        reader.ReadUInt16();
        startCodes = ReadUInt16Array(reader, segCount);
        idDeltas = ReadInt16Array(reader, segCount);
        idRangeOffsets = ReadUInt16Array(reader, segCount);

        int end = start + length;
        int remaining = end - (int)reader.GetStream().Position;
        // The glyph id count comes from the bytes left before the declared end. For example, four
        // segments consume 48 bytes, so a length of 56 leaves 8 bytes, which is four ids. Max
        // keeps the count at zero if the arrays overran the end.
        int glyphCount = Math.Max(0, remaining / 2);
        // When at least four more bytes follow the declared end in the stream, two extra ids are
        // read past it.
        if (end + 4 <= reader.GetStream().Length)
            glyphCount += 2;
        glyphIds = ReadUInt16Array(reader, glyphCount);
    }

    internal BorderCollection LookupBorder(StyleProvider provider, string name)
    {
        BorderCollection result = new BorderCollection();
        int segCount = endCodes.Length;
        for (int segment = 0; segment < segCount; segment++)
        {
            for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
            {
                int glyph;
                // Code 65535 always maps to glyph 0, whatever its segment says.
                if (code == 65535)
                {
                    glyph = 0;
                }
                else if (idRangeOffsets[segment] == 0)
                {
                    // The delta is added modulo 65536. For example, code 65500 with delta 100
                    // gives 65600 & 65535 = 64.
                    glyph = (code + idDeltas[segment]) & 65535;
                    if (glyph == 65535)
                        glyph = 0;
                }
                else if (idRangeOffsets[segment] == 65535)
                {
                    glyph = 0;
                }
                else
                {
                    int offset = code - startCodes[segment];
                    // idRangeOffsets holds a byte offset counted from the segment's own slot, and
                    // glyphIds follows that array. Halving turns it into words, and subtracting
                    // segCount - segment rebases it onto glyphIds. For example, with segCount 4,
                    // segment 2, offset 4 and code one past the start: 2 + 1 - 4 + 2 = 1.
                    int index = idRangeOffsets[segment] / 2 + offset - segCount + segment;
                    if (index < 0 || index >= glyphIds.Length)
                    {
                        glyph = 0;
                    }
                    else
                    {
                        glyph = glyphIds[index];
                        // A glyph of 0 stays 0, and any other glyph also gets the segment delta.
                        if (glyph != 0)
                            glyph = (glyph + idDeltas[segment]) & 65535;
                    }
                }

                XfRecord xf = provider.GetXf(glyph);
                long charCode = code;
                // With fewer than 255 provider entries, codes above 61440 keep only their low 12
                // bits. For example, 61505 & 4095 = 65.
                if (provider.Entries.Length < 255 && code > 61440 && code != 65535)
                    charCode &= 4095L;

                BorderEntry entry = new BorderEntry((char)charCode, glyph, xf.PrimaryValue, xf.SecondaryValue);
                result.Add(entry);
                // Entries whose resulting char code is zero are also registered separately through
                // AddEmpty.
                if (entry.GetCharCode() == 0)
                    result.AddEmpty(entry);
            }
        }
        return result;
    }

    internal void LoadBorderTables(CellRangeSource source)
    {
        // The last pair must map key 65535 to value 0, otherwise this throws.
        int last = source.Count() - 1;
        if (source.GetKey(last) != 65535)
            throw new InvalidOperationException("");
        if ((int)source.GetValue(last) != 0)
            throw new InvalidOperationException("");

        int count = source.Count();
        segCountX2 = count * 2;
        // searchRange is twice the largest power of two that is not above count. For count 5,
        // floor(log2 5) = 2 and 2 << 2 = 8, so entrySelector is 2 and rangeShift is 10 - 8 = 2.
        searchRange = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2d));
        entrySelector = (int)(Math.Log(searchRange / 2d) / Math.Log(2d));
        rangeShift = 2 * count - searchRange;
        endCodes = new int[count];
        startCodes = new int[count];
        idDeltas = new int[count];
        idRangeOffsets = new int[count];
        // All segments use deltas, so idRangeOffsets stays zero and no glyph id array is needed.
        glyphIds = new int[0];

        for (int index = 0; index < source.Count(); index++)
        {
            int code = source.GetKey(index);
            int glyph = (int)source.GetValue(index);
            endCodes[index] = code;
            startCodes[index] = code;
            // The delta is chosen so that code + delta gives back the glyph. For example, code 65
            // with glyph 3 stores -62.
            idDeltas[index] = glyph - code;
        }
    }

    internal override void WriteBorderData(RecordWriter writer)
    {
        writer.WriteUInt16(0);
        writer.WriteUInt16(1);
        writer.WriteUInt16(platformId);
        writer.WriteUInt16(encodingId);
        // Offset 12 is the 4-byte header plus one 8-byte directory entry, so the subtable follows
        // directly.
        writer.WriteUInt32(12u);
        WriteSubtable(writer);
    }

    private void WriteSubtable(RecordWriter writer)
    {
        writer.WriteUInt16(4);
        // 16 bytes cover the 14-byte header and the reserved word. Each of the four segment arrays
        // takes segCountX2 bytes. For example, segCountX2 10 with no glyph ids gives 56.
        int length = 16 + segCountX2 * 4 + glyphIds.Length * 2;
        writer.WriteUInt16(length);
        writer.WriteUInt16(language);
        writer.WriteUInt16(segCountX2);
        writer.WriteUInt16(searchRange);
        writer.WriteUInt16(entrySelector);
        writer.WriteUInt16(rangeShift);
        WriteArray(endCodes, writer);
        writer.WriteUInt16(0);
        WriteArray(startCodes, writer);
        WriteArray(idDeltas, writer);
        WriteArray(idRangeOffsets, writer);
        WriteArray(glyphIds, writer);
    }

    private static int[] ReadUInt16Array(RecordReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
            values[index] = reader.ReadUInt16();
        return values;
    }

    private static int[] ReadInt16Array(RecordReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
            values[index] = reader.ReadInt16();
        return values;
    }

    private static void WriteArray(int[] values, RecordWriter writer)
    {
        foreach (int value in values)
            writer.WriteUInt16(value);
    }
}
