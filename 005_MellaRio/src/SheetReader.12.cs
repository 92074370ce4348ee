internal partial class SheetReader
{
    /// <summary>
    /// Builds a ReportSession for the current element. The three attributes set layout, visibility
    /// and frozen state. It then walks the child elements: one kind is parsed by ReadElement and
    /// added to Entries, and the other kind fills the next item taken from Items in document order.
    /// On return the reader sits after the session's end tag.
    /// </summary>
    private ReportSession ReadSession(System.Xml.XmlTextReader reader, CellRecord11 record)
    {
        int index = default;
        ReportSession session;
        string layoutValue, hiddenValue, frozenValue;
        ChildNode2 child;
        BorderInfo border;
        session = new ReportSession(record);
        // Attributes are read before any Read call so they come from the session element itself;
        // GetAttribute gives null for an absent attribute.
        layoutValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        hiddenValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        frozenValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        if (layoutValue != null)
        {
            session.SetLayoutSilently(CodeTranslator.ParseFunctionKind(layoutValue));
        }
        // Visibility and frozen state change only when the attribute equals the expected literal;
        // any other value, or none, keeps the session's defaults.
        if (hiddenValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
        {
            session.Visible(false);
        }
        if (frozenValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
        {
            session.Frozen(true);
        }
        // An empty element has no end tag, so the child loop and ReadEndElement must not run; Skip
        // moves past it.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return session;
        }
        // Counts the matched items so far, so the first such child fills item 0, the second item
        // 1, and so on.
        index = 0;
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // MoveToContent skips comments, whitespace and processing instructions; any remaining
            // non-element content is skipped below, keeping the loop moving toward the end tag.
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    child = this.ReadElement(reader, record);
                    session.Entries().AddChecked(child);
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    // The item is chosen by position, not by any attribute of the child, so the
                    // order of these children decides which item each one fills.
                    border = session.Items().bbdy(index);
                    this.ReadAttributeValues(reader, border);
                    index++;
                }
                else
                {
                    // Skip consumes an unknown element with its whole subtree, so its descendants
                    // are never mistaken for session children.
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        return session;
    }
    /// <summary>
    /// Collects child nodes and colour values from elements in the hxa namespace, then maps them
    /// onto a BorderSetting by count. Only two or three nodes produce a setting; any other count
    /// returns null.
    /// </summary>
    private BorderSetting ReadBorderSetting(System.Xml.XmlTextReader reader, CellRecord11 record)
    {
        RecordCollection3 nodes = default;
        System.Collections.ArrayList colors = default;
        BorderSetting setting;
        ChildNode2 node;
        ColorValue color;
        // The setting is created before the empty check, but an empty element still returns null,
        // not this setting.
        setting = new BorderSetting(hxc.loe().tdi(), record);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return null;
        }
        nodes = new RecordCollection3(record);
        colors = new System.Collections.ArrayList(3);
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                // This is a reference comparison, so it matches only when hxa is the same string
                // instance the reader's name table returns; an equal string built elsewhere would
                // not match.
                if (object.ReferenceEquals(reader.NamespaceURI, hxa))
                {
                    if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                    {
                        node = this.ReadElement(reader, record);
                        nodes.AddChecked(node);
                    }
                    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                    {
                        color = CellStyleParser.pit(reader, hwz);
                        colors.Add(color);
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
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // Colours are paired with slots by position, not with their nodes. With two nodes the
        // middle slot and its colour are left untouched. Colours beyond the node count are
        // ignored, and fewer colours than nodes make the ArrayList indexer throw.
        if (nodes.Count == 2)
        {
            setting.ayad = nodes.GetItem(0);
            setting.ayaf = nodes.GetItem(1);
            setting.ayan((ColorValue)colors[0]);
            setting.ayas((ColorValue)colors[1]);
        }
        else if (nodes.Count == 3)
        {
            setting.ayad = nodes.GetItem(0);
            setting.ayae = nodes.GetItem(1);
            setting.ayaf = nodes.GetItem(2);
            setting.ayan((ColorValue)colors[0]);
            setting.ayal((ColorValue)colors[1]);
            setting.ayas((ColorValue)colors[2]);
        }
        else
        {
            setting = null;
        }
        return setting;
    }
    /// <summary>
    /// Fills an ArrayCell, either the one from record.xvj or a new one when useExisting is false.
    /// Attribute presence sets the defaults first; child elements are applied afterwards in
    /// document order.
    /// </summary>
    private ArrayCell ReadArrayCell(System.Xml.XmlTextReader reader, CellRecord11 record, bool useExisting)
    {
        string fillValue = default, alignValue = default, lookupValue = default, firstContentValue = default, secondContentValue = default, axisValue = default, firstCodeValue = default, secondCodeValue = default, resetValue = default;
        ChildNode2 node = default;
        ArrayCell cell;
        if (useExisting)
        {
            cell = record.xvj();
        }
        else
        {
            cell = new ArrayCell(hxc.loe().tdi(), record);
        }
        fillValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        alignValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        lookupValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        firstContentValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        secondContentValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        axisValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        firstCodeValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        secondCodeValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        resetValue = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        // Only the presence of these attributes matters here, not their values.
        if (fillValue != null)
        {
            cell.rgr(FillMode3.Explicit);
        }
        else
        {
            cell.rgr(FillMode3.Automatic);
        }
        if (alignValue == null)
        {
            cell.rgu().axzu(AlignmentKind6.Default);
        }
        else
        {
            cell.rgu().axzu(AlignmentKind6.Custom);
        }
        if (lookupValue != null)
        {
            cell.rgr(CodeTranslator.ParseLookupResult(lookupValue));
        }
        if (axisValue != null)
        {
            cell.rgr(CodeTranslator.ParseAxisPosition(axisValue));
        }
        // The two content attributes map in opposite directions: the first one present gives
        // Shown, but the second one present gives Hidden.
        if (firstContentValue == null)
        {
            cell.rgv().ardb(ContentKind3.Hidden);
        }
        else
        {
            cell.rgv().ardb(ContentKind3.Shown);
        }
        if (secondContentValue == null)
        {
            cell.rgv().arde(ContentKind3.Shown);
        }
        else
        {
            cell.rgv().arde(ContentKind3.Hidden);
        }
        // rgr and rgp take several argument types; the overload that runs is chosen by the type
        // each call passes in.
        if (firstCodeValue != null)
        {
            cell.rgr(CodeTranslator.anin(firstCodeValue));
        }
        if (secondCodeValue != null)
        {
            cell.rgp(CodeTranslator.anin(secondCodeValue));
        }
        // The reset flag is cleared only on an exact literal match; otherwise it is left as the
        // cell had it.
        if (resetValue == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
        {
            cell.rgr(false);
        }
        // Same rule as for sessions: an empty element has no end tag to read.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return cell;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    node = this.ReadElement(reader, record);
                    // An Override node clears rfz so that it becomes the primary node. Otherwise
                    // the first node goes to rfz and later ones go to rga, where the last one
                    // wins. For example, A, B then an Override C gives rfz = C and rga = B, while
                    // A, B, C with no override gives rfz = A and rga = C.
                    if (node.Kind() == ShapeKind.Override)
                    {
                        cell.rfz = null;
                    }
                    if (cell.rfz == null)
                    {
                        cell.rfz = node;
                    }
                    else
                    {
                        cell.rga = node;
                    }
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    cell.rgr(CellStyleParser.pit(reader, hwz));
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    cell.rgv().ardb(CellStyleParser.pit(reader, hwz));
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    cell.rgv().arde(CellStyleParser.pit(reader, hwz));
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    cell.rgp(CellStyleParser.pit(reader, hwz));
                }
                else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                {
                    cell.rgu().axzu(CellStyleParser.pit(reader, hwz));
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
        return cell;
    }
    /// <summary>
    /// Copies each non-null part of the parsed argument onto the style, one part at a time, in a
    /// fixed order.
    /// </summary>
    internal static void WriteParts(CellStyle2 style, ParsedArgument argument)
    {
        StringRecord2 text = default;
        if (argument.avig != null)
        {
            // When both are set, ysz wins and ysy is ignored.
            if (argument.avig.ysz != null)
            {
                ColorInfo.aprp(argument.avig.ysz, style);
            }
            else if (argument.avig.ysy != null)
            {
                argument.avig.ysy.afaj(style);
            }
        }
        if (argument.avif != null)
        {
            argument.avif.yre(style);
        }
        if (argument.avih != null)
        {
            argument.avih.nba(style);
        }
        if (argument.avii != null)
        {
            text = argument.avii;
            // An index of zero or less is treated as unset and is not applied.
            if (text.GetIndex() > 0)
            {
                style.apcw(text.GetIndex());
            }
            // A null or empty text leaves the style's text unchanged.
            if (text.GetText() != null)
            {
                if (text.GetText().Length > 0)
                {
                    style.apcb(text.GetText());
                }
            }
        }
        if (argument.avij != null)
        {
            argument.avij.apsd(style, true);
        }
        if (argument.avik != null)
        {
            argument.avik.abta(style);
        }
    }
    /// <summary>
    /// Gives the inclusive row and column counts of a reference with an optional colon-separated
    /// range. A reference with no colon, including an empty string, counts as one cell.
    /// </summary>
    private static void GetRangeSize(string reference, out int rowCount, out int columnCount)
    {
        int separator, firstRow, lastRow, firstColumn, lastColumn;
        separator = 0;
        // Finds the first colon; if there is none, separator ends equal to the length.
        while (separator < reference.Length)
        {
            if (reference[separator] == ':')
            {
                break;
            }
            separator++;
        }
        if (separator == reference.Length)
        {
            rowCount = 1;
            columnCount = 1;
            return;
        }
        else
        {
            firstRow = 0;
            lastRow = 0;
            firstColumn = 0;
            lastColumn = 0;
            // Each half is parsed separately into a row and a column. If the first half yields row
            // 2 and column 1 and the second yields row 5 and column 3, the result is 4 rows and 3
            // columns.
            DateConverter.avgo(reference.Substring(0, separator), out firstRow, out firstColumn);
            DateConverter.avgo(reference.Substring(separator + 1), out lastRow, out lastColumn);
            // The ends are not reordered, so a range written last-first gives zero or negative
            // counts.
            rowCount = lastRow - firstRow + 1;
            columnCount = lastColumn - firstColumn + 1;
        }
    }
}
