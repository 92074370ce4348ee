/*
 * Reads an XML extension list into an entry collection created from the workbook context's
 * extensions. ReadExtensionList checks the reader position with FindStartElement, then walks the
 * child elements and hands each qualifying one to ReadEntry. ReadEntry turns every non-empty child
 * element into an ExtensionEntry holding its namespace, local name and inner XML. GetEntries
 * returns that same collection, so it is meant to be read after ReadExtensionList.
 */
global using ExtensionReader = MellaRio.Core.Spreadsheet.ExtensionReader;
using System.Linq;
using System.Text;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;


namespace MellaRio.Core.Spreadsheet
{
    internal class ExtensionReader
    {
        WorkbookContext3 context;
        string extensionNamespace, elementName;

        EntryCollection2 entries;

        internal EntryCollection2 GetEntries()
        {
            return entries;
        }

        internal ExtensionReader(WorkbookContext3 reader)
        {
            this.context = reader;
            // The collection is created once per reader, and every ReadEntry call appends to it.
            this.entries = reader.Extensions.CreateEntries();
        }

        /// <summary>
        /// Returns false without reading further when the start check fails or the element is
        /// empty. Otherwise it returns true on reaching the end tag and leaves the reader on it. At
        /// depth 1 every child element is read as an entry; at other depths only children with the
        /// looked-up local name are.
        /// </summary>
        internal bool ReadExtensionList(XmlTextReader reader, int depth)
        {
            bool findcurrentele = this.FindStartElement(reader, depth);

            if (findcurrentele == false)
                return false;

            if (reader.IsEmptyElement)
                return false;

            reader.Read();

            while (true)
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                    return true;
                else
                    reader.MoveToContent();

                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                if (depth == 1)
                {
                    this.ReadEntry(reader);
                }
                else if (reader.LocalName == RecordTableEnumerator.GetString("", 10))
                {
                    this.ReadEntry(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        internal void ReadEntry(XmlTextReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }

            reader.Read();

            while (true)
            {
                XmlNodeType nType = reader.NodeType;

                if (nType == XmlNodeType.EndElement)
                    break;

                reader.MoveToContent();

                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                // Empty child elements produce no entry.
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    continue;
                }

                var attr =
                    new ExtensionEntry(entries)
                    {
                        NamespaceUri = reader.NamespaceURI,
                    };
                attr.Name = reader.LocalName;
                // ReadInnerXml moves the reader past the element, so the loop needs no extra Read.
                attr.Tag = reader.ReadInnerXml();

                entries.Add(attr);
            }

            // Consumes the closing tag of the entry element.
            reader.ReadEndElement();
        }

        bool FindStartElement(XmlTextReader reader, int depth)
        {
            XmlNameTable nTable = reader.NameTable;

            // This setting stays on the reader after the check returns.
            reader.WhitespaceHandling = WhitespaceHandling.Significant;
            extensionNamespace = nTable.Add(RecordTableEnumerator.GetString("", 7));
            elementName = nTable.Add(RecordTableEnumerator.GetString("", 7));

            reader.MoveToContent();

            // ReferenceEquals works because the namespace was added to the reader's own name
            // table, which returns the same string instance the reader uses for NamespaceURI.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, extensionNamespace)
                && reader.LocalName == RecordTableEnumerator.GetString("", 7))
                return true;

            // At depth 1 the check passes at any position.
            if (depth == 1)
                return true;

            return false;
        }
    }
}
