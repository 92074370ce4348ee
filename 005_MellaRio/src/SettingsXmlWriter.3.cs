/*
 * Writes the workbook's document settings as a standalone XML document onto the writer passed in.
 * After the root element and its two attributes, the application, security, company, manager and
 * app-version elements are always written. Each count, the total time and the hyperlink base
 * follow only when they hold a value, in the order the code lists them. Element names come from
 * RecordTableEnumerator.b with key 11.
 */
using System;
using System.Xml;

internal partial class SettingsXmlWriter
{
	private DocumentContext context;

	private PackageWriter packageWriter;

	internal SettingsXmlWriter(PackageWriter packageWriter)
	{
		context = packageWriter.workbook;
		this.packageWriter = packageWriter;
	}

	internal void WriteSettings(XmlTextWriter writer)
	{
		int key = 11;
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		DocumentSettings settings = context.GetProperties().GetDocumentSettings();
		// These five elements are written whatever their values are.
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), settings.GetApplication());
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberFormatter.Format(settings.GetSecurity()));
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), settings.GetCompany());
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), settings.GetManager());
		writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), settings.GetAppVersion());
		// Zero or negative counts are left out entirely rather than written as 0.
		if (settings.GetPages() > 0)
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberFormatter.Format(settings.GetPages()));
		}
		if (settings.GetWords() > 0)
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberFormatter.Format(settings.GetWords()));
		}
		if (settings.GetCharacters() > 0)
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberFormatter.Format(settings.GetCharacters()));
		}
		if (settings.GetLines() > 0)
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberFormatter.Format(settings.GetLines()));
		}
		if (settings.GetParagraphs() > 0)
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberFormatter.Format(settings.GetParagraphs()));
		}
		// Total time is multiplied by 60 and truncated: 1.5 gives 90, and 0.01 passes the check
		// but is written as 0.
		if (settings.GetTotalTime() > 0.0)
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberFormatter.Format((int)(settings.GetTotalTime() * 60.0)));
		}
		if (settings.GetCharactersWithSpaces() > 0)
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), NumberFormatter.Format(settings.GetCharactersWithSpaces()));
		}
		// The hyperlink base is written only when the settings contain the named entry and its
		// value is not the empty string.
		if (settings.Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) && settings.GetHyperlinkBase() != "")
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), settings.GetHyperlinkBase());
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flushes buffered output; closing the writer is left to the caller.
		writer.Flush();
	}
}
