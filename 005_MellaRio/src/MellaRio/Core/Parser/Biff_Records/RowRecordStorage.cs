/*
 * Keeps one row's cell records as consecutive BIFF records in a buffer reached through
 * dataProvider, each record being a 2-byte code, a 2-byte body size and the body, with dataLength
 * counting the bytes in use. Most methods walk that buffer by stepping over size + 4 bytes per
 * record, rewriting format or shared string indexes in place, or recounting column bounds. Writers
 * append at dataLength after EnsureDataCapacity has made room. The remapping methods throw
 * NotSupportedException on MulRK and MulBlank records, so those must first be split into single
 * cell records by FlushBlock. The row's own height, option flags and format index live in fields
 * that ReadRowInfo fills and CreateRowRecord writes back.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Parser.Biff_Records
{
    internal partial class RowRecordStorage : IDisposable, IRecordStorage, IBlockWriter
    {
        /// <summary>
        /// Lowest cell column of the row; -1 when no cell has been counted, which is why
        /// CreateRowRecord clamps it to 0. firstColumn holds the highest column, as
        /// ExtendColumnRange and ReadRowInfo show.
        /// </summary>
        private int firstRow;
        private int firstColumn;
        private int dataLength;
        private DataProvider dataProvider;
        private StorageOptions options;
        /// <summary>
        /// Paired with cachedColumn; FlushBlock resets both to -1 after it moves records, since any
        /// offset remembered there no longer points at the same record.
        /// </summary>
        private int cachedIndex;
        private int cachedColumn;
        private ExcelVersion excelVersion;
        private UInt16 rowHeight;
        private RecordType520.OptionFlags optionFlags;
        private UInt16 formatIndex;

        /// <summary>
        /// Remaps the format indexes of the cell records and of the row.
        /// </summary>
        public void WriteRemappedRecords(Dictionary<int, int> xfMap, int offset)
        {
            // An empty row has no cell records, and its row format index is left unmapped as well.
            if (dataLength <= 0)
                return;
            int value;
            TBIFFRecord sid;

            int recordPosition = 0;
            while (recordPosition < dataLength)
            {
                // The first two bytes of each record are its code.
                sid = (TBIFFRecord)dataProvider.ReadInt16(recordPosition);
                if (sid == TBIFFRecord.MulRK || sid == TBIFFRecord.MulBlank)
                {
                    throw new NotSupportedException();
                }
                if (sid != TBIFFRecord.String && sid != TBIFFRecord.Array)
                {
                    // String and Array records carry no cell format index, so only the other
                    // records are read and rewritten.
                    int xfIndex = ReadFlags(recordPosition, false);
                    if (xfMap.TryGetValue(xfIndex, out value))
                    {
                        WriteFlags(recordPosition, (ushort)value);
                    }
                }
                // A record missing from the map keeps its index; the walk goes on either way.
                recordPosition = SkipRecord2(recordPosition);
            }
            // The row's own format index is remapped only when the map has an entry for it.
            if (xfMap.TryGetValue(GetFormatIndex(), out value))
            {
                SetFormatIndex((ushort)value);
            }
        }

        /// <summary>
        /// Remaps the format indexes of the cell records and of the row by an index table.
        /// </summary>
        public void WriteRemappedIndexRecords(int[] xfMap, int offset)
        {
            if (dataLength <= 0)
                return;
            int recordPos = 0;
            int xfIndex;
            int newXfIndex;
            TBIFFRecord biffRecord;
            while (recordPos < dataLength)
            {
                biffRecord = (TBIFFRecord)dataProvider.ReadInt16(recordPos);
                switch (biffRecord)
                {
                    case TBIFFRecord.MulRK:
                    case TBIFFRecord.MulBlank:
                        throw new NotSupportedException();

                    case TBIFFRecord.String:
                    case TBIFFRecord.Array:
                        break;

                    default:
                        xfIndex = ReadFlags(recordPos, false);
                        // Every cell format index must lie inside xfMap, or the lookup throws
                        // IndexOutOfRangeException partway through, leaving earlier records
                        // already rewritten.
                        newXfIndex = xfMap[xfIndex];
                        WriteFlags(recordPos, (ushort)newXfIndex);
                        break;
                }
                recordPos = SkipRecord2(recordPos);
            }
            // Unlike the dictionary version, the row's own index is always replaced, so it too
            // must lie inside xfMap.
            xfIndex = GetFormatIndex();
            WriteFlagsForRow(xfMap, xfIndex);
        }

        private void WriteFlagsForRow(int[] xfMap, int xfIndex)
        {
            SetFormatIndex((ushort)xfMap[xfIndex]);
        }

        /// <summary>
        /// Replaces every cell format index that is not below the given one.
        /// </summary>
        public void UpdateRecordValue(int minXfIndex, int newXfIndex)
        {
            // Any index at or above minXfIndex is set to the same newXfIndex, not just indexes
            // equal to it.
            int position = 0;
            while (position < dataLength)
            {
                var biff = (TBIFFRecord)dataProvider.ReadInt16(position);
                var size = dataProvider.ReadInt16(position + 2);
                if (biff != TBIFFRecord.Array && biff != TBIFFRecord.String)
                {
                    ushort xfIndex = ReadFlags(position, false);
                    if (xfIndex >= minXfIndex)
                        WriteFlags(position, (ushort)newXfIndex);
                }
                // Example: a record at 0 with body size 10 moves the walk to 14.
                position += size + 4;
            }
        }

        /// <summary>
        /// Remaps the shared string indexes of the LabelSST records.
        /// </summary>
        public void ForEachRecord(Dictionary<int, int> sstMap, RecordCallback callback)
        {
            if (sstMap == null)
                throw new ArgumentNullException("col2XF");
            // An empty map changes nothing, so the buffer is not walked at all.
            if (sstMap.Count == 0)
                return;
            TBIFFRecord biff;
            int size;
            int value;
            int recordPos = 0;
            while (recordPos < dataLength)
            {
                biff = (TBIFFRecord)dataProvider.ReadInt16(recordPos);
                size = dataProvider.ReadInt16(recordPos + 2);
                if (biff == TBIFFRecord.LabelSST)
                {
                    // The index position inside a LabelSST record depends on the storage version,
                    // so it is read and written through the helper with GetVersion().
                    int sstIndex = LabelSstRecordHelper.GetSstIndex(dataProvider, recordPos, GetVersion());
                    if (sstMap.TryGetValue(sstIndex, out value))
                    {
                        LabelSstRecordHelper.SetSstIndex(dataProvider, recordPos, value, GetVersion());
                        // The callback receives the new index, once for each record whose index
                        // was remapped.
                        callback(value);
                    }
                }
                recordPos += size + 4;
            }
        }

        /// <summary>
        /// Appends one record at dataLength. Example: with dataLength 20 and recordSize 6, the code
        /// goes at 20, the size at 22, the body is filled from 24, and dataLength ends at 30.
        /// </summary>
        public void WriteRecord(short recordCode, short recordSize, BiffRecordRaw record, int growStep)
        {
            {
                EnsureDataCapacity(dataLength + 4 + recordSize, growStep);
                dataProvider.WriteInt16(dataLength, recordCode);
                dataLength += 2;
                dataProvider.WriteInt16(dataLength, recordSize);
                dataLength += 2;
                // The record fills its own body; recordSize must match what it writes, or the next
                // record's header lands in the wrong place.
                record.InfillInternalData(dataProvider, dataLength, GetVersion());
                dataLength += recordSize;
            }
        }
        /// <summary>
        /// Same header layout as WriteRecord, but the body is the first recordSize bytes of data,
        /// so data must hold at least that many.
        /// </summary>
        [CLSCompliant(false)]
        public void WriteRawRecord(short recordCode, short recordSize, byte[] data, int growStep)
        {
            {
                EnsureDataCapacity(dataLength + 4 + recordSize, growStep);
                dataProvider.WriteInt16(dataLength, recordCode);
                dataLength += 2;
                dataProvider.WriteInt16(dataLength, recordSize);
                dataLength += 2;
                dataProvider.WriteBytes(dataLength, data, 0, recordSize);
                dataLength += recordSize;
                return;
            }
        }
        /// <summary>
        /// Appends length raw bytes with no header, so the caller must supply complete records for
        /// the walks to stay aligned.
        /// </summary>
        public void WriteBytes(int length, byte[] data, int growStep)
        {
            {
                EnsureDataCapacity(dataLength + length, growStep);
                dataProvider.WriteBytes(dataLength, data, 0, length);
                dataLength += length;
            }
        }

        public void InsertBytes(int column, int length, byte[] data, int growStep)
        {
            EnsureDataCapacity(dataLength + length, growStep);
            // Room is reserved before the search, because the memory move below writes past the
            // current end.
            int insertionPos = FindRecordOffset(column, out bool exists);
            if (exists)
            {
                // When a record already exists for the column, CompactRecords runs at its offset
                // and the insert is retried; this stops only once FindRecordOffset no longer
                // reports a record there.
                CompactRecords(insertionPos);
                InsertBytes(column, length, data, growStep);
            }
            else
            {
                // This writes all data one record "up",
                dataProvider.MoveMemory(insertionPos + length, insertionPos, dataLength - insertionPos);
                dataProvider.WriteBytes(insertionPos, data, 0, length);
                dataLength += length;
            }
        }

        /// <summary>
        /// Store the records in the specific storage area.
        /// </summary>
        [CLSCompliant(false)]
        public void WriteRecordBatch(BiffRecordRaw[] records, byte[] buffer, bool flag, int growStep)
        {
            int length = records.Length;
            int i1;
            int offset = 0;
            BiffRecordRaw record;

            // Total size of the records with their headers
            for (i1 = 0; i1 < length; ++i1)
            {
                record = records[i1];
                offset += (4 + record.GetStoreSize(GetVersion()));
            }
            // Capacity is reserved once for the whole batch, using the header-plus-body total
            // summed above.
            EnsureDataCapacity(dataLength + offset, growStep);
            for (i1 = 0; i1 < length; ++i1)
            {
                record = records[i1];
                WriteRecord((short)record.RecordCode, (short)record.GetStoreSize(GetVersion()), record, growStep);
            }
        }

        /// <summary>
        /// Expands the multi records into single cell records.
        /// </summary>
        public void FlushBlock(bool flag, int growStep)
        {
            if (!ContainsMultiRecords())
                return;

            // One MulBlank and one MulRK instance are made here and passed to both the offset scan
            // and the shift.
            MulBlankRecord blankRecord = (MulBlankRecord)RecordFactory.CreateRecord(TBIFFRecord.MulBlank);
            MulRkRecord rkRecord = (MulRkRecord)RecordFactory.CreateRecord(TBIFFRecord.MulRK);

            int sizeIncrease;

            List<int> cellOffsets = BuildCellOffsets(blankRecord, rkRecord, out sizeIncrease);
            // A zero increase leaves the buffer and the multi record flag as they are.
            if (sizeIncrease == 0)
                return;

            EnsureDataCapacity(dataLength + sizeIncrease, growStep);
            // The flags are switched only after the shift, so the row is never marked expanded
            // while multi records remain unsplit.
            ShiftOffsets(cellOffsets, sizeIncrease, blankRecord, rkRecord, flag);
            SetContainsMultiRecords(false);
            SetExpanded(true);

            cachedIndex = -1;
            cachedColumn = -1;
        }

        /// <summary>
        /// Compacts the expanded cell records.
        /// </summary>
        public void Save()
        {
            if (dataLength <= 0)
                return;

            if (!IsExpanded())
                return;

            // The cursor starts at 0, and ScanRecords advances it through the three delegates.
            CopyCursor data = new CopyCursor();
            data.Offset = 0;

            RecordMeasure test = new RecordMeasure(CopyRange);
            RecordMeasure predicate = new RecordMeasure(WriteRecord);
            RecordMeasure action = new RecordMeasure(CopyRecord);

            ScanRecords(test, predicate, action, (object)data);

            // The cursor's final offset becomes the new used length.
            dataLength = data.Offset;

            SetExpanded(false);
        }

        /// <summary>
        /// Registers the shared strings used by the cells and collects the shared formulas.
        /// </summary>
        public bool ReadCells(SSTDictionary sst, ref Dictionary<long, CellBounds> sharedFormulas)
        {
            if (sst == null)
                throw new ArgumentNullException("sst");

            int row = -1;
            int column = -1;
            int cPos = 0; // position
            var formulaPositions = new List<int>();
            TBIFFRecord sid;
            int sidSize;
            int header;
            var result = true;

            // Each record header is read as one 32-bit value whose low 16 bits are the code and
            // high 16 bits the body size.
            while (cPos < dataLength)
            {
                // A position below zero means a size field sent the walk out of range, so scanning
                // stops and the method returns false.
                if (cPos < 0)
                {
                    result = false;
                    break;
                }
                header = dataProvider.ReadInt32(cPos);
                sid = (TBIFFRecord)(header & 0xFFFF);
                sidSize = header >> 16;

                // Of the record codes handled here, only LabelSST and SharedFormula2 are above
                // 190; Formula and the multi records fall to the branches below.
                if ((int)sid > 190)
                {
                    if (sid == TBIFFRecord.LabelSST)
                    {
                        // Offset 10 skips the 4-byte header and the 2-byte row, column and format
                        // fields, reaching the 4-byte shared string index.
                        int idx = dataProvider.ReadInt32(cPos + 6 + 4);
                        sst.AddIncrease(idx);
                    }
                    else if (sid == TBIFFRecord.SharedFormula2)
                    {
                        formulaPositions.Add(cPos);
                        if (sharedFormulas == null)
                            sharedFormulas = new Dictionary<long, CellBounds>();
                        CellBounds bounds = (CellBounds)RecordFactory.ParseRecordStructure(dataProvider, cPos, GetVersion());
                        // A shared formula is keyed by the row and column of the Formula record
                        // seen before it; with none seen yet, both are still -1.
                        long cellIndex = CellAddressHelper.GetCellIndex(column, row);
                        sharedFormulas.Add(cellIndex, bounds);
                    }
                }
                else if (sid == TBIFFRecord.Formula)
                {
                    // These are remembered only for the SharedFormula2 record that may follow.
                    row = ReadVersionedValue(cPos);
                    column = ReadVersionedIndex(cPos);
                }
                else if (sid == TBIFFRecord.MulRK || sid == TBIFFRecord.MulBlank)
                {
                    // The flag records that multi records are present; ContainsMultiRecords reads
                    // it, so FlushBlock has work to do.
                    options |= StorageOptions.HasMultiRKBlank;
                }

                cPos += sidSize + 4;
            }

            // Positions are handled from last to first, so a call that moves bytes at or after one
            // position leaves the earlier pending positions where they were recorded.
            for (int j = formulaPositions.Count - 1; j >= 0; j--)
            {
                CompactRecords(formulaPositions[j]);
            }

            return result;
        }

        [CLSCompliant(false)]
        internal void ReadRowInfo(RecordType520 record, bool readColumns)
        {
            if (readColumns)
            {
                // Column bounds are taken from the record only when readColumns is set; otherwise
                // the current bounds stay.
                firstRow = record.GetFirstCell();
                firstColumn = record.GetLastCell();
            }
            optionFlags = (RecordType520.OptionFlags)record.GetOptionFlags();
            rowHeight = record.GetRowHeight();
            formatIndex = record.GetFormatIndex();
        }
        [CLSCompliant(false)]
        internal RecordType520 CreateRowRecord(XlsWorkbook workbook)
        {
            RecordType520 record = (RecordType520)RecordFactory.CreateRecord(TBIFFRecord.Row);
            // Bounds of -1 from an empty row are clamped to 0.
            record.SetFirstCell((ushort)Math.Max(0, firstRow));
            record.SetLastCell((ushort)Math.Max(0, firstColumn));
            record.SetRowHeight(rowHeight);
            record.SetOptionFlags((int)optionFlags);
            // A format index above the workbook's MaxXFCount is replaced by its DefaultXFIndex;
            // the field itself is left unchanged.
            record.SetFormatIndex(formatIndex <= workbook.MaxXFCount ? formatIndex : (ushort)workbook.DefaultXFIndex);
            return record;
        }

        public void CopyFrom(RowRecordStorage source)
        {
            // Copy formatting and styles
            rowHeight = source.rowHeight;
            optionFlags = source.optionFlags;
            formatIndex = source.GetFormatIndex();
        }

        public void EnableOutlineGroups()
        {
            // This assignment replaces every other option flag instead of adding to them.
            optionFlags = RecordType520.OptionFlags.ShowOutlineGroups;
        }

        public void ExtendColumnRange(int first, int last)
        {
            // Example: bounds 3 and 7 extended by 1 and 5 become 1 and 7; an empty row or a bound
            // below zero takes first as it is.
            firstRow = (dataLength == 0 || firstRow < 0) ? first : Math.Min(firstRow, first);
            firstColumn = Math.Max(last, firstColumn);
        }

        public void ConfigureVersion(int storeMode, int growStep, ExcelVersion version)
        {
            // When the mode already matches, the method returns before excelVersion is set.
            if (GetStoreMode() == storeMode)
            {
                return;
            }
            switch (storeMode)
            {
                // Mode 8 rebuilds the buffer and mode 4 compacts it; any other mode throws before
                // the version changes.
                case 8:
                    RebuildBuffer(growStep);
                    break;
                case 4:
                    CompactRecords();
                    break;
                default:
                    throw new NotSupportedException();
            }
            excelVersion = version;
        }

        public int GetRowIndex(int column)
        {
            // Returns int.MinValue when no record covers the column; otherwise it returns the
            // ReadFlags value, the same value the remap methods treat as the cell format index.
            var row = SeekRecord(column, out bool found, out bool isMulti, true);
            return !found
                ? int.MinValue
                : ReadFlags(row, isMulti);
        }

        public void RegisterSharedStrings(SSTDictionary sst)
        {
            int pos = 0;
            int size;
            int sst_idx;
            while (pos < dataLength)
            {
                var biff = dataProvider.ReadInt16(pos);
                size = dataProvider.ReadInt16(pos + 2);
                // Same walk as ForEachRecord, but each matching record only has its shared string
                // index counted through AddIncrease; no bytes change.
                if (biff == 0xfd)
                {
                    sst_idx = LabelSstRecordHelper.GetSstIndex(dataProvider, pos, GetVersion());
                    sst.AddIncrease(sst_idx);
                }
                pos += size + 4;
            }
        }

        public void SetExcelVersion(ExcelVersion version, int growStep)
        {
            // Excel 97-2003 compacts the records, while 2007, 2010 and 2013 all rebuild the
            // buffer; any other value throws before excelVersion is set.
            if (GetVersion() == version)
            {
                return;
            }
            switch (version)
            {
                case ExcelVersion.Version97to2003:
                    CompactRecords();
                    break;
                case ExcelVersion.Version2007:
                    RebuildBuffer(growStep);
                    break;
                case ExcelVersion.Version2010:
                    RebuildBuffer(growStep);
                    break;
                case ExcelVersion.Version2013:
                    RebuildBuffer(growStep);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("excelFormat");
            }
            excelVersion = version;
        }

        private void RecalculateBounds()
        {
            // Both bounds start at -1, so an empty row, or one holding only String and Array
            // records, ends with no bounds.
            firstRow = -1;
            firstColumn = -1;

            int pos = 0;
            while (pos < dataLength)
            {
                short sid = dataProvider.ReadInt16(pos);
                var biffRecord = (TBIFFRecord)sid;
                int sidSize = dataProvider.ReadInt16(pos + 2);
                int col = ReadVersionedIndex(pos);

                if (biffRecord != TBIFFRecord.Array && biffRecord != TBIFFRecord.String)
                {
                    UpdateBounds(col);
                    if (biffRecord == TBIFFRecord.MulRK || biffRecord == TBIFFRecord.MulBlank)
                    {
                        // The last two body bytes of a multi record give its last column. Example:
                        // a record at 0 with body size 10 has them read at offset 12.
                        int lastColumn = dataProvider.ReadInt16(pos + sidSize + 4 - 2);
                        UpdateBounds(lastColumn);
                    }
                }

                pos += sidSize + 4;
            }
        }
    }

}
