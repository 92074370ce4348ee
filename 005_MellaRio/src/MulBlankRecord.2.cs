/*
 * Holds a row of adjacent blank cells that share one record and keeps one extended-format index
 * per column. ReadBody parses the indexes and the trailing last column, then calls Validate to
 * check that the column span matches the index count. GetCell, CloneCell, SplitAtColumn and
 * ToRecords turn slices of that list into single blank cells or smaller records of this type. The
 * row is kept in the inherited firstIndex field and the first column in lastIndex, so every range
 * check compares against those two fields and lastColumn.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.MulBlank)]
internal class MulBlankRecord : IndexRangeRecord, ICellBlockRecord
{
    /// <summary>
    /// One entry per column from FirstColumn to LastColumn; entry i belongs to column FirstColumn +
    /// i.
    /// </summary>
    private List<UInt16> xfIndexes;
    private Int32 lastColumn;

    public Int32 FirstColumn
    {
        get
        {
            return this.lastIndex;
        }
        set
        {
            this.lastIndex = value;
        }
    }

    public List<UInt16> XfIndexes
    {
        get
        {
            return this.xfIndexes;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.GetString("", 12));
            }
            this.xfIndexes = value;
        }
    }

    public Int32 LastColumn
    {
        get
        {
            return this.lastColumn;
        }
        set
        {
            this.lastColumn = value;
        }
    }

    public override Int32 MinimumRecordSize
    {
        get
        {
            return 6;
        }
    }

    public MulBlankRecord()
    {
    }

    protected override void ReadBody(DataProvider provider, Int32 offset, ExcelVersion version)
    {
        // Moves the read position back two bytes before the first index is read.
        offset -= 2;
        // Every index is two bytes, so an odd body length cannot be split into whole entries and
        // is rejected.
        if (m_iLength % 2 != 0)
        {
            throw new RecordException(RecordTableEnumerator.GetString("SPR05356", 13));
        }
        // Six bytes of the length are not indexes, and six more in formats other than 97-2003.
        // Example: in 97-2003 a length of 12 gives (12 - 6) / 2 = 3 indexes.
        Int32 count = m_iLength - 6;
        if (version != ExcelVersion.Version97to2003)
        {
            count -= 6;
        }
        count /= 2;
        xfIndexes = new List<UInt16>(count);
        for (Int32 i = 0; i < count; i++)
        {
            xfIndexes.Add(provider.ReadUInt16(offset));
            offset += 2;
        }
        // The last column follows the indexes: 32-bit in later formats, 16-bit in 97-2003.
        if (version != ExcelVersion.Version97to2003)
        {
            lastColumn = provider.ReadInt32(offset);
        }
        else
        {
            lastColumn = provider.ReadUInt16(offset);
        }
        Validate();
    }

    protected override void WriteExtension(DataProvider provider, Int32 offset, ExcelVersion version)
    {
        // Sets the length from GetStoreSize first, so it matches the list being written.
        m_iLength = this.GetStoreSize(version);
        offset -= 2;
        Int32 count = this.xfIndexes.Count;
        for (Int32 i = 0; i < count; i++)
        {
            provider.WriteUInt16(offset, xfIndexes[i]);
            offset += 2;
        }
        provider.WriteUInt16(offset, (UInt16)this.lastColumn);
    }

    private void Validate()
    {
        // A record covering columns 3 to 5 must hold exactly 5 - 3 + 1 = 3 indexes; any other
        // count throws.
        if (lastColumn - lastIndex + 1 != xfIndexes.Count)
        {
            throw new RecordException(RecordTableEnumerator.GetString("SPR05356", 9));
        }
    }

    public BlankCellRecord2 GetCell(Int32 column)
    {
        // Columns outside FirstColumn..LastColumn throw. Inside that range, column 5 with a first
        // column of 3 reads index 2.
        if (column < this.lastIndex || column > this.lastColumn)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 17), RecordTableEnumerator.GetString("", 17));
        }
        UInt16 xfIndex = xfIndexes[column - this.lastIndex];
        BlankCellRecord2 blank = (BlankCellRecord2)RecordFactory.GetRecord(TBIFFRecord.Blank);
        blank.Row = this.firstIndex;
        blank.Column = column;
        blank.ExtendedFormatIndex = xfIndex;
        return blank;
    }

    public override Int32 GetStoreSize5(ExcelVersion version)
    {
        // Two bytes per index plus 6, plus 6 more outside 97-2003. Three indexes give 12 bytes in
        // 97-2003 and 18 otherwise.
        Int32 size = this.xfIndexes.Count * 2 + 6;
        if (version != ExcelVersion.Version97to2003)
        {
            size += 6;
        }
        return size;
    }

    /// <summary>
    /// Adds delta in place to the value stored just before offset + length + 4, without parsing the
    /// record. In 97-2003 it uses the two bytes at offset + length + 2; for example offset 0 and
    /// length 12 give position 14. The listed later versions use the four bytes at offset + length.
    /// Any other version throws.
    /// </summary>
    public static void AddToStoredValue(DataProvider provider, Int32 offset, Int32 length, ExcelVersion version, Int32 delta)
    {
        Int32 position = offset + length + 4;
        Int32 value;
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                position -= 2;
                value = provider.ReadInt16(position) + delta;
                provider.WriteInt16(position, (Int16)value);
                return;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                position -= 4;
                value = provider.ReadInt32(position) + delta;
                provider.WriteInt32(position, (Int16)value);
                return;
            default:
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("SPR05396", 2));
        }
    }

    public Int32 GetXfTableSize(ExcelVersion version)
    {
        // Gives 10 for 97-2003 and 14 for every other version.
        Int32 size = 10;
        if (version != ExcelVersion.Version97to2003)
        {
            size += 4;
        }
        return size;
    }

    public Int32 RecordId
    {
        get
        {
            return 2;
        }
    }

    public TBIFFRecord SubRecordType
    {
        get
        {
            return TBIFFRecord.Blank;
        }
    }

    public void CopyCellsFrom(ICellRecord cell)
    {
        Int32 column = cell.Column;
        Int32 row = cell.Row;
        UInt16 xfIndex = cell.ExtendedFormatIndex;
        // The cell must lie on this record's row and inside its column span; it then replaces only
        // that column's format index.
        if (FirstIndex != row || this.lastIndex > column || this.lastColumn < column)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 7));
        }
        this.xfIndexes[column - this.lastIndex] = xfIndex;
    }

    public ICellRecord[] SplitAtColumn(Int32 column)
    {
        if (column < this.lastIndex || column > this.lastColumn)
        {
            ICellRecord[] single = new ICellRecord[1];
            single[0] = this;
            return single;
        }
        ICellRecord left = CloneRange(this.lastIndex, column - 1);
        ICellRecord right = CloneRange(column + 1, this.lastColumn);
        ICellRecord[] parts = new ICellRecord[2];
        parts[0] = left;
        parts[1] = right;
        return parts;
    }

    private ICellRecord CloneRange(Int32 first, Int32 last)
    {
        // A range with no columns yields null, and a one-column range yields a single blank cell
        // instead of a record of this type.
        if (first > last)
        {
            return null;
        }
        if (first == last)
        {
            return CloneCell(first);
        }
        MulBlankRecord record = (MulBlankRecord)RecordFactory.GetRecord(TBIFFRecord.MulBlank);
        record.lastIndex = first;
        record.lastColumn = last;
        record.firstIndex = this.firstIndex;
        Int32 count = last - first + 1;
        List<UInt16> list = new List<UInt16>(count);
        record.xfIndexes = list;
        // Converts the absolute first column into a position in this record's list, so the copied
        // slice starts at the right entry.
        Int32 source = first - this.lastIndex;
        for (Int32 i = 0; i < count; i++)
        {
            list.Add(xfIndexes[source]);
            source++;
        }
        return record;
    }

    private ICellRecord CloneCell(Int32 column)
    {
        BlankCellRecord2 blank = (BlankCellRecord2)RecordFactory.GetRecord(TBIFFRecord.Blank);
        blank.ExtendedFormatIndex = xfIndexes[column - this.lastIndex];
        blank.Row = FirstIndex;
        blank.Column = column;
        return blank;
    }

    public BiffRecordRaw[] ToRecords(bool value)
    {
        // Produces one blank cell per column, in column order, each carrying that column's format
        // index.
        BiffRecordRaw[] records = new BiffRecordRaw[this.lastColumn - this.lastIndex + 1];
        Int32 column = this.lastIndex;
        Int32 index = 0;
        while (column <= this.lastColumn)
        {
            ICellRecord cell = CloneCell(column);
            records[index] = (BiffRecordRaw)cell;
            column++;
            index++;
        }
        return records;
    }
}
