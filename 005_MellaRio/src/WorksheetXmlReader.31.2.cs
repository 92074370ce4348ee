/*
 * Reads document-property XML into this reader's workbook. Summary and extended values go into its
 * built-in document properties, and custom entries go into its custom property collection. Each
 * public reader first moves to the first element, checks its local name against a decoded expected
 * name and returns at once if that element is empty. It then walks the children up to the closing
 * tag, mapping each child name to an integer through a dictionary cached in LookupTables and
 * switching on that integer. Children with names not in the table are passed over.
 * ReadCustomProperties hands each matching child to ReadCustomProperty, while ReadPropertySection
 * looks at the first child and dispatches to an external book reader or an external link reader.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Spire.CompoundFile.XLS;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Expects the reader on or before the summary root. Parsed values overwrite the matching
    /// built-in properties, and properties whose elements are absent keep their current values.
    /// </summary>
    public void ReadSummaryProperties(XmlReader reader)
    {
        int key = 11;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", key));
        }
        // Steps over leading nodes such as the XML declaration or whitespace so the name check
        // sees the root element; a reader already on an element does not move.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // The exception message is a decoded prefix followed by the unexpected local name.
        if (reader.LocalName != RecordTableEnumerator.DecodeString("", key))
        {
            throw new XmlException(string.Concat(RecordTableEnumerator.DecodeString("", key), reader.LocalName));
        }
        // An empty root has no children, so the method returns with the reader still on it.
        if (reader.IsEmptyElement)
        {
            return;
        }
        XlsBuiltInDocumentProperties properties = workbook.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
        // Moves from the root start tag to its first child node. The loop ends at the root's end
        // tag because every branch below consumes one whole child or one non-element node.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Text, whitespace and comments between children are stepped over one node at a time.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
                continue;
            }
            // The name-to-index table is built once, on the first child element seen by any call,
            // and kept in LookupTables for reuse. The switch below depends on these index numbers,
            // so a new name needs both an entry here and a matching case.
            if (LookupTables.SummaryPropertyIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(10);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 0);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 1);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 2);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 3);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 4);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 5);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 6);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 7);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 8);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 9);
                LookupTables.SummaryPropertyIndexes = indexes;
            }
            int index;
            // Children whose names are not in the table are skipped together with all their nested
            // content.
            if (!LookupTables.SummaryPropertyIndexes.TryGetValue(name, out index))
            {
                reader.Skip();
                continue;
            }
            switch (index)
            {
                case 0:
                    properties.Category = ReadElementText(reader);
                    break;
                case 1:
                    // DateTime.Parse uses the current culture and throws FormatException on text
                    // it cannot read, which ends the whole read with that exception.
                    properties.CreatedTime = DateTime.Parse(ReadElementText(reader));
                    break;
                case 2:
                    properties.Author = ReadElementText(reader);
                    break;
                case 3:
                    properties.Comments = ReadElementText(reader);
                    break;
                case 4:
                    properties.Keywords = ReadElementText(reader);
                    break;
                case 5:
                    properties.LastAuthor = ReadElementText(reader);
                    break;
                case 6:
                    properties.LastPrinted = DateTime.Parse(ReadElementText(reader));
                    break;
                case 7:
                    properties.LastSaveTime = DateTime.Parse(ReadElementText(reader));
                    break;
                case 8:
                    properties.Subject = ReadElementText(reader);
                    break;
                case 9:
                    properties.Title = ReadElementText(reader);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Follows the same walk as ReadSummaryProperties, but over extended-property children. Numeric
    /// children are parsed with XmlConvert, which uses invariant XSD formats: for example, "12"
    /// gives 12, while "1,200" throws FormatException.
    /// </summary>
    public void ReadExtendedProperties(XmlReader reader)
    {
        int key = 1;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", key));
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != RecordTableEnumerator.DecodeString("", key))
        {
            throw new XmlException(string.Concat(RecordTableEnumerator.DecodeString("", key), reader.LocalName));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        XlsBuiltInDocumentProperties properties = workbook.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
                continue;
            }
            // Fifteen names map to indexes 0 through 14, and each index has a matching case in the
            // switch.
            if (LookupTables.ExtendedPropertyIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(15);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 0);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 1);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 2);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 3);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 4);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 5);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 6);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 7);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 8);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 9);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 10);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 11);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 12);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 13);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 14);
                LookupTables.ExtendedPropertyIndexes = indexes;
            }
            int index;
            if (!LookupTables.ExtendedPropertyIndexes.TryGetValue(name, out index))
            {
                reader.Skip();
                continue;
            }
            switch (index)
            {
                case 0:
                    properties.ApplicationName = ReadElementText(reader);
                    break;
                case 1:
                    properties.Characters = XmlConvert.ToInt32(ReadElementText(reader));
                    break;
                case 2:
                    properties.Company = ReadElementText(reader);
                    break;
                case 3:
                    properties.LineCount = XmlConvert.ToInt32(ReadElementText(reader));
                    break;
                case 4:
                    properties.Manager = ReadElementText(reader);
                    break;
                case 5:
                    properties.MultimediaClipCount = XmlConvert.ToInt32(ReadElementText(reader));
                    break;
                case 6:
                    properties.SlideCount = XmlConvert.ToInt32(ReadElementText(reader));
                    break;
                case 7:
                    properties.PageCount = XmlConvert.ToInt32(ReadElementText(reader));
                    break;
                case 8:
                    properties.ParagraphCount = XmlConvert.ToInt32(ReadElementText(reader));
                    break;
                case 9:
                    properties.PresentationTarget = ReadElementText(reader);
                    break;
                case 10:
                    properties.Template = ReadElementText(reader);
                    break;
                case 11:
                    // The text is taken as whole minutes, so "90" becomes a TimeSpan of 1 hour 30
                    // minutes. Fractional text such as "1.5" fails in ToInt32.
                    properties.EditTime = TimeSpan.FromMinutes((double)XmlConvert.ToInt32(ReadElementText(reader)));
                    break;
                case 12:
                    properties.WordCount = XmlConvert.ToInt32(ReadElementText(reader));
                    break;
                case 13:
                    // This child produces a new custom property under a decoded name rather than
                    // setting a built-in property. Its Blob holds the element text followed by a
                    // decoded suffix, encoded as UTF-16 little-endian; for example, "AB" becomes
                    // the four bytes 41 00 42 00.
                    CustomDocumentPropertyCollection customProperties = (CustomDocumentPropertyCollection)workbook.CustomDocumentProperties;
                    XlsDocumentProperty property = (XlsDocumentProperty)customProperties.Add(RecordTableEnumerator.DecodeString("", key));
                    property.Blob = Encoding.Unicode.GetBytes(string.Concat(ReadElementText(reader), RecordTableEnumerator.DecodeString("", key)));
                    break;
                case 14:
                    // ReadElementContentAsDouble consumes the whole element by itself. A value
                    // above 14, such as 16.0, switches the workbook to Version2010, while 14.0 or
                    // lower leaves the version unchanged.
                    double version = reader.ReadElementContentAsDouble();
                    if (version > 14d)
                    {
                        workbook.Version = ExcelVersion.Version2010;
                    }
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Adds one custom property for each child whose name matches the decoded entry name and skips
    /// all other children.
    /// </summary>
    public void ReadCustomProperties(XmlReader reader)
    {
        int key = 10;
        if (reader == null)
        {
            throw new ArgumentNullException("props");
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != RecordTableEnumerator.DecodeString("", key))
        {
            throw new XmlException(RecordTableEnumerator.DecodeString("", key) + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The explicit cast throws InvalidCastException if the workbook's custom property
        // collection is of another type.
        CustomDocumentPropertyCollection properties = (CustomDocumentPropertyCollection)workbook.CustomDocumentProperties;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            // ReadCustomProperty leaves the reader after the child it handled; without that, this
            // loop would meet the same element again.
            if (reader.LocalName == RecordTableEnumerator.DecodeString("", key))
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
    /// Expects the reader on a property element. It creates an entry in properties keyed by a
    /// decoded attribute's value, sets the entry's type and value from a typed child element, and
    /// finishes with the reader on the node after this element.
    /// </summary>
    public void ReadCustomProperty(XmlReader reader, CustomDocumentPropertyCollection properties)
    {
        int key = 17;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", key));
        }
        if (properties == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", key));
        }
        if (reader.LocalName != RecordTableEnumerator.DecodeString("", key))
        {
            throw new XmlException(string.Concat(RecordTableEnumerator.DecodeString("", key), reader.LocalName));
        }
        XlsDocumentProperty property = null;
        // The attribute value becomes the new property's key in the collection. If the attribute
        // is absent, no entry is created.
        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", key)))
        {
            property = (XlsDocumentProperty)properties.Add(reader.Value);
        }
        // Returns the reader from the attribute to its element, because IsEmptyElement must be
        // read on the element node itself.
        reader.MoveToElement();
        // For a self-closing element, this Read moves past it so the caller's loop keeps
        // advancing.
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
                // Non-element nodes are stepped with Read here, whereas the other readers use
                // Skip.
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
                continue;
            }
            if (LookupTables.CustomPropertyTypeIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(7);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 0);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 1);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 2);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 3);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 4);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 5);
                indexes.Add(RecordTableEnumerator.DecodeString("", key), 6);
                LookupTables.CustomPropertyTypeIndexes = indexes;
            }
            int index;
            if (!LookupTables.CustomPropertyTypeIndexes.TryGetValue(name, out index))
            {
                reader.Skip();
                continue;
            }
            // Each case sets PropertyType first and then the field that holds the matching value.
            // If several typed children appear, the last one read determines both the type and the
            // value.
            switch (index)
            {
                case 0:
                    property.PropertyType = Spire.CompoundFile.XLS.PropertyType.String;
                    property.Text = ReadElementText(reader);
                    break;
                case 1:
                    property.PropertyType = Spire.CompoundFile.XLS.PropertyType.AsciiString;
                    property.Text = ReadElementText(reader);
                    break;
                case 2:
                    property.PropertyType = Spire.CompoundFile.XLS.PropertyType.DateTime;
                    property.DateTime = DateTime.Parse(ReadElementText(reader));
                    break;
                case 3:
                    property.PropertyType = Spire.CompoundFile.XLS.PropertyType.Double;
                    property.Double = XmlConvert.ToDouble(ReadElementText(reader));
                    break;
                case 4:
                    property.PropertyType = Spire.CompoundFile.XLS.PropertyType.Int32;
                    property.Int32 = XmlConvert.ToInt32(ReadElementText(reader));
                    break;
                case 5:
                    property.PropertyType = Spire.CompoundFile.XLS.PropertyType.Int;
                    property.Integer = XmlConvert.ToInt32(ReadElementText(reader));
                    break;
                case 6:
                    property.PropertyType = Spire.CompoundFile.XLS.PropertyType.Bool;
                    // bool.Parse accepts "true" or "false" in any letter case and throws
                    // FormatException on text such as "1".
                    property.Boolean = bool.Parse(ReadElementText(reader));
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        // Consumes this element's end tag so the caller resumes at the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Checks the root element's name, then looks only at the node read right after the root's
    /// start tag. That node selects the external book reader or the external link reader, and any
    /// other name throws XmlException.
    /// </summary>
    internal void ReadPropertySection(XmlReader reader, RelationsCollection relations)
    {
        int key = 0;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", key));
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != RecordTableEnumerator.DecodeString("", key))
        {
            throw new XmlException(RecordTableEnumerator.DecodeString("", key));
        }
        // Only a single Read is done, with no skipping of other node types, so the dispatching
        // child must directly follow the start tag.
        reader.Read();
        string name = reader.LocalName;
        if (name == RecordTableEnumerator.DecodeString("", key))
        {
            // The matched child is passed on with the reader still positioned on it, and the
            // called reader continues from there.
            ReadExternalBookPart(reader, relations);
            return;
        }
        if (name == RecordTableEnumerator.DecodeString("", key))
        {
            ReadExternalLink(reader, relations);
            return;
        }
        throw new XmlException(RecordTableEnumerator.DecodeString("", key));
    }
}
