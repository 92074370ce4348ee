/*
 * Represents a table over a worksheet range, holding its location, column objects built from the
 * header row, style flags and a totals-row count. The constructor makes one column object per
 * range column from the first row's text and invents names for blank headers. Copy clones the
 * table onto another worksheet and asks m_setDefaultName, which uses SplitName and IsNameUsed, for
 * a name that no table in the target workbook already has. The DisplayHeaderRow and
 * DisplayTotalRow setters reshape m_range and move or rewrite cells, while most other members only
 * store values. UpdateRange passes row or column edits on the owning sheet to the matching helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetListObject : IListObject
{
    #region Fields
    private string m_name;
    private IXLSRange m_range;
    private IList<IListObjectColumn> m_columns;
    private int m_index;
    private TableBuiltInStyles m_type;
    private string m_displayName;
    private XlsWorksheet m_worksheet;
    /// <summary>
    /// Count of totals rows: DisplayTotalRow reports true whenever it is non-zero, and
    /// SetTotalsRowCount sets it directly.
    /// </summary>
    private int m_rowCount = 0;
    private bool m_showColumnStripes = false;
    private bool m_autoFilterEnabled = false;
    private int m_rowOffset;
    /// <summary>
    /// Set to null whenever a new Location is assigned.
    /// </summary>
    internal Stream dataStream;
    private string m_queryTable;
    private bool m_highlightFirstColumn = false;
    private bool m_highlightLastColumn = false;
    #endregion Fields

    #region Constructors
    public WorksheetListObject(string name, IXLSRange range, int index)
    {
        // The range's worksheet must be an XlsWorksheet, because its ParentWorkbook is read below.
        m_worksheet = range.Worksheet as XlsWorksheet;
        string text = name;
        m_name = text;
        m_displayName = text;
        m_range = range;
        m_index = index;
        int row = range.Row;
        IWorksheet iWorksheet = range.Worksheet;
        m_columns = new List<IListObjectColumn>();
        // Counts only blank headers, so the names made for blanks are numbered 1, 2, ... in order,
        // whatever their column position.
        int columnNumber = 0;
        bool loading = m_worksheet.ParentWorkbook.Loading;
        int lastColumn = m_range.LastColumn;
        for (int column = m_range.Column; column <= lastColumn; column++)
        {
            IXLSRange cell = iWorksheet[row, column];
            string colname = cell.Text;
            if (colname == null || colname.Length == 0)
            {
                // Generated names are this fixed prefix followed by the blank-header counter.
                string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeText("ܱϳ", 12);
                columnNumber++;
                colname = prefix + columnNumber.ToString();
                // While the workbook is loading, the generated name is kept only in the column
                // object and the cell text is left as it is.
                if (!loading)
                {
                    cell.Text = colname;
                }
            }
            // Passes the column's 1-based position within the table and the sheet column index
            // plus one.
            m_columns.Add(new ListObjectColumn(colname, m_columns.Count + 1, this, column + 1));
        }
    }

    internal WorksheetListObject Copy(XlsWorksheet worksheet, Dictionary<string, string> sheetNames)
    {
        // MemberwiseClone copies every field shallowly, so the fields that must belong to the copy
        // (worksheet, range, columns) are replaced below. Style flags, counts and the query table
        // carry over unchanged.
        WorksheetListObject listObject = (WorksheetListObject)MemberwiseClone();
        XlsWorkbook book = worksheet.ParentWorkbook;
        listObject.m_worksheet = worksheet;
        IXLSRange xLSRange = m_range;
        // The range is rebuilt on the target worksheet, with sheetNames used to map sheet
        // references.
        listObject.m_range = ((ICombinedRange)xLSRange).Clone(worksheet, sheetNames, book);
        if (m_columns != null)
        {
            int num = m_columns.Count;
            listObject.m_columns = new List<IListObjectColumn>(num);
            int num2 = 0;
            while (num2 < num)
            {
                // Each column is cloned against the new table, so its owner reference points to
                // the copy and not to the source.
                listObject.m_columns.Add(((ListObjectColumn)m_columns[num2++]).Clone(listObject));
            }
        }
        dataStream = ArrayCopier.CloneStream(dataStream);
        listObject.m_name = null;
        // Starts from the source display name and checks it against every table in the target
        // workbook, so the copy gets the first free variant.
        string name = m_setDefaultName(book, m_displayName);
        listObject.m_name = name;
        listObject.m_displayName = name;
        return listObject;
    }

    /// <summary>
    /// Throws for a null workbook or an empty name. Otherwise it returns the name unchanged if no
    /// table uses it, or else the first free name formed by counting up the name's trailing number.
    /// </summary>
    private string m_setDefaultName(XlsWorkbook book, string defaultName)
    {
        if (book == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeText("ܲϲрҒԴ֦ٲ۬", 9));
        }
        if (string.IsNullOrEmpty(defaultName))
        {
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeText("ܲϲрҒԴ֦ٲ۬", 9));
        }
        if (!IsNameUsed(book, defaultName))
        {
            return defaultName;
        }
        string nameWithoutNumber;
        int number;
        // Example: if "Table1" and "Table2" both exist, SplitName yields "Table" and 1, so
        // "Table2" is tried, found taken, and "Table3" is returned. A name with no trailing
        // digits, such as "Sales", starts at "Sales1".
        SplitName(defaultName, out nameWithoutNumber, out number);
        number++;
        defaultName = nameWithoutNumber + number;
        while (IsNameUsed(book, defaultName))
        {
            number++;
            defaultName = nameWithoutNumber + number;
        }
        return defaultName;
    }

    /// <summary>
    /// Scans back over the trailing run of digits. With no digits the number stays 0 and the whole
    /// name is the prefix. An all-digit name such as "123" gives an empty prefix and 123.
    /// </summary>
    private void SplitName(string name, out string nameWithoutNumber, out int number)
    {
        nameWithoutNumber = string.Empty;
        number = 0;
        int i = name.Length;
        while (i > 0 && Char.IsDigit(name[i - 1]))
        {
            i--;
        }
        if (i > 0)
        {
            nameWithoutNumber = name.Substring(0, i);
        }
        if (i < name.Length)
        {
            string s = name.Substring(i);
            number = Int32.Parse(s);
        }
    }

    /// <summary>
    /// Visits every worksheet in the workbook and skips any whose table collection is null or
    /// empty. A non-null result from the collection's name indexer counts as a match.
    /// </summary>
    private bool IsNameUsed(XlsWorkbook book, string name)
    {
        IWorksheets worksheets = book.Worksheets;
        int count = worksheets.Count;
        for (int i = 0; i < count; i++)
        {
            XlsWorksheet xlsWorksheet = (XlsWorksheet)worksheets[i];
            MellaRio.Core.Spreadsheet.Tables.ListObjectCollection listObjectCollection = xlsWorksheet.InnerListObjects;
            if (listObjectCollection != null && listObjectCollection.Count != 0
                && listObjectCollection[name] != null)
                return true;
        }
        return false;
    }

    internal void UpdateRange(XlsWorksheet worksheet, int pos, int top, bool isAdded, bool isRow)
    {
        // Edits are ignored when the table has no range or when they happen on another worksheet.
        if (m_range == null)
            return;
        if (m_range.Worksheet != worksheet)
            return;
        if (isRow)
        {
            UpdateRowRange(worksheet, pos, top, isAdded);
            return;
        }
        UpdateColumnRange(worksheet, pos, top, isAdded);
    }
    #endregion Constructors

    #region IListObject Member

    string IListObject.Name
    {
        get
        {
            return m_name;
        }
        set
        {
            m_name = value;
        }
    }

    IXLSRange IListObject.Location
    {
        get
        {
            return m_range;
        }
        // DisplayHeaderRow also uses this setter when it grows or shrinks the range.
        set
        {
            m_range = value;
            dataStream = null;
        }
    }

    IList<IListObjectColumn> IListObject.Columns
    {
        get
        {
            return m_columns;
        }
    }

    int IListObject.Index
    {
        get
        {
            return m_index;
        }
    }

    internal void SetIndex(int index)
    {
        m_index = index;
    }

    TableBuiltInStyles IListObject.BuiltInTableStyle
    {
        get
        {
            return m_type;
        }
        set
        {
            m_type = value;
        }
    }

    IWorksheet IListObject.Worksheet
    {
        get
        {
            return m_worksheet;
        }
    }

    string IListObject.DisplayName
    {
        get
        {
            return m_displayName;
        }
        set
        {
            m_displayName = value;
        }
    }

    int IListObject.TotalsRowCount
    {
        get
        {
            return m_rowCount;
        }
    }

    internal void SetTotalsRowCount(int count)
    {
        m_rowCount = count;
    }

    public bool GetAutoFilterEnabled()
    {
        return m_autoFilterEnabled;
    }

    public void SetAutoFilterEnabled(bool enabled)
    {
        m_autoFilterEnabled = enabled;
    }

    private bool m_showRowStripes = true;

    bool IListObject.ShowTableStyleRowStripes
    {
        get
        {
            return m_showRowStripes;
        }
        set
        {
            m_showRowStripes = value;
        }
    }

    bool IListObject.ShowTableStyleColumnStripes
    {
        get
        {
            return m_showColumnStripes;
        }
        set
        {
            m_showColumnStripes = value;
        }
    }

    public int GetRowOffset()
    {
        return m_rowOffset;
    }

    public void SetRowOffset(int offset)
    {
        m_rowOffset = offset;
    }

    internal string GetQueryTable()
    {
        return m_queryTable;
    }

    internal void SetQueryTable(string queryTable)
    {
        m_queryTable = queryTable;
    }

    bool IListObject.DisplayFirstColumn
    {
        get
        {
            return m_highlightFirstColumn;
        }
        set
        {
            m_highlightFirstColumn = value;
        }
    }

    bool IListObject.DisplayLastColumn
    {
        get
        {
            return m_highlightLastColumn;
        }
        set
        {
            m_highlightLastColumn = value;
        }
    }

    private bool m_showHeaderRow = true;

    bool IListObject.DisplayHeaderRow
    {
        get
        {
            return m_showHeaderRow;
        }
        set
        {
            // Setting the current value again does nothing, so cells are never rewritten twice.
            if (m_showHeaderRow == value)
                return;
            // While the workbook is loading, or when there is no range, only the flag is stored
            // and the range and cells stay as they are.
            if (!m_worksheet.ParentWorkbook.Loading && m_range != null)
            {
                if (value)
                {
                    // Example: a range over rows 5–10 grows to rows 4–10, and row 4 receives the
                    // column names in order.
                    int headerRow = m_range.Row - 1;
                    IXLSRange range = m_worksheet[headerRow, m_range.Column, m_range.LastRow, m_range.LastColumn];
                    ((IListObject)this).Location = range;
                    int firstColumn = m_range.Column;
                    int count = m_columns.Count;
                    for (int i = 0; i < count; i++)
                    {
                        int column = firstColumn + i;
                        m_range[headerRow, column, headerRow, column].Text = m_columns[i].Name;
                    }
                }
                else
                {
                    IXLSRange range2 = m_worksheet[m_range.Row, m_range.Column, m_range.Row, m_range.LastColumn];
                    // The header text is cleared before the range shrinks. Example: rows 4–10
                    // blank row 4 and become rows 5–10.
                    range2.Text = string.Empty;
                    IXLSRange range3 = m_worksheet[m_range.Row + 1, m_range.Column, m_range.LastRow, m_range.LastColumn];
                    ((IListObject)this).Location = range3;
                }
            }
            m_showHeaderRow = value;
        }
    }

    bool IListObject.DisplayTotalRow
    {
        get
        {
            return m_rowCount != 0;
        }
        set
        {
            // The current state comes from m_rowCount, so a table that already has a totals row is
            // left alone.
            if (value == ((IListObject)this).DisplayTotalRow)
                return;
            IWorksheet sheet1 = m_range.Worksheet;
            IWorkbook book = sheet1.Workbook;
            int maxRowCount = book.MaxRowCount;
            if (value)
            {
                // When the table already ends on the workbook's last row, no row is inserted and
                // m_rowCount stays 0. Auto-filter is still enabled.
                if (m_range.LastRow != maxRowCount)
                {
                    int row1 = m_range.LastRow + 1;
                    // Example: for a range over rows 2–10, everything from row 11 to maxRowCount−1
                    // moves down one row, row 10's styles are copied into the freed row 11, and
                    // the range becomes rows 2–11.
                    IXLSRange range = sheet1[row1, m_range.Column, maxRowCount - 1, m_range.LastColumn];
                    ((XlsRange)range).MoveTo(sheet1[row1 + 1, m_range.Column]);
                    IXLSRange range2 = sheet1[row1 - 1, m_range.Column, row1 - 1, m_range.LastColumn];
                    ((XlsRange)range2).CopyTo(sheet1[row1, m_range.Column], CopyRangeOptions.CopyStyles);
                    m_range = sheet1[m_range.Row, m_range.Column, m_range.LastRow + 1, m_range.LastColumn];
                    m_rowCount = 1;
                }
                SetAutoFilterEnabled(true);
            }
            else
            {
                int index1 = m_range.LastRow;
                // Example: for rows 2–11 with one totals row, the rows from 12 onward move up to
                // row 11, which overwrites the totals row, and the range shrinks back to rows
                // 2–10.
                IXLSRange range3 = sheet1[index1 + 1, m_range.Column, maxRowCount - 1, m_range.LastColumn];
                ((XlsRange)range3).MoveTo(sheet1[index1, m_range.Column]);
                m_range = sheet1[m_range.Row, m_range.Column, m_range.LastRow - m_rowCount, m_range.LastColumn];
                m_rowCount = 0;
            }
        }
    }
    #endregion IListObject Member
}
