/*
 * Reads and writes a cmap table holding a single format 4 subtable, which maps 16-bit character
 * codes to glyph indices in segments. The constructor scans the encoding records for platform 3
 * with encoding 1 or 0. It hands the first such subtable whose format is 4 to ReadFormat4, which
 * fills the segment arrays. GetGlyphMap expands those arrays into a GlyphMap. BuildSegments
 * replaces them with one segment per code, so that WriteEncodingRecord and WriteFormat4 can emit a
 * fresh table.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class CmapFormat4Subtable : SubtableBase
{
    internal CmapFormat4Subtable(TableReader reader)
    {
        int tableStart = (int)reader.aflm().Position;
        int version = reader.aflq();
        if (version != 0)
        {
            throw new InvalidOperationException(CellsColor.b("籬蹨ꑱ羳⠵훷甹픻뛽ꉿ", 0));
        }
        int tableCount = reader.aflq();
        for (int record = 0; record < tableCount; record++)
        {
            /// <summary>
            /// Each record holds a platform, an encoding and an offset relative to tableStart. afjd
            /// and afje are overwritten for every record, so after a match they hold the matched
            /// pair, which WriteEncodingRecord writes back.
            /// </summary>
            afjd = reader.aflq();
            afje = reader.aflq();
            int offset = reader.afln();
            if (afjd != 3)
            {
                continue;
            }
            if (afje != 1)
            {
                if (afje != 0)
                {
                    continue;
                }
                // The position is saved so that a subtable that is not format 4 lets the loop
                // resume at the next encoding record.
                int savedPosition = (int)reader.aflm().Position;
                int subtablePosition = tableStart + offset;
                reader.aflm().Position = subtablePosition;
                int format = reader.aflq();
                if (format != 4)
                {
                    reader.aflm().Position = savedPosition;
                    continue;
                }
                reader.aflm().Position = subtablePosition;
                ReadFormat4(reader);
                return;
            }
            /// <summary>
            /// Encoding 1 gets the same handling as encoding 0 above.
            /// </summary>
            int savedPosition2 = (int)reader.aflm().Position;
            int subtablePosition2 = tableStart + offset;
            reader.aflm().Position = subtablePosition2;
            int format2 = reader.aflq();
            if (format2 != 4)
            {
                reader.aflm().Position = savedPosition2;
                continue;
            }
            reader.aflm().Position = subtablePosition2;
            ReadFormat4(reader);
            return;
        }
        // Reached when no record qualifies, including a table with zero records.
        throw new InvalidOperationException(CellsColor.b("籬蹨ꑱ羳⠵훷甹픻뛽ꉿ", 0));
    }

    private void ReadFormat4(TableReader reader)
    {
        int subtableStart = (int)reader.aflm().Position;
        int format = reader.aflq();
        if (format != 4)
        {
            throw new InvalidOperationException(CellsColor.b("涻爹뉽ᵾ冯ꑀ匂睄痆༈ꩊ튌템ฎ０鞒뢔꺖", 10));
        }
        int length = reader.aflq();
        afjf = reader.aflq();
        afjg = reader.aflq();
        afjh = reader.aflq();
        afji = reader.aflq();
        afjj = reader.aflq();
        // afjg holds the segment count doubled, so halving it gives the length of each segment
        // array. afjh, afji and afjj are only kept for writing.
        int segmentCount = afjg / 2;
        afjk = ReadUInt16Array(reader, segmentCount);
        // Skips the 16-bit pad between end codes and start codes.
        reader.aflq();
        afjl = ReadUInt16Array(reader, segmentCount);
        afjm = ReadInt16Array(reader, segmentCount);
        afjn = ReadUInt16Array(reader, segmentCount);
        // The bytes that length leaves after the arrays form the glyph array, two bytes per entry.
        // With 4 segments the arrays end 48 bytes in, so a length of 56 gives 4 entries. A
        // negative remainder is clamped to zero.
        int subtableEnd = subtableStart + length;
        int remaining = subtableEnd - (int)reader.aflm().Position;
        int glyphCount = Math.Max(0, remaining / 2);
        // With at least four bytes past the subtable end, two extra entries are read beyond it;
        // GetGlyphMap range-checks indices against the final array length.
        if (subtableEnd + 4 <= reader.aflm().Length)
        {
            glyphCount += 2;
        }
        afjo = ReadUInt16Array(reader, glyphCount);
    }

    internal GlyphMap GetGlyphMap(FontFile font, string fontName)
    {
        GlyphMap map = new GlyphMap();
        int segmentCount = afjk.Length;
        for (int segment = 0; segment < segmentCount; segment++)
        {
            for (int code = afjl[segment]; code <= afjk[segment]; code++)
            {
                int glyphIndex;
                // 65535 is the closing code of a format 4 table and always maps to glyph 0.
                if (code == 65535)
                {
                    glyphIndex = 0;
                }
                else
                {
                    int rangeOffset = afjn[segment];
                    if (rangeOffset == 0)
                    {
                        // Addition binds tighter than the mask, so the sum wraps to 16 bits. Code
                        // 65 with delta -29 gives 36. Code 32 with delta -33 gives 65535, which is
                        // forced to 0.
                        glyphIndex = code + afjm[segment] & 0xFFFF;
                        if (glyphIndex == 65535)
                        {
                            glyphIndex = 0;
                        }
                    }
                    else if (rangeOffset == 65535)
                    {
                        glyphIndex = 0;
                    }
                    else
                    {
                        // The range offset counts bytes from this segment's slot in the
                        // range-offset array, which directly precedes the glyph array. Halving it,
                        // adding the code's position and stepping back over the remaining segments
                        // lands in the glyph array: 4 segments, segment 1, offset 8 and code
                        // start+2 give 4 + 2 - 4 + 1 = 3. An out-of-range index gives glyph 0.
                        int arrayIndex = rangeOffset / 2 + (code - afjl[segment]) - segmentCount + segment;
                        glyphIndex = (arrayIndex >= 0 && arrayIndex < afjo.Length) ? afjo[arrayIndex] : 0;
                        if (glyphIndex != 0)
                        {
                            glyphIndex = glyphIndex + afjm[segment] & 0xFFFF;
                        }
                    }
                }
                GlyphInfo glyph = font.amuo(glyphIndex);
                long charCode = code;
                // When amum has fewer than 255 entries, codes above 61440 other than 65535 keep
                // only their low 12 bits, so 0xF041 becomes character 0x041.
                if (font.amum.Length < 255 && code > 61440 && code != 65535)
                {
                    charCode &= 4095L;
                }
                CharMapping mapping = new CharMapping((char)charCode, glyphIndex, glyph.acrj, glyph.acrk);
                map.ayes(mapping);
                // Mappings whose afhh() is zero are also passed to ayet.
                if (mapping.afhh() == 0)
                {
                    map.ayet(mapping);
                }
            }
        }
        return map;
    }

    internal void BuildSegments(CodeRangeSource source)
    {
        // The source must end with code 65535 mapped to glyph 0. An empty source makes last -1
        // here.
        int last = source.wuo() - 1;
        if (source.wur(last) != 65535)
        {
            throw new InvalidOperationException(CellsColor.b("뢂ᝄ摆⹈⪊哌誎", 7));
        }
        if ((int)source.wuo(last) != 0)
        {
            throw new InvalidOperationException(CellsColor.b("뢂ᝄ摆⹈⪊哌誎", 7));
        }
        int segmentCount = source.wuo();
        afjg = segmentCount * 2;
        // For 5 segments: floor(log2 5) is 2, so afjh is 2 << 2 = 8, afji is log2(4) = 2 and afjj
        // is 10 - 8 = 2.
        afjh = 2 << (int)Math.Floor(Math.Log(segmentCount) / Math.Log(2.0));
        afji = (int)(Math.Log(afjh / 2.0) / Math.Log(2.0));
        afjj = 2 * segmentCount - afjh;
        afjk = new int[segmentCount];
        afjl = new int[segmentCount];
        afjm = new int[segmentCount];
        afjn = new int[segmentCount];
        // Range offsets stay zero and the glyph array is empty, so every segment maps through its
        // delta alone.
        afjo = new int[0];
        for (int index = 0; index < source.wuo(); index++)
        {
            int code = source.wur(index);
            int glyph = (int)source.wuo(index);
            afjk[index] = code;
            afjl[index] = code;
            // Each entry becomes a one-code segment. Code 65 for glyph 36 gives start and end 65
            // and a delta of -29, which GetGlyphMap turns back into 36.
            afjm[index] = glyph - code;
        }
    }

    internal override void WriteEncodingRecord(TableWriter writer)
    {
        writer.aflj(0);
        writer.aflj(1);
        writer.aflj(afjd);
        writer.aflj(afje);
        // 12 is the size of this header, four 16-bit fields plus a 32-bit offset, so the subtable
        // follows directly.
        writer.aflj(12u);
        WriteFormat4(writer);
    }

    private void WriteFormat4(TableWriter writer)
    {
        writer.aflj(4);
        // The 16 bytes cover the seven header fields and the pad. Each of the four segment arrays
        // adds afjg bytes, so 5 segments and no glyph entries give 16 + 40 = 56.
        int length = 16 + afjg * 4 + afjo.Length * 2;
        writer.aflj(length);
        writer.aflj(afjf);
        writer.aflj(afjg);
        writer.aflj(afjh);
        writer.aflj(afji);
        writer.aflj(afjj);
        WriteArray(afjk, writer);
        writer.aflj(0);
        WriteArray(afjl, writer);
        WriteArray(afjm, writer);
        WriteArray(afjn, writer);
        WriteArray(afjo, writer);
    }

    private static int[] ReadUInt16Array(TableReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = reader.aflq();
        }
        return values;
    }

    private static int[] ReadInt16Array(TableReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = reader.aflp();
        }
        return values;
    }

    private static void WriteArray(int[] values, TableWriter writer)
    {
        foreach (int value in values)
        {
            writer.aflj(value);
        }
    }
}
