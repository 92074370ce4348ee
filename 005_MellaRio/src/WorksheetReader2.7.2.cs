/*
 * Reads worksheet XML from an XmlTextReader into cells. ReadSheetData2 walks the "c" children of
 * one element and hands each to ReadSpan, passing along the last column index. ReadRows turns one
 * element into a cell: its r, s and t attributes give the column, the style-mapped format and the
 * value type. Its children then either go to ReadTypedElement, are written through WriteCellValue
 * according to that type, or are counted into rowSink. Column indexes must strictly increase
 * across calls.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2
{
	/// <summary>
	/// Returns the column used, which is the r reference when present and otherwise lastIndex + 1.
	/// For example, lastIndex 3 with no r gives column 4.
	/// </summary>
	private int ReadRows(XmlTextReader reader, CellInfo4 cells, int rowIndex, int lastIndex)
	{
		int styleIndex = -1;
		string valueType = "";
		bool hasStyle = false;
		string reference = null;

		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Only single-letter attributes with no namespace are read; all others are
				// ignored.
				if (reader.NamespaceURI != "" || reader.LocalName.Length != 1)
				{
					continue;
				}
				switch (reader.LocalName[0])
				{
				case 'r':
					reference = reader.Value;
					break;
				case 's':
					styleIndex = ValueFormatter.anhs(reader.Value);
					hasStyle = true;
					break;
				case 't':
					valueType = reader.Value;
					break;
				}
			}
			// Returns the reader from the last attribute to the element, so IsEmptyElement and
			// Read apply to the element itself.
			reader.MoveToElement();
		}

		int index = lastIndex + 1;
		if (reference != null)
		{
			index = ColumnNameToIndex(reference);
		}
		// A column at or before the previous one throws. For example, lastIndex 5 and an r
		// resolving to 5 fails, since 5 < 6.
		if (index < lastIndex + 1)
		{
			throw new RecordException(ErrorCode.aaki, RecordTableEnumerator.b("", 9));
		}

		lastIndex = index;
		// Format 15 is used when there is no s attribute or the style maps to null.
		int formatIndex = 15;
		if (styleIndex != -1)
		{
			object mappedFormat = workbook.aypm[styleIndex];
			if (mappedFormat != null)
			{
				formatIndex = (int)mappedFormat;
			}
		}

		CellValue8 cell;
		// An empty element creates a cell only when skipHidden is set, the keepBlank lookup does
		// not return early, and it is not a styled element with format 15.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			if (!skipHidden)
			{
				return lastIndex;
			}
			if (keepBlank && workbook.aypn[styleIndex] != null)
			{
				return lastIndex;
			}
			if (hasStyle && formatIndex == 15)
			{
				return lastIndex;
			}
			cell = cells.akcn(context.lnm().agpo(), index, false, false, false, 0);
			cell.SetStatus(formatIndex);
			return lastIndex;
		}

		cell = cells.akcn(context.lnm().agpo(), index, false, false, false, 0);
		cell.SetStatus(formatIndex);
		// Steps into the first child; the loop ends at the element's end tag.
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Namespaces are compared by reference, so namespaceUri must be the same string
			// instance the reader returns.
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				ReadTypedElement(reader, cell);
			}
			else if (reader.LocalName == "cols")
			{
				// Significant whitespace keeps spaces in the element text. The mode is reset
				// afterwards, and any whitespace node still pending is skipped.
				reader.WhitespaceHandling = WhitespaceHandling.Significant;
				string text = reader.ReadElementString();
				if (text != null && text.Length != 0)
				{
					this.WriteCellValue(cell, text, valueType);
				}
				reader.WhitespaceHandling = WhitespaceHandling.None;
				if (reader.NodeType == XmlNodeType.SignificantWhitespace)
				{
					reader.Skip();
				}
			}
			else if (reader.LocalName == "col")
			{
				// Counting happens only for the matching value type and a non-null elementCounter;
				// otherwise the subtree is skipped.
				if (valueType == RecordTableEnumerator.b("", 9) && elementCounter != null)
				{
					int count = elementCounter.sbm(reader);
					rowSink.asym(cell, count);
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
		return lastIndex;
	}

	/// <summary>
	/// Chooses a branch by one attribute. When the attribute is absent or matches no branch,
	/// non-empty element text is stored.
	/// </summary>
	private void ReadTypedElement(XmlTextReader reader, CellValue8 cell)
	{
		string kind = reader.GetAttribute(RecordTableEnumerator.b("", 9));
		if (kind == null)
		{
			string text = reader.ReadElementString();
			if (text.Length != 0)
			{
				cell.uaf(text);
			}
		}
		else if (kind == RecordTableEnumerator.b("", 9))
		{
			string size = reader.GetAttribute(RecordTableEnumerator.b("", 9));
			string text = reader.ReadElementString();
			if (size != null && text != null)
			{
				int width = 0;
				int height = 0;
				// Width and height come from the size attribute and are passed with the prefixed
				// text.
				ParseRangeSize(size, out width, out height);
				cell.uac(RecordTableEnumerator.b("", 9) + text, width, height);
			}
		}
		else if (kind == RecordTableEnumerator.b("", 9))
		{
			string rangeText = reader.GetAttribute(RecordTableEnumerator.b("", 9));
			string key = reader.GetAttribute(RecordTableEnumerator.b("", 9));
			string data = reader.ReadElementString();
			if (rangeText != null && data != null)
			{
				CellRange4 range = ValueFormatter.angi(rangeText);
				byte[] bytes = cell.SetRangeBytes(RecordTableEnumerator.b("", 9) + data, range);
				if (key != null)
				{
					// Storing the bytes under the key lets a later element that carries only the
					// key reuse them.
					binaryParts[key] = bytes;
				}
			}
			else if (key != null)
			{
				// Nothing is set when no bytes were stored under this key.
				object stored = binaryParts[key];
				if (stored != null)
				{
					cell.SetBytes((byte[])stored);
				}
			}
		}
		else if (kind == RecordTableEnumerator.b("", 9))
		{
			string area = reader.GetAttribute(RecordTableEnumerator.b("", 9));
			CellRange4 range = ValueFormatter.angi(area);

			// Each flag stays false when its attribute is absent.
			bool flagA = false;
			string value = reader.GetAttribute(RecordTableEnumerator.b("", 9));
			if (value != null)
			{
				flagA = ValueFormatter.anjv(value);
			}

			bool flagB = false;
			value = reader.GetAttribute(RecordTableEnumerator.b("", 9));
			if (value != null)
			{
				flagB = ValueFormatter.anjv(value);
			}

			bool hidden = false;
			value = reader.GetAttribute("hidden");
			if (value != null)
			{
				hidden = ValueFormatter.anjv(value);
			}

			bool flagC = false;
			value = reader.GetAttribute(RecordTableEnumerator.b("", 9));
			if (value != null)
			{
				flagC = ValueFormatter.anjv(value);
			}

			bool flagD = false;
			value = reader.GetAttribute(RecordTableEnumerator.b("", 9));
			if (value != null)
			{
				flagD = ValueFormatter.anjv(value);
			}

			string firstText = reader.GetAttribute(RecordTableEnumerator.b("", 9));
			string secondText = reader.GetAttribute(RecordTableEnumerator.b("", 9));
			// Sizes are inclusive spans; for example, bounds 2 and 4 give 3.
			cell.uab(range.aedw - range.aedv + 1, range.aedy - range.aedx + 1, hidden, flagC, firstText, secondText, flagA, flagB);
			cell.ucc().omz(flagD);
			// This branch reads no content, so the whole element is skipped.
			reader.Skip();
		}
		else
		{
			string text = reader.ReadElementString();
			if (text.Length != 0)
			{
				cell.uaf(text);
			}
		}
	}

	/// <summary>
	/// A null type writes nothing, and so does any type other than n, s, r or b, such as the empty
	/// default.
	/// </summary>
	private void WriteCellValue(CellValue8 cell, string value, string valueType)
	{
		string type = valueType;
		if (type == null)
		{
			return;
		}

		if (type == "n")
		{
			double number = ValueFormatter.anhr(value);
			// An infinite parse result is replaced by a fixed string value.
			if (!double.IsInfinity(number))
			{
				cell.uac(number);
			}
			else
			{
				cell.uac((object)RecordTableEnumerator.b("", 12));
			}
			return;
		}

		if (type == RecordTableEnumerator.b("", 12))
		{
			int style = ValueFormatter.anhs(value);
			// Negative style values are ignored.
			if (style >= 0)
			{
				workbook.aypi.afnx().szw.asym(cell, style);
			}
			return;
		}

		if (type == "r")
		{
			// When the cell already has a formula, the text is stored as its value instead.
			if (cell.HasFormula())
			{
				cell.uac((object)value);
			}
			else
			{
				cell.uab(value);
			}
			return;
		}

		if (type == "s")
		{
			cell.uac((object)value);
			return;
		}

		if (type == "b")
		{
			bool flag = value == RecordTableEnumerator.b("", 12);
			cell.uac(flag);
		}
	}

	private void ReadSheetData2(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		// Starts at -1 and is replaced by each ReadSpan result, so ordering carries across
		// siblings.
		int lastIndex = -1;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
			}
			else if (reader.LocalName == "c")
			{
				lastIndex = this.ReadSpan(reader, lastIndex);
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the closing tag so the caller resumes after this element.
		reader.ReadEndElement();
	}
}
