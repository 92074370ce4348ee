/*
 * Builds SheetItem objects from worksheet XML: ReadSheet, ReadRows and ReadCellItems each create
 * an item, register it with the owner from context2, then walk the child elements of the current
 * element and choose a branch by each child's local name to set flags, numbers, formats or brush
 * styles. Once the end tag is consumed, the item's final kind is chosen from the collected values
 * and the variant argument, its joined text goes into TextByNode, and context2's index is updated
 * from the item's index. ReadItemChildren and ReadOptionalItem read nested sub-elements into part
 * and LegendStyle formats, and both handle empty elements themselves.
 */
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
	private void ReadSheet(XmlTextReader reader, bool variant)
	{
		// The item is registered with the owner before any child is parsed; the kind set here is
		// provisional and is always replaced after the loop.
		SheetItem item = new SheetItem(context2.GetItemOwner());
		context2.GetItemOwner().AddItem(item);
		item.SetKind(TokenKind3.Standard);

		// Stays false unless a flag element supplies a value that differs from the compared
		// string; a later flag element overrides an earlier one.
		bool marked = false;
		// Collects text from repeated text elements, for example pieces "a" then "b" give "a", a
		// separator, then "b".
		StringBuilder value = new StringBuilder(20);

		reader.Read();
		// Non-element nodes and unrecognised elements are passed over with Skip, so every pass
		// moves the reader forward until the parent's end tag is reached.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			if (reader.LocalName == RecordTableEnumerator.b("", 8))
			{
				string flag = ReadValueAttribute(reader);
				// A null result leaves the current flag unchanged.
				if (flag != null)
				{
					marked = flag != RecordTableEnumerator.b("", 8);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8))
			{
				ReadItem(reader, item);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8))
			{
				string text = ReadValueAttribute(reader);
				if (text != null)
				{
					// The separator goes only between pieces, never before the first one.
					if (value.Length > 0)
					{
						value.Append(RecordTableEnumerator.b("", 8));
					}
					value.Append(text);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8) && !reader.IsEmptyElement)
			{
				BrushStyle style = new BrushStyle(context2, context2);
				ReadSheetDetails(reader, style, null);
				context2.GetCellRecords().Add(item, style);
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the parent's end tag so the caller resumes after this element.
		reader.ReadEndElement();

		// variant selects the Standard family over Basic and marked selects its Marked form, for
		// example marked with variant true gives StandardMarked.
		if (marked)
		{
			item.SetKind(variant ? TokenKind3.StandardMarked : TokenKind3.BasicMarked);
		}
		else
		{
			item.SetKind(variant ? TokenKind3.Standard : TokenKind3.Basic);
		}

		TextByNode.Add(item, value.ToString());
		context2.UpdateIndex(item.GetIndex());
	}

	private void ReadRows(XmlTextReader reader, bool variant)
	{
		SheetItem item = new SheetItem(context2.GetItemOwner());
		context2.GetItemOwner().AddItem(item);
		item.SetKind(TokenKind3.Row);
		if (variant)
		{
			item.SetKind(TokenKind3.RowAlternate);
		}

		// Holds a default direction, which a direction element replaces; unlike the other
		// attribute reads, the result is assigned without a null check.
		string direction = RecordTableEnumerator.b("", 7);
		StringBuilder value = new StringBuilder(20);

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				direction = ReadValueAttribute(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string enabled = ReadValueAttribute(reader);
				if (enabled != null)
				{
					item.SetEnabled(enabled != RecordTableEnumerator.b("", 7));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				ReadItem(reader, item);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				// The flag is set before reading, so it is true even when ReadOptionalItem finds
				// no matching format element and returns false.
				item.SetHasPrimaryFormat(true);
				ReadOptionalItem(reader, item.GetPrimaryFormat());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				item.SetHasSecondaryFormat(true);
				ReadOptionalItem(reader, item.GetSecondaryFormat());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				item.SetHasChildren(true);
				ReadItemChildren(reader, item);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string text = ReadValueAttribute(reader);
				if (text != null)
				{
					if (value.Length > 0)
					{
						value.Append(RecordTableEnumerator.b("", 7));
					}
					value.Append(text);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement)
			{
				BrushStyle style = new BrushStyle(context2, context2);
				ReadSheetDetails(reader, style, null);
				context2.GetCellRecords().Add(item, style);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string number = ReadValueAttribute(reader);
				if (number != null)
				{
					// The parsed number goes to context2, not to the item.
					context2.SetCurrentValue(ValueConverter2.ParseNumber(number));
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();

		// Scans every cell record, including those of other items, for one tied to this item that
		// has a source and a Solid pattern; noSolidRecord stays true if none matches.
		bool noSolidRecord = true;
		CellRecordCollection records = context2.GetCellRecords();
		for (int i = 0; i < records.Count; i++)
		{
			CellRecord4 record = records.GetItem(i);
			if (record.GetItem() == item && record.GetSource() != null && record.GetPatternType() == PatternType.Solid)
			{
				noSolidRecord = false;
				break;
			}
		}

		// When variant is set, the kind is RowAlternate whatever the scan found; otherwise ToKind
		// derives it from the scan result and the direction.
		if (variant)
		{
			item.SetKind(TokenKind3.RowAlternate);
		}
		else
		{
			item.SetKind(ValueConverter2.ToKind(noSolidRecord, direction));
		}

		TextByNode.Add(item, value.ToString());
		context2.UpdateIndex(item.GetIndex());
	}

	private void ReadItemChildren(XmlTextReader reader, SheetItem item)
	{
		// An empty element has no end tag, so Skip consumes it whole; calling Read and
		// ReadEndElement on it would leave the reader on the wrong node.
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

			if (reader.LocalName == RecordTableEnumerator.b("", 2))
			{
				string number = ReadValueAttribute(reader);
				if (number != null)
				{
					item.SetPrimaryValue(ValueConverter2.ParseNumber(number));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 2))
			{
				// The two branches fill the formats of the item's first and second parts
				// respectively.
				ReadOptionalItem(reader, item.GetFirstPart().GetFormat());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 2))
			{
				ReadOptionalItem(reader, item.GetSecondPart().GetFormat());
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Returns true if at least one non-empty matching element was read into style; several such
	/// elements all read into the same style.
	/// </summary>
	private bool ReadOptionalItem(XmlTextReader reader, LegendStyle style)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return false;
		}

		bool found = false;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element
				&& reader.LocalName == RecordTableEnumerator.b("", 8)
				&& !reader.IsEmptyElement)
			{
				ReadShapeFormat(reader, style);
				found = true;
			}
			else
			{
				// Non-element nodes, non-matching elements and empty matching elements are all
				// skipped here.
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return found;
	}

	private void ReadCellItems(XmlTextReader reader, bool variant)
	{
		SheetItem item = new SheetItem(context2.GetItemOwner());
		context2.GetItemOwner().AddItem(item);
		item.SetKind(TokenKind3.Cell);

		// These defaults survive only if the matching elements are absent; first and second are
		// replaced by whatever ReadValueAttribute returns, while content is replaced only by a
		// non-null value.
		string first = RecordTableEnumerator.b("", 7);
		string second = RecordTableEnumerator.b("", 7);
		string content = RecordTableEnumerator.b("", 7);
		StringBuilder value = new StringBuilder(20);

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				first = ReadValueAttribute(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				second = ReadValueAttribute(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string enabled = ReadValueAttribute(reader);
				if (enabled != null)
				{
					item.SetEnabled(enabled != RecordTableEnumerator.b("", 7));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				ReadItem(reader, item);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string secondaryValue = ReadValueAttribute(reader);
				if (secondaryValue != null)
				{
					item.SetSecondaryValue(ValueConverter2.ParseNumber(secondaryValue));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string primaryValue = ReadValueAttribute(reader);
				if (primaryValue != null)
				{
					item.SetPrimaryValue(ValueConverter2.ParseNumber(primaryValue));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string number = ReadValueAttribute(reader);
				if (number != null)
				{
					context2.SetCurrentValue(ValueConverter2.ParseNumber(number));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string text = ReadValueAttribute(reader);
				if (text != null)
				{
					if (value.Length > 0)
					{
						value.Append(RecordTableEnumerator.b("", 7));
					}
					value.Append(text);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string contentValue = ReadValueAttribute(reader);
				if (contentValue != null)
				{
					content = contentValue;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement)
			{
				BrushStyle style = new BrushStyle(context2, context2);
				ReadSheetDetails(reader, style, null);
				context2.GetCellRecords().Add(item, style);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				// The tertiary flag is set after reading and regardless of ReadOptionalItem's
				// result.
				ReadOptionalItem(reader, item.GetTertiaryFormat());
				item.SetHasTertiaryFormat(true);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();

		// The descriptor is built once all children are read, so it reflects the last value seen
		// for each field.
		item.SetDescriptor(ValueConverter2.CreateDescriptor(first, second, variant, content));
		// For variant items a wrapper is created only if none exists, then the parsed content is
		// stored in it.
		if (variant && content != null)
		{
			if (item.GetWrapper() == null)
			{
				item.SetWrapper(new ItemWrapper(item));
			}
			item.GetWrapper().SetContent(ValueConverter2.ParseContent(content));
		}

		TextByNode.Add(item, value.ToString());
		context2.UpdateIndex(item.GetIndex());
	}
}
