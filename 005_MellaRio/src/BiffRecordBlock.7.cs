internal partial class BiffRecordBlock : System.IDisposable, MellaRio.Core.Parser.Biff_Records.IRecordStorage, CellRecordHandle
{
    /// <summary>
    /// Returns the record that holds cell column + 1, reading from the current record at offset.
    /// With useLastColumn, the last column is read from the record's final two bytes, and if that
    /// column already reaches column + 1 the same record is returned unchanged. Otherwise offset is
    /// moved past the record (4-byte header plus the length at offset + 2) and the next record is
    /// read only if its column field equals column + 1. Offset stays advanced even when null is
    /// returned.
    /// </summary>
    private BiffRecord2 SeekRecord(int column, BiffRecord2 record, ref int offset, bool useLastColumn)
    {
        int lastColumn = column;
        BiffRecord2 result = null;

        if (useLastColumn)
        {
            lastColumn = GetRecordLastRow(offset);
        }

        if (lastColumn >= column + 1)
        {
            return record;
        }

        if (record != null)
        {
            offset = offset + (4 + dataProvider.ReadInt16(offset + 2));
        }

        if (offset < dataLength)
        {
            int nextColumn = ReadRecordField(offset);
            if (nextColumn == column + 1)
            {
                result = (BiffRecord2)ReadRecord(offset);
            }
        }

        return result;
    }

    /// <summary>
    /// Reads the record's data length, then the Int16 in its last two data bytes; for length 10
    /// that is offset + 12.
    /// </summary>
    private int GetRecordLastRow(int offset)
    {
        int length = dataProvider.ReadInt16(offset + 2);
        return dataProvider.ReadInt16(offset + 4 + length - 2);
    }

    /// <summary>
    /// Replaces whatever occupies this cell with the new record, or only removes it when record is
    /// null. The RK/Blank flag is set only once, when the new record is one of those codes and the
    /// flag is still clear.
    /// </summary>
    private void ParseRecordBlock(int column, BiffRecord2 record, int index)
    {
        if (record != null && !HasRKBlank3())
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = record.TypeCode;
            if (code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK || code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Blank)
            {
                HasRKBlank2(true);
            }
        }

        bool found;
        int position = SeekRecord(column, out found);
        int size = 0;

        // With no existing cell, size stays 0 so nothing is removed, and the cached offset and
        // column index are reset to -1 because the insert shifts the bytes after position.
        if (!found)
        {
            savedOffset = -1;
            CurrentColumnIndex = -1;
        }
        else
        {
            // The old span starts as the cell record alone and is widened below to take in the
            // records that follow it.
            size = dataProvider.ReadInt16(position + 2) + 4;
            int next = position + size;

            if (next < dataLength)
            {
                MellaRio.Core.Parser.Biff_Records.TBIFFRecord nextCode = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(next);

                // An Array record that follows is taken into the span. If the span then reaches
                // dataLength, nextCode stays Array, so no String is added.
                if (nextCode == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array)
                {
                    int arraySize = dataProvider.ReadInt16(next + 2) + 4;
                    next += arraySize;
                    size += arraySize;

                    if (next < dataLength)
                    {
                        nextCode = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(next);
                    }
                }

                // A trailing String record is removed as well, unless the new record is a Formula,
                // which keeps it. Example: a 30-byte old record followed by a String of length 8
                // gives size 42 when a number replaces it.
                if (nextCode == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.String
                    && (record == null || record.TypeCode != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula))
                {
                    int stringLength = dataProvider.ReadInt16(next + 2);
                    size += stringLength + 4;
                }
            }
        }

        MellaRio.Core.Parser.Biff_Records.BiffRecordRaw rawRecord = (MellaRio.Core.Parser.Biff_Records.BiffRecordRaw)record;
        // The replacement takes its store size for the current version plus the 4-byte header, or
        // 0 when the cell is only being cleared.
        int storeSize = rawRecord != null ? rawRecord.GetStoreSize(Version2()) + 4 : 0;

        InsertRecordData(position, size, storeSize, rawRecord, index);
        MergeRange(column, record);
    }

    /// <summary>
    /// Walks every record from offset 0 and sends RK, Blank and all other codes to the matching
    /// callback with the shared state. Each callback must return the offset after whatever it
    /// consumed, because that value is the loop cursor. A callback that returns its own start would
    /// loop forever.
    /// </summary>
    private int ScanRecords(BiffRecordBlock.KeySelector onRk, BiffRecordBlock.KeySelector onBlank, BiffRecordBlock.KeySelector onOther, object state)
    {
        int position = 0;

        while (position < dataLength)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(position);

            switch (code)
            {
                case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK:
                    position = onRk.Invoke(state);
                    break;
                case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Blank:
                    position = onBlank.Invoke(state);
                    break;
                default:
                    position = onOther.Invoke(state);
                    break;
            }
        }

        return position;
    }

    /// <summary>
    /// CellPosition is used here with Row as the read offset and Column as a running byte total.
    /// Any other record keeps its full size, so both values grow by header plus data.
    /// </summary>
    private int AdvanceRecordCursor(object state)
    {
        BiffRecordBlock.CellPosition cursor = (BiffRecordBlock.CellPosition)state;
        int offset = cursor.Row;
        int length = dataProvider.ReadInt16(offset + 2);
        int size = length + 4;
        cursor.Column += size;
        offset += size;
        cursor.Row = offset;
        return offset;
    }

    /// <summary>
    /// Counts the run of RK records whose column fields rise by one, and stops at the first other
    /// code or column gap. The loop compares columns only, not rows. One record keeps its own size;
    /// a longer run is counted at the size of the packed record SkipRecordRange writes. Example:
    /// three RK records in columns 2 to 4 add 6 * 3 + 6 + 4 = 28 bytes.
    /// </summary>
    private int MeasureRkRun(object state)
    {
        BiffRecordBlock.CellPosition cursor = (BiffRecordBlock.CellPosition)state;
        int offset = cursor.Row;
        int firstColumn = ReadRecordField(offset);
        int lastColumn = firstColumn;
        int recordSize = 4 + dataProvider.ReadInt16(offset + 2);
        offset += recordSize;
        int total = cursor.Column;

        while (offset < dataLength)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
            if (code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK)
            {
                break;
            }

            int column = ReadRecordField(offset);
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
            total += recordSize;
        }
        else
        {
            total += 6 * count + 6 + 4;
        }

        cursor.Column = total;
        cursor.Row = offset;
        return offset;
    }

    /// <summary>
    /// Same measurement as MeasureRkRun, but for Blank runs and at 2 bytes per cell. Example: four
    /// consecutive blanks add 2 * 4 + 10 = 18 bytes.
    /// </summary>
    private int MeasureBlankRun(object state)
    {
        BiffRecordBlock.CellPosition cursor = (BiffRecordBlock.CellPosition)state;
        int offset = cursor.Row;
        int firstColumn = ReadRecordField(offset);
        int lastColumn = firstColumn;
        int recordSize = 4 + dataProvider.ReadInt16(offset + 2);
        offset += recordSize;
        int total = cursor.Column;

        while (offset < dataLength)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
            if (code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Blank)
            {
                break;
            }

            int column = ReadRecordField(offset);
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
            total += recordSize;
        }
        else
        {
            total += 2 * count + 6 + 4;
        }

        cursor.Column = total;
        cursor.Row = offset;
        return offset;
    }

    /// <summary>
    /// Start is the read offset and End the write offset in the same buffer. The record is moved
    /// from Start to End and both advance by its size, so End trails Start whenever earlier runs
    /// were packed.
    /// </summary>
    private int CopyRecordToBuffer(object state)
    {
        BiffRecordBlock.CellBounds bounds = (BiffRecordBlock.CellBounds)state;
        int offset = bounds.Start;
        int length = dataProvider.ReadInt16(offset + 2);
        int size = length + 4;
        dataProvider.MoveMemory(bounds.End, offset, size);
        bounds.End += size;
        offset += size;
        bounds.Start = offset;
        return offset;
    }

    /// <summary>
    /// Packs a run of consecutive-column RK records into one record at bounds.End. A single record
    /// is copied as it is. The returned offset is the end of the run, which matches the Start that
    /// WriteMulRkRecord sets because both step 14 bytes per record.
    /// </summary>
    private int SkipRecordRange(object state)
    {
        BiffRecordBlock.CellBounds bounds = (BiffRecordBlock.CellBounds)state;
        int offset = bounds.Start;
        int firstColumn = ReadRecordField(offset);
        int lastColumn = firstColumn;
        int recordSize = 4 + dataProvider.ReadInt16(offset + 2);
        offset += recordSize;

        while (offset < dataLength)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
            if (code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK)
            {
                break;
            }

            int column = ReadRecordField(offset);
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
            offset = CopyRecordToBuffer(state);
        }
        else
        {
            WriteMulRkRecord(bounds, count);
            HasMultiRKBlank3(true);
        }

        return offset;
    }

    /// <summary>
    /// Blank-run counterpart of SkipRecordRange. The packed record is built as an object by
    /// CreateMulBlankRecord, and its code and length header are written here before
    /// InfillInternalData writes the body after them.
    /// </summary>
    private int WriteRecordBlock(object state)
    {
        BiffRecordBlock.CellBounds bounds = (BiffRecordBlock.CellBounds)state;
        int offset = bounds.Start;
        int target = bounds.End;
        int firstColumn = ReadRecordField(offset);
        int lastColumn = firstColumn;
        int recordSize = 4 + dataProvider.ReadInt16(offset + 2);
        offset += recordSize;

        while (offset < dataLength)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
            if (code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Blank)
            {
                break;
            }

            int column = ReadRecordField(offset);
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
            offset = CopyRecordToBuffer(state);
            return offset;
        }

        // Body length is 2 bytes per cell plus 6. Example: three blanks give 12, so End advances
        // 16 bytes while Start skips the 30 bytes of the three source records.
        int length = 2 * count + 6;
        MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record = CreateMulBlankRecord(bounds.Start, count);
        dataProvider.WriteInt16(target, (short)record.RecordCode);
        target += 2;
        dataProvider.WriteInt16(target, (short)length);
        target += 2;
        record.InfillInternalData(dataProvider, target, Version2());
        target += length;
        length += 4;
        bounds.End += length;
        bounds.Start = offset;
        HasMultiRKBlank3(true);
        return offset;
    }

    /// <summary>
    /// Writes the packed RK record byte by byte and throws for any version other than
    /// Version97to2003. Source records are read at a fixed 14-byte stride, and the method always
    /// returns null.
    /// </summary>
    private MulRkRecord WriteMulRkRecord(BiffRecordBlock.CellBounds bounds, int count)
    {
        if (Version2() != MellaRio.ExcelVersion.Version97to2003)
        {
            throw new System.NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }

        int source = bounds.Start;
        int target = bounds.End;

        // The cached offset and column index are reset when packing starts before the cached
        // offset, since the bytes after this point move.
        if (source < savedOffset)
        {
            savedOffset = -1;
            CurrentColumnIndex = -1;
        }

        dataProvider.WriteInt16(target, 189);
        source += 2;
        target += 2;
        // Example: count 3 gives a data length of 24, so 28 bytes are written in place of the 42
        // read.
        int length = 6 + 6 * count;
        dataProvider.WriteInt16(target, (short)length);
        source += 2;
        target += 2;
        byte[] buffer = new byte[6];
        // Only the first 4 data bytes of the first record are copied into the header. The Int16 at
        // their offset 2 is taken as the first column.
        dataProvider.ReadArray(source, buffer, 4);
        short firstColumn = dataProvider.ReadInt16(source + 2);
        short lastColumn = (short)(firstColumn + count - 1);
        dataProvider.WriteBytes(target, buffer, 0, 4);
        target += 4;
        // Each cell's 6 bytes start after the source record's 4-byte header and 4 more bytes.
        // Those are copied from every record in the run.
        source = bounds.Start + 4 + 4;

        for (int i = 0; i < count; i++)
        {
            dataProvider.ReadArray(source, buffer);
            dataProvider.WriteBytes(target, buffer, 0, 6);
            source += 14;
            target += 6;
        }

        // The last column, first + count - 1, closes the record. Start is put back to the
        // beginning of the first unread record.
        dataProvider.WriteInt16(target, lastColumn);
        target += 2;
        bounds.End = target;
        bounds.Start = source - 4 - 4;
        return null;
    }

    /// <summary>
    /// Builds a MulRkRecord object from count RK records of 14 bytes each that start at offset, and
    /// resets the cached offset first under the same rule as WriteMulRkRecord. The three setters
    /// receive the ReadVersionedIndex value, the column field, and that column plus count - 1.
    /// </summary>
    private MulRkRecord CreateMulRkRecord(int offset, int count)
    {
        if (offset < savedOffset)
        {
            savedOffset = -1;
            CurrentColumnIndex = -1;
        }

        MulRkRecord record = (MulRkRecord)RecordFactory.ngw(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK);
        record.__n4e07408562bedb8b60ce05c1(ReadVersionedIndex(offset));
        record.__n5feceb66ffc86f38d952786c(ReadRecordField(offset));
        record.__n6b86b273ff34fce19d6b804e(record.__n5feceb66ffc86f38d952786c() + count - 1);
        System.Collections.Generic.List<MulRkRecord.CellBlock> blocks = new System.Collections.Generic.List<MulRkRecord.CellBlock>(count);

        for (int i = 0; i < count; i++)
        {
            ushort xfIndex = ReadFlagsField(offset, false);
            // Each cell takes its flags field and the Int32 at byte 10 of its source record.
            int rkValue = dataProvider.ReadInt32(offset + 10);
            MulRkRecord.CellBlock block = new MulRkRecord.CellBlock(xfIndex, rkValue);
            blocks.Add(block);
            offset += 14;
        }

        record.ynt(blocks);
        return record;
    }

    /// <summary>
    /// Same as CreateMulRkRecord but for Blank records. Their stride is 10 bytes and each cell
    /// keeps only its flags field.
    /// </summary>
    private MulBlankRecord CreateMulBlankRecord(int offset, int count)
    {
        if (offset < savedOffset)
        {
            savedOffset = -1;
            CurrentColumnIndex = -1;
        }

        MulBlankRecord record = (MulBlankRecord)RecordFactory.ngw(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulBlank);
        record.__n4e07408562bedb8b60ce05c1(ReadVersionedIndex(offset));
        record.__n5feceb66ffc86f38d952786c(ReadRecordField(offset));
        record.__n6b86b273ff34fce19d6b804e(record.__n5feceb66ffc86f38d952786c() + count - 1);
        System.Collections.Generic.List<ushort> xfIndexes = new System.Collections.Generic.List<ushort>(count);

        for (int i = 0; i < count; i++)
        {
            ushort xfIndex = ReadFlagsField(offset, false);
            xfIndexes.Add(xfIndex);
            offset += 10;
        }

        record.yof(xfIndexes);
        return record;
    }

    /// <summary>
    /// Finds every MulRK and MulBlank record and adds up the extra bytes needed to expand each one.
    /// The two record objects are reused for parsing, so each parse overwrites the last. The added
    /// amount is (last - first + 1) cells times the per-cell size for the version, minus the
    /// current record size. Example: 3 cells at 10 bytes each from a 16-byte record add 14.
    /// </summary>
    private System.Collections.Generic.List<int> ComputeRecordOffsets(MulBlankRecord blankRecord, MulRkRecord rkRecord, out int growth)
    {
        growth = 0;
        int offset = 0;
        System.Collections.Generic.List<int> offsets = new System.Collections.Generic.List<int>();

        while (offset < dataLength)
        {
            int recordSize;
            BiffRecord4 record = ReadRecordBody(offset, blankRecord, rkRecord, out recordSize);

            if (record != null)
            {
                growth = growth + ((record.__n6b86b273ff34fce19d6b804e() - record.__n5feceb66ffc86f38d952786c() + 1) * record.__n5feceb66ffc86f38d952786c(Version2()) - recordSize);
                offsets.Add(offset);
            }

            offset += recordSize;
        }

        return offsets;
    }

    /// <summary>
    /// Expands the listed records in place after dataLength has grown by the total. The walk goes
    /// from the last offset backward, so each record is rewritten at its original offset while
    /// nothing before it has moved yet. The tail after each record is moved up by the growth still
    /// owed by it and every earlier record. Example: two records growing 14 each: the tail after
    /// the second moves 28 bytes. The first pass then moves the span that holds the expanded second
    /// record by 14.
    /// </summary>
    private void ShiftRecordData(System.Collections.Generic.List<int> offsets, int growth, MulBlankRecord blankRecord, MulRkRecord rkRecord, bool flag)
    {
        dataLength += growth;
        int end = dataLength;

        for (int i = offsets.Count - 1; i >= 0; i--)
        {
            int offset = offsets[i];
            int recordSize;
            BiffRecord4 record = ReadRecordBody(offset, blankRecord, rkRecord, out recordSize);
            int tailStart = offset + recordSize;
            int oldEnd = end - growth;
            int tailLength = oldEnd - tailStart;

            if (tailLength > 0)
            {
                dataProvider.MoveMemory(tailStart + growth, tailStart, tailLength);
            }

            int expandedSize = (record.__n6b86b273ff34fce19d6b804e() - record.__n5feceb66ffc86f38d952786c() + 1) * record.__n5feceb66ffc86f38d952786c(Version2());
            MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] records = record.__n5feceb66ffc86f38d952786c(flag);
            WriteRecords(offset, records);
            end = tailStart + growth;
            // Removes this record's own expansion, so the next earlier record shifts its tail by
            // less.
            growth -= expandedSize - recordSize;
        }
    }

    /// <summary>
    /// RecordSize is always set from the header. A parsed object is returned only for MulRK or
    /// MulBlank, and it is one of the two shared instances passed in; any other code returns null.
    /// </summary>
    private BiffRecord4 ReadRecordBody(int offset, MulBlankRecord blankRecord, MulRkRecord rkRecord, out int recordSize)
    {
        BiffRecord4 result = null;
        MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
        int length = dataProvider.ReadInt16(offset + 2);
        recordSize = length + 4;

        if (code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK)
        {
            rkRecord.Length = length;
            rkRecord.ParseStructure(dataProvider, offset + 4, 0, Version2());
            result = rkRecord;
        }
        else if (code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulBlank)
        {
            blankRecord.Length = length;
            blankRecord.ParseStructure(dataProvider, offset + 4, 0, Version2());
            result = blankRecord;
        }

        return result;
    }

    /// <summary>
    /// Converts the record into raw records using the flag overload and writes them starting at
    /// offset.
    /// </summary>
    private void WriteRawRecord(int offset, BiffRecord4 record, bool flag)
    {
        MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] records = record.__n5feceb66ffc86f38d952786c(flag);
        WriteRecords(offset, records);
    }
}
