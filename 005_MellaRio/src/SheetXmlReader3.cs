/*
 * Reads a sheet-description XML fragment with a forward-only XmlTextReader and turns it into
 * page-layout section objects and font objects, registered on the importer's registry. ReadRoot is
 * the entry point. It stores the reader in a field that every other method uses, then sends each
 * child element, by its lowercased local name, to the section or style reader. Those readers in
 * turn descend into page-setup, header/footer and font elements. Most child readers end with Skip,
 * which moves past the current element and its content, so the calling loop continues with the
 * next sibling. Lengths are converted using the importer's resolution, and page measures are then
 * divided by 72 to turn points into inches.
 */
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader3
{
    #region Defs
    /// <summary>
    /// Maps page-setup attribute names to the case indexes of the switch in ReadPageSetup. It is
    /// built on the first attribute read and then shared by every instance.
    /// </summary>
    private static Dictionary<string, int> _pageSetupAttributes;
    /// <summary>
    /// Maps lowercased font attribute names to the case indexes of the switch in ReadFont. Like the
    /// page-setup table, it is built lazily once and shared across instances.
    /// </summary>
    private static Dictionary<string, int> _fontAttributes;
    /// <summary>
    /// Supplies the length resolution, the registry that receives sections and fonts, the workbook
    /// used to create fonts, and the font name substitution map.
    /// </summary>
    private WorkbookContext4 _importer;
    /// <summary>
    /// Set only by ReadRoot. Every private reader works on this shared cursor, so ReadRoot must be
    /// called before any of them.
    /// </summary>
    private XmlTextReader _reader;
    #endregion

    #region Constructors
    /// <summary>
    /// Only stores the importer. The reader comes later with ReadRoot, so one instance can serve
    /// one fragment at a time.
    /// </summary>
    internal SheetXmlReader3(WorkbookContext4 importer)
    {
        this._importer = importer;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Parses the children of the element the reader is positioned on. An empty element is skipped
    /// whole, because calling Read on it would move onto the following sibling instead of into its
    /// content.
    /// </summary>
    internal void ReadRoot(XmlTextReader reader)
    {
        this._reader = reader;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Steps from the start tag to its first child, so the loop below sees the children rather
        // than the parent.
        reader.Read();
        while (XmlSerializationHelper.LoadXmlFlag(reader))
        {
            // Names are lowercased before comparison, so matching the child element kinds here is
            // case-insensitive.
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 19))
                this.ReadSection();
            else if (name == RecordTableEnumerator.b("", 19))
                this.ReadStyle();
            else
                reader.Skip();
        }
    }

    #region Sections
    /// <summary>
    /// Builds one section from a section element, registers it under its name attribute, and then
    /// fills it from the page-setup and header/footer children.
    /// </summary>
    private void ReadSection()
    {
        SectionWriter section = new SectionWriter();
        // An empty element is skipped before its attributes are read, so a self-closing element is
        // never registered, even when it has a name.
        if (this._reader.IsEmptyElement)
        {
            this._reader.Skip();
            return;
        }
        if (this._reader.HasAttributes)
        {
            while (this._reader.MoveToNextAttribute())
            {
                if (this._reader.LocalName == RecordTableEnumerator.b("", 11))
                    section.Name = this._reader.Value;
            }
            // Returns from the last attribute to the element, so that Skip and Read act on the
            // element and not on an attribute node.
            this._reader.MoveToElement();
        }
        // A section without the name attribute has no registry key, so the whole element and its
        // content are dropped.
        if (section.Name == null)
        {
            this._reader.Skip();
            return;
        }
        // Registered before its children are parsed, so the registry holds the same object that
        // the child readers then fill. Dictionary.Add throws if a section with the same name
        // already exists.
        this._importer.Registry.Sections.Add(section.Name, section);
        this._reader.Read();
        while (XmlSerializationHelper.LoadXmlFlag(this._reader))
        {
            // Three child kinds are matched: page setup, and two header/footer forms that differ
            // only in the isHeader flag passed on.
            string name = this._reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 11))
                this.ReadPageSetup(section);
            else if (name == RecordTableEnumerator.b("", 11))
                this.ReadHeaderFooter(section, true);
            else if (name == RecordTableEnumerator.b("", 11))
                this.ReadHeaderFooter(section, false);
            else
                this._reader.Skip();
        }
    }

    /// <summary>
    /// Copies every recognised attribute of a page-setup element onto the section. Unknown
    /// attributes are ignored, and the element is then skipped along with any content.
    /// </summary>
    private void ReadPageSetup(SectionWriter section)
    {
        // Width and height are stored one at a time, so the page size is applied only once, after
        // all attributes have been read.
        bool sizeChanged = false;
        if (this._reader.HasAttributes)
        {
            while (this._reader.MoveToNextAttribute())
            {
                if (_pageSetupAttributes == null)
                {
                    Dictionary<string, int> attributes = new Dictionary<string, int>(16);
                    attributes.Add(RecordTableEnumerator.b("", 17), 0);
                    attributes.Add(RecordTableEnumerator.b("", 17), 1);
                    attributes.Add(RecordTableEnumerator.b("", 17), 2);
                    attributes.Add(RecordTableEnumerator.b("", 17), 3);
                    attributes.Add(RecordTableEnumerator.b("", 17), 4);
                    attributes.Add(RecordTableEnumerator.b("", 17), 5);
                    attributes.Add(RecordTableEnumerator.b("", 17), 6);
                    attributes.Add(RecordTableEnumerator.b("", 17), 7);
                    attributes.Add(RecordTableEnumerator.b("", 17), 8);
                    attributes.Add(RecordTableEnumerator.b("", 17), 9);
                    attributes.Add(RecordTableEnumerator.b("", 17), 10);
                    attributes.Add(RecordTableEnumerator.b("", 17), 11);
                    attributes.Add(RecordTableEnumerator.b("", 17), 12);
                    attributes.Add(RecordTableEnumerator.b("", 17), 13);
                    attributes.Add(RecordTableEnumerator.b("", 17), 14);
                    attributes.Add(RecordTableEnumerator.b("", 17), 15);
                    _pageSetupAttributes = attributes;
                }
                int index;
                // Attribute names are looked up case-sensitively here, unlike the lowercased
                // lookup in ReadFont.
                if (!_pageSetupAttributes.TryGetValue(this._reader.LocalName, out index))
                    continue;
                switch (index)
                {
                    case 0:
                        sizeChanged = true;
                        // Converts the length to points at the importer's resolution, then divides
                        // by 72 points per inch, so a value worth 612 points becomes 8.5.
                        section.PageWidth = SpreadsheetTextHelper.ParseLengthToPoints(this._importer.Resolution, this._reader.Value) / 72d;
                        break;
                    case 1:
                        sizeChanged = true;
                        section.PageHeight = SpreadsheetTextHelper.ParseLengthToPoints(this._importer.Resolution, this._reader.Value) / 72d;
                        break;
                    case 2:
                        // int.Parse throws on any value that is not a plain integer.
                        section.PaperSize = int.Parse(this._reader.Value);
                        break;
                    case 3:
                        // Only the one lowercased keyword gives centred alignment; any other value
                        // falls back to left.
                        section.HorizontalAlignment = this._reader.Value.ToLower() == RecordTableEnumerator.b("", 17) ? HorizontalAlign2.Center : HorizontalAlign2.Left;
                        break;
                    case 4:
                        section.TopMargin = SpreadsheetTextHelper.ParseLengthToPoints(this._importer.Resolution, this._reader.Value) / 72d;
                        break;
                    case 5:
                        section.BottomMargin = SpreadsheetTextHelper.ParseLengthToPoints(this._importer.Resolution, this._reader.Value) / 72d;
                        break;
                    case 6:
                        section.LeftMargin = SpreadsheetTextHelper.ParseLengthToPoints(this._importer.Resolution, this._reader.Value) / 72d;
                        break;
                    case 7:
                        section.RightMargin = SpreadsheetTextHelper.ParseLengthToPoints(this._importer.Resolution, this._reader.Value) / 72d;
                        break;
                    case 8:
                        // An integer value fixes the first page number. Anything else switches to
                        // automatic numbering and leaves FirstPageNumber as it was.
                        if (NameValidator.IsInteger(this._reader.Value))
                        {
                            section.FirstPageNumber = int.Parse(this._reader.Value);
                            section.AutoFirstPageNumber = false;
                        }
                        else
                        {
                            section.AutoFirstPageNumber = true;
                        }
                        break;
                    case 9:
                        {
                            // Scaling by zoom and fitting to pages exclude each other. Whichever
                            // of these attributes comes last in document order decides UseZoom.
                            section.UseZoom = true;
                            string zoom = this._reader.Value;
                            // When the value ends with the checked marker, its last character is
                            // removed so that the rest parses as an invariant-culture number.
                            if (zoom.EndsWith(RecordTableEnumerator.b("", 17)))
                                zoom = zoom.Substring(0, zoom.Length - 1);
                            section.Zoom = SpreadsheetTextHelper.ParseInvariantDouble(zoom);
                        }
                        break;
                    // Fitting to a page count turns zoom off. Width and height counts are stored
                    // separately, so setting one leaves the other untouched.
                    case 10:
                        section.UseZoom = false;
                        section.FitToPagesWide = int.Parse(this._reader.Value);
                        break;
                    case 11:
                        section.UseZoom = false;
                        section.FitToPagesTall = int.Parse(this._reader.Value);
                        break;
                    case 12:
                        {
                            string center = this._reader.Value;
                            // The first keyword centres both ways, the second only horizontally,
                            // the third only vertically. Other values leave both flags unchanged.
                            if (center == RecordTableEnumerator.b("", 17))
                            {
                                section.CenterHorizontally = true;
                                section.CenterVertically = true;
                            }
                            else if (center == RecordTableEnumerator.b("", 17))
                            {
                                section.CenterHorizontally = true;
                            }
                            else if (center == RecordTableEnumerator.b("", 17))
                            {
                                section.CenterVertically = true;
                            }
                        }
                        break;
                    // Recognised but ignored, so the attribute costs only a table lookup.
                    case 13:
                        break;
                    case 14:
                        {
                            // The value is a space-separated list of options, and each token can
                            // set one print flag. Three different tokens all turn colour printing
                            // off, and unknown tokens are ignored.
                            string[] options = this._reader.Value.Split(new char[] { ' ' });
                            for (int i = 0; i < options.Length; i++)
                            {
                                string option = options[i];
                                if (option == RecordTableEnumerator.b("", 17))
                                    section.PrintGridlines = true;
                                else if (option == RecordTableEnumerator.b("", 17)
                                    || option == RecordTableEnumerator.b("", 17)
                                    || option == RecordTableEnumerator.b("", 17))
                                    section.PrintInColor = false;
                                else if (option == RecordTableEnumerator.b("", 17))
                                    section.PrintDraft = true;
                                else if (option == RecordTableEnumerator.b("", 17))
                                    section.PrintComments = true;
                            }
                        }
                        break;
                    case 15:
                        // Exact, case-sensitive match: only that keyword selects the alternate
                        // page order, and every other value gives the default.
                        section.PageOrder = this._reader.Value == RecordTableEnumerator.b("", 17) ? ValueKind3.Alternate : ValueKind3.Default;
                        break;
                }
            }
            this._reader.MoveToElement();
        }
        // Applies the page size once, only if width or height was present, after both may have
        // been set.
        if (sizeChanged)
            section.ApplyPageSize();
        this._reader.Skip();
    }

    /// <summary>
    /// Walks the children of a header or footer element. Only the one child kind matched below
    /// carries margin and offset data; the rest are skipped.
    /// </summary>
    private void ReadHeaderFooter(SectionWriter section, bool isHeader)
    {
        if (this._reader.IsEmptyElement)
        {
            this._reader.Skip();
            return;
        }
        this._reader.Read();
        while (XmlSerializationHelper.LoadXmlFlag(this._reader))
        {
            if (this._reader.LocalName == RecordTableEnumerator.b("", 17))
                this.ReadHeaderFooterAttributes(section, isHeader);
            else
                this._reader.Skip();
        }
    }

    /// <summary>
    /// Reads margin and offset lengths for a header (isHeader true) or a footer, converting each to
    /// inches in the same way as the page margins.
    /// </summary>
    private void ReadHeaderFooterAttributes(SectionWriter section, bool isHeader)
    {
        if (this._reader.HasAttributes)
        {
            while (this._reader.MoveToNextAttribute())
            {
                string name = this._reader.LocalName;
                if (name == RecordTableEnumerator.b("", 18))
                {
                    if (isHeader)
                        section.HeaderMargin = SpreadsheetTextHelper.ParseLengthToPoints(this._importer.Resolution, this._reader.Value) / 72d;
                    else
                        section.FooterMargin = SpreadsheetTextHelper.ParseLengthToPoints(this._importer.Resolution, this._reader.Value) / 72d;
                }
                else if (name == RecordTableEnumerator.b("", 18))
                {
                    // The second attribute is used only for headers and the third only for
                    // footers, so each offset lands on its own side and is ignored on the other.
                    if (isHeader)
                        section.HeaderOffset = SpreadsheetTextHelper.ParseLengthToPoints(this._importer.Resolution, this._reader.Value) / 72d;
                }
                else if (name == RecordTableEnumerator.b("", 18))
                {
                    if (!isHeader)
                        section.FooterOffset = SpreadsheetTextHelper.ParseLengthToPoints(this._importer.Resolution, this._reader.Value) / 72d;
                }
            }
            this._reader.MoveToElement();
        }
        this._reader.Skip();
    }
    #endregion

    #region Styles
    /// <summary>
    /// Reads a style element and, when its family attribute matches the font family, creates a font
    /// registered under the style id.
    /// </summary>
    private void ReadStyle()
    {
        string family = null;
        string styleId = null;
        if (this._reader.HasAttributes)
        {
            while (this._reader.MoveToNextAttribute())
            {
                string name = this._reader.LocalName;
                if (name == RecordTableEnumerator.b("", 1))
                    styleId = this._reader.Value;
                else if (name == RecordTableEnumerator.b("", 1))
                    family = this._reader.Value;
            }
            this._reader.MoveToElement();
        }
        // Styles of any other family, or with no family at all, return without Skip, leaving the
        // reader on the style element.
        if (family == null || family != RecordTableEnumerator.b("", 1))
            return;
        if (this._reader.IsEmptyElement)
            return;
        // The font is created and registered before its properties are read, so the registry entry
        // is the object that ReadFont then fills. Add throws on a duplicate style id.
        FontInfo4 font = new FontInfo4(this._importer.Workbook.GetApplication(), null, false);
        this._importer.Registry.Fonts.Add(styleId, font);
        this._reader.Read();
        while (XmlSerializationHelper.LoadXmlFlag(this._reader))
        {
            if (this._reader.LocalName == RecordTableEnumerator.b("", 1))
                this.ReadFont(font);
            else
                this._reader.Skip();
        }
    }

    /// <summary>
    /// Applies each recognised, case-insensitively matched attribute of a font element to the font,
    /// then skips the element.
    /// </summary>
    private void ReadFont(FontInfo4 font)
    {
        if (this._reader.HasAttributes)
        {
            string underline = null;
            while (this._reader.MoveToNextAttribute())
            {
                if (_fontAttributes == null)
                {
                    Dictionary<string, int> attributes = new Dictionary<string, int>(9);
                    attributes.Add(RecordTableEnumerator.b("", 19), 0);
                    attributes.Add(RecordTableEnumerator.b("", 19), 1);
                    attributes.Add(RecordTableEnumerator.b("", 19), 2);
                    attributes.Add(RecordTableEnumerator.b("", 19), 3);
                    attributes.Add(RecordTableEnumerator.b("", 19), 4);
                    attributes.Add(RecordTableEnumerator.b("", 19), 5);
                    attributes.Add(RecordTableEnumerator.b("", 19), 6);
                    attributes.Add(RecordTableEnumerator.b("", 19), 7);
                    attributes.Add(RecordTableEnumerator.b("", 19), 8);
                    _fontAttributes = attributes;
                }
                int index;
                if (_fontAttributes.TryGetValue(this._reader.LocalName.ToLower(), out index))
                {
                    switch (index)
                    {
                        case 0:
                            // When the importer's map yields null for the source font name, the
                            // name is used as written; otherwise the mapped string replaces it.
                            if (this._importer.FontNameMap[this._reader.Value] == null)
                                font.SetName(this._reader.Value);
                            else
                                font.SetName((string)this._importer.FontNameMap[this._reader.Value]);
                            break;
                        case 1:
                            // Only the exact lowercased keyword turns the flag on. Any other
                            // value, including an empty one, turns it off.
                            font.SetBold(this._reader.Value.ToLower() == RecordTableEnumerator.b("", 19));
                            break;
                        case 2:
                            font.SetItalic(this._reader.Value.ToLower() == RecordTableEnumerator.b("", 19));
                            break;
                        case 3:
                            font.SetStrikeout(this._reader.Value.ToLower() == RecordTableEnumerator.b("", 19));
                            break;
                        case 4:
                            // Font size stays in points and is not divided by 72 as page lengths
                            // are.
                            font.SetSize(SpreadsheetTextHelper.ParseLengthToPoints(this._importer.Resolution, this._reader.Value));
                            break;
                        case 5:
                            font.SetColor(SpreadsheetTextHelper.ParseHexColor(this._reader.Value));
                            break;
                        case 6:
                            // The underline style is only recorded here and applied by the check
                            // after the switch.
                            underline = this._reader.Value;
                            break;
                        // Recognised but ignored, like the matching page-setup attribute.
                        case 7:
                            break;
                        case 8:
                            {
                                // A position with at least two space-separated parts marks raised
                                // or lowered text. A sign on the first part picks the direction:
                                // "-33% 58%" gives subscript, and "33% 58%" gives superscript. One
                                // specific value is excluded and changes nothing.
                                int spaceIndex = this._reader.Value.IndexOf(' ');
                                if (spaceIndex != -1 && !this._reader.Value.Equals(RecordTableEnumerator.b("", 19)))
                                {
                                    string[] parts = this._reader.Value.Split(new char[] { ' ' });
                                    if (parts.Length >= 2)
                                    {
                                        if (parts[0][0] == '-')
                                            font.SetSubscript(true);
                                        else
                                            font.SetSuperscript(true);
                                    }
                                }
                            }
                            break;
                    }
                }
                if (underline == RecordTableEnumerator.b("", 19))
                {
                    font.SetUnderline(ColorKind.Single);
                    if (underline == RecordTableEnumerator.b("", 19))
                        font.SetUnderline(ColorKind.Double);
                }
            }
            this._reader.MoveToElement();
        }
        // Skip moves past the font element whether or not it had attributes, so the style loop
        // continues with the next sibling.
        this._reader.Skip();
    }
    #endregion
    #endregion
}
