/*
 * Reads cell and column elements from a sheet XML stream into the workbook's cell model.
 * ReadRecords handles one cell element: its one-letter attributes, its column position (which must
 * keep increasing), a mapped style, and then child elements that set text, range data, shared byte
 * data, or a value handed to WriteCellValue according to the cell type. ReadRows walks a container
 * element and passes each matching child to ReadStyle, carrying along the highest column index
 * reached so far. ReadStyle turns one element's attributes into settings on columns of the
 * ColumnPlan. Blobs is shared state: bytes exported by one cell under a shared index are later
 * applied to cells that carry only that index.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader
{
	/// <summary>
	/// Returns the column index of the cell just read, which the caller passes back as lastColumn
	/// for the next cell; with lastColumn 4 and no reference, the cell lands at column 5.
	/// </summary>
	private int ReadRecords(System.Xml.XmlTextReader reader, CellRow row, int rowIndex, int lastColumn)
	{
		int styleId = -1;
		string cellType = RecordTableEnumerator.Decode("", 18);
		bool hasStyle = false;
		string reference = null;
		int column;
		int styleIndex;
		Cell4 cell;

		if(reader.HasAttributes)
		{
			while(reader.MoveToNextAttribute())
			{
				// Only unqualified attributes with one-character names are considered; all others
				// are passed over.
				if(reader.NamespaceURI != "" || reader.LocalName.Length != 1)
					continue;
				switch(reader.LocalName[0])
				{
					case 'r':
						reference = reader.Value;
						break;
					case 's':
						styleId = CodeTranslator.ParseInt32(reader.Value);
						hasStyle = true;
						break;
					case 't':
						cellType = reader.Value;
						break;
				}
			}
			// Moving back to the element is needed so IsEmptyElement and Read below act on the
			// element rather than on its last attribute.
			reader.MoveToElement();
		}

		column = lastColumn + 1;
		if(reference != null)
		{
			// An explicit reference must lie past the previous cell, so cells come in strictly
			// increasing column order; with lastColumn 3, a reference resolving to 3 throws.
			column = ColumnNameToIndex(reference);
			if(column < lastColumn + 1)
				throw new FormulaException(ErrorCode3.InvalidCellOrder, RecordTableEnumerator.Decode("", 18));
		}
		lastColumn = column;

		// 15 stays in place when there is no 's' attribute or IndexTable has no entry for it.
		styleIndex = 15;
		if(styleId != -1)
		{
			object mapped = Workbook.IndexTable[styleId];
			if(mapped != null)
				styleIndex = (int)mapped;
		}

		// An empty element has no content; it produces a cell only when IsStrict is set and
		// neither of the next two checks returns first.
		if(reader.IsEmptyElement)
		{
			reader.Skip();
			if(!IsStrict)
				return lastColumn;
			if(IsCompact && Workbook.LookupTable[styleId] != null)
				return lastColumn;
			if(hasStyle && styleIndex == 15)
				return lastColumn;
			cell = row.AddCell(workbook.GetCells().GetBook(), column, false, false, false, 0);
			cell.SetPosition(styleIndex);
			return lastColumn;
		}

		// The cell is created before its children are read so every child branch below can write
		// into it.
		cell = row.AddCell(workbook.GetCells().GetBook(), column, false, false, false, 0);
		cell.SetPosition(styleIndex);
		reader.Read();
		while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// The reference comparison matches only when mainNamespace is the same string instance
			// the reader reports, such as one held in the reader's NameTable.
			if(reader.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				reader.Skip();
				continue;
			}

			if(reader.LocalName == RecordTableEnumerator.Decode("", 18))
			{
				string formulaType = reader.GetAttribute(RecordTableEnumerator.Decode("", 18));
				if(formulaType == null)
				{
					string text = reader.ReadElementString();
					if(text.Length != 0)
						cell.SetRawText(text);
				}
				else if(formulaType == RecordTableEnumerator.Decode("", 18))
				{
					string range = reader.GetAttribute(RecordTableEnumerator.Decode("", 18));
					string text = reader.ReadElementString();
					if(range != null && text != null)
					{
						int first = 0;
						int last = 0;
						ParseRange(range, out first, out last);
						cell.SetRangeText(RecordTableEnumerator.Decode("", 18) + text, first, last);
					}
				}
				else if(formulaType == RecordTableEnumerator.Decode("", 18))
				{
					string range = reader.GetAttribute(RecordTableEnumerator.Decode("", 18));
					string sharedIndex = reader.GetAttribute(RecordTableEnumerator.Decode("", 18));
					string text = reader.ReadElementString();
					if(range != null && text != null)
					{
						// When both range and text are present, the exported bytes are stored in
						// Blobs under the shared index. A later cell that has only the index
						// reuses them through SetBytes; if nothing was stored yet, that cell gets
						// nothing.
						CellBounds bounds = CodeTranslator.ParseRangeReference(range);
						byte[] data = cell.ExportRange(RecordTableEnumerator.Decode("", 18) + text, bounds);
						if(sharedIndex != null)
							Blobs[sharedIndex] = data;
					}
					else if(sharedIndex != null)
					{
						object stored = Blobs[sharedIndex];
						if(stored != null)
							cell.SetBytes((byte[])stored);
					}
				}
				else if(formulaType == RecordTableEnumerator.Decode("", 18))
				{
					CellBounds bounds = CodeTranslator.ParseRangeReference(reader.GetAttribute(RecordTableEnumerator.Decode("", 18)));
					string value = reader.GetAttribute(RecordTableEnumerator.Decode("", 18));
					bool option1 = value != null && CodeTranslator.ParseBoolean(value);
					value = reader.GetAttribute(RecordTableEnumerator.Decode("", 18));
					bool option2 = value != null && CodeTranslator.ParseBoolean(value);
					value = reader.GetAttribute(RecordTableEnumerator.Decode("", 18));
					bool option3 = value != null && CodeTranslator.ParseBoolean(value);
					value = reader.GetAttribute(RecordTableEnumerator.Decode("", 18));
					bool option4 = value != null && CodeTranslator.ParseBoolean(value);
					value = reader.GetAttribute(RecordTableEnumerator.Decode("", 18));
					bool option5 = value != null && CodeTranslator.ParseBoolean(value);
					string firstInput = reader.GetAttribute(RecordTableEnumerator.Decode("", 18));
					string secondInput = reader.GetAttribute(RecordTableEnumerator.Decode("", 18));
					// Bounds are inclusive, so Left 2 and Right 4 give a width of 3.
					cell.InitializeRange(bounds.Right - bounds.Left + 1, bounds.Bottom - bounds.Top + 1, option3, option4, firstInput, secondInput, option1, option2);
					cell.Locator().SetEnabled(option5);
					// Only attributes were read here, so Skip is needed to move past the element
					// and its content.
					reader.Skip();
				}
				else
				{
					string text = reader.ReadElementString();
					if(text.Length != 0)
						cell.SetRawText(text);
				}
			}
			else if(reader.LocalName == RecordTableEnumerator.Decode("", 18))
			{
				// Significant whitespace is kept so leading and trailing spaces in the value
				// survive ReadElementString. Afterwards the setting is put back to None, and any
				// leftover whitespace node is skipped so the loop does not see it.
				reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
				string value = reader.ReadElementString();
				if(value != null && value.Length != 0)
					WriteCellValue(cell, value, cellType);
				reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
				if(reader.NodeType == System.Xml.XmlNodeType.SignificantWhitespace)
					reader.Skip();
			}
			else if(reader.LocalName == RecordTableEnumerator.Decode("", 18))
			{
				// The content is scanned only for one cell type and only when ValueScanner is set;
				// otherwise it is skipped.
				if(cellType == RecordTableEnumerator.Decode("", 18) && ValueScanner != null)
					RowWriter.Assign(cell, ValueScanner.Scan(reader));
				else
					reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the closing tag, which leaves the reader on whatever follows the cell.
		reader.ReadEndElement();
		return lastColumn;
	}

	/// <summary>
	/// A null type, or a type matching none of the compared names, leaves the cell unchanged.
	/// </summary>
	private void WriteCellValue(Cell4 cell, string text, string type)
	{
		if(type == null)
			return;

		if(type == RecordTableEnumerator.Decode("", 14))
		{
			double number = CodeTranslator.ParseDouble(text);
			// An infinite parse result is stored as a string rather than as a number.
			if(double.IsInfinity(number))
				cell.StoreValue(RecordTableEnumerator.Decode("", 14));
			else
				cell.StoreValue(number);
		}
		else if(type == RecordTableEnumerator.Decode("", 14))
		{
			int index = CodeTranslator.ParseInt32(text);
			// A negative index is ignored.
			if(index >= 0)
				Workbook.Parent.GetStyleSource().Cache.Assign(cell, index);
		}
		else if(type == RecordTableEnumerator.Decode("", 14))
		{
			// Whether the cell already holds a value decides between StoreValue and SetText.
			if(cell.HasCellValue())
				cell.StoreValue(text);
			else
				cell.SetText(text);
		}
		else if(type == RecordTableEnumerator.Decode("", 14))
		{
			cell.StoreValue(text);
		}
		else if(type == RecordTableEnumerator.Decode("", 14))
		{
			// The flag is true only when the text equals the compared string exactly; any other
			// text stores false.
			bool flag = text == RecordTableEnumerator.Decode("", 14);
			cell.StoreValue(flag);
		}
	}

	private void ReadRows(System.Xml.XmlTextReader reader)
	{
		int last;

		if(reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		// Starting at -1 lets the first ReadStyle call treat any non-negative start index as lying
		// at or past the previous columns.
		last = -1;
		reader.Read();
		while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if(reader.NodeType == System.Xml.XmlNodeType.Element
				&& object.ReferenceEquals(reader.NamespaceURI, mainNamespace)
				&& reader.LocalName == RecordTableEnumerator.Decode("", 8))
			{
				last = ReadStyle(reader, last);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private int ReadStyle(System.Xml.XmlTextReader reader, int lastIndex)
	{
		int first = -1;
		int last = -1;
		int styleId = -1;
		short outlineLevel = -1;
		double rawWidth = -1d;
		bool hasWidth = false;
		bool hidden = false;
		bool customWidth = false;
		bool collapsed = false;
		string name;

		// An element without attributes is skipped and changes no column.
		if(!reader.HasAttributes)
		{
			reader.Skip();
			return lastIndex;
		}

		while(reader.MoveToNextAttribute())
		{
			name = reader.LocalName;
			if(name == null)
				continue;
			if(name == RecordTableEnumerator.Decode("", 8))
			{
				// The attribute is 1-based and stored 0-based, so 3 becomes 2. Setting last as
				// well makes a lone start attribute cover one column, and it overrides an end
				// attribute that was read earlier.
				first = CodeTranslator.ParseInt32(reader.Value) - 1;
				last = first;
			}
			else if(name == RecordTableEnumerator.Decode("", 8))
			{
				last = CodeTranslator.ParseInt32(reader.Value) - 1;
			}
			else if(name == RecordTableEnumerator.Decode("", 8))
			{
				rawWidth = CodeTranslator.ParseDouble(reader.Value);
				hasWidth = true;
			}
			else if(name == RecordTableEnumerator.Decode("", 8))
			{
				styleId = CodeTranslator.ParseInt32(reader.Value);
			}
			else if(name == RecordTableEnumerator.Decode("", 8))
			{
				hidden = CodeTranslator.ParseBoolean(reader.Value);
			}
			else if(name == RecordTableEnumerator.Decode("", 8))
			{
				outlineLevel = CodeTranslator.ParseInt16(reader.Value);
			}
			else if(name == RecordTableEnumerator.Decode("", 8))
			{
				customWidth = CodeTranslator.ParseBoolean(reader.Value);
			}
			else if(name == RecordTableEnumerator.Decode("", 8))
			{
				collapsed = CodeTranslator.ParseBoolean(reader.Value);
			}
		}

		reader.MoveToElement();
		// Everything needed has been collected from the attributes, so the element and its content
		// are discarded here.
		reader.Skip();

		ColumnPlan columns = workbook.GetCells().GetColumnPlan();
		double defaultWidth = columns.GetDefaultWidth();
		// The width is applied below only when the attribute was present.
		double width = hasWidth ? ComputeScaledRatio(rawWidth) : defaultWidth;

		int styleIndex = 15;
		if(styleId != -1)
		{
			object mapped = Workbook.IndexTable[styleId];
			if(mapped != null)
				styleIndex = (int)mapped;
		}

		for(int index = first; index <= last; index++)
		{
			CellRecord5 column;
			// Below 16383, columns are appended when first is at or past lastIndex and inserted
			// otherwise; with lastIndex 5 and first 5, the column is appended.
			if(last < 16383)
			{
				if(first >= lastIndex)
					column = columns.Append(index);
				else
					column = columns.Insert(index);
			}
			else
			{
				// At or past 16383, a single standalone column with index first is created, and
				// the break below ends the loop after one pass.
				column = columns.CreateColumn();
				column.SetIndex(first);
			}

			if(hasWidth)
				column.SetWidth(width);
			column.SetStyleIndex(styleIndex);
			// -1 means no outline attribute was read.
			if(outlineLevel != -1)
				column.SetOutlineLevel((byte)outlineLevel);
			column.SetHidden(hidden);
			column.SetCustomWidth(customWidth);
			column.SetCollapsed(collapsed);

			if(last >= 16383)
				break;
		}

		// The larger of the incoming and new last indexes is returned, so the value only grows
		// across calls.
		if(lastIndex > last)
			return lastIndex;
		return last;
	}
}
