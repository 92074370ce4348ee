/*
 * Collects XML elements from a part into the NamedRangeList that the constructor obtains from its
 * owner's Parent. TryReadGroup checks the root through ReadRootElement and then passes group
 * elements to ReadItemElements. In mode 1 every element child is a group; otherwise only those
 * with the expected local name are. ReadItemElements turns each non-empty child of a group into a
 * TableRecord2 holding its namespace, local name and inner XML, and adds it to the list. GetItems
 * returns the list.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class XmlPartReader
{
    private RecordTable6 owner;
    private string namespaceUri;
    private string secondAtom;
    private NamedRangeList items;

    internal XmlPartReader(RecordTable6 owner)
    {
        this.owner = owner;
        items = this.owner.Parent.afpu();
    }

    internal NamedRangeList GetItems()
    {
        return items;
    }

    /// <summary>
    /// Returns false when the root does not match outside mode 1, or when the root is empty.
    /// Otherwise it reads every child and returns true, leaving the reader on the root's end tag.
    /// </summary>
    internal bool TryReadGroup(XmlTextReader reader, int mode)
    {
        int key = 8;
        if (!ReadRootElement(reader, mode))
        {
            return false;
        }
        if (reader.IsEmptyElement)
        {
            return false;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (mode == 1)
            {
                // Mode 1 treats every element child as a group, whatever its name.
                ReadItemElements(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", key))
            {
                ReadItemElements(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        return true;
    }

    /// <summary>
    /// Skips an empty group entirely, and skips empty children so they add no record.
    /// ReadEndElement consumes the group's end tag.
    /// </summary>
    internal void ReadItemElements(XmlTextReader reader)
    {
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
                reader.Skip();
            }
            else if (reader.IsEmptyElement)
            {
                reader.Skip();
            }
            else
            {
                TableRecord2 item = new TableRecord2(items);
                item.aghg = reader.NamespaceURI;
                item.Title = reader.LocalName;
                // ReadInnerXml returns the content markup as a string and moves past the element's
                // end tag, which advances the loop.
                item.Text = reader.ReadInnerXml();
                items.hcf(item);
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Returns true for a root whose namespace (compared by reference) and local name match;
    /// otherwise the result is whether mode is 1, so mode 1 accepts any root.
    /// </summary>
    private bool ReadRootElement(XmlTextReader reader, int mode)
    {
        int key = 15;
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        XmlNameTable nameTable = reader.NameTable;
        namespaceUri = nameTable.Add(RecordTableEnumerator.b("", key));
        secondAtom = nameTable.Add(RecordTableEnumerator.b("", key));
        reader.MoveToContent();
        if (reader.NodeType == XmlNodeType.Element
            && object.ReferenceEquals(reader.NamespaceURI, namespaceUri)
            && reader.LocalName == RecordTableEnumerator.b("", key))
        {
            return true;
        }
        return mode == 1;
    }
}
