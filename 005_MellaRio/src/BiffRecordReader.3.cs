/*
 * Manages a flat buffer of BIFF records held by dataProvider, where each record is a 16-bit code,
 * a 16-bit body length and then the body, so every walk advances by length + 4 until dataLength.
 * Scanning methods collect shared-string references, shared-formula ranges, formula token usage
 * and the tracked column range. Row methods move height, options, XF index and that range between
 * the reader and RowRecord2 objects. Version and index-size changes rebuild the buffer through
 * RewriteRecords or RebuildTable before Version is updated, and SkipRecord and GetNextOffset
 * locate cells by column.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal partial class BiffRecordReader : IDisposable, IRecordStorage, IBiffRecordSink
{
    public void WriteRecords()
    {
        // Nothing happens on an empty buffer or when no compaction is pending; otherwise
        // InvokeWithFallback drives the three callbacks with one shared cursor that starts at 0.
        if ((dataLength > 0) && this.IsCompactionNeeded())
        {
            CopyCursor cursor = new CopyCursor {
                End = 0
            };
            RecordCallback findEnd = new RecordCallback(this.FindRecordEnd);
            RecordCallback write = new RecordCallback(this.WriteRecords);
            RecordCallback copy = new RecordCallback(this.CopyRecordBytes);
            this.InvokeWithFallback(findEnd, write, copy, cursor);
            // Bytes past cursor.End drop out of the used length, and clearing the flag makes a
            // repeat call return at once.
            this.dataLength = cursor.End;
            this.SetCompactionNeeded(false);
        }
    }

    /// <summary>
    /// Walks every record once, counting each LabelSST index in sst, keying each SharedFormula2
    /// range by the cell of the Formula record seen before it, and flagging MulRK/MulBlank; ranges
    /// is created only when a shared formula is met, and the result is false only if the offset
    /// turns negative.
    /// </summary>
    public bool ReadCellRecords(SSTDictionary sst, ref Dictionary<long, CellRange8> ranges)
    {
        if (sst == null)
        {
            throw new ArgumentNullException("");
        }
        int rowNumber = -1;
        int lastColumn = -1;
        int offset = 0;
        List<int> sharedOffsets = new List<int>();
        bool result = true;
        while (offset < this.dataLength)
        {
            // The arithmetic shift below makes a length with its top bit set negative, which can
            // push the offset below zero; the scan stops and reports failure instead of reading
            // there.
            if (offset < 0)
            {
                result = false;
                break;
            }
            // One 32-bit read gives both fields: the low 16 bits are the code and the high 16 bits
            // the body length, e.g. 0x000A00FD is code 253 with a 10-byte body.
            int header = this.dataProvider.ReadInt32(offset);
            TBIFFRecord record = (TBIFFRecord) (header & 65535);
            int length = header >> 16;
            switch (record)
            {
                case TBIFFRecord.LabelSST:
                {
                    // The string index is the 32-bit value 10 bytes into the record, that is 6
                    // bytes into the body after the 4-byte header.
                    int index = this.dataProvider.ReadInt32(offset + 6 + 4);
                    sst.AddIncrease(index);
                    break;
                }
                case TBIFFRecord.SharedFormula2:
                {
                    sharedOffsets.Add(offset);
                    if (ranges == null)
                    {
                        ranges = new Dictionary<long, CellRange8>();
                    }
                    CellRange8 range = (CellRange8) RecordFactory2.Create(this.dataProvider, offset, this.GetExcelVersion());
                    // rowNumber and lastColumn still hold the cell of the last Formula record, or
                    // -1 if none came first; Add throws if two shared formulas map to the same
                    // key.
                    long key = AddressHelper.GetCellIndex(lastColumn, rowNumber);
                    ranges.Add(key, range);
                    break;
                }
                case TBIFFRecord.Formula:
                    rowNumber = this.ReadRowNumber(offset);
                    lastColumn = this.ReadLastColumn(offset);
                    break;

                case TBIFFRecord.MulRK:
                case TBIFFRecord.MulBlank:
                    this.writerFlags |= ReadOptions.ContainsMulRecords;
                    break;
            }
            offset += length + 4;
        }
        // Removal runs from the highest offset down, so a removal that shifts later bytes leaves
        // the lower offsets still in the list valid.
        for (int i = sharedOffsets.Count - 1; i >= 0; i--)
        {
            this.RemoveRecord(sharedOffsets[i]);
        }
        return result;
    }

    [CLSCompliant(false)]
    internal void ApplyRowRecord(RowRecord2 row, bool updateRange)
    {
        // minRow and maxColumn are taken from the row's first and last cell only when updateRange
        // is set; flags, height and XF index are always copied.
        if (updateRange)
        {
            this.minRow = row.GetFirstCell();
            this.maxColumn = row.GetLastCell();
        }
        this.flags = (RowRecord2.RowFlags) row.GetOptions();
        this.recordSize = row.GetHeight();
        this.recordKind = row.GetXfIndex();
    }

    [CLSCompliant(false)]
    internal RowRecord2 CreateRowRecord(XlsWorkbook workbook)
    {
        RowRecord2 local = (RowRecord2) RecordFactory2.Create(TBIFFRecord.Row);
        // Unset range values of -1 are clamped to 0 before the ushort cast.
        local.SetFirstCell((ushort) Math.Max(0, this.minRow));
        local.SetLastCell((ushort) Math.Max(0, this.maxColumn));
        local.SetHeight(this.recordSize);
        local.SetOptions((int) this.flags);
        // An XF index above workbook.MaxXFCount is replaced by the workbook's default XF index.
        local.SetXfIndex((this.recordKind <= workbook.MaxXFCount) ? this.recordKind : ((ushort) workbook.DefaultXFIndex));
        return local;
    }

    /// <summary>
    /// Copies height, options and the kind value from source, leaving this reader's cell range as
    /// it was.
    /// </summary>
    public void CopyFrom(BiffRecordReader source)
    {
        this.recordSize = source.recordSize;
        this.flags = source.flags;
        this.recordKind = source.GetRecordKind();
    }

    public void ResetRowFlags()
    {
        this.flags = RowRecord2.RowFlags.Default;
    }

    public void UpdateRowRange(int row, int column)
    {
        // With an empty buffer the range restarts at row; otherwise an unset minRow of -1 is
        // replaced and a set one can only fall, e.g. minRow 5 and row 3 give 3, while maxColumn
        // can only grow.
        this.minRow = (this.dataLength != 0) ? ((this.minRow >= 0) ? Math.Min(this.minRow, row) : row) : row;
        this.maxColumn = Math.Max(column, this.maxColumn);
    }

    /// <summary>
    /// Acts only when the index size changes: 4 rewrites the records, 8 rebuilds the table for
    /// count entries, any other size throws NotSupportedException, and Version is set only after a
    /// rebuild.
    /// </summary>
    public void Initialize(int indexSize, int count, ExcelVersion version)
    {
        if (this.GetIndexSize() != indexSize)
        {
            if (indexSize == 4)
            {
                this.RewriteRecords();
            }
            else if (indexSize == 8)
            {
                this.RebuildTable(count);
            }
            else
            {
                throw new NotSupportedException();
            }
            this.Version = version;
        }
    }

    public int ReadRecordValue(int column)
    {
        bool flag;
        int record = this.LocateRecord(column, out flag, out bool flag2, true);
        // int.MinValue marks a column with no record; otherwise the XF index is read from the
        // located record.
        return (!flag ? -2147483648 : this.ReadXfIndex(record, flag2));
    }

    /// <summary>
    /// Counts each LabelSST string index in sst as ReadCellRecords does, but reads code and length
    /// as separate 16-bit values, parses the index through LabelSstWriter and leaves the records in
    /// place.
    /// </summary>
    public void WriteSharedStrings(SSTDictionary sst)
    {
        const int labelSstCode = 253;
        int offset = 0;
        while (offset < this.dataLength)
        {
            int code = this.dataProvider.ReadInt16(offset);
            int length = this.dataProvider.ReadInt16(offset + 2);
            if (code == labelSstCode)
            {
                int index = LabelSstWriter.ReadStringIndex(this.dataProvider, offset, this.GetExcelVersion());
                sst.AddIncrease(index);
            }
            offset += length + 4;
        }
    }

    /// <summary>
    /// Same pattern as Initialize but keyed by version: 97-2003 rewrites records, 2007 to 2016
    /// rebuild the table for count, other values throw, and Version changes only after a rebuild.
    /// </summary>
    public void SetExcelVersion(ExcelVersion version, int count)
    {
        if (this.GetExcelVersion() != version)
        {
            switch (version)
            {
                case ExcelVersion.Version97to2003:
                    this.RewriteRecords();
                    break;

                case ExcelVersion.Version2007:
                case ExcelVersion.Version2010:
                case ExcelVersion.Version2013:
                case ExcelVersion.Version2016:
                    this.RebuildTable(count);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("");
            }
            this.Version = version;
        }
    }

    /// <summary>
    /// Resets the tracked range to -1, then feeds the column of every record except Array and
    /// String to TrackRecordIndex.
    /// </summary>
    private void ScanRecords()
    {
        this.minRow = -1;
        this.maxColumn = -1;
        int offset = 0;
        while (offset < this.dataLength)
        {
            TBIFFRecord record = (TBIFFRecord) this.dataProvider.ReadInt16(offset);
            int length = this.dataProvider.ReadInt16(offset + 2);
            int column = this.ReadLastColumn(offset);
            if ((record != TBIFFRecord.Array) && (record != TBIFFRecord.String))
            {
                this.TrackRecordIndex(column);
                if ((record == TBIFFRecord.MulRK) || (record == TBIFFRecord.MulBlank))
                {
                    // The last two bytes of a MulRK or MulBlank hold a further column value, which
                    // is tracked as well so the end of the run counts.
                    int lastIndex = this.dataProvider.ReadInt16(offset + length + 4 - 2);
                    this.TrackRecordIndex(lastIndex);
                }
            }
            offset += length + 4;
        }
    }

    /// <summary>
    /// The length is read before the handler runs, so the handler sees each record in order but
    /// cannot change how far the walk advances.
    /// </summary>
    public void ForEachRecord(RecordHandler handler, object state)
    {
        int offset = 0;
        while (offset < this.dataLength)
        {
            TBIFFRecord record = (TBIFFRecord) this.dataProvider.ReadInt16(offset);
            int length = this.dataProvider.ReadInt16(offset + 2);
            handler.Invoke(record, offset, state);
            offset += (length + 4);
        }
    }

    public void ApplyFormulaFlags(TBIFFRecord record, int offset, object state)
    {
        if ((record == TBIFFRecord.Formula) || (record == TBIFFRecord.Array))
        {
            FormulaRecord3 formula = RecordFactory2.Create(this.dataProvider, offset, this.GetExcelVersion()) as FormulaRecord3;
            // state must be a bool[]; the cast throws InvalidCastException otherwise.
            FormulaUtil.MarkTokens(formula.GetTokens(), (bool[]) state);
        }
    }

    public void ApplyFormulaTokens(TBIFFRecord record, int offset, object state)
    {
        if ((record == TBIFFRecord.Formula) || (record == TBIFFRecord.Array))
        {
            FormulaRecord3 formula = RecordFactory2.Create(this.dataProvider, offset, this.GetExcelVersion()) as FormulaRecord3;
            Ptg[] ptgArray = formula.GetTokens();
            // state must be an int[] here, matching ApplyIntFlags.
            FormulaUtil.MarkTokens(ptgArray, (int[]) state);
        }
    }

    internal void SetDataProvider(IntPtr handle)
    {
        // The provider is created once; later calls keep the first one.
        if (this.dataProvider == null)
        {
            this.dataProvider = UnitConverter.CreateProvider(handle);
        }
    }

    public void ApplyBoolFlags(bool[] values)
    {
        this.ForEachRecord(new RecordHandler(this.ApplyFormulaFlags), values);
    }

    public void ApplyIntFlags(int[] values)
    {
        this.ForEachRecord(new RecordHandler(this.ApplyFormulaTokens), values);
    }

    /// <summary>
    /// Returns the column of the first record at or after column whose code equals code, or
    /// lastColumn + 1 if none lies within lastColumn; on a hit PendingRow gets that column and
    /// PendingColumn its offset. E.g. column 2, lastColumn 5, a Number at 2 and a Formula at 3:
    /// searching for Formula skips one record and returns 3.
    /// </summary>
    public int SkipRecord(TBIFFRecord code, int column, int lastColumn)
    {
        // Any request reaching past maxColumn is answered as not found without searching.
        if ((column > this.maxColumn) || (lastColumn > this.maxColumn))
        {
            return (lastColumn + 1);
        }
        bool found;
        int offset = this.FindRecordOffset(column, out found);
        if (!found && (offset >= this.dataLength))
        {
            return (lastColumn + 1);
        }
        int current = found ? column : this.ReadLastColumn(offset);
        if (offset >= this.dataLength)
        {
            current = lastColumn + 1;
        }
        TBIFFRecord record = (TBIFFRecord) this.dataProvider.ReadInt16(offset);
        while ((current <= lastColumn) && (record != code))
        {
            offset = this.SkipRecord(offset);
            if (offset >= this.dataLength)
            {
                current = lastColumn + 1;
                break;
            }
            record = (TBIFFRecord) this.dataProvider.ReadInt16(offset);
            // String and Array records keep the current column rather than supplying their own.
            if ((record != TBIFFRecord.String) && (record != TBIFFRecord.Array))
            {
                current = this.ReadLastColumn(offset);
            }
        }
        if ((current <= lastColumn) && (offset < this.dataLength))
        {
            this.PendingRow = current;
            this.PendingColumn = offset;
        }
        return current;
    }

    public int GetNextOffset(int column, int defaultValue)
    {
        bool found;
        int offset = this.FindRecordOffset(column, out found);
        // Uses GetUsedLength rather than dataLength as the end; past it, defaultValue + 1 signals
        // that no further record exists.
        if (offset < this.GetUsedLength())
        {
            return this.ReadLastColumn(offset);
        }
        return defaultValue + 1;
    }

    /// <summary>
    /// Walks records with the offset-based SkipRecord and, for each Formula or Array record, clears
    /// the entries its tokens refer to.
    /// </summary>
    internal void ReleaseFormulaEntries(Dictionary<int, object> entries)
    {
        if (entries == null)
        {
            throw new ArgumentNullException("dic");
        }
        for (int i = 0; i < dataLength; i = SkipRecord(i))
        {
            TBIFFRecord record = (TBIFFRecord) dataProvider.ReadInt16(i);
            if ((record == TBIFFRecord.Formula) || (record == TBIFFRecord.Array))
            {
                FormulaRecord3 local = (FormulaRecord3) RecordFactory2.Create(dataProvider, i, GetExcelVersion());
                ReleaseTokenEntries(entries, local.GetTokens());
            }
        }
    }

    private void ReleaseTokenEntries(Dictionary<int, object> entries, Ptg[] tokens)
    {
        if (entries == null)
        {
            throw new ArgumentNullException("");
        }
        if (tokens != null)
        {
            for (int i = tokens.Length - 1; i >= 0; i--)
            {
                ExpressionToken token = tokens[i] as ExpressionToken;
                if (token != null)
                {
                    // Token indexes are 1-based, so index 3 clears key 2; the indexer adds the key
                    // with a null value if it was absent.
                    entries[token.GetIndex() - 1] = null;
                }
            }
        }
    }

    /// <summary>
    /// Each record is written as its 16-bit code, its 16-bit store size for the current version and
    /// then its body, so the next one starts 4 + size bytes later, the layout the reading loops
    /// walk.
    /// </summary>
    private void WriteRawRecords(int offset, BiffRecordRaw[] records)
    {
        int index = 0;
        int length = records.Length;
        while (index < length)
        {
            BiffRecordRaw raw = records[index];
            this.dataProvider.WriteInt16(offset, (short) raw.RecordCode);
            offset += 2;
            int storeSize = raw.GetStoreSize(this.GetExcelVersion());
            this.dataProvider.WriteInt16(offset, (short) storeSize);
            offset += 2;
            raw.InfillInternalData(this.dataProvider, offset, this.GetExcelVersion());
            offset += storeSize;
            index++;
        }
    }
}
