/*
 * Converts worksheet cells to delimited plain text for the clipboard, and parses such text back
 * into a new workbook. BuildClipboardText walks a range row by row, appending each stored cell's
 * value with a column separator between cells and a row separator after every row. The
 * GetClipboardContent and SetClipboardContent overloads wrap that buffer under the data format set
 * in the constructor. Incoming string or MemoryStream data goes through CreateWorkbook to
 * FillWorksheet, which splits on the same separators while stepping over quoted runs.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Clipboard strategy for text data format.
/// The strategy skips any kind of formattings and copies
/// text formated data only.
/// </summary>
internal class WorksheetClipboard : ClipboardBase
{
	#region Fields
	/// <summary>
	/// String used to separate columns.
	/// </summary>
	private string _separator;
	/// <summary>
	/// String used to separate rows.
	/// </summary>
	private string _newliner;

	/// <summary>
	/// Buffer shared by every build and reused between calls, so each build replaces the text of
	/// the previous one.
	/// </summary>
	private StringBuilder _dataContent;
	#endregion

	#region Constructor
	public WorksheetClipboard()
		: this(null)
	{
	}

	public WorksheetClipboard(IWorksheet worksheet)
		: this(worksheet, null)
	{
	}

	public WorksheetClipboard(IWorksheet worksheet, ClipboardBase strategy)
		: base(worksheet, strategy)
	{
		// Both separators are read on every build and parse, so SetColumnSeparator and
		// SetRowSeparator take effect on the next call.
		this._dataContent = new StringBuilder();
		this._separator = RecordTableEnumerator.b("\u016e<;583G", 16);
		this._newliner = RecordTableEnumerator.b("\u002d!", 16);
		this.SetDataFormat(RecordTableEnumerator.b("", 16));
	}
	#endregion

	#region Public Methods
	public override IDataObject GetClipboardContent()
	{
		this.BuildClipboardText();
		return new DataObject(this.GetDataFormat(), this._dataContent.ToString());
	}

	public override IDataObject GetClipboardContent(IXLSRange range)
	{
		this.BuildClipboardText(range);
		return new DataObject(this.GetDataFormat(), this._dataContent.ToString());
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Copies the worksheet's whole AllocatedRange.
	/// </summary>
	protected virtual void BuildClipboardText()
	{
		IXLSRange allocatedRange;

		allocatedRange = this.GetWorksheet().AllocatedRange;
		this.BuildClipboardText(allocatedRange);
	}

	protected virtual void BuildClipboardText(IXLSRange range)
	{
		int column;
		int dataEnd;
		int row;
		int lastRow;

		// Clearing first keeps text from an earlier copy out of this result.
		this._dataContent.Length = 0;

		column = range.Column;
		dataEnd = range.LastColumn;
		lastRow = range.LastRow;

		XlsWorksheet sheetImpl = (XlsWorksheet)this.GetWorksheet();

		XlsCellRecordCollection cellRecords = sheetImpl.CellRecords;

		row = range.Row;

		while (row <= lastRow)
		{
			for (int i = column; i <= dataEnd; i++)
			{
				// Cells without a record add no text but still get their separator, so column
				// positions hold; for columns 1 to 3 with only column 2 stored, a row becomes an
				// empty field, separator, value, separator, empty field.
				if (cellRecords.Contains(row, i))
					//always text format
					this._dataContent.Append(this.GetWorksheet().AllocatedRange[row, i].Value);

				// No column separator after the last column; the row separator follows instead,
				// including after the final row.
				if (i != dataEnd)
					this._dataContent.Append(this.GetColumnSeparator());
			}

			this._dataContent.Append(this.GetRowSeparator());
			row++;
		}
	}

	protected override IWorkbook CreateWorkbook(IDataObject dataObject, IWorkbooks parent)
	{
		#region Input Validation
		if (dataObject == null)
			return null;

		// Missing data, or data that is neither a string nor a MemoryStream, yields null rather
		// than an exception.
		if (!dataObject.GetDataPresent(this.GetDataFormat()))
			return null;
		#endregion

		object data;
		data = dataObject.GetData(this.GetDataFormat());
		if (data is string)
			return this.CreateWorkbook((string)data, parent);
		else if (data is MemoryStream)
			return this.CreateWorkbook((MemoryStream)data, parent);
		return null;
	}

	protected override void SetClipboardContent(IDataObject dataObject)
	{
		this.BuildClipboardText();
		dataObject.SetData(this.GetDataFormat(), this._dataContent.ToString());
	}

	protected override void SetClipboardContent(IDataObject dataObject, IXLSRange range)
	{
		this.BuildClipboardText(range);
		dataObject.SetData(this.GetDataFormat(), this._dataContent.ToString());
	}
	#endregion

	#region Private Methods
	private IWorksheet CreateWorksheet(string dataSynax, CollectionOwner manager, object optionalField)
	{
		// The manager is cast to ExcelObjectFactory, so any other CollectionOwner throws
		// InvalidCastException here.
		IWorksheet sheet = new MellaRio.Worksheet((ExcelObjectFactory)manager, optionalField);

		this.FillWorksheet(sheet, dataSynax);

		return sheet;
	}

	private IWorkbook CreateWorkbook(string dataSyntax, IWorkbooks parent)
	{
		#region Input Validation
		if (dataSyntax == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("\u0071-2-<-<\u0012\u000e89*:+=-:)-离扅唦薚〥ヰ\uf430\ufcf3", 12));

		if (dataSyntax.Length == 0)
			throw new ArgumentException(RecordTableEnumerator.b("~??5@#;/\u000c?$J\u00020H=8<>--R\u0016\n9077P\u0013$:<,.T籲弔上䐟坡", 12), RecordTableEnumerator.b("", 12));

		if (parent == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("\u0071-2-<-<\u0012\u000e89*:+=-:)-离扅唦薚〥ヰ\uf430\ufcf3", 12));
		#endregion

		IWorkbook book;
		IWorksheet sheet;
		// The new workbook gets one sheet, and the text fills its first worksheet.
		book = parent.Create(1);
		sheet = book.Worksheets[0];
		this.FillWorksheet(sheet, dataSyntax);

		return book;
	}

	private IWorkbook CreateWorkbook(MemoryStream stream, IWorkbooks parent)
	{
		#region Input Validation
		if (stream == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("\u0071-2-<-<\u0012\u000e89*:+=-:)-离扅唦薚〥ヰ\uf430\ufcf3", 12));

		if (parent == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("\u0071-2-<-<\u0012\u000e89*:+=-:)-离扅唦薚〥ヰ\uf430\ufcf3", 12));

		#endregion
		string dataSyntax;
		// Encoding.Unicode reads the bytes as UTF-16 little-endian; ToArray takes the whole stream
		// content regardless of its Position.
		dataSyntax = Encoding.Unicode.GetString(stream.ToArray());
		return this.CreateWorkbook(dataSyntax, parent);
	}

	private void FillWorksheet(IWorksheet sheet, string dataSyntax)
	{
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

		int start, rowIndex, colIndex;
		int quotesStart;
		int separatorEnd, newlinerEnd;

		// Rows and columns are 1-based, and quotesStart marks where the current field begins.
		start = 0;
		colIndex = 1;
		rowIndex = 1;
		quotesStart = 0;
		// These are the last indices where a full separator still fits, which keeps the Substring
		// calls below in range.
		separatorEnd = dataSyntax.Length - this.GetColumnSeparator().Length;
		newlinerEnd = dataSyntax.Length - this.GetRowSeparator().Length;

		while (start < dataSyntax.Length)
		{
			// Separators inside a quoted run are not split on, and the quote characters stay in
			// the stored cell text because fields are cut from quotesStart.
			if (dataSyntax[start] == '"' || dataSyntax[start] == '\'')
			{
				start = this.SkipQuotedText(dataSyntax, start);
				continue;
			}
			// The column separator is tested before the row separator at each position.
			if (start <= separatorEnd && dataSyntax.Substring(start, this.GetColumnSeparator().Length) == this.GetColumnSeparator())
			{
				// With "," as column separator and "\n" as row separator, "a,b\n" stores "a" in
				// (1,1) at the comma, "b" in (1,2) at the newline, then moves to row 2, column 1.
				sheet.AllocatedRange[rowIndex, colIndex].Value = dataSyntax.Substring(quotesStart, start - quotesStart);
				quotesStart = start + this.GetColumnSeparator().Length;

				start = quotesStart;

				colIndex++;

				continue;
			}
			if (start <= newlinerEnd && dataSyntax.Substring(start, this.GetRowSeparator().Length) == this.GetRowSeparator())
			{
				sheet.AllocatedRange[rowIndex, colIndex].Value = dataSyntax.Substring(quotesStart, start - quotesStart);
				quotesStart = start + this.GetRowSeparator().Length;

				start = quotesStart;

				rowIndex++;
				colIndex = 1;

				continue;
			}
			start++;
		}
	}

	/// <summary>
	/// Returns the index after the next occurrence of the same quote character; for "'ab'x" from 0
	/// it finds 3 and returns 4. With no closing quote it returns start + 1, so parsing continues
	/// right after the lone quote.
	/// </summary>
	private int SkipQuotedText(string s, int start)
	{
		int end = s.IndexOf(s[start], start + 1);
		return end < 0 ? start + 1 : end + 1;
	}
	#endregion

	#region Properties
	public string GetColumnSeparator()
	{
		return this._separator;
	}

	public void SetColumnSeparator(string value)
	{
		this._separator = value;
	}

	public string GetRowSeparator()
	{
		return this._newliner;
	}

	public void SetRowSeparator(string value)
	{
		this._newliner = value;
	}
	#endregion
}
