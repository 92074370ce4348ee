/*
 * Keeps a sheet's records as one packed byte run in dataProvider, each a 4-byte header (16-bit
 * type code, 16-bit data length) followed by its data, with neg as the number of bytes in use and
 * firstRow/lastRow as the range of keys stored, -1 when empty. Lookups scan forward from offset 0
 * or from the PendingRow/cachedOffset pair, and they stop at the first key that is not below the
 * target, so they rely on records being kept in ascending key order. Array and String records
 * carry no key, and they are treated as trailers of the preceding record. Writes and removals
 * shift the tail of the buffer and adjust neg.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;

internal partial class SheetRecordBuffer : IDisposable, IRecordStorage, IIndexedRecord
{
    /// <summary>
    /// Replaces the oldLength bytes at offset with the given records. It sums their sizes with
    /// headers, grows storage if the buffer would grow, slides the tail to sit just after the new
    /// block, and then writes each header and body in place.
    /// </summary>
    private void WriteRecords(int offset, int oldLength, IList items, int blockSize)
    {
        int lenRecords;
        int count;

        if (items == null)
            throw new ArgumentNullException("items");

        count = items.Count;
        lenRecords = 0;
        int itemIndex = 0;

        while (itemIndex < count)
        {
            BiffRecordRaw record = (BiffRecordRaw)items[itemIndex];
            int length = record.GetStoreSize(Version());

            lenRecords += length + 4/*RCLength*/;
            itemIndex++;
        }

        int diffLength = lenRecords - oldLength;

        if (diffLength > 0)
            EnsureStorageCapacity(diffLength + neg, blockSize);

        if (oldLength != lenRecords)
        {
            // Bytes after the old block. Moving them before writing keeps them from being
            // overwritten when the block grows.
            int remains = neg - offset - oldLength;

            if (remains > 0)
                dataProvider.MoveMemory(offset + lenRecords, offset + oldLength, remains);

            neg += lenRecords - oldLength;
        }

        itemIndex = 0;
        while (itemIndex < count)
        {
            BiffRecordRaw record = (BiffRecordRaw)items[itemIndex];

            dataProvider.WriteInt16(offset, (short)record.TypeCode);
            dataProvider.WriteInt16(offset + 2, (short)record.GetStoreSize(Version()));

            // The header length comes from GetStoreSize, but the cursor below advances by
            // record.Length.
            record.InfillInternalData(
                   dataProvider,
                   offset,
                   Version());

            offset += record.Length + 4/*RCLength*/;
            itemIndex++;
        }
    }

    private int FindRecord(int row, out bool isFound)
    {
        return SeekRecord(row, out isFound, out _, false);
    }

    /// <summary>
    /// Returns the offset of the first record whose key is at or above row, or neg when row is past
    /// lastRow or the scan runs off the end. It returns 0 when row precedes firstRow or the buffer
    /// is empty. isFound is true only when that record's key is not greater than row, which
    /// includes a MulRK/MulBlank span covering row.
    /// </summary>
    private int SeekRecord(int row, out bool isFound, out bool isEnd, bool isNew)
    {
        int pos;
        int nRowBegin;
        int nLength;
        TBIFFRecord code;

        isFound = false;
        isEnd = false;

        if (row < firstRow || neg <= 0)
            return 0;

        if (row > lastRow)
        {
            pos = neg;
            nRowBegin = int.MaxValue;
        }
        else
        {
            pos = 0;
            // A cached position is reused only when the target is not before the cached key,
            // because the scan can only move forward.
            bool useCache = row >= PendingRow && PendingRow >= 0;
            // -4 cancels the first "+ nLength + 4", so the loop starts exactly at pos.
            nLength = -4;
            bool hasMultiRkBlank = get_HasMultiRkBlank();

            if (useCache)
            {
                pos = cachedOffset;
                nRowBegin = PendingRow;
            }
            else
            {
                nRowBegin = firstRow;
            }

            while (true)
            {
                pos += nLength + 4;

                if (pos >= neg)
                {
                    nRowBegin = int.MaxValue;
                    break;
                }

                // One 8-byte read yields the type code (bits 0–15), the length (bits 16–31) and,
                // after the further shift, the 16-bit key at data offset 2. With a non-4 offset
                // width, the key is instead the 32-bit value at data offset 4.
                long val = dataProvider.ReadInt64(pos);

                code = (TBIFFRecord)(val & 0xFFFF);

                val >>= 16;
                nLength = (int)(val & 0xFFFF);

                // Array and String records have no key of their own and keep the key of the record
                // before them.
                if (code != TBIFFRecord.String && code != TBIFFRecord.Array)
                {
                    val >>= 32;

                    if (OffsetWidth() != 4)
                        nRowBegin = dataProvider.ReadInt32(pos + 4 + 4);
                    else
                        nRowBegin = (int)(val & 0xFFFF);

                    if (hasMultiRkBlank
                        && (code == TBIFFRecord.MulRK || code == TBIFFRecord.MulBlank)
                        && AdvanceRecordCursor(ref pos, nLength, nRowBegin, row, ref isEnd, code, isNew))
                    {
                        break;
                    }
                }

                if (nRowBegin >= row)
                    break;
            }
        }

        isFound = nRowBegin <= row;

        // A hit inside a multi-cell record (isEnd) is not cached here, because pos may point into
        // its data, and AdvanceRecordCursor caches the record start itself.
        if (isFound && !isEnd)
        {
            PendingRow = nRowBegin;
            cachedOffset = pos;
        }

        return pos;
    }

    /// <summary>
    /// Checks whether key falls inside a MulRK/MulBlank record spanning firstKey to the last key,
    /// which is read from the record's final width/2 bytes. It returns false when key is outside
    /// that span.
    /// </summary>
    private bool AdvanceRecordCursor(ref int pos, int length, int firstKey, int key, ref bool isEnd, TBIFFRecord code, bool moveToItem)
    {
        int width = OffsetWidth();
        int lastKeyPos = pos + 4 + length - width / 2;
        int lastKey;

        if (width == 4)
            lastKey = dataProvider.ReadInt16(lastKeyPos);
        else
            lastKey = dataProvider.ReadInt32(lastKeyPos);

        if (firstKey > key || lastKey < key)
            return false;

        isEnd = true;

        int itemSize = code == TBIFFRecord.MulRK ? 6 : 2;

        if (moveToItem)
        {
            PendingRow = firstKey;
            cachedOffset = pos;
            // Steps past the header and width bytes to the item for key. For example, with width
            // 4, MulRK, firstKey 3 and key 5, this gives pos + 4 + 4 + 2×6 = pos + 20.
            pos = pos + 4 + width + (key - firstKey) * itemSize;
        }

        return true;
    }

    private void EnsureStorageCapacity(int size, int blockSize)
    {
        // Rounds up to a whole number of blocks and always adds one extra block. With block 64,
        // size 100 gives 128 and size 128 gives 192.
        int capacity = size / blockSize * blockSize + blockSize;
        dataProvider.EnsureCapacity(capacity);
    }

    private void UpdateIndexRange(int row)
    {
        if (row < 0)
            throw new ArgumentOutOfRangeException();

        // A negative firstRow means no rows are held yet. lastRow starts at -1, so Max works
        // without a special case.
        firstRow = firstRow >= 0 ? Math.Min(firstRow, row) : row;
        lastRow = Math.Max(lastRow, row);
    }

    /// <summary>
    /// A non-null record widens the key range. A null record means the row at row was removed, and
    /// the range is narrowed: the first row is re-read from offset 0, and the last row is found by
    /// scanning every record. Removing a row strictly between the ends leaves the range unchanged.
    /// </summary>
    private void RegisterRecordRange(int row, BiffRecord2 record)
    {
        if (row < 0)
            throw new ArgumentOutOfRangeException();

        if (record != null)
        {
            firstRow = firstRow >= 0 ? Math.Min(firstRow, row) : row;
            lastRow = Math.Max(lastRow, row);
            return;
        }

        if (row == firstRow)
        {
            if (row == lastRow)
            {
                firstRow = -1;
                lastRow = -1;
                // The last key is gone, so the buffer is marked empty and its byte count is reset.
                neg = 0;
            }
            else
            {
                firstRow = ReadRecordCount(0);
            }
            return;
        }

        if (row != lastRow)
            return;

        int lastKey = -1;
        int pos = 0;

        while (pos < neg)
        {
            TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(pos);
            int length = dataProvider.ReadInt16(pos + 2);

            if (code != TBIFFRecord.Array && code != TBIFFRecord.String)
            {
                if (code == TBIFFRecord.MulBlank || code == TBIFFRecord.MulRK)
                    lastKey = ReadFieldValue(pos, length);
                else
                    lastKey = ReadRecordCount(pos);
            }

            pos += 4 + length;
        }

        if (lastKey < 0)
        {
            firstRow = -1;
            lastRow = -1;
            neg = 0;
        }
        else
        {
            lastRow = lastKey;
        }
    }

    private int LocateRecord(int row)
    {
        int formulaPos;
        return ScanRecordOffset(row, out formulaPos);
    }

    /// <summary>
    /// Returns -1 unless row holds a Formula record. Otherwise it sets formulaPos to that record,
    /// skips it and an optional Array record, removes a directly following String record, and
    /// returns the offset where that String was. The result can equal neg.
    /// </summary>
    private int ScanRecordOffset(int row, out int formulaPos)
    {
        formulaPos = -1;

        if (row < firstRow || row > lastRow)
            return -1;

        bool isFound;
        int pos = FindRecord(row, out isFound);

        if (!isFound)
            return -1;

        TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(pos);

        if (code != TBIFFRecord.Formula)
            return -1;

        formulaPos = pos;
        pos = SkipRecord(pos);

        if (pos >= neg)
            return pos;

        code = (TBIFFRecord)dataProvider.ReadInt16(pos);

        if (code == TBIFFRecord.Array)
        {
            pos = SkipRecord(pos);

            if (pos >= neg)
                return pos;

            code = (TBIFFRecord)dataProvider.ReadInt16(pos);
        }

        if (code == TBIFFRecord.String)
            CompactRecords(pos);

        return pos;
    }

    private void CompactRecords(int pos)
    {
        // Records after pos move down, so a cached offset past pos would point at the wrong bytes.
        if (pos < cachedOffset)
        {
            cachedOffset = -1;
            PendingRow = -1;
        }

        int size = dataProvider.ReadInt16(pos + 2) + 4;
        int remains = neg - pos - size;

        if (remains > 0)
            dataProvider.MoveMemory(pos, pos + size, remains);

        neg -= size;
    }

    private int SkipRecord(int pos)
    {
        int length = dataProvider.ReadInt16(pos + 2);
        return pos + 4 + length;
    }

    /// <summary>
    /// Returns the byte span [X, Y) of records whose keys lie in first..last, clamped to the stored
    /// range, and reports the first and last keys actually covered. It returns Point.Empty when
    /// nothing is stored or the clamped range is empty.
    /// </summary>
    private Point GetRecordBounds(int first, int last, out int firstFound, out int lastFound)
    {
        firstFound = -1;
        lastFound = -1;

        if (firstRow < 0)
            return Point.Empty;

        first = Math.Max(firstRow, first);
        last = Math.Min(lastRow, last);

        if (first > last)
            return Point.Empty;

        if (first == firstRow && last == lastRow)
        {
            firstFound = first;
            lastFound = last;
            return new Point(0, neg);
        }

        bool isFound;
        int startPos = FindRecord(first, out isFound);

        if (startPos >= neg)
            return Point.Empty;

        // The record found may start after first, so the real first key is read back from it.
        first = ReadRecordCount(startPos);
        firstFound = first;
        lastFound = first;
        int pos = startPos;

        if (lastFound == last)
        {
            pos = FindNextRecord(pos);
            return new Point(startPos, pos);
        }

        // If the record at startPos already has a key above last, the loop exits at once and the
        // span has zero width.
        while (lastFound < last && pos < neg)
        {
            TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(pos);
            int length = dataProvider.ReadInt16(pos + 2);
            int key = ReadRecordCount(pos);

            if (key > last)
                break;

            pos += 4 + length;

            if (code == TBIFFRecord.MulRK || code == TBIFFRecord.MulBlank)
                lastFound = dataProvider.ReadInt16(pos - 2);
            else
                lastFound = key;

            if (pos < neg)
            {
                code = (TBIFFRecord)dataProvider.ReadInt16(pos);

                if (code == TBIFFRecord.Array)
                {
                    pos = SkipRecord(pos);

                    if (pos < neg)
                        code = (TBIFFRecord)dataProvider.ReadInt16(pos);
                }

                if (code == TBIFFRecord.String)
                    pos = SkipRecord(pos);
            }
        }

        return new Point(startPos, pos);
    }

    /// <summary>
    /// Moves past one record plus any Array and String trailers that belong to it, stopping at neg.
    /// </summary>
    private int FindNextRecord(int pos)
    {
        if (pos >= neg)
            return pos;

        pos = SkipRecord(pos);

        if (pos >= neg)
            return pos;

        TBIFFRecord code = (TBIFFRecord)dataProvider.ReadInt16(pos);

        if (code == TBIFFRecord.Array)
        {
            pos = SkipRecord(pos);

            if (pos < neg)
                code = (TBIFFRecord)dataProvider.ReadInt16(pos);
        }

        if (code == TBIFFRecord.String)
            pos = SkipRecord(pos);

        return pos;
    }

    /// <summary>
    /// A single RK maps to a MulRK container, and every other code maps to a MulBlank container.
    /// </summary>
    private BiffRecord4 CreateRecord(TBIFFRecord code)
    {
        TBIFFRecord multipleCode = code == TBIFFRecord.RK ? TBIFFRecord.MulRK : TBIFFRecord.MulBlank;
        return (BiffRecord4)RecordFactory2.GetRecord(multipleCode);
    }
}
