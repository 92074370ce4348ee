internal partial class SheetXmlReader2
{
    /// <summary>
    /// Gives access to the host object chain through which each finished SheetEntry is registered
    /// and indexed.
    /// </summary>
    private LinkTable linkTable;
    /// <summary>
    /// Lookup table searched by XmlRecordReader.FindRecordByKey with attribute values as keys; when
    /// it is null, every lookup is skipped and the entry text stays null.
    /// </summary>
    private System.Collections.Hashtable records;
    /// <summary>
    /// Filled by CheckRoot with the string instance the reader's name table returns for the added
    /// atom.
    /// </summary>
    private string rootAtom;

    internal SheetXmlReader2(LinkTable linkTable, System.Collections.Hashtable records)
    {
        this.linkTable = linkTable;
        this.records = records;
    }

    /// <summary>
    /// Validates the root with CheckRoot, then walks the root's direct children, sending fonts,
    /// numFmts and cellXfs to their readers and skipping everything else. Each handler must leave
    /// the reader past its own element, or this loop would see the same node again. The loop stops
    /// on the root's end tag without consuming it.
    /// </summary>
    internal void ReadWorksheet(System.Xml.XmlTextReader reader)
    {
        this.CheckRoot(reader);
        // A self-closing root has no EndElement node, so the loop below would run past it;
        // returning here avoids that.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Steps off the root start tag onto its first child.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions; any
            // non-element content left is consumed by Skip.
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == "fonts")
                {
                    this.ReadFontEntry(reader);
                }
                else if (reader.LocalName == "numFmts")
                {
                    this.ReadNumberFormats(reader);
                }
                else if (reader.LocalName == "cellXfs")
                {
                    this.ReadCellFormats(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// The count attribute serves both as the entry name and as the record lookup key. The record's
    /// abrl text is decoded, the font children are read into a new avwh entry, and the entry gets
    /// its name and text only when both exist. Only then is it registered, and the returned index
    /// is narrowed to ushort and passed to mdq together with two fixed 65534 values.
    /// </summary>
    private void ReadFontEntry(System.Xml.XmlTextReader reader)
    {
        string name;
        string text;
        string key;
        SheetEntry entry;

        name = reader.GetAttribute("count");
        text = null;
        key = reader.GetAttribute("count");
        if (key != null && this.records != null)
        {
            ExtensionItem item = XmlRecordReader.FindRecordByKey(this.records, key);
            // The record's abrl text gets its "_x000d_" markers turned into CRLF before being
            // kept.
            text = this.DecodeLineBreaks(item.abrl);
        }

        entry = new SheetEntry(CellKind5.avwh);
        // An empty element has no children or end tag, so Skip consumes it whole; otherwise Read
        // enters the children and the loop runs while XmlHelper.CheckReader reports true.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            reader.Read();
            while (XmlHelper.CheckReader(reader))
            {
                // Only non-empty font elements go to ReadRuns, because it calls Read and
                // ReadEndElement, which need a real end tag.
                if (reader.LocalName == "font" && !reader.IsEmptyElement)
                {
                    this.ReadRuns(reader, entry);
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        if (name != null && text != null)
        {
            entry.aoij(name, text);
        }

        // Registration happens after all children are read, so the entry handed over is already
        // filled.
        int index = this.linkTable.Host.afnh().tdb().ajxj(entry);
        this.linkTable.Host.afnh().tci().mdq((ushort)index, 65534, 65534);
    }

    /// <summary>
    /// Appends a CellFormat6 to the entry's aoii list for each b child that has attributes. The
    /// same list is returned, though callers here do not use the result. The caller must ensure the
    /// element is non-empty, since the closing ReadEndElement expects an end tag.
    /// </summary>
    private System.Collections.ArrayList ReadRuns(System.Xml.XmlTextReader reader, SheetEntry entry)
    {
        System.Collections.ArrayList runs = entry.aoii();
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "b")
            {
                CellFormat6 format = this.ReadRunProperties(reader, entry);
                if (format != null)
                {
                    runs.Add(format);
                }
            }
            else if (reader.LocalName == "i")
            {
                reader.Read();
                while (XmlHelper.CheckReader(reader))
                {
                    if (reader.LocalName == "")
                    {
                        reader.Read();
                        while (XmlHelper.CheckReader(reader))
                        {
                            if (reader.LocalName == "")
                            {
                                CellFormat6 format = this.ReadRunProperties(reader, entry);
                                if (format != null)
                                {
                                    runs.Add(format);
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
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes the end tag of the element this method was called on, leaving the reader on the
        // next sibling as the caller's loop expects.
        reader.ReadEndElement();
        return runs;
    }

    /// <summary>
    /// Null input returns null; for example "a_x000d_b" becomes "a" CRLF "b". The match is
    /// case-sensitive, so "_X000D_" stays as it is.
    /// </summary>
    private string DecodeLineBreaks(string value)
    {
        return value?.Replace("_x000d_", "\r\n");
    }

    /// <summary>
    /// Builds an avwk entry from the numFmts element. Its numFmtId and formatCode attributes are
    /// read from that element itself, and its numFmt children are parsed by ReadRunList. The entry
    /// is registered and indexed in the same way as in ReadFontEntry.
    /// </summary>
    private void ReadNumberFormats(System.Xml.XmlTextReader reader)
    {
        string formatId;
        string formatCode;
        SheetEntry entry;

        formatId = reader.GetAttribute("numFmtId");
        formatCode = reader.GetAttribute("formatCode");
        entry = new SheetEntry(CellKind5.avwk);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            reader.Read();
            while (XmlHelper.CheckReader(reader))
            {
                if (reader.LocalName == "numFmt" && !reader.IsEmptyElement)
                {
                    this.ReadRunList(reader, entry);
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        // aoih receives the pair only when both attributes are present; otherwise the entry is
        // registered without them.
        if (formatId != null && formatCode != null)
        {
            entry.aoih(formatId, formatCode);
        }

        int index = this.linkTable.Host.afnh().tdb().ajxj(entry);
        this.linkTable.Host.afnh().tci().mdq((ushort)index, 65534, 65534);
    }

    /// <summary>
    /// Reads each rPr child through ReadRunProperties and appends the non-null results to the
    /// entry's aoii list. Other elements and non-element nodes are skipped.
    /// </summary>
    private void ReadRunList(System.Xml.XmlTextReader reader, SheetEntry entry)
    {
        System.Collections.ArrayList runs = entry.aoii();
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName != "rPr")
            {
                reader.Skip();
                continue;
            }

            CellFormat6 format = this.ReadRunProperties(reader, entry);
            if (format != null)
            {
                runs.Add(format);
            }
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Returns null when the element has no attributes, so callers add nothing for it. Otherwise
    /// the new format first has bit 16 set on its axtm value; for example 0 becomes 16 and 17 stays
    /// 17.
    /// </summary>
    private CellFormat6 ReadRunProperties(System.Xml.XmlTextReader reader, SheetEntry entry)
    {
        CellFormat6 format = null;

        if (reader.HasAttributes)
        {
            format = new CellFormat6(entry);
            format.axtg((ushort)(format.axtm() | 16));
            while (reader.MoveToNextAttribute())
            {
                // Only unqualified attributes are read, so namespaced ones such as xmlns
                // declarations are ignored.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }

                if (reader.LocalName == "rFont")
                {
                    format.axtg(reader.Value);
                }
                else if (reader.LocalName == "name")
                {
                    format.axtn(ValueFormatter.anjf(reader.Value));
                }
                else if (reader.LocalName == "b")
                {
                    format.axti(ValueFormatter.anjf(reader.Value));
                }
                else if (reader.LocalName == "sz")
                {
                    format.axtl(ValueFormatter.anjf(reader.Value));
                }
            }

            // Returns from the attribute nodes to the element, so the following Skip consumes the
            // whole element including any children.
            reader.MoveToElement();
        }

        // Runs in both cases, so the reader always ends past this element.
        reader.Skip();
        return format;
    }

    /// <summary>
    /// The lookup key is the count attribute, or the first attribute when count is absent. The avwc
    /// entry is registered before its children are read, so its index is available inside the loop,
    /// and the record text is attached at the end.
    /// </summary>
    private void ReadCellFormats(System.Xml.XmlTextReader reader)
    {
        string text = null;
        System.Collections.ArrayList formatIds = null;
        string key;
        ExtensionItem item;
        string[] ids;
        int i;

        if (reader.GetAttribute("count") == null)
        {
            key = reader.GetAttribute(0);
        }
        else
        {
            key = reader.GetAttribute("count");
        }

        if (key != null && this.records != null)
        {
            item = XmlRecordReader.FindRecordByKey(this.records, key);
            text = this.DecodeLineBreaks(item.abrl);
        }

        SheetEntry entry = new SheetEntry(CellKind5.avwc);
        // Unlike the font and number-format readers, registration comes first, because the mdq
        // calls below need the index.
        int index = this.linkTable.Host.afnh().tdb().ajxj(entry);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            reader.Read();
            while (XmlHelper.CheckReader(reader))
            {
                if (reader.LocalName == "" && !reader.IsEmptyElement)
                {
                    formatIds = this.ReadFormatIds(reader);
                    ids = new string[formatIds.Count];
                    for (i = 0; i < formatIds.Count; i = i + 1)
                    {
                        ids[i] = (string)formatIds[i];
                        // For each id position i, mdq receives the entry index and i twice; three
                        // ids give (index,0,0), (index,1,1), (index,2,2).
                        this.linkTable.Host.afnh().tci().mdq((ushort)index, (ushort)i, (ushort)i);
                    }

                    entry.aoih(ids);
                }
                else if (reader.LocalName == "" && !reader.IsEmptyElement)
                {
                    this.ReadFontProperties(reader, entry);
                }
                else if (reader.LocalName == "xf" && !reader.IsEmptyElement)
                {
                    // Non-empty xf children hold font groups and are parsed by ReadFontGroups.
                    this.ReadFontGroups(reader, entry);
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        // Set last; it stays null when there was no key or no records table.
        entry.aoiq(text);
    }

    /// <summary>
    /// Sends each font child to ReadRecord and skips the rest, then consumes this element's end
    /// tag.
    /// </summary>
    private void ReadFontGroups(System.Xml.XmlTextReader reader, SheetEntry entry)
    {
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == "font")
                {
                    this.ReadRecord(reader, entry);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// The numFmtId attribute, converted by ValueFormatter.anhc, selects the RichTextRecord from
    /// the entry through aoij. A count attribute is stored on it under CellKey 3. Non-empty
    /// numFmtId children are then read by ReadNodes.
    /// </summary>
    private void ReadRecord(System.Xml.XmlTextReader reader, SheetEntry entry)
    {
        string id = reader.GetAttribute("numFmtId");
        RichTextRecord record = entry.aoij(ValueFormatter.anhc(id));
        string count = reader.GetAttribute("count");
        if (count != null)
        {
            record.adtm().ayop((CellKey)3, count);
        }

        // An empty element has no end tag, so it returns after Skip instead of reaching
        // ReadEndElement.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == "numFmtId" && !reader.IsEmptyElement)
                {
                    this.ReadNodes(reader, record);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// The val attribute is one-based: anhc converts it and 1 is subtracted, so val "1" selects
    /// node 0 through adto. Non-empty border children are read into that node by ReadCell.
    /// </summary>
    private void ReadNodes(System.Xml.XmlTextReader reader, RichTextRecord record)
    {
        string position = reader.GetAttribute("val");
        CellNode node = record.adto(ValueFormatter.anhc(position) - 1);
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == "border" && !reader.IsEmptyElement)
                {
                    this.ReadCell(reader, node);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Keeps the text of the last color child, since each one overwrites the previous. After the
    /// end tag, the reference is parsed into row and column and the text is converted according to
    /// the type.
    /// </summary>
    private void ReadCell(System.Xml.XmlTextReader reader, CellNode node)
    {
        string reference;
        string type;
        string text;

        reference = reader.GetAttribute("style");
        type = reader.GetAttribute("style");
        text = null;
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == "color")
                {
                    // ReadElementString also moves past the child's end tag, so no Skip is needed
                    // here.
                    text = reader.ReadElementString();
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
        // The -1 value marks that nothing was parsed; when text or reference is missing, it stays
        // -1 and no value is stored.
        int columnIndex = -1;
        int rowIndex = -1;
        object value = null;
        if (text != null && reference != null)
        {
            AddressParser.avfc(reference, out rowIndex, out columnIndex);
            if (type == "" || type == null)
            {
                // A missing or empty type means the text is converted with ValueFormatter.anhb.
                value = ValueFormatter.anhb(text);
            }
            else if (type == "")
            {
                value = text;
            }
            else if (type == "")
            {
                value = ValueFormatter.anjf(text);
            }
            else if (type == "val")
            {
                bool parsed = true;
                // When TextHelper.yhe reports failure through parsed, the raw text is kept
                // instead.
                value = TextHelper.yhe(text, out parsed);
                if (!parsed)
                {
                    value = text;
                }
            }
            else
            {
                value = text;
            }
        }

        // Only the column index is passed to node.trl with the converted value.
        if (columnIndex != -1)
        {
            node.trl(columnIndex, value);
        }
    }

    /// <summary>
    /// Collects the numFmtId attribute of each xf child in document order; an xf without it adds
    /// null, so positions still line up with the children.
    /// </summary>
    private System.Collections.ArrayList ReadFormatIds(System.Xml.XmlTextReader reader)
    {
        System.Collections.ArrayList ids = new System.Collections.ArrayList();
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName != "xf")
            {
                reader.Skip();
                continue;
            }

            // The attribute is read before Skip, because after Skip the reader is no longer on
            // this element.
            string id = reader.GetAttribute("numFmtId");
            reader.Skip();
            ids.Add(id);
        }

        reader.ReadEndElement();
        return ids;
    }

    /// <summary>
    /// Turns each name child into a CellFormat6 appended to the entry's aoii list; other children
    /// are skipped.
    /// </summary>
    private void ReadFontProperties(System.Xml.XmlTextReader reader, SheetEntry entry)
    {
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName != "name")
            {
                reader.Skip();
                continue;
            }

            CellFormat6 format = new CellFormat6(entry);
            format.axtg(reader.GetAttribute("val"));
            // All attributes are read before Skip moves the reader off the element.
            string fontName = reader.GetAttribute("style");
            string colorIndex = reader.GetAttribute("style");
            reader.Skip();
            if (colorIndex != null)
            {
                // The parsed value is increased by one; for example "4" is stored as 5.
                format.axtk(ValueFormatter.anhc(colorIndex) + 1);
            }

            // An empty string is treated like a missing attribute and does not reach the
            // host-aware axtg overload.
            if (fontName != null && fontName != "")
            {
                format.axtg(this.linkTable.Host.afnh(), fontName);
            }

            entry.aoii().Add(format);
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Must run before any other reading: it sets whitespace handling, adds the atom to the name
    /// table and positions the reader on the root. It throws SpreadsheetException with
    /// ErrorCode.awnm unless the root is an element named styleSheet.
    /// </summary>
    private void CheckRoot(System.Xml.XmlTextReader reader)
    {
        // Significant mode drops whitespace-only nodes outside xml:space preserve scope, so fewer
        // text nodes reach the skip branches.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        System.Xml.XmlNameTable nameTable = reader.NameTable;
        this.rootAtom = nameTable.Add("microsoft-win32");
        reader.MoveToContent();
        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != "styleSheet")
        {
            throw new SpreadsheetException(ErrorCode.awnm, "styleSheet");
        }
    }
}
