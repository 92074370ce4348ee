/*
 * Reads the child elements of one XML element from a forward-only XmlTextReader and applies what
 * it finds to a CellStyle2 and, in ReadNodesWithOptions, to a CellEntry. Both methods step past
 * the parent's start tag, loop over the children until the parent's end tag, and let the first
 * branch whose name test passes handle each element. Elements that no branch handles and
 * non-element nodes are skipped. ReadNodes calls itself for nested child styles, and
 * ReadNodesWithOptions hands those nested elements to ReadNodes.
 */
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	private void ReadNodes(XmlTextReader reader, CellStyle2 style)
	{
		// Every element and attribute name lookup in this method uses this key.
		int key = 8;
		// The caller leaves the reader on the parent's start tag, and this Read moves it to the
		// first child.
		reader.Read();
		// These two flags are only checked after the loop, to decide whether a default value is
		// set.
		bool hasName = false;
		bool hasLineFormat = false;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent skips whitespace, comments and processing instructions, so text is the
			// non-element content the next check sees.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				// Skip moves past the node so the loop always advances.
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				hasName = true;
				string value = reader.GetAttribute(RecordTableEnumerator.b("", key));
				if (value != null)
				{
					style.SetValue(value);
				}
				value = reader.GetAttribute(RecordTableEnumerator.b("", key));
				if (value != null)
				{
					CellStyle2 target = style;
					target.SetEnabled(value != RecordTableEnumerator.b("", key));
				}
				// Reading attributes does not move the reader, so Skip consumes this element and
				// any children it has.
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				hasLineFormat = true;
				// ReadLineFormat consumes the element itself, so no Skip is needed here.
				RichText lineFormat = ReadLineFormat(reader);
				if (style != null)
				{
					lineFormat.WriteFormatted(style, Options);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				RichText fill = ReadFill(reader);
				if (fill != null && style != null)
				{
					fill.WriteFormatted(style, Options);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
			{
				// An empty element fails this test, falls through to the later tests and is
				// skipped if none match.
				ReadNodes(reader, style.GetChildStyle());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				AnchorInfo anchor = ReadBorder(reader);
				if (anchor != null)
				{
					anchor.Apply(workbook, style);
					PositionedShape shape = style.GetShape() as PositionedShape;
					// Parsing with the invariant culture reads "1.5" the same way under any
					// current culture.
					shape.SetLeft(float.Parse(anchor.Left, CultureInfo.InvariantCulture));
					shape.SetTop(float.Parse(anchor.Top, CultureInfo.InvariantCulture));
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// This consumes the parent's end tag and leaves the reader on the node after it.
		reader.ReadEndElement();
		if (style == null)
		{
			ThrowInvalidValue(RecordTableEnumerator.b("", key));
			return;
		}
		// If a line format was read but no name element appeared, the style's value becomes true.
		if (!hasName && hasLineFormat)
		{
			style.SetValue(true);
		}
	}

	/// <summary>
	/// Every branch that reads or writes the entry checks it for null, except the one that reads
	/// node children.
	/// </summary>
	private void ReadNodesWithOptions(XmlTextReader reader, CellStyle2 style, CellEntry entry)
	{
		int key = 16;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key) && entry != null)
			{
				ReadEntry(reader, entry);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = reader.GetAttribute(RecordTableEnumerator.b("", key));
				if (value != null)
				{
					style.SetValue(value);
				}
				value = reader.GetAttribute(RecordTableEnumerator.b("", key));
				if (value != null)
				{
					style.SetEnabled(value != RecordTableEnumerator.b("", key));
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
			{
				ReadNodes(reader, style.GetChildStyle());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				RichText lineFormat = ReadLineFormat(reader);
				lineFormat.WriteFormatted(style, Options);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// A null from ReadStringValue leaves the style unchanged.
				string value = ReadStringValue(reader);
				if (value != null)
				{
					style.SetValue(ValueFormatter.ParseValue(value));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// This value is read only so that the reader moves past the element.
				ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadStringValue(reader);
				if (value != null)
				{
					// Any text other than the looked-up string turns auto size on.
					style.SetAutoSize(value != RecordTableEnumerator.b("", key));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadStringValue(reader);
				if (value != null)
				{
					style.SetFlag(SheetFlag.Locked, value != RecordTableEnumerator.b("", key));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadStringValue(reader);
				if (value != null && style != null)
				{
					style.SetVisible(value != RecordTableEnumerator.b("", key));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadStringValue(reader);
				if (value != null)
				{
					style.SetFlag(SheetFlag.Selected, value != RecordTableEnumerator.b("", key));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadStringValue(reader);
				if (value != null)
				{
					style.SetFlag(SheetFlag.Printable, value != RecordTableEnumerator.b("", key));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string value = ReadStringValue(reader);
				if (value != null)
				{
					style.SetFlag(SheetFlag.Hidden, value != RecordTableEnumerator.b("", key));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// With All, ReadElementString keeps whitespace-only text, and Significant is
				// restored afterwards.
				reader.WhitespaceHandling = WhitespaceHandling.All;
				string text = reader.ReadElementString();
				if (text != null)
				{
					style.SetFormat(ValueFormatter.DecodeText(text));
				}
				reader.WhitespaceHandling = WhitespaceHandling.Significant;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key) && entry != null)
			{
				string value = ReadStringValue(reader);
				// Only an exact match sets the flag; this branch never clears it.
				if (value == RecordTableEnumerator.b("", key))
				{
					entry.SetFlagged(true);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadNodeChildren(reader, entry.GetOwner().GetWorksheet());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				ReadRowData(reader, entry);
			}
			else
			{
				reader.Skip();
			}
		}
		// This consumes the parent's end tag, as in ReadNodes.
		reader.ReadEndElement();
	}
}
