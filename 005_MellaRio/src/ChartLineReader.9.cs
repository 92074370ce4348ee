/*
 * Reads chart shadow and gradient settings from an XmlReader and maps raw attribute strings onto
 * shadow and gradient enum values. On the shadow path, ReadInnerShadowType compares three strings
 * against the rows of ChartTextWriter.ayge and can hand over to ReadShadowBody, which scales those
 * strings into the ChartShadow, walks the child elements for a color, and calls
 * ReadShadowTransparency for a nested value. The XML readers share one pattern: they step into an
 * element's children, skip nodes they do not handle, and finish with a Read that moves past the
 * closing tag, so callers must pass a reader positioned on the start element. The gradient helpers
 * compare stop colors and then pick a variant from the style type through two small lookup tables
 * or a fill-rectangle search.
 */
using System;
using RecordTableEnumerator = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;
internal partial class ChartLineReader
{
    /// <summary>
    /// Expects the reader on the start element, reads only one attribute of a matching child, and
    /// leaves the reader just past this element, or past it directly when it is empty.
    /// </summary>
    internal static void ReadShadowTransparency(System.Xml.XmlReader reader, MellaRio.ChartShadow shadow)
    {
        string localname = null;
        if (reader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 4));
        if (reader.LocalName != RecordTableEnumerator.b("", 4) && reader.LocalName != RecordTableEnumerator.b("", 4))
            throw new System.Xml.XmlException(RecordTableEnumerator.b("", 4));

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // Non-element nodes such as whitespace or comments are skipped, so only child elements
            // are tested by name.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                if (reader.NodeType != System.Xml.XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                localname = reader.LocalName;
                if (localname == RecordTableEnumerator.b("", 4))
                {
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
                    {
                        // Integer division truncates before the subtraction, so 40000 gives 100 -
                        // 40 = 60 and 45500 gives 100 - 45 = 55.
                        shadow.Transparency = 100 - System.Xml.XmlConvert.ToInt32(reader.Value) / 1000;
                    }
                }
                else
                    reader.Skip();
            }
        }
        // This single Read consumes either the closing tag or the empty element itself, so the
        // caller continues at the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Returns null when the attribute is absent; when it is found, the reader is left on the
    /// attribute node rather than on the element.
    /// </summary>
    internal static string ReadAttributeValue(System.Xml.XmlReader reader)
    {
        string result = null;
        if (reader == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 1));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)) == true)
        {
            result = reader.Value;
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// A missing attribute counts as true. XmlConvert.ToBoolean accepts "true", "false", "1" and
    /// "0" and throws FormatException for any other text.
    /// </summary>
    internal static bool ReadBooleanAttribute(System.Xml.XmlReader reader)
    {
        if (reader == null)
            throw new System.ArgumentException(RecordTableEnumerator.b("", 10));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)) == true)
        {
            string clone = reader.Value;
            return System.Xml.XmlConvert.ToBoolean(clone);
        }
        return true;
    }


    /// <summary>
    /// Returns the row index of the first row in ChartTextWriter.InnerShadowAttributeNames whose
    /// eight columns equal the arguments, and None when no row matches. Each argument is checked
    /// against the column named by its position (first against 0, fifth against 4, and so on),
    /// whatever order the parameters are declared in. A null argument throws
    /// NullReferenceException, because Equals is called on it.
    /// </summary>
    internal static MellaRio.XLSXChartPrespectiveType ParsePrespectiveType(string first, string fifth, string fourth, string sixth, string third, string second, string seventh, string eighth)
    {
        MellaRio.XLSXChartPrespectiveType result = MellaRio.XLSXChartPrespectiveType.None;
        for (int i = 0; i < ChartTextWriter.InnerShadowAttributeNames.GetLength(0); i++)
        {
            if
            (
                first.Equals(ChartTextWriter.InnerShadowAttributeNames[i][0])
                &&
                fifth.Equals(ChartTextWriter.InnerShadowAttributeNames[i][4])
                &&
                fourth.Equals(ChartTextWriter.InnerShadowAttributeNames[i][3])
                &&
                third.Equals(ChartTextWriter.InnerShadowAttributeNames[i][2])
                &&
                second.Equals(ChartTextWriter.InnerShadowAttributeNames[i][1])
                &&
                sixth.Equals(ChartTextWriter.InnerShadowAttributeNames[i][5])
                &&
                seventh.Equals(ChartTextWriter.InnerShadowAttributeNames[i][6])
                &&
                eighth.Equals(ChartTextWriter.InnerShadowAttributeNames[i][7])
            )
            {
                // The row index becomes the enum value directly, so the table rows must stay in
                // the same order as the XLSXChartPrespectiveType members.
                result = (MellaRio.XLSXChartPrespectiveType)i;
                break;
            }
        }
        return result;
    }

    internal static MellaRio.XLSXChartShadowInnerType ReadInnerShadowType(
        string blurRadius,
        string distance,
        string direction,
        System.Xml.XmlReader reader,
        MellaRio.ChartShadow shadow,
        ColorParser colorParser
        )
    {
        int index = 0;
        int type = 0;
        int visited = 0;
        MellaRio.XLSXChartShadowInnerType result = MellaRio.XLSXChartShadowInnerType.None;

        // When all three strings equal this one fixed value, the method returns at once, before
        // any table lookup and before the reader is touched.
        if
        (
            blurRadius.Equals(RecordTableEnumerator.b("", 6))
            &&
            distance.Equals(RecordTableEnumerator.b("", 6))
            &&
            direction.Equals(RecordTableEnumerator.b("", 6))
        )
        {
            return MellaRio.XLSXChartShadowInnerType.None;
        }

        for (type = 0; type < ChartTextWriter.ayge.GetLength(0); type++)
        {
            // visited counts the rows examined and is compared with the row count after the loop.
            visited++;
            if
            (
                blurRadius.Equals(ChartTextWriter.ayge[type][0])
                &&
                distance.Equals(ChartTextWriter.ayge[type][1])
                &&
                direction.Equals(ChartTextWriter.ayge[type][2])
            )
            {
                index = type;
                // The stored value is the row index plus one, so a match on row 0 yields enum
                // value 1 and row 2 yields 3.
                index++;
                result = (MellaRio.XLSXChartShadowInnerType)index;
                break;
            }
        }

        // When visited reaches the row count of ayge, the result comes from ReadShadowBody, which
        // also advances the reader through the shadow element and fills the shadow from the three
        // strings.
        if (visited == ChartTextWriter.ayge.GetLength(0))
        {
            result = ReadShadowBody(blurRadius, distance, direction, shadow, reader, true, colorParser);
        }
        return result;
    }

    /// <summary>
    /// Expects the reader on the shadow's start element. It consumes the whole element, including
    /// its closing tag, and always returns InsideBottom.
    /// </summary>
    internal static MellaRio.XLSXChartShadowInnerType ReadShadowBody(
        string blurRadius,
        string distance,
        string direction,
        MellaRio.ChartShadow shadow,
        System.Xml.XmlReader reader,
        bool hasCustomStyle,
        ColorParser colorParser
        )
    {
        string localName = null;
        string color = null;
        string a = null;
        int value = 0;
        MellaRio.XLSXChartShadowInnerType result = MellaRio.XLSXChartShadowInnerType.InsideBottom;

        shadow.HasCustomStyle = hasCustomStyle;
        // The three strings must be integer text, or Convert.ToInt32 throws. Integer division
        // truncates, so a blur of 38100 becomes 3 and a direction of 5400000 becomes 90.
        shadow.Blur = System.Convert.ToInt32(blurRadius) / 12700;
        shadow.Distance = System.Convert.ToInt32(distance) / 12700;
        shadow.Angle = System.Convert.ToInt32(direction) / 60000;

        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            localName = reader.LocalName;

            if (localName == RecordTableEnumerator.b("", 12))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    color = reader.Value;
                    shadow.Color = colorParser.arfj(color);
                }
                // ReadShadowTransparency tests LocalName and IsEmptyElement, which would describe
                // the attribute if the reader were still on it, so the reader returns to the
                // element first.
                reader.MoveToElement();
                ReadShadowTransparency(reader, shadow);
            }

            else if (localName == RecordTableEnumerator.b("", 12))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    color = reader.Value;
                    shadow.Color = colorParser.arfj(color);
                }
                reader.MoveToElement();
                ReadShadowTransparency(reader, shadow);
            }

            else if (localName == RecordTableEnumerator.b("", 12))
            {
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                {
                    color = reader.Value;
                    // The attribute is read as plain hex with no prefix allowed, so "FF0000"
                    // becomes 16711680 and a value starting with "#" throws FormatException.
                    value = int.Parse(color, System.Globalization.NumberStyles.HexNumber);

                    shadow.Color = ColorConstants.exv(value);
                }
                reader.MoveToElement();
                // An empty color element has no children, so one Read moves past it and the outer
                // loop continues with the next sibling.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    continue;
                }
                reader.Read();
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    if (reader.NodeType != System.Xml.XmlNodeType.Element)
                        reader.Skip();
                    else
                    {
                        a = reader.LocalName;
                        if (a == RecordTableEnumerator.b("", 12))
                        {
                            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
                                shadow.Transparency = 100 - System.Convert.ToInt32(reader.Value) / 1000;
                            else
                                shadow.Transparency = 100000;
                        }
                        else
                            reader.Skip();
                    }
                }
                // Consumes the color element's closing tag, which ends the inner loop.
                reader.Read();
            }

            else
                reader.Skip();
        }
        // Moves past the shadow element's closing tag, so the caller resumes at the following
        // sibling.
        reader.Read();

        return result;
    }

    #region Methods

    /// <summary>
    /// Returns the cast value -1 for any stop count other than 2 or 3, and for three stops whose
    /// first and last colors differ. For example, colors A,A,A give OneColor, A,B,A give TwoColor
    /// and A,B,C give -1.
    /// </summary>
    private static MellaRio.GradientColorType DetectGradientColorType(MellaRio.Core.Spreadsheet.Shapes.GradientStops stops)
    {
        MellaRio.GradientColorType colorType = (MellaRio.GradientColorType)(-1);
        if (stops == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 9));

        int count = stops.Count;

        switch (count)
        {
            case 3:
                MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop startStop;
                MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop middleStop;
                MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop lastStop;
                startStop = stops[0];
                middleStop = stops[1];
                lastStop = stops[2];

                // With three stops the middle color matters only when the outer two agree.
                if (startStop.OColor == lastStop.OColor)
                {
                    if (startStop.OColor == middleStop.OColor)
                        colorType = MellaRio.GradientColorType.OneColor;
                    else
                        colorType = MellaRio.GradientColorType.TwoColor;
                }

                break;
            case 2:
                {
                    if (stops[0].OColor == stops[1].OColor)
                        colorType = MellaRio.GradientColorType.OneColor;
                    else
                        colorType = MellaRio.GradientColorType.TwoColor;
                }
                break;
        }
        return colorType;
    }

    private static MellaRio.GradientVariantsType ResolveGradientVariant(
        MellaRio.Core.Spreadsheet.Shapes.GradientStops stops, MellaRio.GradientStyleType styleType, MellaRio.GradientColorType colorType, bool invert)
    {
        MellaRio.GradientVariantsType variantsType = MellaRio.GradientVariantsType.ShadingVariants1;
        if (stops == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 18));


        // The result of erp, computed from the stops, the color type and the invert flag, decides
        // which half of each variant table is used below.
        bool isReverseStops = erp(stops, colorType, invert);
        bool isDoubled = stops.IsDoubled;

        // Style types without a case here keep ShadingVariants1.
        switch (styleType)
        {
            case MellaRio.GradientStyleType.Horizontal:
            case MellaRio.GradientStyleType.Vertical:
            case MellaRio.GradientStyleType.Diagonl_Up:
                variantsType = ResolveLinearVariant(isReverseStops, isDoubled);
                break;
            case MellaRio.GradientStyleType.Diagonl_Down:
                variantsType = ResolveDiagonalVariant(isReverseStops, isDoubled);
                break;
            case MellaRio.GradientStyleType.From_Corner:
                // From_Corner ignores the reverse and doubled flags and looks up the stops' fill
                // rectangle instead.
                variantsType = FindFillRectVariant(stops.FillToRect);
                break;
            case MellaRio.GradientStyleType.From_Center:
                if (isReverseStops)
                    variantsType = MellaRio.GradientVariantsType.ShadingVariants1;
                else
                    variantsType = MellaRio.GradientVariantsType.ShadingVariants2;
                break;
        }
        return variantsType;
    }

    /// <summary>
    /// Differs from ResolveLinearVariant only when the stops are not doubled: reversed gives
    /// ShadingVariants1 and not reversed gives ShadingVariants2, the reverse of the linear mapping.
    /// Doubled stops give 4 when reversed and 3 otherwise in both methods.
    /// </summary>
    private static MellaRio.GradientVariantsType ResolveDiagonalVariant(bool isReverse, bool isDoubled)
    {
        MellaRio.GradientVariantsType result;
        if (isReverse)
        {
            if (isDoubled)
                result = MellaRio.GradientVariantsType.ShadingVariants4;
            else
                result = MellaRio.GradientVariantsType.ShadingVariants1;
        }
        else
        {
            if (isDoubled)
                result = MellaRio.GradientVariantsType.ShadingVariants3;
            else
                result = MellaRio.GradientVariantsType.ShadingVariants2;
        }
        return result;
    }

    private static MellaRio.GradientVariantsType ResolveLinearVariant(bool isReverse, bool isDoubled)
    {
        MellaRio.GradientVariantsType result;
        if (isReverse)
        {
            if (isDoubled)
                result = MellaRio.GradientVariantsType.ShadingVariants4;
            else
                result = MellaRio.GradientVariantsType.ShadingVariants2;
        }
        else
        {
            if (isDoubled)
                result = MellaRio.GradientVariantsType.ShadingVariants3;
            else
                result = MellaRio.GradientVariantsType.ShadingVariants1;
        }
        return result;
    }

    /// <summary>
    /// Returns the index of the first rectangle in XlsShapeFill.eiu equal to fillRect, and
    /// ShadingVariants1 when none is equal. Rectangle equality compares X, Y, Width and Height, so
    /// a single differing coordinate gives no match.
    /// </summary>
    private static MellaRio.GradientVariantsType FindFillRectVariant(System.Drawing.Rectangle fillRect)
    {
        var rectangles = MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill.eiu;
        var variantsType = MellaRio.GradientVariantsType.ShadingVariants1;

        for (int i = 0, count = rectangles.Length; i < count; i++)
        {
            if (rectangles[i] == fillRect)
            {
                // The array index becomes the enum value directly, so the order of eiu must follow
                // the order of the GradientVariantsType members.
                variantsType = (MellaRio.GradientVariantsType)i;
                break;
            }
        }
        return variantsType;
    }
    #endregion
}
