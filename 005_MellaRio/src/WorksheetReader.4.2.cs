/*
 * Each method reads one XML element into a new AttributeName. It registers the attribute through
 * context.prb().koo and gives it a starting CellKind. It then walks the element's children until
 * the closing tag, branching on each child's local name. Some children supply text through
 * ReadAttributeText, and others go to helpers such as ReadSheetElement or ReadSectionOptions. Once
 * the closing tag is consumed, the method settles the final CellKind and, except in ReadEntry,
 * stores the joined text in attributeMap. It ends by passing attribute.aian() to context.pqk.
 */
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
	private void ReadEntry(XmlTextReader A_0)
	{
		int num = 17;
		// The attribute is registered before any child is read, so the helpers called in the loop
		// receive an attribute that is already registered.
		AttributeName attribute = new AttributeName(context.prb());
		context.prb().koo(attribute);
		attribute.aiao((CellKind)44);
		StringBuilder sb = new StringBuilder(20);
		// Read moves from the start tag to the first child. The loop then relies on every branch
		// consuming its whole child, so the next end element it meets is this element's own
		// closing tag.
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent skips whitespace, comments and processing instructions; any
			// non-element content left over, such as text, is skipped.
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string text = ReadAttributeText(A_0);
				if (text != null)
				{
					// Any text that differs from the compared string sets the flag, even empty
					// text. A missing value (null) leaves the attribute unchanged.
					attribute.aiay(text != RecordTableEnumerator.b("", num));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				this.ReadSheetElement(A_0, attribute);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string text2 = ReadAttributeText(A_0);
				if (text2 != null)
				{
					attribute.aiah(ValueConverter.ParseInteger(text2));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string text3 = ReadAttributeText(A_0);
				if (text3 != null)
				{
					attribute.aibc(ValueConverter.ParseInteger(text3));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string text4 = ReadAttributeText(A_0);
				if (text4 != null)
				{
					// The separator goes only between pieces, so the pieces a, b and c become
					// a+sep+b+sep+c.
					if (sb.Length > 0)
					{
						sb.Append(RecordTableEnumerator.b("", num));
					}
					sb.Append(text4);
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num) && !A_0.IsEmptyElement)
			{
				// A new CellFormat3 is made for each matching child that has content, so several
				// such children each add a format through ahyn. An empty one falls through to
				// Skip.
				CellFormat3 format = new CellFormat3(context, context);
				this.ReadSectionOptions(A_0, format, (RowInfo)null);
				context.prc().ahyn(attribute, format);
			}
			else
			{
				A_0.Skip();
			}
		}
		// ReadEndElement consumes the closing tag and throws XmlException if the reader is not on
		// an end element.
		A_0.ReadEndElement();
		bool found = false;
		ItemList list = context.prc();
		// The scan stops at the first row whose arll() is above zero. If any row qualifies, the
		// kind becomes 36; an empty list or no match gives 35.
		for (int i = 0; i < list.Count; i++)
		{
			RowInfo row = list.ahyn(i);
			if (row.arll() > 0)
			{
				found = true;
				break;
			}
		}
		if (found)
		{
			attribute.aiao((CellKind)36);
		}
		else
		{
			attribute.aiao((CellKind)35);
		}
		// This runs after the final kind is set, so pqk receives the value aian() returns at that
		// point.
		context.pqk(attribute.aian());
	}

	private void ReadSimpleText(XmlTextReader A_0)
	{
		int num = 14;
		AttributeName attribute = new AttributeName(context.prb());
		context.prb().koo(attribute);
		attribute.aiao((CellKind)60);
		string kind = RecordTableEnumerator.b("", num);
		StringBuilder sb = new StringBuilder(20);
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				kind = ReadAttributeText(A_0);
				if (kind != null)
				{
					attribute.aiao(ValueConverter.akny(kind));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string text = ReadAttributeText(A_0);
				if (text != null)
				{
					attribute.aiay(text != RecordTableEnumerator.b("", num));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				this.ReadSheetElement(A_0, attribute);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string text2 = ReadAttributeText(A_0);
				if (text2 != null)
				{
					if (sb.Length > 0)
					{
						sb.Append(RecordTableEnumerator.b("", num));
					}
					sb.Append(text2);
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num) && !A_0.IsEmptyElement)
			{
				CellFormat3 format = new CellFormat3(context, context);
				this.ReadSectionOptions(A_0, format, (RowInfo)null);
				context.prc().ahyn(attribute, format);
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		attribute.aiao(ValueConverter.akny(kind));
		// When no text child was read, sb is empty and the stored string is "".
		attributeMap.Add(attribute, sb.ToString());
		context.pqk(attribute.aian());
	}

	private void ReadRichText(XmlTextReader A_0)
	{
		int num = 18;
		AttributeName attribute = new AttributeName(context.prb());
		context.prb().koo(attribute);
		attribute.aiao((CellKind)37);
		StringBuilder sb = new StringBuilder(20);
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				this.ReadSheetElement(A_0, attribute);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				// The flag is set before ReadRichTextRuns fills the collection returned by aibz().
				attribute.aiau(true);
				ReadRichTextRuns(A_0, attribute.aibz());
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				// aibc(true) is set before ParseNode reads the child into the same attribute.
				attribute.aibc(true);
				ParseNode(A_0, attribute);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string text = ReadAttributeText(A_0);
				if (text != null)
				{
					if (sb.Length > 0)
					{
						sb.Append(RecordTableEnumerator.b("", num));
					}
					sb.Append(text);
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num) && !A_0.IsEmptyElement)
			{
				CellFormat3 format = new CellFormat3(context, context);
				this.ReadSectionOptions(A_0, format, (RowInfo)null);
				context.prc().ahyn(attribute, format);
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		attributeMap.Add(attribute, sb.ToString());
		context.pqk(attribute.aian());
	}

	private void ReadCellValue(XmlTextReader A_0, bool A_1)
	{
		int num = 17;
		AttributeName attribute = new AttributeName(context.prb());
		context.prb().koo(attribute);
		attribute.aiao((CellKind)69);
		// flag stays false unless the first matching child supplies a value.
		bool flag = false;
		StringBuilder sb = new StringBuilder(20);
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string text = ReadAttributeText(A_0);
				if (text != null)
				{
					flag = text != RecordTableEnumerator.b("", num);
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				this.ReadSheetElement(A_0, attribute);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string text2 = ReadAttributeText(A_0);
				if (text2 != null)
				{
					if (sb.Length > 0)
					{
						sb.Append(RecordTableEnumerator.b("", num));
					}
					sb.Append(text2);
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num) && !A_0.IsEmptyElement)
			{
				CellFormat3 format = new CellFormat3(context, context);
				this.ReadSectionOptions(A_0, format, (RowInfo)null);
				context.prc().ahyn(attribute, format);
			}
			else
			{
				A_0.Skip();
			}
		}
		A_0.ReadEndElement();
		// Every branch overwrites the starting kind 69. With flag and A_1 the kind is 70; flag
		// alone gives 72; A_1 alone gives 69; neither gives 71.
		if (flag)
		{
			if (A_1)
			{
				attribute.aiao((CellKind)70);
			}
			else
			{
				attribute.aiao((CellKind)72);
			}
		}
		else if (A_1)
		{
			attribute.aiao((CellKind)69);
		}
		else
		{
			attribute.aiao((CellKind)71);
		}
		attributeMap.Add(attribute, sb.ToString());
		context.pqk(attribute.aian());
	}
}
