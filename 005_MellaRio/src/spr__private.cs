internal partial class sprᶅ
{
    private void WriteCell(System.Xml.XmlWriter writer, FormulaRecord formula, sprᶅ.CellType cellType, MellaRio.Core.Spreadsheet.Collections.RowStorageEnumerator storage)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        if (formula == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        if (storage == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        // Dispatches on the cell type that GetCellType chose. Boolean, Error, Number and str each
        // write one element, though Number may write none. SharedString and any other value fall
        // through and write nothing.
        switch (cellType)
        {
            case sprᶅ.CellType.Boolean:
            {
                string booleanText;
                // The text is picked by the result of formula.ᜁ(): one string when it returns
                // true, another when it returns false.
                if (formula.ᜁ())
                {
                    booleanText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                }
                else
                {
                    booleanText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                }
                writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), booleanText);
                break;
            }
            case sprᶅ.CellType.Error:
            {
                // The int value of formula.ᜏ() is used directly as an index into ErrorCodeToName,
                // so a value outside that table's range throws instead of writing an element.
                string errorName = MellaRio.Core.Spreadsheet.FormulaUtil.ErrorCodeToName[(int)formula.ᜏ()];
                writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), errorName);
                break;
            }
            case sprᶅ.CellType.Number:
            {
                double number = formula.ᜍ();
                // A NaN result writes no element at all, so the cell keeps only whatever the
                // caller wrote around it. Infinities still pass, and XmlConvert writes them as INF
                // or -INF.
                if (!double.IsNaN(number))
                {
                    // XmlConvert.ToString uses invariant, round-trippable formatting, so the
                    // decimal separator never depends on the current culture.
                    writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), System.Xml.XmlConvert.ToString(number));
                }
                break;
            }
            case sprᶅ.CellType.str:
                // Unlike the other cases, the text comes from the storage enumerator, not from the
                // formula record.
                writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), storage.GetFormulaStringValue());
                break;
        }
    }

    /// <summary>
    /// Maps a BIFF record to a cell type and hands back a matching type name through the out
    /// parameter. Any record type not listed below throws NotImplementedException, so callers must
    /// pass only cell records.
    /// </summary>
    private sprᶅ.CellType GetCellType(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record, out string typeName)
    {
        if (record == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        switch (record.TypeCode)
        {
            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula:
            {
                // This cast relies on every record with the Formula type code being a
                // FormulaRecord; any other object throws InvalidCastException.
                FormulaRecord formula = (FormulaRecord)record;
                // The three checks run in order and the first true one wins. If ᜋ, ᜄ and ᜅ all
                // return false, the formula is treated as a number.
                if (formula.ᜋ())
                {
                    typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                    return sprᶅ.CellType.Boolean;
                }
                if (formula.ᜄ())
                {
                    typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                    return sprᶅ.CellType.Error;
                }
                if (formula.ᜅ())
                {
                    typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                    return sprᶅ.CellType.str;
                }
                typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                return sprᶅ.CellType.Number;
            }
            // MulRK, Number and RK records all map to the same numeric type and type name.
            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.MulRK:
            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Number:
            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK:
                typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                return sprᶅ.CellType.Number;
            // RString and LabelSST both map to SharedString, whereas a plain Label maps to inline
            // str.
            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RString:
            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.LabelSST:
                typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                return sprᶅ.CellType.SharedString;
            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Label:
                typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                return sprᶅ.CellType.str;
            case MellaRio.Core.Parser.Biff_Records.TBIFFRecord.BoolErr:
            {
                BoolErrRecord boolErr = (BoolErrRecord)record;
                // A BoolErr record is an Error when ᜂ() is true and a Boolean otherwise; there is
                // no third outcome.
                if (boolErr.ᜂ())
                {
                    typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                    return sprᶅ.CellType.Error;
                }
                typeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                return sprᶅ.CellType.Boolean;
            }
            default:
                throw new System.NotImplementedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
    }

    /// <summary>
    /// Writes the workbook's shared-string table as one XML document. Each non-null entry becomes
    /// either a plain escaped item or a regular item written through WriteSstItem.
    /// </summary>
    public void WriteSharedStrings(System.Xml.XmlWriter writer)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
        MellaRio.Core.Spreadsheet.SSTDictionary sst = workbook.InnerSST;
        // Pruning happens only for workbooks not created in memory. It must run before Count is
        // read, so the count attribute and the loop indices reflect the pruned table.
        if (!workbook.IsCreated)
        {
            sst.RemoveUnnecessaryStrings();
        }
        writer.WriteStartDocument();
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        int count = sst.Count;
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), count.ToString());
        for (int index = 0; index < count; index++)
        {
            object content = sst.GetSSTContentByIndex(index);
            // These four decoded strings are rebuilt on every pass but never change between
            // entries; they are only compared against the entry text below.
            string specialChar1 = System.Xml.XmlConvert.DecodeName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            string specialChar2 = System.Xml.XmlConvert.DecodeName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            string specialChar3 = System.Xml.XmlConvert.DecodeName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            string specialChar4 = System.Xml.XmlConvert.DecodeName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            // Null entries are skipped without output, but they were still included in the count
            // attribute written above.
            if (content == null)
            {
                continue;
            }
            // If the entry's string form contains any of the four decoded strings, it goes through
            // ConvertToEscapedText and skips rich-text handling and the other escaping passes.
            if (System.Convert.ToString(content).Contains(specialChar1)
                || System.Convert.ToString(content).Contains(specialChar2)
                || System.Convert.ToString(content).Contains(specialChar3)
                || System.Convert.ToString(content).Contains(specialChar4))
            {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
                string text = this.ConvertToEscapedText(content);
                writer.WriteString(text);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            else
            {
                this.WriteSstItem(writer, content);
            }
        }
        writer.WriteEndElement();
    }

    private string ConvertToEscapedText(object value)
    {
        char[] chars = System.Convert.ToString(value).ToCharArray();
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int index = 0; index < chars.Length; index++)
        {
            if (chars[index] == '\u001C')
            {
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            }
            else if (chars[index] == '\u001D')
            {
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            }
            else if (chars[index] == '\u001E')
            {
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            }
            else if (chars[index] == '\u001F')
            {
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            }
            else
            {
                builder.Append(chars[index].ToString());
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Writes one shared-string item. A RichTextRunList with ᜆ() above zero goes through
    /// WriteRichTextRuns. Anything else is written as a single text element, taking its text from
    /// ᜏ() for a run list or from ToString() otherwise.
    /// </summary>
    private void WriteSstItem(System.Xml.XmlWriter writer, object value)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        }
        if (value == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        RichTextRunList richText = value as RichTextRunList;
        if (richText != null && richText.ᜆ() > 0)
        {
            this.WriteRichTextRuns(writer, richText);
        }
        else
        {
            string text;
            if (richText != null)
            {
                text = richText.ᜏ();
            }
            else
            {
                text = value.ToString();
            }
            text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            int length = text.Length;
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            // The leading or trailing space test runs on the replaced text but before both
            // escaping passes. An empty string never gets the extra attribute.
            if (length > 0 && (text[0] == ' ' || text[length - 1] == ' '))
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            }
            // The underscore pass runs first, so sequences added by EscapeSpecialChars are never
            // seen or prefixed by it.
            text = this.EscapeUnderscoreEncoding(text);
            text = this.EscapeSpecialChars(text);
            writer.WriteString(text);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Keeps a character when it passes the range test, or when ᜀ() reports Version2007. Otherwise
    /// it replaces the character with its code, formatted through string.Format.
    /// </summary>
    private string EscapeSpecialChars(string text)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        char[] chars = text.ToCharArray();
        for (int index = 0; index < chars.Length; index++)
        {
            char current = chars[index];
            int code = current;
            // The character is kept if its code is at least BorderLoopState or it is listed in
            // invalidXmlChars, and its code is also at most 56319 (0xDBFF). Codes from 0xDC00
            // upward always fail this test and go to the later branches.
            if ((code >= BorderLoopState || System.Array.IndexOf<char>(invalidXmlChars, current) >= 0) && code <= 56319)
            {
                builder.Append(current);
            }
            else if (this.ᜀ() == MellaRio.ExcelVersion.Version2007)
            {
                builder.Append(current);
            }
            else
            {
                builder.Append(string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), code.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))));
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Scans the original text for pairs of markers whose gap is exactly four hex digits, and
    /// inserts one more marker in front of each such pair in a copy.
    /// </summary>
    private string EscapeUnderscoreEncoding(string text)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(text);
        int offset = 0;
        int position = 0;
        while (position < text.Length)
        {
            int start = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), position);
            if (start == -1)
            {
                break;
            }
            // Indexing then continues two characters past the match position, so start points at
            // the first character of the candidate code.
            start += 2;
            int end = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), start);
            if (end == -1)
            {
                break;
            }
            int length = end - start;
            if (length == 4)
            {
                string code = text.Substring(start, 4);
                if (IsHexCode(code))
                {
                    // The builder grows with each insertion while positions still come from the
                    // unchanged text, so offset adds the total length inserted so far. For
                    // example, after one insertion of length L, a match at original index 10 is
                    // inserted at 10 + L.
                    builder.Insert(start - 2 + offset, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                    offset += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3).Length;
                }
            }
            // Resuming at the closing marker lets it also serve as the opening marker of the next
            // candidate pair.
            position = end;
        }
        return builder.ToString();
    }

    /// <summary>
    /// NumberStyles.HexNumber accepts hex digits with optional leading and trailing white space but
    /// no "0x" prefix. For example, "00A0" and "ffff" pass, while "0x1F" fails.
    /// </summary>
    private static bool IsHexCode(string value)
    {
        int result;
        return int.TryParse(value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out result);
    }

    private void WriteRichTextRuns(System.Xml.XmlWriter writer, RichTextRunList runs)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        if (runs == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        // runs.ᜈ() is called before the positions and text are read, and must stay ahead of those
        // reads.
        runs.ᜈ();
        MellaRio.Core.Spreadsheet.Collections.XlsFontsCollection fonts = workbook.InnerFonts;
        // Each key is the character offset where a run starts, and its value is the font index for
        // that run. SortedList keeps the keys ascending and unique, which the substring slicing
        // below relies on.
        System.Collections.Generic.SortedList<int, int> positions = runs.ᜇ();
        string text = runs.ᜏ();
        string part = string.Empty;
        int fontIndex = -1;
        int length = 0;
        int start = 0;
        // Each pass writes the text before the current key using the previous run's font, starting
        // with -1. For example, with "Hello world" and {5: 2}, "Hello" is written with font -1 and
        // " world" with font 2. A key of 0 produces an empty first part.
        foreach (System.Collections.Generic.KeyValuePair<int, int> entry in positions)
        {
            length = entry.Key - start;
            // A key beyond the text length makes Substring throw ArgumentOutOfRangeException.
            part = text.Substring(start, length);
            this.WriteFontProperty(writer, fonts, part, fontIndex);
            fontIndex = entry.Value;
            start += length;
        }
        part = text.Substring(start);
        // The tail after the last key is written only when it is non-empty.
        if (!string.IsNullOrEmpty(part))
        {
            this.WriteFontProperty(writer, fonts, part, fontIndex);
        }
    }
}
