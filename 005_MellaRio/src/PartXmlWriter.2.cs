/*
 * Loads an XML part from the package's archive, adds attributes to its root element and writes the
 * result raw into the caller's XmlTextWriter. WriteTo sets the order: it opens the entry chosen by
 * options.mij, parses it into the document field, closes the stream, then calls
 * ApplyRootAttributes before serializing. The AddAttribute and AddElement helpers create nodes
 * through that same document, so they work only after WriteTo has loaded it.
 */
using System.Xml;

internal partial class PartXmlWriter
{
    private sprᾗ package;
    private Workbook workbook;
    private XmlDocument document;
    private WriteOptions options;
    private string partKey;

    /// <summary>
    /// Only this constructor sets package and options, and WriteTo reads both.
    /// </summary>
    internal PartXmlWriter(sprᾗ source, WriteOptions writeOptions)
    {
        int keyIndex = 10;
        // partKey comes from the same fixed text with index 10; the workbook-only constructor uses
        // index 11.
        partKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("mti", keyIndex);
        package = source;
        workbook = source.SourceWorkbook;
        options = writeOptions;
    }

    internal PartXmlWriter(Workbook sourceWorkbook)
    {
        int keyIndex = 11;
        partKey = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("mti", keyIndex);
        workbook = sourceWorkbook;
    }

    internal void WriteTo(XmlTextWriter writer)
    {
        System.IO.Stream stream =
            package.Archive.ᜄ(package.Archive.eyu(options.mij));
        document = sprṐ.ᜁ(stream);
        // The stream is needed only for parsing, so it is closed before the tree is changed.
        stream.Close();
        ApplyRootAttributes();
        writer.WriteRaw(sprṐ.ᜂ(document));
        writer.Flush();
    }

    private void ApplyRootAttributes()
    {
        XmlElement root = document.DocumentElement;
        int keyIndex = 6;
        sprṐ.ᜀ(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("mti", keyIndex));
        sprṐ.ᜀ(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("mti", keyIndex));
        // Each optional attribute is added only when its option check returns false.
        if (!options.ᜁ())
        {
            AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("mti", keyIndex),
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("mti", keyIndex));
        }
        if (!options.ᜀ())
        {
            AddAttribute(root, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("mti", keyIndex),
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("mti", keyIndex));
        }
    }

    private void AddAttribute(XmlElement element, string name, string value)
    {
        XmlAttribute attribute = document.CreateAttribute(name);
        attribute.Value = value;
        // XmlAttributeCollection.Append replaces an attribute of the same name already on the
        // element, so repeated calls leave a single copy.
        element.Attributes.Append(attribute);
    }

    private void AddAttribute(XmlElement element, string prefix, string localName, string namespaceUri,
                        string value)
    {
        XmlAttribute attribute = document.CreateAttribute(prefix, localName, namespaceUri);
        attribute.Value = value;
        element.Attributes.Append(attribute);
    }

    private XmlElement AddElement(XmlElement parent, string prefix, string localName,
        string namespaceUri)
    {
        XmlElement child = document.CreateElement(prefix, localName, namespaceUri);
        parent.AppendChild(child);
        // The new child is returned so callers can append nested content to it.
        return child;
    }

    private XmlElement AddElement(XmlElement parent, string name)
    {
        XmlElement child = document.CreateElement(name);
        parent.AppendChild(child);
        return child;
    }
}
