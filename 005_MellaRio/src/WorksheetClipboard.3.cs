/*
 * Converts worksheet cells to and from delimited text for the clipboard. Copying walks a range row
 * by row (the whole allocated range by default) and writes each stored cell value into a shared
 * buffer, which is then placed in a data object. Values are separated by the column delimiter
 * (tab) and each row ends with the row delimiter (CRLF). Pasting reads the text format from a data
 * object, as a string or a Unicode memory stream, then creates a one-sheet workbook and splits the
 * text into cells starting at row 1, column 1.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorksheetClipboard : WorksheetClipboardBase
{
	/// <summary>
	/// Reused by every export; its text reflects only the most recent ExportRange call.
	/// </summary>
	private StringBuilder m_buffer;
	private string m_strColumnDelimeter;
	private string m_strRowDelimeter;

	#region Ctor
	public WorksheetClipboard() : this(null)
	{
	}

	public WorksheetClipboard(IWorksheet parent) : this(parent, null)
	{
	}

	public WorksheetClipboard(IWorksheet parent, WorksheetClipboardBase container)
		: base(parent, container)
	{
		m_buffer = new StringBuilder();
		m_strColumnDelimeter = "\t";
		m_strRowDelimeter = "\r\n";
		DataFormat = DataFormats.Text;
	}

	#endregion Ctor

	#region Methods

	public override IDataObject GetCopyDataObject()
	{
		this.InsertInClipboard();
		return new DataObject(DataFormat, m_buffer.ToString());
	}

	public override IDataObject GetCopyDataObject(IXLSRange range)
	{
		ExportRange(range);
		return new DataObject(DataFormat, m_buffer.ToString());
	}

	protected virtual void InsertInClipboard()
	{
		IXLSRange range = Worksheet.AllocatedRange;
		ExportRange(range);
	}


	protected virtual void ExportRange(IXLSRange range)
	{
		// Clears earlier export text so it does not prefix the new output.
		m_buffer.Length = 0;

		int nColumnIndex = range.Column;
		int nLastColumn = range.LastColumn;
		int nLastRow = range.LastRow;

		// The cast throws InvalidCastException if Worksheet is not an XlsWorksheet.
		XlsWorksheet sheet = (XlsWorksheet)Worksheet;
		XlsCellRecordCollection cells = sheet.CellRecords;

		for (int nRowIndex = range.Row; nRowIndex <= nLastRow; nRowIndex++)
		{
			for (int nCol = nColumnIndex; nCol <= nLastColumn; nCol++)
			{
				// A cell without a record gives an empty field, but delimiters are still written,
				// so columns stay aligned. For example, a one-row, three-column range with only
				// the middle cell set gives "\tX\t\r\n".
				if (cells.Contains(nRowIndex, nCol))
				{
					m_buffer.Append(Worksheet.AllocatedRange[nRowIndex, nCol].Value);
				}

				if (nCol != nLastColumn)
				{
					m_buffer.Append(m_strColumnDelimeter);
				}
			}

			// Every row, including the last, ends with the row delimiter.
			m_buffer.Append(m_strRowDelimeter);
		}
	}

	protected override IWorkbook LoadWorkbook(IDataObject dataObject,
		IWorkbooks book)
	{
		if (dataObject == null)
		{
			return null;
		}

		if (!dataObject.GetDataPresent(DataFormat))
		{
			return null;
		}

		object data = dataObject.GetData(DataFormat);

		// Only string and MemoryStream payloads are handled; any other type yields null.
		if (data is string)
		{
			return LoadWorkbook((string)data, book);
		}
		else if (data is MemoryStream)
		{
			return LoadWorkbook((MemoryStream)data, book);
		}

		return null;
	}

	protected override void SetCopyDataObject(IDataObject dataObject)
	{
		this.InsertInClipboard();
		dataObject.SetData(DataFormat, m_buffer.ToString());
	}

	protected override void SetCopyDataObject(IDataObject dataObject, IXLSRange range)
	{
		ExportRange(range);
		dataObject.SetData(DataFormat, m_buffer.ToString());
	}

	#region LoadWorkbook methods
	private IWorksheet LoadWorksheet(string strData, ParentContainer parent, object objData)
	{
		IWorksheet sheet = new Worksheet((ContainerContext)(object)parent, objData);
		LoadWorksheet(sheet, strData);

		return sheet;
	}

	private IWorkbook LoadWorkbook(string strData, IWorkbooks workbooks)
	{
		if (strData == null)
		{
			throw new ArgumentNullException("strData");
		}

		if (strData.Length == 0)
		{
			throw new ArgumentException("strData", "strData");
		}

		if (workbooks == null)
		{
			throw new ArgumentNullException("workbooks");
		}

		IWorkbook book = workbooks.Create(1);
		IWorksheet sheet = book.Worksheets[0];

		LoadWorksheet(sheet, strData);

		return book;
	}

	private IWorkbook LoadWorkbook(MemoryStream stream, IWorkbooks book)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}

		if (book == null)
		{
			throw new ArgumentNullException("book");
		}

		// Bytes are decoded as UTF-16 little-endian text.
		string str = Encoding.Unicode.GetString(stream.ToArray());

		return LoadWorkbook(str, book);

	}

	private void LoadWorksheet(IWorksheet sheet, string strData)
	{
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}

		int nStart = 0;
		int nColumnIndex = 1;
		int nRowIndex = 1;
		int nStartString = 0;
		// Delimiter comparisons are only made at or before these limits, so Substring never reads
		// past the end of strData.
		int nLimitStringStart = strData.Length - m_strColumnDelimeter.Length;
		int nLimitStringEnd = strData.Length - m_strRowDelimeter.Length;

		while (nStart < strData.Length)
		{
			// A quoted run is skipped whole, so delimiters inside it do not split the cell. The
			// quote characters stay in the stored value.
			if (strData[nStart] == '"' || strData[nStart] == '\'')
			{
				nStart = FindCloseBracket(strData, nStart);
			}
			else if (nStart <= nLimitStringStart
				&&	strData.Substring(nStart, m_strColumnDelimeter.Length) == m_strColumnDelimeter)
			{
					// Stores the text from the field start to this delimiter. For "a\tb\r\n", "a"
					// goes to (1,1) at index 1, then "b" goes to (1,2) at index 3.
					sheet.AllocatedRange[nRowIndex, nColumnIndex].Value
					= strData.Substring(nStartString, nStart - nStartString);

					nStartString = nStart + m_strColumnDelimeter.Length;
					nStart = nStartString;

					nColumnIndex++;
			}
			else if (nStart <= nLimitStringEnd
			&&	strData.Substring(nStart, m_strRowDelimeter.Length) == m_strRowDelimeter)
			{
					sheet.AllocatedRange[nRowIndex, nColumnIndex].Value
					= strData.Substring(nStartString, nStart - nStartString);

					nStartString = nStart + m_strRowDelimeter.Length;
					nStart = nStartString;

					nRowIndex++;
					nColumnIndex = 1;
			}
			else
			{
				// A cell value is written only when a delimiter is reached, so text after the last
				// delimiter is not stored.
				nStart++;
			}
		}
	}

	private int FindCloseBracket(string strData, int nStart)
	{
		// Returns the index just past the matching quote. If there is no match, it returns only
		// the next character's index, and scanning continues there.
		int nEnd = strData.IndexOf(strData[nStart], nStart + 1);
		return nEnd < 0 ? nStart + 1 : nEnd + 1;
	}

	#endregion LoadWorkbook methods

	#endregion Methods

	#region properties
	/// <summary>
	/// Gets or sets the delimeters using between columns.
	/// </summary>
	public string ColumnDelimiter
	{
		get { return m_strColumnDelimeter; }
		set { m_strColumnDelimeter = value; }
	}

	/// <summary>
	/// Gets or sets the delimeters using between rows.
	/// </summary>
	public string RowDelimiter
	{
		get { return m_strRowDelimeter; }
		set { m_strRowDelimeter = value; }
	}


	#endregion properties
}
