/*
 * Serializes cell text, rich-text runs, table styles and differential formats as XML through an
 * XmlWriter, using the workbook's fonts, custom table styles and application object.
 * WriteStringItem is the entry point for cell strings: it either hands a formatted cell to
 * WriteRichTextRuns, which splits the text into font runs for WriteRichTextRun, or writes one
 * plain text element after EscapeHexSequences and then EscapeInvalidXmlChars. WriteTableStyles
 * writes a header followed by one WriteTableStyle call per custom style. WriteDifferentialFormats
 * builds a temporary conditional format for each entry and disposes it after writing.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core;

internal partial class SheetXmlWriter4
{
    /// <summary>
    /// Converts the value to a string and copies it character by character, replacing each
    /// character whose hash matches one of the listed cases and appending every other character
    /// unchanged.
    /// </summary>
    private string ReplaceSeparatorChars(object value)
    {
        char[] chrArray = Convert.ToString(value).ToCharArray();
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < chrArray.Length; i++)
        {
            switch (chrArray[i].GetHashCode())
            {
                case 0x1c001c:
                    builder.Append("");
                    break;

                case 0x1d001d:
                    builder.Append("");
                    break;

                case 0x1e001e:
                    builder.Append("");
                    break;

                case 0x1f001f:
                    builder.Append("");
                    break;

                default:
                    builder.Append(chrArray[i].ToString());
                    break;
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Both arguments are required and each null throws. The outer element is always closed,
    /// whichever branch writes the content.
    /// </summary>
    private void WriteStringItem(XmlWriter writer, object item)
    {
        string value;
        int length;
        CellFormat7 cellFormat = null;
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (item == null)
        {
            throw new ArgumentNullException("");
        }
        writer.WriteStartElement("");
        cellFormat = item as CellFormat7;
        // A CellFormat7 takes the rich-text path only when irm() is positive; otherwise its irh()
        // text is written plainly, like any other item's ToString().
        if ((cellFormat != null) && (cellFormat.irm() > 0))
        {
            this.WriteRichTextRuns(writer, cellFormat);
        }
        else
        {
            if (cellFormat != null)
            {
                value = cellFormat.irh();
            }
            else
            {
                value = item.ToString();
            }
            value = value.Replace("", "");
            length = value.Length;
            writer.WriteStartElement("");
            // The extra attribute is added only when the text is non-empty and starts or ends with
            // a space, so edge spaces are marked in the output.
            if ((length > 0) && ((value[0] == ' ') || (value[length - 1] == ' ')))
            {
                writer.WriteAttributeString("", "", null, "");
            }
            // Hex sequences are handled before invalid characters, so the hex pass scans the text
            // before any invalid-character replacements are added.
            value = this.EscapeHexSequences(value);
            value = this.EscapeInvalidXmlChars(value);
            writer.WriteString(value);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private string EscapeInvalidXmlChars(string text)
    {
        char ch;
        int num;
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            ch = text[i];
            num = ch;
            // These are the character ranges allowed by XML 1.0; they are copied as they are.
            if ((ch == '\x0009') || (ch == '\x000a') || (ch == '\x000d') || ((ch >= '\x0020') && (ch <= '\xd7ff')) || ((ch >= '\xe000') && (ch <= '\xfffd')))
            {
                builder.Append(ch);
                continue;
            }
            // A char is 16 bits, so any character outside the allowed ranges, including each
            // surrogate half, reaches this branch and is replaced by its formatted numeric value.
            if ((num < 0x10000) || (num > 0x10ffff))
            {
                builder.Append(string.Format("", num.ToString("")));
                continue;
            }
            builder.Append(ch);
        }
        return builder.ToString();
    }

    private string EscapeHexSequences(string text)
    {
        int end;
        int length;
        string hex;
        // Insertions go into the builder while searching the unchanged text, so offset holds how
        // far builder positions have moved ahead of text positions.
        StringBuilder builder = new StringBuilder(text);
        int offset = 0;
        for (int i = 0; i < text.Length; i = end)
        {
            i = text.IndexOf("", i);
            if (i == -1)
            {
                return builder.ToString();
            }
            // The search resumes two characters past the opening match, and the closing match is
            // then sought from there.
            i += 2;
            end = text.IndexOf("", i);
            if (end == -1)
            {
                return builder.ToString();
            }
            length = end - i;
            // Only exactly four characters between the markers that parse as hex get the
            // insertion. For example, a first match at index 5 inserts at 5 + 0, and every later
            // insertion lands at its text position plus the total inserted so far.
            if (length == 4)
            {
                hex = text.Substring(i, 4);
                if (IsHexNumber(hex))
                {
                    builder.Insert((i - 2) + offset, "");
                    offset += "".Length;
                }
            }
        }
        return builder.ToString();
    }

    private static bool IsHexNumber(string text)
    {
        int num;
        // NumberStyles.HexNumber also accepts leading and trailing white space, so four characters
        // with padding can still pass.
        return int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out num);
    }

    private void WriteRichTextRuns(XmlWriter writer, CellFormat7 cellFormat)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (cellFormat == null)
        {
            throw new ArgumentNullException("");
        }
        cellFormat.irq();
        XlsFontsCollection innerFonts = workbook.InnerFonts;
        // Keys are ascending text positions where a new font starts, and values are font indexes.
        // For example, with "HelloWorld" and {3:5, 7:2}, the runs are "Hel" with no font, "loWo"
        // with font 5, and "rld" with font 2.
        SortedList<int, int> ruleCollection = cellFormat.irj();
        string ruleText = cellFormat.irh();
        string text = string.Empty;
        int fontIndex = -1;
        int runLength = 0;
        int index = 0;
        foreach (KeyValuePair<int, int> pair in ruleCollection)
        {
            // If the first key is 0, a zero-length run is still written with font -1. A key past
            // the text length makes Substring throw ArgumentOutOfRangeException.
            runLength = pair.Key - index;
            text = ruleText.Substring(index, runLength);
            this.WriteRichTextRun(writer, innerFonts, text, fontIndex);
            fontIndex = pair.Value;
            index += runLength;
        }
        text = ruleText.Substring(index);
        // The trailing run after the last key is written only when it is non-empty.
        if (!string.IsNullOrEmpty(text))
        {
            this.WriteRichTextRun(writer, innerFonts, text, fontIndex);
        }
    }

    private void WriteRichTextRun(XmlWriter writer, XlsFontsCollection fonts, string text, int fontIndex)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (fonts == null)
        {
            throw new ArgumentNullException("");
        }
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        text = text.Replace("", "");
        writer.WriteStartElement("");
        // A font index of -1 means the run has no font element and inherits the default.
        if (fontIndex != -1)
        {
            IFont font = fonts[fontIndex];
            this.WriteFont(writer, font, "");
        }
        writer.WriteStartElement("");
        int length = text.Length;
        if (length > 0)
        {
            char ch = text[length - 1];
            // The extra attribute is set when the run starts or ends with a space or matches one
            // of the listed edge strings. The length check prevents indexing an empty run.
            if ((text[0] == ' ') || (ch == ' ') || text.StartsWith("") || text.EndsWith("") || text.EndsWith("") || text.StartsWith(""))
            {
                writer.WriteAttributeString("", "", null, "");
            }
        }
        writer.WriteValue(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteTableStyles(XmlWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        writer.WriteStartElement("");
        // The count attribute comes first and is taken from the same collection that the loop then
        // walks, so it matches the number of child elements.
        writer.WriteAttributeString("", workbook.CustomTableStyles.Count.ToString());
        writer.WriteAttributeString("", workbook.DefaultTableStyleName);
        writer.WriteAttributeString("", workbook.DefaultPivotStyleName);
        foreach (KeyValuePair<string, CustomTableStyle> pair in workbook.CustomTableStyles)
        {
            this.WriteTableStyle(writer, pair.Key, pair.Value);
        }
        writer.WriteEndElement();
    }

    private void WriteTableStyle(XmlWriter writer, string name, CustomTableStyle style)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (name == null)
        {
            throw new ArgumentNullException("");
        }
        if (style == null)
        {
            throw new ArgumentNullException("");
        }
        writer.WriteStartElement("");
        writer.WriteAttributeString("", name);
        writer.WriteAttributeString("", "");
        // Each child element records an element kind by its enum name together with its
        // differential format id.
        writer.WriteAttributeString("", style.Styles.Count.ToString());
        foreach (KeyValuePair<PivotTableElement, PivotStyle> pair in style.Styles)
        {
            writer.WriteStartElement("");
            writer.WriteAttributeString("", pair.Key.ToString());
            writer.WriteAttributeString("", pair.Value.DxfId.ToString());
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteDifferentialFormats(XmlWriter writer, List<ConditionalFormatEntry> entries)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (entries == null)
        {
            throw new ArgumentNullException("");
        }
        writer.WriteStartElement("", "");
        writer.WriteAttributeString("", entries.Count.ToString());
        for (int i = 0; i < entries.Count; i++)
        {
            // A fresh conditional format is created for each entry, filled by the entry's aqaj,
            // written with its position i, and disposed before the next one is created.
            XlsConditionalFormat conditionalFormat = new XlsConditionalFormat(workbook.AppImplementation, workbook);
            entries[i].aqaj(conditionalFormat);
            this.WriteDifferentialFormat(writer, conditionalFormat, entries[i], i);
            conditionalFormat.Dispose();
        }
        writer.WriteEndElement();
    }
}

#pragma warning restore 1591
