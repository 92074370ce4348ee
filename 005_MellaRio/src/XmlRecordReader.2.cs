/*
 * Parses an XML stream with an XmlTextReader into PathValue objects registered on the RecordTable2
 * given at construction. ReadDocument checks the root element through ReadRoot, then hands each
 * recognised child element to one of three readers. Each reader builds a PathValue of a fixed
 * ReferenceKind3, fills it from attributes and nested elements, and registers it through
 * table.aypi. Relationship ids found in attributes are resolved through the relations Hashtable
 * and passed through FixPath. The per-element readers start on their element's start tag and leave
 * the reader past its end, and every calling loop depends on that to move forward.
 */
using System.Xml;
using System.Collections;
using System;
using MellaRio.Core.Spreadsheet.Collections;

partial class XmlRecordReader
{
    /// <summary>
    /// Target of every registration: each reader passes its PathValue to
    /// table.aypi.afnx().tdq().ajxz and uses the returned index in the tcx().mef calls.
    /// </summary>
    RecordTable2	table;

    /// <summary>
    /// Used to resolve relationship ids into paths through PartParser.nap. When null, ReadDdeLink
    /// and ReadExternalBook leave their resolved path null.
    /// </summary>
    Hashtable   relations;
    /// <summary>
    /// Set by ReadRoot to the copy of the root name stored in the reader's name table.
    /// </summary>
    string	rootName;

    internal XmlRecordReader(RecordTable2 table, Hashtable relations)
    {
        this.table = table;
        this.relations = relations;
    }

    /// <summary>
    /// Non-root content is consumed only down to the root's end tag; the root end element itself is
    /// left unread.
    /// </summary>
    internal void ReadDocument(XmlTextReader reader)
    {
        ReadRoot(reader);

        // An empty root has no children and no end tag, so the loop below would find no EndElement
        // to stop on.
        if (reader.IsEmptyElement)
            return;

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // MoveToContent skips comments, processing instructions and whitespace. Any other
            // non-element node is skipped so the loop always advances.
            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 9))
            {
                ReadExternalBook(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 9))
            {
                ReadDdeLink(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 9))
            {
                ReadOleLink(reader);
            }
            else
            {
                // Unrecognised children are skipped whole, subtree included.
                reader.Skip();
            }
        }
    }

    void ReadDdeLink(XmlTextReader reader)
    {
        PathValue   link;
        string	    name;
        string	    value;
        string	    txt;
        CellInfo3   part;
        int	    linkIndex;

        // Both attributes are read while the reader is still on the start tag, before Read moves
        // into the children.
        name = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 5));
        value = null;
        txt = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 5));
        if (txt != null)
        {
            if (relations != null)
            {
                // The id is looked up only when relations is available; otherwise value stays null
                // and SetValueWithPrefix below is not called.
                part = PartParser.nap(relations, txt);
                value = FixPath(part.absa);
            }
        }

        link = new PathValue(ReferenceKind3.absf);

        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            reader.Read();

            while (ReaderHelper.mzb(reader))
            {
                // ReadDdeItems begins with Read and ends with ReadEndElement, so it is called only
                // for non-empty elements. An empty one has no end tag and would break that
                // pairing.
                if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 5) && !reader.IsEmptyElement)
                    ReadDdeItems(reader, link);
                else
                    reader.Skip();
            }
        }

        // The name and path are applied after the children are read, and only when both are
        // present.
        if (name != null && value != null)
            link.SetValueWithPrefix(name, value);

        // The index from ajxz is narrowed to ushort for mef, so values above 65535 wrap. Unlike
        // ReadExternalBook, which passes sheet positions, links pass 0xFFFE for both of the other
        // arguments.
        linkIndex = table.aypi.afnx().tdq().ajxz(link);
        table.aypi.afnx().tcx().mef((ushort)linkIndex, (ushort)0xFFFE, (ushort)0xFFFE);
    }

    /// <summary>
    /// Items are added straight into the list returned by link.Entries(), and that same list is
    /// returned. Two layouts are accepted: item elements directly under this element, or items
    /// nested two wrapper levels deep. Items for which ReadLinkItem returns null are not added.
    /// </summary>
    ArrayList ReadDdeItems(XmlTextReader reader, PathValue link)
    {
        DefinedName	item;
        ArrayList list;

        list = link.Entries();
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 1))
            {
                item = ReadLinkItem(reader, link);
                if (item != null)
                    list.Add(item);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 1))
            {
                // Nested layout: descend through the outer wrapper, then each inner wrapper,
                // collecting only the innermost matching elements.
                reader.Read();

                while (ReaderHelper.mzb(reader))
                {
                    if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 1))
                    {
                        reader.Read();

                        while (ReaderHelper.mzb(reader))
                        {
                            if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 1))
                            {
                                item = ReadLinkItem(reader, link);
                                if (item != null)
                                    list.Add(item);
                            }
                            else
                            {
                                reader.Skip();
                            }
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes this element's end tag so the caller's loop resumes on the next sibling.
        reader.ReadEndElement();
        return list;
    }

    /// <summary>
    /// A null path passes through as null; otherwise every occurrence of one string is replaced by
    /// another.
    /// </summary>
    string FixPath(string path)
    {
        if (path == null)
        {
            return null;
        }

        return path.Replace(RecordTableEnumerator.b("J2!l=\"0_", 1), RecordTableEnumerator.b("J2!l=\"0_", 1));
    }

    void ReadOleLink(XmlTextReader reader)
    {
        string dataType;
        string text;
        PathValue   link;
        int linkIndex;

        // Both attributes must be present for JoinValue to be applied after the children are read.
        dataType = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 16));
        text = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 16));
        link = new PathValue(ReferenceKind3.aber);

        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            reader.Read();

            while (ReaderHelper.mzb(reader))
            {
                // The same non-empty guard as in ReadDdeLink applies, because ReadOleItems ends
                // with ReadEndElement.
                if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 16) && !reader.IsEmptyElement)
                    ReadOleItems(reader, link);
                else
                    reader.Skip();
            }
        }

        if (dataType != null && text != null)
            link.JoinValue(dataType, text);

        linkIndex = table.aypi.afnx().tdq().ajxz(link);
        table.aypi.afnx().tcx().mef((ushort)linkIndex, (ushort)0xFFFE, (ushort)0xFFFE);
    }

    /// <summary>
    /// Only child elements with the expected name become items. Everything else is skipped, and
    /// items for which ReadLinkItem returns null are dropped.
    /// </summary>
    void ReadOleItems(XmlTextReader reader, PathValue link)
    {
        DefinedName item;
        ArrayList data;

        data = link.Entries();
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName != RecordTableEnumerator.b("J2!l=\"0_", 16))
            {
                reader.Skip();
                continue;
            }

            item = ReadLinkItem(reader, link);
            if (item != null)
                data.Add(item);
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Returns null for an element with no attributes. Otherwise it returns a DefinedName even if
    /// none of the recognised attributes occur. The whole element is skipped in both cases.
    /// </summary>
    DefinedName ReadLinkItem(XmlTextReader reader, PathValue link)
    {
        DefinedName item;

        item = null;

        if (reader.HasAttributes)
        {
            item = new DefinedName(link);
            // ORs 16 into the existing value so other bits are kept, e.g. 1 becomes 17.
            item.axty((ushort)(item.axue() | 16));

            while (reader.MoveToNextAttribute())
            {
                // Namespace-qualified attributes, including xmlns declarations, have a non-empty
                // NamespaceURI and are ignored.
                if (reader.NamespaceURI != "")
                    continue;

                if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 12))
                {
                    item.axty(reader.Value);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 12))
                {
                    // These three numeric attributes are converted with ValueFormatter.anjv before
                    // being stored.
                    item.axuf(ValueFormatter.anjv(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 12))
                {
                    item.axua(ValueFormatter.anjv(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 12))
                {
                    item.axud(ValueFormatter.anjv(reader.Value));
                }
            }

            // Returns from the attribute nodes to the element so the Skip below consumes the
            // element and all its content.
            reader.MoveToElement();
        }

        reader.Skip();
        return item;
    }

    void ReadExternalBook(XmlTextReader reader)
    {
        string target;
        PathValue book;
        int bookIndex;
        CellInfo3 part;
        ArrayList sheetNames;
        string[] names;
        int count;
        string id;

        target = null;
        sheetNames = null;

        // Falls back to the element's first attribute when the named one is absent. In that case
        // the element must have at least one attribute, since GetAttribute(0) throws otherwise.
        if (reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 11)) != null)
            id = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 11));
        else
            id = reader.GetAttribute(0);

        if (id != null)
        {
            if (relations != null)
            {
                part = PartParser.nap(relations, id);
                target = FixPath(part.absa);
            }
        }

        book = new PathValue(ReferenceKind3.abeg);
        // The book is registered before its children are read so that bookIndex is available for
        // the per-sheet mef calls below.
        bookIndex = table.aypi.afnx().tdq().ajxz(book);

        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            reader.Read();

            while (ReaderHelper.mzb(reader))
            {
                if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 11) && !reader.IsEmptyElement)
                {
                    sheetNames = ReadSheetNames(reader);
                    names = new String[sheetNames.Count];

                    // Each sheet name gets an mef call whose last two arguments are its position.
                    // For example, three names give (bookIndex,0,0), (bookIndex,1,1) and
                    // (bookIndex,2,2).
                    for (count = 0; count < sheetNames.Count; count++)
                    {
                        names[count] = (String)sheetNames[count];
                        table.aypi.afnx().tcx().mef((ushort)bookIndex, (ushort)count, (ushort)count);
                    }

                    book.Segments(names);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 11) && !reader.IsEmptyElement)
                {
                    ReadDefinedNames(reader, book);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 11) && !reader.IsEmptyElement)
                {
                    ReadSheetDataSet(reader, book);
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        // The resolved path is applied last and may be null when there was no id or no relations
        // table.
        book.Primary(target);
    }

    /// <summary>
    /// Called only for non-empty elements. Each matching child is read by ReadSheetData and
    /// anything else is skipped.
    /// </summary>
    void ReadSheetDataSet(XmlTextReader reader, PathValue book)
    {
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 11))
                ReadSheetData(reader, book);
            else
                reader.Skip();
        }

        reader.ReadEndElement();
    }

    void ReadSheetData(XmlTextReader reader, PathValue book)
    {
        string sheetId;
        EntryCollection2 sheet;
        string refreshError;

        sheetId = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 3));
        // The sheet attribute is parsed to an int with ValueFormatter.anhs and selects the node
        // through EnsureNode. The second attribute, when present, is stored on that node's root
        // under PartKind.absw.
        sheet = book.EnsureNode(ValueFormatter.anhs(sheetId));
        refreshError = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 3));

        if (refreshError != null)
            sheet.Root().ayph(PartKind.absw, refreshError);

        // An empty element has no end tag, so it is skipped here instead of reaching
        // ReadEndElement below.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 3) && !reader.IsEmptyElement)
                ReadRow(reader, sheet);
            else
                reader.Skip();
        }

        reader.ReadEndElement();
    }

    void ReadRow(XmlTextReader reader, EntryCollection2 sheet)
    {
        string rowNumber;
        ValueRow row;

        rowNumber = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 13));
        // The row attribute is taken as one-based and stored zero-based, e.g. "5" selects entry 4.
        // The caller guards against empty elements, which lets this method assume an end tag.
        row = sheet.GetOrAddEntry(ValueFormatter.anhs(rowNumber) - 1);
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 13) && !reader.IsEmptyElement)
                ReadCell(reader, row);
            else
                reader.Skip();
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Only the column taken from the address is used to place the value; the row is the one
    /// ReadRow already selected.
    /// </summary>
    void ReadCell(XmlTextReader reader, ValueRow row)
    {
        int addressColumnIndex;
        int addressRowIndex;
        string rngAddress;
        string typeString;
        string text;
        object valueObject;
        bool parsed;

        rngAddress = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 7));
        typeString = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 7));
        text = null;
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 7))
                text = reader.ReadElementString();
            else
                reader.Skip();
        }

        reader.ReadEndElement();

        // The column stays -1 unless both text and address are present, and in that case nothing
        // is written to the row.
        addressColumnIndex = -1;
        addressRowIndex = -1;
        valueObject = null;

        if (text != null && rngAddress != null)
        {
            DateConverter.avft(rngAddress, out addressRowIndex, out addressColumnIndex);

            // An absent type attribute is handled the same way as the first type and parsed with
            // ValueFormatter.anhr.
            if (typeString == RecordTableEnumerator.b("J2!l=\"0_", 7) || typeString == null)
            {
                valueObject = ValueFormatter.anhr(text);
            }
            else if (typeString == RecordTableEnumerator.b("J2!l=\"0_", 7))
            {
                valueObject = text;
            }
            else if (typeString == RecordTableEnumerator.b("J2!l=\"0_", 7))
            {
                valueObject = ValueFormatter.anjv(text);
            }
            else if (typeString == RecordTableEnumerator.b("J2!l=\"0_", 7))
            {
                parsed = true;
                // The initial true is overwritten by the out parameter. If parsing fails, the raw
                // text is kept instead.
                valueObject = RecordCodeLookup.ParseRecordKind(text, out parsed);
                if (!parsed)
                    valueObject = text;
            }
            else
            {
                // Unknown type strings store the raw text.
                valueObject = text;
            }
        }

        if (addressColumnIndex != -1)
            row.tsb(addressColumnIndex, valueObject);
    }

    ArrayList ReadSheetNames(XmlTextReader reader)
    {
        ArrayList list;
        string localName;

        list = new ArrayList();

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName != RecordTableEnumerator.b("J2!l=\"0_", 1))
            {
                reader.Skip();
                continue;
            }

            // The attribute is read before Skip moves past the element. An absent attribute adds
            // null, which the string cast in ReadExternalBook accepts.
            localName = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 1));
            reader.Skip();
            list.Add(localName);
        }

        reader.ReadEndElement();
        return list;
    }

    void ReadDefinedNames(XmlTextReader reader, PathValue book)
    {
        DefinedName	name;
        string	val;
        string	val2;

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("J2!l=\"0_", 2))
            {
                name = new DefinedName(book);
                name.axty(reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 2)));

                // All attributes are read before Skip leaves the element.
                val = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 2));
                val2 = reader.GetAttribute(RecordTableEnumerator.b("J2!l=\"0_", 2));
                reader.Skip();

                if (val2 != null)
                {
                    // The attribute is stored one higher than parsed, e.g. "0" becomes 1.
                    name.axuc(ValueFormatter.anhs(val2) + 1);
                }

                // The empty string is treated like an absent attribute here.
                if (val != null && val != "")
                {
                    name.axty(table.aypi.afnx(), val);
                }

                // Every matching element adds an entry, even when neither optional attribute was
                // set.
                book.Entries().Add(name);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    void ReadRoot(XmlTextReader reader)
    {
        XmlNameTable	nameTable;

        // With Significant handling, whitespace that is only formatting is not reported as nodes,
        // which keeps the child loops on elements.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        nameTable = reader.NameTable;
        rootName = nameTable.Add(RecordTableEnumerator.b("J2!l=\"0_", 12));

        reader.MoveToContent();

        // Anything other than the expected element as the first content node is rejected with a
        // RecordException before any data is read.
        if (reader.NodeType != XmlNodeType.Element
            || reader.LocalName != RecordTableEnumerator.b("J2!l=\"0_", 12))
        {
            throw new RecordException(ErrorCode.Begin, RecordTableEnumerator.b("J2!l=\"0_", 12));
        }
    }
}
