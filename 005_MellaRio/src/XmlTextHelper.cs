/*
 * Helps serialise and read XML for the spreadsheet. ElementToString writes an element through
 * WriteElement and WriteChildNodes, which recurse over the tree and skip certain attribute names
 * at every depth, and returns the result as a string without the encoding's byte-order mark.
 * RemoveMarkers strips fixed substrings from text. The reader methods only forward to
 * XmlReaderFactory.aptg overloads.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal abstract class XmlTextHelper
{
    internal static string RemoveMarkers(string text)
    {
        text = text.Replace(RecordTableEnumerator.b(@"", 19), "");
        text = text.Replace(RecordTableEnumerator.b(@"", 19), "");
        text = text.Replace(RecordTableEnumerator.b(@"", 19), "");
        text = text.Replace(RecordTableEnumerator.b(@"", 19), "");
        return text;
    }

    internal static string ElementToString(XmlElement element)
    {
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
        WriteElement(writer, element);
        writer.Flush();
        stream.Flush();
        int length = (int)stream.Length;
        byte[] buffer = stream.GetBuffer();
        stream.Close();
        writer = null;
        stream = null;
        // Encoding.UTF8 makes the writer emit its three-byte preamble first, so decoding starts at
        // offset 3; length is taken before Close because GetBuffer may be longer than the data
        // written.
        return System.Text.Encoding.UTF8.GetString(buffer, 3, length - 3);
    }

    private static void WriteElement(XmlTextWriter writer, XmlElement element)
    {
        writer.WriteStartElement(element.Name);
        if(element.HasAttributes)
        {
            System.Xml.XmlAttributeCollection attributes = element.Attributes;
            for(int index = 0; index < attributes.Count; index++)
            {
                string name = attributes[index].Name;
                // Matching attributes are left out of the output; all others are copied as
                // written.
                if(name != null
                    && (name == RecordTableEnumerator.b(@"", 4)
                        || name == RecordTableEnumerator.b(@"", 4)
                        || name == RecordTableEnumerator.b(@"", 4)
                        || name == RecordTableEnumerator.b(@"", 4)
                        || name == RecordTableEnumerator.b(@"", 4)))
                {
                    continue;
                }
                attributes[index].WriteTo(writer);
            }
        }
        // Only a self-closing element ends with WriteEndElement; one with no children that is not
        // IsEmpty still gets an explicit closing tag.
        if(element.IsEmpty)
        {
            writer.WriteEndElement();
            return;
        }
        WriteChildNodes(writer, element);
        writer.WriteFullEndElement();
    }

    private static void WriteChildNodes(XmlTextWriter writer, XmlElement element)
    {
        System.Xml.XmlNode node;
        System.Collections.IEnumerator enumerator = element.GetEnumerator();
        for(; (enumerator.MoveNext()); )
        {
            node = (System.Xml.XmlNode)enumerator.Current;
            // Text, comments and other non-element nodes are copied unchanged, while child
            // elements go back through WriteElement so attribute filtering reaches every level.
            if(!(node is XmlElement))
            {
                node.WriteTo(writer);
                continue;
            }
            WriteElement(writer, (XmlElement)node);
        }
    }

    internal static bool TryReadHeader(XmlTextReader reader)
    {
        return XmlReaderFactory.aptg(reader);
    }

    internal static XmlTextReader OpenReader(RecordCollection records, string name)
    {
        return XmlReaderFactory.aptg(records, name);
    }
}
