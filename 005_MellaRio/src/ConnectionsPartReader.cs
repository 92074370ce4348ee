/*
 * Reads the connections part of a workbook into workbook.tableSchemas, a PivotCacheLists object
 * that both read paths share. Load keeps the root namespace and the outer XML of each child
 * element of a parsed XmlDocument. It stores them in a fresh PivotCacheLists that replaces
 * whatever tableSchemas held. ReadConnections instead streams an XmlTextReader, building one
 * ChartFormatSettings per connection element and appending it to tableSchemas.arrayList_1. So
 * tableSchemas must already be set before ReadConnections runs, either by the context constructor
 * or by Load, and connections appended before a later Load are no longer reachable through
 * tableSchemas.
 */
using System.Xml;
internal class ConnectionsPartReader
{
    /// <summary>
    /// Set only by the context constructor; the workbook constructor leaves it null.
    /// </summary>
    private ContextWrapper context;
    private Workbook2 workbook;
    private string partPath;
    /// <summary>
    /// Set by Load and read by ReadRawElements, so ReadRawElements works only after Load has
    /// assigned it.
    /// </summary>
    private XmlDocument document;
    /// <summary>
    /// Takes the workbook from the context's class1580_0 and creates an empty PivotCacheLists only
    /// when tableSchemas is null, so ReadConnections can append without a null check while an
    /// existing tableSchemas is kept.
    /// </summary>
    internal ConnectionsPartReader(ContextWrapper contextWrapper, string path)
    {
        context = contextWrapper;
        workbook = contextWrapper.class1580_0;
        if (workbook.tableSchemas == null)
        {
            workbook.tableSchemas = new PivotCacheLists();
        }
        partPath = path;
    }
    /// <summary>
    /// Unlike the context constructor, this leaves tableSchemas as it is, so the caller must make
    /// sure it is set, for example through Load, before ReadConnections runs.
    /// </summary>
    internal ConnectionsPartReader(Workbook2 targetWorkbook, string path)
    {
        workbook = targetWorkbook;
        partPath = path;
    }
    internal void Load(XmlDocument xmlDocument)
    {
        // The document is stored first because ReadRawElements reads it from this field rather
        // than from a parameter.
        document = xmlDocument;
        ReadRawElements();
    }
    /// <summary>
    /// Expects the reader on an element that contains a connections element; for a self-closing
    /// element nothing is read, and other child elements are skipped whole.
    /// </summary>
    internal void ReadConnections(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                if (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.Skip();
                    continue;
                }
                break;
            }
            // After the connections children are read, the continue returns to the outer condition
            // while the reader still sits on the connections end tag, so the outer loop ends too
            // and later siblings are not visited.
            if (reader.LocalName == "connections")
            {
                // A self-closing connections element is skipped and ends the whole method, adding
                // nothing.
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    return;
                }
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        if (reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Skip();
                            continue;
                        }
                        break;
                    }
                    if (reader.LocalName == "connection")
                    {
                        // Each connection element becomes one ChartFormatSettings; elements with
                        // other names under connections are skipped.
                        ChartFormatSettings connection = new ChartFormatSettings();
                        if (reader.HasAttributes)
                        {
                            while (reader.MoveToNextAttribute())
                            {
                                // Only attributes without a namespace are taken; boolean ones go
                                // through TextUtil.smethod_214, the rest are kept as raw strings,
                                // and unrecognised names are ignored.
                                if (!(reader.NamespaceURI != ""))
                                {
                                    if (reader.LocalName == "id")
                                    {
                                        connection.string_0 = reader.Value;
                                    }
                                    else if (reader.LocalName == "name")
                                    {
                                        connection.string_1 = reader.Value;
                                    }
                                    else if (reader.LocalName == "type")
                                    {
                                        connection.string_2 = reader.Value;
                                    }
                                    else if (reader.LocalName == "refreshedVersion")
                                    {
                                        connection.string_3 = reader.Value;
                                    }
                                    else if (reader.LocalName == "background")
                                    {
                                        connection.bool_1 = TextUtil.smethod_214(reader.Value);
                                    }
                                    else if (reader.LocalName == "saveData")
                                    {
                                        connection.bool_2 = TextUtil.smethod_214(reader.Value);
                                    }
                                    else if (reader.LocalName == "odcFile")
                                    {
                                        connection.string_4 = reader.Value;
                                    }
                                    else if (reader.LocalName == "keepAlive")
                                    {
                                        connection.bool_3 = TextUtil.smethod_214(reader.Value);
                                    }
                                    else if (reader.LocalName == "onlyUseConnectionFile")
                                    {
                                        connection.bool_4 = TextUtil.smethod_214(reader.Value);
                                    }
                                }
                            }
                            // Returns from the attribute cursor to the element so that
                            // IsEmptyElement and Read below apply to the connection element
                            // itself.
                            reader.MoveToElement();
                        }
                        // A self-closing connection has no children and no end tag, so a single
                        // Read moves past it before the object is added.
                        if (reader.IsEmptyElement)
                        {
                            reader.Read();
                            workbook.tableSchemas.arrayList_1.Add(connection);
                            continue;
                        }
                        reader.Read();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.MoveToContent();
                            if (reader.NodeType != XmlNodeType.Element)
                            {
                                reader.Skip();
                                continue;
                            }
                            string localName = reader.LocalName;
                            // Only webPr and dbPr children are read. Other elements are skipped
                            // whole.
                            if (!(localName == "webPr"))
                            {
                                if (!(localName == "dbPr"))
                                {
                                    reader.Skip();
                                    continue;
                                }
                                // dbPr attributes fill string_5 to string_7, and here no namespace
                                // check is made, unlike on connection.
                                if (reader.HasAttributes)
                                {
                                    while (reader.MoveToNextAttribute())
                                    {
                                        if (reader.LocalName == "connection")
                                        {
                                            connection.string_5 = reader.Value;
                                        }
                                        else if (reader.LocalName == "command")
                                        {
                                            connection.string_6 = reader.Value;
                                        }
                                        else if (reader.LocalName == "commandType")
                                        {
                                            connection.string_7 = reader.Value;
                                        }
                                    }
                                    reader.MoveToElement();
                                }
                                // Read rather than Skip: for a self-closing dbPr this moves
                                // straight on to the next sibling.
                                reader.Read();
                                continue;
                            }
                            // webPr gives four flags converted with TextUtil.smethod_214 and the
                            // url string; any other attribute is ignored.
                            if (reader.HasAttributes)
                            {
                                while (reader.MoveToNextAttribute())
                                {
                                    if (reader.LocalName == "sourceData")
                                    {
                                        connection.bool_5 = TextUtil.smethod_214(reader.Value);
                                    }
                                    else if (reader.LocalName == "parsePre")
                                    {
                                        connection.bool_6 = TextUtil.smethod_214(reader.Value);
                                    }
                                    else if (reader.LocalName == "consecutive")
                                    {
                                        connection.bool_7 = TextUtil.smethod_214(reader.Value);
                                    }
                                    else if (reader.LocalName == "xl2000")
                                    {
                                        connection.bool_8 = TextUtil.smethod_214(reader.Value);
                                    }
                                    else if (reader.LocalName == "url")
                                    {
                                        connection.string_8 = reader.Value;
                                    }
                                }
                                reader.MoveToElement();
                            }
                            // Skip also passes over a nested tables element, so its end tag does
                            // not end the loop early.
                            reader.Skip();
                        }
                        // Consumes the connection end tag, so the object is added only after all
                        // of its children have been read.
                        reader.ReadEndElement();
                        workbook.tableSchemas.arrayList_1.Add(connection);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                continue;
            }
            reader.Skip();
        }
    }
    private void ReadRawElements()
    {
        // With no root element the method returns and tableSchemas is left unchanged.
        XmlElement xmlElement = document.DocumentElement;
        if (xmlElement == null)
        {
            return;
        }
        PivotCacheLists lists = new PivotCacheLists();
        // Only the root namespace and its children are kept; the root's own attributes are not
        // recorded.
        lists.string_0 = xmlElement.NamespaceURI;
        foreach (object childNode in xmlElement.ChildNodes)
        {
            // Text, whitespace and comment nodes are passed over; each child element is stored as
            // its complete outer XML string, in document order.
            if (childNode is XmlElement)
            {
                string outerXml = ((XmlElement)childNode).OuterXml;
                lists.arrayList_0.Add(outerXml);
            }
        }
        // Replaces any existing tableSchemas, including connections already collected in its
        // arrayList_1.
        workbook.tableSchemas = lists;
    }
}
