/*
 * Reads, builds and writes a TrueType/OpenType 'cmap' table holding one format 4 (segment mapping)
 * subtable. The constructor scans the encoding records for a Windows Unicode or Symbol entry whose
 * subtable is format 4, and loads its header and parallel segment arrays. It throws if no record
 * qualifies. ResolveEntries walks every code in every segment, maps it to a glyph by the format 4
 * rules, and pairs it with metrics from the caller. InitializeTables instead fills the arrays from
 * a character-to-glyph list, one segment per character. WriteContent writes the fields back in
 * format 4 layout, using the platform and encoding ids the instance holds.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class SparseTableRecord : RecordBase2
{
    private int m_platformId;
    private int m_encodingId;
    private int m_language;
    private int m_segCountX2;
    private int m_searchRange;
    private int m_entrySelector;
    private int m_rangeShift;
    private int[] m_endCodes;
    private int[] m_startCodes;
    private int[] m_idDeltas;
    private int[] m_idRangeOffsets;
    private int[] m_glyphIds;

    internal SparseTableRecord(BinaryStreamReader reader)
    {
        // Subtable offsets in encoding records are relative to the table start, so the start is
        // captured before any field is read.
        int tableStart = (int)reader.GetStream().Position;
        int version = reader.ReadUInt16();
        if (version != 0)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 5));
        }

        int tableCount = reader.ReadUInt16();
        for (int i = 0; i < tableCount; i++)
        {
            // These fields are overwritten on each record, so after a successful read they hold
            // the chosen record's ids.
            m_platformId = reader.ReadUInt16();
            m_encodingId = reader.ReadUInt16();
            int offset = reader.ReadUInt32();

            // Only the Windows Unicode and Windows Symbol encodings are supported
            if (m_platformId != 3 || (m_encodingId != 1 && m_encodingId != 0))
            {
                continue;
            }

            // Seeks out to check the subtable format and then seeks back, so a subtable that is
            // not format 4 leaves the stream at the next encoding record.
            int returnPosition = (int)reader.GetStream().Position;
            int subtableStart = tableStart + offset;
            reader.GetStream().Position = subtableStart;
            int format = reader.ReadUInt16();
            if (format != 4)
            {
                reader.GetStream().Position = returnPosition;
                continue;
            }

            // Rewinds because ReadSubtable reads the format word again and measures the length
            // from the subtable start.
            reader.GetStream().Position = subtableStart;
            ReadSubtable(reader);
            return;
        }

        throw new InvalidOperationException(RecordTableEnumerator.b("", 5));
    }

    private void ReadSubtable(BinaryStreamReader reader)
    {
        int subtableStart = (int)reader.GetStream().Position;
        int format = reader.ReadUInt16();
        if (format != 4)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 7));
        }

        int length = reader.ReadUInt16();
        m_language = reader.ReadUInt16();
        m_segCountX2 = reader.ReadUInt16();
        m_searchRange = reader.ReadUInt16();
        m_entrySelector = reader.ReadUInt16();
        m_rangeShift = reader.ReadUInt16();

        // The four segment arrays are parallel, each with segCountX2 / 2 entries, and a reserved
        // word sits between the end codes and the start codes.
        int segmentCount = m_segCountX2 / 2;
        m_endCodes = ReadUInt16Array(reader, segmentCount);
        // reserved pad
        reader.ReadUInt16();
        m_startCodes = ReadUInt16Array(reader, segmentCount);
        m_idDeltas = ReadInt16Array(reader, segmentCount);
        m_idRangeOffsets = ReadUInt16Array(reader, segmentCount);

        int subtableEnd = subtableStart + length;
        // The glyph id array fills whatever space the declared length leaves. With length 40 and 2
        // segments, the header and arrays take 32 bytes, leaving 8 bytes or 4 ids. Two more ids
        // are read when the stream has at least 4 bytes past the subtable end.
        int glyphCount = Math.Max(0, (subtableEnd - (int)reader.GetStream().Position) / 2);
        if (subtableEnd + 4 <= reader.GetStream().Length)
        {
            glyphCount += 2;
        }
        m_glyphIds = ReadUInt16Array(reader, glyphCount);
    }

    internal ResultSet ResolveEntries(TableSource source, string fontName)
    {
        ResultSet result = new ResultSet();
        int segmentCount = m_endCodes.Length;

        for (int segment = 0; segment < segmentCount; segment++)
        {
            for (int code = m_startCodes[segment]; code <= m_endCodes[segment]; code++)
            {
                int glyphId;
                if (code == 65535)
                {
                    glyphId = 0;
                }
                else
                {
                    int rangeOffset = m_idRangeOffsets[segment];
                    if (rangeOffset == 0)
                    {
                        // '+' binds tighter than '&', so this is (code + delta) modulo 65536. Code
                        // 65 with delta -29 gives glyph 36.
                        glyphId = code + m_idDeltas[segment] & 65535;
                        if (glyphId == 65535)
                        {
                            glyphId = 0;
                        }
                    }
                    else if (rangeOffset == 65535)
                    {
                        glyphId = 0;
                    }
                    else
                    {
                        // idRangeOffset is a byte offset from this segment's slot in the range
                        // offset array. Halving it and subtracting the segCount - segment slots
                        // left in that array gives an index into the glyph id array. For example,
                        // with 3 segments, segment 1, offset 4 and the second code of the range: 2
                        // + 1 - 3 + 1 = 1. An index out of range gives glyph 0.
                        int index = m_idRangeOffsets[segment] / 2 + (code - m_startCodes[segment]) - segmentCount + segment;
                        glyphId = (index >= 0 && index < m_glyphIds.Length) ? m_glyphIds[index] : 0;
                        if (glyphId != 0)
                        {
                            // The delta is applied only to non-zero glyphs taken from the array,
                            // again modulo 65536.
                            glyphId = glyphId + m_idDeltas[segment] & 65535;
                        }
                    }
                }

                NumberFormat metrics = source.GetMetrics(glyphId);
                long charCode = code;
                // Symbol fonts map their characters into the private area
                if (source.Glyphs.Length < 255 && code > 61440 && code != 65535)
                {
                    charCode &= 4095L;
                }

                CharCell cell = new CharCell((char)charCode, glyphId, metrics.Width, metrics.Height);
                result.Add(cell);
                // Cells whose code is zero are also recorded separately through AddEmpty.
                if (cell.GetCode() == 0)
                {
                    result.AddEmpty(cell);
                }
            }
        }

        return result;
    }

    internal void InitializeTables(CellIndecydaRel source)
    {
        // The list must end with code 65535 mapped to glyph 0, the closing segment that format 4
        // requires. Otherwise this throws.
        int last = source.GetCount() - 1;
        if (source.GetCharCode(last) != 65535)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 6));
        }
        if ((int)source.GetGlyph(last) != 0)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 6));
        }

        int count = source.GetCount();
        m_segCountX2 = count * 2;
        // For 5 segments, floor(log2 5) = 2, so searchRange = 2 << 2 = 8, entrySelector = log2(4)
        // = 2 and rangeShift = 10 - 8 = 2.
        m_searchRange = 2 << (int)Math.Floor(Math.Log((double)count) / Math.Log(2d));
        m_entrySelector = (int)(Math.Log(m_searchRange / 2d) / Math.Log(2d));
        m_rangeShift = 2 * count - m_searchRange;
        m_endCodes = new int[count];
        m_startCodes = new int[count];
        m_idDeltas = new int[count];
        m_idRangeOffsets = new int[count];
        m_glyphIds = new int[0];

        // Each character becomes its own one-code segment mapped only by delta, so range offsets
        // stay zero and no glyph id array is needed.
        for (int i = 0; i < count; i++)
        {
            int charCode = source.GetCharCode(i);
            int glyph = (int)source.GetGlyph(i);
            m_endCodes[i] = charCode;
            m_startCodes[i] = charCode;
            m_idDeltas[i] = glyph - charCode;
        }
    }

    internal override void WriteContent(BinaryStreamWriter writer)
    {
        writer.WriteUInt16(0);
        writer.WriteUInt16(1);
        writer.WriteUInt16(m_platformId);
        writer.WriteUInt16(m_encodingId);
        // The subtable starts right after the 4-byte table header and the single 8-byte encoding
        // record, hence offset 12.
        writer.WriteUInt32(12u);
        WriteSubtable(writer);
    }

    private void WriteSubtable(BinaryStreamWriter writer)
    {
        writer.WriteUInt16(4);
        // There are 16 bytes of fixed fields (seven header words plus the reserved pad) and four
        // segment arrays of segCount words each, which is segCountX2 * 4 bytes. Five segments and
        // no glyph ids give 56.
        int length = 16 + m_segCountX2 * 4 + m_glyphIds.Length * 2;
        writer.WriteUInt16(length);
        writer.WriteUInt16(m_language);
        writer.WriteUInt16(m_segCountX2);
        writer.WriteUInt16(m_searchRange);
        writer.WriteUInt16(m_entrySelector);
        writer.WriteUInt16(m_rangeShift);
        WriteArray(m_endCodes, writer);
        writer.WriteUInt16(0);
        WriteArray(m_startCodes, writer);
        WriteArray(m_idDeltas, writer);
        WriteArray(m_idRangeOffsets, writer);
        WriteArray(m_glyphIds, writer);
    }

    private static int[] ReadUInt16Array(BinaryStreamReader reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.ReadUInt16();
        }
        return values;
    }

    private static int[] ReadInt16Array(BinaryStreamReader reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            // Deltas are signed, unlike the other arrays, so they are read with ReadInt16.
            values[i] = reader.ReadInt16();
        }
        return values;
    }

    private static void WriteArray(int[] values, BinaryStreamWriter writer)
    {
        for (int i = 0; i < values.Length; i++)
        {
            writer.WriteUInt16(values[i]);
        }
    }
}
