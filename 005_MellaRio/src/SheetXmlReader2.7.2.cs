/*
 * Reads parts of a worksheet's XML with a forward-only XmlTextReader and writes the values into
 * the workbook model reached through Context. Attribute-only elements feed the render-plan
 * source's margins and print flags, a selection element adds cell ranges to the cell table, and
 * the row container walks each row, applies its formatting and hands cell elements to ReadRecord.
 * Each reader method starts on its element and leaves the reader past that element's end, so the
 * caller's loop can go on. ReadStyle returns the row index it used, and the next row counts on
 * from it.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class SheetXmlReader2 {
	private void ReadSheetProperties(System.Xml.XmlTextReader reader) {
		// An element with no attributes is skipped whole and leaves the render-plan source
		// untouched.
		if (!reader.HasAttributes) {
			reader.Skip();
			return;
		}
		CapabilitySource source = Context.GetRenderPlanSource();
		while (reader.MoveToNextAttribute()) {
			// Only attributes without a namespace are matched. Attributes that carry a namespace
			// prefix are ignored.
			if (reader.NamespaceURI != "") {
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.DecodeString("", 11)) {
				source.SetLeftMargin(CodeMapper.ParseInvariantDouble(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 11)) {
				source.SetRightMargin(CodeMapper.ParseInvariantDouble(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 11)) {
				source.SetTopMargin(CodeMapper.ParseInvariantDouble(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 11)) {
				source.SetBottomMargin(CodeMapper.ParseInvariantDouble(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 11)) {
				source.SetHeaderMargin(CodeMapper.ParseInvariantDouble(reader.Value));
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 11)) {
				source.SetFooterMargin(CodeMapper.ParseInvariantDouble(reader.Value));
			}
		}
		// The reader sits on the last attribute here. It has to go back to the element so that
		// Skip steps over the whole element and not just the attribute.
		reader.MoveToElement();
		reader.Skip();
	}
	private void ReadSheetFlags(System.Xml.XmlTextReader reader) {
		if (!reader.HasAttributes) {
			reader.Skip();
			return;
		}
		CapabilitySource source = Context.GetRenderPlanSource();
		// All four flags are cleared first, so a flag whose attribute is missing or whose value
		// does not match ends up false. This happens only when the element has attributes at all.
		source.SetHorizontalCentered(false);
		source.SetVerticalCentered(false);
		source.SetPrintHeadings(false);
		source.SetPrintGridlines(false);
		while (reader.MoveToNextAttribute()) {
			if (reader.NamespaceURI != "") {
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.DecodeString("", 2) && reader.Value == RecordTableEnumerator.DecodeString("", 2)) {
				source.SetHorizontalCentered(true);
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 2) && reader.Value == RecordTableEnumerator.DecodeString("", 2)) {
				source.SetVerticalCentered(true);
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 2) && reader.Value == RecordTableEnumerator.DecodeString("", 2)) {
				source.SetPrintHeadings(true);
			}
			else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 2) && reader.Value == RecordTableEnumerator.DecodeString("", 2)) {
				source.SetPrintGridlines(true);
			}
		}
		reader.MoveToElement();
		reader.Skip();
	}
	private void ReadSelection(System.Xml.XmlTextReader reader) {
		// A self-closing selection element holds no ranges and has no end tag to consume.
		if (reader.IsEmptyElement) {
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element) {
				reader.Skip();
				continue;
			}
			// The namespace is compared by reference, not by value. A string with equal text but a
			// different instance does not match, and that child is skipped.
			if (!object.ReferenceEquals((object)reader.NamespaceURI, (object)mainNamespace)) {
				reader.Skip();
				continue;
			}
			if (reader.LocalName != RecordTableEnumerator.DecodeString("", 16)) {
				reader.Skip();
				continue;
			}
			string attribute = reader.GetAttribute(RecordTableEnumerator.DecodeString("", 16));
			// Text before the ':' is the first cell and text after it is the last cell. Without a
			// ':' the range is a single cell, so its first and last row and column are the same.
			string[] parts = attribute.Split(new char[1] { ':' });
			// The attribute was already read, so the child is skipped before the range is built.
			// The next loop pass then starts on the following node.
			reader.Skip();
			CellRange4 range = default(CellRange4);
			if (parts.Length <= 1) {
				int row;
				int column;
				DateConverter3.ParseCellReference(parts[0], out row, out column);
				range.FirstRow = row;
				range.FirstColumn = column;
				range.LastRow = range.FirstRow;
				range.LastColumn = range.FirstColumn;
			}
			else {
				int firstColumn = 0;
				int lastColumn = 0;
				int firstRow = range.FirstRow;
				DateConverter3.ParseCellReference(parts[0], out firstRow, out firstColumn);
				range.FirstRow = firstRow;
				int lastRow = range.LastRow;
				DateConverter3.ParseCellReference(parts[1], out lastRow, out lastColumn);
				range.LastRow = lastRow;
				range.FirstColumn = firstColumn;
				range.LastColumn = lastColumn;
			}
			Context.GetCellTable().GetSelectedRanges().Add(range);
		}
		reader.ReadEndElement();
	}
	private void ReadRowElement(System.Xml.XmlTextReader reader) {
		if (reader.IsEmptyElement) {
			reader.Skip();
			return;
		}
		WorkbookContext rows = Context.GetRows().GetContext();
		// Holds the index of the previous row, starting at -1, so that a row without an explicit
		// index takes the next one. For example, a first unnumbered row becomes 0, a row whose
		// attribute reads 5 becomes 4, and an unnumbered row after it becomes 5.
		int lineNumber = -1;
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element) {
				reader.Skip();
				continue;
			}
			if (!object.ReferenceEquals((object)reader.NamespaceURI, (object)mainNamespace)) {
				reader.Skip();
				continue;
			}
			if (reader.LocalName != RecordTableEnumerator.DecodeString("", 9)) {
				reader.Skip();
				// Any child in the main namespace other than a row is a format error. The message
				// is the decoded prefix followed by the unexpected local name.
				throw new FormulaException(ErrorCode3.InvalidFormat, RecordTableEnumerator.DecodeString("", 9) + reader.LocalName);
			}
			rows.Advance();
			lineNumber = ReadStyle(reader, lineNumber);
		}
		reader.ReadEndElement();
	}
	private int ReadStyle(System.Xml.XmlTextReader reader, int previousRow) {
		// Default index for a row with no index attribute. The attribute value is one-based and is
		// turned into a zero-based index by subtracting 1.
		int rowIndex = previousRow + 1;
		int styleIndex = -1;
		double height = -1d;
		bool customFormat = false;
		bool customHeight = false;
		bool hidden = false;
		bool heightSet = false;
		// -1 marks an outline level that was not given, and the row's outline level is then left
		// unchanged.
		short outlineLevel = -1;
		bool collapsed = false;
		if (reader.HasAttributes) {
			while (reader.MoveToNextAttribute()) {
				if (reader.NamespaceURI != "") {
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19)) {
					rowIndex = CodeMapper.ParseInvariantInt(reader.Value) - 1;
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19)) {
					styleIndex = CodeMapper.ParseInvariantInt(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19)) {
					customFormat = CodeMapper.ParseInvariantBool(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19)) {
					height = CodeMapper.ParseInvariantDouble(reader.Value);
					heightSet = true;
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19)) {
					customHeight = CodeMapper.ParseInvariantBool(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19)) {
					hidden = CodeMapper.ParseInvariantBool(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19)) {
					outlineLevel = CodeMapper.ParseInvariantShort(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19)) {
					collapsed = CodeMapper.ParseInvariantBool(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		CellCursor row = Context.GetCellTable().GetRowCollection().GetOrCreate(rowIndex, false, false);
		// A style index counts only when the custom-format flag is also true. A style index that
		// is missing from StyleMap throws an error that names the row index.
		if (styleIndex != -1 && customFormat) {
			object style = context.StyleMap[(object)styleIndex];
			if (style == null) {
				throw new FormulaException(ErrorCode3.InvalidFormat, RecordTableEnumerator.DecodeString("", 19) + rowIndex);
			}
			row.SetStyleIndex((int)style);
			row.SetCustomFormat(true);
		}
		row.SetCollapsed(collapsed);
		if (outlineLevel != -1) {
			row.SetOutlineLevel((byte)outlineLevel);
		}
		if (heightSet) {
			// Heights are capped at 409.5. With customHeight the height goes to the cell table.
			// Otherwise it is scaled by 20 into the row (15 becomes 300) and the row stays
			// auto-height.
			if (height > 409.5) {
				height = 409.5;
			}
			if (customHeight) {
				Context.GetCellTable().SetRowHeight(rowIndex, height);
			}
			else {
				if (height <= 409.5) {
					row.SetHeight((ushort)(height * 20d));
				}
				row.SetAutoHeight(true);
			}
		}
		else if (customHeight) {
			row.SetAutoHeight(false);
		}
		else {
			row.SetAutoHeight(true);
		}
		row.SetHidden(hidden);
		if (reader.IsEmptyElement) {
			reader.Skip();
			return rowIndex;
		}
		// Threaded through ReadRecord so that each cell can build on the column of the cell before
		// it, starting from -1.
		int column = -1;
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element) {
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.DecodeString("", 19)) {
				column = ReadRecord(reader, row, rowIndex, column);
			}
			else {
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return rowIndex;
	}
	internal CellIndexReader Model {
		get {
			return indexReader;
		}
		set {
			indexReader = value;
		}
	}
	/// <summary>
	/// Builds a one-based, base-26 number from the letters, then lowers it to zero-based. OR-ing
	/// with 32 folds upper case to lower case, '$' is passed over, and any other character ends the
	/// scan. For example, "$AB12" gives A=1, then 1*26+2=28, stops at '1', and returns 27. Input
	/// with no letters returns 0, the same as "A".
	/// </summary>
	private static int ColumnLetterToIndex(string reference) {
		int index = 0;
		for (int i = 0; i < reference.Length; i++) {
			char letter = (char)(reference[i] | 32);
			if (letter >= 'a' && letter <= 'z') {
				index = index * 26 + letter - 97 + 1;
			}
			else if (letter != '$') {
				break;
			}
		}
		if (index > 0) {
			index--;
		}
		return index;
	}
}
