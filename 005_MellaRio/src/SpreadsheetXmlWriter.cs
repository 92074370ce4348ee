/*
 * Writes one sheet's record set as nested XML through an XmlTextWriter. WriteSheet opens an
 * element, may reset flags on the context and on the object from context.rfs(), writes an anchor,
 * then walks the records from context.rfn() and hands each one to a per-kind writer chosen by its
 * TokenKind, while a WriteState collects flags from every record. After the loop those flags
 * decide which comparison nodes and which worksheet entry are written, then optional sheet data
 * and the properties follow before the element closes. Each per-kind writer opens its own element,
 * writes named values and the context.rfo() entries that belong to its record, then version
 * hashes, then closes.
 */
using System;
using System.Xml;

internal partial class SpreadsheetXmlWriter
{
	private void WriteSheet(XmlTextWriter writer)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), null);
		// The resets run before the anchor flag is computed and before WriteAnchor is called, so
		// anything those calls read from rfs() sees the values set here.
		if (context.rfs().__nd4735e3a265e16eee03f5971())
		{
			context.rel(false, false);
			context.rfs().rav(false);
			context.rfs().ray(false);
			context.rfs().rba(false);
			context.rfs().rbo(false);
			context.rfs().qzv(false);
		}

		// Anchoring needs bits 8 and 16 of rey() not both set, plus all three rfs() checks true;
		// for example rey() = 24 or 31 masks to 24 and forces false, while rey() = 8 masks to 8
		// and leaves the result to the three checks.
		bool anchored = (context.rey() & 24) != 24
			&& context.rfs().rau()
			&& context.rfs().rax()
			&& context.rfs().raz();
		WriteAnchor(writer, (AnchorData)context.rfs(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), false, anchored, context.rfs().qzu());

		WriteState state = new WriteState();
		RecordList records = context.rfn();
		// The tests are checked in order and the first match wins, so a kind accepted by two
		// classifiers goes to the earlier writer; a kind that matches none writes nothing for
		// itself.
		for (int i = 0; i < records.Count; i++)
		{
			Record record = records.mci(i);
			TokenKind kind = record.ajrk();
			if (CharClassifier.alkh(kind) || CharClassifier.alkk(kind))
			{
				WriteTextEntries(writer, record);
			}
			else if (CharClassifier.alko(kind))
			{
				WriteRangeEntries(writer, record);
			}
			else if (kind == TokenKind.AboveAverage || kind == TokenKind.EqualAboveAverage
				|| kind == TokenKind.BelowAverage || kind == TokenKind.EqualBelowAverage)
			{
				WriteSignedValue(writer, record);
			}
			else if (kind == TokenKind.Bottom10 || kind == TokenKind.Top10)
			{
				WriteCellStyleEntries(writer, record);
			}
			else if (CharClassifier.alka(kind))
			{
				WriteConditionalFormat(writer, record);
			}
			else if (CharClassifier.alkl(kind))
			{
				WriteNamedStyle(writer, record);
			}
			else if (CharClassifier.alkn(kind))
			{
				WriteColumnEntries(writer, record);
			}
			else if (ValueFormatter.amdx(kind))
			{
				WriteBorderElement(writer, record);
			}
			else if (CharClassifier.aljz(kind))
			{
				WriteExtendedElement(writer, record);
			}
			else if (CharClassifier.aljy(kind))
			{
				WriteRangeElement(writer, record);
			}
			else if (CharClassifier.alkf(kind))
			{
				WriteCellFormat(writer, record);
			}
			// Every record is passed to the state, whichever branch ran or none, so the flags read
			// after the loop cover the whole list.
			state.xxq(record);
		}

		if (state.xxo)
		{
			// With xxk both nodes are written in comparison form with the two context values
			// swapped; with xxg instead, a node pair is followed by one comparison node whose last
			// argument is false; with neither flag, nothing is written for rfu and rfv.
			if (state.xxk)
			{
				WriteComparisonNode(writer, context.rfu(), context.rfv(), state.xxm, state.xxi, true);
				WriteComparisonNode(writer, context.rfv(), context.rfu(), state.xxm, state.xxi, true);
			}
			else if (state.xxg)
			{
				WriteNodePair(writer, context.rfu(), context.rfv(), state.xxm, state.xxi);
				WriteComparisonNode(writer, context.rfv(), context.rfu(), state.xxm, state.xxi, false);
			}

			// This second group uses rfx and rfw with xxn and xxj; unlike the first group,
			// whenever xxh holds but xxl does not, the pair form is always taken.
			if (state.xxh)
			{
				if (state.xxl)
				{
					WriteComparisonNode(writer, context.rfx(), context.rfw(), state.xxn, state.xxj, true);
					WriteComparisonNode(writer, context.rfw(), context.rfx(), state.xxn, state.xxj, true);
				}
				else
				{
					WriteNodePair(writer, context.rfx(), context.rfw(), state.xxn, state.xxj);
					WriteComparisonNode(writer, context.rfw(), context.rfx(), state.xxn, state.xxj, false);
				}
			}

			// The worksheet entry is only reachable when xxo holds, even if xxp is set.
			if (state.xxp)
			{
				WriteWorksheetEntry(writer);
			}
		}

		if (context.rgi())
		{
			WriteSheetData(writer);
		}
		// Properties are always written last and the element opened at the top is then closed, so
		// every path yields one balanced element.
		WriteProperties(writer, context.rfs().rbq());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Nested structure: matching cells, an optional child block, an optional block holding two
	/// group child lists, then version hashes.
	/// </summary>
	private void WriteRangeElement(XmlTextWriter writer, Record record)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null);
		// The whole entry list is scanned for each record, and i is the entry's position in that
		// full list, not a count of matches; an entry whose atcv() returns another record is
		// skipped.
		EntryList tabDrawings = context.rfo();
		for (int i = 0; i < tabDrawings.Count; i++)
		{
			CellFormulaData tabDrawing = tabDrawings.ajpk(i);
			if (tabDrawing.atcv() == record)
			{
				WriteCell(writer, tabDrawing, i);
			}
		}

		if (record.ajrq())
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null);
			WriteChildren(writer, record.ajsw());
			writer.WriteEndElement();
		}

		if (record.ajry())
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null);
			// A value of 150 writes no named value; any other value is formatted by amen before
			// writing.
			if (record.ajsf() != 150)
			{
				WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), ValueFormatter.amen(record.ajsf()));
			}

			// The two group elements are written in a fixed order, the group from ajrz first and
			// then the one from ajsb, inside the enclosing element that closes after them.
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null);
			SectionGroup group = record.ajrz();
			WriteChildren(writer, group.aagz());
			writer.WriteEndElement();

			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null);
			group = record.ajsb();
			WriteChildren(writer, group.aagz());
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		WriteVersionHashes(writer, record);
		writer.WriteEndElement();
	}

	private void WriteExtendedElement(XmlTextWriter writer, Record record)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), null);
		EntryList tabDrawings = context.rfo();
		for (int i = 0; i < tabDrawings.Count; i++)
		{
			CellFormulaData tabDrawing = tabDrawings.ajpk(i);
			if (tabDrawing.atcv() == record)
			{
				WriteCell(writer, tabDrawing, i);
			}
		}

		// A value of 100 writes no named value; any other value is formatted through amen.
		if (record.ajru() != 100)
		{
			WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), ValueFormatter.amen(record.ajru()));
		}

		if (record.ajsa())
		{
			WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}

		// This value is only written when the record's value type is Percent; other types add
		// nothing here.
		if (record.ajsm() == ValueType.Percent)
		{
			WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}

		WriteVersionHashes(writer, record);
		writer.WriteEndElement();
	}

	private void WriteCellFormat(XmlTextWriter writer, Record record)
	{
		// The element is opened according to whether the kind is BeginsWith or EndsWith; any other
		// kind that reached this writer takes the second branch.
		if (record.ajrk() == TokenKind.BeginsWith || record.ajrk() == TokenKind.EndsWith)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), null);
		}
		else
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), null);
		}

		// ContainsText and EndsWith add one named value before the cells; other kinds go straight
		// to the cells.
		if (record.ajrk() == TokenKind.ContainsText || record.ajrk() == TokenKind.EndsWith)
		{
			WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		}

		EntryList tabDrawings = context.rfo();
		for (int i = 0; i < tabDrawings.Count; i++)
		{
			CellFormulaData tabDrawing = tabDrawings.ajpk(i);
			if (tabDrawing.atcv() == record)
			{
				WriteCell(writer, tabDrawing, i);
			}
		}

		WriteVersionHashes(writer, record);
		writer.WriteEndElement();
	}

	private void WriteNamedStyle(XmlTextWriter writer, Record record)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null);
		// The first named value is derived from the record's kind via amdq, and the second is
		// picked by the ajse() flag.
		string st = ValueFormatter.amdq(record.ajrk());
		WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), st);

		string value;
		if (record.ajse())
		{
			value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		}
		else
		{
			value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		}
		WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), value);

		EntryList tabDrawings = context.rfo();
		for (int i = 0; i < tabDrawings.Count; i++)
		{
			CellFormulaData tabDrawing = tabDrawings.ajpk(i);
			if (tabDrawing.atcv() == record)
			{
				WriteCell(writer, tabDrawing, i);
			}
		}

		WriteVersionHashes(writer, record);
		writer.WriteEndElement();
	}

	private void WriteBorderElement(XmlTextWriter writer, Record record)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), null);
		// Same layout as WriteNamedStyle, but the kind is formatted through amcz.
		string stUsing = ValueFormatter.amcz(record.ajrk());
		WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), stUsing);

		string str;
		if (record.ajse())
		{
			str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		}
		else
		{
			str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		}
		WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), str);

		EntryList tabDrawings = context.rfo();
		for (int i = 0; i < tabDrawings.Count; i++)
		{
			CellFormulaData tabDrawing = tabDrawings.ajpk(i);
			if (tabDrawing.atcv() == record)
			{
				WriteCell(writer, tabDrawing, i);
			}
		}

		WriteVersionHashes(writer, record);
		writer.WriteEndElement();
	}

	private void WriteConditionalFormat(XmlTextWriter writer, Record record)
	{
		// The classification is computed once and reused twice: to choose the opening element and
		// to decide the trailing named value.
		bool classified = CharClassifier.alkc(record.ajrk());
		if (classified)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null);
		}
		else
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null);
		}

		string st = ValueFormatter.amem(record.ajrk());
		WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), st);

		string value;
		if (record.ajse())
		{
			value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
		}
		else
		{
			value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
		}
		WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), value);

		EntryList tabDrawings = context.rfo();
		for (int i = 0; i < tabDrawings.Count; i++)
		{
			CellFormulaData tabDrawing = tabDrawings.ajpk(i);
			if (tabDrawing.atcv() == record)
			{
				WriteCell(writer, tabDrawing, i);
			}
		}

		// Child elements are only written when ajrw() is true; otherwise the element holds just
		// the named values, cells and hashes.
		if (record.ajrw())
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), null);
			WriteChildren(writer, record.ajsv());
			writer.WriteEndElement();
		}

		// This value comes from the context, not from the record, so every classified record in
		// the sheet writes the same value; 150 writes nothing.
		if (classified && context.rgn() != 150)
		{
			WriteNamedValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), ValueFormatter.amen(context.rgn()));
		}

		WriteVersionHashes(writer, record);
		writer.WriteEndElement();
	}
}
