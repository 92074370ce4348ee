/*
 * Turns worksheet ranges into separator-delimited text for the clipboard and turns clipboard text
 * back into a new one-sheet workbook. WriteRange fills a shared buffer, which GetDataObject and
 * FillDataObject then publish under DataFormat(). CreateWorkbook accepts the data as a string or
 * as a UTF-16 MemoryStream, and FillWorksheet splits it on the same column and row separators,
 * skipping over quoted runs. Because one buffer is reused, each write clears it before filling,
 * and a published string reflects only the latest range written.
 */
#pragma warning disable IDE0022, IDE0059, CS0169
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RangeClipboardHandler : ClipboardHandlerBase
{
	// Constructors
	public RangeClipboardHandler()
		: this(null)
	{
	}

	public RangeClipboardHandler(IWorksheet worksheet)
		: this(worksheet, null)
	{
	}

	/// <summary>
	/// The separators default to a tab and the platform newline, and the parser splits on the same
	/// values that the writer emits.
	/// </summary>
	public RangeClipboardHandler(IWorksheet worksheet, ClipboardHandlerBase next)
		: base(worksheet, next)
	{
		buffer = new StringBuilder();
		columnSeparator = "\t";
		rowSeparator = Environment.NewLine;
		SetDataFormat(Environment.NewLine);
	}

	public override IDataObject GetDataObject()
	{
		WriteAllocatedRange();
		return new DataObject(DataFormat(), buffer.ToString());
	}

	public override IDataObject GetDataObject(IXLSRange range)
	{
		WriteRange(range);
		return new DataObject(DataFormat(), buffer.ToString());
	}

	protected virtual void WriteAllocatedRange()
	{
		IXLSRange allocatedRange = GetWorksheet().AllocatedRange;
		WriteRange(allocatedRange);
	}

	/// <summary>
	/// The buffer is cleared first so that repeated copies do not accumulate. Cells without a
	/// record stay empty, but their separators are still written so that columns line up, and every
	/// row, the last included, ends with the row separator. For a two-by-two range where only the
	/// second cell of the first row holds x, the text is a tab, x, a newline, a tab and a newline.
	/// Values are read by absolute row and column through the allocated range, and the cast
	/// requires an XlsWorksheet.
	/// </summary>
	protected virtual void WriteRange(IXLSRange range)
	{
		buffer.Length = 0;
		int column = range.Column;
		int lastColumn = range.LastColumn;
		int lastRow = range.LastRow;
		XlsWorksheet xlsWorksheet = (XlsWorksheet)GetWorksheet();
		XlsCellRecordCollection cellRecords = xlsWorksheet.CellRecords;
		int i = range.Row;
		for (; i <= lastRow; i++)
		{
			int j = column;
			for (; j <= lastColumn; j++)
			{
				if (cellRecords.Contains(i, j))
				{
					buffer.Append(GetWorksheet().AllocatedRange[i, j].Value);
				}

				if (j != lastColumn)
				{
					buffer.Append(ColumnSeparator());
				}
			}

			buffer.Append(RowSeparator());
		}
	}

	/// <summary>
	/// Returns null when the data object is null, lacks this handler's format, or holds something
	/// other than a MemoryStream or a string.
	/// </summary>
	protected override IWorkbook CreateWorkbook(IDataObject data, IWorkbooks workbooks)
	{
		if (data == null)
		{
			return null;
		}

		if (!data.GetDataPresent(DataFormat()))
		{
			return null;
		}

		object data2 = data.GetData(DataFormat());
		if (data2 is MemoryStream)
		{
			return CreateWorkbook((MemoryStream)data2, workbooks);
		}

		if (data2 is string)
		{
			return CreateWorkbook((string)data2, workbooks);
		}

		return null;
	}

	protected override void FillDataObject(IDataObject data)
	{
		WriteAllocatedRange();
		data.SetData(DataFormat(), buffer.ToString());
	}

	protected override void FillDataObject(IDataObject data, IXLSRange range)
	{
		WriteRange(range);
		data.SetData(DataFormat(), buffer.ToString());
	}

	/// <summary>
	/// An empty string throws ArgumentException, and the text always goes into the first sheet of a
	/// workbook created with one sheet.
	/// </summary>
	private IWorkbook CreateWorkbook(string s, IWorkbooks workbooks)
	{
		if (s == null)
		{
			throw new ArgumentNullException();
		}

		if (s.Length == 0)
		{
			throw new ArgumentException();
		}

		if (workbooks == null)
		{
			throw new ArgumentNullException();
		}

		IWorkbook workbook = workbooks.Create(1);
		IWorksheet worksheet = workbook.Worksheets[0];
		FillWorksheet(worksheet, s);
		return workbook;
	}

	private IWorkbook CreateWorkbook(MemoryStream source, IWorkbooks workbooks)
	{
		if (source == null)
		{
			throw new ArgumentNullException();
		}

		if (workbooks == null)
		{
			throw new ArgumentNullException();
		}

		// Encoding.Unicode decodes the stream's bytes as UTF-16 little-endian.
		string s = Encoding.Unicode.GetString(source.ToArray());
		return CreateWorkbook(s, workbooks);
	}

	/// <summary>
	/// The scan position is num and the current field starts at num4. The cell being filled is at
	/// row num2 and column num3, both 1-based. A double or single quote jumps past its matching
	/// closing quote, so separators inside quotes do not split a field, and the quotes stay in the
	/// cell text. The column separator is tested before the row separator. For a, a tab, b and a
	/// newline, a goes to row 1 column 1, b goes to row 1 column 2, and the row advances to 2.
	/// </summary>
	private void FillWorksheet(IWorksheet worksheet, string s)
	{
		if (worksheet == null)
		{
			throw new ArgumentNullException();
		}

		int num = 0;
		int num2 = 1;
		int num3 = 1;
		int num4 = 0;
		// These are the last positions where a whole separator still fits, which keeps each
		// Substring comparison inside the string.
		int num5 = s.Length - ColumnSeparator().Length;
		int num6 = s.Length - RowSeparator().Length;
		while (num < s.Length)
		{
			if (s[num] == '"')
			{
				num = SkipQuoted(s, num);
				continue;
			}

			if (s[num] == '\'')
			{
				num = SkipQuoted(s, num);
				continue;
			}

			if (num <= num5 && s.Substring(num, ColumnSeparator().Length) == ColumnSeparator())
			{
				worksheet.AllocatedRange[num2, num3].Value = s.Substring(num4, num - num4);
				num4 = num + ColumnSeparator().Length;
				num = num4;
				num3++;
				continue;
			}

			if (num <= num6 && s.Substring(num, RowSeparator().Length) == RowSeparator())
			{
				worksheet.AllocatedRange[num2, num3].Value = s.Substring(num4, num - num4);
				num4 = num + RowSeparator().Length;
				num = num4;
				num2++;
				num3 = 1;
				continue;
			}

			num++;
		}
	}

	/// <summary>
	/// Returns the index just past the next occurrence of the same quote character. If there is no
	/// closing quote, only the opening one is skipped. For a double quote, a, tab, b, a double
	/// quote and x, starting at 0, the close is found at 4, so the method returns 5.
	/// </summary>
	private int SkipQuoted(string s, int startIndex)
	{
		int end = s.IndexOf(s[startIndex], startIndex + 1);
		if (end < 0)
		{
			return startIndex + 1;
		}

		return end + 1;
	}

	// Properties
	public string ColumnSeparator()
	{
		return columnSeparator;
	}

	/// <summary>
	/// Changing a separator after construction changes both the text that is written and how pasted
	/// text is split.
	/// </summary>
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
#pragma warning restore IDE0022, IDE0059, CS0169
