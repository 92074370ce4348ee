/*
 * Parses a chart text body from an XmlReader into a ChartLayoutSource: paragraph font settings,
 * then run lists whose text is appended to source.Text and whose run offsets are recorded
 * alongside the font index. ReadTextAreaContent dispatches to ReadFontSettings and ReadRunList;
 * ReadRunList calls ReadFont, and run properties become a TextSettings through ReadRunProperties,
 * ResolveFontName and ReadFontColor. Each reader method starts on its own element, walks the
 * children until the matching EndElement, then reads past it, so the caller resumes at the next
 * sibling. Paragraph settings are read into a local first and passed on to ReadRunList, which
 * applies them to the source before any text is read.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

internal partial class ChartLineReader
{
    /// <summary>
    /// Requires a non-null reader and source, with the reader on the expected element; otherwise it
    /// throws ArgumentNullException or XmlException. The reader is not checked for an empty element
    /// before the child loop.
    /// </summary>
    private static void ReadTextAreaContent(XmlReader reader, ChartLayoutSource source, ColorParser colorParser, float? defaultFontSize)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (reader.LocalName != RecordTableEnumerator.b("\u0001\u0005\u0006", 17))
            throw new XmlException(RecordTableEnumerator.b("", 17));
        // Moves from the start tag to its first child, so the loop below sees children rather than
        // the container.
        reader.Read();
        TextSettings paragraphSettings = null;
        List<TextRuns.TextRun> runs = null;
        // Run tracking is seeded only for an XlsChartTextArea with existing ChartAlRuns, by
        // copying what arnz() returns into a new list. For any other source, runs stays null and
        // ReadRunList records no runs.
        if (source is XlsChartTextArea)
        {
            if ((source as XlsChartTextArea).ChartAlRuns != null)
                runs = new List<TextRuns.TextRun>((source as XlsChartTextArea).ChartAlRuns.arnz());
        }
        while (true)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName;
                localName = reader.LocalName;
                // paragraphSettings is overwritten by each settings element, so a run list uses
                // the latest one read before it. Any other element is stored in source.NoParseItem
                // under its local name with its full XML. Only the first element with a given name
                // is kept; later ones are skipped.
                if (localName == RecordTableEnumerator.b("", 17))
                    paragraphSettings = ReadFontSettings(reader, colorParser, defaultFontSize);
                else if (localName == RecordTableEnumerator.b("\n\t\v\0\u0001\u0002", 17))
                    runs = ReadRunList(reader, source, colorParser, paragraphSettings, runs);
                else if (source.NoParseItem.ContainsKey(reader.LocalName) == false)
                    source.NoParseItem.Add(reader.LocalName, reader.ReadOuterXml());
                else
                    reader.Skip();
            }
            else if (reader.NodeType != XmlNodeType.EndElement)
                reader.Skip();
            else
                break;
        }
        // Consumes the closing tag so the caller continues after this element.
        reader.Read();
    }

    /// <summary>
    /// Returns null when there is no child run-properties element. In that case the alignment is
    /// dropped, because only a non-null settings object receives it.
    /// </summary>
    private static TextSettings ReadFontSettings(XmlReader reader, ColorParser colorParser, float? defaultFontSize)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        TextSettings settings = null;
        // Center is the default. An alignment attribute whose value matches none of the three
        // compared strings also leaves Center.
        HorizontalAlignType align = HorizontalAlignType.Center;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("\r\u0013\u0014\0\u0015\u0016\u0015", 0)))
        {
            if (reader.Value == RecordTableEnumerator.b("\u0017\u0018\u0019", 0))
                align = HorizontalAlignType.Left;
            if (reader.Value == RecordTableEnumerator.b("\n", 0))
                align = HorizontalAlignType.Right;
            if (reader.Value == RecordTableEnumerator.b("\u0001\u000f", 0))
                align = HorizontalAlignType.Center;
        }
        // MoveToAttribute leaves the reader on an attribute node, so it must return to the element
        // before IsEmptyElement and Read.
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (true)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName;
                    localName = reader.LocalName;
                    if (localName == RecordTableEnumerator.b("\r", 0))
                        settings = ReadRunProperties(reader, colorParser, defaultFontSize);
                    else
                        reader.Skip();
                }
                else if (reader.NodeType != XmlNodeType.EndElement)
                    reader.Skip();
                else
                    break;
            }
        }
        // Alignment is set after the children are read, because ReadRunProperties creates a fresh
        // TextSettings that would otherwise replace it.
        if (settings != null)
            settings.horizontalAlign = align;
        // For an empty element this step moves past the single tag; otherwise it moves past the
        // end tag.
        reader.Read();
        return settings;
    }

    /// <summary>
    /// Same as ReadRunProperties with no default size, so FontSize stays null unless the element
    /// sets it.
    /// </summary>
    internal static TextSettings ReadFontEntry(XmlReader reader, ColorParser colorParser)
    {
        return ReadRunProperties(reader, colorParser, null);
    }

    /// <summary>
    /// Builds a new TextSettings from the element's attributes and its child elements, then reads
    /// past the element.
    /// </summary>
    internal static TextSettings ReadRunProperties(XmlReader reader, ColorParser colorParser, float? defaultFontSize)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        TextSettings settings = new TextSettings();
        // The default size applies only when the size attribute is absent.
        settings.FontSize = defaultFontSize;
        string fontName;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("\u000e\u000f\0\0", 8)))
            settings.Bold = new bool?(XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(RecordTableEnumerator.b("\u0010\u0001", 8)))
            settings.Italic = new bool?(XmlConvert.ToBoolean(reader.Value));
        // The size attribute is in hundredths of a point, so a value of 1100 gives FontSize 11.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("\b\n\t\0", 8)))
            settings.FontSize = new float?(XmlConvert.ToSingle(reader.Value) / 100f);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("\u0012\0", 8)))
        {
            // Striked is true for any value other than the one compared string, and StrikeType
            // then keeps the raw attribute value.
            settings.Striked = new bool?(reader.Value != RecordTableEnumerator.b("\0\u0001\n\u0003\u0001", 8));
            if (settings.Striked.Value)
                settings.StrikeType = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("\u0011\u0001\t", 8)))
            settings.Language = reader.Value;
        // An underline attribute that is present but empty leaves Underline unset.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("\u0016\u0017\u0018\u0016\u0019\u000f\u0013", 8))
            && reader.Value != null && reader.Value != "")
        {
            settings.Underline = new bool?(true);
            settings.UnderlineType = reader.Value;
        }
        // Returns from the attributes to the element so the child loop starts from the element
        // itself.
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (true)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName;
                    localName = reader.LocalName;
                    if (localName == RecordTableEnumerator.b("\u001f \u0001 ", 8))
                    {
                        // HasLatin is set even when no typeface attribute is present. When it is
                        // present, ActualFontName keeps the raw value and FontName gets the
                        // resolved name.
                        settings.HasLatin = new bool?(true);
                        if (reader.MoveToAttribute(RecordTableEnumerator.b("\u001a \u0016\u001f ", 8)))
                        {
                            settings.ActualFontName = reader.Value;
                            fontName = ResolveFontName(reader.Value.ToString());
                            settings.FontName = fontName;
                        }
                        // Returns to the element before Skip, so Skip passes over the whole child
                        // element.
                        reader.MoveToElement();
                        reader.Skip();
                    }
                    else if (localName == RecordTableEnumerator.b("\u001c\u001d", 8))
                    {
                        ReadFontColor(reader, settings, colorParser);
                    }
                    else if (localName == RecordTableEnumerator.b("\u001e\u0015\u0016\u001f\u0015\u0014\u001f", 8))
                    {
                        // The color starts as Color.Empty and is passed to eru. It is converted
                        // with aqd into UnderlineColor only when the parser's workbook is
                        // non-null.
                        OColor underlineColor = (OColor)Color.Empty;
                        eru(reader, colorParser, underlineColor);
                        if (colorParser.arfi().Workbook != null)
                            settings.UnderlineColor = new Color?(underlineColor.aqd(colorParser.arfi().Workbook));
                    }
                    else
                        reader.Skip();
                }
                else if (reader.NodeType != XmlNodeType.EndElement)
                    reader.Skip();
                else
                    break;
            }
        }
        // Consumes the end tag, or the lone tag of an empty element.
        reader.Read();
        return settings;
    }

    /// <summary>
    /// Only the three compared names go through theme lookup; any other name is returned unchanged.
    /// </summary>
    internal static string ResolveFontName(string fontName)
    {
        XlsFont themeFont = null;
        // The name is split on '-', so a name "A-B" gives parts "A" and "B". The second part
        // chooses which key is looked up in activeWorkbook.MajorFonts.
        if (fontName == RecordTableEnumerator.b("\f\u0016", 6)
            || fontName == RecordTableEnumerator.b("", 6)
            || fontName == RecordTableEnumerator.b("", 6))
        {
            string[] parts;
            parts = fontName.Split(new char[]
            {
                '-'
            });
            // Theme lookup happens only when the first part equals the compared prefix.
            if (parts[0] == RecordTableEnumerator.b("\f\u0016", 6))
            {
                string script = parts[1];
                if (script == RecordTableEnumerator.b("\f\u0016", 6))
                    activeWorkbook.MajorFonts.TryGetValue(RecordTableEnumerator.b("\u001c\u001d\u001b\u001b", 6), out themeFont);
                else if (script == RecordTableEnumerator.b("", 6))
                    activeWorkbook.MajorFonts.TryGetValue(RecordTableEnumerator.b("", 6), out themeFont);
                else if (script == RecordTableEnumerator.b("", 6))
                    activeWorkbook.MajorFonts.TryGetValue(RecordTableEnumerator.b("", 6), out themeFont);
            }
            return themeFont.FontName;
        }

        // An ordinary typeface name passes through as is.
        return fontName;
    }

    /// <summary>
    /// Reads the color child elements of a fill element into settings.FontColor.
    /// </summary>
    private static void ReadFontColor(XmlReader reader, TextSettings settings, ColorParser colorParser)
    {
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            do
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Each recognized color child overwrites FontColor, so the last one in
                    // document order wins.
                    if (reader.LocalName == RecordTableEnumerator.b("\u0005\b", 2))
                        settings.FontColor = ReadColor(reader, colorParser);
                    else if (reader.LocalName == RecordTableEnumerator.b("\r\u000e\u0003", 2))
                        settings.FontColor = ReadColorElement(reader, colorParser);
                    else
                        reader.Skip();
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                    break;
                else
                    reader.Skip();
            }
            while (true);
        }
        // Moves past the end tag, or past the single tag when the element is empty.
        reader.Read();
    }

    /// <summary>
    /// Appends each text child to source.Text and returns the same runs list, extended, so
    /// ReadTextAreaContent can pass it into the next run list.
    /// </summary>
    private static List<TextRuns.TextRun> ReadRunList(XmlReader reader, ChartLayoutSource source, ColorParser colorParser, TextSettings paragraphSettings, List<TextRuns.TextRun> runs)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (reader.LocalName != RecordTableEnumerator.b("", 19))
            throw new XmlException(RecordTableEnumerator.b("", 19));
        reader.Read();
        // Paragraph settings are applied to the source before any run is read, passing the
        // workbook only when arfi() returns a parser context.
        if (colorParser.arfi() != null)
        {
            MellaRio.Core.IWorkbook workbook = colorParser.arfi().Workbook;
            ApplyFontSettings((IInternalFont)source, paragraphSettings, workbook);
        }
        else
            ApplyFontSettings((IInternalFont)source, paragraphSettings);
        ushort offset;
        while (true)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName;
                localName = reader.LocalName;
                if (localName == RecordTableEnumerator.b("\u0004\b\u0005\b", 19))
                {
                    ReadFont(reader, source, colorParser, paragraphSettings);
                }
                else if (localName == RecordTableEnumerator.b("\u0005\u0006\u0007", 19))
                {
                    // The offset is the length of source.Text before appending. If Text is "Total"
                    // and the next text is "Sales", the run starts at 5 and Text becomes
                    // "TotalSales".
                    offset = 0;
                    if (source.Text != null)
                        offset = (ushort)source.Text.Length;
                    source.Text += reader.ReadElementContentAsString();
                    // Each text element adds one run using the current font index. The whole list
                    // is then written back to ChartAlRuns, so ChartAlRuns always holds every run
                    // recorded so far.
                    if (runs != null)
                    {
                        runs.Add(new TextRuns.TextRun(offset, (ushort)source.Font.Index));
                        if (source is XlsChartTextArea)
                        {
                            if ((source as XlsChartTextArea).ChartAlRuns != null)
                                (source as XlsChartTextArea).ChartAlRuns.arnz(runs.ToArray());
                        }
                    }
                }
                else
                    reader.Skip();
            }
            else if (reader.NodeType == XmlNodeType.EndElement)
                break;
            else
                reader.Skip();
        }
        // Consumes the end tag before handing the runs list back to the caller.
        reader.Read();
        return runs;
    }

}
