/*
 * Copies a worksheet range to a clipboard data object as delimited text, and builds a new
 * one-sheet workbook from such text when pasting. WriteRange rebuilds a shared StringBuilder on
 * each copy. It joins cell values with the column separator and ends each row with the row
 * separator. The overrides then put that text into a data object under the format returned by
 * __n7902699be42c8a8e46fbbb45. On paste, the data under that format is read either as a string or
 * as a MemoryStream decoded as UTF-16. FillWorksheet then splits that text back into cells and
 * skips over quoted runs.
 */
using System;
internal partial class ClipboardTransfer : TransferBase
{
    public ClipboardTransfer() : this((MellaRio.Core.IWorksheet)null)
    {
    }
    public ClipboardTransfer(MellaRio.Core.IWorksheet worksheet) : this(worksheet, (TransferBase)null)
    {
    }
    public ClipboardTransfer(MellaRio.Core.IWorksheet worksheet, TransferBase parent) : base(worksheet, parent)
    {
        // Both separators and the value passed on below come from RecordTableEnumerator.b with key
        // 4; SetColumnSeparator and SetRowSeparator can replace the separators later.
        int stringKey = 4;
        clipboardBuffer = new System.Text.StringBuilder();
        columnSeparator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        rowSeparator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        __nd4735e3a265e16eee03f5971(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
    }
    public override System.Windows.Forms.IDataObject __n5feceb66ffc86f38d952786c()
    {
        WriteAllocatedRange();
        return new System.Windows.Forms.DataObject(__n7902699be42c8a8e46fbbb45(), clipboardBuffer.ToString());
    }
    public override System.Windows.Forms.IDataObject __n5feceb66ffc86f38d952786c(MellaRio.Core.IXLSRange range)
    {
        WriteRange(range);
        return new System.Windows.Forms.DataObject(__n7902699be42c8a8e46fbbb45(), clipboardBuffer.ToString());
    }
    protected virtual void WriteAllocatedRange()
    {
        MellaRio.Core.IXLSRange range = aova().AllocatedRange;
        WriteRange(range);
    }
    protected virtual void WriteRange(MellaRio.Core.IXLSRange range)
    {
        // The buffer is shared by every write call, so clearing it first keeps text from an
        // earlier copy out of this one.
        clipboardBuffer.Length = 0;
        int firstColumn = range.Column;
        int lastColumn = range.LastColumn;
        int lastRow = range.LastRow;
        // The cast requires the worksheet from aova to be an XlsWorksheet, or an
        // InvalidCastException is thrown.
        MellaRio.Core.Spreadsheet.XlsWorksheet sheet = (MellaRio.Core.Spreadsheet.XlsWorksheet)aova();
        MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cells = sheet.CellRecords;
        for (int row = range.Row; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                // A cell with no record writes nothing, but its separator is still written, so
                // column positions survive: values only in columns 1 and 3 of 1..3 give A,
                // separator, separator, C.
                if (cells.Contains(row, column))
                {
                    // The value is read from the allocated range by absolute row and column, not
                    // through the range that was passed in.
                    clipboardBuffer.Append(aova().AllocatedRange[row, column].Value);
                }
                if (column != lastColumn)
                {
                    clipboardBuffer.Append(ColumnSeparator());
                }
            }
            // Every row, the last one included, ends with the row separator.
            clipboardBuffer.Append(RowSeparator());
        }
    }
    /// <summary>
    /// Returns null instead of throwing when the object is null, lacks the format, or holds data
    /// that is neither a string nor a MemoryStream.
    /// </summary>
    protected override MellaRio.Core.IWorkbook __n5feceb66ffc86f38d952786c(System.Windows.Forms.IDataObject dataObject, MellaRio.Core.IWorkbooks workbooks)
    {
        if (dataObject == null)
        {
            return null;
        }
        if (!dataObject.GetDataPresent(__n7902699be42c8a8e46fbbb45()))
        {
            return null;
        }
        object data = dataObject.GetData(__n7902699be42c8a8e46fbbb45());
        if (data is string)
        {
            return CreateWorkbook((string)data, workbooks);
        }
        if (data is System.IO.MemoryStream)
        {
            return CreateWorkbook((System.IO.MemoryStream)data, workbooks);
        }
        return null;
    }
    protected override void __n5feceb66ffc86f38d952786c(System.Windows.Forms.IDataObject dataObject)
    {
        WriteAllocatedRange();
        dataObject.SetData(__n7902699be42c8a8e46fbbb45(), clipboardBuffer.ToString());
    }
    protected override void __n5feceb66ffc86f38d952786c(System.Windows.Forms.IDataObject dataObject, MellaRio.Core.IXLSRange range)
    {
        WriteRange(range);
        dataObject.SetData(__n7902699be42c8a8e46fbbb45(), clipboardBuffer.ToString());
    }
    private MellaRio.Core.IWorkbook CreateWorkbook(string text, MellaRio.Core.IWorkbooks workbooks)
    {
        int stringKey = 16;
        if (text == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        // Empty text throws here, so an empty paste fails instead of producing an empty workbook.
        if (text.Length == 0)
        {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (workbooks == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        MellaRio.Core.IWorkbook workbook = workbooks.Create(1);
        MellaRio.Core.IWorksheet sheet = workbook.Worksheets[0];
        FillWorksheet(sheet, text);
        return workbook;
    }
    private MellaRio.Core.IWorkbook CreateWorkbook(System.IO.MemoryStream stream, MellaRio.Core.IWorkbooks workbooks)
    {
        int stringKey = 4;
        if (stream == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (workbooks == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        // Encoding.Unicode decodes the bytes as UTF-16 little-endian, and the result is parsed the
        // same way as a plain string.
        string text = System.Text.Encoding.Unicode.GetString(stream.ToArray());
        return CreateWorkbook(text, workbooks);
    }
    private void FillWorksheet(MellaRio.Core.IWorksheet sheet, string text)
    {
        if (sheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
        int position = 0;
        int column = 1;
        int row = 1;
        int start = 0;
        // These are the last positions where a whole separator still fits, so the Substring calls
        // below never run past the end of the text.
        int lastColumnSeparatorStart = text.Length - ColumnSeparator().Length;
        int lastRowSeparatorStart = text.Length - RowSeparator().Length;
        while (position < text.Length)
        {
            // A quote moves the scan past its closing quote, so any separator inside the quotes
            // stays in the cell; the quote characters themselves stay in the stored value.
            if (text[position] == '"' || text[position] == '\'')
            {
                position = SkipQuotedText(text, position);
                continue;
            }
            // The column separator is tested first, so if one separator is a prefix of the other,
            // the column separator wins at that position.
            if (position <= lastColumnSeparatorStart && text.Substring(position, ColumnSeparator().Length) == ColumnSeparator())
            {
                sheet.AllocatedRange[row, column].Value = text.Substring(start, position - start);
                start = position + ColumnSeparator().Length;
                position = start;
                column++;
                continue;
            }
            if (position <= lastRowSeparatorStart && text.Substring(position, RowSeparator().Length) == RowSeparator())
            {
                sheet.AllocatedRange[row, column].Value = text.Substring(start, position - start);
                start = position + RowSeparator().Length;
                position = start;
                row++;
                column = 1;
                continue;
            }
            // After the loop, the text after the last separator is never stored, so a final row
            // survives only if the text ends with the row separator, as WriteRange's output does.
            position++;
        }
    }
    private int SkipQuotedText(string text, int position)
    {
        // An unmatched quote advances only one character, so it is kept as ordinary text.
        int closing = text.IndexOf(text[position], position + 1);
        return closing < 0 ? position + 1 : closing + 1;
    }
    public string ColumnSeparator()
    {
        return columnSeparator;
    }
    public void SetColumnSeparator(string value)
    {
        columnSeparator = value;
    }
    public string RowSeparator()
    {
        return rowSeparator;
    }
    public void SetRowSeparator(string value)
    {
        rowSeparator = value;
    }
}
