/*
 * Serializes the workbook's cell fills as XML. WriteFills collects the distinct fills of all
 * extended formats and writes them in one container element, and it returns a map from format
 * index to fill position for use elsewhere in the class. Each fill is written by WriteFill, which
 * sends it either to the pattern writer or to the gradient writer. The gradient writer picks a
 * linear angle or path coordinates from the fill's gradient style and variant, then emits colour
 * stops. All output goes through the XmlWriter passed in, so callers control element nesting.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter
{
    private int[] WriteFills(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // Keys on XlsFill itself, so fills count as duplicates according to whatever Equals and
        // GetHashCode that type provides; the value is the fill's position in the written list.
        Dictionary<XlsFill, int> dictFill = new Dictionary<XlsFill, int>();
        ExtFormatCollection extFormat = aibg.InnerExtFormats;
        int extFormatCount = extFormat.Count;
        // Result map: entry i is the index, within the written fills, of the fill used by extended
        // format i.
        int[] arrExtFills = new int[extFormatCount];

        // Starts at one slot per format, but the two built-in fills can push the distinct count to
        // extFormatCount + 2, which is why the resize below exists; for example, three formats
        // with three new fills yield five entries.
        XlsFill[] arrFills = new XlsFill[extFormatCount];
        // Holds the index of the last fill added, so after the loop iCountFill + 1 equals the
        // number of distinct fills; it stays -1 when there are no formats, giving a count of 0.
        int iCountFill = -1;

        // The two default fills come first; after each of them the same format is processed again.
        for (int i = 0; i < extFormatCount; i++)
        {
            XlsFill fill;

            // Before any fill is added, the iteration produces the built-in empty fill instead of
            // reading format i.
            if (iCountFill == -1)
            {
                fill = new XlsFill();
                fill.Pattern = ExcelPatternType.None;
                fill.PatternColorObject.SetKnownColor(ExcelColors.None);
                fill.OColor.SetKnownColor(ExcelColors.None);
            }
            else if (iCountFill == 0)
            {
                fill = new XlsFill();
                fill.Pattern = ExcelPatternType.Percent10;
                fill.PatternColorObject.SetKnownColor(ExcelColors.BlackCustom);
                fill.OColor.SetKnownColor(ExcelColors.None);
            }
            else
            {
                fill = new XlsFill(extFormat.GetFill(i));
            }

            if (!dictFill.ContainsKey(fill))
            {
                iCountFill = dictFill.Count;
                dictFill.Add(fill, iCountFill);
                if (iCountFill >= arrFills.Length)
                    Array.Resize<XlsFill>(ref arrFills, iCountFill + 1);
                arrFills[iCountFill] = fill;
                arrExtFills[i] = iCountFill;

                // The i-- makes the loop revisit the same format. Index 0 is then assigned three
                // times, and the final pass overwrites arrExtFills[0] with the index of its real
                // fill.
                if (iCountFill == 0 || iCountFill == 1)
                    i--;
            }
            else
            {
                arrExtFills[i] = dictFill[fill];
            }
        }

        writer.WriteStartElement(Tags.fills_fills);
        // The attribute is the distinct fill count, because fill indices are dense from 0.
        writer.WriteAttributeString(Tags.fills_count, (iCountFill + 1).ToString());

        for (int i = 0; i <= iCountFill; i++)
            WriteFill(writer, arrFills[i]);

        writer.WriteEndElement();

        return arrExtFills;
    }

    private void WriteFill(XmlWriter writer, XlsFill fill)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (fill == null)
            throw new ArgumentNullException("fill");

        writer.WriteStartElement(Tags.fills_fill);

        // Gradient fills get their own writer and every other pattern becomes a patternFill, so
        // each fill element holds exactly one child.
        if (fill.Pattern == ExcelPatternType.Gradient)
            WriteGradientFill(writer, fill);
        else
            WritePatternFill(writer, fill);

        writer.WriteEndElement();
    }

    private void WritePatternFill(XmlWriter writer, XlsFill fill)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (fill == null)
            throw new ArgumentNullException("fill");

        writer.WriteStartElement(Tags.fills_patternFill);

        writer.WriteAttributeString(Tags.fills_patternType,
            GetStringFromPattern(fill.Pattern));

        // Solid fills write OColor as the foreground and PatternColorObject as the background.
        // Other patterns use the reverse mapping.
        if (fill.Pattern == ExcelPatternType.Solid)
        {
            WriteColorElement(writer, Tags.fills_fgColor, fill.OColor);
            WriteColorElement(writer, Tags.fills_bgColor, fill.PatternColorObject);
        }
        else
        {
            OColor color = fill.PatternColorObject;
            // The foreground is left out only when the colour is Automatic and also resolves to
            // None in this workbook.
            if (color.ColorType != ColorType.Automatic ||
                color.GetExcelColor(aibg) != ExcelColors.None)
            {
                WriteColorElement(writer, Tags.fills_fgColor, color);
            }

            color = fill.OColor;
            // The background is left out only when the colour is Automatic and also resolves to
            // BlackCustom.
            if (color.ColorType != ColorType.Automatic ||
                color.GetExcelColor(aibg) != ExcelColors.BlackCustom)
            {
                WriteColorElement(writer, Tags.fills_bgColor, color);
            }
        }

        writer.WriteEndElement();
    }

    private void WriteGradientFill(XmlWriter writer, XlsFill fill)
    {
        GradientStyleType style;

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (fill == null)
            throw new ArgumentNullException("fill");

        writer.WriteStartElement(Tags.fills_gradientFill);

        style = fill.GradientStyle;

        // Both centre and corner styles become path gradients. Every other style goes to the
        // linear writer, which throws on styles it does not handle.
        if (style == GradientStyleType.From_Center || style == GradientStyleType.From_Corner)
            WritePathGradient(writer, fill);
        else
            WriteGradientStops(writer, fill);

        writer.WriteEndElement();
    }

    private void WriteGradientStops(XmlWriter writer, XlsFill fill)
    {
        GradientStyleType style = fill.GradientStyle;
        GradientVariantsType variant = fill.GradientVariant;

        double degree = 0.0;

        // Variant 3 produces a symmetric three-stop band (OColor, PatternColorObject, OColor at 0,
        // 0.5 and 1), so the angle is not reversed.
        if (variant == GradientVariantsType.ShadingVariants3)
        {
            switch (style)
            {
                case GradientStyleType.Horizontal:
                    degree = 90;
                    break;
                case GradientStyleType.Vertical:
                    break;
                case GradientStyleType.Diagonl_Up:
                    degree = 45;
                    break;
                case GradientStyleType.Diagonl_Down:
                    degree = 135;
                    break;
                default:
                    throw new ArgumentException(Tags.fills_Exceptions1);
            }

            WriteDoubleValue(writer, Tags.fills_degree, degree, 0);
            WriteGradientStop(writer, 0, fill.OColor);
            WriteGradientStop(writer, 0.5, fill.PatternColorObject);
            WriteGradientStop(writer, 1, fill.OColor);
            return;
        }

        // Variant 1 uses the base angle and any other variant adds 180 degrees; for example,
        // Diagonl_Up with variant 2 gives 225.
        bool isFirstVariant = variant == GradientVariantsType.ShadingVariants1;
        switch (style)
        {
            case GradientStyleType.Horizontal:
                degree = isFirstVariant ? 90 : 270;
                break;
            case GradientStyleType.Vertical:
                degree = isFirstVariant ? 0 : 180;
                break;
            case GradientStyleType.Diagonl_Up:
                degree = isFirstVariant ? 45 : 225;
                break;
            case GradientStyleType.Diagonl_Down:
                degree = isFirstVariant ? 135 : 315;
                break;
            default:
                throw new ArgumentException(Tags.fills_Exceptions2);
        }

        WriteDoubleValue(writer, Tags.fills_degree, degree, 0);
        WriteGradientStop(writer, 0, fill.OColor);
        WriteGradientStop(writer, 1, fill.PatternColorObject);
    }

    private void WritePathGradient(XmlWriter writer, XlsFill fill)
    {
        GradientStyleType style = fill.GradientStyle;
        GradientVariantsType variant = fill.GradientVariant;

        WriteStringAttributeIfChanged(writer, Tags.fills_type, Tags.fills_path, string.Empty);

        // double.MinValue marks a coordinate as unset, and it is the same value passed as the last
        // argument of WriteDoubleValue below.
        double left = double.MinValue;
        double right = double.MinValue;
        double top = double.MinValue;
        double bottom = double.MinValue;

        if (style == GradientStyleType.From_Center)
        {
            // A centre gradient places every edge at 0.5, so the path starts in the middle of the
            // cell.
            left = right = top = bottom = 0.5;
        }
        else
        {
            switch (variant)
            {
                // Corner variant 1 leaves all four coordinates unset.
                case GradientVariantsType.ShadingVariants1:
                    break;
                case GradientVariantsType.ShadingVariants2:
                    top = bottom = 1;
                    break;
                case GradientVariantsType.ShadingVariants3:
                    left = right = 1;
                    break;
                case GradientVariantsType.ShadingVariants4:
                    left = right = top = bottom = 1;
                    break;
                default:
                    throw new ArgumentException(Tags.fills_Exceptions1);
            }
        }

        WriteDoubleValue(writer, Tags.fills_left, left, double.MinValue);
        WriteDoubleValue(writer, Tags.fills_right, right, double.MinValue);
        WriteDoubleValue(writer, Tags.fills_top, top, double.MinValue);
        WriteDoubleValue(writer, Tags.fills_bottom, bottom, double.MinValue);

        WriteGradientStop(writer, 0, fill.OColor);
        WriteGradientStop(writer, 1, fill.PatternColorObject);
    }

    private void WriteGradientStop(XmlWriter writer, double position, OColor color)
    {
        // Each stop is a gs element holding a position attribute and a nested colour element.
        writer.WriteStartElement(Tags.fills_gs);

        WriteDoubleValue(writer, Tags.fills_position, position, double.MinValue);

        WriteColorElement(writer, Tags.fills_color, color);

        writer.WriteEndElement();
    }

    private string GetStringFromPattern(ExcelPatternType pattern)
    {
        // The cast is by underlying numeric value, so ExcelPatternType and XLSXPattern values must
        // line up. A value with no named XLSXPattern member would print as a number.
        return ((XLSXPattern)pattern).ToString();
    }
}
