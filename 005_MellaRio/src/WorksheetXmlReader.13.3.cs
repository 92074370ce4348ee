/*
 * Builds one ActorTarget from an XML element and its child elements, starting from
 * CreateCellFormat(name) and registering a LinkedNode for it in entries. A loop walks the direct
 * children and compares each local name against values from RecordTableEnumerator.b with the same
 * key. Matching children are read as text through ReadStringValue and converted with
 * ValueFormatter, or handed to helper readers that fill sub-objects of the target.
 * ReadNestedElements is one such helper and follows the same loop pattern. Every path consumes the
 * whole child, so the loop always advances until the parent's end tag.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	private ActorTarget ReadElement(global::System.Xml.XmlTextReader reader, string name)
	{
		// Every b lookup in this method passes this key; ReadNestedElements uses 1 instead.
		int key = 9;
		ActorTarget target = this.CreateCellFormat(name);
		target.tmz = name;
		// The node goes into entries before any child is read, so its string fields start at their
		// defaults and are filled only by matching children; a missing child leaves its field
		// unset.
		LinkedNode node = new LinkedNode();
		node.mtr = target;
		entries.Add(node);
		// Read steps off the start tag onto the first child, and the loop runs until it reaches
		// the end tag that matches this element.
		reader.Read();
		while (reader.NodeType != global::System.Xml.XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace and comments, and any remaining non-element
			// node such as text is skipped, so only elements reach the name checks.
			reader.MoveToContent();
			if (reader.NodeType != global::System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				node.mtt = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				this.ReadValueElement(reader, target);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				// The mapping to General applies only when almc or allq accepts workbook.rhd();
				// otherwise the text is read and dropped.
				if (VersionChecker.almc(workbook.rhd()) || VersionChecker.allq(workbook.rhd()))
				{
					if (text == RecordTableEnumerator.b("", key) || text == RecordTableEnumerator.b("", key))
					{
						target.tou(AlignmentMode.General);
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
			{
				target.tqj().acyt(true);
				// The 90 or 0 preset applies only to RecordKind2.Xml workbooks, and depends on the
				// outer element name; ReadShapeProperties then reads into the same object.
				if (workbook.rhd() == RecordKind2.Xml)
				{
					if (name == RecordTableEnumerator.b("", key))
					{
						target.tqj().acyo(90);
					}
					else if (name == RecordTableEnumerator.b("", key))
					{
						target.tqj().acyo(0);
					}
				}
				this.ReadShapeProperties(reader, target.tqj(), false);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				BorderStyle4 fill = target.tqq();
				// If ReadOptionalChild returns false the fill mode is forced to None; a true
				// result leaves the mode as it was.
				bool found = ReadOptionalChild(reader, target.tou());
				if (!found)
				{
					fill.apzv(FillMode.None);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				BorderStyle4 pattern = target.tqs();
				bool found = ReadOptionalChild(reader, target.tpf());
				if (!found)
				{
					pattern.apzv(FillMode.None);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// Each attribute is applied only when present; the second one sets ajqs to true
				// whenever its value differs from the compared string.
				string attribute = reader.GetAttribute(RecordTableEnumerator.b("", key));
				if (attribute != null)
				{
					target.tpc().ajqp(attribute);
				}
				attribute = reader.GetAttribute(RecordTableEnumerator.b("", key));
				if (attribute != null)
				{
					RecordSink sink = target.tpc();
					sink.ajqs(attribute != RecordTableEnumerator.b("", key));
				}
				// GetAttribute does not move the reader, so Skip is what consumes this element and
				// its children.
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				// The flag is true only on an exact match, so null or any other text gives false.
				target.tpl(text == RecordTableEnumerator.b("", key));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					target.tou(ValueFormatter.amfw(text));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					target.tpc(ValueFormatter.amfw(text));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					target.tou(ValueFormatter.amfx(text));
					// All four conditions must hold; the Count > 0 test keeps mdy(0) from being
					// called on an empty ren.
					if (text == RecordTableEnumerator.b("", key) && ValueFormatter.amfo(workbook.rhd()) && target.tot() == 0 && workbook.ren.Count > 0)
					{
						workbook.ren.mdy(0).ajui(false);
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
			{
				this.ReadTextProperties(reader, target.tqv());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				RichText richText = ReadLineFormat(reader);
				// The parsed RichText writes itself into target.tpc(), using the workbook and
				// Options.
				richText.WriteCell(target.tpc(), workbook, Options);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				node.mtu = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				node.mtv = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				node.mtw = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					// One string maps to None, another to Double, and any other non-null text to
					// Single; toe is set whenever text is present, even for None.
					if (text == RecordTableEnumerator.b("", key))
					{
						target.tou(BorderStyle3.None);
					}
					else if (text == RecordTableEnumerator.b("", key))
					{
						target.tou(BorderStyle3.Double);
					}
					else
					{
						target.tou(BorderStyle3.Single);
					}
					target.toe = true;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					target.tpc().ajqp(ValueFormatter.amfz(text));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					target.tpd(ValueFormatter.amgp(text));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					double num = ValueFormatter.amgf(text);
					// A zero result is not stored, so the target keeps its earlier value when amgf
					// yields 0.
					if (num != 0d)
					{
						target.tpk(num);
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					target.tpl(ValueFormatter.amgp(text));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					target.tpm(ValueFormatter.amgf(text));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					target.tpk(ValueFormatter.amgp(text));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					target.tpc().ajqp(ValueFormatter.amgg(text));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					target.tpd(ValueFormatter.amgg(text));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				if (text != null)
				{
					target.tpc(ValueFormatter.amgg(text));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				node.mtx = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				// The flag is cleared first, and ReadNestedElements sets it back to true only when
				// it reads its text-properties child, so it ends true only if that child exists.
				target.tpj(false);
				ReadNestedElements(reader, target);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				target.tqt(ReadStringValue(reader) == RecordTableEnumerator.b("", key));
			}
			else
			{
				// Unrecognised children are skipped with their whole subtree.
				reader.Skip();
			}
		}
		// Consuming the closing tag leaves the caller positioned after this element.
		reader.ReadEndElement();
		return target;
	}

	private void ReadNestedElements(global::System.Xml.XmlTextReader reader, ActorTarget target)
	{
		int key = 1;
		// An empty element has no separate end tag, so Skip consumes it and the method returns
		// before ReadEndElement, which would fail there.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != global::System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != global::System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key))
			{
				string text = ReadStringValue(reader);
				// Unlike most branches in ReadElement, the text goes to amia without a null check.
				target.tou(ValueFormatter.amia(text));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
			{
				this.ReadTextProperties(reader, target.tpz());
				target.tpj(true);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
}
