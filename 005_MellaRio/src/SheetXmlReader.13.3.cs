/*
 * Reads spreadsheet XML with an XmlTextReader by walking the child elements of the current element
 * and sending each recognised local name to a helper that builds a value, a format, a layout or a
 * cell setting. The result is applied to a grid, a cell binder or a column's cells. Each loop
 * steps into the element, skips unrecognised nodes and ends with ReadEndElement, so the reader
 * stops just past the element it started on. ReadHeaderAttributes checks two root attributes
 * against patterns and stores them in defaultNamespace and defaultPrefix, while the other methods
 * share workbook and stringTable.
 */
using System.Text.RegularExpressions;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
	private void ReadWorksheetPart(XmlTextReader reader, SheetGrid grid)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				// Skipping non-element nodes such as text or whitespace moves the reader forward,
				// so the loop still reaches the closing tag.
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 19))
			{
				ParsedValue pair = this.ReadItemPair(reader);
				// A null pair has nothing to apply, so the element is consumed and ignored.
				if (pair != null)
				{
					pair.ApplyTo(grid, this.stringTable);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 19))
			{
				ParsedValue item = this.ReadItem(reader);
				if (item.Value != null)
				{
					// The item is resolved against the workbook before conversion, so the format
					// added to the grid is built from the resolved value.
					item.Resolve(this.workbook, false);
					grid.AddFormat(ValueConverter2.Convert(item.Value, this.stringTable));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 19) && !reader.IsEmptyElement)
			{
				PageLayoutWriter layoutWriter = this.ReadElementData(reader);
				if (layoutWriter != null)
				{
					layoutWriter.WriteGridLayout(this.workbook, grid);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 19) && !reader.IsEmptyElement)
			{
				// The same loop reads the nested element into the grid from GetNestedGrid. The
				// empty-element check stops Read() from stepping past a self-closing tag that has
				// no end tag.
				this.ReadWorksheetPart(reader, grid.GetNestedGrid());
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadCellAttributes(XmlTextReader reader, CellBinder cell)
	{
		// A self-closing element has no children and no end tag, so Skip consumes it and
		// ReadEndElement must not run.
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
			else if (reader.LocalName == RecordTableEnumerator.b("", 16))
			{
				string text = this.ReadAttributeValue(reader);
				if (text != null)
				{
					// The has-value flag is raised only when the element yields non-null text.
					cell.SetHasValue(true);
					cell.SetValue(ValueConverter2.ParseValue(text));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 16))
			{
				string text2 = this.ReadAttributeValue(reader);
				// Only two exact strings change the checked state, and any other text leaves it
				// unchanged.
				if (text2 == RecordTableEnumerator.b("", 16))
				{
					cell.SetChecked(true);
				}
				else if (text2 == RecordTableEnumerator.b("", 16))
				{
					cell.SetChecked(false);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 16))
			{
				string upperText = this.ReadAttributeValue(reader);
				cell.SetMaximum((object)ValueConverter2.ParseValue(upperText));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 16))
			{
				string lowerText = this.ReadAttributeValue(reader);
				cell.SetMinimum((object)ValueConverter2.ParseValue(lowerText));
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadStyleRecord(XmlTextReader reader, ColumnRecord column)
	{
		// The cursor stays null until an index element selects a cell. Flag or format elements
		// that come before it are ignored, so element order matters.
		CellCursor cursor = null;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 10))
			{
				string indexText = this.ReadAttributeValue(reader);
				if (indexText != null)
				{
					int index = ValueConverter2.ParseInt(indexText);
					cursor = column.GetCells().GetByIndex(index);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 10))
			{
				string flagText = this.ReadAttributeValue(reader);
				// Any flag text other than the single compared string enables the selected cell.
				if (cursor != null && flagText != RecordTableEnumerator.b("", 10))
				{
					cursor.SetEnabled(true);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 10))
			{
				ParsedValue item = this.ReadItem(reader);
				if (item.Value != null && cursor != null)
				{
					item.Resolve(this.workbook, false);
					cursor.SetFormat(ValueConverter2.Convert(item.Value, this.stringTable));
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// The check runs after ReadEndElement, so the reader has already left the element when the
		// error is thrown.
		if (cursor == null)
		{
			this.ThrowInvalidValue(RecordTableEnumerator.b("", 10));
		}
	}

	private void ReadHeaderAttributes(XmlTextReader reader)
	{
		// With Significant handling, whitespace between markup is dropped, while whitespace that
		// belongs to element content is kept as nodes.
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		// MoveToContent skips the declaration and other leading nodes, so GetAttribute reads from
		// the root element.
		reader.MoveToContent();
		string attribute = reader.GetAttribute(RecordTableEnumerator.b("", 11));
		string attribute2 = reader.GetAttribute(RecordTableEnumerator.b("", 11));
		string name = RecordTableEnumerator.b("", 11);
		string name2 = RecordTableEnumerator.b("", 11);
		if (!Regex.IsMatch(attribute, name) || !Regex.IsMatch(attribute2, name2))
		{
			throw new FormulaException(ErrorCode2.InvalidFormat, RecordTableEnumerator.b("", 11));
		}
		XmlNameTable nameTable = reader.NameTable;
		// NameTable.Add returns the table's single stored instance for each string, the same
		// object the reader uses for equal names.
		this.defaultNamespace = nameTable.Add(attribute);
		this.defaultPrefix = nameTable.Add(attribute2);
		// The root element's name is checked only after its attributes have been validated and
		// stored.
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 11))
		{
			throw new FormulaException(ErrorCode2.InvalidFormat, RecordTableEnumerator.b("", 11));
		}
	}
}
