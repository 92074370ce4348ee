/*
 * Reads chart text-area XML into chart model objects. ReadElement and ReadChartElement walk an
 * element's children and hand each one to ReadChartTextArea, which routes it by local name to a
 * layout or overlay stream, fill formatting, text properties or data-label sizing. Smaller helpers
 * read a single "val" attribute as bool, int or double, and others read solidFill and pattFill
 * colors into color and fill objects, reporting alpha where asked. Every method is static: the
 * workbook lives in a static field set through SetWorkbook, and the line-pattern lookup is built
 * once by the static constructor. The child loops rely on each handler moving the reader past the
 * element it handles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Drawing;

internal partial class ChartReader2
{
    private const string NullText = "null";
    private const int MaxLength = 100;
    private const int ZeroOffset = 0;
    private const int ZeroIndex = 0;
    private const int ZeroCount = 0;
    /// <summary>
    /// Keys pair a style or color string with a second string: the line styles use an empty second
    /// part, and the gray patterns repeat the same value in both parts.
    /// </summary>
    private static Dictionary<KeyValuePair<string, string>, ChartLinePatternType> LinePatternMap;

    /// <summary>
    /// Shared constructor
    /// </summary>
    static ChartReader2()
    {
        // Filled once, before any static member is used; Dictionary.Add throws on a repeated pair,
        // so the ApplicationDefaults values must form distinct keys.
        LinePatternMap = new Dictionary<KeyValuePair<string, string>, ChartLinePatternType>();
        LinePatternMap.Add(new KeyValuePair<string, string>(ApplicationDefaults.DEFAULT_LINE_STYLE, String.Empty), ChartLinePatternType.Solid);
        LinePatternMap.Add(new KeyValuePair<string, string>(ApplicationDefaults.DEFAULT_DASH_LINE_STYLE, String.Empty), ChartLinePatternType.Dash);
        LinePatternMap.Add(new KeyValuePair<string, string>(ApplicationDefaults.DEFAULT_DOT_LINE_STYLE, String.Empty), ChartLinePatternType.Dot);
        LinePatternMap.Add(new KeyValuePair<string, string>(ApplicationDefaults.DEFAULT_DASH_DOT_LINE_STYLE, String.Empty), ChartLinePatternType.DashDot);
        LinePatternMap.Add(new KeyValuePair<string, string>(ApplicationDefaults.DEFAULT_DASH_DOT_DOT_LINE_STYLE, String.Empty), ChartLinePatternType.DashDotDot);
        LinePatternMap.Add(new KeyValuePair<string, string>(ApplicationDefaults.DEFAULT_PATTERN_ARGB_DARK_GRAY, ApplicationDefaults.DEFAULT_PATTERN_ARGB_DARK_GRAY), ChartLinePatternType.DarkGray);
        LinePatternMap.Add(new KeyValuePair<string, string>(ApplicationDefaults.DEFAULT_PATTERN_ARGB_MEDIUM_GRAY, ApplicationDefaults.DEFAULT_PATTERN_ARGB_MEDIUM_GRAY), ChartLinePatternType.MediumGray);
        LinePatternMap.Add(new KeyValuePair<string, string>(ApplicationDefaults.DEFAULT_PATTERN_ARGB_LIGHT_GRAY, ApplicationDefaults.DEFAULT_PATTERN_ARGB_LIGHT_GRAY), ChartLinePatternType.LightGray);
    }

    /// <summary>
    /// Shared by every caller in the process; each SetWorkbook call replaces it for all of them.
    /// </summary>
    private static XlsWorkbook workbook;

    public static void SetWorkbook(XlsWorkbook book)
    {
        workbook = book;
    }

    /// <summary>
    /// Parses the chart area element.
    /// </summary>
    /// <param name="reader">Chart xml reader.</param>
    public static void ReadElement(
        XmlReader reader,
        IChartTextArea2 textArea,
        ChartContext data,
        RelationsCollection relations)
    {
        // A null size means the dLbls case sets no Size, and txPr is read with no size.
        ChartReader2.ReadChartElement(reader, textArea, data, relations, null);
    }

    public static void ReadChartElement(
        XmlReader reader,
        IChartTextArea2 textArea,
        ChartContext data,
        RelationsCollection relations,
        float? size)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (textArea == null)
            throw new ArgumentNullException("chartTextArea");

        // An empty element has no children and no end tag, so one Read moves past it; otherwise
        // the loop below would go on to consume the element's siblings.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();

        // Runs until this element's closing tag; each handler must advance the reader, or the loop
        // never ends.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            ChartReader2.ReadChartTextArea(reader, textArea, relations, data, size);
        }
        // Consumes the closing tag so the caller resumes at the next sibling.
        reader.Read();
    }

    public static void ReadChartTextArea(XmlReader reader, IChartTextArea2 textArea, RelationsCollection relations, ChartContext data, float? size)
    {
        // Text, whitespace and comment nodes are stepped over, so only elements reach the switch.
        if (reader.NodeType != XmlNodeType.Element)
        {
            reader.Skip();
            return;
        }

        switch (reader.LocalName)
        {
            case "layout":
                textArea.LayoutStream = ShapeParser.ReadNodeAsStream(reader);
                break;

            case "overlay":
                // The cast requires the concrete XlsChartTextArea; any other IChartTextArea2
                // implementation throws InvalidCastException here.
                var overlayStream = ShapeParser.ReadNodeAsStream(reader);
                ((XlsChartTextArea)textArea).OverlayStream = overlayStream;
                break;

            case "spPr":
                var frameFormat = textArea.FrameFormat;
                // Each "as" cast yields null when the frame part isn't of that concrete type; the
                // context passes the text area's existing frame parts to ReadChartInterior.
                ChartFormatContext context = new FrameFormatContext(frameFormat.Border as XlsChartBorder, frameFormat.Interior as XlsChartInterior,
                                      frameFormat.Fill as ChartShapeFill, frameFormat.Shadow, frameFormat.Format3D
                    );

                ChartReader2.ReadChartInterior(reader, context, data, relations);
                break;

            case "txPr":
                ChartReader2.ReadShapeProperties(reader, textArea, data.GetReadContext(), size);
                break;

            case "dLbls":
                ((XlsChartTextArea)textArea).ParagraphType = ChartParagraphType.Default;
                // Converts float? to double? without changing the value, e.g. 10.5f becomes 10.5,
                // and null stays null.
                double? textSize = size.HasValue ? (double?)size.Value : null;
                ChartReader2.ReadChartSize(reader, textArea, data.GetReadContext(), textSize);
                break;

            default:
                reader.Skip();
                break;
        }
    }

    private static void ReadChartSize(XmlReader reader, IChartTextArea2 textArea, ReadContext context, double? size)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (textArea == null)
            throw new ArgumentNullException("chartTextArea");
        // The caller must leave the reader on the dLbls start tag.
        if (reader.LocalName != "dLbls")
            throw new XmlException("dLbls");

        reader.Read();
        // Read descends into children, so this scan stops at the first spPr or txPr at any depth,
        // or at the first end tag, which may belong to a nested child.
        while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != "spPr" && reader.LocalName != "txPr")
        {
            reader.Read();
        }

        // The size is applied whether or not a txPr was found.
        if (size.HasValue)
            textArea.Size = size.Value;

        if (reader.LocalName == "txPr")
        {
            ChartReader2.ReadRunProperties(reader, textArea, context, (TextSettings)null);
            // After the run properties are read, nodes are consumed up to the node named dLbls,
            // which is its closing tag, and the Read below moves past it; without a txPr, that
            // Read advances one node from where the scan stopped.
            while (reader.LocalName != "dLbls")
            {
                reader.Read();
            }
        }
        reader.Read();
    }

    public static string ReadAttributeValue(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        string value;
        // The value is taken before the reader moves on, because the attributes of the old element
        // are no longer available after it moves.
        if (reader.MoveToAttribute("val"))
            value = reader.Value;
        else
            throw new XmlException();
        // Moves the reader past the element once its value is held.
        ReadContext.SkipElement(reader);
        return value;
    }

    public static bool ReadBool(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        string inString = ChartReader2.ReadAttributeValue(reader);
        // XmlConvert accepts only "true", "false", "1" or "0" (surrounding whitespace ignored) and
        // throws FormatException otherwise.
        return XmlConvert.ToBoolean(inString);
    }

    public static int ReadInt(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        string inString = ChartReader2.ReadAttributeValue(reader);
        // Parsed culture-invariantly, e.g. "12" gives 12; values outside the Int32 range throw
        // OverflowException.
        return XmlConvert.ToInt32(inString);
    }
    public static double ReadDouble(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        string inString = ChartReader2.ReadAttributeValue(reader);
        // Uses the XML Schema format, so "1.5" parses and "1,5" throws, while "INF", "-INF" and
        // "NaN" are accepted.
        return XmlConvert.ToDouble(inString);
    }

    public static void ReadChartBorder(XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChartBorder border, ReadContext context)
    {
        ChartReader2.ReadLineProperties(reader, border, false, context);
    }

    public static void ReadShapeFill(XmlReader reader, MellaRio.Core.IShapeFill fill, ReadContext context)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "pattFill")
            throw new XmlException("pattFill");

        // With no prst attribute the pattern falls back to dkUpDiag; the parse is case-sensitive,
        // and an unknown name throws ArgumentException.
        string patternName = reader.MoveToAttribute("prst") ? reader.Value : null;
        XLSXGradientPattern pattern = patternName != null
            ? (XLSXGradientPattern)Enum.Parse(typeof(XLSXGradientPattern), patternName, false)
            : XLSXGradientPattern.dkUpDiag;
        // The enum is converted by its numeric value, not by its name.
        fill.Pattern = (GradientPatternType)pattern;

        // MoveToAttribute left the reader on the attribute; returning to the element is needed
        // before IsEmptyElement describes the element.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "bgClr":
                        // Steps into the color child, reads it, then the second Read consumes what
                        // follows, which is expected to be bgClr's end tag; fgClr below follows
                        // the same pattern.
                        reader.Read();
                        fill.BackColor = ReadStopColor(reader, out _, out _, out _, context);
                        reader.Read();
                        break;

                    case "fgClr":
                        reader.Read();
                        fill.ForeColor = ReadStopColor(reader, out _, out _, out _, context);
                        reader.Read();
                        break;

                    default:
                        reader.Skip();
                        break;
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the pattFill end tag.
        reader.Read();
    }

    public static void ReadColorOpacity(XmlReader reader, ReadContext context, MellaRio.OColor color)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        int intensity;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            switch (reader.LocalName)
            {
                case "solidFill":
                    // Only the color is kept; the alpha is read and discarded.
                    ChartReader2.ReadColorWithAlpha(reader, context, color, out intensity);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        reader.Read();
    }

    public static void ReadInteriorOpacity(XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChartInterior interior, ReadContext context, out int alpha)
    {
        if (interior == null)
            throw new ArgumentNullException("interior");

        // UseDefaultFormat is cleared only after the color is read, so a throwing read leaves the
        // flag as it was.
        ChartReader2.ReadColorWithAlpha(reader, context, interior.ForegroundColorObject, out alpha);
        interior.UseDefaultFormat = false;
    }

    public static void ReadInterior(XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChartInterior interior, ReadContext context)
    {
        if (interior == null)
            throw new ArgumentNullException("interior");
        int intensity;

        // Same as ReadInteriorOpacity, except the alpha is dropped and UseDefaultFormat is not
        // changed.
        ChartReader2.ReadColorWithAlpha(reader, context, interior.ForegroundColorObject, out intensity);
    }

    internal static void ReadDefaultOpacity(
    XmlReader reader,
    ReadContext context,
    MellaRio.OColor color)
    {
        int intensity;
        ChartReader2.ReadColorWithAlpha(reader, context, color, out intensity);
    }

    public static void ReadColorWithAlpha(XmlReader reader, ReadContext context, MellaRio.OColor color, out int alpha)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "solidFill")
            throw new XmlException("solidFill");

        // The alpha stays 100000 when no color child sets it, for example on an empty solidFill,
        // which also leaves the color unchanged.
        alpha = 100000;
        if (reader.IsEmptyElement)
        {
            reader.Read();
        }
        else
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "schemeClr":
                            // When several color children appear, each SetColor call overwrites
                            // the previous one, so the last child decides both the color and the
                            // alpha.
                            color.SetColor(ReadColorWithOffsets(reader, out alpha, out _, out _, context));
                            break;
                        case "srgbClr":
                            color.SetColor(ReadColorWithAlpha(reader, out alpha, context));
                            break;
                        case "sysClr":
                            color.SetColor(ReadColorChoice(reader, out alpha, context));
                            break;
                        default:
                            reader.Skip();
                            break;
                    }
                }
                else
                {
                    // Non-element nodes inside solidFill are consumed one at a time.
                    reader.Read();
                }
            }
            // Consumes the solidFill end tag.
            reader.Read();
        }
    }

    public static Color ReadColor2(XmlReader reader, ReadContext context)
    {
        int alpha;
        int firstOffset;
        int secondOffset;
        // Returns only the color; the alpha and both offsets are thrown away.
        return ReadColorWithOffsets(reader, out alpha, out firstOffset, out secondOffset, context);
    }
}
