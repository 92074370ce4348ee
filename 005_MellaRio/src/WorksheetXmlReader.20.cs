/*
 * Reads fill and border styling from spreadsheet style XML with a forward-only XmlReader and turns
 * it into XlsFill and XlsBordersCollection objects. Gradient fills get their style and variant
 * from numeric attributes and, for linear gradients, from the number of stop colors;
 * ReadGradientColors supplies those colors to both gradient readers. Pattern fills map their
 * fgColor and bgColor children onto the fill's two color objects. Each reader expects to be called
 * while the reader sits on its start element and moves forward with Read and Skip, and a missing
 * numeric attribute is always passed along as NaN.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Sorts the four inset attributes into a gradient style and variant by fixed patterns, checked
    /// in order. All at 0.5 gives From_Center, all at 1 gives corner variant 4, left and right at 1
    /// gives variant 3, top and bottom at 1 gives variant 2, and all missing gives variant 1. Any
    /// other mix, such as left=0 with the rest missing, sets neither property.
    /// </summary>
    private XlsFill ReadPathGradientFill(XmlReader reader)
    {
        XlsFill fill;

        double left;
        double right;
        double top;
        double bottom;

        List<OColor> colors;

        if (reader == null)
            throw new ArgumentNullException("reader");

        fill = new XlsFill();
        fill.FillType = ShapeFillType.Gradient;

        left = ReadDoubleAttribute(reader, "left");
        right = ReadDoubleAttribute(reader, "right");
        top = ReadDoubleAttribute(reader, "top");
        bottom = ReadDoubleAttribute(reader, "bottom");

        // Exact equality works here because the values come straight from the parsed attribute
        // text, so "0.5" yields exactly 0.5.
        if (left == 0.5 && right == 0.5 && top == 0.5 && bottom == 0.5)
        {
            fill.GradientStyle = GradientStyleType.From_Center;
            fill.GradientVariant = GradientVariantsType.ShadingVariants1;
        }
        else if (left == 1 && right == 1 && top == 1 && bottom == 1)
        {
            fill.GradientStyle = GradientStyleType.From_Corner;
            fill.GradientVariant = GradientVariantsType.ShadingVariants4;
        }
        else if (left == 1 && right == 1)
        {
            fill.GradientStyle = GradientStyleType.From_Corner;
            fill.GradientVariant = GradientVariantsType.ShadingVariants3;
        }
        else if (top == 1 && bottom == 1)
        {
            fill.GradientStyle = GradientStyleType.From_Corner;
            fill.GradientVariant = GradientVariantsType.ShadingVariants2;
        }
        else if (double.IsNaN(left) && double.IsNaN(right) && double.IsNaN(top) && double.IsNaN(bottom))
        {
            fill.GradientStyle = GradientStyleType.From_Corner;
            fill.GradientVariant = GradientVariantsType.ShadingVariants1;
        }

        // ReadDoubleAttribute may have left the reader on an attribute, and Read then moves on to
        // the element's first child node so the stops can be scanned.
        reader.Read();
        colors = this.ReadGradientColors(reader);
        // The first stop becomes the pattern color and the second the main color, so at least two
        // stops must be read or the indexing throws.
        fill.PatternColorObject.SetColor(colors[0], true);
        fill.OColor.SetColor(colors[1], true);
        return fill;
    }

    /// <summary>
    /// Collects one color per stop element until the loop reaches an end tag, passing over any node
    /// not named stop.
    /// </summary>
    private List<OColor> ReadGradientColors(XmlReader reader)
    {
        List<OColor> c;

        c = new List<OColor>();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "stop")
            {
                // Moves into the stop so ReadColor starts on its content.
                reader.Read();
                c.Add(ReadColor(reader));
                reader.Skip();
            }

            reader.Skip();
        }

        return c;
    }

    /// <summary>
    /// A linear gradient with exactly three stops uses ShadingVariants3 and accepts only the four
    /// angles from 0 to 135. Any other stop count goes through ApplyGradientAngle, which also
    /// accepts 180 to 315.
    /// </summary>
    private XlsFill ReadLinearGradientFill(XmlReader reader)
    {
        XlsFill interior = null;
        double degree = 0;
        List<OColor> colors;

        if (reader == null)
            throw new ArgumentNullException("reader");

        interior = new XlsFill();
        interior.FillType = ShapeFillType.Gradient;

        degree = this.ReadDoubleAttribute(reader, "degree");

        reader.Read();
        colors = this.ReadGradientColors(reader);
        interior.PatternColorObject.SetColor(colors[0], true);
        interior.OColor.SetColor(colors[1], true);

        if (colors.Count != 3)
        {
            this.ApplyGradientAngle(interior, degree);
            return interior;
        }

        interior.GradientVariant = GradientVariantsType.ShadingVariants3;

        // A missing degree counts as 0 (Vertical), and fractions are truncated by the cast, so
        // 45.9 is treated as 45.
        int start = double.IsNaN(degree) ? 0 : (int)degree;
        switch (start)
        {
            case 0:
                interior.GradientStyle = GradientStyleType.Vertical;
                break;

            case 45:
                interior.GradientStyle = GradientStyleType.Diagonl_Up;
                break;

            case 90:
                interior.GradientStyle = GradientStyleType.Horizontal;
                break;

            case 135:
                interior.GradientStyle = GradientStyleType.Diagonl_Down;
                break;

            default:
                throw new ArgumentException("Unexpected degree");
        }

        return interior;
    }

    /// <summary>
    /// Angles 180 apart share a style, and the half turn picks the variant. For example, 225 gives
    /// Diagonl_Up with ShadingVariants2, the same style as 45 but with variant 2. Only multiples of
    /// 45 from 0 to 315 are accepted, after NaN becomes 0 and fractions are dropped. Anything else
    /// throws.
    /// </summary>
    private void ApplyGradientAngle(XlsFill xlsFill, double theme)
    {
        int thm = double.IsNaN(theme) ? 0 : (int)theme;

        switch (thm)
        {
            case 0:
                xlsFill.GradientStyle = GradientStyleType.Vertical;
                xlsFill.GradientVariant = GradientVariantsType.ShadingVariants1;
                return;

            case 45:
                xlsFill.GradientStyle = GradientStyleType.Diagonl_Up;
                xlsFill.GradientVariant = GradientVariantsType.ShadingVariants1;
                return;

            case 90:
                xlsFill.GradientStyle = GradientStyleType.Horizontal;
                xlsFill.GradientVariant = GradientVariantsType.ShadingVariants1;
                return;

            case 135:
                xlsFill.GradientStyle = GradientStyleType.Diagonl_Down;
                xlsFill.GradientVariant = GradientVariantsType.ShadingVariants1;
                return;

            case 180:
                xlsFill.GradientStyle = GradientStyleType.Vertical;
                xlsFill.GradientVariant = GradientVariantsType.ShadingVariants2;
                return;

            case 225:
                xlsFill.GradientStyle = GradientStyleType.Diagonl_Up;
                xlsFill.GradientVariant = GradientVariantsType.ShadingVariants2;
                return;

            case 270:
                xlsFill.GradientStyle = GradientStyleType.Horizontal;
                xlsFill.GradientVariant = GradientVariantsType.ShadingVariants2;
                return;

            case 315:
                xlsFill.GradientStyle = GradientStyleType.Diagonl_Down;
                xlsFill.GradientVariant = GradientVariantsType.ShadingVariants2;
                return;

            default:
                throw new ArgumentException("Unexpected theme");
        }
    }

    /// <summary>
    /// Returns NaN when the attribute is absent. When it is present, the reader is left on the
    /// attribute and XmlConvert parses the text with the invariant XML number format, throwing
    /// FormatException on malformed text.
    /// </summary>
    private double ReadDoubleAttribute(XmlReader reader, string attrName)
    {
        if (!reader.MoveToAttribute(attrName))
        {
            return double.NaN;
        }
        return System.Xml.XmlConvert.ToDouble(reader.Value);
    }

    /// <summary>
    /// Requires the reader on a patternFill element. The fill gets the parsed pattern, its main
    /// color from bgColor and its pattern color from fgColor, and None stands in for either color
    /// when it is missing. For differential formats, ofDxf swaps the two colors unless the pattern
    /// is solid.
    /// </summary>
    private XlsFill ReadFillColors(XmlReader reader, bool ofDxf)
    {
        XlsFill fill = null;
        string name;
        OColor bgColor = null;
        OColor fgColor = null;
        OColor temp;

        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "patternFill")
            throw new XmlException("Wrong xml format, unexpected tag: " + reader.LocalName);

        fill = new XlsFill();

        if (reader.MoveToAttribute("patternType"))
        {
            // Parsing ignores case and goes through XLSXPattern, then casts the numeric value to
            // ExcelPatternType, so both enums must agree in value. An unknown name makes
            // Enum.Parse throw.
            fill.Pattern = ParsePatternType(reader.Value);
        }

        reader.Read();
        fgColor = null;
        bgColor = null;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                name = reader.LocalName;

                if (name == "fgColor")
                {
                    // Each color object is created with a default before ReadThemeColor fills it,
                    // black for the foreground and none for the background.
                    fgColor = new OColor(ExcelColors.BlackCustom);
                    ReadThemeColor(reader, fgColor);
                }
                else if (name == "bgColor")
                {
                    bgColor = new OColor(ExcelColors.None);
                    ReadThemeColor(reader, bgColor);
                }
            }

            reader.Skip();
        }

        // Advances only when the loop stopped on patternFill's own end tag, not on some enclosing
        // one.
        if (reader.LocalName == "patternFill")
        {
            reader.Read();
        }

        // Swaps before the colors are assigned below, so the swap decides which object each color
        // reaches.
        if (ofDxf && fill.Pattern != ExcelPatternType.Solid)
        {
            temp = bgColor;
            bgColor = fgColor;
            fgColor = temp;
        }

        if (bgColor != null)
        {
            fill.OColor.SetColor(bgColor, true);
        }
        else
        {
            fill.OColor.SetKnownColor(ExcelColors.None);
        }

        if (fgColor != null)
        {
            fill.PatternColorObject.SetColor(fgColor, true);
        }
        else
        {
            fill.PatternColorObject.SetKnownColor(ExcelColors.None);
        }

        return fill;
    }

    private static ExcelPatternType ParsePatternType(string name)
    {
        XLSXPattern retVal = (XLSXPattern)System.Enum.Parse(typeof(XLSXPattern), name, true);
        return (ExcelPatternType)retVal;
    }

    /// <summary>
    /// Returns the border collections in document order and leaves the reader on the closing tag of
    /// borders.
    /// </summary>
    private List<XlsBordersCollection> ReadBordersCollections(XmlReader reader)
    {
        List<XlsBordersCollection> borders = null;
        XlsBordersCollection border;

        if (reader == null)
            throw new ArgumentNullException("reader");

        borders = new List<XlsBordersCollection>();

        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "borders")
            throw new XmlException("Wrong xml format, unexpected tag: " + reader.LocalName);

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Whitespace and other non-element nodes are skipped, but any element other than
            // border throws.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName != "border")
                throw new XmlException("Wrong xml format, unexpected tag: " + reader.LocalName);

            // ReadBorders must move the reader past the border element, or this loop never
            // advances.
            border = ReadBorders(reader);
            borders.Add(border);
        }

        return borders;
    }
}
