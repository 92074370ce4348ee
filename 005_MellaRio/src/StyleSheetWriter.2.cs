/*
 * Serializes a workbook's style data into a SpreadsheetML styleSheet document through an
 * XmlTextWriter. WriteStyleSheet is the only entry that sets up shared state: it builds a
 * WriterContext from the workbook and then emits each section in a fixed order. Fonts come from
 * that context, while fills, borders, both xf lists and the named cell styles come from the style
 * table given to the constructor. Number formats, differential formats, table styles and the
 * palette are read from the workbook's style data. Small static helpers for fonts, colors and
 * single-value elements are shared by the full records and the differential (dxf) records.
 */
using System.Collections;
using System.Drawing;
using System.Xml;

internal partial class StyleSheetWriter
{
    /// <summary>
    /// Source of style data, palette, number formats and extended parts; set once by the
    /// constructor.
    /// </summary>
    private Workbook3 workbook;
    /// <summary>
    /// Rebuilt at the start of every WriteStyleSheet call; WriteFonts and WriteXf read its font
    /// list and font index map, so they fail or use stale data if called before it is set.
    /// </summary>
    private WriterContext context;
    /// <summary>
    /// Supplies the fill, border, cellStyleXfs, cellXfs and cellStyles lists whose positions the xf
    /// records refer to by index.
    /// </summary>
    private SharedStringTable styleTable;

    internal StyleSheetWriter(Workbook3 workbook, SharedStringTable styleTable)
    {
        this.workbook = workbook;
        this.styleTable = styleTable;
    }

    /// <summary>
    /// The sections are written in the sequence the styleSheet schema requires (numFmts, fonts,
    /// fills, borders, cellStyleXfs, cellXfs, cellStyles, dxfs, tableStyles, colors, extLst), so
    /// reordering these calls produces a document that does not follow that sequence.
    /// </summary>
    internal void WriteStyleSheet(XmlTextWriter writer)
    {
        // Must run before WriteFonts and WriteCellXfs, which look up fonts and font indexes in
        // this context.
        this.context = WriterContext.Create(this.workbook);
        // The true argument writes standalone="yes" in the XML declaration.
        writer.WriteStartDocument(true);
        writer.WriteStartElement("styleSheet");
        // Namespace attributes have to follow the start tag directly, before any child element is
        // opened.
        this.WriteNamespaces(writer);
        this.WriteNumberFormats(writer);
        this.WriteFonts(writer);
        this.WriteFills(writer, this.styleTable);
        this.WriteBorders(writer, this.styleTable);
        this.WriteCellStyleXfs(writer, this.styleTable);
        this.WriteCellXfs(writer, this.styleTable);
        this.WriteCellStyles(writer, this.styleTable);
        this.WriteDifferentialFormats(writer);
        this.WriteTableStyles(writer);
        this.WriteIndexedColors(writer);
        this.WriteExtensionList(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Writes the default namespace for strict or transitional mode, then repeats any extra
    /// attributes stored under the StyleNamespaces part, so namespace declarations kept from input
    /// survive a round trip.
    /// </summary>
    private void WriteNamespaces(XmlTextWriter writer)
    {
        if (ValueFormatter.IsStrictMode)
        {
            writer.WriteAttributeString("xmlns", ValueFormatter.StrictNamespace);
        }
        else
        {
            writer.WriteAttributeString("xmlns", ValueFormatter.TransitionalNamespace);
        }
        // With no extended data or no stored attribute list, only the default namespace is
        // written.
        if (this.workbook.ExtendedData == null)
        {
            return;
        }
        object attributes = this.workbook.ExtendedData.Parts.Get(PartKind.StyleNamespaces);
        if (attributes == null)
        {
            return;
        }
        // The stored part is expected to be an ArrayList of ExtensionAttribute; any other type
        // makes this cast throw.
        foreach (ExtensionAttribute attribute in (ArrayList)attributes)
        {
            writer.WriteAttributeString(attribute.Name, attribute.Value);
        }
    }

    /// <summary>
    /// Copies a stored extension list into the output as is; nothing is written when there is no
    /// extended data or no stored string.
    /// </summary>
    private void WriteExtensionList(XmlTextWriter writer)
    {
        if (this.workbook.ExtendedData == null)
        {
            return;
        }
        object extensionList = this.workbook.ExtendedData.Parts.Get(PartKind.StyleExtensions);
        if (extensionList != null)
        {
            // WriteRaw does no escaping, so the stored string must already be well-formed XML for
            // the document to stay valid.
            writer.WriteRaw((string)extensionList);
        }
    }

    /// <summary>
    /// Emits tableStyles only when the style data has a collection; the count attribute and the
    /// default table and pivot style names come from that collection, followed by one tableStyle
    /// per item in index order.
    /// </summary>
    private void WriteTableStyles(XmlTextWriter writer)
    {
        SheetName tableStyles = this.workbook.GetStyleData().GetTableStyles();
        if (tableStyles == null)
        {
            return;
        }
        int count = tableStyles.Count;
        writer.WriteStartElement("tableStyles");
        writer.WriteAttributeString("count", ValueFormatter.FormatInt(count));
        string defaultTableStyle = tableStyles.GetDefaultTableStyle();
        if (defaultTableStyle != null)
        {
            writer.WriteAttributeString("defaultTableStyle", defaultTableStyle);
        }
        if (tableStyles.GetDefaultPivotStyle() != null)
        {
            writer.WriteAttributeString("defaultPivotStyle", tableStyles.GetDefaultPivotStyle());
        }
        for (int i = 0; i < count; i++)
        {
            CellValueObject tableStyle = tableStyles.GetItem(i);
            this.WriteTableStyle(tableStyle, writer);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one tableStyle with its name. The pivot and table flags are written only when false,
    /// as "0", so a style usable for both gets neither attribute. The count attribute and child
    /// elements appear only when the element list is non-empty.
    /// </summary>
    private void WriteTableStyle(CellValueObject tableStyle, XmlTextWriter writer)
    {
        writer.WriteStartElement("tableStyle");
        writer.WriteAttributeString("name", tableStyle.GetName());
        if (!tableStyle.IsPivot())
        {
            writer.WriteAttributeString("pivot", "0");
        }
        if (!tableStyle.IsTable())
        {
            writer.WriteAttributeString("table", "0");
        }
        ShapeProperties elements = tableStyle.GetElements();
        if (elements != null && elements.Count != 0)
        {
            int count = elements.Count;
            writer.WriteAttributeString("count", ValueFormatter.FormatInt(count));
            for (int i = 0; i < count; i++)
            {
                ChartSeries2 element = elements.GetItem(i);
                MergeSource type = element.GetElementType();
                // For a style that is pivot-only or neither table nor pivot, two table-specific
                // element types are mapped to their general counterparts before writing. For
                // example, a pivot style holding TableFirstColumnStripe is written with the
                // FirstColumnStripe type.
                if (tableStyle.IsPivot() || !tableStyle.IsTable())
                {
                    if (type == MergeSource.TableFirstColumnStripe)
                    {
                        type = MergeSource.FirstColumnStripe;
                    }
                    else if (type == MergeSource.TableLastHeaderCell)
                    {
                        type = MergeSource.LastHeaderCell;
                    }
                }
                writer.WriteStartElement("tableStyleElement");
                writer.WriteAttributeString("type", ValueFormatter.Format(type));
                // A size of 1 is omitted, and so is a dxfId of -1, which marks an element with no
                // differential format.
                if (element.GetSize() != 1)
                {
                    writer.WriteAttributeString("size", ValueFormatter.FormatInt(element.GetSize()));
                }
                if (element.DxfId != -1)
                {
                    writer.WriteAttributeString("dxfId", ValueFormatter.FormatInt(element.DxfId));
                }
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the indexedColors palette with entries 0 through 63; index 64 is never emitted here.
    /// </summary>
    private void WriteIndexedColors(XmlTextWriter writer)
    {
        writer.WriteStartElement("colors");
        writer.WriteStartElement("indexedColors");
        this.WriteIndexedColorRange(writer, 0, 64);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads each palette color from start up to, but not including, end. Every value gets an "FF"
    /// prefix in place of the first two characters of the ValueConverter3 output, so the written
    /// alpha byte is always FF whatever the color's own alpha.
    /// </summary>
    private void WriteIndexedColorRange(XmlTextWriter writer, int start, int end)
    {
        for (int i = start; i < end; i++)
        {
            Color color = this.workbook.GetStyleData().GetPalette().GetColor(i);
            int argb = color.ToArgb();
            string rgb = "FF" + ValueConverter3.FormatIntegerSenary(argb).Substring(2);
            writer.WriteStartElement("rgbColor");
            writer.WriteAttributeString("rgb", rgb);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the custom number formats with their id and format code. The whole numFmts element is
    /// skipped when the list is empty.
    /// </summary>
    private void WriteNumberFormats(XmlTextWriter writer)
    {
        ArrayList numberFormats = this.workbook.GetStyleData().GetNumberFormats();
        int count = numberFormats.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement("numFmts");
        writer.WriteAttributeString("count", ValueFormatter.FormatInt(count));
        foreach (NamedItem numberFormat in numberFormats)
        {
            writer.WriteStartElement("numFmt");
            writer.WriteAttributeString("numFmtId", ValueFormatter.FormatInt(numberFormat.GetId()));
            writer.WriteAttributeString("formatCode", numberFormat.GetFormatCode());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the child elements of a font record in a fixed order: b, i, u, strike, vertAlign, sz,
    /// color, the name element, family and scheme. The caller chooses the element name used for the
    /// font name; WriteFonts passes "name".
    /// </summary>
    internal static void WriteCellFormat(CellContent font, XmlTextWriter writer, string nameElement)
    {
        if (font.IsBold())
        {
            writer.WriteElementString("b", null);
        }
        if (font.IsItalic())
        {
            writer.WriteElementString("i", null);
        }
        // An underline value of 0 means no underline and writes no u element.
        if (font.GetUnderline() != 0)
        {
            writer.WriteStartElement("u");
            writer.WriteAttributeString("val", ValueFormatter.FormatEnum(font.GetUnderline()));
            writer.WriteEndElement();
        }
        if (font.IsStrikeout())
        {
            writer.WriteElementString("strike", null);
        }
        // When both flags are set, the later assignment wins, so subscript overrides superscript.
        if (font.IsSuperscript() || font.IsSubscript())
        {
            string position = null;
            if (font.IsSuperscript())
            {
                position = "superscript";
            }
            if (font.IsSubscript())
            {
                position = "subscript";
            }
            writer.WriteStartElement("vertAlign");
            writer.WriteAttributeString("val", position);
            writer.WriteEndElement();
        }
        // Size and family are written for every font; color, name and scheme only when present or
        // not default.
        writer.WriteStartElement("sz");
        writer.WriteAttributeString("val", ValueFormatter.Format(font.GetSize()));
        writer.WriteEndElement();
        if (!font.Color.IsDefault())
        {
            WriteColorElement(writer, font.Color, "color");
        }
        if (font.GetFontName() != null)
        {
            writer.WriteStartElement(nameElement);
            // The font name goes through ValueFormatter.EscapeText before WriteAttributeString.
            writer.WriteAttributeString("val", ValueFormatter.EscapeText(font.GetFontName()));
            writer.WriteEndElement();
        }
        writer.WriteStartElement("family");
        writer.WriteAttributeString("val", ValueFormatter.Format(font.GetFamily()));
        writer.WriteEndElement();
        if (font.GetScheme() != null)
        {
            writer.WriteStartElement("scheme");
            writer.WriteAttributeString("val", font.GetScheme());
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the fonts from the writer context in list order. WriteXf maps each xf's font key to
    /// an index through context.FontIndexes, so those indexes must match positions in this list.
    /// </summary>
    private void WriteFonts(XmlTextWriter writer)
    {
        ArrayList fonts = this.context.Fonts;
        writer.WriteStartElement("fonts");
        writer.WriteAttributeString("count", ValueFormatter.FormatInt(fonts.Count));
        foreach (CellContent font in fonts)
        {
            writer.WriteStartElement("font");
            WriteCellFormat(font, writer, "name");
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes every fill from the style table in order; xf records refer to these positions by
    /// fillId.
    /// </summary>
    private void WriteFills(XmlTextWriter writer, SharedStringTable table)
    {
        ArrayList fills = table.Fills;
        writer.WriteStartElement("fills");
        writer.WriteAttributeString("count", ValueFormatter.FormatInt(fills.Count));
        foreach (BorderSet2 fill in fills)
        {
            this.WriteFill(writer, fill);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A gradient fill, when present, takes precedence over the pattern.
    /// </summary>
    private void WriteFill(XmlTextWriter writer, BorderSet2 fill)
    {
        writer.WriteStartElement("fill");
        if (fill.Gradient != null)
        {
            this.WriteGradientFill(writer, fill);
        }
        else
        {
            writer.WriteStartElement("patternFill");
            string patternType = fill.Pattern.PatternType;
            // A null or any value other than "none" and "solid" writes the pattern type with only
            // the colors that are not default. "solid" always gets an fgColor call and a fixed
            // bgColor of indexed 64. "none" produces an empty patternFill element.
            if (patternType == null || (patternType != "none" && patternType != "solid"))
            {
                writer.WriteAttributeString("patternType", fill.Pattern.PatternType);
                if (!fill.Pattern.ForegroundColor.IsDefault())
                {
                    WriteColorElement(writer, fill.Pattern.ForegroundColor, "fgColor");
                }
                if (!fill.Pattern.BackgroundColor.IsDefault())
                {
                    WriteColorElement(writer, fill.Pattern.BackgroundColor, "bgColor");
                }
            }
            else if (patternType == "solid")
            {
                writer.WriteAttributeString("patternType", "solid");
                // If the foreground color is default but not indexed, WriteColorElement writes
                // nothing, so the solid fill can end up without an fgColor element.
                WriteColorElement(writer, fill.Pattern.ForegroundColor, "fgColor");
                writer.WriteStartElement("bgColor");
                writer.WriteAttributeString("indexed", "64");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Attributes equal to zero (degree, left, right, top, bottom) and a null type are left out.
    /// Each gradient stop pairs Positions[i] with Colors[i], so Colors needs at least as many
    /// entries as Positions.
    /// </summary>
    private void WriteGradientFill(XmlTextWriter writer, BorderSet2 fill)
    {
        BorderSide2 gradient = fill.Gradient;
        writer.WriteStartElement("gradientFill");
        if (gradient.Degree != 0)
        {
            writer.WriteAttributeString("degree", ValueFormatter.FormatInt(gradient.Degree));
        }
        if (gradient.Type != null)
        {
            writer.WriteAttributeString("type", gradient.Type);
        }
        if (gradient.Left != 0d)
        {
            writer.WriteAttributeString("left", ValueFormatter.Format(gradient.Left));
        }
        if (gradient.Right != 0d)
        {
            writer.WriteAttributeString("right", ValueFormatter.Format(gradient.Right));
        }
        if (gradient.Top != 0d)
        {
            writer.WriteAttributeString("top", ValueFormatter.Format(gradient.Top));
        }
        if (gradient.Bottom != 0d)
        {
            writer.WriteAttributeString("bottom", ValueFormatter.Format(gradient.Bottom));
        }
        if (gradient.Positions != null)
        {
            int count = gradient.Positions.Length;
            for (int i = 0; i < count; i++)
            {
                writer.WriteStartElement("stop");
                writer.WriteAttributeString("position", ValueFormatter.Format(gradient.Positions[i]));
                WriteColorElement(writer, gradient.Colors[i], "color");
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes each border with its optional diagonal flags and then its sides in the order left,
    /// right, top, bottom, diagonal; WriteBorderSide skips a null side.
    /// </summary>
    private void WriteBorders(XmlTextWriter writer, SharedStringTable table)
    {
        ArrayList borders = table.Borders;
        writer.WriteStartElement("borders");
        writer.WriteAttributeString("count", ValueFormatter.FormatInt(borders.Count));
        foreach (FillSet border in borders)
        {
            writer.WriteStartElement("border");
            if (border.DiagonalUp)
            {
                writer.WriteAttributeString("diagonalUp", "1");
            }
            if (border.DiagonalDown)
            {
                writer.WriteAttributeString("diagonalDown", "1");
            }
            this.WriteBorderSide(writer, border.Left, "left");
            this.WriteBorderSide(writer, border.Right, "right");
            this.WriteBorderSide(writer, border.Top, "top");
            this.WriteBorderSide(writer, border.Bottom, "bottom");
            this.WriteBorderSide(writer, border.Diagonal, "diagonal");
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes each named cell style with its name and xfId, which indexes into the cellStyleXfs
    /// list written earlier.
    /// </summary>
    private void WriteCellStyles(XmlTextWriter writer, SharedStringTable table)
    {
        ArrayList cellStyles = table.CellStyles;
        writer.WriteStartElement("cellStyles");
        writer.WriteAttributeString("count", ValueFormatter.FormatInt(cellStyles.Count));
        foreach (NumberFormat3 cellStyle in cellStyles)
        {
            writer.WriteStartElement("cellStyle");
            writer.WriteAttributeString("name", cellStyle.Name);
            writer.WriteAttributeString("xfId", ValueFormatter.FormatInt(cellStyle.XfId));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Style xfs go through the same WriteXf as cell xfs; IsCellXf on each record decides which
    /// attributes appear.
    /// </summary>
    private void WriteCellStyleXfs(XmlTextWriter writer, SharedStringTable table)
    {
        ArrayList formats = table.CellStyleXfs;
        writer.WriteStartElement("cellStyleXfs");
        writer.WriteAttributeString("count", ValueFormatter.FormatInt(formats.Count));
        foreach (DifferentialFormat xf in formats)
        {
            this.WriteXf(writer, xf);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Cell xfs are written in list order, and these positions are the style indexes cells refer
    /// to.
    /// </summary>
    private void WriteCellXfs(XmlTextWriter writer, SharedStringTable table)
    {
        ArrayList formats = table.CellXfs;
        writer.WriteStartElement("cellXfs");
        writer.WriteAttributeString("count", ValueFormatter.FormatInt(formats.Count));
        foreach (DifferentialFormat xf in formats)
        {
            this.WriteXf(writer, xf);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Default overload: a default non-indexed color writes nothing rather than an auto element.
    /// </summary>
    internal static void WriteColorElement(XmlTextWriter writer, ColorValue color, string elementName)
    {
        WriteColorElement(writer, color, elementName, false);
    }

    /// <summary>
    /// A default color is skipped unless its kind is Indexed. With writeAuto set it becomes
    /// auto="1" instead. Indexed and Known colors both map to the indexed attribute and theme
    /// colors to theme. RGB colors get "FF" prefixed to the formatted Color value. Tint is added
    /// only when it is nonzero.
    /// </summary>
    private static void WriteColorElement(XmlTextWriter writer, ColorValue color, string elementName, bool writeAuto)
    {
        if (color.IsDefault() && color.GetKind() != ValueKind4.Indexed)
        {
            if (writeAuto)
            {
                writer.WriteStartElement(elementName);
                writer.WriteAttributeString("auto", "1");
                writer.WriteEndElement();
            }
            return;
        }
        string attributeName = null;
        string attributeValue = null;
        switch (color.GetKind())
        {
            case ValueKind4.Indexed:
            case ValueKind4.Known:
                attributeName = "indexed";
                attributeValue = ValueFormatter.FormatInt(color.GetValue());
                break;
            case ValueKind4.Rgb:
                attributeName = "rgb";
                attributeValue = "FF" + ValueFormatter.Format(Color.FromArgb(color.GetValue()));
                break;
            case ValueKind4.Theme:
                attributeName = "theme";
                attributeValue = ValueFormatter.FormatInt(color.GetValue());
                break;
        }
        writer.WriteStartElement(elementName);
        writer.WriteAttributeString(attributeName, attributeValue);
        if (color.GetTint() != 0d)
        {
            writer.WriteAttributeString("tint", ValueFormatter.Format(color.GetTint()));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one side element, omitting the style attribute when it is null or "none" and the
    /// color when it is default. A side with neither still produces an empty element, which differs
    /// from a null side, which writes nothing.
    /// </summary>
    private void WriteBorderSide(XmlTextWriter writer, FormattedRun side, string elementName)
    {
        if (side == null)
        {
            return;
        }
        writer.WriteStartElement(elementName);
        if (side.Style != null && side.Style != "none")
        {
            writer.WriteAttributeString("style", side.Style);
        }
        if (!side.Color.IsDefault())
        {
            WriteColorElement(writer, side.Color, "color");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one xf record. A number format id of -1 is written as "0". fontId is written only
    /// when the font key is in the context's index map, and fillId and borderId are left out when
    /// they are -1.
    /// </summary>
    private void WriteXf(XmlTextWriter writer, DifferentialFormat xf)
    {
        writer.WriteStartElement("xf");
        string numberFormatId = ValueFormatter.FormatInt(xf.NumberFormatId);
        if (xf.NumberFormatId == -1)
        {
            numberFormatId = "0";
        }
        writer.WriteAttributeString("numFmtId", numberFormatId);
        if (this.context.FontIndexes.ContainsKey(xf.FontKey))
        {
            int fontId = (int)this.context.FontIndexes[xf.FontKey];
            writer.WriteAttributeString("fontId", ValueFormatter.FormatInt(fontId));
        }
        if (xf.FillId != -1)
        {
            writer.WriteAttributeString("fillId", ValueFormatter.FormatInt(xf.FillId));
        }
        if (xf.BorderId != -1)
        {
            writer.WriteAttributeString("borderId", ValueFormatter.FormatInt(xf.BorderId));
        }
        // Only cell xfs carry xfId, which points to their parent entry in cellStyleXfs.
        if (xf.IsCellXf)
        {
            writer.WriteAttributeString("xfId", ValueFormatter.FormatInt(xf.XfId));
        }
        // The apply flags are written in opposite senses. For example, a cell xf with only the
        // font flag set gets applyFont="1" alone. A style xf with the same flags gets "0" for the
        // other five and no applyFont.
        if (xf.IsCellXf)
        {
            CellComment applied = xf.ApplyFlags;
            if (applied.ApplyNumberFormat())
            {
                writer.WriteAttributeString("applyNumberFormat", "1");
            }
            if (applied.ApplyFont())
            {
                writer.WriteAttributeString("applyFont", "1");
            }
            if (applied.ApplyFill())
            {
                writer.WriteAttributeString("applyFill", "1");
            }
            if (applied.ApplyBorder())
            {
                writer.WriteAttributeString("applyBorder", "1");
            }
            if (applied.ApplyAlignment())
            {
                writer.WriteAttributeString("applyAlignment", "1");
            }
            if (applied.ApplyProtection())
            {
                writer.WriteAttributeString("applyProtection", "1");
            }
        }
        else
        {
            CellComment applied = xf.ApplyFlags;
            if (!applied.ApplyNumberFormat())
            {
                writer.WriteAttributeString("applyNumberFormat", "0");
            }
            if (!applied.ApplyFont())
            {
                writer.WriteAttributeString("applyFont", "0");
            }
            if (!applied.ApplyFill())
            {
                writer.WriteAttributeString("applyFill", "0");
            }
            if (!applied.ApplyBorder())
            {
                writer.WriteAttributeString("applyBorder", "0");
            }
            if (!applied.ApplyAlignment())
            {
                writer.WriteAttributeString("applyAlignment", "0");
            }
            if (!applied.ApplyProtection())
            {
                writer.WriteAttributeString("applyProtection", "0");
            }
        }
        // quotePrefix is written for either kind of xf when the flag is set.
        if (xf.ApplyFlags.IsQuotePrefix())
        {
            writer.WriteAttributeString("quotePrefix", "1");
        }
        if (xf.HasAlignment)
        {
            // Full xf records pass false, so only non-default alignment and protection values are
            // written.
            this.WriteAlignment(writer, xf.Alignment, false);
        }
        if (xf.HasProtection)
        {
            this.WriteProtection(writer, xf.Protection, false);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Alignment for differential records: an attribute is written only when its bit is set in the
    /// style. horizontal and vertical also need a non-null value. wrapText and shrinkToFit are
    /// always written as "1" when their bit is set.
    /// </summary>
    private void WriteAlignment(XmlTextWriter writer, TextRunProperties alignment, CellComment style)
    {
        writer.WriteStartElement("alignment");
        if (alignment.Horizontal != null && style.IsSet(ColorIndex2.HorizontalAlignment))
        {
            writer.WriteAttributeString("horizontal", alignment.Horizontal);
        }
        if (alignment.Vertical != null && style.IsSet(ColorIndex2.VerticalAlignment))
        {
            writer.WriteAttributeString("vertical", alignment.Vertical);
        }
        if (style.IsSet(ColorIndex2.Rotation))
        {
            writer.WriteAttributeString("textRotation", ValueFormatter.FormatInt(alignment.Rotation));
        }
        if (style.IsSet(ColorIndex2.WrapText))
        {
            writer.WriteAttributeString("wrapText", "1");
        }
        if (style.IsSet(ColorIndex2.Indent))
        {
            writer.WriteAttributeString("indent", ValueFormatter.FormatInt(alignment.Indent));
        }
        if (style.IsSet(ColorIndex2.ShrinkToFit))
        {
            writer.WriteAttributeString("shrinkToFit", "1");
        }
        if (style.IsSet(ColorIndex2.ReadingOrder))
        {
            writer.WriteAttributeString("readingOrder", ValueFormatter.FormatEnum(alignment.ReadingOrder));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Alignment for full xf records when isDifferential is false: defaults such as "general",
    /// "bottom", rotation 0, indent 0 and reading order 0 are left out. When isDifferential is
    /// true, every attribute except a null horizontal or vertical is written regardless of its
    /// value.
    /// </summary>
    private void WriteAlignment(XmlTextWriter writer, TextRunProperties alignment, bool isDifferential)
    {
        writer.WriteStartElement("alignment");
        if (alignment.Horizontal != null && (isDifferential || alignment.Horizontal != "general"))
        {
            writer.WriteAttributeString("horizontal", alignment.Horizontal);
        }
        if (alignment.Vertical != null && (isDifferential || alignment.Vertical != "bottom"))
        {
            writer.WriteAttributeString("vertical", alignment.Vertical);
        }
        if (isDifferential || alignment.Rotation > 0)
        {
            writer.WriteAttributeString("textRotation", ValueFormatter.FormatInt(alignment.Rotation));
        }
        if (isDifferential || alignment.WrapText)
        {
            writer.WriteAttributeString("wrapText", "1");
        }
        if (isDifferential || alignment.Indent > 0)
        {
            writer.WriteAttributeString("indent", ValueFormatter.FormatInt(alignment.Indent));
        }
        if (isDifferential || alignment.ShrinkToFit)
        {
            writer.WriteAttributeString("shrinkToFit", "1");
        }
        if (isDifferential || alignment.ReadingOrder != 0)
        {
            writer.WriteAttributeString("readingOrder", ValueFormatter.FormatEnum(alignment.ReadingOrder));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A null protection writes nothing. Otherwise hidden="1" is written only when hidden, and
    /// locked="0" only when unlocked, unless isDifferential is true, which writes both attributes.
    /// WriteStyleRecord is the caller that passes true.
    /// </summary>
    private void WriteProtection(XmlTextWriter writer, FontFlags protection, bool isDifferential)
    {
        if (protection == null)
        {
            return;
        }
        writer.WriteStartElement("protection");
        if (isDifferential || protection.IsHidden)
        {
            writer.WriteAttributeString("hidden", "1");
        }
        if (isDifferential || !protection.IsLocked)
        {
            writer.WriteAttributeString("locked", "0");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the differential formats as unprefixed dxf elements in index order, skipping the dxfs
    /// element when there are none. Table style elements refer to these positions through dxfId.
    /// </summary>
    private void WriteDifferentialFormats(XmlTextWriter writer)
    {
        CellStyleEntries formats = this.workbook.GetStyleData().GetDifferentialFormats();
        int count = formats.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement("dxfs");
        writer.WriteAttributeString("count", ValueFormatter.FormatInt(count));
        for (int i = 0; i < formats.Count; i++)
        {
            CellComment format = formats.GetItem(i);
            this.WriteStyleRecord(writer, format, null);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Differential counterpart of WriteCellFormat: only font properties whose bit is set in the
    /// style are written. A set but false bold, italic or strike flag is written as val="0", so it
    /// can turn the property off. A default font color becomes auto="1".
    /// </summary>
    internal static void WriteStyleProperty(CellComment style, CellContent font, XmlTextWriter writer, string nameElement)
    {
        if (style.IsSet(ColorIndex2.Bold))
        {
            if (font.IsBold())
            {
                writer.WriteElementString("b", null);
            }
            else
            {
                WriteValElement(writer, "b", "0");
            }
        }
        if (style.IsSet(ColorIndex2.Italic))
        {
            if (font.IsItalic())
            {
                writer.WriteElementString("i", null);
            }
            else
            {
                WriteValElement(writer, "i", "0");
            }
        }
        if (style.IsSet(ColorIndex2.Underline))
        {
            WriteValElement(writer, "u", ValueFormatter.FormatEnum(font.GetUnderline()));
        }
        if (style.IsSet(ColorIndex2.Strikeout))
        {
            if (font.IsStrikeout())
            {
                writer.WriteElementString("strike", null);
            }
            else
            {
                WriteValElement(writer, "strike", "0");
            }
        }
        // vertAlign needs both its bit and one of the script flags; a set bit with neither flag
        // writes nothing.
        if (style.IsSet(ColorIndex2.ScriptPosition) && (font.IsSuperscript() || font.IsSubscript()))
        {
            string position = null;
            if (font.IsSuperscript())
            {
                position = "superscript";
            }
            if (font.IsSubscript())
            {
                position = "subscript";
            }
            writer.WriteStartElement("vertAlign");
            writer.WriteAttributeString("val", position);
            writer.WriteEndElement();
        }
        if (style.IsSet(ColorIndex2.Charset))
        {
            WriteValElement(writer, "charset", ValueFormatter.FormatInt(font.GetCharset()));
        }
        if (style.IsSet(ColorIndex2.FontName) && font.GetFontName() != null)
        {
            WriteValElement(writer, nameElement, ValueFormatter.EscapeText(font.GetFontName()));
        }
        if (style.IsSet(ColorIndex2.FontFamily))
        {
            WriteValElement(writer, "family", ValueFormatter.Format(font.GetFamily()));
        }
        if (style.IsSet(ColorIndex2.FontColor))
        {
            WriteColorElement(writer, font.Color, "color", true);
        }
    }

    /// <summary>
    /// Writes an element whose only attribute is val.
    /// </summary>
    private static void WriteValElement(XmlTextWriter writer, string elementName, string value)
    {
        writer.WriteStartElement(elementName);
        writer.WriteAttributeString("val", value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Fill for a differential record: a gradient is written as in full fills. Otherwise each
    /// pattern attribute or color is written only when its bit is set in the style, so an unset
    /// pattern type leaves patternType out entirely.
    /// </summary>
    private void WriteDxfFill(CellComment style, XmlTextWriter writer, BorderSet2 fill)
    {
        writer.WriteStartElement("fill");
        if (fill.Gradient != null)
        {
            this.WriteGradientFill(writer, fill);
        }
        else
        {
            writer.WriteStartElement("patternFill");
            if (style.IsSet(ColorIndex2.PatternType))
            {
                writer.WriteAttributeString("patternType", fill.Pattern.PatternType);
            }
            if (style.IsSet(ColorIndex2.PatternColor))
            {
                WriteColorElement(writer, fill.Pattern.ForegroundColor, "fgColor");
            }
            if (style.IsSet(ColorIndex2.BackgroundColor))
            {
                WriteColorElement(writer, fill.Pattern.BackgroundColor, "bgColor");
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one dxf record. A non-null prefix is put in front of the element name, so callers can
    /// use this for prefixed dxf elements as well. Its sections (font, numFmt, fill, alignment,
    /// border, protection) are each written only when the style marks them as set.
    /// </summary>
    internal void WriteStyleRecord(XmlTextWriter writer, CellComment style, string prefix)
    {
        if (prefix == null)
        {
            writer.WriteStartElement("dxf");
        }
        else
        {
            writer.WriteStartElement(prefix + "dxf");
        }
        if (style.GetFont() != null && style.IsSet(ColorIndex2.Font))
        {
            writer.WriteStartElement("font");
            WriteStyleProperty(style, style.GetFontData(), writer, "name");
            writer.WriteEndElement();
        }
        if (style.IsSet(ColorIndex2.NumberFormat))
        {
            int numberFormatId = style.GetNumberFormatId();
            // Ids -1 and 0 write no numFmt. When no code is stored, ids from 59 up get an empty
            // formatCode and lower ids use the built-in code. For example, id 14 with no code uses
            // GetBuiltInFormatCode(14).
            if (numberFormatId != -1 && numberFormatId != 0)
            {
                writer.WriteStartElement("numFmt");
                writer.WriteAttributeString("numFmtId", ValueFormatter.FormatInt(numberFormatId));
                string formatCode = style.GetNumberFormatCode();
                if (formatCode == null || formatCode.Length == 0)
                {
                    if (numberFormatId >= 59)
                    {
                        formatCode = "";
                    }
                    else
                    {
                        formatCode = ValueFormatter.GetBuiltInFormatCode(numberFormatId);
                    }
                }
                writer.WriteAttributeString("formatCode", formatCode);
                writer.WriteEndElement();
            }
        }
        // A fill is built whenever any pattern bit is set or the style has a gradient.
        if (style.IsSet(ColorIndex2.PatternType) || style.IsSet(ColorIndex2.PatternColor) || style.IsSet(ColorIndex2.BackgroundColor) || style.HasGradientFill())
        {
            BorderSet2 fill = BorderSet2.FromStyle(style);
            this.WriteDxfFill(style, writer, fill);
        }
        if (style.IsSet(ColorIndex2.Alignment))
        {
            TextRunProperties alignment = TextRunProperties.FromStyle(style);
            // FromStyle may return null, in which case no alignment element is written even though
            // the bit is set.
            if (alignment != null)
            {
                this.WriteAlignment(writer, alignment, style);
            }
        }
        // The border element is opened whenever the style has border data, even if the Borders bit
        // is clear; in that case only vertical and horizontal sides can appear inside it.
        if (style.GetBorders() != null)
        {
            FillSet border = FillSet.FromStyle(style);
            writer.WriteStartElement("border");
            if (style.IsSet(ColorIndex2.Borders))
            {
                // The Diagonal bit alone writes both diagonalUp and diagonalDown. DiagonalDownOnly
                // suppresses diagonalUp, and DiagonalUpOnly suppresses diagonalDown.
                if (style.IsSet(ColorIndex2.Diagonal) && !style.IsSet(ColorIndex2.DiagonalDownOnly))
                {
                    writer.WriteAttributeString("diagonalUp", "1");
                }
                if (style.IsSet(ColorIndex2.Diagonal) && !style.IsSet(ColorIndex2.DiagonalUpOnly))
                {
                    writer.WriteAttributeString("diagonalDown", "1");
                }
                if (style.IsSet(ColorIndex2.BorderLeft))
                {
                    this.WriteBorderSide(writer, border.Left, "left");
                }
                if (style.IsSet(ColorIndex2.BorderRight))
                {
                    this.WriteBorderSide(writer, border.Right, "right");
                }
                if (style.IsSet(ColorIndex2.BorderTop))
                {
                    this.WriteBorderSide(writer, border.Top, "top");
                }
                if (style.IsSet(ColorIndex2.BorderBottom))
                {
                    this.WriteBorderSide(writer, border.Bottom, "bottom");
                }
                if (style.IsSet(ColorIndex2.Diagonal) || style.IsSet(ColorIndex2.DiagonalUpOnly) || style.IsSet(ColorIndex2.DiagonalDownOnly))
                {
                    this.WriteBorderSide(writer, border.Diagonal, "diagonal");
                }
            }
            // Vertical and horizontal sides are written whenever present, without checking any bit
            // in the style.
            if (border.Vertical != null)
            {
                this.WriteBorderSide(writer, border.Vertical, "vertical");
            }
            if (border.Horizontal != null)
            {
                this.WriteBorderSide(writer, border.Horizontal, "horizontal");
            }
            writer.WriteEndElement();
        }
        // Protection is passed with isDifferential true, so both hidden="1" and locked="0" are
        // written whatever the protection values are.
        if (style.IsSet(ColorIndex2.Protection))
        {
            FontFlags protection = FontFlags.FromStyle(style);
            this.WriteProtection(writer, protection, true);
        }
        writer.WriteEndElement();
    }
}
