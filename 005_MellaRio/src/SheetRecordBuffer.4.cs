internal partial class SheetRecordBuffer : System.IDisposable, MellaRio.Core.Parser.Biff_Records.IRecordStorage, IIndexedRecord
{
    /// <summary>
    /// Walks every record in the buffer and, for each record that is neither Array nor String,
    /// overwrites its narrow word field with value whenever the current field is at least minimum.
    /// Records start at offset 0 and each spans a 4-byte header plus its stated length, so a record
    /// at 0 with length 10 puts the next header at 14. The walk stops once offset reaches neg, the
    /// end of the used data.
    /// </summary>
    public void ComputeRecordsSize(int minimum, int value)
    {
        int offset = 0;
        while (offset < neg)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
            int length = dataProvider.ReadInt16(offset + 2);
            // Array and String records are skipped because their field is not rewritten here.
            if (code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array && code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.String)
            {
                int current = ReadWordField(offset, false);
                if (current >= minimum)
                {
                    WriteWordField(offset, (ushort)value);
                }
            }
            offset += length + 4;
        }
    }

    /// <summary>
    /// Renumbers shared-string references: each LabelSST record whose index is a key in sstMap gets
    /// the mapped index written back in place, and action is then called with that new index.
    /// Indexes missing from the map are left unchanged and do not trigger action. A null map
    /// throws.
    /// </summary>
    public void ForEachRecordMapped(System.Collections.Generic.Dictionary<int, int> sstMap, RecordAction action)
    {
        if (sstMap == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        // An empty map cannot change any record, so the walk is skipped.
        if (sstMap.Count == 0)
        {
            return;
        }
        int offset = 0;
        while (offset < neg)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
            int length = dataProvider.ReadInt16(offset + 2);
            if (code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.LabelSST)
            {
                int index = LabelSstRecord.ReadIndex(dataProvider, offset, Version());
                int mappedIndex;
                if (sstMap.TryGetValue(index, out mappedIndex))
                {
                    index = mappedIndex;
                    LabelSstRecord.WriteIndex(dataProvider, offset, index, Version());
                    action(index);
                }
            }
            offset += length + 4;
        }
    }

    /// <summary>
    /// Appends one record at neg as a 2-byte code, a 2-byte length and the body filled by the
    /// record itself, then advances neg by 4 + length. The caller must pass the length the record
    /// actually fills, because neg moves by length regardless of what InfillInternalData writes.
    /// </summary>
    public void WriteRecord(short code, short length, MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record, int capacity)
    {
        // Capacity for the header and body is ensured before any write, so the writes that follow
        // stay inside the storage.
        EnsureStorageCapacity(neg + 4 + length, capacity);
        dataProvider.WriteInt16(neg, code);
        neg += 2;
        dataProvider.WriteInt16(neg, length);
        neg += 2;
        record.InfillInternalData(dataProvider, neg, Version());
        neg += length;
    }

    [System.CLSCompliant(false)]
    public void WriteRawRecord(short code, short length, byte[] data, int capacity)
    {
        EnsureStorageCapacity(neg + 4 + length, capacity);
        dataProvider.WriteInt16(neg, code);
        neg += 2;
        dataProvider.WriteInt16(neg, length);
        neg += 2;
        dataProvider.WriteBytes(neg, data, 0, length);
        neg += length;
    }

    /// <summary>
    /// Appends count raw bytes at neg with no record header, so the caller is responsible for
    /// keeping the header/length structure intact.
    /// </summary>
    public void WriteBytes(int count, byte[] data, int capacity)
    {
        EnsureStorageCapacity(neg + count, capacity);
        dataProvider.WriteBytes(neg, data, 0, count);
        neg += count;
    }

    /// <summary>
    /// Inserts count bytes at the record boundary that FindRecord resolves for position, shifting
    /// the rest of the buffer up by count.
    /// </summary>
    public void InsertBytes(int position, int count, byte[] data, int capacity)
    {
        EnsureStorageCapacity(neg + count, capacity);
        bool insideRecord;
        int offset = FindRecord(position, out insideRecord);
        // When the position falls inside a record, that record is first compacted through
        // CompactRecords and the insert is retried, so the bytes always go in at a boundary and no
        // record gets split.
        if (insideRecord)
        {
            CompactRecords(offset);
            InsertBytes(position, count, data, capacity);
            return;
        }
        // The tail from offset to neg moves up by count before the new bytes are written into the
        // gap. Doing this in the other order would overwrite the records being moved.
        dataProvider.MoveMemory(offset + count, offset, neg - offset);
        dataProvider.WriteBytes(offset, data, 0, count);
        neg += count;
    }

    [System.CLSCompliant(false)]
    public void WriteRecordArray(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] records, byte[] buffer, bool flag, int capacity)
    {
        int count = records.Length;
        int totalSize = 0;
        for (int i = 0; i < count; i++)
        {
            MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record = records[i];
            totalSize += 4 + record.GetStoreSize(Version());
        }
        EnsureStorageCapacity(neg + totalSize, capacity);
        for (int i = 0; i < count; i++)
        {
            MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record = records[i];
            WriteRecord((short)record.RecordCode, (short)record.GetStoreSize(Version()), record, capacity);
        }
    }

    /// <summary>
    /// Only runs when HasMultiRkBlank is set. It collects block offsets for the MulBlank and MulRK
    /// records, and when CollectBlockOffsets reports extra space it grows the storage and shifts
    /// the records in the block.
    /// </summary>
    public void FlushCellBlock(bool flag, int capacity)
    {
        if (!HasMultiRkBlank)
        {
            return;
        }
        MulBlankRecord mulBlank = (MulBlankRecord)RecordFactory2.ngu(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulBlank);
        MulRkBlock mulRk = (MulRkBlock)RecordFactory2.ngu(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK);
        int extraSize;
        System.Collections.Generic.List<int> offsets = CollectBlockOffsets(mulBlank, mulRk, out extraSize);
        // Zero extra size returns early and leaves every flag unchanged.
        if (extraSize == 0)
        {
            return;
        }
        EnsureStorageCapacity(neg + extraSize, capacity);
        ShiftRecordsInBlock(offsets, extraSize, mulBlank, mulRk, flag);
        // Clears the pending multi-record state and sets HasRkBlank, which WriteRecordsWithState
        // requires before it does any work. PendingRow and cachedOffset go back to -1 because
        // record positions have changed.
        HasMultiRkBlank = false;
        HasRkBlank = true;
        PendingRow = -1;
        cachedOffset = -1;
    }

    /// <summary>
    /// Rebuilds the buffer in place through ReadWithCallbacks using three copy callbacks and a
    /// cursor that starts at length 0. The cursor's final length then becomes neg. It does nothing
    /// on an empty buffer or when HasRkBlank is not set.
    /// </summary>
    public void WriteRecordsWithState()
    {
        if (neg <= 0)
        {
            return;
        }
        if (!HasRkBlank)
        {
            return;
        }
        SheetRecordBuffer.CopyCursor cursor = new SheetRecordBuffer.CopyCursor();
        cursor.Length = 0;
        SheetRecordBuffer.KeyComparer copyRange = new SheetRecordBuffer.KeyComparer(CopyRecordRange);
        SheetRecordBuffer.KeyComparer writeFromBuffer = new SheetRecordBuffer.KeyComparer(WriteRecordFromBuffer);
        SheetRecordBuffer.KeyComparer copyToBuffer = new SheetRecordBuffer.KeyComparer(CopyRecordToBuffer);
        ReadWithCallbacks(copyRange, writeFromBuffer, copyToBuffer, cursor);
        neg = cursor.Length;
        HasRkBlank = false;
    }

    /// <summary>
    /// Scans all records in one pass. It calls sst.AddIncrease for each LabelSST record, records
    /// shared-formula records under the row and column of the most recent Formula record, and sets
    /// the HasMultiRKBlank option when a MulRK or MulBlank record is seen. It returns false if the
    /// offset turns negative during the walk.
    /// </summary>
    public bool ReadCellRecords(MellaRio.Core.Spreadsheet.SSTDictionary sst, ref System.Collections.Generic.Dictionary<long, CellRangeRecord> sharedFormulas)
    {
        if (sst == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        int formulaColumn = -1;
        int formulaRow = -1;
        int offset = 0;
        System.Collections.Generic.List<int> sharedOffsets = new System.Collections.Generic.List<int>();
        bool result = true;
        while (offset < neg)
        {
            if (offset < 0)
            {
                result = false;
                break;
            }
            // The code and length are read as one 32-bit value: the low 16 bits give the code and
            // the high 16 bits give the length.
            int header = dataProvider.ReadInt32(offset);
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)(header & 0xFFFF);
            int length = header >> 16;
            if ((int)code > 190)
            {
                if (code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.LabelSST)
                {
                    int sstIndex = dataProvider.ReadInt32(offset + 6 + 4);
                    sst.AddIncrease(sstIndex);
                }
                else if (code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.SharedFormula2)
                {
                    sharedOffsets.Add(offset);
                    if (sharedFormulas == null)
                    {
                        sharedFormulas = new System.Collections.Generic.Dictionary<long, CellRangeRecord>();
                    }
                    CellRangeRecord record = (CellRangeRecord)RecordFactory2.ngu(dataProvider, offset, Version());
                    // The key comes from the last Formula record seen. A shared formula before any
                    // Formula record therefore uses row and column -1, and a duplicate key makes
                    // Dictionary.Add throw.
                    long key = CellAddressFormatter.iy(formulaRow, formulaColumn);
                    sharedFormulas.Add(key, record);
                }
            }
            else if (code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula)
            {
                formulaColumn = ReadVersionedValue(offset);
                formulaRow = ReadRecordCount(offset);
            }
            else if (code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK || code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulBlank)
            {
                storageOptions |= SheetRecordBuffer.StorageOptions.HasMultiRKBlank;
            }
            offset += length + 4;
        }
        // Shared-formula records are compacted from the last offset to the first, so removing one
        // never moves the offsets still waiting in the list.
        for (int i = sharedOffsets.Count - 1; i >= 0; i--)
        {
            CompactRecords(sharedOffsets[i]);
        }
        return result;
    }

    [System.CLSCompliant(false)]
    internal void LoadRowInfo(RowFlags row, bool includeRange)
    {
        if (includeRange)
        {
            firstRow = row.imb();
            lastRow = row.ily();
        }
        optionFlags = (RowFlags.OptionFlags)row.ilx();
        height = row.imd();
        net = row.__n4523540f1504cd17100c4835();
    }

    [System.CLSCompliant(false)]
    internal RowFlags CreateRowRecord(MellaRio.Core.Spreadsheet.XlsWorkbook workbook)
    {
        RowFlags record = (RowFlags)RecordFactory2.ngu(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Row);
        record.imc((ushort)System.Math.Max(0, firstRow));
        record.ily((ushort)System.Math.Max(0, lastRow));
        record.ime(height);
        record.ily((int)optionFlags);
        ushort xfIndex;
        // A net value above workbook.MaxXFCount is replaced with the workbook's DefaultXFIndex.
        if (net <= workbook.MaxXFCount)
        {
            xfIndex = net;
        }
        else
        {
            xfIndex = (ushort)workbook.DefaultXFIndex;
        }
        record.__n6b86b273ff34fce19d6b804e(xfIndex);
        return record;
    }

    public void CopyRowFormatFrom(SheetRecordBuffer source)
    {
        height = source.height;
        optionFlags = source.optionFlags;
        net = source.__n4e07408562bedb8b60ce05c1();
    }

    /// <summary>
    /// Assigns ShowOutlineGroups as the only option flag, which clears any flags set before.
    /// </summary>
    public void EnableOutlineGroups()
    {
        optionFlags = RowFlags.OptionFlags.ShowOutlineGroups;
    }

    /// <summary>
    /// Widens the row range to include first and last. An empty buffer or an unset firstRow takes
    /// first outright. For example, firstRow 5 with first 3 gives 3, and lastRow -1 with last 7
    /// gives 7.
    /// </summary>
    public void UpdateRowRange(int first, int last)
    {
        if (neg == 0 || firstRow < 0)
        {
            firstRow = first;
        }
        else
        {
            firstRow = System.Math.Min(firstRow, first);
        }
        lastRow = System.Math.Max(last, lastRow);
    }

    /// <summary>
    /// Converts the stream only when the offset width changes: width 4 uses RewriteRecordStream and
    /// width 8 uses RebuildStream. Any other width throws NotSupportedException before excelVersion
    /// is updated.
    /// </summary>
    public void ApplyExcelVersion(int offsetWidth, int capacity, MellaRio.ExcelVersion version)
    {
        if (OffsetWidth() == offsetWidth)
        {
            return;
        }
        switch (offsetWidth)
        {
            case 4:
                RewriteRecordStream();
                break;
            case 8:
                RebuildStream(capacity);
                break;
            default:
                throw new System.NotSupportedException();
        }
        excelVersion = version;
    }

    /// <summary>
    /// Returns int.MinValue when SeekRecord finds no record. Otherwise it reads the word field at
    /// the found offset, using the wide form that SeekRecord reports.
    /// </summary>
    public int ResolveRowIndex(int index)
    {
        bool found;
        bool wide;
        int offset = SeekRecord(index, out found, out wide, true);
        if (!found)
        {
            return int.MinValue;
        }
        return ReadWordField(offset, wide);
    }

    /// <summary>
    /// Calls sst.AddIncrease once for each record whose code equals labelSstCode, reading the index
    /// through LabelSstRecord for the current version.
    /// </summary>
    public void AddSharedStringsIndex(MellaRio.Core.Spreadsheet.SSTDictionary sst)
    {
        int offset = 0;
        int labelSstCode = 253;
        while (offset < neg)
        {
            int code = dataProvider.ReadInt16(offset);
            int length = dataProvider.ReadInt16(offset + 2);
            if (code == labelSstCode)
            {
                int sstIndex = LabelSstRecord.ReadIndex(dataProvider, offset, Version());
                sst.AddIncrease(sstIndex);
            }
            offset += length + 4;
        }
    }

    /// <summary>
    /// Equal versions return at once. 97-2003 rewrites the stream, the listed later versions
    /// rebuild it with capacity, and any other version throws before excelVersion is updated.
    /// </summary>
    public void SetWorkbookVersion(MellaRio.ExcelVersion version, int capacity)
    {
        if (Version() == version)
        {
            return;
        }
        switch (version)
        {
            case MellaRio.ExcelVersion.Version97to2003:
                RewriteRecordStream();
                break;
            case MellaRio.ExcelVersion.Version2007:
            case MellaRio.ExcelVersion.Version2010:
            case MellaRio.ExcelVersion.Version2013:
            case MellaRio.ExcelVersion.Version2016:
                RebuildStream(capacity);
                break;
            default:
                throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        }
        excelVersion = version;
    }

    /// <summary>
    /// Recomputes firstRow and lastRow from scratch, starting at -1 and widening through
    /// UpdateIndexRange for every record except Array and String.
    /// </summary>
    private void ReadRowBlock()
    {
        firstRow = -1;
        lastRow = -1;
        int offset = 0;
        while (offset < neg)
        {
            short rawCode = dataProvider.ReadInt16(offset);
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)rawCode;
            int length = dataProvider.ReadInt16(offset + 2);
            int index = ReadRecordCount(offset);
            if (code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Array && code != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.String)
            {
                UpdateIndexRange(index);
                if (code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK || code == MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulBlank)
                {
                    // For MulRK and MulBlank this reads the record's last 2 bytes as a second
                    // index. For example, a record at 20 with length 10 ends at 34, so the read is
                    // at 32.
                    int lastIndex = dataProvider.ReadInt16(offset + length + 4 - 2);
                    UpdateIndexRange(lastIndex);
                }
            }
            offset += length + 4;
        }
    }

    /// <summary>
    /// Calls callback with the code and offset of every record in order, passing state through
    /// unchanged. It reads the next record's length only after the callback returns.
    /// </summary>
    public void ForEachRecord(SheetRecordBuffer.RecordCallback callback, object state)
    {
        int offset = 0;
        while (offset < neg)
        {
            MellaRio.Core.Parser.Biff_Records.TBIFFRecord code = (MellaRio.Core.Parser.Biff_Records.TBIFFRecord)dataProvider.ReadInt16(offset);
            int length = dataProvider.ReadInt16(offset + 2);
            callback(code, offset, state);
            offset += length + 4;
        }
    }
}
