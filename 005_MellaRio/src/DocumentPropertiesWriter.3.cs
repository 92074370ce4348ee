/*
 * Writes the workbook's core document properties to an XML writer as a standalone document. It
 * writes one root element with five attributes, then one child element per property. The text
 * properties are always written. The three dates and the revision are written only when set. The
 * constructor takes the workbook from the package writer that creates this object.
 */
using System;
using System.Globalization;
using System.Xml;

internal partial class DocumentPropertiesWriter
{
    private Workbook2 workbook;

    private WorkbookPackageWriter packageWriter;

    internal DocumentPropertiesWriter(WorkbookPackageWriter writer)
    {
        // Taking the workbook from the package writer means the properties come from the same
        // workbook that the package writes.
        workbook = writer.workbook;
        packageWriter = writer;
    }

    internal void WriteProperties(XmlTextWriter writer)
    {
        writer.WriteStartDocument(true);
        writer.WriteStartElement("");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");
        writer.WriteAttributeString("", "", null, "");

        CoreProperties properties = workbook.GetDocumentProperties().GetCoreProperties();
        writer.WriteElementString("", properties.GetTitle());
        writer.WriteElementString("", properties.GetSubject());
        writer.WriteElementString("", properties.GetAuthor());
        writer.WriteElementString("", properties.GetKeywords());
        writer.WriteElementString("", properties.GetComments());
        writer.WriteElementString("", properties.GetLastAuthor());

        // A date equal to DateTime.MinValue counts as unset and produces no element, so a workbook
        // that was never printed has no last-printed element.
        if (properties.GetLastPrinted() > DateTime.MinValue)
        {
            writer.WriteStartElement("", null);
            DateTime lastPrinted = properties.GetLastPrinted();
            // The invariant culture keeps the date text the same on every machine, whatever its
            // regional settings.
            writer.WriteString(lastPrinted.ToString("", CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        if (properties.GetCreated() > DateTime.MinValue)
        {
            writer.WriteStartElement("", null);
            writer.WriteAttributeString("", null, "");
            DateTime created = properties.GetCreated();
            writer.WriteString(created.ToString("", CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        if (properties.GetModified() > DateTime.MinValue)
        {
            writer.WriteStartElement("", null);
            writer.WriteAttributeString("", null, "");
            DateTime modified = properties.GetModified();
            writer.WriteString(modified.ToString("", CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        writer.WriteElementString("", properties.GetCategory());
        writer.WriteElementString("", properties.GetContentStatus());
        writer.WriteElementString("", properties.GetManager());

        // A revision of zero is treated as unset and is left out.
        if (properties.GetRevision() != 0)
        {
            writer.WriteElementString("", ValueConverter.FormatInt(properties.GetRevision()));
        }

        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flushing sends the buffered output to the underlying stream before the caller continues.
        writer.Flush();
    }
}
