internal partial class WorksheetReader2
{
    /// <summary>
    /// Moves to the root element and checks its namespace and local name. It then stores the
    /// namespace strings in the reader's name table and copies the root's remaining attributes into
    /// the context as name/value pairs. The reader ends back on the root element.
    /// </summary>
    private void ReadHeader(System.Xml.XmlTextReader reader)
    {
        // Dropping whitespace nodes lets MoveToContent and the node-type checks see only
        // meaningful nodes.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
        reader.MoveToContent();
        string namespaceURI = reader.NamespaceURI;
        // A namespace that fails this check stops parsing with an InvalidFormat error that carries
        // the URI.
        if (!ValueFormatter.anga(namespaceURI))
        {
            throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 14) + namespaceURI);
        }
        if (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 14));
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 14))
        {
            throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 14));
        }
        System.Xml.XmlNameTable nameTable = reader.NameTable;
        // Adding a string to the name table returns its atomized instance, so the stored fields
        // hold the reader's own string instances.
        this.namespaceUri = nameTable.Add(namespaceURI);
        this.relationshipNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 14));
        // A root without attributes returns here, so the reader is still on the element and needs
        // no MoveToElement.
        if (!reader.HasAttributes)
        {
            return;
        }
        while (reader.MoveToNextAttribute())
        {
            // Attributes that match either skipped name are not copied into the context list.
            if (reader.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 14))
            {
                continue;
            }
            if (reader.Name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 14))
            {
                continue;
            }
            this.context.lmi.ayoj.Add(new NamePair(reader.Name, reader.Value));
        }
        // Moves the reader from the last attribute back to the owning element, so the caller
        // continues from the element node.
        reader.MoveToElement();
    }

    /// <summary>
    /// Builds a CellTable from the element's children. When isWrapped is false the ranges come from
    /// an attribute; otherwise they come from a child element found in the loop.
    /// </summary>
    internal void ReadRecords(System.Xml.XmlTextReader reader, bool isWrapped)
    {
        // An empty element has no children or end tag, so Skip consumes it and no table is built.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        CellTable table = new CellTable(this.context);
        int index = 0;
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        bool flag = false;
        // This value is compared against an expected string in several places to decide whether
        // the table is registered with the context and whether it is attached to format entries.
        string attribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 7), "");
        // When readsBody is true, an extra end tag is read after the loop. It starts equal to
        // isWrapped and is set whenever a non-element child is skipped.
        bool readsBody = isWrapped;
        if (isWrapped)
        {
            reader.Read();
        }
        else
        {
            string text = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 7), "");
            if (text != null && text.Length > 0)
            {
                this.SplitIntoList(text, arrayList);
            }
            // The list is appended even when it is empty, so table.ranges matches arrayList.
            table.ranges.AddRange((System.Collections.ICollection)arrayList);
            if (attribute != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 7))
            {
                // index starts at 0 and is replaced by the value apgv returns. RemoveAt uses it
                // later when no element body succeeds.
                index = this.context.lqq().apgv(table);
                table.bbde = this.context.lqq();
            }
            reader.Read();
        }
        // Each branch either consumes a whole element or skips a node, so the loop always advances
        // until the parent's end tag.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                readsBody = true;
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 7))
            {
                // flag becomes true if any ReadElementBody call returns true. After the loop it
                // decides between sorting the cells and removing the entry at index.
                if (this.ReadElementBody(reader, table, readsBody))
                {
                    flag = true;
                }
            }
            else if (readsBody && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 7))
            {
                string text = reader.ReadString();
                if (text != null && text.Length > 0)
                {
                    this.SplitIntoList(text, arrayList);
                }
                table.ranges.AddRange((System.Collections.ICollection)arrayList);
                // Unlike the attribute path, registration here also needs at least one cell to
                // have been read.
                if (attribute != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 7) && table.CellCount() > 0)
                {
                    index = this.context.lqq().apgv(table);
                    table.bbde = this.context.lqq();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // When readsBody is set, the first ReadEndElement closes the extra level. The second one
        // closes the element this method started on.
        if (readsBody)
        {
            reader.ReadEndElement();
        }
        reader.ReadEndElement();
        if (flag)
        {
            // Sorting happens only when AreAttributesOrdered finds an out-of-order cell, so tables
            // whose xuh values never increase keep their order.
            if (this.AreAttributesOrdered(table))
            {
                this.SortAttributes(table);
            }
        }
        else
        {
            this.context.lqq().RemoveAt(index);
        }
        if (attribute != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 7))
        {
            return;
        }
        if (this.context.lls == null || this.context.lls.Count <= 0)
        {
            return;
        }
        FormatOptions formatOptions = null;
        // If ranges were parsed, the first range's two fields select the format options; otherwise
        // the lookup uses 0.
        if (arrayList.Count > 0)
        {
            CellRange4 range = (CellRange4)arrayList[0];
            formatOptions = this.context.lls.tkg(range.aedv, range.aedx);
        }
        else
        {
            formatOptions = this.context.lls.tkg(0);
        }
        if (formatOptions == null)
        {
            return;
        }
        EntryCollection3 entries = formatOptions.Cache3();
        if (entries == null)
        {
            return;
        }
        // Each entry whose adkx equals the first cell's xuh value gets this table and marks it
        // frozen. The CellCount check keeps bbdk(0) from being read on an empty table.
        for (int i = 0; i < entries.Count; i++)
        {
            CellFormatCollection2 entry = entries.aqpz(i);
            if (table.CellCount() > 0 && entry.adkx == table.bbdk(0).xuh())
            {
                entry.adkz = table;
                entry.adkz.isFrozen = true;
            }
        }
    }

    /// <summary>
    /// Returns true only when some cell's xuh value is greater than the smallest value before it.
    /// For example, 5,3,4 gives true at 4, while 5,3,3 or a single cell gives false.
    /// </summary>
    private bool AreAttributesOrdered(CellTable table)
    {
        if (table.CellCount() <= 1)
        {
            return false;
        }
        bool result = false;
        // minimum holds the smallest xuh value seen so far, and equal values count as still in
        // order.
        int minimum = table.bbdk(0).xuh();
        for (int i = 1; i < table.CellCount(); i++)
        {
            Cell3 cell = table.bbdk(i);
            if (minimum >= cell.xuh())
            {
                minimum = cell.xuh();
            }
            else
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Copies the cells into an array, sorts the array with EntryComparer, and refills the cell
    /// list in sorted order. The count is taken before the list is cleared.
    /// </summary>
    private void SortAttributes(CellTable table)
    {
        int count = table.CellCount();
        Cell3[] array = new Cell3[table.CellCount()];
        for (int i = 0; i < count; i++)
        {
            array[i] = table.bbdk(i);
        }
        System.Collections.IComparer comparer = new EntryComparer();
        System.Array.Sort(array, comparer);
        table.CellList().Clear();
        for (int i = 0; i < count; i++)
        {
            table.CellList().Add(array[i]);
        }
    }

    /// <summary>
    /// Walks two levels of child elements with the expected names and passes each innermost
    /// element's text to cell.xty. Any other node at either level is skipped.
    /// </summary>
    private void ReadElementText(System.Xml.XmlTextReader reader, Cell3 cell)
    {
        // Steps past the start tag. The final ReadEndElement expects the starting element to have
        // an end tag.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 3))
            {
                reader.Skip();
                continue;
            }
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("QTE[MPDQ\u0017L", 3))
                {
                    cell.xty(reader.ReadElementString());
                }
                else
                {
                    reader.Skip();
                }
            }
            // Closes the middle-level element. The last ReadEndElement closes the element the
            // method started on.
            reader.ReadEndElement();
        }
        reader.ReadEndElement();
    }
}
