/*
 * Keeps a buffer of records in dataProvider, each a 2-byte code, a 2-byte length and a payload,
 * walked by offset up to dataLength. Formula and Array records are parsed through RecordFactory,
 * either to push bool or int values into their tokens or to clear table entries for their
 * references. Row scans use SeekRecord, SkipRecord and ReadRecordField, and cache a hit in
 * CurrentColumnIndex and savedOffset. CompactRecords rewrites the buffer in place from the layout
 * with 32-bit row and column into the 97-2003 layout. RebuildStream converts the other way into a
 * new provider, sized in advance by MeasureRecords.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class BiffRecordBlock
    : IDisposable, IRecordStorage, CellRecordHandle
{
    /// <summary>
    /// Callback for ForEachRecord. Every record type except Formula and Array is ignored; a
    /// matching record is parsed at offset with the block's own version, and its token array is
    /// passed with the bool values to FormulaUtil.cnf.
    /// </summary>
    public void ProcessFormulaRecord(TBIFFRecord recordType, int offset, object values)
    {
        if (recordType != TBIFFRecord.Formula && recordType != TBIFFRecord.Array)
        {
            return;
        }
        ArrayFormulaRecord record = RecordFactory.ngw(this.dataProvider, offset, this.Version2()) as ArrayFormulaRecord;
        FormulaUtil.cnf(record.__n5feceb66ffc86f38d952786c(), (bool[])values);
    }

    /// <summary>
    /// Same as ProcessFormulaRecord, except that values must be an int array.
    /// </summary>
    public void ProcessFormulaIntRecord(TBIFFRecord recordType, int offset, object values)
    {
        if (recordType != TBIFFRecord.Formula && recordType != TBIFFRecord.Array)
        {
            return;
        }
        ArrayFormulaRecord record = RecordFactory.ngw(this.dataProvider, offset, this.Version2()) as ArrayFormulaRecord;
        Ptg[] tokens = record.__n5feceb66ffc86f38d952786c();
        FormulaUtil.cnf(tokens, (int[])values);
    }

    /// <summary>
    /// Creates the provider from the handle only on the first call; while a provider exists, later
    /// handles are ignored.
    /// </summary>
    internal void AttachBuffer(System.IntPtr handle)
    {
        if (this.dataProvider == null)
        {
            this.dataProvider = UnitConverter.uqb(handle);
        }
    }

    /// <summary>
    /// The same bool array is handed to the callback for every record that ForEachRecord visits.
    /// </summary>
    public void SetBoolValues(bool[] values)
    {
        this.ForEachRecord(new RecordCallback(this.ProcessFormulaRecord), values);
    }

    public void SetIntValues(int[] values)
    {
        this.ForEachRecord(new RecordCallback(this.ProcessFormulaIntRecord), values);
    }

    /// <summary>
    /// Returns the row of the first record of recordType found in firstRow..lastRow, or a value
    /// above lastRow when there is none. For example, with lastRow 5 and a record in row 8 after a
    /// row-4 record of another type, the loop stops with row 8 and returns 8, not 6.
    /// </summary>
    public int ScanRecordsUntil(TBIFFRecord recordType, int firstRow, int lastRow)
    {
        // Either bound past LastRow ends the scan at once, with no buffer access.
        if (firstRow > this.LastRow)
        {
            return lastRow + 1;
        }
        if (lastRow > this.LastRow)
        {
            return lastRow + 1;
        }

        bool found;
        int offset = this.SeekRecord(firstRow, out found);
        if (!found && offset >= this.dataLength)
        {
            return lastRow + 1;
        }

        // When the seek does not land on firstRow itself, the row is read from the record it did
        // land on.
        int row = found ? firstRow : this.ReadRecordField(offset);
        if (offset >= this.dataLength)
        {
            row = lastRow + 1;
        }
        TBIFFRecord code = (TBIFFRecord)this.dataProvider.ReadInt16(offset);

        while (row <= lastRow && code != recordType)
        {
            offset = this.SkipRecord(offset);
            if (offset >= this.dataLength)
            {
                row = lastRow + 1;
                break;
            }
            code = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
            // String and Array records have no row field of their own, so row keeps the value from
            // the preceding cell record.
            if (code != TBIFFRecord.String && code != TBIFFRecord.Array)
            {
                row = this.ReadRecordField(offset);
            }
        }

        // Only a hit inside the range and inside the buffer updates the cached row and offset; a
        // miss leaves them unchanged.
        if (row <= lastRow && offset < this.dataLength)
        {
            this.CurrentColumnIndex = row;
            this.savedOffset = offset;
        }
        return row;
    }

    /// <summary>
    /// Returns the row of the record at or after the seek position for row, or defaultRow + 1 when
    /// the seek runs past Length().
    /// </summary>
    public int CountRecordsFrom(int row, int defaultRow)
    {
        bool found;
        int offset = this.SeekRecord(row, out found);
        if (offset < this.Length())
        {
            return this.ReadRecordField(offset);
        }
        return defaultRow + 1;
    }

    /// <summary>
    /// Walks every record from offset 0, and for each Formula or Array record sets to null the
    /// table entry for every reference in its tokens.
    /// </summary>
    internal void FillFormulaTable(Dictionary<int, object> table)
    {
        if (table == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        int offset = 0;
        while (offset < this.dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
            if (code == TBIFFRecord.Formula || code == TBIFFRecord.Array)
            {
                ArrayFormulaRecord record = (ArrayFormulaRecord)RecordFactory.ngw(this.dataProvider, offset, this.Version2());
                Ptg[] tokens = record.__n5feceb66ffc86f38d952786c();
                this.ClearFormulaEntries(table, tokens);
            }
            offset = this.SkipRecord(offset);
        }
    }

    /// <summary>
    /// Entries are overwritten or added with a null value, keyed by the reference's aypw() value
    /// minus one. Tokens are visited from last to first, which does not change the result, because
    /// each write stores the same null. A null token array is skipped, but a null table throws.
    /// </summary>
    private void ClearFormulaEntries(Dictionary<int, object> table, Ptg[] tokens)
    {
        if (table == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (tokens == null)
        {
            return;
        }
        for (int i = tokens.Length - 1; i >= 0; i--)
        {
            ReferencePtg reference = tokens[i] as ReferencePtg;
            if (reference != null)
            {
                table[reference.aypw() - 1] = null;
            }
        }
    }

    /// <summary>
    /// Writes the records back to back starting at offset, each as code, store size for the block's
    /// version, then payload, so each record takes 4 + size bytes. The final offset is not
    /// returned.
    /// </summary>
    private void WriteRecords(int offset, BiffRecordRaw[] records)
    {
        for (int i = 0; i < records.Length; i++)
        {
            BiffRecordRaw record = records[i];
            this.dataProvider.WriteInt16(offset, (short)record.RecordCode);
            offset += 2;
            int size = record.GetStoreSize(this.Version2());
            this.dataProvider.WriteInt16(offset, (short)size);
            offset += 2;
            record.InfillInternalData(this.dataProvider, offset, this.Version2());
            offset += size;
        }
    }

    /// <summary>
    /// Converts the buffer in place to the 97-2003 layout. In-place writing works because
    /// writeOffset never passes readOffset.
    /// </summary>
    private void CompactRecords()
    {
        if (this.StorageUnitSize() == 4 | this.dataLength == 0)
        {
            return;
        }

        int readOffset = 0;
        int writeOffset = 0;
        int maxRow = 65535;
        int maxColumn = 255;

        // When neg exceeds the 97-2003 column limit, the whole block is emptied instead of
        // converted.
        if (this.neg > maxColumn)
        {
            this.neg = 0;
            this.LastRow = 0;
            this.dataLength = writeOffset;
            return;
        }

        while (readOffset < this.dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)this.dataProvider.ReadInt16(readOffset);
            readOffset += 2;
            int length = this.dataProvider.ReadInt16(readOffset);
            readOffset += 2;

            if (code == TBIFFRecord.Array)
            {
                BiffRecordRaw record = RecordFactory.ngw(this.dataProvider, readOffset - 4, ExcelVersion.Version2007);
                int size = record.GetStoreSize(ExcelVersion.Version97to2003);
                this.dataProvider.WriteInt16(writeOffset, (short)code);
                writeOffset += 2;
                this.dataProvider.WriteInt16(writeOffset, (short)size);
                writeOffset += 2;
                record.InfillInternalData(this.dataProvider, writeOffset, ExcelVersion.Version97to2003);
                writeOffset += size;
            }
            else if (code == TBIFFRecord.String)
            {
                this.dataProvider.CopyTo(readOffset - 4, this.dataProvider, writeOffset, length + 4);
                writeOffset += length + 4;
            }
            else
            {
                // In this layout, row and column are 32-bit. The first cell past 65535 rows or 255
                // columns stops the loop, and since dataLength becomes writeOffset, it and every
                // later record are dropped.
                int row = this.dataProvider.ReadInt32(readOffset);
                int column = this.dataProvider.ReadInt32(readOffset + 4);
                if (column > maxColumn || row > maxRow)
                {
                    break;
                }
                // LastRow takes the column of each record kept, so after the loop it holds the
                // column of the last one converted.
                this.LastRow = column;
                this.dataProvider.WriteInt16(writeOffset, (short)code);
                writeOffset += 2;

                if (code == TBIFFRecord.Formula)
                {
                    FormulaRecord formula = (FormulaRecord)RecordFactory.ngw(this.dataProvider, readOffset - 4, ExcelVersion.Version2007);
                    int size = formula.GetStoreSize(ExcelVersion.Version97to2003);
                    this.dataProvider.WriteInt16(writeOffset, (short)size);
                    writeOffset += 2;
                    FormulaRecord.uys(formula.uyx(), true);
                    formula.InfillInternalData(this.dataProvider, writeOffset, ExcelVersion.Version97to2003);
                    writeOffset += size;
                }
                else
                {
                    // The row and column shrink from 8 bytes to 4, so the new length is length -
                    // 4. For example, length 14 gives 10: 4 bytes of row and column plus a 6-byte
                    // payload. The copy takes 10 bytes, but the cursor moves only 6, so the 4
                    // extra bytes are overwritten by the next record.
                    int dataSize = length - 4;
                    this.dataProvider.WriteInt16(writeOffset, (short)dataSize);
                    writeOffset += 2;
                    this.dataProvider.WriteUInt16(writeOffset, (ushort)row);
                    writeOffset += 2;
                    this.dataProvider.WriteInt16(writeOffset, (short)column);
                    writeOffset += 2;
                    this.dataProvider.CopyTo(readOffset + 8, this.dataProvider, writeOffset, dataSize);
                    writeOffset += dataSize - 4;
                }
            }

            readOffset += length;
        }

        this.dataLength = writeOffset;
    }

    /// <summary>
    /// Converts the 97-2003 layout into a new provider with 32-bit row and column. The old provider
    /// is replaced only after the written size equals the measured size.
    /// </summary>
    private void RebuildStream(int blockSize)
    {
        if (this.StorageUnitSize() == 8)
        {
            return;
        }
        if (this.dataLength == 0)
        {
            return;
        }

        int readOffset = 0;
        int writeOffset = 0;
        DataProvider target = UnitConverter.uqb(this.GetNativeHandle());
        List<FormulaRecord> formulas = new List<FormulaRecord>();
        // MeasureRecords also parses every Formula record once, in stream order, and the loop
        // below uses them by formulaIndex in that same order.
        int expectedSize = this.MeasureRecords(formulas);
        // Rounds the capacity up to whole blocks, always adding one block. For example, 1000 bytes
        // with blockSize 256 reserves 4 * 256 = 1024.
        target.EnsureCapacity((expectedSize / blockSize + 1) * blockSize);
        int formulaIndex = 0;

        while (readOffset < this.dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)this.dataProvider.ReadInt16(readOffset);
            readOffset += 2;
            int length = this.dataProvider.ReadInt16(readOffset);
            readOffset += 2;

            if (code == TBIFFRecord.Array)
            {
                BiffRecordRaw record = RecordFactory.ngw(this.dataProvider, readOffset - 4, ExcelVersion.Version97to2003);
                int size = record.GetStoreSize(ExcelVersion.Version2007);
                target.WriteInt16(writeOffset, (short)code);
                writeOffset += 2;
                target.WriteInt16(writeOffset, (short)size);
                writeOffset += 2;
                record.InfillInternalData(target, writeOffset, ExcelVersion.Version2007);
                writeOffset += size;
            }
            else if (code == TBIFFRecord.String)
            {
                int size = length + 4;
                this.dataProvider.CopyTo(readOffset - 4, target, writeOffset, size);
                writeOffset += size;
            }
            else
            {
                // In the source layout, row and column are unsigned 16-bit values just after the
                // length field.
                int row = this.dataProvider.ReadUInt16(readOffset);
                int column = this.dataProvider.ReadUInt16(readOffset + 2);
                target.WriteInt16(writeOffset, (short)code);
                writeOffset += 2;

                if (code == TBIFFRecord.Formula)
                {
                    FormulaRecord formula = formulas[formulaIndex];
                    FormulaRecord.uys(formula.uyx(), false);
                    formulaIndex++;
                    this.WriteFormulaRecord(target, ref writeOffset, formula);
                }
                else
                {
                    this.WriteRecordHeader(target, ref writeOffset, readOffset, code, length, row, column);
                }
            }

            readOffset += length;
        }

        // A mismatch throws before any state changes, so dataLength and dataProvider still
        // describe the old buffer.
        if (expectedSize != writeOffset)
        {
            throw new InvalidOperationException(RecordTableEnumerator.b("", 10));
        }

        this.dataLength = writeOffset;
        // Any position cached by ScanRecordsUntil pointed into the old buffer, so both fields are
        // reset to -1.
        this.CurrentColumnIndex = -1;
        this.savedOffset = -1;
        this.dataProvider.Dispose();
        this.dataProvider = target;
    }

    /// <summary>
    /// Writes the length field and the payload of a cell record whose code has already been
    /// written. Row and column widen to 32-bit, which adds 4 to the length. MulRK and MulBlank add
    /// 2 more, because their trailing last column widens as well.
    /// </summary>
    private void WriteRecordHeader(DataProvider target, ref int position, int sourceOffset, TBIFFRecord recordType, int length, int row, int column)
    {
        bool isMultiple = recordType == TBIFFRecord.MulRK || recordType == TBIFFRecord.MulBlank;
        int size = length + 4;
        if (isMultiple)
        {
            size += 2;
        }

        target.EnsureCapacity(position + size + 2);
        target.WriteInt16(position, (short)size);
        position = position + 2;
        target.WriteInt32(position, row);
        position = position + 4;
        target.WriteInt32(position, column);
        position = position + 4;
        // The copy skips the source's 16-bit row and column, and the cursor moves only past the
        // length - 4 payload bytes.
        this.dataProvider.CopyTo(sourceOffset + 4, target, position, length);
        position = position + (length - 4);

        if (isMultiple)
        {
            // The trailing 16-bit last column is rewritten as 32-bit over its own two copied
            // bytes. For example, a MulBlank of length 10 becomes 16: 4 + 4 + two 2-byte entries +
            // 4.
            int lastColumn = this.dataProvider.ReadInt16(sourceOffset + length - 2);
            target.WriteInt32(position - 2, lastColumn);
            position = position + 2;
        }
    }

    /// <summary>
    /// Writes the 2007 store size and then the formula's 2007 encoding, advancing position by 2 +
    /// size.
    /// </summary>
    private void WriteFormulaRecord(DataProvider target, ref int position, FormulaRecord formula)
    {
        int size = formula.GetStoreSize(ExcelVersion.Version2007);
        target.WriteInt16(position, (short)size);
        position = position + 2;
        target.EnsureCapacity(position + size);
        formula.InfillInternalData(target, position, ExcelVersion.Version2007);
        position = position + size;
    }

    /// <summary>
    /// Predicts the exact size of RebuildStream's output. Formula and Array records are re-encoded
    /// to the 2007 size plus the 4-byte header. String records stay the same. MulRK and MulBlank
    /// grow by 6 bytes, and every other record grows by 4. Formulas are collected into the list as
    /// they are met.
    /// </summary>
    private int MeasureRecords(List<FormulaRecord> formulas)
    {
        if (formulas == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }

        int offset = 0;
        int total = 0;
        while (offset < this.dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
            int length = this.dataProvider.ReadInt16(offset + 2);

            switch (code)
            {
                case TBIFFRecord.Formula:
                    FormulaRecord formula = (FormulaRecord)RecordFactory.ngw(this.dataProvider, offset, this.Version2());
                    formulas.Add(formula);
                    total += formula.GetStoreSize(ExcelVersion.Version2007) + 4;
                    break;
                case TBIFFRecord.MulRK:
                case TBIFFRecord.MulBlank:
                    total += length + 4 + 6;
                    break;
                case TBIFFRecord.String:
                    total += length + 4;
                    break;
                case TBIFFRecord.Array:
                    ArrayFormulaRecord2 array = (ArrayFormulaRecord2)RecordFactory.ngw(this.dataProvider, offset, this.Version2());
                    total += array.GetStoreSize(ExcelVersion.Version2007) + 4;
                    break;
                default:
                    total += length + 4 + 4;
                    break;
            }

            offset += length + 4;
        }
        return total;
    }

    /// <summary>
    /// Counts records by hopping along the length fields; an empty buffer gives 0.
    /// </summary>
    private int CountEntries()
    {
        int offset = 0;
        int count = 0;
        while (offset < this.dataLength)
        {
            int length = this.dataProvider.ReadInt16(offset + 2);
            offset += length + 4;
            count++;
        }
        return count;
    }
}
