/*
 * Serializes the workbook's document properties into three XML property parts: extended
 * application properties, core properties, and custom properties. The data comes from the built-in
 * and custom property collections reached through aido. Each public method takes a caller-supplied
 * XmlWriter and writes a standalone declaration and one root element, then closes that root. The
 * hyperlink base custom property goes into the extended part as plain text and is skipped when the
 * custom part is written. Dates in both the core and custom parts are converted to UTC and
 * formatted with FILETIME_FORMAT.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using Spire.CompoundFile.XLS;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    public void WriteExtendedProperties(XmlWriter writer)
    {
        if (writer == null) { throw new ArgumentNullException("writer"); }

        // The true argument makes the declaration standalone="yes"; the same call opens the core
        // and custom parts.
        writer.WriteStartDocument(true);
        writer.WriteStartElement(OpcRelationship.TAG_PROPERTIES, Namespaces.ExtendedProperties);

        XlsBuiltInDocumentProperties props = aido.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
        // String properties pass null as the last argument and counts pass int.MinValue, the same
        // unset-value style the EditTime check below applies explicitly.
        SavePropValue(writer, PropertyNames.APP_NAME, props.ApplicationName, null);
        SavePropValue(writer, PropertyNames.CHARACTERS, props.Characters, int.MinValue);
        SavePropValue(writer, PropertyNames.COMMPANY, props.Company, null);
        SavePropValue(writer, PropertyNames.LINES, props.LineCount, int.MinValue);
        SavePropValue(writer, PropertyNames.MANAGER, props.Manager, null);
        SavePropValue(writer, PropertyNames.MULTIMEDIA_CLIPS, props.MultimediaClipCount, int.MinValue);
        SavePropValue(writer, PropertyNames.SLIDES, props.SlideCount, int.MinValue);
        SavePropValue(writer, PropertyNames.PAGES, props.PageCount, int.MinValue);
        SavePropValue(writer, PropertyNames.PARAGRAPHS, props.ParagraphCount, int.MinValue);
        SavePropValue(writer, PropertyNames.PRESENTATION, props.PresentationTarget, null);
        SavePropValue(writer, PropertyNames.TEMPLATE, props.Template, null);

        // TimeSpan.MinValue marks an unset edit time, so no element is written in that case.
        TimeSpan timeValue = props.EditTime;
        if (timeValue != TimeSpan.MinValue)
        {
            // The cast truncates rather than rounds, so an edit time of 90.7 minutes is written as
            // 90.
            int minutes = (int)timeValue.TotalMinutes;
            writer.WriteElementString(PropertyNames.TOTAL_TIME, minutes.ToString());
        }
        SavePropValue(writer, PropertyNames.TOTAL_TIME, props.WordCount, int.MinValue);

        CustomPropertyCollection customProperties = (CustomPropertyCollection)aido.CustomDocumentProperties;
        // The hyperlink base is kept among the custom properties but written here as an extended
        // element. WriteCustomProperties skips it by name so it appears in only one part.
        DocumentProperty prop = customProperties.fbb(PropertyNames.HYPERLINKBASE) as DocumentProperty;
        if (prop != null)
        {
            byte[] blob = prop.Blob;
            // The blob is decoded as UTF-16 and its last character is dropped before writing.
            string value = Encoding.Unicode.GetString(blob, 0, blob.Length); value = value.Remove(value.Length - 1);
            writer.WriteElementString(PropertyNames.HYPERLINKBASE, value);
        }

        // Runs before the root is closed, so anything an override writes lands inside the extended
        // properties element.
        WriteAdditionalProperties(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Overridable hook for extra extended-property elements. The default writes a single property
    /// through SavePropValue.
    /// </summary>
    protected virtual void WriteAdditionalProperties(XmlWriter writer)
    {
        SavePropValue(writer, RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4), null);
    }

    /// <summary>
    /// Saves document shared part.
    /// </summary>
    /// <param name="writer">Output writer.</param>
    public void WriteCoreProperties(XmlWriter writer)
    {
        if (writer == null) 
            throw new ArgumentNullException("writer");

        IBuiltInDocumentProperties builtInProps = aido.BuiltInDocumentProperties;
        DateTime dt;
        string strValue;

        writer.WriteStartDocument(true);
        // The root declares the dc, dcterms, dcmitype and xsi prefixes. The child elements and the
        // xsi type attribute written by SaveDTPropValue rely on these prefixes resolving.
        writer.WriteStartElement(Tags.cp, OpcRelationship.TAG_COREPROPERTIES, Tags.cpns);
        writer.WriteAttributeString(
            AttributeNames.DC, Tags.xmlns, null, Namespaces.OAPackageSchema);
        writer.WriteAttributeString(
            AttributeNames.DCTERMS, Tags.xmlns, null, Namespaces.DublicCore);
        writer.WriteAttributeString(
            AttributeNames.DCMITYPE, Tags.xmlns, null, Namespaces.DublicCoreType);
        writer.WriteAttributeString(
            AttributeNames.XSI, Tags.xmlns, null, Namespaces.XmlSchemaInstance);
        SavePropValue(writer, TagNames.CATEGORY, builtInProps.Category, null, Tags.cp);
        SavePropValue(writer, TagNames.CREATOR, builtInProps.Author, null, Tags.dc);
        SavePropValue(writer, TagNames.DESCRIPTION, builtInProps.Comments, null, Tags.dc);
        SavePropValue(writer, TagNames.KEYWORDS, builtInProps.Keywords, null, Tags.cp);
        SavePropValue(writer, TagNames.LAST_MODIFIED_BY, builtInProps.LastAuthor, null, Tags.cp);
        SaveDTPropValue(writer, TagNames.CREATED, (builtInProps as XlsBuiltInDocumentProperties).CreatedTime);
        SaveDTPropValue(writer, TagNames.LAST_MODIFIED, (builtInProps as XlsBuiltInDocumentProperties).LastSaveTime);
        SavePropValue(writer, TagNames.SUBJECT, builtInProps.Subject, null, Tags.dc);
        // DateTime.MinValue means the document was never printed, and the element is then omitted.
        dt = builtInProps.LastPrinted;
        if (dt != DateTime.MinValue)
        {
            dt = dt.ToUniversalTime();
            strValue = dt.ToString(FILETIME_FORMAT);

            writer.WriteElementString(TagNames.LAST_PRINTED, Tags.cp, null, strValue);
        }
        SavePropValue(writer, TagNames.TITLE, builtInProps.Title, null, Tags.dc);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Saves document custom part.
    /// </summary>
    /// <param name="writer">Output writer.</param>
    public void WriteCustomProperties(XmlWriter writer)
    {
        if (writer == null) 
            throw new ArgumentNullException("writer");

        writer.WriteStartDocument(true);
        writer.WriteStartElement(Tags.properties, Namespaces.ExtendedCustomProperties);
        writer.WriteAttributeString(Tags.xmlns, Tags.vt, null, Namespaces.VTypes);

        CustomPropertyCollection customProps = (CustomPropertyCollection)aido.CustomDocumentProperties;
        // nID is advanced only when a property is actually written, so the ids stay contiguous.
        // For example, properties A, hyperlink base, B are written as A = 2 and B = 3.
        int nID = 2; // Custom property identifiers start from 2
        int i = 0, nCount = customProps.Count;
        XlsDocumentProperty prop;

        while (i < nCount)
        {
            prop = customProps[i];
            // Both excluded names are compared exactly with the ordinal string equality operator.
            if (prop.Name != PropertyNames.HYPERLINKBASE && prop.Name != RecordTableEnumerator.b("", 9))
            {
                SaveProperty(writer, prop, nID++);
            }
            ++i;
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Saves single property from CompoundFile.XLS.XlsDocumentProperty.
    /// </summary>
    /// <param name="writer">Output writer.</param>
    /// <param name="prop">Property.</param>
    /// <param name="nID">Id of property.</param>
    private void SaveProperty(XmlWriter writer, XlsDocumentProperty prop, int nID)
    {
        if (writer == null) 
            throw new ArgumentNullException("writer");
        if (prop == null)
            throw new ArgumentNullException("prop");

        // Each property becomes one element carrying nID and the property name as attributes. Its
        // value is a single typed child chosen by the switch below.
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        WriteStringAttribute(writer, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2), string.Empty);
        WriteIntAttribute(writer, RecordTableEnumerator.b("", 2), nID, int.MinValue);
        WriteStringAttribute(writer, RecordTableEnumerator.b("", 2), prop.Name, string.Empty);

        switch (prop.PropertyType)
        {
            // Both string kinds are written as the same wide-string vt element.
            case PropertyType.AsciiString:
                writer.WriteElementString(Tags.vt, Tags.vlpwstr, null, prop.Text);
                break;
            case PropertyType.String:
                writer.WriteElementString(Tags.vt, Tags.vlpwstr, null, prop.Text);
                break;
            case PropertyType.Bool:
                bool boolean = prop.Boolean;
                string value = boolean.ToString();
                // bool.ToString yields "True" or "False", so it is lowercased to give "true" or
                // "false".
                value = value.ToLower(CultureInfo.InvariantCulture);
                writer.WriteElementString(Tags.vt, Tags.vbool, null, value);
                break;
            // Int and Int32 both map to the 4-byte integer vt element.
            case PropertyType.Int:
                int integer = prop.Integer;
                string strValue = integer.ToString();
                writer.WriteElementString(Tags.vt, Tags.vi4, null, strValue); break;
            case PropertyType.Int32:
                int int32 = prop.Int32;
                string value32 = int32.ToString();
                writer.WriteElementString(Tags.vt, Tags.vi4, null, value32);
                break;
            case PropertyType.Double:
                double number = prop.Double;
                // Invariant formatting keeps the decimal point, so 1.5 is never written as "1,5"
                // under a comma-decimal culture.
                string r8 = number.ToString(CultureInfo.InvariantCulture.NumberFormat);
                writer.WriteElementString(Tags.vt, Tags.vr8, null, r8);
                break;
            case PropertyType.DateTime:
                DateTime dt = prop.DateTime;
                // Converting to UTC before formatting means the written instant does not depend on
                // the machine's time zone.
                dt = dt.ToUniversalTime();
                string filetime = dt.ToString(FILETIME_FORMAT);
                writer.WriteElementString(Tags.vt, Tags.vfiletime, null, filetime);
                break;
        }
        // A property type without a case still gets its element and attributes, just no value
        // child.
        writer.WriteEndElement();
    }

    #region Private methods

    /// <summary>
    /// Writes one dcterms date element typed as W3CDTF through xsi:type. The date is converted to
    /// UTC and formatted with FILETIME_FORMAT.
    /// </summary>
    private void SaveDTPropValue(XmlWriter writer, string tagName, DateTime value)
    {
        // Only the date part is compared, so any time on the first day of year 1 counts as unset
        // and nothing is written.
        if (value.Date != DateTime.MinValue)
        {
            string strValue;

            writer.WriteStartElement(Tags.dcterms, tagName, null);
            writer.WriteAttributeString(AttributeNames.TYPE, Namespaces.XsiNamespace, null, Tags.dcterms + ":" + Tags.W3CDTF);
            DateTime dt = value.ToUniversalTime();
            strValue = dt.ToString(FILETIME_FORMAT);

            // WriteRaw emits the formatted text without XML escaping.
            writer.WriteRaw(strValue);

            writer.WriteEndElement();
        }
    }
    #endregion
}
