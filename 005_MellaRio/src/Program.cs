/*
 * Three record classes for a binary spreadsheet format. MulBlankRecord holds one format index per
 * column of a run of blank cells in one row. It reads and writes these indexes, checks that they
 * match the column range, and can split the run or expand it into single BlankRecord cells made by
 * RecordFactory2. SpgrContainerRecord only passes its arguments to its base constructors and sets
 * version 15 on new instances. LabelRangesRecord reads and writes two counted lists of 8-byte
 * addresses and checks that the layout fills the record's length exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

//Run of blank cells in one row
[RecordType(TBIFFRecord.MulBlank)]
[CLSCompliant(false)]
internal partial class MulBlankRecord : BiffRecord, BiffRecord4
{
    /// <summary>
    /// Row copied into the cells built by GetCell and into the sub-runs built by CreateRange.
    /// </summary>
    private int rowIndex;
    private int firstColumn;
    private int lastColumn;
    /// <summary>
    /// Entry i belongs to column firstColumn + i, so the list length must equal lastColumn -
    /// firstColumn + 1.
    /// </summary>
    private List<ushort> xfIndexes;

    public int FirstColumn
    {
        get { return firstColumn; }
        set { firstColumn = value; }
    }

    public List<ushort> XfIndexes
    {
        get { return xfIndexes; }
        set
        {
            // Null is rejected because GetStoreSize and WriteData read Count with no null check.
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            xfIndexes = value;
        }
    }

    public int LastColumn
    {
        get { return lastColumn; }
        set { lastColumn = value; }
    }

    public override int FixedDataSize
    {
        get { return 6; }
    }

    //Size of one cell entry
    public int SubRecordSize
    {
        get { return 2; }
    }

    public TBIFFRecord BlankRecordType
    {
        get { return TBIFFRecord.Blank; }
    }

    public MulBlankRecord()
    {
    }

    protected override void ParseData(DataProvider provider, int offset, ExcelVersion version)
    {
        offset -= 2;
        // The fixed part and every entry are an even number of bytes in both layouts, so an odd
        // length cannot be a valid record.
        if (m_iLength % 2 != 0)
        {
            throw new InvalidRecordException();
        }

        // The fixed size is 6 bytes in 97-2003 and 12 bytes in later versions; with m_iLength 16
        // this gives (16-6)/2 = 5 entries in 97-2003 and (16-12)/2 = 2 in later versions.
        int count = m_iLength - 6;
        if (version != ExcelVersion.Version97to2003)
        {
            count -= 6;
        }
        count /= 2;

        xfIndexes = new List<ushort>(count);
        for (int i = 0; i < count; i++)
        {
            xfIndexes.Add(provider.ReadUInt16(offset));
            offset += 2;
        }

        // The last column comes right after the entries: 2 bytes in 97-2003, 4 bytes otherwise.
        if (version == ExcelVersion.Version97to2003)
        {
            lastColumn = provider.ReadUInt16(offset);
        }
        else
        {
            lastColumn = provider.ReadInt32(offset);
        }

        // With firstColumn 2 and lastColumn 6 the check needs exactly 5 entries, or it throws
        // InvalidRecordException.
        ValidateColumns();
    }

    protected override void WriteData(DataProvider provider, int offset, ExcelVersion version)
    {
        // The length is recomputed from the current entry count, so it stays correct after
        // SetValueAt or after the list is replaced.
        m_iLength = GetStoreSize(version);
        offset -= 2;
        int count = xfIndexes.Count;
        for (int i = 0; i < count; i++)
        {
            provider.WriteUInt16(offset, xfIndexes[i]);
            offset += 2;
        }
        provider.WriteUInt16(offset, (ushort)lastColumn);
    }

    //The column range must match the number of format indexes
    private void ValidateColumns()
    {
        if (lastColumn - firstColumn + 1 != xfIndexes.Count)
        {
            throw new InvalidRecordException();
        }
    }

    public BlankRecord GetCell(int column)
    {
        if (column < firstColumn || column > lastColumn)
        {
            throw new ArgumentOutOfRangeException();
        }

        // With firstColumn 3, column 5 reads entry 2; the new cell carries this run's row and that
        // entry's format.
        int index = column - firstColumn;
        ushort xfIndex = xfIndexes[index];
        BlankRecord cell = (BlankRecord)RecordFactory2.CreateRecord(TBIFFRecord.Blank);
        cell.Row = rowIndex;
        cell.Column = column;
        cell.ExtendedFormatIndex = xfIndex;
        return cell;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // For 4 entries: 4*2 + 6 = 14 bytes in 97-2003, and 20 bytes in later versions.
        int size = xfIndexes.Count * 2 + 6;
        if (version != ExcelVersion.Version97to2003)
        {
            size += 6;
        }
        return size;
    }

    /// <summary>
    /// Works on raw record bytes without parsing: it starts at offset + length + 4 and steps back 2
    /// bytes (97-2003) or 4 bytes (2007 to 2016) to the value it adds delta to; any other version
    /// throws.
    /// </summary>
    public static void AdjustRowIndex(DataProvider provider, int offset, int length, ExcelVersion version, int delta)
    {
        int position = offset + length + 4;
        int value;
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                position -= 2;
                value = provider.ReadInt16(position) + delta;
                provider.WriteInt16(position, (short)value);
                return;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                position -= 4;
                value = provider.ReadInt32(position) + delta;
                provider.WriteInt32(position, (short)value);
                return;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public int GetMinimumSize(ExcelVersion version)
    {
        // 10 bytes in 97-2003 and 14 bytes in later versions.
        int size = 10;
        if (version != ExcelVersion.Version97to2003)
        {
            size += 4;
        }
        return size;
    }

    /// <summary>
    /// Only the format index at the cell's column is replaced, so the list length and the column
    /// range stay the same; a different row or a column outside the run throws.
    /// </summary>
    public void SetValueAt(BiffRecord2 cell)
    {
        int column = cell.Column;
        int row = cell.Row;
        ushort xfIndex = cell.ExtendedFormatIndex;

        if (Row != row)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (firstColumn > column || lastColumn < column)
        {
            throw new ArgumentOutOfRangeException();
        }

        xfIndexes[column - firstColumn] = xfIndex;
    }

    //Removes the given column and returns the remaining parts
    public BiffRecord2[] SplitAt(int column)
    {
        // A column outside the run leaves it whole, so the result is an array holding only this
        // record.
        if (column < firstColumn || column > lastColumn)
        {
            return new BiffRecord2[] { this };
        }

        // Either part can be null. For a run 2..6, splitting at 4 gives runs 2..3 and 5..6;
        // splitting at 2 gives null and 3..6; for a run 2..3, splitting at 2 gives null and a
        // single BlankRecord for column 3.
        BiffRecord2 left = CreateRange(firstColumn, column - 1);
        BiffRecord2 right = CreateRange(column + 1, lastColumn);
        return new BiffRecord2[] { left, right };
    }

    private BiffRecord2 CreateRange(int first, int last)
    {
        // An empty range gives null, one column gives a BlankRecord, and two or more give a new
        // run that copies its entries.
        if (first > last)
        {
            return null;
        }
        if (first == last)
        {
            return CreateBlank(first);
        }

        MulBlankRecord record = (MulBlankRecord)RecordFactory2.CreateRecord(TBIFFRecord.MulBlank);
        record.firstColumn = first;
        record.lastColumn = last;
        record.rowIndex = rowIndex;

        int count = last - first + 1;
        List<ushort> indexes = new List<ushort>(count);
        record.xfIndexes = indexes;

        // Maps the first column to this run's list: with firstColumn 2 and first 5, copying starts
        // at entry 3.
        int source = first - firstColumn;
        for (int i = 0; i < count; i++)
        {
            indexes.Add(xfIndexes[source]);
            source++;
        }
        return record;
    }

    private BiffRecord2 CreateBlank(int column)
    {
        BlankRecord cell = (BlankRecord)RecordFactory2.CreateRecord(TBIFFRecord.Blank);
        cell.ExtendedFormatIndex = xfIndexes[column - firstColumn];
        cell.Row = Row;
        cell.Column = column;
        return cell;
    }

    //Converts the run into single blank cell records
    public BiffRecordRaw[] ToRecords(bool clone)
    {
        // One new BlankRecord per column, in column order, each with that column's format index.
        BiffRecordRaw[] records = new BiffRecordRaw[lastColumn - firstColumn + 1];
        int index = 0;
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            BiffRecord2 cell = CreateBlank(column);
            records[index] = (BiffRecordRaw)cell;
            index++;
        }
        return records;
    }
}

//Container of a shape group
[MsoRecord(MsoRecords.msofbtSpgrContainer)]
[CLSCompliant(false)]
internal class SpgrContainerRecord : MsoContainerRecord
{
    /// <summary>
    /// Only new containers get version 15; the data constructors leave it to the base parsing.
    /// </summary>
    public SpgrContainerRecord(BiffRecordBase parent) : base(parent)
    {
        SetVersion(15);
    }

    public SpgrContainerRecord(BiffRecordBase parent, byte[] data, int offset) : base(parent, data, offset)
    {
    }

    public SpgrContainerRecord(BiffRecordBase parent, byte[] data, int offset, OfficeParentRecord owner) : base(parent, data, offset, owner)
    {
    }
}

//List of row and column label ranges
[CLSCompliant(false)]
[RecordType(TBIFFRecord.LabelRanges)]
internal class LabelRangesRecord : BiffRecordBase3
{
    private ushort rangeCount;
    private TAddr[] ranges;
    private ushort extraRangeCount;
    private TAddr[] extraRanges;

    public ushort RangeCount
    {
        get { return rangeCount; }
    }

    public TAddr[] Ranges
    {
        get { return ranges; }
        set
        {
            ranges = value;
            // Keeps the count in step with the array; null gives a count of 0.
            rangeCount = value != null ? (ushort)value.Length : (ushort)0;
        }
    }

    public ushort ExtraRangeCount
    {
        get { return extraRangeCount; }
    }

    public TAddr[] ExtraRanges
    {
        get { return extraRanges; }
        set
        {
            extraRanges = value;
            extraRangeCount = value != null ? (ushort)value.Length : (ushort)0;
        }
    }

    public override int CountFieldSize
    {
        get { return 4; }
    }

    public LabelRangesRecord()
    {
    }

    public LabelRangesRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public LabelRangesRecord(int itemSize) : base(itemSize)
    {
    }

    /// <summary>
    /// rangeCount must already be set, since it sizes the first array before anything is read here.
    /// </summary>
    public override void ReadRanges()
    {
        PrepareData();
        ranges = new TAddr[rangeCount];
        // Layout: rangeCount addresses of 8 bytes from offset 2, then a 2-byte count, then that
        // many more addresses. With 1 and 2 ranges: 2 + 8 = 10, the count is read at 10, and 12 +
        // 16 = 28 must equal m_iLength.
        int offset = 2;
        for (int i = 0; i < rangeCount; i++)
        {
            ranges[i] = GetAddress(offset);
            offset += 8;
        }

        extraRangeCount = GetUInt16(offset);
        extraRanges = new TAddr[extraRangeCount];
        offset += 2;
        for (int i = 0; i < extraRangeCount; i++)
        {
            extraRanges[i] = GetAddress(offset);
            offset += 8;
        }

        if (offset != m_iLength)
        {
            throw new InvalidRecordException();
        }
    }

    /// <summary>
    /// Writes the same layout as ReadRanges from offset 2; the counts come from the property
    /// setters, so ranges and extraRanges must have at least that many items.
    /// </summary>
    public override void WriteRanges(ExcelVersion version)
    {
        PrepareData();
        int offset = 2;
        for (int i = 0; i < rangeCount; i++)
        {
            SetValue(offset, ranges[i]);
            offset += 8;
        }

        SetValue(offset, extraRangeCount);
        offset += 2;
        for (int i = 0; i < extraRangeCount; i++)
        {
            SetValue(offset, extraRanges[i]);
            offset += 8;
        }
    }
}
