/*
 * Parses cell-related XML with a forward-only XmlTextReader, where every method follows the same
 * pattern: step past the start tag, loop until the matching EndElement while skipping non-element
 * nodes and unrecognized children, then consume the end tag. ReadFormulaParts returns a four-slot
 * array holding the formula text, the value text, a slot that ReadInlineText fills from a child
 * element, and a marker slot. ReadInlineText and ReadRichText gather indexed entries into an
 * ArrayList, pad gaps with empty strings, and join the entries between fixed prefix and suffix
 * markers. ReadStyleRecord turns child elements into calls on a PositionedShape and then attaches
 * it to the CellEntry.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Expects the reader on the container's start tag and leaves it after the end tag. For an
	/// empty element, only slot 3 is set and slots 0 to 2 stay null.
	/// </summary>
	private string[] ReadFormulaParts(XmlTextReader reader)
	{
		string formula = null;
		string value = null;
		string text;
		string[] parts = new string[4];
		parts[3] = "3";
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return parts;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Only child elements that have content reach the name checks below.
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "3")
			{
				text = reader.ReadElementString();
				// The text is wrapped in the marker only if it does not start with '(' or '{', has
				// no '!', and has a comma. For example, "A1,B1" is wrapped, while "(A1,B1)" and
				// "S!A1,B1" are kept as they are.
				if (text[0] != '(' && text.IndexOf('!') == -1 && text.IndexOf(',') != -1 && text[0] != '{')
				{
					text = "3" + text + "3";
				}
				formula = text;
				if (formula.IndexOf("3") != -1)
				{
					formula = formula.Substring(4);
				}
			}
			else if (reader.LocalName == "3" || reader.LocalName == "3")
			{
				// Besides returning the joined text, ReadInlineText may write slot 2 of the same
				// array.
				value = this.ReadInlineText(reader, parts);
			}
			else if (reader.LocalName == "3")
			{
				value = this.ReadRichText(reader);
				parts[3] = "3";
			}
			else
			{
				reader.Skip();
			}
		}
		// Consuming the end tag here lets the caller continue at the next sibling.
		reader.ReadEndElement();
		parts[0] = formula;
		parts[1] = value;
		return parts;
	}

	/// <summary>
	/// Each row element advances rowIndex, and each cell adds its text to the column named by its
	/// index attribute, so a column gathers text from every row.
	/// </summary>
	private string ReadRichText(XmlTextReader reader)
	{
		StringBuilder builder = new StringBuilder(50);
		builder.Append("3");
		reader.Read();
		ArrayList columns = new ArrayList();
		int rowIndex = -1;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "3")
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
					if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "3")
					{
						reader.Skip();
						continue;
					}
					string text = null;
					// int.Parse throws if the attribute is missing or not numeric.
					int column = int.Parse(reader.GetAttribute("3"));
					reader.Read();
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						reader.MoveToContent();
						if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "3" || reader.IsEmptyElement)
						{
							reader.Skip();
							continue;
						}
						text = reader.ReadElementString();
					}
					reader.ReadEndElement();
					// Pads the list so the cell's column exists. For example, with Count 2 and
					// column 4, the loop runs for i = 1, 2, 3, adding three entries so Count
					// becomes 5.
					for (int i = columns.Count - 1; i < column; i++)
					{
						columns.Add("");
					}
					// Columns this row skips between the previous cell and this one still get a
					// separator on later rows, which keeps every column's row count aligned.
					for (int i = lastColumn + 1; i < column; i++)
					{
						if (rowIndex > 0)
						{
							columns[i] = (string)columns[i] + "3";
						}
					}
					// The first row adds no leading separator.
					if (rowIndex > 0)
					{
						columns[column] = (string)columns[column] + "3";
					}
					if (text != null)
					{
						columns[column] = (string)columns[column] + text;
					}
					lastColumn = column;
				}
				reader.ReadEndElement();
			}
			else if (reader.LocalName == "3")
			{
				// Appends empty columns at the end, so cells from later rows can address them.
				int count = int.Parse(reader.GetAttribute("3"));
				for (int i = 0; i < count; i++)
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
		for (int i = 0; i < columns.Count; i++)
		{
			if (i != 0)
			{
				builder.Append("3" + this.TrimTrailingChar((string)columns[i], '\n'));
			}
			else
			{
				builder.Append(this.TrimTrailingChar((string)columns[i], '\n'));
			}
		}
		builder.Append("3");
		return builder.ToString();
	}

	/// <summary>
	/// Removes every trailing repeat. For example, "ab\n\n" becomes "ab", and a string made only of
	/// that character becomes "".
	/// </summary>
	private string TrimTrailingChar(string value, char trailing)
	{
		while (value.Length > 0 && value[value.Length - 1] == trailing)
		{
			value = value.Substring(0, value.Length - 1);
		}
		return value;
	}

	private string ReadInlineText(XmlTextReader reader, string[] parts)
	{
		StringBuilder builder = new StringBuilder(50);
		builder.Append("3");
		reader.Read();
		ArrayList values = new ArrayList();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "3")
			{
				string text = null;
				int index = int.Parse(reader.GetAttribute("3"));
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					reader.MoveToContent();
					if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "3" || reader.IsEmptyElement)
					{
						reader.Skip();
						continue;
					}
					text = reader.ReadElementString();
				}
				reader.ReadEndElement();
				// Uses the same padding rule as ReadRichText. If the cell had no usable text
				// child, the entry stays null.
				for (int i = values.Count - 1; i < index; i++)
				{
					values.Add("");
				}
				// A later cell with the same index overwrites the earlier one.
				values[index] = text;
			}
			else if (reader.LocalName == "3")
			{
				parts[2] = reader.ReadElementString();
			}
			else if (reader.LocalName == "3")
			{
				int count = int.Parse(reader.GetAttribute("3"));
				for (int i = 0; i < count; i++)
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
		for (int i = 0; i < values.Count; i++)
		{
			if (i != 0)
			{
				builder.Append("3" + (string)values[i]);
			}
			else
			{
				builder.Append((string)values[i]);
			}
		}
		builder.Append("3");
		// If the assembled text equals the fixed literal, an empty string is returned instead.
		if (builder.ToString().Equals("3"))
		{
			return "";
		}
		return builder.ToString();
	}

	/// <summary>
	/// Reads the children of the reader's current element into a new PositionedShape. Each
	/// recognized child's text, after conversion by ValueFormatter, goes to one of the shape's
	/// setters.
	/// </summary>
	private void ReadStyleRecord(XmlTextReader reader, CellEntry entry)
	{
		string text;
		PositionedShape shape = new PositionedShape(entry);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "3")
			{
				shape.atas(reader.ReadElementString());
			}
			else if (reader.LocalName == "3" && !reader.IsEmptyElement)
			{
				this.ReadShapeContent(reader, shape.atar());
			}
			else if (reader.LocalName == "3")
			{
				text = this.ReadStringValue(reader);
				// When ReadStringValue yields null, the shape is left unchanged.
				if (text != null)
				{
					shape.atas(ValueFormatter.amgq(text));
				}
			}
			else if (reader.LocalName == "3")
			{
				text = this.ReadStringValue(reader);
				if (text != null)
				{
					shape.atax(ValueFormatter.amgg(text));
				}
			}
			else if (reader.LocalName == "3")
			{
				text = this.ReadStringValue(reader);
				if (text != null)
				{
					shape.atar(ValueFormatter.amgg(text));
				}
			}
			else if (reader.LocalName == "3")
			{
				text = this.ReadStringValue(reader);
				if (text != null)
				{
					shape.atar(ValueFormatter.amgf(text));
				}
			}
			else if (reader.LocalName == "3")
			{
				text = this.ReadStringValue(reader);
				if (text != null)
				{
					shape.atas(ValueFormatter.amgf(text));
				}
			}
			else if (reader.LocalName == "3")
			{
				text = this.ReadStringValue(reader);
				if (text != null)
				{
					shape.atau(ValueFormatter.amgf(text));
				}
			}
			else if (reader.LocalName == "3")
			{
				text = this.ReadStringValue(reader);
				if (text != null)
				{
					// Any text other than the literal gives true.
					shape.atar(text != "3");
				}
			}
			else if (reader.LocalName == "3")
			{
				text = this.ReadStringValue(reader);
				if (text != null)
				{
					shape.atas(text != "3");
				}
			}
			else if (reader.LocalName == "3")
			{
				// Only the side effect on the shape's array is kept; the returned text is
				// discarded.
				this.ReadInlineText(reader, shape.atbf());
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// The shape is attached only after its whole element has been consumed.
		entry.atec().hcj(shape);
	}
}
