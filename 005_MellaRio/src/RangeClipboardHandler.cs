/*
 * Moves worksheet cell values to and from Windows Forms data objects as delimited text. Copying
 * walks a range row by row into a shared StringBuilder and stores the text in a data object under
 * DataFormatName. Pasting reads either a string or a MemoryStream decoded as UTF-16. It splits
 * that text on the same column and row separators, skipping over quoted runs, and writes the
 * result into the first sheet of a new workbook. Because the buffer is reused, each serialization
 * overwrites the previous one.
 */
using System;
using System.Linq;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class RangeClipboardHandler : RangeHandlerBase
{
	#region fields

	/// <summary>
	/// Holds the output of SerializeRange; each copy method reads it immediately after filling it.
	/// </summary>
	private StringBuilder buffer;
	private string columnSeparator;
	private string rowSeparator;

	#endregion

	#region constructors

	/// <summary>
	/// define default constructor
	/// </summary>
	public RangeClipboardHandler()
		:this(null, null)
	{
	}

	public RangeClipboardHandler(IWorksheet sheet)
		:this(sheet, null)
	{
	}

	public RangeClipboardHandler(IWorksheet sheet, RangeHandlerBase activeCell)
		:base(sheet, activeCell)
	{
		int key = 17;

		buffer = new StringBuilder();
		columnSeparator = RecordTableEnumerator.b(string.Empty, key);
		rowSeparator = RecordTableEnumerator.b(string.Empty, key);
		SetSeparators(RecordTableEnumerator.b(string.Empty, key));
	}

	#endregion

	#region Clipboard related methods

	public override System.Windows.Forms.IDataObject CopyToDataObject()
	{
		// Serializes the sheet's whole allocated range.
		ParseSelectedRange();
		return new System.Windows.Forms.DataObject(DataFormatName, buffer.ToString());
	}

	public override System.Windows.Forms.IDataObject CopyToDataObject(IXLSRange range)
	{
		SerializeRange(range);
		return new System.Windows.Forms.DataObject(DataFormatName, buffer.ToString());
	}

	protected virtual void ParseSelectedRange()
	{
		IXLSRange range = Sheet.AllocatedRange;
		SerializeRange(range);
	}

	protected virtual void SerializeRange(IXLSRange range)
	{
		// Resetting the length reuses the builder so text from an earlier copy does not carry into
		// this one.
		buffer.Length = 0;
		int column = range.Column;
		int lastCol = range.LastColumn;
		int lastRow = range.LastRow;
		// The cast requires Sheet to be an XlsWorksheet; any other IWorksheet makes this throw
		// InvalidCastException.
		XlsWorksheet sheetInternal = (XlsWorksheet)(Sheet);
		MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection records = sheetInternal.CellRecords;
		for (int iRow = range.Row; iRow <= lastRow; iRow++)
		{
			for (int iCol = column; iCol <= lastCol; iCol++)
			{

				// Cells without a record add nothing, leaving an empty field between separators so
				// later columns keep their positions. For example, A1 = 5, B1 empty and C1 = 7
				// give "5", separator, separator, "7", row separator.
				if (records.Contains(iRow, iCol))
					buffer.Append(Sheet.AllocatedRange[iRow, iCol].Value);
				if (iCol != lastCol)
					buffer.Append(ColumnSeparator);
			}

			// Every row, the last included, ends with a row separator.
			buffer.Append(RowSeparator);
		}

	}

	/// <summary>
	/// Returns null when the object is null, lacks DataFormatName, or holds something other than a
	/// string or MemoryStream.
	/// </summary>
	protected override IWorkbook CopyFromDataObject(System.Windows.Forms.IDataObject d, IWorkbooks book)
	{
		if (d == null)
			return null;

		if (!d.GetDataPresent(DataFormatName))
			return null;

		object oData = d.GetData(DataFormatName);
		if (oData is string)
			return CreateCopyWorkbook((string)oData, book);

		if (oData is System.IO.MemoryStream)
			return CreateCopyWorkbook((System.IO.MemoryStream)oData, book);

		return null;
	}

	#endregion

	#region DataObject methods

	protected override void CopyToDataObject(System.Windows.Forms.IDataObject d)
	{
		ParseSelectedRange();
		d.SetData(DataFormatName, buffer.ToString());
	}

	protected override void CopyToDataObject(System.Windows.Forms.IDataObject d, IXLSRange cellRange)
	{
		SerializeRange(cellRange);
		d.SetData(DataFormatName, buffer.ToString());
	}

	#endregion

	#region Workbook and Worksheet methods

	private IWorksheet CreateWorksheet(string data, AppBase book, object parent)
	{
		// The book is cast through object, so the conversion to BindingSource is checked only at
		// run time.
		IWorksheet sheet = new Worksheet((BindingSource)(object)book, parent);
		FillWorksheet(sheet, data);

		return sheet;
	}

	private IWorkbook CreateCopyWorkbook(string data, IWorkbooks book)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		if (data.Length == 0)
			throw new ArgumentException("data", "data");

		if (book == null)
			throw new ArgumentNullException("workbooks");
		IWorkbook wbook = book.Create(1);
		// The new workbook's first sheet receives the parsed text.
		IWorksheet wsheet = wbook.Worksheets[0];
		FillWorksheet(wsheet, data);
		return wbook;
	}

	private IWorkbook CreateCopyWorkbook(System.IO.MemoryStream data, IWorkbooks book)
	{
		if (data == null)
			throw new ArgumentNullException("data");

		if (book == null)
			throw new ArgumentNullException("book");

		// Encoding.Unicode reads the bytes as UTF-16 little-endian.
		string strData = Encoding.Unicode.GetString(data.ToArray());
		return CreateCopyWorkbook(strData, book);
	}

	private void FillWorksheet(IWorksheet sheet, string strData)
	{
		if (sheet == null)
			throw new ArgumentNullException("sheet");

		// iPrevSeparator marks where the current field starts; row and column indexes begin at 1.
		int iSeparatorPosition = 0;
		int iRow = 1, iCol = 1;
		int iPrevSeparator = 0;
		// These are the last positions where a whole separator still fits, so the Substring
		// comparisons below never read past the end.
		int iLastCol = strData.Length - ColumnSeparator.Length;
		int iLastRow = strData.Length - RowSeparator.Length;

		while (iSeparatorPosition < strData.Length)
		{
			if (strData[iSeparatorPosition] == '"' || strData[iSeparatorPosition] == '\'')
			{
				// A quote jumps the scan past its matching quote, so separators inside quotes do
				// not split the field; the quotes stay in the stored value.
				iSeparatorPosition = GetCloest(strData, iSeparatorPosition);
			}
			else if (iSeparatorPosition <= iLastCol && strData.Substring(iSeparatorPosition, ColumnSeparator.Length) == ColumnSeparator)
			{
				sheet.AllocatedRange[iRow, iCol].Value = strData.Substring(iPrevSeparator, iSeparatorPosition - iPrevSeparator);

				iPrevSeparator = iSeparatorPosition + ColumnSeparator.Length;
				iSeparatorPosition = iPrevSeparator;
				iCol++;
			}
			else if (iSeparatorPosition <= iLastRow && strData.Substring(iSeparatorPosition, RowSeparator.Length) == RowSeparator)
			{
				sheet.AllocatedRange[iRow, iCol].Value = strData.Substring(iPrevSeparator, iSeparatorPosition - iPrevSeparator);

				iPrevSeparator = iSeparatorPosition + RowSeparator.Length;
				iSeparatorPosition = iPrevSeparator;
				// A row separator sends the next field to column 1 of the following row. For
				// example, "a", separator, "b", row separator gives A1 = a and B1 = b, and the
				// next field goes to A2.
				iRow++;
				iCol = 1;
			}
			else
			{
				iSeparatorPosition++;
			}
		}
	}

	private int GetCloest(string strData, int iIndex)
	{
		// Looks for the next occurrence of the same quote character. If there is none, scanning
		// resumes just after the opening quote, so an unmatched quote is treated as ordinary text.
		// For example, "'x'y" from index 0 returns 3.
		int iClosing = strData.IndexOf(strData[iIndex], iIndex + 1);
		if (iClosing < 0)
			return iIndex + 1;
		return iClosing + 1;
	}

	#endregion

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
}
