/*
 * Turns array-formula and cell-format XML into strings and Cell objects by walking an
 * XmlTextReader forward only. ReadArrayFormulaParts is the entry for a formula element: it returns
 * a four-slot array and hands its text children to ReadTextElement or ReadRichText, which each
 * rebuild a delimited string from indexed child elements. ReadCellFormat builds one Cell from a
 * format element and adds it to the owning RangeCell. Every reader loop stops at the parent's end
 * tag, skips anything that is not a known child element, and finishes with ReadEndElement, so the
 * reader ends just past the element it was given.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;

internal partial class SheetXmlParser
{
	/// <summary>
	/// The result holds the reference in slot 0 and the rebuilt text in slot 1. Slot 2 is set only
	/// by ReadTextElement, and slot 3 holds the part kind. On an empty element only slot 3 is set.
	/// </summary>
	private string[] ReadArrayFormulaParts(XmlTextReader reader)
	{
		string[] parts = new string[4];
		parts[3] = RT_PART_DEFAULT;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return parts;
		}
		string reference = null;
		string text = null;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RT_REFERENCE)
			{
				string value = reader.ReadElementString();
				// A bare comma list such as "A1,B2", with no leading '(' or '{' and no sheet '!',
				// gets wrapped in the open and close markers. Values that are already grouped or
				// qualified are kept as they are.
				if (value[0] != '(' && value.IndexOf('!') == -1 && value.IndexOf(',') != -1 && value[0] != '{')
				{
					value = RT_REFERENCE_OPEN + value + RT_REFERENCE_CLOSE;
				}
				reference = value;
				if (reference.IndexOf(RT_REFERENCE_PREFIX) != -1)
				{
					// When the prefix occurs, the first four characters are dropped, whatever
					// position the match was found at.
					reference = reference.Substring(4);
				}
			}
			else if (reader.LocalName == RT_TEXT || reader.LocalName == RT_TEXT_LIST)
			{
				text = ReadTextElement(reader, parts);
			}
			else if (reader.LocalName == RT_RICHTEXT)
			{
				text = ReadRichText(reader);
				// Marks the text as rich text. A later plain text child still leaves slot 3 set to
				// this value.
				parts[3] = RT_PART_RICHTEXT;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		parts[0] = reference;
		parts[1] = text;
		return parts;
	}

	/// <summary>
	/// Collects one string per column, appending each row's cell value to its column, then joins
	/// the columns with the column separator between the start and end markers.
	/// </summary>
	private string ReadRichText(XmlTextReader reader)
	{
		StringBuilder builder = new StringBuilder(50);
		builder.Append(RT_RICHTEXT_START);
		reader.Read();
		int columnCount = 0;
		ArrayList columns = new ArrayList();
		// This is incremented for every row element, empty ones included, so an empty row still
		// counts when deciding whether a separator is owed.
		int rowIndex = -1;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RT_ROW)
			{
				rowIndex++;
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					continue;
				}
				reader.Read();
				int lastColumn = -1;
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RT_CELL)
					{
						reader.Skip();
						continue;
					}
					string value = null;
					int column = int.Parse(reader.GetAttribute(RT_ATTR_COLUMN));
					reader.Read();
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						reader.MoveToContent();
						if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RT_VALUE || reader.IsEmptyElement)
						{
							reader.Skip();
							continue;
						}
						value = reader.ReadElementString();
					}
					reader.ReadEndElement();
					// Grows the list so that index column exists. For example, with Count 2 and
					// column 4, the loop runs for indexes 1 to 3, adds three entries, and Count
					// becomes 5.
					if (column >= columns.Count)
					{
						for (int index = columns.Count - 1; index < column; index++)
						{
							columns.Add("");
						}
					}
					// Columns skipped in this row, from rows after the first, get the empty-row
					// separator so that their later values stay aligned by row. Columns missing
					// after the last cell of a row get nothing.
					if (column - lastColumn > 1)
					{
						for (int index = lastColumn + 1; index < column; index++)
						{
							if (rowIndex > 0)
							{
								columns[index] = (string)columns[index] + RT_EMPTY_ROW_SEPARATOR;
							}
						}
					}
					// From the second row on, each cell first gets a row separator before its
					// value. A cell with no value still gets the separator.
					if (rowIndex > 0)
					{
						columns[column] = (string)columns[column] + RT_ROW_SEPARATOR;
					}
					if (value != null)
					{
						columns[column] = (string)columns[column] + value;
					}
					lastColumn = column;
				}
				reader.ReadEndElement();
			}
			else if (reader.LocalName == RT_COLUMNS)
			{
				// Pre-fills the declared number of empty columns, so trailing columns that have no
				// cells still appear in the joined output.
				columnCount = int.Parse(reader.GetAttribute(RT_ATTR_COUNT));
				for (int index = 0; index < columnCount; index++)
				{
					columns.Add("");
				}
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		for (int index = 0; index < columns.Count; index++)
		{
			if (index != 0)
			{
				// Trailing newlines are trimmed from each column before joining.
				builder.Append(RT_COLUMN_SEPARATOR + TrimTrailingChar((string)columns[index], '\n'));
			}
			else
			{
				builder.Append(TrimTrailingChar((string)columns[index], '\n'));
			}
		}
		builder.Append(RT_RICHTEXT_END);
		return builder.ToString();
	}

	private void ReadCellFormat(XmlTextReader reader, RangeCell rangeCell)
	{
		// The Cell is added to rangeCell only after its whole element has been read. If reading
		// throws, the Cell is never added.
		Cell cell = new Cell(rangeCell);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RT_FORMAT_TEXT)
			{
				cell.SetProperty(reader.ReadElementString());
			}
			else if (reader.LocalName == RT_FORMAT_SECOND_ITEMS && !reader.IsEmptyElement)
			{
				ReadNestedElements(reader, cell.GetSecondItems());
			}
			else if (reader.LocalName == RT_FORMAT_DOUBLE)
			{
				string value = ReadStringValue(reader);
				// ReadStringValue can return null, and then the property is left untouched instead
				// of being set from an absent value.
				if (value != null)
				{
					cell.SetProperty(ValueFormatter.ParseDouble(value));
				}
			}
			else if (reader.LocalName == RT_FORMAT_BOOL)
			{
				string value = ReadStringValue(reader);
				if (value != null)
				{
					cell.SetProperty(ValueFormatter.ParseBool(value));
				}
			}
			else if (reader.LocalName == RT_FORMAT_OPTION)
			{
				string value = ReadStringValue(reader);
				if (value != null)
				{
					cell.SetOption(ValueFormatter.ParseBool(value));
				}
			}
			else if (reader.LocalName == RT_FORMAT_INT)
			{
				string value = ReadStringValue(reader);
				if (value != null)
				{
					cell.SetProperty(ValueFormatter.ParseInt(value));
				}
			}
			else if (reader.LocalName == RT_FORMAT_FIRST)
			{
				string value = ReadStringValue(reader);
				if (value != null)
				{
					cell.SetFirstValue(ValueFormatter.ParseInt(value));
				}
			}
			else if (reader.LocalName == RT_FORMAT_SECOND)
			{
				string value = ReadStringValue(reader);
				if (value != null)
				{
					cell.SetSecondValue(ValueFormatter.ParseInt(value));
				}
			}
			else if (reader.LocalName == RT_FORMAT_OPTION_TEXT)
			{
				string value = ReadStringValue(reader);
				if (value != null)
				{
					// Any text other than the off token turns the option on.
					cell.SetOption(value != RT_FORMAT_OPTION_OFF);
				}
			}
			else if (reader.LocalName == RT_FORMAT_FLAG_TEXT)
			{
				string value = ReadStringValue(reader);
				if (value != null)
				{
					cell.SetProperty(value != RT_FORMAT_FLAG_OFF);
				}
			}
			else if (reader.LocalName == RT_FORMAT_FIRST_ITEMS)
			{
				ReadElements(reader, cell.GetFirstItems());
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		rangeCell.MergedRanges().Add(cell);
	}

	private string TrimTrailingChar(string strValue, char chr)
	{
		// Removes every trailing copy of chr, not just one. For example, "ab\n\n" gives "ab", and
		// "" comes back unchanged.
		while (strValue.Length > 0 && strValue[strValue.Length - 1] == chr)
		{
			strValue = strValue.Substring(0, strValue.Length - 1);
		}
		return strValue;
	}

	/// <summary>
	/// Rebuilds a list of items by their index attribute, joined with the item separator. An
	/// item-name child is stored in parts[2] as a side effect.
	/// </summary>
	private string ReadTextElement(XmlTextReader reader, string[] parts)
	{
		StringBuilder builder = new StringBuilder(50);
		builder.Append(RT_TEXT_START);
		reader.Read();
		int itemCount = 0;
		ArrayList values = new ArrayList();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RT_ITEM)
			{
				string value = null;
				int itemIndex = int.Parse(reader.GetAttribute(RT_ATTR_INDEX));
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RT_ITEM_VALUE || reader.IsEmptyElement)
					{
						reader.Skip();
						continue;
					}
					value = reader.ReadElementString();
				}
				reader.ReadEndElement();
				// The list is grown the same way as the columns in ReadRichText, so
				// values[itemIndex] exists before it is assigned.
				if (itemIndex >= values.Count)
				{
					for (int index = values.Count - 1; index < itemIndex; index++)
					{
						values.Add("");
					}
				}
				// If the item had no value child, null is stored here. Append writes nothing for
				// it, so the slot shows up as an empty entry between separators.
				values[itemIndex] = value;
			}
			else if (reader.LocalName == RT_ITEM_NAME)
			{
				parts[2] = reader.ReadElementString();
			}
			else if (reader.LocalName == RT_ITEMS)
			{
				itemCount = int.Parse(reader.GetAttribute(RT_ATTR_ITEM_COUNT));
				for (int index = 0; index < itemCount; index++)
				{
					values.Add("");
				}
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		for (int index = 0; index < values.Count; index++)
		{
			if (index != 0)
			{
				builder.Append(RT_ITEM_SEPARATOR + (string)values[index]);
			}
			else
			{
				builder.Append((string)values[index]);
			}
		}
		builder.Append(RT_TEXT_END);
		// When the rebuilt string equals the empty-text form, the designated empty result is
		// returned in its place.
		if (builder.ToString().Equals(RT_TEXT_EMPTY))
		{
			return RT_TEXT_EMPTY_RESULT;
		}
		return builder.ToString();
	}
}
