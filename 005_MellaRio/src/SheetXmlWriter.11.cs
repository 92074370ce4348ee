/*
 * Writes a sheet's records as XML through an XmlTextWriter. WriteSheetBody opens the sheet
 * element, may reset the page-layout settings, and writes the shape properties. It then walks the
 * drawing objects and hands each one to a writer chosen by its FormatCode, while a SheetFlags
 * gathers every record to decide which border pairs, sheet entry and row details follow. Each
 * per-kind writer opens one element, writes its own child elements, writes every cell whose atcl()
 * is that same record instance, then calls WriteHashes and closes the element. All of them read
 * the shared Records, and each start element is matched by an end element in the same method.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;


internal partial class SheetXmlWriter {

	private void WriteSheetBody(XmlTextWriter writer)
	{
		// Every element and attribute name in this method comes from RecordTableEnumerator.b with
		// this key.
		int key = 14;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);

		// The reset runs before locked is computed below, so locked reads the page-layout values
		// after any reset.
		if (Records.PageLayout.__nd4735e3a265e16eee03f5971())
		{
			Records.ApplyFlags(false, false);
			Records.PageLayout.SetUseDefaultX(false);
			Records.PageLayout.SetUseDefaultY(false);
			Records.PageLayout.SetLocked(false);
			Records.PageLayout.SetReady(false);
			Records.PageLayout.SetExpanded(false);
		}

		// The mask test passes unless both bits 8 and 16 are set: Flags 24 or 31 fails it, while
		// Flags 8 or 16 passes it and leaves the three page-layout getters to decide.
		bool locked = (Records.Flags & 24) != 24
			&& Records.PageLayout.GetUseDefaultX()
			&& Records.PageLayout.GetUseDefaultY()
			&& Records.PageLayout.IsLocked();

		WriteShapeProperties(writer, Records.PageLayout, RecordTableEnumerator.b("", key), false, locked, Records.PageLayout.GetExpanded());

		SheetFlags flags = new SheetFlags();
		ColumnCollection drawingObjects = Records.DrawingObjects;
		// Only the first matching branch runs, so the order of the tests matters for kinds that
		// satisfy more than one check; a kind that matches no branch writes nothing but still
		// reaches flags.xxd.
		for (int index = 0; index < drawingObjects.Count; index++)
		{
			CellRecord4 record = drawingObjects.mbv(index);
			FormatCode kind = record.ajqy();

			if (FlagChecker.aljv(kind) || FlagChecker.aljy(kind))
			{
				WriteHyperlinkRecord(writer, record);
			}
			else if (FlagChecker.alkc(kind))
			{
				WriteTableRecord(writer, record);
			}
			else if (kind == FormatCode.Comment || kind == FormatCode.Caption || kind == FormatCode.Note || kind == FormatCode.Callout)
			{
				WriteTextRecord(writer, record);
			}
			else if (kind == FormatCode.AreaSeries || kind == FormatCode.LineSeries)
			{
				WriteSeriesRecord(writer, record);
			}
			else if (FlagChecker.aljo(kind))
			{
				WriteProtection(writer, record);
			}
			else if (FlagChecker.aljz(kind))
			{
				WriteAlignment(writer, record);
			}
			else if (FlagChecker.alkb(kind))
			{
				WriteCellRecord(writer, record);
			}
			else if (NumberFormatter3.amdl(kind))
			{
				WriteNumberFormat(writer, record);
			}
			else if (FlagChecker.aljn(kind))
			{
				WriteFill(writer, record);
			}
			else if (FlagChecker.aljm(kind))
			{
				WriteBorder(writer, record);
			}
			else if (FlagChecker.aljt(kind))
			{
				WriteFont(writer, record);
			}

			// xxd is called for every drawing object, written or not, so the flags describe the
			// whole collection before any border output.
			flags.xxd(record);
		}

		if (flags.xxb)
		{
			// When xwx is set, WriteDifference runs twice with the two borders swapped and true as
			// the last argument; otherwise, when xwt is set, a node pair is written first and then
			// one difference with false.
			if (flags.xwx)
			{
				WriteDifference(writer, Records.LeftBorder, Records.TopBorder, flags.xwz, flags.xwv, true);
				WriteDifference(writer, Records.TopBorder, Records.LeftBorder, flags.xwz, flags.xwv, true);
			}
			else if (flags.xwt)
			{
				WriteNodePair(writer, Records.LeftBorder, Records.TopBorder, flags.xwz, flags.xwv);
				WriteDifference(writer, Records.TopBorder, Records.LeftBorder, flags.xwz, flags.xwv, false);
			}

			// The bottom and right borders repeat the left and top pattern, gated by xwu and using
			// xxa and xww; here the node-pair path is the plain else, so it runs whenever xwy is
			// false.
			if (flags.xwu)
			{
				if (flags.xwy)
				{
					WriteDifference(writer, Records.BottomBorder, Records.RightBorder, flags.xxa, flags.xww, true);
					WriteDifference(writer, Records.RightBorder, Records.BottomBorder, flags.xxa, flags.xww, true);
				}
				else
				{
					WriteNodePair(writer, Records.BottomBorder, Records.RightBorder, flags.xxa, flags.xww);
					WriteDifference(writer, Records.RightBorder, Records.BottomBorder, flags.xxa, flags.xww, false);
				}
			}

			if (flags.xxc)
			{
				WriteSheetEntry(writer);
			}
		}

		// Row details are written after the border output and before the page-layout binder's
		// children.
		if (Records.IsAutoFitEnabled())
		{
			WriteRowDetails(writer);
		}

		WriteRecordChildren(writer, Records.PageLayout.GetBinder());
		// Closes the element opened at the start of the method; every branch above leaves the
		// writer balanced.
		writer.WriteEndElement();
	}

	private void WriteBorder(XmlTextWriter writer, CellRecord4 record)
	{
		int key = 12;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);

		CellCollection cells = Records.CellCollection;
		for (int index = 0; index < cells.Count; index++)
		{
			RecordSource source = cells.ajoy(index);
			// Casting both sides to object forces a reference comparison, so only cells whose
			// atcl() returns this exact instance are written, together with their index in
			// CellCollection; each writer scans the whole collection once per record.
			if ((object)source.atcl() == (object)record)
			{
				WriteRecord(writer, source, index);
			}
		}

		// ajre adds one child element holding the inline text from ajsk.
		if (record.ajre())
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			WriteInlineText(writer, record.ajsk());
			writer.WriteEndElement();
		}

		// This block nests: an outer element, an optional named element, then two inline-text
		// children from ajrn and ajrp, all closed at 167.
		if (record.ajrm())
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			// The named element is left out when ajrt() equals 150.
			if (record.ajrt() != 150)
			{
				WriteNamedElement(writer, RecordTableEnumerator.b("", key), NumberFormatter3.ameb(record.ajrt()));
			}

			ElementGroup group;
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			group = record.ajrn();
			WriteInlineText(writer, group.aagm());
			writer.WriteEndElement();
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			group = record.ajrp();
			WriteInlineText(writer, group.aagm());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		WriteHashes(writer, record);
		writer.WriteEndElement();
	}

	private void WriteFill(XmlTextWriter writer, CellRecord4 record)
	{
		int key = 4;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);

		CellCollection cells = Records.CellCollection;
		for (int index = 0; index < cells.Count; index++)
		{
			RecordSource source = cells.ajoy(index);
			if ((object)source.atcl() == (object)record)
			{
				WriteRecord(writer, source, index);
			}
		}

		// The named element is left out when ajri() equals 100.
		if (record.ajri() != 100)
		{
			WriteNamedElement(writer, RecordTableEnumerator.b("", key), NumberFormatter3.ameb(record.ajri()));
		}

		if (record.ajro())
		{
			WriteNamedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}

		// The second optional element is written only for ColorMode.Indexed, after the one gated
		// by ajro.
		if (record.ajsa() == ColorMode.Indexed)
		{
			WriteNamedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}

		WriteHashes(writer, record);
		writer.WriteEndElement();
	}

	private void WriteFont(XmlTextWriter writer, CellRecord4 record)
	{
		int key = 4;

		// Heading and Title take the first start element. Title is also one of the kinds tested at
		// 221, so a Title record gets both that start element and the extra named element, while a
		// Heading gets only the start element.
		if (record.ajqy() == FormatCode.Heading || record.ajqy() == FormatCode.Title)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		}

		if (record.ajqy() == FormatCode.Subtitle || record.ajqy() == FormatCode.Title)
		{
			WriteNamedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}

		CellCollection cells = Records.CellCollection;
		for (int index = 0; index < cells.Count; index++)
		{
			RecordSource source = cells.ajoy(index);
			if ((object)source.atcl() == (object)record)
			{
				WriteRecord(writer, source, index);
			}
		}

		WriteHashes(writer, record);
		writer.WriteEndElement();
	}

	private void WriteAlignment(XmlTextWriter writer, CellRecord4 record)
	{
		int key = 5;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		string alignment = NumberFormatter3.amde(record.ajqy());
		WriteNamedElement(writer, RecordTableEnumerator.b("", key), alignment);

		string value;
		// ajrs chooses between two strings for the second named element. The same pattern appears
		// in WriteNumberFormat and WriteProtection.
		if (record.ajrs())
		{
			value = RecordTableEnumerator.b("", key);
		}
		else
		{
			value = RecordTableEnumerator.b("", key);
		}
		WriteNamedElement(writer, RecordTableEnumerator.b("", key), value);

		CellCollection cells = Records.CellCollection;
		for (int index = 0; index < cells.Count; index++)
		{
			RecordSource source = cells.ajoy(index);
			if ((object)source.atcl() == (object)record)
			{
				WriteRecord(writer, source, index);
			}
		}

		WriteHashes(writer, record);
		writer.WriteEndElement();
	}

	private void WriteNumberFormat(XmlTextWriter writer, CellRecord4 record)
	{
		int key = 11;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		string format = NumberFormatter3.amcn(record.ajqy());
		WriteNamedElement(writer, RecordTableEnumerator.b("", key), format);

		string value;
		if (record.ajrs())
		{
			value = RecordTableEnumerator.b("", key);
		}
		else
		{
			value = RecordTableEnumerator.b("", key);
		}
		WriteNamedElement(writer, RecordTableEnumerator.b("", key), value);

		CellCollection cells = Records.CellCollection;
		for (int index = 0; index < cells.Count; index++)
		{
			RecordSource source = cells.ajoy(index);
			if ((object)source.atcl() == (object)record)
			{
				WriteRecord(writer, source, index);
			}
		}

		WriteHashes(writer, record);
		writer.WriteEndElement();
	}

	private void WriteProtection(XmlTextWriter writer, CellRecord4 record)
	{
		int key = 7;
		// flagged decides both which start element opens and, at 349, whether the DefaultWidth
		// element is written.
		bool flagged = FlagChecker.aljq(record.ajqy());

		if (!flagged)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
		}

		string protection = NumberFormatter3.amea(record.ajqy());
		WriteNamedElement(writer, RecordTableEnumerator.b("", key), protection);

		string value;
		if (record.ajrs())
		{
			value = RecordTableEnumerator.b("", key);
		}
		else
		{
			value = RecordTableEnumerator.b("", key);
		}
		WriteNamedElement(writer, RecordTableEnumerator.b("", key), value);

		CellCollection cells = Records.CellCollection;
		for (int index = 0; index < cells.Count; index++)
		{
			RecordSource source = cells.ajoy(index);
			if ((object)source.atcl() == (object)record)
			{
				WriteRecord(writer, source, index);
			}
		}

		// ajrk adds an element with the inline text from ajsj, written after the matching cells.
		if (record.ajrk())
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
			WriteInlineText(writer, record.ajsj());
			writer.WriteEndElement();
		}

		// DefaultWidth is read from the shared Records rather than from the record, so every
		// flagged protection record writes the same value, and none when it equals 150.
		if (flagged && Records.DefaultWidth != 150)
		{
			WriteNamedElement(writer, RecordTableEnumerator.b("", key), NumberFormatter3.ameb(Records.DefaultWidth));
		}

		// WriteHashes is always the last child before the closing element in each per-kind writer.
		WriteHashes(writer, record);
		writer.WriteEndElement();
	}
}
