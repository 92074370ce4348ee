/*
 * Reads a record that maps column numbers to row numbers, stored either as explicit column ranges
 * or as segment arrays with per-segment offsets, and turns the mapping back into cell ranges. The
 * constructor scans a directory of entries and hands the first suitable subtable to ReadRanges,
 * which fills the sorted map azhw, or to ReadTable, which fills the parallel arrays azhr through
 * azhv. LookupRanges reads both forms against a SheetCells. LoadIndex rebuilds the arrays from a
 * sorted map so that WriteIndexRecord and WriteTable can write them out again as a single type 4
 * table.
 */
using System;

internal partial class CellIndexRecord : RecordBase3
{
    /// <summary>
    /// Positions inside subtables are taken relative to the stream position at entry, so the reader
    /// must be placed at the start of the record.
    /// </summary>
    internal CellIndexRecord(RecordReader reader)
    {
        azhw = new SortedIndexMap();
        int i = 9;
        int start = (int)reader.ajjp().Position;
        int recordType = reader.ajjt();
        if (recordType != 0)
        {
            throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i));
        }

        int count = reader.ajjt();
        for (int index = 0; index < count; index++)
        {
            azhk = reader.ajjt();
            azhl = reader.ajjt();
            int offset = reader.ajjq();
            // Only entries with azhk equal to 3 and azhl equal to 1, 10 or 0 are followed. Any
            // other entry is skipped without moving the stream.
            if (azhk != 3 || (azhl != 1 && azhl != 10 && azhl != 0))
            {
                continue;
            }

            // The position after the entry's fields is saved so that scanning can go on after a
            // type 4 table has been read.
            int nextEntry = (int)reader.ajjp().Position;
            int target = start + offset;
            reader.ajjp().Position = target;
            int tableType = reader.ajjt();
            if (tableType == 12)
            {
                reader.ajjp().Position = target;
                // A type 12 subtable ends construction at once. A type 4 subtable lets scanning go
                // on, so a later matching entry is read again and replaces what was read before.
                ReadRanges(reader);
                return;
            }

            if (tableType == 4)
            {
                reader.ajjp().Position = target;
                ReadTable(reader);
                if (index >= count - 1)
                {
                    return;
                }
                reader.ajjp().Position = nextEntry;
            }
        }

        // Reached when no matching entry led to a type 12 table, or when the last type 4 match was
        // not the final entry.
        throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i));
    }

    private void ReadTable(RecordReader reader)
    {
        int i = 19;
        int start = (int)reader.ajjp().Position;
        int recordType = reader.ajjt();
        if (recordType != 4)
        {
            throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i));
        }

        int length = reader.ajjt();
        azhm = reader.ajjt();
        azhn = reader.ajjt();
        azho = reader.ajjt();
        azhp = reader.ajjt();
        azhq = reader.ajjt();
        // azhn holds twice the segment count, so each of the four arrays gets azhn / 2 values. For
        // example, an azhn of 8 gives 4 segments.
        int count = azhn / 2;
        azhr = ReadUInt16Array(reader, count);
        // This value between the first and second arrays is read and discarded. WriteTable writes
        // a zero in its place.
        reader.ajjt();
        azhs = ReadUInt16Array(reader, count);
        azht = ReadInt16Array(reader, count);
        azhu = ReadUInt16Array(reader, count);

        int end = start + length;
        // Whatever is left up to start + length, counted in two-byte units, goes into azhv. Two
        // extra values are read when the stream has at least four bytes past the declared end. A
        // negative count is clamped to zero.
        int remaining = (end - (int)reader.ajjp().Position) / 2;
        if (end + 4 <= reader.ajjp().Length)
        {
            remaining += 2;
        }
        if (remaining < 0)
        {
            remaining = 0;
        }
        azhv = ReadUInt16Array(reader, remaining);
    }

    private void ReadRanges(RecordReader reader)
    {
        int i = 2;
        reader.ajjt();
        reader.ajjt();
        reader.ajjq();
        reader.ajjq();
        int count = reader.ajjq();
        azhw = new SortedIndexMap();
        for (int index = 0; index < count; index++)
        {
            int firstColumn = reader.ajjq();
            int lastColumn = reader.ajjq();
            int firstRow = reader.ajjq();
            if (firstColumn > lastColumn || firstColumn < 0 || firstRow < 0 || lastColumn > 0x10FFFF)
            {
                throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i));
            }

            // Each group maps consecutive columns to consecutive rows. For example, columns 65 to
            // 67 with firstRow 10 give 65→10, 66→11 and 67→12.
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                azhw.acqy(column, firstRow++);
            }
        }

        // A final 65535→0 entry is appended, which is the terminator that LoadIndex requires at
        // the end of any map it rebuilds from.
        azhw.acqy(65535, 0);
    }

    /// <summary>
    /// Explicit map entries are emitted first, then every column of every segment, each paired with
    /// the anchor that cells.asmo returns for its row. Any range whose jnp() is 0 is also passed to
    /// avsi.
    /// </summary>
    internal RangeList2 LookupRanges(SheetCells cells, string name)
    {
        RangeList2 ranges = new RangeList2();
        if (azhw != null && azhw.acqy() > 0)
        {
            for (int index = 0; index < azhw.acqy(); index++)
            {
                int column = azhw.acrb(index);
                int row = (int)azhw.acqy(index);
                CellAnchor anchor = cells.asmo(row);
                CellRange3 range = new CellRange3(column, row, anchor.vmx, anchor.vmy);
                ranges.avsh(range);
                if (range.jnp() == 0)
                {
                    ranges.avsi(range);
                }
            }
        }

        int tableCount = azhr.Length;
        for (int table = 0; table < tableCount; table++)
        {
            for (int column = azhs[table]; column <= azhr[table]; column++)
            {
                int row;
                if (column == 65535)
                {
                    row = 0;
                }
                else if (azhu[table] == 0)
                {
                    // A zero offset entry means the row is the column plus the signed delta,
                    // wrapped to 16 bits. For example, column 65 with delta -29 gives row 36. A
                    // result of 65535 becomes 0.
                    row = (column + azht[table]) & 65535;
                    if (row == 65535)
                    {
                        row = 0;
                    }
                }
                else if (azhu[table] == 65535)
                {
                    row = 0;
                }
                else
                {
                    // Indexes azhv relative to the offset array's own slot. For example, with 4
                    // segments, table 1, azhu 6, azhs 10 and column 12, the index is 3 + 2 - 4 + 1
                    // = 2. Out-of-range indexes and stored zeros give row 0.
                    int valueIndex = azhu[table] / 2 + (column - azhs[table]) - tableCount + table;
                    if (valueIndex < 0 || valueIndex >= azhv.Length)
                    {
                        row = 0;
                    }
                    else
                    {
                        row = azhv[valueIndex];
                        if (row != 0)
                        {
                            row = (row + azht[table]) & 65535;
                        }
                    }
                }

                CellAnchor anchor = cells.asmo(row);
                int key = column;
                // When cells.asmm has fewer than 255 entries, columns above 61440 (other than
                // 65535) keep only their low 12 bits. For example, 61505 becomes 65.
                if (cells.asmm.Length < 255 && column > 61440 && column != 65535)
                {
                    key &= 4095;
                }

                CellRange3 range = new CellRange3(key, row, anchor.vmx, anchor.vmy);
                ranges.avsh(range);
                if (range.jnp() == 0)
                {
                    ranges.avsi(range);
                }
            }
        }

        return ranges;
    }

    /// <summary>
    /// A non-empty existing map is just replaced, and the arrays are left as they are.
    /// </summary>
    internal void LoadIndex(SortedIndexMap index)
    {
        int i = 17;
        if (azhw != null && azhw.acqy() > 0)
        {
            azhw = index;
            return;
        }

        // Otherwise the incoming map must end with the 65535→0 terminator, or an exception is
        // thrown.
        int last = index.acqy() - 1;
        if (index.acrb(last) != 65535 || (int)index.acqy(last) != 0)
        {
            throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i));
        }

        int count = index.acqy();
        azhn = count * 2;
        // azho is twice the largest power of two not above count, and azhp is log2 of half of
        // that. For example, a count of 5 gives azho 8, azhp 2 and azhq 10 - 8 = 2.
        azho = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2d));
        azhp = (int)(Math.Log(azho / 2d) / Math.Log(2d));
        azhq = 2 * count - azho;
        azhr = new int[count];
        azhs = new int[count];
        azht = new int[count];
        azhu = new int[count];
        azhv = new int[0];
        for (int entry = 0; entry < index.acqy(); entry++)
        {
            int column = index.acrb(entry);
            int row = (int)index.acqy(entry);
            azhr[entry] = column;
            azhs[entry] = column;
            // Each entry becomes a one-column segment whose delta maps its column straight to its
            // row. azhu stays all zeros, so LookupRanges takes the delta path. azhm is left
            // unchanged.
            azht[entry] = row - column;
        }
    }

    internal override void WriteIndexRecord(RecordWriter2 writer)
    {
        writer.ajjm(0);
        writer.ajjm(1);
        writer.ajjm(azhk);
        writer.ajjm(azhl);
        writer.ajjm(12u);
        WriteTable(writer);
    }

    private void WriteTable(RecordWriter2 writer)
    {
        writer.ajjm(4);
        // Assuming two bytes per value, as ReadTable's division by 2 does, 16 covers the seven
        // header fields plus the zero pad, and azhn * 4 covers four arrays of azhn / 2 values
        // each.
        int length = 16 + azhn * 4 + azhv.Length * 2;
        writer.ajjm(length);
        writer.ajjm(azhm);
        writer.ajjm(azhn);
        writer.ajjm(azho);
        writer.ajjm(azhp);
        writer.ajjm(azhq);
        WriteArray(azhr, writer);
        writer.ajjm(0);
        WriteArray(azhs, writer);
        WriteArray(azht, writer);
        WriteArray(azhu, writer);
        WriteArray(azhv, writer);
    }

    private static int[] ReadUInt16Array(RecordReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = reader.ajjt();
        }
        return values;
    }

    private static int[] ReadInt16Array(RecordReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = reader.ajjs();
        }
        return values;
    }

    private static void WriteArray(int[] values, RecordWriter2 writer)
    {
        foreach (int value in values)
        {
            writer.ajjm(value);
        }
    }
}
