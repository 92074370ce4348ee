/*
 * Reads parts of a spreadsheet XML document with a forward-only XmlTextReader, turning elements
 * into Annotation, CellValueReader and row-entry objects stored on context2. ReadRootElement must
 * run first: it checks the root namespace and stores it atomized in the reader's name table as
 * MainNamespaceUri, which ReadDocumentProperties then compares by reference. The other methods
 * share one pattern: read attributes, return the reader to the element, skip an empty element,
 * then walk the children, passing recognised ones to a helper and skipping the rest, and finally
 * consume the end tag.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class SheetXmlReader2
{
    private void ReadWorksheet(System.Xml.XmlTextReader reader)
    {
        // Each method passes its own key to RecordTableEnumerator.b to get the names it compares
        // against.
        int key = 9;
        // The annotation is added to FieldList before any parsing, so it is kept even when the
        // element has no attributes or content.
        Annotation annotation = new Annotation(this.context2.FieldList);
        this.context2.FieldList.Add(annotation);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only attributes with no namespace are considered; prefixed attributes are
                // ignored.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                string name = reader.LocalName;
                if (name == null)
                {
                    continue;
                }
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                    {
                        // Flags is changed only when the attribute value matches; otherwise it
                        // keeps whatever the Annotation constructor set.
                        annotation.Flags = 0;
                    }
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    annotation.Id = ValueFormatter.ParseUInt32(reader.Value);
                }
            }
            // MoveToNextAttribute leaves the reader on an attribute, so it must go back to the
            // element before IsEmptyElement and Read are used.
            reader.MoveToElement();
        }
        // A self-closing element has no end tag, so Skip consumes it and the loop below, which
        // waits for an EndElement, is never entered.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over comments, processing instructions and whitespace, so the
            // name and node-type test sees a real element.
            reader.MoveToContent();
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NodeType == XmlNodeType.Element)
            {
                this.ReadAnnotation(reader, annotation);
            }
            else
            {
                // Unrecognised nodes are skipped with their whole subtree, which also keeps the
                // loop advancing.
                reader.Skip();
            }
        }
        // Consumes this element's end tag, leaving the reader on the node after it for the caller.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Has no attributes of its own; each matching child element becomes a separate table through
    /// ReadTable.
    /// </summary>
    private void ReadTables(System.Xml.XmlTextReader reader)
    {
        int key = 10;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NodeType == XmlNodeType.Element)
            {
                this.ReadTable(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadTable(System.Xml.XmlTextReader reader)
    {
        int key = 18;
        // Like the annotation, the table is added to Extensions at once, so an empty or
        // attribute-less element still yields an entry.
        CellValueReader table = new CellValueReader(this.sheetContext.RootDirectory);
        this.context2.Extensions.Add(table);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                string name = reader.LocalName;
                if (name == null)
                {
                    continue;
                }
                // The name-to-case map is static and built on the first attribute seen, then
                // reused by every later table.
                if (LookupTables2.TableAttributeIndices == null)
                {
                    Dictionary<string, int> indices = new Dictionary<string, int>(9);
                    indices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
                    indices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
                    indices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
                    indices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
                    indices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
                    indices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
                    indices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
                    indices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
                    indices.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 8);
                    LookupTables2.TableAttributeIndices = indices;
                }
                int index;
                // Attributes whose names are not in the map are ignored.
                if (!LookupTables2.TableAttributeIndices.TryGetValue(name, out index))
                {
                    continue;
                }
                switch (index)
                {
                    case 0:
                        // RowNumber must be set here before the children are read, because the
                        // formatted-cell loop below uses it to find its record.
                        table.RowNumber = ValueFormatter.ParseUInt32(reader.Value);
                        break;
                    case 1:
                        table.Position = ValueFormatter.ParseUInt32(reader.Value);
                        break;
                    case 2:
                        table.Offset = ValueFormatter.ParseUInt32(reader.Value);
                        break;
                    case 3:
                        table.SheetIndex = ValueFormatter.ParseUInt32(reader.Value);
                        break;
                    case 4:
                        table.CurrentRecord = ValueCodec.ParseFlag(reader.Value);
                        break;
                    case 5:
                        table.CachedText = reader.Value;
                        break;
                    case 6:
                        table.FallbackText = reader.Value;
                        break;
                    case 7:
                        table.Label = reader.Value;
                        break;
                    case 8:
                        table.ColumnIndex = ValueFormatter.ParseUInt32(reader.Value);
                        break;
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The child element is handed to WorksheetReader2.Store, which fills table.Reader with
            // the parsed items.
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NodeType == XmlNodeType.Element)
            {
                WorksheetReader2.Store(reader, table.Reader);
                // Every Formatted item writes its style's format to the same primary record, the
                // one at table.RowNumber, so with several such items the last one wins.
                for (int i = 0; i < table.Reader.GetItems().Count; i++)
                {
                    Cell4 cell = table.Reader.GetItems().GetAt(i);
                    if (cell.GetKind() == ElementKind5.Formatted)
                    {
                        PivotField2 record = this.context2.PrimaryRecords().GetRecord(table.RowNumber);
                        record.Format = ((CellStyleInfo)cell.GetStyle()).GetFormat();
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadDocumentProperties(System.Xml.XmlTextReader reader)
    {
        int key = 19;
        // Stays null for an empty element; Cache3 is fetched only when there are children to read.
        EntryCollection3 entries = null;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        entries = this.context2.Cache3();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The namespace test is a reference comparison, which works only because
            // ReadRootElement stored MainNamespaceUri from the same name table the reader uses for
            // its node names.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals((object)reader.NamespaceURI, (object)this.MainNamespaceUri)
                && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // Each matching child adds one entry to the shared collection.
                this.ReadRowEntry(reader, entries);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadRowEntry(System.Xml.XmlTextReader reader, EntryCollection3 entries)
    {
        int key = 4;
        // A new entry is added before the attributes are read, so every matching element creates
        // exactly one entry, even an empty one.
        int index = entries.AddEntry();
        // The format collection returned for the new index receives the parsed attribute values
        // and the nested style content.
        CellFormatCollection2 formats = entries.HasMatchingEntry(index);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                string name = reader.LocalName;
                if (name == null)
                {
                    continue;
                }
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    // Index is parsed as an unsigned 32-bit value, while Value goes through
                    // ValueCodec.ParseValue.
                    formats.Index = ValueFormatter.ParseUInt32(reader.Value);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
                {
                    formats.Value = ValueCodec.ParseValue(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NodeType == XmlNodeType.Element)
            {
                // Every matching child is read into the same formats collection passed in by the
                // caller.
                this.ReadCellStyle(reader, formats);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Only passes the formats collection down one more level: each matching child goes to
    /// ReadCellFormats, and everything else is skipped.
    /// </summary>
    private void ReadCellStyle(System.Xml.XmlTextReader reader, CellFormatCollection2 formats)
    {
        int key = 11;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                && reader.NodeType == XmlNodeType.Element)
            {
                this.ReadCellFormats(reader, formats);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadRootElement(System.Xml.XmlTextReader reader)
    {
        int key = 1;
        // With Significant handling, insignificant whitespace between elements is not reported as
        // nodes, so the MoveToContent loops in the other methods meet fewer text nodes.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        // Moves past the XML declaration and any leading comments to the root element; the reader
        // is left on it, not advanced.
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        // The namespace is checked before the element name, so a document in an unsupported
        // namespace fails with a RecordException carrying ErrorCode.UnsupportedFormat and the
        // namespace appended to the message.
        if (!ValueFormatter.IsSupportedNamespace(namespaceUri))
        {
            throw new RecordException(ErrorCode.UnsupportedFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + namespaceUri);
        }
        // A supported namespace with the wrong root name, or a document without a root element,
        // ends in an ApplicationException.
        if (reader.NodeType != XmlNodeType.Element
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        System.Xml.XmlNameTable nameTable = reader.NameTable;
        // NameTable.Add returns the shared atomized instance of the string; storing it is what
        // lets later namespace checks use ReferenceEquals instead of string comparison.
        this.MainNamespaceUri = nameTable.Add(namespaceUri);
    }
}
