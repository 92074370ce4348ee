/*
 * Edits a worksheet's cell records, which sit back to back in one byte buffer owned by
 * dataProvider, each as a 2-byte type, a 2-byte body size and the body. Every scan starts at an
 * offset, reads the type and size, and steps by size + 4. A record that needs changing is loaded
 * through RecordFactory2, edited as an object and written back with MoveRecordData, which receives
 * the old and new full sizes. The minRow/maxColumn bounds and the PendingRow/PendingColumn fields
 * are state shared with the rest of the class, and ReadFormulaRange flushes pending records before
 * it scans.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal partial class BiffRecordReader : IDisposable, IRecordStorage, IBiffRecordSink
{
    #region Methods

    #region Public

    /// <summary>
    /// Writes a new reference into the formula record at the given index
    /// </summary>
    /// <param name="index">Index of the record</param>
    /// <param name="row">Row</param>
    /// <param name="column">Column</param>
    /// <param name="startPos">Handle</param>
    public void WriteFormulaRecord(int index, int row, int column, int startPos)
    {
        bool bTrue;
        // FindRecordOffset reports through bTrue whether a record exists for the index. When none
        // exists, the method returns without writing anything.
        int iOffset = FindRecordOffset(index, out bTrue);

        if (!bTrue)
            return;

        // The first two bytes at the offset hold the record type, so only FORMULA records go on to
        // be rewritten.
        TBIFFRecord recType = (TBIFFRecord)this.dataProvider.ReadInt16(iOffset);

        if (recType != TBIFFRecord.Formula)
            return;

        FormulaRecord4 record = RecordFactory2.LoadRecord(this.dataProvider, iOffset, GetVersion()) as FormulaRecord4;
        Ptg[] ptgArray = record.GetExpression();

        if (ptgArray == null || ptgArray.Length == 0)
            return;

        // Only a formula whose first token is a ReferenceToken is retargeted. Any other expression
        // leaves the record unchanged.
        ReferenceToken controlPtg = ptgArray[0] as ReferenceToken;
        if (controlPtg == null)
            return;

        controlPtg.SetRow(row);
        controlPtg.SetColumn(column);
        record.SetExpression(ptgArray);
        // The full size counts the 4 header bytes. For example, a 22-byte body gives 26, which is
        // passed as both the old and the new size.
        int fullRecordSize = record.GetStoreSize(GetVersion()) + 4;

        MoveRecordData(iOffset, fullRecordSize, fullRecordSize, record, startPos);
    }

    /// <summary>
    /// Checks whether a record exists at the given index
    /// </summary>
    /// <param name="index">Index of the record</param>
    public bool HasFormulaAt(int index)
    {
        bool bTrue;
        // This tests only whether FindRecordOffset locates a record for the index. It does not
        // check that the record is a formula, despite the method's name.
        FindRecordOffset(index, out bTrue);
        return bTrue;
    }

    /// <summary>
    /// Appends the records of another storage
    /// </summary>
    /// <param name="source">Source storage</param>
    /// <param name="startPos">Handle</param>
    /// <param name="provider">Data provider</param>
    public void AppendRecords(BiffRecordReader source, int startPos, IntPtr provider)
    {
        if (source == null)
            throw new ArgumentNullException("source");

        // An empty source is a no-op, and the version, sheet and workbook are not copied either.
        if (source.dataLength <= 0)
            return;

        this.Version = source.Version;
        this.Worksheet = source.Worksheet;
        this.Workbook = source.Workbook;

        int sourceMinRow = source.GetMinRow();
        int sourceMaxColumn = source.GetMaxColumn();

        // With no buffer of its own yet, the target takes the source bytes wholesale, starting at
        // offset 0.
        if (this.dataProvider == null || this.dataLength <= 0)
        {
            this.dataLength = source.dataLength;
            SetDataProvider(provider);
            EnsureCapacity(this.dataLength, startPos);
            source.dataProvider.CopyTo(0, this.dataProvider, 0, this.dataLength);
        }
        else
        {
            // The records in the source's row/column span are removed first, so the inserted block
            // does not duplicate them.
            RemoveRecords(sourceMinRow, sourceMaxColumn, startPos);

            bool bTrue;
            int iOffset = FindRecordOffset(sourceMinRow, out bTrue);
            // The tail is opened up by copySize and the source block is copied into the gap. For
            // example, with dataLength 100, iOffset 40 and a 30-byte source, bytes 40..99 move to
            // 70..129, the source fills 40..69, and dataLength becomes 130.
            int tailSize = this.dataLength - iOffset;
            int copySize = source.dataLength;

            EnsureCapacity(this.dataLength + copySize, startPos);

            if (tailSize > 0)
                this.dataProvider.MoveMemory(iOffset + copySize, iOffset, tailSize);

            source.dataProvider.CopyTo(0, this.dataProvider, iOffset, copySize);
            this.dataLength += copySize;
        }

        // A negative minRow means no bounds are recorded yet, so the source bounds are adopted as
        // they are. Otherwise the two spans are merged.
        if (this.minRow < 0)
        {
            this.minRow = sourceMinRow;
            this.maxColumn = sourceMaxColumn;
        }
        else
        {
            this.minRow = Math.Min(this.minRow, sourceMinRow);
            this.maxColumn = Math.Max(this.maxColumn, sourceMaxColumn);
        }

        // Both pending markers are reset to -1 because the buffer was just rewritten.
        this.PendingColumn = -1;
        this.PendingRow = -1;
    }

    /// <summary>
    /// Adjusts formula references after a range was copied or moved
    /// </summary>
    /// <param name="sourceIndex">Source sheet index</param>
    /// <param name="destIndex">Destination sheet index</param>
    /// <param name="sourceRect">Source range</param>
    /// <param name="sheetIndex">Sheet index</param>
    /// <param name="destRect">Destination range</param>
    /// <param name="startPos">Handle</param>
    /// <param name="workbook">workbook</param>
    public void AdjustFormulaRanges(int sourceIndex, int destIndex, Rectangle sourceRect, int sheetIndex, Rectangle destRect, int startPos, XlsWorkbook workbook)
    {
        // Nothing is done when the buffer is empty or the bounds were never set.
        if (this.dataProvider == null || this.dataLength <= 0 || this.minRow < 0)
            return;

        int iOffset = 0;

        // copy FORMULA records
        while (iOffset < this.dataLength)
        {
            TBIFFRecord recType = (TBIFFRecord)this.dataProvider.ReadInt16(iOffset);
            int iUsedSize = this.dataProvider.ReadInt16(iOffset + 2);

            if (recType == TBIFFRecord.Formula)
            {
                FormulaRecord4 record = RecordFactory2.LoadRecord(this.dataProvider, iOffset, GetVersion()) as FormulaRecord4;
                Ptg[] ptgArray = record.GetExpression();

                // CopyFormArray receives the record's row and column, each plus one, along with
                // both sheet indexes and both ranges.
                record.SetExpression(workbook.FormulaUtil.CopyFormArray(ptgArray, sourceIndex, destIndex, sourceRect, sheetIndex, destRect, record.GetRow() + 1, record.GetColumn() + 1));

                // A same-sheet single-token formula that keys an array range also has the range
                // entry in the table updated.
                if (sourceIndex == destIndex && record.TokenCount == 1 && this.Worksheet.CellRecords.Table.GetArrayRanges().ContainsKey(record.CellKey))
                {
                    CellRange8 pRange = this.Worksheet.CellRecords.Table.GetArrayRanges()[record.CellKey];

                    pRange.SetExpression(ptgArray);

                    int iTop = destRect.Top - sourceRect.Top;
                    int iLeft = destRect.Left - sourceRect.Left;

                    pRange.SetLastRow(pRange.GetFirstRow() > sourceRect.Top ? pRange.GetFirstRow() + iTop : pRange.GetFirstRow());
                    pRange.SetLastColumn(pRange.GetLastColumn() > sourceRect.Top ? pRange.GetLastColumn() + iTop : pRange.GetLastColumn());

                    pRange.SetFirstColumn(pRange.GetFirstRow() > sourceRect.Left ? pRange.GetFirstRow() + iLeft : pRange.GetFirstRow());
                    pRange.SetLastRow(pRange.GetLastRow() > sourceRect.Left ? pRange.GetLastRow() + iLeft : pRange.GetLastRow());
                }

                // The record's size may change after the rewrite, so MoveRecordData receives both
                // the old and the new full size.
                MoveRecordData(iOffset, iUsedSize + 4, record.GetStoreSize(GetVersion()) + 4, record, startPos);
                // iUsedSize switches to the new body size so that the step below lands on the next
                // record in the resized buffer.
                iUsedSize = record.GetStoreSize(GetVersion());
            }
            else if (recType == TBIFFRecord.Array)
            {
                // ARRAY records are adjusted the same way, anchored at their first row and column
                // plus one.
                ArrayFormulaRecord record = RecordFactory2.LoadRecord(this.dataProvider, iOffset, GetVersion()) as ArrayFormulaRecord;
                Ptg[] paFormula = record.GetExpression();

                record.SetExpression(workbook.FormulaUtil.CopyFormArray(paFormula, sourceIndex, destIndex, sourceRect, sheetIndex, destRect, record.GetFirstRow() + 1, record.GetFirstColumn() + 1));

                int iOffsetBak = iUsedSize + 4;
                MoveRecordData(iOffset, iOffsetBak, record.GetStoreSize(GetVersion()) + 4, record, startPos);

                iUsedSize = record.GetStoreSize(GetVersion());
            }

            iOffset += iUsedSize + 4;
        }
    }

    /// <summary>
    /// Shifts the stored cells
    /// </summary>
    /// <param name="rowShift">Row shift</param>
    /// <param name="columnShift">Column shift</param>
    /// <param name="startPos">Handle</param>
    public void ShiftRows(int rowShift, int columnShift, int startPos)
    {
        int iOffset = 0;
        this.minRow += columnShift;
        this.maxColumn += columnShift;

        while (iOffset < this.dataLength)
        {
            TBIFFRecord recType = (TBIFFRecord)this.dataProvider.ReadInt16(iOffset);
            // Each record's body size comes from bytes 2–3. For example, a size of 20 at offset 0
            // puts the next record at offset 24.
            int iUsedSize = this.dataProvider.ReadInt16(iOffset + 2);

            if (recType == TBIFFRecord.Array)
            {
                // ARRAY records are loaded, edited and written back with their unchanged full
                // size.
                ArrayFormulaRecord record = (ArrayFormulaRecord)RecordFactory2.LoadRecord(this.dataProvider, iOffset, GetVersion());
                record.SetFirstColumn(record.GetFirstColumn() + columnShift);
                record.SetLastColumn(record.GetLastColumn() + columnShift);
                record.SetLastColumn(record.GetFirstRow() + rowShift);
                record.SetLastRow(record.GetLastRow() + rowShift);

                int fullRecordSize = iUsedSize + 4;
                MoveRecordData(iOffset, fullRecordSize, fullRecordSize, record, startPos);
            }
            else if (recType != TBIFFRecord.String)
            {
                int row = ReadRowNumber(iOffset);
                WriteRowNumber(iOffset, row + rowShift);
                int column = ReadLastColumn(iOffset);
                WriteLastColumn(iOffset, column + columnShift);

                // MULBLANK and MULRK records hold further column data, which ShiftColumns also
                // moves.
                if (recType == TBIFFRecord.MulBlank || recType == TBIFFRecord.MulRK)
                    MulBlankRecord.ShiftColumns(this.dataProvider, iOffset, iUsedSize, GetVersion(), columnShift);
            }

            iOffset += iUsedSize + 4;
        }
    }

    /// <summary>
    /// Changes the formulas with the given map
    /// </summary>
    /// <param name="workbook">workbook</param>
    /// <param name="xfMap">Xf map</param>
    /// <param name="startPos">Handle</param>
    public void UpdateFormulaArrays(XlsWorkbook workbook, int[] xfMap, int startPos)
    {
        if (xfMap == null)
            throw new ArgumentNullException("xfMap");

        int iOffset = 0;

        while (iOffset < this.dataLength)
        {
            TBIFFRecord recType = (TBIFFRecord)this.dataProvider.ReadInt16(iOffset);
            int iUsedSize = this.dataProvider.ReadInt16(iOffset + 2);

            if (recType == TBIFFRecord.Formula || recType == TBIFFRecord.Array)
            {
                // Both FORMULA and ARRAY records are cast to FormulaRecord3 here, so the factory
                // must return that type for both.
                FormulaRecord3 record = (FormulaRecord3)RecordFactory2.LoadRecord(this.dataProvider, iOffset, GetVersion());
                Ptg[] paFormula = record.GetExpression();
                // ChangeFormulaArray edits the tokens in place, and its result decides only
                // whether the expression is set again.
                if (workbook.FormulaUtil.ChangeFormulaArray(paFormula, xfMap))
                {
                    record.SetExpression(paFormula);
                }

                BiffRecordRaw record1 = record;
                // The record is rewritten even when no token changed, and the step then uses the
                // stored size.
                MoveRecordData(iOffset, iUsedSize + 4, record1.GetStoreSize(GetVersion()) + 4, record1, startPos);

                iUsedSize = record1.GetStoreSize(GetVersion());
            }

            iOffset += iUsedSize + 4;
        }
    }

    /// <summary>
    /// Changes the formulas with the given map
    /// </summary>
    /// <param name="workbook">workbook</param>
    /// <param name="xfMap">Xf map</param>
    /// <param name="startPos">Handle</param>
    public void RemapFormulas(XlsWorkbook workbook, IDictionary<int, int> xfMap, int startPos)
    {
        if (xfMap == null)
            throw new ArgumentNullException("xfMap");

        int iOffset = 0;

        while (iOffset < this.dataLength)
        {
            TBIFFRecord recType = (TBIFFRecord)this.dataProvider.ReadInt16(iOffset);
            int iUsedSize = this.dataProvider.ReadInt16(iOffset + 2);

            if (recType == TBIFFRecord.Formula || recType == TBIFFRecord.Array)
            {
                FormulaRecord3 record = (FormulaRecord3)RecordFactory2.LoadRecord(this.dataProvider, iOffset, GetVersion());
                Ptg[] paFormula = record.GetExpression();
                // This works the same way as UpdateFormulaArrays, except the map is a dictionary,
                // so keys need not be dense indexes.
                if (workbook.FormulaUtil.ChangeFormulaArray(paFormula, xfMap))
                {
                    record.SetExpression(paFormula);
                }

                BiffRecordRaw record1 = record;
                MoveRecordData(iOffset, iUsedSize + 4, record1.GetStoreSize(GetVersion()) + 4, record1, startPos);

                iUsedSize = record1.GetStoreSize(GetVersion());
            }

            iOffset += iUsedSize + 4;
        }
    }

    /// <summary>
    /// Rewrites the formulas that refer to the given cell with the range formula
    /// </summary>
    /// <param name="workbook">workbook</param>
    /// <param name="row">Row of the referenced cell</param>
    /// <param name="column">Column of the referenced cell</param>
    /// <param name="newRecord">Range</param>
    [CLSCompliant(false)]
    internal void ReadFormulaRange(XlsWorkbook workbook, int row, int column, CellRange8 newRecord)
    {
        // One handle is reserved for this call and passed to every MoveRecordData in it.
        int startPos = workbook.ReservedHandle.GetNextHandle();

        // Pending records are written out first so the scan below sees the complete buffer.
        if (HasPendingRecords())
            FlushPendingRecords(false, startPos);

        // Return early when the stored bounds fall outside the range, so the buffer is never
        // scanned.
        if (this.minRow > newRecord.GetLastRow())
            return;

        if (this.maxColumn < newRecord.GetFirstRow())
            return;

        bool containsKey;
        // The scan starts at the record found for the range's first row. It relies on records
        // being ordered, because it stops at the first value past GetLastRow.
        int tempPos = FindRecordOffset(newRecord.GetFirstRow(), out containsKey);
        int rowIndex = -1;

        while (tempPos < this.dataLength)
        {
            TBIFFRecord dataType = (TBIFFRecord)this.dataProvider.ReadInt16(tempPos);
            int nSize = this.dataProvider.ReadInt16(tempPos + 2);

            if (dataType != TBIFFRecord.Array && dataType != TBIFFRecord.String)
            {
                // ReadLastColumn's value is compared against the range's row limits and also
                // passed to CopyFormArray.
                rowIndex = ReadLastColumn(tempPos);

                if (rowIndex > newRecord.GetLastRow())
                    return;

                if (rowIndex >= newRecord.GetFirstRow() && dataType == TBIFFRecord.Formula)
                {
                    FormulaRecord4 oldRecord = (FormulaRecord4)RecordFactory2.LoadRecord(this.dataProvider, tempPos, GetVersion());
                    // A matching formula is flagged for recalculation and for calculation on open,
                    // and is marked as not shared.
                    oldRecord.SetRecalculate(true);
                    oldRecord.SetCalculateOnOpen(true);
                    oldRecord.SetShared(false);
                    Ptg[] paFormula = oldRecord.GetExpression();

                    // Only a single tExp token is considered. It is cast to ReferenceToken to read
                    // the cell it points to.
                    if (paFormula != null && paFormula.Length == 1 && paFormula[0].TokenCode == FormulaToken.tExp)
                    {
                        ReferenceToken ctrlPtg = (ReferenceToken)paFormula[0];

                        // Changes the FormulaRecord according to condition
                        if (ctrlPtg.GetRow() == row && ctrlPtg.GetColumn() == column)
                        {
                            // The range formula's tokens replace the old expression, and nSize
                            // takes the new size so the step stays aligned.
                            Ptg[] ptgs = FormulaUtil.CopyFormArray(newRecord, workbook, oldRecord.GetRow(), rowIndex);
                            oldRecord.SetExpression(ptgs);

                            int nRetSize = oldRecord.GetStoreSize(GetVersion());
                            MoveRecordData(tempPos, nSize + 4, nRetSize + 4, oldRecord, startPos);
                            nSize = nRetSize;
                        }
                    }
                }
            }

            tempPos += nSize + 4;
        }
    }

    /// <summary>
    /// Changes the shared string indexes with the given list
    /// </summary>
    /// <param name="indexList">Index list</param>
    public void MeasureRecords(List<int> indexList)
    {
        // Every LABELSST record's string-table index is replaced with indexList[index]. For
        // example, with a list of [2, 0, 1], a stored index of 1 becomes 0.
        if (indexList == null)
            throw new ArgumentNullException("indexMap");

        int iOffset = 0;

        while (iOffset < this.dataLength)
        {
            TBIFFRecord recType = (TBIFFRecord)this.dataProvider.ReadInt16(iOffset);
            int iUsedSize = this.dataProvider.ReadInt16(iOffset + 2);

            if (recType == TBIFFRecord.LabelSST)
            {
                int SSTIndex = LabelSstWriter.ReadSstIndex(this.dataProvider, iOffset, GetVersion());

                // Indexes at or beyond the list's length are left as they are. The record size
                // never changes, so no data moves.
                if (SSTIndex < indexList.Count)
                {
                    SSTIndex = indexList[SSTIndex];
                    LabelSstWriter.WriteSstIndex(this.dataProvider, iOffset, SSTIndex, GetVersion());
                }
            }

            iOffset += iUsedSize + 4;
        }
    }

    /// <summary>
    /// Finds all the text and return the result and its offset
    /// </summary>
    /// <param name="nRow">row</param>
    /// <param name="nColumn">column</param>
    /// <param name="text">text</param>
    /// <param name="FindType">find type</param>
    /// <returns>array list offset, -1 is not exist</returns>
    public List<long> FindCellIds(int nRow, int nColumn, string text, FindType FindType, int worksheetIndex, bool isMark, XlsWorkbook workbook)
    {
        // This is the same search with ExcelFindOptions.None, so case is ignored and partial
        // matches are allowed.
        return FindCellIds(nRow, nColumn, text, FindType, ExcelFindOptions.None, worksheetIndex, isMark, workbook);
    }

    private bool MatchesText(string val1, string val2, ExcelFindOptions findOptions, XlsWorkbook book)
    {
        // Case is ignored unless the MatchCase flag is set.
        StringComparison compareOption = StringComparison.CurrentCultureIgnoreCase;

        if ((findOptions & ExcelFindOptions.MatchCase) != 0)
        {
            compareOption = StringComparison.CurrentCulture;
        }

        bool flag = (findOptions & ExcelFindOptions.MatchEntireCellContent) != 0;
        bool? flag2 = book.IsStartsOrEndsWith;
        // When whole-cell matching is requested, or the workbook's flag is null, the test passes
        // only if val2 occurs at index 0 of val1. That makes it a prefix test: with case ignored,
        // "Total" contains "tot" at 0, so the result is true.
        if (flag || !flag2.HasValue)
        {
            if (val1.IndexOf(val2, 0, compareOption) != 0)
            {
                return false;
            }
        }
        else if (book.IsStartsOrEndsWith == true)
        {
            // A true flag selects a prefix test and a false flag selects a suffix test, both using
            // the same comparison.
            return val1.StartsWith(val2, compareOption);
        }
        else
        {
            return val1.EndsWith(val2, compareOption);
        }

        return true;
    }

    #endregion

    #endregion

}
