internal partial class Excel2007Serializer
{
    /// <summary>
    /// Opens one element named by the caller, holding an indexed color, and closes it; the writer
    /// must be non-null and the name non-empty, and a null or empty name gives
    /// ArgumentOutOfRangeException rather than ArgumentNullException.
    /// </summary>
    private void WriteIndexedColor(System.Xml.XmlWriter writer, string elementName, MellaRio.ExcelColors color)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (elementName == null)
        {
            throw new System.ArgumentOutOfRangeException("");
        }
        if (elementName.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException("");
        }
        writer.WriteStartElement(elementName);
        // Only numeric values up to 65 are written as their number, and negative values also pass
        // this test; anything larger gets one fixed string in place of the number.
        if ((int)color <= 65)
        {
            writer.WriteAttributeString("", ((int)color).ToString());
        }
        else
        {
            writer.WriteAttributeString("", "");
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one self-closed element that carries the color's value, formatted through ToString
    /// with the given format string, plus its tint; it is reached from WriteColor when the color
    /// type is RGB.
    /// </summary>
    private void WriteRgbColor(System.Xml.XmlWriter writer, string elementName, MellaRio.OColor color)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (elementName == null)
        {
            throw new System.ArgumentOutOfRangeException("");
        }
        if (elementName.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException("");
        }
        writer.WriteStartElement(elementName);
        writer.WriteAttributeString("", color.Value.ToString(""));
        WriteDoubleAttribute(writer, "", color.Tint, 0.0);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Same shape as WriteRgbColor, but the value is written with the plain ToString, with no
    /// format string; WriteColor reaches it for theme colors.
    /// </summary>
    private void WriteThemeColor(System.Xml.XmlWriter writer, string elementName, MellaRio.OColor color)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (elementName == null)
        {
            throw new System.ArgumentOutOfRangeException("");
        }
        if (elementName.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException("");
        }
        writer.WriteStartElement(elementName);
        writer.WriteAttributeString("", color.Value.ToString());
        WriteDoubleAttribute(writer, "", color.Tint, 0.0);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Dispatches on ColorType so that each color is written as exactly one element under the
    /// caller's name.
    /// </summary>
    private void WriteColor(System.Xml.XmlWriter writer, string elementName, MellaRio.OColor color)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (elementName == null)
        {
            throw new System.ArgumentOutOfRangeException("");
        }
        if (elementName.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException("");
        }
        switch (color.ColorType)
        {
            case MellaRio.ColorType.Known:
                // The stored value is cast straight to ExcelColors, so a Known color's value must
                // be a number that WriteIndexedColor accepts as an index.
                WriteIndexedColor(writer, elementName, (MellaRio.ExcelColors)color.Value);
                return;
            case MellaRio.ColorType.RGB:
                WriteRgbColor(writer, elementName, color);
                return;
            case MellaRio.ColorType.Theme:
                WriteThemeColor(writer, elementName, color);
                return;
        }
        // Any ColorType other than Known, RGB or Theme ends here, so a new color type needs its
        // own case or every border using it will fail to serialize.
        throw new System.NotSupportedException();
    }
    /// <summary>
    /// Writes the borders container: two diagonal flags as attributes first, then one child per
    /// edge in the fixed order left, right, top, bottom, diagonal. All attributes must come before
    /// the first WriteBorder, because XmlWriter throws InvalidOperationException when an attribute
    /// follows child content.
    /// </summary>
    private void WriteBorders(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection borders)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (borders == null)
        {
            throw new System.ArgumentNullException("");
        }
        writer.WriteStartElement("");
        // Each flag is read from the border of its own diagonal direction, but only the DiagonalUp
        // entry is written as the diagonal child below.
        WriteBoolAttribute(writer, "", borders[MellaRio.BordersLineType.DiagonalUp].ShowDiagonalLine, false);
        WriteBoolAttribute(writer, "", borders[MellaRio.BordersLineType.DiagonalDown].ShowDiagonalLine, false);
        WriteBorder(writer, (MellaRio.Core.Spreadsheet.XlsBorder)borders[MellaRio.BordersLineType.EdgeLeft]);
        WriteBorder(writer, (MellaRio.Core.Spreadsheet.XlsBorder)borders[MellaRio.BordersLineType.EdgeRight]);
        WriteBorder(writer, (MellaRio.Core.Spreadsheet.XlsBorder)borders[MellaRio.BordersLineType.EdgeTop]);
        WriteBorder(writer, (MellaRio.Core.Spreadsheet.XlsBorder)borders[MellaRio.BordersLineType.EdgeBottom]);
        WriteBorder(writer, (MellaRio.Core.Spreadsheet.XlsBorder)borders[MellaRio.BordersLineType.DiagonalUp]);
        writer.WriteEndElement();
    }
    /// <summary>
    /// An edge whose index has no name is left out entirely; an edge with no line style is written
    /// as an empty element, with neither style nor color.
    /// </summary>
    private void WriteBorder(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsBorder border)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (border == null)
        {
            throw new System.ArgumentNullException("");
        }
        string text = ToBorderIndexName(border.BorderIndex);
        if (text == null)
        {
            return;
        }
        writer.WriteStartElement(text);
        // The style attribute is written before WriteColor adds its child element, which is the
        // order XmlWriter requires.
        if (border.LineStyle != MellaRio.LineStyleType.None)
        {
            writer.WriteAttributeString("", this.GetLineStyleName(border));
            this.WriteColor(writer, "", border.OColor);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Returns null as the signal to skip the edge, which WriteBorder checks before opening any
    /// element.
    /// </summary>
    private static string ToBorderIndexName(MellaRio.BordersLineType borderType)
    {
        string result = null;
        // The cast works by numeric value, so BordersLineType and XLSXBorderIndex must share the
        // same numbers; a value with no named member would make ToString return digits rather than
        // null.
        MellaRio.XLSXBorderIndex borderIndex = (MellaRio.XLSXBorderIndex)borderType;
        if (borderIndex != MellaRio.XLSXBorderIndex.none)
        {
            result = borderIndex.ToString();
        }
        return result;
    }
    /// <summary>
    /// Maps the line style to XLSXBorderLineStyle by numeric value, takes that member's name and
    /// passes it through ToCamelCase to get the written text.
    /// </summary>
    private string GetLineStyleName(MellaRio.Core.Spreadsheet.XlsBorder border)
    {
        MellaRio.XLSXBorderLineStyle lineStyle = (MellaRio.XLSXBorderLineStyle)border.LineStyle;
        string text = lineStyle.ToString();
        return ToCamelCase(text);
    }
    /// <summary>
    /// Writes the non-cell formats and returns a map from each format's own index to its position
    /// in the written list. For example, if the formats with indexes 0 and 3 are the only non-cell
    /// ones, the map is {0→0, 3→1}.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> WriteCellFormats(System.Xml.XmlWriter writer, int[] fillIds, int[] borderIds)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (fillIds == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (borderIds == null)
        {
            throw new System.ArgumentNullException("");
        }
        writer.WriteStartElement("");
        XfCollection innerExtFormats = this.workbook.InnerExtFormats;
        int styleCount = this.workbook.Styles.Count;
        // The count comes from workbook.Styles, not from the loop below, so it matches only if
        // Styles holds as many entries as there are non-cell formats here.
        writer.WriteAttributeString("", styleCount.ToString());
        System.Collections.Generic.Dictionary<int, int> dictionary = new System.Collections.Generic.Dictionary<int, int>();
        int nextIndex = 0;
        int index = 0;
        int count = innerExtFormats.Count;
        while (index < count)
        {
            CellFormat7 format = innerExtFormats.GetByIndex(index);
            if (!format.IsCellFormat())
            {
                // Passing a null map is allowed, because WriteCellFormat reads the map only for
                // cell formats.
                this.WriteCellFormat(writer, fillIds, borderIds, format, null, true);
                // Dictionary.Add throws ArgumentException if two non-cell formats share one index.
                dictionary.Add(format.GetIndex(), nextIndex);
                nextIndex++;
            }
            index++;
        }
        writer.WriteEndElement();
        return dictionary;
    }
    /// <summary>
    /// Writes the cell formats, and must run after WriteCellFormats because styleIndexMap is that
    /// method's result. The returned map sends each format index to its position here; unlike the
    /// other method, no count attribute is written.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> WriteCellFormatGroup(System.Xml.XmlWriter writer, int[] fillIds, int[] borderIds, System.Collections.Generic.Dictionary<int, int> styleIndexMap)
    {
        XfCollection innerExtFormats = this.workbook.InnerExtFormats;
        int count = innerExtFormats.Count;
        writer.WriteStartElement("");
        int nextIndex = 0;
        System.Collections.Generic.Dictionary<int, int> dictionary = new System.Collections.Generic.Dictionary<int, int>();
        int index = 0;
        while (index < count)
        {
            CellFormat7 format = innerExtFormats.GetByIndex(index);
            // A repeated index is skipped, so the first format that carries a given index wins and
            // keeps its position.
            if (format.IsCellFormat() && !dictionary.ContainsKey(format.GetIndex()))
            {
                dictionary.Add(format.GetIndex(), nextIndex);
                this.WriteCellFormat(writer, fillIds, borderIds, format, styleIndexMap, false);
                nextIndex++;
            }
            index++;
        }
        writer.WriteEndElement();
        return dictionary;
    }
    /// <summary>
    /// Writes one format entry: attributes first, then alignment and the node tree as child
    /// content. fillIds and borderIds are looked up by the format's own index, so each array must
    /// be longer than the largest index or IndexOutOfRangeException is thrown.
    /// </summary>
    private void WriteCellFormat(System.Xml.XmlWriter writer, int[] fillIds, int[] borderIds, CellFormat7 format, System.Collections.Generic.Dictionary<int, int> styleIndexMap, bool writeDefaults)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (fillIds == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (borderIds == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (format == null)
        {
            throw new System.ArgumentNullException("");
        }
        int formatIndex = format.GetIndex();
        writer.WriteStartElement("");
        writer.WriteAttributeString("", format.GetNumberFormatIndex().ToString());
        writer.WriteAttributeString("", format.GetFontIndex().ToString());
        writer.WriteAttributeString("", fillIds[formatIndex].ToString());
        writer.WriteAttributeString("", borderIds[formatIndex].ToString());
        if (format.IsCellFormat())
        {
            // The parent index is remapped to the parent's written position: a parent at index 3
            // that was written second becomes 1. A parent missing from the map is written as its
            // raw index, so a map with parent 3 but not 7 writes 1 and 7. For cell formats
            // styleIndexMap must be non-null.
            if (!styleIndexMap.TryGetValue(format.GetParentIndex(), out int value))
            {
                value = format.GetParentIndex();
            }
            writer.WriteAttributeString("", value.ToString());
        }
        // The six include flags pass writeDefaults on, which is true for non-cell formats and
        // false for cell formats, while the quote prefix always passes false.
        WriteBoolAttribute(writer, "", format.IncludeNumberFormat(), writeDefaults);
        WriteBoolAttribute(writer, "", format.IncludeFont(), writeDefaults);
        WriteBoolAttribute(writer, "", format.IncludeFill(), writeDefaults);
        WriteBoolAttribute(writer, "", format.IncludeBorder(), writeDefaults);
        WriteBoolAttribute(writer, "", format.IncludeAlignment(), writeDefaults);
        WriteBoolAttribute(writer, "", format.IncludeProtection(), writeDefaults);
        WriteBoolAttribute(writer, "", format.IsQuotePrefix(), false);
        this.WriteAlignment(writer, format);
        this.WriteNodeTree(writer, format);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes the alignment child only when some setting differs from the default; the horizontal
    /// and vertical names come from casting to the 2007 enums by numeric value.
    /// </summary>
    private void WriteAlignment(System.Xml.XmlWriter writer, CellFormat7 format)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("");
        }
        if (format == null)
        {
            throw new System.ArgumentNullException("");
        }
        // IsAlignmentDefault must test exactly the settings written below; otherwise the element
        // is dropped while it still holds a value, or written empty.
        if (this.IsAlignmentDefault(format))
        {
            return;
        }
        writer.WriteStartElement("");
        if (format.GetHorizontalAlignment() != MellaRio.HorizontalAlignType.General)
        {
            string horizontal = ((MellaRio.HAlign2007)format.GetHorizontalAlignment()).ToString();
            writer.WriteAttributeString("", horizontal);
        }
        if (format.GetVerticalAlignment() != MellaRio.VerticalAlignType.Bottom)
        {
            string vertical = ((MellaRio.VAlign2007)format.GetVerticalAlignment()).ToString();
            writer.WriteAttributeString("", vertical);
        }
        WriteIntAttribute(writer, "", format.GetRotation(), 0);
        WriteBoolAttribute(writer, "", format.IsWrapText(), false);
        WriteIntAttribute(writer, "", format.GetIndent(), 0);
        WriteBoolAttribute(writer, "", format.IsJustifyLastLine(), false);
        WriteBoolAttribute(writer, "", format.IsShrinkToFit(), false);
        WriteIntAttribute(writer, "", (int)format.GetReadingOrder(), 0);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Returns true only when every setting is at its default: General horizontal, Bottom vertical,
    /// zero indent, rotation and reading order, and no wrap, shrink or justify-last-line.
    /// </summary>
    private bool IsAlignmentDefault(CellFormat7 format)
    {
        if (format.GetHorizontalAlignment() != MellaRio.HorizontalAlignType.General
            || format.GetIndent() != 0
            || format.IsJustifyLastLine()
            || format.GetReadingOrder() != 0
            || format.IsShrinkToFit()
            || format.GetRotation() != 0
            || format.IsWrapText())
        {
            return false;
        }
        return format.GetVerticalAlignment() == MellaRio.VerticalAlignType.Bottom;
    }
}
