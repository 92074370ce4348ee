/*
 * Reads and writes a binary table that maps keys up to 65535 to record indexes, and expands it
 * into a CellRangeList. The constructor scans a directory for entries with HeaderKind 3 and
 * HeaderSubKind 0, 1 or 10. At each entry's offset it loads either a range table (kind 12) into
 * CellTable or a segmented table (kind 4) into the parallel arrays RowOffsets, ColumnStarts,
 * SpanLengths, SpanOffsets and Indexes. GetCells resolves both forms against an IRecordFactory.
 * LoadTable converts a CellOffsetTable into the segmented arrays, and basv writes them back as a
 * one-entry directory followed by a kind-4 table.
 */
using System;

internal partial class TableRecordReader : BiffRecord2
{
    internal TableRecordReader(ByteReader reader)
    {
        CellTable = new CellOffsetTable();

        // Directory offsets are relative to this position, the start of the record.
        int start = (int)reader.aknt().Position;
        int version = reader.aknx();
        if (version != 0)
        {
            throw new InvalidOperationException();
        }

        int count = reader.aknx();

        for (int index = 0; index < count; index++)
        {
            HeaderKind = reader.aknx();
            HeaderSubKind = reader.aknx();
            // HeaderKind and HeaderSubKind are overwritten for every entry, so after a successful
            // return they hold the values of the entry whose table was used.
            int offset = reader.aknu();
            if (HeaderKind != 3)
            {
                continue;
            }
            if (HeaderSubKind != 1 && HeaderSubKind != 10 && HeaderSubKind != 0)
            {
                continue;
            }

            int saved = (int)reader.aknt().Position;
            int target = start + offset;
            // target < start catches an int overflow of start + offset; the target must also lie
            // inside the stream.
            if (offset < 0 || target < start || target >= reader.aknt().Length)
            {
                throw new InvalidOperationException();
            }
            reader.aknt().Position = target;
            int kind = reader.aknx();
            // A kind-12 table ends the search at once.
            if (kind == 12)
            {
                reader.aknt().Position = target;
                ReadCellTable(reader);
                return;
            }
            if (kind != 4)
            {
                continue;
            }

            reader.aknt().Position = target;
            ReadIndexTable(reader);
            // A kind-4 table ends the search only when its entry is the last one. Otherwise the
            // position goes back to the directory and later qualifying entries can replace the
            // arrays; finishing the loop without returning throws.
            if (index >= count - 1)
            {
                return;
            }
            reader.aknt().Position = saved;
        }

        throw new InvalidOperationException();
    }

    private void ReadIndexTable(ByteReader reader)
    {
        int start = (int)reader.aknt().Position;
        int kind = reader.aknx();
        if (kind != 4)
        {
            throw new InvalidOperationException();
        }

        int size = reader.aknx();
        FirstValue = reader.aknx();
        EntryCount = reader.aknx();
        SplitPoint = reader.aknx();
        SplitLevel = reader.aknx();
        SplitOverflow = reader.aknx();
        if (EntryCount < 0)
        {
            throw new InvalidOperationException();
        }
        // EntryCount counts two per segment, so 8 gives 4 segments and four values in each array.
        int half = EntryCount / 2;
        RowOffsets = ReadValues(reader, half);
        // Skips the one value between RowOffsets and ColumnStarts; WriteIndexTable writes 0 there.
        reader.aknx();
        ColumnStarts = ReadValues(reader, half);
        SpanLengths = ReadLengths(reader, half);
        SpanOffsets = ReadValues(reader, half);

        int end = start + size;
        // Everything between the current position and start + size is read as Indexes, with the
        // byte distance halved into entries; for example, size 52 with 48 bytes consumed gives 2.
        // If at least four more bytes follow that end, two extra entries are taken. The check
        // below keeps the count between zero and what the stream still holds.
        int remaining = (end - (int)reader.aknt().Position) / 2;
        if (end + 4 <= reader.aknt().Length)
        {
            remaining += 2;
        }
        long available = (reader.aknt().Length - reader.aknt().Position) / 2;
        if (remaining < 0 || remaining > available)
        {
            throw new InvalidOperationException();
        }
        Indexes = ReadValues(reader, remaining);
    }

    private void ReadCellTable(ByteReader reader)
    {
        // Two aknx values and two aknu values come before the range count and are read and
        // discarded.
        reader.aknx();
        reader.aknx();
        reader.aknu();
        reader.aknu();
        int rangeCount = reader.aknu();
        CellTable = new CellOffsetTable();

        for (int range = 0; range < rangeCount; range++)
        {
            int first = reader.aknu();
            int last = reader.aknu();
            int value = reader.aknu();
            if (first > last || first < 0 || value < 0)
            {
                throw new InvalidOperationException();
            }
            // Keys in a range get consecutive values: first 65, last 67 and value 10 map 65 to 10,
            // 66 to 11 and 67 to 12.
            for (int key = first; key <= last; key++)
            {
                CellTable.adsk(key, value++);
            }
        }

        // Closing entry 65535 to 0, which LoadTable requires as the last entry of a table it
        // converts.
        CellTable.adsk(65535, 0);
    }

    internal CellRangeList GetCells(IRecordFactory source, string name)
    {
        CellRangeList list = new CellRangeList();

        // Each CellTable entry becomes one cell, keyed by adst and pointing at record adss. Cells
        // whose jwm() returns 0 are also passed to axcc.
        if (CellTable != null && CellTable.adsl() > 0)
        {
            for (int index = 0; index < CellTable.adsl(); index++)
            {
                int row = CellTable.adst(index);
                int recordIndex = (int)CellTable.adss(index);
                Record3 record = source.atvf(recordIndex);
                CellReference6 cell = new CellReference6(row, recordIndex, record.Id, record.Offset);
                list.axcb(cell);
                if (cell.jwm() == 0)
                {
                    list.axcc(cell);
                }
            }
        }

        int count = RowOffsets.Length;
        for (int index = 0; index < count; index++)
        {
            // A segment covers the keys ColumnStarts[index] through RowOffsets[index], inclusive.
            for (int key = ColumnStarts[index]; key <= RowOffsets[index]; key++)
            {
                int recordIndex;
                if (key == 65535)
                {
                    recordIndex = 0;
                }
                else
                {
                    int spanOffset = SpanOffsets[index];
                    if (spanOffset == 0)
                    {
                        // Direct mapping: key plus SpanLengths, wrapped at 65536. For example, key
                        // 65 with -29 gives 36, and a result of 65535 becomes 0.
                        recordIndex = (key + SpanLengths[index]) & 65535;
                        if (recordIndex == 65535)
                        {
                            recordIndex = 0;
                        }
                    }
                    else if (spanOffset == 65535)
                    {
                        recordIndex = 0;
                    }
                    else
                    {
                        // SpanOffsets[index] is treated as a byte distance from its own slot.
                        // Halving turns it into entries, and subtracting count - index moves from
                        // that slot to the start of Indexes, which follows the SpanOffsets array.
                        // With count 4, index 1 and SpanOffsets 8, the segment's first key reads
                        // Indexes[1].
                        int position = SpanOffsets[index] / 2 + (key - ColumnStarts[index]) - count + index;
                        if (position < 0 || position >= Indexes.Length)
                        {
                            throw new InvalidOperationException();
                        }
                        recordIndex = Indexes[position];
                        // A zero entry stays 0; any other entry gets the segment's SpanLengths
                        // added, wrapped at 65536.
                        if (recordIndex != 0)
                        {
                            recordIndex = (recordIndex + SpanLengths[index]) & 65535;
                        }
                    }
                }

                Record3 record = source.atvf(recordIndex);
                int column = key;
                // When source.atvd has fewer than 255 elements, keys above 61440 other than 65535
                // keep only their low 12 bits for the column, so 61473 becomes 33.
                if (source.atvd.Length < 255 && key > 61440 && key != 65535)
                {
                    column &= 4095;
                }
                CellReference6 cell = new CellReference6(column, recordIndex, record.Id, record.Offset);
                list.axcb(cell);
                if (cell.jwm() == 0)
                {
                    list.axcc(cell);
                }
            }
        }

        return list;
    }

    internal void LoadTable(CellOffsetTable table)
    {
        // A non-empty CellTable is just replaced, and the segmented arrays are left as they are.
        if (CellTable != null && CellTable.adsl() > 0)
        {
            CellTable = table;
            return;
        }

        int last = table.adsl() - 1;
        // The last entry must map 65535 to 0, as ReadCellTable appends.
        if (table.adst(last) != 65535 || (int)table.adss(last) != 0)
        {
            throw new InvalidOperationException();
        }

        int count = table.adsl();
        EntryCount = count * 2;
        // SplitPoint is twice the largest power of two not above count. For count 5, floor(log2 5)
        // is 2, so SplitPoint is 8, SplitLevel is log2(4) = 2 and SplitOverflow is 10 - 8 = 2.
        SplitPoint = 2 << (int)Math.Floor(Math.Log((double)count) / Math.Log(2d));
        SplitLevel = (int)(Math.Log(SplitPoint / 2d) / Math.Log(2d));
        SplitOverflow = 2 * count - SplitPoint;
        RowOffsets = new int[count];
        ColumnStarts = new int[count];
        SpanLengths = new int[count];
        SpanOffsets = new int[count];
        Indexes = new int[0];

        // Each entry becomes a one-key segment with SpanOffsets 0, so GetCells computes key +
        // (value - key), which is the value. The closing 65535 entry resolves to 0 through the key
        // == 65535 case.
        for (int index = 0; index < table.adsl(); index++)
        {
            int key = table.adst(index);
            int value = (int)table.adss(index);
            RowOffsets[index] = key;
            ColumnStarts[index] = key;
            SpanLengths[index] = value - key;
        }
    }

    internal override void basv(ByteWriter writer)
    {
        // Writes a one-entry directory: version 0, count 1, the stored HeaderKind and
        // HeaderSubKind, and offset 12. For the constructor to find the kind-4 table written next,
        // it must begin 12 bytes after the record start.
        writer.aknr(0);
        writer.aknr(1);
        writer.aknr(HeaderKind);
        writer.aknr(HeaderSubKind);
        writer.aknr(12u);
        WriteIndexTable(writer);
    }

    private void WriteIndexTable(ByteWriter writer)
    {
        writer.aknr(4);
        // ReadIndexTable takes this size as the end of Indexes. For example, EntryCount 10 with no
        // Indexes gives 16 + 40 = 56.
        int size = 16 + EntryCount * 4 + Indexes.Length * 2;
        writer.aknr(size);
        writer.aknr(FirstValue);
        writer.aknr(EntryCount);
        writer.aknr(SplitPoint);
        writer.aknr(SplitLevel);
        writer.aknr(SplitOverflow);
        // The field order mirrors ReadIndexTable, including the 0 in the slot it skips.
        WriteValues(RowOffsets, writer);
        writer.aknr(0);
        WriteValues(ColumnStarts, writer);
        WriteValues(SpanLengths, writer);
        WriteValues(SpanOffsets, writer);
        WriteValues(Indexes, writer);
    }

    private static int[] ReadValues(ByteReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = reader.aknx();
        }
        return values;
    }

    /// <summary>
    /// Same as ReadValues but reads each value with aknw; it is used only for SpanLengths.
    /// </summary>
    private static int[] ReadLengths(ByteReader reader, int count)
    {
        int[] values = new int[count];
        for (int index = 0; index < count; index++)
        {
            values[index] = reader.aknw();
        }
        return values;
    }

    private static void WriteValues(int[] values, ByteWriter writer)
    {
        foreach (int value in values)
        {
            writer.aknr(value);
        }
    }
}
