/*
 * Walks the child elements of the reader's current element and applies what they hold to a
 * CellFormat5 and, in the second method, to an IndexedEntry. Both methods use the same loop: Read
 * steps inside the element, MoveToContent positions on the next node, non-element nodes are
 * skipped, and each element is either handled or skipped. The loop ends on the parent's end tag,
 * which ReadEndElement then consumes. Every branch has to move the reader past its child, or the
 * loop would revisit the same node.
 */
using System.Xml;

internal partial class SheetXmlReader
{
	private void ReadRecordChildren(XmlTextReader A_0, CellFormat5 A_1)
	{
		string c = default;
		Brush2 d = default, e = default;
		Border g = default;
		bool a, b;
		// Moves off the parent start tag onto its first child node.
		A_0.Read();
		a = false;
		b = false;
		while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != System.Xml.XmlNodeType.Element)
			{
				// Skipping text, whitespace or comment nodes keeps the loop advancing.
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == "workbookPr")
			{
				// Marks that a workbookPr element was seen; the check after the loop uses this
				// flag.
				a = true;
				c = A_0.GetAttribute("date1904");
				if (c != null)
				{
					A_1.abnb(c);
				}
				c = A_0.GetAttribute("");
				if (c != null)
				{
					A_1.abom(c != "");
				}
				A_0.Skip();
			}
			else if (A_0.LocalName == "fileVersion")
			{
				// Marks that a fileVersion element was seen; the check after the loop uses this
				// flag.
				b = true;
				d = ReadBrush(A_0);
				if (A_1 != null)
				{
					d.amxe(A_1, this.formatter);
				}
			}
			else if (A_0.LocalName == "c")
			{
				e = ReadColorRange(A_0);
				if (e != null && A_1 != null)
				{
					e.amxe(A_1, this.formatter);
				}
			}
			else if (A_0.LocalName == "" && !A_0.IsEmptyElement)
			{
				this.ReadProperties(A_0, A_1.pqe());
			}
			else if (A_0.LocalName == "xf")
			{
				g = ReadBorder(A_0);
				if (g != null)
				{
					g.aewe(this.workbook2, A_1);
				}
			}
			else
			{
				A_0.Skip();
			}
		}
		// Consumes the parent's closing tag so the caller resumes after this element.
		A_0.ReadEndElement();
		if (A_1 == null)
		{
			this.ThrowInvalidArgument("borders");
			return;
		}
		// A workbookPr element suppresses the fallback below, so abnb(true) runs only when
		// fileVersion appeared and workbookPr did not.
		if (a)
		{
			return;
		}
		if (b)
		{
			A_1.abnb(true);
		}
	}

	private void ReadSheetProperties(XmlTextReader A_0, CellFormat5 A_1, IndexedEntry A_2)
	{
		string a = default, c = default, d = default, g = default, l = default, n = default, r = default, t = default, x = default, y = default;
		Brush2 b;
		bool e, i, o, s, w;
		A_0.Read();
		while (A_0.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != System.Xml.XmlNodeType.Element)
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == "fonts" && A_2 != null)
			{
				// This branch is taken only when A_2 is non-null; otherwise fonts falls through to
				// the later checks.
				this.ReadSheetRecord(A_0, A_2);
			}
			else if (A_0.LocalName == "")
			{
				a = A_0.GetAttribute("uniqueCount");
				if (a != null)
				{
					A_1.abnb(a);
				}
				a = A_0.GetAttribute("");
				if (a != null)
				{
					A_1.abom(a != "false");
				}
				A_0.Skip();
			}
			else if (A_0.LocalName == "" && !A_0.IsEmptyElement)
			{
				this.ReadProperties(A_0, A_1.pqe());
			}
			else if (A_0.LocalName == "")
			{
				b = ReadBrush(A_0);
				b.amxe(A_1, this.formatter);
			}
			else if (A_0.LocalName == "")
			{
				c = ReadStringValue(A_0);
				if (c != null)
				{
					A_1.abnb(ValueConverter.akrn(c));
				}
			}
			else if (A_0.LocalName == "")
			{
				ReadStringValue(A_0);
			}
			else if (A_0.LocalName == "")
			{
				d = ReadStringValue(A_0);
				if (d != null)
				{
					// The flag is inverted: "true" passes false, and any other text, such as
					// "false" or "1", passes true.
					e = d != "true";
					A_1.aboh(e);
				}
			}
			else if (A_0.LocalName == "")
			{
				g = ReadStringValue(A_0);
				if (g != null)
				{
					i = g != "";
					A_1.abne(ShapeKind5.Bold, i);
				}
			}
			else if (A_0.LocalName == "")
			{
				l = ReadStringValue(A_0);
				if (l != null && A_1 != null)
				{
					A_1.abob(l != "true");
				}
			}
			else if (A_0.LocalName == "")
			{
				n = ReadStringValue(A_0);
				if (n != null)
				{
					o = n != "true";
					A_1.abne(ShapeKind5.Strikeout, o);
				}
			}
			else if (A_0.LocalName == "")
			{
				r = ReadStringValue(A_0);
				if (r != null)
				{
					s = r != "true";
					A_1.abne(ShapeKind5.Underline, s);
				}
			}
			else if (A_0.LocalName == "")
			{
				t = ReadStringValue(A_0);
				if (t != null)
				{
					w = t != "";
					A_1.abne(ShapeKind5.Italic, w);
				}
			}
			else if (A_0.LocalName == "")
			{
				// Switched to All so ReadElementString keeps whitespace-only text, then set back
				// to Significant after the read.
				A_0.WhitespaceHandling = System.Xml.WhitespaceHandling.All;
				x = A_0.ReadElementString();
				if (x != null)
				{
					A_1.abnd(ValueConverter.akrs(x));
				}
				A_0.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
			}
			else if (A_0.LocalName == "" && A_2 != null)
			{
				y = ReadStringValue(A_0);
				// Only the exact text "true" calls aroy; any other value leaves A_2 unchanged.
				if (y == "true")
				{
					A_2.aroy(true);
				}
			}
			else if (A_0.LocalName == "")
			{
				ReadChildren(A_0, A_2.arov().aies());
			}
			else if (A_0.LocalName == "")
			{
				ParseContainer(A_0, A_2);
			}
			else
			{
				A_0.Skip();
			}
		}
		// Consumes the parent's end tag that ended the loop.
		A_0.ReadEndElement();
	}
}
