internal partial class WorksheetXmlWriter
{
    #region Methods

    /// <summary>
    /// Saves the doc prop app.
    /// </summary>
    public void WriteExtendedProperties(System.Xml.XmlWriter writer)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(spr0003.aicu1(3022));
        }

        writer.WriteStartDocument(true);
        writer.WriteStartElement(spr0003.aicu1(3022), spr0003.aicu1(3022));
        // The built-in properties are cast to the concrete collection type because the counts and
        // text fields read below come from it.
        MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties properties = this.aibg.BuiltInDocumentProperties as MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties;
        // Each WriteElementIfChanged call passes a value together with a sentinel default (null
        // for text, int.MinValue for counts), and the order of these calls sets the order of the
        // child elements in the output.
        WriteElementIfChanged(writer, spr0003.aicu1(3022), properties.ApplicationName, null);

        WriteElementIfChanged(writer, spr0003.aicu1(3022), properties.Characters, int.MinValue);
        WriteElementIfChanged(writer, spr0003.aicu1(3022), properties.Company, null);

        WriteElementIfChanged(writer, spr0003.aicu1(3022), properties.LineCount, int.MinValue);

        WriteElementIfChanged(writer, spr0003.aicu1(3022), properties.Manager, null);

        WriteElementIfChanged(writer, spr0003.aicu1(3022), properties.MultimediaClipCount, int.MinValue);

        WriteElementIfChanged(writer, spr0003.aicu1(3022), properties.SlideCount, int.MinValue);

        WriteElementIfChanged(writer, spr0003.aicu1(3022), properties.PageCount, int.MinValue);

        WriteElementIfChanged(writer, spr0003.aicu1(3022), properties.ParagraphCount, int.MinValue);

        WriteElementIfChanged(writer, spr0003.aicu1(3022), properties.PresentationTarget, null);

        WriteElementIfChanged(writer, spr0003.aicu1(3022), properties.Template, null);
        // EditTime uses TimeSpan.MinValue as its unset marker, so an element is written only for a
        // set time, and then as whole minutes.
        System.TimeSpan editTime = properties.EditTime;
        if (editTime != System.TimeSpan.MinValue)
        {
            // The cast truncates toward zero: an edit time of 90.75 minutes is written as 90.
            int totalMinutes = (int)editTime.TotalMinutes;
            writer.WriteElementString(spr0003.aicu1(3022), totalMinutes.ToString());
        }

        WriteElementIfChanged(writer, spr0003.aicu1(3022), properties.WordCount, int.MinValue);
        // One entry of the custom collection, returned by eyu for a fixed key, supplies a further
        // element of this part; when eyu finds nothing the element is omitted.
        CustomPropertyCollection customProperties = (CustomPropertyCollection)this.aibg.CustomDocumentProperties;
        MellaRio.DocumentProperty property = customProperties.eyu(spr0003.aicu1(3022)) as MellaRio.DocumentProperty;
        if (property != null)
        {
            byte[] blob = property.Blob;
            // The blob is decoded as UTF-16 little-endian over its full length, and the last
            // character of the decoded text is dropped before it is written.
            string text = System.Text.Encoding.Unicode.GetString(blob, 0, blob.Length);
            text = text.Remove(text.Length - 1);
            writer.WriteElementString(spr0003.aicu1(3022), text);
        }

        // The virtual hook runs after all fixed elements, so an override's elements are placed
        // inside the same root, just before it is closed.
        this.WriteAdditionalExtendedProperties(writer);
        // This closes only the root element; no WriteEndDocument call follows in this method.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes additional doc prop app values.
    /// </summary>
    protected virtual void WriteAdditionalExtendedProperties(System.Xml.XmlWriter writer)
    {
        // The base hook passes the same string as both element name and value, with null as the
        // default.
        WriteElementIfChanged(writer, spr0003.aicu1(732), spr0003.aicu1(732), null);
    }

    /// <summary>
    /// Writes the doc prop core app.
    /// </summary>
    public void WriteCoreProperties(System.Xml.XmlWriter writer)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        // Most text values here are read through the interface; only the created and modified
        // times need the concrete collection type.
        MellaRio.Core.IBuiltInDocumentProperties properties = this.aibg.BuiltInDocumentProperties;
        writer.WriteStartDocument(true);
        // The root is coreProperties in the package core-properties namespace; the xmlns
        // attributes below declare the cp, dc, dcterms and xsi prefixes once on the root for all
        // child elements.
        writer.WriteStartElement(@"cp", @"coreProperties", @"http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
        writer.WriteAttributeString("xmlns", @"cp", null, @"http://schemas.openxmlformats.org/package/2006/metadata/core-properties");
        writer.WriteAttributeString("xmlns", @"dc", null, @"http://purl.org/dc/elements/1.1/");
        writer.WriteAttributeString("xmlns", @"dcterms", null, @"http://purl.org/dc/terms/");
        writer.WriteAttributeString("xmlns", @"xsi", null, @"http://www.w3.org/2001/XMLSchema-instance");
        // The last argument selects the prefix, "dc" for Dublin Core fields and "cp" for package
        // core fields; the call order fixes the element order.
        WriteElementIfChanged(writer, @"category", properties.Category, null, @"dc");
        WriteElementIfChanged(writer, @"creator", properties.Author, null, @"dc");
        WriteElementIfChanged(writer, @"description", properties.Comments, null, @"dc");
        WriteElementIfChanged(writer, @"keywords", properties.Keywords, null, @"cp");
        WriteElementIfChanged(writer, @"lastModifiedBy", properties.LastAuthor, null, @"cp");
        // Created and last-save times go through WriteDateTimeElement, which writes nothing for an
        // unset date.
        this.WriteDateTimeElement(writer, @"created", (properties as MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties).CreatedTime);
        this.WriteDateTimeElement(writer, @"modified", (properties as MellaRio.Core.Spreadsheet.Collections.XlsBuiltInDocumentProperties).LastSaveTime);
        WriteElementIfChanged(writer, @"subject", properties.Subject, null, @"dc");
        System.DateTime lastPrinted = properties.LastPrinted;
        // DateTime.MinValue marks a document that was never printed; any other value is converted
        // to UTC before formatting.
        if (lastPrinted != System.DateTime.MinValue)
        {
            System.DateTime universalTime = lastPrinted.ToUniversalTime();
            string text = universalTime.ToString("yyyy-MM-ddTHH:mm:ssZ");
            writer.WriteElementString(@"lastPrinted", @"http://schemas.openxmlformats.org/package/2006/metadata/core-properties", null, text);
        }

        WriteElementIfChanged(writer, @"title", properties.Title, null, @"dc");
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one date element for the core part, typed as dcterms:W3CDTF and holding the value
    /// converted to UTC.
    /// </summary>
    private void WriteDateTimeElement(System.Xml.XmlWriter writer, string name, System.DateTime value)
    {
        // Only the date part is compared, so a value on DateTime.MinValue's date counts as unset
        // even when it carries a time of day, and no element is produced.
        if (value.Date == System.DateTime.MinValue)
        {
            return;
        }

        writer.WriteStartElement(@"http://purl.org/dc/terms/", name, null);
        writer.WriteAttributeString(@"type", @"http://www.w3.org/2001/XMLSchema-instance", null, @"dcterms:W3CDTF");
        System.DateTime universalTime = value.ToUniversalTime();
        string text = universalTime.ToString("yyyy-MM-ddTHH:mm:ssZ");
        writer.WriteRaw(text);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Saves the doc prop custom.
    /// </summary>
    public void WriteCustomProperties(System.Xml.XmlWriter writer)
    {
        // As in the other writers, a null writer throws before anything is written.
        if (writer == null)
            throw new System.ArgumentNullException(@"writer");

        writer.WriteStartDocument(true);
        writer.WriteStartElement(@"Properties", @"http://schemas.openxmlformats.org/officeDocument/2006/custom-properties");
        writer.WriteAttributeString(@"xmlns", MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), null, @"http://schemas.openxmlformats.org/officeDocument/2006/custom-properties");
        // The same custom collection read by WriteExtendedProperties is enumerated here by index.
        CustomPropertyCollection properties = (CustomPropertyCollection)this.aibg.CustomDocumentProperties;

        // Ids start at 2 and rise only for properties that are written, so skipped entries leave
        // no gaps: for entries A, _PID_GUID, B, A gets 2 and B gets 3.
        int id = 2;
        int index = 0;
        // The count is read once, before the loop starts.
        int count = properties.Count;
        for (; index < count; index++)
        {
            Spire.CompoundFile.XLS.XlsDocumentProperty property = properties[index];
            // Entries with these two reserved names are left out of the custom-properties part.
            if (property.Name != @"_PID_GUID" && property.Name != @"_PID_HLINKS")
            {
                this.WriteCustomProperty(writer, property, id);
                id++;
            }
        }

        // This closes the Properties root; as in the other writers, the document is not ended
        // here.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one property element: a fixed fmtid, the caller's id and the name as attributes, then
    /// one typed value child.
    /// </summary>
    private void WriteCustomProperty(System.Xml.XmlWriter writer, Spire.CompoundFile.XLS.XlsDocumentProperty property, int id)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(@"writer");
        }

        // A null property throws before the element is started, so no half-written element is left
        // behind.
        if (property == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }

        writer.WriteStartElement(@"property");
        this.WriteStringAttributeIfChanged(writer, @"fmtid", @"{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", string.Empty);
        this.WriteIntAttributeIfChanged(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), id, int.MinValue);
        this.WriteStringAttributeIfChanged(writer, @"name", property.Name, string.Empty);
        Spire.CompoundFile.XLS.PropertyType propertyType = property.PropertyType;
        // Only the listed types write a value child; any other type leaves the property element
        // with its attributes only.
        switch (propertyType)
        {
            case Spire.CompoundFile.XLS.PropertyType.Int32:
                string int32Text = property.Int32.ToString();
                writer.WriteElementString(@"vt", @"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes", null, int32Text);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Double:
                // Invariant formatting keeps the decimal separator a period, so 1.5 is written as
                // "1.5" and not "1,5" under cultures that use a comma.
                string doubleText = property.Double.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                writer.WriteElementString(@"vt", @"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes", null, doubleText);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Bool:
                string boolText = property.Boolean.ToString();
                // Boolean.ToString yields "True" or "False", so lowering it gives "true" or
                // "false".
                boolText = boolText.ToLower(System.Globalization.CultureInfo.InvariantCulture);
                writer.WriteElementString(@"vt", @"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes", null, boolText);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Int:
                string intText = property.Integer.ToString();
                writer.WriteElementString(@"vt", @"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes", null, intText);
                break;
            // AsciiString and String values both write the property's Text unchanged.
            case Spire.CompoundFile.XLS.PropertyType.AsciiString:
                writer.WriteElementString(@"vt", @"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes", null, property.Text);
                break;
            case Spire.CompoundFile.XLS.PropertyType.String:
                writer.WriteElementString(@"vt", @"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes", null, property.Text);
                break;
            case Spire.CompoundFile.XLS.PropertyType.DateTime:
                // Date values are converted to UTC and formatted the same way as the dates in the
                // core part.
                System.DateTime universalTime = property.DateTime.ToUniversalTime();
                string dateText = universalTime.ToString("yyyy-MM-ddTHH:mm:ssZ");
                writer.WriteElementString(@"vt", @"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes", null, dateText);
                break;
        }

        // This closes the property element started at the top of the method.
        writer.WriteEndElement();
    }

    #endregion
}
