/*
 * Turns one XML element and its children into a FrameDescriptor. ParseElement gets a frame from
 * ParseFormat, records A_1 in it, and adds a CellEntry holding that frame to DefinedNames. It then
 * walks the child elements and, by each LocalName, copies attribute text or nested content into
 * the frame or the entry. ParseChildren reads one nested element into an existing frame in the
 * same way. Both methods expect the reader on a start tag and end by consuming the matching end
 * tag.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader
{
	private FrameDescriptor ParseElement(XmlTextReader A_0, string A_1)
	{
		// Every RecordTableEnumerator.b call in this method takes this same num as its second
		// argument, so changing it changes every name this method compares against.
		int num = 11;
		FrameDescriptor frame = this.ParseFormat(A_1);
		frame.rvv = A_1;
		CellEntry entry = new CellEntry();
		entry.led = frame;
		// The entry goes into DefinedNames before its lef, leg, leh, lei and lej fields are
		// assigned by the child branches below.
		this.DefinedNames.Add(entry);
		// Read steps from the start tag to the first child. The loop ends at the first EndElement
		// it meets, so every branch must leave the reader after the child it handled.
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				// MoveToContent has already passed whitespace and comments, so what remains here
				// is non-element content such as text, and Skip moves past it.
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				entry.lef = this.ReadAttributeText(A_0);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				this.ReadCellValue(A_0, frame);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string kind = this.ReadAttributeText(A_0);
				// The flag is reset only when the context's pra() passes ajtb or ajsp and kind
				// equals one of the two compared values. In every other case the text is read and
				// then dropped.
				if (FeatureChecks.ajtb(this.context.pra()) || FeatureChecks.ajsp(this.context.pra()))
				{
					if (kind == RecordTableEnumerator.b("", num) || kind == RecordTableEnumerator.b("", num))
					{
						frame.rxp(ElementFlags.None);
					}
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("⺗靌藈䴊楌隈忄摀扁挐旐梂", num) && !A_0.IsEmptyElement)
			{
				// abfv and, for CellKind.Extended, abfq (90 or 0, chosen by A_1) are set on rze()
				// before ReadContent reads into the same object. An empty element fails the guard
				// above and falls through to the later branches.
				frame.rze().abfv(true);
				if (this.context.pra() == CellKind.Extended)
				{
					if (A_1 == RecordTableEnumerator.b("", num))
					{
						frame.rze().abfq(90);
					}
					else if (A_1 == RecordTableEnumerator.b("", num))
					{
						frame.rze().abfq(0);
					}
				}
				this.ReadContent(A_0, frame.rze(), false);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				ElementInfo info = frame.rzl();
				// info is fetched before ParseNode runs. If ParseNode returns false, info's
				// alignment becomes General.
				if (!this.ParseNode(A_0, frame.rxp()))
				{
					info.aogl(Alignment2.General);
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				ElementInfo info = frame.rzn();
				if (!this.ParseNode(A_0, frame.rya()))
				{
					info.aogl(Alignment2.General);
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("⺫靳蓭䴯楱", num))
			{
				// Both attributes are read straight from the element, and a missing one (null)
				// leaves its target unchanged. Skip below then moves past the whole element.
				string attribute = A_0.GetAttribute(RecordTableEnumerator.b("⺓靆藆䴢楤隦归箪禬搮摰䱐伒", num));
				if (attribute != null)
				{
					frame.rxx().ahyb(attribute);
				}
				attribute = A_0.GetAttribute(RecordTableEnumerator.b("", num));
				if (attribute != null)
				{
					ElementWriter writer = frame.rxx();
					writer.ahyd(attribute != RecordTableEnumerator.b("", num));
				}
				A_0.Skip();
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string flag = this.ReadAttributeText(A_0);
				frame.ryg(flag == RecordTableEnumerator.b("", num));
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					frame.rxp(ValueConverter.akmv(value));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					frame.rxx(ValueConverter.akmv(value));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("⺍靟藈䴊楂", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					frame.rxp(ValueConverter.akmw(value));
					// The first item of pok gets aibu(false) only when all four tests hold: value
					// equals the compared name, akmn accepts pra(), rxo() is 0, and pok is not
					// empty.
					if (value == RecordTableEnumerator.b("", num)
						&& ValueConverter.akmn(this.context.pra())
						&& (int)frame.rxo() == 0
						&& this.context.pok.Count > 0)
					{
						this.context.pok.kon(0).aibu(false);
					}
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num) && !A_0.IsEmptyElement)
			{
				this.ReadContent(A_0, frame.rzq());
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				CellData data = this.ReadDefaultFormat(A_0);
				data.amtd(frame.rxx(), this.context, this.styleTable);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("⺑静蒄䶄楎", num))
			{
				entry.leg = this.ReadAttributeText(A_0);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("⺏靈藖䴊楌階", num))
			{
				entry.leh = this.ReadAttributeText(A_0);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				entry.lei = this.ReadAttributeText(A_0);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					// One value gives RecordFlag.None. Any other value gives Full or Partial,
					// depending on A_1. rxa becomes true for any non-null value.
					if (value == RecordTableEnumerator.b("", num))
					{
						frame.rxp(RecordFlag.None);
					}
					else if (A_1 == RecordTableEnumerator.b("", num))
					{
						frame.rxp(RecordFlag.Full);
					}
					else
					{
						frame.rxp(RecordFlag.Partial);
					}
					frame.rxa = true;
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					frame.rxx().ahyb(ValueConverter.akmy(value));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					frame.rxy(ValueConverter.akno(value));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					double number = ValueConverter.ParseDouble(value);
					// A parsed 0 is not passed to ryf, so the frame keeps whatever it already
					// held.
					if (number != 0d)
					{
						frame.ryf(number);
					}
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					frame.ryg(ValueConverter.akno(value));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("⺆靆藖䴠隆忄摀", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					frame.ryh(ValueConverter.ParseDouble(value));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("⺗靌藈䴊楌隈忄摀扁挐", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					frame.ryf(ValueConverter.akno(value));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					frame.rxx().ahyb(ValueConverter.ParseInteger(value));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					frame.rxy(ValueConverter.ParseInteger(value));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				string value = this.ReadAttributeText(A_0);
				if (value != null)
				{
					frame.rxx(ValueConverter.ParseInteger(value));
				}
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				entry.lej = this.ReadAttributeText(A_0);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				// rye is cleared first. ParseChildren sets it back to true only if it reads a
				// non-empty content child.
				frame.rye(false);
				this.ParseChildren(A_0, frame);
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("", num))
			{
				frame.rzo(this.ReadAttributeText(A_0) == RecordTableEnumerator.b("", num));
			}
			else
			{
				// Elements that match no branch are skipped together with their subtree.
				A_0.Skip();
			}
		}
		// ReadEndElement consumes the closing tag so that the caller resumes at the next sibling.
		// It throws XmlException if the reader is not on an end tag.
		A_0.ReadEndElement();
		return frame;
	}

	private void ParseChildren(XmlTextReader A_0, FrameDescriptor A_1)
	{
		int num = 13;
		// An empty element has no end tag, so it is skipped whole. Read and ReadEndElement would
		// otherwise go past it.
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				A_0.Skip();
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("⻙靂藅䶟", num))
			{
				string attribute = this.ReadAttributeText(A_0);
				A_1.rxp(ValueConverter.akoz(attribute));
			}
			else if (A_0.LocalName == RecordTableEnumerator.b("⻘靇藈䶈楨隢志摀掀摜旐", num) && !A_0.IsEmptyElement)
			{
				this.ReadContent(A_0, A_1.ryu());
				// rye is set only after ReadContent has filled ryu(). An empty content element
				// fails the guard and is skipped, so rye stays as it was.
				A_1.rye(true);
			}
			else
			{
				A_0.Skip();
			}
		}
		// This consumes the nested element's own end tag, which leaves ParseElement's loop at the
		// next sibling.
		A_0.ReadEndElement();
	}
}
