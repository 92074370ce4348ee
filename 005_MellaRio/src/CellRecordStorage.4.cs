/*
 * Maintains a packed buffer of BIFF cell records, each a 2-byte type code, a 2-byte data length
 * and the data. CopyRecords replaces, inserts or removes the record stored for a column, also
 * taking out a trailing Array record and, unless a formula replaces it, a trailing String record.
 * ScanRecords walks the buffer and hands RK, Blank and other records to handlers that share one
 * cursor object. The measuring handlers total the size after runs of consecutive-column RK or
 * Blank records are merged, and CopyRange, WriteRecord and CopyRecord write that merge into the
 * same data provider. BuildCellOffsets and ShiftOffsets go the other way, replacing MulRK and
 * MulBlank records with the records produced by ToRecords.
 */
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;

internal partial class CellRecordStorage : IDisposable, IRecordStorage, IBlockWriter
{
    /// <summary>
    /// Returns the record that covers column + 1. When checkLastColumn is set, the current record's
    /// trailing 2-byte field counts as its last column, so a record reaching column + 1 is returned
    /// unchanged. Otherwise offset is moved past the current record, if there is one, and the next
    /// record is returned only if its index is exactly column + 1. offset is left pointing at that
    /// next record either way.
    /// </summary>
    private BiffRecord2 FindRecord(int column, BiffRecord2 record, ref int offset, bool checkLastColumn)
    {
        int lastColumn = column;
        if (checkLastColumn)
        {
            lastColumn = GetNextOffset(offset);
        }
        if (lastColumn >= column + 1)
        {
            return record;
        }
        if (record != null)
        {
            offset += 4 + dataProvider.ReadInt16(offset + 2);
        }
        if (offset < dataLength && ReadVersionedIndex(offset) == column + 1)
        {
            return (BiffRecord2)GetRecordAt(offset);
        }
        return null;
    }

    /// <summary>
    /// Reads the last 2 bytes of the record's data: the data begins at offset + 4 and is length
    /// bytes long.
    /// </summary>
    private int GetNextOffset(int offset)
    {
        int length = dataProvider.ReadInt16(offset + 2);
        return dataProvider.ReadInt16(offset + 4 + length - 2);
    }

    /// <summary>
    ///             Inserts the new MS Excel Record beyond file position. (can affect all file records!)
    ///             </summary>
    private void CopyRecords(int column, BiffRecord2 record, int index)
    {
        // Storing an RK or Blank record marks the buffer for compaction. The flag is only ever
        // raised here, never cleared.
        if (record != null && !IsCompactionRequired())
        {
            TBIFFRecord typeCode = record.TypeCode;
            if (typeCode == TBIFFRecord.RK || typeCode == TBIFFRecord.Blank)
            {
                SetCompactionRequired(true);
            }
        }
        bool found;
        int offset = FindRecordOffset(column, out found);
        int oldSize = 0;
        // Nothing is overwritten, so oldSize stays 0 and the new record is inserted. The cached
        // column and index pair is dropped because the insertion shifts later offsets.
        if (!found)
        {
            cachedColumn = -1;
            cachedIndex = -1;
        }
        else
        {
            oldSize = dataProvider.ReadInt16(offset + 2) + 4;
            int next = offset + oldSize;
            if (next < dataLength)
            {
                TBIFFRecord nextCode = (TBIFFRecord)dataProvider.ReadInt16(next);
                // An Array record directly after the cell belongs to it, so it is removed together
                // with the cell.
                if (nextCode == TBIFFRecord.Array)
                {
                    int arraySize = dataProvider.ReadInt16(next + 2) + 4;
                    next += arraySize;
                    oldSize += arraySize;
                    if (next < dataLength)
                    {
                        nextCode = (TBIFFRecord)dataProvider.ReadInt16(next);
                    }
                }
                // A String record after the cell is removed as well, unless the replacement is a
                // Formula, which keeps the String that follows it.
                if (nextCode == TBIFFRecord.String && (record == null || record.TypeCode != TBIFFRecord.Formula))
                {
                    oldSize += dataProvider.ReadInt16(next + 2) + 4;
                }
            }
        }
        BiffRecordRaw rawRecord = (BiffRecordRaw)record;
        // A null record gives newSize 0, so MoveRecordData simply removes oldSize bytes.
        int newSize = rawRecord != null ? rawRecord.GetStoreSize(GetVersion()) + 4 : 0;
        MoveRecordData(offset, oldSize, newSize, rawRecord, index);
        Reindex(column, record);
    }

    /// <summary>
    /// Each handler has to move its cursor forward and return the new offset. The loop only learns
    /// where it is from that return value, so a handler that does not advance would loop forever.
    /// </summary>
    private int ScanRecords(RecordMeasure rkHandler, RecordMeasure blankHandler, RecordMeasure otherHandler, object state)
    {
        int offset = 0;
        while (offset < dataLength)
        {
            TBIFFRecord typeCode = (TBIFFRecord)dataProvider.ReadInt16(offset);
            if (typeCode == TBIFFRecord.RK)
            {
                offset = rkHandler(state);
            }
            else if (typeCode == TBIFFRecord.Blank)
            {
                offset = blankHandler(state);
            }
            else
            {
                offset = otherHandler(state);
            }
        }
        return offset;
    }

    private int AdvanceSizeCursor(object state)
    {
        SizeCursor cursor = (SizeCursor)state;
        int offset = cursor.Offset;
        int length = dataProvider.ReadInt16(offset + 2);
        int recordSize = length + 4;
        cursor.Size += recordSize;
        offset += recordSize;
        cursor.Offset = offset;
        return offset;
    }

    /// <summary>
    /// Adds to cursor.Size what the current RK record, plus any directly following RK records with
    /// consecutive columns, will take once merged. A run of 3 counts as 6 * 3 + 6 + 4 = 28 bytes: 4
    /// header bytes, 4 for row and first column, 6 per cell and 2 for the last column. A single
    /// record keeps its own size.
    /// </summary>
    private int MeasureMultiRk(object state)
    {
        SizeCursor cursor = (SizeCursor)state;
        int offset = cursor.Offset;
        int firstColumn = ReadVersionedIndex(offset);
        int lastColumn = firstColumn;
        int firstSize = 4 + dataProvider.ReadInt16(offset + 2);
        offset += firstSize;
        int size = cursor.Size;
        while (offset < dataLength && (TBIFFRecord)dataProvider.ReadInt16(offset) == TBIFFRecord.RK)
        {
            int column = ReadVersionedIndex(offset);
            // A gap in the column numbers ends the run, even if another RK record follows.
            if (lastColumn + 1 != column)
            {
                break;
            }
            offset += 4 + dataProvider.ReadInt16(offset + 2);
            lastColumn = column;
        }
        int count = lastColumn - firstColumn + 1;
        if (count <= 1)
        {
            size += firstSize;
        }
        else
        {
            size += 6 * count + 6 + 4;
        }
        cursor.Size = size;
        cursor.Offset = offset;
        return offset;
    }

    /// <summary>
    /// Blank counterpart of MeasureMultiRk: each merged cell costs 2 bytes. A run of 3 gives 2 * 3
    /// + 6 + 4 = 16 bytes, and a single record keeps its own size.
    /// </summary>
    private int MeasureMultiBlank(object state)
    {
        SizeCursor cursor = (SizeCursor)state;
        int offset = cursor.Offset;
        int firstColumn = ReadVersionedIndex(offset);
        int lastColumn = firstColumn;
        int firstSize = 4 + dataProvider.ReadInt16(offset + 2);
        offset += firstSize;
        int size = cursor.Size;
        while (offset < dataLength && (TBIFFRecord)dataProvider.ReadInt16(offset) == TBIFFRecord.Blank)
        {
            int column = ReadVersionedIndex(offset);
            if (lastColumn + 1 != column)
            {
                break;
            }
            lastColumn = column;
            offset += 4 + dataProvider.ReadInt16(offset + 2);
        }
        int count = lastColumn - firstColumn + 1;
        if (count <= 1)
        {
            size += firstSize;
        }
        else
        {
            size += 2 * count + 6 + 4;
        }
        cursor.Size = size;
        cursor.Offset = offset;
        return offset;
    }

    /// <summary>
    /// Copies one whole record, header included, from the source cursor to the target cursor and
    /// advances both by its size.
    /// </summary>
    private int CopyRecord(object state)
    {
        CopyCursor cursor = (CopyCursor)state;
        int offset = cursor.SourceOffset;
        int length = dataProvider.ReadInt16(offset + 2);
        int recordSize = length + 4;
        dataProvider.MoveMemory(cursor.TargetOffset, offset, recordSize);
        cursor.TargetOffset += recordSize;
        offset += recordSize;
        cursor.SourceOffset = offset;
        return offset;
    }

    /// <summary>
    /// Merges a run of consecutive-column RK records into one record at the target. A run of one is
    /// copied unchanged. cursor.SourceOffset has not moved yet at that point, so CopyRecord starts
    /// from the first record of the run.
    /// </summary>
    private int CopyRange(object state)
    {
        CopyCursor cursor = (CopyCursor)state;
        int offset = cursor.SourceOffset;
        int firstColumn = ReadVersionedIndex(offset);
        int lastColumn = firstColumn;
        offset += 4 + dataProvider.ReadInt16(offset + 2);
        while (offset < dataLength && (TBIFFRecord)dataProvider.ReadInt16(offset) == TBIFFRecord.RK)
        {
            int column = ReadVersionedIndex(offset);
            if (lastColumn + 1 != column)
            {
                break;
            }
            offset += 4 + dataProvider.ReadInt16(offset + 2);
            lastColumn = column;
        }
        int count = lastColumn - firstColumn + 1;
        if (count <= 1)
        {
            return CopyRecord(state);
        }
        WriteMultiRkRecord(cursor, count);
        SetHasMultiRecords(true);
        return offset;
    }

    /// <summary>
    /// Merges a run of consecutive-column Blank records into one record at the target, sized 2 *
    /// count + 6 bytes of data. A run of one is copied unchanged.
    /// </summary>
    private int WriteRecord(object state)
    {
        CopyCursor cursor = (CopyCursor)state;
        int offset = cursor.SourceOffset;
        int target = cursor.TargetOffset;
        int firstColumn = ReadVersionedIndex(offset);
        int lastColumn = firstColumn;
        offset += 4 + dataProvider.ReadInt16(offset + 2);
        while (offset < dataLength && (TBIFFRecord)dataProvider.ReadInt16(offset) == TBIFFRecord.Blank)
        {
            int column = ReadVersionedIndex(offset);
            if (lastColumn + 1 != column)
            {
                break;
            }
            offset += 4 + dataProvider.ReadInt16(offset + 2);
            lastColumn = column;
        }
        int count = lastColumn - firstColumn + 1;
        if (count <= 1)
        {
            return CopyRecord(state);
        }
        int length = 2 * count + 6;
        // The whole run is read into a record object before any byte is written, so output that
        // overlaps the source run cannot corrupt the input.
        BiffRecordRaw record = ReadMultiBlankRecord(cursor.SourceOffset, count);
        dataProvider.WriteInt16(target, (short)record.RecordCode);
        target += 2;
        dataProvider.WriteInt16(target, (short)length);
        target += 2;
        record.InfillInternalData(dataProvider, target, GetVersion());
        length += 4;
        cursor.TargetOffset += length;
        cursor.SourceOffset = offset;
        SetHasMultiRecords(true);
        return offset;
    }

    /// <summary>
    /// Writes count consecutive RK records as one record with type code 189 directly at the target.
    /// The result is laid out as the 4 header bytes, the row and first column from the first
    /// record, 6 bytes of flags and value per cell, and then the last column. Only the 97-2003
    /// layout is handled. The return value is always null, and the results are the advanced cursor
    /// positions.
    /// </summary>
    private MulRkRecord WriteMultiRkRecord(CopyCursor cursor, int count)
    {
        if (GetVersion() != MellaRio.ExcelVersion.Version97to2003)
        {
            // The exception message comes from RecordTableEnumerator.DecodeString.
            throw new NotSupportedException(RecordTableEnumerator.DecodeString("㡲獴\ud95c▞䙠毢つ런㥦ᱨ㭪慬ﭮ光奰桲䵴楶\ua678", 7));
        }
        int source = cursor.SourceOffset;
        int target = cursor.TargetOffset;
        if (source < cachedColumn)
        {
            cachedColumn = -1;
            cachedIndex = -1;
        }
        dataProvider.WriteInt16(target, 189);
        source += 2;
        target += 2;
        int length = 6 + 6 * count;
        dataProvider.WriteInt16(target, (short)length);
        source += 2;
        target += 2;
        byte[] buffer = new byte[6];
        // Only the first 4 bytes are read here: the row and the first column of the first RK
        // record.
        dataProvider.ReadArray(source, buffer, 4);
        short firstColumn = dataProvider.ReadInt16(source + 2);
        short lastColumn = (short)(firstColumn + count - 1);
        dataProvider.WriteBytes(target, buffer, 0, 4);
        target += 4;
        // This points at byte 8 of the first RK record, where its 6 bytes of flags and value
        // start. Each later source record is 14 bytes further on. Every chunk is read before it is
        // written, and the output advances 6 bytes for each 14 consumed, so when the target is at
        // or before the source, the writes never reach unread input.
        source = cursor.SourceOffset + 4 + 4;
        for (int i = 0; i < count; i++)
        {
            dataProvider.ReadArray(source, buffer);
            dataProvider.WriteBytes(target, buffer, 0, 6);
            source += 14;
            target += 6;
        }
        dataProvider.WriteInt16(target, lastColumn);
        target += 2;
        cursor.TargetOffset = target;
        // Removing the 8-byte lead restores a position 14 * count bytes past the start of the run,
        // which is the end of the run when each RK record is 14 bytes long.
        cursor.SourceOffset = source - 4 - 4;
        return null;
    }

    /// <summary>
    /// Builds a MulRkRecord from count consecutive RK records starting at offset. It takes the row
    /// and first column from the first record, then the flags and the 4-byte value at byte 10 of
    /// each record, stepping 14 bytes per record.
    /// </summary>
    private MulRkRecord ReadMultiRkRecord(int offset, int count)
    {
        if (offset < cachedColumn)
        {
            cachedColumn = -1;
            cachedIndex = -1;
        }
        MulRkRecord mulRK = (MulRkRecord)RecordFactory.CreateRecord(TBIFFRecord.MulRK);
        mulRK.Row(ReadVersionedValue(offset));
        mulRK.FirstColumn(ReadVersionedIndex(offset));
        mulRK.LastColumn(mulRK.FirstColumn() + count - 1);
        List<MulRkRecord.RkCell> cells = new List<MulRkRecord.RkCell>(count);
        for (int i = 0; i < count; i++)
        {
            ushort xfIndex = ReadFlags(offset, false);
            int rkValue = dataProvider.ReadInt32(offset + 10);
            MulRkRecord.RkCell item = new MulRkRecord.RkCell(xfIndex, rkValue);
            cells.Add(item);
            offset += 14;
        }
        mulRK.Cells(cells);
        return mulRK;
    }

    /// <summary>
    /// Builds a MulBlankRecord from count consecutive Blank records, reading each record's flags
    /// and stepping 10 bytes, one Blank record's size, per record.
    /// </summary>
    private MulBlankRecord ReadMultiBlankRecord(int offset, int count)
    {
        if (offset < cachedColumn)
        {
            cachedColumn = -1;
            cachedIndex = -1;
        }
        MulBlankRecord mulBlank = (MulBlankRecord)RecordFactory.CreateRecord(TBIFFRecord.MulBlank);
        mulBlank.Row(ReadVersionedValue(offset));
        mulBlank.FirstColumn(ReadVersionedIndex(offset));
        mulBlank.LastColumn(mulBlank.FirstColumn() + count - 1);
        List<ushort> xfIndexes = new List<ushort>(count);
        for (int i = 0; i < count; i++)
        {
            ushort xfIndex = ReadFlags(offset, false);
            xfIndexes.Add(xfIndex);
            offset += 10;
        }
        mulBlank.ColumnIndexes(xfIndexes);
        return mulBlank;
    }

    /// <summary>
    /// Returns the offset of every MulRK or MulBlank record. sizeDelta collects the growth needed
    /// to expand them all: item count times item size, minus the current record size. blankRecord
    /// and rkRecord serve only as reusable parsing buffers.
    /// </summary>
    private List<int> BuildCellOffsets(MulBlankRecord blankRecord, MulRkRecord rkRecord, out int sizeDelta)
    {
        sizeDelta = 0;
        int offset = 0;
        List<int> offsets = new List<int>();
        while (offset < dataLength)
        {
            int recordSize;
            IIndexedRecord record = ReadIndexedRecord(offset, blankRecord, rkRecord, out recordSize);
            if (record != null)
            {
                sizeDelta += (record.LastIndex() - record.FirstIndex() + 1) * record.GetItemSize(GetVersion()) - recordSize;
                offsets.Add(offset);
            }
            offset += recordSize;
        }
        return offsets;
    }

    /// <summary>
    /// Expands the listed records, working from the last to the first. Each pass moves the bytes
    /// after a record forward by the growth still pending, then writes the expanded records at the
    /// record's original offset. Later passes, with smaller shifts, move that output into its final
    /// place. For example, with two records each growing by 10 and shift 20, the later record's
    /// tail moves 20 and its expansion moves 10 on the next pass.
    /// </summary>
    private void ShiftOffsets(List<int> offsets, int shift, MulBlankRecord blankRecord, MulRkRecord rkRecord, bool flag)
    {
        // dataLength is increased up front, so end starts at the new length and end - shift is the
        // old end of the data.
        dataLength += shift;
        int end = dataLength;
        for (int index = offsets.Count - 1; index >= 0; index--)
        {
            int recordOffset = offsets[index];
            int recordSize;
            IIndexedRecord record = ReadIndexedRecord(recordOffset, blankRecord, rkRecord, out recordSize);
            int tailStart = recordOffset + recordSize;
            int tailEnd = end - shift;
            int tailLength = tailEnd - tailStart;
            if (tailLength > 0)
            {
                dataProvider.MoveMemory(tailStart + shift, tailStart, tailLength);
            }
            int expandedSize = (record.LastIndex() - record.FirstIndex() + 1) * record.GetItemSize(GetVersion());
            BiffRecordRaw[] records = record.ToRecords(flag);
            WriteRawRecords(recordOffset, records);
            end = tailStart + shift;
            shift -= expandedSize - recordSize;
        }
    }

    /// <summary>
    /// Parses a MulRK or MulBlank record into the passed-in object, so the returned reference is
    /// overwritten by the next call. Returns null for any other type. recordSize is always set,
    /// header included, so callers can step past any record.
    /// </summary>
    private IIndexedRecord ReadIndexedRecord(int offset, MulBlankRecord blankRecord, MulRkRecord rkRecord, out int recordSize)
    {
        IIndexedRecord result = null;
        TBIFFRecord typeCode = (TBIFFRecord)dataProvider.ReadInt16(offset);
        int length = dataProvider.ReadInt16(offset + 2);
        recordSize = length + 4;
        if (typeCode == TBIFFRecord.MulRK)
        {
            rkRecord.Length = length;
            rkRecord.ParseStructure(dataProvider, offset + 4, 0, GetVersion());
            result = rkRecord;
        }
        else if (typeCode == TBIFFRecord.MulBlank)
        {
            blankRecord.Length = length;
            blankRecord.ParseStructure(dataProvider, offset + 4, 0, GetVersion());
            result = blankRecord;
        }
        return result;
    }

    private void WriteStructure(int offset, IIndexedRecord record, bool flag)
    {
        BiffRecordRaw[] records = record.ToRecords(flag);
        WriteRawRecords(offset, records);
    }

    /// <summary>
    /// Reads the field at the start of a record's data as 2 unsigned bytes in the 97-2003 format
    /// and as 4 bytes in the 2007, 2010 and 2013 formats. Any other version throws
    /// NotSupportedException.
    /// </summary>
    public int ReadVersionedValue(int offset)
    {
        switch (GetVersion())
        {
            case MellaRio.ExcelVersion.Version97to2003:
                return dataProvider.ReadUInt16(offset + 4);
            case MellaRio.ExcelVersion.Version2007:
            case MellaRio.ExcelVersion.Version2010:
            case MellaRio.ExcelVersion.Version2013:
                return dataProvider.ReadInt32(offset + 4);
            default:
                throw new NotSupportedException();
        }
    }
}
