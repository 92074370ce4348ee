/*
 * Parses a worksheet XML part from an XmlTextReader into the Workbook4 taken from the LoadContext,
 * with ReadWorksheet as the entry point. ReadWorksheet first runs ReadRoot, which checks the root
 * element and its namespace and atomizes the namespace strings, then walks the root's children and
 * hands each recognised element to one Read method, skipping the rest. Those methods write view
 * flags, page setup, margins and header/footer text into the workbook or into the CellFormat2
 * cached in pageSetup, and store attribute values in the LoadContext fields htw, hty and htz.
 * Every handler must leave the reader past its element, because the child loops advance only
 * through them.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
    private ParseContext parseContext;
    /// <summary>
    /// Atomized in the reader's NameTable by ReadRoot, so the loops can compare NamespaceURI by
    /// reference; until ReadRoot runs it is null and every namespaced child would be skipped.
    /// </summary>
    private string sheetNamespace;
    /// <summary>
    /// Also atomized by ReadRoot; used as the namespace argument when GetAttribute reads the
    /// attributes that fill htw, hty and htz.
    /// </summary>
    private string attributeNamespace;
    private Workbook4 workbook;
    private LoadContext loadContext;
    /// <summary>
    /// The CellFormat2 that the header/footer, page setup, margin and sheet-property readers all
    /// write into, fetched once in the constructor.
    /// </summary>
    private CellFormat2 pageSetup;

    internal SheetXmlReader(ParseContext parseContext, LoadContext loadContext)
    {
        this.parseContext = parseContext;
        this.loadContext = loadContext;
        this.workbook = loadContext.htu;
        // aljn is called before aljo(0) is read on the same lgu() result, so this order has to
        // stay ahead of the pageSetup lookup below.
        this.workbook.lgu().aljn(new SheetRenderer(this.workbook));
        this.workbook.lfi(CellKind3.Worksheet);
        this.pageSetup = this.workbook.lgu().aljo(0).DataTable;
    }

    /// <summary>
    /// Leaves the reader on the root end tag rather than consuming it, unlike the nested readers,
    /// which finish with ReadEndElement.
    /// </summary>
    internal void ReadWorksheet(XmlTextReader reader)
    {
        this.ReadRoot(reader);
        // An empty root has no children, so the method returns with nothing read beyond the root.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // NamespaceURI and sheetNamespace come from the same NameTable, so reference equality
            // is enough; text, comments and elements from other namespaces are skipped so the loop
            // still moves forward.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                this.ReadSheetViews(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                this.ReadSheetProperties(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                this.ReadPageMargins(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                this.ReadPageSetup(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                this.ReadHeaderFooter(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                this.ReadExternalReference(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                this.ReadStyleReference(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                this.ReadViewOptions(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                this.ReadDrawingReference(reader);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                this.ReadOuterElement(reader);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadOuterElement(XmlTextReader reader)
    {
        // ReadOuterXml returns the element's full markup, itself included, and moves the reader
        // past it, which keeps the enclosing loop advancing.
        this.workbook.lek.axfn = reader.ReadOuterXml();
    }

    private void ReadDrawingReference(XmlTextReader reader)
    {
        // The attribute is read before Skip because Skip leaves the element and its attributes can
        // no longer be read; a missing value then throws InvalidFormat.
        this.loadContext.htz = reader.GetAttribute(RecordTableEnumerator.b("", 5), this.attributeNamespace);
        reader.Skip();
        if (this.loadContext.htz == null)
        {
            throw new FormulaException(ErrorCode2.InvalidFormat, RecordTableEnumerator.b("", 5));
        }
    }

    /// <summary>
    /// Sets both flags to true, so any flag that the element's attributes do not mention ends up
    /// true.
    /// </summary>
    private void ResetViewOptions()
    {
        ViewOptions options = this.workbook.lfg();
        options.qah(true);
        options.qar(true);
    }

    private void ReadViewOptions(XmlTextReader reader)
    {
        // With no attributes the element is skipped and the current options are left untouched,
        // with no reset.
        if (reader.HasAttributes)
        {
            this.ResetViewOptions();
            ViewOptions options = this.workbook.lfg();
            while (reader.MoveToNextAttribute())
            {
                // Only attributes with no namespace are matched; any namespaced attribute is
                // passed over.
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("", 15))
                {
                    // The value is parsed as hexadecimal, so "1F" gives 31; a value that is not
                    // hex, or above FFFF such as "10000", throws from ushort.Parse and aborts the
                    // load.
                    options.pzp(ushort.Parse(reader.Value, NumberStyles.HexNumber));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 15))
                {
                    // The flag is true only when the value equals the compared string exactly; any
                    // other value sets it to false.
                    options.qah(reader.Value == RecordTableEnumerator.b("", 15));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 15))
                {
                    options.qar(reader.Value == RecordTableEnumerator.b("", 15));
                }
            }
            // Returns from the attributes to the element so the Skip below skips the whole
            // element.
            reader.MoveToElement();
        }
        reader.Skip();
    }

    private void ReadStyleReference(XmlTextReader reader)
    {
        // As in ReadDrawingReference, the value is taken before Skip, and a missing xfId attribute
        // throws InvalidFormat after the element has been consumed.
        this.loadContext.hty = reader.GetAttribute("xfId", this.attributeNamespace);
        reader.Skip();
        if (this.loadContext.hty == null)
        {
            throw new FormulaException(ErrorCode2.InvalidFormat, "xfId");
        }
    }

    private void ReadSheetProperties(XmlTextReader reader)
    {
        // GetAttribute here passes no namespace, so only unqualified name and namespaceUri
        // attributes are read; a missing name stores null.
        this.workbook.lek.axfm = reader.GetAttribute("name");
        string namespaceUri = reader.GetAttribute("namespaceUri");
        if (namespaceUri != null)
        {
            this.workbook.lgl(namespaceUri);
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
            // Unlike the other child loops, this one does not filter by node type or namespace, so
            // the LocalName comparisons alone pick the branch.
            if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.MoveToContent();
                    if (reader.LocalName == RecordTableEnumerator.b("", 13))
                    {
                        // vkt(true) is set only when a matching grandchild carries this attribute
                        // with exactly the compared value; every grandchild, matched or not, is
                        // then skipped.
                        string value = reader.GetAttribute(RecordTableEnumerator.b("", 13));
                        if (value != null && value == RecordTableEnumerator.b("", 13))
                        {
                            this.pageSetup.vkt(true);
                        }
                    }
                    reader.Skip();
                }
                // Consumes the end tag of the inner element before the outer loop looks at the
                // next child.
                reader.ReadEndElement();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 13))
            {
                // ItemReader.oyn receives the reader and the parse context and its result replaces
                // workbook.lex.
                this.workbook.lex = ItemReader.oyn(reader, this.parseContext);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadExternalReference(XmlTextReader reader)
    {
        this.loadContext.htw = reader.GetAttribute("id", this.attributeNamespace);
        reader.Skip();
        if (this.loadContext.htw == null)
        {
            throw new FormulaException(ErrorCode2.InvalidFormat, "externalLink");
        }
        // The stored path drops its first three characters when it starts with '/' and its first
        // two otherwise, then gets the prefix "third"; "/ab/c.xml" and "ab/c.xml" both become
        // "third/c.xml". An empty path makes path[0] throw.
        string path = this.loadContext.hug(this.loadContext.htw);
        if (path[0] == '/')
        {
            this.workbook.lek.axfl = "third" + path.Substring(3);
        }
        else
        {
            this.workbook.lek.axfl = "third" + path.Substring(2);
        }
    }

    private void ReadHeaderFooter(XmlTextReader reader)
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Header and footer sections go into the shared pageSetup format, indexed 0 to 2 in the
        // order the splitter returns them.
        CellFormat2 format = this.pageSetup;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 0))
            {
                string[] headers = SplitHeaderFooter(reader.ReadElementString());
                for (int index = 0; index < 3; index++)
                {
                    // A null section means the text did not set it, so the value already in the
                    // format is kept.
                    if (headers[index] != null)
                    {
                        format.vlg(index, headers[index]);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 0))
            {
                string[] footers = SplitHeaderFooter(reader.ReadElementString());
                for (int index = 0; index < 3; index++)
                {
                    if (footers[index] != null)
                    {
                        format.vko(index, footers[index]);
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
    /// Splits header or footer text on the codes &amp;L, &amp;C and &amp;R, either case, into three
    /// slots 0, 1 and 2. Text before the first code goes to slot 1. Tracing
    /// "&amp;Lleft&amp;Cmid&amp;Rright": the &amp;L at index 0 writes nothing and moves start to 2,
    /// the &amp;C at 6 stores "left" in slot 0, the &amp;R at 11 stores "mid" in slot 1, and the
    /// tail "right" goes to slot 2. "Page" alone fills slot 1; empty text leaves all three null.
    /// </summary>
    private static string[] SplitHeaderFooter(string text)
    {
        string[] sections = new string[3];
        int section = 1;
        int startIndex = 0;
        int nextSection = 0;
        for (int index = 0; index < text.Length; index++)
        {
            // A '&' as the last character has no code after it and is treated as plain text.
            if (text[index] != '&' || index + 1 >= text.Length)
            {
                continue;
            }
            char code = text[index + 1];
            switch (code)
            {
                case 'L':
                case 'l':
                    nextSection = 0;
                    break;

                case 'C':
                case 'c':
                    nextSection = 1;
                    break;

                case 'R':
                case 'r':
                    nextSection = 2;
                    break;

                default:
                    // Any other character after '&' is left in the text, and the for loop goes on
                    // without changing section or start.
                    continue;
            }
            // Two adjacent codes, or a code at the very start, produce no empty string, so that
            // slot stays null.
            if (index - startIndex > 0)
            {
                // A code that repeats a section overwrites that slot with the later text.
                sections[section] = text.Substring(startIndex, index - startIndex);
            }
            section = nextSection;
            startIndex = index + 2;
        }
        if (startIndex < text.Length)
        {
            sections[section] = text.Substring(startIndex);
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
        CellFormat2 format = this.pageSetup;
        // Defaults are applied only when the element has attributes, so every setting it does not
        // list returns to its default instead of keeping an older value.
        this.ApplyPageSetupDefaults(format);
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
            {
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 15) && reader.Value == RecordTableEnumerator.b("", 15))
            {
                format.vkz(true);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                format.vko(NumberFormatter3.amcv(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 15) && reader.Value == RecordTableEnumerator.b("", 15))
            {
                format.vle(true);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                format.vko(NumberFormatter3.amcw(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                format.vls(NumberFormatter3.amed(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                format.vkx(NumberFormatter3.amed(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                format.vlb(NumberFormatter3.amed(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                this.SetResolution(format, reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                this.SetResolution(format, reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                format.vko(NumberFormatter3.amcu(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                format.vko(NumberFormatter3.amcx(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                format.vko((CellKind5)NumberFormatter3.amed(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                int scale = NumberFormatter3.amed(reader.Value);
                // Scales outside 10 to 400 inclusive are ignored, so "5" leaves the default of 100
                // from ApplyPageSetupDefaults.
                if (scale >= 10 && scale <= 400)
                {
                    format.vlc(scale);
                }
            }
        }
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Any exception from converting or applying the value is discarded, so a bad value leaves the
    /// 600 set by ApplyPageSetupDefaults in place.
    /// </summary>
    private void SetResolution(CellFormat2 format, string value)
    {
        try
        {
            format.vlk(NumberFormatter3.amed(value));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Must run before the attribute loop in ReadPageSetup, since the attributes then override
    /// these values one by one.
    /// </summary>
    private void ApplyPageSetupDefaults(CellFormat2 format)
    {
        format.vkz(false);
        format.vko(FillKind2.Default);
        format.vle(false);
        format.vko(AlignKind.Default);
        format.vls(1);
        format.vkx(1);
        format.vlb(1);
        format.vlk(600);
        format.vko(ProtectionKind.None);
        format.vko(CellKind5.Default);
        format.vlc(100);
    }

    private void ReadPageMargins(XmlTextReader reader)
    {
        // No defaults are applied here, so margins that are not listed keep whatever the format
        // already holds.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        CellFormat2 format = this.pageSetup;
        while (reader.MoveToNextAttribute())
        {
            if (reader.NamespaceURI != "")
            {
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                format.vkq(NumberFormatter3.amec(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                format.vkp(NumberFormatter3.amec(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                format.vkr(NumberFormatter3.amec(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                format.vkt(NumberFormatter3.amec(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                format.vlk(NumberFormatter3.amec(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                format.vko(NumberFormatter3.amec(reader.Value));
            }
        }
        // Leaves the attribute list and returns to the element so that Skip consumes the entire
        // element.
        reader.MoveToElement();
        reader.Skip();
    }

    private void ReadSheetViews(XmlTextReader reader)
    {
        // An empty container is skipped whole, which also consumes it, so no end tag needs
        // reading.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.sheetNamespace))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.b("", 15))
            {
                this.ReadSheetView(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadSheetView(XmlTextReader reader)
    {
        // Records whether the lgk or SetVisible branch ran; if neither did, the view object at
        // index 0 is made not visible once the attributes have been read.
        bool viewApplied = false;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.NamespaceURI != "")
                {
                    continue;
                }
                if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    this.workbook.lgb(NumberFormatter3.amgg(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    this.workbook.lga(NumberFormatter3.amgg(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    this.workbook.lgj(NumberFormatter3.amgg(reader.Value));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    this.workbook.lgq(reader.Value == RecordTableEnumerator.b("", 2));
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    this.workbook.lgk(NumberFormatter3.amed(reader.Value));
                    viewApplied = true;
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    string cell = reader.Value;
                    int row = 0;
                    int column = 0;
                    // DateConverter.atxy fills row and column from the attribute text, and they
                    // are passed on unchanged to lfj and lfh.
                    DateConverter.atxy(cell, out row, out column);
                    this.workbook.lfj(row);
                    this.workbook.lfh(column);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 2))
                {
                    this.workbook.lgu().aljo(0).SetVisible(NumberFormatter3.amgg(reader.Value));
                    viewApplied = true;
                }
            }
            reader.MoveToElement();
            // This fallback runs only when the element has attributes; an element with none
            // changes nothing.
            if (!viewApplied)
            {
                this.workbook.lgu().aljo(0).SetVisible(false);
            }
        }
        reader.Skip();
    }

    private void ReadRoot(XmlTextReader reader)
    {
        // With Significant handling the reader does not return insignificant whitespace nodes, so
        // the child loops meet fewer non-element nodes.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        reader.MoveToContent();
        string namespaceUri = reader.NamespaceURI;
        // The root's namespace must pass NumberFormatter3.amcl; otherwise the error text carries
        // the namespace that was found.
        if (!NumberFormatter3.amcl(namespaceUri))
        {
            throw new FormulaException(ErrorCode2.InvalidFormat, "sst" + namespaceUri);
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 10))
        {
            throw new FormulaException(ErrorCode2.InvalidFormat, "sst");
        }
        // Adding both strings to the reader's own NameTable returns the same instances the reader
        // reports, which is what makes the ReferenceEquals checks in the loops hold.
        XmlNameTable nameTable = reader.NameTable;
        this.sheetNamespace = nameTable.Add(namespaceUri);
        this.attributeNamespace = nameTable.Add("count");
    }
}
