/*
 * Writes a workbook's custom properties as a standalone XML document onto a writer supplied by the
 * caller. WriteRows emits the root element with two fixed attributes, filters the property
 * collection and passes each remaining property to WriteProperty with a running id. WriteProperty
 * writes one element with name and id attributes and a typed child that holds the value. Element
 * and attribute names come from RecordTableEnumerator.b with a key set in each method.
 */
using System;
using System.Globalization;
using System.Xml;

internal class RowsXmlWriter
{
	private DocumentContext context;

	private PackageWriter packageWriter;

	internal RowsXmlWriter(PackageWriter packageWriter)
	{
		context = packageWriter.workbook;
		this.packageWriter = packageWriter;
	}

	internal void WriteRows(XmlTextWriter writer)
	{
		int key = 4;
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		CustomPropertyCollection properties = context.GetProperties().GetCustomProperties();
		// Ids start at 2 and advance only for written properties: with properties of kinds None,
		// Text and Number, the two that are written get ids 2 and 3.
		int id = 2;
		for (int i = 0; i < properties.GetCount(); i++)
		{
			CustomProperty property = properties.GetItem(i);
			if (property.GetKind() == CellKind.None)
			{
				continue;
			}
			// Names are compared upper-cased, so a property whose name matches in any letter case
			// is skipped.
			if (property.GetName().ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				continue;
			}
			if (property.IsHidden())
			{
				continue;
			}
			WriteProperty(writer, property, id++);
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flush pushes buffered output to the underlying stream; the writer itself is not closed
		// here.
		writer.Flush();
	}

	private void WriteProperty(XmlTextWriter writer, CustomProperty property, int id)
	{
		int key = 16;
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberFormatter.Format(id));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), property.GetName());
		if (property.IsLinked())
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), property.GetLinkSource());
		}
		// text holds the suffix of the child element's name; the switch replaces the default for
		// each kind, and Text keeps it.
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		string value = null;
		switch (property.GetKind())
		{
		case CellKind.Boolean:
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			if (property.GetBoolean())
			{
				value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			else
			{
				value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			break;
		case CellKind.DateTime:
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			// Formatting with the invariant culture keeps the output the same whatever the current
			// culture is.
			value = ((DateTime)property.GetValue()).ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CultureInfo.InvariantCulture);
			break;
		case CellKind.Number:
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			value = property.ToString();
			break;
		case CellKind.Integer:
			// A value equal to int.MaxValue keeps the default suffix rather than the one set here.
			if (property.GetInteger() < int.MaxValue)
			{
				text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			}
			value = property.ToString();
			break;
		case CellKind.Text:
			value = property.ToString();
			break;
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + text);
		writer.WriteString(NumberFormatter.Escape(value));
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
}
