/*
 * Compacts and expands cell records in a byte buffer reached through dataProvider, where each
 * record is a 16-bit code, a 16-bit body length and a body, and valid data ends at dataEnd. A
 * RecordCursor carries a read position (nextDataPointer) and a write position (insertPosition).
 * The block methods either merge a run of RK or Blank records with consecutive columns into one
 * multi-cell record or copy a lone record unchanged, and they advance both positions. In the other
 * direction, CollectRowOffsets finds every MulRK and MulBlank record and the total growth from
 * expanding them, and ShiftRecordData uses that list and total to move data and write the expanded
 * records in place. Row, column and style accessors choose field offsets from GetExcelVer.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

internal partial class BiffRecordTable : IDisposable, IRecordStorage, CellBase
{
    #region Methods

    /// <summary>
    /// Gets the storing size for the current instance, in bytes.
    /// </summary>
    /// <param name="version">Excel version.</param>
    /// <returns>The number of bytes required to store the current instance within the underlying stream.</returns>
    public int GetStoreSize(ExcelVersion version )
    {
        // Flush runs before dataEnd is read. The size is dataEnd less four, clamped so it is never
        // negative: a dataEnd of 3 gives 0.
        Flush();
        return Math.Max(0, this.dataEnd - 4);
    }

    #region Instance

    /// <summary>
    /// Copies the record at the read position unchanged to the write position and advances both
    /// positions by its full size, header included, then returns the new read position. A body
    /// length of 6 moves ten bytes.
    /// </summary>
    int CopyRawRecord(object arg)
    {
        var state = (RecordCursor)arg;
        int startPosition = state.nextDataPointer;

        int recordSize = this.dataProvider.ReadInt16(startPosition + 2) + 4;
        this.dataProvider.MoveMemory(state.insertPosition, startPosition, recordSize);

        state.insertPosition += recordSize;
        startPosition += recordSize;
        state.nextDataPointer = startPosition;

        return startPosition;
    }

    /// <summary>
    /// Merges a run of RK records with consecutive columns into one MulRK record.
    /// </summary>
    /// <param name="nextPos">The record cursor.</param>
    /// <returns>The position of the next record to process.</returns>
    int ReadRecordBlock(object nextPos)
    {
        var state = (RecordCursor)nextPos;
        int startPosition = state.nextDataPointer;
        int firstColumn = ReadColumnIndex(startPosition);
        int lastColumn = firstColumn;
        TBIFFRecord code;

        // Skips the first RK record, then extends the run while each next record is RK and its
        // column is exactly one past the previous column.
        startPosition += 4 + this.dataProvider.ReadInt16(startPosition + 2);
        while (startPosition < dataEnd)
        {
            code = (TBIFFRecord)this.dataProvider.ReadInt16(startPosition);
            if (code != TBIFFRecord.RK)
            {
                break;
            }
            int column = ReadColumnIndex(startPosition);
            if (lastColumn + 1 != column)
            {
                break;
            }
            startPosition += 4 + this.dataProvider.ReadInt16(startPosition + 2);
            lastColumn = column;
        }

        // RK records at columns 4, 5 and 6 give 3. A lone RK, or one followed by a gap such as
        // column 8, gives 1 and is copied unchanged.
        int columnsCount = lastColumn - firstColumn + 1;
        if (columnsCount <= 1)
        {
            return CopyRawRecord(nextPos);
        }

        // WriteMulRkRecord sets both cursor positions itself. The returned startPosition is the
        // first record after the run.
        WriteMulRkRecord(state, columnsCount);
        SetModified(true);
        return startPosition;
    }

    /// <summary>
    /// Merges a run of Blank records with consecutive columns into one MulBlank record.
    /// </summary>
    /// <param name="nextPos">The record cursor.</param>
    /// <returns>The position of the next record to process.</returns>
    int WriteRecordBlock(object nextPos)
    {
        var state = (RecordCursor)nextPos;
        int startPosition = state.nextDataPointer,
            toPosition = state.insertPosition,
            cnt;
        int firstColumn = ReadColumnIndex(startPosition);
        int lastColumn = firstColumn;
        TBIFFRecord code;

        // Same scan as for RK runs, but only Blank records with consecutive columns extend the
        // run.
        startPosition += 4 + this.dataProvider.ReadInt16(startPosition + 2);
        while (startPosition < dataEnd)
        {
            code = (TBIFFRecord)this.dataProvider.ReadInt16(startPosition);
            if (code != TBIFFRecord.Blank)
            {
                break;
            }
            int column = ReadColumnIndex(startPosition);
            if (lastColumn + 1 != column)
            {
                break;
            }
            startPosition += 4 + this.dataProvider.ReadInt16(startPosition + 2);
            lastColumn = column;
        }

        int columnsCount = lastColumn - firstColumn + 1;
        if (columnsCount <= 1)
        {
            return CopyRawRecord(nextPos);
        }

        // Body size of the MulBlank: row, first column and last column at 2 bytes each, plus one
        // 2-byte style per column, so 3 columns give 12.
        cnt = 2 * columnsCount + 6;
        // Every style is read from the source run into the record object first, so writing at the
        // insert position cannot disturb data still to be read.
        MulBlankRecord result = ReadMulBlankRecord(state.nextDataPointer, columnsCount);

        this.dataProvider.WriteInt16(toPosition, (Int16)result.RecordCode); toPosition += 2;
        this.dataProvider.WriteInt16(toPosition, (Int16)cnt); toPosition += 2;
        result.InfillInternalData(this.dataProvider, toPosition, GetExcelVer());

        // Adds the 4-byte header, so 3 columns advance the write position by 16 while the read
        // position moves past all three Blank records.
        cnt += 4;
        state.insertPosition += cnt;
        state.nextDataPointer = startPosition;
        SetModified(true);
        return startPosition;
    }

    /// <summary>
    /// Builds a MulRK record at the write position directly from the bytes of a run of RK records,
    /// only for the 97-2003 format; any other version throws NotSupportedException. The body holds
    /// the row and first column of the first record, then 6 bytes of style and RK value per record,
    /// then the last column.
    /// </summary>
    MulRkRecord WriteMulRkRecord(RecordCursor cursor, int columnsCount)
    {
        if (GetExcelVer() != ExcelVersion.Version97to2003)
        {
            throw new NotSupportedException();
        }

        int fromPosition = cursor.nextDataPointer;
        int toPosition = cursor.insertPosition;
        if (fromPosition < cachedColumn)
        {
            cachedColumn = -1;
            cachedIndex = -1;
        }

        this.dataProvider.WriteInt16(toPosition, 189);
        fromPosition += 2;
        toPosition += 2;
        // Body length is 6 plus 6 per column: 3 columns give 24.
        int recordLength = 6 + 6 * columnsCount;
        this.dataProvider.WriteInt16(toPosition, (short)recordLength);
        fromPosition += 2;
        toPosition += 2;

        // Row and first column of the first record
        byte[] buffer = new byte[6];
        // Copies the row and first column from the first RK body. The buffer holds 6 bytes so it
        // can be reused for each entry below.
        this.dataProvider.ReadArray(fromPosition, buffer, 4);
        short firstColumn = this.dataProvider.ReadInt16(fromPosition + 2);
        short lastColumn = (short)(firstColumn + columnsCount - 1);
        this.dataProvider.WriteBytes(toPosition, buffer, 0, 4);
        toPosition += 4;

        // Style index and RK value of each record
        fromPosition = cursor.nextDataPointer + 4 + 4;
        for (int i = 0; i < columnsCount; i++)
        {
            this.dataProvider.ReadArray(fromPosition, buffer);
            this.dataProvider.WriteBytes(toPosition, buffer, 0, 6);
            fromPosition += 14;
            toPosition += 6;
        }

        this.dataProvider.WriteInt16(toPosition, lastColumn);
        toPosition += 2;
        cursor.insertPosition = toPosition;
        // Leaves the read position just past the last RK record, which is the start plus 14 per
        // column (42 bytes on for 3 columns). The method always returns null, so its results exist
        // only in the buffer and the cursor.
        cursor.nextDataPointer = fromPosition - 4 - 4;
        return null;
    }

    /// <summary>
    /// Builds a MulRkRecord object from a run of 14-byte RK records at infillPosition without
    /// writing to the buffer. The style is read at the record's style offset and the RK value at
    /// record start plus 10.
    /// </summary>
    MulRkRecord ReadMulRkRecord(int infillPosition, int columnsCount)
    {
        if (infillPosition < cachedColumn)
        {
            cachedColumn = -1;
            cachedIndex = -1;
        }

        MulRkRecord record = (MulRkRecord)BiffRecordFactory.CreateRecord(TBIFFRecord.MulRK);
        record.RowNumber = ReadRowIndex(infillPosition);
        record.FirstColumn = ReadColumnIndex(infillPosition);
        record.SplitAtColumn(record.FirstColumn + columnsCount - 1);
        List<MulRkRecord.MulRkEntry> lst = new List<MulRkRecord.MulRkEntry>(columnsCount);
        int cnt = 0;
        while (cnt < columnsCount)
        {
            ushort idx = ReadCellStyle(infillPosition, false);
            int rkNumber = this.dataProvider.ReadInt32(infillPosition + 10);
            lst.Add(new MulRkRecord.MulRkEntry(idx, rkNumber));
            infillPosition += 14;
            cnt++;
        }
        record.Records = lst;
        return record;
    }

    /// <summary>
    /// Builds a MulBlankRecord object from a run of Blank records at infillPosition, each taken as
    /// 10 bytes, and collects one style per column. LastCol is first column plus count minus one,
    /// so 4 and 3 give 6.
    /// </summary>
    MulBlankRecord ReadMulBlankRecord(int infillPosition, int columnsCount)
    {
        if (infillPosition < cachedColumn)
        {
            cachedColumn = -1;
            cachedIndex = -1;
        }

        MulBlankRecord record = (MulBlankRecord)BiffRecordFactory.CreateRecord(TBIFFRecord.MulBlank);
        record.RowNumber = ReadRowIndex(infillPosition);
        record.FirstCol = ReadColumnIndex(infillPosition);
        record.LastCol = record.FirstCol + columnsCount - 1;
        List<ushort> list = new List<ushort>(columnsCount);
        int cnt = 0;
        while (cnt < columnsCount)
        {
            ushort val = ReadCellStyle(infillPosition, false);
            list.Add(val);
            infillPosition += 10;
            cnt++;
        }
        record.XFRecords = list;
        return record;
    }

    /// <summary>
    /// Collects the positions of the MulRK and MulBlank records and the number of bytes
    /// needed to expand them into single cell records.
    /// </summary>
    List<int> CollectRowOffsets(MulBlankRecord mulBlankRecord, MulRkRecord mulRkRecord, out int addressedSize)
    {
        // Walks every record from the start of the buffer. Only records for which ParseRecordAt
        // returns a value, namely MulRK and MulBlank, are listed and counted.
        addressedSize = 0;
        int position = 0;
        List<int> list = new List<int>();

        while (position < dataEnd)
        {
            int recordSize;
            IBiffRecord record = ParseRecordAt(position, mulBlankRecord, mulRkRecord, out recordSize);
            if (record != null)
            {
                // Growth is the size of the single cell records the record expands into, less its
                // own size with header. If each cell record took 10 bytes, a 16-byte MulBlank over
                // 3 columns would add 14.
                addressedSize += (record.LastColumn - record.FirstColumn + 1) * record.GetCellRecordSize(GetExcelVer()) - recordSize;
                list.Add(position);
            }
            position += recordSize;
        }

        return list;
    }

    /// <summary>
    /// Expands each listed MulRK or MulBlank record in place, using the positions and total growth
    /// produced by CollectRowOffsets. The arithmetic relies on addedSize being exactly that total.
    /// </summary>
    void ShiftRecordData(List<int> srcRecords, int addedSize, MulBlankRecord mulBlankRecord, MulRkRecord mulRkRecord, bool expandFlag)
    {
        dataEnd += addedSize;
        int blockEnd = dataEnd;

        // Works from the last record back, so each move only touches data lying past the records
        // still to be expanded.
        for (int i = srcRecords.Count - 1; i >= 0; i--)
        {
            int position = srcRecords[i];
            int recordSize;
            IBiffRecord record = ParseRecordAt(position, mulBlankRecord, mulRkRecord, out recordSize);
            int nextPosition = position + recordSize;
            // The tail runs from the end of this record to the end of the data already expanded
            // after it, and it shifts by the growth of this record plus all earlier listed ones.
            // With growths 10 then 20 (total 30), the later record's tail moves by 30, and
            // addedSize then drops to 10 for the earlier record.
            int tailLength = blockEnd - addedSize - nextPosition;
            if (tailLength > 0)
            {
                this.dataProvider.MoveMemory(nextPosition + addedSize, nextPosition, tailLength);
            }

            int expandedSize = (record.LastColumn - record.FirstColumn + 1) * record.GetCellRecordSize(GetExcelVer());
            BiffRecordRaw[] records = record.ExpandToRecords(expandFlag);
            // The expanded records overwrite the old record and fill the space opened after it.
            // Their total length must equal expandedSize for the next step's offsets to line up.
            WriteRecords(position, records);
            blockEnd = nextPosition + addedSize;
            addedSize -= expandedSize - recordSize;
        }
    }

    /// <summary>
    /// Reads the header at pos and reports the full size, header included, in size for every code.
    /// Only MulRK and MulBlank are parsed, into the caller's objects, and those same objects are
    /// returned, so each call overwrites the previous result. Any other code gives null.
    /// </summary>
    IBiffRecord ParseRecordAt(int pos, MulBlankRecord mulBlankRecord, MulRkRecord mulRkRecord, out int size)
    {
        IBiffRecord result = null;
        TBIFFRecord tcode = (TBIFFRecord)this.dataProvider.ReadInt16(pos);
        int recordSize = this.dataProvider.ReadInt16(pos + 2);
        size = recordSize + 4;
        switch (tcode)
        {
            case TBIFFRecord.MulRK:
                {
                    mulRkRecord.Length = recordSize;
                    mulRkRecord.ParseStructure(this.dataProvider, pos + 4, 0, GetExcelVer());
                    result = mulRkRecord;
                    break;
                }
            case TBIFFRecord.MulBlank:
                {
                    mulBlankRecord.Length = recordSize;
                    mulBlankRecord.ParseStructure(this.dataProvider, pos + 4, 0, GetExcelVer());
                    result = mulBlankRecord;
                    break;
                }
        }

        return result;
    }

    /// <summary>
    /// Expands a parsed multi-cell record into its single records and writes them at pos; nothing
    /// here moves the data that follows.
    /// </summary>
    void WriteParsedRecord(int pos, IBiffRecord record, bool expandFlag)
    {
        BiffRecordRaw[] records = record.ExpandToRecords(expandFlag);
        WriteRecords(pos, records);
    }

    /// <summary>
    /// Gets the row of a cell record.
    /// </summary>
    /// <param name="pos">Start position of the record.</param>
    public int ReadRowIndex(int pos)
    {
        // The row is the first body field: 16-bit unsigned for 97-2003 and 32-bit for 2007 to
        // 2016. Any other version throws NotSupportedException.
        switch (GetExcelVer())
        {
            case ExcelVersion.Version97to2003:
                return this.dataProvider.ReadUInt16(pos + 4);
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                return this.dataProvider.ReadInt32(pos + 4);
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Uses the same layout as ReadRowIndex; for 97-2003 the value is cut to 16 bits.
    /// </summary>
    void WriteRowIndex(int pos, int val)
    {
        switch (GetExcelVer())
        {
            case ExcelVersion.Version97to2003:
                this.dataProvider.WriteUInt16(pos + 4, (ushort)val);
                return;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                this.dataProvider.WriteInt32(pos + 4, val);
                return;
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Gets the column of a cell record.
    /// </summary>
    /// <param name="pos">Start position of the record.</param>
    public int ReadColumnIndex(int pos)
    {
        // The column follows the row, so it sits at body offset 2 or 4 depending on the row's
        // width.
        switch (GetExcelVer())
        {
            case ExcelVersion.Version97to2003:
                return this.dataProvider.ReadUInt16(pos + 4 + 2);
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                return this.dataProvider.ReadInt32(pos + 4 + 4);
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Sets the column of a cell record.
    /// </summary>
    /// <param name="pos">Start position of the record.</param>
    /// <param name="val">Column to set.</param>
    void WriteColumnIndex(int pos, int val)
    {
        // Mirrors the offsets of ReadColumnIndex; for 97-2003 the column is cut to 16 bits.
        switch (GetExcelVer())
        {
            case ExcelVersion.Version97to2003:
                this.dataProvider.WriteUInt16(pos + 4 + 2, (ushort)val);
                return;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                this.dataProvider.WriteInt32(pos + 4 + 4, val);
                return;
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Reads the last field of a body of recordSize bytes: its final 2 bytes for 97-2003 or its
    /// final 4 for later versions. recordSize must therefore be the body length without the header.
    /// </summary>
    int ReadCellXf(int pos, int recordSize)
    {
        switch (GetExcelVer())
        {
            case ExcelVersion.Version97to2003:
                return this.dataProvider.ReadInt16(pos + 4 + recordSize - 2);
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                return this.dataProvider.ReadInt32(pos + 4 + recordSize - 4);
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// With isStylePosition false, pos is a record start and the style lies after the header, row
    /// and column: 8 bytes on for 97-2003 and 12 for 2007 to 2016. With true, pos already points at
    /// the style. Unlisted versions use the 8-byte offset without throwing, and the style is read
    /// as 16 bits for every version.
    /// </summary>
    [CLSCompliant(false)]
    public ushort ReadCellStyle(int pos, bool isStylePosition)
    {
        if (!isStylePosition)
        {
            pos += 8;
            switch (GetExcelVer())
            {
                case ExcelVersion.Version2007:
                case ExcelVersion.Version2010:
                case ExcelVersion.Version2013:
                case ExcelVersion.Version2016:
                    pos += 4;
                    break;
            }
        }

        return this.dataProvider.ReadUInt16(pos);
    }

    /// <summary>
    /// Uses the same offsets from the record start as ReadCellStyle, 8 or 12 bytes.
    /// </summary>
    void WriteCellStyle(int pos, ushort val)
    {
        int stylePosition = pos + 4 + 4;
        switch (GetExcelVer())
        {
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                stylePosition += 4;
                break;
        }

        this.dataProvider.WriteUInt16(stylePosition, val);
    }

    /// <summary>
    /// Visits each record from the start up to dataEnd and calls FormulaRecord3.PrepareFormula on
    /// each Formula record. GetNextRecordPosition decides the step to the next record.
    /// </summary>
    internal void ProcessRecords()
    {
        int position = 0;
        while (position < dataEnd)
        {
            TBIFFRecord code = (TBIFFRecord)this.dataProvider.ReadInt16(position);
            if (code == TBIFFRecord.Formula)
            {
                FormulaRecord3.PrepareFormula(this.dataProvider, position);
            }
            position = GetNextRecordPosition(position);
        }
    }

    /// <summary>
    /// Sets the style of one column inside a multi-cell record at pos. Entries start where a single
    /// cell's style would be and lie entrySize bytes apart. For 97-2003 with first column 3, column
    /// 5 and entrySize 6, the style goes at pos + 8 + 12.
    /// </summary>
    void WriteCellStyleAt(int pos, ushort val, int column, int entrySize)
    {
        int firstColumn = ReadColumnIndex(pos);
        pos += 8;
        switch (GetExcelVer())
        {
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                pos += 4;
                break;
        }

        pos += entrySize * (column - firstColumn);
        this.dataProvider.WriteUInt16(pos, val);
    }

    #endregion

    #region IRecordStorage

    /// <summary>
    /// Gets the BIFF code of the BIFF record.
    /// </summary>
    TBIFFRecord IRecordStorage.TypeCode
    {
        // Fixed at -1 cast to TBIFFRecord; the table's contents never change it.
        get { return (TBIFFRecord)(-1); }
    }

    /// <summary>
    /// Gets the general record code of the BIFF record.
    /// </summary>
    int IRecordStorage.RecordCode
    {
        get { return -1; }
    }

    /// <summary>
    /// Gets a bool value indicating whether this Records need DataArray information or main channel information.
    /// When returns true, DataArray is needed, otherwise, DataArray is null.
    /// </summary>
    bool IRecordStorage.NeedDataArray
    {
        get { return true; }
    }

    long IRecordStorage.StreamPos
    {
        get
        {
            return -1;
        }
        // The setter discards the value, so StreamPos always reads -1.
        set
        {

        }
    }

    #endregion

    #endregion
}
