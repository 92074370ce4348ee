/// <summary>
/// Converts worksheet cells to and from delimited text on the Windows Forms clipboard. Writing
/// walks a range row by row into a shared StringBuilder, putting the column delimiter between cell
/// values and the row delimiter after each row, then stores that text in a data object under the
/// format returned by __nef2d127de37b942baad06145(). Reading accepts that format as a string or a
/// UTF-16 MemoryStream, creates a workbook and splits the text into cells of its first worksheet,
/// treating quoted spans as unbreakable. The builder is reused, so each write replaces the text of
/// the one before.
/// </summary>
internal class RangeClipboardHandler : WorksheetCopyBase
{
	private System.Text.StringBuilder builder;

	private string columnDelimiter;

	private string rowDelimiter;

	public RangeClipboardHandler()
		: this((MellaRio.Core.IWorksheet)null)
	{
	}

	public RangeClipboardHandler(MellaRio.Core.IWorksheet worksheet)
		: this(worksheet, (WorksheetCopyBase)null)
	{
	}

	public RangeClipboardHandler(MellaRio.Core.IWorksheet worksheet, WorksheetCopyBase parent)
		: base(worksheet, parent)
	{
		int key = 1;
		builder = new System.Text.StringBuilder();
		columnDelimiter = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		rowDelimiter = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		__nd4735e3a265e16eee03f5971(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	public override System.Windows.Forms.IDataObject __n5feceb66ffc86f38d952786c()
	{
		WriteWorksheet();
		return new System.Windows.Forms.DataObject(__nef2d127de37b942baad06145(), builder.ToString());
	}

	public override System.Windows.Forms.IDataObject __n5feceb66ffc86f38d952786c(MellaRio.Core.IXLSRange range)
	{
		WriteRange(range);
		return new System.Windows.Forms.DataObject(__nef2d127de37b942baad06145(), builder.ToString());
	}

	protected virtual void WriteWorksheet()
	{
		MellaRio.Core.IXLSRange range = anhu().AllocatedRange;
		WriteRange(range);
	}

	protected virtual void WriteRange(MellaRio.Core.IXLSRange range)
	{
		// Clearing the builder keeps a second copy from appending to the first.
		builder.Length = 0;
		int firstColumn = range.Column;
		int lastColumn = range.LastColumn;
		int lastRow = range.LastRow;
		MellaRio.Core.Spreadsheet.XlsWorksheet sheet = (MellaRio.Core.Spreadsheet.XlsWorksheet)anhu();
		MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cells = sheet.CellRecords;
		for (int row = range.Row; row <= lastRow; row++)
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				// A cell with no record adds nothing but still gets its delimiter, so columns stay
				// aligned: columns 1 to 3 with only 1 and 3 filled give "a", delimiter, delimiter,
				// "c".
				if (cells.Contains(row, column))
				{
					builder.Append(anhu().AllocatedRange[row, column].Value);
				}
				// n columns give n-1 column delimiters, and every row, the last included, ends
				// with the row delimiter.
				if (column != lastColumn)
				{
					builder.Append(ColumnDelimiter());
				}
			}
			builder.Append(RowDelimiter());
		}
	}

	/// <summary>
	/// Returns null when there is no data object, the format is absent, or the data is neither a
	/// string nor a MemoryStream.
	/// </summary>
	protected override MellaRio.Core.IWorkbook __n5feceb66ffc86f38d952786c(System.Windows.Forms.IDataObject dataObject, MellaRio.Core.IWorkbooks workbooks)
	{
		if (dataObject == null)
		{
			return null;
		}
		if (!dataObject.GetDataPresent(__nef2d127de37b942baad06145()))
		{
			return null;
		}
		object data = dataObject.GetData(__nef2d127de37b942baad06145());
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
		WriteWorksheet();
		dataObject.SetData(__nef2d127de37b942baad06145(), builder.ToString());
	}

	protected override void __n5feceb66ffc86f38d952786c(System.Windows.Forms.IDataObject dataObject, MellaRio.Core.IXLSRange range)
	{
		WriteRange(range);
		dataObject.SetData(__nef2d127de37b942baad06145(), builder.ToString());
	}

	private MellaRio.Core.IWorkbook CreateWorkbook(string text, MellaRio.Core.IWorkbooks workbooks)
	{
		int key = 6;
		if (text == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (text.Length == 0)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (workbooks == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		// The parsed text always goes into the first worksheet of the new workbook.
		MellaRio.Core.IWorkbook workbook = workbooks.Create(1);
		MellaRio.Core.IWorksheet worksheet = workbook.Worksheets[0];
		ParseText(worksheet, text);
		return workbook;
	}

	private MellaRio.Core.IWorkbook CreateWorkbook(System.IO.MemoryStream stream, MellaRio.Core.IWorkbooks workbooks)
	{
		int key = 8;
		if (stream == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (workbooks == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		// Encoding.Unicode decodes the bytes as UTF-16 little-endian, so a stream in another
		// encoding yields garbled text.
		string text = System.Text.Encoding.Unicode.GetString(stream.ToArray());
		return CreateWorkbook(text, workbooks);
	}

	private void ParseText(MellaRio.Core.IWorksheet worksheet, string text)
	{
		int key = 8;
		if (worksheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		// Rows and columns are 1-based. A cell is stored only when a delimiter after it is
		// reached, which text from WriteRange always provides because each row ends with the row
		// delimiter.
		int position = 0;
		int column = 1;
		int row = 1;
		int start = 0;
		// These bounds stop Substring from reading past the end when a delimiter could no longer
		// fit.
		int lastColumnDelimiterStart = text.Length - ColumnDelimiter().Length;
		int lastRowDelimiterStart = text.Length - RowDelimiter().Length;
		while (position < text.Length)
		{
			// Delimiters inside quotes do not split the cell, and the quote characters stay in the
			// stored value.
			if (text[position] == '"' || text[position] == '\'')
			{
				position = SkipQuoted(text, position);
			}
			else if (position <= lastColumnDelimiterStart && text.Substring(position, ColumnDelimiter().Length) == ColumnDelimiter())
			{
				// The column delimiter is tested before the row delimiter, so that order decides
				// which one wins where both match at the same position.
				worksheet.AllocatedRange[row, column].Value = text.Substring(start, position - start);
				start = position + ColumnDelimiter().Length;
				position = start;
				column++;
			}
			else if (position <= lastRowDelimiterStart && text.Substring(position, RowDelimiter().Length) == RowDelimiter())
			{
				worksheet.AllocatedRange[row, column].Value = text.Substring(start, position - start);
				start = position + RowDelimiter().Length;
				position = start;
				row++;
				// Each new row starts again at column 1.
				column = 1;
			}
			else
			{
				position++;
			}
		}
	}

	private int SkipQuoted(string text, int index)
	{
		// Looks for the next quote of the same kind: for "a,b",c at index 0 the match is at 4 and
		// parsing resumes at 5. An unmatched quote is stepped over as an ordinary character.
		int end = text.IndexOf(text[index], index + 1);
		if (end < 0)
		{
			return index + 1;
		}
		return end + 1;
	}

	public string ColumnDelimiter()
	{
		return columnDelimiter;
	}

	/// <summary>
	/// The delimiters drive both writing and parsing, so text must be parsed with the same settings
	/// it was written with.
	/// </summary>
	public void SetColumnDelimiter(string value)
	{
		columnDelimiter = value;
	}

	public string RowDelimiter()
	{
		return rowDelimiter;
	}

	public void SetRowDelimiter(string value)
	{
		rowDelimiter = value;
	}
}
