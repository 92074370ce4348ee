/*
 * Reads chart text XML into a chart text area and reads gradient fill XML into a GradientStops
 * object. ReadRichTextRuns walks a text element's children: it appends each paragraph's text and
 * logs a run for it, and it passes run property elements to ReadRunProperties. Both methods first
 * call ApplyFontSettings, so attributes read from the XML override the default TextSettings.
 * ReadGradientStops2 builds the stop list, then adds a linear angle or, through ReadGradientStop,
 * a gradient type and fill rectangle. Every reader shares one XmlReader and moves it forward past
 * what it consumes, so calls depend on the reader's current position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;


internal partial class ChartReader2
{
    /// <summary>
    /// Returns the same list it was given, which may be null; runs are only recorded when a list is
    /// supplied.
    /// </summary>
    private static List<RecordType4176.ChartRun> ReadRichTextRuns(XmlReader reader, IChartTextArea2 textArea, ReadContext context, TextSettings defaultFontInfo, List<RecordType4176.ChartRun> chars)
    {
        if (reader == null)
            throw new ArgumentNullException("stream");
        if (textArea == null)
            throw new ArgumentNullException("");
        if (reader.LocalName != "")
            throw new XmlException("");
        // Moves from the start tag onto the first child node.
        reader.Read();
        // Defaults go in first so that a later rPr child can override them.
        ApplyFontSettings((IInternalFont)textArea, defaultFontInfo);
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            switch (reader.LocalName)
            {
                case AA.p:
                    // The run's start is the text length before this paragraph is appended, so if
                    // Text is "Ab" and the paragraph is "cd", the run starts at offset 2.
                    ushort textLength = 0;
                    if (textArea.Text != null)
                    {
                        textLength = (ushort)textArea.Text.Length;
                    }
                    // A null Text concatenates as empty, so the first paragraph simply becomes the
                    // text.
                    textArea.Text += reader.ReadElementContentAsString();
                    if (chars != null)
                    {
                        // The run takes the font index current at this point, so the rPr elements
                        // read before this paragraph decide its font.
                        chars.Add(new RecordType4176.ChartRun(textLength, (ushort)textArea.Font.Index));
                        // The whole list so far is pushed again each time, replacing the earlier
                        // runs.
                        if (textArea is XlsChartTextArea && (textArea as XlsChartTextArea).ChartAlRuns != null)
                            (textArea as XlsChartTextArea).ChartAlRuns.SetRuns(chars.ToArray());
                    }
                    break;
                case AA.rPr:
                    ReadRunProperties(reader, textArea, context, defaultFontInfo);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        // Consumes the end tag of the text element.
        reader.Read();
        return chars;
    }

    /// <summary>
    /// Applies one run property element to the text area: defaults first, then attributes, then
    /// child elements for the Latin typeface, fill colour and underline line.
    /// </summary>
    public static void ReadRunProperties(XmlReader reader, IChartTextArea2 textArea, ReadContext context, TextSettings defaultFontInfo)
    {
        if (reader == null)
            throw new ArgumentNullException("");
        if (textArea == null)
            throw new ArgumentNullException("");
        ApplyFontSettings((IInternalFont)textArea, defaultFontInfo);

        if (reader.MoveToAttribute(AA.lang))
        {
            // If the workbook's minor fonts have a ja-JP entry, its name fills in FontName, but
            // only when no name is set yet.
            textArea.Font.Language = reader.Value;
            XlsFont fd = null;
            if (workbook.MinorFonts.TryGetValue("ja-JP", out fd))
            {
                if (textArea.FontName == null)
                {
                    textArea.FontName = fd.FontName;
                }
            }
        }
        if (reader.MoveToAttribute(AA.b))
            textArea.IsBold = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(AA.i))
            textArea.IsItalic = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(AA.strike))
        {
            // Any value other than noStrike counts as strikethrough, and that raw value is kept as
            // the strike type.
            textArea.IsStrikethrough = reader.Value != "noStrike";
            if (textArea.IsStrikethrough)
                textArea.StrikethroughType = reader.Value;
        }
        if (reader.MoveToAttribute(AA.sz))
            textArea.Size = int.Parse(reader.Value) / 100.0;
        if (reader.MoveToAttribute(""))
        {
            if (reader.Value == "")
                textArea.Underline = MellaRio.FontUnderlineType.Single;
            else if (reader.Value == "")
                textArea.Underline = MellaRio.FontUnderlineType.Double;
            else if (reader.Value != null)
                textArea.Font.UnderLineType = reader.Value;
        }
        // Returns from the attribute nodes to the element, so that IsEmptyElement and Read act on
        // the element itself.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            // A self-closing element has no children, so Skip moves past it entirely.
            reader.Skip();
            return;
        }
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            switch (reader.LocalName)
            {
                case AA.latin:
                    textArea.Font.HasLatin = true;
                    if (reader.MoveToAttribute(AA.typeface))
                    {
                        // The raw typeface is kept in ActualFontName, while FontName gets the
                        // value ResolveThemeFontName returns for it.
                        textArea.Font.ActualFontName = reader.Value;
                        textArea.FontName = ResolveThemeFontName(reader.Value);
                        // Goes back to the element before Skip, so the whole latin element is
                        // passed over.
                        reader.MoveToElement();
                    }
                    reader.Skip();
                    break;
                case "":
                    // Starts from the area's current colour, which ReadDefaultOpacity is given
                    // before conversion.
                    MellaRio.OColor fontColor = textArea.OColor;
                    ReadDefaultOpacity(reader, context, fontColor);
                    MellaRio.Core.IWorkbook colorBook = null;
                    // The colour is resolved against the text area's own workbook, or else against
                    // the context chart's workbook; if neither exists, Color is left unchanged.
                    if (textArea is XlsChartTextArea)
                        colorBook = (textArea as XlsChartTextArea).ParentWorkbook;
                    else if (context.GetChart() != null)
                        colorBook = context.GetChart().Workbook;
                    if (colorBook != null)
                        textArea.Color = fontColor.ToColor(colorBook);
                    // An explicit fill means the text no longer uses the automatic colour.
                    if (textArea is XlsChartTextArea)
                    {
                        (textArea as XlsChartTextArea).IsAutoColor = false;
                    }
                    break;
                case AA.ln:
                    textArea.Font.HasUnderLineFill = true;

                    // Starts from an empty colour, so the converted result depends only on what
                    // ReadColorOpacity reads from the ln element.
                    MellaRio.OColor underlineColor = (MellaRio.OColor)System.Drawing.Color.Empty;
                    ReadColorOpacity(reader, context, underlineColor);

                    MellaRio.Core.IWorkbook underlineBook = null;
                    if (textArea is XlsChartTextArea)
                        underlineBook = (textArea as XlsChartTextArea).ParentWorkbook;
                    else if (context.GetChart() != null)
                        underlineBook = context.GetChart().Workbook;
                    if (underlineBook != null)
                        textArea.Font.UnderLineColor = underlineColor.ToColor(underlineBook);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        // The reader is on the end tag here; Skip moves past it.
        reader.Skip();
    }

    /// <summary>
    /// Copies only the settings that are set, so null members leave the current values in place; a
    /// null settings object changes nothing.
    /// </summary>
    internal static void ApplyFontSettings(IInternalFont textArea, TextSettings cfont)
    {
        if (cfont == null)
            return;

        textArea.Font.DefaultTextSettings = cfont;
        if (cfont.Bold != null)
            textArea.IsBold = cfont.Bold.Value;
        if (cfont.Italic != null)
            textArea.IsItalic = cfont.Italic.Value;
        if (cfont.FontSize != null)
            textArea.Size = (float)cfont.FontSize.Value;
        if (cfont.FontName != null)
            textArea.FontName = cfont.FontName;
        if (cfont.Striked != null)
        {
            textArea.IsStrikethrough = cfont.Striked.Value;
            // The strike type is copied only together with Striked, and it is copied even if it is
            // null.
            textArea.StrikethroughType = cfont.StrikeType;
        }
        if (cfont.Language != null)
        {
            textArea.Font.Language = cfont.Language;
            XlsFont fd = null;
            if (workbook.MinorFonts.TryGetValue("", out fd))
            {
                // A matching minor font replaces FontName even when a name was set just above,
                // unlike ReadRunProperties, which only fills an empty name.
                textArea.FontName = fd.FontName;
            }
        }
        if (cfont.FontColor != null)
            textArea.Font.Color = cfont.FontColor.Value;
        if (cfont.HasLatin != null)
            textArea.Font.HasLatin = cfont.HasLatin.Value;
        if (cfont.HasComplexScripts != null)
        {
            textArea.Font.HasComplexScripts = cfont.HasComplexScripts.Value;
        }
        if (cfont.HasEastAsianFont != null)
            textArea.Font.HasEastAsianFont = cfont.HasEastAsianFont.Value;
        if (cfont.ActualFontName != null)
            textArea.Font.ActualFontName = cfont.ActualFontName.ToString();
        // The underline type and colour are applied only when Underline is true; false or unset
        // leaves the underline state as it is.
        if (cfont.Underline != null && cfont.Underline.Value)
        {
            textArea.Font.HasUnderLineFill = true;
            if (cfont.UnderlineType != null)
                textArea.Font.UnderLineType = cfont.UnderlineType;

            if (cfont.UnderlineColor != null)
                textArea.Font.UnderLineColor = cfont.UnderlineColor.Value;
        }
    }

    /// <summary>
    /// Returns null when no gsLst child is present.
    /// </summary>
    public static GradientStops ReadGradientStops2(XmlReader reader, ReadContext context)
    {
        GradientStops gradientStops = null;
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != "")
            throw new XmlException("");
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Non-element nodes are stepped over with Read here, rather than with Skip.
                reader.Read();
                continue;
            }
            switch (reader.LocalName)
            {
                case AA.gsLst:
                    gradientStops = ReadGradientStops(reader, context);
                    break;
                case AA.lin:
                    // Expects gsLst to come first, since that is what creates the object that lin
                    // and tileRect write to.
                    gradientStops.GradientType = GradientType.Liniar;
                    reader.MoveToAttribute(AA.ang);
                    gradientStops.Angle = int.Parse(reader.Value);
                    // Steps past the lin element after its angle is read.
                    reader.Read();
                    break;
                case AA.tileRect:
                    ReadGradientStop(reader, gradientStops);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        reader.Read();
        return gradientStops;
    }

    /// <summary>
    /// Reads the gradient type from the current element case-insensitively, then reads an optional
    /// child rectangle into FillToRect.
    /// </summary>
    private static void ReadGradientStop(XmlReader reader, GradientStops gradients)
    {
        bool isEmptyElement = reader.IsEmptyElement;
        reader.MoveToAttribute(AA.type);
        gradients.GradientType = (GradientType)Enum.Parse(typeof(GradientType), reader.Value, true);
        if (isEmptyElement)
        {
            return;
        }
        reader.Read();
        // Only the expected child element supplies the rectangle; any other child ends the method
        // with FillToRect unchanged.
        if (reader.LocalName != "")
        {
            return;
        }
        // Missing edges default to 0; for example, l=0, t=50000, r=100000 and no b give FromLTRB a
        // width of 100000 and a height of -50000.
        int left = 0;
        if (reader.MoveToAttribute(AA.l))
        {
            left = int.Parse(reader.Value);
        }
        int top = (reader.MoveToAttribute(AA.t) ? int.Parse(reader.Value) : 0);
        int right = 0;
        if (reader.MoveToAttribute(AA.r))
        {
            right = int.Parse(reader.Value);
        }
        int bottom = (reader.MoveToAttribute(AA.b) ? int.Parse(reader.Value) : 0);
        gradients.FillToRect = Rectangle.FromLTRB(left, top, right, bottom);
        // The two Reads step over the child and then the parent's end tag, which assumes the child
        // is self-closing.
        reader.Read();
        reader.Read();
    }
}
