/*
 * Reads a TrueType cmap table, finds the first encoding record with type 3 and flag 0 or 1 whose
 * subtable is format 4, and loads that subtable's segment arrays into the public fields. Lookup
 * walks every segment and turns each character code into a glyph id and a CharMap entry. LoadTable
 * can refill the same fields from a sorted key/value list instead, with one segment per key.
 * SaveTable then writes a cmap with a single encoding record followed by the format 4 subtable
 * built from those fields.
 */
using System;

internal class CmapFormat4Table : FontTable
{
    private const int SupportedFormat = 4;

    internal const int KindNone = 0;
    internal const int KindSimple = 1;
    internal const int KindComposite = 3;
    internal const int FlagClear = 0;
    internal const int FlagSet = 1;
    internal const int ItemLimit = 10;
    internal const int ModeNormal = 0;
    internal const int ModeSecond = 1;
    internal const int ModeThird = 2;
    internal const int ModeFourth = 3;
    internal const int TokenLimit = 25;
    internal const int EnglishUsLocale = 1033;
    internal const int ZeroValue = 0;

    /// <summary>
    /// Hold the fields of the encoding record that was chosen, or of the last one examined;
    /// SaveTable writes them back as its only record.
    /// </summary>
    internal int RecordType;
    internal int RecordFlag;
    internal int Format;
    /// <summary>
    /// Holds twice the number of segments, as stored in the table: ReadSubtable halves it to size
    /// the arrays, and LoadTable doubles the list count.
    /// </summary>
    internal int SegmentCount;
    internal int SearchRange;
    internal int EntrySelector;
    internal int RangeShift;
    internal int[] EndCodes;
    internal int[] StartCodes;
    internal int[] IdDeltas;
    internal int[] IdRangeOffsets;
    internal int[] GlyphIdArray;

    internal CmapFormat4Table(FontDataReader reader)
    {
        // Encoding record offsets are relative to this position, so it is captured before anything
        // else is read.
        int tableStart = (int)reader.ᜂ().Position;
        int version = reader.ᜈ();
        if (version != 0)
            throw new InvalidOperationException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));

        int recordCount = reader.ᜈ();
        for (int i = 0; i < recordCount; i++)
        {
            RecordType = reader.ᜈ();
            RecordFlag = reader.ᜈ();
            int offset = reader.ᜄ();
            // A matching record whose subtable is not format 4 is skipped. If no record matches,
            // the constructor throws after the loop.
            if (RecordType == 3 && (RecordFlag == 1 || RecordFlag == 0))
            {
                // Saving the position lets scanning resume at the next encoding record when the
                // subtable turns out not to be format 4.
                int returnPosition = (int)reader.ᜂ().Position;
                int subtableStart = tableStart + offset;
                reader.ᜂ().Position = subtableStart;
                int format = reader.ᜈ();
                if (format == 4)
                {
                    // Rewinds to the subtable start because ReadSubtable reads and checks the
                    // format field itself.
                    reader.ᜂ().Position = subtableStart;
                    ReadSubtable(reader);
                    return;
                }
                reader.ᜂ().Position = returnPosition;
            }
        }
        throw new InvalidOperationException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11));
    }

    private void ReadSubtable(FontDataReader reader)
    {
        int start = (int)reader.ᜂ().Position;
        int format = reader.ᜈ();
        if (format != 4)
            throw new InvalidOperationException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4));

        int length = reader.ᜈ();
        Format = reader.ᜈ();
        SegmentCount = reader.ᜈ();
        SearchRange = reader.ᜈ();
        EntrySelector = reader.ᜈ();
        RangeShift = reader.ᜈ();
        int segments = SegmentCount / 2;
        EndCodes = ReadUInt16Array(reader, segments);
        // Skips the reserved field between the end and start code arrays; WriteSubtable writes 0
        // in its place.
        reader.ᜈ();
        StartCodes = ReadUInt16Array(reader, segments);
        IdDeltas = ReadInt16Array(reader, segments);
        IdRangeOffsets = ReadUInt16Array(reader, segments);

        int end = start + length;
        // The glyph id array takes whatever remains up to start plus length, at two bytes per
        // entry. When at least four more bytes follow that end, two extra entries are taken. Max
        // keeps the count from going negative.
        int glyphCount = (end - (int)reader.ᜂ().Position) / 2;
        if (end + 4 <= reader.ᜂ().Length)
            glyphCount += 2;
        glyphCount = Math.Max(0, glyphCount);
        GlyphIdArray = ReadUInt16Array(reader, glyphCount);
    }

    internal CharMap Lookup(FontFile font, string name)
    {
        CharMap map = new CharMap();
        int segments = EndCodes.Length;
        for (int segment = 0; segment < segments; segment++)
        {
            // Each segment covers start through end inclusive, and a segment whose start exceeds
            // its end yields no entries.
            for (int code = StartCodes[segment]; code <= EndCodes[segment]; code++)
            {
                int glyphId;
                if (code == 65535)
                {
                    glyphId = 0;
                }
                else
                {
                    int rangeOffset = IdRangeOffsets[segment];
                    if (rangeOffset == 0)
                    {
                        // Example: code 65 with delta -29 gives 36. A negative sum wraps through
                        // the mask, and a result of 65535 is treated as glyph 0.
                        glyphId = (code + IdDeltas[segment]) & 65535;
                        if (glyphId == 65535)
                            glyphId = 0;
                    }
                    else if (rangeOffset == 65535)
                    {
                        glyphId = 0;
                    }
                    else
                    {
                        // The range offset is counted from the segment's own IdRangeOffsets slot,
                        // which lies segments minus segment entries before GlyphIdArray. Example:
                        // 4 segments, segment 1, offset 8, code 2 past start gives 4 + 2 - 4 + 1 =
                        // 3.
                        int index = IdRangeOffsets[segment] / 2 + (code - StartCodes[segment]) - segments + segment;
                        if (index >= 0 && index < GlyphIdArray.Length)
                        {
                            glyphId = GlyphIdArray[index];
                            if (glyphId != 0)
                                glyphId = (glyphId + IdDeltas[segment]) & 65535;
                        }
                        else
                        {
                            glyphId = 0;
                        }
                    }
                }

                GlyphInfo glyph = font.ᜀ(glyphId);
                long charCode = code;
                // Codes above 61440 keep only their low 12 bits under this condition. Example:
                // 61505 becomes 65.
                if (font.zka.Length < 255 && code > 61440 && code != 65535)
                    charCode &= 4095L;

                CharMapEntry entry = new CharMapEntry((char)charCode, glyphId, glyph.yjw, glyph.ᜁ);
                map.ᜀ(entry);
                if (entry.ᜃ() == 0)
                    map.ᜁ(entry);
            }
        }
        return map;
    }

    internal void LoadTable(SortedKeyValueList list)
    {
        // The last list entry must be key 65535 with value 0, or LoadTable throws.
        int last = list.Count() - 1;
        if (list.GetKeyByIndex(last) != 65535)
            throw new InvalidOperationException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5));
        if ((int)list.GetValueByIndex(last) != 0)
            throw new InvalidOperationException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5));

        int count = list.Count();
        SegmentCount = count * 2;
        // Example: a count of 5 gives a SearchRange of 2 << 2 = 8, an EntrySelector of 2 and a
        // RangeShift of 10 - 8 = 2.
        SearchRange = 2 << (int)Math.Floor(Math.Log((double)count) / Math.Log(2d));
        EntrySelector = (int)(Math.Log(SearchRange / 2d) / Math.Log(2d));
        RangeShift = 2 * count - SearchRange;
        EndCodes = new int[count];
        StartCodes = new int[count];
        IdDeltas = new int[count];
        IdRangeOffsets = new int[count];
        GlyphIdArray = new int[0];

        // Each key becomes a one-code segment with no range offset and an empty glyph array, so
        // Lookup resolves it purely through the delta.
        for (int i = 0; i < list.Count(); i++)
        {
            int key = list.GetKeyByIndex(i);
            int value = (int)list.GetValueByIndex(i);
            EndCodes[i] = key;
            StartCodes[i] = key;
            // Example: key 65 with value 36 stores delta -29. Lookup then computes (65 - 29) &
            // 65535 = 36.
            IdDeltas[i] = value - key;
        }
    }

    internal override void SaveTable(FontDataWriter writer)
    {
        writer.ᜃ(0);
        writer.ᜃ(1);
        writer.ᜃ(RecordType);
        writer.ᜃ(RecordFlag);
        // 12 is the four-byte header plus one eight-byte encoding record, so the subtable starts
        // right after it.
        writer.ᜀ(12u);
        WriteSubtable(writer);
    }

    private void WriteSubtable(FontDataWriter writer)
    {
        writer.ᜃ(4);
        // 16 covers the seven header fields plus the reserved field. SegmentCount times 4 gives
        // eight bytes per segment, one entry in each of the four arrays. Example: 5 segments with
        // no glyph ids gives 16 + 40 = 56.
        int length = 16 + SegmentCount * 4 + GlyphIdArray.Length * 2;
        writer.ᜃ(length);
        writer.ᜃ(Format);
        writer.ᜃ(SegmentCount);
        writer.ᜃ(SearchRange);
        writer.ᜃ(EntrySelector);
        writer.ᜃ(RangeShift);
        WriteArray(EndCodes, writer);
        writer.ᜃ(0);
        WriteArray(StartCodes, writer);
        WriteArray(IdDeltas, writer);
        WriteArray(IdRangeOffsets, writer);
        WriteArray(GlyphIdArray, writer);
    }

    private static int[] ReadUInt16Array(FontDataReader reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.ᜈ();
        }
        return values;
    }

    private static int[] ReadInt16Array(FontDataReader reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.ᜅ();
        }
        return values;
    }

    private static void WriteArray(int[] values, FontDataWriter writer)
    {
        foreach (int value in values)
        {
            writer.ᜃ(value);
        }
    }
}
