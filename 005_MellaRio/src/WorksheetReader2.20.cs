/*
 * Reads fill and border definitions out of a spreadsheet style XML stream into XlsFill objects and
 * border collections. ParseFill dispatches a bgColor element to either the gradient or the
 * linear-gradient parser based on its indexed attribute. Both read numeric attributes through
 * ReadDoubleAttribute and child colors through ParseColors, and map angles or corner values onto
 * gradient style and variant pairs. ParsePatternFill and ParseBorders walk child elements until
 * the enclosing end element. All methods share one forward-only XmlReader, so each relies on the
 * reader position left by the previous step.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2
{
    private XlsFill ParseFill(XmlReader reader)
    {
        XlsFill ret;

        if(reader == null)
            throw new System.ArgumentNullException("reader");

        // The caller must have the reader positioned on the bgColor element itself; any other
        // element name is rejected before attributes are inspected.
        if(reader.LocalName != "bgColor")
            throw new System.Xml.XmlException("Unexpected element in  -  " + reader.LocalName);

        ret = null;

        // Only the exact text "64" in the indexed attribute selects the corner/center gradient
        // form; a missing attribute or any other value goes to the angle-based linear form.
        if(reader.MoveToAttribute("indexed") && reader.Value == "64")
            ret = ParseGradientFill(reader);
        else
            ret = ParseLinearGradient(reader);

        // Skip moves past whatever node the sub-parser left the reader on, so the caller resumes
        // after that node.
        reader.Skip();

        return ret;
    }

    private XlsFill ParseGradientFill(XmlReader reader)
    {
        XlsFill ret;

        if(reader == null)
            throw new System.ArgumentNullException("reader");

        ret = new XlsFill();
        ret.FillType = MellaRio.ShapeFillType.Gradient;

        double degree;
        double left;
        double right;
        double top;

        degree = ReadDoubleAttribute(reader, "degree");
        left = ReadDoubleAttribute(reader, "left");
        right = ReadDoubleAttribute(reader, "right");
        top = ReadDoubleAttribute(reader, "top");

        // The checks run top to bottom and the first match wins, so all four attributes equal to 1
        // give ShadingVariants4 before the narrower degree-and-left test can claim it. Absent
        // attributes are NaN, and NaN never equals 0.5 or 1. A mix matching no branch leaves the
        // style and variant at XlsFill's defaults.
        if(degree == 0.5 && left == 0.5 && right == 0.5 && top == 0.5)
        {
            ret.GradientStyle = MellaRio.GradientStyleType.From_Center;
            ret.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;
        }
        else if(degree == 1 && left == 1 && right == 1 && top == 1)
        {
            ret.GradientStyle = MellaRio.GradientStyleType.From_Corner;
            ret.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants4;
        }
        else if(degree == 1 && left == 1)
        {
            ret.GradientStyle = MellaRio.GradientStyleType.From_Corner;
            ret.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants3;
        }
        else if(right == 1 && top == 1)
        {
            ret.GradientStyle = MellaRio.GradientStyleType.From_Corner;
            ret.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants2;
        }
        else if(double.IsNaN(degree) && double.IsNaN(left) && double.IsNaN(right) && double.IsNaN(top))
        {
            ret.GradientStyle = MellaRio.GradientStyleType.From_Corner;
            ret.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;
        }

        // Read steps from the attribute left current by ReadDoubleAttribute onto the first child
        // node, where ParseColors starts.
        reader.Read();

        System.Collections.Generic.List<MellaRio.OColor> colors = ParseColors(reader);

        // At least two color children are required; with fewer, the list indexer throws. The first
        // color becomes the pattern color and the second the main color.
        ret.PatternColorObject.aka(colors[0], true);
        ret.OColor.aka(colors[1], true);

        return ret;
    }

    private System.Collections.Generic.List<MellaRio.OColor> ParseColors(XmlReader reader)
    {
        System.Collections.Generic.List<MellaRio.OColor> ret;
        ret = new List<MellaRio.OColor>();

        // Collects color children in document order until the enclosing end element; non-color
        // nodes are skipped without being read.
        while(reader.NodeType != XmlNodeType.EndElement)
        {
            if(reader.LocalName == "color")
            {
                reader.Read();
                ret.Add(ReadColorElement(reader));
                reader.Skip();
            }

            reader.Skip();
        }

        return ret;
    }

    private XlsFill ParseLinearGradient(XmlReader reader)
    {
        XlsFill ret;

        if(reader == null)
            throw new System.ArgumentNullException("reader");

        double degree;
        System.Collections.Generic.List<MellaRio.OColor> colors;
        int angle;

        ret = new XlsFill();
        ret.FillType = MellaRio.ShapeFillType.Gradient;
        degree = ReadDoubleAttribute(reader, "degree");

        reader.Read();
        colors = ParseColors(reader);

        ret.PatternColorObject.aka(colors[0], true);
        ret.OColor.aka(colors[1], true);

        // Any color count other than three, for example two stops at degree 270, uses the full
        // eight-angle table in ApplyGradientAngle. Exactly three stops instead use
        // ShadingVariants3 with only the four angles 0, 45, 90 and 135, and only the first two
        // colors are stored.
        if(colors.Count != 3)
        {
            ApplyGradientAngle(ret, degree);
            return ret;
        }

        ret.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants3;

        // A missing degree reads as NaN and is treated as 0, giving Vertical. A fractional degree
        // is truncated, so 90.6 becomes 90.
        angle = double.IsNaN(degree) ? 0 : (int)degree;

        if(angle > 45)
        {
            if(angle == 90)
                ret.GradientStyle = MellaRio.GradientStyleType.Horizontal;
            else if(angle == 135)
                ret.GradientStyle = MellaRio.GradientStyleType.Diagonl_Down;
            else
                throw new System.ArgumentException("reader");
        }
        else
        {
            if(angle == 0)
                ret.GradientStyle = MellaRio.GradientStyleType.Vertical;
            else if(angle == 45)
                ret.GradientStyle = MellaRio.GradientStyleType.Diagonl_Up;
            else
                throw new System.ArgumentException("reader");
        }

        return ret;
    }

    private void ApplyGradientAngle(XlsFill fill, double degree)
    {
        // Angles 0, 45, 90 and 135 map to Vertical, Diagonl_Up, Horizontal and Diagonl_Down with
        // ShadingVariants1. Adding 180 gives the same styles with ShadingVariants2, so 225 yields
        // Diagonl_Up, variant 2. Any other whole angle, such as 60, falls through to the
        // exception.
        int angle = double.IsNaN(degree) ? 0 : (int)degree;

        if(angle > 135)
        {
            if(angle > 225)
            {
                if(angle == 270)
                {
                    fill.GradientStyle = MellaRio.GradientStyleType.Horizontal;
                    fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants2;
                    return;
                }

                if(angle == 315)
                {
                    fill.GradientStyle = MellaRio.GradientStyleType.Diagonl_Down;
                    fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants2;
                    return;
                }
            }
            else
            {
                if(angle == 180)
                {
                    fill.GradientStyle = MellaRio.GradientStyleType.Vertical;
                    fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants2;
                    return;
                }

                if(angle == 225)
                {
                    fill.GradientStyle = MellaRio.GradientStyleType.Diagonl_Up;
                    fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants2;
                    return;
                }
            }
        }
        else if(angle > 45)
        {
            if(angle == 90)
            {
                fill.GradientStyle = MellaRio.GradientStyleType.Horizontal;
                fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;
                return;
            }

            if(angle == 135)
            {
                fill.GradientStyle = MellaRio.GradientStyleType.Diagonl_Down;
                fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;
                return;
            }
        }
        else
        {
            if(angle == 0)
            {
                fill.GradientStyle = MellaRio.GradientStyleType.Vertical;
                fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;
                return;
            }

            if(angle == 45)
            {
                fill.GradientStyle = MellaRio.GradientStyleType.Diagonl_Up;
                fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;
                return;
            }
        }

        throw new System.ArgumentException("degree");
    }

    private double ReadDoubleAttribute(XmlReader reader, string attributeName)
    {
        // A missing attribute yields NaN so callers can tell absence from an explicit 0. On
        // success the reader is left on that attribute node rather than the element.
        if(!reader.MoveToAttribute(attributeName))
            return double.NaN;

        // XmlConvert parses with invariant XML number rules, so "0.5" is read the same under any
        // culture, and malformed text throws.
        return System.Xml.XmlConvert.ToDouble(reader.Value);
    }

    private XlsFill ParsePatternFill(XmlReader reader, bool swapColors)
    {
        XlsFill ret;

        if(reader == null)
            throw new System.ArgumentNullException("reader");

        if(reader.LocalName != "patternFill")
            throw new System.Xml.XmlException("Unexpected element in  -  " + reader.LocalName);

        ret = new XlsFill();

        // Without a patternType attribute the pattern keeps XlsFill's default value.
        if(reader.MoveToAttribute("patternType"))
            ret.Pattern = ParsePattern(reader.Value);

        reader.Read();

        OColor patternColor = null;
        OColor backgroundColor = null;

        while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if(reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string name = reader.LocalName;

                if(name == "fgColor")
                {
                    // Each color object is created with a default before its attributes are
                    // applied, so an fgColor element without color attributes still yields
                    // BlackCustom, and a bare bgColor yields None.
                    patternColor = new OColor(ExcelColors.BlackCustom);
                    ReadColorAttributes(reader, patternColor);
                }
                else if(name == "bgColor")
                {
                    backgroundColor = new OColor(ExcelColors.None);
                    ReadColorAttributes(reader, backgroundColor);
                }
            }

            reader.Skip();
        }

        // Consumes the patternFill end tag only when the loop stopped on it, leaving the reader on
        // the node after the fill.
        if(reader.LocalName == "patternFill")
            reader.Read();

        // When swapping is requested, the foreground and background are exchanged for every
        // pattern except Solid.
        if(swapColors && ret.Pattern != MellaRio.ExcelPatternType.Solid)
        {
            OColor tempValue = backgroundColor;
            backgroundColor = patternColor;
            patternColor = tempValue;
        }

        // A color that never appeared in the XML is stored as ExcelColors.None rather than left
        // unset.
        if(backgroundColor != null)
            ret.OColor.aka(backgroundColor, true);
        else
            ret.OColor.SetKnownColor(ExcelColors.None);

        if(patternColor != null)
            ret.PatternColorObject.aka(patternColor, true);
        else
            ret.PatternColorObject.SetKnownColor(ExcelColors.None);

        return ret;
    }

    private static ExcelPatternType ParsePattern(string value)
    {
        // Names are matched case-insensitively, and an unrecognized name throws. The cast relies
        // on XLSXPattern and ExcelPatternType sharing underlying numeric values.
        XLSXPattern pattern = (XLSXPattern)System.Enum.Parse(typeof(XLSXPattern), value, true);

        return (ExcelPatternType)pattern;
    }

    private System.Collections.Generic.List<XlsBordersCollection> ParseBorders(XmlReader reader)
    {
        System.Collections.Generic.List<XlsBordersCollection> ret;

        if(reader == null)
            throw new System.ArgumentNullException("reader");

        ret = new System.Collections.Generic.List<XlsBordersCollection>();

        if(reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != "borders")
            throw new System.Xml.XmlException("Unexpected element in  -  " + reader.LocalName);

        // Steps into the borders element's children; text and whitespace nodes are skipped, and
        // any element other than border aborts parsing.
        reader.Read();

        while(reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if(reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if(reader.LocalName != "border")
                    throw new System.Xml.XmlException("Unexpected element in  -  " + reader.LocalName);

                XlsBordersCollection item;
                // ReadBorders must move the reader past the border element, because this branch
                // never advances the reader itself. The results are returned in document order,
                // and the closing borders tag is left for the caller.
                item = ReadBorders(reader);

                ret.Add(item);
            }
            else
            {
                reader.Skip();
            }
        }

        return ret;
    }
}
