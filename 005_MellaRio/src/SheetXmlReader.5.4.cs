/*
 * Reads an element's children into the cell data of a ChartSeriesNode, using an XmlTextReader.
 * Each method steps past the start tag, then acts on each child element by LocalName and skips
 * text, comments and unmatched children, so the reader always advances and ends past the parent's
 * end tag. ReadSheetBuilder picks one of two SheetBuilder targets and gives it values converted by
 * ValueConverter2. For formula children it calls ReadFormulaEntries, which hands off to
 * ReadFormula or ReadCellValues and returns a four-slot string array.
 */
using System;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
	// Methods
	private void ReadColor(XmlTextReader reader, ChartSeriesNode cellData)
	{
		// An empty element has no end tag, so it is skipped whole; otherwise the loop and
		// ReadEndElement below would consume the parent's end tag.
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
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				ColorSpec color = ChildParser.ᜀ(reader, new DateTimeOptions());
				// The parsed color is kept only when color.ᜁ() is false and the data type equals
				// CellDataType2.ᜂ; in every other case it is dropped.
				if (!color.ᜁ() && cellData.uuh().ᜐ().ᜂ() == CellDataType2.ᜂ)
				{
					cellData.uuh().ᜐ().ᜀ().utc = color;
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadCellMargins(XmlTextReader reader, ChartSeriesNode cellData)
	{
		// The margin object is created before the empty-element check, so even an empty element
		// leaves a non-null CellMarginInfo on the attribute set.
		AttributeSet attributes = cellData.uuh().ᜐ().ᜁ();
		if (attributes.ᜀ() == null)
		{
			attributes.ᜀ(new CellMarginInfo());
		}
		CellMarginInfo margins = attributes.ᜀ();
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
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				string first = ReadAttributeValue(reader);
				if (first != null)
				{
					margins.ᜀ(ValueConverter2.sbw(first));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				string second = ReadAttributeValue(reader);
				if (second != null)
				{
					margins.ᜀ(ValueConverter2.ᝍ(second));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				string third = ReadAttributeValue(reader);
				// This flag is derived by comparing the text with a fixed string: any other text
				// sets it true.
				margins.ᜀ(third != RecordTableEnumerator.b("", 9));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				string fourth = ReadAttributeValue(reader);
				margins.ᜁ(fourth != RecordTableEnumerator.b("", 9));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				string fifth = ReadAttributeValue(reader);
				margins.ᜂ(fifth != RecordTableEnumerator.b("", 9));
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadSheetBuilder(XmlTextReader reader, ChartSeriesNode cellData)
	{
		SheetBuilder builder;
		// The starting target depends on whether uva() is null, but a later child below can switch
		// it.
		if (cellData.uva() != null)
		{
			builder = cellData.ᜄ();
		}
		else
		{
			builder = cellData.uuz();
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				// Switching the target affects only the children read after this one; values
				// already written stay on the earlier builder.
				string kind = ReadAttributeValue(reader);
				if (kind != RecordTableEnumerator.b("", 11))
				{
					builder = cellData.ᜄ();
				}
				else
				{
					builder = cellData.uuz();
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				string secondValue = ReadAttributeValue(reader);
				if (secondValue != null)
				{
					builder.ᜁ(ValueConverter2.ᝁ(secondValue));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				string firstValue = ReadAttributeValue(reader);
				if (firstValue != null)
				{
					builder.ᜀ(ValueConverter2.ᝀ(firstValue));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement)
			{
				string[] entries = ReadFormulaEntries(reader);
				// entries[0] is tried first, and entries[1] is used only if that call throws. A
				// failure on entries[1] is swallowed, so a bad formula is ignored rather than
				// stopping the read. A null entries[0] does not trigger the fallback.
				try
				{
					if (entries[0] != null)
					{
						builder.ᜁ(entries[0]);
					}
				}
				catch
				{
					try
					{
						if (entries[1] != null)
						{
							builder.ᜁ(entries[1]);
						}
					}
					catch (Exception)
					{
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement)
			{
				string[] entries = ReadFormulaEntries(reader);
				try
				{
					if (entries[0] != null)
					{
						builder.ᜂ(entries[0]);
					}
				}
				catch
				{
					try
					{
						if (entries[1] != null)
						{
							builder.ᜂ(entries[1]);
						}
					}
					catch (Exception)
					{
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				string number = ReadAttributeValue(reader);
				if (number != null)
				{
					builder.ᜀ(ValueConverter2.ᝍ(number));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				string flag = ReadAttributeValue(reader);
				if (flag != null)
				{
					builder.ᜀ(flag != RecordTableEnumerator.b("", 11));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 11) && !reader.IsEmptyElement)
			{
				// Nested content is read into the object that builder.ᜁ() returns, not into the
				// builder itself.
				ReadElement(reader, builder.ᜁ());
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private string[] ReadFormulaEntries(XmlTextReader reader)
	{
		// Slot 3 starts as a fixed marker. A formula child replaces the whole array, dropping
		// earlier slots. A value child writes slot 0 of the current array.
		string[] result = new string[4];
		result[3] = RecordTableEnumerator.b("", 1);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Empty children carry no content here, so they are skipped along with non-element
			// nodes.
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 1)
				|| reader.LocalName == RecordTableEnumerator.b("", 1)
				|| reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				result = ReadFormula(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 1)
				|| reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				result[0] = ReadCellValues(reader, result);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return result;
	}

	private string[] ReadFormula(XmlTextReader reader)
	{
		string[] result = new string[4];
		result[3] = RecordTableEnumerator.b("", 5);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return result;
		}
		string formula = null;
		string value = null;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 5))
			{
				string text = reader.ReadElementString();
				// Text is wrapped only if it starts with neither '(' nor '{', has no '!', and
				// contains a comma. For example, "A1,B2" is wrapped, while "Sheet1!A1,B2" and
				// "(A1,B2)" are kept as they are.
				if (text[0] != '(' && text.IndexOf('!') == -1 && text.IndexOf(',') != -1 && text[0] != '{')
				{
					text = RecordTableEnumerator.b("", 5) + text + RecordTableEnumerator.b("", 5);
				}
				formula = text;
				// When the text contains a fixed marker string, its first four characters are
				// removed.
				if (formula.IndexOf(RecordTableEnumerator.b("", 5)) != -1)
				{
					formula = formula.Substring(4);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 5)
				|| reader.LocalName == RecordTableEnumerator.b("", 5))
			{
				value = ReadCellValues(reader, result);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 5))
			{
				value = ReadTextTable(reader);
				// A text table also overwrites slot 3 with its own marker, so callers can tell
				// this kind of value apart.
				result[3] = RecordTableEnumerator.b("", 5);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// Slot 0 holds the formula and slot 1 the value, and each stays null if its child was
		// absent; slot 2 is not written here.
		result[0] = formula;
		result[1] = value;
		return result;
	}
}
