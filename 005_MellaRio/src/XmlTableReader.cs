/// <summary>
/// Reads an XML stream into a record table. The root element is checked and its namespace atomized
/// first. Its children then fill a list of strings and a series of named entries. Each entry
/// resolves a range through the resolver's root directory and may take a plain string, chosen by
/// index, from the list read earlier. An entry may also carry rich text, whose runs are joined into
/// one string with a cell per run marking its offset and length. The nested readers share one
/// cursor pattern: skip empty elements, step into the children, skip anything that is not a
/// non-empty element in the root namespace, and consume the closing tag before returning.
/// </summary>
internal class XmlTableReader
{
    private RecordTable2 recordTable;
    /// <summary>
    /// Atomized root namespace taken from the reader's name table. ReadRoot sets it and every child
    /// loop compares against it by reference, so it must be set before any child element is read.
    /// </summary>
    private string namespaceUri;
    private PathResolver pathResolver;
    private ColorPalette palette;
    /// <summary>
    /// Strings collected in document order. An entry's index attribute selects from this list, so
    /// only string sections read before an entry can supply its text.
    /// </summary>
    private System.Collections.ArrayList stringItems;

    internal XmlTableReader(RecordTable2 table, PathResolver resolver)
    {
        this.recordTable = table;
        this.pathResolver = resolver;
        this.palette = this.recordTable.aypi.afnx().tcm();
        this.stringItems = new System.Collections.ArrayList();
    }

    /// <summary>
    /// ReadRoot must run first, because it validates the root and stores the namespace the child
    /// filters depend on. An empty root ends reading at once; otherwise children are read until the
    /// root's end tag, which is left unconsumed.
    /// </summary>
    internal void ReadTable(System.Xml.XmlTextReader reader)
    {
        this.ReadRoot(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // MoveToContent skips whitespace, comments and processing instructions, so the type
            // check below sees the next real node.
            reader.MoveToContent();
            // Reference comparison works because the reader returns namespace strings from its
            // name table, the same instance that ReadRoot stored; an equal string from elsewhere
            // would not match.
            if (reader.NodeType != System.Xml.XmlNodeType.Element
                || reader.IsEmptyElement
                || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
            {
                this.ReadEntries(reader);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
            {
                this.ReadStringItems(reader);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadStringItems(System.Xml.XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element
                || reader.IsEmptyElement
                || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
            {
                // ReadString leaves the reader on the item's closing tag, and Skip steps past it
                // to the next sibling.
                this.stringItems.Add(reader.ReadString());
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the section's closing tag so the caller's loop resumes at the next sibling.
        reader.ReadEndElement();
    }

    private void ReadEntries(System.Xml.XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element
                || reader.IsEmptyElement
                || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
            {
                this.ReadEntry(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadEntry(System.Xml.XmlTextReader reader)
    {
        string name = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        // A missing or empty name attribute makes the whole read fail rather than skipping the
        // entry.
        if (name == null || name.Length == 0)
        {
            throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
        int index = ValueFormatter.anhs(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)));
        // An empty entry returns before the directory lookup, so it never resolves a range.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        int position = this.pathResolver.RootDirectory.lnl().odw(name);
        CellRange9 range = this.pathResolver.RootDirectory.lnl().odv(position);
        // An out-of-range index, such as -1 or a value equal to the count, leaves the range's text
        // unchanged instead of throwing.
        if (index < this.stringItems.Count && index >= 0)
        {
            range.tit((string) this.stringItems[index]);
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element
                || reader.IsEmptyElement
                || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
            {
                this.ReadRichText(reader, range);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadRichText(System.Xml.XmlTextReader reader, CellRange9 range)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Runs are gathered first and applied only after the whole rich-text element has been
        // consumed.
        System.Collections.ArrayList runs = new System.Collections.ArrayList();
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element
                || reader.IsEmptyElement
                || !object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                TextRun2 run = this.ReadRun(reader);
                runs.Add(run);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            {
                TextRun2 item = new TextRun2();
                item.hus = ValueFormatter.angg(reader.ReadElementString());
                runs.Add(item);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The target is reset with a new empty list before the rebuilt cells are added through
        // vxr.
        range.tiw().vxf(new System.Collections.ArrayList());
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int offset = 0;
        // Runs with text "ab", null and "cde" give cells at offset 0 with length 2 and at offset 2
        // with length 3, plus the joined text "abcde". A run with null text adds no cell and does
        // not move the offset.
        for (int i = 0; i < runs.Count; i++)
        {
            TextRun2 current = (TextRun2) runs[i];
            if (current.hus == null)
            {
                continue;
            }
            int length = current.hus.Length;
            GridCell cell = new GridCell(offset, length, this.pathResolver.RootDirectory.lnj(), true);
            // Only runs with a hur value get a cached entry, which hur.yqj fills before it is
            // attached to the cell.
            if (current.hur != null)
            {
                CellData3 entry = new CellData3(this.pathResolver.RootDirectory.lnj(), (object) null, true);
                current.hur.yqj(entry);
                cell.SetCachedEntry(entry);
            }
            offset += length;
            builder.Append(current.hus);
            range.tiw().vxr().Add(cell);
        }
        range.tiw().vxf(builder.ToString());
    }

    private TextRun2 ReadRun(System.Xml.XmlTextReader reader)
    {
        // Unlike the other readers, this one treats an empty run element as an error rather than
        // skipping it.
        if (reader.IsEmptyElement)
        {
            throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }
        TextRun2 run = new TextRun2();
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // This loop does not filter by namespace, so matching local names from any namespace
            // are read.
            if (reader.NodeType == System.Xml.XmlNodeType.Element
                && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                && !reader.IsEmptyElement)
            {
                run.hur = CommentWriter.phy(reader, this.recordTable, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            }
            else if (reader.NodeType == System.Xml.XmlNodeType.Element
                && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
                && !reader.IsEmptyElement)
            {
                run.hus = ValueFormatter.angg(reader.ReadElementString());
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return run;
    }

    private void ReadRoot(System.Xml.XmlTextReader reader)
    {
        // Significant handling drops whitespace-only nodes between elements, so it must be set
        // before the first MoveToContent.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        reader.MoveToContent();
        string namespaceURI = reader.NamespaceURI;
        // The namespace is checked before the element name. A rejected namespace raises a
        // RecordException carrying the URI, and a wrong root node raises an ApplicationException.
        if (!ValueFormatter.anga(namespaceURI))
        {
            throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + namespaceURI);
        }
        if (reader.NodeType != System.Xml.XmlNodeType.Element
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
        {
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        System.Xml.XmlNameTable nameTable = reader.NameTable;
        // Add returns the table's shared instance of the URI, which the reference comparisons in
        // the readers rely on.
        this.namespaceUri = nameTable.Add(namespaceURI);
    }
}
