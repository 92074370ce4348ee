/*
 * Reads shape formatting from an XmlReader: a gradient angle mapped to a style and variant, a
 * pattern fill with two colors, and a list of border collections built from individual border
 * lines. The methods walk a forward-only cursor, and each expects the reader to be on a start
 * element when called. ReadBorders calls ReadBorderCollection for each child, and that in turn
 * calls ReadBorderLine for each line. ReadFill2 and ReadBorderLine hand color children to
 * ReadColorProperties, and ReadBorderCollection builds its collection from the shared workbook
 * field.
 */
using System;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

using System.Collections.Generic;
using System.Xml;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Set gradient style for fill.
    /// </summary>
    /// <param name="fill">Fill object.</param>
    /// <param name="gradient">Angle of the gradient.</param>
    private void ApplyGradient(XlsFill fill, double gradient)
    {
        // NaN is what ReadDoubleAttribute returns for a missing attribute, so a fill with no angle
        // gets the same result as 0 degrees.
        if (double.IsNaN(gradient))
        {
            fill.GradientStyle = MellaRio.GradientStyleType.Vertical;
            fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;

            return;
        }

        // The cast truncates toward zero, so 45.7 becomes 45 and matches, while 44.9 becomes 44
        // and throws; only the eight multiples of 45 from 0 to 315 are accepted, and 360 throws.
        int iGradient = (int)gradient;
        switch (iGradient)
        {
            case (0):
                fill.GradientStyle = MellaRio.GradientStyleType.Vertical;
                fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;

                return;
            case (45):
                fill.GradientStyle = MellaRio.GradientStyleType.Diagonl_Up;
                fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;

                return;
            case (90):
                fill.GradientStyle = MellaRio.GradientStyleType.Horizontal;
                fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;

                return;
            case (135):
                fill.GradientStyle = MellaRio.GradientStyleType.Diagonl_Down;
                fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants1;

                return;
            // Angles 180 degrees apart share a style and differ only in variant: for example, 225
            // gives Diagonl_Up with ShadingVariants2, the reverse of 45.
            case (180):
                fill.GradientStyle = MellaRio.GradientStyleType.Vertical;
                fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants2;

                return;
            case (225):
                fill.GradientStyle = MellaRio.GradientStyleType.Diagonl_Up;
                fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants2;

                return;
            case (270):
                fill.GradientStyle = MellaRio.GradientStyleType.Horizontal;
                fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants2;

                return;
            case (315):
                fill.GradientStyle = MellaRio.GradientStyleType.Diagonl_Down;
                fill.GradientVariant = MellaRio.GradientVariantsType.ShadingVariants2;
                return;

            default:
                throw new ArgumentException(string.Empty);
        }
    }

    /// <summary>
    /// Read double value of an attribute.
    /// </summary>
    /// <param name="reader">XmlReader to read from.</param>
    /// <param name="sAttributeName">Attribute name.</param>
    /// <returns>Returns double.NaN if the attribute doesn't exist.</returns>
    private double ReadDoubleAttribute(XmlReader reader, string sAttributeName)
    {
        // When the attribute is found, the reader is left positioned on it; when it is absent, the
        // position is unchanged.
        if (!reader.MoveToAttribute(sAttributeName))
        {
            return double.NaN;
        }

        // XmlConvert parses with XML number rules, independent of culture, and throws
        // FormatException for text that is not a valid double.
        return XmlConvert.ToDouble(reader.Value);
    }

    /// <summary>
    /// Read pattern fill and its colors.
    /// </summary>
    /// <param name="reader">XmlReader to read from.</param>
    /// <param name="revert">Revert pattern colors or not.</param>
    /// <returns>XlsFill object.</returns>
    private XlsFill ReadFill2(XmlReader reader, bool revert)
    {
        XlsFill fill = null;
        OColor color1 = null;
        OColor color2 = null;

        if (reader == null)
            throw new ArgumentNullException(string.Empty);

        if (reader.LocalName != string.Empty)
            throw new XmlException(string.Empty + reader.LocalName);

        fill = new XlsFill();

        if (reader.MoveToAttribute(string.Empty))
            fill.Pattern = ParsePatternType(reader.Value);

        // Reading steps into the element's content; the loop below then uses Skip to move past
        // each child node until it reaches the fill's end element.
        reader.Read();
        color1 = null;
        color2 = null;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string sLocalName = reader.LocalName;

                if (sLocalName == string.Empty)
                {
                    // The two colors get different defaults, black for the first and None for the
                    // second, and ReadColorProperties then fills in what the child element
                    // specifies.
                    color1 = new OColor(MellaRio.ExcelColors.BlackCustom);
                    ReadColorProperties(reader, color1);
                }
                else if (sLocalName == string.Empty)
                {
                    color2 = new OColor(MellaRio.ExcelColors.None);
                    ReadColorProperties(reader, color2);
                }
            }

            reader.Skip();
        }

        if (reader.LocalName == string.Empty)
            reader.Read();

        // Solid fills are never swapped, so revert only changes which color is the background and
        // which is the pattern color for patterned fills.
        if (revert && fill.Pattern != ExcelPatternType.Solid)
        {
            OColor temp = color2;
            color2 = color1;
            color1 = temp;
        }

        // The second color becomes the fill's main color and the first becomes the pattern color;
        // a color that was not read is set to None.
        if (color2 != null)
            fill.OColor.CopyFrom(color2, true);
        else
            fill.OColor.SetKnownColor(MellaRio.ExcelColors.None);

        if (color1 != null)
            fill.PatternColorObject.CopyFrom(color1, true);
        else
            fill.PatternColorObject.SetKnownColor(MellaRio.ExcelColors.None);

        return fill;
    }

    /// <summary>
    ///	Return fill pattern.
    /// </summary>
    private static ExcelPatternType ParsePatternType(string value)
    {
        XLSXPattern pattern;
        // The parse ignores case and throws ArgumentException for an unknown name; the cast to
        // ExcelPatternType relies on the two enums sharing numeric values.
        pattern = (XLSXPattern)System.Enum.Parse(typeof(XLSXPattern), value, true);
        return (MellaRio.ExcelPatternType)pattern;
    }

    /// <summary>
    /// Function to read borders.
    /// </summary>
    /// <param name="reader">Xml reader.</param>
    private List<XlsBordersCollection> ReadBorders(XmlReader reader)
    {
        List<XlsBordersCollection> borders = null;
        XlsBordersCollection border;

        if (reader == null)
            throw new ArgumentNullException(string.Empty);

        borders = new List<XlsBordersCollection>();

        // The reader must be on the matching start element, otherwise an XmlException is thrown
        // before anything is consumed.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != string.Empty)
            throw new XmlException(string.Empty + reader.LocalName);

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // Any other child element aborts the read with an XmlException, while text and
                // whitespace nodes are skipped in the else branch.
                if (reader.LocalName == string.Empty)
                {
                    // ReadBorderCollection consumes the whole child element itself, so this branch
                    // does not call Skip.
                    border = ReadBorderCollection(reader);
                    borders.Add(border);
                }
                else
                    throw new XmlException(string.Empty + reader.LocalName);
            }
            else
            {
                reader.Skip();
            }
        }

        return borders;
    }

    /// <summary>
    /// Read All Borders in the border object.
    /// </summary>
    private XlsBordersCollection ReadBorderCollection(XmlReader reader)
    {
        XlsBordersCollection bordersCollection = null;
        bool b3DShade = false;
        bool bOutline = false;
        XLSXBorderIndex xlsxBorderIdx;
        Border2 br;
        Border2 br2;


        if (reader == null)
            throw new ArgumentNullException(string.Empty);

        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != string.Empty)
            throw new XmlException(string.Empty + reader.LocalName);

        bordersCollection = new XlsBordersCollection(workbook.AppImplementation, workbook, true);

        b3DShade = false;
        bOutline = false;
        // XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; a missing attribute leaves
        // the flag false.
        if (reader.MoveToAttribute(string.Empty))
            b3DShade = XmlConvert.ToBoolean(reader.Value);

        if (reader.MoveToAttribute(string.Empty))
            bOutline = XmlConvert.ToBoolean(reader.Value);

        // Returning to the element is needed before checking IsEmptyElement, which reports false
        // while the reader sits on an attribute.
        reader.MoveToElement();

        if (reader.IsEmptyElement)
        {
            // A self-closing element is stepped past and gives a collection with no borders set.
            reader.Read();
            return bordersCollection;
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                br = ReadBorderLine(reader, out xlsxBorderIdx);

                if (xlsxBorderIdx != XLSXBorderIndex.diagonal)
                {
                    // Non-diagonal indices are cast straight to BordersLineType, so the two enums
                    // must keep matching numeric values.
                    BordersLineType idx = (BordersLineType)xlsxBorderIdx;
                    bordersCollection.SetBorder(idx, br);
                }
                else
                {
                    // A single diagonal element produces two borders with the same line and color;
                    // the clone lets each carry its own show flag, with the first attribute
                    // controlling DiagonalUp and the second DiagonalDown.
                    br2 = (Border2)br.Clone();

                    br.SetShowDiagonalLine(b3DShade);
                    br2.SetShowDiagonalLine(bOutline);

                    bordersCollection.SetBorder(BordersLineType.DiagonalUp, br);
                    bordersCollection.SetBorder(BordersLineType.DiagonalDown, br2);
                }
            }

            reader.Skip();
        }

        // This Skip moves past the collection's end element, leaving the reader on the next
        // sibling for ReadBorders.
        reader.Skip();

        return bordersCollection;
    }

    /// <summary>
    /// Read a single border line.
    /// </summary>
    private Border2 ReadBorderLine(XmlReader reader, out XLSXBorderIndex borderIdx)
    {
        Border2 border = null;
        XLSXBorderLineStyle bStyle;

        if (reader == null)
            throw new ArgumentNullException(string.Empty);

        if (reader.NodeType != XmlNodeType.Element)
            throw new XmlException(string.Empty + reader.NodeType);

        // The element's own name gives the border index, parsed without regard to case; an unknown
        // name throws ArgumentException.
        borderIdx = (XLSXBorderIndex)Enum.Parse(typeof(XLSXBorderIndex), reader.LocalName, true);
        border = new Border2();

        if (reader.MoveToAttribute(string.Empty))
        {
            bStyle = (XLSXBorderLineStyle)Enum.Parse(typeof(XLSXBorderLineStyle), reader.Value, true);
            border.SetLineStyle((LineStyleType)bStyle);

            reader.MoveToElement();
        }

        // A visible line with no color defaults to black. This is set before the children are
        // read, so a color child can still override it.
        if (border.GetLineStyle() != LineStyleType.None &&
            border.GetColorType() == ExcelColors.None)
            border.GetColorObject().SetColor(ExcelColors.Black);

        // A self-closing line returns without moving the reader; the caller's Skip then steps past
        // it.
        if (reader.IsEmptyElement)
            return border;

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == string.Empty)
            {
                ReadColorProperties(reader, border.GetColorObject());
            }

            reader.Skip();
        }

        // The reader is left on the line's end element, which the caller's Skip consumes.
        return border;
    }
}
