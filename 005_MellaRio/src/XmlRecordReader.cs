/*
 * Reads an XML record into a RecordCatalog reached through the table's parent. ReadHeader runs
 * first: it adds five namespace strings to the reader's name table and checks the root element.
 * ReadElements then walks the root's children. It matches each child by local name and, in most
 * branches, by namespace reference, and passes the child's text, or a date parsed from it, to a
 * catalog setter.
 */
using System;
using System.Xml;
using System.Globalization;

internal partial class XmlRecordReader {
    RecordTable6 table;
    /// <summary>
    /// ReadHeader fills these fields, and ReadElements compares them with the reader's namespace by
    /// reference.
    /// </summary>
    string firstNamespace;
    string secondNamespace;
    string thirdNamespace;
    string fourthNamespace;
    string fifthNamespace;

    internal XmlRecordReader(RecordTable6 table) {
        this.table = table;
    }
    internal void ReadElements(XmlTextReader reader) {
        RecordCatalog catalog;
        string text;
        ReadHeader(reader);
        // An empty root such as <r/> has no end tag, so the loop, which stops on EndElement, must
        // not start.
        if (reader.IsEmptyElement) {
            return;
        }
        // The catalog is fetched before the try block, so a failure here reaches the caller
        // instead of being swallowed.
        catalog = this.table.Parent.afos().tfa();
        reader.Read();
        try {
            // The loop stops at the root's end tag, and each branch calls ReadElementString or
            // Skip before the next pass.
            while (reader.NodeType != XmlNodeType.EndElement) {
                // Skips whitespace, comments and processing instructions, so the check below sees
                // an element or other content.
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element) {
                    reader.Skip();
                    continue;
                }
                // Each branch compares the local name with a string from RecordTableEnumerator.b
                // and the namespace by reference, then hands the element's text to one catalog
                // setter.
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                    && object.ReferenceEquals(reader.NamespaceURI, this.secondNamespace)) {
                    catalog.WriteText3(reader.ReadElementString());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                    && object.ReferenceEquals(reader.NamespaceURI, this.secondNamespace)) {
                    catalog.WriteText16(reader.ReadElementString());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                    && object.ReferenceEquals(reader.NamespaceURI, this.secondNamespace)) {
                    catalog.WriteText8B(reader.ReadElementString());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                    && object.ReferenceEquals(reader.NamespaceURI, this.secondNamespace)) {
                    catalog.WriteText18(reader.ReadElementString());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                    && object.ReferenceEquals(reader.NamespaceURI, this.firstNamespace)) {
                    catalog.WriteText8A(reader.ReadElementString());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                    && object.ReferenceEquals(reader.NamespaceURI, this.firstNamespace)) {
                    catalog.WriteText17(reader.ReadElementString());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                    && object.ReferenceEquals(reader.NamespaceURI, this.firstNamespace)) {
                    catalog.WriteText8(reader.ReadElementString());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                    && object.ReferenceEquals(reader.NamespaceURI, this.firstNamespace)) {
                    catalog.WriteText13(reader.ReadElementString());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                    && object.ReferenceEquals(reader.NamespaceURI, this.firstNamespace)) {
                    catalog.WriteText13A(reader.ReadElementString());
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)) {
                    try {
                        catalog.WriteDate15(CodeTranslator.anin(reader.ReadElementString()));
                    }
                    catch {
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                    && object.ReferenceEquals(reader.NamespaceURI, this.firstNamespace)) {
                    text = reader.ReadElementString();
                    // Empty text leaves the catalog unchanged. Text that does not match the exact
                    // format makes ParseExact throw, and the outer catch then returns, so no later
                    // child is read.
                    if (text.Length > 0) {
                        DateTime date;
                        // Invariant culture keeps the parse independent of the current thread's
                        // culture.
                        date = DateTime.ParseExact(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), CultureInfo.InvariantCulture);
                        catalog.@__n5feceb66ffc86f38d952786c(date);
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                    && object.ReferenceEquals(reader.NamespaceURI, this.thirdNamespace)) {
                    text = reader.ReadElementString();
                    if (text.Length > 0) {
                        DateTime date;
                        date = DateTime.ParseExact(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), CultureInfo.InvariantCulture);
                        catalog.WriteDate3(date);
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                    && object.ReferenceEquals(reader.NamespaceURI, this.thirdNamespace)) {
                    text = reader.ReadElementString();
                    if (text.Length > 0) {
                        DateTime date;
                        date = DateTime.ParseExact(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), CultureInfo.InvariantCulture);
                        catalog.WriteDate15(date);
                    }
                }
                else {
                    // Any element not matched above is skipped together with all its children.
                    reader.Skip();
                }
            }
        } catch {
            // Values written before the failure stay in the catalog, and the caller gets no sign
            // that reading stopped early.
            return;
        }
    }
    /// <summary>
    /// Fills the namespace fields and validates the root, so it must run before any namespace
    /// comparison.
    /// </summary>
    void ReadHeader(XmlTextReader reader) {
        XmlNameTable nameTable;
        // With Significant, whitespace-only nodes are reported only where xml:space preserves
        // them, which leaves fewer nodes between children.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        // Adding a string to the reader's own name table returns the instance the reader hands out
        // for that name, which is why reference comparison works.
        nameTable = reader.NameTable;
        this.firstNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        this.secondNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        this.thirdNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        this.fourthNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        this.fifthNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        reader.MoveToContent();
        // A root that fails this check throws FormulaException with InvalidFormat outside
        // ReadElements' try, so the exception reaches the caller.
        if (reader.NodeType != XmlNodeType.Element
            || !object.ReferenceEquals(reader.NamespaceURI, this.firstNamespace)
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            throw new FormulaException(ErrorCode3.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
    }
}
