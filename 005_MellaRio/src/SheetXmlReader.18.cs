/*
 * Parses one sheet from XML with a forward-only XmlTextReader and turns its elements into
 * CellBlock objects registered with the workbook reached through context.anwq.ras(). ReadSheet
 * first calls InitializeReader to check and position on the root element, then sends each child
 * element to ReadTableBlock, ReadGroupedBlock or ReadListBlock and skips everything else. Each
 * block reader creates a CellBlock of one CellKind, fills it from nested elements (styles, names,
 * columns, rows, cells), registers it through htm().abod and records entries through hss().ailt.
 * Every reader method starts on its own start element and ends with the reader moved past that
 * element, so the calling loop can go on with the next sibling. The sharedNames table, which may
 * be null, turns key attributes into text through ObjectConverter.wcz followed by Unescape.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlReader
{
    /// <summary>
    /// Used only to reach context.anwq.ras(), where blocks are registered and index entries are
    /// recorded.
    /// </summary>
    private WorkbookContext3 context;
    /// <summary>
    /// Lookup table for key attributes; it may be null, and every lookup checks for that first and
    /// then leaves the looked-up text null.
    /// </summary>
    private Hashtable sharedNames;
    /// <summary>
    /// Holds the name-table string added by InitializeReader.
    /// </summary>
    private string rootName;

    internal SheetXmlReader(WorkbookContext3 context, Hashtable sharedNames)
    {
        this.context = context;
        this.sharedNames = sharedNames;
    }

    /// <summary>
    /// Requires a reader that has not yet reached the root; InitializeReader must run first because
    /// the IsEmptyElement check below depends on the reader sitting on the root element. The loop
    /// stops at the root's end element without consuming it.
    /// </summary>
    internal void ReadSheet(XmlTextReader reader)
    {
        this.InitializeReader(reader);
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // MoveToContent skips comments, processing instructions and whitespace, so the
                // type test below sees the next element or end tag.
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 10))
                    {
                        this.ReadTableBlock(reader);
                    }
                    else if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 10))
                    {
                        this.ReadGroupedBlock(reader);
                    }
                    else if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 10))
                    {
                        this.ReadListBlock(reader);
                    }
                    else
                    {
                        // Unknown child elements are skipped whole, including their subtree, so
                        // nested content never reaches the dispatch above.
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
        }
    }

    private void ReadGroupedBlock(XmlTextReader reader)
    {
        // The text for axvi is found indirectly: the key attribute is looked up in sharedNames and
        // the result is passed through Unescape, while the other attribute is used as it stands.
        CellBlock listAttributes;
        string str = null;
        string attribute = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 11));
        string key = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 11));
        if ((key != null) && (this.sharedNames != null))
        {
            NameReference sharedString = ObjectConverter.wcz(this.sharedNames, key);
            str = this.Unescape(sharedString.awee);
        }
        // The block is created even when the element is empty, so one block is registered for each
        // matching element.
        listAttributes = new CellBlock(CellKind.awPZ);
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (ElementChecker.admg(reader))
            {
                if ((reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 11)) && !reader.IsEmptyElement)
                {
                    // Only non-empty matching children are read; an empty one would give
                    // ReadGroupedStyles no end element to stop on.
                    this.ReadGroupedStyles(reader, listAttributes);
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
        // axvi is called only when both the attribute and the looked-up text exist; a missing key,
        // a null sharedNames or a missing attribute leaves the block without it.
        if ((attribute != null) && (str != null))
        {
            listAttributes.axvi(attribute, str);
        }
        // Registration happens after the contents are read, so the block is complete when abod
        // returns its index, and that index is then stored as a ushort through ailt.
        int index = this.context.anwq.ras().htm().abod(listAttributes);
        this.context.anwq.ras().hss().ailt((ushort)index, 0xfffe, 0xfffe);
    }

    /// <summary>
    /// Adds each parsed style to the block's own axvh() list and returns that same list; styles are
    /// taken either from direct children or from elements nested two levels deeper.
    /// </summary>
    private ArrayList ReadGroupedStyles(XmlTextReader reader, CellBlock block)
    {
        CellStyle s;
        CellStyle current;
        ArrayList attributes = block.axvh();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 16))
            {
                current = this.ReadStyle(reader, block);
                // ReadStyle returns null for an element with no attributes, so such elements add
                // nothing.
                if (null != current)
                {
                    attributes.Add(current);
                }
            }
            else if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 16))
            {
                // Descends through two wrapper levels; children at either level that do not match
                // are skipped whole.
                reader.Read();
                while (ElementChecker.admg(reader))
                {
                    if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 16))
                    {
                        reader.Read();
                        while (ElementChecker.admg(reader))
                        {
                            if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 16))
                            {
                                s = this.ReadStyle(reader, block);
                                if (null != s)
                                {
                                    attributes.Add(s);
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
        // Consumes the end tag so the caller's loop continues with the next sibling.
        reader.ReadEndElement();
        return attributes;
    }

    /// <summary>
    /// Passes null through unchanged; any other value has every match of one string replaced with
    /// another through String.Replace.
    /// </summary>
    private string Unescape(string value)
    {
        if (value == null)
        {
            return null;
        }
        return value.Replace(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 15), MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 15));
    }

    /// <summary>
    /// Same flow as ReadGroupedBlock, except both attributes go straight to axvg without a
    /// sharedNames lookup, and the block uses a different CellKind.
    /// </summary>
    private void ReadListBlock(XmlTextReader reader)
    {
        int num;
        string attribute = null;
        string key = null;
        CellBlock listAttributes = null;
        attribute = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 8));
        key = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 8));
        listAttributes = new CellBlock(CellKind.awPX);
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (ElementChecker.admg(reader))
            {
                if ((reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 8)) && !reader.IsEmptyElement)
                {
                    this.ReadStyleList(reader, listAttributes);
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
        // axvg is called only when both attributes are present.
        if ((attribute != null) && (key != null))
        {
            listAttributes.axvg(attribute, key);
        }
        num = this.context.anwq.ras().htm().abod(listAttributes);
        this.context.anwq.ras().hss().ailt((ushort)num, 0xfffe, 0xfffe);
    }

    /// <summary>
    /// Must be called on a non-empty element: it reads into the children and stops at the first end
    /// tag at that level, which it then consumes.
    /// </summary>
    private void ReadStyleList(XmlTextReader reader, CellBlock block)
    {
        ArrayList attributes = block.axvh();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 11))
                {
                    CellStyle current = this.ReadStyle(reader, block);
                    if (null != current)
                    {
                        attributes.Add(current);
                    }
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
    /// Returns null and only skips the element when it has no attributes; otherwise it fills a new
    /// CellStyle from the recognised attributes in no-namespace form.
    /// </summary>
    private CellStyle ReadStyle(XmlTextReader reader, CellBlock block)
    {
        CellStyle current = null;
        if (reader.HasAttributes)
        {
            current = new CellStyle(block);
            // Sets bit 0x10 on top of the current aadz() value without clearing other bits; for
            // example, a current value of 0x03 becomes 0x13.
            current.aadt((ushort)(current.aadz() | 0x10));
            while (reader.MoveToNextAttribute())
            {
                // Namespaced attributes are ignored even when their local name matches.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 6))
                {
                    current.aadt(reader.Value);
                }
                else if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 6))
                {
                    current.aaea(Int32Formatter.anub(reader.Value));
                }
                else if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 6))
                {
                    current.aadv(Int32Formatter.anub(reader.Value));
                }
                else if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 6))
                {
                    current.aady(Int32Formatter.anub(reader.Value));
                }
            }
            // Returns the reader from the last attribute to the element so the Skip below moves
            // past the whole element and its children.
            reader.MoveToElement();
        }
        reader.Skip();
        return current;
    }

    private void ReadTableBlock(XmlTextReader reader)
    {
        string str = null;
        CellBlock tmp = null;
        int listBlockId = -1;
        string attribute = null;
        ArrayList list = null;
        string[] styles = null;
        // Falls back to the element's first attribute when the named one is missing; an element
        // with no attributes at all makes GetAttribute(0) throw ArgumentOutOfRangeException.
        if (reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 5)) != null)
        {
            str = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 5));
        }
        else
        {
            str = reader.GetAttribute(0);
        }
        if ((str != null) && (this.sharedNames != null))
        {
            NameReference sharedString = ObjectConverter.wcz(this.sharedNames, str);
            attribute = this.Unescape(sharedString.awee);
        }
        // Unlike the other block readers, the block is registered before its children are read,
        // because listBlockId is needed for the ailt calls made for each name.
        tmp = new CellBlock(CellKind.awQH);
        listBlockId = this.context.anwq.ras().htm().abod(tmp);
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (ElementChecker.admg(reader))
            {
                if ((reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 5)) && !reader.IsEmptyElement)
                {
                    list = this.ReadNames(reader);
                    styles = new string[list.Count];
                    // Each name records an entry whose two ushort values are both its position;
                    // with three names the calls are ailt(id, 0, 0), ailt(id, 1, 1) and ailt(id,
                    // 2, 2), and the same three strings are then passed to axvg in order.
                    for (int i = 0; i < list.Count; i++)
                    {
                        styles[i] = (string) list[i];
                        this.context.anwq.ras().hss().ailt((ushort)listBlockId, (ushort)i, (ushort)i);
                    }
                    tmp.axvg(styles);
                }
                else if ((reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 5)) && !reader.IsEmptyElement)
                {
                    this.ReadColumns(reader, tmp);
                }
                else if ((reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 5)) && !reader.IsEmptyElement)
                {
                    this.ReadRows(reader, tmp);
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
        // Called even when the lookup was not done, in which case the value passed is null.
        tmp.axvp(attribute);
    }

    /// <summary>
    /// Expects a non-empty element, which the caller checks; each matching child becomes one call
    /// to ReadRow with the same block.
    /// </summary>
    private void ReadRows(XmlTextReader reader, CellBlock block)
    {
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 15))
                {
                    this.ReadRow(reader, block);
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

    private void ReadRow(XmlTextReader reader, CellBlock block)
    {
        string attribute = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 11));
        // The parsed attribute picks or creates the CellData for this row through axvi; the
        // CellData is obtained before any cells are read.
        CellData filter = block.axvi(Int32Formatter.anry(attribute));
        string str2 = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 11));
        if (str2 != null)
        {
            // The optional second attribute is stored under CellPropertyKey.Name only when
            // present.
            filter.ailo().wan(CellPropertyKey.Name, str2);
        }
        // An empty row element still gets its CellData above but has no children to read, so it is
        // skipped instead of reading to an end tag.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if ((reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 11)) && !reader.IsEmptyElement)
                    {
                        this.ReadRowCells(reader, filter);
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
        else
        {
            reader.Skip();
        }
    }

    /// <summary>
    /// Only called for non-empty elements, so the Read below enters the children rather than
    /// passing an empty element.
    /// </summary>
    private void ReadRowCells(XmlTextReader reader, CellData data)
    {
        string attribute = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 2));
        // The parsed attribute value is reduced by one before it reaches ailq; an attribute that
        // parses to 3 selects 2.
        RowData tmp = data.ailq(Int32Formatter.anry(attribute) - 1);
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if ((reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 2)) && !reader.IsEmptyElement)
                {
                    this.ReadCell(reader, tmp);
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
    /// Reads two attributes and the text of the matching child, then converts the text according to
    /// the second attribute and stores it in the row at the column taken from the first.
    /// </summary>
    private void ReadCell(XmlTextReader reader, RowData row)
    {
        object obj2;
        int columnIndex;
        int itemType;
        string str3 = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 4));
        string str4 = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 4));
        string val = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 4))
                {
                    // ReadElementString leaves the reader after the child's end tag, so the loop
                    // continues; if several matching children exist, the last one's text is kept.
                    val = reader.ReadElementString();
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
        // Attributes were read before Read moved off the element, since GetAttribute only works
        // while positioned on it.
        reader.ReadEndElement();
        columnIndex = -1;
        itemType = -1;
        obj2 = null;
        if ((val != null) && (str3 != null))
        {
            // Runs only when both the value and the address attribute exist; otherwise columnIndex
            // stays at -1 and nothing is stored.
            AddressParser.pwr(str3, out itemType, out columnIndex);
            // A missing type attribute is handled the same as the first named type.
            if ((str4 == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 4)) || (str4 == null))
            {
                obj2 = Int32Formatter.anrx(val);
            }
            else if (str4 == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 4))
            {
                obj2 = val;
            }
            else if (str4 == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 4))
            {
                obj2 = Int32Formatter.anub(val);
            }
            else if (str4 == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 4))
            {
                bool flag = true;
                // ParseKind reports through flag whether it succeeded; on failure the raw text is
                // kept instead of the returned value.
                obj2 = RecordCodeMapper.ParseKind(val, out flag);
                if (!flag)
                {
                    obj2 = val;
                }
            }
            else
            {
                // Any type attribute that matches none of the branches keeps the text unconverted.
                obj2 = val;
            }
        }
        if (columnIndex != -1)
        {
            row.ltv(columnIndex, obj2);
        }
    }

    /// <summary>
    /// Collects one attribute value per matching child, in document order, which ReadTableBlock
    /// relies on because list positions become the ailt values.
    /// </summary>
    private ArrayList ReadNames(XmlTextReader reader)
    {
        ArrayList list = new ArrayList();
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17))
                {
                    // The attribute must be read before Skip moves past the element; a missing
                    // attribute adds a null entry, which keeps the positions of later names.
                    string attribute = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 17));
                    reader.Skip();
                    list.Add(attribute);
                    continue;
                }
                reader.Skip();
                continue;
            }
            reader.Skip();
        }
        reader.ReadEndElement();
        return list;
    }

    /// <summary>
    /// Builds one CellStyle per matching child and appends it to the block's axvh() list, even when
    /// its optional attributes are absent.
    /// </summary>
    private void ReadColumns(XmlTextReader reader, CellBlock block)
    {
        CellStyle current = null;
        string val = null;
        string str2 = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 11))
                {
                    current = new CellStyle(block);
                    current.aadt(reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 11)));
                    val = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 11));
                    str2 = reader.GetAttribute(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 11));
                    reader.Skip();
                    if (str2 != null)
                    {
                        // The parsed attribute is increased by one before being stored; an
                        // attribute that parses to 4 stores 5.
                        current.aadx(Int32Formatter.anry(str2) + 1);
                    }
                    // Empty and missing values both skip the aadt overload that takes the workbook
                    // object from context.anwq.ras().
                    if ((val != null) && (val != ""))
                    {
                        current.aadt(this.context.anwq.ras(), val);
                    }
                    block.axvh().Add(current);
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

    private void InitializeReader(XmlTextReader reader)
    {
        // Significant whitespace is still reported, which is why every loop uses MoveToContent and
        // skips any node that is not an element.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        XmlNameTable nameTable = reader.NameTable;
        // NameTable.Add returns the single stored instance of that string, kept in rootName.
        this.rootName = nameTable.Add(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 1));
        reader.MoveToContent();
        // Throws FormulaException when the first content node is not an element or has the wrong
        // local name; on success the reader is left on the root element for ReadSheet.
        if ((reader.NodeType != XmlNodeType.Element) || (reader.LocalName != MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 1)))
        {
            throw new FormulaException(ErrorCode.asAC, MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 1));
        }
    }
}
