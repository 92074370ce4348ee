/*
 * Copies cells to and from the clipboard as Unicode text, with columnSeparator between cells (tab
 * by default) and rowSeparator (CRLF by default) after every row. Writing walks a range, or the
 * worksheet's allocated range, into the shared textBuilder and publishes the string. Reading
 * accepts a string, or a MemoryStream decoded as UTF-16. It builds a one-sheet workbook and splits
 * the text into cells starting at row 1, column 1. textBuilder is cleared at the start of each
 * build, so each call replaces the previous text.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class UnicodeTextClipboard : ClipboardHandlerBase
{
	public UnicodeTextClipboard()
		: this((IWorksheet)null)
	{
	}

	public UnicodeTextClipboard(IWorksheet worksheet)
		: this(worksheet, (ClipboardHandlerBase)null)
	{
	}

	public UnicodeTextClipboard(IWorksheet worksheet, ClipboardHandlerBase next)
		: base(worksheet, next)
	{
		textBuilder = new StringBuilder();
		columnSeparator = "\t";
		rowSeparator = "\r\n";
		SetFormatName("UnicodeText");
	}

	public override IDataObject CreateDataObject()
	{
		BuildSheetText();
		return new DataObject(FormatName(), textBuilder.ToString());
	}

	public override IDataObject CreateDataObject(IXLSRange range)
	{
		AppendRangeText(range);
		return new DataObject(FormatName(), textBuilder.ToString());
	}

	protected virtual void BuildSheetText()
	{
		IXLSRange allocatedRange = GetWorksheet().AllocatedRange;
		AppendRangeText(allocatedRange);
	}

	protected virtual void AppendRangeText(IXLSRange range)
	{
		// Cells without a record add nothing, but the separator is still written, keeping columns
		// aligned; e.g. a 2×3 range holding only "x" at its top-left gives "x\t\t\r\n\t\t\r\n".
		textBuilder.Length = 0;
		int firstColumn = range.Column;
		int lastColumn = range.LastColumn;
		int lastRow = range.LastRow;
		XlsWorksheet xlsWorksheet = (XlsWorksheet)GetWorksheet();
		XlsCellRecordCollection cellRecords = xlsWorksheet.CellRecords;
		for (int row = range.Row; row <= lastRow; row++)
		{
			for (int column = firstColumn; column <= lastColumn; column++)
			{
				if (cellRecords.Contains(row, column))
				{
					// Values are read through the handler's worksheet by absolute row and column,
					// not through the range passed in.
					textBuilder.Append(GetWorksheet().AllocatedRange[row, column].Value);
				}
				if (column != lastColumn)
				{
					textBuilder.Append(ColumnSeparator());
				}
			}
			textBuilder.Append(RowSeparator());
		}
	}

	protected override IWorkbook GetWorkbook(IDataObject dataObject, IWorkbooks workbooks)
	{
		if (dataObject != null && dataObject.GetDataPresent(FormatName()))
		{
			object data = dataObject.GetData(FormatName());
			if (data is string)
			{
				return CreateWorkbook((string)data, workbooks);
			}
			// Stream payloads are decoded as UTF-16; any other payload type gives null.
			if (data is MemoryStream)
			{
				return CreateWorkbook((MemoryStream)data, workbooks);
			}
		}
		return null;
	}

	protected override void SetData(IDataObject dataObject)
	{
		BuildSheetText();
		dataObject.SetData(FormatName(), textBuilder.ToString());
	}

	protected override void SetData(IDataObject dataObject, IXLSRange range)
	{
		AppendRangeText(range);
		dataObject.SetData(FormatName(), textBuilder.ToString());
	}

	private IWorkbook CreateWorkbook(string data, IWorkbooks workbooks)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		// Empty text is rejected rather than producing an empty workbook.
		if (data.Length == 0)
		{
			throw new ArgumentException("string cannot be empty.", "data");
		}
		if (workbooks == null)
		{
			throw new ArgumentNullException("workbooks");
		}
		IWorkbook workbook = workbooks.Create(1);
		IWorksheet sheet = workbook.Worksheets[0];
		FillSheet(sheet, data);
		return workbook;
	}

	private IWorkbook CreateWorkbook(MemoryStream streamData, IWorkbooks workbooks)
	{
		if (streamData == null)
		{
			throw new ArgumentNullException("streamData");
		}
		if (workbooks == null)
		{
			throw new ArgumentNullException("workbooks");
		}
		string text = Encoding.Unicode.GetString(streamData.ToArray());
		return CreateWorkbook(text, workbooks);
	}

	private void FillSheet(IWorksheet sheet, string data)
	{
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		int index = 0;
		int column = 1;
		int row = 1;
		int cellStart = 0;
		// These bounds stop the Substring comparisons from reading past the end of the text.
		int lastColumnSeparatorStart = data.Length - ColumnSeparator().Length;
		int lastRowSeparatorStart = data.Length - RowSeparator().Length;
		// Example: "a\tb\r\n" puts "a" in (1,1) and "b" in (1,2), then moves to row 2. A cell is
		// written only when a separator ends it, and the output of AppendRangeText always ends
		// each row this way.
		while (index < data.Length)
		{
			char current = data[index];
			if (current != '"' && current != '\'')
			{
				// The column separator is checked before the row separator, so when one separator
				// starts with the other, the one checked first wins.
				if (index <= lastColumnSeparatorStart && data.Substring(index, ColumnSeparator().Length) == ColumnSeparator())
				{
					sheet.AllocatedRange[row, column].Value = data.Substring(cellStart, index - cellStart);
					cellStart = index + ColumnSeparator().Length;
					index = cellStart;
					column++;
				}
				else if (index <= lastRowSeparatorStart && data.Substring(index, RowSeparator().Length) == RowSeparator())
				{
					sheet.AllocatedRange[row, column].Value = data.Substring(cellStart, index - cellStart);
					cellStart = index + RowSeparator().Length;
					index = cellStart;
					row++;
					column = 1;
				}
				else
				{
					index++;
				}
			}
			else
			{
				// A quote jumps past its matching quote, so separators inside quotes do not split
				// cells; the quote characters stay in the cell text.
				index = SkipQuoted(data, index);
			}
		}
	}

	private int SkipQuoted(string text, int index)
	{
		// The closing quote must be the same character as the opening one; with none, the rest of
		// the text counts as quoted.
		int closing = text.IndexOf(text[index], index + 1);
		if (closing < 0)
		{
			return text.Length;
		}
		return closing + 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string ColumnSeparator()
	{
		return columnSeparator;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetColumnSeparator(string value)
	{
		columnSeparator = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string RowSeparator()
	{
		return rowSeparator;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRowSeparator(string value)
	{
		rowSeparator = value;
	}
}
