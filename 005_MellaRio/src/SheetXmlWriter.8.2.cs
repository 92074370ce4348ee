/*
 * Writes parts of a sheet's XML through an XmlTextWriter, taking every element and attribute name
 * from RecordTableEnumerator.b with a key fixed for each method. WriteCells writes one element per
 * entry of a CellRowCollection, choosing child elements by the entry's CellKind2, and adds a
 * nested block when the entry carries a CellRecord2. WriteRow writes the entries of an
 * AutoFilterInfo list and remaps their indexes through sharedStrings. WriteTextBody,
 * WriteInlineText and WriteRichTextRuns write text content: either plain text, or a rotation and
 * alignment header followed by runs split at HyperlinkRecord offsets. Each method pairs its own
 * start and end elements, so the writer ends at the nesting depth where it began.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
	/// <summary>
	/// Loops by index over cells. For each entry it writes the asyp() string only when asyq() is
	/// false, then the node from asyo(), then the formatted kind from asys(), then values that
	/// depend on that kind.
	/// </summary>
	private void WriteCells(XmlTextWriter writer, CellRowCollection cells)
	{
		CellRecord6 rangeParameter;
		CellRecord2 specialPoint;
		Canvas valueListInterface;
		bool isArray;
		// The key picks which names RecordTableEnumerator.b returns, and every name in this method
		// uses the same key.
		int key = 9;
		int i = 0;
		while (i < cells.Count)
		{
			rangeParameter = cells.hah(i);
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			if (!rangeParameter.asyq())
			{
				writer.WriteElementString(RecordTableEnumerator.b("", key), rangeParameter.asyp());
			}
			this.WriteNode(writer, rangeParameter.asyo());
			string value = NumberFormatter3.amcm(rangeParameter.asys());
			WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), value);
			// This check stands apart from the if/else below, so a Polynomial entry writes asyt()
			// and then also goes through the else branch.
			if (rangeParameter.asys() == CellKind2.Polynomial)
			{
				WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), NumberFormatter3.ameb(rangeParameter.asyt()));
			}
			// MovingAverage entries write only asyv(). Every other kind takes the else branch,
			// where doubles equal to zero are skipped.
			if (rangeParameter.asys() == CellKind2.MovingAverage)
			{
				WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), NumberFormatter3.ameb(rangeParameter.asyv()));
			}
			else
			{
				if (rangeParameter.asyx() != 0d)
				{
					WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), NumberFormatter3.amcm(rangeParameter.asyx()));
				}
				if (rangeParameter.asyw() != 0d)
				{
					WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), NumberFormatter3.amcm(rangeParameter.asyw()));
				}
				// Logarithmic and Power kinds never write asyr(), even when it is non-zero.
				if (rangeParameter.asys() != CellKind2.Logarithmic && rangeParameter.asys() != CellKind2.Power && rangeParameter.asyr() != 0d)
				{
					WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), NumberFormatter3.amcm(rangeParameter.asyr()));
				}
				if (rangeParameter.asyy())
				{
					WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				}
				if (rangeParameter.asyz())
				{
					WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				}
			}
			// The nested block is written only when aszd() returns a record; otherwise the entry
			// closes with just the fields above.
			specialPoint = rangeParameter.aszd();
			if (specialPoint != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				// Offsets are written when rah() is false or rbe() is true, always with 2 as the
				// last argument.
				if (!specialPoint.rah() || specialPoint.rbe())
				{
					this.WriteOffsets(writer, specialPoint, 2);
				}
				// A non-empty adag() array takes precedence, and the drawing path is considered
				// only when adag() is null or empty.
				if (specialPoint.adag() != null && specialPoint.adag().Length > 0)
				{
					this.WriteCell(writer, specialPoint);
				}
				else if (specialPoint.adak() != null || specialPoint.adac() != 0)
				{
					valueListInterface = specialPoint.rac();
					// When rac() returns no Canvas and adac() is non-zero, the second accessor is
					// tried before WriteDrawingElement is called.
					if (valueListInterface == null && specialPoint.adac() != 0)
					{
						valueListInterface = specialPoint.__n4a44dc15364204a80fe80e90();
					}
					this.WriteDrawingElement(writer, valueListInterface, false, specialPoint.adac(), specialPoint);
				}
				if (specialPoint.adbk())
				{
					writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
					string format = this.FormatCellValue(specialPoint);
					writer.WriteAttributeString(RecordTableEnumerator.b("", key), format);
					if (specialPoint.adbj())
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
					}
					writer.WriteEndElement();
				}
				// WriteNode's result decides the placeholder: the empty element follows only when
				// it returned false and adac() is non-zero.
				isArray = this.WriteNode(writer, specialPoint.rbd());
				if (!isArray && specialPoint.adac() != 0)
				{
					writer.WriteElementString(RecordTableEnumerator.b("", key), null);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			i++;
		}
	}

	private void WriteRow(XmlTextWriter writer, AutoFilterInfo info)
	{
		int count;
		int i;
		ColumnDefinition2 point;
		int key = 11;

		// Nothing is written when aagb() is null or the aafz() list is empty.
		if (info.aagb() == null)
		{
			return;
		}
		count = info.aafz().Count;
		if (count == 0)
		{
			return;
		}
		for (i = 0; i < count; i++)
		{
			point = info.aafz().qwp(i);
			Records.get_CellCollection().ajoy(i);
			// An entry whose tix() is false and whose Canvas equals the info's Canvas under
			// NullSafeEquals is skipped entirely.
			bool flag = NullSafeEquals(info.rac(), point.tja());
			if (!point.tix() && flag)
			{
				continue;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			int pos = point.tiy();
			// If sharedStrings holds a value for pos, that value cast to int replaces the raw
			// index; for example, tiy() of 3 with sharedStrings[3] of 7 writes 7. Otherwise the
			// raw index is written.
			if (sharedStrings != null)
			{
				object obj = sharedStrings[pos];
				if (obj != null)
				{
					pos = (int)obj;
				}
			}
			WriteNamedElement(writer, RecordTableEnumerator.b("", key), NumberFormatter3.ameb(pos));
			// When tix() is true, a fixed value is written and the Canvas is ignored. Only a
			// Canvas that differs from the info's gets its own drawing element.
			if (point.tix())
			{
				WriteNamedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			}
			else if (!flag)
			{
				this.WriteDrawingElement(writer, point.tja(), false, 0, null);
			}
			writer.WriteEndElement();
		}
	}

	private void WriteCellValue(XmlTextWriter writer, RecordSource source)
	{
		int key = 5;
		// Nothing is written for a null or empty atbl().
		if (source.atbl() == null || source.atbl().Length == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		// A leading '=' sends the text down the formula path; any other text is written whole
		// after passing through amco.
		if (source.atbl()[0] == '=')
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			// Substring(1) drops the '=', so "=A1+B1" is written as "A1+B1".
			writer.WriteString(source.atbl().Substring(1));
			writer.WriteEndElement();
			// When aszz is set, it is written three levels deep inside the formula element, after
			// a sibling element that holds only an attribute.
			if (source.aszz != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				writer.WriteEndElement();
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				writer.WriteString(source.aszz);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			writer.WriteString(NumberFormatter3.amco(source.atbl()));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteInlineText(XmlTextWriter writer, string text)
	{
		int key = 17;
		// The text goes through amei before it is written inside two nested elements.
		text = NumberFormatter3.amei(text);
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		writer.WriteString(text);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteStringList(XmlTextWriter writer, string text, string[] items)
	{
		int key = 3;
		text = NumberFormatter3.amei(text);
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		writer.WriteString(text);
		writer.WriteEndElement();
		// The item block is written only for a non-null, non-empty array. It holds a count
		// attribute, then one element per item with its zero-based index; three items give a count
		// of 3 and indexes 0, 1 and 2.
		if (items != null && items.Length > 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), NumberFormatter3.ameb(items.Length));
			writer.WriteEndElement();
			for (int i = 0; i < items.Length; i++)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), NumberFormatter3.ameb(i));
				writer.WriteElementString(RecordTableEnumerator.b("", key), items[i]);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteRotationAttribute(XmlTextWriter writer, CellAlignment alignment, bool skipRotation, int rotation)
	{
		int key = 4;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		// With skipRotation true, no rotation attribute is written at all.
		if (!skipRotation)
		{
			// A rotation of 255 writes a fixed attribute value instead of a computed number.
			if (rotation == 255)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			}
			else
			{
				// Other rotations are multiplied by -60000, so 45 becomes -2700000.
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), NumberFormatter3.ameb(rotation * -60000));
			}
		}
		// Middle alignment writes no attribute; every other alignment is mapped through amdl.
		if (alignment != CellAlignment.Middle)
		{
			string value = NumberFormatter3.amdl(alignment);
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), value);
		}
		writer.WriteEndElement();
	}

	private static void WriteEnumAttribute(XmlTextWriter writer, CellAlignment alignment, AlignmentMode2 mode)
	{
		int key = 9;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		// General alignment writes no attribute, and RightToLeft mode adds one fixed attribute.
		if (alignment != CellAlignment.General)
		{
			string value = NumberFormatter3.amcn(alignment);
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), value);
		}
		if (mode == AlignmentMode2.RightToLeft)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		writer.WriteElementString(RecordTableEnumerator.b("", key), null);
		writer.WriteEndElement();
	}

	private void WriteTextBody(XmlTextWriter writer, BoundsSource source)
	{
		int key = 9;
		string text = source.acww();
		// Returns without writing when both acww() and acwp() are null. A non-null acww() is
		// written as inline text; otherwise a rotation and alignment header from acwi() and acwk()
		// comes before runs built by ItemBuilder.axhr with fontTable.
		if (text == null && source.acwp() == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		if (text != null)
		{
			this.WriteInlineText(writer, text);
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			this.WriteRotationAttribute(writer, source.acwi(), false, source.acwk());
			writer.WriteElementString(RecordTableEnumerator.b("", key), null);
			ItemBuilder newMarker = ItemBuilder.axhr(source, fontTable);
			WriteRichTextRuns(writer, newMarker);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	internal static void WriteRichTextRuns(XmlTextWriter writer, ItemBuilder builder)
	{
		HyperlinkRecord item;
		Canvas valueList;
		Canvas runFont;
		object obj;
		int key = 18;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
		WriteEnumAttribute(writer, builder.axhj, builder.axhk);
		valueList = builder.axhl;
		// With no runs, the whole axhm text is written once with the default Canvas.
		if (builder.axhn == null || builder.axhn.Count == 0)
		{
			WriteShapeGuid(writer, valueList, builder.axhm, builder.axho, builder.axhp);
		}
		else
		{
			int num = builder.axhn.Count;
			int num2 = 0;
			while (num2 < num)
			{
				item = (HyperlinkRecord)builder.axhn[num2];
				// When the first run starts after offset 0, the text before it is written with the
				// default Canvas. For "Hello world" with a first run at 6 of length 5, "Hello " is
				// written first, then "world".
				if (num2 == 0 && item.alhj() != 0)
				{
					WriteShapeGuid(writer, valueList, builder.axhm.Substring(0, item.alhj()), builder.axho, builder.axhp);
				}
				runFont = item.alhl();
				// A run without its own Canvas falls back to the default one.
				if (runFont == null)
				{
					runFont = valueList;
				}
				string str = builder.axhm.Substring(item.alhj(), item.alhi());
				WriteShapeGuid(writer, runFont, str, builder.axho, builder.axhp);
				// After the last run, any text beyond alhj() + alhi() is written with the default
				// Canvas.
				if (num2 == num - 1 && item.alhj() + item.alhi() < builder.axhm.Length)
				{
					WriteShapeGuid(writer, valueList, builder.axhm.Substring(item.alhj() + item.alhi()), builder.axho, builder.axhp);
				}
				num2++;
			}
		}
		if (builder.axhq != null)
		{
			// A non-null XML value from axhq is written with WriteRaw, which does not escape it.
			obj = builder.axhq.axgn(DataFormat.Xml);
			if (obj != null)
			{
				writer.WriteRaw((string)obj);
			}
		}
		writer.WriteEndElement();
		// Flush pushes the writer's buffered output to its underlying stream.
		writer.Flush();
	}
}
