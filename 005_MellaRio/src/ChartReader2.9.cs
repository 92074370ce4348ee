/*
 * Reads an outer-shadow chart element into a ChartShadow, and holds static helpers that classify a
 * gradient's stops for a shape fill. ReadOuterShadow takes the shadow's blur, distance and angle
 * from string arguments. It then walks the child elements, setting the colour from a theme lookup
 * or a hex RGB value and the transparency from a nested element, and leaves the reader past the
 * shadow's end tag. GetGradientStyle picks a style from the gradient type, the angle or the fill
 * rectangle, and ResolveColorType compares stop colours. ResolveVariant takes such a style and
 * colour type and combines them with IsShadedColor and the doubled flag. FindPresetType matches
 * stops against the presets, and ApplyGradientDegree turns tint or shade into a degree.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

/// <summary>
/// ChartReader2
/// </summary>
internal partial class ChartReader2
{
    #region Methods
    /// <summary>
    /// The reader must be on the shadow element's start tag. The returned value is InsideBottom
    /// whatever the input. Integer division truncates, so blur "38100" gives 3 and angle "5400000"
    /// gives 90. A non-numeric string makes Convert.ToInt32 throw FormatException, and a null
    /// string converts to 0.
    /// </summary>
    internal static XLSXChartShadowInnerType ReadOuterShadow(string blur, string distance, string angle, ChartShadow chartShadow, XmlReader reader, bool isCustomStyle, ReadContext theme)
    {
        XLSXChartShadowInnerType shadowinnertype;
        shadowinnertype = XLSXChartShadowInnerType.InsideBottom;
        chartShadow.HasCustomStyle = isCustomStyle;
        chartShadow.Blur = Convert.ToInt32(blur) / 12700;
        chartShadow.Distance = Convert.ToInt32(distance) / 12700;
        chartShadow.Angle = Convert.ToInt32(angle) / 60000;
        // Steps from the shadow's start tag onto its content, so the loop below runs until the
        // shadow's own end tag.
        reader.Read();

        // Each branch has to consume its whole element, by Skip or by reading past its end tag, so
        // that the loop stops at the shadow's end tag and not at a child's.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string elementName = reader.LocalName;
                // The first two branches take the colour from the theme and then pass the element
                // to ReadShadowChildren to read its content.
                if (elementName == RecordTableEnumerator.Decrypt("", 11))
                {
                    if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("", 11)))
                    {
                        chartShadow.Color = theme.GetThemeColor(reader.Value);
                    }
                    // Returns from the attribute to the element node, so that ReadShadowChildren
                    // starts from the element and not from the attribute.
                    reader.MoveToElement();
                    ReadShadowChildren(reader, chartShadow);
                }
                else if (elementName == RecordTableEnumerator.Decrypt("", 11))
                {
                    if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("", 11)))
                    {
                        chartShadow.Color = theme.GetThemeColor(reader.Value);
                    }
                    reader.MoveToElement();
                    ReadShadowChildren(reader, chartShadow);
                }
                else if (elementName == RecordTableEnumerator.Decrypt("", 11))
                {
                    if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("", 11)))
                    {
                        // Parses the attribute as hexadecimal, so "FF0000" gives 16711680. A value
                        // that is not hex throws FormatException.
                        int rgb = int.Parse(reader.Value, NumberStyles.HexNumber, null);
                        chartShadow.Color = ColorHelper.FromRgb(rgb);
                    }
                    reader.MoveToElement();
                    // An empty element has no children and no end tag, so only the Read after this
                    // block is needed to move past it.
                    if (!reader.IsEmptyElement)
                    {
                        reader.Read();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.Decrypt("", 11))
                            {
                                if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("", 11)))
                                {
                                    // The value is divided by 1000 with truncation and subtracted
                                    // from 100, so "75000" gives a transparency of 25.
                                    chartShadow.Transparency = 100 - Convert.ToInt32(reader.Value) / 1000;
                                }
                                else
                                {
                                    chartShadow.Transparency = 100000;
                                }
                            }
                            else
                            {
                                reader.Skip();
                            }
                        }
                    }
                    // Moves past the colour element's end tag, or past the element itself when it
                    // is empty.
                    reader.Read();
                }
                else
                {
                    // Child elements that match none of the names are skipped together with their
                    // content.
                    reader.Skip();
                }
            }
            else
            {
                // Non-element nodes, such as whitespace or comments, are stepped over.
                reader.Skip();
            }
        }
        // Moves past the shadow's end tag, so the caller's reader is on the following node.
        reader.Read();
        return shadowinnertype;
    }

    /// <summary>
    /// Two stops with equal OColor give OneColor, and unequal ones give TwoColor. Three stops count
    /// only when the first and last colours match: the middle then decides between OneColor and
    /// TwoColor. Any other count, or three stops whose outer colours differ, returns -1 cast to
    /// GradientColorType.
    /// </summary>
    private static GradientColorType ResolveColorType(GradientStops stops)
    {
        if (stops == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 7));
        }
        GradientColorType type = (GradientColorType)(-1);
        int count = stops.Count;
        if (count == 2)
        {
            XlsGradientStop first = stops[0];
            XlsGradientStop second = stops[1];
            type = (first.OColor == second.OColor) ? GradientColorType.OneColor : GradientColorType.TwoColor;
        }
        else if (count == 3)
        {
            XlsGradientStop first = stops[0];
            XlsGradientStop middle = stops[1];
            XlsGradientStop last = stops[2];
            if (first.OColor == last.OColor)
            {
                type = (first.OColor == middle.OColor) ? GradientColorType.OneColor : GradientColorType.TwoColor;
            }
        }
        return type;
    }

    /// <summary>
    /// Horizontal, Vertical and Diagonl_Up use the tile table, and Diagonl_Down uses the mirror
    /// table. From_Corner looks up the fill rectangle's position, and From_Center casts 1 when
    /// tinted or 2 otherwise. Any unlisted style keeps ShadingVariants1.
    /// </summary>
    private static GradientVariantsType ResolveVariant(GradientStops stops, GradientStyleType type, GradientColorType colorType, bool presetExist)
    {
        if (stops == null)
        {
            throw new ArgumentNullException("GradientStops");
        }
        GradientVariantsType variantsType = GradientVariantsType.ShadingVariants1;
        bool hasTint = IsShadedColor(stops, colorType, presetExist);
        // The IsDoubled flag selects ShadingVariants3 or ShadingVariants4 in both linear tables.
        bool isLinearRepeated = stops.IsDoubled;
        GradientStyleType type2 = type;
        switch (type2)
        {
            case GradientStyleType.Horizontal:
            case GradientStyleType.Vertical:
            case GradientStyleType.Diagonl_Up:
                variantsType = ResolveTileVariant(hasTint, isLinearRepeated);
                break;

            case GradientStyleType.Diagonl_Down:
                variantsType = ResolveMirrorVariant(hasTint, isLinearRepeated);
                break;

            case GradientStyleType.From_Corner:
                variantsType = FindFillToRectVariant(stops.FillToRect);
                break;

            case GradientStyleType.From_Center:
                variantsType = (GradientVariantsType)(hasTint ? 1 : 2);
                break;
        }
        return variantsType;
    }

    /// <summary>
    /// Same as ResolveTileVariant except that the two single-pass results are swapped. Tinted gives
    /// ShadingVariants1 and untinted gives ShadingVariants2.
    /// </summary>
    private static GradientVariantsType ResolveMirrorVariant(bool hasTint, bool isLinearRepeated)
    {
        if (hasTint)
        {
            if (isLinearRepeated)
            {
                return GradientVariantsType.ShadingVariants4;
            }
            return GradientVariantsType.ShadingVariants1;
        }
        if (isLinearRepeated)
        {
            return GradientVariantsType.ShadingVariants3;
        }
        return GradientVariantsType.ShadingVariants2;
    }

    /// <summary>
    /// Doubled stops give ShadingVariants4 when tinted and ShadingVariants3 when not. Otherwise
    /// tinted gives ShadingVariants2 and untinted ShadingVariants1.
    /// </summary>
    private static GradientVariantsType ResolveTileVariant(bool hasTint, bool isLinearRepeated)
    {
        if (hasTint)
        {
            if (isLinearRepeated)
            {
                return GradientVariantsType.ShadingVariants4;
            }
            return GradientVariantsType.ShadingVariants2;
        }
        if (isLinearRepeated)
        {
            return GradientVariantsType.ShadingVariants3;
        }
        return GradientVariantsType.ShadingVariants1;
    }

    /// <summary>
    /// Returns the index of the first rectangle in XlsShapeFill.rects equal to r, cast to a
    /// variant, so a match at index 2 yields (GradientVariantsType)2. With no match it falls back
    /// to ShadingVariants1.
    /// </summary>
    private static GradientVariantsType FindFillToRectVariant(Rectangle r)
    {
        GradientVariantsType shadingVariants = GradientVariantsType.ShadingVariants1;
        Rectangle[] rectangleArray = XlsShapeFill.rects;
        for (int num2 = 0; num2 < rectangleArray.Length; num2++)
        {
            if (rectangleArray[num2] == r)
            {
                return (GradientVariantsType)num2;
            }
        }
        return shadingVariants;
    }

    /// <summary>
    /// Only OneColor inspects the stops, and only the first one: a positive Shade or Tint counts as
    /// shaded. TwoColor is never shaded, and Preset reports presetExist. Any other value, including
    /// the -1 from ResolveColorType, gives false.
    /// </summary>
    private static bool IsShadedColor(GradientStops gradStops, GradientColorType colorType, bool presetExist)
    {
        if (gradStops == null)
        {
            throw new ArgumentNullException("GradientStops");
        }
        bool result = false;
        GradientColorType type2 = colorType;
        switch (type2)
        {
            case GradientColorType.OneColor:
                if (gradStops[0].Shade > 0)
                {
                    return true;
                }
                if (gradStops[0].Tint > 0)
                {
                    return true;
                }
                return false;

            case GradientColorType.TwoColor:
                return false;

            case GradientColorType.Preset:
                return presetExist;
        }
        return result;
    }

    private static GradientStyleType GetGradientStyle(GradientStops gradShadeProperties)
    {
        if (gradShadeProperties == null)
        {
            throw new ArgumentNullException("gradShadeProperties");
        }
        // Rect gradients are split by fill rectangle and linear ones by angle. Any other gradient
        // type is treated as Horizontal.
        if (gradShadeProperties.GradientType == GradientType.Rect)
        {
            return GetFillToRectStyle(gradShadeProperties);
        }
        if (gradShadeProperties.GradientType != GradientType.Liniar)
        {
            return GradientStyleType.Horizontal;
        }
        return GetAngleStyle(gradShadeProperties);
    }

    private static GradientStyleType GetFillToRectStyle(GradientStops gradShadeProperties)
    {
        if (gradShadeProperties == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 12));
        }
        // Only a fill rectangle equal to XlsShapeFill.rCenter counts as From_Center, and every
        // other rectangle gives From_Corner.
        if (gradShadeProperties.FillToRect == XlsShapeFill.rCenter)
        {
            return GradientStyleType.From_Center;
        }
        return GradientStyleType.From_Corner;
    }

    private static GradientStyleType GetAngleStyle(GradientStops gradShadeProperties)
    {
        if (gradShadeProperties == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 8));
        }
        // An angle of exactly 0 is Vertical. Anything up to 5400000, negatives included, is
        // Horizontal, so 2700000 gives Horizontal. Values from 5400001 through 18900000 give
        // Diagonl_Down, and anything above that gives Diagonl_Up.
        int angle = gradShadeProperties.Angle;
        if (angle == 0)
        {
            return GradientStyleType.Vertical;
        }
        if (angle <= 5400000)
        {
            return GradientStyleType.Horizontal;
        }
        if (angle > 18900000)
        {
            return GradientStyleType.Diagonl_Up;
        }
        return GradientStyleType.Diagonl_Down;
    }

    /// <summary>
    /// Compares the stops with each preset's stops, first in their given order and then reversed. A
    /// match on the reversed order sets requiredTransform to true. When no preset matches, it
    /// returns -1 cast to GradientPresetType with requiredTransform false.
    /// </summary>
    private static GradientPresetType FindPresetType(GradientStops Properties, out bool requiredTransform)
    {
        GradientStops gradFill;
        if (Properties == null)
        {
            throw new ArgumentNullException("Properties");
        }
        GradientPresetType[] values = (GradientPresetType[])Enum.GetValues(typeof(GradientPresetType));
        if (Properties.IsDoubled)
        {
            // Reassigning the parameter leaves the caller's reference untouched, and the
            // comparisons below use the result of ShrinkGradientStops.
            Properties = Properties.ShrinkGradientStops();
        }
        requiredTransform = false;
        GradientPresetType none = (GradientPresetType)(-1);
        // The clone is inverted so that both orders can be tried against each preset.
        GradientStops gradientStops = Properties.Clone();
        gradientStops.InvertGradientStops();
        // Presets are tried in the order Enum.GetValues returns them, which is sorted by value,
        // and the first match wins. For each preset the given order is checked before the reversed
        // one.
        for (int i = 0; i < values.Length; i++)
        {
            gradFill = XlsShapeFill.ConvertPresetToGradStops(values[i]);
            if (gradFill.EqualWithShift(Properties))
            {
                return values[i];
            }
            if (gradFill.EqualWithShift(gradientStops))
            {
                requiredTransform = true;
                return values[i];
            }
        }
        return none;
    }

    /// <summary>
    /// Only OneColor gradients get a degree, and other colour types leave GradientDegree unchanged.
    /// Only the first two stops are read, taking the larger tint and the larger shade of the pair.
    /// </summary>
    private static void ApplyGradientDegree(GradientStops gradFill, GradientColorType gradientColorType, IShapeFill shadeProperties)
    {
        if (gradFill == null)
        {
            throw new ArgumentNullException("GradientStops");
        }
        if (shadeProperties == null)
        {
            throw new ArgumentNullException("shadeProperties");
        }
        if (gradientColorType != GradientColorType.OneColor)
        {
            return;
        }
        int tint = Math.Max(gradFill[0].Tint, gradFill[1].Tint);
        int shade = Math.Max(gradFill[0].Shade, gradFill[1].Shade);
        double degree;
        // Shade takes precedence over tint. Shade 30000 gives 0.3. With no shade, tint 25000 gives
        // 1 - 0.25 = 0.75. With neither, the degree is 0.5.
        if (shade > 0)
        {
            degree = shade / 100000d;
        }
        else if (tint > 0)
        {
            degree = 1d - (tint / 100000d);
        }
        else
        {
            degree = 0.5d;
        }
        shadeProperties.GradientDegree = degree;
    }
    #endregion
}
