/*
 * Reads a document-properties XML part into the built-in properties of the host workbook.
 * ReadSheetData first calls ReadRoot, which stores namespace strings in the reader's name table
 * and checks the root element. It then walks the root's child elements and sends each one, chosen
 * by local name and namespace, to a setter on a CellBuilder. Elements it does not recognise are
 * skipped. Because the namespace fields are set only in ReadRoot, ReadRoot must run before the
 * loop compares against them.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class SheetXmlReader {
    /// <summary>
    /// Key passed to RecordTableEnumerator.b for each element name and date format used in the
    /// loop.
    /// </summary>
    private const int ReadKey = 6;
    /// <summary>
    /// Key passed to RecordTableEnumerator.b for the namespaces, root name and error text in
    /// ReadRoot.
    /// </summary>
    private const int RootKey = 7;
    private LinkTable linkTable;
    /// <summary>
    /// These fields stay null until ReadRoot sets them; the loop compares them with
    /// reader.NamespaceURI by reference.
    /// </summary>
    private string propertiesNamespace;
    private string elementsNamespace;
    private string termsNamespace;
    private string typeNamespace;
    private string instanceNamespace;
    internal SheetXmlReader(LinkTable owner) {
        linkTable = owner;
    }
    /// <summary>
    /// If the root check fails, the exception reaches the caller; any exception after that is
    /// caught by the outer catch, which keeps the properties already set.
    /// </summary>
    internal void ReadSheetData(XmlTextReader reader) {
        ReadRoot(reader);
        // An empty root such as <x/> has no children, so no properties object is created.
        if (reader.IsEmptyElement) {
            return;
        }
        CellBuilder properties = linkTable.Host.GetWorkbook().CreateBuiltInProperties();
        // Moves past the root start tag to its first child.
        reader.Read();
        try {
            // The loop ends at the root's end tag; every branch consumes its element, through
            // ReadElementString or Skip, so the reader always moves forward.
            while (reader.NodeType != XmlNodeType.EndElement) {
                reader.MoveToContent();
                // Text and other non-element nodes left after MoveToContent are skipped.
                if (reader.NodeType != XmlNodeType.Element) {
                    reader.Skip();
                    continue;
                }
                // A branch needs both a matching local name and the same namespace instance; the
                // first branch that matches wins.
                if (reader.LocalName == RecordTableEnumerator.b("", ReadKey) && ReferenceEquals(reader.NamespaceURI, elementsNamespace)) {
                    properties.SetTitle(reader.ReadElementString());
                } else if (reader.LocalName == RecordTableEnumerator.b("", ReadKey) && ReferenceEquals(reader.NamespaceURI, elementsNamespace)) {
                    properties.SetSubject(reader.ReadElementString());
                } else if (reader.LocalName == RecordTableEnumerator.b("", ReadKey) && ReferenceEquals(reader.NamespaceURI, elementsNamespace)) {
                    properties.SetAuthor(reader.ReadElementString());
                } else if (reader.LocalName == RecordTableEnumerator.b("", ReadKey) && ReferenceEquals(reader.NamespaceURI, elementsNamespace)) {
                    properties.SetComments(reader.ReadElementString());
                } else if (reader.LocalName == RecordTableEnumerator.b("", ReadKey) && ReferenceEquals(reader.NamespaceURI, propertiesNamespace)) {
                    properties.SetCategory(reader.ReadElementString());
                } else if (reader.LocalName == RecordTableEnumerator.b("", ReadKey) && ReferenceEquals(reader.NamespaceURI, propertiesNamespace)) {
                    properties.SetKeywords(reader.ReadElementString());
                } else if (reader.LocalName == RecordTableEnumerator.b("", ReadKey) && ReferenceEquals(reader.NamespaceURI, propertiesNamespace)) {
                    properties.SetLastAuthor(reader.ReadElementString());
                } else if (reader.LocalName == RecordTableEnumerator.b("", ReadKey) && ReferenceEquals(reader.NamespaceURI, propertiesNamespace)) {
                    properties.SetRevisionNumber(reader.ReadElementString());
                } else if (reader.LocalName == RecordTableEnumerator.b("", ReadKey) && ReferenceEquals(reader.NamespaceURI, propertiesNamespace)) {
                    properties.SetContentStatus(reader.ReadElementString());
                } else if (reader.LocalName == RecordTableEnumerator.b("", ReadKey)) {
                    try {
                        properties.SetLastSaveTime(ValueFormatter.Parse(reader.ReadElementString()));
                    } catch {
                    }
                } else if (reader.LocalName == RecordTableEnumerator.b("", ReadKey) && ReferenceEquals(reader.NamespaceURI, propertiesNamespace)) {
                    string printed = reader.ReadElementString();
                    // An empty element gives "", which is left unset; passing it to ParseExact
                    // would throw and end the loop through the outer catch.
                    if (printed.Length > 0) {
                        properties.SetLastPrinted(DateTime.ParseExact(printed, RecordTableEnumerator.b("", ReadKey), CultureInfo.InvariantCulture));
                    }
                } else if (reader.LocalName == RecordTableEnumerator.b("", ReadKey) && ReferenceEquals(reader.NamespaceURI, termsNamespace)) {
                    string created = reader.ReadElementString();
                    if (created.Length > 0) {
                        properties.SetCreationTime(DateTime.ParseExact(created, RecordTableEnumerator.b("", ReadKey), CultureInfo.InvariantCulture));
                    }
                } else if (reader.LocalName == RecordTableEnumerator.b("", ReadKey) && ReferenceEquals(reader.NamespaceURI, termsNamespace)) {
                    string modified = reader.ReadElementString();
                    if (modified.Length > 0) {
                        properties.SetLastSaveTime(DateTime.ParseExact(modified, RecordTableEnumerator.b("", ReadKey), CultureInfo.InvariantCulture));
                    }
                } else {
                    // Skip also steps over the whole subtree of the unrecognised element.
                    reader.Skip();
                }
            }
        }
        catch {
        }
    }
    private void ReadRoot(XmlTextReader reader) {
        // With this setting, only significant whitespace nodes are reported.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        XmlNameTable nameTable = reader.NameTable;
        // Add returns the name table's single stored instance, so it is the same reference as
        // reader.NamespaceURI when the URIs match.
        propertiesNamespace = nameTable.Add(RecordTableEnumerator.b("", RootKey));
        elementsNamespace = nameTable.Add(RecordTableEnumerator.b("", RootKey));
        termsNamespace = nameTable.Add(RecordTableEnumerator.b("", RootKey));
        typeNamespace = nameTable.Add(RecordTableEnumerator.b("", RootKey));
        instanceNamespace = nameTable.Add(RecordTableEnumerator.b("", RootKey));
        reader.MoveToContent();
        if (reader.NodeType != XmlNodeType.Element
            || !ReferenceEquals(reader.NamespaceURI, propertiesNamespace)
            || reader.LocalName != RecordTableEnumerator.b("", RootKey)) {
            // This is thrown before the try block, so the caller receives it.
            throw new SpreadsheetException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", RootKey));
        }
    }
}
