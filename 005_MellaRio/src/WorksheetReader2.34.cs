/*
 * Helpers for the worksheet XML reader: mapping operator text to a comparison type, reading an
 * element's text and advancing the reader past whitespace, scaling and un-escaping values, and
 * copying a parsed fill onto a cell format. The XmlReader helpers each leave the reader past the
 * node they consume, so callers can chain them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;

partial class WorksheetReader2 {
    private MellaRio.ComparisonOperatorType ParseComparisonOperator(string value, out bool isKnown) {
        // Set before any path returns, so callers always get a defined flag; only table entries 9
        // to 12 clear it.
        isKnown = true;
        if (value == null) {
            throw new ArgumentOutOfRangeException("");
        }
        // The shared table is built on first use and reused by later calls.
        if (LookupTables.bczb == null) {
            LookupTables.bczb = new Dictionary<string, int>(13) { { "", 0 }, { "", 1 }, { "", 2 }, { "", 3 }, { "", 4 }, { "", 5 }, { "", 6 }, { "", 7 }, { "", 8 }, { "", 9 }, { "", 10 }, { "", 11 }, { "", 12 } };
        }
        int val;
        // Null and unmatched text both throw instead of returning a default.
        if (!LookupTables.bczb.TryGetValue(value, out val)) {
            throw new ArgumentOutOfRangeException("");
        }
        switch (val) {
            case 0:
                return MellaRio.ComparisonOperatorType.Between;
            case 1:
                return MellaRio.ComparisonOperatorType.Equal;
            case 2:
                return MellaRio.ComparisonOperatorType.Greater;
            case 3:
                return MellaRio.ComparisonOperatorType.GreaterOrEqual;
            case 4:
                return MellaRio.ComparisonOperatorType.Less;
            case 5:
                return MellaRio.ComparisonOperatorType.LessOrEqual;
            case 6:
                return MellaRio.ComparisonOperatorType.None;
            case 7:
                return MellaRio.ComparisonOperatorType.NotBetween;
            case 8:
                return MellaRio.ComparisonOperatorType.NotEqual;
            case 9:
            // These entries are accepted but have no matching type, so they fall back to Between
            // with isKnown false, for example entry 10 yields Between and false.
            case 10:
            case 11:
            case 12:
                isKnown = false;
                return MellaRio.ComparisonOperatorType.Between;
        }
        throw new ArgumentOutOfRangeException("");
    }

    /// <summary>
    /// Returns only the value of the first child node, or empty for an empty element or one that
    /// closes at once, and leaves the reader after the element's end tag.
    /// </summary>
    private string ReadElementText(XmlReader reader) {
        string text = string.Empty;
        if (reader.IsEmptyElement) {
            reader.Read();
            return string.Empty;
        }
        reader.Read();
        if (reader.NodeType == XmlNodeType.EndElement) {
            text = string.Empty;
        } else {
            text = reader.Value;
            reader.Skip();
        }
        // Moves past the end tag, so the next read starts at the following sibling.
        reader.Skip();
        return text;
    }

    /// <summary>
    /// Every channel, alpha included, is multiplied and truncated by the byte cast, for example R
    /// 255 with factor 0.75 gives 191.
    /// </summary>
    internal Color ScaleColor(Color color, double factor) {
        byte a = (byte)(color.A * factor);
        byte r = (byte)(color.R * factor);
        byte g = (byte)(color.G * factor);
        byte b = (byte)(color.B * factor);
        return Color.FromArgb(a, r, g, b);
    }

    private string NormalizeText(string text) {
        text = text.Replace("&lt;", "<");
        text = text.Replace("&gt;", ">");
        text = text.Replace("&quot;", "\"");
        text = text.Replace("&apos;", "'");
        // Replacing the ampersand entity last keeps "&amp;lt;" as the literal "&lt;" rather than
        // turning it into "<".
        text = text.Replace("&amp;", "&");
        return text;
    }

    public static void AdvanceToContent(XmlReader reader) {
        // Moving back to the element first makes the following Read advance past the element
        // instead of to its next attribute.
        if (reader.NodeType == XmlNodeType.Attribute) {
            reader.MoveToElement();
        }
        reader.Read();
        if (reader.NodeType == XmlNodeType.Element) {
            return;
        }
        // Only plain whitespace nodes are skipped, so a comment or text node stops the loop.
        while (reader.NodeType == XmlNodeType.Whitespace) {
            reader.Read();
        }
    }
    private delegate MellaRio.SheetProtectionType ReadHandler(XmlReader reader, string attributeName, MellaRio.SheetProtectionType protection, bool defaultValue, MellaRio.SheetProtectionType flag);

    public static void ApplyFillFormat(MellaRio.Core.Spreadsheet.XlsFill fill, CellFormat3 format) {
        // In the gradient case the fill's pattern color becomes the gradient back color and OColor
        // the fore color, and the method returns before the solid-pattern steps below.
        if (fill.FillType == MellaRio.ShapeFillType.Gradient) {
            format.__n5feceb66ffc86f38d952786c(new MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill((IWorkbookApplication)format.AppImplementation, format, MellaRio.ShapeFillType.Gradient));
            MellaRio.Core.IGradient obj = format.kzr();
            obj.GradientStyle = fill.GradientStyle;
            obj.GradientVariant = fill.GradientVariant;
            obj.BackColorObject.aka(fill.PatternColorObject, true);
            obj.ForeColorObject.aka(fill.OColor, true);
            format.kzt().afmw(((ushort)4000));
            return;
        }
        format.kzm(true);
        format.kzp().aka(fill.OColor, true);
        format.kzo().aka(fill.PatternColorObject, true);
        format.__n5feceb66ffc86f38d952786c(fill.Pattern);
    }
}
