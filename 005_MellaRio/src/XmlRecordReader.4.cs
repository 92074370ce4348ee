internal partial class XmlRecordReader {
    private AuxStore auxStore;
    /// <summary>
    /// Atomized copy of the root element's namespace, taken from the reader's NameTable so that
    /// ReadRecords can match child elements by reference instead of by string content.
    /// </summary>
    private string namespaceUri;
    private RecordStore recordStore;
    /// <summary>
    /// Index the next record will be stored under; ReadRecords resets it to zero and both
    /// ReadRecords and ReadRow advance it by one per row, so each row element gets a consecutive
    /// index.
    /// </summary>
    private int recordIndex;
    internal XmlRecordReader(AuxStore store) {
        auxStore = store;
        recordStore = auxStore.awqz.adzh().scs;
    }
    /// <summary>
    /// ReadRootElement must run first because it sets namespaceUri; an empty root element produces
    /// no records and leaves recordIndex unchanged.
    /// </summary>
    internal void ReadRecords(System.Xml.XmlTextReader reader) {
        NamedDataPart part;
        ReadRootElement(reader);
        if (reader.IsEmptyElement) {
            return;
        }
        recordIndex = 0;
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            // The reference comparison works only because the reader atomizes NamespaceURI through
            // the same NameTable that produced namespaceUri, so equal namespaces share one
            // instance.
            if (reader.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals((object)reader.NamespaceURI, (object)namespaceUri)) {
                reader.Skip();
            } else if (!(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))) {
                reader.Skip();
            } else if (!reader.IsEmptyElement) {
                ReadRow(reader);
            } else {
                reader.Skip();
                // An empty row element still uses up an index and is stored as an empty-text part,
                // so the indices of the rows after it do not shift.
                part = new NamedDataPart("", 0);
                recordStore.arbl(part, recordIndex);
                recordIndex++;
            }
        }
    }
    /// <summary>
    /// Moves past the row's start tag, consumes children up to the matching end tag, stores one
    /// record at recordIndex and returns the index it used.
    /// </summary>
    internal int ReadRow(System.Xml.XmlTextReader reader) {
        string text = null;
        System.Text.StringBuilder builder = null;
        short[] runs = null;
        int runCount = 0;
        short[] grown;
        NamedDataPart part;
        int index;
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element
                && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                && !reader.IsEmptyElement) {
                text = XmlHelper.aloa(reader.ReadElementString());
            } else if (reader.NodeType == System.Xml.XmlNodeType.Element
                && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                && !reader.IsEmptyElement) {
                if (builder == null) {
                    builder = new System.Text.StringBuilder();
                    runs = new short[2];
                } else if (runCount * 2 >= runs.Length) {
                    grown = new short[runCount * 2 + 50];
                    System.Array.Copy(runs, grown, runs.Length);
                    runs = grown;
                }
                ReadRun(reader, builder, runCount, runs);
                runCount++;
            } else {
                reader.Skip();
            }
        }
        // Consumes the row's end tag so the caller's loop continues at the next sibling.
        reader.ReadEndElement();
        // With no runs collected, the row becomes a plain text part, and a missing text child
        // yields an empty string.
        if (runCount == 0) {
            if (text == null) {
                text = "";
            }
            part = new NamedDataPart(text, 0);
            recordStore.arbl(part, recordIndex);
        } else {
            int runIndex = 0;
            int count = runCount;
            // ReadRun stores -1 as the format only for a first run that has no format element, and
            // that run is then dropped from the data. For example, runs = [0, -1, 5, 3] with
            // runCount 2 gives count 1, starts reading at run 1, and writes position 5 and format
            // 3.
            if (runs[1] == -1) {
                count--;
                runIndex = 1;
            }
            // Each kept run takes four bytes: its start position at offset*4 and its format index
            // at offset*4+2, both written through XmlHelper.alnv.
            byte[] data = new byte[count * 4];
            for (int offset = 0; offset < count; offset++) {
                short position = runs[runIndex * 2];
                short format = runs[runIndex * 2 + 1];
                runIndex++;
                XmlHelper.alnv(data, offset * 4, position);
                XmlHelper.alnv(data, offset * 4 + 2, format);
            }
            recordStore.arbl(builder.ToString(), recordIndex, data);
        }
        index = recordIndex;
        recordIndex++;
        return index;
    }
    private void ReadRun(System.Xml.XmlTextReader reader, System.Text.StringBuilder builder, int runIndex, short[] runs) {
        short start;
        CellFormat3 format;
        int formatIndex;
        string value;
        // A run must have content, so an empty run element raises a FormulaException with
        // ErrorCode2.InvalidFormat.
        if (reader.IsEmptyElement) {
            throw new FormulaException(ErrorCode2.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        // The run's start is the builder length before its own text is appended, so it is the
        // character offset of the run within the combined row string.
        start = (short)builder.Length;
        format = null;
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element
                && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                && !reader.IsEmptyElement) {
                format = CellReader.onc(reader, auxStore, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            } else if (reader.NodeType == System.Xml.XmlNodeType.Element
                && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                && !reader.IsEmptyElement) {
                value = reader.ReadElementString();
                builder.Append(XmlHelper.aloa(value));
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        formatIndex = 0;
        // Only the first run without a format gets -1; later runs without one get 0, and any
        // parsed format is replaced by the index from XmlHelper.alnv.
        if (runIndex == 0 && format == null) {
            formatIndex = -1;
        }
        if (format != null) {
            formatIndex = XmlHelper.alnv(format, auxStore.awqz.adzh());
        }
        runs[runIndex * 2] = start;
        runs[runIndex * 2 + 1] = (short)formatIndex;
    }
    private void ReadRootElement(System.Xml.XmlTextReader reader) {
        string uri;
        System.Xml.XmlNameTable nameTable;
        // Whitespace is limited to significant nodes, and MoveToContent then positions the reader
        // on the root element before its namespace and name are checked.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        reader.MoveToContent();
        uri = reader.NamespaceURI;
        // A namespace that XmlHelper.alnu rejects raises InvalidFormat, with the offending URI
        // appended to the message.
        if (!XmlHelper.alnu(uri)) {
            throw new FormulaException(ErrorCode2.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + uri);
        }
        if (reader.NodeType != System.Xml.XmlNodeType.Element
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            throw new FormulaException(ErrorCode2.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        nameTable = reader.NameTable;
        namespaceUri = nameTable.Add(uri);
    }
}
