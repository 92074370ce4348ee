/*
 * Parses an XML worksheet stream into the workbook's row, column and cell objects. ReadWorksheet
 * first checks the root element through ReadRootElement, which stores the namespace that every
 * later element test uses. It then sends column sections to ReadColumns and row sections to
 * ReadRows. ReadRows feeds ReadRow, ReadRow passes each cell to ReadCell, and ReadCell calls
 * SetCellData for typed values. Each row and cell returns its index, so the next one without an
 * explicit position takes the following one. The sharedRecords table lasts for the whole sheet, so
 * bytes stored by one cell can be reused by a later cell that names the same key.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordReader
{
	/// <summary>
	/// Supplies the style mapping: ayou is indexed by the style number from the XML and yields the
	/// int applied to the row, cell or column.
	/// </summary>
	private LinkTable linkTable;
	/// <summary>
	/// Atomized from the reader's name table in ReadRootElement, so namespaces can be compared with
	/// ReferenceEquals; it is null until ReadWorksheet runs.
	/// </summary>
	private string namespaceUri;
	private string auxiliaryName;
	private Workbook2 workbook;
	private ParseContext context;
	/// <summary>
	/// Maps a record key to the byte array built for it by one cell, so later cells anywhere in the
	/// sheet can reuse it; a key written twice keeps the newer bytes.
	/// </summary>
	private Hashtable sharedRecords;
	/// <summary>
	/// When false, the extended child of a cell is not recognized and falls through to the later
	/// checks.
	/// </summary>
	private bool extendedCells;
	/// <summary>
	/// Optional; when null, the resolver-handled cell child is skipped.
	/// </summary>
	private RecordResolver resolver;

	internal RecordResolver Resolver
	{
		get
		{
			return this.resolver;
		}
		set
		{
			this.resolver = value;
		}
	}

	internal SheetRecordReader(LinkTable linkTable, ParseContext context, bool extendedCells)
	{
		this.linkTable = linkTable;
		this.context = context;
		this.workbook = context.hvb;
		this.sharedRecords = new Hashtable();
		this.extendedCells = extendedCells;
	}

	/// <summary>
	/// Every branch consumes the current element, which is what lets the loop reach the closing
	/// tag. An empty root returns with nothing read, and the root end tag itself is left unread.
	/// </summary>
	internal void ReadWorksheet(XmlTextReader reader)
	{
		int key = 1;
		this.ReadRootElement(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Elements in a foreign namespace are skipped whole, children included.
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
			{
				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("", key))
				{
					this.ReadColumns(reader);
				}
				else if (name == RecordTableEnumerator.b("", key))
				{
					this.ReadRows(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Every child in the worksheet namespace must be a row element; anything else is skipped and
	/// then throws.
	/// </summary>
	private void ReadRows(XmlTextReader reader)
	{
		int key = 13;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Starts at -1 so the first row with no explicit index becomes row 0 through ReadRow's
		// previous+1.
		int rowIndex = -1;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
			{
				if (reader.LocalName != RecordTableEnumerator.b("", key))
				{
					reader.Skip();
					throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", key) + reader.LocalName);
				}
				rowIndex = this.ReadRow(reader, rowIndex);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Collects attributes into locals, applies them to the row object, then reads the cells;
	/// returns the row index so the caller can number the next row.
	/// </summary>
	private int ReadRow(XmlTextReader reader, int previousRow)
	{
		int key = 19;
		// Default when the row gives no index: after row 4 this row becomes 5.
		int rowIndex = previousRow + 1;
		int styleIndex = -1;
		double height = -1.0;
		bool applyStyle = false;
		bool deferHeight = false;
		bool rowFlag = false;
		bool hasHeight = false;
		short outlineLevel = -1;
		bool levelFlag = false;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Only unprefixed attributes count.
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					// The XML index is one-based, so a value of 3 becomes row index 2.
					rowIndex = ValueFormatter.anhc(reader.Value) - 1;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					styleIndex = ValueFormatter.anhc(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
				{
					applyStyle = true;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					height = ValueFormatter.anhb(reader.Value);
					// Heights above 409.5 are clamped rather than rejected.
					if (height > 409.5)
					{
						height = 409.5;
					}
					hasHeight = true;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
				{
					deferHeight = true;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
				{
					rowFlag = true;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					outlineLevel = ValueFormatter.anhe(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
				{
					levelFlag = true;
				}
			}
			reader.MoveToElement();
		}
		CellRange7 row = this.workbook.lmx().agoy().wbt(rowIndex, 16);
		// A style number alone does nothing; the row style is applied only when the matching flag
		// attribute is also present.
		if (styleIndex != -1 && applyStyle)
		{
			// A missing mapping entry is treated as malformed input and reported with the row
			// index.
			object style = this.linkTable.ayou[styleIndex];
			if (style == null)
			{
				throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", key) + rowIndex);
			}
			row.akch((int)style);
			row.akbv(true);
		}
		row.akbz(levelFlag);
		if (outlineLevel != -1)
		{
			row.akbx((byte)outlineLevel);
		}
		if (hasHeight)
		{
			// With the deferral flag, the height goes to the workbook's agpl call keyed by row
			// index instead of being set on the row.
			if (deferHeight)
			{
				this.workbook.lmx().agpl(rowIndex, height);
			}
			else
			{
				// Stored in twentieths: 15.0 becomes 300, and the clamp keeps the result at most
				// 8190.
				row.akbx((ushort)(height * 20d));
				row.akcf(true);
			}
		}
		row.akby(rowFlag);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return rowIndex;
		}
		// Reset per row so the first cell without a reference lands in column 0.
		int lastColumn = -1;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Unlike the other loops, cell elements here are matched by local name only, whatever
			// their namespace.
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				lastColumn = this.ReadCell(reader, row, rowIndex, lastColumn);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return rowIndex;
	}

	/// <summary>
	/// Resolves the column, gets the cell from the row, applies its style, then handles the value,
	/// extended or resolver-read children; returns the column so the next cell can default to the
	/// one after it.
	/// </summary>
	private int ReadCell(XmlTextReader reader, CellRange7 row, int rowIndex, int lastColumn)
	{
		int key = 15;
		int styleIndex = -1;
		// The data type has a fixed default when the cell gives no type attribute.
		string dataType = RecordTableEnumerator.b("", key);
		string reference = null;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					reference = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					styleIndex = ValueFormatter.anhc(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					dataType = reader.Value;
				}
			}
			reader.MoveToElement();
		}
		int column = lastColumn + 1;
		if (reference != null)
		{
			int cellRow;
			AddressParser.avfc(reference, out cellRow, out column);
			// A reference must name the current row and a column past the previous cell: after
			// column 2, a reference to column 2 throws, while column 5 is accepted and leaves 3
			// and 4 empty.
			if (rowIndex != cellRow || column < lastColumn + 1)
			{
				throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", key));
			}
		}
		Cell5 cell = row.akbx(this.workbook.lmx().agoy(), column, false, false, false, 0);
		lastColumn = column;
		// Cells without a style get slot 15.
		if (styleIndex == -1)
		{
			cell.SetSlot(15);
		}
		else
		{
			int style = (int)this.linkTable.ayou[styleIndex];
			cell.SetSlot(style);
		}
		if (reader.IsEmptyElement)
		{
			// A shared cell with no content is cleared so it does not keep shared data.
			if (cell.IsShared())
			{
				cell.ClearAll();
			}
			reader.Skip();
			return lastColumn;
		}
		// Set to false once an extended child is seen, so a following value element does not wipe
		// what that child set up.
		bool clearOnValue = true;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
			{
				reader.Skip();
			}
			else if (this.extendedCells && reader.LocalName == RecordTableEnumerator.b("", key))
			{
				clearOnValue = false;
				string kind = reader.GetAttribute(RecordTableEnumerator.b("", key));
				// Two kinds carry range data; for any other kind the element text is stored as
				// input text.
				if (kind == RecordTableEnumerator.b("", key) || kind == RecordTableEnumerator.b("", key))
				{
					string range = reader.GetAttribute(RecordTableEnumerator.b("", key));
					string recordKey = reader.GetAttribute(RecordTableEnumerator.b("", key));
					string text = reader.ReadElementString();
					// Building new content needs both range and text; without them, the code can
					// only look up earlier bytes by key.
					if (range != null && text != null)
					{
						if (kind == RecordTableEnumerator.b("", key))
						{
							int rowCount;
							int columnCount;
							// The fill covers the whole range, for example 3 rows by 2 columns.
							GetRangeSize(range, out rowCount, out columnCount);
							cell.FillRange(RecordTableEnumerator.b("", key) + text, rowCount, columnCount);
						}
						else if (kind == RecordTableEnumerator.b("", key))
						{
							CellRange4 cellRange = ValueFormatter.anfs(range);
							byte[] data = cell.tzm(RecordTableEnumerator.b("", key) + text, cellRange);
							// The bytes are kept only when a key is given, so later cells with
							// that key can reuse them.
							if (recordKey != null)
							{
								this.sharedRecords[recordKey] = data;
							}
						}
					}
					else if (kind == RecordTableEnumerator.b("", key) && recordKey != null)
					{
						// Depends on document order: if the cell that defines the key has not been
						// read yet, the Hashtable returns null and the cell is left unchanged.
						object data = this.sharedRecords[recordKey];
						if (data != null)
						{
							cell.tzn((byte[])data);
						}
					}
				}
				else
				{
					string input = reader.ReadElementString();
					cell.SetInputText(RecordTableEnumerator.b("", key) + input);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// A plain value replaces shared content unless an extended child already handled
				// the cell.
				if (clearOnValue && cell.IsShared())
				{
					cell.ClearAll();
				}
				string value = reader.ReadElementString();
				// Empty value text sets nothing, leaving the cell with only its style.
				if (value != null && value != "")
				{
					this.SetCellData(cell, value, dataType);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				if (dataType == RecordTableEnumerator.b("", key) && this.resolver != null)
				{
					// The loop relies on sax leaving the reader past this element, so that the
					// next pass makes progress.
					int resolvedStyle = this.resolver.sax(reader);
					this.linkTable.Host.afnh().szh.asxv(cell, resolvedStyle);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return lastColumn;
	}

	/// <summary>
	/// Converts the text according to the data type; unrecognized types are ignored without error.
	/// </summary>
	private void SetCellData(Cell5 cell, string text, string dataType)
	{
		int key = 15;
		if (dataType == null)
		{
			return;
		}
		if (dataType == RecordTableEnumerator.b("", key))
		{
			double number = ValueFormatter.anhb(text);
			cell.SetValue(number);
		}
		else if (dataType == RecordTableEnumerator.b("", key))
		{
			// Here the text is an integer handed to asxv with the cell, not stored as a cell
			// value.
			int styleId = ValueFormatter.anhc(text);
			this.linkTable.Host.afnh().szh.asxv(cell, styleId);
		}
		else if (dataType == RecordTableEnumerator.b("", key) || dataType == RecordTableEnumerator.b("", key))
		{
			// Both of these types store the raw text.
			cell.SetValue(text);
		}
		else if (dataType == RecordTableEnumerator.b("", key))
		{
			// Any text other than the one matching string yields false.
			bool flag = text == RecordTableEnumerator.b("", key);
			cell.SetValue(flag);
		}
	}

	private void ReadColumns(XmlTextReader reader)
	{
		int key = 13;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
			{
				if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					this.ReadColumn(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads the attributes, skips the element with any children, then applies the settings to each
	/// column in the span; an element without attributes is ignored.
	/// </summary>
	private void ReadColumn(XmlTextReader reader)
	{
		int key = 19;
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return;
		}
		int firstColumn = -1;
		int lastColumn = -1;
		int styleIndex = -1;
		short outlineLevel = -1;
		double width = -1.0;
		bool hasWidth = false;
		bool columnFlag = false;
		bool customWidth = false;
		bool levelFlag = false;
		while (reader.MoveToNextAttribute())
		{
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// Setting lastColumn here makes a lone start attribute describe a single column,
				// but it also overrides an end attribute that was read earlier.
				firstColumn = ValueFormatter.anhc(reader.Value) - 1;
				lastColumn = firstColumn;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				lastColumn = ValueFormatter.anhc(reader.Value) - 1;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				width = ValueFormatter.anhb(reader.Value);
				hasWidth = true;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				styleIndex = ValueFormatter.anhc(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
			{
				columnFlag = true;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
			{
				customWidth = true;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				outlineLevel = ValueFormatter.anhe(reader.Value);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.Value == RecordTableEnumerator.b("", key))
			{
				levelFlag = true;
			}
		}
		reader.MoveToElement();
		reader.Skip();
		// Spans are inclusive: a start of 2 and an end of 4 give indices 1 through 3.
		for (int index = firstColumn; index <= lastColumn; index++)
		{
			// Columns past index 255 end the loop, so the rest of the span is dropped.
			if (index > 255)
			{
				return;
			}
			ColumnInfo3 columnInfo = this.workbook.lmx().agqj().arci((byte)index);
			// Width is applied only when a width and its custom flag are both present; it is
			// scaled by tbb() and truncated to int.
			if (hasWidth && customWidth)
			{
				this.workbook.lmx().agpz(index, (int)(width * this.linkTable.Host.afnh().tbb()));
			}
			if (styleIndex == -1)
			{
				columnInfo.xun(15);
			}
			else
			{
				int style = (int)this.linkTable.ayou[styleIndex];
				columnInfo.xun(style);
			}
			if (outlineLevel != -1)
			{
				columnInfo.xun((byte)outlineLevel);
			}
			columnInfo.xul(columnFlag);
			columnInfo.xun(levelFlag);
		}
	}

	/// <summary>
	/// Must run before any section is read, because it sets the namespace used by every element
	/// test.
	/// </summary>
	private void ReadRootElement(XmlTextReader reader)
	{
		int key = 8;
		// With no resolver, the reader does not fetch external resources such as DTDs.
		reader.XmlResolver = null;
		// Insignificant whitespace nodes are not reported, so MoveToContent lands on elements.
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		reader.MoveToContent();
		string uri = reader.NamespaceURI;
		// The namespace is checked before the element name, so a wrong namespace is reported with
		// its URI.
		if (!ValueFormatter.anfk(uri))
		{
			throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", key) + uri);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", key))
		{
			throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", key));
		}
		XmlNameTable nameTable = reader.NameTable;
		// Adding the URI to the reader's own name table returns the instance the reader hands out,
		// which makes the ReferenceEquals checks valid.
		this.namespaceUri = nameTable.Add(uri);
		this.auxiliaryName = nameTable.Add(RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Computes the size of an inclusive range written as two addresses around a colon.
	/// </summary>
	private static void GetRangeSize(string reference, out int rowCount, out int columnCount)
	{
		int index = 0;
		while (index < reference.Length && reference[index] != ':')
		{
			index++;
		}
		// No colon means a single cell, 1 by 1.
		if (index == reference.Length)
		{
			rowCount = 1;
			columnCount = 1;
			return;
		}
		int firstRow;
		int firstColumn;
		int lastRow;
		int lastColumn;
		AddressParser.avfc(reference.Substring(0, index), out firstRow, out firstColumn);
		AddressParser.avfc(reference.Substring(index + 1), out lastRow, out lastColumn);
		// If the first part parses to row 2, column 1 and the second to row 4, column 3, the
		// result is 3 rows by 3 columns; a reversed range gives zero or negative counts.
		rowCount = lastRow - firstRow + 1;
		columnCount = lastColumn - firstColumn + 1;
	}
}
