/*
 * Turns a byte sequence of formula tokens into formula text that starts with '='. Tokens are read
 * one at a time from data and appended to the shared formulaText builder. The start position of
 * each operand is pushed onto an operandStarts stack, so binary operators can be inserted between
 * their two operands. Helper methods such as DecodeAreaReference, ParseFormula and
 * SkipExtendedToken read the same buffer, and the class fields context, biffVersion and
 * externalNames supply sheet, book and name lookups. The method returns null as soon as it meets a
 * token code it does not handle.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
    /// <summary>
    /// The offset and length pair selects one of three framings. With a length, tokens run from
    /// offset to offset+length. With only an offset, there is no end bound. With both equal to -1,
    /// a two-byte length prefix at the start of data is used. row and column are passed to the
    /// reference decoders for references that take the formula's own cell position into account.
    /// </summary>
    internal string DecodeFormula(int offset, int length, byte[] data, int row, int column, bool relativeArea)
    {
        // Passed unchanged to every RecordTableEnumerator.b lookup in this method.
        int key = 6;
        if (length != -1)
        {
            // Explicit length: for example offset 10 and length 20 give endOffset 30, so tokens at
            // bytes 10 through 29 are decoded.
            xnz = length;
            readOffset = offset + length;
        }
        else if (offset != -1)
        {
            // A readOffset of zero makes the loop condition ignore endOffset, so decoding runs to
            // the end of data.
            xnz = 0;
            readOffset = 0;
        }
        else
        {
            // Length-prefixed buffer: the token bytes start after the two-byte count. For example,
            // leading bytes 05 00 give xnz 5 and endOffset 7, so tokens occupy bytes 2 to 6.
            offset = 2;
            xnz = BitConverter.ToUInt16(data, 0);
            readOffset = offset + xnz;
        }

        // endOffset is fixed here, so later changes to readOffset (by the 32/64/96 tokens) change
        // only the readOffset == 0 part of the loop test. In the unbounded mode endOffset is 0, so
        // once readOffset becomes nonzero the loop ends after the current token.
        int endOffset = readOffset;
        // The builder is a field, so helpers called below can append to it directly.
        formulaText = new StringBuilder(256);
        // Stack of formulaText positions where each pending operand begins. Operand tokens push
        // their start position. Binary operator tokens pop one entry.
        ArrayList operandStarts = new ArrayList();

        // Each case must move offset past every byte its token uses. Otherwise the next token
        // would be read from the middle of an operand.
        while (offset < data.Length && (readOffset == 0 || offset < endOffset))
        {
            byte token = data[offset];
            int start;
            switch (token)
            {
                // Binary operators 3 to 17 insert their symbol at the start of the newest operand
                // and then pop it. For example, A pushed at 0 and B pushed at 1 give "AB";
                // inserting '+' at 1 gives "A+B". The earlier operand's entry stays on the stack
                // as the start of the combined expression.
                case 3:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, '+');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 4:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, '-');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 5:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, '*');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 6:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, '/');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 7:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, '^');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 8:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, '&');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 9:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, '<');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 10:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    // Same pattern as the single-character operators above, but the inserted text
                    // comes from RecordTableEnumerator.b.
                    formulaText.Insert(start, RecordTableEnumerator.b("", key));
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 11:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, '=');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 12:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, RecordTableEnumerator.b("", key));
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 13:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, '>');
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 14:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, RecordTableEnumerator.b("", key));
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 15:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, RecordTableEnumerator.b("", key));
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 16:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, RecordTableEnumerator.b("", key));
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                case 17:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, RecordTableEnumerator.b("", key));
                    operandStarts.RemoveAt(operandStarts.Count - 1);
                    offset++;
                    break;
                // Tokens 18 and 19 insert text before the newest operand but leave its stack entry
                // in place. The result therefore still counts as one operand starting at the same
                // position.
                case 18:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, RecordTableEnumerator.b("", key));
                    offset++;
                    break;
                case 19:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, RecordTableEnumerator.b("", key));
                    offset++;
                    break;
                // Text is appended at the end with no stack change.
                case 20:
                    formulaText.Append(RecordTableEnumerator.b("", key));
                    offset++;
                    break;
                // Text is inserted before the newest operand and also appended after it, wrapping
                // the operand without popping it.
                case 21:
                    start = (int)operandStarts[operandStarts.Count - 1];
                    formulaText.Insert(start, RecordTableEnumerator.b("", key));
                    formulaText.Append(RecordTableEnumerator.b("", key));
                    offset++;
                    break;
                // Records the current end of the text as an operand start without writing any
                // text.
                case 22:
                    operandStarts.Add(formulaText.Length);
                    offset++;
                    break;
                // Inline string: a count byte, a flag byte, then the characters. Any failure while
                // reading, such as an index beyond the buffer, is rethrown as a FormulaException
                // with InvalidFormula.
                case 23:
                    try
                    {
                        offset++;
                        // The count is a single byte, so at most 255 characters.
                        byte charCount = data[offset];
                        string text;
                        // A nonzero flag means two bytes per character, decoded as UTF-16. The
                        // offset then moves past the count byte, the flag byte and 2*charCount
                        // bytes.
                        if (data[offset + 1] != 0)
                        {
                            text = Encoding.Unicode.GetString(data, offset + 2, 2 * charCount);
                            offset += 2 * charCount + 2;
                        }
                        else
                        {
                            // A zero flag means one byte per character. Each byte fills the even
                            // slot of a UTF-16 buffer, and the odd slots stay zero. For example,
                            // count 3 with bytes 61 62 63 builds 61 00 62 00 63 00, and offset
                            // advances by 5.
                            byte[] buffer = new byte[2 * charCount];
                            for (int index = 0; index < 2 * charCount; index++)
                            {
                                if (index % 2 != 0)
                                {
                                    continue;
                                }
                                byte value = data[index / 2 + offset + 2];
                                buffer[index] = value == 0 ? (byte)44 : value;
                            }
                            text = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
                            offset += charCount + 2;
                        }
                        // The stack entry is taken before the surrounding text is appended, so a
                        // later operator is inserted ahead of that text.
                        operandStarts.Add(formulaText.Length);
                        formulaText.Append(RecordTableEnumerator.b("", key));
                        if (text != null && text != "")
                        {
                            text = text.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                            formulaText.Append(text);
                        }
                        formulaText.Append(RecordTableEnumerator.b("", key));
                    }
                    catch
                    {
                        throw new FormulaException(ErrorCode3.InvalidFormula, RecordTableEnumerator.b("", key));
                    }
                    break;
                // ReadFormulaText advances offset itself through the ref parameter.
                case 24:
                {
                    string text = ReadFormulaText(data, ref offset, row, column);
                    operandStarts.Add(formulaText.Length);
                    formulaText.Append(text);
                    break;
                }
                // SkipExtendedToken receives the offset after the token byte and the operand
                // stack, and returns the offset where the next token begins.
                case 25:
                    offset++;
                    offset = SkipExtendedToken(data, offset, operandStarts);
                    break;
                // A one-byte operand formatted by CodeConverter.FormatByteKind. The token takes
                // two bytes in total.
                case 28:
                    operandStarts.Add(formulaText.Length);
                    offset++;
                    formulaText.Append(CodeConverter.FormatByteKind(data[offset]));
                    offset++;
                    break;
                // One of two fixed texts is chosen by whether the following byte is zero. The
                // token takes two bytes.
                case 29:
                    offset++;
                    operandStarts.Add(formulaText.Length);
                    if (data[offset] != 0)
                    {
                        formulaText.Append(RecordTableEnumerator.b("", key));
                    }
                    else
                    {
                        formulaText.Append(RecordTableEnumerator.b("", key));
                    }
                    offset++;
                    break;
                // A 16-bit unsigned integer read by BitConverter in machine byte order. For
                // example, bytes 1E 2A 00 give 42 on a little-endian machine, and the token takes
                // three bytes.
                case 30:
                {
                    ushort value = BitConverter.ToUInt16(data, offset + 1);
                    operandStarts.Add(formulaText.Length);
                    formulaText.Append(value.ToString(CultureInfo.InvariantCulture));
                    offset += 3;
                    break;
                }
                // An eight-byte double follows the token byte, so the token takes nine bytes.
                case 31:
                {
                    double number = BitConverter.ToDouble(data, offset + 1);
                    operandStarts.Add(formulaText.Length);
                    // Values of at least 1e21, and values whose magnitude is at most 1e-21
                    // (including zero), use invariant ToString. All other values go through
                    // NumberFormatter2.aubz.
                    if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
                    {
                        formulaText.Append(number.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        formulaText.Append(NumberFormatter2.aubz(number));
                    }
                    offset += 9;
                    break;
                }
                // Codes 32, 64 and 96, like each triple below, are handled identically.
                // ParseArrayConstant is given no offset. When readOffset is still zero, it is set
                // to just past this token before the call.
                case 32:
                case 64:
                case 96:
                    if (readOffset == 0)
                    {
                        readOffset = offset + 1;
                    }
                    ParseArrayConstant(data, operandStarts);
                    offset += 8;
                    break;
                // The helper reads the operand bytes after the token byte. Here that is two bytes,
                // three in total, and it manages operandStarts itself.
                case 33:
                case 65:
                case 97:
                    offset++;
                    ParseFormulaTokens(data, offset, operandStarts);
                    offset += 2;
                    break;
                // Same arrangement with three operand bytes, four in total.
                case 34:
                case 66:
                case 98:
                    offset++;
                    ParseFormula(data, offset, operandStarts);
                    offset += 3;
                    break;
                // xod writes directly into formulaText from the four bytes after the token.
                case 35:
                case 67:
                case 99:
                    operandStarts.Add(formulaText.Length);
                    offset++;
                    xod(formulaText, data, offset);
                    offset += 4;
                    break;
                // DecodeSingleReference is not given row or column, unlike the reference decoders
                // used by tokens 44 and 58.
                case 36:
                case 68:
                case 100:
                    operandStarts.Add(formulaText.Length);
                    offset++;
                    formulaText.Append(DecodeSingleReference(data, offset));
                    offset += 4;
                    break;
                // Eight bytes of area data are decoded using the caller's relativeArea setting.
                case 37:
                case 69:
                case 101:
                    operandStarts.Add(formulaText.Length);
                    offset++;
                    formulaText.Append(DecodeAreaReference(data, offset, row, column, relativeArea));
                    offset += 8;
                    break;
                // These nine codes are skipped over seven bytes, with no text and no stack entry.
                case 38:
                case 70:
                case 102:
                case 39:
                case 71:
                case 103:
                case 40:
                case 72:
                case 104:
                    offset += 7;
                    break;
                // Skipped over three bytes, with no output.
                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;
                // Fixed text is written, and the token bytes are skipped without being read: five
                // bytes here and nine for the next group.
                case 42:
                case 74:
                case 106:
                    operandStarts.Add(formulaText.Length);
                    formulaText.Append(RecordTableEnumerator.b("", key));
                    offset += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    operandStarts.Add(formulaText.Length);
                    formulaText.Append(RecordTableEnumerator.b("", key));
                    offset += 9;
                    break;
                // Four reference bytes decoded relative to the given row and column.
                case 44:
                case 76:
                case 108:
                    operandStarts.Add(formulaText.Length);
                    offset++;
                    formulaText.Append(DecodeCellReference(data, offset, row, column));
                    offset += 4;
                    break;
                // Like 37/69/101, except DecodeAreaReference always receives true for its relative
                // flag.
                case 45:
                case 77:
                case 109:
                    operandStarts.Add(formulaText.Length);
                    offset++;
                    formulaText.Append(DecodeAreaReference(data, offset, row, column, true));
                    offset += 8;
                    break;
                // Name reference: a two-byte book reference, a two-byte one-based name index and
                // two more bytes, seven bytes in all with the token. The book reference goes
                // through context.tds().mfa to give bookIndex.
                case 57:
                case 89:
                case 121:
                {
                    operandStarts.Add(formulaText.Length);
                    offset++;
                    int bookRef = BitConverter.ToUInt16(data, offset);
                    int bookIndex = context.tds().mfa(bookRef);
                    // No book is used when context.tel() is null, when bookIndex is out of range,
                    // or when the found entry IsRelative. In those cases the name is looked up as
                    // a local name.
                    FilePath book = null;
                    if (context.tel() != null && bookIndex < context.tel().Count)
                    {
                        book = context.tel().ajyu(bookIndex);
                        if (book.IsRelative)
                        {
                            book = null;
                        }
                    }
                    offset += 2;
                    // nameIndex is one-based: every lookup below subtracts one, so index 1 picks
                    // entry 0.
                    int nameIndex = BitConverter.ToUInt16(data, offset);
                    if (book == null)
                    {
                        // A nonzero aaft() value is a one-based sheet index for a sheet-scoped
                        // name. Zero means the bare name is written.
                        CellReference4 name = context.tcs().qqj(nameIndex - 1);
                        if (name.aaft() != 0)
                        {
                            string sheetName = context.tdj(name.aaft() - 1).loo();
                            // The sheet name is wrapped in quoting text when it contains any of
                            // three substrings, when NameValidator.bbkf accepts it, or when it
                            // parses as a cell reference.
                            if (sheetName.IndexOf(RecordTableEnumerator.b("", key)) != -1
                                || sheetName.IndexOf(RecordTableEnumerator.b("", key)) != -1
                                || sheetName.IndexOf(RecordTableEnumerator.b("", key)) != -1
                                || NameValidator.bbkf(sheetName)
                                || FormulaReferenceParser.IsValidReference(sheetName))
                            {
                                sheetName = RecordTableEnumerator.b("", key) + sheetName + RecordTableEnumerator.b("", key);
                            }
                            formulaText.Append(sheetName + RecordTableEnumerator.b("", key) + name.aafj());
                        }
                        else
                        {
                            formulaText.Append(name.aafj());
                        }
                    }
                    else if (book.IsAbsolute)
                    {
                        // Names in an absolute book are written in upper case with no book or
                        // sheet prefix.
                        ExternalName externalName = (ExternalName)book.Entries[nameIndex - 1];
                        formulaText.Append(externalName.axux().ToUpper());
                    }
                    else if (book.Mode == ValueKind6.External)
                    {
                        // The sheet title is used only when mfc gives an index within
                        // book.Segments. Otherwise it stays null and only the book part is
                        // written.
                        string sheetTitle = null;
                        if (book.Segments != null)
                        {
                            int sheetIndex = context.tds().mfc(bookRef);
                            if (sheetIndex >= 0 && sheetIndex < book.Segments.Length)
                            {
                                sheetTitle = book.Segments[sheetIndex];
                            }
                        }
                        // When biffVersion is 1, the book is written as externalNames[bookIndex]
                        // in brackets, quoted only when a sheet title exists and
                        // NameValidator.bbkh accepts it.
                        if (biffVersion == 1)
                        {
                            bool needsQuotes = sheetTitle != null && NameValidator.bbkh(sheetTitle);
                            if (needsQuotes)
                            {
                                formulaText.Append('\'');
                            }
                            formulaText.Append('[');
                            formulaText.Append(externalNames[bookIndex]);
                            formulaText.Append(']');
                            if (sheetTitle != null)
                            {
                                formulaText.Append(sheetTitle);
                            }
                            if (needsQuotes)
                            {
                                formulaText.Append('\'');
                            }
                        }
                        else
                        {
                            // For other versions, the result is always quoted and uses
                            // book.Prefix. Brackets appear only when there is a sheet title.
                            formulaText.Append('\'');
                            if (sheetTitle != null)
                            {
                                formulaText.Append('[');
                            }
                            formulaText.Append(book.Prefix);
                            if (sheetTitle != null)
                            {
                                formulaText.Append(']');
                                formulaText.Append(sheetTitle);
                            }
                            formulaText.Append('\'');
                        }
                        formulaText.Append(RecordTableEnumerator.b("", key));
                        ExternalName externalName = (ExternalName)book.Entries[nameIndex - 1];
                        formulaText.Append(externalName.axux().ToUpper());
                    }
                    else if (book.Mode == ValueKind6.Dde)
                    {
                        // DDE names are written as the book part, a separator, then the
                        // upper-cased name in single quotes.
                        if (biffVersion == 1)
                        {
                            formulaText.Append('[');
                            formulaText.Append(externalNames[bookIndex]);
                            formulaText.Append(']');
                        }
                        else
                        {
                            // SplitPath yields the application and topic parts written on either
                            // side of a fixed separator.
                            string application;
                            string topic;
                            book.SplitPath(out application, out topic);
                            formulaText.Append(application);
                            formulaText.Append(RecordTableEnumerator.b("", key));
                            formulaText.Append(topic);
                        }
                        formulaText.Append(RecordTableEnumerator.b("", key));
                        ExternalName externalName = (ExternalName)book.Entries[nameIndex - 1];
                        formulaText.Append('\'');
                        formulaText.Append(externalName.axux().ToUpper());
                        formulaText.Append('\'');
                    }
                    else
                    {
                        // A book whose Mode is neither External nor Dde makes the whole decode
                        // return null.
                        return null;
                    }
                    // The offset sits at the name index here, so this skips it plus two more
                    // bytes.
                    offset += 4;
                    break;
                }
                // Sheet-qualified cell reference: a two-byte sheet reference, then four reference
                // bytes, seven in all.
                case 58:
                case 90:
                case 122:
                {
                    operandStarts.Add(formulaText.Length);
                    offset++;
                    int sheetRef = BitConverter.ToUInt16(data, offset);
                    string sheetName = ReferenceFormatter2.axui(sheetRef, context, biffVersion, externalNames);
                    formulaText.Append(sheetName);
                    formulaText.Append('!');
                    // If the resolved sheet text starts with '#', the reference bytes are skipped
                    // undecoded: two for the sheet reference plus four.
                    if (sheetName[0] == '#')
                    {
                        offset += 6;
                    }
                    else
                    {
                        offset += 2;
                        // relativeArea selects between the row/column-aware decoder and the plain
                        // single-reference decoder.
                        if (relativeArea)
                        {
                            formulaText.Append(DecodeCellReference(data, offset, row, column));
                        }
                        else
                        {
                            formulaText.Append(DecodeSingleReference(data, offset));
                        }
                        offset += 4;
                    }
                    break;
                }
                // Sheet-qualified area: a two-byte sheet reference plus eight area bytes. All ten
                // are skipped when the sheet text starts with '#'.
                case 59:
                case 91:
                case 123:
                {
                    operandStarts.Add(formulaText.Length);
                    offset++;
                    int sheetRef = BitConverter.ToUInt16(data, offset);
                    string sheetName = ReferenceFormatter2.axui(sheetRef, context, biffVersion, externalNames);
                    formulaText.Append(sheetName);
                    formulaText.Append('!');
                    if (sheetName[0] == '#')
                    {
                        offset += 10;
                    }
                    else
                    {
                        offset += 2;
                        formulaText.Append(DecodeAreaReference(data, offset, row, column, relativeArea));
                        offset += 8;
                    }
                    break;
                }
                // Only the sheet part is written here, followed by '!' for '#'-prefixed sheet text
                // or by fixed text otherwise. The remaining bytes are skipped: six for this group
                // and ten for the next.
                case 60:
                case 92:
                case 124:
                {
                    operandStarts.Add(formulaText.Length);
                    offset++;
                    int sheetRef = BitConverter.ToUInt16(data, offset);
                    string sheetName = ReferenceFormatter2.axui(sheetRef, context, biffVersion, externalNames);
                    formulaText.Append(sheetName);
                    if (sheetName[0] == '#')
                    {
                        formulaText.Append('!');
                    }
                    else
                    {
                        formulaText.Append(RecordTableEnumerator.b("", key));
                    }
                    offset += 6;
                    break;
                }
                case 61:
                case 93:
                case 125:
                {
                    operandStarts.Add(formulaText.Length);
                    offset++;
                    int sheetRef = BitConverter.ToUInt16(data, offset);
                    string sheetName = ReferenceFormatter2.axui(sheetRef, context, biffVersion, externalNames);
                    formulaText.Append(sheetName);
                    if (sheetName[0] == '#')
                    {
                        formulaText.Append('!');
                    }
                    else
                    {
                        formulaText.Append(RecordTableEnumerator.b("", key));
                    }
                    offset += 10;
                    break;
                }
                // Any token code not listed makes the method return null rather than partial text.
                default:
                    return null;
            }
        }

        // The '=' is added last because operator insertions rely on positions counted from the
        // start of the builder.
        formulaText.Insert(0, '=');
        return formulaText.ToString();
    }
}
