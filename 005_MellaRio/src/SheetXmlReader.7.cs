/*
 * Reads pieces of spreadsheet XML from an XmlTextReader. Each method consumes one element,
 * including its children, and leaves the reader after it. ReadCellXf appends a Band to a
 * CellFormat2 and fills it from attributes, which it resolves through a name table built once in
 * LookupTables.CellXfAttributes, and from matching child elements. ReadSheetEntries walks a
 * CellEntry3's child elements: it applies border edges to the entry or passes a child to
 * ReadStyleElement, which appends a CellReference2 and fills it from attributes. ReadSheetGroup
 * passes each matching child element to ReadSheet.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
	#region ReadingHelpers
	#region ReadCellXf
	private void ReadCellXf(XmlTextReader reader, CellFormat2 format)
	{
		int language = 1;

		// The band is added to the format before any attribute is read, so the format gains a band
		// with option 1 even when every attribute is skipped.
		Band band = new Band();
		format.Bands.Add(band);
		band.SetOption((ushort)1);

		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Attributes in any namespace are ignored; only unprefixed attributes are matched.
				if (reader.NamespaceURI != "")
					continue;

				string localName = reader.LocalName;
				if (localName == null)
					continue;

				// The table is built on the first call and reused by every later call; it maps 14
				// names to the case numbers 0 to 13 below.
				if (LookupTables.CellXfAttributes == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
					dictionary.Add(RecordTableEnumerator.b("", language), 0);
					dictionary.Add(RecordTableEnumerator.b("", language), 1);
					dictionary.Add(RecordTableEnumerator.b("", language), 2);
					dictionary.Add(RecordTableEnumerator.b("", language), 3);
					dictionary.Add(RecordTableEnumerator.b("", language), 4);
					dictionary.Add(RecordTableEnumerator.b("", language), 5);
					dictionary.Add(RecordTableEnumerator.b("", language), 6);
					dictionary.Add(RecordTableEnumerator.b("", language), 7);
					dictionary.Add(RecordTableEnumerator.b("", language), 8);
					dictionary.Add(RecordTableEnumerator.b("", language), 9);
					dictionary.Add(RecordTableEnumerator.b("", language), 10);
					dictionary.Add(RecordTableEnumerator.b("", language), 11);
					dictionary.Add(RecordTableEnumerator.b("", language), 12);
					dictionary.Add(RecordTableEnumerator.b("", language), 13);
					LookupTables.CellXfAttributes = dictionary;
				}

				int attributeIndex;
				// Names missing from the table are skipped and leave the band unchanged.
				if (!LookupTables.CellXfAttributes.TryGetValue(localName, out attributeIndex))
					continue;

				switch (attributeIndex)
				{
				case 0:
					band.SetEntryIndex((ushort)CodeTranslator.ParseInt(reader.Value));
					// An index of 65534 selects option 8 without any entry lookup. Any other index
					// is looked up in sheetBuilder.Entries(), and the entry's kind selects option
					// 1, 2 or 4. Other kinds keep the option set when the band was created.
					if (band.GetEntryIndex() == 65534)
					{
						band.SetOption((byte)8);
					}
					else
					{
						CellEntry3 entry = sheetBuilder.Entries().GetEntry(band.GetEntryIndex());
						if (entry.Kind == ContentKind2.Primary)
							band.SetOption((byte)1);
						else if (entry.Kind == ContentKind2.Secondary)
							band.SetOption((byte)2);
						else if (entry.Kind == ContentKind2.Tertiary)
							band.SetOption((byte)4);
					}
					break;
				case 1:
					// Each flag case only ever sets its flag to true when the value matches; a
					// non-matching value leaves the flag as it was.
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.FlagD = true;
					break;
				case 2:
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.FlagC = true;
					break;
				case 3:
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.FlagH = true;
					break;
				case 4:
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.FlagA = true;
					break;
				case 5:
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.FlagE = true;
					break;
				case 6:
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.FlagF = true;
					break;
				case 7:
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.FlagG = true;
					break;
				case 8:
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.FlagJ = true;
					break;
				case 9:
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.FlagI = true;
					break;
				case 10:
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.FlagB = true;
					break;
				case 11:
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.FlagL = true;
					break;
				case 12:
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.FlagK = true;
					break;
				case 13:
					if (reader.Value == RecordTableEnumerator.b("", language))
						band.SetOption(false);
					break;
				}
			}
			// Returning to the element is needed so that the IsEmptyElement and Read calls below
			// act on the element, not on its last attribute.
			reader.MoveToElement();
		}

		// If GetCount reports zero after the attributes are applied, option 1 is set again.
		if (band.GetCount() == 0)
		{
			band.SetOption((ushort)1);
		}

		// An empty element has no children, so Skip moves past it and Ranges stays null.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		reader.Read();
		// Every branch in the loop advances the reader, so each pass consumes one node or subtree
		// until this element's end tag is reached.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// A reference comparison can only match if mainNamespaceUri is the string atomized in
			// this reader's NameTable.
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespaceUri))
			{
				reader.Skip();
				continue;
			}

			if (reader.LocalName == RecordTableEnumerator.b("", language))
			{
				string attribute = reader.GetAttribute(RecordTableEnumerator.b("", language));
				// The list is created only when a matching child appears, so formats without such
				// children keep Ranges null.
				if (band.Ranges == null)
				{
					band.Ranges = new ArrayList();
				}
				band.Ranges.Add(CodeTranslator.ParseBool(attribute));
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the closing tag and leaves the reader on the next sibling.
		reader.ReadEndElement();
	}
	#endregion

	#region ReadSheetEntries
	/// <summary>
	/// A matching child that has the checked attribute is applied as border edges unless the value
	/// equals the excluded name, and is then skipped. A matching child without that attribute is
	/// handed to ReadStyleElement.
	/// </summary>
	private void ReadSheetEntries(XmlTextReader reader, CellEntry3 entry)
	{
		int language = 19;

		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespaceUri))
			{
				reader.Skip();
				continue;
			}

			if (reader.LocalName == RecordTableEnumerator.b("", language))
			{
				if (reader.GetAttribute(RecordTableEnumerator.b("", language)) != null)
				{
					if (reader.GetAttribute(RecordTableEnumerator.b("", language)) != RecordTableEnumerator.b("", language))
					{
						entry.SetBorderEdges(CodeTranslator.ParseBorderEdges(reader.GetAttribute(RecordTableEnumerator.b("", language))), true);
					}
					reader.Skip();
				}
				else
				{
					// ReadStyleElement calls Skip itself, so the loop continues with the next
					// sibling.
					ReadStyleElement(reader, entry);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
	#endregion

	#region ReadStyleElement
	private void ReadStyleElement(XmlTextReader reader, CellEntry3 entry)
	{
		int language = 9;

		// The reference is constructed with the entry's reference collection and then added to
		// that same collection.
		CellReference2 reference = new CellReference2(entry.GetReferences());
		entry.GetReferences().Add(reference);

		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
					continue;

				// In this else-if chain only the first branch whose name matches runs for a given
				// attribute. SetOptionC is written by two branches, so the last such attribute
				// processed decides its value.
				if (reader.LocalName == RecordTableEnumerator.b("", language))
				{
					reference.SetOptionC(CodeTranslator.ParseBool(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", language))
				{
					reference.Text = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", language))
				{
					reference.SetOptionC(reader.Value == RecordTableEnumerator.b("", language));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", language))
				{
					reference.SetOptionA(reader.Value != RecordTableEnumerator.b("", language));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", language))
				{
					reference.SetOptionH(reader.Value == RecordTableEnumerator.b("", language));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", language))
				{
					reference.SetOptionF(reader.Value == RecordTableEnumerator.b("", language));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", language))
				{
					if (reader.Value != RecordTableEnumerator.b("", language))
					{
						// The border edges go to the entry rather than to the new reference.
						entry.SetBorderEdges(CodeTranslator.ParseBorderEdges(reader.Value), true);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", language))
				{
					reference.IsDirty = CodeTranslator.ParseOnOff(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", language))
				{
					reference.IsReadOnly = CodeTranslator.ParseOnOff(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", language))
				{
					reference.IsHidden = CodeTranslator.ParseOnOff(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		// Skip consumes the whole element, so any child elements are not read.
		reader.Skip();
	}
	#endregion

	#region ReadRelationship
	private void ReadRelationship(XmlTextReader reader)
	{
		int language = 4;

		FieldRecord2 record = new FieldRecord2();
		// Both attributes may be null if they are absent; the name always comes from DefaultValue.
		record.caption = reader.GetAttribute(RecordTableEnumerator.b("", language));
		record.description = reader.GetAttribute(RecordTableEnumerator.b("", language));
		record.name = DefaultValue;
		reader.Skip();
	}
	#endregion

	#region ReadSheetGroup
	private void ReadSheetGroup(XmlTextReader reader)
	{
		int language = 14;

		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		reader.Read();
		// Unlike the loops above, this loop does not check the namespace. It relies on ReadSheet
		// leaving the reader past the element, or it would not advance.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == RecordTableEnumerator.b("", language) && reader.NodeType == XmlNodeType.Element)
			{
				ReadSheet(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
	#endregion
	#endregion
}
