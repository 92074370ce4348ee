/*
 * Reads a table made of a 16-bit marker, a row count and rows of platform id, encoding id and
 * 32-bit offset, then follows the first platform 3 row with encoding 0, 1 or 10 that points at a
 * format 12 or format 4 block. A format 12 block fills the m_table group map and ends the scan at
 * once, while a format 4 block fills the parallel segment arrays and the scan goes on unless it
 * was the last row. SearchRanges turns both forms into CellRanges by resolving each code to an
 * index and asking WorksheetCells for that index's size. InitializeTable can rebuild the segments
 * from an IndexTable, and WriteRecord then writes one row followed by a single format 4 block.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class BlockIndexRecord : RecordBase
{
    #region Fields

    /// <summary>
    /// m_iPlatformId and m_iEncodingId keep the ids of the last row the constructor read, and
    /// WriteRecord writes them back into its single output row.
    /// </summary>
    private int m_iPlatformId;
    private int m_iEncodingId;
    private int m_language;
    /// <summary>
    /// Segment header values, either read from the block or computed by InitializeTable;
    /// m_segCountX2 is twice the segment count, and WriteSegments uses it to size the block.
    /// </summary>
    private int m_segCountX2;
    private int m_searchRange;
    private int m_entrySelector;
    private int m_rangeShift;
    /// <summary>
    /// Parallel arrays indexed by segment: segment i covers codes m_startCodes[i]..m_endCodes[i]
    /// and resolves them with m_idDeltas[i] and m_idRangeOffsets[i]; m_glyphIndices is the trailing
    /// lookup array that nonzero range offsets point into.
    /// </summary>
    private int[] m_endCodes;
    private int[] m_startCodes;
    private int[] m_idDeltas;
    private int[] m_idRangeOffsets;
    private int[] m_glyphIndices;
    /// <summary>
    /// Explicit code-to-index map filled by ReadGroups; SearchRanges emits its entries before the
    /// segments, and if it holds entries InitializeTable only swaps it for the new table.
    /// </summary>
    private IndexTable m_table;

    #endregion

    #region Constructors

    internal BlockIndexRecord(RecordReader reader)
    {
        this.m_table = new IndexTable();

        // Row offsets are measured from this start position, not from the start of the stream.
        int pos = (int)reader.Stream.Position;
        int marker = reader.ReadUInt16();
        if (marker != 0)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 3));
        }

        int rows = reader.ReadUInt16();
        for (int i = 0; i < rows; i++)
        {
            m_iPlatformId = reader.ReadUInt16();
            m_iEncodingId = reader.ReadUInt16();
            int offset = reader.ReadInt32();
            // Rows on other platforms are skipped only after all 8 of their bytes are read, so the
            // next row stays aligned.
            if (m_iPlatformId != 3)
                continue;
            if (m_iEncodingId == 1 || m_iEncodingId == 10 || m_iEncodingId == 0)
            {
                int offPos = (int)reader.Stream.Position;
                // At least two bytes must remain past the target to read the format id; e.g. pos 0
                // and offset 28 in a 30-byte stream give 28, which passes because 28 <= 30 - 2.
                int OffLength = pos + offset;
                if (offset < 0 || OffLength < 0 || OffLength > reader.Stream.Length - 2)
                {
                    throw new InvalidOperationException(RecordTableEnumerator.b("", 3));
                }
                reader.Stream.Position = OffLength;
                int _id = reader.ReadUInt16();
                // A format 12 block ends the constructor here, even if later rows would also
                // match.
                if (_id == 12)
                {
                    reader.Stream.Position = OffLength;
                    ReadGroups(reader);
                    return;
                }
                else if (_id == 4)
                {
                    reader.Stream.Position = OffLength;
                    ReadSegments(reader);
                    // After a format 4 block the stream goes back to just past this row so the
                    // scan can continue, and a later matching row overwrites what was read.
                    if (i >= rows - 1)
                    {
                        return;
                    }
                    reader.Stream.Position = offPos;
                }
            }
        }
        throw new InvalidOperationException(RecordTableEnumerator.b("", 3));
    }

    private void ReadSegments(RecordReader reader)
    {
        // Fields are read in a fixed order, and the declared block length counts from start.
        int start = (int)reader.Stream.Position;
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
        int segCount = m_segCountX2 / 2;

        m_endCodes = ReadUIntArray(reader, segCount);
        // Skips the 16-bit pad between the end and start code arrays; WriteSegments writes a zero
        // in its place.
        reader.ReadUInt16();
        m_startCodes = ReadUIntArray(reader, segCount);
        // The deltas are read as signed 16-bit values, and the other three arrays as unsigned.
        m_idDeltas = ReadIntArray(reader, segCount);
        m_idRangeOffsets = ReadUIntArray(reader, segCount);

        int end = start + length;
        int remaining = end - (int)reader.Stream.Position;
        // Whatever the declared length leaves after the four arrays is taken as the index array;
        // e.g. start 100, length 60 and position 140 leave 20 bytes, so 10 entries, or 12 when at
        // least four more bytes follow the block; the count is then capped at what the stream
        // still holds and kept from going negative.
        int glyphCount = remaining / 2;
        if (end + 4 <= reader.Stream.Length)
        {
            glyphCount += 2;
        }
        int available = (int)((reader.Stream.Length - reader.Stream.Position) / 2);
        if (glyphCount > available)
        {
            glyphCount = available;
        }
        if (glyphCount < 0)
        {
            glyphCount = 0;
        }
        m_glyphIndices = ReadUIntArray(reader, glyphCount);
    }

    private void ReadGroups(RecordReader reader)
    {
        // Skips the 16-bit format and reserved fields and the 32-bit length and language before
        // the group count.
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadInt32();
        reader.ReadInt32();
        int groupCount = reader.ReadInt32();
        // Each group is three 32-bit values, 12 bytes, so a count above the remaining bytes
        // divided by 12 cannot be met and is rejected before any entries are added.
        if (groupCount < 0 || groupCount > (reader.Stream.Length - reader.Stream.Position) / 12)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 17));
        }
        m_table = new IndexTable();
        for (int i = 0; i < groupCount; i++)
        {
            int startCode = reader.ReadInt32();
            int endCode = reader.ReadInt32();
            int startIndex = reader.ReadInt32();
            if (startCode > endCode || startCode < 0 || startIndex < 0 || endCode > 0x10FFFF)
            {
                throw new InvalidOperationException(RecordTableEnumerator.b("", 17));
            }
            // Codes in a group map to consecutive indices: group (65, 67, 10) adds 65→10, 66→11
            // and 67→12.
            for (int code = startCode; code <= endCode; code++)
            {
                m_table.Add(code, startIndex++);
            }
        }
        // The closing 65535→0 pair is the same one InitializeTable requires as the last entry of a
        // table it builds from.
        m_table.Add(65535, 0);
    }

    /// <summary>
    /// Reads count unsigned 16-bit values, so each entry lies in 0..65535.
    /// </summary>
    private static int[] ReadUIntArray(RecordReader reader, int count)
    {
        int[] arr = new int[count];
        for (int i = 0; i < count; i++)
            arr[i] = reader.ReadUInt16();
        return arr;
    }
    /// <summary>
    /// Reads count signed 16-bit values, so each entry lies in -32768..32767.
    /// </summary>
    private static int[] ReadIntArray(RecordReader reader, int count)
    {
        int[] arr = new int[count];
        for (int i = 0; i < count; i++)
            arr[i] = reader.ReadInt16();
        return arr;
    }
    /// <summary>
    /// Writes each entry as a 16-bit field, two bytes apiece, which matches the byte counts
    /// WriteSegments puts in its length.
    /// </summary>
    private static void WriteArray(int[] array, RecordWriter writer)
    {
        for (int i = 0, len = array.Length; i < len; i++)
        {
            int val = array[i];
            writer.WriteInt16(val);
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Builds one CellRange per mapped code, sized from the cell info of the resolved index, and
    /// removes each range of zero length right after adding it.
    /// </summary>
    internal CellRangeList SearchRanges(WorksheetCells cells, string name)
    {
        CellRangeList list = new CellRangeList();
        CellInfo info;
        CellRange range;

        if (m_table != null && m_table.GetCount() > 0)
        {
            for (int i = 0; i < m_table.GetCount(); i++)
            {
                int key = m_table.GetKey(i);
                int value = (int)m_table.GetByIndex(i);
                info = cells.GetCellInfo(value);
                range = new CellRange(key, value, info.Width, info.Height);
                list.Add(range);
                if (range.GetLength() == 0)
                {
                    list.Remove(range);
                }
            }
        }

        // Walks every code of every segment; index 0 is the fallback whenever a code cannot be
        // resolved.
        int segCount = m_endCodes.Length;
        for (int seg = 0; seg < segCount; seg++)
        {
            for (int code = m_startCodes[seg]; code <= m_endCodes[seg]; code++)
            {
                int index;
                if (code == 65535)
                {
                    index = 0;
                }
                else
                {
                    int rangeOffset = m_idRangeOffsets[seg];
                    if (rangeOffset == 0)
                    {
                        // Delta arithmetic wraps modulo 65536: code 65 with delta -29 gives 36,
                        // and code 10 with delta -20 gives -10 & 65535 = 65526.
                        index = (code + m_idDeltas[seg]) & 65535;
                        if (index == 65535)
                        {
                            index = 0;
                        }
                    }
                    else if (rangeOffset == 65535)
                    {
                        index = 0;
                    }
                    else
                    {
                        // The range offset is a byte distance from this segment's slot in
                        // m_idRangeOffsets, and the index array starts segCount - seg slots later;
                        // e.g. segCount 4, seg 1, offset 8 and code start+2 give 4 + 2 - 4 + 1 =
                        // 3. Positions outside the array give 0.
                        int position = m_idRangeOffsets[seg] / 2 + (code - m_startCodes[seg]) - segCount + seg;
                        index = (position >= 0 && position < m_glyphIndices.Length) ? m_glyphIndices[position] : 0;
                        if (index != 0)
                        {
                            // The delta is added only to nonzero looked-up values.
                            index = (index + m_idDeltas[seg]) & 65535;
                        }
                    }
                }

                info = cells.GetCellInfo(index);
                int column = code;
                // When cells.Data has fewer than 255 entries, codes above 61440 other than 65535
                // keep only their low 12 bits as the column, so 61473 becomes 33.
                if (cells.Data.Length < 255 && code > 61440 && code != 65535)
                {
                    column &= 4095;
                }
                range = new CellRange(column, index, info.Width, info.Height);
                list.Add(range);
                if (range.GetLength() == 0)
                {
                    list.Remove(range);
                }
            }
        }

        return list;
    }

    internal void InitializeTable(IndexTable table)
    {
        // Segments are rebuilt from the table only when m_table is null or empty; otherwise the
        // table simply replaces m_table and the segments stay as they are.
        if (m_table != null && m_table.GetCount() > 0)
        {
            m_table = table;
            return;
        }

        // The table must end with key 65535 mapped to 0; anything else throws before any field
        // changes.
        int last = table.GetCount() - 1;
        if (table.GetKey(last) != 65535)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 12));
        }
        if ((int)table.GetByIndex(last) != 0)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 12));
        }

        int count = table.GetCount();
        m_segCountX2 = count * 2;
        // searchRange is twice the largest power of two not above count, entrySelector is log2 of
        // half of it, and rangeShift is the rest: count 5 gives 8, 2 and 10 - 8 = 2.
        m_searchRange = 2 << (int)Math.Floor(Math.Log((double)count) / Math.Log(2d));
        m_entrySelector = (int)(Math.Log(m_searchRange / 2d) / Math.Log(2d));
        m_rangeShift = 2 * count - m_searchRange;
        m_endCodes = new int[count];
        m_startCodes = new int[count];
        m_idDeltas = new int[count];
        m_idRangeOffsets = new int[count];
        m_glyphIndices = new int[0];

        // Each entry becomes a single-code segment with range offset 0, so SearchRanges resolves
        // it as (key + value - key) & 65535 = value; e.g. key 65 with value 3 stores delta -62.
        for (int i = 0; i < table.GetCount(); i++)
        {
            int key = table.GetKey(i);
            int value = (int)table.GetByIndex(i);
            m_endCodes[i] = key;
            m_startCodes[i] = key;
            m_idDeltas[i] = value - key;
        }
    }

    internal override void WriteRecord(RecordWriter writer)
    {
        // Writes marker 0 and a row count of one; the row's offset 12 is the 4-byte header plus
        // the 8-byte row, so the segment block follows right after.
        writer.WriteInt16(0);
        writer.WriteInt16(1);
        writer.WriteInt16(m_iPlatformId);
        writer.WriteInt16(m_iEncodingId);
        writer.WriteUInt32(12u);
        WriteSegments(writer);
    }

    private void WriteSegments(RecordWriter writer)
    {
        writer.WriteInt16(4);
        // 16 bytes of header and pad, plus four arrays of segCount 16-bit entries (segCountX2 * 4
        // bytes), plus the index array; five segments and no indices give 16 + 40 = 56.
        int length = 16 + m_segCountX2 * 4 + m_glyphIndices.Length * 2;
        writer.WriteInt16(length);
        writer.WriteInt16(m_language);
        writer.WriteInt16(m_segCountX2);
        writer.WriteInt16(m_searchRange);
        writer.WriteInt16(m_entrySelector);
        writer.WriteInt16(m_rangeShift);
        WriteArray(m_endCodes, writer);
        writer.WriteInt16(0);
        WriteArray(m_startCodes, writer);
        WriteArray(m_idDeltas, writer);
        WriteArray(m_idRangeOffsets, writer);
        WriteArray(m_glyphIndices, writer);
    }

    #endregion
}
