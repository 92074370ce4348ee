/*
 * Converts worksheet cells to separated text on a clipboard data object, and converts such text
 * back into a new one-sheet workbook. Every Serialize overload refills the shared clipboardBuffer
 * through BuildSheetText or BuildRangeText and stores its text under DataFormat. Deserialize takes
 * string or MemoryStream content, and FillWorksheet splits it by ColumnSeparator and RowSeparator
 * while skipping quoted spans. The constructor sets both separators and the format name, and the
 * separator properties can replace them later.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

class WorksheetClipboardHandler : ClipboardHandlerBase
{
    /// <summary>
    /// Reused by every serialize call. BuildRangeText empties it first, so text from an earlier
    /// call is not carried over.
    /// </summary>
    private StringBuilder clipboardBuffer;
    private string columnSeparator;
    private string rowSeparator;

    #region __Construction__

    #region ___Public___

    public WorksheetClipboardHandler()
        : this((IWorksheet)null)
    { }

    public WorksheetClipboardHandler(IWorksheet sheet)
        : this(sheet, null)
    { }

    public WorksheetClipboardHandler(IWorksheet sheet, ClipboardHandlerBase parent)
        : base(sheet, parent)
    {
        // The separators and the format name come from RecordTableEnumerator.b with this key.
        int key = 9;
        clipboardBuffer = new StringBuilder();
        columnSeparator = RecordTableEnumerator.b("", key);
        rowSeparator = RecordTableEnumerator.b("", key);
        DataFormat = RecordTableEnumerator.b("", key);
    }

    #endregion

    #endregion

    #region ClipboardHandlerBase Members

    public override IDataObject Serialize()
    {
        BuildSheetText();
        return new DataObject(DataFormat, clipboardBuffer.ToString());
    }

    public override IDataObject Serialize(IXLSRange range)
    {
        BuildRangeText(range);
        return new DataObject(DataFormat, clipboardBuffer.ToString());
    }

    #endregion

    #region Protected methods

    protected virtual void BuildSheetText()
    {
        IXLSRange all = InternalSheet.AllocatedRange;
        BuildRangeText(all);
    }

    /// <summary>
    /// Every row ends with RowSeparator, the last row included. Columns are joined by
    /// ColumnSeparator whether or not a cell holds a value. For example, a range over columns 2 to
    /// 4 with only column 3 set to x gives empty, separator, x, separator, empty, then
    /// RowSeparator.
    /// </summary>
    protected virtual void BuildRangeText(IXLSRange range)
    {
        clipboardBuffer.Length = 0;
        int firstColumn = range.Column;
        int lastColumn = range.LastColumn;
        int lastRow = range.LastRow;
        // The cast throws InvalidCastException unless the sheet is an XlsWorksheet.
        XlsWorksheet worksheet = (XlsWorksheet)InternalSheet;
        XlsCellRecordCollection cells = worksheet.CellRecords;

        for (int row = range.Row; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                // Cells without a record add nothing, but their separators are still written, so
                // column positions survive a round trip.
                if (cells.Contains(row, column))
                {
                    clipboardBuffer.Append(InternalSheet.AllocatedRange[row, column].Value);
                }
                if (column != lastColumn)
                {
                    clipboardBuffer.Append(ColumnSeparator);
                }
            }
            clipboardBuffer.Append(RowSeparator);
        }
    }

    /// <summary>
    /// Returns null when data is null, when DataFormat is absent, or when the content is neither a
    /// string nor a MemoryStream.
    /// </summary>
    protected override IWorkbook Deserialize(IDataObject data, IWorkbooks books)
    {
        if (data == null)
        {
            return null;
        }
        if (!data.GetDataPresent(DataFormat))
        {
            return null;
        }
        object content = data.GetData(DataFormat);
        if (content is string)
        {
            return Deserialize((string)content, books);
        }
        if (content is MemoryStream)
        {
            return Deserialize((MemoryStream)content, books);
        }
        return null;
    }

    protected override void Serialize(IDataObject data)
    {
        BuildSheetText();
        data.SetData(DataFormat, clipboardBuffer.ToString());
    }

    protected override void Serialize(IDataObject data, IXLSRange range)
    {
        BuildRangeText(range);
        data.SetData(DataFormat, clipboardBuffer.ToString());
    }

    #endregion

    #region Private methods

    private IWorkbook Deserialize(string text, IWorkbooks books)
    {
        int key = 7;
        if (text == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (text.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (books == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        // The text always fills the first sheet of a newly created workbook.
        IWorkbook book = books.Create(1);
        IWorksheet sheet = book.Worksheets[0];
        FillWorksheet(sheet, text);
        return book;
    }

    private IWorkbook Deserialize(MemoryStream stream, IWorkbooks books)
    {
        int key = 8;
        if (stream == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (books == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        // Encoding.Unicode decodes UTF-16 little-endian. ToArray takes the whole stream whatever
        // its Position.
        string line = Encoding.Unicode.GetString(stream.ToArray());
        return Deserialize(line, books);
    }

    /// <summary>
    /// Row and column are 1-based, and start marks where the current cell's text begins. The column
    /// separator is tested before the row separator. For example, with separators "X" and "Y", the
    /// text aXbY puts a at (1,1) and b at (1,2), then moves to row 2, column 1. Quoted text keeps
    /// its quotes in the cell value.
    /// </summary>
    private void FillWorksheet(IWorksheet sheet, string text)
    {
        int key = 4;
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }

        int position = 0;
        int column = 1;
        int row = 1;
        int start = 0;
        // These are the last indexes where a whole separator still fits, so Substring never reads
        // past the end.
        int lastColumnSeparatorStart = text.Length - ColumnSeparator.Length;
        int lastRowSeparatorStart = text.Length - RowSeparator.Length;

        while (position < text.Length)
        {
            if (text[position] == '"' || text[position] == '\'')
            {
                position = SkipQuoted(text, position);
            }
            else if (position <= lastColumnSeparatorStart
                && text.Substring(position, ColumnSeparator.Length) == ColumnSeparator)
            {
                sheet.AllocatedRange[row, column].Value = text.Substring(start, position - start);
                start = position + ColumnSeparator.Length;
                position = start;
                column++;
            }
            else if (position <= lastRowSeparatorStart
                && text.Substring(position, RowSeparator.Length) == RowSeparator)
            {
                sheet.AllocatedRange[row, column].Value = text.Substring(start, position - start);
                start = position + RowSeparator.Length;
                position = start;
                row++;
                column = 1;
            }
            else
            {
                position++;
            }
        }
    }

    /// <summary>
    /// Looks for the same quote character after the opening one. Without a match it steps only past
    /// the opening quote, and the rest is scanned normally. In a"bc"d, position 1 finds the closing
    /// quote at 4 and returns 5.
    /// </summary>
    private int SkipQuoted(string text, int position)
    {
        int closing = text.IndexOf(text[position], position + 1);
        if (closing < 0)
        {
            return position + 1;
        }
        return closing + 1;
    }

    #endregion

    /// <summary>
    /// Used both when building text and when parsing it, so a change affects both directions.
    /// </summary>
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
}
