/*
 * Reads page setup, merged ranges and rows of a worksheet XML stream into the workbook model
 * through an XmlTextReader. Margin and print-flag attributes go into the page setup object from
 * the workbook, and merge references become bounds in the sheet's merged-cell list. Row elements
 * are read one at a time: each creates or fetches a row, applies its format, outline, height and
 * visibility, and then hands its cell children to ReadRecords. Each reader method starts on its
 * element and leaves the reader past that element's end, so the caller can go on with the next
 * sibling.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader
{
	/// <summary>
	/// Passes straight through to ValueScanner, with no check or copy.
	/// </summary>
	internal ScanContext Scanner
	{
		get
		{
			return ValueScanner;
		}
		set
		{
			ValueScanner = value;
		}
	}

	private void ReadSheetAttributes(XmlTextReader reader)
	{
		// An element without attributes is skipped whole and leaves the page setup untouched.
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return;
		}
		CellFormat11 pageSetup = workbook.GetPageSetup();
		while (reader.MoveToNextAttribute())
		{
			// Only attributes without a namespace are matched; prefixed attributes are ignored.
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19))
			{
				pageSetup.SetLeftMargin(CodeTranslator.ParseDouble(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19))
			{
				pageSetup.SetRightMargin(CodeTranslator.ParseDouble(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19))
			{
				pageSetup.SetTopMargin(CodeTranslator.ParseDouble(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19))
			{
				pageSetup.SetBottomMargin(CodeTranslator.ParseDouble(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19))
			{
				pageSetup.SetHeaderMargin(CodeTranslator.ParseDouble(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19))
			{
				pageSetup.SetFooterMargin(CodeTranslator.ParseDouble(reader.Value));
			}
		}
		// The reader sits on the last attribute after the loop, so it must return to the element
		// before Skip can move past the whole element.
		reader.MoveToElement();
		reader.Skip();
	}

	private void ReadFlagAttributes(XmlTextReader reader)
	{
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return;
		}
		CellFormat11 pageSetup = workbook.GetPageSetup();
		// All four flags are cleared first, so an attribute that is missing or has another value
		// leaves its flag off, and only a matching name and value turns it on.
		pageSetup.SetCenterHorizontally(false);
		pageSetup.SetCenterVertically(false);
		pageSetup.SetPrintHeadings(false);
		pageSetup.SetPrintGridlines(false);
		while (reader.MoveToNextAttribute())
		{
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.DecodeString("", 5) && reader.Value == RecordTableEnumerator.DecodeString("", 5))
			{
				pageSetup.SetCenterHorizontally(true);
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 5) && reader.Value == RecordTableEnumerator.DecodeString("", 5))
			{
				pageSetup.SetCenterVertically(true);
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 5) && reader.Value == RecordTableEnumerator.DecodeString("", 5))
			{
				pageSetup.SetPrintHeadings(true);
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 5) && reader.Value == RecordTableEnumerator.DecodeString("", 5))
			{
				pageSetup.SetPrintGridlines(true);
			}
		}
		reader.MoveToElement();
		reader.Skip();
	}

	private void ReadColumnRange(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent steps over whitespace and comments before the node type is tested.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// Comparing by reference works only because the reader's name table atomizes namespace
			// strings, and mainNamespace is taken to be that atomized instance.
			if (!object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName != RecordTableEnumerator.DecodeString("", 10))
			{
				reader.Skip();
				continue;
			}
			string reference = reader.GetAttribute(RecordTableEnumerator.DecodeString("", 10));
			// A reference without ':' gives one part, and that single cell is both corners of the
			// bounds; otherwise the first two parts give the top-left and bottom-right corners.
			string[] parts = reference.Split(new char[] { ':' });
			// The attribute is already read, so the element is skipped before parsing to keep the
			// loop's position right.
			reader.Skip();
			CellBounds bounds = default(CellBounds);
			if (parts.Length <= 1)
			{
				int column;
				int row;
				DateConverter.ParseCellReference(parts[0], out column, out row);
				bounds.Left = column;
				bounds.Top = row;
				bounds.Right = bounds.Left;
				bounds.Bottom = bounds.Top;
			}
			else
			{
				int firstColumn;
				int firstRow;
				int lastColumn;
				int lastRow;
				DateConverter.ParseCellReference(parts[0], out firstColumn, out firstRow);
				DateConverter.ParseCellReference(parts[1], out lastColumn, out lastRow);
				bounds.Left = firstColumn;
				bounds.Right = lastColumn;
				bounds.Top = firstRow;
				bounds.Bottom = lastRow;
			}
			workbook.GetSheet().GetMergedCells().Add(bounds);
		}
		reader.ReadEndElement();
	}

	private void ReadItemList(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		WorkbookContext3 context = workbook.GetStore().GetContext();
		// Starting at -1 lets a first row without an explicit index become row 0.
		int rowIndex = -1;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (!object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				reader.Skip();
				continue;
			}
			// Any other element in this list is an error; it is skipped first, and its name goes
			// into the exception text.
			if (reader.LocalName != RecordTableEnumerator.DecodeString("", 9))
			{
				string elementName = reader.LocalName;
				reader.Skip();
				throw new FormulaException(ErrorCode3.ParseError, RecordTableEnumerator.DecodeString("", 9) + elementName);
			}
			context.BeginRow();
			// The returned index feeds the next row, so a row without an index attribute follows
			// the previous one.
			rowIndex = ReadFormatElement(reader, rowIndex);
		}
		reader.ReadEndElement();
	}

	private int ReadFormatElement(XmlTextReader reader, int previousRow)
	{
		int rowIndex = previousRow + 1;
		int styleIndex = -1;
		double height = -1d;
		bool customFormat = false;
		bool customHeight = false;
		bool hidden = false;
		bool hasHeight = false;
		short outlineLevel = -1;
		bool collapsed = false;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.DecodeString("", 1))
				{
					// The attribute is 1-based, so a value of 5 gives rowIndex 4.
					rowIndex = CodeTranslator.ParseInt(reader.Value) - 1;
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 1))
				{
					styleIndex = CodeTranslator.ParseInt(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 1))
				{
					customFormat = CodeTranslator.ParseBool(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 1))
				{
					height = CodeTranslator.ParseDouble(reader.Value);
					hasHeight = true;
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 1))
				{
					customHeight = CodeTranslator.ParseBool(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 1))
				{
					hidden = CodeTranslator.ParseBool(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 1))
				{
					outlineLevel = CodeTranslator.ParseShort(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 1))
				{
					collapsed = CodeTranslator.ParseBool(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		CellRow row = workbook.GetSheet().GetRows().GetOrCreateRow(rowIndex, false, false);
		// A style index counts only when the custom-format flag is also set; it is mapped through
		// Workbook.IndexTable, and an entry missing there aborts the read with the row index in
		// the message.
		if (styleIndex != -1 && customFormat)
		{
			object formatIndex = Workbook.IndexTable[styleIndex];
			if (formatIndex == null)
			{
				throw new FormulaException(ErrorCode3.ParseError, RecordTableEnumerator.DecodeString("", 1) + rowIndex);
			}
			row.SetFormatIndex((int)formatIndex);
			row.SetFormatted(true);
		}
		row.SetCollapsed(collapsed);
		if (outlineLevel != -1)
		{
			row.SetOutlineLevel((byte)outlineLevel);
		}
		if (hasHeight)
		{
			// Heights above 409.5 are capped at 409.5, and stored heights are multiplied by 20, so
			// 15 becomes 300 and the cap gives 8190, which fits a ushort.
			if (height > 409.5)
			{
				height = 409.5;
			}
			// A custom height goes through the sheet, which sets it explicitly; otherwise the
			// height is stored on the row and the row stays auto-height.
			if (customHeight)
			{
				workbook.GetSheet().SetRowHeight(rowIndex, height);
			}
			else
			{
				if (height <= 409.5)
				{
					row.SetHeight((ushort)(height * 20d));
				}
				row.SetAutoHeight(true);
			}
		}
		else if (customHeight)
		{
			row.SetAutoHeight(false);
		}
		else
		{
			row.SetAutoHeight(true);
		}
		row.SetHidden(hidden);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return rowIndex;
		}
		// The column starts at -1 and is passed to ReadRecords and returned by it, so each cell
		// can be placed from the one before.
		int column = -1;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// Child elements are matched by local name only, and other elements are skipped.
			if (reader.LocalName != RecordTableEnumerator.DecodeString("", 1))
			{
				reader.Skip();
				continue;
			}
			column = ReadRecords(reader, row, rowIndex, column);
		}
		reader.ReadEndElement();
		return rowIndex;
	}

	private static int ColumnNameToIndex(string reference)
	{
		int column = 0;
		for (int i = 0; i < reference.Length; i++)
		{
			// OR-ing with 32 lowercases ASCII letters, so the letter check is case-insensitive.
			char letter = (char)(reference[i] | 32);
			if (letter >= 'a' && letter <= 'z')
			{
				// Letters are read as base 26 with A as 1: "AB" gives 1, then 1*26+2 = 28, and the
				// final decrement makes it 0-based 27.
				column = column * 26 + letter - 'a' + 1;
			}
			else if (letter != '$')
			{
				// '$' is skipped, and the first other character, such as a digit, ends the scan:
				// "$C$5" gives 3 and then returns 2.
				break;
			}
		}
		// An input with no leading letters stays 0 rather than going to -1.
		if (column > 0)
		{
			column--;
		}
		return column;
	}
}
