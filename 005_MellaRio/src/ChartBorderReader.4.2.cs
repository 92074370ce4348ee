/*
 * Parses chart text markup from an XmlReader into a ChartTextFormat. ReadRunElement walks one
 * element's children: it hands one child kind to ReadTextAlignment and another to ReadRuns, and
 * keeps the outer XML of any other child in NoParseItem, keyed by local name. ReadTextAlignment
 * and ReadTextSettings both build a TextSettings through ReadFontProperties, which reads
 * attributes first and then child elements for font name and colours. ReadRuns applies those
 * settings to the format's font, appends each text element's content to Text and records a FontRun
 * at the offset where that text began. Each method taking a reader expects it on its start element
 * and leaves it past that element, so callers can go on with their own loops.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartBorderReader
{
    /// <summary>
    /// Reads one element into textFormat. The TextSettings and run list gathered here are passed
    /// from one child to the next, so the order of children in the markup affects the result.
    /// </summary>
    private static void ReadRunElement(XmlReader reader, ChartTextFormat textFormat, ChartParseContext context, float? defaultFontSize)
    {
        // Every lookup string in this method is fetched with this same key; other methods use
        // their own keys.
        int stringKey = 9;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        if (textFormat == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        // A wrong element is rejected before anything is consumed, so the caller's reader position
        // is unchanged.
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
        {
            throw new XmlException(RecordTableEnumerator.b("", stringKey));
        }

        reader.Read();
        MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings = null;
        List<FontRun> runs = null;
        // Runs already on a text area are copied in first, so new runs are appended after them;
        // for any other format, or with no existing runs, the list stays null and ReadRuns records
        // none.
        if (textFormat is XlsChartTextArea && ((XlsChartTextArea)textFormat).ChartAlRuns != null)
        {
            runs = new List<FontRun>(((XlsChartTextArea)textFormat).ChartAlRuns.arqh());
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", stringKey))
            {
                // ReadRuns receives these settings only if this child comes earlier; a run
                // container met first gets null settings.
                settings = ReadTextAlignment(reader, context, defaultFontSize);
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                runs = ReadRuns(reader, textFormat, context, settings, runs);
            }
            else if (textFormat.NoParseItem.ContainsKey(reader.LocalName))
            {
                reader.Skip();
            }
            else
            {
                // ReadOuterXml also advances the reader past the element, so no Skip is needed on
                // this branch.
                textFormat.NoParseItem.Add(reader.LocalName, reader.ReadOuterXml());
            }
        }

        // Consumes the end tag of the element this method started on.
        reader.Read();
    }

    /// <summary>
    /// Chooses a horizontal alignment from one attribute and takes the TextSettings from a matching
    /// child; when several such children exist, the last one wins.
    /// </summary>
    private static MellaRio.Core.Spreadsheet.XmlReaders.TextSettings ReadTextAlignment(XmlReader reader, ChartParseContext context, float? defaultFontSize)
    {
        int stringKey = 10;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings = null;
        // Center is kept when the attribute is absent or its value matches none of the three
        // compared strings.
        HorizontalAlignType alignType = HorizontalAlignType.Center;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            if (reader.Value == RecordTableEnumerator.b("", stringKey))
            {
                alignType = HorizontalAlignType.Left;
            }

            if (reader.Value == RecordTableEnumerator.b("", stringKey))
            {
                alignType = HorizontalAlignType.Right;
            }

            if (reader.Value == RecordTableEnumerator.b("", stringKey))
            {
                alignType = HorizontalAlignType.Center;
            }

            // Returns from the attribute to the element so that IsEmptyElement and Read act on the
            // element itself.
            reader.MoveToElement();
        }

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string name = reader.LocalName;
                if (name == RecordTableEnumerator.b("", stringKey))
                {
                    settings = ReadFontProperties(reader, context, defaultFontSize);
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        // The alignment is stored after the children are read because ReadFontProperties creates a
        // new TextSettings object.
        settings.horizontalAlign = alignType;
        // Consumes the end tag, or the element itself when it was empty.
        reader.Read();
        return settings;
    }

    /// <summary>
    /// Same as ReadFontProperties with no fallback, so FontSize stays null unless the size
    /// attribute is present.
    /// </summary>
    internal static MellaRio.Core.Spreadsheet.XmlReaders.TextSettings ReadTextSettings(XmlReader reader, ChartParseContext context)
    {
        return ReadFontProperties(reader, context, default(float?));
    }

    /// <summary>
    /// Reads font attributes into a new TextSettings, then handles three kinds of child element and
    /// skips the rest.
    /// </summary>
    internal static MellaRio.Core.Spreadsheet.XmlReaders.TextSettings ReadFontProperties(XmlReader reader, ChartParseContext context, float? defaultFontSize)
    {
        int stringKey = 1;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings = new MellaRio.Core.Spreadsheet.XmlReaders.TextSettings();
        settings.FontSize = defaultFontSize;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            settings.Bold = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            settings.Italic = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            // The attribute holds the size times 100; for example 1200 becomes 12f, which replaces
            // defaultFontSize.
            settings.FontSize = XmlConvert.ToSingle(reader.Value) / 100f;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            // Any value other than one particular string counts as struck, and only then is the
            // raw value kept as StrikeType.
            settings.Striked = reader.Value != RecordTableEnumerator.b("", stringKey);
            if (settings.Striked.Value)
            {
                settings.StrikeType = reader.Value;
            }
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            settings.Language = reader.Value;
        }

        // An empty value leaves Underline and UnderlineType untouched.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)) && reader.Value != null && reader.Value != "")
        {
            settings.Underline = true;
            settings.UnderlineType = reader.Value;
        }

        // Attribute reads moved the reader off the element, so it must return before
        // IsEmptyElement is checked.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return settings;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", stringKey))
            {
                // HasLatin is set even when the attribute read next is missing, in which case both
                // font name properties stay unset.
                settings.HasLatin = true;
                if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
                {
                    settings.ActualFontName = reader.Value;
                    // ActualFontName keeps the raw attribute value, while FontName holds the
                    // result after ResolveFontName.
                    string fontName = ResolveFontName(reader.Value.ToString());
                    settings.FontName = fontName;
                }

                // Moving back to the element makes Skip pass over the whole child element.
                reader.MoveToElement();
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                ReadFontColor(reader, settings, context);
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                // The colour is read into a local and converted with the workbook only when one is
                // present; otherwise UnderlineColor keeps its prior value.
                OColor underlineColor = (OColor)Color.Empty;
                ReadColorToTarget(reader, context, underlineColor);
                if (context.arhr().Workbook != null)
                {
                    settings.UnderlineColor = underlineColor.aqy(context.arhr().Workbook);
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.Read();
        return settings;
    }

    /// <summary>
    /// A name equal to none of three strings is returned unchanged. Otherwise the name is split on
    /// '-', and the two parts choose which MajorFonts entry of the workbook supplies the name.
    /// </summary>
    internal static string ResolveFontName(string fontName)
    {
        int stringKey = 3;
        XlsFont font = null;
        if (fontName != RecordTableEnumerator.b("", stringKey)
            && fontName != RecordTableEnumerator.b("", stringKey)
            && fontName != RecordTableEnumerator.b("", stringKey))
        {
            return fontName;
        }

        // For example "a-b" splits into ["a", "b"]; parts[0] is checked against one string and
        // parts[1] then selects one of three lookup keys.
        string[] parts = fontName.Split(new char[] { '-' });
        if (parts[0] == RecordTableEnumerator.b("", stringKey))
        {
            string script = parts[1];
            if (script != null)
            {
                if (script == RecordTableEnumerator.b("", stringKey))
                {
                    workbook.MajorFonts.TryGetValue(RecordTableEnumerator.b("", stringKey), out font);
                }
                else if (script == RecordTableEnumerator.b("", stringKey))
                {
                    workbook.MajorFonts.TryGetValue(RecordTableEnumerator.b("", stringKey), out font);
                }
                else if (script == RecordTableEnumerator.b("", stringKey))
                {
                    workbook.MajorFonts.TryGetValue(RecordTableEnumerator.b("", stringKey), out font);
                }
            }
        }

        return font.FontName;
    }

    /// <summary>
    /// Either recognised child sets FontColor; if both appear, the later one overwrites the
    /// earlier.
    /// </summary>
    private static void ReadFontColor(XmlReader reader, MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings, ChartParseContext context)
    {
        int stringKey = 5;
        if (reader.IsEmptyElement)
        {
            reader.Read();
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

            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", stringKey))
            {
                settings.FontColor = ReadColor(reader, context);
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                settings.FontColor = ReadColorComponent(reader, context);
            }
            else
            {
                reader.Skip();
            }
        }

        reader.Read();
    }

    /// <summary>
    /// Applies the settings to the format's font before reading its children, then builds Text and
    /// its runs from them.
    /// </summary>
    private static List<FontRun> ReadRuns(XmlReader reader, ChartTextFormat textFormat, ChartParseContext context, MellaRio.Core.Spreadsheet.XmlReaders.TextSettings settings, List<FontRun> runs)
    {
        int stringKey = 3;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        if (textFormat == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
        {
            throw new XmlException(RecordTableEnumerator.b("", stringKey));
        }

        reader.Read();
        // With a workbook available, the overload that takes the workbook is used; otherwise the
        // settings are applied without one.
        if (context.arhr() == null)
        {
            ApplyFontSettings((IInternalFont)textFormat, settings);
        }
        else
        {
            IWorkbook book = context.arhr().Workbook;
            ApplyFontSettings((IInternalFont)textFormat, settings, book);
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == RecordTableEnumerator.b("", stringKey))
            {
                ReadTextProperties(reader, textFormat, context, settings);
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                // For example, Text "ab" followed by an element holding "cd" gives startIndex 2,
                // Text "abcd" and a FontRun at offset 2. The offset is cast to ushort, so lengths
                // beyond 65535 wrap.
                ushort startIndex = 0;
                if (textFormat.Text != null)
                {
                    startIndex = (ushort)textFormat.Text.Length;
                }

                // ReadElementContentAsString also moves the reader past the element, so this
                // branch needs no Skip.
                textFormat.Text += reader.ReadElementContentAsString();
                if (runs != null)
                {
                    // The font index is read at this point, so it reflects ApplyFontSettings and
                    // any earlier properties child.
                    runs.Add(new FontRun(startIndex, (ushort)textFormat.Font.Index));
                    // The whole list is written back after each run so that ChartAlRuns stays in
                    // step with Text.
                    if (textFormat is XlsChartTextArea && ((XlsChartTextArea)textFormat).ChartAlRuns != null)
                    {
                        ((XlsChartTextArea)textFormat).ChartAlRuns.arqh(runs.ToArray());
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.Read();
        // Returns the same list, or null, so that ReadRunElement carries it into any later run
        // container.
        return runs;
    }
}
