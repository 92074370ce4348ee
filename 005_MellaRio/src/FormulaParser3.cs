internal partial class FormulaParser3 {
    /// <summary>
    /// Holds the formula text as it is built. FormatTokens replaces it with a new builder of
    /// capacity 256 on each call, so text from an earlier call is dropped when the next one starts.
    /// </summary>
    private System.Text.StringBuilder formulaBuilder;
    private Workbook2 workbook;
    /// <summary>
    /// Set by FormatTokens to the byte count of the token stream. It is 0 when the caller gives a
    /// start offset but no length.
    /// </summary>
    private int formulaLength;
    /// <summary>
    /// Offset one past the last token byte. A value of 0 means there is no bound, and the scan runs
    /// to the end of the data.
    /// </summary>
    private int tokensEnd;
    internal FormulaParser3(Workbook2 workbook) {
        formulaBuilder = new System.Text.StringBuilder();
        this.workbook = workbook;
    }
    /// <summary>
    /// Reads a one-based 16-bit name index at offset and appends that entry's aafj() text from
    /// workbook.tcs(). For example, bytes 03 00 give index 3, which looks up entry 2.
    /// </summary>
    private void AppendNameText(byte[] data, int offset) {
        int index = System.BitConverter.ToUInt16(data, offset) - 1;
        formulaBuilder.Append(workbook.tcs().qqj(index).aafj());
    }
    /// <summary>
    /// Formats a cell's formula record, whose bytes 0-1 hold the token length and whose tokens
    /// start at byte 2. If the first token byte is 1, the formula lives in another cell. That
    /// cell's row is read from bytes 3-4 and its column from byte 5, and its Binding tokens are
    /// formatted against this cell's row and column. The result is null when that owner cell has no
    /// Binding.
    /// </summary>
    internal string FormatFormula(Cell4 cell) {
        int offset = 2;
        byte[] record = cell.GetRecordBytes();
        if (record[offset] == 1) {
            ushort ownerRow = System.BitConverter.ToUInt16(record, offset + 1);
            byte ownerColumn = record[offset + 3];
            Cell4 owner = cell.uay().agqz((int)ownerRow, (int)ownerColumn, false);
            if (owner.Binding() == null) {
                return null;
            }
            return FormatTokens(-1, -1, owner.Binding().aefe(), cell.uax(), cell.ube(), !owner.Binding().aefc());
        }
        // Passing offset -1 makes FormatTokens read the length prefix at bytes 0-1 and start the
        // tokens at byte 2.
        return FormatSubExpression(-1, record, cell.uax(), cell.ube(), false);
    }
    /// <summary>
    /// With offset -1, the data is read as a length-prefixed stream starting at byte 0. With any
    /// other offset, tokens are read from that offset with no end bound.
    /// </summary>
    internal string FormatSubExpression(int offset, byte[] data, int row, int column, bool relativeMode) {
        return FormatTokens(offset, -1, data, row, column, relativeMode);
    }
    /// <summary>
    /// Tokens arrive in postfix order, and starts records where each pending operand begins in the
    /// builder. Inserting at the start of the newest operand puts the operator between the two
    /// operands. Popping that start then leaves the left operand's start as the start of the
    /// combined expression. Example: 1 and 2 give "12" with starts [0,1], and '+' is inserted at 1,
    /// giving "1+2" with starts [0].
    /// </summary>
    private void InsertBinaryOperator(System.Collections.ArrayList starts, string text) {
        int position = (int)starts[starts.Count - 1];
        formulaBuilder.Insert(position, text);
        starts.RemoveAt(starts.Count - 1);
    }
    /// <summary>
    /// Turns a token byte stream into formula text by walking it one token at a time. Each token
    /// either pushes a new operand (recording its start), combines operands through their recorded
    /// starts, or returns null when the formula cannot be rendered. The three modes for offset and
    /// length are chosen below.
    /// </summary>
    internal string FormatTokens(int offset, int length, byte[] data, int row, int column, bool relativeMode) {
        // Key passed to RecordTableEnumerator.b for every fixed text piece used below.
        int key = 5;
        // Explicit length: the tokens occupy offset up to offset + length.
        if (length != -1) {
            formulaLength = length;
            tokensEnd = offset + length;
        } else if (offset != -1) {
            formulaLength = 0;
            tokensEnd = 0;
        } else {
            offset = 2;
            formulaLength = System.BitConverter.ToUInt16(data, 0);
            tokensEnd = offset + formulaLength;
        }
        // Captured before the loop, so later changes to tokensEnd do not move this bound. In
        // unbounded mode, end stays 0, and once tokensEnd becomes non-zero the loop condition
        // fails.
        int end = tokensEnd;
        formulaBuilder = new System.Text.StringBuilder(256);
        System.Collections.ArrayList starts = new System.Collections.ArrayList();
        while (offset < data.Length && (tokensEnd == 0 || offset < end)) {
            byte token = data[offset];
            switch (token) {
            // Token bytes 3 to 17 are one-byte binary operators. Each consumes the two newest
            // operands through InsertBinaryOperator.
            case 3:
                InsertBinaryOperator(starts, "+");
                offset++;
                break;
            case 4:
                InsertBinaryOperator(starts, "-");
                offset++;
                break;
            case 5:
                InsertBinaryOperator(starts, "*");
                offset++;
                break;
            case 6:
                InsertBinaryOperator(starts, "/");
                offset++;
                break;
            case 7:
                InsertBinaryOperator(starts, "^");
                offset++;
                break;
            case 8:
                InsertBinaryOperator(starts, "&");
                offset++;
                break;
            case 9:
                InsertBinaryOperator(starts, "<");
                offset++;
                break;
            case 10:
                // The operator text for this token, and for tokens 12 and 14 to 17, comes from
                // RecordTableEnumerator.b.
                InsertBinaryOperator(starts, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                offset++;
                break;
            case 11:
                InsertBinaryOperator(starts, "=");
                offset++;
                break;
            case 12:
                InsertBinaryOperator(starts, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                offset++;
                break;
            case 13:
                InsertBinaryOperator(starts, ">");
                offset++;
                break;
            case 14:
                InsertBinaryOperator(starts, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                offset++;
                break;
            case 15:
                InsertBinaryOperator(starts, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                offset++;
                break;
            case 16:
                InsertBinaryOperator(starts, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                offset++;
                break;
            case 17:
                InsertBinaryOperator(starts, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                offset++;
                break;
            case 18:
            // Inserts text before the newest operand without popping its start, so the result
            // remains a single operand.
            case 19: {
                int position = (int)starts[starts.Count - 1];
                formulaBuilder.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                offset++;
                break;
            }
            // Appends text after everything built so far. No start is pushed or popped.
            case 20:
                formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                offset++;
                break;
            // Wraps the newest operand with text on both sides. Its start stays on the stack, so
            // the wrapped text counts as one operand.
            case 21: {
                int position = (int)starts[starts.Count - 1];
                formulaBuilder.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                offset++;
                break;
            }
            // Pushes a start without writing any text, so later operators treat an empty span as
            // an operand.
            case 22:
                starts.Add((object)formulaBuilder.Length);
                offset++;
                break;
            // String literal: a character-count byte, a flag byte, then the characters. A non-zero
            // flag means two bytes per character (UTF-16). Otherwise there is one byte per
            // character, widened into the even slots of a zeroed array, with a zero byte written
            // as 44.
            case 23: {
                offset++;
                byte charCount = data[offset];
                string text;
                if (data[offset + 1] != 0) {
                    text = System.Text.Encoding.Unicode.GetString(data, offset + 2, 2 * charCount);
                    offset += 2 * charCount + 2;
                } else {
                    byte[] chars = new byte[2 * charCount];
                    for (int i = 0; i < chars.Length; i++) {
                        if (i % 2 == 0) {
                            byte value = data[i / 2 + offset + 2];
                            chars[i] = value == 0 ? (byte)44 : value;
                        }
                    }
                    text = System.Text.Encoding.Unicode.GetString(chars, 0, chars.Length);
                    // offset points at the count byte, so +2 skips the count and flag bytes. For
                    // example, a compressed string of 3 characters moves offset forward by 5.
                    offset += charCount + 2;
                }
                // The start is recorded before the opening delimiter, so operators placed later
                // land outside the delimited text.
                starts.Add((object)formulaBuilder.Length);
                formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (text != null && text != "") {
                    text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    formulaBuilder.Append(text);
                }
                formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                break;
            }
            // SkipReferenceToken advances offset by ref from the byte after the token and receives
            // starts as well.
            case 25:
                offset++;
                SkipReferenceToken(data, ref offset, starts);
                break;
            // Two bytes: the token and one code byte, whose text comes from
            // CodeConverter.FormatByteKind.
            case 28:
                starts.Add((object)formulaBuilder.Length);
                offset++;
                formulaBuilder.Append(CodeConverter.FormatByteKind(data[offset]));
                offset++;
                break;
            // Two bytes: the token and a flag. A non-zero flag picks the first text and zero picks
            // the second.
            case 29:
                offset++;
                starts.Add((object)formulaBuilder.Length);
                if (data[offset] != 0) {
                    formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                } else {
                    formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                offset++;
                break;
            // Three bytes: the token and an unsigned 16-bit integer, written in invariant culture.
            // For example, 1E 0A 00 gives "10".
            case 30: {
                ushort number = System.BitConverter.ToUInt16(data, offset + 1);
                starts.Add((object)formulaBuilder.Length);
                formulaBuilder.Append(number.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture));
                offset += 3;
                break;
            }
            // Nine bytes: the token and an 8-byte double. Values of at least 1e21, or with a
            // magnitude of at most 1e-21 (including 0), use the default invariant format. All
            // other values use the format string from RecordTableEnumerator.b.
            case 31: {
                double number = System.BitConverter.ToDouble(data, offset + 1);
                starts.Add((object)formulaBuilder.Length);
                if (number >= 1e+21 || System.Math.Abs(number) <= 1e-21) {
                    formulaBuilder.Append(number.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture));
                } else {
                    formulaBuilder.Append(number.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), (System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture));
                }
                offset += 9;
                break;
            }
            // Token values 32 apart share one handler here and in the cases below. In unbounded
            // mode, setting tokensEnd makes this the last token read, because end is still 0.
            // DecodeArrayConstant is given data and starts but not the offset.
            case 32:
            case 64:
            case 96:
                if (tokensEnd == 0) {
                    tokensEnd = offset + 1;
                }
                DecodeArrayConstant(data, starts);
                offset += 8;
                break;
            // Three bytes in total. RenderFormulaTokens reads from the byte after the token.
            case 33:
            case 65:
            case 97:
                offset++;
                RenderFormulaTokens(data, offset, starts);
                offset += 2;
                break;
            // Four bytes in total. ParseFormula reads from the byte after the token.
            case 34:
            case 66:
            case 98:
                offset++;
                ParseFormula(data, offset, starts);
                offset += 3;
                break;
            // Five bytes: the token, the two-byte name index read by AppendNameText, and two bytes
            // that are not read.
            case 35:
            case 67:
            case 99:
                starts.Add((object)formulaBuilder.Length);
                offset++;
                AppendNameText(data, offset);
                offset += 4;
                break;
            // Five bytes. The reference is decoded relative to the row and column passed in.
            case 36:
            case 68:
            case 100:
                starts.Add((object)formulaBuilder.Length);
                offset++;
                formulaBuilder.Append(DecodeSingleReference(data, offset, row, column));
                offset += 4;
                break;
            // Nine bytes. relativeMode is passed through to DecodeCellReference.
            case 37:
            case 69:
            case 101:
                starts.Add((object)formulaBuilder.Length);
                offset++;
                formulaBuilder.Append(DecodeCellReference(data, offset, row, column, relativeMode));
                offset += 8;
                break;
            case 38:
            case 70:
            case 102:
                offset += 7;
                break;
            case 41:
            case 73:
            case 105:
                offset += 3;
                break;
            // Five bytes, written as fixed text without decoding the operand bytes.
            case 42:
            case 74:
            case 106:
                starts.Add((object)formulaBuilder.Length);
                formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                offset += 5;
                break;
            // Nine bytes, written as fixed text without decoding the operand bytes.
            case 43:
            case 75:
            case 107:
                starts.Add((object)formulaBuilder.Length);
                formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                offset += 9;
                break;
            // Five bytes. DecodeAreaReference receives the two positions two bytes apart.
            case 44:
            case 76:
            case 108:
                starts.Add((object)formulaBuilder.Length);
                offset++;
                formulaBuilder.Append(DecodeAreaReference(data, offset, offset + 2, row, column));
                offset += 4;
                break;
            // Nine bytes, decoded relative to the row and column passed in.
            case 45:
            case 77:
            case 109:
                starts.Add((object)formulaBuilder.Length);
                offset++;
                formulaBuilder.Append(DecodeAreaOperand(data, offset, row, column));
                offset += 8;
                break;
            // Nine bytes: the token, a 16-bit sheet index, a one-based 16-bit name index, and 4
            // bytes that are not read. The sheet index is mapped to a book index through
            // workbook.tds().mfa.
            case 57:
            case 89:
            case 121: {
                starts.Add((object)formulaBuilder.Length);
                offset++;
                int sheetIndex = System.BitConverter.ToUInt16(data, offset);
                int bookIndex = workbook.tds().mfa(sheetIndex);
                FilePath externalBook = null;
                // An external book is used only when the list exists and the index is in range. A
                // relative FilePath is treated as a local name instead.
                if (workbook.tel() != null && bookIndex < workbook.tel().Count) {
                    externalBook = workbook.tel().ajyu(bookIndex);
                    if (externalBook.IsRelative()) {
                        externalBook = null;
                    }
                }
                offset += 2;
                int nameIndex = System.BitConverter.ToUInt16(data, offset);
                if (externalBook != null) {
                    // A book that is neither relative nor absolute makes the whole formula
                    // unrenderable.
                    if (!externalBook.IsAbsolute()) {
                        return null;
                    }
                    // nameIndex is one-based, so the entry at nameIndex - 1 is taken and its text
                    // is upper-cased.
                    ExternalName externalName = (ExternalName)externalBook.Entries()[nameIndex - 1];
                    formulaBuilder.Append(externalName.axux().ToUpper());
                } else {
                    CellReference4 name = workbook.tcs().qqj(nameIndex - 1);
                    // A non-zero aaft() is a one-based sheet index, and the name is then written
                    // with its sheet prefix.
                    if (name.aaft() != 0) {
                        string sheetName = workbook.tdj(name.aaft() - 1).loo();
                        // The sheet name is wrapped in delimiter text when it contains any of
                        // three texts, fails NameValidator.bbkf, or parses as a reference itself.
                        if (sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1
                            || sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1
                            || sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != -1
                            || NameValidator.bbkf(sheetName)
                            || FormulaReferenceParser.IsValidReference(sheetName)) {
                            sheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                        }
                        formulaBuilder.Append(sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + name.aafj());
                    } else {
                        formulaBuilder.Append(name.aafj());
                    }
                }
                offset += 4;
                break;
            }
            // Seven bytes whichever branch runs: the token, a 16-bit sheet index, and a 4-byte
            // reference. A sheet text starting with '#' skips the reference bytes without decoding
            // them.
            case 58:
            case 90:
            case 122: {
                starts.Add((object)formulaBuilder.Length);
                offset++;
                int sheetIndex = System.BitConverter.ToUInt16(data, offset);
                string sheet = ReferenceFormatter2.axui(sheetIndex, workbook, 0, (System.Collections.Hashtable)null);
                formulaBuilder.Append(sheet);
                formulaBuilder.Append('!');
                if (sheet[0] == '#') {
                    offset += 6;
                } else {
                    offset += 2;
                    formulaBuilder.Append(DecodeSingleReference(data, offset, row, column));
                    offset += 4;
                }
                break;
            }
            // Eleven bytes whichever branch runs: the token, a 16-bit sheet index, and an 8-byte
            // reference.
            case 59:
            case 91:
            case 123: {
                starts.Add((object)formulaBuilder.Length);
                offset++;
                int sheetIndex = System.BitConverter.ToUInt16(data, offset);
                string sheet = ReferenceFormatter2.axui(sheetIndex, workbook, 0, (System.Collections.Hashtable)null);
                formulaBuilder.Append(sheet);
                formulaBuilder.Append('!');
                if (sheet[0] == '#') {
                    offset += 10;
                } else {
                    offset += 2;
                    formulaBuilder.Append(DecodeCellReference(data, offset, row, column, relativeMode));
                    offset += 8;
                }
                break;
            }
            // Seven bytes. Only the sheet text is written, followed by '!' when it starts with
            // '#', and by text from RecordTableEnumerator.b otherwise.
            case 60:
            case 92:
            case 124: {
                starts.Add((object)formulaBuilder.Length);
                offset++;
                int sheetIndex = System.BitConverter.ToUInt16(data, offset);
                string sheet = ReferenceFormatter2.axui(sheetIndex, workbook, 0, (System.Collections.Hashtable)null);
                formulaBuilder.Append(sheet);
                if (sheet[0] == '#') {
                    formulaBuilder.Append('!');
                } else {
                    formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                offset += 6;
                break;
            }
            // Eleven bytes, with the same sheet handling as the seven-byte form above.
            case 61:
            case 93:
            case 125: {
                starts.Add((object)formulaBuilder.Length);
                offset++;
                int sheetIndex = System.BitConverter.ToUInt16(data, offset);
                string sheet = ReferenceFormatter2.axui(sheetIndex, workbook, 0, (System.Collections.Hashtable)null);
                formulaBuilder.Append(sheet);
                if (sheet[0] == '#') {
                    formulaBuilder.Append('!');
                } else {
                    formulaBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                }
                offset += 10;
                break;
            }
            // Any token byte not listed above makes the whole formula unrenderable, whatever text
            // has been built so far.
            default:
                return null;
            }
        }
        // The '=' is added only after the loop, so the start positions recorded during the loop
        // were never shifted by it.
        formulaBuilder.Insert(0, '=');
        return formulaBuilder.ToString();
    }
}
