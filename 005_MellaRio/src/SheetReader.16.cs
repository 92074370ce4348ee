/*
 * Reads a worksheet XML part with an XmlTextReader and copies what it finds into the Worksheet3
 * taken from the NameEntry, into the NameEntry itself and into one CellStyle3 fetched in the
 * constructor. ReadWorksheet first calls ReadRoot, which checks the root element and stores its
 * namespace strings as taken from the reader's name table. The dispatch loop then compares each
 * child's namespace against that stored string by reference and hands the child to a handler
 * chosen by its local name. Each handler reads attributes before skipping, or reads up to the end
 * tag, so that the loop moves on to the next sibling.
 */
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader
{
    /// <summary>
    /// Passed to ReferenceParser.nkz together with the reader when a theme element is read.
    /// </summary>
    private LinkedSheet linkedSheet;

    /// <summary>
    /// Taken from the reader's name table in ReadRoot, so namespace checks can use reference
    /// equality; it is null until ReadRoot runs.
    /// </summary>
    private string sheetNamespace;

    /// <summary>
    /// Namespace for the namespaced pattern and themeOverrideList attributes read into the
    /// NameEntry.
    /// </summary>
    private string attributeNamespace;

    private Worksheet3 worksheet;

    private NameEntry nameEntry;

    /// <summary>
    /// Shared target of the header/footer, page setup, page margin and theme override handlers.
    /// </summary>
    private CellStyle3 pageSetup;

    /// <summary>
    /// The steps run in order: the worksheet comes from entry.gjm, jtp().ajsp gets a new
    /// WorkbookContext4, and jsd marks the source as Xml. Only then is pageSetup fetched from
    /// ajsq(0).pqp().
    /// </summary>
    internal SheetReader(LinkedSheet sheet, NameEntry entry)
    {
        this.linkedSheet = sheet;
        this.nameEntry = entry;
        this.worksheet = entry.gjm;
        this.worksheet.jtp().ajsp(new WorkbookContext4(this.worksheet));
        this.worksheet.jsd(SourceMode.Xml);
        this.pageSetup = this.worksheet.jtp().ajsq(0).pqp();
    }

    /// <summary>
    /// Expects the reader at or before the root element. For an empty root it returns right after
    /// ReadRoot. Otherwise it stops on the root's end tag and leaves that tag unread.
    /// </summary>
    internal void ReadWorksheet(XmlTextReader reader)
    {
        this.ReadRoot(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // Text, comments and elements from other namespaces are skipped. The reference test
            // holds because the reader gives back NamespaceURI strings from the same name table
            // that ReadRoot used to store sheetNamespace.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "tableStyles")
            {
                this.ReadOptionsList(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadThemeOverrides(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadPageMargins(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadPageSetup(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadHeaderFooter(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadLinkedPath(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadOverrideListAttribute(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadColumnOptions(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                this.ReadPatternAttribute(reader);
            }
            else if (reader.LocalName == "themeOverride")
            {
                // ReadOuterXml returns the element's full markup and moves past its end, so no
                // Skip is needed here.
                this.ReadRawXml(reader);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Throws FormulaParseException with InvalidFormat if ValueConverter.akln rejects the root
    /// namespace, or if the first content node is not the expected element. The rejected namespace
    /// is appended to the first message.
    /// </summary>
    private void ReadRoot(XmlTextReader reader)
    {
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        if (!ValueConverter.akln(namespaceUri))
        {
            throw new FormulaParseException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", 0) + namespaceUri);
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 0))
        {
            throw new FormulaParseException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", 0));
        }
        XmlNameTable nameTable = reader.NameTable;
        // NameTable.Add returns the stored instance of the string, and the reference comparisons
        // elsewhere depend on it.
        this.sheetNamespace = nameTable.Add(namespaceUri);
        this.attributeNamespace = nameTable.Add(RecordTableEnumerator.b("", 0));
    }

    private void ReadRawXml(XmlTextReader reader)
    {
        this.worksheet.jrg.avnk = reader.ReadOuterXml();
    }

    /// <summary>
    /// The attribute is read before Skip because Skip leaves the element. The exception for a
    /// missing attribute is thrown after the element has already been consumed.
    /// </summary>
    private void ReadPatternAttribute(XmlTextReader reader)
    {
        this.nameEntry.gjr = reader.GetAttribute("pattern", this.attributeNamespace);
        reader.Skip();
        if (this.nameEntry.gjr == null)
        {
            throw new FormulaParseException(ErrorCode.InvalidFormat, "pattern");
        }
    }

    /// <summary>
    /// Sets both flags to true, so a flag whose attribute is absent stays true.
    /// </summary>
    private void ResetColumnOptions()
    {
        ColumnOptions options = this.worksheet.jsb();
        options.omh(true);
        options.omr(true);
    }

    /// <summary>
    /// Elements without attributes leave the options untouched. Only attributes with no namespace
    /// are used.
    /// </summary>
    private void ReadColumnOptions(XmlTextReader reader)
    {
        if (reader.HasAttributes)
        {
            this.ResetColumnOptions();
            ColumnOptions options = this.worksheet.jsb();
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if (reader.LocalName == "id")
                {
                    // Parsed as hexadecimal without a prefix, so "1A" gives 26. Non-hex text, or a
                    // value above FFFF, makes ushort.Parse throw.
                    options.olp(ushort.Parse(reader.Value, NumberStyles.HexNumber));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 15))
                {
                    // True only when the value matches exactly; any other value sets false.
                    options.omh(reader.Value == RecordTableEnumerator.b("", 15));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 15))
                {
                    options.omr(reader.Value == RecordTableEnumerator.b("", 15));
                }
            }
            // Returns from the attribute position to the element so that Skip passes over the
            // whole element.
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Same pattern as ReadPatternAttribute: read, skip, then throw if the attribute was missing.
    /// </summary>
    private void ReadOverrideListAttribute(XmlTextReader reader)
    {
        this.nameEntry.gjq = reader.GetAttribute("themeOverrideList", this.attributeNamespace);
        reader.Skip();
        if (this.nameEntry.gjq == null)
        {
            throw new FormulaParseException(ErrorCode.InvalidFormat, "themeOverrideList");
        }
    }

    /// <summary>
    /// The relationships attribute is stored even when it is null, while drawings is passed on only
    /// when present. Children here are matched by local name alone, without a namespace check.
    /// </summary>
    private void ReadThemeOverrides(XmlTextReader reader)
    {
        this.worksheet.jrg.avnj = reader.GetAttribute("relationships");
        string drawings = reader.GetAttribute("drawings");
        if (drawings != null)
        {
            this.worksheet.jtg(drawings);
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.LocalName == "themeOverrideList")
            {
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.LocalName == "themeOverride")
                    {
                        string label = reader.GetAttribute("userLabel");
                        // Sets twc(true) on the shared pageSetup when a themeOverride carries the
                        // matching userLabel. Other themeOverride entries change nothing.
                        if (label != null && label == RecordTableEnumerator.b("", 14))
                        {
                            this.pageSetup.twc(true);
                        }
                    }
                    reader.Skip();
                }
                // Consumes the list's end tag so the outer loop continues with its next sibling.
                reader.ReadEndElement();
            }
            else if (reader.LocalName == "theme")
            {
                // The loop depends on nkz leaving the reader after the theme element.
                this.worksheet.jrs = ReferenceParser.nkz(reader, this.linkedSheet);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Stores the pattern attribute in gjo, passes it through gjy and builds a path prefixed with
    /// "..\\". For example, "/x/y.xml" drops three characters and "a/y.xml" drops two, and both
    /// give "..\\y.xml".
    /// </summary>
    private void ReadLinkedPath(XmlTextReader reader)
    {
        this.nameEntry.gjo = reader.GetAttribute("pattern", this.attributeNamespace);
        reader.Skip();
        if (this.nameEntry.gjo == null)
        {
            throw new FormulaParseException(ErrorCode.InvalidFormat, "pattern");
        }
        string text = this.nameEntry.gjy(this.nameEntry.gjo);
        // The text from gjy must be at least three characters when it starts with '/', and at
        // least two otherwise, or Substring throws.
        if (text[0] == '/')
        {
            this.worksheet.jrg.avni = "..\\" + text.Substring(3);
        }
        else
        {
            this.worksheet.jrg.avni = "..\\" + text.Substring(2);
        }
    }

    /// <summary>
    /// Each of the two recognized children holds one string that SplitSections breaks into three
    /// parts. Part i is passed to twq or tvx at index i only when it is non-null, so missing parts
    /// keep their earlier values.
    /// </summary>
    private void ReadHeaderFooter(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        CellStyle3 setup = this.pageSetup;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                // ReadElementString returns the text content and moves past the end tag.
                string[] sections = SplitSections(reader.ReadElementString());
                for (int i = 0; i < 3; i++)
                {
                    if (sections[i] != null)
                    {
                        setup.twq(i, sections[i]);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                string[] sections = SplitSections(reader.ReadElementString());
                for (int i = 0; i < 3; i++)
                {
                    if (sections[i] != null)
                    {
                        setup.tvx(i, sections[i]);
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
    /// Splits text at the codes &amp;L, &amp;C and &amp;R, in either case, into slots 0, 1 and 2.
    /// Text before the first code goes to slot 1. Other &amp; codes stay in the text, and a
    /// trailing '&amp;' is ignored. Empty runs leave a slot null, and a later run for the same slot
    /// overwrites an earlier one.
    /// </summary>
    private static string[] SplitSections(string text)
    {
        string[] sections = new string[3];
        int section = 1;
        int start = 0;
        int next = 0;
        for (int index = 0; index < text.Length; index++)
        {
            if (text[index] != '&' || index + 1 >= text.Length)
            {
                continue;
            }
            // Trace for "&LPage &P&RDate": &L at 0 has no preceding text, so start moves to 2. &P
            // at 7 is passed over. &R at 9 stores "Page &P" in slot 0. The tail "Date" goes to
            // slot 2, and slot 1 stays null.
            switch (text[index + 1])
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
                    // Inside the switch, continue moves on to the next character of the for loop.
                    continue;
            }
            if (index - start > 0)
            {
                sections[section] = text.Substring(start, index - start);
            }
            section = next;
            start = index + 2;
        }
        if (start < text.Length)
        {
            sections[section] = text.Substring(start);
        }
        return sections;
    }

    private void ReadPageSetup(XmlTextReader reader)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        CellStyle3 setup = this.pageSetup;
        // Defaults are applied only when attributes are present, so a missing attribute reverts to
        // its default. An element with no attributes leaves pageSetup as it was.
        this.ApplyPageDefaults(setup);
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
            {
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 10) && reader.Value == RecordTableEnumerator.b("", 10))
            {
                setup.twh(true);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                setup.tvx(ValueConverter.aklx(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 10) && reader.Value == RecordTableEnumerator.b("", 10))
            {
                setup.two(true);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                setup.tvx(ValueConverter.akly(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                // ParseInteger failures here propagate; only the attributes routed through
                // ApplyResolution are tolerated.
                setup.txa(ValueConverter.ParseInteger(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                setup.tvz(ValueConverter.ParseInteger(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                setup.twj(ValueConverter.ParseInteger(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                this.ApplyResolution(setup, reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                this.ApplyResolution(setup, reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                setup.tvx(ValueConverter.aklw(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                setup.tvx(ValueConverter.aklz(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                setup.tvx((TextAlignment)ValueConverter.ParseInteger(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                int scale = ValueConverter.ParseInteger(reader.Value);
                // Values outside 10 to 400 inclusive are ignored and the default 100 stays. For
                // example, "5" leaves 100.
                if (scale >= 10 && scale <= 400)
                {
                    setup.twl(scale);
                }
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Any exception from parsing or from twg is swallowed, leaving the earlier value, which is 600
    /// after ApplyPageDefaults.
    /// </summary>
    private void ApplyResolution(CellStyle3 setup, string value)
    {
        try
        {
            setup.twg(ValueConverter.ParseInteger(value));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Must run before the attribute loop in ReadPageSetup; these values stand for every attribute
    /// the element omits.
    /// </summary>
    private void ApplyPageDefaults(CellStyle3 setup)
    {
        setup.twh(false);
        setup.tvx(LineStyle2.Thin);
        setup.two(false);
        setup.tvx(FillPattern2.Gray);
        setup.txa(1);
        setup.tvz(1);
        setup.twj(1);
        setup.twg(600);
        setup.tvx(ShadowKind.None);
        setup.tvx(TextAlignment.Left);
        setup.twl(100);
    }

    /// <summary>
    /// Unlike ReadPageSetup, no defaults are applied first, so an absent attribute keeps whatever
    /// value was already there.
    /// </summary>
    private void ReadPageMargins(XmlTextReader reader)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        CellStyle3 setup = this.pageSetup;
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
            {
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                setup.twm(ValueConverter.ParseDouble(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                setup.tvy(ValueConverter.ParseDouble(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                setup.twa(ValueConverter.ParseDouble(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                setup.twc(ValueConverter.ParseDouble(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                setup.twg(ValueConverter.ParseDouble(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                setup.tvx(ValueConverter.ParseDouble(reader.Value));
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Only tableStyle elements in the sheet namespace reach ReadOptions. ReadEndElement then
    /// consumes the list's end tag.
    /// </summary>
    private void ReadOptionsList(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace) && reader.LocalName == "tableStyle")
            {
                this.ReadOptions(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// flag records whether either of the two attributes that set it was seen. If neither was,
    /// pqr(false) is applied, but only for an element that has attributes. An element with none
    /// leaves everything unchanged.
    /// </summary>
    private void ReadOptions(XmlTextReader reader)
    {
        bool flag = false;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if (reader.LocalName == "name")
                {
                    this.worksheet.jsw(ValueConverter.akpi(reader.Value));
                }
                else if (reader.LocalName == "image")
                {
                    this.worksheet.jsv(ValueConverter.akpi(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                {
                    this.worksheet.jte(ValueConverter.akpi(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                {
                    // Only the exact value "on" gives true.
                    this.worksheet.jtl(reader.Value == "on");
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                {
                    this.worksheet.jtf(ValueConverter.ParseInteger(reader.Value));
                    flag = true;
                }
                else if (reader.LocalName == "tableStyleId")
                {
                    string reference = reader.Value;
                    int row = 0;
                    int column = 0;
                    // The cell reference is parsed into row and column, which then go to jse and
                    // jsc.
                    AddressFormatter.ParseCellReference(reference, out row, out column);
                    this.worksheet.jse(row);
                    this.worksheet.jsc(column);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 12))
                {
                    this.worksheet.jtp().ajsq(0).pqr(ValueConverter.akpi(reader.Value));
                    flag = true;
                }
            }
            reader.MoveToElement();
            if (!flag)
            {
                this.worksheet.jtp().ajsq(0).pqr(false);
            }
        }
        reader.Skip();
    }
}
