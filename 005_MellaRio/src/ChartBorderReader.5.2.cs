/*
 * Reads chart text run properties and gradient fills from DrawingML chart XML into the chart
 * formatting objects. ReadTextProperties first applies inherited TextSettings through
 * ApplyFontSettings, then lets the element's attributes and its latin, solidFill and uFillTx
 * children override them, and finally leaves the reader past the element. ApplyFontSettings copies
 * only the settings fields that hold a value, with a separate path for data labels that still use
 * the workbook's first inner font. ReadGradientStops walks a gradFill element, hands the stop list
 * and path children to helper readers, and returns the stops object built from the stop list.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartBorderReader {
    /// <summary>
    /// Expects the reader on the run-properties element itself, because attributes are read before
    /// the children; settings may be null, and then only the XML decides the result.
    /// </summary>
    public static void ReadTextProperties(System.Xml.XmlReader reader, ChartTextFormat textFormat, ChartParseContext context, TextSettings settings)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (textFormat == null)
        {
            throw new ArgumentNullException("textFormat");
        }

        // Settings are applied before any attribute is read, so every attribute present in the XML
        // overrides the inherited value.
        ApplyFontSettings((IInternalFont)textFormat, settings);
        // A lang attribute also fills FontName from the minor font keyed "a", but only when no
        // name is set yet, so a FontName from settings blocks it.
        if (reader.MoveToAttribute("lang"))
        {
            textFormat.Font.Language = reader.Value;
            XlsFont minorFont = null;
            if (workbook.MinorFonts != null && workbook.MinorFonts.TryGetValue("a", out minorFont) && textFormat.FontName == null)
            {
                textFormat.FontName = minorFont.FontName;
            }
        }

        // When b is absent, bold is forced off only if there are no settings; with settings,
        // whatever ApplyFontSettings set is kept.
        if (reader.MoveToAttribute("b"))
        {
            textFormat.IsBold = XmlConvert.ToBoolean(reader.Value);
        }
        else if (settings == null)
        {
            textFormat.IsBold = false;
        }

        if (reader.MoveToAttribute("i"))
        {
            textFormat.IsItalic = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("strike"))
        {
            // Any value other than "noStrike" turns strikethrough on and stores the raw value as
            // the type; "noStrike" leaves StrikethroughType as it was.
            textFormat.IsStrikethrough = (reader.Value != "noStrike");
            if (textFormat.IsStrikethrough)
            {
                textFormat.StrikethroughType = reader.Value;
            }
        }

        if (reader.MoveToAttribute("sz"))
        {
            // sz is in hundredths of a point, so "1100" becomes 11.0; int.Parse throws on a
            // non-integer value.
            textFormat.Size = (double)int.Parse(reader.Value) / 100.0;
        }

        if (reader.MoveToAttribute("u"))
        {
            // Only "sng" and "dbl" map to the Underline enum; any other value is stored raw in
            // Font.UnderLineType and Underline is left unchanged.
            if (reader.Value == "sng")
            {
                textFormat.Underline = FontUnderlineType.Single;
            }
            else if (reader.Value == "dbl")
            {
                textFormat.Underline = FontUnderlineType.Double;
            }
            else if (reader.Value != null)
            {
                textFormat.Font.UnderLineType = reader.Value;
            }
        }

        // Returns from the attribute to the element node so that IsEmptyElement and Read act on
        // the element, not on the last attribute visited.
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // Consumes children until the parent's end tag; text, whitespace and other non-element
            // nodes are skipped one at a time.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string localName = reader.LocalName;
                if (localName == "latin")
                {
                    textFormat.Font.HasLatin = true;
                    if (reader.MoveToAttribute("typeface"))
                    {
                        textFormat.Font.ActualFontName = reader.Value;
                        // The raw typeface is kept as ActualFontName, while FontName receives the
                        // name ResolveFontName derives from it.
                        textFormat.FontName = ResolveFontName(reader.Value);
                        // Skip has to start from the element node for it to jump past the whole
                        // latin element.
                        reader.MoveToElement();
                    }
                    reader.Skip();
                }
                else if (localName == "solidFill")
                {
                    // The colour is read into the format's existing OColor; no Skip follows here,
                    // so the reader's position after this child comes from ReadColorToTarget.
                    MellaRio.OColor color = textFormat.OColor;
                    ReadColorToTarget(reader, context, color);
                    IWorkbook colorWorkbook = null;
                    XlsChartTextArea textArea = textFormat as XlsChartTextArea;
                    // A concrete Color needs a workbook: the text area's parent workbook is used
                    // first, then the context worksheet's workbook; with neither, Color is not
                    // updated.
                    if (textArea != null)
                    {
                        colorWorkbook = textArea.ParentWorkbook;
                    }
                    else if (context.GetWorksheet() != null)
                    {
                        colorWorkbook = context.GetWorksheet().Workbook;
                    }

                    if (colorWorkbook != null)
                    {
                        textFormat.Color = color.GetColor(colorWorkbook);
                    }

                    if (textArea != null)
                    {
                        // An explicit solid fill switches the text area off automatic colour.
                        textArea.IsAutoColor = false;
                    }
                }
                else if (localName == "uFillTx")
                {
                    textFormat.Font.HasUnderLineFill = true;
                    // The underline colour starts empty and is filled by ReadFillColor before it
                    // is resolved against a workbook in the same way as the text colour.
                    MellaRio.OColor underlineColor = (MellaRio.OColor)System.Drawing.Color.Empty;
                    ReadFillColor(reader, context, underlineColor);
                    IWorkbook underlineWorkbook = null;
                    XlsChartTextArea underlineArea = textFormat as XlsChartTextArea;
                    if (underlineArea != null)
                    {
                        underlineWorkbook = underlineArea.ParentWorkbook;
                    }
                    else if (context.GetWorksheet() != null)
                    {
                        underlineWorkbook = context.GetWorksheet().Workbook;
                    }

                    if (underlineWorkbook != null)
                    {
                        textFormat.Font.UnderLineColor = underlineColor.GetColor(underlineWorkbook);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // Moves past the element's end tag, or past the element itself when it is empty, so the
        // caller continues at the next sibling.
        reader.Skip();
    }

    /// <summary>
    /// Without a workbook the data-label path below can never run, so settings go straight onto the
    /// font.
    /// </summary>
    internal static void ApplyFontSettings(MellaRio.Core.Interfaces.IInternalFont font, TextSettings settings)
    {
        ApplyFontSettings(font, settings, null);
    }

    /// <summary>
    /// Applies each settings field that has a value and leaves the others untouched; null settings
    /// change nothing.
    /// </summary>
    internal static void ApplyFontSettings(MellaRio.Core.Interfaces.IInternalFont font, TextSettings settings, IWorkbook parentWorkbook)
    {
        if (settings != null && parentWorkbook != null && font is XlsChartDataLabels)
        {
            // Taken only when the data labels still use the workbook's first inner font: bold,
            // italic, size, name and colour go to a new font from CreateFont, which is then set on
            // the label's text area, while the other flags are still written through font and
            // font.Font.
            if (font.Font.Equals((parentWorkbook as XlsWorkbook).InnerFonts[0]))
            {
                ExcelFont excelFont = new ExcelFont(parentWorkbook.CreateFont());
                font.Font.TextSettings = settings;
                if (settings.Bold.HasValue)
                {
                    excelFont.IsBold = settings.Bold.Value;
                }

                if (settings.Italic.HasValue)
                {
                    excelFont.IsItalic = settings.Italic.Value;
                }

                if (settings.FontSize.HasValue)
                {
                    excelFont.Size = (float)settings.FontSize.Value;
                }

                if (settings.FontName != null)
                {
                    excelFont.FontName = settings.FontName;
                }

                if (settings.Striked.HasValue)
                {
                    font.IsStrikethrough = settings.Striked.Value;
                    font.StrikethroughType = settings.StrikeType;
                }

                if (settings.Language != null)
                {
                    font.Font.Language = settings.Language;
                    XlsFont minorFont = null;
                    // This runs after FontName is copied, so a language replaces any name from
                    // settings with the minor font's name.
                    if (workbook.MinorFonts.TryGetValue("a", out minorFont))
                    {
                        excelFont.FontName = minorFont.FontName;
                    }
                }

                if (settings.FontColor.HasValue)
                {
                    excelFont.Color = settings.FontColor.Value;
                }

                if (settings.HasLatin.HasValue)
                {
                    font.Font.HasLatin = settings.HasLatin.Value;
                }

                if (settings.HasComplexScripts.HasValue)
                {
                    font.Font.HasComplexScripts = settings.HasComplexScripts.Value;
                }

                if (settings.HasEastAsianFont.HasValue)
                {
                    font.Font.HasEastAsianFont = settings.HasEastAsianFont.Value;
                }

                if (settings.ActualFontName != null)
                {
                    font.Font.ActualFontName = settings.ActualFontName.ToString();
                }

                // Underline data is applied only when Underline is true; false or null leave the
                // current underline state as it is.
                if (settings.Underline.HasValue && settings.Underline.Value)
                {
                    font.Font.HasUnderLineFill = true;
                    if (settings.UnderlineType != null)
                    {
                        font.Font.UnderLineType = settings.UnderlineType;
                    }

                    if (settings.UnderlineColor.HasValue)
                    {
                        font.Font.UnderLineColor = settings.UnderlineColor.Value;
                    }
                }

                (font as XlsChartDataLabels).TextArea.SetFont(excelFont);
                // Returning here keeps the general path below from applying the same settings a
                // second time.
                return;
            }
        }

        if (settings == null)
        {
            return;
        }

        // The settings object is stored on the font before the individual fields are copied.
        font.Font.TextSettings = settings;
        if (settings.Bold.HasValue)
        {
            font.IsBold = settings.Bold.Value;
        }

        if (settings.Italic.HasValue)
        {
            font.IsItalic = settings.Italic.Value;
        }

        if (settings.FontSize.HasValue)
        {
            // FontSize is narrowed to float for the font's Size property.
            font.Size = (float)settings.FontSize.Value;
        }

        if (settings.FontName != null)
        {
            font.FontName = settings.FontName;
        }

        if (settings.Striked.HasValue)
        {
            font.IsStrikethrough = settings.Striked.Value;
            font.StrikethroughType = settings.StrikeType;
        }

        if (settings.Language != null)
        {
            font.Font.Language = settings.Language;
            XlsFont minorFont = null;
            // As in the data-label path, a language overrides the font name set a few lines above.
            if (workbook.MinorFonts.TryGetValue("a", out minorFont))
            {
                font.FontName = minorFont.FontName;
            }
        }

        if (settings.FontColor.HasValue)
        {
            font.Font.Color = settings.FontColor.Value;
        }

        if (settings.HasLatin.HasValue)
        {
            font.Font.HasLatin = settings.HasLatin.Value;
        }

        if (settings.HasComplexScripts.HasValue)
        {
            font.Font.HasComplexScripts = settings.HasComplexScripts.Value;
        }

        if (settings.HasEastAsianFont.HasValue)
        {
            font.Font.HasEastAsianFont = settings.HasEastAsianFont.Value;
        }

        if (settings.ActualFontName != null)
        {
            font.Font.ActualFontName = settings.ActualFontName.ToString();
        }

        if (settings.Underline.HasValue && settings.Underline.Value)
        {
            font.Font.HasUnderLineFill = true;
            if (settings.UnderlineType != null)
            {
                font.Font.UnderLineType = settings.UnderlineType;
            }

            if (settings.UnderlineColor.HasValue)
            {
                font.Font.UnderLineColor = settings.UnderlineColor.Value;
            }
        }

        // Only text areas carry horizontal alignment, and it is copied even when the settings
        // leave it at its default.
        if (font is XlsChartTextArea)
        {
            (font as XlsChartTextArea).horizontalAlignType = settings.horizontalAlign;
        }
    }

    /// <summary>
    /// Requires the reader on a gradFill element and throws XmlException otherwise; the stops
    /// argument goes to the stop-list reader, and the returned object is whatever that reader
    /// produced, or null when no gsLst child appears.
    /// </summary>
    public static MellaRio.Core.Spreadsheet.Shapes.GradientStops ReadGradientStops(MellaRio.Core.Spreadsheet.Shapes.GradientStops stops, System.Xml.XmlReader reader, ChartParseContext context)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (reader.LocalName != "gradFill")
        {
            throw new XmlException("Unexpected xml tag.");
        }

        MellaRio.Core.Spreadsheet.Shapes.GradientStops gradientStops = null;
        // Steps from the gradFill start tag to its first child.
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == "gsLst")
                {
                    // The object returned for gsLst becomes the return value and is the one the
                    // later lin and path children modify.
                    gradientStops = ReadGradientStopList(stops, reader, context);
                }
                else if (localName == "lin")
                {
                    // A lin child sets the linear type and takes the integer ang attribute as the
                    // angle.
                    gradientStops.GradientType = MellaRio.Core.Spreadsheet.Shapes.GradientType.Liniar;
                    reader.MoveToAttribute("ang");
                    gradientStops.Angle = int.Parse(reader.Value);
                    // Read is called while positioned on the attribute, which moves on to the node
                    // after the lin element.
                    reader.Read();
                }
                else if (localName == "path")
                {
                    // The path child is read by ReadGradientFillRect into the same stops object.
                    ReadGradientFillRect(reader, gradientStops);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Read();
            }
        }

        // Consumes the gradFill end tag so the caller resumes after the element.
        reader.Read();
        return gradientStops;
    }

    /// <summary>
    /// Convenience overload that passes no existing stops object to the stop-list reader.
    /// </summary>
    public static MellaRio.Core.Spreadsheet.Shapes.GradientStops ReadGradientStops(XmlReader reader, ChartParseContext context)
    {
        return ReadGradientStops(null, reader, context);
    }
}
