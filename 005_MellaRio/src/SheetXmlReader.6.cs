/*
 * Reads XML elements into CellFormat2 objects with a forward-only XmlTextReader. ReadRecordList
 * appends a new format to a CellBlockRecord's adlr collection, and ReadStyleRecord stores one on a
 * CellNode. Both map each attribute with no namespace to a setter through a name-to-index
 * dictionary that is built once and cached in LookupTables, then walk the child elements. Matching
 * children go to ReadRecord, which passes matching grandchildren to ReadCellXf with the same
 * format, so nested content keeps filling the object the outer method created. Each method expects
 * the reader on its start element and leaves it past that element, whether or not the element is
 * empty.
 */
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
    /// <summary>
    /// The new format is added to recordList.adlr before any attribute is read, so an exception
    /// while parsing leaves a partly filled entry in the list.
    /// </summary>
    private void ReadRecordList(XmlTextReader reader, CellBlockRecord recordList)
    {
        int stringKey = 0;
        CellFormat2 format = new CellFormat2();
        recordList.adlr.Add(format);

        if (reader.HasAttributes)
        {
            // MoveToNextAttribute positions the reader on each attribute in turn, so
            // reader.LocalName and reader.Value below refer to that attribute; it returns false
            // once none remain.
            while (reader.MoveToNextAttribute())
            {
                // Only attributes with no namespace are mapped; prefixed attributes and namespace
                // declarations, which XmlTextReader reports under the xmlns namespace, fall
                // through to the next attribute.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }

                string name = reader.LocalName;
                if (name == null)
                {
                    continue;
                }

                // LookupTables.bccp is reached through the type name, so the table is built on the
                // first attribute of the first call and reused by every later call; the capacity
                // of 11 matches the eleven entries.
                if (LookupTables.bccp == null)
                {
                    Dictionary<string, int> names = new Dictionary<string, int>(11);
                    names.Add(RecordTableEnumerator.b("", stringKey), 0);
                    names.Add(RecordTableEnumerator.b("", stringKey), 1);
                    names.Add(RecordTableEnumerator.b("", stringKey), 2);
                    names.Add(RecordTableEnumerator.b("", stringKey), 3);
                    names.Add(RecordTableEnumerator.b("", stringKey), 4);
                    names.Add(RecordTableEnumerator.b("", stringKey), 5);
                    names.Add(RecordTableEnumerator.b("", stringKey), 6);
                    names.Add(RecordTableEnumerator.b("", stringKey), 7);
                    names.Add(RecordTableEnumerator.b("", stringKey), 8);
                    names.Add(RecordTableEnumerator.b("", stringKey), 9);
                    names.Add(RecordTableEnumerator.b("", stringKey), 10);
                    LookupTables.bccp = names;
                }

                int index;
                // Attribute names missing from the table are ignored rather than rejected, so
                // unknown attributes do not stop the element from loading.
                if (!LookupTables.bccp.TryGetValue(name, out index))
                {
                    continue;
                }

                switch (index)
                {
                    // String == is an ordinal, case-sensitive comparison; any value that does not
                    // match exactly sets false, while an absent attribute leaves the format's
                    // existing value.
                    case 0:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopd(true);
                        else
                            format.aopd(false);
                        break;
                    case 1:
                        // The result is narrowed to byte; for an int result in the default
                        // unchecked context only the low 8 bits survive, so 300 would be stored as
                        // 44.
                        format.aoon = (byte)CodeTranslator.anip(reader.Value);
                        break;
                    case 2:
                        // The four recognised values map to the distinct codes 2, 4, 1 and 8; any
                        // other value leaves aooz unchanged instead of resetting it.
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aooz((byte)2);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aooz((byte)4);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aooz((byte)1);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aooz((byte)8);
                        break;
                    case 3:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aoow = true;
                        else
                            format.aoow = false;
                        break;
                    case 4:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aooy(true);
                        else
                            format.aooy(false);
                        break;
                    case 5:
                        format.aooo = (byte)CodeTranslator.anip(reader.Value);
                        break;
                    case 6:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aooz(true);
                        else
                            format.aooz(false);
                        break;
                    case 7:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb(true);
                        else
                            format.aopb(false);
                        break;
                    case 8:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopa(true);
                        else
                            format.aopa(false);
                        break;
                    case 9:
                        // anhd parses the value into four sides, each truncated to a byte;
                        // aopf(true) is set only here, so it is marked only when this attribute is
                        // present.
                        CellBounds bounds = CodeTranslator.anhd(reader.Value);
                        format.aoos = (byte)bounds.Left;
                        format.aoot = (byte)bounds.aeer;
                        format.aoou = (byte)bounds.aees;
                        format.aoov = (byte)bounds.Bottom;
                        format.aopf(true);
                        break;
                    case 10:
                        // Seven recognised values map to 6 down to 0; an unmatched value leaves
                        // the previous setting in place.
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb((byte)6);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb((byte)5);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb((byte)4);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb((byte)3);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb((byte)2);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb((byte)1);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb((byte)0);
                        break;
                }
            }

            // MoveToElement returns from the last attribute to the element itself; without it
            // IsEmptyElement and Read below would act on an attribute node.
            reader.MoveToElement();
        }

        // A self-closing element has no end tag, so ReadEndElement would throw; Skip moves past it
        // instead.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Read steps from the start tag to its first child node.
        reader.Read();
        // Each pass consumes at least one node, either a whole child through ReadRecord or through
        // Skip, so the loop ends on the parent's end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions so the
            // checks below see an element, text or end tag.
            reader.MoveToContent();
            // The namespace is compared by reference, which works only if mainNamespaceUri is the
            // atomized string from this reader's NameTable; an equal but separate string instance
            // would never match and every child would be skipped.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, mainNamespaceUri)
                && reader.LocalName == RecordTableEnumerator.b("", stringKey))
            {
                ReadRecord(reader, format);
            }
            else
            {
                reader.Skip();
            }
        }

        // ReadEndElement consumes the parent's end tag and leaves the reader on whatever follows,
        // ready for the caller's loop.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads no attributes of its own; it only routes children to ReadCellXf, handing on the format
    /// created by its caller.
    /// </summary>
    private void ReadRecord(XmlTextReader reader, CellFormat2 format)
    {
        // A different key from the outer methods selects the child name matched here.
        int stringKey = 4;

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Children are matched by local name and node type only; text and other non-elements
            // have no matching local name and are skipped.
            if (reader.LocalName == RecordTableEnumerator.b("", stringKey)
                && reader.NodeType == XmlNodeType.Element)
            {
                // ReadCellXf writes into the same format object, so its values join those set from
                // the parent's attributes.
                ReadCellXf(reader, format);
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes this element's end tag so the caller's loop resumes on the next sibling.
        reader.ReadEndElement();
    }

    /// <summary>
    /// Parses the same attribute set as ReadRecordList, but stores the format on the node and keeps
    /// its name table in a separate cache, LookupTables.bccq.
    /// </summary>
    private void ReadStyleRecord(XmlTextReader reader, CellNode node)
    {
        int stringKey = 0;
        CellFormat2 format = new CellFormat2();
        // Assigning afqv before parsing replaces any earlier format on the node and gives it one
        // even when the element has no attributes or children.
        node.afqv = format;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // As in ReadRecordList, namespaced attributes and namespace declarations are
                // passed over.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }

                string name = reader.LocalName;
                if (name == null)
                {
                    continue;
                }

                // Built on first use and then shared by every call through the static field,
                // independently of bccp.
                if (LookupTables.bccq == null)
                {
                    Dictionary<string, int> names = new Dictionary<string, int>(11);
                    names.Add(RecordTableEnumerator.b("", stringKey), 0);
                    names.Add(RecordTableEnumerator.b("", stringKey), 1);
                    names.Add(RecordTableEnumerator.b("", stringKey), 2);
                    names.Add(RecordTableEnumerator.b("", stringKey), 3);
                    names.Add(RecordTableEnumerator.b("", stringKey), 4);
                    names.Add(RecordTableEnumerator.b("", stringKey), 5);
                    names.Add(RecordTableEnumerator.b("", stringKey), 6);
                    names.Add(RecordTableEnumerator.b("", stringKey), 7);
                    names.Add(RecordTableEnumerator.b("", stringKey), 8);
                    names.Add(RecordTableEnumerator.b("", stringKey), 9);
                    names.Add(RecordTableEnumerator.b("", stringKey), 10);
                    LookupTables.bccq = names;
                }

                int index;
                // Unrecognised attribute names are skipped without error.
                if (!LookupTables.bccq.TryGetValue(name, out index))
                {
                    continue;
                }

                switch (index)
                {
                    case 0:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopd(true);
                        else
                            format.aopd(false);
                        break;
                    case 1:
                        // Narrowed to byte the same way as in ReadRecordList, so values above 255
                        // wrap in an unchecked context.
                        format.aoon = (byte)CodeTranslator.anip(reader.Value);
                        break;
                    case 2:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aooz((byte)2);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aooz((byte)4);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aooz((byte)1);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aooz((byte)8);
                        break;
                    case 3:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aoow = true;
                        else
                            format.aoow = false;
                        break;
                    case 4:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aooy(true);
                        else
                            format.aooy(false);
                        break;
                    case 5:
                        format.aooo = (byte)CodeTranslator.anip(reader.Value);
                        break;
                    case 6:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aooz(true);
                        else
                            format.aooz(false);
                        break;
                    case 7:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb(true);
                        else
                            format.aopb(false);
                        break;
                    case 8:
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopa(true);
                        else
                            format.aopa(false);
                        break;
                    case 9:
                        // The four parsed sides are truncated to bytes, and aopf(true) records
                        // that the attribute was present.
                        CellBounds bounds = CodeTranslator.anhd(reader.Value);
                        format.aoos = (byte)bounds.Left;
                        format.aoot = (byte)bounds.aeer;
                        format.aoou = (byte)bounds.aees;
                        format.aoov = (byte)bounds.Bottom;
                        format.aopf(true);
                        break;
                    case 10:
                        // Here only four values are recognised, mapping to 6 down to 3; any other
                        // value leaves aopb unchanged.
                        if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb((byte)6);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb((byte)5);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb((byte)4);
                        else if (reader.Value == RecordTableEnumerator.b("", stringKey))
                            format.aopb((byte)3);
                        break;
                }
            }

            // Returns to the element node so the emptiness check and child walk below act on the
            // element, not the last attribute.
            reader.MoveToElement();
        }

        // Self-closing elements have no children or end tag, so they are skipped whole.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Same reference comparison of the namespace as in ReadRecordList, so mainNamespaceUri
            // must be the reader's atomized string.
            if (reader.NodeType == XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, mainNamespaceUri)
                && reader.LocalName == RecordTableEnumerator.b("", stringKey))
            {
                ReadRecord(reader, format);
            }
            else
            {
                reader.Skip();
            }
        }

        // Leaves the reader just past this element's end tag.
        reader.ReadEndElement();
    }
}
