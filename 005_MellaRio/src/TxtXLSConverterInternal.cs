/*
 * Copies worksheet cells to a clipboard data object as separator-delimited text, and parses such
 * text back into a new workbook. GetData and SetToClipboard call BuildBuffer, which clears and
 * refills the shared clipboardText buffer before it is wrapped under the format name.
 * GetFromClipboard accepts a string or a UTF-16 MemoryStream and passes the text through
 * GetFromString into DecodeString. DecodeString splits the text into cells, treating quoted runs
 * as opaque.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class TxtXLSConverterInternal : ClipboardHandlerBase
{
	public TxtXLSConverterInternal()
		: this(null)
	{
	}

	public TxtXLSConverterInternal(IWorksheet sheet)
		: this(sheet, null)
	{
	}

	public TxtXLSConverterInternal(IWorksheet sheet, ClipboardHandlerBase next)
		: base(sheet, next)
	{
		// The same format name is the key for writing data objects and for checking and reading
		// them in GetFromClipboard.
		ExcelWorkbookFormat1 = FilePassRecord.b("", 1);
	}

	public override IDataObject GetData()
	{
		BuildBuffer();
		return new DataObject(ExcelWorkbookFormat1, clipboardText.ToString());
	}

	public override IDataObject GetData(IXLSRange range)
	{
		BuildBuffer(range);
		return new DataObject(ExcelWorkbookFormat1, clipboardText.ToString());
	}

	protected virtual void BuildBuffer()
	{
		IXLSRange range = Sheet.AllocatedRange;
		BuildBuffer(range);
	}
	
	protected virtual void BuildBuffer(IXLSRange range)
	{
		// The builder is reused across calls, so it is emptied first and holds only the latest
		// range.
		clipboardText.Length = 0;

		int left = range.Column;
		int right = range.LastColumn;
		int bottom = range.LastRow;

		// The cast requires Sheet to be an XlsWorksheet at run time, or it throws
		// InvalidCastException.
		XlsCellRecordCollection cells = ((XlsWorksheet)Sheet).CellRecords;

		for (int row = range.Row; row <= bottom; ++row)
		{
			for (int col = left; col <= right; ++col)
            {
                // Missing cells add no text but still get their separator, so columns stay
                // aligned: a three-column row with an empty middle cell gives "a", separator,
                // separator, "c".
                if (cells.Contains(row, col))
                {
                    clipboardText.Append(Sheet.AllocatedRange[row, col].Value);
                }

                //append separator after each cell but last in the line
                if (col != right)
                {
                    clipboardText.Append(ColumnSeparator);
                }
            }

			//finish the line
			clipboardText.Append(RowSeparator);
		}
	}

	protected override IWorkbook GetFromClipboard(IDataObject data, IWorkbooks factory)
	{
		if (data == null)
			return null;

		if (!data.GetDataPresent(ExcelWorkbookFormat1))
			return null;

		object value = data.GetData(ExcelWorkbookFormat1);

		// A MemoryStream is decoded as UTF-16 little-endian before parsing; any other payload type
		// falls through to null.
		if (value is string)
			return GetFromString((string)value, factory);
		else if (value is System.IO.MemoryStream)
			return GetFromMemoryStream((System.IO.MemoryStream)value, factory);

		return null;
	}

	protected override void SetToClipboard(IDataObject data)
	{
		BuildBuffer();
		data.SetData(ExcelWorkbookFormat1, clipboardText.ToString());
	}

	protected override void SetToClipboard(IDataObject data, IXLSRange range)
	{
		BuildBuffer(range);
		data.SetData(ExcelWorkbookFormat1, clipboardText.ToString());
	}

	private IWorksheet CreateWorksheet(string txt, ParentContainer factory, object parent)
	{
		IWorksheet sheet = new MellaRio.Worksheet((ExcelApplication)factory, parent);
		DecodeString(sheet, txt);
		return sheet;
	}

	private IWorkbook GetFromString(string txt, IWorkbooks factory)
	{
		if (txt == null)
			throw new ArgumentNullException("text");
		// An empty string is rejected with ArgumentException rather than producing an empty
		// workbook.
		if (txt.Length == 0)
			throw new ArgumentException("Can't decode path", "text");

		if (factory == null)
			throw new ArgumentNullException("factory");

		// The new workbook is created with one sheet, and the first worksheet receives the decoded
		// cells.
		IWorkbook workbook = factory.Create(1);
		IWorksheet sheet = workbook.Worksheets[0];
		
		DecodeString(sheet, txt);

		return workbook;
	}

	private IWorkbook GetFromMemoryStream(MemoryStream stream, IWorkbooks factory)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");

		if (factory == null)
			throw new ArgumentNullException("factory");

		string str = ASCIIEncoding.Unicode.GetString(stream.ToArray());

		return GetFromString(str, factory);
	}

	private void DecodeString(IWorksheet sheet, string str)
	{
		if (sheet == null)
			throw new ArgumentNullException("sheet");

		int iCounter = 0;
		int row = 1;
		int col = 1;
		int iLookFor = 0;
		// Last index where a separator could still start; the bounds checks below keep Substring
		// from running past the end.
		int iMaxLength = str.Length - ColumnSeparator.Length;
		int iMaxColumnValue = str.Length - RowSeparator.Length;

		while (iCounter < str.Length)
		{
			// A quote jumps to just past its matching quote, so separators inside quotes don't
			// split the cell. The quotes stay in the cell value because iLookFor is not moved.
			if (str[iCounter] == '"' || str[iCounter] == '\'')
			{
				iCounter = FindEndOfString(str, iCounter);
				continue;
			}

			// The column separator is tested before the row separator.
			if (iCounter <= iMaxLength && str.Substring(iCounter, ColumnSeparator.Length) == ColumnSeparator)
			{
				sheet.AllocatedRange[row, col].Value = str.Substring(iLookFor, iCounter - iLookFor);
				iLookFor = iCounter + ColumnSeparator.Length;
				iCounter = iLookFor;
				col++;
			}
			else if (iCounter <= iMaxColumnValue && str.Substring(iCounter, RowSeparator.Length) == RowSeparator)
			{
				sheet.AllocatedRange[row, col].Value = str.Substring(iLookFor, iCounter - iLookFor);
				iLookFor = iCounter + RowSeparator.Length;
				iCounter = iLookFor;
				row++;
				// Rows and columns are 1-based, and each row starts again at column 1.
				col = 1;
			}
			else
				iCounter++;
		}
	}

	private int FindEndOfString(string str, int iStart)
	{
		// Searches for the same quote character. If it is unmatched, for example "'ab" starting at
		// 0, the method returns 1 and skips only the quote.
		int iEnd = str.IndexOf(str[iStart], iStart + 1);
		if (iEnd < 0)
			return iStart + 1;
		return iEnd + 1;
	}

	StringBuilder clipboardText = new StringBuilder();
	string columnSeparator = FilePassRecord.b("", 1);
	/// <summary>
	/// Changing this affects both building text and decoding it.
	/// </summary>
	public string ColumnSeparator
	{
		get { return columnSeparator; }
		set { columnSeparator = value; }
	}

	string rowSeparator = FilePassRecord.b("", 1);
	public string RowSeparator
	{
		get { return rowSeparator; }
		set { rowSeparator = value; }
	}
}
