/*
 * Reads an XML document whose checked root holds record elements, each naming an entry and
 * carrying value elements in a second namespace, and stores each value through the workbook's cell
 * factory. ReadRecords validates the root with ReadRoot, hands each matching child to
 * ReadRecordAttributes and skips other nodes. ReadRecordAttributes picks the target and lets
 * SetPropertyValue convert each value by its element's local name. ReadRoot must run first,
 * because it sets the whitespace mode and atomizes the namespace strings the later comparisons
 * use.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class CustomPropertiesReader
{
    private WorkbookContext context;
    /// <summary>
    /// Set only by ReadRoot from the reader's name table, so they are the same string instances the
    /// reader returns as NamespaceURI and can be compared with ReferenceEquals.
    /// </summary>
    private string propertiesNamespace;
    private string variantTypesNamespace;
    private CellFactory cellFactory;

    internal CustomPropertiesReader(WorkbookContext context)
    {
        this.context = context;
        this.cellFactory = this.context.wjd.ola().ᜟ();
    }

    internal void ReadRecords(XmlTextReader reader)
    {
        this.ReadRoot(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 9))
            {
                this.ReadRecordAttributes(reader);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    internal void ReadRecordAttributes(XmlTextReader reader)
    {
        string name = reader.GetAttribute(RecordTableEnumerator.b("", 16));
        // A record with no name or no content is skipped whole and adds nothing.
        if (reader.IsEmptyElement || name == null || name.Length == 0)
        {
            reader.Skip();
            return;
        }

        // property stays null unless the second attribute is present. Each value below goes to
        // property when it is set, and otherwise to the cell factory under the record's name.
        sprᴢ property = null;
        string linkSource = reader.GetAttribute(RecordTableEnumerator.b("", 16));
        if (linkSource != null)
        {
            property = this.cellFactory.ᜀ(name, linkSource);
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Only child elements in the second namespace carry values; all others are skipped.
            // Each value element's local name is passed on to choose the conversion.
            if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.variantTypesNamespace))
            {
                string localName = reader.LocalName;
                string value = ValueConverter2.ᝬ(reader.ReadElementString());
                this.SetPropertyValue(property, name, value, localName);
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes the record's end tag so the caller's loop resumes at the next sibling.
        reader.ReadEndElement();
    }

    private void SetPropertyValue(sprᴢ property, string name, string value, string valueType)
    {
        // The local name is checked against fixed type names in this order. One is parsed as a
        // date with a fixed invariant-culture format, three as integers, two as doubles and one as
        // a boolean. Any other name is stored as the raw string.
        try
        {
            if (valueType == RecordTableEnumerator.b("", 16))
            {
                DateTime date = DateTime.ParseExact(value, RecordTableEnumerator.b("", 16), CultureInfo.InvariantCulture);
                if (property != null)
                {
                    property.ᜀ(date);
                }
                else
                {
                    this.cellFactory.ᜀ(name, date);
                }

                return;
            }

            if (valueType == RecordTableEnumerator.b("", 16)
                || valueType == RecordTableEnumerator.b("", 16)
                || valueType == RecordTableEnumerator.b("", 16))
            {
                int number = ValueConverter2.ᝌ(value);
                if (property != null)
                {
                    property.ᜀ(number);
                }
                else
                {
                    this.cellFactory.ᜀ(name, number);
                }

                return;
            }

            if (valueType == RecordTableEnumerator.b("", 16)
                || valueType == RecordTableEnumerator.b("", 16))
            {
                double real = ValueConverter2.ᝍ(value);
                if (property != null)
                {
                    property.ᜀ(real);
                }
                else
                {
                    this.cellFactory.ᜀ(name, real);
                }

                return;
            }

            if (valueType == RecordTableEnumerator.b("", 16))
            {
                // The lowercased text is compared with one fixed string, and any other text stores
                // false.
                bool flag = value.ToLower().Equals(RecordTableEnumerator.b("", 16));
                if (property != null)
                {
                    property.ᜀ(flag);
                }
                else
                {
                    this.cellFactory.ᜀ(name, flag);
                }

                return;
            }

            if (property != null)
            {
                property.ᜀ(value);
            }
            else
            {
                this.cellFactory.ᜁ(name, value);
            }
        }
        catch
        {
            // Any failure while converting or storing, such as text that does not fit the date
            // format, falls back to storing the raw string, so a bad value does not abort the
            // read.
            if (property != null)
            {
                property.ᜀ(value);
            }
            else
            {
                this.cellFactory.ᜁ(name, value);
            }
        }
    }

    private void ReadRoot(XmlTextReader reader)
    {
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        XmlNameTable nameTable = reader.NameTable;
        this.propertiesNamespace = nameTable.Add(RecordTableEnumerator.b("", 13));
        this.variantTypesNamespace = nameTable.Add(RecordTableEnumerator.b("", 13));
        reader.MoveToContent();
        if (reader.NodeType != XmlNodeType.Element
            || !object.ReferenceEquals(reader.NamespaceURI, this.propertiesNamespace)
            || reader.LocalName != RecordTableEnumerator.b("", 13))
        {
            throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 13));
        }
    }
}
