internal partial class SheetXmlReader2
{
    /// <summary>
    /// Reads one cell element and returns its column index, which the caller passes back as
    /// lastColumn for the next cell. It takes the reference, style and type from the attributes,
    /// resolves the style through StyleIndexMap, creates the cell through the cursor and then reads
    /// each child element in the main namespace.
    /// </summary>
    private int ReadRecord(System.Xml.XmlTextReader reader, CellCursor cursor, int row, int lastColumn)
    {
        int styleIndex = -1;
        string cellType = "";
        bool hasStyle = false;
        string reference = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                // Only attributes with no namespace and a one-character local name are considered;
                // all others are passed over.
                if (reader.NamespaceURI != "" || reader.LocalName.Length != 1)
                    continue;
                switch (reader.LocalName[0])
                {
                    case 'r':
                        reference = reader.Value;
                        break;
                    case 's':
                        styleIndex = CodeMapper.ParseInvariantInt(reader.Value);
                        hasStyle = true;
                        break;
                    case 't':
                        cellType = reader.Value;
                        break;
                }
            }
            // Returning to the element is required before IsEmptyElement, Skip and Read are used,
            // because after the attribute loop the reader is positioned on an attribute.
            reader.MoveToElement();
        }
        // Without a reference the cell takes the next column. For example, lastColumn 2 gives
        // column 3. A reference that resolves to a column at or before lastColumn throws, so
        // columns within a record must strictly increase.
        int column = lastColumn + 1;
        if (reference != null)
        {
            column = this.ColumnLetterToIndex(reference);
            if (column < lastColumn + 1)
                throw new FormulaException(ErrorCode3.InvalidCellOrder, "");
        }
        lastColumn = column;
        // Style 15 is the fallback when no style attribute is present or the map has no entry for
        // the parsed index.
        int style = 15;
        if (styleIndex != -1)
        {
            object mapped = this.context.StyleIndexMap[styleIndex];
            if (mapped != null)
                style = (int)mapped;
        }
        Cell3 cell;
        // An empty element has no content. A cell is only created when isCached is set, the
        // pending-records check does not return first, and either no style attribute was given or
        // the mapped style differs from 15.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            if (!this.isCached)
                return lastColumn;
            if (this.hasPendingRecords && this.context.ReservedStyles[styleIndex] != null)
                return lastColumn;
            if (!hasStyle || style != 15)
            {
                cell = cursor.GetCell(this.Context.GetCellTable().GetOwner(), column, false, false, false, 0);
                cell.SetIndex(style);
            }
            return lastColumn;
        }
        cell = cursor.GetCell(this.Context.GetCellTable().GetOwner(), column, false, false, false, 0);
        cell.SetIndex(style);
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The namespace test compares string references, so it matches only when mainNamespace
            // is the same string instance the reader reports.
            if (reader.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "")
            {
                string formulaType = reader.GetAttribute("");
                if (formulaType == null)
                {
                    string text = reader.ReadElementString();
                    if (text.Length != 0)
                        cell.StoreValue(text);
                }
                else if (formulaType == "")
                {
                    string span = reader.GetAttribute("");
                    string text = reader.ReadElementString();
                    if (span != null && text != null)
                    {
                        int first = 0;
                        int last = 0;
                        // ParseSpan turns the span attribute into the first and last bounds passed
                        // with the text to SetRangeValue.
                        this.ParseSpan(span, out first, out last);
                        cell.SetRangeValue("" + text, first, last);
                    }
                }
                else if (formulaType == "")
                {
                    string range = reader.GetAttribute("");
                    string key = reader.GetAttribute("");
                    string text = reader.ReadElementString();
                    if (range != null && text != null)
                    {
                        // The bytes produced for the parsed range are stored under the key when
                        // one is given. A later element that carries only the key reuses those
                        // stored bytes through StoreBytes.
                        CellRange4 area = CodeMapper.ParseRange(range);
                        byte[] data = cell.ExportRange("" + text, area);
                        if (key != null)
                            this.sharedResources[key] = data;
                    }
                    else if (key != null)
                    {
                        object stored = this.sharedResources[key];
                        if (stored != null)
                            cell.StoreBytes((byte[])stored);
                    }
                }
                else if (formulaType == "")
                {
                    CellRange4 area = CodeMapper.ParseRange(reader.GetAttribute(""));
                    string value;
                    bool firstOption = false;
                    value = reader.GetAttribute("");
                    if (value != null)
                        firstOption = CodeMapper.ParseBoolean(value);
                    bool secondOption = false;
                    value = reader.GetAttribute("");
                    if (value != null)
                        secondOption = CodeMapper.ParseBoolean(value);
                    bool thirdOption = false;
                    value = reader.GetAttribute("");
                    if (value != null)
                        thirdOption = CodeMapper.ParseBoolean(value);
                    bool fourthOption = false;
                    value = reader.GetAttribute("");
                    if (value != null)
                        fourthOption = CodeMapper.ParseBoolean(value);
                    bool fifthOption = false;
                    value = reader.GetAttribute("");
                    if (value != null)
                        fifthOption = CodeMapper.ParseBoolean(value);
                    string firstInput = reader.GetAttribute("");
                    string secondInput = reader.GetAttribute("");
                    // The range size comes from inclusive bounds. For example, rows 2 to 5 give 4
                    // rows and columns 0 to 0 give 1 column.
                    cell.InitializeRange(area.LastRow - area.FirstRow + 1, area.LastColumn - area.FirstColumn + 1, thirdOption, fourthOption, firstInput, secondInput, firstOption, secondOption);
                    cell.Extra().SetFlag(fifthOption);
                    // This branch reads only attributes, so Skip is used to move past the element
                    // and its content.
                    reader.Skip();
                }
                else
                {
                    string text = reader.ReadElementString();
                    if (text.Length != 0)
                        cell.StoreValue(text);
                }
            }
            else if (reader.LocalName == "")
            {
                // Significant whitespace is turned on only while the value text is read, so
                // leading or trailing spaces in the value are kept. Whitespace handling is then
                // set back to None.
                reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
                string value = reader.ReadElementString();
                if (value != null && value.Length != 0)
                    this.WriteValue(cell, value, cellType);
                reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
                // If the reader now sits on a whitespace node after the element, it is skipped so
                // the loop sees the next element or the end tag.
                if (reader.NodeType == System.Xml.XmlNodeType.SignificantWhitespace)
                    reader.Skip();
            }
            else if (reader.LocalName == "" && cellType == "" && this.indexReader != null)
            {
                // The index read here is handed to styleWriter.Assign for this cell. This happens
                // only when an indexReader exists and the cell type matches.
                int index = this.indexReader.ReadIndex(reader);
                this.styleWriter.Assign(cell, index);
            }
            else
                reader.Skip();
        }
        // ReadEndElement consumes the cell's closing tag so the caller resumes at the next
        // sibling.
        reader.ReadEndElement();
        return lastColumn;
    }

    /// <summary>
    /// Stores the cell text according to the type taken from the cell's type attribute. A null type
    /// stores nothing. A type that matches no branch also stores nothing.
    /// </summary>
    private void WriteValue(Cell3 cell, string text, string type)
    {
        string kind;
        if ((kind = type) == null)
            return;
        if (kind == "")
        {
            // A value that parses to infinity is not stored as a number. The fixed string is
            // stored in its place.
            double number = CodeMapper.ParseInvariantDouble(text);
            if (!double.IsInfinity(number))
            {
                cell.StorePayload(number);
                return;
            }
            cell.StorePayload("b");
            return;
        }
        if (kind == "")
        {
            // The text is treated as an index into the book's shared strings table. A negative
            // index leaves the cell unchanged.
            int index = CodeMapper.ParseInvariantInt(text);
            if (index < 0)
                return;
            this.context.Book.GetSharedStrings().Table.Assign(cell, index);
            return;
        }
        if (kind == "")
        {
            // When the cell already has a record, the text is stored as its payload. Otherwise it
            // is set through SetText2.
            if (cell.HasCellRecord())
            {
                cell.StorePayload(text);
                return;
            }
            cell.SetText2(text);
            return;
        }
        if (kind == "")
        {
            cell.StorePayload(text);
            return;
        }
        if (kind == "b")
        {
            // The stored flag is true only when the text exactly equals the literal. Any other
            // text stores false.
            bool flag = text == "b";
            cell.StorePayload(flag);
        }
    }

    /// <summary>
    /// Walks the children of the element and passes each matching main-namespace element to
    /// ReadRowSpan. It threads the highest index seen so far through the calls, starting from -1,
    /// and skips every other node.
    /// </summary>
    private void ReadSheetData(System.Xml.XmlTextReader reader)
    {
        int lastIndex = 0;
        // An empty element has no children or end tag, so it is skipped whole and no
        // ReadEndElement is attempted.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        lastIndex = -1;
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace) && reader.LocalName == "b")
                lastIndex = this.ReadRowSpan(reader, lastIndex);
            else
                reader.Skip();
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Reads one element's attributes into a span of layout items in the column formats and returns
    /// the larger of lastIndex and the span's last index. An element without attributes is skipped
    /// and lastIndex is returned unchanged.
    /// </summary>
    private int ReadRowSpan(System.Xml.XmlTextReader reader, int lastIndex)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return lastIndex;
        }
        int first = -1;
        int last = -1;
        int styleIndex = -1;
        short outlineLevel = -1;
        double width = -1.0;
        bool hasWidth = false;
        bool hidden = false;
        bool customWidth = false;
        bool collapsed = false;
        while (reader.MoveToNextAttribute())
        {
            string name;
            if ((name = reader.LocalName) == null)
                continue;
            if (LookupTables.ColumnAttributes == null)
            {
                LookupTables.ColumnAttributes = new System.Collections.Generic.Dictionary<string, int>(9)
                {
                    { "r", 0 },
                    { "s", 1 },
                    { "t", 2 },
                    { "c", 3 },
                    { "cs", 4 },
                    { "mc", 5 },
                    { "ph", 6 },
                    { "ph", 7 },
                    { "ph", 8 }
                };
            }
            int key;
            if (!LookupTables.ColumnAttributes.TryGetValue(name, out key))
                continue;
            switch (key)
            {
                case 0:
                    // Attribute values are 1-based and are stored 0-based. A value of 3 sets first
                    // and last to 2, and a later end value of 5 widens last to 4.
                    first = CodeMapper.ParseInvariantInt(reader.Value) - 1;
                    last = first;
                    break;
                case 1:
                    last = CodeMapper.ParseInvariantInt(reader.Value) - 1;
                    break;
                case 2:
                    width = CodeMapper.ParseInvariantDouble(reader.Value);
                    hasWidth = true;
                    break;
                case 3:
                    styleIndex = CodeMapper.ParseInvariantInt(reader.Value);
                    break;
                case 4:
                    hidden = CodeMapper.ParseBoolean(reader.Value);
                    break;
                case 6:
                    outlineLevel = CodeMapper.ParseInvariantShort(reader.Value);
                    break;
                case 7:
                    customWidth = CodeMapper.ParseBoolean(reader.Value);
                    break;
                case 8:
                    collapsed = CodeMapper.ParseBoolean(reader.Value);
                    break;
            }
        }
        reader.MoveToElement();
        // The element is skipped before validation, so a rejected span still leaves the reader
        // past it.
        reader.Skip();
        // A span is applied only when first lies in 0 to 16383 and last is not below first.
        if (first < 0 || first > 16383 || last < first)
            return lastIndex;
        CellFormat2 columns = this.Context.GetCellTable().GetColumnFormats();
        double defaultWidth = columns.GetDefaultWidth();
        // ComputeColumnWidth is called only when a width attribute was present. Otherwise the
        // default width is used, and it is applied only if a width was given.
        double columnWidth = hasWidth ? this.ComputeColumnWidth(width) : defaultWidth;
        int style = 15;
        if (styleIndex != -1)
        {
            object mapped = this.context.StyleIndexMap[styleIndex];
            if (mapped != null)
                style = (int)mapped;
        }
        for (int index = first; index <= last; index++)
        {
            LayoutItem item;
            // When last is 16383 or more, a single open range starting at first is created, and
            // the loop ends after that one item.
            if (last >= 16383)
            {
                item = columns.CreateOpenRange();
                item.SetStart(first);
            }
            else if (first >= lastIndex)
                item = columns.Append(index);
            else
                item = columns.GetOrInsert(index);
            if (hasWidth)
                item.SetWidth(columnWidth);
            item.SetStyle(style);
            if (outlineLevel != -1)
                item.SetOutlineLevel((byte)outlineLevel);
            item.SetHidden(hidden);
            item.SetCustomWidth(customWidth);
            item.SetCollapsed(collapsed);
            if (last >= 16383)
                break;
        }
        return lastIndex > last ? lastIndex : last;
    }
}
