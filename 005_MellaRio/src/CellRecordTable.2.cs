/*
 * Stores a worksheet's cell records as one BiffRecordReader per row in a RowList2. It tracks the
 * span of occupied rows in m_firstRow and m_lastRow, both -1 when empty, plus a logical row count
 * that bounds GetCell and SetCell. Rows are filled in one of two ways. ReadRecords walks a BIFF
 * record stream one cell record at a time. ReadRows jumps through an index of DBCell offsets, and
 * on failure it rewinds the stream and clears the rows it read. Shared-formula ranges found while
 * reading are held in CellMap, keyed by packed cell address, until ApplyCellRanges passes them to
 * the rows. Most bulk operations loop over the occupied span, skip null rows and forward to the
 * row reader with the application's column count.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

#endregion

internal partial class CellRecordTable : ICloneable, IDisposable
{
    #region Construction

    /// <summary>
    /// Runtime constructor.
    /// </summary>
    internal CellRecordTable(int rowCount, IInternalWorksheet worksheet)
    {
        m_worksheet = worksheet;
        m_workbook = worksheet.ParentWorkbook;
        // Only the logical row count is set here; m_rows starts empty from its field initializer
        // and the span stays at -1.
        m_rowCount = rowCount;
    }

    /// <summary>
    /// Builds a table for the given worksheet with the source's row count. Without copyRows the
    /// table is empty; with it, the source's span is copied and each non-null source row is cloned
    /// using this table's workbook HeapHandle.
    /// </summary>
    internal CellRecordTable(CellRecordTable source, bool copyRows, IInternalWorksheet worksheet)
    {
        m_rowCount = source.m_rowCount;
        m_worksheet = worksheet;
        m_workbook = worksheet.ParentWorkbook;
        if (copyRows)
        {
            m_firstRow = source.m_firstRow;
            m_lastRow = source.m_lastRow;
            // Walks every index below m_rowCount rather than only the source's occupied span;
            // empty slots are skipped.
            for (int i = 0; i < m_rowCount; i++)
            {
                var tmp = source.Rows.GetRow(i);
                if (tmp == null)
                    continue;

                // m_rows.SetRow is called directly instead of SetRow because the span was already
                // copied from the source above.
                m_rows.SetRow(i, (BiffRecordReader)tmp.Clone(m_workbook.HeapHandle));
            }
        }
    }

    #endregion Construction

    #region dispose
    /// <summary>
    /// Disposes each non-null row in the occupied span, then sets the span and row count to -1 and
    /// drops the rows, the workbook and the cell map. A second call returns at once because of
    /// m_isDisposed.
    /// </summary>
    public void Dispose()
    {
        if (m_isDisposed)
            return;

        if (m_firstRow >= 0)
        {
            for (int i = m_firstRow; i <= m_lastRow; i++)
            {
                BiffRecordReader row = m_rows.GetRow(i);
                if (row == null)
                    continue;

                row.Dispose();
            }
        }

        m_firstRow = -1;
        m_lastRow = -1;
        m_rowCount = -1;
        m_rows = null;
        m_isDisposed = true;
        m_workbook = null;
        if (m_cellMap != null)
        {
            m_cellMap.Clear();
            m_cellMap = null;
        }
        // After an explicit Dispose the finalizer would only hit the m_isDisposed guard, so it is
        // suppressed.
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs the same Dispose path when the table is collected without an explicit Dispose call.
    /// </summary>
    ~CellRecordTable()
    {
        Dispose();
    }
    #endregion

    /// <summary>
    /// Deep copy for the same worksheet: the copy constructor is called with copyRows set, so every
    /// row is cloned.
    /// </summary>
    public virtual object Clone()
    {
        return new CellRecordTable(this, true, m_worksheet);
    }

    /// <summary>
    /// Same deep copy, but the rows are cloned onto the target worksheet's workbook heap and the
    /// copy is bound to that worksheet.
    /// </summary>
    public virtual object Clone(IInternalWorksheet worksheet)
    {
        return new CellRecordTable(this, true, worksheet);
    }

    #region Methodes

    internal CollectionOwner Application
    {
        get { return m_workbook.AppImplementation; }
    }

    public RowList2 Rows
    {
        get { return m_rows; }
    }

    public int RowCount
    {
        get { return m_rowCount; }
    }

    /// <summary>
    /// Resizes the row list and clamps both ends of the span with Math.Min. Example: span 3..10
    /// with value 5 becomes 3..5. An empty span stays at -1 because -1 is already the smaller
    /// value.
    /// </summary>
    public void SetRowCount(int value)
    {
        m_rowCount = value;
        m_rows.SetCount(value);
        m_lastRow = Math.Min(m_lastRow, value);
        m_firstRow = Math.Min(m_firstRow, value);
    }

    public int FirstRowIndex
    {
        get { return m_firstRow; }
    }

    public int LastRowIndex
    {
        get { return m_lastRow; }
    }

    /// <summary>
    /// Uses a zero-based row and column. Returns null for a row outside 0..m_rowCount-1 or an
    /// absent row; otherwise the row looks up the cell within the application's column count.
    /// </summary>
    public object GetCell(int row, int column)
    {
        if (row >= m_rowCount || row < 0)
            return null;

        BiffRecordReader record = Rows.GetRow(row);
        if (record == null)
            return null;

        return record.GetCellRecord(column, Application.GetColumnCount());
    }

    /// <summary>
    /// Throws for a row outside 0..m_rowCount-1. Because create is value != null, a null value
    /// never creates a missing row, so clearing a cell in an absent row does nothing. A non-null
    /// value must be a CellRecord7, and a new row gets the worksheet's default print row height.
    /// </summary>
    public void SetCell(int row, int column, object value)
    {
        if (row >= m_rowCount || row < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetText("", 12));

        BiffRecordReader record = GetOrCreateRow(row, m_worksheet.DefaultPrintRowHeight, value != null, m_workbook.Version);
        if (record == null)
            return;

        // The row is rebound to the workbook and worksheet on every call, including rows created
        // earlier by other paths.
        record.Initialize(m_workbook, row);
        record.SetWorksheet(m_worksheet);
        record.SetCellRecord(column, (CellRecord7)value, Application.GetColumnCount());
    }

    /// <summary>
    /// Creates the dictionary on first access, so reading this property never returns null.
    /// </summary>
    public Dictionary<long, CellRange8> CellMap
    {
        get
        {
            if (m_cellMap == null)
                m_cellMap = new Dictionary<long, CellRange8>();
            return m_cellMap;
        }
    }

    /// <summary>
    /// Counts without creating the dictionary, so ApplyCellRanges on a table that never saw a
    /// shared range allocates nothing.
    /// </summary>
    private int CellMapCount
    {
        get
        {
            if (m_cellMap == null)
                return 0;
            return m_cellMap.Count;
        }
    }

    public XlsWorkbook Workbook
    {
        get { return m_workbook; }
    }

    /// <summary>
    /// Nulls and disposes every row in the span but leaves m_firstRow and m_lastRow unchanged.
    /// ReadRows uses it to discard partly read rows.
    /// </summary>
    public void CompactRows()
    {
        if (m_firstRow == -1)
            return;

        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader row = m_rows.GetRow(i);
            m_rows.SetRow(i, null);
            if (row != null)
                row.Dispose();
        }
    }

    /// <summary>
    /// Creates a row with the workbook's default XF index but does not store it; GetOrCreateRow
    /// does that. The first Initialize argument is 4 for the 97-2003 format and 8 for the 2007,
    /// 2010, 2013 and 2016 versions. Any other version throws ArgumentOutOfRangeException.
    /// </summary>
    public virtual BiffRecordReader CreateRow(int row, int height, ExcelVersion version)
    {
        BiffRecordReader record = new BiffRecordReader(row, height, m_workbook.DefaultXFIndex);
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                record.Initialize(4, Application.GetColumnCount(), version);
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                record.Initialize(8, Application.GetColumnCount(), version);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        return record;
    }

    /// <summary>
    /// Returns false for a row outside 0..m_rowCount-1, a missing row list or an absent row;
    /// otherwise the row decides for the zero-based column.
    /// </summary>
    public bool HasFormula(int row, int column)
    {
        if (row < 0 || row >= m_rowCount)
            return false;
        if (m_rows == null)
            return false;

        BiffRecordReader record = m_rows.GetRow(row);
        if (record == null)
            return false;

        return record.HasFormulaAt(column);
    }

    /// <summary>
    /// Finds the array record a formula cell points at. Only a Formula record whose token list is
    /// exactly one ReferenceToken qualifies, and the referenced row and column are looked up in
    /// this same table. Any other record type, token shape or a missing row gives null; a null
    /// record throws.
    /// </summary>
    [CLSCompliant(false)]
    internal ArrayFormulaRecord GetArrayFormula(CellRecord7 record)
    {
        if (record == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 7));
        if (record.TypeCode != TBIFFRecord.Formula)
            return null;

        FormulaRecord4 formula = (FormulaRecord4)record;
        Ptg[] tokens = formula.GetTokens();
        if (tokens == null || tokens.Length != 1)
            return null;

        ReferenceToken reference = tokens[0] as ReferenceToken;
        if (reference == null)
            return null;

        int row = reference.GetRowIndex();
        int column = reference.GetColumnIndex();
        BiffRecordReader rowRecord = Rows.GetRow(row);
        if (rowRecord == null)
            return null;

        return rowRecord.GetArrayRecord(column);
    }

    /// <summary>
    /// Widens the occupied span to include row, and the first row ever added sets both ends.
    /// Example: span 5..8 with row 2 becomes 2..8. The span is never shrunk here.
    /// </summary>
    public void ExtendRange(int row)
    {
        if (m_firstRow < 0)
        {
            m_firstRow = row;
            m_lastRow = row;
            return;
        }
        m_firstRow = Math.Min(m_firstRow, row);
        m_lastRow = Math.Max(m_lastRow, row);
    }

    /// <summary>
    /// Stores the record, which may be null, and widens the span even when the record is null.
    /// </summary>
    public void SetRow(int row, BiffRecordReader record)
    {
        Rows.SetRow(row, record);
        ExtendRange(row);
    }

    /// <summary>
    /// Forwards the three values and two rectangles unchanged to every row in the span, with the
    /// column count and workbook; an empty table returns at once.
    /// </summary>
    public void AdjustFormulaRanges(int value1, int value2, Rectangle sourceRect, int value3, Rectangle destRect)
    {
        if (m_firstRow < 0 || m_rows == null)
            return;

        int columnCount = Application.GetColumnCount();
        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.AdjustFormulaRanges(value1, value2, sourceRect, value3, destRect, columnCount, m_workbook);
        }
    }

    /// <summary>
    /// Passes column and column + 1 as the bounds to each row's ClearColumns, with the column count
    /// read from the workbook's application.
    /// </summary>
    public void ClearColumn(int column)
    {
        if (m_rows == null)
            return;

        int columnCount = m_workbook.AppImplementation.GetColumnCount();
        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.ClearColumns(column, column + 1, columnCount);
        }
    }

    /// <summary>
    /// Disposes and nulls the row, then shrinks the span by scanning inward from each end to the
    /// nearest non-null row. If none remain, both ends go back to -1.
    /// </summary>
    public void RemoveRow(int row)
    {
        if (m_rows == null)
            return;

        BiffRecordReader record = m_rows.GetRow(row);
        if (record != null)
            record.Dispose();

        // SetRow also calls ExtendRange, so removing a row outside the span first widens the span
        // to that row; the two scans then trim it back.
        SetRow(row, null);
        bool found = false;
        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            if (m_rows.GetRow(i) != null)
            {
                found = true;
                m_firstRow = i;
                break;
            }
        }
        // The second scan runs from the old last row down to the first row the first scan found.
        // If the first scan found nothing, this scan covers the widened span and also finds
        // nothing.
        for (int i = m_lastRow; i >= m_firstRow; i--)
        {
            if (m_rows.GetRow(i) != null)
            {
                found = true;
                m_lastRow = i;
                break;
            }
        }
        if (!found)
        {
            m_firstRow = -1;
            m_lastRow = -1;
        }
    }

    /// <summary>
    /// A null sheet map throws even when the table is empty; otherwise each row in the span
    /// rewrites its formula arrays with the map and column count.
    /// </summary>
    public void UpdateFormulaArrays(XlsWorkbook workbook, int[] sheetMap)
    {
        if (sheetMap == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 8));
        if (m_firstRow < 0)
            return;

        int columnCount = Application.GetColumnCount();
        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.UpdateFormulaArrays(workbook, sheetMap, columnCount);
        }
    }

    /// <summary>
    /// Same pattern as UpdateFormulaArrays: the map is required, and each row in the span remaps
    /// its formulas with it.
    /// </summary>
    public void RemapFormulas(XlsWorkbook workbook, IDictionary<int, int> map)
    {
        if (map == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 6));
        if (m_firstRow < 0)
            return;

        int columnCount = Application.GetColumnCount();
        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.RemapFormulas(workbook, map, columnCount);
        }
    }

    /// <summary>
    /// Decodes each key back into row and column and lets the rows covered by the range read the
    /// shared formula. The rows must already be loaded, because ApplyCellRange skips absent rows.
    /// The map is then dropped so the ranges are applied only once, and the next CellMap access
    /// starts a new dictionary.
    /// </summary>
    public void ApplyCellRanges(XlsWorkbook workbook)
    {
        if (CellMapCount > 0)
        {
            foreach (KeyValuePair<long, CellRange8> pair in CellMap)
            {
                int row = AddressHelper.GetRowFromIndex(pair.Key);
                int column = AddressHelper.GetColumnFromIndex(pair.Key);
                ApplyCellRange(workbook, row, column, pair.Value);
            }
        }
        m_cellMap = null;
    }

    /// <summary>
    /// Visits each row from the range's first row to its last. Every row present reads the range
    /// that belongs to the anchor cell at row and column.
    /// </summary>
    [CLSCompliant(false)]
    internal void ApplyCellRange(XlsWorkbook workbook, int row, int column, CellRange8 range)
    {
        int first = range.GetFirstRow();
        int last = range.GetLastRow();
        for (int i = first; i <= last; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.ReadFormulaRange(workbook, row, column, range);
        }
    }

    /// <summary>
    /// Each row in the span appends its own sizes to the caller's list in row order. A null list
    /// throws; an empty table adds nothing.
    /// </summary>
    public void MeasureRecords(List<int> sizes)
    {
        if (sizes == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 3));
        if (m_firstRow < 0)
            return;

        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.MeasureRecords(sizes);
        }
    }

    /// <summary>
    /// Replaces this table's rows with copies of the source rows. Each copy is produced by the
    /// row's CopyWithRemap using the source and destination string tables, the name map and the
    /// four integer maps. The span is taken from the source first; an empty source leaves this
    /// table empty with span -1 and copies no cell map.
    /// </summary>
    public void CopyFrom(CellRecordTable source, SSTDictionary sourceStrings, SSTDictionary destinationStrings, Dictionary<int, int> map1, Dictionary<string, string> nameMap, Dictionary<int, int> map2, Dictionary<int, int> map3, Dictionary<int, int> map4)
    {
        m_firstRow = source.m_firstRow;
        m_lastRow = source.m_lastRow;
        m_rows = new RowList2();
        if (source.m_firstRow < 0)
            return;

        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = source.m_rows.GetRow(i);
            if (record == null)
                continue;

            BiffRecordReader copy = record.CopyWithRemap(sourceStrings, destinationStrings, map1, nameMap, map2, map3, map4);
            SetRow(i, copy);
        }

        // Reading source.CellMap creates the source dictionary if it was absent. Add below throws
        // if a key already exists in this table's map.
        if (source.CellMap.Count <= 0)
            return;

        foreach (KeyValuePair<long, CellRange8> pair in source.CellMap)
            CellMap.Add(pair.Key, pair.Value);
    }

    /// <summary>
    /// Same as the next overload with ExcelFindOptions.None.
    /// </summary>
    public List<long> Find(IXLSRange range, string text, FindType type, bool flag, XlsWorkbook workbook)
    {
        return Find(range, text, type, ExcelFindOptions.None, flag, workbook);
    }

    /// <summary>
    /// Returns null for null or empty text and otherwise a list, possibly empty. At least one of
    /// Text, Error, Formula or FormulaStringValue must be set in type, or ArgumentException is
    /// thrown. The range is one-based and is converted to zero-based row and column bounds.
    /// </summary>
    public List<long> Find(IXLSRange range, string text, FindType type, ExcelFindOptions options, bool flag, XlsWorkbook workbook)
    {
        if (range == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 12));
        if (text == null || text.Length == 0)
            return null;

        bool isErrorName = FormulaUtil.ErrorNameToCode.ContainsKey(text);
        bool findText = (type & FindType.Text) == FindType.Text;
        bool findError = (type & FindType.Error) == FindType.Error;
        bool findFormula = (type & FindType.Formula) == FindType.Formula;
        bool findFormulaString = (type & FindType.FormulaStringValue) == FindType.FormulaStringValue;
        if (!findText && !findFormula && !findError && !findFormulaString)
            throw new ArgumentException(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12));

        int errorCode = 0;
        // The error search stays on only when text is a known error name; its code is then passed
        // to every row, and it stays 0 otherwise.
        findError = findError && isErrorName;
        List<long> result = new List<long>();
        if (findError)
            errorCode = FormulaUtil.ErrorNameToCode[text];

        int firstColumn = range.Column - 1;
        int lastColumn = range.LastColumn - 1;
        if (m_rows != null)
        {
            int lastRow = range.LastRow - 1;
            for (int i = range.Row - 1; i <= lastRow; i++)
            {
                BiffRecordReader record = m_rows.GetRow(i);
                if (record == null)
                    continue;

                result.AddRange(record.FindCellIds(firstColumn, lastColumn, text, type, options, errorCode, flag, workbook));
            }
        }
        // Runs after every search that reached this point; the empty-text return above leaves the
        // flag untouched.
        workbook.IsStartsOrEndsWith = null;
        return result;
    }

    /// <summary>
    /// Requires FormulaValue or Number in type. With findFirst set, the search stops after the
    /// first row that contributes any match, so the result then holds matches from that row only.
    /// </summary>
    public List<long> Find(IXLSRange range, double value, FindType type, bool findFirst, XlsWorkbook workbook)
    {
        if (range == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 16));

        bool findFormulaValue = (type & FindType.FormulaValue) != 0;
        bool findNumber = (type & FindType.Number) != 0;
        if (!findFormulaValue && !findNumber)
            throw new ArgumentException(RecordTableEnumerator.GetText("", 16), RecordTableEnumerator.GetText("", 16));

        List<long> result = new List<long>();
        int firstColumn = range.Column - 1;
        int lastColumn = range.LastColumn - 1;
        // An empty list, not null, is returned when there is no row list.
        if (m_rows == null)
            return result;

        int lastRow = range.LastRow - 1;
        for (int i = range.Row - 1; i <= lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            result.AddRange(record.FindCellIds(firstColumn, lastColumn, value, type, findFirst, workbook));
            if (findFirst && result.Count > 0)
                break;
        }
        return result;
    }

    /// <summary>
    /// Scans every row of the one-based range without early exit, passing the byte value and the
    /// isError flag to each row.
    /// </summary>
    public List<long> Find(IXLSRange range, byte value, bool isError, bool flag, XlsWorkbook workbook)
    {
        if (range == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 1));

        List<long> result = new List<long>();
        int firstColumn = range.Column - 1;
        int lastColumn = range.LastColumn - 1;
        if (m_rows == null)
            return result;

        int lastRow = range.LastRow - 1;
        for (int i = range.Row - 1; i <= lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            result.AddRange(record.FindCellIds(firstColumn, lastColumn, value, isError, flag, workbook));
        }
        return result;
    }

    /// <summary>
    /// Returns the smallest first column among rows in firstRow..lastRow that have cells, or -1 if
    /// there are none. The found flag keeps int.MaxValue from leaking out. Example: rows with first
    /// columns 4 and 2 give 2.
    /// </summary>
    public int GetMinRowValue(int firstRow, int lastRow)
    {
        bool found = false;
        int result = int.MaxValue;
        if (m_rows == null)
            return -1;

        for (int i = firstRow; i <= lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null || record.GetCellCount() <= 0)
                continue;

            result = Math.Min(result, record.GetFirstColumn());
            found = true;
        }
        if (found)
            return result;
        return -1;
    }

    /// <summary>
    /// Mirror of GetMinRowValue: the largest last column among rows that have cells, or -1 when no
    /// row in the range has any.
    /// </summary>
    public int GetMaxRowValue(int firstRow, int lastRow)
    {
        bool found = false;
        int result = int.MinValue;
        if (m_rows == null)
            return -1;

        for (int i = firstRow; i <= lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null || record.GetCellCount() <= 0)
                continue;

            result = Math.Max(result, record.GetLastColumn());
            found = true;
        }
        if (found)
            return result;
        return -1;
    }

    /// <summary>
    /// Checks the span first, so an index outside it returns false without touching the row list.
    /// </summary>
    public bool HasRow(int row)
    {
        if (m_rows == null || row < m_firstRow || row > m_lastRow)
            return false;

        return m_rows.GetRow(row) != null;
    }

    /// <summary>
    /// Each row in the span appends the ids of its cells that match the values dictionary to one
    /// shared list. A null or empty dictionary gives an empty list.
    /// </summary>
    public List<long> FindCells(Dictionary<int, object> values)
    {
        List<long> result = new List<long>();
        if (values == null || values.Count == 0 || m_rows == null)
            return result;

        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.CollectCellIds(values, result);
        }
        return result;
    }

    /// <summary>
    /// Moves the cells inside rect out of this table into a new table. For each row within both
    /// rect and the span, columns rect.X..rect.Right are extracted, shifted by the offsets and
    /// cleared in the source row, then stored at i + rowOffset. maxRow and maxColumn are only ever
    /// raised.
    /// </summary>
    public CellRecordTable ExtractRange(Rectangle rect, int rowOffset, int columnOffset, ref int maxRow, ref int maxColumn)
    {
        CellRecordTable result = new CellRecordTable(m_rowCount, m_worksheet);
        int firstRow = Math.Max(rect.Y, m_firstRow);
        int lastRow = Math.Min(rect.Bottom, m_lastRow);
        int firstColumn = rect.X;
        int lastColumn = rect.Right;
        int columnCount = Application.GetColumnCount();
        for (int i = firstRow; i <= lastRow; i++)
        {
            BiffRecordReader source = m_rows.GetRow(i);
            if (source == null)
                continue;

            BiffRecordReader extracted = source.ExtractColumns(firstColumn, lastColumn, Application.GetColumnCount());
            if (extracted != null)
            {
                extracted.ShiftRows(rowOffset, columnOffset, columnCount);
                source.ClearColumns(firstColumn, lastColumn, columnCount);
                maxRow = Math.Max(maxRow, i + rowOffset);
                maxColumn = Math.Max(maxColumn, extracted.GetLastColumn());
            }
            // Stored even when extraction returned null, which still widens the result's span.
            result.SetRow(i + rowOffset, extracted);
        }
        // The result's span is set to the whole shifted rectangle, not to the rows actually
        // filled. Example: Y=2, Height=3 (Bottom 5) and rowOffset 10 give span 12..15.
        result.m_firstRow = rect.Y + rowOffset;
        result.m_lastRow = rect.Bottom + rowOffset;
        return result;
    }

    /// <summary>
    /// Each row in the span applies the dictionary map, with the column count re-read for every
    /// row.
    /// </summary>
    public void RemapIndexes(Dictionary<int, int> map)
    {
        if (m_rows == null || m_firstRow < 0)
            return;

        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.RemapIndexes(map, Application.GetColumnCount());
        }
    }

    /// <summary>
    /// Array form of RemapIndexes with the same loop; each row receives the whole array.
    /// </summary>
    public void RemapIndexes(int[] map)
    {
        if (m_rows == null || m_firstRow < 0)
            return;

        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.RemapIndexes(map, Application.GetColumnCount());
        }
    }

    /// <summary>
    /// Each row in the span applies the style, with the workbook's default XF index passed
    /// alongside.
    /// </summary>
    public void ApplyRowStyle(int style)
    {
        if (m_rows == null || m_firstRow < 0)
            return;

        int defaultXfIndex = m_workbook.DefaultXFIndex;
        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.ApplyStyle(style, defaultXfIndex);
        }
    }

    /// <summary>
    /// Passes the map and callback to every non-null row in the span; only a missing row list stops
    /// it early.
    /// </summary>
    internal void RemapRecords(Dictionary<int, int> map, RecordCallback callback)
    {
        if (m_rows == null)
            return;

        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.RemapRecords(map, callback);
        }
    }

    /// <summary>
    /// Reads consecutive cell-area records from the stream into rows until it meets a record code
    /// it does not handle. It then rewinds to that record's header and returns, leaving it for the
    /// caller. Each four-byte header is read into buffer and the body follows at offset 4. If a
    /// decryptor is given, it decrypts in place using the body's stream position. A record code of
    /// 0 throws.
    /// </summary>
    [CLSCompliant(false)]
    internal void ReadRecords(RecordStreamReader reader, bool parseOnly, SSTDictionary sst, XlsWorksheet sheet, IDecryptor decryptor)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 12));

        BinaryReader binaryReader = reader.GetReader();
        Stream stream = binaryReader.BaseStream;
        byte[] buffer = reader.GetBuffer();
        BiffRecordReader row = null;
        int currentRow = -1;
        int rowIndex = 0;
        int column = 0;
        ByteArrayDataProvider provider = new ByteArrayDataProvider(buffer);

        while (true)
        {
            // Header start, kept so the SharedFormula2 and default branches can rewind to it.
            long position = stream.Position;
            stream.Read(buffer, 0, 4);
            TBIFFRecord code = (TBIFFRecord)BitConverter.ToInt16(buffer, 0);
            int size = BitConverter.ToInt16(buffer, 2);
            if (code == 0)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetText("", 12));

            switch (code)
            {
                case TBIFFRecord.Formula:
                case TBIFFRecord.LabelSST:
                case TBIFFRecord.RString:
                case TBIFFRecord.Blank:
                case TBIFFRecord.Number:
                case TBIFFRecord.Label:
                case TBIFFRecord.BoolErr:
                case TBIFFRecord.RK:
                    EnsureRecordFits(size, buffer);
                    stream.Read(buffer, 4, size);
                    // Cell records are stored together with their header, so from here size counts
                    // the 4 header bytes as well, and that total is what the row receives.
                    size += 4;
                    if (decryptor != null)
                        decryptor.Decrypt(provider, 4, size, position + 4L);

                    // Row and column are the first two unsigned 16-bit fields of the body, at
                    // buffer offsets 4 and 6.
                    rowIndex = BitConverter.ToUInt16(buffer, 4);
                    column = BitConverter.ToUInt16(buffer, 6);
                    RowFactory.EnsureColumnCount(m_worksheet, column + 1);
                    // The row reader is reused while consecutive records share a row, so only a
                    // change of row looks up or creates a row, here with the standard row height.
                    if (currentRow != rowIndex)
                    {
                        int height = m_workbook.AppImplementation.GetStandardRowHeight();
                        row = GetOrCreateRow(rowIndex, height, true, ExcelVersion.Version97to2003);
                        currentRow = rowIndex;
                    }
                    // For a shared-string label, the 32-bit value at buffer offset 10 is passed to
                    // sst.AddIncrease.
                    if (code == TBIFFRecord.LabelSST)
                    {
                        int index = BitConverter.ToInt32(buffer, 10);
                        sst.AddIncrease(index);
                    }
                    // A record whose column does not lie past the row's current last column is
                    // inserted by column; otherwise it is appended at the end.
                    if (row.GetLastColumn() >= column)
                        row.InsertRecord(column, size, buffer, Application.GetColumnCount());
                    else
                        row.AppendRecord(size, buffer, Application.GetColumnCount());
                    row.UpdateRowRange(column, column);
                    break;

                // DBCell records are skipped here by advancing past their body.
                case TBIFFRecord.DBCell:
                    stream.Position += size;
                    break;

                // String and Array records attach to the row of the most recent cell record, so
                // one arriving before any cell record throws.
                case TBIFFRecord.String:
                case TBIFFRecord.Array:
                    if (row == null)
                        throw new ArgumentNullException(RecordTableEnumerator.GetText("", 12));

                    EnsureRecordFits(size, buffer);
                    stream.Read(buffer, 4, size);
                    size += 4;
                    if (decryptor != null)
                        decryptor.Decrypt(provider, 4, size, position + 4L);

                    row.AppendRecord(size, buffer, Application.GetColumnCount());
                    break;

                // Row records are parsed and handed to the sheet with parseOnly, but nothing is
                // stored in the rows table.
                case TBIFFRecord.Row:
                    EnsureRecordFits(size, buffer);
                    stream.Read(buffer, 4, size);
                    if (decryptor != null)
                        decryptor.Decrypt(provider, 4, size, position + 4L);

                    RowRecord2 rowRecord = (RowRecord2)RecordFactory2.CreateRecord(TBIFFRecord.Row);
                    rowRecord.ParseStructure(provider, 4, 0, ExcelVersion.Version97to2003);
                    sheet.SetRowRecord(rowRecord, parseOnly);
                    break;

                case TBIFFRecord.MulRK:
                case TBIFFRecord.MulBlank:
                    EnsureRecordFits(size, buffer);
                    stream.Read(buffer, 4, size);
                    if (decryptor != null)
                        decryptor.Decrypt(provider, 4, size, position + 4L);

                    rowIndex = BitConverter.ToUInt16(buffer, 4);
                    column = BitConverter.ToUInt16(buffer, 6);
                    size += 4;
                    // The last column is the final 16-bit value of the record, read at size - 2
                    // after size includes the header. Example: a 20-byte body gives size 24 and
                    // reads offset 22.
                    int lastColumn = BitConverter.ToUInt16(buffer, size - 2);
                    RowFactory.EnsureColumnCount(m_worksheet, lastColumn + 1);
                    if (currentRow != rowIndex)
                    {
                        // Rows created here get height 0, unlike single-cell records, which use
                        // the standard height.
                        row = GetOrCreateRow(rowIndex, 0, true, ExcelVersion.Version97to2003);
                        currentRow = rowIndex;
                    }
                    row.SetHasMultipleCells(true);
                    // In parseOnly mode these multi-cell records throw NotSupportedException after
                    // the row has been marked.
                    if (parseOnly)
                        throw new NotSupportedException();

                    if (row.GetLastColumn() >= column)
                        row.InsertRecord(column, size, buffer, Application.GetColumnCount());
                    else
                        row.AppendRecord(size, buffer, Application.GetColumnCount());
                    row.UpdateRowRange(column, lastColumn);
                    break;

                // Rewinds so the reader can parse the whole record itself. The range is then keyed
                // by the row and column of the most recently read cell record.
                case TBIFFRecord.SharedFormula2:
                    stream.Position = position;
                    CellRange8 range = (CellRange8)reader.ReadRange(decryptor);
                    AddCellRange(rowIndex, column, range);
                    break;

                // Any other code ends the cell area, and the stream is left at that record's
                // header.
                default:
                    stream.Position = position;
                    return;
            }
        }
    }

    /// <summary>
    /// The key packs column and row with AddressHelper.GetIndex, and Add throws if that cell
    /// already has a range.
    /// </summary>
    internal void AddCellRange(int row, int column, CellRange8 range)
    {
        long key = AddressHelper.GetIndex(column, row);
        CellMap.Add(key, range);
    }

    /// <summary>
    /// Jumps to each DBCell offset from the index, parses the record and reads its rows and cells
    /// through ReadDbCell, stopping at the first failure. Returns false for a null index, an
    /// unexpected record code, a size that does not fit the buffer, or a failed block. On failure
    /// the stream returns to its start position and CompactRows clears the rows read so far.
    /// </summary>
    [CLSCompliant(false)]
    internal bool ReadRows(RecordIndex index, RecordStreamReader reader, bool parseOnly, SSTDictionary sst, XlsWorksheet sheet)
    {
        if (index == null)
            return false;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 7));

        Stream stream = reader.GetStream();
        long startPosition = stream.Position;
        reader.GetReader();
        DataProvider provider = reader.GetDataProvider();
        byte[] buffer = reader.GetBuffer();
        FormulaRecord5 dbCell = (FormulaRecord5)RecordFactory2.CreateRecord(TBIFFRecord.DBCell);
        bool result = true;
        int[] offsets = index.GetOffsets();
        for (int i = 0; i < offsets.Length && result; i++)
        {
            int offset = offsets[i];
            stream.Position = offset;
            stream.Read(buffer, 0, 4);
            int code = BitConverter.ToInt16(buffer, 0);
            int size = BitConverter.ToInt16(buffer, 2);
            if (code != 215)
            {
                result = false;
                break;
            }

            if (size < 0 || size > buffer.Length - 4)
            {
                result = false;
                break;
            }

            stream.Read(buffer, 4, size);
            dbCell.Length = size;
            dbCell.ParseStructure(provider, 4, size, ExcelVersion.Version97to2003);
            dbCell.StreamPos = offset;
            result = ReadDbCell(dbCell, reader, parseOnly, sst, sheet);
        }

        if (!result)
        {
            stream.Position = startPosition;
            CompactRows();
        }
        return result;
    }

    /// <summary>
    /// Returns the existing row, or with create set makes one with CreateRow, stores it, widens the
    /// span and raises the worksheet's row count to row + 1. With create false, a missing row gives
    /// null. An existing row without a data provider is given the workbook heap handle only when
    /// create is set.
    /// </summary>
    public BiffRecordReader GetOrCreateRow(int row, int height, bool create, ExcelVersion version)
    {
        BiffRecordReader record = Rows.GetRow(row);
        if (record == null && create)
        {
            m_rows.SetRow(row, record = CreateRow(row, height, version));
            ExtendRange(row);
            RowFactory.EnsureRowCount(m_worksheet, row + 1);
        }
        if (record != null && create && record.GetDataProvider() == null)
            record.SetDataProvider(m_workbook.HeapHandle);
        return record;
    }

    /// <summary>
    /// Grows the underlying row list to hold at least count rows.
    /// </summary>
    public void EnsureCapacity(int count)
    {
        m_rows.EnsureCapacity(count);
    }

    /// <summary>
    /// Moves rows from row through m_lastRow down by count, after making room for the new last row.
    /// A row past the span returns without change, and m_firstRow is never changed. Example:
    /// lastRow 9, row 4, count 2 ensures capacity 12, moves 6 rows and sets lastRow 11.
    /// </summary>
    public void ShiftRows(int row, int count)
    {
        if (row > m_lastRow)
            return;

        EnsureCapacity(m_lastRow + count + 1);
        m_rows.ShiftRows(row, count, m_lastRow - row + 1);
        m_lastRow += count;
    }

    /// <summary>
    /// Reads the block of rows described by one DBCell. rowPosition starts at the DBCell's stream
    /// position minus its row offset. Each row record is read and passed to the sheet, and its
    /// cells are read from cellPosition, which advances by each later offset entry. The loop
    /// handles every row but the last; the last row's cell length runs from the current position up
    /// to the DBCell itself. An empty offset list succeeds with nothing read.
    /// </summary>
    private bool ReadDbCell(FormulaRecord5 dbCell, RecordStreamReader reader, bool parseOnly, SSTDictionary sst, XlsWorksheet sheet)
    {
        if (dbCell == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 1));
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 1));

        RowRecord2 rowRecord = (RowRecord2)RecordFactory2.CreateRecord(TBIFFRecord.Row);
        ushort[] offsets = dbCell.GetCellOffsets();
        int count = offsets.Length;
        if (count == 0)
            return true;

        long rowPosition = dbCell.StreamPos - dbCell.GetRowOffset();
        byte[] buffer = reader.GetBuffer();
        DataProvider provider = reader.GetDataProvider();
        Stream stream = reader.GetStream();
        // The first cells start offsets[0] bytes past a 20-byte span from the first row, the same
        // 20 bytes ReadRow reads in one go.
        long cellPosition = rowPosition + offsets[0] + 16L + 4L;
        bool result = true;
        int size;
        for (int i = 1; i < count && result; i++)
        {
            stream.Position = rowPosition;
            int rowSize = ReadRow(rowRecord, stream, buffer, provider);
            if (rowSize < 0)
                return false;

            // Moves to the next row record: body size plus the 4-byte header.
            rowPosition += rowSize + 4;
            sheet.SetRowRecord(rowRecord, parseOnly);
            stream.Position = cellPosition;
            size = offsets[i];
            cellPosition += size;
            result = ReadCells(rowRecord, stream, size, buffer, sst);
        }

        if (!result)
            return result;

        // With a single entry no cells were read in the loop, so the end falls back to 20 bytes
        // past the current row position.
        long end = count > 1 ? stream.Position : rowPosition + 16L + 4L;
        size = (int)(dbCell.StreamPos - end);
        stream.Position = rowPosition;
        int lastRowSize = ReadRow(rowRecord, stream, buffer, provider);
        // The final row also fails on size 0, while the loop above only rejects negative sizes.
        result &= lastRowSize > 0;
        if (!result)
            return result;

        sheet.SetRowRecord(rowRecord, parseOnly);
        stream.Position = cellPosition;
        result &= ReadCells(rowRecord, stream, size, buffer, sst);
        return result;
    }

    /// <summary>
    /// Reads 20 bytes at once (header plus 16 body bytes), then any remainder of a longer body at
    /// offset 20, and parses the row. Returns the body size, or -1 when the record code differs
    /// from the expected one or the size does not fit the buffer.
    /// </summary>
    private int ReadRow(RowRecord2 rowRecord, Stream stream, byte[] buffer, DataProvider provider)
    {
        stream.Read(buffer, 0, 20);
        int code = BitConverter.ToInt16(buffer, 0);
        int size = BitConverter.ToInt16(buffer, 2);
        if (code != 520)
            return -1;
        if (size < 0 || size > buffer.Length - 4)
            return -1;

        if (16 < size)
            stream.Read(buffer, 20, size - 16);
        rowRecord.ParseStructure(provider, 4, size, ExcelVersion.Version97to2003);
        return size;
    }

    /// <summary>
    /// Sizes come from signed 16-bit fields, so a value above 32767 arrives negative and is
    /// rejected here along with bodies that would overflow the buffer after the 4-byte header.
    /// </summary>
    private static void EnsureRecordFits(int size, byte[] buffer)
    {
        if (size < 0 || size > buffer.Length - 4)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetText("", 12));
    }

    /// <summary>
    /// Fetches or creates the row named by the row record and applies the record's settings to it.
    /// size bytes of raw cell records are then copied into the row in chunks no larger than buffer,
    /// and the row parses them. m_cellMap is passed by reference so the row can add shared ranges
    /// to it. A size of 0 or less returns true without touching any row.
    /// </summary>
    private bool ReadCells(RowRecord2 rowRecord, Stream stream, int size, byte[] buffer, SSTDictionary sst)
    {
        bool result = true;
        if (size <= 0)
            return result;

        BiffRecordReader row = GetOrCreateRow((int)rowRecord.GetRowIndex(), 0, true, ExcelVersion.Version97to2003);
        row.ApplyRowRecord(rowRecord, Application.GetRowOption());
        int bufferSize = buffer.Length;
        while (size > 0)
        {
            int count = Math.Min(size, bufferSize);
            stream.Read(buffer, 0, count);
            row.AppendRecord(count, buffer, Application.GetColumnCount());
            size -= count;
        }
        result = row.ReadCellRecords(sst, ref m_cellMap);
        return result;
    }

    /// <summary>
    /// Lets every row in the span process its formula records.
    /// </summary>
    internal void ReleaseRows()
    {
        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.ProcessFormulaRecords();
        }
    }

    /// <summary>
    /// Like most of the getters below, takes one-based row and column and subtracts one before
    /// asking the row; a missing row gives 0.
    /// </summary>
    public int GetRowIntValue(int row, int column)
    {
        BiffRecordReader record = m_rows.GetRow(row - 1);
        if (record != null)
            return record.ReadBoolErrorCode(column - 1);
        return 0;
    }

    /// <summary>
    /// One-based like GetRowIntValue; a missing row gives 0.
    /// </summary>
    public int GetCellIntValue(int row, int column)
    {
        BiffRecordReader record = m_rows.GetRow(row - 1);
        if (record != null)
            return record.ReadFormulaValueType(column - 1);
        return 0;
    }

    /// <summary>
    /// One-based; the row reads the error text for the cell, and a missing row gives null.
    /// </summary>
    public string GetStringValue(int row, int column)
    {
        BiffRecordReader record = Rows.GetRow(row - 1);
        if (record != null)
            return record.ReadErrorText(column - 1);
        return null;
    }

    /// <summary>
    /// Only the row is one-based here. The code is passed to the row as an int from 0 to 255.
    /// </summary>
    internal string GetErrorName(byte code, int row)
    {
        BiffRecordReader record = Rows.GetRow(row - 1);
        if (record == null)
            return null;
        return record.GetErrorName(code & 255);
    }

    /// <summary>
    /// One-based; a missing row gives null.
    /// </summary>
    public string GetFormulaErrorText(int row, int column)
    {
        BiffRecordReader record = Rows.GetRow(row - 1);
        if (record != null)
            return record.ReadFormulaErrorText(column - 1);
        return null;
    }

    /// <summary>
    /// One-based; a missing row gives NaN. The row is bound to the workbook and worksheet before
    /// the read, receiving the row argument as passed.
    /// </summary>
    public double GetDoubleValue(int row, int column)
    {
        BiffRecordReader record = m_rows.GetRow(row - 1);
        if (record == null)
            return double.NaN;

        record.Initialize(m_workbook, row);
        record.SetWorksheet(m_worksheet);
        return record.ReadFormulaValue(column - 1);
    }

    /// <summary>
    /// One-based; a missing row gives NaN, with no rebinding, unlike GetDoubleValue.
    /// </summary>
    public double GetNumericValue(int row, int column)
    {
        BiffRecordReader record = m_rows.GetRow(row - 1);
        if (record != null)
            return record.ReadFormulaNumber(column - 1);
        return double.NaN;
    }

    /// <summary>
    /// One-based; a missing row gives false.
    /// </summary>
    public bool GetBooleanValue(int row, int column)
    {
        BiffRecordReader record = Rows.GetRow(row - 1);
        if (record == null)
            return false;
        return record.IsFormulaRecord(column - 1);
    }

    /// <summary>
    /// One-based; the shared string table is needed to resolve the text.
    /// </summary>
    public string GetText(int row, int column, SSTDictionary sst)
    {
        BiffRecordReader record = m_rows.GetRow(row - 1);
        if (record == null)
            return null;
        return record.ReadText(column - 1, sst);
    }

    /// <summary>
    /// One-based; the sst argument is not passed on, and the row reads the string by column alone.
    /// </summary>
    public string GetSharedText(int row, int column, SSTDictionary sst)
    {
        BiffRecordReader record = m_rows.GetRow(row - 1);
        if (record != null)
            return record.ReadStringAt(column - 1);
        return null;
    }

    /// <summary>
    /// One-based; a missing row gives null tokens.
    /// </summary>
    public Ptg[] GetFormulaTokens(int row, int column)
    {
        BiffRecordReader record = m_rows.GetRow(row - 1);
        if (record != null)
            return record.ReadFormulaTokens(column - 1);
        return null;
    }

    /// <summary>
    /// Unlike the neighbouring getters, row and column here are zero-based and used as given.
    /// </summary>
    public bool IsCellFlagged(int row, int column)
    {
        BiffRecordReader record = Rows.GetRow(row);
        if (record != null)
            return record.IsArrayFormula(column);
        return false;
    }

    /// <summary>
    /// One-based; a missing row reports Blank.
    /// </summary>
    public XlsWorksheet.TRangeValueType GetCellType(int row, int column, bool flag)
    {
        BiffRecordReader record = Rows.GetRow(row - 1);
        if (record != null)
            return record.GetValueType(column - 1, flag);
        return XlsWorksheet.TRangeValueType.Blank;
    }

    /// <summary>
    /// One-based. The row must already exist, since this does not create rows; otherwise
    /// ApplicationException is thrown.
    /// </summary>
    [CLSCompliant(false)]
    internal void SetNumber(int row, int column, double value, RawRecord record)
    {
        BiffRecordReader rowRecord = m_rows.GetRow(row - 1);
        if (rowRecord == null)
            throw new ApplicationException(RecordTableEnumerator.GetText("", 16));

        rowRecord.WriteRecord(column - 1, value, record, Application.GetColumnCount());
    }

    /// <summary>
    /// The same flag array goes to every row in the span.
    /// </summary>
    internal void ApplyBoolFlags(bool[] flags)
    {
        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.ApplyBoolFlags(flags);
        }
    }

    /// <summary>
    /// The same integer array goes to every row in the span through ApplyIntFlags.
    /// </summary>
    internal void WriteIntegers(int[] values)
    {
        for (int i = m_firstRow; i <= m_lastRow; i++)
        {
            BiffRecordReader record = m_rows.GetRow(i);
            if (record == null)
                continue;

            record.ApplyIntFlags(values);
        }
    }

    #endregion

    #region private fileds
    /// <summary>
    /// Upper bound for row indexes in GetCell and SetCell; set to -1 by Dispose.
    /// </summary>
    private int m_rowCount;
    private bool m_isDisposed = false;
    /// <summary>
    /// Created on demand through CellMap; set back to null by ApplyCellRanges and Dispose.
    /// </summary>
    private Dictionary<long, CellRange8> m_cellMap;
    private XlsWorkbook m_workbook;
    private IInternalWorksheet m_worksheet;
    private RowList2 m_rows = new RowList2();
    /// <summary>
    /// -1 together with m_lastRow means no row is occupied; bulk loops check this before walking
    /// the span.
    /// </summary>
    private int m_firstRow = -1;
    private int m_lastRow = -1;
    #endregion Fileds
}
