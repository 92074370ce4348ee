/*
 * Serializes workbook-wide style data to XML under one root element: custom styles, fonts, fills,
 * borders, differential and table formats, named entries, cell formats, built-in table styles, a
 * palette of colors and optional raw extension XML. Write is the entry point; it builds a fresh
 * SerializationState from the context before emitting anything, and WriteFontList and
 * WriteDifferentialFormat read fonts and a format-index map from that state, so they depend on
 * Write having run first. Data comes from the workbook reached through the WorkbookContext and
 * from the DocumentData given at construction. Most sections write a DataCount attribute holding
 * the collection size before their children. WriteColor, WriteBorderEdge and WriteGradient are
 * shared by several sections, and the overloads that take a CellFormat7 emit only the parts that
 * format marks as specified.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;

internal partial class StylesXmlWriter
{
    /// <summary>
    /// Source of the workbook and of optional extension values; read by most sections.
    /// </summary>
    private WorkbookContext _context;

    /// <summary>
    /// Per-call serialization state; null until Write runs and rebuilt on every Write call.
    /// </summary>
    private SerializationState _state;

    /// <summary>
    /// Supplies the fills, borders, named entries and format lists; Write passes it on explicitly
    /// to the methods that read them.
    /// </summary>
    private DocumentData _document;

    /// <summary>
    /// Only stores its arguments; nothing is validated or written here, and the serialization state
    /// is created later by Write.
    /// </summary>
    internal StylesXmlWriter(
     WorkbookContext context, DocumentData document)
    {
        _context = context;
        this._document = document;
    }

    /// <summary>
    /// The call order below fixes the order of child elements in the output. The writer is flushed
    /// but not closed, so the caller keeps ownership of it and of the underlying stream.
    /// </summary>
    internal void Write(System.Xml.XmlTextWriter writer)
    {
        // Built before any section is written because the font list and the format-index lookups
        // read from it.
        this._state = SerializationState.Create(this._context);
        // Passing true makes the XML declaration carry standalone="yes".
        writer.WriteStartDocument(true);
        writer.WriteStartElement("WorkbookGlobals");
        // Must come straight after the root start tag: XmlTextWriter accepts attributes only while
        // that tag is still open, before any child element.
        this.WriteRootAttributes(writer);
        this.WriteCustomStyles(writer);
        this.WriteFontList(writer);
        this.WriteFills(writer, this._document);
        this.WriteBorders(writer, this._document);
        this.WriteDifferentialFormats(writer, this._document);
        this.WriteTableFormats(writer, this._document);
        this.WriteNamedEntries(writer, this._document);
        this.WriteCellFormats(writer);
        this.WriteBuiltInStyles(writer);
        this.WriteColors(writer);
        this.WriteExtensionXml(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Writes the Ignorable attribute, choosing its value by CodeMapper.UseStrictPrefix, then
    /// appends any extra root attributes stored in the context's extension values.
    /// </summary>
    private void WriteRootAttributes(System.Xml.XmlTextWriter writer)
    {
        if (!CodeMapper.UseStrictPrefix)
        {
            writer.WriteAttributeString("Ignorable", CodeMapper.DefaultPrefixText);
        }
        else
        {
            writer.WriteAttributeString("Ignorable", CodeMapper.PrefixText);
        }

        if (this._context.Extensions != null)
        {
            // The stored value is cast to ArrayList, so a value of another type throws
            // InvalidCastException; null simply means no extra attributes. Each item is cast to
            // AttributePair by the foreach.
            ArrayList attributes = (ArrayList)this._context.Extensions.Values.GetValue(ValueKind.RootAttributes);
            if (attributes != null)
            {
                foreach (AttributePair current in attributes)
                {
                    writer.WriteAttributeString(current.Name, current.Value);
                }
            }
        }
    }

    /// <summary>
    /// Emits stored extension XML as the last child of the root; with no extensions or no stored
    /// value nothing is written.
    /// </summary>
    private void WriteExtensionXml(System.Xml.XmlTextWriter writer)
    {
        object raw = null;

        if (this._context.Extensions != null)
        {
            raw = this._context.Extensions.Values.GetValue(ValueKind.ExtensionXml);
        }

        if (raw != null)
        {
            // WriteRaw emits the text without escaping, so it must already be well-formed XML; the
            // cast throws if the stored value is not a string.
            writer.WriteRaw((string)raw);
        }
    }

    /// <summary>
    /// Writes nothing when the workbook has no built-in style list; an empty list still yields the
    /// element with DataCount 0. LastDataName and DataVersion are added only when their sources
    /// return non-null.
    /// </summary>
    private void WriteBuiltInStyles(System.Xml.XmlTextWriter XmlT)
    {
        SheetList dsp_manager2 = this._context.GetWorkbook().GetBuiltInStyles();
        if (dsp_manager2 == null)
        {
            return;
        }
        int count = dsp_manager2.Count;
        XmlT.WriteStartElement("BuildInStyles");
        XmlT.WriteAttributeString("DataCount", CodeMapper.ToInvariantString(count));
        string text = dsp_manager2.GetDefaultName();
        if (text != null)
        {
            XmlT.WriteAttributeString("LastDataName", text);
        }
        if (dsp_manager2.GetDefaultPivotName() != null)
        {
            XmlT.WriteAttributeString("DataVersion", dsp_manager2.GetDefaultPivotName());
        }
        // Iterates indexes 0 to count-1 using the count captured before the element was opened,
        // matching the DataCount already written.
        int num = 0;
        while (num < count)
        {
            Expression style = dsp_manager2.GetItem(num);
            this.WriteBuiltInStyle(style, XmlT);
            num++;
        }
        XmlT.WriteEndElement();
    }

    /// <summary>
    /// Writes one built-in style: its ID, the Pivot attribute when IsPivotStyle returns false, the
    /// Table attribute when IsTableStyle returns false, then one TableStyleElement per element.
    /// DataCount and children are omitted when the element collection is null or empty.
    /// </summary>
    private void WriteBuiltInStyle(Expression style, System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement("BuildInStyle");
        writer.WriteAttributeString("ID", style.GetName());

        if (!style.IsPivotStyle())
        {
            writer.WriteAttributeString("Pivot", "Pivot13");
        }
        if (!style.IsTableStyle())
        {
            writer.WriteAttributeString("Table", "Table13");
        }

        NodeCollection elements = style.GetElements();
        if (elements != null && elements.Count != 0)
        {
            int count = elements.Count;
            writer.WriteAttributeString("DataCount", CodeMapper.ToInvariantString(count));
            for (int i = 0; i < count; i++)
            {
                NodeInfo element = elements.GetItem(i);
                FontStyle3 kind = element.GetElementType();
                // For a pivot style, or any style that is not a table style, the extended header
                // and total row kinds are reduced to their plain forms before writing. Example:
                // HeaderRowExtended in a pivot style is written as HeaderRow, while in a plain
                // table style it stays HeaderRowExtended; all other kinds pass through unchanged.
                if (style.IsPivotStyle() || !style.IsTableStyle())
                {
                    if (kind == FontStyle3.HeaderRowExtended)
                    {
                        kind = FontStyle3.HeaderRow;
                    }
                    else if (kind == FontStyle3.TotalRowExtended)
                    {
                        kind = FontStyle3.TotalRow;
                    }
                }
                writer.WriteStartElement("TableStyleElement");
                writer.WriteAttributeString("Type", CodeMapper.ToText(kind));
                // Size is omitted at its value of 1 and Dxf is omitted when DxfId is -1.
                if (element.GetSize() != 1)
                {
                    writer.WriteAttributeString("Size", CodeMapper.ToInvariantString(element.GetSize()));
                }
                if (element.DxfId != -1)
                {
                    writer.WriteAttributeString("Dxf", CodeMapper.ToInvariantString(element.DxfId));
                }
                writer.WriteEndElement();
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes palette entries 0 through 63 (the end value 0x40 is exclusive) inside two nested
    /// wrapper elements.
    /// </summary>
    private void WriteColors(System.Xml.XmlTextWriter XmlT)
    {
        XmlT.WriteStartElement("BuildInColors");
        XmlT.WriteStartElement("ColorPalette");
        this.WriteColorRange(XmlT, 0, 0x40);
        XmlT.WriteEndElement();
        XmlT.WriteEndElement();
    }

    /// <summary>
    /// The end index is exclusive; the palette is looked up through the context on every iteration.
    /// </summary>
    private void WriteColorRange(XmlTextWriter XmlT, int start, int end)
    {
        int index = start;
        while (index < end)
        {
            Color colorValue = this._context.GetWorkbook().GetPalette().GetColor(index);
            int argb = colorValue.ToArgb();
            // The value is the "Color" prefix followed by the hex text of the ARGB value with its
            // first two characters dropped; ToHex must return at least two characters or Substring
            // throws.
            string text = "Color" + NumberFormatter3.ToHex(argb).Substring(2);
            XmlT.WriteStartElement("Color");
            XmlT.WriteAttributeString("Value", text);
            XmlT.WriteEndElement();
            index++;
        }
    }

    /// <summary>
    /// Skips the whole section when there are no custom styles; GetCustomStyles is expected to
    /// return a list, never null, since Count is read directly. Each item is cast to CellStyle4 and
    /// written with its ID and name.
    /// </summary>
    private void WriteCustomStyles(XmlTextWriter XmlT)
    {
        ArrayList arrayList = this._context.GetWorkbook().GetCustomStyles();
        int count = arrayList.Count;
        if (count == 0)
        {
            return;
        }
        XmlT.WriteStartElement("CustomStyles");
        XmlT.WriteAttributeString("DataCount", CodeMapper.ToInvariantString(count));
        foreach (CellStyle4 current in arrayList)
        {
            XmlT.WriteStartElement("CustomStyle");
            XmlT.WriteAttributeString("ID", CodeMapper.ToInvariantString(current.GetId()));
            XmlT.WriteAttributeString("Name", current.GetName());
            XmlT.WriteEndElement();
        }
        XmlT.WriteEndElement();
    }

    /// <summary>
    /// Reads the font list from the serialization state, so it relies on Write having created that
    /// state. DataCount is written even when the list is empty, and each font sits inside its own
    /// ExtendedXF element.
    /// </summary>
    private void WriteFontList(XmlTextWriter XmlT)
    {
        ArrayList arrayList = this._state.Fonts;
        XmlT.WriteStartElement("ExtendedStyles");
        XmlT.WriteAttributeString("DataCount", CodeMapper.ToInvariantString(arrayList.Count));
        foreach (FontInfo2 current in arrayList)
        {
            XmlT.WriteStartElement("ExtendedXF");
            // Passes "ExtendedStyle" as the name of the element that carries the font scheme.
            WriteFont(current, XmlT, "ExtendedStyle");
            XmlT.WriteEndElement();
        }
        XmlT.WriteEndElement();
    }

    /// <summary>
    /// Writes a full font description: flag elements only for properties that are on, Size and
    /// Charset always, the color only when not automatic, and the scheme and name only when
    /// non-null. The schemeName argument lets each caller choose the element name used for the
    /// scheme.
    /// </summary>
    internal static void WriteFont(FontInfo2 font, System.Xml.XmlTextWriter writer, string schemeName)
    {
        if (font.IsBold())
        {
            writer.WriteElementString("Bold", null);
        }
        if (font.IsItalic())
        {
            writer.WriteElementString("Italic", null);
        }
        if (font.GetUnderline() != 0)
        {
            writer.WriteStartElement("Underline");
            writer.WriteAttributeString("Value", CodeMapper.ToUnderlineText(font.GetUnderline()));
            writer.WriteEndElement();
        }
        if (font.IsStrikeout())
        {
            writer.WriteElementString("Strike", null);
        }
        // When both superscript and subscript report true, the second check overwrites the first,
        // so Subscript is written.
        if (font.IsSuperscript() || font.IsSubscript())
        {
            string text = null;
            if (font.IsSuperscript())
            {
                text = "Superscript";
            }
            if (font.IsSubscript())
            {
                text = "Subscript";
            }
            writer.WriteStartElement("VerticalAlign");
            writer.WriteAttributeString("Value", text);
            writer.WriteEndElement();
        }
        writer.WriteStartElement("Size");
        writer.WriteAttributeString("Value", CodeMapper.ToInvariantString(font.GetSize()));
        writer.WriteEndElement();
        // Automatic colors are left out here; WriteColor would also write nothing for a
        // non-indexed automatic color because this overload passes writeAutomatic as false.
        if (!font.Color.IsAutomatic())
        {
            WriteColor(writer, font.Color, "Color");
        }
        if (font.GetScheme() != null)
        {
            writer.WriteStartElement(schemeName);
            writer.WriteAttributeString("Value", CodeMapper.ToSchemeText(font.GetScheme()));
            writer.WriteEndElement();
        }
        writer.WriteStartElement("Charset");
        writer.WriteAttributeString("Value", CodeMapper.ToInvariantString(font.GetCharset()));
        writer.WriteEndElement();
        if (font.GetName() != null)
        {
            writer.WriteStartElement("Name");
            writer.WriteAttributeString("Value", font.GetName());
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes every fill from the document under one element with its DataCount; each list item is
    /// cast to EntryData.
    /// </summary>
    private void WriteFills(XmlTextWriter writer, DocumentData document)
    {
        ArrayList fills = document.Fills;
        int count = fills.Count;
        writer.WriteStartElement("Styles");
        writer.WriteAttributeString("DataCount", CodeMapper.ToInvariantString(count));
        foreach (EntryData current in fills)
        {
            this.WriteFill(writer, current);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A fill without a gradient is written as a pattern inside FT; otherwise the gradient replaces
    /// the FT element. For pattern type "StyleName12" the FT element stays empty, "StyleName13"
    /// gets a fixed attribute, its foreground color and a GlobalStyle child, and any other type
    /// gets its Name plus whichever colors are not automatic.
    /// </summary>
    private void WriteFill(XmlTextWriter writer, EntryData fill)
    {
        writer.WriteStartElement("XF");
        if (fill.Gradient == null)
        {
            writer.WriteStartElement("FT");
            string text = fill.Pattern.PatternType;
            if (text != "StyleName12")
            {
                if (text == "StyleName13")
                {
                    writer.WriteAttributeString("StyleName13", "StyleName13");
                    // The foreground color is not checked here; WriteColor itself writes nothing
                    // for a non-indexed automatic color, so the element can be absent.
                    WriteColor(writer, fill.Pattern.ForegroundColor, "TableStyleElement");
                    writer.WriteStartElement("GlobalStyle");
                    writer.WriteAttributeString("StyleName13", "StyleName13");
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteAttributeString("Name", fill.Pattern.PatternType);
                    if (!fill.Pattern.ForegroundColor.IsAutomatic())
                    {
                        WriteColor(writer, fill.Pattern.ForegroundColor, "TableStyleElement");
                    }
                    if (!fill.Pattern.BackgroundColor.IsAutomatic())
                    {
                        WriteColor(writer, fill.Pattern.BackgroundColor, "GlobalStyle");
                    }
                }
            }
            writer.WriteEndElement();
        }
        else
        {
            this.WriteGradient(writer, fill);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each numeric attribute is omitted at zero and the type attribute when null, and all
    /// attributes are written before any child as XmlTextWriter requires. One Extended child is
    /// written per stop position, paired with the color at the same index, so StopColors must be at
    /// least as long as StopPositions or indexing throws.
    /// </summary>
    private void WriteGradient(XmlTextWriter writer, EntryData fill)
    {
        SerializerHelper gradient = fill.Gradient;
        writer.WriteStartElement("Gradient");
        if (gradient.Degree != 0)
        {
            writer.WriteAttributeString("Alignment", CodeMapper.ToInvariantString(gradient.Degree));
        }
        if (gradient.GradientType != null)
        {
            writer.WriteAttributeString("Borders", gradient.GradientType);
        }
        if (gradient.Left != 0.0)
        {
            writer.WriteAttributeString("Data", CodeMapper.ToInvariantString(gradient.Left));
        }
        if (gradient.Right != 0.0)
        {
            writer.WriteAttributeString("LeftBorder", CodeMapper.ToInvariantString(gradient.Right));
        }
        if (gradient.Top != 0.0)
        {
            writer.WriteAttributeString("Fill", CodeMapper.ToInvariantString(gradient.Top));
        }
        if (gradient.Bottom != 0.0)
        {
            writer.WriteAttributeString("Font", CodeMapper.ToInvariantString(gradient.Bottom));
        }
        if (gradient.StopPositions != null)
        {
            int num = gradient.StopPositions.Length;
            for (int i = 0; i < num; i++)
            {
                writer.WriteStartElement("Extended");
                writer.WriteAttributeString("Extended13", CodeMapper.ToInvariantString(gradient.StopPositions[i]));
                WriteColor(writer, gradient.StopColors[i], "TableStyleElement");
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes every border from the document; each item is cast to Hyperlink. The two diagonal
    /// flags become attributes first, then the five edges follow in the fixed order left, right,
    /// top, bottom, diagonal, each under its own element name, and null edges are skipped by
    /// WriteBorderEdge.
    /// </summary>
    private void WriteBorders(XmlTextWriter XmlT, DocumentData document)
    {
        ArrayList borders = document.Borders;
        int count2 = borders.Count;
        XmlT.WriteStartElement("Fonts");
        XmlT.WriteAttributeString("DataCount", CodeMapper.ToInvariantString(count2));
        foreach (Hyperlink current in borders)
        {
            XmlT.WriteStartElement("Font");
            if (current.DiagonalDown)
            {
                XmlT.WriteAttributeString("Bold13", "Bold13");
            }
            if (current.DiagonalUp)
            {
                XmlT.WriteAttributeString("Italic13", "Italic13");
            }
            this.WriteBorderEdge(XmlT, current.Left, "Name");
            this.WriteBorderEdge(XmlT, current.Right, "Color");
            this.WriteBorderEdge(XmlT, current.Top, "Size");
            this.WriteBorderEdge(XmlT, current.Bottom, "Type");
            this.WriteBorderEdge(XmlT, current.Diagonal, "Style");
            XmlT.WriteEndElement();
        }
        XmlT.WriteEndElement();
    }

    /// <summary>
    /// Writes each named entry as a Border element carrying its name and numeric Id; DataCount is
    /// written even when the list is empty.
    /// </summary>
    private void WriteNamedEntries(System.Xml.XmlTextWriter writer, DocumentData document)
    {
        ArrayList entries = document.NamedEntries;
        int count = entries.Count;
        writer.WriteStartElement("Borders");
        writer.WriteAttributeString("DataCount", CodeMapper.ToInvariantString(count));
        foreach (EntryInfo current in entries)
        {
            writer.WriteStartElement("Border");
            writer.WriteAttributeString("Name13", current.Name);
            writer.WriteAttributeString("Position13", CodeMapper.ToInvariantString(current.Id));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Shares WriteDifferentialFormat with WriteTableFormats; the two differ only in the source
    /// list and the wrapper element name, and each writes DataCount even for an empty list.
    /// </summary>
    private void WriteDifferentialFormats(XmlTextWriter XmlT, DocumentData document)
    {
        ArrayList dxfs2 = document.DifferentialFormats;
        int count2 = dxfs2.Count;
        XmlT.WriteStartElement("DxfStyles");
        XmlT.WriteAttributeString("DataCount", CodeMapper.ToInvariantString(count2));
        foreach (Filter2 current in dxfs2)
        {
            this.WriteDifferentialFormat(XmlT, current);
        }
        XmlT.WriteEndElement();
    }

    private void WriteTableFormats(XmlTextWriter XmlT, DocumentData document)
    {
        ArrayList tableStyle2 = document.TableFormats;
        int count2 = tableStyle2.Count;
        XmlT.WriteStartElement("TableStyles");
        XmlT.WriteAttributeString("DataCount", CodeMapper.ToInvariantString(count2));
        foreach (Filter2 current in tableStyle2)
        {
            this.WriteDifferentialFormat(XmlT, current);
        }
        XmlT.WriteEndElement();
    }

    /// <summary>
    /// Convenience overload that never writes an element for a non-indexed automatic color.
    /// </summary>
    internal static void WriteColor(XmlTextWriter xmlwriter2, PropertyBag dxf, string name)
    {
        WriteColor(xmlwriter2, dxf, name, false);
    }

    /// <summary>
    /// An automatic color that is not indexed produces either an Auto element, when writeAutomatic
    /// is true, or nothing; indexed colors are always written even when automatic. The color kind
    /// picks the attribute name and value form, and the tint attribute is added only when the tint
    /// is non-zero.
    /// </summary>
    private static void WriteColor(XmlTextWriter writer, PropertyBag color, string name, bool writeAutomatic)
    {
        if (color.IsAutomatic() && color.GetKind() != ColorKind2.Indexed)
        {
            if (writeAutomatic)
            {
                writer.WriteStartElement(name);
                writer.WriteAttributeString("Auto", "Auto13");
                writer.WriteEndElement();
            }
            return;
        }

        string text = null;
        string text2 = null;
        switch (color.GetKind())
        {
            case ColorKind2.Indexed:
            case ColorKind2.System:
                {
                    text = "ShadowColor";
                    text2 = CodeMapper.ToInvariantString(color.GetValue());
                    break;
                }
            case ColorKind2.Rgb:
                {
                    text = "Shading";
                    // Color.FromArgb treats the stored integer as a 32-bit ARGB value before it is
                    // turned into hex text.
                    text2 = "Shading" + CodeMapper.ToHexText(Color.FromArgb(color.GetValue()));
                    break;
                }
            case ColorKind2.Theme:
                {
                    text = "PatternColor";
                    text2 = CodeMapper.ToInvariantString(color.GetValue());
                    break;
                }
        }
        writer.WriteStartElement(name);
        writer.WriteAttributeString(text, text2);
        if (color.GetTint() != 0.0)
        {
            writer.WriteAttributeString("Versioned_26352E0B", CodeMapper.ToInvariantString(color.GetTint()));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A null edge writes nothing. Otherwise the element is always written, with the style
    /// attribute omitted when the style is null or "StyleName12" and the color child omitted when
    /// automatic. Example: an edge with style "StyleName12" and an automatic color yields an empty
    /// element.
    /// </summary>
    private void WriteBorderEdge(XmlTextWriter writer, FieldSettings edge, string name)
    {
        if (edge != null)
        {
            writer.WriteStartElement(name);
            if (edge.Style != null && edge.Style != "StyleName12")
            {
                writer.WriteAttributeString("Name", edge.Style);
            }
            if (!edge.Color.IsAutomatic())
            {
                WriteColor(writer, edge.Color, "FontColor");
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one differential or table format. An Id of -1 is written as "StyleName13"; XfId
    /// appears only when the state maps format.Key; ParentId and DefaultCustom are omitted at -1;
    /// Dxf appears only for cell formats. All attributes are written before the alignment and
    /// protection children.
    /// </summary>
    private void WriteDifferentialFormat(XmlTextWriter writer, Filter2 format)
    {
        writer.WriteStartElement("NamedStyle2");
        string id = CodeMapper.ToInvariantString(format.Id);
        if (format.Id == -1)
        {
            id = "StyleName13";
        }
        writer.WriteAttributeString("ID", id);
        if (this._state.FormatIndexes.ContainsKey(format.Key))
        {
            // The mapped value is unboxed to int, so the state's map must store boxed integers for
            // each key.
            int index = (int)this._state.FormatIndexes[format.Key];
            writer.WriteAttributeString("XfId", CodeMapper.ToInvariantString(index));
        }
        if (format.ParentId != -1)
        {
            writer.WriteAttributeString("ParentId", CodeMapper.ToInvariantString(format.ParentId));
        }
        if (format.DefaultId != -1)
        {
            writer.WriteAttributeString("DefaultCustom", CodeMapper.ToInvariantString(format.DefaultId));
        }
        if (format.IsCellFormat)
        {
            writer.WriteAttributeString("Dxf", CodeMapper.ToInvariantString(format.DxfId));
        }

        CellFormat7 cellFormat = format.Format;
        // The two branches are inverses: cell formats mark each included part with Apply13, while
        // other formats mark each excluded part with Skip13. Example: a non-cell format that
        // includes only the font gets Skip13 for number format, fill, border, alignment and
        // protection, and no ApplyFont attribute.
        if (format.IsCellFormat)
        {
            if (cellFormat.IncludesNumberFormat())
            {
                writer.WriteAttributeString("ApplyNumberFormat", "Apply13");
            }
            if (cellFormat.IncludesFont())
            {
                writer.WriteAttributeString("ApplyFont", "Apply13");
            }
            if (cellFormat.IncludesFill())
            {
                writer.WriteAttributeString("ApplyFill", "Apply13");
            }
            if (cellFormat.IncludesBorder())
            {
                writer.WriteAttributeString("ApplyBorder", "Apply13");
            }
            if (cellFormat.IncludesAlignment())
            {
                writer.WriteAttributeString("ApplyAlignment", "Apply13");
            }
            if (cellFormat.IncludesProtection())
            {
                writer.WriteAttributeString("ApplyProtection", "Apply13");
            }
        }
        else
        {
            if (!cellFormat.IncludesNumberFormat())
            {
                writer.WriteAttributeString("ApplyNumberFormat", "Skip13");
            }
            if (!cellFormat.IncludesFont())
            {
                writer.WriteAttributeString("ApplyFont", "Skip13");
            }
            if (!cellFormat.IncludesFill())
            {
                writer.WriteAttributeString("ApplyFill", "Skip13");
            }
            if (!cellFormat.IncludesBorder())
            {
                writer.WriteAttributeString("ApplyBorder", "Skip13");
            }
            if (!cellFormat.IncludesAlignment())
            {
                writer.WriteAttributeString("ApplyAlignment", "Skip13");
            }
            if (!cellFormat.IncludesProtection())
            {
                writer.WriteAttributeString("ApplyProtection", "Skip13");
            }
        }

        if (format.Format.IsQuotePrefixed())
        {
            writer.WriteAttributeString("QuotePrefix", "QuotePrefix13");
        }
        if (format.HasAlignment)
        {
            // Passing false selects the bool overload of WriteAlignment, which leaves out default
            // values instead of consulting specified flags.
            this.WriteAlignment(writer, format.Alignment, false);
        }
        if (format.HasProtection)
        {
            this.WriteProtection(writer, format.Protection, false);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each attribute is written only when the format marks that alignment part as specified;
    /// horizontal and vertical also need a non-null value. Rotation and indent are written even at
    /// zero once flagged.
    /// </summary>
    private void WriteAlignment(XmlTextWriter writer, ShapeProperties2 alignment, CellFormat7 format)
    {
        writer.WriteStartElement("FT");
        if (alignment.Horizontal != null && format.IsSpecified(ColorFlag.AlignHorizontal))
        {
            writer.WriteAttributeString("Validation13", alignment.Horizontal);
        }
        if (alignment.Vertical != null && format.IsSpecified(ColorFlag.AlignVertical))
        {
            writer.WriteAttributeString("Condition13", alignment.Vertical);
        }
        if (format.IsSpecified(ColorFlag.AlignRotation))
        {
            writer.WriteAttributeString("Type", CodeMapper.ToInvariantString(alignment.Rotation));
        }
        if (format.IsSpecified(ColorFlag.AlignWrapText))
        {
            writer.WriteAttributeString("Wrap13", "Wrap13");
        }
        if (format.IsSpecified(ColorFlag.AlignIndent))
        {
            writer.WriteAttributeString("HourOffset", CodeMapper.ToInvariantString(alignment.Indent));
        }
        if (format.IsSpecified(ColorFlag.AlignShrinkToFit))
        {
            writer.WriteAttributeString("Shrink13", "Shrink13");
        }
        if (format.IsSpecified(ColorFlag.AlignReadingOrder))
        {
            writer.WriteAttributeString("XlInt13", CodeMapper.ToReadingOrderText(alignment.ReadingOrder));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// With writeAll true every attribute is written; otherwise default values are skipped:
    /// horizontal or vertical equal to "StyleName13", rotation or indent of zero or less, wrap and
    /// shrink that are off, and a reading order of 0. Example: rotation 0 and indent 2 with
    /// writeAll false yields Indent as HourOffset "2" and no rotation attribute.
    /// </summary>
    private void WriteAlignment(XmlTextWriter writer, ShapeProperties2 alignment, bool writeAll)
    {
        writer.WriteStartElement("FT");
        if (alignment.Horizontal != null && (writeAll || alignment.Horizontal != "StyleName13"))
        {
            writer.WriteAttributeString("reservedisusedofficial16", alignment.Horizontal);
        }
        if (alignment.Vertical != null && (writeAll || alignment.Vertical != "StyleName13"))
        {
            writer.WriteAttributeString("reservedisusedofficial15", alignment.Vertical);
        }
        if (writeAll || alignment.Rotation > 0)
        {
            writer.WriteAttributeString("Type", CodeMapper.ToInvariantString(alignment.Rotation));
        }
        if (writeAll || alignment.WrapText)
        {
            writer.WriteAttributeString("reservedisusedofficial14", "t");
        }
        if (writeAll || alignment.Indent > 0)
        {
            writer.WriteAttributeString("HourOffset", CodeMapper.ToInvariantString(alignment.Indent));
        }
        if (writeAll || alignment.ShrinkToFit)
        {
            writer.WriteAttributeString("reservedisusedofficial13", "t");
        }
        if (writeAll || alignment.ReadingOrder != 0)
        {
            writer.WriteAttributeString("reservedisusedofficial", CodeMapper.ToReadingOrderText(alignment.ReadingOrder));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A null protection writes nothing at all. With writeAll true both attributes are always
    /// written; otherwise the first appears only when hidden and the second only when not locked.
    /// </summary>
    private void WriteProtection(XmlTextWriter writer, BorderStyle2 protection, bool writeAll)
    {
        if (protection == null)
        {
            return;
        }
        writer.WriteStartElement("FT");
        if (writeAll || protection.IsHidden)
        {
            writer.WriteAttributeString("Customize13", "Customize13");
        }
        if (writeAll || !protection.IsLocked)
        {
            writer.WriteAttributeString("Stream13", "Stream13");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Skips the section when the workbook has no cell formats. The loop rereads Count on each pass
    /// while DataCount uses the count taken up front, and each format is written with a null
    /// prefix, giving a plain XF element.
    /// </summary>
    private void WriteCellFormats(XmlTextWriter XmlT)
    {
        ChartCollection xfs2 = this._context.GetWorkbook().GetFormats();
        int count2 = xfs2.Count;
        if (count2 == 0)
        {
            return;
        }
        XmlT.WriteStartElement("XFs");
        XmlT.WriteAttributeString("DataCount", CodeMapper.ToInvariantString(count2));
        int num = 0;
        while (num < xfs2.Count)
        {
            CellFormat7 csf2 = xfs2.GetItem(num);
            this.WriteCellFormat(XmlT, csf2, null);
            num++;
        }
        XmlT.WriteEndElement();
    }

    /// <summary>
    /// Writes only the font parts the format marks as specified. For bold, italic and strike an
    /// explicit off state is kept as a Value of "Off13" rather than omitted; size and name are
    /// never written by this overload; and the color passes writeAutomatic true, so an automatic
    /// color still produces an Auto element.
    /// </summary>
    internal static void WriteFont(CellFormat7 format, FontInfo2 font, System.Xml.XmlTextWriter writer, string schemeName)
    {
        if (format.IsSpecified(ColorFlag.FontBold))
        {
            if (font.IsBold())
            {
                writer.WriteElementString("Bold", null);
            }
            else
            {
                WriteValueElement(writer, "Bold", "Off13");
            }
        }
        if (format.IsSpecified(ColorFlag.FontItalic))
        {
            if (font.IsItalic())
            {
                writer.WriteElementString("Italic", null);
            }
            else
            {
                WriteValueElement(writer, "Italic", "Off13");
            }
        }
        if (format.IsSpecified(ColorFlag.FontUnderline))
        {
            WriteValueElement(writer, "Underline", CodeMapper.ToUnderlineText(font.GetUnderline()));
        }
        if (format.IsSpecified(ColorFlag.FontStrikeout))
        {
            if (font.IsStrikeout())
            {
                writer.WriteElementString("Strike", null);
            }
            else
            {
                WriteValueElement(writer, "Strike", "Off13");
            }
        }
        // Needs both the flag and a superscript or subscript setting; when both settings are true
        // Subscript is written.
        if (format.IsSpecified(ColorFlag.FontVerticalAlignment) && (font.IsSuperscript() || font.IsSubscript()))
        {
            string text = null;
            if (font.IsSuperscript())
            {
                text = "Superscript";
            }
            if (font.IsSubscript())
            {
                text = "Subscript";
            }
            writer.WriteStartElement("VerticalAlign");
            writer.WriteAttributeString("Value", text);
            writer.WriteEndElement();
        }
        if (format.IsSpecified(ColorFlag.FontFamily))
        {
            WriteValueElement(writer, "Family", CodeMapper.ToInvariantString(font.GetFamily()));
        }
        if (format.IsSpecified(ColorFlag.FontScheme) && font.GetScheme() != null)
        {
            WriteValueElement(writer, schemeName, CodeMapper.ToSchemeText(font.GetScheme()));
        }
        if (format.IsSpecified(ColorFlag.FontCharset))
        {
            WriteValueElement(writer, "Charset", CodeMapper.ToInvariantString(font.GetCharset()));
        }
        if (format.IsSpecified(ColorFlag.FontColor))
        {
            WriteColor(writer, font.Color, "Color", true);
        }
    }

    /// <summary>
    /// Writes a single element whose only content is a Value attribute.
    /// </summary>
    private static void WriteValueElement(XmlTextWriter writer, string name, string value)
    {
        writer.WriteStartElement(name);
        writer.WriteAttributeString("Value", value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Pattern parts are written only when their fill flags are set, with no automatic-color check
    /// beyond WriteColor's own. A gradient fill ignores the flags and is written in full.
    /// </summary>
    private void WriteFill(CellFormat7 format, XmlTextWriter writer, EntryData fill)
    {
        writer.WriteStartElement("XF");
        if (fill.Gradient == null)
        {
            writer.WriteStartElement("FT");
            if (format.IsSpecified(ColorFlag.FillPattern))
            {
                writer.WriteAttributeString("Name", fill.Pattern.PatternType);
            }
            if (format.IsSpecified(ColorFlag.FillForeground))
            {
                WriteColor(writer, fill.Pattern.ForegroundColor, "TableStyleElement");
            }
            if (format.IsSpecified(ColorFlag.FillBackground))
            {
                WriteColor(writer, fill.Pattern.BackgroundColor, "GlobalStyle");
            }
            writer.WriteEndElement();
        }
        else
        {
            this.WriteGradient(writer, fill);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one cell format in the order font, number format, fill, alignment, border,
    /// protection. A non-null prefix is prepended to the element name, so prefix "x" gives "xXF".
    /// </summary>
    internal void WriteCellFormat(XmlTextWriter XmlT, CellFormat7 csf, string prefix)
    {
        if (prefix == null)
        {
            XmlT.WriteStartElement("XF");
        }
        else
        {
            XmlT.WriteStartElement(prefix + "XF");
        }

        // The font is written only when the format has a font source and marks the font as
        // specified.
        if (csf.GetFontSource() != null && csf.IsSpecified(ColorFlag.Font))
        {
            XmlT.WriteStartElement("Font");
            WriteFont(csf, csf.GetFontInfo(), XmlT, "Scheme");
            XmlT.WriteEndElement();
        }

        if (csf.IsSpecified(ColorFlag.NumberFormat))
        {
            int index = csf.GetNumberFormatIndex();
            // Indexes -1 and 0 write no number format. When the format has no code of its own,
            // indexes of 59 or more get an empty Code attribute and lower ones get
            // CodeMapper.FormatRecordName. Example: index 14 without a code uses
            // FormatRecordName(14), and index 164 without a code writes an empty Code.
            if (index != -1 && index != 0)
            {
                XmlT.WriteStartElement("NumberFormat");
                XmlT.WriteAttributeString("ID", CodeMapper.ToInvariantString(index));
                string code = csf.GetNumberFormatCode();
                if (code == null || code.Length == 0)
                {
                    if (index >= 59)
                    {
                        code = "";
                    }
                    else
                    {
                        code = CodeMapper.FormatRecordName(index);
                    }
                }
                XmlT.WriteAttributeString("Code", code);
                XmlT.WriteEndElement();
            }
        }

        // A fill is written when any of the three fill flags is set or the format reports a fill,
        // using an EntryData built from the format.
        if (csf.IsSpecified(ColorFlag.FillPattern) || csf.IsSpecified(ColorFlag.FillForeground)
            || csf.IsSpecified(ColorFlag.FillBackground) || csf.HasFill())
        {
            EntryData fill = EntryData.FromFormat(csf);
            this.WriteFill(csf, XmlT, fill);
        }

        if (csf.IsSpecified(ColorFlag.Alignment))
        {
            // Alignment is skipped when no alignment data can be built from the format.
            ShapeProperties2 alignment = ShapeProperties2.FromFormat(csf);
            if (alignment != null)
            {
                this.WriteAlignment(XmlT, alignment, csf);
            }
        }

        // The Border element is written whenever a border source exists, even when the Border flag
        // is not set; in that case only the horizontal and vertical edges, if present, appear
        // inside it.
        if (csf.GetBorderSource() != null)
        {
            Hyperlink border = Hyperlink.FromFormat(csf);
            XmlT.WriteStartElement("Border");
            if (csf.IsSpecified(ColorFlag.Border))
            {
                // The diagonal attributes are written when BorderDiagonal is specified and the
                // matching DiagonalDown or DiagonalUp flag is not specified.
                if (csf.IsSpecified(ColorFlag.BorderDiagonal) && !csf.IsSpecified(ColorFlag.DiagonalDown))
                {
                    XmlT.WriteAttributeString("Bold13", "Bold13");
                }
                if (csf.IsSpecified(ColorFlag.BorderDiagonal) && !csf.IsSpecified(ColorFlag.DiagonalUp))
                {
                    XmlT.WriteAttributeString("Italic13", "Italic13");
                }
                if (csf.IsSpecified(ColorFlag.BorderLeft))
                {
                    this.WriteBorderEdge(XmlT, border.Left, "Name");
                }
                if (csf.IsSpecified(ColorFlag.BorderRight))
                {
                    this.WriteBorderEdge(XmlT, border.Right, "Color");
                }
                if (csf.IsSpecified(ColorFlag.BorderTop))
                {
                    this.WriteBorderEdge(XmlT, border.Top, "Size");
                }
                if (csf.IsSpecified(ColorFlag.BorderBottom))
                {
                    this.WriteBorderEdge(XmlT, border.Bottom, "Type");
                }
                // The diagonal edge is written when any of the three diagonal flags is specified.
                if (csf.IsSpecified(ColorFlag.BorderDiagonal) || csf.IsSpecified(ColorFlag.DiagonalUp)
                    || csf.IsSpecified(ColorFlag.DiagonalDown))
                {
                    this.WriteBorderEdge(XmlT, border.Diagonal, "Style");
                }
            }
            // Horizontal and vertical edges do not depend on any flag; they are written whenever
            // present.
            if (border.Horizontal != null)
            {
                this.WriteBorderEdge(XmlT, border.Horizontal, "Horizontal");
            }
            if (border.Vertical != null)
            {
                this.WriteBorderEdge(XmlT, border.Vertical, "Vertical");
            }
            XmlT.WriteEndElement();
        }

        // Protection is written with writeAll true, so once specified both of its attributes are
        // always emitted.
        if (csf.IsSpecified(ColorFlag.Protection))
        {
            BorderStyle2 protection = BorderStyle2.FromFormat(csf);
            this.WriteProtection(XmlT, protection, true);
        }

        XmlT.WriteEndElement();
    }
}
