/*
 * Searches, scans and rewrites a flat byte buffer of BIFF cell records, where each record is a
 * 2-byte code and a 2-byte body length followed by the body, so one record takes length + 4 bytes.
 * The search and scan methods walk the buffer from an offset that FindRecordOffset finds or from
 * zero, and step from record to record with SkipRecord. Other loops step by adding length + 4.
 * Formula records are treated together with any Array or String records that follow them. The XF
 * remap methods throw on MulRK or MulBlank records, so ExpandMulRecords must run before them, as
 * the numeric FindCells already does.
 */
using System;
using System.Collections.Generic;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio;

internal partial class BiffRecordReader : IDisposable, IRecordStorage, IBiffRecordSink
{
    #region Find
    /// <summary>
    /// Returns packed cell indexes of Number, RK or Formula cells whose value equals fFind exactly,
    /// scanning from the record FindRecordOffset gives for rowFirst. The scan stops at the first
    /// record whose ReadLastColumn value exceeds rowLast, so records must be ordered by that value.
    /// FT must include FormulaValue, Number or both, otherwise ArgumentException is thrown. With
    /// bFindFirst the list holds at most one item.
    /// </summary>
    public List<long> FindCells(int rowFirst, int rowLast, double fFind, FindType FT, bool bFindFirst, XlsWorkbook book)
    {
        bool bIsFormulaValue = (FT & FindType.FormulaValue) != 0;
        bool bIsNumber = (FT & FindType.Number) != 0;

        if (!bIsFormulaValue && !bIsNumber)
            throw new ArgumentException("", "");

        List<long> coordinates = new List<long>();

        if (dataProvider == null || dataLength <= 0 || rowLast < minRow || rowFirst > maxColumn)
            return coordinates;

        // Mul records are split into single-cell records first, so each RK value can be read and
        // matched as its own record.
        ExpandMulRecords(false, book.ReservedHandle.GetAllocationStep());

        bool b;
        // The found flag is not used here; b is reset for every record below.
        int pos = FindRecordOffset(rowFirst, out b);

        while (pos < dataLength)
        {
            TBIFFRecord rec = (TBIFFRecord)dataProvider.ReadInt16(pos);
            int iLength = dataProvider.ReadInt16(pos + 2);
            int rowNumber = ReadRowNumber(pos);
            int lastColumn = ReadLastColumn(pos);
            b = false;

            if (lastColumn > rowLast)
                return coordinates;

            // A formula is matched only when FormulaValue is requested, but its trailing records
            // are skipped either way.
            if (rec == TBIFFRecord.Formula)
            {
                if (bIsFormulaValue)
                {
                    FormulaRecord4 formula = (FormulaRecord4)RecordFactory2.GetRecord(dataProvider, pos, GetVersion());
                    b = formula.GetValue() == fFind;
                }

                int iNextPos = pos + iLength + 4;
                if (iNextPos < dataLength)
                {
                    rec = (TBIFFRecord)dataProvider.ReadInt16(iNextPos);
                    while (rec == TBIFFRecord.Array || rec == TBIFFRecord.String)
                    {
                        // pos moves onto the last trailing Array or String record, so the
                        // SkipRecord call at the end of the loop lands on the record after the
                        // whole formula group.
                        pos = iNextPos;
                        iNextPos = SkipRecord(iNextPos);
                        rec = (TBIFFRecord)dataProvider.ReadInt16(iNextPos);
                    }
                }
            }
            else if ((rec == TBIFFRecord.Number || rec == TBIFFRecord.RK) && bIsNumber)
            {
                NumericCell cell = (NumericCell)RecordFactory2.GetRecord(dataProvider, pos, GetVersion());
                b = cell.GetValue() == fFind;
            }

            if (b)
            {
                // Row and column read from the record are zero-based and are converted to
                // one-based before packing, so a cell read as column 0, row 0 is stored as
                // GetCellIndex(1, 1).
                long data = AddressHelper.GetCellIndex(lastColumn + 1, rowNumber + 1);
                coordinates.Add(data);
                if (bFindFirst)
                    return coordinates;
            }

            pos = SkipRecord(pos);
        }
        return coordinates;
    }

    /// <summary>
    /// Same scan as the numeric overload but matches BoolErr cells, where the error flag must equal
    /// bIsError and the byte value must equal fFind. Formula groups are skipped without comparing
    /// anything, and Mul records are not expanded here.
    /// </summary>
    public List<long> FindCells(int rowFirst, int rowLast, byte fFind, bool bIsError, bool bFindFirst, XlsWorkbook book)
    {
        List<long> coordinates = new List<long>();

        if (dataProvider == null || dataLength <= 0 || rowLast < minRow || rowFirst > maxColumn)
            return coordinates;

        bool b;
        int pos = FindRecordOffset(rowFirst, out b);

        while (pos < dataLength)
        {
            TBIFFRecord rec = (TBIFFRecord)dataProvider.ReadInt16(pos);
            int iLength = dataProvider.ReadInt16(pos + 2);
            int rowNumber = ReadRowNumber(pos);
            int lastColumn = ReadLastColumn(pos);
            b = false;

            if (lastColumn > rowLast)
                return coordinates;

            if (rec == TBIFFRecord.Formula)
            {
                int iNextPos = pos + iLength + 4;
                if (iNextPos < dataLength)
                {
                    rec = (TBIFFRecord)dataProvider.ReadInt16(iNextPos);
                    while (rec == TBIFFRecord.Array || rec == TBIFFRecord.String)
                    {
                        pos = iNextPos;
                        iNextPos = SkipRecord(iNextPos);
                        // Stops when the last trailing record reaches the end of the buffer, so no
                        // code is read past dataLength.
                        if (iNextPos >= dataLength)
                            break;
                        rec = (TBIFFRecord)dataProvider.ReadInt16(iNextPos);
                    }
                }
            }
            else if (rec == TBIFFRecord.BoolErr)
            {
                BoolCell cell = (BoolCell)RecordFactory2.GetRecord(dataProvider, pos, GetVersion());
                b = cell.IsError() == bIsError && cell.GetValue() == fFind;
            }

            if (b)
            {
                long data = AddressHelper.GetCellIndex(lastColumn + 1, rowNumber + 1);
                coordinates.Add(data);
                if (bFindFirst)
                    return coordinates;
            }

            pos = SkipRecord(pos);
        }
        return coordinates;
    }
    #endregion

    #region IRecordStorage Members

    /// <summary>
    /// Appends to ranges the one-based packed index of every LabelSST cell whose shared string
    /// index is a key of dataTable. The whole buffer is scanned from offset zero. Only the keys are
    /// checked and the values are ignored. Existing entries in ranges are kept, and nothing happens
    /// for a null or empty table or an empty buffer.
    /// </summary>
    public void FindSharedStringCells(Dictionary<int, object> dataTable, List<long> ranges)
    {
        if (dataTable == null)
            return;

        if (dataTable.Count == 0)
            return;

        if (dataLength <= 0)
            return;

        TBIFFRecord record;
        int position = 0;

        while (position < dataLength)
        {
            record = (TBIFFRecord)dataProvider.ReadInt16(position);
            if (record == TBIFFRecord.LabelSST)
            {
                int iIndex = LabelSstWriter.GetSstIndex(dataProvider, position, GetVersion());
                if (dataTable.ContainsKey(iIndex))
                {
                    int iRow = ReadRowNumber(position) + 1;
                    int iCol = ReadLastColumn(position) + 1;
                    ranges.Add(AddressHelper.GetCellIndex(iCol, iRow));
                }
            }

            position = SkipRecord(position);
        }
    }

    /// <summary>
    /// Returns the offset just past the record at position and any Array or String records right
    /// after it. For example, a formula of length 20 at 0 followed by a String of length 6 gives
    /// 24, then 34. The result can equal or pass dataLength.
    /// </summary>
    public int SkipFormulaRecord(int position)
    {
        if (position >= dataLength)
            return position;

        TBIFFRecord record = TBIFFRecord.Unknown;
        do
        {
            int iLength = dataProvider.ReadInt16(position + 2);
            position += 4 + iLength;
            if (position >= dataLength)
                break;
            record = (TBIFFRecord)dataProvider.ReadInt16(position);
        }
        while (record == TBIFFRecord.Array || record == TBIFFRecord.String);

        return position;
    }

    /// <summary>
    /// Rewrites the XF index of every record whose current index is a key in the map and leaves all
    /// others as they are. Array and String records are skipped because they carry no cell XF
    /// index. The default XF index goes through the same lookup and, when mapped, is passed to
    /// RecordKind.
    /// </summary>
    public void RemapXfIndexes(Dictionary<int, int> dicOldToNewXfIndex, int count)
    {
        if (dataLength <= 0)
            return;

        TBIFFRecord record;
        int position = 0;
        int iIndex;

        while (position < dataLength)
        {
            record = (TBIFFRecord)dataProvider.ReadInt16(position);
            // MulRK and MulBlank hold several XF indexes, which this loop cannot rewrite, so
            // ExpandMulRecords must run before this method.
            if (record == TBIFFRecord.MulRK || record == TBIFFRecord.MulBlank)
                throw new NotSupportedException();

            if (record != TBIFFRecord.Array && record != TBIFFRecord.String)
            {
                int iPreIndex = ReadXfIndex(position, false);
                if (dicOldToNewXfIndex.TryGetValue(iPreIndex, out iIndex))
                    WriteXfIndex(position, (ushort)iIndex);
            }

            position = SkipRecord(position);
        }

        int iDefaultIndex = GetDefaultXfIndex();
        if (dicOldToNewXfIndex.TryGetValue(iDefaultIndex, out iIndex))
            RecordKind((ushort)iIndex);
    }

    /// <summary>
    /// Array form of the remap. Every record's XF index and the default index are replaced, so the
    /// array must cover every index present; an index outside it throws IndexOutOfRangeException.
    /// </summary>
    public void RemapXfIndexes(int[] oldToNewXfMapping, int count)
    {
        if (dataLength <= 0)
            return;

        TBIFFRecord record;
        int position = 0;

        while (position < dataLength)
        {
            record = (TBIFFRecord)dataProvider.ReadInt16(position);
            if (record == TBIFFRecord.MulRK || record == TBIFFRecord.MulBlank)
                throw new NotSupportedException();

            if (record != TBIFFRecord.Array && record != TBIFFRecord.String)
            {
                int iIndex = ReadXfIndex(position, false);
                iIndex = oldToNewXfMapping[iIndex];
                WriteXfIndex(position, (ushort)iIndex);
            }

            position = SkipRecord(position);
        }

        int iDefaultIndex = GetDefaultXfIndex();
        RecordKind((ushort)oldToNewXfMapping[iDefaultIndex]);
    }

    /// <summary>
    /// Sets the XF index to newIndex for every record except Array and String whose index is at
    /// least minIndex. For example, with minIndex 15 and newIndex 0, an index of 20 becomes 0 and 3
    /// is left alone. Mul records are not rejected here.
    /// </summary>
    public void ReplaceXfIndexes(int minIndex, int newIndex)
    {
        TBIFFRecord record;
        int position = 0;

        while (position < dataLength)
        {
            record = (TBIFFRecord)dataProvider.ReadInt16(position);
            int iLength = dataProvider.ReadInt16(position + 2);

            if (record != TBIFFRecord.Array && record != TBIFFRecord.String)
            {
                ushort usIndex = ReadXfIndex(position, false);
                if (usIndex >= minIndex)
                    WriteXfIndex(position, (ushort)newIndex);
            }

            position += iLength + 4;
        }
    }

    /// <summary>
    /// Replaces the SST index of each LabelSST cell found in the map and calls callback with the
    /// new index once per rewritten cell. A null map throws, and an empty map returns at once.
    /// </summary>
    public void RemapSharedStrings(Dictionary<int, int> dicOldToNewSSTIndex, global::RecordCallback callback)
    {
        if (dicOldToNewSSTIndex == null)
            throw new ArgumentNullException("");

        if (dicOldToNewSSTIndex.Count == 0)
            return;

        TBIFFRecord record;
        int position = 0;

        while (position < dataLength)
        {
            record = (TBIFFRecord)dataProvider.ReadInt16(position);
            int iLength = dataProvider.ReadInt16(position + 2);

            if (record == TBIFFRecord.LabelSST)
            {
                int iIndex = LabelSstWriter.GetSstIndex(dataProvider, position, GetVersion());
                int iNewIndex;
                if (dicOldToNewSSTIndex.TryGetValue(iIndex, out iNewIndex))
                {
                    LabelSstWriter.SetSstIndex(dataProvider, position, iNewIndex, GetVersion());
                    callback.Invoke(iNewIndex);
                }
            }

            position += iLength + 4;
        }
    }

    /// <summary>
    /// Writes the 4-byte header at the current end and lets the record serialize its own body after
    /// it. For example, with dataLength 100 and recordSize 10, the code goes at 100, the size at
    /// 102, the body at 104 to 113, and dataLength ends at 114.
    /// </summary>
    public void AppendRecord(short recordCode, short recordSize, BiffRecordRaw data, int growStep)
    {
        IncreaseMemory(dataLength + 4 + recordSize, growStep);
        dataProvider.WriteInt16(dataLength, recordCode);
        dataLength += 2;
        dataProvider.WriteInt16(dataLength, recordSize);
        dataLength += 2;
        data.InfillInternalData(dataProvider, dataLength, GetVersion());
        dataLength += recordSize;
    }

    [CLSCompliant(false)]
    public void AppendRecord(short recordCode, short recordSize, byte[] data, int growStep)
    {
        IncreaseMemory(dataLength + 4 + recordSize, growStep);
        dataProvider.WriteInt16(dataLength, recordCode);
        dataLength += 2;
        dataProvider.WriteInt16(dataLength, recordSize);
        dataLength += 2;
        dataProvider.WriteBytes(dataLength, data, 0, recordSize);
        dataLength += recordSize;
    }

    /// <summary>
    /// data must already contain the 4-byte header, because the bytes are copied as they are with
    /// no header added.
    /// </summary>
    public void AppendRecord(int recordSize, byte[] data, int growStep)
    {
        IncreaseMemory(dataLength + recordSize, growStep);
        dataProvider.WriteBytes(dataLength, data, 0, recordSize);
        dataLength += recordSize;
    }

    /// <summary>
    /// Inserts a complete record, header included, at the offset FindRecordOffset gives for row.
    /// The tail of the buffer is moved right by recordSize first. When a record already exists
    /// there, it is removed and the call repeats, so an existing record is replaced instead of
    /// duplicated.
    /// </summary>
    public void InsertRecord(int row, int recordSize, byte[] data, int growStep)
    {
        IncreaseMemory(dataLength + recordSize, growStep);

        bool found;
        int updatePos = FindRecordOffset(row, out found);
        if (found)
        {
            RemoveRecord(updatePos);
            InsertRecord(row, recordSize, data, growStep);
            return;
        }

        dataProvider.MoveMemory(updatePos + recordSize, updatePos, dataLength - updatePos);
        dataProvider.WriteBytes(updatePos, data, 0, recordSize);
        dataLength += recordSize;
    }

    [CLSCompliant(false)]
    public void AppendRecords(BiffRecordRaw[] data, byte[] buffer, bool flag, int growStep)
    {
        int length = data.Length;
        int allLength = 0;
        for (int count = 0; count < length; count++)
        {
            BiffRecordRaw record = data[count];
            allLength += 4 + record.GetStoreSize(GetVersion());
        }
        IncreaseMemory(dataLength + allLength, growStep);

        for (int count = 0; count < length; count++)
        {
            BiffRecordRaw record = data[count];
            AppendRecord((short)record.RecordCode, (short)record.GetStoreSize(GetVersion()), record, growStep);
        }
    }

    /// <summary>
    /// Converts MulBlank and MulRK records into single-cell records. CollectMulRecords returns
    /// their offsets and the extra bytes the split needs, and the buffer is grown before
    /// ShiftRecords rewrites it in place. When no extra bytes are needed, the method returns before
    /// the contains-Mul flag is cleared.
    /// </summary>
    public void ExpandMulRecords(bool flag, int growStep)
    {
        if (!ContainsMulRecords())
            return;

        MulBlankRecord mulBlank = (MulBlankRecord)RecordFactory2.GetRecord(TBIFFRecord.MulBlank);
        MulRkRecord mulRk = (MulRkRecord)RecordFactory2.GetRecord(TBIFFRecord.MulRK);
        int extraSize;
        List<int> offsets = CollectMulRecords(mulBlank, mulRk, out extraSize);
        if (extraSize == 0)
            return;

        IncreaseMemory(dataLength + extraSize, growStep);
        ShiftRecords(offsets, extraSize, mulBlank, mulRk, flag);
        SetContainsMulRecords(false);
        SetChanged(true);
        // Both pending position fields are reset to -1 because the shift has moved record offsets.
        PendingRow = -1;
        PendingColumn = -1;
    }

    #endregion
}
