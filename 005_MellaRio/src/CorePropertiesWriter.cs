/*
 * Writes a workbook's core document properties, such as title, creator, dates and revision, to a
 * caller-supplied XML writer as one standalone XML document. The constructor keeps the package and
 * its workbook, and each call to WriteCoreProperties reads the current settings from the
 * workbook's parser. It declares the namespace prefixes on the root element, writes the text
 * properties, adds dates and revision only when they hold a value, then closes the document and
 * flushes.
 */
using System;
using System.Xml;

//Core properties, title, modified date etc.

internal class CorePropertiesWriter
{
    internal CorePropertiesWriter(PackageDocument input)
    {
        workBook = input.Workbook;
        package = input;
    }

    /// <summary>
    /// The writer must be at the start of its output, because a new document with standalone set to
    /// yes is begun here.
    /// </summary>
    internal void WriteCoreProperties(XmlTextWriter writer)
    {
        writer.WriteStartDocument(true);
        writer.WriteStartElement("coreProperties");
        // The prefixes are declared as attributes on the root element so that the xsi:type values
        // written later can refer to them.
        writer.WriteAttributeString("xmlns", "cp", null, "http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
        writer.WriteAttributeString("xmlns", "dc", null, "http://purl.org/dc/elements/1.1/");
        writer.WriteAttributeString("xmlns", "dcterms", null, "http://purl.org/dc/terms/");
        writer.WriteAttributeString("xmlns", "dcmitype", null, "http://purl.org/dc/dcmitype/");
        writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
        // Settings are read fresh on every call, so later changes to the workbook are picked up.
        SheetSettings myProperties = workBook.GetParser().GetDocumentSettings();
        writer.WriteElementString("title", myProperties.getTitle());
        writer.WriteElementString("creator", myProperties.getCreator());
        writer.WriteElementString("lastModifiedBy", myProperties.getLastModifiedBy());
        writer.WriteElementString("keywords", myProperties.getKeywords());
        writer.WriteElementString("subject", myProperties.getSubject());
        writer.WriteElementString("description", myProperties.getDescription());

        // DateTime.MinValue counts as unset, so a default date is left out. The "s" format with
        // the invariant culture gives yyyy-MM-ddTHH:mm:ss whatever the machine's culture.
        if (myProperties.getLastPrinted() > DateTime.MinValue)
        {
            writer.WriteStartElement("lastPrinted", null);
            writer.WriteString(myProperties.getLastPrinted().ToString("s", System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        if (myProperties.getModified() > DateTime.MinValue)
        {
            writer.WriteStartElement("modified", null);
            // Modified and created are typed as dcterms:W3CDTF, while lastPrinted carries no type
            // attribute.
            writer.WriteAttributeString("xsi:type", null, "dcterms:W3CDTF");
            writer.WriteString(myProperties.getModified().ToString("s", System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        if (myProperties.getCreated() > DateTime.MinValue)
        {
            writer.WriteStartElement("created", null);
            writer.WriteAttributeString("xsi:type", null, "dcterms:W3CDTF");
            writer.WriteString(myProperties.getCreated().ToString("s", System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        writer.WriteElementString("category", myProperties.getCategory());
        writer.WriteElementString("contentStatus", myProperties.getContentStatus());
        writer.WriteElementString("version", myProperties.getVersion());

        // A revision of 0 counts as unset and is left out.
        if (myProperties.getRevision() != 0)
        {
            writer.WriteElementString("revision", ValueFormatter.MakeString(myProperties.getRevision()));
        }

        writer.WriteEndElement();  // coreProperties
        writer.WriteEndDocument();
        // Flush sends buffered output onward, and the writer stays open for its owner to close.
        writer.Flush();
    }   //  WriteCoreProperties
    
    
    
    Workbook3 workBook;
    PackageDocument package;
    
}   // class
