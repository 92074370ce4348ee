/*
 * Builds lists of PartInfo records that describe a workbook and writes each list as one XML
 * document: a root element with one child element per record. WriteSourceRecords and
 * CollectRecords each fill a list whose contents depend on whether the workbook has tables.
 * WriteSourceRecords also adds the book's encryption attributes and a record when a password is
 * set. Both pass their list to WriteRecordList, which writes the document frame and calls
 * WriteRecord for each entry.
 */
using MellaRio.Core.Spreadsheet.Security;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet.Collections
{
    class ListSerializer
    {
        internal static void WriteSourceRecords(WorkbookWriter2 workbook, XmlTextWriter writer)
        {
            ArrayList list = new ArrayList();
            // Running counter appended to the element string in each entry's first constructor
            // argument, starting at 1. The three fixed entries get 1, 2 and 3, a table entry gets
            // 4, and any encryption attributes continue from the next number.
            int i = 1;
            PartInfo xml = null;
            xml = new PartInfo(OmmlStrings.element + i++, OmmlStrings.Property, OmmlStrings.NULL, null);
            list.Add(xml);
            xml = new PartInfo(OmmlStrings.element + i++, OmmlStrings.Medium, OmmlStrings.NULL, null);
            list.Add(xml);
            xml = new PartInfo(OmmlStrings.element + i++, OmmlStrings.Name, OmmlStrings.NULL, null);
            list.Add(xml);
            if (workbook.HasTables())
            {
                xml = new PartInfo(OmmlStrings.element + i++, OmmlStrings.Value, OmmlStrings.NULL, null);
                list.Add(xml);
            }
            if (workbook.Book.Encryption != null && workbook.Book.Encryption.Attributes.Count > 0)
            {
                // Each encryption attribute is copied with its own Name, Value and Prefix. With
                // tables present, the first one gets suffix 5, otherwise 4.
                foreach (PartInfo item in workbook.Book.Encryption.Attributes)
                {
                    xml = new PartInfo(OmmlStrings.element + i++, item.Name, item.Value, item.Prefix);
                    list.Add(xml);
                }
            }
            if (workbook.Book.GetPassword() != null && workbook.Book.GetPassword().Length > 0)
            {
                // The password entry uses only the NULL constant and takes no counter value.
                xml = new PartInfo(OmmlStrings.NULL, OmmlStrings.NULL, OmmlStrings.NULL, null);
                list.Add(xml);
            }
            WriteRecordList(writer, list);
        }

        internal static void CollectRecords(WorkbookWriter2 workbook, XmlTextWriter writer)
        {
            ArrayList list = new ArrayList();
            PartInfo xml = null;
            // Unlike WriteSourceRecords, every entry here uses the same unnumbered element string.
            // The table check adds the Medium entry instead of the Value entry.
            xml = new PartInfo(OmmlStrings.element, OmmlStrings.Property, OmmlStrings.NULL, null);
            list.Add(xml);
            if (workbook.HasTables())
            {
                xml = new PartInfo(OmmlStrings.element, OmmlStrings.Medium, OmmlStrings.NULL, null);
                list.Add(xml);
            }
            xml = new PartInfo(OmmlStrings.element, OmmlStrings.Name, OmmlStrings.NULL, null);
            list.Add(xml);
            xml = new PartInfo(OmmlStrings.element, OmmlStrings.Value, OmmlStrings.NULL, null);
            list.Add(xml);
            WriteRecordList(writer, list);
        }

        internal static void WriteRecordList(XmlTextWriter writer, ArrayList al)
        {
            // Passing true writes an XML declaration marked standalone="yes".
            writer.WriteStartDocument(true);
            writer.WriteStartElement(OmmlStrings.SpireXML);
            writer.WriteAttributeString(null, OmmlStrings.SpireXML, null, OmmlStrings.SpireXML);

            for (int i = 0; i < al.Count; i++)
            {
                PartInfo md = (PartInfo)al[i];
                WriteRecord(writer, md);
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Flush pushes out buffered output but leaves the writer open for the caller.
            writer.Flush();
        }

        internal static void WriteRecord(XmlTextWriter writer, PartInfo ddl)
        {
            writer.WriteStartElement(OmmlStrings.Property);
            writer.WriteAttributeString(OmmlStrings.Medium, ddl.Medium);
            writer.WriteAttributeString(OmmlStrings.Name, ddl.Name);
            // Only Value is passed through CodeTranslator.Encode; the other attributes are written
            // unchanged.
            writer.WriteAttributeString(OmmlStrings.Value, CodeTranslator.Encode(ddl.Value));
            // The Prefix attribute is left out entirely when the prefix is null or empty.
            if (ddl.Prefix != null && ddl.Prefix.Length != 0)
            {
                writer.WriteAttributeString(OmmlStrings.Prefix, ddl.Prefix);
            }
            writer.WriteEndElement();
        }
    }

}
