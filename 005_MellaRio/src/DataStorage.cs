/*
 * Scans a block of BIFF cell records held by a data provider and collects packed addresses of
 * cells whose text, formula, number, boolean or error value matches a search. Each record has a
 * two-byte type and a two-byte body size, followed by the body. The Find methods start at an
 * offset from FindRecordOffset and advance with SkipRecord2. Formula records are handled together
 * with any Array or String records that follow them. Addresses come from
 * CellAddressHelper.GetCellIndex, given a one-based column and row.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

internal partial class DataStorage : IDisposable, IRecordStorage, IBlockWriter
{
    #region Search
    /// <summary>
    /// Returns packed addresses of matching formula-text, label, shared-string, formula-string and
    /// error cells, and returns right after the first hit when isFindFirst is set. With zero
    /// searchOptions, formula text, labels and formula strings are compared by exact equality. With
    /// any other options, the comparison goes through MatchText.
    /// </summary>
    public List<long> FindCells(
        int col,
        int row,
        string searchValue,
        FindType findType,
        ExcelFindOptions searchOptions,
        int errorCode,
        bool isFindFirst,
        XlsWorkbook workbook
        )
    {
        List<long> addresses = null;
        // findType is a flag set, and each bit enables one kind of comparison below; for example,
        // Text | Error enables label and error matching but not formula text.
        bool isValueIncluded = (findType & FindType.Text) == FindType.Text;
        bool isErrorIncluded = (findType & FindType.Error) == FindType.Error;
        bool isFormulaIncluded = (findType & FindType.Formula) == FindType.Formula;
        bool isFormulaStringValueIncluded = (findType & FindType.FormulaStringValue) == FindType.FormulaStringValue;

        // At least one supported flag must be set; otherwise the method throws an
        // ArgumentException naming findType.
        if (!isValueIncluded && !isFormulaIncluded && !isErrorIncluded && !isFormulaStringValueIncluded)
            throw new ArgumentException("No supported search type was specified.", "findType");

        addresses = new List<long>();

        // Empty storage, or a request outside the stored bounds, yields an empty list rather than
        // null.
        if (this.dataProvider == null)
            return addresses;

        if (this.dataLength <= 0)
            return addresses;

        if (this.firstRow > row)
            return addresses;

        if (col > this.firstColumn)
            return addresses;

        bool isFound;
        // The found flag from FindRecordOffset is not used afterwards, because isFound is reset
        // for each record.
        int ptr = FindRecordOffset(col, out isFound);

        while (ptr < this.dataLength)
        {
            TBIFFRecord record = (TBIFFRecord)(this.dataProvider.ReadInt16(ptr));

            // The size excludes the four-byte header, so the next record starts at ptr +
            // recordSize + 4.
            int recordSize = this.dataProvider.ReadInt16(ptr + 2);

            int recordRow = this.ReadVersionedValue(ptr);
            int recordCol = this.ReadVersionedIndex(ptr);

            // Resetting here keeps a hit on one record from carrying over to the next.
            isFound = false;

            // Scanning ends at the first record whose ReadVersionedIndex value exceeds row, so
            // later records are never examined.
            if (recordCol > row)
                break;

            if (record == TBIFFRecord.Formula)
            {
                if (isFormulaIncluded)
                {
                    FormulaRecord fla = (FormulaRecord)RecordFactory.ParseRecordStructure(this.dataProvider, ptr, this.GetVersion());
                    // A leading "=" is added to the formatted formula, so searches compare against
                    // text such as "=SUM(A1:A2)".
                    string fla_str = "=" + workbook.FormulaUtil.FormatFormula(fla);

                    if (searchOptions != 0)
                        isFound = MatchText(fla_str, searchValue, searchOptions, workbook);
                    else
                        isFound = fla_str == searchValue;
                }

                // An Array record, then a String record holding the cached text result, may follow
                // a formula. Both are consumed here so they are not read as separate cells.
                int nextRecordOffset = ptr + recordSize + 4;
                if (nextRecordOffset < this.dataLength)
                {
                    record = (TBIFFRecord)(this.dataProvider.ReadInt16(nextRecordOffset));
                    if (record == TBIFFRecord.Array)
                    {
                        // Moving ptr onto the trailing record makes the final SkipRecord2 step
                        // past it. The reported address still uses the formula's row and column,
                        // read before the move.
                        ptr = nextRecordOffset;
                        nextRecordOffset = this.SkipRecord2(nextRecordOffset);
                        record = (TBIFFRecord)(this.dataProvider.ReadInt16(nextRecordOffset));
                    }

                    if (record == TBIFFRecord.String)
                    {
                        ptr = nextRecordOffset;
                        // A formula-string match overwrites the formula-text result for the same
                        // cell, so a text hit followed by a string miss reports no match.
                        if (isFormulaStringValueIncluded)
                        {
                            LabelRecord stringRecord = (LabelRecord)RecordFactory.ParseRecordStructure(this.dataProvider, nextRecordOffset, this.GetVersion());
                            if (searchOptions != 0)
                                isFound = MatchText(stringRecord.GetText(), searchValue, searchOptions, workbook);
                            else
                                isFound = stringRecord.GetText() == searchValue;
                        }
                    }
                }
            }
            else if (record == TBIFFRecord.LabelSST)
            {
                // Shared-string cells store only an index, and the text is resolved through the
                // workbook's InnerSST table.
                int recIndex = LabelSstReader.GetSstIndex(this.dataProvider, ptr, this.GetVersion());
                string value = workbook.InnerSST[recIndex].GetText();

                // With no options, this branch matches case-insensitively on a substring; for
                // example, "ell" matches "Hello". Labels, by contrast, need exact equality.
                if (searchOptions != 0)
                    isFound = MatchText(value, searchValue, searchOptions, workbook);
                else
                    isFound = value.ToLower().Contains(searchValue.ToLower());
            }
            else if (record == TBIFFRecord.Label)
            {
                if (isValueIncluded)
                {
                    LabelRecord2 label = (LabelRecord2)RecordFactory.ParseRecordStructure(this.dataProvider, ptr, this.GetVersion());
                    if (searchOptions != 0)
                        isFound = MatchText(label.GetText(), searchValue, searchOptions, workbook);
                    else
                        isFound = label.GetText() == searchValue;
                }
            }
            else if (record == TBIFFRecord.BoolErr)
            {
                if (isErrorIncluded)
                {
                    BoolErrRecord boolErr = (BoolErrRecord)RecordFactory.ParseRecordStructure(this.dataProvider, ptr, this.GetVersion());
                    // Only error values count here; a boolean with the same byte value is not a
                    // match.
                    isFound = boolErr.IsError() && boolErr.GetValue() == errorCode;
                }
            }

            if (isFound)
            {
                // Stored row and column are zero-based, and adding one gives the pair GetCellIndex
                // takes; for example, stored (0,0) becomes (1,1).
                long addr = CellAddressHelper.GetCellIndex(recordCol + 1, recordRow + 1);
                addresses.Add(addr);

                if (isFindFirst)
                    return addresses;
            }

            ptr = this.SkipRecord2(ptr);
        }

        return addresses;
    }

    /// <summary>
    /// With MatchCase, the comparison is case-sensitive under the current culture; without it, case
    /// is ignored. If the workbook's IsStartsOrEndsWith has no value, or MatchEntireCellContent is
    /// set, the result is a test at index zero. Otherwise true means starts-with and false means
    /// ends-with.
    /// </summary>
    private bool MatchText(string sourceString, string searchString, ExcelFindOptions searchOptions, XlsWorkbook workbook)
    {
        StringComparison comparison = (searchOptions & ExcelFindOptions.MatchCase) != 0
            ? StringComparison.CurrentCulture
            : StringComparison.CurrentCultureIgnoreCase;
        bool matchEntireCell = (searchOptions & ExcelFindOptions.MatchEntireCellContent) != 0;

        if (!workbook.IsStartsOrEndsWith.HasValue || matchEntireCell)
        {
            // IndexOf returns 0 only when sourceString begins with searchString; for example,
            // "abc" against "ab" gives true, and "abc" against "bc" gives false.
            return sourceString.IndexOf(searchString, 0, comparison) == 0;
        }

        if (workbook.IsStartsOrEndsWith.GetValueOrDefault())
            return sourceString.StartsWith(searchString, comparison);

        return sourceString.EndsWith(searchString, comparison);
    }

    /// <summary>
    /// Numeric counterpart of FindCells. FormulaValue compares a formula's cached value, and Number
    /// compares Number and RK records. Both use exact double equality, so values that differ in the
    /// last bit do not match.
    /// </summary>
    public List<long> FindNumbers(int col,
        int row,
        double searchValue,
        FindType findType, bool isFindFirst, XlsWorkbook workbook)
    {
        List<long> addresses = null;
        bool isValueIncluded = ((findType & FindType.FormulaValue) != 0);
        bool isNumberIncluded = ((findType & FindType.Number) != 0);

        if (!isValueIncluded && !isNumberIncluded)
            throw new ArgumentException("No supported search type was specified.", "findType");

        addresses = new List<long>();

        if (this.dataProvider == null)
            return addresses;

        if (this.dataLength <= 0)
            return addresses;

        if (this.firstRow > row)
            return addresses;

        if (col > this.firstColumn)
            return addresses;

        // Pending block data is flushed through the workbook's reserved handle before this scan
        // reads the provider.
        this.FlushBlock(false, workbook.ReservedHandle.GetHandle());

        bool isFound;
        int ptr = FindRecordOffset(col, out isFound);

        while (ptr < this.dataLength)
        {
            TBIFFRecord record = (TBIFFRecord)(this.dataProvider.ReadInt16(ptr));

            int recordSize = this.dataProvider.ReadInt16(ptr + 2);

            int recordRow = this.ReadVersionedValue(ptr);
            int recordCol = this.ReadVersionedIndex(ptr);

            isFound = false;

            if (recordCol > row)
                break;

            if (record == TBIFFRecord.Formula)
            {
                if (isValueIncluded)
                {
                    FormulaRecord fla = (FormulaRecord)RecordFactory.ParseRecordStructure(this.dataProvider, ptr, this.GetVersion());
                    isFound = fla.GetValue() == searchValue;
                }

                int nextRecordOffset = ptr + recordSize + 4;
                if (nextRecordOffset < this.dataLength)
                {
                    record = (TBIFFRecord)(this.dataProvider.ReadInt16(nextRecordOffset));
                    // Unlike FindCells, this skips any run of Array and String records after a
                    // formula, because no text is compared here.
                    while (record == TBIFFRecord.Array || record == TBIFFRecord.String)
                    {
                        ptr = nextRecordOffset;
                        nextRecordOffset = this.SkipRecord2(nextRecordOffset);
                        record = (TBIFFRecord)(this.dataProvider.ReadInt16(nextRecordOffset));
                    }
                }
            }
            else if (record == TBIFFRecord.Number || record == TBIFFRecord.RK)
            {
                if (isNumberIncluded)
                {
                    // The cast requires ParseRecordStructure to return a NumberRecord for both
                    // Number and RK records, so both encodings compare through GetValue.
                    NumberRecord vrec = (NumberRecord)RecordFactory.ParseRecordStructure(this.dataProvider, ptr, this.GetVersion());
                    isFound = vrec.GetValue() == searchValue;
                }
            }

            if (isFound)
            {
                long addr = CellAddressHelper.GetCellIndex(recordCol + 1, recordRow + 1);
                addresses.Add(addr);

                if (isFindFirst)
                    return addresses;
            }

            ptr = this.SkipRecord2(ptr);
        }

        return addresses;
    }

    /// <summary>
    /// Returns addresses of BoolErr cells whose error flag equals isError and whose byte value
    /// equals searchValue. For example, isError false with value 1 finds booleans stored as 1.
    /// Bounds checks and stopping rules match the other Find methods.
    /// </summary>
    public List<long> FindBooleanErrors(int col,
        int row,
        byte searchValue, bool isError,
         bool isFindFirst, XlsWorkbook workbook)
    {
        List<long> addresses = new List<long>();

        if (this.dataProvider == null)
            return addresses;

        if (this.dataLength <= 0)
            return addresses;

        if (this.firstRow > row)
            return addresses;

        if (col > this.firstColumn)
            return addresses;

        bool isFound;
        int ptr = FindRecordOffset(col, out isFound);

        while (ptr < this.dataLength)
        {
            TBIFFRecord record = (TBIFFRecord)(this.dataProvider.ReadInt16(ptr));

            int recordSize = this.dataProvider.ReadInt16(ptr + 2);

            int recordRow = this.ReadVersionedValue(ptr);
            int recordCol = this.ReadVersionedIndex(ptr);

            isFound = false;

            if (recordCol > row)
                break;

            if (record == TBIFFRecord.Formula)
            {
                // Formula cells are never matched here; their trailing Array and String records
                // are stepped over so they are not read as cells.
                int nextRecordOffset = ptr + recordSize + 4;
                if (nextRecordOffset < this.dataLength)
                {
                    record = (TBIFFRecord)(this.dataProvider.ReadInt16(nextRecordOffset));
                    // Array records are skipped only while inside the data length, but String
                    // records are skipped without that check.
                    while ((nextRecordOffset < this.dataLength && record == TBIFFRecord.Array)
                        || record == TBIFFRecord.String)
                    {
                        ptr = nextRecordOffset;
                        nextRecordOffset = this.SkipRecord2(nextRecordOffset);
                        record = (TBIFFRecord)(this.dataProvider.ReadInt16(nextRecordOffset));
                    }
                }
            }
            else if (record == TBIFFRecord.BoolErr)
            {
                // The error flag and the byte value must both agree; a boolean 1 and an error with
                // code 1 are told apart by IsError.
                BoolErrRecord vrec = (BoolErrRecord)RecordFactory.ParseRecordStructure(this.dataProvider, ptr, this.GetVersion());
                isFound = vrec.IsError() == isError && vrec.GetValue() == searchValue;
            }

            if (isFound)
            {
                long addr = CellAddressHelper.GetCellIndex(recordCol + 1, recordRow + 1);
                addresses.Add(addr);

                if (isFindFirst)
                    return addresses;
            }

            ptr = this.SkipRecord2(ptr);
        }

        return addresses;
    }

    /// <summary>
    /// Adds the keys of shared-string cells whose string index is in the dictionary.
    /// </summary>
    public void CollectCellKeys(Dictionary<int, object> value, List<long> addresses)
    {

        // A null or empty dictionary returns at once and leaves the caller's list untouched.
        if (value == null)
            return;

        if (value.Count == 0)
            return;

        if (this.dataLength <= 0)
            return;

        // Unlike the Find methods, this scan starts at offset zero and covers every record, with
        // no row or column bounds.
        int ptr = 0;

        while (ptr < this.dataLength)
        {
            TBIFFRecord record = (TBIFFRecord)(this.dataProvider.ReadInt16(ptr));
            if (record != TBIFFRecord.LabelSST)
            {
                ptr = this.SkipRecord2(ptr);
                continue;
            }

            int index = LabelSstReader.GetSstIndex(this.dataProvider, ptr, this.GetVersion());
            // Only the dictionary's keys are consulted; its values are ignored.
            if (!value.ContainsKey(index))
            {
                ptr = this.SkipRecord2(ptr);
                continue;
            }

            int recordRow = this.ReadVersionedValue(ptr) + 1;
            int recordCol = this.ReadVersionedIndex(ptr) + 1;

            // Keys are appended to the caller's list with no duplicate check, so repeated calls
            // can add the same cell twice.
            addresses.Add(CellAddressHelper.GetCellIndex(recordCol, recordRow));

            ptr = this.SkipRecord2(ptr);
        }
    }

    /// <summary>
    /// Returns the offset after the record at offset plus any Array or String records that directly
    /// follow it. An offset at or past the end is returned unchanged. For example, a record with a
    /// 20-byte body at offset 0, followed by a String with a 6-byte body, gives 24 and then 34.
    /// </summary>
    public int SkipRecord(int offset)
    {
        if (offset >= this.dataLength)
            return offset;

        offset += 4 + this.dataProvider.ReadInt16(offset + 2);

        // The loop stops at the first record of another type or at the end of the data, so a
        // Formula followed by a Label returns the Label's offset.
        while (offset < this.dataLength)
        {
            TBIFFRecord record = (TBIFFRecord)(this.dataProvider.ReadInt16(offset));
            if (record != TBIFFRecord.Array && record != TBIFFRecord.String)
                break;

            offset += 4 + this.dataProvider.ReadInt16(offset + 2);
        }

        return offset;
    }
    #endregion
}
