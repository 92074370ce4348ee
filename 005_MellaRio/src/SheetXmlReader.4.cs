/*
 * Reads a streaming XML element into a new CellEntry3 appended to the sheet builder's entry list,
 * mapping its unqualified attributes to setters through a lazily built name-to-index table, then
 * passing recognised child elements to further readers. Each reader handles attributes, calls Skip
 * and returns on an empty element, otherwise reads past the start tag and loops until the matching
 * end element, and finishes with ReadEndElement so the reader sits just past the element. ReadRows
 * and ReadCellFormat accept child elements only from mainNamespaceUri, while ReadCell matches on
 * local name alone. ReadRows hands matching children to ReadSheetProperties, which writes labels
 * and flags onto the shared sheetBuilder.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
	/// <summary>
	/// Static and shared by all instances; built on first use inside ReadCell, and each value
	/// selects a case in ReadCell's switch.
	/// </summary>
	private static Dictionary<string, int> cellAttributeIndices;

	/// <summary>
	/// Capacity 25 gives one slot for each switch case from 0 to 24; the order of the Add calls
	/// fixes which attribute reaches which case, so reordering them changes which setter gets each
	/// attribute.
	/// </summary>
	private static Dictionary<string, int> CreateCellAttributeIndices()
	{
		Dictionary<string, int> indices = new Dictionary<string, int>(25);
		indices.Add(RecordTableEnumerator.GetString("", 13), 0);
		indices.Add(RecordTableEnumerator.GetString("", 13), 1);
		indices.Add(RecordTableEnumerator.GetString("", 13), 2);
		indices.Add(RecordTableEnumerator.GetString("", 13), 3);
		indices.Add(RecordTableEnumerator.GetString("", 13), 4);
		indices.Add(RecordTableEnumerator.GetString("", 13), 5);
		indices.Add(RecordTableEnumerator.GetString("", 13), 6);
		indices.Add(RecordTableEnumerator.GetString("", 13), 7);
		indices.Add(RecordTableEnumerator.GetString("", 13), 8);
		indices.Add(RecordTableEnumerator.GetString("", 13), 9);
		indices.Add(RecordTableEnumerator.GetString("", 13), 10);
		indices.Add(RecordTableEnumerator.GetString("", 13), 11);
		indices.Add(RecordTableEnumerator.GetString("", 13), 12);
		indices.Add(RecordTableEnumerator.GetString("", 13), 13);
		indices.Add(RecordTableEnumerator.GetString("", 13), 14);
		indices.Add(RecordTableEnumerator.GetString("", 13), 15);
		indices.Add(RecordTableEnumerator.GetString("", 13), 16);
		indices.Add(RecordTableEnumerator.GetString("", 13), 17);
		indices.Add(RecordTableEnumerator.GetString("", 13), 18);
		indices.Add(RecordTableEnumerator.GetString("", 13), 19);
		indices.Add(RecordTableEnumerator.GetString("", 13), 20);
		indices.Add(RecordTableEnumerator.GetString("", 13), 21);
		indices.Add(RecordTableEnumerator.GetString("", 13), 22);
		indices.Add(RecordTableEnumerator.GetString("", 13), 23);
		indices.Add(RecordTableEnumerator.GetString("", 13), 24);
		return indices;
	}

	private void ReadCell(System.Xml.XmlTextReader reader)
	{
		// The index is taken from the count before Add, so the first entry read gets 0, the second
		// 1, and so on.
		CellEntry3 entry = new CellEntry3(sheetBuilder.Entries());
		entry.SetIndex(sheetBuilder.Entries().GetCount());
		entry.Owner = sheetBuilder;
		// These defaults are set before attributes are read so that attributes on the element
		// override them; absent attributes leave these four flags true.
		entry.SetShowDropDowns(true);
		entry.SetCompact(true);
		entry.SetOutline(true);
		entry.SetSubtotalTop(true);
		sheetBuilder.Entries().Add(entry);
		// Records whether the show-all attribute appeared, so the default below is applied only
		// when it did not.
		bool showAllRead = false;

		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Attributes with a namespace, such as xmlns declarations, are ignored; only those
				// with an empty namespace URI are matched.
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == null)
				{
					continue;
				}
				if (cellAttributeIndices == null)
				{
					cellAttributeIndices = CreateCellAttributeIndices();
				}
				int index;
				// Unknown attribute names are skipped, not rejected.
				if (!cellAttributeIndices.TryGetValue(name, out index))
				{
					continue;
				}
				switch (index)
				{
				case 0:
					// A value matching none of the three compared strings leaves Axis unchanged.
					if (reader.Value == RecordTableEnumerator.GetString("", 13))
					{
						entry.Axis = ContentKind2.Row;
					}
					else if (reader.Value == RecordTableEnumerator.GetString("", 13))
					{
						entry.Axis = ContentKind2.Column;
					}
					else if (reader.Value == RecordTableEnumerator.GetString("", 13))
					{
						entry.Axis = ContentKind2.Page;
					}
					break;
				case 1:
					// Hidden is only ever set to true here; any other value leaves it as it was.
					if (reader.Value == RecordTableEnumerator.GetString("", 13))
					{
						entry.Hidden = true;
					}
					break;
				case 2:
					// Cases like this set the flag from a single string comparison, so any other
					// value turns the flag off, overriding the true default set above.
					entry.SetShowDropDowns(reader.Value == RecordTableEnumerator.GetString("", 13));
					break;
				case 3:
					entry.SetCompact(reader.Value == RecordTableEnumerator.GetString("", 13));
					break;
				case 4:
					entry.SetOutline(reader.Value == RecordTableEnumerator.GetString("", 13));
					break;
				case 5:
					// Attributes arrive in document order, so IsDataField is read as it stands
					// now, before a later data-field attribute can change it.
					if (reader.Value == RecordTableEnumerator.GetString("", 13)
						&& (!entry.IsDataField() || entry.Axis != ContentKind2.Data))
					{
						entry.SetSubtotal(BorderEdges2.Default, true);
					}
					break;
				case 6:
					entry.SetSubtotalTop(reader.Value == RecordTableEnumerator.GetString("", 13));
					break;
				case 7:
					entry.SetInsertBlankRow(reader.Value == RecordTableEnumerator.GetString("", 13));
					break;
				case 8:
					entry.SetInsertPageBreak(reader.Value == RecordTableEnumerator.GetString("", 13));
					break;
				case 9:
					// The parsed double is cast to byte, so a fraction is dropped: 2.7 becomes 2.
					entry.SetOutlineLevel((byte)CodeTranslator.ParseDouble(reader.Value));
					break;
				case 10:
					showAllRead = true;
					entry.SetShowAllSpecified(true);
					entry.SetShowAll(reader.Value == RecordTableEnumerator.GetString("", 13));
					break;
				case 11:
					entry.SetItemPageCount(CodeTranslator.ParseDouble(reader.Value));
					break;
				case 12:
					entry.AllowDragToRow = CodeTranslator.ParseBool(reader.Value);
					break;
				case 13:
					// The format string is looked up with the id just parsed, so FormatId must be
					// assigned first.
					entry.NumberFormat.FormatId = CodeTranslator.ParseUInt(reader.Value);
					entry.NumberFormat.FormatString = context.Parent.GetNumberFormats().GetFormatString((int)entry.NumberFormat.FormatId);
					break;
				case 14:
					entry.SetDragToData(CodeTranslator.ParseBool(reader.Value));
					break;
				case 15:
					entry.SetDragOff(CodeTranslator.ParseBool(reader.Value));
					break;
				case 16:
					entry.SetName(reader.Value);
					break;
				case 17:
					entry.SetMultipleItemSelection(CodeTranslator.ParseBool(reader.Value));
					break;
				case 18:
					entry.SetDataField(CodeTranslator.ParseBool(reader.Value));
					break;
				case 19:
					entry.SetServerField(CodeTranslator.ParseBool(reader.Value));
					break;
				case 20:
					entry.SetAutoShow(CodeTranslator.ParseBool(reader.Value));
					break;
				case 21:
					entry.SetHideNewItems(CodeTranslator.ParseBool(reader.Value));
					break;
				case 22:
					entry.SetIncludeNewItems(CodeTranslator.ParseBool(reader.Value));
					break;
				case 23:
					entry.AllowDragToColumn = CodeTranslator.ParseBool(reader.Value);
					break;
				case 24:
					entry.AllowDragToPage = CodeTranslator.ParseBool(reader.Value);
					break;
				}
			}
			// Returns from the last attribute to the element node, which IsEmptyElement and Read
			// below rely on.
			reader.MoveToElement();
		}

		if (!showAllRead)
		{
			entry.SetShowAllSpecified(true);
			entry.SetShowAll(true);
		}

		// An empty element has no children and no end tag, so Skip moves past it and
		// ReadEndElement must not be called.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		// Each branch consumes one whole child, through a nested reader or Skip, so the loop
		// advances until the cell's own end tag.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace, comments and processing instructions so the
			// checks below see an element or an end tag.
			reader.MoveToContent();
			if (reader.LocalName == RecordTableEnumerator.GetString("", 13) && reader.NodeType == XmlNodeType.Element)
			{
				// Child readers receive the same entry and fill it further.
				ReadSheetEntries(reader, entry);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", 13) && reader.NodeType == XmlNodeType.Element)
			{
				ReadSheetContent(reader, entry);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetString("", 13) && reader.NodeType == XmlNodeType.Element)
			{
				ReadCellFormat(reader, entry);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadRows(System.Xml.XmlTextReader reader)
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
			// The namespace test compares references, so it matches only when NamespaceURI is the
			// same string object held in mainNamespaceUri; anything else, including text, is
			// skipped.
			if (reader.NodeType != XmlNodeType.Element
				|| !object.ReferenceEquals(reader.NamespaceURI, mainNamespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.GetString("", 11) && reader.NodeType == XmlNodeType.Element)
			{
				ReadSheetProperties(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadSheetProperties(System.Xml.XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				// Only one attribute name is looked for; when it appears, its value goes to
				// Label2.
				if (reader.LocalName == RecordTableEnumerator.GetString("", 4))
				{
					sheetBuilder.Label2 = reader.Value;
				}
			}
			reader.MoveToElement();
		}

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
			if (reader.LocalName == RecordTableEnumerator.GetString("", 4) && reader.NodeType == XmlNodeType.Element)
			{
				// Each matching child can set AllowFilter and snapped to true but never back to
				// false, whereas Label and Caption are overwritten by every matching child, with
				// null when the attribute is missing.
				string value = reader.GetAttribute(RecordTableEnumerator.GetString("", 4));
				if (value != null && value.Equals(RecordTableEnumerator.GetString("", 4)))
				{
					sheetBuilder.AllowFilter = true;
				}
				value = reader.GetAttribute(RecordTableEnumerator.GetString("", 4));
				if (value != null && value.Equals(RecordTableEnumerator.GetString("", 4)))
				{
					sheetBuilder.SetSnapped(true);
				}
				sheetBuilder.Label = reader.GetAttribute(RecordTableEnumerator.GetString("", 4));
				sheetBuilder.Caption = reader.GetAttribute(RecordTableEnumerator.GetString("", 4));
				// Only the attributes are used, so Skip consumes the child together with its
				// contents.
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadCellFormat(System.Xml.XmlTextReader reader, CellEntry3 entry)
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
			if (reader.NodeType != XmlNodeType.Element
				|| !object.ReferenceEquals(reader.NamespaceURI, mainNamespaceUri))
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.GetString("", 12) && reader.NodeType == XmlNodeType.Element)
			{
				// ReadSheetRoot receives the entry handed down from ReadCell.
				ReadSheetRoot(reader, entry);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
}
