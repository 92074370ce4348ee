/*
 * Static XML helpers. RemoveMarkers strips four fixed substrings from a string. ElementToString
 * serializes an XmlElement tree to UTF-8 text and drops attributes with any of five names. The two
 * reader methods delegate to overloads of XmlReaderFactory.aqzq. WriteElement and WriteChildren
 * call each other recursively, so the attribute filter applies at every depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal abstract partial class XmlHelper
{
    protected XmlHelper()
    {
    }

    /// <summary>
    /// The replacements run in order, so text formed by an earlier removal can be removed by a
    /// later one. m_ns must not be null, because calling Replace on null throws.
    /// </summary>
    internal static string RemoveMarkers(string m_ns)
    {
        m_ns = m_ns.Replace(RecordTableEnumerator.b("", 6), "");
        m_ns = m_ns.Replace(RecordTableEnumerator.b("", 6), "");
        m_ns = m_ns.Replace(RecordTableEnumerator.b("", 6), "");
        m_ns = m_ns.Replace(RecordTableEnumerator.b("", 6), "");
        return m_ns;
    }

    internal static string ElementToString(XmlElement xmlNode)
    {
        MemoryStream ms = new MemoryStream();
        XmlTextWriter xmlWriter = new XmlTextWriter(ms, Encoding.UTF8);
        WriteElement(xmlWriter, xmlNode);
        xmlWriter.Flush();
        ms.Flush();
        int size = (int)ms.Length;
        byte[] buffer = ms.GetBuffer();
        ms.Close();
        xmlWriter = null;
        ms = null;
        // Writing with Encoding.UTF8 puts a three-byte byte order mark first, and starting at
        // index 3 drops it. GetBuffer can be longer than the data, so size limits the decode. For
        // example, if 20 bytes are written, 17 are decoded starting at index 3.
        return Encoding.UTF8.GetString(buffer, 3, size - 3);
    }

    private static void WriteElement(XmlTextWriter xmlWriter, XmlElement xmlNode)
    {
        xmlWriter.WriteStartElement(xmlNode.Name);
        if (xmlNode.HasAttributes)
        {
            XmlAttributeCollection attrs = xmlNode.Attributes;
            for (int i = 0; i < attrs.Count; i++)
            {
                string attrName = attrs[i].Name;
                if (attrName != null
                    && (attrName == RecordTableEnumerator.b("", 10)
                        || attrName == RecordTableEnumerator.b("", 10)
                        || attrName == RecordTableEnumerator.b("", 10)
                        || attrName == RecordTableEnumerator.b("", 10)
                        || attrName == RecordTableEnumerator.b("", 10)))
                {
                    continue;
                }
                attrs[i].WriteTo(xmlWriter);
            }
        }
        // IsEmpty is true for an element written as <a/>, and WriteEndElement keeps that form.
        // Otherwise WriteFullEndElement writes an explicit end tag even when there are no
        // children, which keeps <a></a>.
        if (xmlNode.IsEmpty)
        {
            xmlWriter.WriteEndElement();
            return;
        }
        WriteChildren(xmlWriter, xmlNode);
        xmlWriter.WriteFullEndElement();
    }

    private static void WriteChildren(XmlTextWriter xmlWriter, XmlElement xmlNode)
    {
        IEnumerator i = xmlNode.GetEnumerator();
        while (i.MoveNext())
        {
            XmlNode xNode = (XmlNode)i.Current;
            if (xNode is XmlElement)
            {
                WriteElement(xmlWriter, (XmlElement)xNode);
            }
            else
            {
                // Text, comments and other non-element nodes are copied as they are, without
                // attribute filtering.
                xNode.WriteTo(xmlWriter);
            }
        }
    }

    internal static bool CheckReader(XmlTextReader reader)
    {
        return XmlReaderFactory.aqzq(reader);
    }

    internal static XmlTextReader OpenReader(RecordTable table, string name)
    {
        return XmlReaderFactory.aqzq(table, name);
    }
}
