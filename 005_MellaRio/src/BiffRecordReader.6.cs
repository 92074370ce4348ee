/*
 * Keeps a row's cell records packed in one byte buffer (dataProvider), each record being a 2-byte
 * code, a 2-byte payload size and the payload, with dataLength bytes in use and minRow/maxColumn
 * bounding the stored indexes (-1 when empty). Lookups find a record by index, step over the Array
 * and String records that may follow a formula, and report byte spans for index ranges.
 * WriteRecords replaces, inserts or removes a record through MoveRecordData and then lets
 * UpdateSpan refresh the bounds. InvokeWithFallback walks the buffer with per-type callbacks that
 * measure sizes, merge runs of RK or Blank records, or copy bytes forward.
 */
using System;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;

internal partial class BiffRecordReader : IDisposable, IRecordStorage, IBiffRecordSink
{
    /// <summary>
    /// Called after the buffer has changed: a non-null record widens the bounds, a null record
    /// means index was removed and the bounds may need to shrink.
    /// </summary>
    private void UpdateSpan(int index, CellRecord7 record)
    {
        if (index < 0)
            throw new ArgumentOutOfRangeException("index");

        if (record != null)
        {
            // minRow below zero marks an empty buffer, so the first stored index becomes both
            // ends.
            minRow = minRow < 0 ? index : Math.Min(minRow, index);
            maxColumn = Math.Max(maxColumn, index);
            return;
        }

        if (index == minRow)
        {
            // The only stored index was removed, so the buffer is treated as empty.
            if (index == maxColumn)
            {
                minRow = maxColumn = -1;
                dataLength = 0;
            }
            else
            {
                // The new lower bound is the index of whatever record now sits first in the
                // buffer.
                minRow = ReadLastColumn(0);
            }
            return;
        }

        if (index != maxColumn)
            return;

        // Removing the upper bound needs a full scan; the last index seen wins, so the buffer is
        // assumed ordered by index.
        int last = -1;
        int offset = 0;
        while (offset < dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
            int size = dataProvider.ReadInt16(offset + 2);
            // Multi-cell records report their trailing index, while Array and String records carry
            // no index of their own and are skipped.
            if (code == TBIFFRecord.MulBlank || code == TBIFFRecord.MulRK)
                last = ReadTrailingIndex(offset, size);
            else if (code != TBIFFRecord.Array && code != TBIFFRecord.String)
                last = ReadLastColumn(offset);
            offset += 4 + size;
        }

        // No indexed record remains, so the buffer is reset to empty.
        if (last < 0)
        {
            minRow = -1;
            maxColumn = -1;
            dataLength = 0;
        }
        else
        {
            maxColumn = last;
        }
    }

    private int GetCellOffset(int index)
    {
        int formulaOffset;
        return FindCellOffset(index, out formulaOffset);
    }

    /// <summary>
    /// Returns -1 unless index holds a Formula; otherwise formulaOffset is the formula's offset and
    /// the result is the position after the formula and any Array record. A String record found
    /// there is removed, so the call changes the buffer.
    /// </summary>
    private int FindCellOffset(int index, out int formulaOffset)
    {
        formulaOffset = -1;
        if (index < minRow || index > maxColumn)
            return -1;

        bool found;
        int offset = FindRecordOffset(index, out found);
        if (!found)
            return -1;

        if ((TBIFFRecord)dataProvider.ReadInt16(offset) != TBIFFRecord.Formula)
            return -1;

        formulaOffset = offset;
        offset = SkipRecord(offset);
        if (offset >= dataLength)
            return offset;

        TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
        if (code == TBIFFRecord.Array)
        {
            offset = SkipRecord(offset);
            if (offset >= dataLength)
                return offset;
            code = (TBIFFRecord)dataProvider.ReadInt16(offset);
        }

        if (code == TBIFFRecord.String)
            RemoveRecord(offset);

        return offset;
    }

    /// <summary>
    /// Deletes the record at offset by shifting the tail down over it; a deletion before
    /// PendingColumn invalidates that cached position.
    /// </summary>
    private void RemoveRecord(int offset)
    {
        if (offset < PendingColumn)
        {
            PendingColumn = -1;
            PendingRow = -1;
        }

        // The stored size covers only the payload, so 4 is added for the header.
        int size = dataProvider.ReadInt16(offset + 2) + 4;
        int tail = dataLength - offset - size;
        if (tail > 0)
            dataProvider.MoveMemory(offset, offset + size, tail);
        dataLength -= size;
    }

    private int SkipRecord(int offset)
    {
        int size = dataProvider.ReadInt16(offset + 2);
        return offset + 4 + size;
    }

    /// <summary>
    /// Returns X as the start and Y as the end byte offset of the records whose indexes fall in
    /// first..last, with the actual indexes reached in firstFound and lastFound; Point.Empty and -1
    /// outputs mean nothing overlaps.
    /// </summary>
    private Point GetSpanBounds(int first, int last, out int firstFound, out int lastFound)
    {
        firstFound = -1;
        lastFound = -1;

        if (minRow < 0)
            return Point.Empty;

        first = Math.Max(minRow, first);
        last = Math.Min(maxColumn, last);
        if (first > last)
            return Point.Empty;

        // A request covering the whole stored range spans the whole buffer without scanning.
        if (first == minRow && last == maxColumn)
        {
            firstFound = first;
            lastFound = last;
            return new Point(0, dataLength);
        }

        bool found;
        int start = FindRecordOffset(first, out found);
        if (start >= dataLength)
            return Point.Empty;

        // The record found may start past the requested first index, so the real index is used.
        first = ReadLastColumn(start);
        firstFound = first;
        lastFound = first;
        int end = start;

        if (lastFound == last)
        {
            // A single matching record still carries its trailing Array and String records.
            end = AdvancePastRecords(end);
            return new Point(start, end);
        }

        // Example: with records for 2, 3 and 5, a request for 3..4 takes record 3 (lastFound 3),
        // then stops at record 5 because 5 > 4.
        while (lastFound < last && end < dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(end);
            int size = dataProvider.ReadInt16(end + 2);
            int current = ReadLastColumn(end);
            if (current > last)
                break;

            end += 4 + size;
            bool isMulti = code == TBIFFRecord.MulRK || code == TBIFFRecord.MulBlank;
            // Multi-cell records keep their last covered index in their final two bytes.
            lastFound = isMulti ? dataProvider.ReadInt16(end - 2) : current;

            if (end < dataLength)
            {
                code = (TBIFFRecord)dataProvider.ReadInt16(end);
                if (code == TBIFFRecord.Array)
                {
                    end = SkipRecord(end);
                    if (end < dataLength)
                        code = (TBIFFRecord)dataProvider.ReadInt16(end);
                }
                if (code == TBIFFRecord.String)
                    end = SkipRecord(end);
            }
        }

        return new Point(start, end);
    }

    /// <summary>
    /// Moves past the record at offset plus an optional following Array and then an optional
    /// String, the group kept together for a formula.
    /// </summary>
    private int AdvancePastRecords(int offset)
    {
        if (offset >= dataLength)
            return offset;

        offset = SkipRecord(offset);
        if (offset >= dataLength)
            return offset;

        TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
        if (code == TBIFFRecord.Array)
        {
            offset = SkipRecord(offset);
            if (offset < dataLength)
                code = (TBIFFRecord)dataProvider.ReadInt16(offset);
        }

        if (code == TBIFFRecord.String)
            offset = SkipRecord(offset);

        return offset;
    }

    /// <summary>
    /// RK maps to MulRK and every other code to MulBlank.
    /// </summary>
    private IRecordHolder CreateRecord(TBIFFRecord code)
    {
        TBIFFRecord type = code == TBIFFRecord.RK ? TBIFFRecord.MulRK : TBIFFRecord.MulBlank;
        return (IRecordHolder)RecordFactory2.GetRecord(type);
    }

    /// <summary>
    /// Finds the record holding index + 1 given the record at offset holding index. Example: a
    /// multi record covering 4..7 is returned again for index 5 (7 &gt;= 6), but for index 7 the
    /// next record is read and returned only if it starts at 8. A null record makes the record at
    /// offset itself the candidate.
    /// </summary>
    private CellRecord7 FindRecordAt(int index, CellRecord7 record, ref int offset, bool isMulti)
    {
        int last = index;
        if (isMulti)
            last = ReadRowIndex(offset);

        if (last >= index + 1)
            return record;

        if (record != null)
            offset = offset + (4 + dataProvider.ReadInt16(offset + 2));

        if (offset >= dataLength)
            return null;

        if (ReadLastColumn(offset) != index + 1)
            return null;

        return (CellRecord7)ReadRecordAt(offset);
    }

    /// <summary>
    /// Reads the last two payload bytes, where multi-cell records end with their last index.
    /// </summary>
    private int ReadRowIndex(int offset)
    {
        int size = dataProvider.ReadInt16(offset + 2);
        return dataProvider.ReadInt16(offset + 4 + size - 2);
    }

    /// <summary>
    /// Replaces the record group at index with record, inserts it when index is absent, or removes
    /// the group when record is null.
    /// </summary>
    private void WriteRecords(int index, CellRecord7 record, int column)
    {
        if (record != null && !HasSingleCells())
        {
            TBIFFRecord code = record.TypeCode;
            if (code == TBIFFRecord.RK || code == TBIFFRecord.Blank)
                SetHasSingleCells(true);
        }

        bool found;
        int offset = FindRecordOffset(index, out found);
        int oldSize = 0;

        // An insertion shifts later bytes, so the cached pending position is dropped.
        if (!found)
        {
            PendingColumn = -1;
            PendingRow = -1;
        }
        else
        {
            oldSize = dataProvider.ReadInt16(offset + 2) + 4;
            int next = offset + oldSize;
            if (next < dataLength)
            {
                TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(next);
                if (code == TBIFFRecord.Array)
                {
                    int arraySize = dataProvider.ReadInt16(next + 2) + 4;
                    next += arraySize;
                    oldSize += arraySize;
                    if (next < dataLength)
                        code = (TBIFFRecord)dataProvider.ReadInt16(next);
                }

                // When the new record is a Formula, an existing String record is left outside the
                // replaced bytes and ends up after it.
                if (code == TBIFFRecord.String &&
                    (record == null || record.TypeCode != TBIFFRecord.Formula))
                {
                    oldSize += dataProvider.ReadInt16(next + 2) + 4;
                }
            }
        }

        BiffRecordRaw raw = (BiffRecordRaw)record;
        // A null record gives a new size of 0, which removes the old bytes.
        int newSize = raw != null ? raw.GetStoreSize(GetExcelVersion()) + 4 : 0;
        MoveRecordData(offset, oldSize, newSize, raw, column);
        // The bounds are updated after the move because UpdateSpan may rescan the buffer and must
        // see the new bytes.
        UpdateSpan(index, record);
    }

    /// <summary>
    /// Each callback has to advance the offset and return it, since the loop ends only when the
    /// offset reaches dataLength; the offset itself travels in state.
    /// </summary>
    private int InvokeWithFallback(RecordCallback onRk, RecordCallback onBlank, RecordCallback onOther, object state)
    {
        int offset = 0;
        while (offset < dataLength)
        {
            TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(offset);
            if (code == TBIFFRecord.RK)
                offset = onRk.Invoke(state);
            else if (code == TBIFFRecord.Blank)
                offset = onBlank.Invoke(state);
            else
                offset = onOther.Invoke(state);
        }
        return offset;
    }

    /// <summary>
    /// Adds one record's full size, header included, to the running total in Second and moves First
    /// past it.
    /// </summary>
    private int AdvanceRecord(object state)
    {
        BlockCursor cursor = (BlockCursor)state;
        int offset = cursor.First;
        int size = dataProvider.ReadInt16(offset + 2) + 4;
        cursor.Second += size;
        offset += size;
        cursor.First = offset;
        return offset;
    }

    /// <summary>
    /// Counts a run of consecutive-index RK records as one merged record of 6 bytes per cell plus 6
    /// fixed bytes and the 4-byte header. Example: RKs for 4, 5 and 6 give 6 * 3 + 10 = 28 bytes; a
    /// lone record keeps its own size.
    /// </summary>
    private int AdvanceRowBlock(object state)
    {
        BlockCursor cursor = (BlockCursor)state;
        int offset = cursor.First;
        int firstIndex = ReadLastColumn(offset);
        int lastIndex = firstIndex;
        int size = 4 + dataProvider.ReadInt16(offset + 2);
        offset += size;
        int total = cursor.Second;

        while (offset < dataLength &&
               (TBIFFRecord)dataProvider.ReadInt16(offset) == TBIFFRecord.RK)
        {
            int next = ReadLastColumn(offset);
            if (lastIndex + 1 != next)
                break;
            offset += 4 + dataProvider.ReadInt16(offset + 2);
            lastIndex = next;
        }

        int count = lastIndex - firstIndex + 1;
        if (count <= 1)
            total += size;
        else
            total += 6 * count + 6 + 4;

        cursor.Second = total;
        cursor.First = offset;
        return offset;
    }

    /// <summary>
    /// Same as AdvanceRowBlock for Blank runs at 2 bytes per cell. Example: four consecutive blanks
    /// give 2 * 4 + 10 = 18 bytes.
    /// </summary>
    private int AdvanceCellBlock(object state)
    {
        BlockCursor cursor = (BlockCursor)state;
        int offset = cursor.First;
        int firstIndex = ReadLastColumn(offset);
        int lastIndex = firstIndex;
        int size = 4 + dataProvider.ReadInt16(offset + 2);
        offset += size;
        int total = cursor.Second;

        while (offset < dataLength &&
               (TBIFFRecord)dataProvider.ReadInt16(offset) == TBIFFRecord.Blank)
        {
            int next = ReadLastColumn(offset);
            if (lastIndex + 1 != next)
                break;
            lastIndex = next;
            offset += 4 + dataProvider.ReadInt16(offset + 2);
        }

        int count = lastIndex - firstIndex + 1;
        if (count <= 1)
            total += size;
        else
            total += 2 * count + 6 + 4;

        cursor.Second = total;
        cursor.First = offset;
        return offset;
    }

    /// <summary>
    /// Copies one record from the read position Start to the write position End, then advances both
    /// by its full size.
    /// </summary>
    private int CopyRecordBytes(object state)
    {
        CopyCursor cursor = (CopyCursor)state;
        int offset = cursor.Start;
        int size = dataProvider.ReadInt16(offset + 2) + 4;
        dataProvider.MoveMemory(cursor.End, offset, size);
        cursor.End += size;
        offset += size;
        cursor.Start = offset;
        return offset;
    }
}
