/*
 * Reads four kinds of sheet items (text block, rich text, header text and simple text) from an XML
 * stream into the shared context2. Each reader method creates a SheetItem, adds it to context2's
 * item list and sets a starting kind. It then walks the child nodes of the current element,
 * compares each child's local name against strings from RecordTableEnumerator.b, and uses the
 * match to set properties on the item, join text values, or read a nested style that is added to
 * context2's records. After the closing tag it may reclassify the item from those records, stores
 * the joined text in TextByNode, and registers the item's name.
 */
using System.Text;
using System.Xml.XPath;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
	/// <summary>
	/// Expects the reader on the block's start element; Read steps to its first child, and the loop
	/// runs until it meets the block's end tag.
	/// </summary>
	private void ReadTextBlock(XmlTextReader reader)
	{
		SheetItem item = new SheetItem(context2.GetItems());
		context2.GetItems().Add(item);
		item.SetKind(TokenKind3.TextBlock);
		StringBuilder textBuilder = new StringBuilder(20);

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent skips whitespace, comments and processing instructions, so the name
			// checks below only see real content nodes.
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 2))
				{
					string codeValue = ReadValueAttribute(reader);
					if (codeValue != null)
					{
						item.SetCode(ValueConverter2.ParseCode(codeValue));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2))
				{
					string enabledValue = ReadValueAttribute(reader);
					if (enabledValue != null)
					{
						// The enabled flag is true for any value other than the one compared here;
						// a missing value leaves the flag unchanged.
						item.SetEnabled(enabledValue != RecordTableEnumerator.b("", 2));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2))
				{
					ReadItem(reader, item);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2))
				{
					string expandedValue = ReadValueAttribute(reader);
					// Unlike the neighbouring branches, there is no null check here, so a missing
					// value goes into the comparison as null and still calls SetExpanded.
					item.SetExpanded(expandedValue != RecordTableEnumerator.b("", 2));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2))
				{
					string placementValue = ReadValueAttribute(reader);
					// Only the one matching value changes placement to Alternate; any other value,
					// or a missing one, leaves the placement as it was.
					if (placementValue == RecordTableEnumerator.b("", 2))
					{
						item.SetPlacement(ItemPlacement.Alternate);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2))
				{
					string textValue = ReadValueAttribute(reader);
					if (textValue != null)
					{
						// The separator goes only between values, so the values "a" then "b" give
						// "a", the separator, then "b", with nothing before the first.
						if (textBuilder.Length > 0)
						{
							textBuilder.Append(RecordTableEnumerator.b("", 2));
						}
						textBuilder.Append(textValue);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 2))
				{
					// An empty style element has no children to read, so it is skipped and no
					// record is added for the item.
					if (reader.IsEmptyElement)
					{
						reader.Skip();
					}
					else
					{
						BrushStyle style = new BrushStyle(context2, context2);
						ReadSheetDetails(reader, style, null);
						// The style is stored in the shared record list under this item; the free
						// or bound check after the loop looks for these records.
						context2.GetRecords().Add(item, style);
					}
				}
				else
				{
					// Skip moves past the whole subtree of an element with an unhandled name, so
					// its descendants are never seen by this loop.
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();

		// The kind set at the start is in effect while the children are read and is replaced here.
		// The item is free unless some record in the context is owned by this exact item, compared
		// by reference, and is not marked removed.
		bool isFree = true;
		CellRecordList records = context2.GetRecords();
		for (int index = 0; index < records.Count; index++)
		{
			CellRecord4 record = records.GetAt(index);
			if (ReferenceEquals(record.GetOwner(), item) && !record.IsRemoved())
			{
				isFree = false;
				break;
			}
		}

		if (isFree)
		{
			item.SetKind(TokenKind3.FreeTextBlock);
		}
		else
		{
			item.SetKind(TokenKind3.TextBlock);
		}

		// The joined text is stored per item, and is empty when no text value was read.
		TextByNode.Add(item, textBuilder.ToString());
		// The name is registered only after all children are read, so it is the name the item has
		// once reading is done.
		context2.RegisterName(item.GetName());
	}

	private void ReadRichText(XmlTextReader reader)
	{
		SheetItem item = new SheetItem(context2.GetItems());
		context2.GetItems().Add(item);
		item.SetKind(TokenKind3.RichText);
		StringBuilder textBuilder = new StringBuilder(20);

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 3))
				{
					string enabledValue = ReadValueAttribute(reader);
					if (enabledValue != null)
					{
						item.SetEnabled(enabledValue != RecordTableEnumerator.b("", 3));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 3))
				{
					ReadItem(reader, item);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 3))
				{
					string placementValue = ReadValueAttribute(reader);
					if (placementValue != null)
					{
						// Here the placement comes from the parsed code value, not from a fixed
						// choice as in ReadTextBlock.
						item.SetPlacement(ValueConverter2.ParseCode(placementValue));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 3))
				{
					string secondaryValue = ReadValueAttribute(reader);
					if (secondaryValue != null)
					{
						item.SetSecondaryCode(ValueConverter2.ParseCode(secondaryValue));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 3))
				{
					string textValue = ReadValueAttribute(reader);
					if (textValue != null)
					{
						if (textBuilder.Length > 0)
						{
							textBuilder.Append(RecordTableEnumerator.b("", 3));
						}
						textBuilder.Append(textValue);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 3))
				{
					if (reader.IsEmptyElement)
					{
						reader.Skip();
					}
					else
					{
						BrushStyle style = new BrushStyle(context2, context2);
						ReadSheetDetails(reader, style, null);
						context2.GetRecords().Add(item, style);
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

		// This scan looks at every record in the context list, not only this item's. The item
		// becomes RichTextFilled if any record has a count above zero, and RichTextEmpty
		// otherwise.
		bool hasFilledRecord = false;
		CellRecordList records = context2.GetRecords();
		for (int index = 0; index < records.Count; index++)
		{
			CellRecord4 record = records.GetAt(index);
			if (record.GetCount() > 0)
			{
				hasFilledRecord = true;
				break;
			}
		}

		if (!hasFilledRecord)
		{
			item.SetKind(TokenKind3.RichTextEmpty);
		}
		else
		{
			item.SetKind(TokenKind3.RichTextFilled);
		}

		context2.RegisterName(item.GetName());
	}

	private void ReadHeaderText(XmlTextReader reader)
	{
		SheetItem item = new SheetItem(context2.GetItems());
		context2.GetItems().Add(item);
		item.SetKind(TokenKind3.HeaderText);
		// The header code starts from a default string so the item still gets a parsed code when
		// no code element appears.
		string headerCode = RecordTableEnumerator.b("", 14);
		StringBuilder textBuilder = new StringBuilder(20);

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 14))
				{
					// A later code element overwrites an earlier one, and the last value read is
					// the one applied after the loop.
					headerCode = ReadValueAttribute(reader);
					if (headerCode != null)
					{
						item.SetCode(ValueConverter2.ParseHeaderCode(headerCode));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 14))
				{
					string enabledValue = ReadValueAttribute(reader);
					if (enabledValue != null)
					{
						item.SetEnabled(enabledValue != RecordTableEnumerator.b("", 14));
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 14))
				{
					ReadItem(reader, item);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 14))
				{
					string textValue = ReadValueAttribute(reader);
					if (textValue != null)
					{
						if (textBuilder.Length > 0)
						{
							textBuilder.Append(RecordTableEnumerator.b("", 14));
						}
						textBuilder.Append(textValue);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 14))
				{
					if (reader.IsEmptyElement)
					{
						reader.Skip();
					}
					else
					{
						BrushStyle style = new BrushStyle(context2, context2);
						ReadSheetDetails(reader, style, null);
						context2.GetRecords().Add(item, style);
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

		// The code is parsed again from the final headerCode, which is either the default or the
		// last value read inside the block.
		item.SetCode(ValueConverter2.ParseHeaderCode(headerCode));
		TextByNode.Add(item, textBuilder.ToString());
		context2.RegisterName(item.GetName());
	}

	private void ReadSimpleText(XmlTextReader reader)
	{
		SheetItem item = new SheetItem(context2.GetItems());
		context2.GetItems().Add(item);
		item.SetKind(TokenKind3.SimpleText);
		StringBuilder textBuilder = new StringBuilder(20);

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					ReadItem(reader, item);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					// The flag is set before the optional part is read, so the item already
					// reports that it has the part while ReadOptionalItem fills it.
					item.SetHasOptionalPart(true);
					ReadOptionalItem(reader, item.GetOptionalPart());
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					// The children flag is likewise set before ReadItemChildren runs.
					item.SetHasChildren(true);
					ReadItemChildren(reader, item);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					string textValue = ReadValueAttribute(reader);
					if (textValue != null)
					{
						if (textBuilder.Length > 0)
						{
							textBuilder.Append(RecordTableEnumerator.b("", 1));
						}
						textBuilder.Append(textValue);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 1))
				{
					if (reader.IsEmptyElement)
					{
						reader.Skip();
					}
					else
					{
						BrushStyle style = new BrushStyle(context2, context2);
						ReadSheetDetails(reader, style, null);
						context2.GetRecords().Add(item, style);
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

		// Simple text keeps the kind set at the start; no reclassification from records follows.
		TextByNode.Add(item, textBuilder.ToString());
		context2.RegisterName(item.GetName());
	}
}
