/*
 * Reads spreadsheet XML into workbook and worksheet objects. ReadWorkbook walks the children of a
 * workbook element and hands the matching ones to ReadExtFormats. ReadExtFormats fetches or adds
 * an extended format from its attributes, sends each child element to a property reader such as
 * ReadAlignment, and then registers a named style. ReadCellRange merges a span on a worksheet and
 * fills it with blank cells. Each reader method expects the reader to be on an element, and
 * ReadAlignment and ReadExtFormats move it back to the element after reading attributes so the
 * caller's Skip can advance.
 */
using System;
using System.Xml;

using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetXmlReader : XlsObject
{
	//Read merged cell range, returns the number of merged columns
	private int ReadCellRange(XmlReader reader, XlsWorksheet sheet, int firstRow, int firstColumn, int extendedFormat)
	{
		// iVal is the number of extra columns and jVal the number of extra rows past the first
		// cell; each stays 0 when its attribute is absent.
		int iVal;
		int jVal;
		int row;
		int col;
		if (reader == null)
			throw new ArgumentNullException("reader");

		iVal = 0;
		jVal = 0;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19)))
			iVal = XmlConvert.ToInt32(reader.Value);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19)))
			jVal = XmlConvert.ToInt32(reader.Value);

		// A cell with no span is returned at once and the sheet is left untouched.
		if (iVal == 0 && jVal == 0)
			return iVal;

		// fill cell array
		XlsCellRecordCollection cells = sheet.CellRecords;

		// The bounds are zero-based and inclusive, while the cell collection is one-based. With
		// firstRow 0, firstColumn 0, iVal 2 and jVal 1, rows 0 to 1 and columns 0 to 2 are merged,
		// and six blanks go to rows 1 to 2, columns 1 to 3.
		sheet.MergeCells.SetMergedRange(firstRow, firstRow + jVal, firstColumn, firstColumn + iVal, MergeOperationType.Leave);
		for (row = firstRow; row <= firstRow + jVal; row++)
		{
			for (col = firstColumn; col <= firstColumn + iVal; col++)
			{
				cells.SetBlank(row + 1, col + 1, extendedFormat);
			}
		}

		// The blank just placed at the top-left anchor is removed again, so only the covered cells
		// stay blank.
		cells.Remove(firstRow + 1, firstColumn + 1);

		return iVal;
	}

	private void ReadWorkbook(XmlReader reader, XlsWorkbook book)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (book == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

		// An empty element has no children, and calling Read here would step past it.
		if (reader.IsEmptyElement)
			return;

		// Read steps into the first child. Skip then moves to the next sibling until the
		// workbook's end tag is reached.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 14) &&
				reader.NamespaceURI == RecordTableEnumerator.b("", 14))
				ReadExtFormats(reader, book);
			reader.Skip();
		}
	}

	private void ReadExtFormats(XmlReader reader, XlsWorkbook book)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (book == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

		ExtendedFormatCollection formats = book.InnerExtFormats;
		// An absent attribute leaves its variable null, and the null is passed on as is.
		string id = null, parent = null, name = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18)))
			id = reader.Value;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18)))
			name = reader.Value;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18)))
			parent = reader.Value;

		CellFormat4 format = GetOrAddExtFormat(formats, id, parent, name);
		// For this one id, the format stays in Default apply mode while its children are read and
		// is switched to Normal at the end instead of being registered as a named style.
		if (id == RecordTableEnumerator.b("", 18))
			format.SetApplyMode(CellFormat3.ApplyMode.Default);

		// MoveToAttribute left the reader on an attribute, so IsEmptyElement is only meaningful
		// after returning to the element.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			ReadNamedStyle(book, formats, format, id, parent);
			return;
		}

		reader.Read();
		// A format with a parent turns on every include flag before any child is read.
		if (parent != null)
		{
			format.SetIncludePatterns(true);
			format.SetIncludeAlignment(true);
			format.SetIncludeBorder(true);
			format.SetIncludeFont(true);
			format.SetIncludeNumberFormat(true);
			format.SetIncludeProtection(true);
		}

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 18) &&
				reader.NamespaceURI == RecordTableEnumerator.b("", 18))
				ReadAlignment(reader, format);
			if (reader.LocalName == RecordTableEnumerator.b("", 18) &&
				reader.NamespaceURI == RecordTableEnumerator.b("", 18))
				ReadFont(reader, format);
			if (reader.LocalName == RecordTableEnumerator.b("", 18) &&
				reader.NamespaceURI == RecordTableEnumerator.b("", 18))
				ReadPatternFill(reader, format);
			if (reader.LocalName == RecordTableEnumerator.b("", 18) &&
				reader.NamespaceURI == RecordTableEnumerator.b("", 18))
				ReadAliasedValue(reader, format);
			if (reader.LocalName == RecordTableEnumerator.b("", 18) &&
				reader.NamespaceURI == RecordTableEnumerator.b("", 18))
				ReadBooleanFlags(reader, format);
			if (reader.LocalName == RecordTableEnumerator.b("", 18) &&
				reader.NamespaceURI == RecordTableEnumerator.b("", 18))
				ReadBorders(reader, format);
			reader.Skip();
		}

		if (id != RecordTableEnumerator.b("", 18))
			ReadNamedStyle(book, formats, format, id, parent);
		else
			format.SetApplyMode(CellFormat3.ApplyMode.Normal);
	}

	void ReadAlignment(XmlReader reader, CellFormat4 format)
	{
		double iVal;
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (format == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

		// With no attributes the method returns with the reader still on the element, so the
		// include-patterns check below is skipped.
		if (reader.AttributeCount == 0)
			return;

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
		{
			iVal = 0;
			double.TryParse(reader.Value, out iVal);
			int rotate;
			// A negative angle is mapped past 90, so -45 becomes 135, and a fraction is truncated,
			// so 22.7 becomes 22. Text that fails to parse leaves 0.
			if (iVal < 0)
				rotate = (int)(90 - iVal);
			else
				rotate = (int)iVal;
			format.SetRotation(rotate);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
			format.SetWrapText(XmlConvert.ToBoolean(reader.Value));
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
			format.SetIndentLevel(XmlConvert.ToInt32(reader.Value));
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
			format.SetReadingOrder((ReadingOrderType)Enum.Parse(typeof(ReadingOrderType), reader.Value, true));
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
			format.SetShrinkToFit(XmlConvert.ToBoolean(reader.Value));
		// When this attribute is true, rotation 255 replaces any angle set above.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)) &&
			XmlConvert.ToBoolean(reader.Value))
			format.SetRotation(255);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
			format.SetHorizontalAlignment(horizontalAlignMap[reader.Value]);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)))
			format.SetVerticalAlignment(verticalAlignMap[reader.Value]);

		reader.MoveToElement();
		// Whether this clears the flag set for parented formats depends on whether a fill pattern
		// has been read by this point, so child element order matters.
		if (format.GetFillPattern() == ExcelPatternType.None)
			format.SetIncludePatterns(false);
	}
}
