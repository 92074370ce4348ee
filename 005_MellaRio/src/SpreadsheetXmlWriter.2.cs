/*
 * Writes records into an XML document, each method emitting one element per record through the
 * XmlTextWriter it is given. Each method opens an element, writes named values through
 * WriteNamedValue, then scans the context's list from rfo() and passes each cell whose atcv()
 * equals the record to WriteCell with that cell's position in the list. Some values are written
 * only when they differ from 0 or 150, or when a flag on the record is set. WriteStartElement and
 * WriteEndElement calls are paired inside every branch, so nested children close before their
 * parent. WriteRangeEntries and WriteTextEntries call WriteVersionHashes last, before closing the
 * record's element.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetXmlWriter
{
	/// <summary>
	/// Writes the mode from ajse(), the record's cells, ajsh() only when it is non-zero, and ajsn()
	/// every time.
	/// </summary>
	private void WriteColumnEntries(XmlTextWriter writer, Record record)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 2), null);
		string mode = record.ajse() ? RecordTableEnumerator.b("", 2) : RecordTableEnumerator.b("", 2);
		WriteNamedValue(writer, RecordTableEnumerator.b("", 2), mode);
		EntryList entries = context.rfo();
		// The index passed to WriteCell is the cell's position in the whole list, not a count of
		// matches. With five entries where items 1 and 3 belong to this record, WriteCell runs
		// with 1 and then 3.
		for (int index = 0; index < entries.Count; index++)
		{
			CellFormulaData cell = entries.ajpk(index);
			if (cell.atcv() == record)
			{
				WriteCell(writer, cell, index);
			}
		}
		if (record.ajsh() != 0)
		{
			WriteNamedValue(writer, RecordTableEnumerator.b("", 2), ValueFormatter.amen(record.ajsh()));
		}
		WriteNamedValue(writer, RecordTableEnumerator.b("", 2), ValueFormatter.amen(record.ajsn()));
		writer.WriteEndElement();
	}

	/// <summary>
	/// The first value written depends on whether the record's TokenKind is 49.
	/// </summary>
	private void WriteCellStyleEntries(XmlTextWriter writer, Record record)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
		string kind = (record.ajrk() == (TokenKind)49) ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3);
		WriteNamedValue(writer, RecordTableEnumerator.b("", 3), kind);
		string mode = record.ajse() ? RecordTableEnumerator.b("", 3) : RecordTableEnumerator.b("", 3);
		WriteNamedValue(writer, RecordTableEnumerator.b("", 3), mode);
		EntryList entries = context.rfo();
		for (int index = 0; index < entries.Count; index++)
		{
			CellFormulaData cell = entries.ajpk(index);
			if (cell.atcv() == record)
			{
				WriteCell(writer, cell, index);
			}
		}
		// A value of 150 is left out. Every other value, including 0, is written.
		if (record.ajsf() != 150)
		{
			WriteNamedValue(writer, RecordTableEnumerator.b("", 3), ValueFormatter.amen(record.ajsf()));
		}
		// ajsg() and ajrr() are written together or not at all, and only when ajsl() is false.
		if (!record.ajsl())
		{
			string first = ValueFormatter.amcy(record.ajsg());
			WriteNamedValue(writer, RecordTableEnumerator.b("", 3), first);
			WriteNamedValue(writer, RecordTableEnumerator.b("", 3), ValueFormatter.amcy(record.ajrr()));
		}
		WriteNamedValue(writer, RecordTableEnumerator.b("", 3), ValueFormatter.amen(record.ajsk()));
		// border is used only to test for presence. The child element's content comes from ajsu(),
		// not from border.
		BorderInfo border = record.ajrv();
		if (border != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
			WriteChildren(writer, record.ajsu());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// TokenKinds 45 and 48 select a different element name than every other kind. Unlike
	/// WriteColumnEntries, no ajsn() value follows.
	/// </summary>
	private void WriteSignedValue(XmlTextWriter writer, Record record)
	{
		if (record.ajrk() == (TokenKind)45 || record.ajrk() == (TokenKind)48)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
		}
		string mode = record.ajse() ? RecordTableEnumerator.b("", 10) : RecordTableEnumerator.b("", 10);
		WriteNamedValue(writer, RecordTableEnumerator.b("", 10), mode);
		EntryList entries = context.rfo();
		for (int index = 0; index < entries.Count; index++)
		{
			CellFormulaData cell = entries.ajpk(index);
			if (cell.atcv() == record)
			{
				WriteCell(writer, cell, index);
			}
		}
		if (record.ajsh() != 0)
		{
			WriteNamedValue(writer, RecordTableEnumerator.b("", 10), ValueFormatter.amen(record.ajsh()));
		}
		writer.WriteEndElement();
	}

	private void WriteRangeEntries(XmlTextWriter writer, Record record)
	{
		// TokenKind 43 selects its own element name. It also gates the context-level value near
		// the end of this method.
		if (record.ajrk() != (TokenKind)43)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
		}
		string kind = ValueFormatter.amen(record.ajrk());
		WriteNamedValue(writer, RecordTableEnumerator.b("", 1), kind);
		string mode = record.ajse() ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1);
		WriteNamedValue(writer, RecordTableEnumerator.b("", 1), mode);
		EntryList entries = context.rfo();
		for (int index = 0; index < entries.Count; index++)
		{
			CellFormulaData cell = entries.ajpk(index);
			if (cell.atcv() == record)
			{
				WriteCell(writer, cell, index);
			}
		}
		// Each flag adds a wrapper element only when it is set. WriteChildren fills that wrapper
		// from the matching collection.
		if (record.ajrw())
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
			WriteChildren(writer, record.ajsv());
			writer.WriteEndElement();
		}
		if (record.ajrq())
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
			WriteChildren(writer, record.ajsw());
			writer.WriteEndElement();
		}
		// This block builds an outer element holding an optional ajsf() value and then two child
		// elements, filled from ajrz() and ajsb() in that order. The final WriteEndElement closes
		// the outer element.
		if (record.ajry())
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
			if (record.ajsf() != 150)
			{
				WriteNamedValue(writer, RecordTableEnumerator.b("", 1), ValueFormatter.amen(record.ajsf()));
			}
			writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
			SectionGroup group = record.ajrz();
			WriteChildren(writer, group.aagz());
			writer.WriteEndElement();
			writer.WriteStartElement(RecordTableEnumerator.b("", 1), null);
			group = record.ajsb();
			WriteChildren(writer, group.aagz());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		// This value is written for every record, whatever its flags.
		WriteNamedValue(writer, RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
		// rgn() is read from the shared context, not from the record. It is written only for kind
		// 43 and only when it is not 150.
		if (record.ajrk() == (TokenKind)43 && context.rgn() != 150)
		{
			WriteNamedValue(writer, RecordTableEnumerator.b("", 1), ValueFormatter.amen(context.rgn()));
		}
		// This must run before the closing WriteEndElement so the hashes nest inside this record's
		// element.
		WriteVersionHashes(writer, record);
		writer.WriteEndElement();
	}

	private void WriteTextEntries(XmlTextWriter writer, Record record)
	{
		// isText picks the element name. It also decides whether the context's rgn() value and the
		// single-string amcy text are written.
		bool isText = CharClassifier.alkc(record.ajrk());
		if (isText)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
		}
		string typeName;
		string operatorName;
		// This amcy overload returns two strings through out parameters. Both are written in
		// order, before the mode.
		ValueFormatter.amcy(record.ajrk(), out typeName, out operatorName);
		WriteNamedValue(writer, RecordTableEnumerator.b("", 10), typeName);
		WriteNamedValue(writer, RecordTableEnumerator.b("", 10), operatorName);
		string mode = record.ajse() ? RecordTableEnumerator.b("", 10) : RecordTableEnumerator.b("", 10);
		WriteNamedValue(writer, RecordTableEnumerator.b("", 10), mode);
		EntryList entries = context.rfo();
		for (int index = 0; index < entries.Count; index++)
		{
			CellFormulaData cell = entries.ajpk(index);
			if (cell.atcv() == record)
			{
				WriteCell(writer, cell, index);
			}
		}
		if (record.ajsi() != 0)
		{
			WriteNamedValue(writer, RecordTableEnumerator.b("", 10), ValueFormatter.amen(record.ajsi()));
		}
		if (record.ajsf() != 150)
		{
			WriteNamedValue(writer, RecordTableEnumerator.b("", 10), ValueFormatter.amen(record.ajsf()));
		}
		if (isText && context.rgn() != 150)
		{
			WriteNamedValue(writer, RecordTableEnumerator.b("", 10), ValueFormatter.amen(context.rgn()));
		}
		if (isText)
		{
			string text = ValueFormatter.amcy(record.ajrk());
			// When amcy returns null for the kind, no text value is written.
			if (text != null)
			{
				WriteNamedValue(writer, RecordTableEnumerator.b("", 10), text);
			}
		}
		BorderInfo border = record.ajrv();
		// The child element needs both ajrt() to be true and a non-null border. Its content still
		// comes from ajsu().
		if (record.ajrt() && border != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
			WriteChildren(writer, record.ajsu());
			writer.WriteEndElement();
		}
		WriteVersionHashes(writer, record);
		writer.WriteEndElement();
	}
}
