/*
 * Reads an XML document into an ArrayList of PageSetup2 objects. ReadList first calls
 * ReadRootElement, which sets whitespace handling, adds strings to the reader's name table and
 * checks the root element. ReadList then walks the root's children and hands each matching
 * non-empty element to ReadItem. ReadItem reads that element's attributes and then its child
 * elements, using ReadAttributes for one kind of child and a single attribute for another.
 * ParseFlag and ParseDimension convert attribute text to bool and double. ReadRootElement must run
 * first, because ReadList compares namespaces by reference against the string it stores.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class StyleParser
{
    /// <summary>
    /// Name-table copy of a namespace string, set by ReadRootElement; ReadList compares
    /// reader.NamespaceURI to it with ReferenceEquals, which relies on the reader returning names
    /// from that same name table.
    /// </summary>
    private string namespaceUri;
    private string secondAtom;
    private string thirdAtom;

    /// <summary>
    /// Returns null when the root element is empty; otherwise returns a list, which is empty if no
    /// child matches. It throws FormulaException through ReadRootElement when the root does not
    /// match, and leaves the reader on the root's end tag.
    /// </summary>
    internal ArrayList ReadList(XmlTextReader reader)
    {
        int key = 6;
        ReadRootElement(reader);
        if (reader.IsEmptyElement)
        {
            return null;
        }
        ArrayList list = new ArrayList();
        // Moves past the root start tag to its first child node.
        reader.Read();
        // The loop advances on every pass, because ReadItem consumes through the item's end tag
        // and Skip moves past the current node.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Skips whitespace, comments and processing instructions, so the check below sees an
            // element or the end tag.
            reader.MoveToContent();
            // Empty elements are skipped because ReadItem reads into content and ends with
            // ReadEndElement, which needs an end tag.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, namespaceUri)
                && reader.LocalName == RecordTableEnumerator.b("", key)
                && !reader.IsEmptyElement)
            {
                PageSetup2 item = ReadItem(reader);
                list.Add(item);
            }
            else
            {
                reader.Skip();
            }
        }
        return list;
    }

    /// <summary>
    /// Fills a new PageSetup2 from the element's attributes, then from its child elements, and
    /// consumes the element's end tag.
    /// </summary>
    private PageSetup2 ReadItem(XmlTextReader reader)
    {
        int key = 11;
        PageSetup2 item = new PageSetup2();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.SourceText = reader.Value;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.shapeSizeSpec = reader.Value;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    // Any value other than the compared string gives true; a later child read by
                    // ReadAttributes can overwrite this.
                    item.IsAutoScale = reader.Value != RecordTableEnumerator.b("", key);
                }
            }
            // Returns from the last attribute to the element, so the following Read steps into its
            // content.
            reader.MoveToElement();
        }
        // Safe to enter content, since ReadList only passes non-empty elements.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadAttributes(reader, item);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                // The attribute is read before Skip, because Skip moves past the element; a null
                // result leaves IsAnchored unchanged.
                string anchored = reader.GetAttribute(RecordTableEnumerator.b("", key));
                reader.Skip();
                if (anchored != null)
                {
                    item.IsAnchored = ParseFlag(anchored);
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the item's end tag so the caller's loop continues at the next sibling.
        reader.ReadEndElement();
        return item;
    }

    /// <summary>
    /// Copies a child element's attributes onto item. Margins go through ParseDimension, which
    /// returns 0 on bad text, and booleans go through ParseFlag, which throws FormulaException on
    /// unrecognised text. The final Skip moves past the whole child element, including any content.
    /// </summary>
    private void ReadAttributes(XmlTextReader reader, PageSetup2 item)
    {
        int key = 7;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.printTitles = reader.Value;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.description = reader.Value;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.HeaderMargin = ParseDimension(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.FooterMargin = ParseDimension(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.TopMargin = ParseDimension(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.BottomMargin = ParseDimension(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.RightMargin = ParseDimension(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.LeftMargin = ParseDimension(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.IsAutoScale = ParseFlag(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.IsSizeLocked = ParseFlag(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", key))
                {
                    item.IsPositionLocked = ParseFlag(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Tries each check in order, some exact and some on the lower-cased value, and the first match
    /// decides the result. Text matching no check throws FormulaException with InvalidXml and a
    /// message ending in the value.
    /// </summary>
    internal static bool ParseFlag(string value)
    {
        int key = 19;
        if (value == RecordTableEnumerator.b("", key))
        {
            return false;
        }
        if (value.ToLower() == RecordTableEnumerator.b("", key))
        {
            return false;
        }
        if (value == RecordTableEnumerator.b("", key))
        {
            return true;
        }
        if (value.ToLower() == RecordTableEnumerator.b("", key))
        {
            return true;
        }
        if (value == RecordTableEnumerator.b("", key))
        {
            return true;
        }
        if (value == RecordTableEnumerator.b("", key))
        {
            return false;
        }
        throw new FormulaException(ErrorCode3.InvalidXml, RecordTableEnumerator.b("", key) + value);
    }

    /// <summary>
    /// The value's last character picks the unit, and exactly one character is removed before
    /// parsing. In the first branch "131072" plus that suffix gives 131072 / 65536 = 2.0; in the
    /// second "50" plus suffix gives 0.5. Any exception, including from parsing, is swallowed and
    /// returns 0.
    /// </summary>
    internal static double ParseDimension(string value)
    {
        int key = 9;
        double result = 0d;
        try
        {
            if (value.EndsWith(RecordTableEnumerator.b("", key)))
            {
                value = value.Substring(0, value.Length - 1);
                double fixedValue = CodeTranslator.ParseDouble(value);
                result = fixedValue / 65536d;
            }
            else if (value.EndsWith(RecordTableEnumerator.b("", key)))
            {
                value = value.Substring(0, value.Length - 1);
                double percent = CodeTranslator.ParseDouble(value);
                result = percent * 0.01;
            }
            else
            {
                result = CodeTranslator.ParseDouble(value);
            }
        }
        catch
        {
        }
        return result;
    }

    /// <summary>
    /// Significant whitespace handling drops insignificant whitespace nodes. NameTable.Add returns
    /// the shared string instance that the reader later reports, which makes the ReferenceEquals
    /// test in ReadList work. Only the root's local name is checked here, not its namespace.
    /// </summary>
    private void ReadRootElement(XmlTextReader reader)
    {
        int key = 10;
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        XmlNameTable nameTable = reader.NameTable;
        namespaceUri = nameTable.Add(RecordTableEnumerator.b("", key));
        secondAtom = nameTable.Add(RecordTableEnumerator.b("", key));
        thirdAtom = nameTable.Add(RecordTableEnumerator.b("", key));
        reader.MoveToContent();
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", key))
        {
            throw new FormulaException(ErrorCode3.InvalidXml, RecordTableEnumerator.b("", key));
        }
    }
}
