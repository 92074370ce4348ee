using System;
using System.Collections;
using System.Drawing;

using MellaRio.Core.Parser.Biff_Records;

internal partial class RowRecordStorage : IDisposable, IRecordStorage, IBlockWriter
{
    #region Helper methods

    /// <summary>
    /// Replaces the data block at the given offset with the records of the list
    /// </summary>
    /// <param name="index">Offset of the block to replace</param>
    /// <param name="count">Size of the block to replace</param>
    /// <param name="list">Records to write</param>
    /// <param name="blockSize">Block size used to grow the data store</param>
    private void WriteRecords(int index, int count, IList list, int blockSize)
    {
        if (list == null)
            throw new ArgumentNullException("list");

        int newCount = 0;
        int count2 = list.Count;
        for (int i = 0; i < count2; i++)
        {
            BiffRecordRaw record = (BiffRecordRaw)list[i];
            int storeSize = record.GetStoreSize(GetVersion());
            newCount += storeSize + 4;
        }

        int num = newCount - count;
        if (num > 0)
            EnsureDataCapacity(num + dataLength, blockSize);

        if (count != newCount)
        {
            int tailLength = dataLength - index - count;
            if (tailLength > 0)
                dataProvider.MoveMemory(index + newCount, index + count, tailLength);
            dataLength += newCount - count;
        }

        for (int i = 0; i < count2; i++)
        {
            BiffRecordRaw record = (BiffRecordRaw)list[i];
            dataProvider.WriteInt16(index, (short)record.TypeCode);
            dataProvider.WriteInt16(index + 2, (short)record.GetStoreSize(GetVersion()));
            record.InfillInternalData(dataProvider, index, GetVersion());
            index += record.Length + 4;
        }
    }

    private int FindRecordOffset(int column, out bool found)
    {
        bool insideBlock;
        return SeekRecord(column, out found, out insideBlock, false);
    }

    /// <summary>
    /// Looks up the offset of the record that holds the given column
    /// </summary>
    /// <param name="column">Column to look for</param>
    /// <param name="found">Indicates whether a record for the column exists</param>
    /// <param name="insideBlock">Indicates whether the column lies inside a MulRK or MulBlank record</param>
    /// <param name="locateEntry">true to move the offset to the entry of the column inside such a record</param>
    /// <returns>Offset of the record, or the offset where it would be inserted</returns>
    private int SeekRecord(int column, out bool found, out bool insideBlock, bool locateEntry)
    {
        found = false;
        insideBlock = false;

        if (column < firstRow || dataLength <= 0)
            return 0;

        int offset;
        int currentColumn;

        if (column > firstColumn)
        {
            offset = dataLength;
            currentColumn = int.MaxValue;
        }
        else
        {
            offset = 0;
            bool useCache = column >= cachedIndex && cachedIndex >= 0;
            int size = -4;
            bool checkBlocks = HasMultiRecords();

            if (useCache)
            {
                offset = cachedColumn;
                currentColumn = cachedIndex;
            }
            else
                currentColumn = firstRow;

            while (true)
            {
                offset += size + 4;
                if (offset >= dataLength)
                {
                    currentColumn = int.MaxValue;
                    break;
                }

                long typeSize = dataProvider.ReadInt64(offset);
                TBIFFRecord curRecord = (TBIFFRecord)(int)(typeSize & 0xFFFF);
                typeSize = typeSize >> 16;
                size = (int)(typeSize & 0xFFFF);

                if (curRecord != TBIFFRecord.String && curRecord != TBIFFRecord.Array)
                {
                    typeSize = typeSize >> 32;
                    if (GetCellHeaderSize() == 4)
                        currentColumn = (int)(typeSize & 0xFFFF);
                    else
                        currentColumn = dataProvider.ReadInt32(offset + 4 + 4);

                    if (checkBlocks &&
                        (curRecord == TBIFFRecord.MulRK || curRecord == TBIFFRecord.MulBlank) &&
                        TryReadRecordBlock(ref offset, size, currentColumn, column, ref insideBlock, curRecord, locateEntry))
                        break;
                }

                if (currentColumn >= column)
                    break;
            }
        }

        found = currentColumn <= column;
        if (found && !insideBlock)
        {
            cachedIndex = currentColumn;
            cachedColumn = offset;
        }

        return offset;
    }

    /// <summary>
    /// Checks whether the column lies inside a MulRK or MulBlank record
    /// </summary>
    private bool TryReadRecordBlock(ref int offset, int size, int blockFirstColumn, int column, ref bool insideBlock, TBIFFRecord recordType, bool locateEntry)
    {
        int headerSize = GetCellHeaderSize();
        int lastColumnOffset = offset + 4 + size - headerSize / 2;
        int lastColumn;
        if (headerSize == 4)
            lastColumn = dataProvider.ReadInt16(lastColumnOffset);
        else
            lastColumn = dataProvider.ReadInt32(lastColumnOffset);

        if (blockFirstColumn > column || lastColumn < column)
            return false;

        insideBlock = true;
        int entrySize = recordType == TBIFFRecord.MulRK ? 6 : 2;

        if (locateEntry)
        {
            cachedIndex = blockFirstColumn;
            cachedColumn = offset;
            int entryIndex = column - blockFirstColumn;
            offset = offset + 4 + headerSize + entryIndex * entrySize;
        }

        return true;
    }

    /// <summary>
    /// Set block size
    /// </summary>
    /// <param name="count">Required size of the data store</param>
    /// <param name="blockSize">Block size to round up to</param>
    private void EnsureDataCapacity(int count, int blockSize)
    {
        if (dataProvider == null)
            throw new NotImplementedException();

        int newCount = count / blockSize * blockSize + blockSize;
        dataProvider.EnsureCapacity(newCount);
    }

    private void UpdateBounds(int column)
    {
        if (column < 0)
            throw new ArgumentOutOfRangeException("column");

        firstRow = firstRow >= 0 ? Math.Min(firstRow, column) : column;
        firstColumn = Math.Max(firstColumn, column);
    }

    /// <summary>
    /// Updates the column range after a record was set or removed
    /// </summary>
    /// <param name="column">Column of the record</param>
    /// <param name="record">New record, or null if the record was removed</param>
    private void Reindex(int column, BiffRecord2 record)
    {
        if (column < 0)
            throw new ArgumentOutOfRangeException("column");

        if (record != null)
        {
            firstRow = firstRow >= 0 ? Math.Min(firstRow, column) : column;
            firstColumn = Math.Max(firstColumn, column);
            return;
        }

        if (column == firstRow)
        {
            if (column == firstColumn)
            {
                firstRow = firstColumn = -1;
                dataLength = 0;
            }
            else
                firstRow = ReadVersionedIndex(0);
        }
        else if (column == firstColumn)
        {
            int lastColumn = -1;
            int offset = 0;

            while (offset < dataLength)
            {
                TBIFFRecord curRecord = (TBIFFRecord)dataProvider.ReadInt16(offset);
                int size = dataProvider.ReadInt16(offset + 2);

                if (curRecord != TBIFFRecord.Array && curRecord != TBIFFRecord.String)
                {
                    if (curRecord == TBIFFRecord.MulBlank || curRecord == TBIFFRecord.MulRK)
                        lastColumn = ReadFieldValue(offset, size);
                    else
                        lastColumn = ReadVersionedIndex(offset);
                }

                offset += 4 + size;
            }

            if (lastColumn < 0)
            {
                firstRow = -1;
                firstColumn = -1;
                dataLength = 0;
            }
            else
                firstColumn = lastColumn;
        }
    }

    private int FindOffset(int column)
    {
        int formulaOffset;
        return FindRecordEnd(column, out formulaOffset);
    }

    /// <summary>
    /// Finds the formula record of the column and removes the string record that follows it
    /// </summary>
    /// <param name="column">Column of the formula</param>
    /// <param name="formulaOffset">Offset of the formula record</param>
    /// <returns>Offset behind the formula record, or -1 if there is no formula</returns>
    private int FindRecordEnd(int column, out int formulaOffset)
    {
        formulaOffset = -1;

        if (column < firstRow || column > firstColumn)
            return -1;

        bool found;
        int offset = FindRecordOffset(column, out found);
        if (!found)
            return -1;

        TBIFFRecord curRecord = (TBIFFRecord)dataProvider.ReadInt16(offset);
        if (curRecord != TBIFFRecord.Formula)
            return -1;

        formulaOffset = offset;
        offset = SkipRecord2(offset);
        if (offset >= dataLength)
            return offset;

        curRecord = (TBIFFRecord)dataProvider.ReadInt16(offset);
        if (curRecord == TBIFFRecord.Array)
        {
            offset = SkipRecord2(offset);
            if (offset >= dataLength)
                return offset;
            curRecord = (TBIFFRecord)dataProvider.ReadInt16(offset);
        }

        if (curRecord == TBIFFRecord.String)
            CompactRecords(offset);

        return offset;
    }

    /// <summary>
    /// Removes the record at the given offset from the data store
    /// </summary>
    private void CompactRecords(int offset)
    {
        if (offset < cachedColumn)
        {
            cachedColumn = -1;
            cachedIndex = -1;
        }

        int recordSize = dataProvider.ReadInt16(offset + 2) + 4;
        int tailLength = dataLength - offset - recordSize;
        if (tailLength > 0)
            dataProvider.MoveMemory(offset, offset + recordSize, tailLength);

        dataLength -= recordSize;
    }

    private int SkipRecord2(int offset)
    {
        int size = dataProvider.ReadInt16(offset + 2);
        return offset + 4 + size;
    }

    /// <summary>
    /// Gets the data range that holds the records of a column range
    /// </summary>
    /// <param name="startColumn">First column of the range</param>
    /// <param name="endColumn">Last column of the range</param>
    /// <param name="realStart">First column that was found</param>
    /// <param name="realEnd">Last column that was found</param>
    /// <returns>Start and end offset of the data range</returns>
    private Point FindRecordRange(int startColumn, int endColumn, out int realStart, out int realEnd)
    {
        realStart = -1;
        realEnd = -1;

        if (firstRow < 0)
            return Point.Empty;

        startColumn = Math.Max(firstRow, startColumn);
        endColumn = Math.Min(firstColumn, endColumn);

        if (startColumn > endColumn)
            return Point.Empty;

        if (startColumn == firstRow && endColumn == firstColumn)
        {
            realStart = startColumn;
            realEnd = endColumn;
            return new Point(0, dataLength);
        }

        bool found;
        int startPos = FindRecordOffset(startColumn, out found);
        if (startPos >= dataLength)
            return Point.Empty;

        startColumn = ReadVersionedIndex(startPos);
        realStart = startColumn;
        realEnd = startColumn;
        int endPos = startPos;

        if (realEnd == endColumn)
        {
            endPos = AdvanceToRecord(endPos);
            return new Point(startPos, endPos);
        }

        while (realEnd < endColumn && endPos < dataLength)
        {
            TBIFFRecord curRecord = (TBIFFRecord)dataProvider.ReadInt16(endPos);
            int size = dataProvider.ReadInt16(endPos + 2);
            int column = ReadVersionedIndex(endPos);

            if (column > endColumn)
                break;

            endPos += 4 + size;

            if (curRecord == TBIFFRecord.MulRK || curRecord == TBIFFRecord.MulBlank)
                realEnd = dataProvider.ReadInt16(endPos - 2);
            else
                realEnd = column;

            if (endPos < dataLength)
            {
                curRecord = (TBIFFRecord)dataProvider.ReadInt16(endPos);
                if (curRecord == TBIFFRecord.Array)
                {
                    endPos = SkipRecord2(endPos);
                    if (endPos < dataLength)
                        curRecord = (TBIFFRecord)dataProvider.ReadInt16(endPos);
                }

                if (curRecord == TBIFFRecord.String)
                    endPos = SkipRecord2(endPos);
            }
        }

        return new Point(startPos, endPos);
    }

    /// <summary>
    /// Skips the record at the given offset together with its Array and String records
    /// </summary>
    private int AdvanceToRecord(int offset)
    {
        if (offset >= dataLength)
            return offset;

        offset = SkipRecord2(offset);
        if (offset >= dataLength)
            return offset;

        TBIFFRecord curRecord = (TBIFFRecord)dataProvider.ReadInt16(offset);
        if (curRecord == TBIFFRecord.Array)
        {
            offset = SkipRecord2(offset);
            if (offset < dataLength)
                curRecord = (TBIFFRecord)dataProvider.ReadInt16(offset);
        }

        if (curRecord == TBIFFRecord.String)
            offset = SkipRecord2(offset);

        return offset;
    }

    private IIndexedRecord GetRecordTypeInfo(TBIFFRecord recordType)
    {
        TBIFFRecord multiRecordType = recordType == TBIFFRecord.RK ? TBIFFRecord.MulRK : TBIFFRecord.MulBlank;
        return (IIndexedRecord)RecordFactory.CreateRecord(multiRecordType);
    }

    #endregion
}
