/*
 * Reads worksheet XML elements from an XmlTextReader into the shared context: cell-format
 * attributes, toggle flags, lists of cell ranges, and row entries with their child cells. Each
 * reader method is entered on a start element and leaves the reader past that element's end, so a
 * caller's loop can go straight to the next sibling. ReadCollectionItems feeds each row entry to
 * ReadStyleEntry, which hands its cell children to ReadRows, and both levels carry the last index
 * forward so entries without an explicit position get the next one.
 */
using System;
using System.Xml;

internal partial class WorksheetReader2
{
	/// <summary>
	/// Returns the current elementCounter field; the overload below replaces it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal ElementCounter Store()
	{
		return elementCounter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Store(ElementCounter value)
	{
		elementCounter = value;
	}

	/// <summary>
	/// Only attributes with no namespace are read, each parsed as a number and passed to the
	/// matching setter on the format from context.lpe(); attributes that match no name are ignored.
	/// </summary>
	private void ReadCellFormat2(XmlTextReader reader)
	{
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return;
		}
		CellFormat11 format = context.lpe();
		while (reader.MoveToNextAttribute())
		{
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				format.wgc(ValueFormatter.anhr(reader.Value));
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				format.wgn(ValueFormatter.anhr(reader.Value));
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				format.wgh(ValueFormatter.anhr(reader.Value));
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				format.wgr(ValueFormatter.anhr(reader.Value));
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				format.wgd(ValueFormatter.anhr(reader.Value));
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
			{
				format.wgj(ValueFormatter.anhr(reader.Value));
			}
		}
		// Skip must act on the element, not on the last attribute visited, so the reader first
		// returns to the element.
		reader.MoveToElement();
		reader.Skip();
	}

	private void ReadToggleFlags(XmlTextReader reader)
	{
		if (!reader.HasAttributes)
		{
			reader.Skip();
			return;
		}
		// All four flags are cleared first, so a flag is true only when its attribute is present
		// with the expected value.
		CellFormat11 format = context.lpe();
		format.wgf(false);
		format.whh(false);
		format.wgh(false);
		format.wgq(false);
		while (reader.MoveToNextAttribute())
		{
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				format.wgf(true);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				format.whh(true);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				format.wgh(true);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) && reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				format.wgq(true);
			}
		}
		reader.MoveToElement();
		reader.Skip();
	}

	private void ReadCellRange(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// Reference comparison works only because namespaceUri and the reader's names come
			// from the same name table; another instance with equal text would fail here.
			if (!object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
			{
				reader.Skip();
				continue;
			}
			// The attribute must be present, since a null reference would fail at Split.
			string reference = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			string[] parts = reference.Split(':');
			reader.Skip();
			CellRange4 range = default(CellRange4);
			// A single reference such as one cell gives a range whose start and end are the same
			// cell.
			if (parts.Length <= 1)
			{
				int first;
				int second;
				DateConverter.avft(parts[0], out first, out second);
				range.aedv = first;
				range.aedx = second;
				range.aedw = range.aedv;
				range.aedy = range.aedx;
			}
			else
			{
				int startFirst;
				int startSecond;
				int endFirst;
				int endSecond;
				// From two parts, the first supplies aedv and aedx and the second aedw and aedy;
				// parts past the second are ignored.
				DateConverter.avft(parts[0], out startFirst, out startSecond);
				range.aedv = startFirst;
				DateConverter.avft(parts[1], out endFirst, out endSecond);
				range.aedw = endFirst;
				range.aedx = startSecond;
				range.aedy = endSecond;
			}
			context.lnm().agpy().lwd(range);
		}
		reader.ReadEndElement();
	}

	private void ReadCollectionItems(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// afox is called on this evaluation context before each entry is read.
		EvaluationContext evaluation = context.lnj().tcn();
		int index = -1;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (!object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}
			// Unlike foreign elements, an unexpected element in the expected namespace is fatal,
			// and the exception text ends with its name.
			if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
			{
				reader.Skip();
				throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + reader.LocalName);
			}
			evaluation.afox();
			// The returned index becomes the base for the next entry: an unindexed first entry is
			// 0, one with attribute value 5 is 4, and an unindexed entry after it is 5.
			index = ReadStyleEntry(reader, index);
		}
		reader.ReadEndElement();
	}

	private int ReadStyleEntry(XmlTextReader reader, int previousIndex)
	{
		int rowIndex = previousIndex + 1;
		int styleIndex = -1;
		double height = -1.0;
		bool useStyle = false;
		bool isHidden = false;
		bool collapsed = false;
		bool heightSet = false;
		short outlineLevel = -1;
		bool customFlag = false;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					// The attribute is one-based, so it is converted to the zero-based index used
					// below.
					rowIndex = ValueFormatter.anhs(reader.Value) - 1;
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					styleIndex = ValueFormatter.anhs(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					useStyle = ValueFormatter.anjv(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					height = ValueFormatter.anhr(reader.Value);
					heightSet = true;
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					isHidden = ValueFormatter.anjv(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					collapsed = ValueFormatter.anjv(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					outlineLevel = ValueFormatter.anhu(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					customFlag = ValueFormatter.anjv(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		CellInfo4 row = context.lnm().agpo().wch(rowIndex, false, false);
		// A style is applied only when both an index and the enabling flag were given, and a null
		// slot in workbook.aypm is an error.
		if (styleIndex != -1 && useStyle)
		{
			object style = workbook.aypm[styleIndex];
			if (style == null)
			{
				throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + rowIndex);
			}
			row.akcx((int)style);
			row.akcl(true);
		}
		row.akcp(customFlag);
		if (outlineLevel != -1)
		{
			row.akcn((byte)outlineLevel);
		}
		if (heightSet)
		{
			// Heights are capped at 409.5; a NaN height fails both comparisons and is neither
			// capped nor stored.
			if (height > 409.5)
			{
				height = 409.5;
			}
			if (isHidden)
			{
				// A hidden row passes its height to context.lnm().agqb instead of storing it on
				// the row.
				context.lnm().agqb(rowIndex, height);
			}
			else
			{
				if (height <= 409.5)
				{
					// Stored in twentieths, so a height of 15 becomes 300.
					row.akcn((ushort)(height * 20.0));
				}
				row.akcv(true);
			}
		}
		else if (isHidden)
		{
			row.akcv(false);
		}
		else
		{
			row.akcv(true);
		}
		row.akco(collapsed);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return rowIndex;
		}
		int cellIndex = -1;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// Child elements are matched by local name only, with no namespace check.
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				// cellIndex starts at -1 for each row and is carried between calls to ReadRows.
				cellIndex = ReadRows(reader, row, rowIndex, cellIndex);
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
	/// Reads the letters of a reference as a base-26 number with no zero digit, skipping '$' and
	/// stopping at the first other character.
	/// </summary>
	private static int ColumnNameToIndex(string name)
	{
		int index = 0;
		for (int i = 0; i < name.Length; i++)
		{
			// Setting bit 0x20 lowercases ASCII letters and leaves '$' and digits as they are.
			char letter = (char)(name[i] | ' ');
			if (letter >= 'a' && letter <= 'z')
			{
				index = index * 26 + letter - 97 + 1;
				continue;
			}
			if (letter != '$')
			{
				break;
			}
		}
		// For "$AB12", the '$' is skipped, 'a' gives 1, 'b' gives 1×26+2=28, '1' stops the loop,
		// and the result is 27; a name with no letters returns 0.
		if (index > 0)
		{
			index--;
		}
		return index;
	}
}
