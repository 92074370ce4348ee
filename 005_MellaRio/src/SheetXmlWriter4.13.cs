internal partial class SheetXmlWriter4
{
    /// <summary>
    /// Builds the fills list for every extended format and writes it, returning an array that
    /// gives, for each format index, the position of its fill in the written list. Before the real
    /// fills, two fixed fills always take positions 0 and 1: one with pattern None and one with
    /// Percent10 and a BlackCustom pattern color. Equal fills are written once and share a
    /// position, found through the dictionary's equality for XlsFill.
    /// </summary>
    private int[] WriteExtFormats(System.Xml.XmlWriter writer)
    {
        // Each method keeps a small number that it passes to RecordTableEnumerator.b with each of
        // its names.
        int key = 2;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        // Maps each distinct fill to its position in the output. Positions are handed out in
        // insertion order, so the count of entries is always the next free position.
        System.Collections.Generic.Dictionary<MellaRio.Core.Spreadsheet.XlsFill, int> fillIndexes = new System.Collections.Generic.Dictionary<MellaRio.Core.Spreadsheet.XlsFill, int>();
        CellFormatCollection formats = workbook.InnerExtFormats;
        int count = formats.Count;
        // Each slot is written at least once for every format. The slot for format 0 is
        // overwritten twice while the two fixed fills are added.
        int[] formatFillIndexes = new int[count];
        // Sized to the format count. The two fixed fills can push the number of distinct fills
        // past it, hence the resize below.
        MellaRio.Core.Spreadsheet.XlsFill[] fills = new MellaRio.Core.Spreadsheet.XlsFill[count];
        // Holds the position of the most recently added fill, starting at -1. Apart from that, it
        // picks which of the two fixed fills to build next.
        int lastIndex = -1;
        // With no formats the loop never runs, lastIndex stays -1, and an empty list with a count
        // of 0 is written.
        for (int i = 0; i < count; i++)
        {
            MellaRio.Core.Spreadsheet.XlsFill fill;
            if (lastIndex == -1)
            {
                fill = new MellaRio.Core.Spreadsheet.XlsFill();
                fill.Pattern = MellaRio.ExcelPatternType.None;
                fill.PatternColorObject.SetKnownColor(MellaRio.ExcelColors.None);
                fill.OColor.SetKnownColor(MellaRio.ExcelColors.None);
            }
            else if (lastIndex == 0)
            {
                fill = new MellaRio.Core.Spreadsheet.XlsFill();
                fill.Pattern = MellaRio.ExcelPatternType.Percent10;
                fill.PatternColorObject.SetKnownColor(MellaRio.ExcelColors.BlackCustom);
                fill.OColor.SetKnownColor(MellaRio.ExcelColors.None);
            }
            else
            {
                fill = new MellaRio.Core.Spreadsheet.XlsFill(formats.GetFormat(i));
            }

            // A duplicate reuses the earlier position and leaves lastIndex unchanged, so the
            // fixed-fill branches are not re-entered.
            if (fillIndexes.ContainsKey(fill))
            {
                formatFillIndexes[i] = fillIndexes[fill];
                continue;
            }

            lastIndex = fillIndexes.Count;
            fillIndexes.Add(fill, lastIndex);
            // The array grows one slot at a time, only when the two fixed fills have pushed the
            // total past the format count.
            if (lastIndex >= fills.Length)
            {
                System.Array.Resize<MellaRio.Core.Spreadsheet.XlsFill>(ref fills, lastIndex + 1);
            }

            fills[lastIndex] = fill;
            formatFillIndexes[i] = lastIndex;
            // Each fixed fill is added without consuming a format, so i is stepped back and the
            // same format is visited again. Trace for format 0: None fill at position 0, then i is
            // reset to 0. Percent10 fill at position 1, then i is reset to 0 again. Only then is
            // format 0's own fill placed at position 2, or it reuses 0 or 1 if it is equal to one
            // of them.
            if (lastIndex == 0 || lastIndex == 1)
            {
                i--;
            }
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // lastIndex is the last position handed out, so lastIndex + 1 is the number of distinct
        // fills written, for example 5 when positions 0 to 4 exist.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (lastIndex + 1).ToString());
        for (int n = 0; n <= lastIndex; n++)
        {
            this.WriteFill(writer, fills[n]);
        }

        writer.WriteEndElement();
        return formatFillIndexes;
    }

    /// <summary>
    /// Wraps one fill in its own element. A Gradient pattern is written as a gradient fill, and
    /// every other pattern as a pattern fill.
    /// </summary>
    private void WriteFill(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsFill fill)
    {
        int key = 11;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        if (fill == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (fill.Pattern == MellaRio.ExcelPatternType.Gradient)
        {
            this.WriteGradientFill(writer, fill);
        }
        else
        {
            this.WritePatternFill(writer, fill);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the pattern name and the fill's colors.
    /// </summary>
    private void WritePatternFill(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsFill fill)
    {
        int key = 12;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        if (fill == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), this.GetPatternName(fill.Pattern));
        // A Solid fill writes both colors, OColor first and then the pattern color.
        if (fill.Pattern == MellaRio.ExcelPatternType.Solid)
        {
            this.WriteFillColor(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), fill.OColor);
            this.WriteFillColor(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), fill.PatternColorObject);
        }
        else
        {
            MellaRio.OColor color = fill.PatternColorObject;
            // For other patterns, the pattern color is skipped only when it is an indexed color
            // that resolves to None against the workbook. Any non-indexed color is always written.
            if (color.ColorType != MellaRio.ColorType.Indexed || color.GetKnownColor(workbook) != MellaRio.ExcelColors.None)
            {
                this.WriteFillColor(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), color);
            }

            color = fill.OColor;
            // OColor is skipped only when it is an indexed color that resolves to BlackCustom.
            if (color.ColorType != MellaRio.ColorType.Indexed || color.GetKnownColor(workbook) != MellaRio.ExcelColors.BlackCustom)
            {
                this.WriteFillColor(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), color);
            }
        }

        writer.WriteEndElement();
    }

    private void WriteGradientFill(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsFill fill)
    {
        int key = 9;
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        if (fill == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        MellaRio.GradientStyleType style = fill.GradientStyle;
        // From_Center and From_Corner are written as path gradients. Every other style goes to the
        // linear writer, which throws for any style outside Horizontal, Vertical, Diagonl_Up and
        // Diagonl_Down.
        if (style == MellaRio.GradientStyleType.From_Center || style == MellaRio.GradientStyleType.From_Corner)
        {
            this.WritePathGradient(writer, fill);
        }
        else
        {
            this.WriteLinearGradient(writer, fill);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Chooses an angle in degrees from the style and variant, then writes the gradient stops. No
    /// null check is made here; the callers check their arguments.
    /// </summary>
    private void WriteLinearGradient(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsFill fill)
    {
        int key = 14;
        MellaRio.GradientStyleType style = fill.GradientStyle;
        MellaRio.GradientVariantsType variant = fill.GradientVariant;
        double degree = 0d;
        // ShadingVariants3 writes three stops: OColor at both ends and the pattern color at the
        // midpoint 0.5. Its angles are 90, 0, 45 and 135 for the four styles.
        if (variant == MellaRio.GradientVariantsType.ShadingVariants3)
        {
            switch (style)
            {
                case MellaRio.GradientStyleType.Horizontal:
                    degree = 90d;
                    break;
                case MellaRio.GradientStyleType.Vertical:
                    break;
                case MellaRio.GradientStyleType.Diagonl_Up:
                    degree = 45d;
                    break;
                case MellaRio.GradientStyleType.Diagonl_Down:
                    degree = 135d;
                    break;
                default:
                    throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }

            WriteDoubleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), degree, 0d);
            this.WriteGradientStop(writer, 0d, fill.OColor);
            this.WriteGradientStop(writer, 0.5, fill.PatternColorObject);
            this.WriteGradientStop(writer, 1d, fill.OColor);
            return;
        }

        // ShadingVariants1 keeps the base angle, and any other variant adds 180 degrees. For
        // example, Diagonl_Up gives 45 with ShadingVariants1 and 225 with ShadingVariants2.
        bool firstVariant = variant == MellaRio.GradientVariantsType.ShadingVariants1;
        switch (style)
        {
            case MellaRio.GradientStyleType.Horizontal:
                degree = firstVariant ? 90 : 270;
                break;
            case MellaRio.GradientStyleType.Vertical:
                degree = firstVariant ? 0 : 180;
                break;
            case MellaRio.GradientStyleType.Diagonl_Up:
                degree = firstVariant ? 45 : 225;
                break;
            case MellaRio.GradientStyleType.Diagonl_Down:
                degree = firstVariant ? 135 : 315;
                break;
            default:
                throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }

        WriteDoubleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), degree, 0d);
        // Two stops run from OColor at position 0 to the pattern color at position 1.
        this.WriteGradientStop(writer, 0d, fill.OColor);
        this.WriteGradientStop(writer, 1d, fill.PatternColorObject);
    }

    /// <summary>
    /// Writes the four edge values of a path gradient, followed by two stops from OColor to the
    /// pattern color.
    /// </summary>
    private void WritePathGradient(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsFill fill)
    {
        int key = 18;
        MellaRio.GradientStyleType style = fill.GradientStyle;
        MellaRio.GradientVariantsType variant = fill.GradientVariant;
        WriteStringAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty);
        // double.MinValue marks an edge as unset. The same value is passed as the last argument to
        // WriteDoubleAttribute for each edge below.
        double left = double.MinValue;
        double right = double.MinValue;
        double top = double.MinValue;
        double bottom = double.MinValue;
        if (style == MellaRio.GradientStyleType.From_Center)
        {
            // From_Center sets all four edges to 0.5, whatever the variant.
            left = right = top = bottom = 0.5;
        }
        else
        {
            // From_Corner picks edges by variant. ShadingVariants1 leaves all four unset.
            // ShadingVariants2 sets top and bottom to 1, ShadingVariants3 sets left and right to
            // 1, and ShadingVariants4 sets all four to 1. Any other variant throws
            // ArgumentException.
            switch (variant)
            {
                case MellaRio.GradientVariantsType.ShadingVariants1:
                    break;
                case MellaRio.GradientVariantsType.ShadingVariants2:
                    top = bottom = 1d;
                    break;
                case MellaRio.GradientVariantsType.ShadingVariants3:
                    left = right = 1d;
                    break;
                case MellaRio.GradientVariantsType.ShadingVariants4:
                    left = right = top = bottom = 1d;
                    break;
                default:
                    throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
        }

        WriteDoubleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), left, double.MinValue);
        WriteDoubleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), right, double.MinValue);
        WriteDoubleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), top, double.MinValue);
        WriteDoubleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), bottom, double.MinValue);
        this.WriteGradientStop(writer, 0d, fill.OColor);
        this.WriteGradientStop(writer, 1d, fill.PatternColorObject);
    }

    /// <summary>
    /// Writes one stop element with its position and a color child. The writer is not checked for
    /// null here.
    /// </summary>
    private void WriteGradientStop(System.Xml.XmlWriter writer, double position, MellaRio.OColor color)
    {
        int key = 17;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        WriteDoubleAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), position, double.MinValue);
        this.WriteFillColor(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), color);
        writer.WriteEndElement();
    }

    private string GetPatternName(MellaRio.ExcelPatternType pattern)
    {
        // Converts by the enum's numeric value and returns the name of the XLSXPattern member with
        // that value. If no member has that value, Enum.ToString returns the number as text.
        MellaRio.XLSXPattern xlsxPattern = (MellaRio.XLSXPattern)pattern;
        return xlsxPattern.ToString();
    }
}
