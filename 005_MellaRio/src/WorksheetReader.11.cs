/*
 * Parses nested XML elements with a forward-only XmlTextReader into row, image-metadata and
 * cell-format objects. Each reader method follows the same pattern. It steps into the element and
 * loops until the element's end tag, calling MoveToContent first. It skips non-element or
 * unrecognised nodes and hands recognised children to a more specific reader. It then consumes the
 * end tag, so the caller resumes at the next sibling. The metadata overload gathers a key/value
 * entry and a background format and applies them after its element closes; when neither is found
 * it falls back to heading or default styling from the shared context.
 */
using System;
using System.Drawing;
using System.Xml;

internal partial class WorksheetReader {
    /// <summary>
    /// The reader must sit on a non-empty start tag, because Read then steps inside it; on return
    /// the reader is past the matching end tag.
    /// </summary>
    private void ReadContent(XmlTextReader reader, RowInfo row) {
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            // Non-element nodes, empty elements and children with other names are skipped whole,
            // so only matching containers are descended into.
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement || reader.LocalName != "") {
                reader.Skip();
                continue;
            }
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement) {
                reader.MoveToContent();
                if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement || reader.LocalName != "Value") {
                    reader.Skip();
                    continue;
                }
                string value = reader.ReadElementString();
                // When arjf() returns non-null, each value overwrites arhr, so the last Value
                // wins; otherwise every value is passed to ariq in document order.
                if (row.arjf() != null) {
                    row.arhr = value;
                } else {
                    row.ariq(value);
                }
            }
            // Consumes the inner container's end tag so the outer loop sees the next sibling.
            reader.ReadEndElement();
        }
        reader.ReadEndElement();
    }
    private void ReadContent(XmlTextReader reader, ImageMetadata metadata, bool isHeading) {
        metadata.abge(false);
        CellData keyValue = null;
        CellData format = null;
        // This records that the element was present even if ReadKeyValuePair returned null. A
        // present but empty entry avoids abfv(true) below yet still reaches the default styling.
        bool hasKeyValue = false;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            // This is tested before the IsEmptyElement check because ReadAttributeText also
            // handles self-closing elements through their attribute.
            if (reader.LocalName == "NumberFormat") {
                string text = ReadAttributeText(reader);
                metadata.__n4e07408562bedb8b60ce05c1(text == "");
                continue;
            }
            if (reader.IsEmptyElement) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "") {
                keyValue = ReadKeyValuePair(reader);
                hasKeyValue = true;
            } else if (reader.LocalName == "Background") {
                format = ReadDefaultFormat(reader);
            } else if (reader.LocalName == "") {
                CellValueHolder style = ReadCellStyle(reader);
                if (style != null) {
                    style.aese(context, metadata);
                }
            } else if (reader.LocalName == "Borders") {
                // Borders content is delegated to the SectionHandler overload, which runs an
                // ElementReader on metadata.pnf().
                ReadContent(reader, metadata.pnf());
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The format is applied first so that its amsw border can then be passed into the
        // key/value entry.
        if (format != null) {
            format.amtd(metadata, styleTable, isHeading);
        }
        if (!hasKeyValue) {
            metadata.abfv(true);
        } else {
            if (keyValue != null) {
                BorderFormat border = format == null ? null : format.amsw;
                keyValue.amtd(border, metadata, styleTable, isHeading);
            }
            // If neither abfs nor abfu is set after the entry is applied, abfo is called with a
            // fixed value.
            if (metadata.abfs() == null && metadata.abfu() == null) {
                metadata.abfo("");
            }
        }
        // An explicit format or entry suppresses all of the default styling below.
        if (format != null || keyValue != null) {
            return;
        }
        // Non-heading default: only the colour changes, and only when context.ppy() lies in 41..48
        // inclusive; for example 45 gives White, while 40 or 49 leaves the colour untouched.
        if (!isHeading) {
            int styleIndex = context.ppy();
            if (styleIndex >= 41 && styleIndex <= 48) {
                metadata.__n4a44dc15364204a80fe80e90().vfh(Color.White);
            }
            return;
        }
        metadata.abfv(true);
        // Bold is switched on unless the context's vfh(ChangeKind.Bold) check returns true.
        if (!context.pri().__n4a44dc15364204a80fe80e90().vfh(ChangeKind.Bold)) {
            metadata.__n4a44dc15364204a80fe80e90().vfo(true);
        }
        // If the context reports a size, the heading size is 1.2 times it (10 becomes 12). The
        // return then skips the colour rule.
        if (context.pri().__n4a44dc15364204a80fe80e90().vfh(ChangeKind.Size)) {
            metadata.__n4a44dc15364204a80fe80e90().vfn(context.pri().__n4a44dc15364204a80fe80e90().vga() * 1.2);
            return;
        }
        int index = context.ppy();
        // Without a context size, headings get a fixed 18 and the same 41–48 colour rule.
        metadata.__n4a44dc15364204a80fe80e90().vfn(18d);
        if (index >= 41 && index <= 48) {
            metadata.__n4a44dc15364204a80fe80e90().vfh(Color.White);
        }
    }
    /// <summary>
    /// Prefers the Number attribute and skips the element whole; otherwise it reads the element
    /// text. Either way the reader ends past the element.
    /// </summary>
    private static string ReadAttributeText(XmlTextReader reader) {
        string text = reader.GetAttribute("Number");
        if (text != null) {
            reader.Skip();
        } else {
            text = reader.ReadElementString();
        }
        return text;
    }
    private void ReadContent(XmlTextReader reader, SectionHandler handler) {
        // A new ElementReader is built on each call, sharing this reader's apey, context and apfe
        // fields.
        ElementReader elementReader = new ElementReader(handler, apey, context, apfe);
        elementReader.ayks(reader, handler.dzh);
    }
    /// <summary>
    /// Returns the record from the last matching child, or null if the element is empty or has no
    /// match.
    /// </summary>
    private CellValueHolder ReadCellStyle(XmlTextReader reader) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return null;
        }
        CellValueHolder style = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "" || reader.IsEmptyElement) {
                reader.Skip();
                continue;
            }
            style = ReadStyleRecord(reader);
        }
        reader.ReadEndElement();
        return style;
    }
    private CellData ReadDefaultFormat(XmlTextReader reader) {
        return ReadCellFormat(reader);
    }
    private CellValueHolder ReadStyleRecord(XmlTextReader reader) {
        // Each recognised child fills one string field of the record through ReadAttributeText;
        // unrecognised children are skipped.
        CellValueHolder record = new CellValueHolder();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "") {
                record.aerv = ReadAttributeText(reader);
            } else if (reader.LocalName == "WindowHeight") {
                record.aerw = ReadAttributeText(reader);
            } else if (reader.LocalName == "WindowTopX") {
                record.aerx = ReadAttributeText(reader);
            } else if (reader.LocalName == "WindowTopY") {
                record.aery = ReadAttributeText(reader);
            } else if (reader.LocalName == "WindowWidth") {
                record.aerz = ReadAttributeText(reader);
            } else if (reader.LocalName == "WindowHeight") {
                record.aesa = ReadAttributeText(reader);
            } else if (reader.LocalName == "WindowTopX") {
                record.aesb = ReadAttributeText(reader);
            } else if (reader.LocalName == "WindowTopY") {
                record.aesc = ReadAttributeText(reader);
            } else if (reader.LocalName == "WindowWidth") {
                record.aesd = ReadAttributeText(reader);
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return record;
    }
    /// <summary>
    /// Returns the last entry produced by any child, or null if none produced one.
    /// </summary>
    private CellData ReadKeyValuePair(XmlTextReader reader) {
        CellData entry = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "") {
                entry = ReadCellFormat(reader);
            } else if (reader.LocalName == "Cell" || reader.LocalName == "" || reader.LocalName == "") {
                string[] pair = ReadReference(reader);
                // Both halves null, for example {null, null}, leaves any earlier entry in place.
                if (pair[0] != null || pair[1] != null) {
                    entry = new CellData();
                    entry.amtd(pair[0], pair[1]);
                }
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return entry;
    }
    private static CellData ReadCellFormat(XmlTextReader reader) {
        CellData data = new CellData();
        reader.Read();
        // Only the first ReadWorksheet call receives true, which lets it tell the first such child
        // from later ones.
        bool first = true;
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "") {
                string color = reader.GetAttribute("Color");
                string thickness = reader.GetAttribute("Thickness");
                string type = reader.GetAttribute("Type");
                if (color != null) {
                    // Integer division truncates toward zero, so 150000 gives -2.
                    data.amsq = ValueConverter.ParseInteger(color) / -60000;
                }
                if (thickness != null) {
                    data.amtd(ValueConverter.aknl(thickness));
                }
                // This runs after the Color step, so a Continuous type overrides amsq with 255
                // even when a colour was given.
                if (type == "Continuous") {
                    data.amsq = 255;
                }
                // All data comes from attributes, so any child content of this element is
                // discarded.
                reader.Skip();
            } else if (reader.LocalName == "") {
                ReadWorksheet(reader, data, first);
                first = false;
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return data;
    }
}
