/*
 * Turns parsed BIFF cell records and the workbook's shared string table into SpreadsheetML XML,
 * written through an XmlWriter that the caller supplies. GetCellType sorts a record into a
 * CellType by its type code, and WriteCellValue writes the matching "v" element for that type.
 * WriteSharedStrings walks the workbook's shared string table and sends each entry either to a raw
 * rich-run path or to WriteSstItem. WriteSstItem passes formatted strings to WriteRichString and
 * runs plain text through underscore escaping and then control-character escaping, in that order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;

internal partial class sprᶃ
{
    /// <summary>
    /// Writes at most one "v" element for the cell. Which branch runs depends only on cellType, so
    /// the caller must pass the type that GetCellType produced for the same record.
    /// </summary>
    private void WriteCellValue(System.Xml.XmlWriter writer, BiffRecord6 record, sprᶃ.CellType cellType, MellaRio.Core.Spreadsheet.Collections.RowStorageEnumerator enumerator)
    {
        if (writer == null)
            throw new System.ArgumentNullException("writer");

        if (record == null)
            throw new System.ArgumentNullException("record");

        if (enumerator == null)
            throw new System.ArgumentNullException("enumerator");

        switch (cellType)
        {
            case sprᶃ.CellType.Boolean:
                if (record.ᜁ())
                {
                    writer.WriteElementString("v", "");
                }
                else
                {
                    writer.WriteElementString("v", "");
                }

                return;
            case sprᶃ.CellType.Error:
                // The error code from the record selects the display name in
                // FormulaUtil.ErrorCodeToName, so an unmapped code makes that lookup fail.
                writer.WriteElementString("v", MellaRio.Core.Spreadsheet.FormulaUtil.ErrorCodeToName[record.ᜏ()]);
                return;
            case sprᶃ.CellType.Number:
                double value = record.ᜍ();
                // A NaN result produces no "v" element at all. XmlConvert.ToString writes the
                // number in culture-independent form, so 1.5 is always written "1.5" and never
                // "1,5".
                if (!double.IsNaN(value))
                {
                    writer.WriteElementString("v", System.Xml.XmlConvert.ToString(value));
                }

                return;
            case sprᶃ.CellType.str:
                // Formula string results are read from the row enumerator, not from the record.
                writer.WriteElementString("v", enumerator.GetFormulaStringValue());
                return;
            // SharedString and any other type write nothing here.
            default:
                return;
        }
    }

    /// <summary>
    /// Maps a record's type code to a CellType and assigns the out value on every return path.
    /// Codes not listed below throw NotSupportedException.
    /// </summary>
    private sprᶃ.CellType GetCellType(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record, out string value)
    {
        switch (record)
        {
            case null:
                throw new System.ArgumentNullException("record");
        }

        MellaRio.Core.Parser.Biff_Records.TBIFFRecord typeCode = record.TypeCode;
        sprᶃ.CellType result;
        switch (typeCode)
        {
            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.BoolErr:
                {
                    BiffRecord517 boolErrRecord = (BiffRecord517)record;
                    // For BoolErr records, ᜂ() returning false means Boolean and true means Error.
                    if (!boolErrRecord.ᜂ())
                    {
                        result = sprᶃ.CellType.Boolean;
                        value = "";
                        return result;
                    }

                    result = sprᶃ.CellType.Error;
                    value = "";
                    return result;
                }

            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula:
                {
                    BiffRecord6 formulaRecord = (BiffRecord6)record;
                    // For formulas, the checks run in this order, ᜋ(), then ᜄ(), then ᜅ(), and the
                    // first one that is true decides the type. If none is true, the formula counts
                    // as Number.
                    if (formulaRecord.ᜋ())
                    {
                        result = sprᶃ.CellType.Boolean;
                        value = "";
                        return result;
                    }

                    if (formulaRecord.ᜄ())
                    {
                        result = sprᶃ.CellType.Error;
                        value = "";
                        return result;
                    }

                    if (formulaRecord.ᜅ())
                    {
                        result = sprᶃ.CellType.str;
                        value = "";
                        return result;
                    }

                    result = sprᶃ.CellType.Number;
                    value = "";
                    return result;
                }

            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Label:
                result = sprᶃ.CellType.str;
                value = "";
                return result;

            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.LabelSST:
            // LabelSST and RString both map to SharedString, while Label maps to the inline str
            // type.
            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RString:
                result = sprᶃ.CellType.SharedString;
                value = "";
                return result;

            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK:
            // MulRK, Number and RK records all map to Number.
            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Number:
            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK:
                result = sprᶃ.CellType.Number;
                value = "";
                return result;

            default:
                throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// Writes the complete "sst" part. Entries are visited by index from 0 to Count - 1, and null
    /// entries are skipped without writing anything.
    /// </summary>
    public void WriteSharedStrings(System.Xml.XmlWriter writer)
    {
        if (writer == null)
            throw new System.ArgumentNullException("writer");

        MellaRio.Core.Spreadsheet.SSTDictionary innerSST = workbook.InnerSST;
        // Strings the workbook no longer uses are removed only when IsCreated is false. This
        // happens before Count is read, so the removal changes the count written below.
        if (!workbook.IsCreated)
        {
            innerSST.RemoveUnnecessaryStrings();
        }

        writer.WriteStartDocument();
        writer.WriteStartElement("sst", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        int count = innerSST.Count;
        writer.WriteAttributeString("count", count.ToString());
        for (int i = 0; i < count; i++)
        {
            object sstcontentByIndex = innerSST.GetSSTContentByIndex(i);
            if (sstcontentByIndex == null)
            {
                continue;
            }

            string value = System.Convert.ToString(sstcontentByIndex);
            // If the text already contains run markup, it is wrapped in si/r and written with
            // WriteString, so the XmlWriter escapes the tags as character data instead of copying
            // them as elements.
            if (value.Contains("<r>") || value.Contains("<t>") || value.Contains("<rPr>") || value.Contains("<rFont val="))
            {
                writer.WriteStartElement("si");
                writer.WriteStartElement("r");
                string text = this.EncodeStringValue(sstcontentByIndex);
                writer.WriteString(text);
                writer.WriteEndElement();
                writer.WriteEndElement();
                continue;
            }

            this.WriteSstItem(writer, sstcontentByIndex);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Copies the text one character at a time. The four separator characters U+001C to U+001F are
    /// each given their own replacement, and every other character is kept as it is.
    /// </summary>
    private string EncodeStringValue(object value)
    {
        char[] array = System.Convert.ToString(value).ToCharArray();
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < array.Length; i++)
        {
            switch (array[i])
            {
                case '\u001C':
                    stringBuilder.Append("");
                    break;

                case '\u001D':
                    stringBuilder.Append("");
                    break;

                case '\u001E':
                    stringBuilder.Append("");
                    break;

                case '\u001F':
                    stringBuilder.Append("");
                    break;

                default:
                    stringBuilder.Append(array[i].ToString());
                    break;
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Wraps a single string table entry in "si". A null item throws ArgumentNullException after
    /// the writer check.
    /// </summary>
    private void WriteSstItem(System.Xml.XmlWriter writer, object item)
    {
        if (writer == null)
            throw new System.ArgumentNullException("writer");

        if (item != null)
        {
            writer.WriteStartElement("si");
            RichTextString richText = item as RichTextString;
            // Only a RichTextString whose ᜆ() is above zero takes the formatted-run path. Any
            // other entry is written as plain "t" text.
            if (richText != null && richText.ᜆ() > 0)
            {
                this.WriteRichString(writer, richText);
            }
            else
            {
                string value;
                if (richText != null)
                {
                    value = richText.ᜏ();
                }
                else
                {
                    value = item.ToString();
                }

                // This replacement runs before EscapeUnderscoreSequences, so the "_x000d_" token
                // that reaches that pass is already prefixed.
                value = value.Replace("_x000d_", "_x005F_x000d_");
                int num = value.Length;
                writer.WriteStartElement("t");
                // The xml:space="preserve" attribute is added only when the text begins or ends
                // with a space, and the check is made on the text before escaping.
                if (num > 0 && (value[0] == ' ' || value[num - 1] == ' '))
                {
                    writer.WriteAttributeString("xml", "space", null, "preserve");
                }

                value = this.EscapeUnderscoreSequences(value);
                value = this.EscapeInvalidXmlChars(value);
                writer.WriteString(value);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            return;
        }
        throw new System.ArgumentNullException("item");
    }

    /// <summary>
    /// Keeps each character that is either at least 32 or listed in InvalidXmlChars, provided it is
    /// also no higher than 56319 (0xDBFF).
    /// </summary>
    private string EscapeInvalidXmlChars(string text)
    {
        StringBuilder stringBuilder = new StringBuilder();
        char[] array = text.ToCharArray();
        for (int i = 0; i < array.Length; i++)
        {
            char c = array[i];
            int num = (int)c;
            if ((num >= 32 || System.Array.IndexOf<char>(InvalidXmlChars, c) >= 0) && num <= 56319)
            {
                stringBuilder.Append(c);
            }
            else if (this.ᜀ() == MellaRio.ExcelVersion.Version2007)
            {
                // When ᜀ() equals Version2007, characters outside that range are still copied
                // unchanged.
                stringBuilder.Append(c);
            }
            else
            {
                // For other versions, each such character is written as four uppercase hex digits
                // between "_x" and "_". For example, U+0001, if it is not listed, becomes
                // "_x0001_".
                stringBuilder.Append(string.Format("_x{0}_", num.ToString("X4")));
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Finds each "_x" that is followed by exactly four characters and then "_". If those four
    /// characters parse as hex, "&amp;#x" is inserted before the "_x". offset counts the characters
    /// already inserted, so that positions in the original text still map into the builder.
    /// </summary>
    private string EscapeUnderscoreSequences(string text)
    {
        StringBuilder stringBuilder = new StringBuilder(text);
        int offset = 0;
        int start = 0;
        while (start < text.Length)
        {
            int escapeStart = text.IndexOf("_x", start);
            if (escapeStart == -1)
            {
                break;
            }

            escapeStart += 2;
            int escapeEnd = text.IndexOf("_", escapeStart);
            if (escapeEnd == -1)
            {
                break;
            }

            // Trace for "a_x0041_b": "_x" is found at 1, so escapeStart becomes 3 and escapeEnd is
            // 7. The four characters "0041" parse as hex, so the result is "a&#x_x0041_b".
            if (escapeEnd - escapeStart == 4)
            {
                string value = text.Substring(escapeStart, 4);
                if (sprᶃ.IsHexEscape(value))
                {
                    stringBuilder.Insert(escapeStart - 2 + offset, "&#x");
                    offset += "&#x".Length;
                }
            }

            // The search resumes at the closing underscore, so that underscore can also begin the
            // next "_x".
            start = escapeEnd;
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Parses the value as a hexadecimal int with invariant culture, and the parsed value itself is
    /// thrown away.
    /// </summary>
    private static bool IsHexEscape(string value)
    {
        int num;
        return int.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out num);
    }

    /// <summary>
    /// Splits the text into runs at the keys of the sorted map. Each key is the position where a
    /// new run starts, and its value is the key passed to WriteFontEntry for the run that follows.
    /// </summary>
    private void WriteRichString(System.Xml.XmlWriter writer, RichTextString richText)
    {
        if (writer == null)
            throw new System.ArgumentNullException("writer");

        if (richText != null)
        {
            richText.ᜈ();
            MellaRio.Core.Spreadsheet.Collections.XlsFontsCollection innerFonts = workbook.InnerFonts;
            System.Collections.Generic.SortedList<int, int> coordsToIndexMap = richText.ᜇ();
            string text = richText.ᜏ();
            string text2 = string.Empty;
            // The text before the first key is written with key -1. If the first key is 0, an
            // empty first run is written.
            int key = -1;
            int i = 0;
            using (System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<int, int>> enumerator = coordsToIndexMap.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    System.Collections.Generic.KeyValuePair<int, int> current = enumerator.Current;
                    // Worked example: for the text "Hello World" and the map {5: 2}, "Hello" is
                    // written with key -1 and then i becomes 5. Each key must be at or above the
                    // previous position and within the text length, or Substring throws.
                    int num2 = current.Key - i;
                    text2 = text.Substring(i, num2);
                    this.WriteFontEntry(writer, innerFonts, text2, key);
                    key = current.Value;
                    i += num2;
                }
            }

            // The text after the last key is written with the last font value, and only if it is
            // not empty.
            text2 = text.Substring(i);
            if (!string.IsNullOrEmpty(text2))
            {
                this.WriteFontEntry(writer, innerFonts, text2, key);
            }

            return;
        }
        throw new System.ArgumentNullException("richText");
    }
}
