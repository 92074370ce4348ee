/*
 * Reads a worksheet's XML with a forward-only XmlTextReader and fills a CellRecord9 and the shared
 * context2 state from it. ReadSheetData walks its children and hands each matching element to
 * ReadRow. ReadRow attaches a new CacheSettings to the record and passes it to ReadCells, which
 * calls ReadCell for each matching child; ReadCell appends one CacheFieldItem per element and
 * collects its child indexes. Each method expects the reader to be on its start element and leaves
 * it just past that element, so the caller's loop can go on.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader3 {
    /// <summary>
    /// Takes its values from attributes first and then from child elements, all on the one element
    /// the reader is on.
    /// </summary>
    private void ReadWorksheetProperties(XmlTextReader reader, CellRecord9 record) {
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                // Attributes in any namespace are skipped; only unprefixed ones are checked by
                // name.
                if (reader.NamespaceURI != "") {
                    continue;
                }
                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("$*5A@", 2)) {
                    record.qck = reader.Value;
                }
            }
            // Returning to the element is needed before IsEmptyElement and Skip, which would
            // otherwise act on the last attribute visited.
            reader.MoveToElement();
        }
        // A self-closing element has no children and no end tag, so Skip consumes it and
        // ReadEndElement must not run.
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            // MoveToContent passes over whitespace and comments, so only elements reach the name
            // checks and any other node is skipped.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("$*5A@", 2)) {
                string value = reader.GetAttribute(RecordTableEnumerator.b("$*5A@", 2));
                if (value == RecordTableEnumerator.b("$*5A@", 2)) {
                    record.qcu(true);
                }
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("$*5A@", 2)) {
                string fieldType = reader.GetAttribute(RecordTableEnumerator.b("$*5A@", 2));
                // The attribute's text goes through CodeMapper.ParseFieldType, and the result is
                // stored in record.qca.acjp.
                record.qca.acjp = CodeMapper.ParseFieldType(fieldType);
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("$*5A@", 2)) {
                string flag = reader.GetAttribute(RecordTableEnumerator.b("$*5A@", 2));
                if (flag == RecordTableEnumerator.b("$*5A@", 2)) {
                    context2.IsMerged = true;
                }
                flag = reader.GetAttribute(RecordTableEnumerator.b("$*5A@", 2));
                // IsItalic is set to the comparison result each time, so a non-matching value
                // clears it, while IsMerged above is only ever set to true.
                context2.IsItalic = flag == RecordTableEnumerator.b("$*5A@", 2);
                // Each handled child must be skipped after its attributes are read; without this
                // the loop would stay on the same element forever.
                reader.Skip();
            }
            else {
                reader.Skip();
            }
        }
        // Consumes the closing tag so the caller resumes at the next sibling.
        reader.ReadEndElement();
    }

    private void ReadSheetData(XmlTextReader reader, CellRecord9 record) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            // ReferenceEquals matches only when mainNamespace is the same atomized string as this
            // reader's NameTable entry, not just an equal one.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("$*5A@", 8)) {
                ReadRow(reader, record);
            }
            else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadRow(XmlTextReader reader, CellRecord9 record) {
        CacheSettings settings = new CacheSettings();
        // The new settings object is attached to the record before any attribute or child is read,
        // so each row replaces the one stored by the previous row.
        record.qbx = settings;
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                if (reader.NamespaceURI != "") {
                    continue;
                }
                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("$*5A@", 4)) {
                    settings.anic(reader.Value == RecordTableEnumerator.b("$*5A@", 4));
                }
                else if (name == RecordTableEnumerator.b("$*5A@", 4)) {
                    // Casting the parsed short to byte keeps only its low 8 bits in an unchecked
                    // context, so a value of 300 would be stored as 44.
                    settings.anhs = (byte)CodeMapper.ParseInvariantShort(reader.Value);
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("$*5A@", 4)) {
                ReadCells(reader, settings, record);
            }
            else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Unlike the other loops, child elements here are matched by local name alone, with no
    /// namespace check.
    /// </summary>
    private void ReadCells(XmlTextReader reader, CacheSettings settings, CellRecord9 record) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.LocalName == RecordTableEnumerator.b("$*5A@", 19)
                && reader.NodeType == XmlNodeType.Element) {
                ReadCell(reader, settings, record);
            }
            else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadCell(XmlTextReader reader, CacheSettings settings, CellRecord9 record) {
        CacheFieldItem item = new CacheFieldItem();
        // The item is added to the list before it is filled, so it is kept even if the element has
        // no attributes or children.
        settings.anhw.Add(item);
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                if (reader.NamespaceURI != "") {
                    continue;
                }
                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("$*5A@", 6)) {
                    item.jms((ushort)CodeMapper.ParseInvariantUInt(reader.Value));
                    // For example, "65534" is stored and then replaced by code 8, and context2 is
                    // left untouched; "3" with record.qce equal to FlagSet.Text is stored, passed
                    // as 3 to context2.Values().aplp, and then replaced by code 2.
                    if (item.jmr() == 65534) {
                        item.jms((byte)8);
                    }
                    else {
                        context2.Values().aplp((int)item.jmr());
                        if (record.qce == FlagSet.Number) {
                            item.jms((byte)1);
                        }
                        else if (record.qce == FlagSet.Text) {
                            item.jms((byte)2);
                        }
                        else if (record.qce == FlagSet.Boolean) {
                            item.jms((byte)4);
                        }
                    }
                }
                else if (name == RecordTableEnumerator.b("$*5A@", 6)) {
                    if (reader.Value == RecordTableEnumerator.b("$*5A@", 6)) {
                        item.jmp(false);
                    }
                }
            }
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, mainNamespace)
                && reader.LocalName == RecordTableEnumerator.b("$*5A@", 6)) {
                // Each matching child's parsed index is passed to record.qcq and also added to the
                // item's list.
                string value = reader.GetAttribute(RecordTableEnumerator.b("$*5A@", 6));
                int index = CodeMapper.ParseInvariantInt(value);
                record.qcq(index);
                // The list is created only on the first child that matches, so an item without
                // such children keeps jma as null.
                if (item.jma == null) {
                    item.jma = new ArrayList();
                }
                item.jma.Add(index);
                reader.Skip();
            }
            else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }
}
