/*
 * Writes a workbook's record list as one XML document. The root element carries attributes built
 * from the record list, followed by one child element per entry. A null entry is written as a
 * single text element. An entry whose ᜁ() is true is written as a sequence of runs, and every
 * other entry is written from its qqh text. WriteText is the shared leaf that every path ends in.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XmlSheetWriter
{
	private Workbook2 m_book;

	private sprᾙ m_parent;

	/// <summary>
	/// The workbook is cached here because WriteRichText needs it to split content into runs.
	/// </summary>
	internal XmlSheetWriter(sprᾙ parent)
	{
		m_book = parent.Workbook;
		m_parent = parent;
	}

	internal void WriteWorksheet(XmlTextWriter writer)
	{
		int key = 6;
		writer.WriteStartDocument(true);
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		// The static ValueConverter2.ryy switch picks which of two values the first root attribute
		// gets.
		if (ValueConverter2.ryy)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), ValueConverter2.rza);
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), ValueConverter2.rzb);
		}
		RecordWriter records = m_book.ola().jss;
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), ValueConverter2.ᜀ(records.ᜀ()));
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), ValueConverter2.ᜅ(records.ᜄ()));
		// The loop bound is the same records.ᜄ() value written in the previous attribute, so udv
		// must hold at least that many entries.
		int count = records.ᜄ();
		for (int i = 0; i < count; i++)
		{
			sprᾈ item = records.udv[i];
			writer.WriteStartElement(RecordTableEnumerator.b("", key));
			// A null entry still gets its own child element, so the children stay one-to-one with
			// the indexes.
			if (item == null)
			{
				WriteText(writer, RecordTableEnumerator.b("", key));
			}
			else if (item.ᜁ())
			{
				WriteRichText(writer, (CellContent)(object)item);
			}
			else
			{
				WritePlainItem(writer, item);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flush pushes the buffered output to the underlying stream but leaves the writer open for
		// the caller.
		writer.Flush();
	}

	private void WritePlainItem(XmlTextWriter writer, sprᾈ item)
	{
		WriteText(writer, item.qqh);
	}

	private void WriteText(XmlTextWriter writer, string text)
	{
		int key = 9;
		string value = ValueConverter2.ᝯ(text);
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		// The extra attribute is added only when ᜡ() accepts the converted value, not the raw
		// text.
		if (ValueConverter2.ᜡ(value))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
		}
		writer.WriteString(value);
		writer.WriteEndElement();
	}

	private void WriteRichText(XmlTextWriter writer, CellContent content)
	{
		int key = 4;
		// Content with no runs falls back to one text element built from qqh.
		if (content.ᜂ().Length == 0)
		{
			WriteText(writer, content.qqh);
			return;
		}
		ArrayList runs = AutoFitItem.ᜀ(content, (CellFormat9)null, m_book);
		for (int i = 0; i < runs.Count; i++)
		{
			AutoFitItem run = (AutoFitItem)runs[i];
			writer.WriteStartElement(RecordTableEnumerator.b("", key));
			// A run with a null ᜁ gets only its text element, with no nested attribute element.
			if (run.ᜁ != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", key));
				AttributeWriter.ᜀ(run.ᜁ, writer, RecordTableEnumerator.b("", key));
				writer.WriteEndElement();
			}
			WriteText(writer, run.jhv);
			writer.WriteEndElement();
		}
	}
}
