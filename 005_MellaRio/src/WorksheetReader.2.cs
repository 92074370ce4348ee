internal partial class WorksheetReader
{
    private RecordTable2 recordTable;
    /// <summary>
    /// Holds the worksheet namespace as the reader's atomized string. Element namespaces are
    /// compared against it with ReferenceEquals rather than by value, so it must come from the same
    /// reader's NameTable.
    /// </summary>
    private string worksheetNamespace;
    /// <summary>
    /// Holds the atomized string for no namespace. It is passed to GetAttribute so that only
    /// unprefixed attributes are matched.
    /// </summary>
    private string emptyNamespace;
    private WorkbookContext context;
    private PathResolver pathResolver;
    /// <summary>
    /// The settings object shared by ReadColumns, ReadHeaderFooter, ReadPageSetup and
    /// ReadPrintOptions. Each of them writes into this one instance rather than fetching it again.
    /// </summary>
    private CellFormat11 pageSettings;
    /// <summary>
    /// The constructor takes the shared context from pathResolver.RootDirectory. It registers a new
    /// WorkbookContext2 wrapping that context through loj().amnc and marks the sheet kind as
    /// Worksheet. Only after these two calls does it fetch pageSettings from loj().amnb(0).rrc(),
    /// which is the order the code keeps.
    /// </summary>
    internal WorksheetReader(RecordTable2 recordTable, PathResolver pathResolver) {
        this.recordTable = recordTable;
        this.pathResolver = pathResolver;
        context = pathResolver.RootDirectory;
        context.loj().amnc(new WorkbookContext2(context));
        context.lnf(SheetKind.Worksheet);
        pageSettings = context.loj().amnb(0).rrc();
    }

    /// <summary>
    /// Validates the root element, then walks its direct children and dispatches each one by local
    /// name. Each handler must leave the reader past its element through Skip, ReadOuterXml or
    /// ReadEndElement, or the loop would see the same node again. The loop stops at the root's end
    /// tag without consuming it.
    /// </summary>
    internal void Read(System.Xml.XmlTextReader reader)
    {
        InitializeNamespaces(reader);
        // A self-closing worksheet element has no children, so nothing is read.
        if (reader.IsEmptyElement) {
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Comments, text and elements from other namespaces are skipped whole. The reference
            // comparison holds only because InitializeNamespaces added the namespace to this
            // reader's name table.
            if (reader.NodeType != System.Xml.XmlNodeType.Element
                || !object.ReferenceEquals(reader.NamespaceURI, worksheetNamespace))
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == "sheetFormatPr")
            {
                ReadFormatSection(reader);
            }
            else if (name == "cols")
            {
                ReadColumns(reader);
            }
            else if (name == "printOptions")
            {
                ReadPrintOptions(reader);
            }
            else if (name == "conditionalFormatting")
            {
                ReadPageSetup(reader);
            }
            else if (name == "mergeCells")
            {
                ReadHeaderFooter(reader);
            }
            else if (name == "headerFooter")
            {
                ReadServerPath(reader);
            }
            else if (name == "")
            {
                ReadProtocolPrefix(reader);
            }
            else if (name == "sheetViews")
            {
                ReadViewSettings(reader);
            }
            else if (name == "")
            {
                ReadDisplayName(reader);
            }
            else if (name == "sheetPr")
            {
                ReadSheetProperties(reader);
            }
            else
            {
                // Unrecognised worksheet elements are skipped together with their subtree.
                reader.Skip();
            }
        }
    }

    private void ReadSheetProperties(System.Xml.XmlTextReader reader)
    {
        // ReadOuterXml stores the element's full markup, children included, as one string, and
        // leaves the reader on the following node.
        context.lmi.ayoh = reader.ReadOuterXml();
    }

    private void ReadDisplayName(System.Xml.XmlTextReader reader)
    {
        // The attribute is read before Skip because Skip moves the reader off the element. A
        // missing attribute throws only after the element has been consumed.
        pathResolver.DisplayName = reader.GetAttribute("xWindow", emptyNamespace);
        reader.Skip();
        if (pathResolver.DisplayName == null) {
            throw new RecordException(ErrorCode.InvalidFormat, "xWindow");
        }
    }

    /// <summary>
    /// Both flags start as true, so a view element with attributes but no rightToLeft or
    /// tabSelected attribute still ends up with them set.
    /// </summary>
    private void SetDefaultViewFlags()
    {
        CapabilitySource view = context.lnd();
        view.qkr(true);
        view.qjt(true);
    }

    private void ReadViewSettings(System.Xml.XmlTextReader reader)
    {
        // A view element without attributes leaves the view flags untouched.
        if (reader.HasAttributes) {
            SetDefaultViewFlags();
            CapabilitySource view = context.lnd();
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if (reader.LocalName == "zoomScale")
                {
                    // zoomScale is parsed as hexadecimal, so "64" gives 100. A non-hex value
                    // throws FormatException, and a value above FFFF throws OverflowException.
                    view.qjq(ushort.Parse(reader.Value, System.Globalization.NumberStyles.HexNumber));
                }
                else if (reader.LocalName == "rightToLeft")
                {
                    // Only the exact text "1" counts as true, so "true" clears the flag set by
                    // SetDefaultViewFlags.
                    view.qkr(reader.Value == "1");
                }
                else if (reader.LocalName == "tabSelected")
                {
                    view.qjt(reader.Value == "1");
                }
            }
            // Returning to the element before Skip makes Skip pass over the whole element instead
            // of acting from an attribute node.
            reader.MoveToElement();
        }
        reader.Skip();
    }

    private void ReadProtocolPrefix(System.Xml.XmlTextReader reader)
    {
        // The same read-skip-check pattern as ReadDisplayName, here for the firstSheet attribute.
        pathResolver.ProtocolPrefix = reader.GetAttribute("firstSheet", emptyNamespace);
        reader.Skip();
        if (pathResolver.ProtocolPrefix == null) {
            throw new RecordException(ErrorCode.InvalidFormat, "firstSheet");
        }
    }

    private void ReadColumns(System.Xml.XmlTextReader reader)
    {
        // These lookups pass no namespace argument, so they match the attribute's qualified name.
        // The stored value is null when the attribute is absent.
        context.lmi.ayog = reader.GetAttribute("outlineLevelCol");
        string count = reader.GetAttribute("count");
        if (count != null) {
            context.lni(count);
        }
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        // Walks the children. A nested cols element gets its own inner loop, and every other child
        // is skipped.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == "cols")
            {
                reader.Read();
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.LocalName == "col")
                    {
                        string value = reader.GetAttribute("");
                        if (value != null && value == "")
                        {
                            pageSettings.wgr(true);
                        }
                    }
                    // Skip runs after every child of the nested element, matched or not, so the
                    // inner loop always advances by one child.
                    reader.Skip();
                }
                // Consumes the nested element's end tag. It throws XmlException if the reader is
                // not on an end element.
                reader.ReadEndElement();
            }
            else if (reader.LocalName == "")
            {
                context.lmu = CommentWriter.phy(reader, recordTable);
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the outer element's end tag, after which Read sees the next sibling.
        reader.ReadEndElement();
    }

    private void ReadServerPath(System.Xml.XmlTextReader reader)
    {
        // A missing preWmsId attribute throws after the element has been skipped, before any path
        // is resolved.
        pathResolver.ServerPath = reader.GetAttribute("preWmsId", emptyNamespace);
        reader.Skip();
        if (pathResolver.ServerPath == null) {
            throw new RecordException(ErrorCode.InvalidFormat, "preWmsId");
        }
        // The resolved path must be non-empty, or path[0] throws. A path starting with '/' must
        // have at least three characters, or Substring throws.
        string path = pathResolver.GetPathValue(pathResolver.ServerPath);
        // A leading '/' drops three characters and anything else drops two. For example "/a/b/c"
        // becomes "mypc/b/c", and "x:docs" becomes "mypc/docs".
        if (path[0] == '/')
        {
            context.lmi.ayof = "mypc/" + path.Substring(3);
            return;
        }
        context.lmi.ayof = "mypc/" + path.Substring(2);
    }

    /// <summary>
    /// Reads child elements whose text holds up to three sections, and writes each non-null section
    /// into pageSettings by index. A mergeCell child goes to wgh(index, text) and a mergeCells
    /// child goes to wgn(index, text).
    /// </summary>
    private void ReadHeaderFooter(System.Xml.XmlTextReader reader)
    {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        CellFormat11 settings = pageSettings;
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element
                || !object.ReferenceEquals(reader.NamespaceURI, worksheetNamespace))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "mergeCell")
            {
                string[] sections = SplitSections(reader.ReadElementString());
                // Indexes 0, 1 and 2 are the slots SplitSections fills for the L, C and R markers.
                // A null slot leaves the existing value as it was.
                for (int index = 0; index < 3; index++)
                {
                    if (sections[index] != null)
                    {
                        settings.wgh(index, sections[index]);
                    }
                }
            }
            else if (reader.LocalName == "mergeCells")
            {
                string[] sections = SplitSections(reader.ReadElementString());
                for (int index = 0; index < 3; index++)
                {
                    if (sections[index] != null)
                    {
                        settings.wgn(index, sections[index]);
                    }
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
    /// Splits text into three slots at the markers &amp;L, &amp;C and &amp;R, in either case. Text
    /// before the first marker goes to slot 1, and a repeated marker overwrites its slot. Tracing
    /// "&amp;LLeft&amp;RRight": at position 0 nothing precedes the marker, so current becomes 0 and
    /// start becomes 2. At position 6 "Left" is stored in slot 0, current becomes 2 and start
    /// becomes 8. At the end "Right" fills slot 2, and slot 1 stays null. "Plain" puts "Plain" in
    /// slot 1.
    /// </summary>
    private static string[] SplitSections(string text)
    {
        string[] sections = new string[3];
        int current = 1;
        int start = 0;
        int next = 0;
        for (int position = 0; position < text.Length; position++)
        {
            // A lone '&' at the end is ignored by the bounds check. Other codes such as "&P" fall
            // to the default case and stay inside the current section's text.
            if (text[position] != '&' || position + 1 >= text.Length)
            {
                continue;
            }
            switch (text[position + 1])
            {
            case 'L':
            case 'l':
                next = 0;
                break;
            case 'C':
            case 'c':
                next = 1;
                break;
            case 'R':
            case 'r':
                next = 2;
                break;
            default:
                continue;
            }
            // Two adjacent markers produce no empty string, so that slot stays null.
            if (position - start > 0)
            {
                sections[current] = text.Substring(start, position - start);
            }
            current = next;
            start = position + 2;
        }
        if (start < text.Length)
        {
            sections[current] = text.Substring(start);
        }
        return sections;
    }

    private void ReadPageSetup(System.Xml.XmlTextReader reader)
    {
        // Without attributes, the defaults are not applied and the settings keep their earlier
        // values.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        CellFormat11 settings = pageSettings;
        // Defaults are reset first, so any attribute the element omits reverts to its default
        // value rather than keeping an earlier one.
        ApplyPageSetupDefaults(settings);
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
            {
                continue;
            }
            string name = reader.LocalName;
            if (name == "" && reader.Value == "1")
            {
                settings.wgn(true);
            }
            else if (name == "activePane")
            {
                settings.wgc(ValueFormatter.angk(reader.Value));
            }
            else if (name == "pivot" && reader.Value == "1")
            {
                settings.wgu(true);
            }
            else if (name == "priority")
            {
                settings.wgc(ValueFormatter.angl(reader.Value));
            }
            else if (name == "")
            {
                settings.whi(ValueFormatter.anhs(reader.Value));
            }
            else if (name == "pane")
            {
                settings.whj(ValueFormatter.anhs(reader.Value));
            }
            else if (name == "")
            {
                settings.whl(ValueFormatter.anhs(reader.Value));
            }
            else if (name == "")
            {
                ApplyNumericValue(settings, reader.Value);
            }
            else if (name == "")
            {
                ApplyNumericValue(settings, reader.Value);
            }
            else if (name == "")
            {
                settings.wgc(ValueFormatter.angj(reader.Value));
            }
            else if (name == "topLeftCell")
            {
                settings.wgc(ValueFormatter.angm(reader.Value));
            }
            else if (name == "")
            {
                settings.wgc((ColorIndex)ValueFormatter.anhs(reader.Value));
            }
            else if (name == "sqref")
            {
                // Values outside 10 to 400 are ignored, so "5" keeps the default 100 while "250"
                // sets 250. Exceptions from ValueFormatter in this loop propagate; only
                // ApplyNumericValue catches them.
                int scale = ValueFormatter.anhs(reader.Value);
                if (scale >= 10 && scale <= 400)
                {
                    settings.wgh(scale);
                }
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Any exception from parsing or from wgq is swallowed. A bad value therefore leaves the 600
    /// that ApplyPageSetupDefaults set.
    /// </summary>
    private void ApplyNumericValue(CellFormat11 settings, string value)
    {
        try
        {
            settings.wgq(ValueFormatter.anhs(value));
        }
        catch
        {
        }
    }

    /// <summary>
    /// The several wgc calls are distinct overloads chosen by argument type, so each one sets a
    /// different setting. This method must run before the attribute loop for the defaults to be
    /// overridden.
    /// </summary>
    private void ApplyPageSetupDefaults(CellFormat11 settings)
    {
        settings.wgn(false);
        settings.wgc(CellFormatType2.Default);
        settings.wgu(false);
        settings.wgc(ChartType.Default);
        settings.whi(1);
        settings.whj(1);
        settings.whl(1);
        settings.wgq(600);
        settings.wgc(SheetState.Visible);
        settings.wgc(ColorIndex.Default);
        settings.wgh(100);
    }

    private void ReadPrintOptions(System.Xml.XmlTextReader reader)
    {
        // Unlike ReadPageSetup, no defaults are reset here, so only the attributes that are
        // present change the settings.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        CellFormat11 settings = pageSettings;
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
            {
                continue;
            }
            if (reader.LocalName == "gridLinesSet")
            {
                settings.wgc(ValueFormatter.anhr(reader.Value));
            }
            else if (reader.LocalName == "print")
            {
                settings.wgn(ValueFormatter.anhr(reader.Value));
            }
            else if (reader.LocalName == "horizontalCentered")
            {
                settings.wgh(ValueFormatter.anhr(reader.Value));
            }
            else if (reader.LocalName == "headings")
            {
                settings.wgr(ValueFormatter.anhr(reader.Value));
            }
            else if (reader.LocalName == "gridLines")
            {
                settings.wgd(ValueFormatter.anhr(reader.Value));
            }
            else if (reader.LocalName == "verticalCentered")
            {
                settings.wgj(ValueFormatter.anhr(reader.Value));
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Looks for nested sheetFormatPr children and passes each one to ReadFormatProperties,
    /// skipping everything else.
    /// </summary>
    private void ReadFormatSection(System.Xml.XmlTextReader reader)
    {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element
                && object.ReferenceEquals(reader.NamespaceURI, worksheetNamespace))
            {
                switch (reader.LocalName)
                {
                case "sheetFormatPr":
                    ReadFormatProperties(reader);
                    break;
                default:
                    reader.Skip();
                    break;
                }
                // The handler has already moved the reader past the child, so the loop continues
                // without a further Skip.
                continue;
            }
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    private void ReadFormatProperties(System.Xml.XmlTextReader reader)
    {
        // valueSet becomes true in two branches, one of them baseColWidth. If neither matches,
        // rop(false) is applied to loj().amnb(0). An element without attributes skips that default
        // entirely.
        bool valueSet = false;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                string name = reader.LocalName;
                if (name == "")
                {
                    context.lnx(ValueFormatter.anjv(reader.Value));
                }
                else if (name == "defaultRowHeight")
                {
                    context.lnz(ValueFormatter.anjv(reader.Value));
                }
                else if (name == "outlineLevelRow")
                {
                    context.loj(ValueFormatter.anjv(reader.Value));
                }
                else if (name == "customHeight")
                {
                    context.lnt(reader.Value == "1");
                }
                else if (name == "baseColWidth")
                {
                    context.lnf(ValueFormatter.anhs(reader.Value));
                    valueSet = true;
                }
                else if (name == "defaultColWidth")
                {
                    string value = reader.Value;
                    int first = 0;
                    int second = 0;
                    // The attribute text is split by DateConverter.avft into two integers, which
                    // go to lpm and lof. Both start at zero before the out arguments are filled.
                    DateConverter.avft(value, out first, out second);
                    context.lpm(first);
                    context.lof(second);
                }
                else if (name == "")
                {
                    context.loj().amnb(0).rop(ValueFormatter.anjv(reader.Value));
                    valueSet = true;
                }
            }
            reader.MoveToElement();
            if (!valueSet)
            {
                context.loj().amnb(0).rop(false);
            }
        }
        reader.Skip();
    }

    private void InitializeNamespaces(System.Xml.XmlTextReader reader)
    {
        // Significant whitespace handling stops whitespace-only nodes from appearing between
        // elements in the handlers' loops.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        reader.MoveToContent();
        string namespaceURI = reader.NamespaceURI;
        // The namespace is checked before the node type and name, and the error text includes the
        // rejected URI.
        if (!ValueFormatter.anga(namespaceURI)) {
            throw new RecordException(ErrorCode.InvalidFormat, "worksheet" + namespaceURI);
        }
        if (reader.NodeType != System.Xml.XmlNodeType.Element) {
            throw new RecordException(ErrorCode.InvalidFormat, "worksheet");
        }
        if (reader.LocalName != "worksheet") {
            throw new RecordException(ErrorCode.InvalidFormat, "worksheet");
        }
        // NameTable.Add returns the table's existing instance for an equal string. Later
        // ReferenceEquals checks against reader.NamespaceURI therefore compare identity correctly,
        // provided this method runs before any handler.
        System.Xml.XmlNameTable nameTable = reader.NameTable;
        worksheetNamespace = nameTable.Add(namespaceURI);
        emptyNamespace = nameTable.Add("");
    }
}
