/*
 * Parses and writes a TrueType/OpenType cmap, using only a format 4 subtable on platform 3 with
 * encoding 1 or 0. The constructor scans the encoding records, seeks to the first subtable that
 * qualifies and reads its segment arrays into fields. InitializeTables can build those arrays from
 * a CharacterMap instead. LookupCharacterEntry expands every segment into mappings for each
 * character, and WriteTo emits a table with one record from the same fields, so one of the first
 * two must fill the arrays first.
 */
using System;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class TimingEffectReader : StreamSerializer
{
    internal TimingEffectReader(RecordReader reader)
    {
        // Subtable offsets in the encoding records are relative to this position.
        int start = (int)reader.GetStream().Position;
        int version = reader.ReadUInt16();
        if (version != 0)
        {
            throw new InvalidOperationException(AnimationEffectCollection.b("", 11));
        }
        int tableCount = reader.ReadUInt16();
        for (int i = 0; i < tableCount; i++)
        {
            // These fields are overwritten for each record, so after a match they hold the chosen
            // pair, which WriteTo writes back.
            platformId = reader.ReadUInt16();
            encodingId = reader.ReadUInt16();
            int offset = reader.ReadInt32();
            if (platformId != 3 || (encodingId != 1 && encodingId != 0))
            {
                continue;
            }
            // Saving the position lets the scan resume at the next record when the subtable is not
            // format 4.
            int saved = (int)reader.GetStream().Position;
            int subtableStart = start + offset;
            reader.GetStream().Position = subtableStart;
            int format = reader.ReadUInt16();
            if (format == 4)
            {
                reader.GetStream().Position = subtableStart;
                ReadSubtable(reader);
                return;
            }
            reader.GetStream().Position = saved;
        }
        throw new InvalidOperationException(AnimationEffectCollection.b("", 11));
    }

    private void ReadSubtable(RecordReader reader)
    {
        int start = (int)reader.GetStream().Position;
        int format = reader.ReadUInt16();
        if (format != 4)
        {
            throw new InvalidOperationException(AnimationEffectCollection.b("", 14));
        }
        int length = reader.ReadUInt16();
        language = reader.ReadUInt16();
        segCountX2 = reader.ReadUInt16();
        searchRange = reader.ReadUInt16();
        entrySelector = reader.ReadUInt16();
        rangeShift = reader.ReadUInt16();
        int segmentCount = segCountX2 / 2;
        endCodes = ReadUInt16Array(reader, segmentCount);
        // Skips the reserved pad word between endCodes and startCodes.
        reader.ReadUInt16();
        startCodes = ReadUInt16Array(reader, segmentCount);
        idDeltas = ReadInt16Array(reader, segmentCount);
        idRangeOffsets = ReadUInt16Array(reader, segmentCount);
        int end = start + length;
        int remaining = end - (int)reader.GetStream().Position;
        // The bytes left up to the declared end are glyph IDs, two bytes each. When at least four
        // more bytes follow that end in the stream, two extra entries are read past it.
        int glyphCount = remaining / 2;
        if (end + 4 <= reader.GetStream().Length)
        {
            glyphCount += 2;
        }
        glyphIds = ReadUInt16Array(reader, glyphCount);
    }

    internal KeyedItemTable LookupCharacterEntry(EntryTable table, string fontName)
    {
        KeyedItemTable result = new KeyedItemTable();
        int segmentCount = endCodes.Length;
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
                        // The delta is signed and the sum is wrapped to 16 bits: code 65 with
                        // delta -29 gives glyph 36.
                        glyph = code + idDeltas[segment] & 65535;
                        if (glyph == 65535)
                        {
                            glyph = 0;
                        }
                    }
                    else if (rangeOffset == 65535)
                    {
                        glyph = 0;
                    }
                    else
                    {
                        // The range offset counts bytes from this segment's entry into the
                        // glyphIds that follow the array. Halving it and subtracting the entries
                        // still left gives an index. With 4 segments, segment 1, offset 8 and a
                        // code two past the start, the index is 4 + 2 - 4 + 1 = 3.
                        int index = idRangeOffsets[segment] / 2 + (code - startCodes[segment]) - segmentCount + segment;
                        glyph = glyphIds[index];
                        if (glyph != 0)
                        {
                            glyph = glyph + idDeltas[segment] & 65535;
                        }
                    }
                }
                ValuePair entry = table.GetEntry(glyph);
                long charCode = code;
                // In tables with fewer than 255 entries, codes 61441 to 65534 keep only their low
                // 12 bits, so 0xF041 is registered as 0x41.
                if (table.Entries.Length < 255 && code > 61440 && code != 65535)
                {
                    charCode &= 4095L;
                }
                CharMapping mapping = new CharMapping((char)charCode, glyph, entry.First, entry.Second);
                result.Register(mapping);
                // Every mapping to glyph 0 overwrites Default, so the last one found is kept.
                if (mapping.GetGlyphIndex() == 0)
                {
                    result.Default = mapping;
                }
            }
        }
        return result;
    }

    internal void InitializeTables(CharacterMap map)
    {
        int last = map.GetCount() - 1;
        // The last entry must be the 65535 terminator, mapped to glyph 0.
        if (map.GetCharCode(last) != 65535)
        {
            throw new InvalidOperationException(AnimationEffectCollection.b("", 6));
        }
        if ((int)map.GetGlyphId(last) != 0)
        {
            throw new InvalidOperationException(AnimationEffectCollection.b("", 6));
        }
        int segmentCount = map.GetCount();
        segCountX2 = segmentCount * 2;
        // For 5 entries, floor(log2 5) is 2, so searchRange is 8, entrySelector is 2 and
        // rangeShift is 10 - 8 = 2.
        searchRange = 2 << (int)Math.Floor(Math.Log((double)segmentCount) / Math.Log(2d));
        entrySelector = (int)(Math.Log(searchRange / 2d) / Math.Log(2d));
        rangeShift = 2 * segmentCount - searchRange;
        endCodes = new int[segmentCount];
        startCodes = new int[segmentCount];
        idDeltas = new int[segmentCount];
        idRangeOffsets = new int[segmentCount];
        glyphIds = new int[0];
        // Each character gets its own segment of one code, whose delta makes code + delta equal
        // its glyph. idRangeOffsets stay zero and glyphIds stay empty, so lookup always takes the
        // delta path.
        for (int c = 0; c < map.GetCount(); c++)
        {
            int charCode = map.GetCharCode(c);
            int glyph = (int)map.GetGlyphId(c);
            endCodes[c] = charCode;
            startCodes[c] = charCode;
            idDeltas[c] = glyph - charCode;
        }
    }

    internal override void WriteTo(RecordWriter writer)
    {
        writer.WriteUInt16(0);
        writer.WriteUInt16(1);
        writer.WriteUInt16(platformId);
        writer.WriteUInt16(encodingId);
        // The 4-byte header plus the single 8-byte encoding record places the subtable at offset
        // 12.
        writer.WriteUInt32(12u);
        WriteSubtable(writer);
    }

    private void WriteSubtable(RecordWriter writer)
    {
        writer.WriteUInt16(4);
        // Seven 2-byte header fields plus the 2-byte pad make 16, and each of the four segment
        // arrays takes segCountX2 bytes.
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
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.ReadUInt16();
        }
        return values;
    }

    private static int[] ReadInt16Array(RecordReader reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.ReadInt16();
        }
        return values;
    }

    private static void WriteArray(int[] values, RecordWriter writer)
    {
        foreach (int value in values)
        {
            // Each value, including the signed deltas, is written as one 16-bit word.
            writer.WriteUInt16(value);
        }
    }
}
