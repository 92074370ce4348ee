/*
 * Serializes the custom properties of a WorkbookWriter2 as one XML document: WriteDocument opens a
 * root element, walks CustomProperties in index order and hands each entry to WriteLinkedProperty
 * or WriteProperty, which each emit one child element carrying two attributes, then closes the
 * root and flushes the writer.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SettingsXmlWriter
{
	#region Fields
	private WorkbookContext3 workbook;
	private WorkbookWriter2 wbimpl;
	#endregion

	#region Methods
	internal SettingsXmlWriter(WorkbookWriter2 wb)
	{
		workbook = wb.Workbook;
		wbimpl = wb;
	}

	internal void WriteDocument(XmlTextWriter writer)
	{
		// Passing true emits standalone="yes" in the XML declaration.
		writer.WriteStartDocument(true);
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, 8));
		writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 8), null, RecordTableEnumerator.b(string.Empty, 8));
		for (int i = 0; i < wbimpl.CustomProperties.Count; i++)
		{
			// The cast throws InvalidCastException if an entry is not a CustomProperty, leaving
			// the document unfinished.
			CustomProperty info = (CustomProperty)wbimpl.CustomProperties[i];
			if (info.IsLinkedToContent)
			{
				WriteLinkedProperty(writer, info.LinkTarget, info.Value);
			}
			else
			{
				WriteProperty(writer, info.Name, info.Value);
			}
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flush pushes buffered output through; the writer itself stays open for the caller.
		writer.Flush();
	}

	private void WriteLinkedProperty(XmlTextWriter writer, string linkTarget, string value)
	{
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, 4));
		writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 4), null, linkTarget);
		writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 4), null, value);
		writer.WriteEndElement();
	}

	private void WriteProperty(XmlTextWriter writer, string name, string value)
	{
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, 14));
		writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 14), name);
		writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, 14), value);
		writer.WriteEndElement();
	}
	#endregion
}
