/*
 * Reads pieces of a sheet's XML through a forward-only XmlTextReader, building a CellGroup, a
 * ShapeNode or a BlockNode tied to the given cell. Each reader method takes its attributes first,
 * then walks the child nodes until the parent's end element. It hands known child names to
 * ReadNamedValue, ReadAttributePair or ConnectionsLoader.oyl and skips the rest, leaving the
 * reader past the element through Skip or ReadEndElement. WriteRange copies whichever parts of an
 * ExportContext2 are set onto a CellFormat7. ParseSpan turns range text around a colon into two
 * inclusive counts.
 */
using System.Collections;
internal partial class SheetXmlReader2
{
	/// <summary>
	/// Builds a CellGroup for the cell from three optional attributes and its child elements; an
	/// empty element still returns the group with only the attribute settings applied.
	/// </summary>
	private CellGroup ReadSeries(System.Xml.XmlTextReader reader, Cell cell)
	{
		int stringKey = 16;
		CellGroup group = new CellGroup(cell);
		string firstAttribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		string secondAttribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		string thirdAttribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		if (firstAttribute != null)
		{
			group.ogv(CodeMapper.ameu(firstAttribute));
		}
		// The second and third attributes act only when they equal a specific value; absence or
		// any other value leaves the group's defaults alone.
		if (secondAttribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			group.ogz(false);
		}
		if (thirdAttribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			group.ogv(true);
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return group;
		}
		// Counts only the pair children, so the first pair element gets position 0, the next 1,
		// and so on, whatever named values sit between them.
		int index = 0;
		reader.Read();
		// The loop ends only if every branch moves the reader forward, either through a child
		// reader that consumes its element or through Skip.
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
				{
					Segment2 segment = this.ReadNamedValue(reader, cell);
					group.ogw().asxh(segment);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
				{
					PairSink sink = group.ogv().aztb(index);
					this.ReadAttributePair(reader, sink);
					index++;
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return group;
	}
	/// <summary>
	/// Returns a ShapeNode only when exactly two or three named values were read, and null for an
	/// empty element or any other count.
	/// </summary>
	private ShapeNode ReadTableColumns(System.Xml.XmlTextReader reader, Cell cell)
	{
		int stringKey = 12;
		ShapeNode shape = new ShapeNode(Context.GetRows().srt(), cell);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return null;
		}
		ValueList2 values = new ValueList2(cell);
		// Property bags are collected separately from the values, then matched to them by position
		// after the loop.
		System.Collections.ArrayList properties = new System.Collections.ArrayList(3);
		reader.Read();
		bool atChild = true;
		while (atChild)
		{
			// The namespace check is by reference, so it matches only when mainNamespace is the
			// same string instance the reader reports, as with names atomized in the reader's name
			// table.
			if (object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
				{
					Segment2 segment = this.ReadNamedValue(reader, cell);
					values.asxh(segment);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
				{
					PropertyBag bag = ConnectionsLoader.oyl(reader, context);
					properties.Add(bag);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
			// After the first node is handled, this inner loop skips non-element nodes until it
			// reaches either the next child element, which keeps the outer loop going, or the
			// parent's end element.
			atChild = false;
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					atChild = true;
					break;
				}
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// With two values, awqi and awqk are set and awqj stays untouched, and bags 0 and 1 go to
		// awqq and awqx. With three, all three slots and awqq, awqr and awqx are filled. The bag
		// list must hold at least as many entries as values.
		if (values.Count == 2)
		{
			shape.awqi = values.asxh(0);
			shape.awqk = values.asxh(1);
			shape.awqq((PropertyBag)properties[0]);
			shape.awqx((PropertyBag)properties[1]);
		}
		else if (values.Count == 3)
		{
			shape.awqi = values.asxh(0);
			shape.awqj = values.asxh(1);
			shape.awqk = values.asxh(2);
			shape.awqq((PropertyBag)properties[0]);
			shape.awqr((PropertyBag)properties[1]);
			shape.awqx((PropertyBag)properties[2]);
		}
		else
		{
			shape = null;
		}
		return shape;
	}
	/// <summary>
	/// Fills either the cell's existing BlockNode (useExisting) or a new one. The block's settings
	/// come from nine optional attributes and then from child elements, which are read after the
	/// attributes and can override them.
	/// </summary>
	private BlockNode ReadCellEntry(System.Xml.XmlTextReader reader, Cell cell, bool useExisting)
	{
		int stringKey = 6;
		BlockNode block;
		if (useExisting)
		{
			block = cell.wyx();
		}
		else
		{
			block = new BlockNode(Context.GetRows().srt(), cell);
		}
		string firstAttribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		string secondAttribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		string thirdAttribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		string fourthAttribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		string fifthAttribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		string sixthAttribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		string seventhAttribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		string eighthAttribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		string ninthAttribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
		// For several attributes only presence matters. A present first attribute gives Set, and a
		// present second gives Solid rather than None. A present fourth gives On, while the fifth
		// is inverted: absent gives On and present gives Off.
		if (firstAttribute != null)
		{
			block.qvo(FlagValue.Set);
		}
		else
		{
			block.qvo(FlagValue.Unset);
		}
		if (secondAttribute == null)
		{
			block.qvt().awpz(FillKind2.None);
		}
		else
		{
			block.qvt().awpz(FillKind2.Solid);
		}
		if (thirdAttribute != null)
		{
			block.qvo(CodeMapper.amev(thirdAttribute));
		}
		if (sixthAttribute != null)
		{
			block.qvo(CodeMapper.amew(sixthAttribute));
		}
		if (fourthAttribute == null)
		{
			block.qvu().apvb(ToggleKind.Off);
		}
		else
		{
			block.qvu().apvb(ToggleKind.On);
		}
		if (fifthAttribute == null)
		{
			block.qvu().apve(ToggleKind.On);
		}
		else
		{
			block.qvu().apve(ToggleKind.Off);
		}
		if (seventhAttribute != null)
		{
			block.qvn(CodeMapper.ParseInvariantInt(seventhAttribute));
		}
		if (eighthAttribute != null)
		{
			block.qvo(CodeMapper.ParseInvariantInt(eighthAttribute));
		}
		// The ninth attribute acts only when it equals a specific value.
		if (ninthAttribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
		{
			block.qvo(false);
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return block;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
				{
					Segment2 segment = this.ReadNamedValue(reader, cell);
					// An Empty segment clears quz and then lands in quz itself. Otherwise the
					// first segment fills quz and later ones overwrite qva: X, Y, Z leaves quz=X
					// and qva=Z, while X followed by an empty E leaves quz=E.
					if (segment.jxk() == DataKind.Empty)
					{
						block.quz = null;
					}
					if (block.quz != null)
					{
						block.qva = segment;
					}
					else
					{
						block.quz = segment;
					}
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
				{
					block.qvn(ConnectionsLoader.oyl(reader, context));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
				{
					block.qvu().apvb(ConnectionsLoader.oyl(reader, context));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
				{
					block.qvu().apve(ConnectionsLoader.oyl(reader, context));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
				{
					block.qvo(ConnectionsLoader.oyl(reader, context));
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
				{
					block.qvt().awpz(ConnectionsLoader.oyl(reader, context));
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return block;
	}
	/// <summary>
	/// Each part of the export context is applied only when non-null. Parts are applied in a fixed
	/// order, so a later part can overwrite what an earlier one set on the format.
	/// </summary>
	internal static void WriteRange(CellFormat7 format, ExportContext2 exportContext)
	{
		if (exportContext.atzi != null)
		{
			// xwo takes precedence; xwn is used only when xwo is null, so at most one of them
			// touches the format.
			if (exportContext.atzi.xwo != null)
			{
				SerializerHelper.aokt(exportContext.atzi.xwo, format);
			}
			else if (exportContext.atzi.xwn != null)
			{
				exportContext.atzi.xwn.adyr(format);
			}
		}
		if (exportContext.atzh != null)
		{
			exportContext.atzh.xuz(format);
		}
		if (exportContext.atzj != null)
		{
			exportContext.atzj.mse(format);
		}
		if (exportContext.atzk != null)
		{
			CellStyle4 style = exportContext.atzk;
			// Zero or negative baad values and a null or empty baae are not written, leaving the
			// format's existing values.
			if (style.baad() > 0)
			{
				format.anvf(style.baad());
			}
			if (style.baae() != null && style.baae().Length > 0)
			{
				format.anvs(style.baae());
			}
		}
		if (exportContext.atzl != null)
		{
			exportContext.atzl.aolh(format, true);
		}
		if (exportContext.atzm != null)
		{
			exportContext.atzm.aavz(format);
		}
	}
	/// <summary>
	/// Without a colon, the range counts as a single unit, giving 1 and 1. Otherwise each side is
	/// split by DateConverter3.atxt into two numbers, and each count is the inclusive difference of
	/// the matching numbers.
	/// </summary>
	private static void ParseSpan(string range, out int firstCount, out int secondCount)
	{
		int separator = 0;
		// Only the first colon splits the text; any later colon stays in the right-hand part.
		while (separator < range.Length)
		{
			if (range[separator] == ':')
			{
				break;
			}
			separator++;
		}
		if (separator == range.Length)
		{
			firstCount = 1;
			secondCount = 1;
			return;
		}
		int firstStart = 0;
		int firstEnd = 0;
		int secondStart = 0;
		int secondEnd = 0;
		DateConverter3.atxt(range.Substring(0, separator), out firstStart, out secondStart);
		DateConverter3.atxt(range.Substring(separator + 1), out firstEnd, out secondEnd);
		// For example, if the left part yields 2 and 3 and the right part yields 5 and 7, the
		// counts are 5-2+1=4 and 7-3+1=5. A right side smaller than the left gives zero or a
		// negative count.
		firstCount = firstEnd - firstStart + 1;
		secondCount = secondEnd - secondStart + 1;
	}
}
