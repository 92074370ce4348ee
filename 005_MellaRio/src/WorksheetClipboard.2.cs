/*
 * Turns worksheet cells into delimited text for the clipboard and turns such text back into a new
 * workbook. Copy and SetClipboardData first rebuild the shared text buffer through
 * AppendRangeText, then store it under FormatName. Paste accepts a string or a MemoryStream of
 * UTF-16 text and builds a one-sheet workbook that FillWorksheet fills by splitting on the two
 * separators. The separators start empty and are set through their properties.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Clipboard that exchanges worksheet data as delimited text.
/// </summary>
internal class WorksheetClipboard : ClipboardBase
{
    #region Parameters

    /// <summary>
    /// One buffer serves every copy, so each copy must clear it before appending.
    /// </summary>
    private StringBuilder clipboardText;
    private string columnSeparator;
    private string rowSeparator;

    #endregion

    public WorksheetClipboard()
        : this(null)
    {
    }

    public WorksheetClipboard(IWorksheet worksheet)
        : this(worksheet, null)
    {
    }

    public WorksheetClipboard(IWorksheet worksheet, ClipboardBase next)
        : base(worksheet, next)
    {
        clipboardText = new StringBuilder();
        columnSeparator = "";
        rowSeparator = "";
        FormatName = "";
    }

    #region Properties

    public string ColumnSeparator
    {
        get { return columnSeparator; }
        set { columnSeparator = value; }
    }

    public string RowSeparator
    {
        get { return rowSeparator; }
        set { rowSeparator = value; }
    }

    #endregion

    #region Methods

    public override IDataObject Copy()
    {
        AppendWorksheetText();
        return new DataObject(FormatName, clipboardText.ToString());
    }

    public override IDataObject Copy(IXLSRange range)
    {
        AppendRangeText(range);
        return new DataObject(FormatName, clipboardText.ToString());
    }

    protected virtual void AppendWorksheetText()
    {
        // A whole-sheet copy is just a copy of the sheet's allocated range.
        IXLSRange range = Worksheet.AllocatedRange;
        AppendRangeText(range);
    }

    protected virtual void AppendRangeText(IXLSRange range)
    {
        // Dropping the previous copy's text keeps one copy's output from leaking into the next.
        clipboardText.Length = 0;
        int firstColumn = range.Column;
        int lastColumn = range.LastColumn;
        int lastRow = range.LastRow;
        XlsWorksheet sheet = (XlsWorksheet)Worksheet;
        XlsCellRecordCollection cells = sheet.CellRecords;
        for (int row = range.Row; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                // A cell without a record adds nothing but still gets its separator, which keeps
                // the columns aligned. The value is read from the sheet's allocated range, not
                // from the range argument.
                if (cells.Contains(row, column))
                    clipboardText.Append(Worksheet.AllocatedRange[row, column].Value);
                // Separators go only between cells, so a three-column row gets two column
                // separators. Each row, including the last, ends with a row separator.
                if (column != lastColumn)
                    clipboardText.Append(ColumnSeparator);
            }
            clipboardText.Append(RowSeparator);
        }
    }

    protected override IWorkbook Paste(IDataObject data, IWorkbooks workbooks)
    {
        // Null means nothing usable was found: no data, no data in this format, or a payload that
        // is neither a string nor a MemoryStream.
        if (data == null || !data.GetDataPresent(FormatName))
            return null;
        object value = data.GetData(FormatName);
        if (value is string)
            return CreateWorkbook((string)value, workbooks);
        if (value is MemoryStream)
            return CreateWorkbook((MemoryStream)value, workbooks);
        return null;
    }

    protected override void SetClipboardData(IDataObject data)
    {
        AppendWorksheetText();
        data.SetData(FormatName, clipboardText.ToString());
    }

    protected override void SetClipboardData(IDataObject data, IXLSRange range)
    {
        AppendRangeText(range);
        data.SetData(FormatName, clipboardText.ToString());
    }

    private IWorkbook CreateWorkbook(string text, IWorkbooks workbooks)
    {
        if (text == null)
            throw new ArgumentNullException("");
        if (text.Length == 0)
            throw new ArgumentException("", "");
        if (workbooks == null)
            throw new ArgumentNullException("");

        // The pasted text always goes into the first sheet of a new one-sheet workbook.
        IWorkbook workbook = workbooks.Create(1);
        IWorksheet sheet = workbook.Worksheets[0];
        FillWorksheet(sheet, text);
        return workbook;
    }

    private IWorkbook CreateWorkbook(MemoryStream stream, IWorkbooks workbooks)
    {
        if (stream == null)
            throw new ArgumentNullException("");
        if (workbooks == null)
            throw new ArgumentNullException("");

        // Encoding.Unicode reads the bytes as UTF-16 little-endian.
        string text = Encoding.Unicode.GetString(stream.ToArray());
        return CreateWorkbook(text, workbooks);
    }

    private void FillWorksheet(IWorksheet sheet, string text)
    {
        if (sheet == null)
            throw new ArgumentNullException("");

        int index = 0;
        // Rows and columns count from 1 here.
        int column = 1;
        int row = 1;
        int start = 0;
        // This is the last index at which a whole separator still fits, which keeps Substring in
        // bounds. For example, a length of 10 and a separator of 2 give 8.
        int lastColumnSeparator = text.Length - ColumnSeparator.Length;
        int lastRowSeparator = text.Length - RowSeparator.Length;
        while (index < text.Length)
        {
            // Quoted text is jumped over, so separators inside it do not split the cell. The
            // quotes stay in the value because start is not moved.
            if (text[index] == '"' || text[index] == '\'')
            {
                index = SkipQuotedText(text, index);
            }
            else if (index <= lastColumnSeparator && text.Substring(index, ColumnSeparator.Length) == ColumnSeparator)
            {
                // The text from start up to the separator becomes the cell. Scanning then resumes
                // just past the separator.
                sheet.AllocatedRange[row, column].Value = text.Substring(start, index - start);
                start = index + ColumnSeparator.Length;
                index = start;
                column++;
            }
            else if (index <= lastRowSeparator && text.Substring(index, RowSeparator.Length) == RowSeparator)
            {
                sheet.AllocatedRange[row, column].Value = text.Substring(start, index - start);
                start = index + RowSeparator.Length;
                index = start;
                row++;
                column = 1;
            }
            else
            {
                index++;
            }
        }
    }

    private int SkipQuotedText(string text, int start)
    {
        // Only the same quote character closes the run. For "a,b",c with the quote at 0, the
        // closing quote is at 4 and 5 is returned. With no closing quote, only the opening
        // character is skipped.
        int closing = text.IndexOf(text[start], start + 1);
        if (closing < 0)
            return start + 1;
        return closing + 1;
    }

    #endregion
}
