/*
 * Reads record elements from an XML stream into workbook items. Each method creates a
 * NamedStyleItem for workbook.rhe() and registers it with mdz before reading any child. It then
 * walks the child elements, choosing a branch by LocalName and skipping anything it does not
 * recognise, and consumes the closing tag. Only after that does it hand context.ajtb() to
 * workbook.rgx. The text and string readers also store each item's joined child text in
 * entryTexts, and the list reader collects the CellEntry objects that ReadWorksheet returns.
 */
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	private void ReadRecord(XmlTextReader reader)
	{
		// Every name and value compared in this method comes from RecordTableEnumerator.b with
		// this key, so changing it changes all of them together.
		int key = 17;
		NamedStyleItem context = new NamedStyleItem(workbook.rhe());
		workbook.rhe().mdz(context);
		// Kind 46 stays in place when no kind child appears, or when its value matches neither
		// comparison below.
		context.ajtc((RecordKind2)46);
		reader.Read();
		// The reader starts on the record's first child and stops at the record's own end element;
		// Skip moves past an unrecognised element and its children, so unknown markup does not
		// stall the loop.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string kind = ReadStringValue(reader);
					// A null value leaves the current kind unchanged.
					if (kind != null)
					{
						if (kind == RecordTableEnumerator.b("", key))
						{
							context.ajtc((RecordKind2)46);
						}
						else if (kind == RecordTableEnumerator.b("", key))
						{
							context.ajtc((RecordKind2)49);
						}
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string value = ReadStringValue(reader);
					if (value != null)
					{
						context.ajtx(ValueFormatter.amgg(value));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string value = ReadStringValue(reader);
					if (value != null)
					{
						context.ajsv(ValueFormatter.amgv(value));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string value = ReadStringValue(reader);
					if (value != null)
					{
						context.ajsv(ValueFormatter.amgf(value));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string value = ReadStringValue(reader);
					if (value != null)
					{
						context.ajtf(ValueFormatter.amgg(value));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					ReadNestedElements(reader, context.ajul());
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string value = ReadStringValue(reader);
					if (value != null)
					{
						// The flag is true for any value other than the compared string.
						context.ajtm(value != RecordTableEnumerator.b("", key));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					ReadWorksheet(reader, context);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string value = ReadStringValue(reader);
					if (value != null)
					{
						context.ajsv(ValueFormatter.amgg(value));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
				{
					CellStyle2 style = new CellStyle2(workbook, workbook);
					ReadNodesWithOptions(reader, style, null);
					// The parsed style is attached to this record's item through workbook.rhf().
					workbook.rhf().ajrb(context, style);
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
		// Consumes the record's closing tag so the caller resumes after this record.
		reader.ReadEndElement();
		// The item is committed only after every child has been read.
		workbook.rgx(context.ajtb());
	}

	private void ReadTextRecord(XmlTextReader reader, bool isExtended)
	{
		int key = 2;
		NamedStyleItem context = new NamedStyleItem(workbook.rhe());
		workbook.rhe().mdz(context);
		context.ajtc((RecordKind2)0);
		string kindName = RecordTableEnumerator.b("", key);
		StringBuilder text = new StringBuilder(20);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					// Assigned without a null check, so a null result replaces the default name.
					kindName = ReadStringValue(reader);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string value = ReadStringValue(reader);
					if (value != null)
					{
						context.ajtm(value != RecordTableEnumerator.b("", key));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					ReadWorksheet(reader, context);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					// The flag is set before the nested elements are read into context.ajum().
					context.ajtj(true);
					ReadNestedElements(reader, context.ajum());
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string value = ReadStringValue(reader);
					if (value != null)
					{
						// The separator goes only between pieces: two values "a" and "b" give "a",
						// then the separator, then "b", with nothing before "a".
						if (text.Length > 0)
						{
							text.Append(RecordTableEnumerator.b("", key));
						}
						text.Append(value);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
				{
					CellStyle2 style = new CellStyle2(workbook, workbook);
					ReadNodesWithOptions(reader, style, null);
					workbook.rhf().ajrb(context, style);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string value = ReadStringValue(reader);
					if (value != null)
					{
						// This value is applied to the workbook itself, not to the record's item.
						workbook.ric(ValueFormatter.amgg(value));
					}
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
		context.ajtc(ValueFormatter.amep(kindName, isExtended));
		entryTexts.Add(context, text.ToString());
		workbook.rgx(context.ajtb());
	}

	private void ReadListRecord(XmlTextReader reader, bool isExtended)
	{
		int key = 11;
		NamedStyleItem context = new NamedStyleItem(workbook.rhe());
		workbook.rhe().mdz(context);
		context.ajtc((RecordKind2)44);
		reader.Read();
		ArrayList entries = new ArrayList();
		// Tracks the last known position, so entries that carry -1 inherit it.
		int lastIndex = 0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string value = ReadStringValue(reader);
					if (value != null)
					{
						context.ajtm(value != RecordTableEnumerator.b("", key));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					CellEntry entry = ReadWorksheet(reader, context);
					if (entry.atcs == -1)
					{
						// Positions -1, 3, -1 become 0, 3, 3; a leading -1 takes the initial 0.
						entry.atcs = lastIndex;
					}
					lastIndex = entry.atcs;
					entries.Add(entry);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string value = ReadStringValue(reader);
					if (value != null)
					{
						context.ajsv(ValueFormatter.amgg(value));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
				{
					CellStyle2 style = new CellStyle2(workbook, workbook);
					ReadNodesWithOptions(reader, style, null);
					workbook.rhf().ajrb(context, style);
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
		// The scan covers every entry in workbook.rhf(), not only those this record added.
		bool hasFilledEntry = false;
		EntryList list = workbook.rhf();
		for (int index = 0; index < list.Count; index++)
		{
			if (list.ajrb(index).atfw() > 0)
			{
				hasFilledEntry = true;
				break;
			}
		}
		if (!hasFilledEntry)
		{
			// With no entry whose atfw() is above zero the kind is 44 or 45; otherwise it is 47 or
			// 48. In both cases isExtended picks the higher number.
			context.ajsv(isExtended ? (RecordKind2)45 : (RecordKind2)44);
		}
		else
		{
			context.ajsv(isExtended ? (RecordKind2)48 : (RecordKind2)47);
		}
		workbook.rgx(context.ajtb());
		// Finds the entry with the smallest position; the strict comparison keeps the earliest one
		// on ties. If there are no entries nothing is changed.
		CellEntry lowest = null;
		foreach (CellEntry entry in entries)
		{
			if (lowest == null || entry.atcs < lowest.atcs)
			{
				lowest = entry;
			}
		}
		if (lowest != null)
		{
			lowest.atdx(lowest.atga());
		}
	}

	private void ReadStringRecord(XmlTextReader reader)
	{
		int key = 9;
		NamedStyleItem context = new NamedStyleItem(workbook.rhe());
		workbook.rhe().mdz(context);
		context.ajtc((RecordKind2)63);
		// Used as the kind name when no kind child is present.
		string kindName = RecordTableEnumerator.b("", key);
		StringBuilder text = new StringBuilder(20);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					kindName = ReadStringValue(reader);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					ReadWorksheet(reader, context);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					string value = ReadStringValue(reader);
					if (value != null)
					{
						if (text.Length > 0)
						{
							text.Append(RecordTableEnumerator.b("", key));
						}
						text.Append(value);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
				{
					CellStyle2 style = new CellStyle2(workbook, workbook);
					ReadNodesWithOptions(reader, style, null);
					workbook.rhf().ajrb(context, style);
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
		// Unlike the text reader, the kind here depends only on kindName.
		context.ajtc(ValueFormatter.amgy(kindName));
		entryTexts.Add(context, text.ToString());
		workbook.rgx(context.ajtb());
	}
}
