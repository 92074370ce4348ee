/*
 * Reads style-related XML from an XmlTextReader and loads it into the tables of a WorkbookContext3
 * and its sheet context. Each public entry point stores the reader in a shared field, steps into
 * the element's children and sends each child, by its lowercased local name, to a private reader.
 * Each private reader must consume exactly its own element so the loop moves on. Number-style
 * children become format strings registered with AddDefinedName. Style elements are sent by their
 * family attribute to per-family tables, or become CellStyle5 objects whose sheet index is stored
 * in aysi. A cell style only inherits a parent, or uses a data style, that was read earlier.
 */
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

/// <summary>
/// The instance keeps per-element state in fields, so it handles one XML stream at a time, through
/// one entry point at a time.
/// </summary>
internal class ElementReader
{
    /// <summary>
    /// Set by each entry point and shared by every private reader; they all advance this same
    /// reader.
    /// </summary>
    private XmlTextReader reader;
    private WorkbookContext3 workbook;
    /// <summary>
    /// Cached from workbook.aysh.afnx() in the constructor; cell styles are read from and
    /// registered into its tea() collection.
    /// </summary>
    private SheetContext3 sheetContext;
    private ColorPalette palette;
    /// <summary>
    /// Attributes of the style element being read; ReadStyle clears all five before it reads the
    /// next element.
    /// </summary>
    private string styleFamily;
    private string styleName;
    private string displayName;
    private string parentStyleName;
    private string dataStyleName;
    /// <summary>
    /// When true, the caller is reading a styles file, and new cell styles are named and registered
    /// differently in ReadCellStyle.
    /// </summary>
    private bool isStyleFile;
    /// <summary>
    /// Decides which literal text runs are wrapped in double quotes when number formats are built.
    /// </summary>
    private Regex quotedTextPattern;
    /// <summary>
    /// Set by ReadNumberFormat when a decimal-places attribute is present, even with value zero, so
    /// that ReadNumberStyle can keep a bare "0" format.
    /// </summary>
    private bool hasDecimalPlaces;
    /// <summary>
    /// Set from a cell-style attribute in ReadCellStyleAttributes and read by ReadAlignment.
    /// ReadCellStyle resets it, so it only affects alignment children that come after the
    /// properties child of the same style.
    /// </summary>
    private bool alignmentOverride;

    internal ElementReader(WorkbookContext3 workbook, bool isStyleFile)
    {
        quotedTextPattern = new Regex("");
        this.workbook = workbook;
        // The palette and the sheet context both come from the same workbook.aysh.afnx() call.
        palette = workbook.aysh.afnx().tcm();
        this.isStyleFile = isStyleFile;
        sheetContext = workbook.aysh.afnx();
    }

    /// <summary>
    /// Handles a container of number styles: an empty container is skipped, and each recognised
    /// child becomes one registered format.
    /// </summary>
    internal void ReadNumberStyles(XmlTextReader xmlReader)
    {
        reader = xmlReader;
        // Without this check, Read would move past a self-closing element into its siblings.
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }
        // Moves from the container's start tag to its first child node.
        xmlReader.Read();
        while (ReaderHelper.mzb(xmlReader))
        {
            string name = xmlReader.LocalName.ToLower();
            // Six child names share one handler; any other child is skipped whole, together with
            // its subtree.
            if (name == "" || name == "" || name == "" || name == "" || name == "" || name == "")
                ReadNumberStyle();
            else
                xmlReader.Skip();
        }
    }

    /// <summary>
    /// Handles a container of styles. One child name is skipped, one goes to ReadStyle (which
    /// dispatches by family), and one becomes a ContentDescriptor.
    /// </summary>
    internal void ReadStyles(XmlTextReader xmlReader)
    {
        reader = xmlReader;
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }
        xmlReader.Read();
        while (ReaderHelper.mzb(xmlReader))
        {
            string name = xmlReader.LocalName.ToLower();
            if (name == "")
                SkipElement();
            else if (name == "")
                ReadStyle();
            else if (name == "")
                ReadDescriptor();
            else
                xmlReader.Skip();
        }
    }

    /// <summary>
    /// Accepts both kinds of child in one container, so number styles and styles can be mixed. A
    /// number style should still come before a cell style that names it as its data style.
    /// </summary>
    internal void ReadPivotField(XmlTextReader xmlReader)
    {
        reader = xmlReader;
        if (xmlReader.IsEmptyElement)
        {
            xmlReader.Skip();
            return;
        }
        xmlReader.Read();
        while (ReaderHelper.mzb(xmlReader))
        {
            string name = xmlReader.LocalName.ToLower();
            if (name == "")
                SkipElement();
            else if (name == "" || name == "" || name == "" || name == "" || name == "" || name == "")
                ReadNumberStyle();
            else if (name == "")
                ReadStyle();
            else if (name == "")
                ReadDescriptor();
            else
                xmlReader.Skip();
        }
    }

    /// <summary>
    /// Builds one format string from the child elements of a number style, in document order, and
    /// registers it under the style's key attribute together with any collected map items.
    /// </summary>
    private void ReadNumberStyle()
    {
        string styleKey = null;
        // Defaults to true. When the flag attribute is present, it chooses whether one child
        // element is written through AppendSymbol or as a fixed literal.
        bool symbolWithAttributes = true;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.LocalName.ToLower();
                if (attribute == "")
                    styleKey = reader.Value;
                else if (attribute == "")
                    symbolWithAttributes = reader.Value.ToLower() == "";
            }
            // Returns from the last attribute to the element node, so that IsEmptyElement, Read
            // and Skip act on the element itself.
            reader.MoveToElement();
        }

        // A self-closing number style is still registered, with a fixed format and no map items,
        // so that later lookups by key find an entry.
        if (reader.IsEmptyElement)
        {
            workbook.AddDefinedName(styleKey, "", null);
            reader.Skip();
            return;
        }

        StringBuilder format = new StringBuilder();
        // Reset for every number style, because ReadNumberFormat only ever sets it to true.
        hasDecimalPlaces = false;
        ArrayList maps = new ArrayList();
        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string element = reader.LocalName.ToLower();
            if (element == "")
            {
                // ReadElementString consumes the whole text element, so the loop moves on without
                // a Skip.
                string text = reader.ReadElementString();
                if (text != null)
                {
                    // Text that matches the pattern is quoted so the format treats it as literal
                    // characters and not as format codes.
                    if (quotedTextPattern.IsMatch(text))
                    {
                        format.Append('"');
                        format.Append(text);
                        format.Append('"');
                    }
                    else
                    {
                        format.Append(text);
                    }
                }
            }
            else if (element == "")
                ReadLocaleCode(format);
            else if (element == "" || element == "")
                ReadNumberFormat(format);
            else if (element == "")
                ReadNumberFormat(format);
            else if (element == "")
            {
                // '@' is the text placeholder in spreadsheet number formats; the element's own
                // content is skipped.
                format.Append('@');
                reader.Skip();
            }
            else if (element == "")
            {
                if (symbolWithAttributes)
                {
                    AppendSymbol("", format);
                }
                else
                {
                    format.Append("");
                    reader.Skip();
                }
            }
            else if (element == "")
                AppendSymbol("", format);
            else if (element == "")
                AppendSymbol("", format);
            else if (element == "")
                AppendSymbol("", format);
            else if (element == "")
                AppendSymbol("", format);
            else if (element == "")
                AppendSymbol("", format);
            else if (element == "")
            {
                format.Append("");
                reader.Skip();
            }
            else if (element == "")
            {
                format.Append("");
                reader.Skip();
            }
            else if (element == "")
            {
                // A child with content is written as quoted literal text; an empty one writes a
                // single '$'.
                if (!reader.IsEmptyElement)
                {
                    format.Append('"');
                    format.Append(reader.ReadElementString());
                    format.Append('"');
                }
                else
                {
                    format.Append('$');
                    reader.Skip();
                }
            }
            else if (element == "")
                ReadMapItem(maps);
            else
                reader.Skip();
        }

        // A format that came out as exactly "0", with no decimal-places attribute seen, is not
        // registered at all. For example, one integer digit and no decimals gives "0" and is
        // dropped, while an explicit decimal-places of zero keeps it.
        if (format.Length == 1 && format[0] == '0' && !hasDecimalPlaces)
            return;
        // If styleKey was never found among the attributes, it is passed as null.
        workbook.AddDefinedName(styleKey, format.ToString(), maps);
    }

    /// <summary>
    /// Collects two attributes into an ItemInfo2 for the list of conditional maps that is passed
    /// with the format.
    /// </summary>
    private void ReadMapItem(ArrayList maps)
    {
        ItemInfo2 item = new ItemInfo2();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.LocalName.ToLower();
                if (attribute == "")
                    item.usm = reader.Value;
                else if (attribute == "")
                    item.usn = reader.Value;
            }
            reader.MoveToElement();
        }
        // Items without their first attribute are dropped; the second attribute alone is not
        // enough.
        if (item.usm != null)
            maps.Add(item);
        reader.Skip();
    }

    /// <summary>
    /// Appends the symbol once, then appends it again depending on the attributes. For a
    /// one-character symbol: one attribute value adds a second copy, and the other attribute adds
    /// two more copies. Both can apply to the same element.
    /// </summary>
    private void AppendSymbol(string symbol, StringBuilder format)
    {
        format.Append(symbol);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.LocalName.ToLower();
                if (attribute == "")
                {
                    if (reader.Value.ToLower() == "")
                        format.Append(symbol);
                }
                else if (attribute == "")
                {
                    format.Append(symbol);
                    format.Append(symbol);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Turns the locale attribute into a bracketed code with NumberFormatter.abxn. When abxn
    /// returns null, nothing is appended.
    /// </summary>
    private void ReadLocaleCode(StringBuilder format)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.LocalName.ToLower();
                if (attribute == "")
                {
                    string code = NumberFormatter.abxn(reader.Value);
                    if (code != null)
                    {
                        format.Append('[');
                        format.Append(code);
                        format.Append(']');
                    }
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Turns one number element into digit placeholders. A value of -1 marks a digit-count
    /// attribute that is absent, and decimalPlaces defaults to 0. Counts are parsed by abxr and
    /// truncated toward zero by the cast.
    /// </summary>
    private void ReadNumberFormat(StringBuilder format)
    {
        bool grouping = false;
        int integerDigits = -1;
        int decimalPlaces = 0;
        int exponentDigits = -1;
        int numeratorDigits = -1;
        int denominatorDigits = -1;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.LocalName.ToLower();
                if (attribute == "")
                    integerDigits = (int)NumberFormatter.abxr(reader.Value);
                else if (attribute == "")
                {
                    hasDecimalPlaces = true;
                    decimalPlaces = (int)NumberFormatter.abxr(reader.Value);
                }
                else if (attribute == "")
                    exponentDigits = (int)NumberFormatter.abxr(reader.Value);
                else if (attribute == "")
                    numeratorDigits = (int)NumberFormatter.abxr(reader.Value);
                else if (attribute == "")
                    denominatorDigits = (int)NumberFormatter.abxr(reader.Value);
                else if (attribute == "")
                    grouping = reader.Value.ToLower() == "";
            }
            reader.MoveToElement();
        }
        reader.Skip();

        // Grouping writes its literal and pads with '#' up to three integer places. With 1 integer
        // digit, two '#' are added and then one '0', giving literal + "##0". With the attribute
        // absent (-1), 3 - (-1) = 4 '#' are added.
        if (grouping)
        {
            format.Append("");
            if (integerDigits < 3)
            {
                for (int i = 0; i < 3 - integerDigits; i++)
                    format.Append('#');
            }
        }

        // Any nonzero count, including the -1 sentinel, takes this branch; -1 runs the loop zero
        // times and writes nothing.
        if (integerDigits != 0)
        {
            for (int i = 0; i < integerDigits; i++)
                format.Append('0');
        }
        else if (!grouping)
        {
            format.Append('#');
        }

        // With no grouping and no integer-digit attribute, a leading '0' is added: 2 decimal
        // places give "0.00". With integer digits set to 0 they give "#.00".
        if (decimalPlaces != 0)
        {
            if (!grouping && integerDigits == -1)
                format.Append('0');
            format.Append('.');
            for (int i = 0; i < decimalPlaces; i++)
                format.Append('0');
        }

        // A fraction is written only when both counts are given. For example, 1 numerator digit
        // and 2 denominator digits give "?/??".
        if (numeratorDigits != -1 && denominatorDigits != -1)
        {
            for (int i = 0; i < numeratorDigits; i++)
                format.Append('?');
            format.Append('/');
            for (int i = 0; i < denominatorDigits; i++)
                format.Append('?');
        }

        // The exponent literal is followed by one '0' per exponent digit.
        if (exponentDigits != -1)
        {
            format.Append("");
            for (int i = 0; i < exponentDigits; i++)
                format.Append('0');
        }
    }

    /// <summary>
    /// Discards the current element and its whole subtree.
    /// </summary>
    private void SkipElement()
    {
        reader.Skip();
    }

    /// <summary>
    /// Reads the common style attributes into the shared fields, then hands over to the reader for
    /// the family. Each family reader uses styleName as its table key.
    /// </summary>
    private void ReadStyle()
    {
        // Cleared first so that a style without, for example, a parent attribute does not inherit
        // the previous style's parent name.
        dataStyleName = parentStyleName = displayName = styleName = styleFamily = null;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.LocalName.ToLower();
                if (attribute == "")
                    styleName = reader.Value;
                else if (attribute == "")
                    styleFamily = reader.Value;
                else if (attribute == "")
                    parentStyleName = reader.Value;
                else if (attribute == "")
                    displayName = reader.Value;
                else if (attribute == "")
                    dataStyleName = reader.Value;
            }
            reader.MoveToElement();
        }

        // Families that are not recognised, including a missing family (null), are skipped whole.
        string family = styleFamily;
        if (family == "")
            ReadFontMetrics();
        else if (family == "")
            ReadCellFormat();
        else if (family == "")
            ReadFormatReference();
        else if (family == "")
            ReadCellStyle();
        else if (family == "")
            ReadCellData();
        else if (family == "")
            ReadFillInfo();
        else if (family == "")
            ReadPageSetup();
        else
            reader.Skip();
    }

    /// <summary>
    /// Builds a ContentDescriptor from attributes, two of which are parsed by ColorParser, and
    /// stores it in aysp under its Title.
    /// </summary>
    private void ReadDescriptor()
    {
        ContentDescriptor descriptor = new ContentDescriptor();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.LocalName.ToLower();
                if (attribute == "")
                    descriptor.anmn(reader.Value);
                else if (attribute == "")
                    descriptor.anmr(reader.Value);
                else if (attribute == "")
                    descriptor.Layout(ColorParser.apuj(reader.Value));
                else if (attribute == "")
                    descriptor.Layout(ColorParser.apuk(reader.Value));
            }
            reader.MoveToElement();
        }
        // Nothing is stored when the Title is null, and an existing entry is never replaced, so
        // the first descriptor with a given title is kept.
        if (descriptor.Title() != null && workbook.aysp[descriptor.Title()] == null)
            workbook.aysp.Add(descriptor.Title(), descriptor);
        reader.Skip();
    }

    /// <summary>
    /// Registers a FormatReference under styleName before its children are read, so a self-closing
    /// element still gets an entry. Attributes of one child element then overwrite values set
    /// through apvr.
    /// </summary>
    private void ReadFormatReference()
    {
        FormatReference reference = new FormatReference();
        reference.apvq(styleName);
        reference.apvr(displayName);
        workbook.ayss.Add(styleName, reference);

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string element = reader.LocalName.ToLower();
            if (element == "")
            {
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        string attribute = reader.LocalName.ToLower();
                        if (attribute == "")
                            reference.apvr(reader.Value == "");
                        else if (attribute == "")
                            reference.apvr(ColorParser.apui(reader.Value));
                    }
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds or updates a CellStyle5 from the shared style fields and the child elements,
    /// registers it in the sheet context, and stores the resulting index in aysi under styleName.
    /// </summary>
    private void ReadCellStyle()
    {
        CellStyle5 style = null;
        int parentIndex = 0;
        // Cleared so that an override from the previous style cannot change this style's
        // alignment.
        alignmentOverride = false;

        // One reserved name edits the sheet's default style in place and records the name in
        // rootPrefix. Every other name starts from a new style that copies the default.
        if (styleName.ToLower() == "")
        {
            style = workbook.aysh.afnx().tec();
            workbook.rootPrefix = styleName;
        }
        else
        {
            style = new CellStyle5(workbook.aysh.afnx());
            style.apbm(workbook.aysh.afnx().tec());
            // When reading a styles file, the new style also gets its name and two reset flags.
            if (isStyleFile)
            {
                style.apbm(styleName);
                style.apbj((byte)0);
                style.apbv(false);
            }
        }

        // A parent counts only if it is already indexed in aysi and its index lies inside tea().
        // An unknown or out-of-range parent leaves parentIndex at 0 and copies nothing.
        if (parentStyleName != null && workbook.aysi[parentStyleName] != null)
        {
            parentIndex = (int)workbook.aysi[parentStyleName];
            if (parentIndex < sheetContext.tea().Count)
            {
                CellStyle5 parent = sheetContext.tea().aayo(parentIndex);
                style.apbm(parent);
                style.apbj((byte)0);
                // Outside a styles file, the style is marked as derived and remembers its parent's
                // index.
                if (!isStyleFile)
                {
                    style.apbv(true);
                    style.apbs(parentIndex);
                }
            }
        }

        // The data style name is resolved among the formats that ReadNumberStyle registered
        // earlier.
        if (dataStyleName != null && dataStyleName != "")
        {
            string numberFormat = workbook.GetDefinedName(dataStyleName);
            style.apbg(numberFormat);
        }

        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            reader.Read();
            while (ReaderHelper.mzb(reader))
            {
                string element = reader.LocalName.ToLower();
                // Children are applied in document order. Because the properties child can set
                // alignmentOverride, an alignment child that comes before it is read without the
                // override.
                if (element == "")
                    ReadCellStyleAttributes(style);
                else if (element == "")
                    ReadCellDataAttributes(style.apcl());
                else if (element == "")
                {
                    // Alignment is read into a temporary CellStyle that starts at Default, so an
                    // alignment element without the horizontal attribute passes Default to the
                    // style.
                    CellStyle alignment = new CellStyle();
                    alignment.Kind = TextAlignment3.Default;
                    ReadAlignment(alignment);
                    style.apbg(alignment.Kind);
                    // The indent index is copied only when, after the kind is set, the style's
                    // apcp() is Left or its apco() is Justify.
                    if (style.apcp() == TextAlignment3.Left || style.apco() == TextAlignment3.Justify)
                        style.apbj(alignment.Index);
                }
                else
                    reader.Skip();
            }
        }

        // The reserved default style keeps index 0.
        int index = 0;
        if (styleName.ToLower() == "")
        {
            sheetContext.tbz(style);
        }
        else if (!isStyleFile)
        {
            // Outside a styles file, the sheet collection chooses the index, given the parent
            // index.
            index = sheetContext.tea().aayo(style, parentIndex);
        }
        else if (style.apbl() == null)
        {
            // A style file entry whose apbl() is null is appended, and its index is the last
            // position in tea().
            sheetContext.tea().aayp(style);
            index = sheetContext.tea().Count - 1;
        }
        else
        {
            // Otherwise the sheet collection returns the index that aays chooses for the style.
            index = sheetContext.tea().aays(style);
        }

        // Existing names are overwritten, so a style name defined twice maps to the index of the
        // later definition.
        if (workbook.aysi[styleName] == null)
            workbook.aysi.Add(styleName, index);
        else
            workbook.aysi[styleName] = index;

        alignmentOverride = false;
    }

    /// <summary>
    /// Registers a FontMetrics under styleName, then sets one measure from a child attribute,
    /// converted by abxl with workbook.aysg.
    /// </summary>
    private void ReadFontMetrics()
    {
        FontMetrics metrics = new FontMetrics();
        // Added before the children are read, so even a self-closing element leaves an entry in
        // aysl.
        workbook.aysl.Add(styleName, metrics);

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string element = reader.LocalName.ToLower();
            if (element == "")
            {
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        string attribute = reader.LocalName.ToLower();
                        if (attribute == "")
                            metrics.afch(NumberFormatter.abxl(workbook.aysg, reader.Value));
                    }
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Registers a CellFormat9 in borderTable under styleName and fills it from one child's
    /// attributes: a length, a flag, and a break kind.
    /// </summary>
    private void ReadCellFormat()
    {
        CellFormat9 format = new CellFormat9();
        workbook.borderTable.Add(styleName, format);

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string element = reader.LocalName.ToLower();
            if (element == "")
            {
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        string attribute = reader.LocalName.ToLower();
                        if (attribute == "")
                            format.asgp(NumberFormatter.abxl(workbook.aysg, reader.Value));
                        else if (attribute == "")
                            format.asgp(reader.Value == "");
                        else if (attribute == "")
                        {
                            // Only three break values are mapped; any other value leaves the break
                            // setting as it was.
                            string value = reader.Value;
                            if (value == "")
                                format.asgp(BreakKind.None);
                            else if (value == "")
                                format.asgp(BreakKind.Page);
                            else if (value == "")
                                format.asgp(BreakKind.Column);
                        }
                    }
                }
                reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Registers a CellData3 in aysm under styleName and fills it with the same attribute reader
    /// that cell styles use for their text properties.
    /// </summary>
    private void ReadCellData()
    {
        CellData3 font = new CellData3(workbook.aysh.afnx(), null, false);
        workbook.aysm.Add(styleName, font);

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string element = reader.LocalName.ToLower();
            if (element == "")
                ReadCellDataAttributes(font);
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Registers a FillInfo in aysn holding an alignment object and, only when the matching child
    /// appears, a CellData3 for text properties.
    /// </summary>
    private void ReadFillInfo()
    {
        CellStyle alignment = new CellStyle();
        FillInfo fill = new FillInfo();
        // The alignment object is linked before ReadAlignment fills it, so later changes show
        // through fill.nbg.
        fill.nbg = alignment;
        workbook.aysn.Add(styleName, fill);

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string element = reader.LocalName.ToLower();
            if (element == "")
            {
                fill.nbh = new CellData3(workbook.aysh.afnx(), null, false);
                ReadCellDataAttributes(fill.nbh);
            }
            else if (element == "")
                ReadAlignment(alignment);
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Registers page options that pair a PageSetup3 with an alignment object, then fills both from
    /// child elements.
    /// </summary>
    private void ReadPageSetup()
    {
        PageSetup3 pageSetup = new PageSetup3();
        CellStyle alignment = new CellStyle();
        IRecordOptions options = new IRecordOptions();
        options.usp = pageSetup;
        options.usq = alignment;
        // An existing entry is never replaced; the objects of a repeated name are still filled but
        // are not stored.
        if (workbook.ayso[styleName] == null)
            workbook.ayso.Add(styleName, options);

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string element = reader.LocalName.ToLower();
            if (element == "")
                ReadPageSetupAttributes(pageSetup);
            else if (element == "")
                ReadAlignment(alignment);
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Copies page attributes as raw strings into PageSetup3 fields. Only one field is converted,
    /// through NumberFormatter.abxo.
    /// </summary>
    private void ReadPageSetupAttributes(PageSetup3 pageSetup)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.LocalName.ToLower();
                if (attribute == "")
                    pageSetup.apum = reader.Value;
                else if (attribute == "")
                    pageSetup.apun = reader.Value;
                else if (attribute == "")
                    pageSetup.apuo = reader.Value;
                else if (attribute == "")
                    pageSetup.apup = reader.Value;
                else if (attribute == "")
                    pageSetup.apuq = reader.Value;
                else if (attribute == "")
                    pageSetup.apur = reader.Value;
                else if (attribute == "")
                    pageSetup.apus = reader.Value;
                else if (attribute == "")
                    pageSetup.aput = reader.Value;
                else if (attribute == "")
                    pageSetup.apuu = reader.Value;
                else if (attribute == "")
                    pageSetup.apuv = reader.Value;
                else if (attribute == "")
                    pageSetup.apuw = reader.Value;
                else if (attribute == "")
                    pageSetup.apux = reader.Value;
                else if (attribute == "")
                    pageSetup.apuy = NumberFormatter.abxo(reader.Value);
                else if (attribute == "")
                    pageSetup.apuz = reader.Value;
                else if (attribute == "")
                    pageSetup.apva = reader.Value;
                else if (attribute == "")
                    pageSetup.apvb = reader.Value;
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Sets the horizontal kind and the indent index on the given CellStyle. Values that are not
    /// recognised leave the kind as it was.
    /// </summary>
    private void ReadAlignment(CellStyle alignment)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.LocalName.ToLower();
                if (attribute == "")
                {
                    string value = reader.Value;
                    if (value == "")
                    {
                        // When the override flag is set, this value maps to General instead of
                        // Left.
                        if (!alignmentOverride)
                            alignment.Kind = TextAlignment3.Left;
                        else
                            alignment.Kind = TextAlignment3.General;
                    }
                    else if (value == "")
                        alignment.Kind = TextAlignment3.Justify;
                    else if (value == "")
                        alignment.Kind = TextAlignment3.Center;
                    else if (value == "")
                        alignment.Kind = TextAlignment3.Right;
                }
                else if (attribute == "")
                {
                    // The parsed length is scaled by 2.54 / 25.416 and truncated. For example, a
                    // parsed value of 25.416 gives 2.54, which becomes 2.
                    alignment.Index = (int)(NumberFormatter.abxl(workbook.aysg, reader.Value) * 2.54 / 25.415999999999997);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Applies text attributes to a CellData3: colour, font name, three flags, size, a colour
    /// value, underline, and a raised or lowered position.
    /// </summary>
    private void ReadCellDataAttributes(CellData3 font)
    {
        if (reader.HasAttributes)
        {
            // Underline style and type can arrive in either order, so both are kept across the
            // attribute loop.
            string underlineStyle = null;
            string underlineType = null;
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.LocalName.ToLower();
                if (attribute == "")
                    font.xpu(Color.Empty);
                else if (attribute == "")
                {
                    // A font name that is a key in aysw is replaced by its mapped string;
                    // otherwise the raw value is used.
                    if (workbook.aysw[reader.Value] == null)
                        font.xpu(reader.Value);
                    else
                        font.xpu((string)workbook.aysw[reader.Value]);
                }
                else if (attribute == "")
                    font.xpx(reader.Value.ToLower() == "");
                else if (attribute == "")
                    font.xpr(reader.Value.ToLower() == "");
                else if (attribute == "")
                    font.xpp(reader.Value.ToLower() == "");
                else if (attribute == "")
                    font.xpu(NumberFormatter.abxl(workbook.aysg, reader.Value));
                else if (attribute == "")
                    font.xpu(NumberFormatter.abxo(reader.Value));
                else if (attribute == "")
                    underlineStyle = reader.Value;
                else if (attribute == "")
                    underlineType = reader.Value;
                else if (attribute == "")
                {
                    // Position values are split on spaces. For "-3 5", the first part starts with
                    // '-', so xqf(true) is called; for "3 5", xqd(true) is called instead.
                    int space = reader.Value.IndexOf(' ');
                    if (space != -1 && !reader.Value.Equals(""))
                    {
                        string[] parts = reader.Value.Split(new char[] { ' ' });
                        if (parts.Length >= 2)
                        {
                            bool lowered = parts[0][0] == '-';
                            if (!lowered)
                                font.xqd(true);
                            else
                                font.xqf(true);
                        }
                    }
                }

                // Checked after each attribute, so Single is set once the underline style is
                // known, and Double replaces it if the type seen so far matches.
                if (underlineStyle != null && underlineStyle == "")
                {
                    font.xpu(FillType2.Single);
                    if (underlineType == "")
                        font.xpu(FillType2.Double);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Applies cell properties to a CellStyle5: borders, rotation, stacking, two flags, vertical
    /// alignment, the alignment override, background, and a pair of wrap or shrink flags.
    /// </summary>
    private void ReadCellStyleAttributes(CellStyle5 style)
    {
        double rotation = 0d;
        bool hasRotation = false;
        bool stacked = false;

        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.LocalName.ToLower();
                // One attribute sets all four outer sides. One value clears them, but only when
                // apbt() is true; any other value is parsed into Left and copied to Top, Right and
                // Bottom.
                if (attribute == "")
                {
                    if (reader.Value == "")
                    {
                        if (style.apbt())
                        {
                            style.apbq().aazn(BorderSide2.Left).bbbk(ArrowType.None);
                            style.apbq().aazn(BorderSide2.Top).bbbk(ArrowType.None);
                            style.apbq().aazn(BorderSide2.Right).bbbk(ArrowType.None);
                            style.apbq().aazn(BorderSide2.Bottom).bbbk(ArrowType.None);
                        }
                    }
                    else
                    {
                        // Left is parsed first because the other three sides are copied from it.
                        ReadBorder(style.apbq().aazn(BorderSide2.Left), reader.Value);
                        style.apbq().aazn(BorderSide2.Top).bbbk(style.apbq().aazn(BorderSide2.Left));
                        style.apbq().aazn(BorderSide2.Right).bbbk(style.apbq().aazn(BorderSide2.Left));
                        style.apbq().aazn(BorderSide2.Bottom).bbbk(style.apbq().aazn(BorderSide2.Left));
                    }
                }
                else if (attribute == "")
                {
                    // Each side can also be set on its own. The clearing value resets that side
                    // only when apbt() is true.
                    if (reader.Value != "")
                        ReadBorder(style.apbq().aazn(BorderSide2.Left), reader.Value);
                    else if (style.apbt())
                        style.apbq().aazn(BorderSide2.Left).bbbk(ArrowType.None);
                }
                else if (attribute == "")
                {
                    if (reader.Value != "")
                        ReadBorder(style.apbq().aazn(BorderSide2.Right), reader.Value);
                    else if (style.apbt())
                        style.apbq().aazn(BorderSide2.Right).bbbk(ArrowType.None);
                }
                else if (attribute == "")
                {
                    if (reader.Value != "")
                        ReadBorder(style.apbq().aazn(BorderSide2.Top), reader.Value);
                    else if (style.apbt())
                        style.apbq().aazn(BorderSide2.Top).bbbk(ArrowType.None);
                }
                else if (attribute == "")
                {
                    if (reader.Value != "")
                        ReadBorder(style.apbq().aazn(BorderSide2.Bottom), reader.Value);
                    else if (style.apbt())
                        style.apbq().aazn(BorderSide2.Bottom).bbbk(ArrowType.None);
                }
                else if (attribute == "")
                {
                    if (reader.Value != "")
                        ReadBorder(style.apbq().aazn(BorderSide2.DiagonalUp), reader.Value);
                    else if (style.apbt())
                        style.apbq().aazn(BorderSide2.DiagonalUp).bbbk(ArrowType.None);
                }
                else if (attribute == "")
                {
                    if (reader.Value != "")
                        ReadBorder(style.apbq().aazn(BorderSide2.DiagonalDown), reader.Value);
                    else if (style.apbt())
                        style.apbq().aazn(BorderSide2.DiagonalDown).bbbk(ArrowType.None);
                }
                else if (attribute == "")
                {
                    // Angles above 90 are shifted by -360: 270 becomes -90, 90 stays 90, and 135
                    // becomes -225.
                    hasRotation = true;
                    rotation = NumberFormatter.abxr(reader.Value);
                    if (rotation > 90d)
                        rotation -= 360d;
                }
                else if (attribute == "")
                {
                    if (reader.Value == "")
                        stacked = true;
                }
                else if (attribute == "")
                    style.apcb(reader.Value == "");
                else if (attribute == "")
                    style.apbg(reader.Value == "");
                else if (attribute == "")
                {
                    string value = reader.Value;
                    if (value == "")
                        style.apbj(TextAlignment3.Bottom);
                    else if (value == "" || value == "")
                        style.apbj(TextAlignment3.Top);
                    else if (value == "" || value == "" || value == "")
                        style.apbj(TextAlignment3.Center);
                }
                else if (attribute == "")
                    alignmentOverride = reader.Value == "";
                else if (attribute == "")
                {
                    // A value starting with '#' is a colour and gives a solid fill; one other
                    // value removes the fill.
                    if (reader.Value[0] == '#')
                    {
                        style.apbg(NumberFormatter.abxo(reader.Value));
                        style.apbj(BorderStyle2.Solid);
                    }
                    else if (reader.Value == "")
                    {
                        style.apbj(BorderStyle2.None);
                    }
                }
                else if (attribute == "")
                {
                    // Four value groups map to the four combinations of apcx and apbq.
                    string value = reader.Value;
                    if (value == "" || value == "")
                    {
                        style.apcx(true);
                        style.apbq(true);
                    }
                    else if (value == "")
                    {
                        style.apbq(false);
                        style.apcx(false);
                    }
                    else if (value == "")
                    {
                        style.apbq(false);
                        style.apcx(true);
                    }
                    else if (value == "")
                    {
                        style.apbq(true);
                        style.apcx(false);
                    }
                }
            }
        }

        // Stacking wins over any angle and is stored as 255. Otherwise the angle is truncated
        // toward zero when it is cast.
        if (stacked)
            style.apcd(255);
        else if (hasRotation)
            style.apcd((int)rotation);
        reader.Skip();
    }

    /// <summary>
    /// Parses a border value made of a width token, a line style and an optional '#' colour into
    /// one side's colour and line kind.
    /// </summary>
    private void ReadBorder(BorderSide side, string value)
    {
        // The colour is everything after the first '#'. It is removed before the rest is split.
        int index = value.IndexOf('#');
        if (index != -1)
        {
            string color = value.Substring(index + 1);
            side.bbbj(NumberFormatter.abxo(color));
            value = value.Substring(0, index).Trim();
        }

        // The text splits at the first space into a width token and a line style. With no space,
        // the same token serves as both, so a lone width word is also tested as a style.
        index = value.IndexOf(' ');
        string lineStyle = value;
        if (index != -1)
        {
            lineStyle = value.Substring(index + 1).Trim();
            value = value.Substring(0, index);
        }

        // Two line styles settle the kind at once; the width is then ignored.
        if (lineStyle == "")
        {
            side.bbbk(ArrowType.None);
            return;
        }
        if (lineStyle == "")
        {
            side.bbbk(ArrowType.Double);
            return;
        }

        // Thin is the default for every other line style, and it stays when no width rule below
        // matches.
        side.bbbk(ArrowType.Thin);
        if (value == null || value == "")
            return;

        if (value == "")
        {
            side.bbbk(ArrowType.Thin);
            return;
        }
        if (value == "")
        {
            side.bbbk(ArrowType.Thick);
            return;
        }
        if (value == "")
        {
            side.bbbk(ArrowType.Medium);
            return;
        }
        if (value == "")
        {
            side.bbbk(ArrowType.Hair);
            return;
        }

        // A numeric width is converted by abxl and banded: up to 0.05 gives Hair, up to 1 Thin, up
        // to 2.5 Medium, up to 4 Thick. For example, 0.7 gives Thin and 3 gives Thick, while 5
        // matches no band and keeps the Thin default.
        double width = NumberFormatter.abxl(workbook.aysg, value);
        if (width <= 0.05)
            side.bbbk(ArrowType.Hair);
        else if (width <= 1d)
            side.bbbk(ArrowType.Thin);
        else if (width <= 2.5)
            side.bbbk(ArrowType.Medium);
        else if (width <= 4d)
            side.bbbk(ArrowType.Thick);
    }
}
