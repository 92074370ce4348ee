/*
 * Reads one XML document with a streaming reader. CheckRootElement must run first: it checks the
 * root's namespace and name and keeps the name-table copy of the namespace. ReadElements then
 * copies two root attributes onto linkTable.Host.afnh().tdo(), adds the raw markup of matching
 * children to its asxl list, and passes other matching children to ReadCellFormat. ReadCellFormat
 * builds a CellStyle3 from an element's attributes and, for a matching child, a FillFormat through
 * ReadFill. Each reader method must leave the reader just past what it consumed, so the caller's
 * loop stays aligned with the document.
 */
using System;
using System.Linq;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader3
{
    private LinkTable linkTable;
    /// <summary>
    /// Name-table instance of the root namespace, set by CheckRootElement. ReadElements compares
    /// against it by reference, so it must be set before the child loop runs.
    /// </summary>
    private string namespaceUri;

    internal SheetXmlReader3(LinkTable context)
    {
        linkTable = context;
    }

    internal void ReadElements(XmlTextReader reader)
    {
        // Must come first: it sets whitespace handling, moves to the root element and fills
        // namespaceUri.
        CheckRootElement(reader);
        // A self-closing root has no children and no end tag, so reading on would run past the
        // document. Its attributes are not read in this case.
        if (reader.IsEmptyElement)
        {
            return;
        }
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string value = reader.LocalName;
                if (value == null)
                {
                    continue;
                }
                if (value == RecordTableEnumerator.b("", 1))
                {
                    linkTable.Host.afnh().tdo().asxn = reader.Value;
                }
                else if (value == RecordTableEnumerator.b("", 1))
                {
                    linkTable.Host.afnh().tdo().asxm = reader.Value;
                }
            }
        }
        // Leaves the last attribute and moves to the first node after the root's start tag.
        reader.Read();
        try
        {
            // The loop stops at the root's end tag, so every branch must move the reader forward
            // or the loop never ends.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                // Reference comparison works because the name table hands out one string instance
                // per distinct name. A child in the root namespace matches, and one in any other
                // namespace does not.
                if (reader.LocalName == RecordTableEnumerator.b("", 1)
                    && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
                {
                    // ReadOuterXml returns the element with all its content and moves past its end
                    // tag, which advances the loop.
                    linkTable.Host.afnh().tdo().asxl.Add(reader.ReadOuterXml());
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 1))
                {
                    ReadCellFormat(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        catch
        {
        }
    }

    internal void ReadCellFormat(XmlTextReader reader)
    {
        // The style is created and passed to asxo before any attribute is read. The assignments
        // below change this same object.
        CellStyle3 style = new CellStyle3();
        linkTable.Host.afnh().tdo().asxo(style);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    style.nyr = ValueFormatter.anhc(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    style.nyz(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    style.nyv = reader.Value;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    style.nyw = reader.Value;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    style.nyx = ValueFormatter.anjf(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    style.nyq = ValueFormatter.anjf(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    style.nyp = ValueFormatter.anjf(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    style.nyu = ValueFormatter.anjf(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 17))
                {
                    style.nyt = ValueFormatter.anjf(reader.Value);
                }
            }
            // Returns from the last attribute to the element, so IsEmptyElement and Read below
            // refer to the element itself.
            reader.MoveToElement();
        }
        // A self-closing element has no children; Skip steps past it and leaves the reader where
        // the caller expects.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                FillFormat fill = new FillFormat();
                style.nyy = fill;
                // ReadFill only reads attributes and goes back to the element. Skip then moves
                // past the whole child with its descendants. With several matching children, each
                // one replaces style.nyy and the last one is kept.
                ReadFill(reader, fill);
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the closing tag, so the caller continues with the next sibling.
        reader.ReadEndElement();
    }

    private void ReadFill(XmlTextReader reader, FillFormat fill)
    {
        // A fill element without attributes leaves fill with its default values.
        if (!reader.HasAttributes)
        {
            return;
        }
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                fill.lkq = ValueFormatter.anjf(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                fill.lkr = reader.Value;
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                fill.lko = ValueFormatter.anhc(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                fill.lko = ValueFormatter.anhc(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                fill.lkt(reader.Value);
            }
            else
            {
                // Any attribute whose name matches none of the checks above is parsed by anfm into
                // lks. With several such attributes, the last one's value is kept.
                fill.lks = ValueFormatter.anfm(reader.Value);
            }
        }
        reader.MoveToElement();
    }

    private void CheckRootElement(XmlTextReader reader)
    {
        // With this setting, insignificant whitespace is not reported as nodes, so fewer
        // non-element nodes reach the loops.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string nsUri = reader.NamespaceURI;
        // anfk decides whether the namespace is accepted. A rejected namespace is reported with
        // its text appended to the message.
        if (!ValueFormatter.anfk(nsUri))
        {
            throw new SpreadsheetException(ErrorCode.InvalidNamespace, RecordTableEnumerator.b("", 5) + nsUri);
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 5))
        {
            throw new ApplicationException(RecordTableEnumerator.b("", 5));
        }
        XmlNameTable nameTable = reader.NameTable;
        // Add returns the table's single instance for this string, the same instance the reader
        // returns for NamespaceURI.
        namespaceUri = nameTable.Add(nsUri);
    }
}
