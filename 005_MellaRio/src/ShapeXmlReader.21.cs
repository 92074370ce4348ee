/*
 * Turns spreadsheet fill and border XML into XlsFill objects and border collections by walking a
 * forward-only XmlReader. The gradient path picks one of two readers, then reads the colour stops
 * and maps the attribute values or stop count to a GradientStyle and GradientVariant. The pattern
 * path reads the pattern from an attribute and its fgColor/bgColor children. Each reader assumes
 * the XmlReader is on the opening element it expects. It leaves the reader past the consumed
 * content, so the calls must follow document order.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Throws XmlException unless the reader is on a gradientFill element. After the chosen reader
    /// returns, Skip moves past whatever node the reader now sits on.
    /// </summary>
    private XlsFill ReadFill(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "gradientFill")
            throw new XmlException("expected gradientFill" + reader.LocalName);

        XlsFill fill = null;

        // An attribute test chooses the attribute-driven reader; any other gradient goes to the
        // angle-driven linear reader.
        if (reader.MoveToAttribute("") && reader.Value == "")
            fill = ReadGradientFill(reader);
        else
            fill = ReadLinearGradientFill(reader);

        reader.Skip();
        return fill;
    }

    private XlsFill ReadGradientFill(XmlReader reader)
    {
        XlsFill fill = null;

        if (reader == null)
            throw new ArgumentNullException("reader");

        fill = new XlsFill();
        fill.FillType = ShapeFillType.Gradient;

        double degree = ReadDoubleAttribute(reader, "degree");
        double left = ReadDoubleAttribute(reader, "left");
        double right = ReadDoubleAttribute(reader, "right");
        double top = ReadDoubleAttribute(reader, "top");

        // The order of these tests matters. The all-1.0 case must come before the degree/left
        // case, or a fill with all four values at 1.0 would get ShadingVariants3 instead of
        // ShadingVariants4. For example, degree=1, left=1, right=0.5, top=0.5 fails the first two
        // tests and gives From_Corner with ShadingVariants3. Values that match no branch leave the
        // style and variant unset here.
        if (degree == 0.5 && left == 0.5 && right == 0.5 && top == 0.5)
        {
            fill.GradientStyle = GradientStyleType.From_Center;
            fill.GradientVariant = GradientVariantsType.ShadingVariants1;
        }
        else if (degree == 1.0 && left == 1.0 && right == 1.0 && top == 1.0)
        {
            fill.GradientStyle = GradientStyleType.From_Corner;
            fill.GradientVariant = GradientVariantsType.ShadingVariants4;
        }
        else if (degree == 1.0 && left == 1.0)
        {
            fill.GradientStyle = GradientStyleType.From_Corner;
            fill.GradientVariant = GradientVariantsType.ShadingVariants3;
        }
        else if (right == 1.0 && top == 1.0)
        {
            fill.GradientStyle = GradientStyleType.From_Corner;
            fill.GradientVariant = GradientVariantsType.ShadingVariants2;
        }
        else if (double.IsNaN(degree) && double.IsNaN(left) && double.IsNaN(right) && double.IsNaN(top))
        {
            fill.GradientStyle = GradientStyleType.From_Corner;
            fill.GradientVariant = GradientVariantsType.ShadingVariants1;
        }

        // Moves off the attributes into the child content before the stops are collected. At least
        // two colours must come back, or the list indexer throws ArgumentOutOfRangeException.
        reader.Read();
        List<OColor> colors = ReadGradientColors(reader);
        // The first stop becomes the pattern colour and the second the main colour.
        fill.PatternColorObject.CopyFrom(colors[0], true);
        fill.OColor.CopyFrom(colors[1], true);
        return fill;
    }

    private List<OColor> ReadGradientColors(XmlReader reader)
    {
        List<OColor> colors = new List<OColor>();
        // Reads sibling nodes until the parent's end tag and takes one colour from each node whose
        // local name matches. Every other node is skipped whole.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "gradientFill")
            {
                // Steps into the matched node's child, reads the colour, then skips that child.
                reader.Read();
                colors.Add(ReadColor(reader));
                reader.Skip();
            }
            reader.Skip();
        }
        return colors;
    }

    private XlsFill ReadLinearGradientFill(XmlReader reader)
    {
        XlsFill fill = null;

        if (reader == null)
            throw new ArgumentNullException("reader");

        fill = new XlsFill();
        fill.FillType = ShapeFillType.Gradient;

        double degree = ReadDoubleAttribute(reader, "degree");
        reader.Read();
        List<OColor> colors = ReadGradientColors(reader);
        fill.PatternColorObject.CopyFrom(colors[0], true);
        fill.OColor.CopyFrom(colors[1], true);

        // Any stop count other than three is mapped by angle alone. Exactly three stops always
        // give ShadingVariants3, with the style taken from the angle.
        if (colors.Count != 3)
        {
            ApplyGradientAngle(fill, degree);
            return fill;
        }

        fill.GradientVariant = GradientVariantsType.ShadingVariants3;
        // A missing degree counts as 0. A fractional degree is truncated, so 44.9 becomes 44 and
        // throws. Only 0, 45, 90 and 135 are accepted.
        int degree2 = double.IsNaN(degree) ? 0 : (int)degree;
        if (degree2 > 45)
        {
            if (degree2 == 90)
                fill.GradientStyle = GradientStyleType.Horizontal;
            else if (degree2 == 135)
                fill.GradientStyle = GradientStyleType.Diagonl_Down;
            else
                throw new ArgumentException("");
        }
        else
        {
            if (degree2 == 0)
                fill.GradientStyle = GradientStyleType.Vertical;
            else if (degree2 == 45)
                fill.GradientStyle = GradientStyleType.Diagonl_Up;
            else
                throw new ArgumentException("");
        }
        return fill;
    }

    private void ApplyGradientAngle(XlsFill fill, double degree)
    {
        // Truncates the angle and maps exactly eight multiples of 45. An angle and the one 180
        // degrees from it share a style. Angles 0–135 take ShadingVariants1 and 180–315 take
        // ShadingVariants2, so 225 gives Diagonl_Up with ShadingVariants2. Any other value,
        // including 360 or a negative angle, reaches the throw.
        int lin2 = double.IsNaN(degree) ? 0 : (int)degree;
        switch (lin2)
        {
            case 90:
                {
                    fill.GradientStyle = GradientStyleType.Horizontal;
                    fill.GradientVariant = GradientVariantsType.ShadingVariants1;
                    return;
                }
            case 225:
                {
                    fill.GradientStyle = GradientStyleType.Diagonl_Up;
                    fill.GradientVariant = GradientVariantsType.ShadingVariants2;
                    return;
                }
            case 315:
                {
                    fill.GradientStyle = GradientStyleType.Diagonl_Down;
                    fill.GradientVariant = GradientVariantsType.ShadingVariants2;
                    return;
                }
            case 45:
                {
                    fill.GradientStyle = GradientStyleType.Diagonl_Up;
                    fill.GradientVariant = GradientVariantsType.ShadingVariants1;
                    return;
                }
            case 270:
                {
                    fill.GradientStyle = GradientStyleType.Horizontal;
                    fill.GradientVariant = GradientVariantsType.ShadingVariants2;
                    return;
                }
            case 180:
                {
                    fill.GradientStyle = GradientStyleType.Vertical;
                    fill.GradientVariant = GradientVariantsType.ShadingVariants2;
                    return;
                }
            case 0:
                {
                    fill.GradientStyle = GradientStyleType.Vertical;
                    fill.GradientVariant = GradientVariantsType.ShadingVariants1;
                    return;
                }
            case 135:
                {
                    fill.GradientStyle = GradientStyleType.Diagonl_Down;
                    fill.GradientVariant = GradientVariantsType.ShadingVariants1;
                    return;
                }
        }
        throw new ArgumentException("");
    }

    private double ReadDoubleAttribute(XmlReader reader, string name)
    {
        // Returns NaN when the attribute is absent, which lets callers tell "missing" apart from
        // 0. Otherwise the reader is left on the attribute, and text that is not a valid XML
        // double makes XmlConvert throw FormatException.
        if (!reader.MoveToAttribute(name))
            return double.NaN;
        return XmlConvert.ToDouble(reader.Value);
    }

    private XlsFill ReadPatternFill(XmlReader reader, bool colorOnly)
    {
        XlsFill fill = null;

        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "patternFill")
            throw new XmlException("expected patternFill" + reader.LocalName);

        fill = new XlsFill();

        // Without this attribute, Pattern keeps whatever value a new XlsFill starts with.
        if (reader.MoveToAttribute("indexed"))
            fill.Pattern = ParsePatternType(reader.Value);

        reader.Read();
        OColor foreColor = null, backColor = null;
        string localName;

        // Visits the child elements until the patternFill end tag. A fgColor defaults to
        // BlackCustom and a bgColor to None before ReadColorInto fills it in. Skip moves past each
        // child, whether it was read or not.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                localName = reader.LocalName;
                if (localName == "fgColor")
                {
                    foreColor = new OColor(ExcelColors.BlackCustom);
                    ReadColorInto(reader, foreColor);
                }
                else if (localName == "bgColor")
                {
                    backColor = new OColor(ExcelColors.None);
                    ReadColorInto(reader, backColor);
                }
            }
            reader.Skip();
        }

        // Consumes the closing patternFill tag when the loop stopped on it.
        if (reader.LocalName == "patternFill")
            reader.Read();

        // In colour-only mode, any pattern other than Solid swaps the foreground and background
        // colours before they are stored.
        if (colorOnly && fill.Pattern != ExcelPatternType.Solid)
        {
            OColor tmpColor = backColor;
            backColor = foreColor;
            foreColor = tmpColor;
        }

        // A colour element that never appeared leaves its side set to ExcelColors.None rather than
        // null.
        if (backColor != null)
            fill.OColor.CopyFrom(backColor, true);
        else
            fill.OColor.SetKnownColor(ExcelColors.None);

        if (foreColor != null)
            fill.PatternColorObject.CopyFrom(foreColor, true);
        else
            fill.PatternColorObject.SetKnownColor(ExcelColors.None);

        return fill;
    }

    private static ExcelPatternType ParsePatternType(string patternType)
    {
        // Parses the name case-insensitively into XLSXPattern. It throws ArgumentException for an
        // unknown name, and the cast relies on both enums sharing numeric values.
        var fillType = (XLSXPattern)Enum.Parse(typeof(XLSXPattern), patternType, true);
        return (ExcelPatternType)fillType;
    }

    private List<XlsBordersCollection> ReadBorders(XmlReader reader)
    {
        List<XlsBordersCollection> borders = null;
        XlsBordersCollection border;

        if (reader == null)
            throw new ArgumentNullException("reader");

        borders = new List<XlsBordersCollection>();

        // The reader must start on a border element; Read then steps to its first child.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "border")
            throw new XmlException("expected border" + reader.LocalName);

        reader.Read();

        while (true)
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    {
                        if (reader.LocalName != "border")
                            throw new XmlException("expected border" + reader.LocalName);

                        // No Skip follows this call, so ReadBorders2 must move the reader past the
                        // child border. If it did not, this loop would read the same node forever.
                        border = ReadBorders2(reader);
                        borders.Add(border);
                        break;
                    }
                default:
                    {
                        reader.Skip();
                        break;
                    }
                case XmlNodeType.EndElement:
                    {
                        // Returns at the first end tag without consuming it, leaving the reader on
                        // that end tag for the caller.
                        return borders;
                    }
            }
        }
    }
}
