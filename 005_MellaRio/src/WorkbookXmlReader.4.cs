/*
 * Reads workbook XML parts (defined names, the styles part, shared strings and shape drawings)
 * into the workbook model held in gmg. Each reader checks the reader's current or first element
 * against an expected name, then walks its child elements in document order. Most child handlers
 * are expected to advance the reader themselves. Results of earlier children are passed on to
 * later ones, so child order in the XML decides what each handler receives. Shared strings are
 * buffered into gmg.SSTStream and read again from that copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core;

internal partial class WorkbookXmlReader
{
    /// <summary>
    /// Collects one formula string per child element, then gives each parsed formula to gmg.Names
    /// by position, so names[num] must hold the name matching the num-th child and Names needs at
    /// least count entries.
    /// </summary>
    public void ReadDefinedNames(XmlReader reader)
    {
        List<string> list = null;
        INameRanges names = null;
        int num = 0;
        int count = 0;

        if (reader == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        // A reader not on the expected element is left where it is, and nothing is read.
        if (reader.NodeType != XmlNodeType.Element) return;
        if (reader.LocalName != RecordTableEnumerator.b("", 5)) return;

        // An empty element is consumed and no name is touched.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();
        list = new List<string>();

        // The loop ends at the container's end element; whitespace and other non-element nodes are
        // stepped over by the Read below.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string definedName = ReadDefinedName(reader);
                list.Add(definedName);
            }

            reader.Read();
        }

        // Parsing starts only after every child has been read, so all formula strings are
        // available before any is parsed.
        names = gmg.Names;
        num = 0;
        count = list.Count;

        while (num < count)
        {
            XlsName name = (XlsName)names[num];
            name.SetParsedFormula(gmh.ParseFormula(list[num]));
            num++;
        }

        // Steps past the container's end element so the caller continues at the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Dispatches each child of the styles root through a name-to-number table and returns the list
    /// built by case 5, or null if that child is absent; stylesStream is only assigned when a case
    /// 7 child appears.
    /// </summary>
    public List<int> ReadStyles(XmlReader reader, ref Stream stylesStream)
    {
        List<int> list = null;
        List<XlsBordersCollection> list2 = null;
        List<XlsFill> list3 = null;
        List<int> list4 = null;
        List<int> list5 = null;
        bool flag;
        string b;

        if (reader == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 6));

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != RecordTableEnumerator.b("", 6))
        {
            throw new XmlException(RecordTableEnumerator.b("", 6) + reader.Name);
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Cases that copy a whole node (7, 8, 10) leave the reader already past it, so they
            // clear flag to avoid a Read that would skip the next sibling.
            flag = true;

            if (reader.NodeType == XmlNodeType.Element)
            {
                if ((b = reader.LocalName) == null) throw new NotImplementedException(reader.LocalName);

                // The lookup table is built once and kept in a static field, so later calls reuse
                // it.
                if (StringIndexTables.StringIndexTable32 == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
                    dictionary.Add(RecordTableEnumerator.b("", 6), 0);
                    dictionary.Add(RecordTableEnumerator.b("", 6), 1);
                    dictionary.Add(RecordTableEnumerator.b("", 6), 2);
                    dictionary.Add(RecordTableEnumerator.b("", 6), 3);
                    dictionary.Add(RecordTableEnumerator.b("", 6), 4);
                    dictionary.Add(RecordTableEnumerator.b("", 6), 5);
                    dictionary.Add(RecordTableEnumerator.b("", 6), 6);
                    dictionary.Add(RecordTableEnumerator.b("", 6), 7);
                    dictionary.Add(RecordTableEnumerator.b("", 6), 8);
                    dictionary.Add(RecordTableEnumerator.b("", 6), 9);
                    dictionary.Add(RecordTableEnumerator.b("", 6), 10);
                    StringIndexTables.StringIndexTable32 = dictionary;
                }

                int value;

                // A child whose name is not in the table stops the whole read with
                // NotImplementedException.
                if (!StringIndexTables.StringIndexTable32.TryGetValue(b, out value))
                {
                    throw new NotImplementedException(reader.LocalName);
                }

                switch (value)
                {
                    case 0:
                        ReadFormats(reader);
                        break;

                    case 1:
                        list = ReadIdList(reader);
                        break;

                    case 2:
                        list3 = ReadFillList(reader);
                        break;

                    case 3:
                        list2 = ReadBordersCollections(reader);
                        break;

                    case 4:
                        // Uses the id, fill and border lists from earlier children; any of them is
                        // still null if its child has not appeared yet.
                        list4 = this.ReadCellFormats(reader, list, list3, list2);
                        break;

                    case 5:
                        // Also takes the cell-format list from case 4, so that child must come
                        // first for it to be non-null here.
                        list5 = this.ReadCellFormatList(reader, list, list3, list2, list4);
                        break;

                    case 6:
                        this.ReadStyles(reader, list4);
                        break;

                    case 7:
                        // The whole child node is copied into a new MemoryStream; the writers are
                        // only flushed, not disposed, so the stream stays open for the caller.
                        stylesStream = new MemoryStream();
                        StreamWriter writer = new StreamWriter(stylesStream);
                        XmlWriter x = UtilityMethods.CreateWriter(writer);
                        x.WriteNode(reader, false);
                        x.Flush();

                        flag = false;
                        break;

                    case 8:
                        gmg.CustomTableStylesStream = ShapeParser.ReadNodeAsStream(reader);
                        flag = false;
                        break;

                    case 9:
                        ReadStyleSheet(reader);
                        break;

                    case 10:
                        ReadPreservedNode(reader);
                        flag = false;
                        break;

                    default:
                        throw new NotImplementedException(reader.LocalName);
                }
            }

            if (flag) reader.Read();
        }

        // After all children are read, a named entry in InnerStyles supplies the default format;
        // AddFormat's returned format, not the original, gives the index stored as DefaultXFIndex.
        AddtionalFormatWrapper wrapper = (AddtionalFormatWrapper)gmg.InnerStyles[RecordTableEnumerator.b("", 6)];
        CellFormat3 format = wrapper.Wrapped.GetFormat();
        format = gmg.InnerExtFormats.AddFormat(format);
        gmg.DefaultXFIndex = format.GetIndex();

        return list5;
    }

    /// <summary>
    /// Copies the current element into a stream and keeps it in DataHolder; an element with another
    /// name throws XmlException.
    /// </summary>
    private void ReadPreservedNode(XmlReader reader)
    {
        if (reader == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

        if (reader.LocalName != RecordTableEnumerator.b("", 8)) throw new XmlException();

        Stream value = ShapeParser.ReadNodeAsStream(reader, true);
        gmg.DataHolder.AddPreservedNode(value);
    }

    /// <summary>
    /// Returns null for an empty root; otherwise it returns a map from each item's position to the
    /// index the string table assigned, with entries only where the two differ.
    /// </summary>
    public Dictionary<int, int> ReadSharedStrings(XmlReader reader)
    {
        XmlReader source = null;
        int index = 0;
        Dictionary<int, int> dictionary = null;
        SSTDictionary innerSST;

        if (reader == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != RecordTableEnumerator.b("", 18)) throw new XmlException(RecordTableEnumerator.b("", 18));

        if (reader.IsEmptyElement)
        {
            return null;
        }

        // The node is buffered into gmg.SSTStream so it can be read again from a fresh reader.
        gmg.SSTStream = ShapeParser.ReadNodeAsStream(reader);
        // Rewound so the new reader starts at the beginning of the copy.
        gmg.SSTStream.Position = 0L;
        source = UtilityMethods.CreateReader(gmg.SSTStream);
        source.Read();
        index = 0;
        dictionary = new Dictionary<int, int>();
        innerSST = gmg.InnerSST;

        // Stops at an end element or when the buffered input runs out (None).
        while (source.NodeType != XmlNodeType.EndElement && source.NodeType != XmlNodeType.None)
        {
            if (source.LocalName == RecordTableEnumerator.b("", 18))
            {
                int stringIndex = ReadStringIndex(source);
                if (stringIndex != index)
                {
                    // Example: if the item at position 2 receives index 1, the map gets 2 -> 1; if
                    // it receives 2, no entry is added.
                    dictionary[index] = stringIndex;
                }

                index++;
            }

            // Skip moves past the current node and its subtree, whether or not it was a matching
            // item.
            source.Skip();
        }

        // The total number of items counted is passed on to the string table.
        innerSST.UpdateRefCounts(index);
        return dictionary;
    }

    /// <summary>
    /// Returns the string-table index for one item; flag records whether the element matched the
    /// first name, and it is passed on to ReadSharedStringIndex.
    /// </summary>
    public int ReadStringIndex(XmlReader reader)
    {
        if (reader == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        if (reader.LocalName != RecordTableEnumerator.b("", 5) && reader.LocalName != RecordTableEnumerator.b("", 5))
        {
            throw new XmlException(RecordTableEnumerator.b("", 5));
        }

        bool flag = reader.LocalName == RecordTableEnumerator.b("", 5);
        int result = -1;

        reader.Read();
        // If the first child is empty, an empty string is added to the table and its index
        // returned.
        if (reader.IsEmptyElement)
        {
            result = gmg.InnerSST.AddIncrease(string.Empty, false);
            reader.Skip();
            return result;
        }

        // Each recognised child overwrites result, so the last one wins; result stays -1 if no
        // child matched.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string name = reader.LocalName;

            if (name == RecordTableEnumerator.b("", 5))
            {
                result = this.ReadSharedStringIndex(reader, flag);
            }
            else if (name == RecordTableEnumerator.b("", 5))
            {
                result = AddSharedStringItem(reader);
            }
            else
            {
                reader.Skip();
            }
        }

        return result;
    }

    /// <summary>
    /// Works like ReadStringIndex but also returns the text through text, which stays empty unless
    /// ReadSharedString sets it.
    /// </summary>
    internal int ReadStringWithIndex(XmlReader reader, out string text)
    {
        if (reader == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        if (reader.LocalName != RecordTableEnumerator.b("", 4) && reader.LocalName != RecordTableEnumerator.b("", 4))
        {
            throw new XmlException(RecordTableEnumerator.b("", 4));
        }

        bool flag = reader.LocalName == RecordTableEnumerator.b("", 4);
        int result = -1;

        reader.Read();
        text = string.Empty;
        if (reader.IsEmptyElement)
        {
            result = gmg.InnerSST.AddIncrease(string.Empty, false);
            reader.Skip();
            return result;
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string name = reader.LocalName;

            if (name == RecordTableEnumerator.b("", 4))
            {
                result = this.ReadSharedString(reader, flag, out text);
            }
            else if (name == RecordTableEnumerator.b("", 4))
            {
                result = AddSharedStringItem(reader);
            }
            else
            {
                reader.Skip();
            }
        }

        return result;
    }

    /// <summary>
    /// Reads a drawing part into shapes; dictionary is shared by container and VML parsing, and a
    /// captured node stream reaches only containers read after it.
    /// </summary>
    public void ReadShapes(XmlReader reader, ShapeCollectionBase shapes, RelationsCollection relations, string itemPath)
    {
        Dictionary<string, XlsShape> dictionary = null;
        Stream stream = null;

        if (reader == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        if (shapes == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        // Breaks at None so empty input cannot loop forever; the name check below then throws.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();

            if (reader.NodeType == XmlNodeType.None) break;
        }

        if (reader.LocalName != RecordTableEnumerator.b("", 9)) throw new XmlException(RecordTableEnumerator.b("", 9));

        reader.Read();
        dictionary = new Dictionary<string, XlsShape>();
        stream = null;

        // The EOF test ends the loop on input that stops before the closing tag.
        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string b = reader.LocalName;

            if (b == RecordTableEnumerator.b("", 9))
            {
                // stream is still null here unless the stream-captured child came earlier.
                this.ParseShapeContainer(reader, shapes, dictionary, stream);
            }
            else if (b == RecordTableEnumerator.b("", 9))
            {
                this.ParseVmlShape(reader, dictionary, relations, itemPath);
            }
            else if (b == RecordTableEnumerator.b("", 9))
            {
                stream = ShapeParser.ReadNodeAsStream(reader);
                // Rewound so later consumers read the captured node from its start.
                stream.Position = 0L;
            }
            else
            {
                reader.Skip();
            }
        }
    }
}
