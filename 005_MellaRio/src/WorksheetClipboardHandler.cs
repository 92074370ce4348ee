/*
 * Turns worksheet cells into delimited text for clipboard data objects, and parses such text back
 * into a new workbook. The outgoing path always runs through BuildText, which refills the shared
 * clipboardBuilder that the export overrides then hand over as the data. The incoming path accepts
 * the data as a string or as a MemoryStream, decodes the stream to a string, creates a workbook
 * and lets FillWorksheet split the text into cells using the ColumnSeparator and RowSeparator
 * properties.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;


internal class WorksheetClipboardHandler : XlsDataObjectBase
{
	public WorksheetClipboardHandler()
		: this((MellaRio.Core.IWorksheet)null)
	{
	}

	public WorksheetClipboardHandler(MellaRio.Core.IWorksheet worksheet)
		: this(worksheet, (XlsDataObjectBase)null)
	{
	}

	public WorksheetClipboardHandler(MellaRio.Core.IWorksheet worksheet, XlsDataObjectBase generic)
		: base(worksheet, generic)
	{
		int argStart = 1;
		// The builder lives for the whole object and is reused by every export; BuildText clears
		// it before each fill.
		clipboardBuilder = new System.Text.StringBuilder();
		columnSeparator = RecordTableEnumerator.b("", argStart);
		rowSeparator = RecordTableEnumerator.b("", argStart);
		__nd4735e3a265e16eee03f5971(RecordTableEnumerator.b("", argStart));
	}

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

	public override IDataObject __n5feceb66ffc86f38d952786c()
	{
		BuildText();
		return new DataObject(__ne7f6c011776e8db7cd330b54(), (object)clipboardBuilder.ToString());
	}

	public override IDataObject __n5feceb66ffc86f38d952786c(MellaRio.Core.IXLSRange range)
	{
		BuildText(range);
		return new DataObject(__ne7f6c011776e8db7cd330b54(), (object)clipboardBuilder.ToString());
	}

	protected virtual void BuildText()
	{
		BuildText(aqcf().AllocatedRange);
	}

	protected virtual void BuildText(MellaRio.Core.IXLSRange range)
	{
		// Clearing first keeps text from an earlier copy out of this one.
		clipboardBuilder.Length = 0;
		int firstColumn = range.Column;
		int lastColumn = range.LastColumn;
		int lastRow = range.LastRow;
		XlsWorksheet sheet = (XlsWorksheet)aqcf();
		XlsCellRecordCollection cells = sheet.CellRecords;
		// For a one-row range of three cells holding a, b and c, the output is a, column
		// separator, b, column separator, c, then a row separator. The row separator follows every
		// row, including the last.
		for (int row = range.Row; row <= lastRow; row++)
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				// A cell with no record adds no text, but the separators are still written, so the
				// following cells keep their positions.
				if (cells.Contains(row, column))
				{
					clipboardBuilder.Append(aqcf().AllocatedRange[row, column].Value);
				}
				if (column != lastColumn)
				{
					clipboardBuilder.Append(ColumnSeparator);
				}
			}
			clipboardBuilder.Append(RowSeparator);
		}
	}

	protected override MellaRio.Core.IWorkbook __n5feceb66ffc86f38d952786c(IDataObject dataObject, MellaRio.Core.IWorkbooks workbooks)
	{
		// Returns null when there is no data object or no data in the format that exports write.
		if (dataObject == null || !dataObject.GetDataPresent(__ne7f6c011776e8db7cd330b54()))
		{
			return null;
		}
		object data = dataObject.GetData(__ne7f6c011776e8db7cd330b54());
		// Only string and MemoryStream payloads are parsed; any other type also gives null.
		if (data is string)
		{
			return CreateWorkbook((string)data, workbooks);
		}
		if (data is MemoryStream)
		{
			return CreateWorkbook((MemoryStream)data, workbooks);
		}
		return null;
	}

	protected override void __n5feceb66ffc86f38d952786c(IDataObject dataObject)
	{
		BuildText();
		dataObject.SetData(__ne7f6c011776e8db7cd330b54(), (object)clipboardBuilder.ToString());
	}

	protected override void __n5feceb66ffc86f38d952786c(IDataObject dataObject, MellaRio.Core.IXLSRange range)
	{
		BuildText(range);
		dataObject.SetData(__ne7f6c011776e8db7cd330b54(), (object)clipboardBuilder.ToString());
	}

	private MellaRio.Core.IWorkbook CreateWorkbook(string val, MellaRio.Core.IWorkbooks list)
	{
		if (val == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (val.Length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
		}
		if (list == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		// Creates the workbook with Create(1) and fills its first worksheet with the parsed text.
		MellaRio.Core.IWorkbook workbook = list.Create(1);
		MellaRio.Core.IWorksheet sheet = workbook.Worksheets[0];
		FillWorksheet(sheet, val);
		return workbook;
	}

	private MellaRio.Core.IWorkbook CreateWorkbook(MemoryStream data, MellaRio.Core.IWorkbooks workbooks)
	{
		if (data == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		if (workbooks == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		// The stream's bytes are decoded as UTF-16 little-endian text, then passed through the
		// same checks as string input.
		string val = System.Text.Encoding.Unicode.GetString(data.ToArray());
		return CreateWorkbook(val, workbooks);
	}

	private void FillWorksheet(MellaRio.Core.IWorksheet worksheet, string val)
	{
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		int pos = 0;
		int column = 1;
		int row = 1;
		int start = 0;
		// These are the last indexes where a whole separator still fits, so Substring never runs
		// past the end. For example, with 10 characters and a one-character separator, the value
		// is 9.
		int lastColumnSeparatorPos = val.Length - ColumnSeparator.Length;
		int lastRowSeparatorPos = val.Length - RowSeparator.Length;
		// The column separator is tested before the row separator, so the column separator wins
		// when both match at the same position.
		while (pos < val.Length)
		{
			// A quote jumps the scan past the matching quote, so separators inside quotes do not
			// split cells; the quote marks stay in the cell text.
			if (val[pos] == '"' || val[pos] == '\'')
			{
				pos = SkipQuoted(val, pos);
			}
			else if (pos <= lastColumnSeparatorPos && val.Substring(pos, ColumnSeparator.Length) == ColumnSeparator)
			{
				// Writes the text between start and this separator into the current cell, then
				// moves to the next column.
				worksheet.AllocatedRange[row, column].Value = val.Substring(start, pos - start);
				start = pos + ColumnSeparator.Length;
				pos = start;
				column++;
			}
			else if (pos <= lastRowSeparatorPos && val.Substring(pos, RowSeparator.Length) == RowSeparator)
			{
				// Ends the cell as a column separator would, but moves to column 1 of the next
				// row.
				worksheet.AllocatedRange[row, column].Value = val.Substring(start, pos - start);
				start = pos + RowSeparator.Length;
				pos = start;
				row++;
				column = 1;
			}
			else
			{
				pos++;
			}
		}
	}

	private int SkipQuoted(string val, int pos)
	{
		// Looks for the next occurrence of the same quote character. For a"bc"d with pos 1, end is
		// 4 and the scan resumes at 5. With no closing quote, it steps past the single quote
		// character only.
		int end = val.IndexOf(val[pos], pos + 1);
		if (end < 0)
		{
			return pos + 1;
		}
		return end + 1;
	}
}
