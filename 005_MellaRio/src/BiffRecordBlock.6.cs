/*
 * Keeps a buffer of BIFF cell records for a block, each a 4-byte header (type code, data length)
 * followed by data, and finds, inserts, replaces and removes records by column. Lookups scan
 * forward record by record, starting from a cached offset and column (savedOffset,
 * CurrentColumnIndex) when the target is not before the cached column. MulRK and MulBlank records
 * are matched by their column span. Edits shift the tail of the buffer and adjust dataLength.
 * Bounds neg and LastRow must then be kept current through UpdateRange or MergeRange.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;

internal partial class BiffRecordBlock : IDisposable, IRecordStorage, CellRecordHandle
{
    // Заменяет записи длиной oldLength на позиции position записями из списка.
    private void WriteRecordList(int position, int oldLength, IList records, int blockSize)
    {
        if (records == null)
            throw new ArgumentNullException(nameof(records));
        // First pass sums the new span as store size plus a 4-byte header per record, e.g. sizes
        // 10 and 6 give 24; with oldLength 14 the growth is 10.
        int newLength = 0;
        int count = records.Count;
        for (int recI = 0; recI < count; recI++)
        {
            BiffRecordRaw rec = (BiffRecordRaw)records[recI];
            int recordLen = rec.GetStoreSize(Version2());
            newLength += recordLen + 4;
        }
        int growth = newLength - oldLength;
        if (growth > 0)
            EnsureStorage(growth + dataLength, blockSize);
        if (oldLength != newLength)
        {
            // The bytes after the old span move to just past the new span before any record is
            // written; writing first would overwrite them when the span grows.
            int rightLen = dataLength - position - oldLength;
            if (rightLen > 0)
                dataProvider.MoveMemory(position + newLength, position + oldLength, rightLen);
            dataLength += newLength - oldLength;
        }
        for (int recI = 0; recI < count; recI++)
        {
            BiffRecordRaw rec2 = (BiffRecordRaw)records[recI];
            // Each header gets the type code and store size, then the record fills in its own data
            // after it.
            dataProvider.WriteInt16(position, (short)rec2.TypeCode);
            dataProvider.WriteInt16(position + 2, (short)rec2.GetStoreSize(Version2()));
            rec2.InfillInternalData(dataProvider, position, Version2());
            position += rec2.Length + 4;
        }
    }

    /// <summary>
    /// Passes moveToCell as false, so a column inside a MulRK or MulBlank yields the start of that
    /// record, not its cell.
    /// </summary>
    private int SeekRecord(int column, out bool found)
    {
        bool insideMultiple;
        return LocateRecord(column, out found, out insideMultiple, false);
    }

    /// <summary>
    /// Finds the position in the buffer of the record for the column.
    /// </summary>
    /// <param name="column">Column index.</param>
    /// <param name="found">The record for the column exists.</param>
    /// <param name="insideMultiple">The column lies inside a MulRK or MulBlank record.</param>
    /// <param name="moveToCell">Move the position to the cell inside a multiple record.</param>
    /// <returns>Position in the buffer.</returns>
    private int LocateRecord(int column, out bool found, out bool insideMultiple, bool moveToCell)
    {
        found = false;
        insideMultiple = false;
        // A column below the lowest occupied one gives position 0, the insertion point at the
        // front.
        if (column < neg)
            return 0;
        if (dataLength <= 0)
            return 0;
        int pos;
        int recColumn;
        // Past the last column the result is the end of data; recColumn is MaxValue so found ends
        // false, which makes this an append position.
        if (column > LastRow)
        {
            pos = dataLength;
            recColumn = int.MaxValue;
        }
        else
        {
            pos = 0;
            // The cache is usable only when the target is at or after the cached column, because
            // the scan only moves forward.
            bool useCache = column >= CurrentColumnIndex && CurrentColumnIndex >= 0;
            // Starting at -4 makes the first step add zero, so the scan checks the start record (0
            // or savedOffset) itself.
            int recDataLen = -4;
            bool hasMultiple = HasMultiRKBlank2();
            if (useCache)
            {
                pos = savedOffset;
                recColumn = CurrentColumnIndex;
            }
            else
                recColumn = neg;
            while (true)
            {
                pos = pos + (recDataLen + 4);
                if (pos >= dataLength)
                {
                    recColumn = int.MaxValue;
                    break;
                }
                // One 8-byte read covers the header and the first fields: bits 0-15 are the type,
                // bits 16-31 the length, and with unit size 4 bits 48-63 (offset 6) the column;
                // otherwise the column is an Int32 at offset 8.
                long header = dataProvider.ReadInt64(pos);
                TBIFFRecord recTypeCode = (TBIFFRecord)(int)(header & 0xFFFFL);
                header = header >> 16;
                recDataLen = (int)(header & 0xFFFFL);
                // String and Array records have no column, so recColumn keeps the previous
                // record's value and the scan moves on.
                if (recTypeCode != TBIFFRecord.String && recTypeCode != TBIFFRecord.Array)
                {
                    header = header >> 32;
                    if (StorageUnitSize() != 4)
                        recColumn = dataProvider.ReadInt32(pos + 4 + 4);
                    else
                        recColumn = (int)(header & 0xFFFFL);
                    if (hasMultiple &&
                        (recTypeCode == TBIFFRecord.MulRK || recTypeCode == TBIFFRecord.MulBlank) &&
                        TryMatchRecord(ref pos, recDataLen, recColumn, column, ref insideMultiple, recTypeCode, moveToCell))
                        break;
                }
                // Stops at the first record whose column is at or past the target; when it is
                // past, pos is where a new record belongs.
                if (recColumn >= column)
                    break;
            }
        }
        // E.g. records at columns 2 and 5, seeking 4: the scan stops on column 5, found is false
        // and pos points at that record.
        found = recColumn <= column;
        // Inside a multiple record the cache is left to TryMatchRecord, which sets it to the
        // record start only when moving to the cell.
        if (found && !insideMultiple)
        {
            CurrentColumnIndex = recColumn;
            savedOffset = pos;
        }
        return pos;
    }

    private bool TryMatchRecord(ref int pos, int recDataLen, int firstColumn, int column,
        ref bool insideMultiple, TBIFFRecord recTypeCode, bool moveToCell)
    {
        int unitSize = StorageUnitSize();
        // The last column sits in the final unitSize/2 bytes of the data; for unit size 4, pos 100
        // and length 20 it is read at 122.
        int lastColumnPos = pos + 4 + recDataLen - unitSize / 2;
        int lastColumn = unitSize == 4
            ? dataProvider.ReadInt16(lastColumnPos)
            : dataProvider.ReadInt32(lastColumnPos);
        if (firstColumn > column || lastColumn < column)
            return false;
        insideMultiple = true;
        // A MulRK cell takes 6 bytes and a MulBlank cell 2 bytes.
        int cellSize = recTypeCode == TBIFFRecord.MulRK ? 6 : 2;
        if (moveToCell)
        {
            CurrentColumnIndex = firstColumn;
            savedOffset = pos;
            int cellIndex = column - firstColumn;
            // Skips the header and the two leading fields; e.g. MulRK, unit 4, first column 5,
            // target 7: pos + 4 + 4 + 2*6.
            pos = pos + 4 + unitSize + cellIndex * cellSize;
        }
        return true;
    }

    private void EnsureStorage(int requiredSize, int blockSize)
    {
        // Rounds down to a whole number of blocks and adds one, e.g. 1000 with block 256 gives
        // 1024, while 1024 gives 1280.
        int capacity = requiredSize / blockSize * blockSize + blockSize;
        dataProvider.EnsureCapacity(capacity);
    }

    private void UpdateRange(int column)
    {
        if (column < 0)
            throw new ArgumentOutOfRangeException(nameof(column));
        // A negative neg marks an empty block, so the column itself becomes the lower bound.
        neg = neg >= 0 ? Math.Min(neg, column) : column;
        LastRow = Math.Max(LastRow, column);
    }

    // Обновляет границы занятых столбцов после записи (или удаления, если record == null).
    private void MergeRange(int column, BiffRecord2 record)
    {
        if (column < 0)
            throw new ArgumentOutOfRangeException(nameof(column));
        if (record != null)
        {
            neg = neg >= 0 ? Math.Min(neg, column) : column;
            LastRow = Math.Max(LastRow, column);
            return;
        }
        // Removing the lowest column: if it was also the highest the block is emptied; otherwise
        // the new lower bound is read from the record at position 0.
        if (column == neg)
        {
            if (column == LastRow)
            {
                neg = LastRow = -1;
                dataLength = 0;
            }
            else
                neg = ReadRecordField(0);
            return;
        }
        // Removing a column strictly inside the range leaves both bounds as they are.
        if (column != LastRow)
            return;
        // Walks every record and keeps the column of the last one that has a column; for multiple
        // records ReadSizedValue supplies it.
        int lastColumn = -1;
        for (int pos = 0; pos < dataLength; )
        {
            TBIFFRecord recTypeCode = (TBIFFRecord)dataProvider.ReadInt16(pos);
            int recDataLen = dataProvider.ReadInt16(pos + 2);
            if (recTypeCode != TBIFFRecord.Array && recTypeCode != TBIFFRecord.String)
            {
                if (recTypeCode == TBIFFRecord.MulBlank || recTypeCode == TBIFFRecord.MulRK)
                    lastColumn = ReadSizedValue(pos, recDataLen);
                else
                    lastColumn = ReadRecordField(pos);
            }
            pos += 4 + recDataLen;
        }
        // No record with a column was found, so the block is reset to empty.
        if (lastColumn < 0)
        {
            neg = -1;
            LastRow = -1;
            dataLength = 0;
        }
        else
            LastRow = lastColumn;
    }

    private int GetRecordOffset(int column)
    {
        int formulaPos;
        return FindRecordPosition(column, out formulaPos);
    }

    // Возвращает позицию за записью формулы (и её записью Array), удаляя следующую запись String.
    private int FindRecordPosition(int column, out int formulaPos)
    {
        formulaPos = -1;
        // Returns -1 for a column out of range, not found, or not holding a Formula record.
        if (column < neg || column > LastRow)
            return -1;
        bool found;
        int pos = SeekRecord(column, out found);
        if (!found)
            return -1;
        TBIFFRecord recTypeCode = (TBIFFRecord)dataProvider.ReadInt16(pos);
        if (recTypeCode != TBIFFRecord.Formula)
            return -1;
        formulaPos = pos;
        // Skips the formula and an optional Array record; a String record after them is removed.
        pos = SkipRecord(pos);
        if (pos >= dataLength)
            return pos;
        recTypeCode = (TBIFFRecord)dataProvider.ReadInt16(pos);
        if (recTypeCode == TBIFFRecord.Array)
        {
            pos = SkipRecord(pos);
            if (pos >= dataLength)
                return pos;
            recTypeCode = (TBIFFRecord)dataProvider.ReadInt16(pos);
        }
        if (recTypeCode == TBIFFRecord.String)
            CompactRecords(pos);
        return pos;
    }

    // Удаляет запись на позиции pos.
    private void CompactRecords(int pos)
    {
        // Records after the removed one move left, so a cached offset past it would be stale and
        // is cleared.
        if (pos < savedOffset)
        {
            savedOffset = -1;
            CurrentColumnIndex = -1;
        }
        int recordLen = dataProvider.ReadInt16(pos + 2) + 4;
        int rightLen = dataLength - pos - recordLen;
        if (rightLen > 0)
            dataProvider.MoveMemory(pos, pos + recordLen, rightLen);
        dataLength -= recordLen;
    }

    private int SkipRecord(int pos)
    {
        int recDataLen = dataProvider.ReadInt16(pos + 2);
        return pos + 4 + recDataLen;
    }

    // Определяет отрезок буфера с записями столбцов от firstColumn до lastColumn.
    private Point ResolveRange(int firstColumn, int lastColumn, out int foundFirst, out int foundLast)
    {
        foundFirst = -1;
        foundLast = -1;
        if (neg < 0)
            return Point.Empty;
        firstColumn = Math.Max(neg, firstColumn);
        lastColumn = Math.Min(LastRow, lastColumn);
        if (firstColumn > lastColumn)
            return Point.Empty;
        // A request covering both bounds takes the whole buffer without scanning.
        if (firstColumn == neg && lastColumn == LastRow)
        {
            foundFirst = firstColumn;
            foundLast = lastColumn;
            return new Point(0, dataLength);
        }
        bool found;
        int startPos = SeekRecord(firstColumn, out found);
        if (startPos >= dataLength)
            return Point.Empty;
        // The located record may start after the requested column, so foundFirst comes from that
        // record.
        firstColumn = ReadRecordField(startPos);
        foundFirst = firstColumn;
        foundLast = firstColumn;
        int endPos = startPos;
        if (foundLast == lastColumn)
        {
            endPos = AdvancePastRecords(endPos);
            return new Point(startPos, endPos);
        }
        // Adds records while their column is within the range; for a multiple record the covered
        // last column is read from its final two bytes.
        while (foundLast < lastColumn && endPos < dataLength)
        {
            TBIFFRecord recTypeCode = (TBIFFRecord)dataProvider.ReadInt16(endPos);
            int recDataLen = dataProvider.ReadInt16(endPos + 2);
            int recColumn = ReadRecordField(endPos);
            if (recColumn > lastColumn)
                break;
            endPos += 4 + recDataLen;
            if (recTypeCode == TBIFFRecord.MulRK || recTypeCode == TBIFFRecord.MulBlank)
                foundLast = dataProvider.ReadInt16(endPos - 2);
            else
                foundLast = recColumn;
            // An Array and String pair after a record is pulled into the span so a formula is not
            // split from them.
            if (endPos < dataLength)
            {
                recTypeCode = (TBIFFRecord)dataProvider.ReadInt16(endPos);
                if (recTypeCode == TBIFFRecord.Array)
                {
                    endPos = SkipRecord(endPos);
                    if (endPos < dataLength)
                        recTypeCode = (TBIFFRecord)dataProvider.ReadInt16(endPos);
                }
                if (recTypeCode == TBIFFRecord.String)
                    endPos = SkipRecord(endPos);
            }
        }
        return new Point(startPos, endPos);
    }

    // Пропускает запись и следующие за ней записи Array и String.
    private int AdvancePastRecords(int pos)
    {
        // Skips a record plus an optional Array record and then an optional String record,
        // stopping at the end of data.
        if (pos >= dataLength)
            return pos;
        pos = SkipRecord(pos);
        if (pos >= dataLength)
            return pos;
        TBIFFRecord recTypeCode = (TBIFFRecord)dataProvider.ReadInt16(pos);
        if (recTypeCode == TBIFFRecord.Array)
        {
            pos = SkipRecord(pos);
            if (pos < dataLength)
                recTypeCode = (TBIFFRecord)dataProvider.ReadInt16(pos);
        }
        if (recTypeCode == TBIFFRecord.String)
            pos = SkipRecord(pos);
        return pos;
    }

    private BiffRecord4 CreateRecord(TBIFFRecord recTypeCode)
    {
        // RK maps to MulRK and every other type to MulBlank; the factory result is cast to
        // BiffRecord4.
        TBIFFRecord multipleType = recTypeCode == TBIFFRecord.RK
            ? TBIFFRecord.MulRK
            : TBIFFRecord.MulBlank;
        return (BiffRecord4)RecordFactory.ngw(multipleType);
    }
}
