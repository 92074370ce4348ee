/*
 * Reads the child elements of a shape or cell-format node with a forward-only XmlTextReader and
 * stores what each recognised child holds in a BorderRecord2, and in ReadCellFormat also in an
 * optional RangeCell. Both methods expect the reader on the parent's start tag. They step inside
 * and test each child's local name in an if/else chain where the first match wins, then consume
 * the parent's end tag. Every branch must consume its whole element, through Skip or a helper such
 * as ReadStringValue or ReadBody, or the loop would see the same node again.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Xml;

internal partial class SheetXmlParser
{
	private void ReadShapes(XmlTextReader reader, BorderRecord2 shape)
	{
		reader.Read();
		// These two flags record which of the first two element kinds appeared; they are only used
		// after the loop.
		bool hasFill = false;
		bool hasStroke = false;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 17))
			{
				hasFill = true;
				string text = reader.GetAttribute(RecordTableEnumerator.b("", 17));
				if (text != null)
				{
					shape.aeay(text);
				}
				text = reader.GetAttribute(RecordTableEnumerator.b("", 17));
				if (text != null)
				{
					// aebm gets true for any attribute value except the one compared string, so a
					// missing attribute leaves the setting untouched.
					shape.aebm(text != RecordTableEnumerator.b("", 17));
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 17))
			{
				hasStroke = true;
				RichTextBuilder stroke = ReadShapeFormatOrDefault(reader);
				if (shape != null)
				{
					stroke.WriteTextRuns(shape, asdo);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 17))
			{
				RichTextBuilder line = ReadLineFormat(reader);
				if (line != null && shape != null)
				{
					line.WriteTextRuns(shape, asdo);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 17) && !reader.IsEmptyElement)
			{
				// An empty element fails this test and falls through to the later branches; unless
				// a later name matches, it is skipped.
				ReadBody(reader, shape.rli());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("WorksheetOptions", 17))
			{
				// ReadOptionalFont may return null, and then nothing is applied.
				AnchorInfo anchor = ReadOptionalFont(reader);
				if (anchor != null)
				{
					anchor.ahjc(context2, shape);
					Cell element = shape.aecg() as Cell;
					// float.Parse throws FormatException if either anchor value is not numeric
					// text.
					element.augg(float.Parse(anchor.ahiy));
					element.augh(float.Parse(anchor.ahiz));
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// This consumes the parent's closing tag, so the caller resumes after it.
		reader.ReadEndElement();
		if (shape == null)
		{
			ThrowParseError(RecordTableEnumerator.b("", 17));
			return;
		}
		// For example, children holding only the second element kind lead to aeau(true), while
		// both kinds together, or only the first, leave it alone.
		if (!hasFill && hasStroke)
		{
			shape.aeau(true);
		}
	}

	private void ReadCellFormat(XmlTextReader reader, BorderRecord2 shape, RangeCell cell)
	{
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4) && cell != null)
			{
				ReadSheetNode(reader, cell);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				string text = reader.GetAttribute(RecordTableEnumerator.b("ActivePane", 4));
				if (text != null)
				{
					shape.aeay(text);
				}
				text = reader.GetAttribute(RecordTableEnumerator.b("ActivePane", 4));
				if (text != null)
				{
					shape.aebm(text != RecordTableEnumerator.b("Setup_FrozenPaneState", 4));
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4) && !reader.IsEmptyElement)
			{
				ReadBody(reader, shape.rli());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("Active_Col", 4))
			{
				RichTextBuilder a = ReadShapeFormatOrDefault(reader);
				a.WriteTextRuns(shape, asdo);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					shape.aear(ValueFormatter.ania(text));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("RangeSelection", 4))
			{
				// The value is read only to consume the element, and then discarded.
				ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					shape.aeaq(text != RecordTableEnumerator.b("", 4));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					// Each border edge is set to true unless its text equals the compared string.
					shape.aean(BorderEdge.Left, text != RecordTableEnumerator.b("", 4));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("Setup_SplitHorizontal", 4))
			{
				string text = ReadStringValue(reader);
				if (text != null && shape != null)
				{
					shape.aebr(text != RecordTableEnumerator.b("Setup_FreezeVertical", 4));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					shape.aean(BorderEdge.Top, text != RecordTableEnumerator.b("", 4));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					shape.aean(BorderEdge.Bottom, text != RecordTableEnumerator.b("", 4));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					shape.aean(BorderEdge.Right, text != RecordTableEnumerator.b("", 4));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				// With WhitespaceHandling.All, whitespace-only content is kept by
				// ReadElementString rather than dropped.
				reader.WhitespaceHandling = WhitespaceHandling.All;
				string text = reader.ReadElementString();
				if (text != null)
				{
					shape.aeas(ValueFormatter.anif(text));
				}
				// The mode is set to Significant here, not to whatever it was before this branch.
				reader.WhitespaceHandling = WhitespaceHandling.Significant;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4) && cell != null)
			{
				string text = ReadStringValue(reader);
				// Any other text, or a missing value, leaves the cell unchanged.
				if (text == RecordTableEnumerator.b("", 4))
				{
					cell.aujq(true);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				ReadChildren(reader, cell.auiq().akuj());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 4))
			{
				ParseNestedElement(reader, cell);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
}
