/*
 * Reads workbook data back from XML: custom document properties, and external links such as linked
 * workbooks and OLE links. Each reader method expects the XmlReader on its own start element,
 * checks the element name against a value from RecordTableEnumerator.b, walks the child elements
 * and mostly leaves the reader past its end tag so the caller's loop can go on. Custom properties
 * are added to the workbook's CustomDocumentProperties collection, and each one's type and value
 * come from the name of a child element. External links are looked up by relation id through
 * ResolveExternWorkbook, and the collected names, URL and worksheets are attached to the returned
 * XlsExternWorkbook.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.CompoundFile.XLS;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Deserialize custom document properties.
    /// </summary>
    public void ReadCustomProperties(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        // Moves past the XML declaration, whitespace and comments, so a reader that has not read
        // anything yet is accepted.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        // If the root name does not match, the XmlException message ends with the name that was
        // found.
        if (reader.LocalName != RecordTableEnumerator.b("", 17))
            throw new XmlException(RecordTableEnumerator.b("", 17) + reader.LocalName);
        // An empty root means there are no properties, so the collection is left unchanged.
        if (reader.IsEmptyElement)
            return;

        // Properties are added straight into the workbook's own collection, so the runtime type
        // must be CustomPropertyCollection or the cast throws.
        CustomPropertyCollection properties = (CustomPropertyCollection)workbook.CustomDocumentProperties;
        reader.Read();
        // The loop stops on the root's end tag and leaves the reader on it, not past it.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Skip moves past text nodes and whole unknown subtrees, so each pass of the loop
                // moves the reader forward.
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                ReadCustomProperty(reader, properties);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Adds one property named by an attribute, then lets the child elements set its type and
    /// value; more than one typed child means the last one wins.
    /// </summary>
    public void ReadCustomProperty(XmlReader reader, CustomPropertyCollection properties)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (properties == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        if (reader.LocalName != RecordTableEnumerator.b("", 2))
            throw new XmlException(RecordTableEnumerator.b("", 2) + reader.LocalName);

        XlsDocumentProperty property = null;
        // The object returned by Add is cast to XlsDocumentProperty, so the collection must create
        // that type.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
            property = (XlsDocumentProperty)properties.Add(reader.Value);
        // MoveToAttribute leaves the reader on the attribute node, so this step is needed before
        // IsEmptyElement and Read can refer to the element.
        reader.MoveToElement();

        // A property with no children is kept with no value, and Read moves past it so the
        // caller's loop can continue.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string valueType = reader.LocalName;
            if (valueType == RecordTableEnumerator.b("", 2))
            {
                property.PropertyType = PropertyType.String;
                property.Text = ReadElementText(reader);
            }
            else if (valueType == RecordTableEnumerator.b("", 2))
            {
                property.PropertyType = PropertyType.AsciiString;
                property.Text = ReadElementText(reader);
            }
            else if (valueType == RecordTableEnumerator.b("", 2))
            {
                property.PropertyType = PropertyType.DateTime;
                // DateTime.Parse uses the current culture, so the date text must match that
                // culture's format or a FormatException is thrown.
                property.DateTime = DateTime.Parse(ReadElementText(reader));
            }
            else if (valueType == RecordTableEnumerator.b("", 2))
            {
                property.PropertyType = PropertyType.Double;
                // XmlConvert uses the culture-invariant XSD format, so "1.5" parses as 1.5
                // whatever the locale.
                property.Double = XmlConvert.ToDouble(ReadElementText(reader));
            }
            else if (valueType == RecordTableEnumerator.b("", 2))
            {
                property.PropertyType = PropertyType.Int32;
                property.Int32 = XmlConvert.ToInt32(ReadElementText(reader));
            }
            else if (valueType == RecordTableEnumerator.b("", 2))
            {
                property.PropertyType = PropertyType.Int;
                // Parsed the same way as the Int32 case, but stored through the Integer setter
                // with a different PropertyType.
                property.Integer = XmlConvert.ToInt32(ReadElementText(reader));
            }
            else if (valueType == RecordTableEnumerator.b("", 2))
            {
                property.PropertyType = PropertyType.Bool;
                // bool.Parse accepts "true" or "False" in any casing but rejects "1" and "0".
                property.Boolean = bool.Parse(ReadElementText(reader));
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the property's end tag.
        reader.Read();
    }

    /// <summary>
    /// Deserialize external links.
    /// </summary>
    internal void ReadRelations(XmlReader reader, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();
        if (reader.LocalName != RecordTableEnumerator.b("", 4))
            throw new XmlException(RecordTableEnumerator.b("", 4));

        // Dispatch uses the very next node, with no whitespace skipped in between, so a whitespace
        // node there has an empty LocalName and reaches the exception below.
        reader.Read();
        string linkType = reader.LocalName;
        if (linkType == RecordTableEnumerator.b("", 4))
        {
            ReadExternalWorkbook(reader, relations);
            return;
        }
        if (linkType == RecordTableEnumerator.b("", 4))
        {
            ReadExternalLink(reader, relations);
            return;
        }
        throw new XmlException(RecordTableEnumerator.b("", 4));
    }

    private void ReadExternalLink(XmlReader reader, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != RecordTableEnumerator.b("", 1))
            throw new XmlException(RecordTableEnumerator.b("", 1));

        string relationId = null;
        // The relation id comes from a namespace-qualified attribute; it stays null if that
        // attribute is missing.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1)))
            relationId = reader.Value;

        // No sheet names are passed for an OLE link; ReadExternalWorkbook passes the names list it
        // read.
        XlsExternWorkbook externWorkbook = ResolveExternWorkbook(relations, relationId, null);
        // Add returns the index of the new extern name, which is then used to fetch that name's
        // record.
        int nameIndex = externWorkbook.ExternNames.Add(RecordTableEnumerator.b("", 1));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
            externWorkbook.ProgramId = reader.Value;

        // The flags set below mark the name as an OLE link, not an OLE object and not built-in,
        // with advise and picture requested.
        ExternNameDefinition definition = externWorkbook.ExternNames.GetByIndex(nameIndex).GetRecord();
        definition.SetWantAdvise(true);
        definition.SetBuiltIn(false);
        definition.SetWantPicture(true);
        definition.SetOleLink(true);
        definition.SetOle(false);

        RelationEntry relation = relations[relationId];
        // Percent escapes are decoded, so "a%20b" becomes "a b".
        string url = Uri.UnescapeDataString(relation.GetTarget());
        // The prefix is removed only when the URL starts with it exactly; otherwise the URL is
        // kept as it is.
        if (url.StartsWith(RecordTableEnumerator.b("", 1)))
            url = url.Substring(RecordTableEnumerator.b("", 1).Length);
        externWorkbook.URL = url;
        // Skip moves past the whole link element.
        reader.Skip();
    }

    private void ReadExternalWorkbook(XmlReader reader, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != RecordTableEnumerator.b("", 5))
            throw new XmlException(RecordTableEnumerator.b("", 5));

        string relationId = null;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5)))
            relationId = reader.Value;

        List<string> sheetNames = null;
        XlsExternWorkbook externWorkbook = null;
        // An empty element creates no extern workbook.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string elementName = reader.LocalName;
            if (elementName == RecordTableEnumerator.b("", 5))
            {
                // The extern workbook is only resolved here, so this child must come before the
                // URL and names children, which use it.
                sheetNames = ReadStringItems(reader);
                externWorkbook = ResolveExternWorkbook(relations, relationId, sheetNames);
            }
            else if (elementName == RecordTableEnumerator.b("", 5))
            {
                ReadExternalUrl(reader, externWorkbook);
            }
            else if (elementName == RecordTableEnumerator.b("", 5))
            {
                ReadExternNames(reader, externWorkbook);
            }
            else
            {
                // Any element other than the three known ones stops reading with an exception.
                throw new XmlException(RecordTableEnumerator.b("", 5));
            }
        }
        // Consumes the external-book end tag.
        reader.Read();
    }

    private void ReadExternNames(XmlReader reader, XlsExternWorkbook externWorkbook)
    {
        if (reader.LocalName != RecordTableEnumerator.b("", 5))
            throw new XmlException();
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        // Moves from the start tag to the first child.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 5))
            {
                ReadExternName(reader, externWorkbook);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the names list's end tag.
        reader.Read();
    }

    private void ReadExternName(XmlReader reader, XlsExternWorkbook externWorkbook)
    {
        if (reader.LocalName != RecordTableEnumerator.b("", 12))
            throw new XmlException();

        string name = null;
        // If the attribute is missing, Add is called with a null name.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
            name = reader.Value;
        externWorkbook.ExternNames.Add(name);
    }

    private void ReadExternalUrl(XmlReader reader, XlsExternWorkbook externWorkbook)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (externWorkbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (reader.LocalName != RecordTableEnumerator.b("", 14))
            throw new XmlException();
        // On an empty element, Skip moves the reader past it.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                // Each matching child is passed to ReadWorksheets together with the extern
                // workbook.
                ReadWorksheets(reader, externWorkbook);
            }
            else
            {
                reader.Skip();
            }
        }
        // The reader is on the end tag here, and Skip moves it just past that tag.
        reader.Skip();
    }
}
