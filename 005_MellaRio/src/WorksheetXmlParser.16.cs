/*
 * Turns spreadsheet XML fill and border markup into the library's objects as the reader moves
 * forward through the XML. ReadGradientFill and ReadLinearGradient read the angle or extent
 * attributes, step into the children and collect color stops through ReadGradientColors. They then
 * map the numbers to a gradient style and variant, and the linear case uses ApplyGradientAngle for
 * that mapping. ReadPatternFill reads a pattern name and two color children, and ReadBordersList
 * gathers border groups through ReadBorders. Each method expects the reader on a particular
 * element when called and leaves it moved past the nodes it used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.ChartSerializ;

using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

partial class WorksheetXmlParser
{
    #region ReadGradientFill(XmlReader reader)

    private XlsFill ReadGradientFill(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        XlsFill fl = new XlsFill();
        fl.FillType = ShapeFillType.Gradient;

        // Missing attributes come back as NaN, so a gradient with no attributes reaches the
        // all-NaN branch below instead of comparing as zero.
        double fillAngle = ReadDoubleAttribute(reader, FilePassRecord.b("xKey", 3));
        double fillToLeft = ReadDoubleAttribute(reader, FilePassRecord.b("衝੤䝦ၨ൪", 3));
        double fillToRight = ReadDoubleAttribute(reader, FilePassRecord.b("悮ର\u0870", 3));
        double fillToBottom = ReadDoubleAttribute(reader, FilePassRecord.b("怮\u085eఠ", 3));

        // Order matters: the all-ones test must come before the two partial tests, or all ones
        // would match the first pair and get ShadingVariants3. Example: values 1, 1, 0, 0 give
        // From_Corner with ShadingVariants3. Values that match no branch leave the style and
        // variant at the XlsFill defaults.
        if (fillAngle == 0.5 && fillToLeft == 0.5 && fillToRight == 0.5 && fillToBottom == 0.5)
        {
            fl.GradientStyle = GradientStyleType.From_Center;
            fl.GradientVariant = GradientVariantsType.ShadingVariants1;
        }
        else if (fillAngle == 1 && fillToLeft == 1 && fillToRight == 1 && fillToBottom == 1)
        {
            fl.GradientStyle = GradientStyleType.From_Corner;
            fl.GradientVariant = GradientVariantsType.ShadingVariants4;
        }
        else if (fillAngle == 1 && fillToLeft == 1)
        {
            fl.GradientStyle = GradientStyleType.From_Corner;
            fl.GradientVariant = GradientVariantsType.ShadingVariants3;
        }
        else if (fillToRight == 1 && fillToBottom == 1)
        {
            fl.GradientStyle = GradientStyleType.From_Corner;
            fl.GradientVariant = GradientVariantsType.ShadingVariants2;
        }
        else if (double.IsNaN(fillAngle) && double.IsNaN(fillToLeft) && double.IsNaN(fillToRight) && double.IsNaN(fillToBottom))
        {
            fl.GradientStyle = GradientStyleType.From_Corner;
            fl.GradientVariant = GradientVariantsType.ShadingVariants1;
        }

        // The reader is still on the last attribute it moved to, and Read from there moves to the
        // element's first child, where the color scan starts.
        reader.Read();
        List<OColor> colors = ReadGradientColors(reader);
        // At least two color stops are required here; with fewer, indexing the list throws
        // ArgumentOutOfRangeException.
        fl.PatternColorObject.xe(colors[0], true);
        fl.OColor.xe(colors[1], true);

        return fl;

    }

    #endregion
    #region ReadGradientColors(XmlReader reader)

    private List<OColor> ReadGradientColors(XmlReader reader)
    {
        List<OColor> clrs = new List<OColor>();
        // Stops at the first end element, the parent's closing tag, and leaves the reader on it.
        // Children with other names are skipped whole, so their content never reaches ReadColor.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == FilePassRecord.b("΍È", 1))
            {
                // Steps inside the matching child so that ReadColor sees its inner color node; the
                // first Skip then leaves that node and the second leaves the child.
                reader.Read();
                clrs.Add(ReadColor(reader));
                reader.Skip();
            }
            reader.Skip();
        }

        return clrs;
    }

    #endregion
    #region ReadLinearGradient(XmlReader reader)

    private XlsFill ReadLinearGradient(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        XlsFill fl = new XlsFill();
        fl.FillType = ShapeFillType.Gradient;
        double fillAngle = ReadDoubleAttribute(reader, FilePassRecord.b("Þܰ", 11));
        reader.Read();
        List<OColor> colors = ReadGradientColors(reader);
        fl.PatternColorObject.xe(colors[0], true);
        fl.OColor.xe(colors[1], true);

        // Two stops, or any count other than three, use the full angle table. Three stops always
        // get ShadingVariants3, and only four angles are accepted.
        if (colors.Count != 3)
        {
            ApplyGradientAngle(fl, fillAngle);
            return fl;
        }

        fl.GradientVariant = GradientVariantsType.ShadingVariants3;

        // The cast truncates, so 45.7 acts as 45, and a missing angle counts as 0, which gives
        // Vertical.
        int angle = double.IsNaN(fillAngle) ? 0 : (int)fillAngle;
        switch (angle)
        {
            case 90:
                fl.GradientStyle = GradientStyleType.Horizontal;
                break;

            case 135:
                fl.GradientStyle = GradientStyleType.Diagonl_Down;
                break;

            case 45:
                fl.GradientStyle = GradientStyleType.Diagonl_Up;
                break;

            case 0:
                fl.GradientStyle = GradientStyleType.Vertical;
                break;

            default:
                throw new ArgumentException(FilePassRecord.b("Ü߲୴", 11));
        }

        return fl;
    }

    #endregion

    private void ApplyGradientAngle(XlsFill fill, double angle)
    {
        // Each style pairs an angle with its opposite direction: 90 and 270 are Horizontal, 0 and
        // 180 Vertical, 135 and 315 Diagonl_Down, 45 and 225 Diagonl_Up. The first angle gets
        // ShadingVariants1 and the second ShadingVariants2. Any other whole angle, such as 30,
        // throws.
        int fillAngle = double.IsNaN(angle) ? 0 : (int)angle;
        switch (fillAngle)
        {
            case 90:
                fill.GradientStyle = GradientStyleType.Horizontal;
                fill.GradientVariant = GradientVariantsType.ShadingVariants1;
                break;

            case 180:
                fill.GradientStyle = GradientStyleType.Vertical;
                fill.GradientVariant = GradientVariantsType.ShadingVariants2;
                break;

            case 135:
                fill.GradientStyle = GradientStyleType.Diagonl_Down;
                fill.GradientVariant = GradientVariantsType.ShadingVariants1;
                break;

            case 315:
                fill.GradientStyle = GradientStyleType.Diagonl_Down;
                fill.GradientVariant = GradientVariantsType.ShadingVariants2;
                break;

            case 45:
                fill.GradientStyle = GradientStyleType.Diagonl_Up;
                fill.GradientVariant = GradientVariantsType.ShadingVariants1;
                break;

            case 225:
                fill.GradientStyle = GradientStyleType.Diagonl_Up;
                fill.GradientVariant = GradientVariantsType.ShadingVariants2;
                break;

            case 270:
                fill.GradientStyle = GradientStyleType.Horizontal;
                fill.GradientVariant = GradientVariantsType.ShadingVariants2;
                break;

            case 0:
                fill.GradientStyle = GradientStyleType.Vertical;
                fill.GradientVariant = GradientVariantsType.ShadingVariants1;
                break;

            default:
                throw new ArgumentException(FilePassRecord.b("߻ݩ୭", 14));
        }
    }

    #region ReadDoubleAttribute(XmlReader reader, string attributeName)

    private double ReadDoubleAttribute(XmlReader reader, string attributeName)
    {
        // When the attribute is absent MoveToAttribute returns false and the position does not
        // change. When it is found the reader stays on the attribute, and callers rely on that.
        if (!reader.MoveToAttribute(attributeName))
            return double.NaN;

        // Uses XML number syntax, which does not depend on culture; text that is not a number
        // throws FormatException.
        return XmlConvert.ToDouble(reader.Value);
    }

    #endregion
    #region ReadPatternFill(XmlReader reader, bool swapColors)

    private XlsFill ReadPatternFill(XmlReader reader, bool swapColors)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        // The reader must sit on the pattern element, otherwise the XmlException message ends with
        // the name actually found.
        if (reader.LocalName != FilePassRecord.b("", 15))
            throw new XmlException(FilePassRecord.b("", 15) + reader.LocalName);

        XlsFill fill = new XlsFill();

        if (reader.MoveToAttribute(FilePassRecord.b("", 15)))
            fill.Pattern = ParsePatternType(reader.Value);

        reader.Read();

        OColor backColor = null;
        OColor foreColor = null;

        string sValue;

        // Loops until the closing tag of the pattern element. Each child element is read for its
        // color attributes and then skipped as a whole, and other nodes are skipped too.
        while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == FilePassRecord.b("Ý๿", 15)))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                sValue = reader.LocalName;
                if (sValue == FilePassRecord.b("Üަ", 15))
                {
                    // This color starts as BlackCustom and the foreground starts as None.
                    // ReadColorAttributes then fills in whatever the element specifies.
                    backColor = new OColor(ExcelColors.BlackCustom);
                    ReadColorAttributes(reader, backColor);
                }
                else if (sValue == FilePassRecord.b("ݿާਣ", 15))
                {
                    foreColor = new OColor(ExcelColors.None);
                    ReadColorAttributes(reader, foreColor);
                }
                reader.Skip();
                continue;
            }
            else
                reader.Skip();
        }

        // Moves past the closing tag so that the caller continues at the next sibling.
        reader.Read();

        // Solid fills keep their colors as read. Other patterns swap them when the caller asks, so
        // a pattern with only the background child ends up with that color as its foreground.
        if (swapColors && fill.Pattern != ExcelPatternType.Solid)
        {
            OColor temp = foreColor;
            foreColor = backColor;
            backColor = temp;
        }

        // A missing child falls back to the same defaults its object would have started with, None
        // for foreground and BlackCustom for background.
        if (foreColor != null)
            fill.OColor.xe(foreColor, true);
        else
            fill.OColor.SetKnownColor(ExcelColors.None);

        if (backColor != null)
            fill.PatternColorObject.xe(backColor, true);
        else
            fill.PatternColorObject.SetKnownColor(ExcelColors.BlackCustom);

        return fill;
    }

    #endregion
    #region ParsePatternType(string value)

    private static ExcelPatternType ParsePatternType(string value)
    {
        // The name is matched ignoring case, and an unknown name throws ArgumentException. The
        // result is converted by numeric value, so each XLSXPattern member must share its number
        // with the intended ExcelPatternType member.
        XLSXPattern enm = (XLSXPattern)Enum.Parse(typeof(XLSXPattern), value, true);
        return (ExcelPatternType)enm;
    }

    #endregion

    private List<XlsBordersCollection> ReadBordersList(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        List<XlsBordersCollection> data = new List<XlsBordersCollection>();

        // The reader must be on the start tag of the list element; any other node or name throws
        // with the found name in the message.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != FilePassRecord.b("ݫ࠭", 7))
            throw new XmlException(FilePassRecord.b("", 7) + reader.LocalName);

        reader.Read();

        // Ends at the list's closing tag and leaves the reader on it, so the caller must consume
        // that tag. A list with no children yields an empty list.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName != FilePassRecord.b("Ýޡࠣॵ౧", 7))
                {
                    throw new XmlException(FilePassRecord.b("", 7) + reader.LocalName);
                }
                else
                {
                    // The loop does not advance the reader itself in this branch, so ReadBorders
                    // must move past the element it reads.
                    XlsBordersCollection coll = ReadBorders(reader);
                    data.Add(coll);
                    continue;
                }
            }
            else
                reader.Skip();
        }

        return data;
    }
}
