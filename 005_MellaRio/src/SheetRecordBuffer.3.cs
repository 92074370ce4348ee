/*
 * Searches a buffer of binary spreadsheet cell records, each a 2-byte type, a 2-byte data size and
 * that many data bytes, for cells whose text, formula, numeric or boolean/error content matches a
 * query. Each Find method maps the first requested row to a start offset with FindRecord, then
 * walks records forward with SkipRecord until it passes the last requested row or the end of the
 * buffer. Matching cells are returned as indices built from one-based row and column numbers.
 * Formula records are handled together with any Array or String records that directly follow them,
 * so those trailing records are never tested as cells of their own.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;

internal partial class SheetRecordBuffer : IDisposable, IRecordStorage, IIndexedRecord
{
    /// <summary>
    /// Collects indices of text, formula or error cells in rows iFirstRow to iLastRow; a non-None
    /// excelFindDirection switches comparisons to TextMatches, otherwise the test is plain equality
    /// except for shared-string cells.
    /// </summary>
    public List<long> FindCells(int iFirstRow, int iLastRow, string sValue, FindType options, ExcelFindOptions excelFindDirection, int errorCode, bool findFirst, XlsWorkbook book)
    {
        bool flag = (options & FindType.Text) == FindType.Text;
        bool flag2 = (options & FindType.Error) == FindType.Error;
        bool flag4 = (options & FindType.Formula) == FindType.Formula;
        bool flag5 = (options & FindType.FormulaStringValue) == FindType.FormulaStringValue;
        // At least one of the four kinds must be requested, otherwise an ArgumentException is
        // thrown before any scanning.
        if (!flag && !flag4 && !flag2 && !flag5)
        {
            throw new ArgumentException("", "");
        }
        List<long> list = new List<long>();
        // An empty buffer, or a row range that lies wholly outside firstRow..lastRow, yields an
        // empty list with no reads.
        if (this.dataProvider == null || this.length <= 0 || iLastRow < this.firstRow || iFirstRow > this.lastRow)
        {
            return list;
        }
        bool flag3;
        int iOffset = this.FindRecord(iFirstRow, out flag3);
        while (iOffset < this.length)
        {
            TBIFFRecord record2 = (TBIFFRecord)this.dataProvider.ReadInt16(iOffset);
            int iDataSize = this.dataProvider.ReadInt16(iOffset + 2);
            int iCol = this.ReadVersionedValue(iOffset);
            int iRow = this.ReadRecordCount(iOffset);
            // The match flag is reset for every record, so a record of an unhandled type never
            // inherits the previous record's result.
            flag3 = false;
            // The walk relies on records being ordered by row, so the first record past iLastRow
            // ends the search.
            if (iRow > iLastRow)
            {
                return list;
            }
            if (record2 == TBIFFRecord.Formula)
            {
                if (flag4)
                {
                    FormulaRecord2 record7 = (FormulaRecord2)RecordFactory2.CreateRecord(this.dataProvider, iOffset, this.Version());
                    // The formula is rebuilt as text with a leading "=", so a query must include
                    // that sign to match it exactly.
                    string stringFromFormula = "=" + book.FormulaUtil.FormulaToString(record7);
                    flag3 = (excelFindDirection != ExcelFindOptions.None) ? this.TextMatches(stringFromFormula, sValue, excelFindDirection, book) : (stringFromFormula == sValue);
                }
                // The record that follows the formula starts after its 4-byte header plus its
                // data, for example offset 100 with size 30 gives 134.
                int num6 = iOffset + iDataSize + 4;
                if (num6 < this.length)
                {
                    TBIFFRecord nextRecord = (TBIFFRecord)this.dataProvider.ReadInt16(num6);
                    if (nextRecord == TBIFFRecord.Array)
                    {
                        // Moving iOffset onto the trailing record makes the SkipRecord call at the
                        // end of the loop step past it as well as past the formula.
                        iOffset = num6;
                        num6 = this.SkipRecord(num6);
                        nextRecord = (TBIFFRecord)this.dataProvider.ReadInt16(num6);
                    }
                    if (nextRecord == TBIFFRecord.String)
                    {
                        iOffset = num6;
                        if (flag5)
                        {
                            FormulaRecord record4 = (FormulaRecord)RecordFactory2.CreateRecord(this.dataProvider, num6, this.Version());
                            string str2 = record4.GetValue();
                            // When FormulaStringValue is requested, the cached string result
                            // replaces any match already found on the formula text for this cell.
                            flag3 = (excelFindDirection != ExcelFindOptions.None) ? this.TextMatches(str2, sValue, excelFindDirection, book) : (str2 == sValue);
                        }
                    }
                }
            }
            else if (record2 == TBIFFRecord.LabelSST)
            {
                int sstIndex = LabelSstRecord.ReadIndex(this.dataProvider, iOffset, this.Version());
                string str = book.InnerSST[sstIndex].GetText();
                // Without find options, shared-string text is matched as a case-insensitive
                // substring, so "tot" matches "Total", unlike the exact equality used for Label
                // records.
                flag3 = (excelFindDirection != ExcelFindOptions.None) ? this.TextMatches(str, sValue, excelFindDirection, book) : str.ToLower().Contains(sValue.ToLower());
            }
            else if (record2 == TBIFFRecord.Label)
            {
                if (flag)
                {
                    StringRecord2 record3 = (StringRecord2)RecordFactory2.CreateRecord(this.dataProvider, iOffset, this.Version());
                    flag3 = (excelFindDirection != ExcelFindOptions.None) ? this.TextMatches(record3.GetValue(), sValue, excelFindDirection, book) : (record3.GetValue() == sValue);
                }
            }
            else if (record2 == TBIFFRecord.BoolErr)
            {
                if (flag2)
                {
                    CellRecord8 record8 = (CellRecord8)RecordFactory2.CreateRecord(this.dataProvider, iOffset, this.Version());
                    // A BoolErr record holds either a boolean or an error code; only error records
                    // whose code equals errorCode match here.
                    flag3 = record8.IsErrorCode() && record8.GetValue() == errorCode;
                }
            }
            if (flag3)
            {
                // Rows and columns are read zero-based and shifted to one-based, so row 0, column
                // 2 becomes GetCellIndex(1, 3).
                long item = CellAddressFormatter.GetCellIndex(iRow + 1, iCol + 1);
                list.Add(item);
                // With findFirst the search stops at the first match, so the list then holds at
                // most one index.
                if (findFirst)
                {
                    return list;
                }
            }
            iOffset = this.SkipRecord(iOffset);
        }
        return list;
    }

    /// <summary>
    /// Compares source with destination, ignoring case unless MatchCase is set, using the
    /// workbook's IsStartsOrEndsWith setting to pick the test.
    /// </summary>
    private bool TextMatches(string source, string destination, ExcelFindOptions option, XlsWorkbook book)
    {
        StringComparison comparisonType = ((option & ExcelFindOptions.MatchCase) == ExcelFindOptions.None) ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
        bool flag = (option & ExcelFindOptions.MatchEntireCellContent) != ExcelFindOptions.None;
        bool? isStartsOrEndsWith = book.IsStartsOrEndsWith;
        // With no start/end preference, or with MatchEntireCellContent set, the test is whether
        // destination occurs at position 0 of source, so "Total sum" matches "tot" when case is
        // ignored.
        if (!isStartsOrEndsWith.HasValue || flag)
        {
            return source.IndexOf(destination, 0, comparisonType) == 0;
        }
        // True selects a prefix test and false a suffix test.
        if (book.IsStartsOrEndsWith == true)
        {
            return source.StartsWith(destination, comparisonType);
        }
        return source.EndsWith(destination, comparisonType);
    }

    /// <summary>
    /// Collects indices of cells whose numeric value equals dValue exactly, reading stored formula
    /// results when FormulaValue is set and Number or RK cells when Number is set.
    /// </summary>
    public List<long> FindNumeric(int iFirstRow, int iLastRow, double dValue, FindType options, bool findFirst, XlsWorkbook book)
    {
        bool flag2 = (options & FindType.FormulaValue) != FindType.None;
        bool flag3 = (options & FindType.Number) != FindType.None;
        if (!flag2 && !flag3)
        {
            throw new ArgumentException("", "");
        }
        List<long> list = new List<long>();
        if (this.dataProvider == null || this.length <= 0 || iLastRow < this.firstRow || iFirstRow > this.lastRow)
        {
            return list;
        }
        bool flag;
        // FlushCellBlock runs before the start offset is looked up, which the text and error
        // searches do not do.
        this.FlushCellBlock(false, book.ReservedHandle.GetDefaultHandle());
        int iOffset = this.FindRecord(iFirstRow, out flag);
        while (iOffset < this.length)
        {
            TBIFFRecord tBIFFRecord2 = (TBIFFRecord)this.dataProvider.ReadInt16(iOffset);
            int iDataSize = (int)this.dataProvider.ReadInt16(iOffset + 2);
            int iCol = this.ReadVersionedValue(iOffset);
            int iRow = this.ReadRecordCount(iOffset);
            flag = false;
            if (iRow > iLastRow)
            {
                return list;
            }
            if (tBIFFRecord2 == TBIFFRecord.Formula)
            {
                if (flag2)
                {
                    FormulaRecord2 formulaRecord = (FormulaRecord2)RecordFactory2.CreateRecord(this.dataProvider, iOffset, this.Version());
                    // Doubles are compared with ==, so a value such as 0.1 + 0.2 does not equal
                    // 0.3.
                    flag = (formulaRecord.GetNumberValue() == dValue);
                }
                int num = iOffset + iDataSize + 4;
                if (num < this.length)
                {
                    TBIFFRecord nextRecord = (TBIFFRecord)this.dataProvider.ReadInt16(num);
                    // Every run of Array and String records after a formula is absorbed here,
                    // leaving iOffset on the last of them so the loop's final skip moves past the
                    // whole group.
                    while (nextRecord == TBIFFRecord.Array || nextRecord == TBIFFRecord.String)
                    {
                        iOffset = num;
                        num = this.SkipRecord(num);
                        nextRecord = (TBIFFRecord)this.dataProvider.ReadInt16(num);
                    }
                }
            }
            else if ((tBIFFRecord2 == TBIFFRecord.Number || tBIFFRecord2 == TBIFFRecord.RK) && flag3)
            {
                IRkValue rKRecord = (IRkValue)RecordFactory2.CreateRecord(this.dataProvider, iOffset, this.Version());
                flag = (rKRecord.GetNumberValue() == dValue);
            }
            if (flag)
            {
                long item = CellAddressFormatter.GetCellIndex(iRow + 1, iCol + 1);
                list.Add(item);
                if (findFirst)
                {
                    return list;
                }
            }
            iOffset = this.SkipRecord(iOffset);
        }
        return list;
    }

    /// <summary>
    /// Finds BoolErr cells whose stored byte equals RecordValue, where isError chooses error
    /// records (true) or boolean records (false); formula records never match and are only stepped
    /// over.
    /// </summary>
    public List<long> FindByFormulaType(int iFirstRow, int iLastRow, byte RecordValue, bool isError, bool findFirst, XlsWorkbook book)
    {
        List<long> list = new List<long>();
        if (this.dataProvider == null || this.length <= 0 || iLastRow < this.firstRow || iFirstRow > this.lastRow)
        {
            return list;
        }
        bool flag;
        int iOffset = this.FindRecord(iFirstRow, out flag);
        while (iOffset < this.length)
        {
            TBIFFRecord record2 = (TBIFFRecord)this.dataProvider.ReadInt16(iOffset);
            int num3 = this.dataProvider.ReadInt16(iOffset + 2);
            int iCol = this.ReadVersionedValue(iOffset);
            int iRow = this.ReadRecordCount(iOffset);
            flag = false;
            if (iRow > iLastRow)
            {
                return list;
            }
            if (record2 == TBIFFRecord.Formula)
            {
                int num = iOffset + num3 + 4;
                if (num < this.length)
                {
                    TBIFFRecord nextRecord = (TBIFFRecord)this.dataProvider.ReadInt16(num);
                    // Trailing String and Array records are skipped together with their formula,
                    // so the final SkipRecord lands on the next cell record.
                    while (nextRecord == TBIFFRecord.String || (num < this.length && nextRecord == TBIFFRecord.Array))
                    {
                        iOffset = num;
                        num = this.SkipRecord(num);
                        nextRecord = (TBIFFRecord)this.dataProvider.ReadInt16(num);
                    }
                }
            }
            else if (record2 == TBIFFRecord.BoolErr)
            {
                CellRecord8 record3 = (CellRecord8)RecordFactory2.CreateRecord(this.dataProvider, iOffset, this.Version());
                // Both the kind and the value must agree, so a boolean record with value 1 does
                // not match a search for error code 1.
                flag = record3.IsErrorCode() == isError && record3.GetValue() == RecordValue;
            }
            if (flag)
            {
                long item = CellAddressFormatter.GetCellIndex(iRow + 1, iCol + 1);
                list.Add(item);
                if (findFirst)
                {
                    return list;
                }
            }
            iOffset = this.SkipRecord(iOffset);
        }
        return list;
    }

    /// <summary>
    /// Appends to lstOffsets the cell index of every shared-string cell whose string index is a key
    /// of dicBOF; the dictionary's values are never read.
    /// </summary>
    public void CollectCells(Dictionary<int, object> dicBOF, List<long> lstOffsets)
    {
        if (dicBOF == null || dicBOF.Count == 0 || this.length <= 0)
        {
            return;
        }
        // The scan starts at offset 0 and covers the whole buffer, regardless of any row range.
        int num = 0;
        while (num < this.length)
        {
            TBIFFRecord tBIFFRecord = (TBIFFRecord)this.dataProvider.ReadInt16(num);
            if (tBIFFRecord == TBIFFRecord.LabelSST)
            {
                int num2 = LabelSstRecord.ReadIndex(this.dataProvider, num, this.Version());
                if (dicBOF.ContainsKey(num2))
                {
                    int num3 = this.ReadVersionedValue(num) + 1;
                    int num4 = this.ReadRecordCount(num) + 1;
                    lstOffsets.Add(CellAddressFormatter.GetCellIndex(num4, num3));
                }
            }
            num = this.SkipRecord(num);
        }
    }

    /// <summary>
    /// Steps past the record at iOffset and then past any String or Array records that follow it,
    /// returning the offset of the next other record or a value at or beyond length.
    /// </summary>
    public int SkipRecord2(int iOffset)
    {
        TBIFFRecord tBIFFRecord = TBIFFRecord.Unknown;
        while (iOffset < this.length)
        {
            int dataSize = this.dataProvider.ReadInt16(iOffset + 2);
            // For example, a record at 0 with size 20 moves the offset to 24; a String of size 8
            // there moves it to 36, where a Number record ends the loop.
            iOffset += 4 + dataSize;
            if (iOffset >= this.length)
            {
                break;
            }
            tBIFFRecord = (TBIFFRecord)this.dataProvider.ReadInt16(iOffset);
            if (tBIFFRecord != TBIFFRecord.String && tBIFFRecord != TBIFFRecord.Array)
            {
                break;
            }
        }
        return iOffset;
    }
}
