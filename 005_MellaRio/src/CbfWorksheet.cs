/*
 * Converts worksheet cells to tab-separated, CRLF-terminated text for the clipboard under the
 * "UnicodeText" format, and parses such text back into a new workbook. Copying goes through
 * AppendRangeText, which fills one shared StringBuilder that GetDataObject and the FillDataObject
 * methods then turn into a string. Pasting goes through CreateWorkbookFromData, then Deserialize,
 * then FillWorkSheetWithData, which splits the text on the current ColumnSeparator and
 * RowSeparator while skipping over quoted runs.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Represents clipboard formatter for <see cref="Worksheet"/> object.
/// </summary>
class CbfWorksheet : ClipboardHandlerBase
{
    #region Constants
    public const string TabSeparator = "\t";

    public const string NewLineSeparator = "\r\n";

    public const string UnicodeTextFormat = "UnicodeText";
    #endregion

    #region Fields
    /// <summary>
    /// Reused by every copy call and cleared at the start of each AppendRangeText, so callers must
    /// take its ToString before the next copy.
    /// </summary>
    private StringBuilder builder;

    /// <summary>
    /// Set to the TabSeparator value by the constructor and changeable through ColumnSeparator;
    /// both copy and paste use it.
    /// </summary>
    private string columnSeparator;

    private string rowSeparator;
    #endregion


    #region Constructors
    /// <summary>
    /// Initializes a new instance of the CbfWorksheet class.
    /// </summary>
    public CbfWorksheet()
        : this((IWorksheet)null)
    {}

    /// <summary>
    /// Initializes a new instance of the CbfWorksheet class.
    /// </summary>
    /// <param name="worksheet">IWorksheet object.</param>
    public CbfWorksheet(IWorksheet worksheet)
        : this(worksheet, null)
    {}

    /// <summary>
    /// Initializes a new instance of the CbfWorksheet class.
    /// </summary>
    /// <param name="worksheet">IWorksheet object.</param>
    public CbfWorksheet(IWorksheet worksheet, ClipboardHandlerBase formatter)
        : base(worksheet, formatter)
    {
        builder = new StringBuilder();
        columnSeparator = "\t";
        rowSeparator = "\r\n";

        FormatName = UnicodeTextFormat;
    }
    #endregion

    #region Methods
    public override IDataObject GetDataObject()
    {
        BuildWorksheetText();

        return new DataObject(this.FormatName, builder.ToString());
    }

    public override IDataObject GetDataObject(IXLSRange range)
    {
        AppendRangeText(range);

        return new DataObject(this.FormatName, builder.ToString());
    }
    #endregion

    #region Private Methods
    protected virtual void BuildWorksheetText()
    {
        IXLSRange allocatedRange = Worksheet.AllocatedRange;
        AppendRangeText(allocatedRange);
    }

    protected virtual void AppendRangeText(IXLSRange range)
    {
        // Clears text from any earlier copy, since the builder is shared across calls.
        builder.Length = 0;

        int firstColumn = range.Column;
        int lastColumn = range.LastColumn;
        int lastRow = range.LastRow;
        // Requires Worksheet to be an XlsWorksheet; any other implementation makes this cast throw
        // InvalidCastException.
        XlsWorksheet ws = (XlsWorksheet)Worksheet;
        MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cells = ws.CellRecords;

        for (int row = range.Row; row <= lastRow; row++)
        {
            for (int col = firstColumn; col <= lastColumn; col++)
            {
                // Cells with no record stay empty but still get their separator. For rows 1–2 and
                // columns 1–2 with only A1="a" and B2="d", the text is "a\t\r\n\td\r\n".
                if (cells.Contains(row, col))
                    builder.Append(Worksheet.AllocatedRange[row, col].Value);
                if (col != lastColumn)
                    builder.Append(ColumnSeparator);
            }
            // Every row, the last included, ends with the row separator.
            builder.Append(RowSeparator);
        }
    }

    protected override IWorkbook CreateWorkbookFromData(IDataObject data, IWorkbooks workbooks)
    {
        // Returns null when data is null, when the format is absent, or when the payload is
        // neither a string nor a MemoryStream.
        if (data == null)
            return null;
        if (data.GetDataPresent(this.FormatName))
        {
            //Format UnicodeText                
            Object obj = data.GetData(this.FormatName);
            if (obj is string)
            {
                return Deserialize((String)obj, workbooks) ;
            }
            else if (obj is MemoryStream)
            {
                return Deserialize((MemoryStream) obj, workbooks);
            }
        }

        //default behavior
        return null;
    }

    protected override void FillDataObject(IDataObject target)
    {
        BuildWorksheetText();

        target.SetData(this.FormatName, this.builder.ToString());
    }

    protected override void FillDataObjectRange(IDataObject target, IXLSRange range)
    {
        AppendRangeText(range);

        target.SetData(this.FormatName, this.builder.ToString());
    }

    private IWorkbook Deserialize(String value, IWorkbooks workbooks)
    {
        if (value == null)
            throw new ArgumentNullException("value");
        // An empty string is rejected here, so the MemoryStream path also throws on an empty
        // stream.
        if (value.Length == 0)
            throw new ArgumentException("value", "value");
        if (workbooks == null)
            throw new ArgumentNullException("workbooks");

        IWorkbook wb = workbooks.Create(1);
        IWorksheet ws = wb.Worksheets[0];
        FillWorkSheetWithData(ws, value);
        return wb;
    }

    private IWorkbook Deserialize(MemoryStream value, IWorkbooks workbooks)
    {
        if (value == null)
            throw new ArgumentNullException("value");
        if (workbooks == null)
            throw new ArgumentNullException("workbooks");

        // Decodes the bytes as UTF-16 little-endian, the encoding of Encoding.Unicode.
        string str = Encoding.Unicode.GetString(value.ToArray());
        return Deserialize(str, workbooks);
    }

    private void FillWorkSheetWithData(IWorksheet worksheet, string str)
    {
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        // Row r and column c are 1-based cell coordinates; startIndex marks where the current
        // cell's text begins.
        int i = 0;
        int c = 1, r = 1;
        int startIndex = 0;
        // Last index where a whole separator still fits, so Substring never runs past the end. For
        // example, a length of 5 and a separator length of 2 give 3.
        int maxXIndex = str.Length - ColumnSeparator.Length;
        int maxYIndex = str.Length - RowSeparator.Length;
        while (i < str.Length)
        {
            // Quoted text is skipped, so separators inside it do not split the cell; the quote
            // characters stay in the stored value.
            if (str[i] == '"' || str[i] == '\'')
            {
                i = GetIndexAfterQuote(str, i);
                continue;
            }
            // Column separator checked first: stores the text since startIndex and moves right.
            // For "x\ty\r\n", i=1 stores A1="x", then i=3 stores B1="y" and moves to row 2, column
            // 1.
            if (i <= maxXIndex && str.Substring(i, ColumnSeparator.Length) == ColumnSeparator)
            {
                worksheet.AllocatedRange[r, c].Value = str.Substring(startIndex, i - startIndex);
                startIndex = i + ColumnSeparator.Length;
                i = startIndex;

                c++;
                continue;
            }
            if (i <= maxYIndex && str.Substring(i, RowSeparator.Length) == RowSeparator)
            {
                worksheet.AllocatedRange[r, c].Value = str.Substring(startIndex, i - startIndex);
                startIndex = i + RowSeparator.Length;
                i = startIndex;

                r++;
                c = 1;
                continue;
            }

            i++;
        }
    }

    private int GetIndexAfterQuote(string str, int Index)
    {
        // Looks for the same quote character that opened the run. For "'ab'" at index 0, the
        // closing quote is at 3, so it returns 4. With no closing quote it steps just past the
        // opening one.
        int closingIndex = str.IndexOf(str[Index], Index + 1);
        return closingIndex < 0 ? Index + 1 : closingIndex + 1;
    }
    #endregion

    #region Properties
    public string ColumnSeparator
    {
        get
        {
            return columnSeparator;
        }
        set
        {
            columnSeparator = value;
        }
    }

    public string RowSeparator
    {
        get
        {
            return rowSeparator;
        }
        set
        {
            rowSeparator = value;
        }
    }
    #endregion
}
