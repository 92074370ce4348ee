/*
 * Serializes the workbook's shared-string table and its custom table-style list as SpreadsheetML
 * XML through a caller-supplied XmlWriter. WriteSharedStrings walks the string table by index and
 * sends each entry either to a plain-text escaping path or to WriteSSTRwTag. WriteSSTRwTag splits
 * rich text into font runs through WriteSpanStrRichSST and WriteSpanStrRun, and escapes plain text
 * through EncodeHexEscapes and then EscapeControlCharacters. The workbook object aibg supplies the
 * string table, the fonts and the table styles to every writer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using Spire;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter
{
    #region Tables

    public void WriteSharedStrings(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("stream");

        // When the workbook was not newly created, unneeded strings are pruned first, so the count
        // read afterwards matches the number of si elements the loop writes.
        SSTDictionary sstDic = aibg.InnerSST;
        if (!aibg.IsCreated)
        {
            sstDic.RemoveUnnecessaryStrings();
        }

        writer.WriteStartDocument();
        writer.WriteStartElement("sst", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");

        int count = sstDic.Count;

        writer.WriteAttributeString("count", count.ToString());
        for (int i = 0; i < count; i++)
        {
            object strText = sstDic.GetSSTContentByIndex(i);

            const string lowValue = "vt";
            const string hiValue = "i4";
            const string typedValue = "vt:i4";

            string t = XmlConvert.DecodeName("t"), lowV = XmlConvert.DecodeName(lowValue), hiV = XmlConvert.DecodeName(hiValue), typedV = XmlConvert.DecodeName(typedValue);

            // A null entry still emits an empty si element, so the positions of later strings stay
            // in step with the count attribute.
            if (strText == null)
            {
                string strTemp = "";
                WriteSSTRwTag(writer, strTemp);
                continue;
            }

            string content = Convert.ToString(strText);
            // Content containing any of these four tokens skips the rich-text and hex-escape
            // handling and is written as a single t element holding the output of
            // EncodeInvalidXMLChars.
            if (content.Contains(t) || content.Contains(lowV) || content.Contains(hiV) || content.Contains(typedV))
            {
                writer.WriteStartElement("si");
                writer.WriteStartElement("t");
                string iV = EncodeInvalidXMLChars(strText);
                writer.WriteString(iV);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            else
            {
                WriteSSTRwTag(writer, strText);
            }
        }

        writer.WriteEndElement();
    }

    private void WriteSSTRwTag(XmlWriter writer, object strValue)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (strValue == null)
            throw new ArgumentNullException("strValue");

        writer.WriteStartElement("si");

        RichTextString2 richString = strValue as RichTextString2;

        // Rich text takes the run path only when ikb() is positive; otherwise its ijw() text is
        // written as plain text below.
        if (richString != null && richString.ikb() > 0)
        {
            WriteSpanStrRichSST(writer, richString);

            writer.WriteEndElement();
            return;
        }

        string text;
        text = richString == null ? strValue.ToString() : richString.ijw();
        text = text.Replace("\0", string.Empty);

        int length = text.Length;
        writer.WriteStartElement("t");

        // A leading or trailing space needs xml:space="preserve", or readers may trim it.
        if (length > 0 && (text[0] == ' ' || text[length - 1] == ' '))
        {
            writer.WriteAttributeString("xml", "space", null, "preserve");
        }

        // Hex escaping runs before control-character escaping, so the _xHHHH_ sequences produced
        // by EscapeControlCharacters are not themselves prefixed.
        text = EncodeHexEscapes(text);
        text = EscapeControlCharacters(text);
        writer.WriteString(text);

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private string EncodeInvalidXMLChars(object strValue)
    {
        char[] strValueChars = Convert.ToString(strValue).ToCharArray();
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < strValueChars.Length; i++)
        {
            if (strValueChars[i].GetHashCode() == 1835036)
            {
                sb.Append("&amp;&amp;lt;");
            }
            else if (strValueChars[i].GetHashCode() == 1966110)
            {
                sb.Append("&amp;&amp;gt;");
            }
            else if (strValueChars[i].GetHashCode() == 1900573)
            {
                sb.Append("&amp;apos;");
            }
            else if (strValueChars[i].GetHashCode() == 2031647)
            {
                sb.Append("&amp;quot;");
            }
            else
            {
                sb.Append(strValueChars[i].ToString());
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Characters inside the XML 1.0 ranges (tab, LF, CR, 0x20–0xD7FF, 0xE000–0xFFFD) pass through
    /// unchanged; any other char becomes _xHHHH_, so U+0001 is written as "_x0001_".
    /// </summary>
    private string EscapeControlCharacters(string value)
    {
        StringBuilder sb = new StringBuilder();
        char[] chars = value.ToCharArray();

        for (int i = 0; i < chars.Length; i++)
        {
            char ch = chars[i];
            int code = ch;

            if (ch == '\t' || ch == '\n' || ch == '\r'
                || (ch >= ' ' && ch <= 0xD7FF)
                || (ch >= 0xE000 && ch <= 0xFFFD))
            {
                sb.Append(ch);
            }
            else if (code < 0x10000 || code > 0x10FFFF)
            {
                sb.Append(string.Format("_x{0}_", code.ToString("X4")));
            }
            else
            {
                sb.Append(ch);
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Guards literal text that already looks like an escape by prefixing "_x005F", which stands
    /// for an underscore. For example, "_x0041_" finds "_x" at 0 and the closing "_" at 6, sees the
    /// four hex digits "0041", and becomes "_x005F_x0041_". The value offset tracks how far
    /// insertions into sb have shifted positions that are still measured in the unmodified value.
    /// </summary>
    private string EncodeHexEscapes(string value)
    {
        StringBuilder sb = new StringBuilder(value);
        int offset = 0;
        int position = 0;

        while (position < value.Length)
        {
            int start = value.IndexOf("_x", position);
            if (start == -1)
                break;

            start += 2;
            int end = value.IndexOf("_", start);
            if (end == -1)
                break;

            // Only exactly four characters between "_x" and the next underscore are treated as an
            // escape; scanning resumes at that underscore either way.
            if (end - start == 4)
            {
                string hex = value.Substring(start, 4);
                if (IsHexCode(hex))
                {
                    sb.Insert(start - 2 + offset, "_x005F");
                    offset += "_x005F".Length;
                }
            }

            position = end;
        }

        return sb.ToString();
    }

    private static bool IsHexCode(string value)
    {
        int result;
        return int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result);
    }

    /// <summary>
    /// The runs map each start index to a font id, and text before the first key gets fontId -1,
    /// which means no rPr. For example, "Hello World" with runs {5:2} writes "Hello" with no font
    /// and then " World" with font 2, the latter marked to preserve its space.
    /// </summary>
    private void WriteSpanStrRichSST(XmlWriter writer, RichTextString2 richString)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (richString == null)
            throw new ArgumentNullException("richString");

        richString.ike();
        XlsFontsCollection varFonts = aibg.InnerFonts;
        SortedList<int, int> varRuns = richString.ijy();

        string strText = richString.ijw();
        string output = string.Empty;

        int fontId = -1;

        int lastIndex = 0, currIndex = 0;

        foreach (KeyValuePair<int, int> kvp in varRuns)
        {
            // The run length is the distance from the previous boundary to this key, and the font
            // that applies to it is the one set on the previous pass.
            currIndex = kvp.Key - lastIndex;
            output = strText.Substring(lastIndex, currIndex);

            WriteSpanStrRun(writer, varFonts, output, fontId);

            fontId = kvp.Value;
            lastIndex += currIndex;
        }

        // The tail after the last boundary uses the last font, and it is skipped when it is empty.
        output = strText.Substring(lastIndex);
        if (!string.IsNullOrEmpty(output))
        {
            WriteSpanStrRun(writer, varFonts, output, fontId);
        }
    }

    private void WriteSpanStrRun(XmlWriter writer, XlsFontsCollection fonts, string text, int fontId)
    {
        const string R = "r", RPr = "rPr", T = "t";

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (fonts == null)
            throw new ArgumentNullException("fonts");

        if (text == null)
            throw new ArgumentNullException("text");

        text = text.Replace("\r", "<rt>");
        writer.WriteStartElement(R);

        // Only runs with a real font id get a run-properties element, written by WriteFontRecord.
        if (fontId != -1)
        {
            IFont font = fonts[fontId];
            WriteFontRecord(writer, font, RPr);
        }

        writer.WriteStartElement(T);

        int length = text.Length;
        if (length > 0)
        {
            char last = text[length - 1];
            // Leading or trailing spaces, newlines and tabs would be lost without
            // xml:space="preserve".
            if (text[0] == ' ' || last == ' '
                || text.StartsWith("\n") || text.EndsWith("\n")
                || text.EndsWith("\t") || text.StartsWith("\t"))
            {
                writer.WriteAttributeString("xml", "space", null, "preserve");
            }
        }

        writer.WriteValue(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    #endregion

    #region CustomTableStyles

    private void WriteTableStyles(XmlWriter writer)
    {
        const string TableStyles = "tableStyles";
        if (writer == null)
            throw new ArgumentNullException("writer");

        // The count attribute comes from the same dictionary that is iterated below, so it equals
        // the number of styles written.
        writer.WriteStartElement(TableStyles);
        writer.WriteAttributeString("count", aibg.CustomTableStyles.Count.ToString());
        writer.WriteAttributeString("defaultTableStyle", aibg.DefaultTableStyleName);
        writer.WriteAttributeString("defaultPivotStyle", aibg.DefaultPivotStyleName);

        // Each custom style is passed to Write under its dictionary key as the style name.
        foreach (KeyValuePair<string, CustomTableStyle> valuePair in aibg.CustomTableStyles)
            Write(writer, valuePair.Key, valuePair.Value);

        writer.WriteEndElement();
    }

    #endregion
}
