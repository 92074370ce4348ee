/// <summary>
/// Reads an XML stream into the NamedRangeList taken from the table's parent. ReadRecordBlock first
/// checks the root element with IsRootElement, then hands each matching child to ReadRecordIfMatch.
/// That method either adds identifier attributes to namedRanges.hce or looks up an existing record
/// by name and fills it through ReadRecordBody, ReadRecordHeader and ReadIdList. Each child reader
/// skips an empty element, steps inside, loops to the matching end tag skipping unrecognized nodes,
/// then consumes that end tag, so callers always resume after the whole subtree.
/// </summary>
internal class RecordTableReader3
{
    private RecordTable6 table;
    /// <summary>
    /// Set by IsRootElement from the reader's own NameTable, so it can be compared with
    /// reader.NamespaceURI by reference; it only has meaning for the reader it was added to.
    /// </summary>
    private string namespaceUri;
    private string rootNameAtom;
    /// <summary>
    /// Fetched once in the constructor; the reading methods change this same instance in place, and
    /// GetRecords returns it.
    /// </summary>
    private NamedRangeList namedRanges;

    internal RecordTableReader3(RecordTable6 table) {
        this.table = table;
        namedRanges = this.table.Parent.afpu();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal NamedRangeList GetRecords() {
        return namedRanges;
    }

    /// <summary>
    /// Returns false without reading any children when the root check fails or the root is empty;
    /// otherwise reads every child and returns true with the reader still on the root's end tag,
    /// which is left unconsumed.
    /// </summary>
    internal bool ReadRecordBlock(System.Xml.XmlTextReader reader) {
        if (!IsRootElement(reader)) {
            return false;
        }
        if (reader.IsEmptyElement) {
            return false;
        }
        // Read moves past the start tag; the loop stops on the root's end tag because every branch
        // consumes one whole child subtree.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            // MoveToContent passes over whitespace, comments and processing instructions, so the
            // check below sees elements, text or end tags; text is skipped.
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBIO", 16)) {
                    ReadRecordIfMatch(reader);
                } else {
                    reader.Skip();
                }
            } else {
                reader.Skip();
            }
        }
        return true;
    }

    /// <summary>
    /// Expects the reader on the header element; for a matching child it stores that child's
    /// attribute in record.aghi, then ReadIdList consumes the child entirely.
    /// </summary>
    internal void ReadRecordHeader(System.Xml.XmlTextReader reader, TableRecord2 record) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBHo", 2)) {
                    // GetAttribute returns null when the attribute is absent, so aghi can be set
                    // to null.
                    record.aghi = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBHo", 2));
                    ReadIdList(reader, record);
                } else {
                    reader.Skip();
                }
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Each matching child appends one value to record.Items in document order; existing items stay
    /// and duplicates are appended again.
    /// </summary>
    internal void ReadIdList(System.Xml.XmlTextReader reader, TableRecord2 record) {
        string id;
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBHl", 15)) {
                    id = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBHl", 15));
                    record.Items.Add(id);
                    // Skip moves past the whole child, so any nested content inside it is ignored.
                    reader.Skip();
                } else {
                    reader.Skip();
                }
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    internal void ReadRecordBody(System.Xml.XmlTextReader reader, TableRecord2 record) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBIH", 19)) {
                    ReadRecordHeader(reader, record);
                } else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBIH", 19)) {
                    record.aghk = reader.ReadInnerXml();
                } else {
                    reader.Skip();
                }
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// When hcf returns null for the name, the child is skipped, so names not already in
    /// namedRanges leave the list unchanged.
    /// </summary>
    internal void ReadRecord(System.Xml.XmlTextReader reader) {
        TableRecord2 record;
        string name;
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBIa", 11)) {
                    name = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBIa", 11));
                    record = namedRanges.hcf(name);
                    if (record == null) {
                        reader.Skip();
                    } else {
                        ReadRecordBody(reader, record);
                    }
                } else {
                    reader.Skip();
                }
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Unlike ReadIdList, values go into the list-wide collection namedRanges.hce rather than into
    /// a single record.
    /// </summary>
    internal void ReadIdentifiers(System.Xml.XmlTextReader reader) {
        string id;
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element) {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBHl", 16)) {
                    id = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBHl", 16));
                    namedRanges.hce.Add(id);
                    reader.Skip();
                } else {
                    reader.Skip();
                }
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    internal void ReadRecordIfMatch(System.Xml.XmlTextReader reader) {
        // The attribute value picks the branch: an exact match sends the element to
        // ReadIdentifiers, and any other value sends it to ReadRecord.
        string kind = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBIt", 9));
        if (kind.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBIt", 9))) {
            ReadIdentifiers(reader);
            return;
        }
        ReadRecord(reader);
    }

    private bool IsRootElement(System.Xml.XmlTextReader reader) {
        // This setting stays on the reader for all later reads, so insignificant whitespace is
        // dropped everywhere.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        System.Xml.XmlNameTable nameTable = reader.NameTable;
        // NameTable.Add returns the instance the reader uses for that string, which is what makes
        // the ReferenceEquals check below work.
        namespaceUri = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBHc", 19));
        rootNameAtom = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBHc", 19));
        // Moves past the XML declaration, comments and whitespace to the first content node,
        // normally the root element.
        reader.MoveToContent();
        if (reader.NodeType != System.Xml.XmlNodeType.Element) {
            return false;
        }
        if (!object.ReferenceEquals((object)reader.NamespaceURI, (object)namespaceUri)) {
            return false;
        }
        return reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("xVBHc", 19);
    }
}
