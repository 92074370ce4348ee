internal partial class CellRecordStorage : System.IDisposable, MellaRio.Core.Parser.Biff_Records.IRecordStorage, IBlockWriter
{
    /// <summary>
    /// Walks every record from offset 0 up to hod. Each record is a 2-byte code, a 2-byte body
    /// length and then the body, so the next record starts at offset + length + 4. For example, a
    /// record at 0 with length 10 is followed by one at 14. The visitor receives the record's
    /// header offset, not its body offset, and gets the caller's state object on every call.
    /// </summary>
    public void ForEachRecord(RecordVisitor visitor, object state)
    {
        int offset = 0;
        while (offset < hod)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)hoe.ReadInt16(offset);
            int length = hoe.ReadInt16(offset + 2);
            visitor(code, offset, state);
            offset += length + 4;
        }
    }

    /// <summary>
    /// Serves as a RecordVisitor for ProcessBoolFlags. Only Formula and Array records are touched,
    /// and the rest return at once. The record is parsed at its header offset with the storage's
    /// current version, and its tokens get the flags. The state must be a bool[], or the cast
    /// throws InvalidCastException.
    /// </summary>
    public void ApplyBoolFlags(MellaRio.Core.Parser.Biff_Records.TBIFFRecord code, int offset, object state)
    {
        if (code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula && code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array)
        {
            return;
        }
        FormulaBaseRecord record = RecordFactory.ParseRecordStructure(hoe, offset, GetVersion()) as FormulaBaseRecord;
        MellaRio.Core.Spreadsheet.FormulaUtil.ApplyFlags(record.GetTokens(), (bool[])state);
    }

    /// <summary>
    /// Does the same as ApplyBoolFlags but for int flags: the state must be an int[], and records
    /// other than Formula and Array are skipped.
    /// </summary>
    public void ApplyIntFlags(MellaRio.Core.Parser.Biff_Records.TBIFFRecord code, int offset, object state)
    {
        if (code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula && code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array)
        {
            return;
        }
        FormulaBaseRecord record = RecordFactory.ParseRecordStructure(hoe, offset, GetVersion()) as FormulaBaseRecord;
        MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens = record.GetTokens();
        MellaRio.Core.Spreadsheet.FormulaUtil.ApplyFlags(tokens, (int[])state);
    }

    /// <summary>
    /// Creates hoe from the handle only when none exists yet. A later call, even with a different
    /// handle, leaves the current provider in place.
    /// </summary>
    internal void AttachBuffer(System.IntPtr handle)
    {
        if (hoe == null)
        {
            hoe = DataProviderFactory.Create(handle);
        }
    }

    /// <summary>
    /// Hands the flags array through ForEachRecord as visitor state, so every Formula and Array
    /// record in storage has these flags applied to its tokens.
    /// </summary>
    public void ProcessBoolFlags(bool[] flags)
    {
        ForEachRecord(new RecordVisitor(ApplyBoolFlags), flags);
    }

    public void ProcessIntFlags(int[] flags)
    {
        ForEachRecord(new RecordVisitor(ApplyIntFlags), flags);
    }

    /// <summary>
    /// Searches forward from the record with index startIndex for the first record of recordType,
    /// stopping past maxIndex. maxIndex + 1 is the not-found result when an index is out of range
    /// or the data ends. For example, with startIndex 3 and maxIndex 7, a match at index 5 returns
    /// 5. If no match appears before index 8, the result exceeds maxIndex.
    /// </summary>
    public int SkipRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord recordType, int startIndex, int maxIndex)
    {
        if (startIndex > hoc || maxIndex > hoc)
        {
            return maxIndex + 1;
        }
        bool found;
        // When found is false, the index is taken from the record that FindRecordOffset lands on
        // instead of startIndex.
        int offset = FindRecordOffset(startIndex, out found);
        int index;
        if (found)
        {
            index = startIndex;
        }
        else if (offset < hod)
        {
            index = ReadVersionedIndex(offset);
        }
        else
        {
            return maxIndex + 1;
        }
        // A found offset that already sits at the end of data pushes the index past maxIndex, so
        // the loop below does not run.
        if (offset >= hod)
        {
            index = maxIndex + 1;
        }
        MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)hoe.ReadInt16(offset);
        while (index <= maxIndex && code != recordType)
        {
            offset = SkipRecord2(offset);
            if (offset >= hod)
            {
                index = maxIndex + 1;
                break;
            }
            code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)hoe.ReadInt16(offset);
            // String and Array records keep the index of the record before them, so the index is
            // read only from other records.
            if (code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.String && code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array)
            {
                index = ReadVersionedIndex(offset);
            }
        }
        // The hit is remembered in hog and hoh only when it lies within range and inside the data.
        // ConvertToVersion2007 resets this pair.
        if (index <= maxIndex && offset < hod)
        {
            hog = index;
            hoh = offset;
        }
        return index;
    }

    /// <summary>
    /// Returns a record index, not an offset. It is the index read at the position FindRecordOffset
    /// gives for index, or maxIndex + 1 when that position is at or past GetDataSize(). The found
    /// flag is not used.
    /// </summary>
    public int FindNextOffset(int index, int maxIndex)
    {
        bool found;
        int offset = FindRecordOffset(index, out found);
        if (offset < GetDataSize())
        {
            return ReadVersionedIndex(offset);
        }
        return maxIndex + 1;
    }

    /// <summary>
    /// Walks all records and, for each Formula or Array record, nulls the table entries its
    /// cell-reference tokens point to. A null table throws ArgumentNullException before any record
    /// is read.
    /// </summary>
    internal void ResetRecordTable(System.Collections.Generic.Dictionary<int, object> table)
    {
        if (table == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 7));
        }
        int offset = 0;
        while (offset < hod)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)hoe.ReadInt16(offset);
            if (code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula || code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array)
            {
                FormulaBaseRecord record = (FormulaBaseRecord)RecordFactory.ParseRecordStructure(hoe, offset, GetVersion());
                MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens = record.GetTokens();
                ClearReferencedEntries(table, tokens);
            }
            offset = SkipRecord2(offset);
        }
    }

    /// <summary>
    /// Dictionary indexer assignment adds missing keys, so every referenced key ends up present
    /// with a null value. GetIndex is one-based: a token with index 4 clears key 3. Null tokens
    /// change nothing.
    /// </summary>
    private void ClearReferencedEntries(System.Collections.Generic.Dictionary<int, object> table, MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens)
    {
        if (table == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
        }
        if (tokens == null)
        {
            return;
        }
        for (int i = tokens.Length - 1; i >= 0; i--)
        {
            MellaRio.Core.Parser.Biff_Records.Formula.Ptg ptg = tokens[i];
            CellRefPtg cellRef = ptg as CellRefPtg;
            if (cellRef != null)
            {
                table[cellRef.GetIndex() - 1] = null;
            }
        }
    }

    /// <summary>
    /// Writes the records one after another, each as a code, a store size for the current version,
    /// and a body filled by the record itself. For example, bodies of 6 and 10 bytes written from
    /// offset 100 put headers at 100 and 110, and the second body ends at 124. No capacity is
    /// ensured here.
    /// </summary>
    private void WriteRecordsAt(int offset, MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] records)
    {
        int count = records.Length;
        for (int i = 0; i < count; i++)
        {
            MellaRio.Core.Parser.Biff_Records.BiffRecordRaw biffRecordRaw = records[i];
            hoe.WriteInt16(offset, (short)biffRecordRaw.RecordCode);
            offset += 2;
            int storeSize = biffRecordRaw.GetStoreSize(GetVersion());
            hoe.WriteInt16(offset, (short)storeSize);
            offset += 2;
            biffRecordRaw.InfillInternalData(hoe, offset, GetVersion());
            offset += storeSize;
        }
    }

    /// <summary>
    /// Rewrites the records in place inside hoe from the layout with 32-bit row and column fields
    /// to the one with 16-bit fields. Reads and writes share one buffer, so the write position
    /// trails the read position. Format code 4 or empty data returns at once.
    /// </summary>
    private void ConvertToBiff8()
    {
        if (GetFormatCode() == 4 | hod == 0)
        {
            return;
        }
        int readOffset = 0;
        int writeOffset = 0;
        int maxRow = 65535;
        int maxColumn = 255;
        // When hob exceeds 255, the storage is emptied rather than converted, because hob, hoc and
        // hod all become 0.
        if (hob > maxColumn)
        {
            hob = 0;
            hoc = 0;
            hod = writeOffset;
            return;
        }
        while (readOffset < hod)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord tBIFFRecord = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)hoe.ReadInt16(readOffset);
            readOffset += 2;
            int length = hoe.ReadInt16(readOffset);
            readOffset += 2;
            if (tBIFFRecord == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array || tBIFFRecord == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.String)
            {
                if (tBIFFRecord != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array)
                {
                    hoe.CopyTo(readOffset - 4, hoe, writeOffset, length + 4);
                    writeOffset += length + 4;
                }
                else
                {
                    // Array records are parsed as Version2007 and written back at their
                    // Version97to2003 size.
                    MellaRio.Core.Parser.Biff_Records.BiffRecordRaw biffRecordRaw = RecordFactory.ParseRecordStructure(hoe, readOffset - 4, MellaRio.ExcelVersion.Version2007);
                    int storeSize2 = biffRecordRaw.GetStoreSize(MellaRio.ExcelVersion.Version97to2003);
                    hoe.WriteInt16(writeOffset, (short)tBIFFRecord);
                    writeOffset += 2;
                    hoe.WriteInt16(writeOffset, (short)storeSize2);
                    writeOffset += 2;
                    biffRecordRaw.InfillInternalData(hoe, writeOffset, MellaRio.ExcelVersion.Version97to2003);
                    writeOffset += storeSize2;
                }
            }
            else
            {
                int row = hoe.ReadInt32(readOffset);
                int column = hoe.ReadInt32(readOffset + 4);
                // The first cell beyond row 65535 or column 255 ends the loop. Because hod then
                // becomes writeOffset, that record and all records after it are dropped.
                if (column > maxColumn || row > maxRow)
                {
                    break;
                }
                // hoc follows the column of the last cell that was copied.
                hoc = column;
                hoe.WriteInt16(writeOffset, (short)tBIFFRecord);
                writeOffset += 2;
                if (tBIFFRecord == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula)
                {
                    FormulaRecord formulaRecord = (FormulaRecord)RecordFactory.ParseRecordStructure(hoe, readOffset - 4, MellaRio.ExcelVersion.Version2007);
                    int storeSize = formulaRecord.GetStoreSize(MellaRio.ExcelVersion.Version97to2003);
                    hoe.WriteInt16(writeOffset, (short)storeSize);
                    writeOffset += 2;
                    FormulaRecord.ConvertExpression(formulaRecord.GetExpression(), true);
                    formulaRecord.InfillInternalData(hoe, writeOffset, MellaRio.ExcelVersion.Version97to2003);
                    writeOffset += storeSize;
                }
                else
                {
                    // The body shrinks by 4 bytes because row and column drop from 4 bytes each to
                    // 2. For example, length 14 holds 8 bytes of row and column plus 6 others. The
                    // new length is 10: 2 + 2 + 6.
                    int dataLength = length - 4;
                    hoe.WriteInt16(writeOffset, (short)dataLength);
                    writeOffset += 2;
                    hoe.WriteUInt16(writeOffset, (ushort)row);
                    writeOffset += 2;
                    hoe.WriteInt16(writeOffset, (short)column);
                    writeOffset += 2;
                    // The copy writes dataLength bytes, but the offset moves only past the
                    // dataLength - 4 bytes that remain after row and column. The 4 extra bytes get
                    // overwritten by the next record.
                    hoe.CopyTo(readOffset + 8, hoe, writeOffset, dataLength);
                    writeOffset += dataLength - 4;
                }
            }
            readOffset += length;
        }
        hod = writeOffset;
    }

    /// <summary>
    /// Converts to the wide layout in a separate provider created from GetHeapHandle(). A first
    /// pass measures the exact output size and parses the formulas. The second pass writes the
    /// records, then checks the size, swaps the buffers and disposes the old one. Format code 8 or
    /// empty data returns at once.
    /// </summary>
    private void ConvertToVersion2007(int blockSize)
    {
        if (GetFormatCode() == 8 || hod == 0)
        {
            return;
        }
        int readOffset = 0;
        int writeOffset = 0;
        MellaRio.Core.Parser.Biff_Records.DataProvider dataProvider = DataProviderFactory.Create(GetHeapHandle());
        System.Collections.Generic.List<FormulaRecord> list = new System.Collections.Generic.List<FormulaRecord>();
        int requiredSize = MeasureVersion2007Size(list);
        // Rounds capacity up to a multiple of blockSize, always adding one more block. With a
        // block size of 256, required sizes of 1000 and 1024 give 1024 and 1280. A blockSize of 0
        // throws DivideByZeroException.
        dataProvider.EnsureCapacity((requiredSize / blockSize + 1) * blockSize);
        int formulaIndex = 0;
        while (readOffset < hod)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord tBIFFRecord = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)hoe.ReadInt16(readOffset);
            readOffset += 2;
            int length = hoe.ReadInt16(readOffset);
            readOffset += 2;
            if (tBIFFRecord == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array || tBIFFRecord == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.String)
            {
                if (tBIFFRecord != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array)
                {
                    int recordSize = length + 4;
                    hoe.CopyTo(readOffset - 4, dataProvider, writeOffset, recordSize);
                    writeOffset += recordSize;
                }
                else
                {
                    MellaRio.Core.Parser.Biff_Records.BiffRecordRaw biffRecordRaw = RecordFactory.ParseRecordStructure(hoe, readOffset - 4, MellaRio.ExcelVersion.Version97to2003);
                    int storeSize = biffRecordRaw.GetStoreSize(MellaRio.ExcelVersion.Version2007);
                    dataProvider.WriteInt16(writeOffset, (short)tBIFFRecord);
                    writeOffset += 2;
                    dataProvider.WriteInt16(writeOffset, (short)storeSize);
                    writeOffset += 2;
                    biffRecordRaw.InfillInternalData(dataProvider, writeOffset, MellaRio.ExcelVersion.Version2007);
                    writeOffset += storeSize;
                }
            }
            else
            {
                // In the narrow layout, row and column are the first two unsigned 16-bit fields of
                // the body.
                int row = hoe.ReadUInt16(readOffset);
                int column = hoe.ReadUInt16(readOffset + 2);
                dataProvider.WriteInt16(writeOffset, (short)tBIFFRecord);
                writeOffset += 2;
                if (tBIFFRecord == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula)
                {
                    // Formulas are taken in the order MeasureVersion2007Size stored them. Both
                    // loops must therefore visit the same records in the same order.
                    FormulaRecord formulaRecord = list[formulaIndex];
                    FormulaRecord.ConvertExpression(formulaRecord.GetExpression(), false);
                    formulaIndex++;
                    WriteFormulaRecord(dataProvider, ref writeOffset, formulaRecord);
                }
                else
                {
                    WriteCellRecord(dataProvider, ref writeOffset, readOffset, tBIFFRecord, length, row, column);
                }
            }
            readOffset += length;
        }
        // A written size that differs from the measured one throws InvalidOperationException
        // before any state changes.
        if (requiredSize != writeOffset)
        {
            throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 10));
        }
        hod = writeOffset;
        // Offsets have moved, so the position remembered by SkipRecord is invalidated.
        hog = -1;
        hoh = -1;
        hoe.Dispose();
        hoe = dataProvider;
    }

    /// <summary>
    /// Writes the length field and body of a non-formula cell in the wide layout, after the caller
    /// has written the code. Row and column each grow by 2 bytes, so the size is length + 4. MulRK
    /// and MulBlank also widen their trailing last-column field, adding 2 more. For example, length
    /// 10 gives 14, or 16 for MulBlank.
    /// </summary>
    private void WriteCellRecord(MellaRio.Core.Parser.Biff_Records.DataProvider target, ref int writeOffset, int readOffset, MellaRio.Core.Parser.Biff_Records.TBIFFRecord code, int length, int row, int column)
    {
        bool isMultiple = code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK || code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulBlank;
        int size = length + 4;
        if (isMultiple)
        {
            size += 2;
        }
        target.EnsureCapacity(writeOffset + size + 2);
        target.WriteInt16(writeOffset, (short)size);
        writeOffset += 2;
        target.WriteInt32(writeOffset, row);
        writeOffset += 4;
        target.WriteInt32(writeOffset, column);
        writeOffset += 4;
        // Copies the body after the 16-bit row and column. The offset then advances only past
        // length - 4 bytes, the part of the body that follows them.
        hoe.CopyTo(readOffset + 4, target, writeOffset, length);
        writeOffset += length - 4;
        if (isMultiple)
        {
            // The last 2 source bytes hold the final column. It is rewritten as 32 bits over the
            // copied 16-bit value, adding 2 bytes.
            int lastColumn = hoe.ReadInt16(readOffset + length - 2);
            target.WriteInt32(writeOffset - 2, lastColumn);
            writeOffset += 2;
        }
    }

    /// <summary>
    /// Writes the Version2007 store size, then the formula body, and leaves offset just past the
    /// body.
    /// </summary>
    private void WriteFormulaRecord(MellaRio.Core.Parser.Biff_Records.DataProvider target, ref int offset, FormulaRecord record)
    {
        int storeSize = record.GetStoreSize(MellaRio.ExcelVersion.Version2007);
        target.WriteInt16(offset, (short)storeSize);
        offset += 2;
        target.EnsureCapacity(offset + storeSize);
        record.InfillInternalData(target, offset, MellaRio.ExcelVersion.Version2007);
        offset += storeSize;
    }

    /// <summary>
    /// Computes the exact byte size ConvertToVersion2007 will write and fills formulas with each
    /// parsed Formula record in order. Every record adds its 4-byte header. String keeps its
    /// length. Array and Formula are measured at the Version2007 size. MulRK and MulBlank grow by
    /// 6, and other codes grow by 4. For example, a cell with length 10 needs 18 bytes and a MulRK
    /// needs 20.
    /// </summary>
    private int MeasureVersion2007Size(System.Collections.Generic.List<FormulaRecord> formulas)
    {
        if (formulas == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
        }
        int offset = 0;
        int size = 0;
        while (offset < hod)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord tBIFFRecord = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)hoe.ReadInt16(offset);
            int length = hoe.ReadInt16(offset + 2);
            // Codes ordered after MulBlank in the enum are handled here. Those other than String
            // and Array are counted like ordinary cells.
            if (tBIFFRecord > MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulBlank)
            {
                if (tBIFFRecord == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.String)
                {
                    size += length + 4;
                }
                else if (tBIFFRecord == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array)
                {
                    ArrayFormulaRecord2 arrayRecord = (ArrayFormulaRecord2)RecordFactory.ParseRecordStructure(hoe, offset, GetVersion());
                    size += arrayRecord.GetStoreSize(MellaRio.ExcelVersion.Version2007) + 4;
                }
                else
                {
                    size += length + 4 + 4;
                }
            }
            else if (tBIFFRecord == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula)
            {
                FormulaRecord formulaRecord = (FormulaRecord)RecordFactory.ParseRecordStructure(hoe, offset, GetVersion());
                formulas.Add(formulaRecord);
                size += formulaRecord.GetStoreSize(MellaRio.ExcelVersion.Version2007) + 4;
            }
            else if (tBIFFRecord == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK || tBIFFRecord == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulBlank)
            {
                size += length + 4 + 6;
            }
            else
            {
                size += length + 4 + 4;
            }
            offset += length + 4;
        }
        return size;
    }
}
