/*
 * Reads chart text font properties from an XML font element into a chart layout source, applies
 * default text settings to fonts, and reads gradient stop lists. ReadFont first applies the
 * defaults through ApplyFontSettings. It then overrides them from the element's attributes, walks
 * the child elements for the Latin typeface, fill color and underline fill, and leaves the reader
 * past the element. ApplyFontSettings has two paths. Data labels whose font equals the workbook's
 * first inner font get a new font built from the defaults; every other target has the defaults
 * copied straight onto it. ReadGradientStops2 walks a gradient element's children, where the gsLst
 * child creates the stops object that the later children then change.
 */
using System;
using System.Linq;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders;

internal partial class ChartLineReader
{
    /// <summary>
    /// Expects the reader on the font element. Defaults are applied before the attributes are read,
    /// so any attribute that is present wins over the default. MoveToElement then returns from the
    /// attributes so that IsEmptyElement and the child loop see the element itself. The final Skip
    /// leaves the reader at the node after the element.
    /// </summary>
    public static void ReadFont(XmlReader reader, ChartLayoutSource textArea, ColorParser parser, TextSettings defSettings)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (textArea == null)
        {
            throw new ArgumentNullException("");
        }
        // No workbook is passed, so the data-label branch of ApplyFontSettings can never run from
        // here and the defaults go straight onto textArea.
        ApplyFontSettings((IInternalFont)textArea, defSettings);
        // Besides storing the language, takes a name from the activeWorkbook minor font table
        // under the "Arial" key, but only when no font name is set yet, so a name from the
        // defaults survives.
        if (reader.MoveToAttribute(""))
        {
            textArea.Font.Language = reader.Value;
            XlsFont font = null;
            if (activeWorkbook.MinorFonts != null && activeWorkbook.MinorFonts.TryGetValue("Arial", out font))
            {
                if (textArea.FontName == null)
                {
                    textArea.FontName = font.FontName;
                }
            }
        }
        // XmlConvert.ToBoolean accepts true, false, 1 or 0 and throws on other text. Bold is
        // cleared only when there are no defaults, so a default bold value set above is kept.
        if (reader.MoveToAttribute(""))
        {
            textArea.IsBold = XmlConvert.ToBoolean(reader.Value);
        }
        else if (defSettings == null)
        {
            textArea.IsBold = false;
        }
        if (reader.MoveToAttribute(""))
        {
            textArea.IsItalic = XmlConvert.ToBoolean(reader.Value);
        }
        // The strike flag and the strike type come from the same attribute value; the type is
        // stored only when the flag ends up on.
        if (reader.MoveToAttribute(""))
        {
            textArea.IsStrikethrough = reader.Value != "";
            if (textArea.IsStrikethrough)
            {
                textArea.StrikethroughType = reader.Value;
            }
        }
        if (reader.MoveToAttribute(""))
        {
            // The value is divided by 100, so 1100 gives a size of 11.0; int.Parse throws on text
            // that is not a whole number.
            textArea.Size = int.Parse(reader.Value) / 100.0;
        }
        // Two values map to the Single and Double enum members. Any other value leaves Underline
        // as it was and is only kept as raw text in Font.UnderLineType, because the value of an
        // existing attribute is never null.
        if (reader.MoveToAttribute(""))
        {
            if (reader.Value == "")
            {
                textArea.Underline = FontUnderlineType.Single;
            }
            else if (reader.Value == "")
            {
                textArea.Underline = FontUnderlineType.Double;
            }
            else if (reader.Value != null)
            {
                textArea.Font.UnderLineType = reader.Value;
            }
        }
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            // Moves to the first child. The loop ends at the font element's end tag, so each
            // branch must leave the reader past the child it handled; non-element nodes such as
            // whitespace are skipped as well.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName = reader.LocalName;
                    if (localName == "")
                    {
                        textArea.Font.HasLatin = true;
                        // The raw typeface goes to ActualFontName, while FontName gets the
                        // ResolveFontName result. MoveToElement comes before Skip so that the
                        // whole child element is skipped.
                        if (reader.MoveToAttribute(""))
                        {
                            textArea.Font.ActualFontName = reader.Value;
                            textArea.FontName = ResolveFontName(reader.Value);
                            reader.MoveToElement();
                        }
                        reader.Skip();
                    }
                    else if (localName == "")
                    {
                        // The color is read into the text area's existing OColor. It is then
                        // turned into RGB with a workbook taken from the text area when it is an
                        // XlsChartTextArea, otherwise from the parser's owner. With neither, Color
                        // keeps its old value even though OColor has changed.
                        OColor color = textArea.OColor;
                        ReadColorInto(reader, parser, color);
                        IWorkbook workbook = null;
                        if (textArea is XlsChartTextArea)
                        {
                            workbook = (textArea as XlsChartTextArea).ParentWorkbook;
                        }
                        else if (parser.GetOwner() != null)
                        {
                            workbook = parser.GetOwner().Workbook;
                        }
                        if (workbook != null)
                        {
                            textArea.Color = color.GetRGB(workbook);
                        }
                        // Turning off auto color makes the chart text area keep the explicit color
                        // just read.
                        if (textArea is XlsChartTextArea)
                        {
                            (textArea as XlsChartTextArea).IsAutoColor = false;
                        }
                    }
                    else if (localName == "")
                    {
                        textArea.Font.HasUnderLineFill = true;
                        // The underline fill starts from an empty color. The RGB underline color
                        // is stored only when a workbook is found, using the same lookup as the
                        // fill color.
                        OColor underlineColor = (OColor)Color.Empty;
                        ReadFillColor(reader, parser, underlineColor);
                        IWorkbook workbook = null;
                        if (textArea is XlsChartTextArea)
                        {
                            workbook = (textArea as XlsChartTextArea).ParentWorkbook;
                        }
                        else if (parser.GetOwner() != null)
                        {
                            workbook = parser.GetOwner().Workbook;
                        }
                        if (workbook != null)
                        {
                            textArea.Font.UnderLineColor = underlineColor.GetRGB(workbook);
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        reader.Skip();
    }
    /// <summary>
    /// Passes a null workbook, so only the general path below can run.
    /// </summary>
    internal static void ApplyFontSettings(IInternalFont textArea, TextSettings defSettings)
    {
        ApplyFontSettings(textArea, defSettings, null);
    }
    internal static void ApplyFontSettings(IInternalFont textArea, TextSettings defSettings, IWorkbook wb)
    {
        // The special path needs defaults, a workbook, a data-labels target and a font equal to
        // the workbook's first inner font. Bold, italic, size, name and color go onto a new font
        // made by wb.CreateFont. The other settings go straight onto textArea.Font, and the new
        // font is then set on the labels' text area. The return skips the general path.
        if (defSettings != null && wb != null && textArea is XlsChartDataLabels && textArea.Font.Equals((wb as XlsWorkbook).InnerFonts[0]))
        {
            ExcelFont defFont = new ExcelFont(wb.CreateFont());
            textArea.Font.TextSettings = defSettings;
            if (defSettings.Bold.HasValue)
            {
                defFont.IsBold = defSettings.Bold.Value;
            }
            if (defSettings.Italic.HasValue)
            {
                defFont.IsItalic = defSettings.Italic.Value;
            }
            if (defSettings.FontSize.HasValue)
            {
                defFont.Size = (float)defSettings.FontSize.Value;
            }
            if (defSettings.FontName != null)
            {
                defFont.FontName = defSettings.FontName;
            }
            if (defSettings.Striked.HasValue)
            {
                textArea.IsStrikethrough = defSettings.Striked.Value;
                textArea.StrikethroughType = defSettings.StrikeType;
            }
            if (defSettings.Language != null)
            {
                textArea.Font.Language = defSettings.Language;
                XlsFont font = null;
                // Because this runs after the FontName step, a language in the defaults replaces a
                // default font name with the minor font from the "Arial" entry when that entry
                // exists.
                if (activeWorkbook.MinorFonts.TryGetValue("Arial", out font))
                {
                    defFont.FontName = font.FontName;
                }
            }
            if (defSettings.FontColor.HasValue)
            {
                defFont.Color = defSettings.FontColor.Value;
            }
            if (defSettings.HasLatin.HasValue)
            {
                textArea.Font.HasLatin = defSettings.HasLatin.Value;
            }
            if (defSettings.HasComplexScripts.HasValue)
            {
                textArea.Font.HasComplexScripts = defSettings.HasComplexScripts.Value;
            }
            if (defSettings.HasEastAsianFont.HasValue)
            {
                textArea.Font.HasEastAsianFont = defSettings.HasEastAsianFont.Value;
            }
            if (defSettings.ActualFontName != null)
            {
                textArea.Font.ActualFontName = defSettings.ActualFontName.ToString();
            }
            // Underline settings are applied only when Underline is true; false or missing leaves
            // any existing underline fill in place.
            if (defSettings.Underline.HasValue && defSettings.Underline.Value)
            {
                textArea.Font.HasUnderLineFill = true;
                if (defSettings.UnderlineType != null)
                {
                    textArea.Font.UnderLineType = defSettings.UnderlineType;
                }
                if (defSettings.UnderlineColor.HasValue)
                {
                    textArea.Font.UnderLineColor = defSettings.UnderlineColor.Value;
                }
            }
            (textArea as XlsChartDataLabels).TextArea.SetFont(defFont);
            return;
        }
        // With no defaults, the font is left exactly as it was.
        if (defSettings == null)
        {
            return;
        }
        textArea.Font.TextSettings = defSettings;
        if (defSettings.Bold.HasValue)
        {
            textArea.IsBold = defSettings.Bold.Value;
        }
        if (defSettings.Italic.HasValue)
        {
            textArea.IsItalic = defSettings.Italic.Value;
        }
        if (defSettings.FontSize.HasValue)
        {
            // The size is taken as it is, not divided by 100 as ReadFont does with the XML
            // attribute.
            textArea.Size = (float)defSettings.FontSize.Value;
        }
        if (defSettings.FontName != null)
        {
            textArea.FontName = defSettings.FontName;
        }
        if (defSettings.Striked.HasValue)
        {
            textArea.IsStrikethrough = defSettings.Striked.Value;
            textArea.StrikethroughType = defSettings.StrikeType;
        }
        // As in the special path, a language with a matching minor font entry overrides the
        // FontName set just above.
        if (defSettings.Language != null)
        {
            textArea.Font.Language = defSettings.Language;
            XlsFont fontrender = null;
            if (activeWorkbook.MinorFonts.TryGetValue("Arial", out fontrender))
            {
                textArea.FontName = fontrender.FontName;
            }
        }
        if (defSettings.FontColor.HasValue)
        {
            textArea.Font.Color = defSettings.FontColor.Value;
        }
        if (defSettings.HasLatin.HasValue)
        {
            textArea.Font.HasLatin = defSettings.HasLatin.Value;
        }
        if (defSettings.HasComplexScripts.HasValue)
        {
            textArea.Font.HasComplexScripts = defSettings.HasComplexScripts.Value;
        }
        if (defSettings.HasEastAsianFont.HasValue)
        {
            textArea.Font.HasEastAsianFont = defSettings.HasEastAsianFont.Value;
        }
        if (defSettings.ActualFontName != null)
        {
            textArea.Font.ActualFontName = defSettings.ActualFontName.ToString();
        }
        if (defSettings.Underline.HasValue && defSettings.Underline.Value)
        {
            textArea.Font.HasUnderLineFill = true;
            if (defSettings.UnderlineType != null)
            {
                textArea.Font.UnderLineType = defSettings.UnderlineType;
            }
            if (defSettings.UnderlineColor.HasValue)
            {
                textArea.Font.UnderLineColor = defSettings.UnderlineColor.Value;
            }
        }
        // Only an XlsChartTextArea takes the horizontal alignment from the defaults.
        if (textArea is XlsChartTextArea)
        {
            ((XlsChartTextArea)textArea).horizontalAlignType = defSettings.horizontalAlign;
        }
    }
    /// <summary>
    /// The reader must be on the expected gradient element or an XmlException is thrown. The stops
    /// argument is handed to the three-argument ReadGradientStops when the gsLst child is met. The
    /// result is null if no gsLst child appears.
    /// </summary>
    public static GradientStops ReadGradientStops2(GradientStops stops, XmlReader reader, ColorParser parser)
    {
        GradientStops stops2 = null;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.LocalName != "")
        {
            throw new XmlException("");
        }
        // Enters the children. Non-element nodes are stepped over with Read, and unknown elements
        // with Skip so their subtrees are passed whole.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == "gsLst")
                {
                    stops2 = ReadGradientStops(stops, reader, parser);
                }
                else if (localName == "lin")
                {
                    // The lin child sets a linear type and an integer angle parsed from its
                    // attribute on the stops object that gsLst created.
                    stops2.GradientType = GradientType.Liniar;
                    reader.MoveToAttribute("");
                    stops2.Angle = int.Parse(reader.Value);
                    reader.Read();
                }
                else if (localName == "")
                {
                    ReadGradientFill(reader, stops2);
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
        // Consumes the gradient element's end tag, so the caller continues at the next node.
        reader.Read();
        return stops2;
    }
    /// <summary>
    /// Reads the gradient fill.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <returns></returns>
    public static GradientStops ReadGradientStops(XmlReader reader, ColorParser parser)
    {
        // Starts without an existing stops object.
        return ReadGradientStops2(null, reader, parser);
    }
}
