/*
 * Writes a workbook's document properties as an Open Packaging Conventions core-properties XML
 * document. The constructor keeps the evaluation context taken from the export context.
 * WriteCacheXml reads the workbook's property record once, writes the root element with its
 * namespace prefixes, writes one child per property in a fixed order, and then flushes the writer.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Xml;

internal class CacheXmlSerializer
{
	private EvaluationContext context;

	private ExportContext2 exportContext;

	internal CacheXmlSerializer(ExportContext2 exportContext)
	{
		context = exportContext.Context;
		this.exportContext = exportContext;
	}

	/// <summary>
	/// The writer is flushed but never closed, so the caller keeps ownership of it. Text properties
	/// are always written, even when empty.
	/// </summary>
	internal void WriteCacheXml(XmlTextWriter writer)
	{
		RecordTable3 properties = context.GetWorkbook().GetProperties();
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement("cp:coreProperties");
		writer.WriteAttributeString("xmlns", "cp", null, "http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
		writer.WriteAttributeString("xmlns", "dc", null, "http://purl.org/dc/elements/1.1/");
		writer.WriteAttributeString("xmlns", "dcterms", null, "http://purl.org/dc/terms/");
		writer.WriteAttributeString("xmlns", "dcmitype", null, "http://purl.org/dc/dcmitype/");
		writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
		writer.WriteElementString("dc:title", properties.ReadComment());
		writer.WriteElementString("dc:subject", properties.ReadHint());
		writer.WriteElementString("dc:creator", properties.ReadText());
		writer.WriteElementString("cp:keywords", properties.ReadLocale());
		writer.WriteElementString("dc:description", properties.ReadName());
		writer.WriteElementString("cp:lastModifiedBy", properties.ReadLastModifiedBy());
		// DateTime.MinValue means an unset date, so that element is left out. The K specifier
		// appends Z for UTC values, an offset for local ones, and nothing for unspecified ones.
		// For example, a UTC value gives 2020-01-02T03:04:05Z.
		if (properties.ReadTimestamp() > DateTime.MinValue)
		{
			writer.WriteStartElement("cp:lastPrinted", null);
			writer.WriteString(properties.ReadTimestamp().ToString("yyyy-MM-ddTHH:mm:ssK", CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		if (properties.ReadDate() > DateTime.MinValue)
		{
			writer.WriteStartElement("dcterms:created", null);
			// Only the created and modified dates carry the W3CDTF xsi:type, while lastPrinted has
			// none.
			writer.WriteAttributeString("xsi:type", null, "dcterms:W3CDTF");
			writer.WriteString(properties.ReadDate().ToString("yyyy-MM-ddTHH:mm:ssK", CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		if (properties.ReadUpdated() > DateTime.MinValue)
		{
			writer.WriteStartElement("dcterms:modified", null);
			writer.WriteAttributeString("xsi:type", null, "dcterms:W3CDTF");
			writer.WriteString(properties.ReadUpdated().ToString("yyyy-MM-ddTHH:mm:ssK", CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		writer.WriteElementString("cp:category", properties.ReadCode());
		writer.WriteElementString("cp:contentStatus", properties.ReadKey());
		writer.WriteElementString("cp:version", properties.ReadTag());
		// A revision of zero counts as unset and is skipped.
		if (properties.ReadDepth() != 0)
		{
			writer.WriteElementString("cp:revision", ValueFormatter.ToInvariantString(properties.ReadDepth()));
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}
}
