/*
 * Reads spreadsheet XML into format objects obtained from `this.workbook.lpz()`. `ReadWorksheet`
 * sets flags from the element's attributes, then sends up to six child elements through
 * `UnescapeStringList`, which splits each text value into three sections and passes the non-null
 * ones to a setter. `ReadCellElement2` first resets a format through `ApplyDefaults`, then
 * overwrites single settings from attributes. It sends some values through `ApplyValue` and defers
 * the first-page value until every attribute has been seen. Attributes and children that match no
 * known name are skipped.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetReader
{
    private void ReadWorksheet(XmlTextReader reader)
    {
        CellFormat11 format = this.workbook.lpz();
        // Each of the four attribute checks only changes its flag when the value matches, so any
        // other value keeps whatever state the format already had.
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 11))
                {
                    if (reader.Value == RecordTableEnumerator.b("", 11))
                    {
                        format.wir(true);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 11))
                {
                    if (reader.Value == RecordTableEnumerator.b("", 11))
                    {
                        format.whr(true);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 11))
                {
                    if (reader.Value == RecordTableEnumerator.b("", 11))
                    {
                        format.wig(false);
                    }
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 11))
                {
                    if (reader.Value == RecordTableEnumerator.b("", 11))
                    {
                        format.wiu(false);
                    }
                }
            }

            // `IsEmptyElement` reports false while the reader sits on an attribute, so the reader
            // must return to the element before that test.
            reader.MoveToElement();
        }

        // An empty element has no end tag, so it is skipped here instead of reaching
        // `ReadEndElement`, which would fail on it.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The namespace test compares references, so it only matches when `mainNamespace` is
            // the atomized string from this reader's name table; a string built any other way
            // would cause every child to be skipped.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, this.mainNamespace))
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                // `ReadElementString` consumes the element through its end tag, so the loop moves
                // on without a separate `Skip`. The fixed replacement runs before splitting, so it
                // can change how markers are seen.
                string[] parts = UnescapeStringList(reader.ReadElementString().Replace(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)));
                for (int i = 0; i < 3; i++)
                {
                    // A null section means the text had no characters for it, and the setter is
                    // not called, so an earlier value stays.
                    if (parts[i] != null)
                    {
                        format.whc(i, parts[i]);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                string[] parts = UnescapeStringList(reader.ReadElementString().Replace(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)));
                for (int i = 0; i < 3; i++)
                {
                    if (parts[i] != null)
                    {
                        format.whi(i, parts[i]);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                string[] parts = UnescapeStringList(reader.ReadElementString().Replace(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)));
                for (int i = 0; i < 3; i++)
                {
                    if (parts[i] != null)
                    {
                        format.wgx(i, parts[i]);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                string[] parts = UnescapeStringList(reader.ReadElementString().Replace(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)));
                for (int i = 0; i < 3; i++)
                {
                    if (parts[i] != null)
                    {
                        format.whe(i, parts[i]);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                string[] parts = UnescapeStringList(reader.ReadElementString().Replace(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)));
                for (int i = 0; i < 3; i++)
                {
                    if (parts[i] != null)
                    {
                        format.wgy(i, parts[i]);
                    }
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 11))
            {
                string[] parts = UnescapeStringList(reader.ReadElementString().Replace(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11)));
                for (int i = 0; i < 3; i++)
                {
                    if (parts[i] != null)
                    {
                        format.wha(i, parts[i]);
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Splits a value at two-character markers, `&amp;L`/`&amp;l`, `&amp;C`/`&amp;c` and
    /// `&amp;R`/`&amp;r`, into slots 0, 1 and 2. Text before any marker goes to slot 1. For
    /// example, "ab&amp;Lleft&amp;Rright" gives ["left", "ab", "right"].
    /// </summary>
    private static string[] UnescapeStringList(string value)
    {
        var result = new string[3];
        var section = 1;
        var start = 0;
        var index = 0;
        while (index < value.Length)
        {
            // An `&` in the last position cannot begin a marker and stays as text. An `&` followed
            // by an unknown letter leaves `next` at -1 and is also kept as text.
            if (value[index] == '&' && index + 1 < value.Length)
            {
                var next = -1;
                switch (value[index + 1])
                {
                    case '&':
                        // For `&&`, this step plus the increment at the bottom of the loop steps
                        // over both characters, so the second `&` cannot start a marker. Both
                        // characters remain in the stored substring.
                        index++;
                        break;
                    case 'L':
                    case 'l':
                        next = 0;
                        break;
                    case 'C':
                    case 'c':
                        next = 1;
                        break;
                    case 'R':
                    case 'r':
                        next = 2;
                        break;
                }

                if (next >= 0)
                {
                    // A marker that directly follows another, or opens the string, stores nothing,
                    // so that slot stays null. A later section with the same letter overwrites an
                    // earlier one.
                    if (index - start > 0)
                    {
                        result[section] = value.Substring(start, index - start);
                    }

                    section = next;
                    start = index + 2;
                }
            }

            index++;
        }

        // Stores the text after the last marker, or the whole string if it had no marker. A string
        // that ends in a marker leaves that section null.
        if (start < value.Length)
        {
            result[section] = value.Substring(start);
        }

        return result;
    }

    private void ReadCellElement2(XmlTextReader reader)
    {
        // Without attributes, no format is requested, so `lpz` is never called.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }

        CellFormat11 format = this.workbook.lpz();
        // Defaults go in before the attributes are read, so any attribute that is absent or
        // rejected leaves its default value.
        this.ApplyDefaults(format);
        bool useFirstPage = false;
        string firstPage = null;
        while (reader.MoveToNextAttribute())
        {
            // This check runs before the namespace filter, so it matches the name in any
            // namespace. The attributes after it are only considered when they have no namespace.
            if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                this.State.SeventhPart = reader.Value;
                continue;
            }

            if (reader.NamespaceURI != "")
            {
                continue;
            }

            if (reader.LocalName == RecordTableEnumerator.b("", 1) && reader.Value == RecordTableEnumerator.b("", 1))
            {
                format.whi(true);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                format.wgx(CodeTranslator.anhf(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1) && reader.Value == RecordTableEnumerator.b("", 1))
            {
                format.whp(true);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                format.wgx(CodeTranslator.anhg(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                useFirstPage = CodeTranslator.ankq(reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                firstPage = reader.Value;
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                format.whm(CodeTranslator.anin(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                format.whn(CodeTranslator.anin(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                this.ApplyValue(format, reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                this.ApplyValue(format, reader.Value);
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                format.wgx(CodeTranslator.anhe(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                format.wgx(CodeTranslator.anhh(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                format.wgx((AlignmentKind)CodeTranslator.anin(reader.Value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 1))
            {
                int scale = CodeTranslator.anin(reader.Value);
                // A value outside 10 to 400 is ignored, and the setter is not called.
                if (scale >= 10 && scale <= 400)
                {
                    format.whe(scale);
                }
            }
        }

        reader.MoveToElement();
        // `Skip` consumes the element and any children it has, so nothing inside it is read.
        reader.Skip();
        // The first-page value is applied after the loop because the two attributes may come in
        // either order. It is used only when the flag parsed true and a value was present. A
        // failed parse is swallowed, so `wid` keeps the 1 set in `ApplyDefaults`.
        if (useFirstPage && firstPage != null)
        {
            try
            {
                format.wid(CodeTranslator.anin(firstPage));
            }
            catch
            {
            }
        }
    }

    private void ApplyValue(CellFormat11 format, string value)
    {
        // Only strings of at most five characters are parsed. A longer string or a failed parse
        // leaves `whl` at the 600 set in `ApplyDefaults`.
        if (value.Length <= 5)
        {
            try
            {
                format.whl(CodeTranslator.anin(value));
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Resets every setting that `ReadCellElement2` may later overwrite, so values from a format's
    /// earlier state do not leak through when an attribute is missing.
    /// </summary>
    private void ApplyDefaults(CellFormat11 format)
    {
        format.whi(false);
        format.wgx(UnderlineKind.Single);
        format.whp(false);
        format.wgx(BorderStyle3.Medium);
        format.wid(1);
        format.whe(true);
        format.whl(600);
        format.wgx(ValueKind3.None);
        format.wgx(AlignmentKind.Left);
        format.wig(true);
        format.wiu(true);
        format.wir(false);
        format.whr(false);
        // `whc(100)` is applied only when `why()` returns true, so otherwise its existing value is
        // kept.
        if (format.why())
        {
            format.whc(100);
        }
    }
}
