/*
 * Reads a spreadsheet XML part from an XmlTextReader and loads its contents into the RecordTable2
 * passed to the constructor. ReadSheet first checks the root element, then sends each recognised
 * child element to ReadDefinitions or ReadReferences and skips any other node. ReadDefinitions
 * builds WorkbookContext entries and stores them in the table by position. ReadReferences then
 * looks those entries up by index to attach ranges, or registers formulas with the context
 * returned by table.aypi.afnx(). The namespace strings saved by ReadRootElement must be set before
 * any element matching, because matching compares them by reference.
 */
using System;
using System.Xml;

internal partial class SheetReader
{
    #region Fields
    /// <summary>
    /// Destination for parsed entries, and the way in to the shared context returned by
    /// aypi.afnx().
    /// </summary>
    private RecordTable2 table;
    /// <summary>
    /// Root namespace, atomized in the reader's NameTable so that child elements can be matched
    /// with ReferenceEquals instead of a string comparison.
    /// </summary>
    private String sheetNamespace;
    /// <summary>
    /// Atomized in the same NameTable, so it can be compared by reference against attribute
    /// namespaces.
    /// </summary>
    private String attributeNamespace;
    /// <summary>
    /// Passed to tbm once every child element of the root has been read.
    /// </summary>
    private Int32 entryCount;
    #endregion
    #region Construction
    internal SheetReader(RecordTable2 table) {
        this.table = table;
    }
    #endregion
    #region  Methods 
    /// <summary>
    /// The reader must be positioned before the root element. The loop stops at the root's end tag
    /// and does not consume it.
    /// </summary>
    internal void ReadSheet(XmlTextReader reader) {
        this.ReadRootElement(reader);
        if (reader.IsEmptyElement) {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            // Moving to content skips comments and processing instructions, so the element checks
            // below see real nodes.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)
                && object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace)) {
                this.ReadDefinitions(reader);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)
                && object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace)) {
                this.ReadReferences(reader);
            }
            else {
                reader.Skip();
            }
        }
        // Runs only when the root has children; an empty root returns early, before this call.
        this.table.aypi.afnx().tbm(this.entryCount);
    }

    /// <summary>
    /// Reads one definitions element and leaves the reader after its end tag; tdv is called even
    /// when the element is empty.
    /// </summary>
    private void ReadDefinitions(XmlTextReader reader) {
        int index;
        string name, number, target, option, kind;
        WorkbookContext entry;
        this.table.aypi.afnx().tdv();
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        // Counts every matching child element, including those passed over because of their option
        // value, so the index stored for an entry is its position among all matching elements.
        index = 0;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (!(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
                && object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace)
                && reader.HasAttributes)) {
                reader.Skip();
                continue;
            }
            name = null;
            number = null;
            target = null;
            option = null;
            kind = null;
            // Each attribute is matched on local name and namespace; attributes that match nothing
            // are ignored, and a repeated attribute keeps its last value.
            while (reader.MoveToNextAttribute()) {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
                    && reader.NamespaceURI == "") {
                    name = reader.Value;
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
                    && reader.NamespaceURI == "") {
                    ValueFormatter.anhs(reader.Value);
                    number = reader.Value;
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
                    && object.ReferenceEquals(this.attributeNamespace, reader.NamespaceURI)) {
                    target = reader.Value;
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)
                    && reader.NamespaceURI == "") {
                    option = reader.Value;
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
                    kind = reader.Value;
                }
            }
            // An element is added only when the option attribute is absent or equals the expected
            // value; any other option value skips it but still advances the index.
            if (option == null || option == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
                // Name and target must be non-empty, and number must be present, though it may be
                // empty; otherwise the whole read fails with InvalidFormat.
                if (String.IsNullOrEmpty(name) || String.IsNullOrEmpty(target) || number == null) {
                    throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
                }
                entry = this.table.aypi.afnx().tco(this.table.aypi.afnx().tdd());
                entry.lnq(name);
                // Both lni calls pass false first and differ only in the second flag; a kind
                // matching neither value leaves the entry unchanged.
                if (kind != null) {
                    if (kind == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
                        entry.lni(false, false);
                    }
                    else if (kind == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
                        entry.lni(false, true);
                    }
                }
                this.table.AddEntry(entry, index, number, target);
            }
            // Reading attributes leaves the reader on an attribute node, so it must return to the
            // element before Skip can move past the whole element.
            reader.MoveToElement();
            reader.Skip();
            index++;
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads one references element. Each child gives a formula name, an optional entry index (-1
    /// when absent), a cached flag and a text reference, and one of three branches is chosen by the
    /// formula name.
    /// </summary>
    private void ReadReferences(XmlTextReader reader) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        SheetContext3 context = this.table.aypi.afnx();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (!(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)
                && object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace))) {
                reader.Skip();
                continue;
            }
            int entryIndex = -1;
            bool cached = false;
            string formulaText = null;
            string reference = null;
            if (reader.HasAttributes) {
                while (reader.MoveToNextAttribute()) {
                    if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)
                        && reader.NamespaceURI == "") {
                        formulaText = reader.Value;
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)
                        && reader.NamespaceURI == "") {
                        entryIndex = ValueFormatter.anhs(reader.Value);
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)
                        && reader.NamespaceURI == "") {
                        cached = reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
                    }
                }
                reader.MoveToElement();
            }
            // Reads the element's text content, which ends up on the element's end tag; the later
            // Read or Skip moves past that tag.
            reference = reader.ReadString();
            if (formulaText == null || reference == null) {
                throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            }
            // References containing '[' or the upper-cased marker text are skipped without being
            // recorded.
            if (reference.ToUpper().IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) != -1
                || reference.IndexOf('[') != -1) {
                reader.Skip();
                continue;
            }
            // The first two branches apply only when the index names an existing entry; otherwise
            // the reference falls through to the generic formula path.
            if (formulaText.ToUpper().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12).ToUpper())
                && this.table.Entries().ContainsKey(entryIndex)) {
                WorkbookContext entry = this.table.GetEntry(entryIndex);
                // Drops any sheet prefix: "Sheet1!$A$1:$B$2" becomes "$A$1:$B$2". With no '!',
                // IndexOf gives -1, so Substring(0) keeps the whole text.
                reference = reference.Substring(reference.IndexOf('!') + 1);
                entry.lpe().wgc(reference);
            }
            else if (formulaText.ToUpper().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12).ToUpper())
                && this.table.Entries().ContainsKey(entryIndex)) {
                WorkbookContext entry = this.table.GetEntry(entryIndex);
                // A comma separates two ranges: the part before it goes to wgh and the part after
                // it to wgj, each with its sheet prefix removed.
                int commaIndex = reference.IndexOf(',');
                if (commaIndex == -1) {
                    string range = reference.Substring(reference.IndexOf('!') + 1);
                    // A single range goes to wgj when it is a row reference and to wgh otherwise.
                    if (this.IsRowReference(range)) {
                        entry.lpe().wgj(range);
                    }
                    else {
                        entry.lpe().wgh(range);
                    }
                }
                else {
                    string part = reference.Substring(0, commaIndex);
                    entry.lpe().wgh(part.Substring(part.IndexOf('!') + 1));
                    part = reference.Substring(commaIndex + 1);
                    entry.lpe().wgj(part.Substring(part.IndexOf('!') + 1));
                }
            }
            else {
                string upperFormula = formulaText.ToUpper();
                bool hasPrefix = upperFormula.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                if (hasPrefix) {
                    // Removes the six-character prefix from the original text; upperFormula is
                    // then recomputed from what is left.
                    formulaText = formulaText.Substring(6);
                    upperFormula = formulaText.ToUpper();
                }
                // An entry index is translated through the entry's lpx before the formula is
                // registered; -1 is passed through unchanged.
                if (entryIndex != -1) {
                    entryIndex = this.table.GetEntry(entryIndex).lpx();
                }
                // qpo(int, string) returns an index, which qpo(int) then turns back into the
                // Formula3 object to configure.
                int formulaIndex = context.tbx().qpo(entryIndex, formulaText);
                Formula3 formula = context.tbx().qpo(formulaIndex);
                if (hasPrefix) {
                    formula.aaeo(upperFormula);
                }
                formula.aaet(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + reference);
                formula.aaec(cached);
            }
            reader.Read();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Skips '$' and ':' and decides from the first other character: "$1:$3" reaches '1' and
    /// returns true, while "$A:$C" reaches 'A' and returns false. An empty string, or one made only
    /// of '$' and ':', throws InvalidFormat.
    /// </summary>
    private Boolean IsRowReference(String reference)
    {
        for (int i = 0; i < reference.Length; i++) {
            char current = reference[i];
            if (current == '$' || current == ':') {
                continue;
            }
            return current >= '0' && current <= '9';
        }
        throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
    }

    private void ReadRootElement(XmlTextReader reader)
    {
        // With Significant handling the reader does not report insignificant whitespace, so the
        // child loops mostly meet elements and end tags.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        // The namespace is checked before the element name, and the exception message carries the
        // namespace that was found.
        if (!ValueFormatter.anga(namespaceUri)) {
            throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + namespaceUri);
        }
        if (reader.NodeType != XmlNodeType.Element
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) {
            throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        // Adding these strings to the reader's own NameTable returns the same instances the reader
        // uses for NamespaceURI, which makes the ReferenceEquals checks elsewhere work.
        XmlNameTable nameTable = reader.NameTable;
        this.sheetNamespace = nameTable.Add(namespaceUri);
        this.attributeNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
    }
    #endregion
}
