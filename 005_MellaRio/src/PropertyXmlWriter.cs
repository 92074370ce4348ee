/*
 * Writes a Workbook5 owner's absw entries as a standalone XML document: a root element with one
 * attribute, then one element per entry, in list order. Each entry's kpu flag picks the form. When
 * it is set, WriteQualifiedEntry writes kpv and kpx through the attribute overload that takes a
 * null namespace, and otherwise WriteEntry writes kpw and kpx.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class PropertyXmlWriter
{
	private Workbook3 workbook;
	private Workbook5 parent;

	internal PropertyXmlWriter(Workbook5 owner)
	{
		workbook = owner.absh;
		parent = owner;
	}

	internal void WriteDocument(XmlTextWriter writer)
	{
		// Passing true marks the declaration standalone. The writer is flushed at the end but not
		// closed, so the caller keeps ownership of it.
		writer.WriteStartDocument(true);
		writer.WriteStartElement(RecordTableEnumerator.b("", 1));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), null, RecordTableEnumerator.b("", 1));
		for (int i = 0; i < parent.absw.Count; i++)
		{
			// The cast throws if any item in absw is not a NamedEntry.
			NamedEntry entry = (NamedEntry)parent.absw[i];
			if (!entry.kpu)
			{
				WriteEntry(writer, entry.kpw, entry.kpx);
			}
			else
			{
				WriteQualifiedEntry(writer, entry.kpv, entry.kpx);
			}
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	private void WriteQualifiedEntry(XmlTextWriter writer, string name, string value)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 1));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), null, name);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), null, value);
		writer.WriteEndElement();
	}

	private void WriteEntry(XmlTextWriter writer, string name, string value)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 17));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 17), name);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 17), value);
		writer.WriteEndElement();
	}
}
