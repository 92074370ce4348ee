/*
 * Reads the children of three kinds of worksheet XML elements into the shared parse state held in
 * context2, with isDirty, entries and workbookContext also used. Each method expects the reader to
 * be on an element's start tag. It steps inside with Read and loops until the matching end tag,
 * skipping non-element nodes. It picks a handler by comparing LocalName with results of
 * RecordTableEnumerator.b. The final ReadEndElement consumes the end tag, so callers find the
 * reader on the following node.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
	#region Internal Methods

	private void ReadSheetHeader(XmlTextReader xReader)
	{
		// Every RecordTableEnumerator.b call in this method takes this key as its second argument.
		int key = 17;
		bool keepDefault = true;
		// Read moves off the start tag into the first child, so the loop condition later stops at
		// this element's own end tag rather than at the first EndElement it reaches.
		xReader.Read();
		while (xReader.NodeType != XmlNodeType.EndElement)
		{
			xReader.MoveToContent();
			if (xReader.NodeType != XmlNodeType.Element)
			{
				// Skip steps past leftover text or CDATA nodes that MoveToContent stops on, so the
				// loop always advances.
				xReader.Skip();
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				// A null value, meaning the attribute is absent, leaves context2 untouched.
				string value = ReadValueAttribute(xReader);
				if (value != null) context2.ᜉ(ValueConverter2.ᝌ(value));
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadValueAttribute(xReader);
				if (value != null)
				{
					context2.ᜀ(ValueConverter2.ᝊ(value));
					// Cleared only when this branch gets a value; it is checked after the loop.
					keepDefault = false;
				}
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadValueAttribute(xReader);
				if (value != null)
				{
					context2.ᜆ(ValueConverter2.ᝌ(value));
					// isDirty is set only when this branch finds a non-null value.
					isDirty = true;
				}
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadValueAttribute(xReader);
				if (value != null) context2.ᜃ(ValueConverter2.ᝌ(value));
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadValueAttribute(xReader);
				// A missing attribute gives null, which differs from any string, so an absent
				// value passes true.
				context2.ᜄ(value != RecordTableEnumerator.b("", key));
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadValueAttribute(xReader);
				if (value != null) context2.ᜁ(ValueConverter2.ᝊ(value));
				// False is passed here even when the attribute is absent.
				context2.ᜄ(false);
			}
			else
			{
				// Skip discards an unmatched element with its whole subtree.
				xReader.Skip();
			}
		}
		xReader.ReadEndElement();
		// Runs only after the end tag is consumed, and only if the second branch read a value.
		if (!keepDefault) context2.ᜌ(false);
	}

	private void ReadCellRecord(XmlTextReader xReader)
	{
		int key = 9;
		// One record is obtained up front, and every child branch below fills in this same record.
		AnchorRecord record = context2.ᜭ();
		xReader.Read();
		while (xReader.NodeType != XmlNodeType.EndElement)
		{
			xReader.MoveToContent();
			if (xReader.NodeType != XmlNodeType.Element)
			{
				xReader.Skip();
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key) && !xReader.IsEmptyElement)
			{
				ChildRecord child = ReadColorDefinition(xReader);
				// A null result from ReadColorDefinition is ignored.
				if (child != null) child.ᜀ(context2, record);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadValueAttribute(xReader);
				if (value != null) record.ᜀ(ValueConverter2.rzp(value));
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key) && !xReader.IsEmptyElement)
			{
				ReadRecordStyle(xReader, record);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key) && !xReader.IsEmptyElement)
			{
				ReadShapeFormat(xReader, record.jbz());
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key) && !xReader.IsEmptyElement)
			{
				CellRecord3 cell = ReadFillStyle(xReader);
				// Only a non-null ᜆ is applied: first cell.ᜀ runs on context2, then the value
				// converted with workbookContext goes to the record.
				if (cell.ᜆ != null)
				{
					cell.ᜀ(context2, false);
					record.ᜊ(ValueConverter2.ᜀ(cell.ᜆ, workbookContext));
				}
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadValueAttribute(xReader);
				// Only an exact match gives true, so an absent attribute gives false.
				record.ᜁ(value == RecordTableEnumerator.b("", key));
			}
			else
			{
				xReader.Skip();
			}
		}
		xReader.ReadEndElement();
	}

	private void ReadSheetContent(XmlTextReader xReader)
	{
		int key = 13;
		xReader.Read();
		// The flag is reset on every call and set to true only in the branch further down that
		// reads that element.
		context2.ᜐ().ᜅ(false);
		while (xReader.NodeType != XmlNodeType.EndElement)
		{
			xReader.MoveToContent();
			// Empty elements are skipped here along with non-element nodes, so no handler below
			// receives an empty element.
			if (xReader.NodeType != XmlNodeType.Element || xReader.IsEmptyElement)
			{
				xReader.Skip();
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ChildRecord child = ReadColorDefinition(xReader);
				if (child != null) child.ᜀ(context2);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key) || xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				// The flag is true when LocalName contains the b result as a substring. It tells
				// apart the two names this branch accepts.
				ReadCellItems(xReader, xReader.LocalName.IndexOf(RecordTableEnumerator.b("", key)) != -1);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key) || xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadRows(xReader, xReader.LocalName.IndexOf(RecordTableEnumerator.b("", key)) != -1);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key) || xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ParseRangeList(xReader, xReader.LocalName.IndexOf(RecordTableEnumerator.b("", key)) != -1);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ParseSheetRecord(xReader);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key) || xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ParseContentRecord(xReader, xReader.LocalName.IndexOf(RecordTableEnumerator.b("", key)) != -1);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ParseStringRecord(xReader);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadRichText(xReader);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadHeaderText(xReader);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadTextBlock(xReader);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadSimpleText(xReader);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key) || xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadSheet(xReader, xReader.LocalName.IndexOf(RecordTableEnumerator.b("", key)) != -1);
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadSheet(xReader, RecordTableEnumerator.b("", key));
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadSheet(xReader, RecordTableEnumerator.b("", key));
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadSheet(xReader, RecordTableEnumerator.b("", key));
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				// Set before ReadSheet runs, so that read already sees the flag as true.
				context2.ᜐ().ᜅ(true);
				ReadSheet(xReader, RecordTableEnumerator.b("", key));
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key) && !xReader.IsEmptyElement)
			{
				ReadShapeFormat(xReader, context2.jet().jbz());
			}
			else if (xReader.LocalName == RecordTableEnumerator.b("", key))
			{
				// ᜁ(true) is called before the cursor is taken from context2 and the element is
				// read into it.
				context2.ᜁ(true);
				CellCursor cursor = context2.ᜟ();
				ReadElement(xReader, cursor);
			}
			else
			{
				xReader.Skip();
			}
		}
		xReader.ReadEndElement();
		// LoadEntries runs only after the end tag is consumed, and only when the child reads left
		// at least one entry.
		if (entries.Count > 0) LoadEntries();
	}

	#endregion
}
