/*
 * Reads, derives and writes a table mapping integer codes to record indexes, held either as
 * segment arrays (format 4) or as explicit ranges (format 12). The constructor scans a directory
 * and passes a matching subtable to ReadSubtable or ReadRanges. SetRangeTable can instead build
 * one-code segments from a RangeTable. FindRecord expands whatever is present into a
 * CellRecordList through a RecordSource, and WriteHeader writes the segment form back with one
 * directory entry.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class TableRecordReader : RecordBase2
{
    // Methods
    internal TableRecordReader(RecordStreamReader reader)
    {
        this.ranges = new RangeTable();
        int key = 2;
        // Directory offsets are relative to this position.
        int start = (int)reader.ahtq().Position;
        int version = reader.ahtu();
        if (version != 0)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", key));
        }
        int tableCount = reader.ahtu();
        for (int index = 0; index < tableCount; index++)
        {
            // These are fields, so after the scan they hold the last entry read, and WriteHeader
            // writes them back.
            this.blockType = reader.ahtu();
            this.blockFlags = reader.ahtu();
            int offset = reader.ahtr();
            // Only type 3 with flags 0, 1 or 10 is followed; other entries are skipped without
            // seeking.
            if (this.blockType != 3)
            {
                continue;
            }
            if (this.blockFlags != 1 && this.blockFlags != 10 && this.blockFlags != 0)
            {
                continue;
            }
            int returnPosition = (int)reader.ahtq().Position;
            int tablePosition = start + offset;
            reader.ahtq().Position = tablePosition;
            int format = reader.ahtu();
            // The position is reset because ReadRanges reads the format value again as its first
            // skipped field.
            if (format == 12)
            {
                reader.ahtq().Position = tablePosition;
                this.ReadRanges(reader);
                return;
            }
            if (format != 4)
            {
                continue;
            }
            reader.ahtq().Position = tablePosition;
            this.ReadSubtable(reader);
            // Unless this is the last entry, the reader goes back to the directory, so a later
            // format 12 entry can still take over.
            if (index >= (tableCount - 1))
            {
                return;
            }
            reader.ahtq().Position = returnPosition;
        }
        // Reached whenever no return was taken, even if a format 4 subtable from a non-final entry
        // was read.
        throw new InvalidOperationException(RecordTableEnumerator.b("", key));
    }

    private void ReadSubtable(RecordStreamReader reader)
    {
        int key = 6;
        int start = (int)reader.ahtq().Position;
        int format = reader.ahtu();
        if (format != 4)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", key));
        }
        int length = reader.ahtu();
        this.baseValue = reader.ahtu();
        this.entryCount = reader.ahtu();
        this.tableSize = reader.ahtu();
        this.depth = reader.ahtu();
        this.extraCount = reader.ahtu();
        // entryCount is twice the segment count, so each per-segment array holds entryCount / 2
        // values.
        int segmentCount = this.entryCount / 2;
        this.firstValues = ReadValues(reader, segmentCount);
        // This value is discarded; WriteSubtable writes 0 in its place.
        reader.ahtu();
        this.primaryKeys = ReadValues(reader, segmentCount);
        // Deltas are signed and are later masked with 65535 in FindRecord, so negative ones wrap.
        this.offsets = ReadSignedValues(reader, segmentCount);
        this.secondaryKeys = ReadValues(reader, segmentCount);
        int end = start + length;
        int remaining = end - ((int)reader.ahtq().Position);
        if (remaining < 0)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", key));
        }
        // Half the positions left before end become lookupIndex values, plus two when the stream
        // extends at least four past end. For example, 20 positions left gives 10 values, or 12.
        int count = remaining / 2;
        if ((end + 4) <= reader.ahtq().Length)
        {
            count += 2;
        }
        this.lookupIndex = ReadValues(reader, count);
    }

    private void ReadRanges(RecordStreamReader reader)
    {
        int key = 12;
        // Two ahtu and two ahtr values before the group count are skipped.
        reader.ahtu();
        reader.ahtu();
        reader.ahtr();
        reader.ahtr();
        int groupCount = reader.ahtr();
        this.ranges = new RangeTable();
        for (int group = 0; group < groupCount; group++)
        {
            int first = reader.ahtr();
            int last = reader.ahtr();
            int value = reader.ahtr();
            // Group (65, 67, 10) maps 65 to 10, 66 to 11 and 67 to 12. Reversed, negative or over
            // 0x10FFFF bounds abort the read.
            if (first > last || first < 0 || value < 0 || last > 0x10FFFF)
            {
                throw new InvalidOperationException(RecordTableEnumerator.b("", key));
            }
            for (int code = first; code <= last; code++)
            {
                this.ranges.aban(code, value++);
            }
        }
        // SetRangeTable requires exactly this closing pair.
        this.ranges.aban(65535, 0);
    }

    internal CellRecordList FindRecord(RecordSource source, string name)
    {
        CellRecordList list = new CellRecordList();
        if (this.ranges != null && this.ranges.aban() > 0)
        {
            for (int i = 0; i < this.ranges.aban(); i++)
            {
                int code = this.ranges.abaq(i);
                int index = (int)this.ranges.aban(i);
                RecordEntry entry = source.aquu(index);
                CellReference reference = new CellReference(code, index, entry.tyo, entry.typ);
                list.auaw(reference);
                if (reference.ibh() == 0)
                {
                    list.auax(reference);
                }
            }
        }
        int segmentCount = this.firstValues.Length;
        for (int segment = 0; segment < segmentCount; segment++)
        {
            // Each segment covers the inclusive span from primaryKeys to firstValues.
            for (int code = this.primaryKeys[segment]; code <= this.firstValues[segment]; code++)
            {
                int index;
                if (code == 65535)
                {
                    index = 0;
                }
                else
                {
                    // A secondaryKeys value of 0 means the index is the code plus the delta, kept
                    // to 16 bits, with 65535 turned into 0.
                    int rangeOffset = this.secondaryKeys[segment];
                    if (rangeOffset == 0)
                    {
                        index = (code + this.offsets[segment]) & 65535;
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
                        // With 4 segments, segment 1, secondaryKeys 10 and the third code of the
                        // segment, position is 5 + 2 - 4 + 1 = 4. Out-of-range positions give 0.
                        int position = (this.secondaryKeys[segment] / 2) + (code - this.primaryKeys[segment]) - segmentCount + segment;
                        index = (position >= 0 && position < this.lookupIndex.Length) ? this.lookupIndex[position] : 0;
                        if (index != 0)
                        {
                            index = (index + this.offsets[segment]) & 65535;
                        }
                    }
                }
                RecordEntry entry = source.aquu(index);
                int value = code;
                // With fewer than 255 entries in source.aqus, codes above 61440 keep their low 12
                // bits, so 61505 is recorded as 65. The index still comes from the full code.
                if (source.aqus.Length < 255 && code > 61440 && code != 65535)
                {
                    value &= 4095;
                }
                CellReference reference = new CellReference(value, index, entry.tyo, entry.typ);
                list.auaw(reference);
                if (reference.ibh() == 0)
                {
                    list.auax(reference);
                }
            }
        }
        return list;
    }

    internal void SetRangeTable(RangeTable table)
    {
        int key = 19;
        // When range data exists, the table just replaces it and the segment arrays stay
        // untouched.
        if (this.ranges != null && this.ranges.aban() > 0)
        {
            this.ranges = table;
            return;
        }
        int last = table.aban() - 1;
        if (table.abaq(last) != 65535 || ((int)table.aban(last)) != 0)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", key));
        }
        // For 5 entries, entryCount is 10, tableSize is 2 << 2 = 8, depth is log2(4) = 2 and
        // extraCount is 10 - 8 = 2.
        int count = table.aban();
        this.entryCount = count * 2;
        this.tableSize = 2 << ((int)Math.Floor(Math.Log((double)count) / Math.Log(2d)));
        this.depth = (int)(Math.Log(this.tableSize / 2d) / Math.Log(2d));
        this.extraCount = (2 * count) - this.tableSize;
        this.firstValues = new int[count];
        this.primaryKeys = new int[count];
        this.offsets = new int[count];
        this.secondaryKeys = new int[count];
        this.lookupIndex = new int[0];
        // Each entry becomes a one-code segment with delta value minus code; code 66 with value 11
        // stores -55. Because secondaryKeys stays 0, FindRecord gives 66 - 55 = 11.
        for (int i = 0; i < count; i++)
        {
            int first = table.abaq(i);
            int value = (int)table.aban(i);
            this.firstValues[i] = first;
            this.primaryKeys[i] = first;
            this.offsets[i] = value - first;
        }
    }

    internal override void WriteHeader(RecordStreamWriter writer)
    {
        // Writes version 0, one entry, the stored type and flags, and offset 12. The constructor
        // seeks to start plus this offset, so the subtable must follow right after.
        writer.ahtn(0);
        writer.ahtn(1);
        writer.ahtn(this.blockType);
        writer.ahtn(this.blockFlags);
        writer.ahtn(12u);
        this.WriteSubtable(writer);
    }

    private void WriteSubtable(RecordStreamWriter writer)
    {
        // The format is always written as 4, even for data that came from ranges.
        writer.ahtn(4);
        // Each value counts two: seven header values plus the pad give 16, the four segment arrays
        // give entryCount * 4, and lookupIndex gives two per entry.
        int length = (16 + (this.entryCount * 4)) + (this.lookupIndex.Length * 2);
        writer.ahtn(length);
        writer.ahtn(this.baseValue);
        writer.ahtn(this.entryCount);
        writer.ahtn(this.tableSize);
        writer.ahtn(this.depth);
        writer.ahtn(this.extraCount);
        WriteValues(this.firstValues, writer);
        writer.ahtn(0);
        WriteValues(this.primaryKeys, writer);
        WriteValues(this.offsets, writer);
        WriteValues(this.secondaryKeys, writer);
        WriteValues(this.lookupIndex, writer);
    }

    private static int[] ReadValues(RecordStreamReader reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.ahtu();
        }
        return values;
    }

    /// <summary>
    /// Uses ahtt so that the deltas are signed.
    /// </summary>
    private static int[] ReadSignedValues(RecordStreamReader reader, int count)
    {
        int[] values = new int[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = reader.ahtt();
        }
        return values;
    }

    private static void WriteValues(int[] values, RecordStreamWriter writer)
    {
        foreach (int value in values)
        {
            writer.ahtn(value);
        }
    }
}
