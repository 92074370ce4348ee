internal partial class DocumentPropertiesWriter {
    private WorkbookContext2 workbook;

    private BookContext book;

    /// <summary>
    /// Keeps both the whole context and its siu member. WriteDocumentProperties reads every value
    /// through the siu member.
    /// </summary>
    internal DocumentPropertiesWriter(BookContext context) {
        this.workbook = context.siu;
        this.book = context;
    }

    internal void WriteDocumentProperties(System.Xml.XmlTextWriter writer) {
        SummaryInfo info;
        System.DateTime serverModified;
        System.DateTime sourceModified;
        System.DateTime appVersion;

        // Passing true makes the XML declaration carry standalone="yes".
        writer.WriteStartDocument(true);
        // The propertySet root stays open until the end of the method, so every property element
        // below becomes its child, in this fixed order.
        writer.WriteStartElement("propertySet");
        writer.WriteAttributeString("xmlns", "vt", null, "http://schemas.microsoft.com/office/2006/documentPropertiesCustom");
        writer.WriteAttributeString("xmlns", "dt", null, "uuid:C2F41010-65B3-11d1-A29F-00AA00C14882");
        writer.WriteAttributeString("xmlns", "ds", null, "http://schemas.microsoft.com/office/2006/metadata/customXsn");
        writer.WriteAttributeString("xmlns", null, null, "http://schemas.microsoft.com/office/2006/metadata/propertiesCustom");
        writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
        // The summary object is fetched once, and every element value below comes from it.
        info = this.workbook.ras().hub();
        // Elements written with WriteElementString appear unconditionally, whatever their value.
        writer.WriteElementString("_2006", info.anfp());
        writer.WriteElementString("_010101", info.anfh());
        writer.WriteElementString("PublishFlag", info.aneq());
        writer.WriteElementString("TemplateUrl", info.aneu());
        writer.WriteElementString("IsMacroEnabled", info.anew());
        writer.WriteElementString("extentElementCount", info.ExtentElementCount());
        // DateTime.MinValue marks an unset time, so the element is left out unless the value is
        // later than MinValue. The "s" format with the invariant culture gives the sortable
        // pattern yyyy-MM-ddTHH:mm:ss, with no offset and no fractional seconds.
        if (info.anfg() > System.DateTime.MinValue) {
            writer.WriteStartElement("ServerSodLastModifiedTime");
            serverModified = info.anfg();
            writer.WriteString(serverModified.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        // Unlike ServerSodLastModifiedTime, this element also gets an attribute named dt with the
        // value dateTime.tz.
        if (info.aner() > System.DateTime.MinValue) {
            writer.WriteStartElement("SourceModified");
            writer.WriteAttributeString("dt", null, "dateTime.tz");
            sourceModified = info.aner();
            writer.WriteString(sourceModified.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        if (info.anex() > System.DateTime.MinValue) {
            writer.WriteStartElement("DapAppVersion");
            writer.WriteAttributeString("dt", null, "dateTime.tz");
            appVersion = info.anex();
            writer.WriteString(appVersion.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        writer.WriteElementString("IsNavCacheStructureValid", info.aney());
        writer.WriteElementString("IsWeekNOStandard", info.anez());
        writer.WriteElementString("FirstDayOfTheWeek", info.anfa());
        // A zero page id leaves the SODPageId element out entirely. A non-zero id is formatted
        // through Int32Formatter.anrw.
        if (info.anfm() != 0) {
            writer.WriteElementString("SODPageId", Int32Formatter.anrw(info.anfm()));
        }

        // This closes propertySet before the document is ended. Flush pushes the buffered output
        // on, but the writer is not closed here, so the caller keeps ownership of it.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

}
