/*
 * Converts a postfix byte stream of formula tokens into infix formula text that starts with '='.
 * ReadFormula walks the bytes one token at a time. It appends each operand's text to the shared
 * formulaText builder and pushes that operand's start position onto a local stack, so an operator
 * can be inserted in front of its right operand by position instead of rebuilding strings. Helper
 * readers on the same class receive the byte array and usually the current index, and some also
 * receive the stack. The fields lastRow and lastColumn are set before the loop and stay on the
 * instance. Certain tokens make the whole call return null rather than partial text.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;

/* 
 * Used to translate RPN tokens to plain strings.
 */
internal partial class sprḙ
{
    /// <summary>
    /// Returns the formula text, or null for array formulas, data tables, unknown tokens and
    /// unknown external-book kinds. A len of -1 with index -1 means the array carries its own
    /// two-byte length prefix. A len of -1 with any other index means read to the end of calcBytes.
    /// Otherwise len bytes from index are read. offset and calcSize are only passed through to
    /// reference readers, and isShared is passed through too, except that for references on another
    /// sheet it picks which reader is used.
    /// </summary>
    internal string ReadFormula(
        int index,
        int len,
        byte[] calcBytes,
        int offset,
        int calcSize,
        bool isShared
    ) {
        // Holds the text returned by ReadToken or BitFieldReader.ᜀ for the token being handled; it
        // is not the result.
        String value = null;

        // Sets the decoding range. lastColumn doubles as the stop marker: zero means no bound, so
        // the loop runs until calcBytes ends.
        if (len == -1)
        {
            if (index != -1)
            {
                // Unbounded mode: with an index given but no length, tokens are read up to the end
                // of the array.
                lastRow = 0;
                lastColumn = 0;
            }
            else
            {
                // the token length is stored in front of the tokens
                index = 2;
                // Example: bytes 05 00 at the front give lastRow 5 and lastColumn 7, so tokens are
                // read from byte 2 up to but not including byte 7.
                lastRow = BitConverter.ToUInt16(calcBytes, 0);
                lastColumn = index + lastRow;
            }
        }
        else
        {
            // Explicit length: index 10 and len 4 give an end of 14. If index + len is 0,
            // lastColumn is 0 and the bound is lifted as in unbounded mode.
            lastRow = len;
            lastColumn = index + len;
        }

        // end is fixed here, while lastColumn may still change in the array-constant case; the
        // loop condition tests both.
        int end = lastColumn;
        // formulaText is an instance field recreated on each call; AppendTokenText is handed it
        // directly and writes into it.
        formulaText = new StringBuilder(256);
        // st is the operand stack: each entry is the boxed int position in formulaText where an
        // operand's text begins. Example: for tokens 1, 2, PLUS, the code pushes 0 and appends
        // '1', then pushes 1 and appends '2'. PLUS then inserts '+' at position 1, giving '1+2',
        // and pops, leaving [0] as the start of the combined operand.
        ArrayList st = new ArrayList();

        byte ptg;
        double dbl;
        int reference;

        // Each pass reads one token tag and moves index past the whole token. Most cases use a
        // fixed size; ReadToken and InsertArrayMarker move index themselves.
        while (index < calcBytes.Length && (lastColumn == 0 || index < end))
        {
            ptg = calcBytes[index];

            switch (ptg)                //        token type switch
            {
                // Array formulas and data tables are not rendered; the caller receives null.
                case 0x1:                        // Array Formula
                case 0x2:                        // Data Table
                    return null;

                //---------------------------------------------------------
                case 0x3:                        // PLUS
                    // Binary operators share one pattern: the top entry is the start of the right
                    // operand, so inserting there puts the operator between the operands. Popping
                    // leaves the left operand's start as the start of the whole expression. An
                    // empty stack makes st[st.Count - 1] throw.
                    formulaText.Insert((int)st[st.Count - 1], '+');
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x4:                        // MINUS
                    formulaText.Insert((int)st[st.Count - 1], '-');
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x5:                        // MUL
                    formulaText.Insert((int)st[st.Count - 1], '*');
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x6:                        // DIV
                    formulaText.Insert((int)st[st.Count - 1], '/');
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x7:                        // POWER
                    formulaText.Insert((int)st[st.Count - 1], '^');
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x8:                        // CONCAT
                    formulaText.Insert((int)st[st.Count - 1], '&');
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x9:                        // LT
                    formulaText.Insert((int)st[st.Count - 1], '<');
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0xA:                        // LE
                    formulaText.Insert((int)st[st.Count - 1], "");
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0xB:                        // EQ
                    formulaText.Insert((int)st[st.Count - 1], '=');
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0xC:                        // GE
                    formulaText.Insert((int)st[st.Count - 1], ">=");
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0xD:                        // GT
                    formulaText.Insert((int)st[st.Count - 1], '>');
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0xE:                        // NE
                    formulaText.Insert((int)st[st.Count - 1], "<>");
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0xF:                        // INTERSEC
                    formulaText.Insert((int)st[st.Count - 1], "");
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x10:                       // UNION
                    formulaText.Insert((int)st[st.Count - 1], "");
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x11:                       // RANGE
                    // Operands X and Y become 'X:Y'; like the other binary operators, one stack
                    // entry is consumed.
                    formulaText.Insert((int)st[st.Count - 1], ":");
                    st.RemoveAt(st.Count - 1);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x12:                       // UPLUS
                    // Unary operators insert in front of their single operand without popping, so
                    // that operand's start still marks the start of the result: '5' at position 0
                    // becomes '+5' and the entry stays 0.
                    formulaText.Insert((int)st[st.Count - 1], "+");
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x13:                       // UMINUS
                    // Same pattern as UPLUS; the operand keeps its single stack slot.
                    formulaText.Insert((int)st[st.Count - 1], "-");
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x14:                       // PERCENT
                    // Appends at the current end of the text and touches no stack entry. In
                    // postfix order the operand is the text written last.
                    formulaText.Append("");
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x15:                       // Parenthetical statement
                    // Wraps the top operand by inserting at its start and appending at the end.
                    // The entry is kept, so the group counts as one operand for the next operator.
                    formulaText.Insert((int)st[st.Count - 1], "");
                    formulaText.Append("");
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x16:                       // Missing argument
                    // Pushes a start position without writing text, so a missing argument still
                    // fills one operand slot for the token that consumes it.
                    st.Add(formulaText.Length);
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x17:                       // String constant
                    // Layout: tag, one-byte character count, one flag byte, then the characters.
                    // Any failure inside, including reading past the array, is rethrown as
                    // FormulaException with ErrorCode2.ᜅ.
                    try
                    {
                        index++;
                        byte charCount = calcBytes[index];
                        string text;
                        // A nonzero flag means the characters are UTF-16, two bytes each, read
                        // straight from the array. index skips the count byte, the flag byte and 2
                        // * charCount bytes.
                        if (calcBytes[index + 1] != 0)
                        {
                            text = Encoding.Unicode.GetString(calcBytes, index + 2, 2 * charCount);
                            index += 2 * charCount + 2;
                        }
                        else
                        {
                            // A zero flag means one byte per character, widened into UTF-16 by
                            // writing each byte as the low byte with a zero high byte; a zero byte
                            // becomes ','. Example: count 3 with bytes 61 62 63 gives wide 61 00
                            // 62 00 63 00 and the text 'abc', and index advances by 5.
                            byte[] wide = new byte[2 * charCount];
                            for (int pos = 0; pos < wide.Length; pos += 2)
                            {
                                byte ch = calcBytes[pos / 2 + index + 2];
                                wide[pos] = ch == 0 ? (byte)',' : ch;
                            }
                            text = Encoding.Unicode.GetString(wide, 0, wide.Length);
                            index += charCount + 2;
                        }

                        // The whole string is pushed as one operand starting at the current end of
                        // the text.
                        st.Add(formulaText.Length);
                        formulaText.Append("");
                        if (text != null && text != "")
                        {
                            text = text.Replace("", "");
                            formulaText.Append(text);
                        }
                        formulaText.Append("");
                    }
                    catch
                    {
                        throw new FormulaException(ErrorCode2.ᜅ, "");
                    }
                    break;

                //---------------------------------------------------------
                case 0x18:                       // Extended token
                    // ReadToken advances index by reference, so no fixed step follows; its text
                    // becomes one operand.
                    value = ReadToken(calcBytes, ref index, offset, calcSize);
                    st.Add(formulaText.Length);
                    formulaText.Append(value);
                    break;

                //---------------------------------------------------------
                case 0x19:                       // Attribute
                    // After the tag is skipped, InsertArrayMarker gets the stack and returns the
                    // position of the next token.
                    index++;
                    index = InsertArrayMarker(calcBytes, index, st);
                    break;

                //---------------------------------------------------------
                case 0x1C:                       // Error Code
                    // Two bytes: the tag and an error byte, which BoolErrorFormatter.ᜁ turns into
                    // text.
                    st.Add(formulaText.Length);
                    index++;
                    formulaText.Append(BoolErrorFormatter.ᜁ(calcBytes[index]));
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x1D:                       // Boolean
                    // Two bytes: the tag and a value byte, which is tested only for zero versus
                    // nonzero.
                    index++;
                    st.Add(formulaText.Length);
                    if (calcBytes[index] != 0)
                        formulaText.Append("");
                    else
                        formulaText.Append("");
                    index++;
                    break;

                //---------------------------------------------------------
                case 0x1E:    // Integer (unsigned 16 bit)
                    // Three bytes: the tag plus a 16-bit unsigned value, printed with the
                    // invariant culture so no group separators or local digits appear.
                    ushort basicInt = BitConverter.ToUInt16(calcBytes, index + 1);
                    st.Add(formulaText.Length);
                    formulaText.Append(basicInt.ToString(CultureInfo.InvariantCulture));
                    index += 3;
                    break;

                //---------------------------------------------------------
                case 0x1F:                       // REAL (IEEE 754 - 64bit dbl)
                    // Nine bytes: the tag plus an 8-byte double. Values of at least 1e21, or with
                    // magnitude at most 1e-21, use double.ToString. Zero falls in the second
                    // range, while -1e22 fails both tests and goes to NumberFormatter.ᜇ.
                    dbl = BitConverter.ToDouble(calcBytes, index + 1);
                    st.Add(formulaText.Length);
                    if (dbl >= 1e21 || Math.Abs(dbl) <= 1e-21)
                        formulaText.Append(dbl.ToString());
                    else
                        formulaText.Append(NumberFormatter.ᜇ(dbl));
                    index += 9;
                    break;

                //---------------------------------------------------------
                case 0x20:                       // Array constant
                // The 0x20, 0x40 and 0x60 forms differ only in the bits above the token number and
                // are rendered the same way; the same holds for each later group of three.
                case 0x40:
                case 0x60:
                    // In unbounded mode end is 0, so setting lastColumn here turns the loop test
                    // into index < 0 and decoding stops after this token. With a bound already
                    // set, lastColumn is left alone. ParseFormula gets the bytes and the stack but
                    // not index; the token spans 8 bytes.
                    if (lastColumn == 0)
                        lastColumn = index + 1;
                    ParseFormula(calcBytes, st);
                    index += 8;
                    break;

                //---------------------------------------------------------
                case 0x21:                       // Function
                case 0x41:
                case 0x61:
                    // Three bytes: the tag plus a 2-byte field at the index passed to
                    // DecodeTokens, which also receives the stack.
                    index++;
                    DecodeTokens(calcBytes, index, st);
                    index += 2;
                    break;

                //---------------------------------------------------------
                case 0x22:                       // Function with variable arguments
                case 0x42:
                case 0x62:
                    // Four bytes: the tag plus three bytes starting at the index passed to
                    // WriteFormula, which also receives the stack.
                    index++;
                    WriteFormula(calcBytes, index, st);
                    index += 3;
                    break;

                //---------------------------------------------------------
                case 0x23:                       // Name
                case 0x43:
                case 0x63:
                    // Five bytes: the tag plus four, read by AppendTokenText, which writes into
                    // formulaText instead of returning text.
                    st.Add(formulaText.Length);
                    index++;
                    AppendTokenText(formulaText, calcBytes, index);
                    index += 4;
                    break;

                //---------------------------------------------------------
                case 0x24:                       // RefTokenType
                case 0x44:
                case 0x64:
                    // Five bytes: the tag plus four, rendered by ReadCellReference.
                    st.Add(formulaText.Length);
                    index++;
                    formulaText.Append(ReadCellReference(calcBytes, index));
                    index += 4;
                    break;

                //---------------------------------------------------------
                case 0x25:                       // AreaTokenType
                case 0x45:
                case 0x65:
                    st.Add(formulaText.Length);
                    index++;
                    // Nine bytes: the tag plus eight, rendered by ReadReferenceText with the
                    // caller's isShared flag.
                    formulaText.Append(ReadReferenceText(calcBytes, index, offset, calcSize, isShared));
                    index += 8;
                    break;

                //---------------------------------------------------------
                case 0x26:                       // Memory area
                case 0x46:
                case 0x66:
                case 0x27:                       // Memory error
                case 0x47:
                case 0x67:
                case 0x28:                       // Memory, no memory
                case 0x48:
                case 0x68:
                    // Seven bytes in all are skipped. These tokens write no text and push nothing,
                    // so they do not count as operands.
                    index += 7;
                    break;

                //---------------------------------------------------------
                case 0x29:                       // Memory function
                case 0x49:
                case 0x69:
                    // Three bytes are skipped, again with no text and no stack entry.
                    index += 3;
                    break;

                //---------------------------------------------------------
                case 0x2A:                       // Deleted cell reference
                case 0x4A:
                case 0x6A:
                    // A deleted reference still pushes an operand slot, so following operators
                    // find their operand; the token spans five bytes.
                    st.Add(formulaText.Length);
                    formulaText.Append("");
                    index += 5;
                    break;

                //---------------------------------------------------------
                case 0x2B:                       // Deleted area reference
                case 0x4B:
                case 0x6B:
                    // Same as the deleted reference but with nine bytes, matching the size of an
                    // area token.
                    st.Add(formulaText.Length);
                    formulaText.Append("");
                    index += 9;
                    break;

                //---------------------------------------------------------
                case 0x2C:                       // Relative Row,Col ref
                case 0x4C:
                case 0x6C:
                    st.Add(formulaText.Length);
                    index++;
                    // Five bytes, rendered by ReadAreaText with offset and calcSize rather than by
                    // ReadCellReference.
                    formulaText.Append(ReadAreaText(calcBytes, index, offset, calcSize));
                    index += 4;
                    break;

                //---------------------------------------------------------
                case 0x2D:                       // Area ref with rel ref.
                case 0x4D:
                case 0x6D:
                    st.Add(formulaText.Length);
                    index++;
                    // Nine bytes; unlike 0x25, this always passes true for isShared.
                    formulaText.Append(ReadReferenceText(calcBytes, index, offset, calcSize, true));
                    index += 8;
                    break;

                //---------------------------------------------------------
                case 0x39:                       // External name
                case 0x59:
                case 0x79:
                    {
                        // Layout: the tag, a 2-byte reference, a 2-byte item index, then 2 more
                        // bytes, 7 in all. index reaches the item index after the += 2 below, and
                        // the final += 4 skips it and the trailing pair.
                        st.Add(formulaText.Length);
                        index++;
                        reference = BitConverter.ToUInt16(calcBytes, index);
                        // Maps the reference to a position in the external book list. When the
                        // list is absent, the position is out of range, or the entry is sheet
                        // scoped, book stays null and the name is looked up locally.
                        int bookPosition = recordTable.ᜋ().ᜃ(reference);
                        sprᴚ book = null;
                        if (recordTable.ᜆ() != null && bookPosition < recordTable.ᜆ().Count)
                        {
                            book = recordTable.ᜆ().ᜀ(bookPosition);
                            if (book.IsSheetScoped)
                                book = null;
                        }

                        index += 2;
                        int itemIndex = BitConverter.ToUInt16(calcBytes, index);

                        if (book == null)
                        {
                            // itemIndex is 1-based. A nonzero mlf() is also 1-based and selects
                            // the recordTable entry whose ᜮ() text prefixes the item; zero means
                            // no prefix.
                            ArrayData data = recordTable.ᜇ().ᜁ(itemIndex - 1);
                            if (data.mlf() != 0)
                            {
                                string sheetName = recordTable.ᜊ(data.mlf() - 1).ᜮ();
                                // The prefix is wrapped when it contains any of the three
                                // substrings, or when TextHelper.ᜈ or NameValidator.ᜀ returns
                                // true.
                                if (sheetName.IndexOf("") != -1
                                    || sheetName.IndexOf("") != -1
                                    || sheetName.IndexOf("") != -1
                                    || TextHelper.ᜈ(sheetName)
                                    || NameValidator.ᜀ(sheetName))
                                {
                                    sheetName = "" + sheetName + "";
                                }
                                formulaText.Append(sheetName + "" + data.ᜌ());
                            }
                            else
                            {
                                formulaText.Append(data.ᜌ());
                            }
                        }
                        else if (book.IsWorkbookScoped)
                        {
                            // Workbook-scoped books take the 1-based item straight from Children,
                            // in upper case, with no book prefix.
                            CellGroup localGroup = (CellGroup)book.Children[itemIndex - 1];
                            formulaText.Append(localGroup.ᜋ().ToUpper());
                        }
                        else if (book.Kind == default(ValueKind2))
                        {
                            // For default-kind books the part name is optional; it is used only
                            // when ᜂ(reference) gives an index inside Parts.
                            string sheetName = null;
                            if (book.Parts != null)
                            {
                                int partIndex = recordTable.ᜋ().ᜂ(reference);
                                if (partIndex >= 0 && partIndex < book.Parts.Length)
                                    sheetName = book.Parts[partIndex];
                            }

                            // When bookIndex is 1, the prefix uses bookNames[bookPosition] in
                            // square brackets, with quotes only when a part name exists and
                            // TextHelper.ᜆ accepts it. Otherwise the prefix is always quoted and
                            // uses book.WorkbookName, bracketed only when a part name follows.
                            if (bookIndex == 1)
                            {
                                bool quoted = sheetName != null && TextHelper.ᜆ(sheetName);
                                if (quoted)
                                    formulaText.Append('\'');
                                formulaText.Append('[');
                                formulaText.Append(bookNames[bookPosition]);
                                formulaText.Append(']');
                                if (sheetName != null)
                                    formulaText.Append(sheetName);
                                if (quoted)
                                    formulaText.Append('\'');
                            }
                            else
                            {
                                formulaText.Append('\'');
                                if (sheetName != null)
                                    formulaText.Append('[');
                                formulaText.Append(book.WorkbookName);
                                if (sheetName != null)
                                {
                                    formulaText.Append(']');
                                    formulaText.Append(sheetName);
                                }
                                formulaText.Append('\'');
                            }

                            formulaText.Append("");
                            CellGroup externalGroup = (CellGroup)book.Children[itemIndex - 1];
                            formulaText.Append(externalGroup.ᜋ().ToUpper());
                        }
                        else if (book.Kind == ValueKind2.ᜃ)
                        {
                            // For kind ᜃ, a bookIndex other than 1 writes the path and file from
                            // SplitReference; bookIndex 1 writes the bracketed bookNames entry
                            // instead. The item name is then quoted and upper-cased.
                            if (bookIndex != 1)
                            {
                                string path;
                                string file;
                                book.SplitReference(out path, out file);
                                formulaText.Append(path);
                                formulaText.Append("");
                                formulaText.Append(file);
                            }
                            else
                            {
                                formulaText.Append('[');
                                formulaText.Append(bookNames[bookPosition]);
                                formulaText.Append(']');
                            }

                            formulaText.Append("");
                            CellGroup linkedGroup = (CellGroup)book.Children[itemIndex - 1];
                            formulaText.Append('\'');
                            formulaText.Append(linkedGroup.ᜋ().ToUpper());
                            formulaText.Append('\'');
                        }
                        else
                        {
                            // Any other book kind makes the whole formula unrenderable.
                            return null;
                        }

                        index += 4;
                    }
                    break;

                //---------------------------------------------------------
                case 0x3A:                       // Reference on another sheet
                case 0x5A:
                case 0x7A:
                    // Seven bytes in all: the tag, a 2-byte reference and a 4-byte cell part.
                    // BitFieldReader.ᜀ renders the reference, and if its text starts with '#' the
                    // cell part is skipped unread, so index advances the same amount either way.
                    st.Add(formulaText.Length);
                    index++;
                    reference = BitConverter.ToUInt16(calcBytes, index);
                    value = BitFieldReader.ᜀ(reference, recordTable, bookIndex, bookNames);
                    formulaText.Append(value);
                    formulaText.Append('!');
                    if (value[0] == '#')
                    {
                        index += 6;
                    }
                    else
                    {
                        index += 2;
                        // isShared picks ReadAreaText, which is given offset and calcSize, over
                        // ReadCellReference.
                        if (isShared)
                            formulaText.Append(ReadAreaText(calcBytes, index, offset, calcSize));
                        else
                            formulaText.Append(ReadCellReference(calcBytes, index));
                        index += 4;
                    }
                    break;

                //---------------------------------------------------------
                case 0x3B:                       // Area on another sheet
                case 0x5B:
                case 0x7B:
                    // Eleven bytes in all: the tag, a 2-byte reference and an 8-byte area. As with
                    // 0x3A, a result starting with '#' makes the area be skipped unread.
                    st.Add(formulaText.Length);
                    index++;
                    reference = BitConverter.ToUInt16(calcBytes, index);
                    value = BitFieldReader.ᜀ(reference, recordTable, bookIndex, bookNames);
                    formulaText.Append(value);
                    formulaText.Append('!');
                    if (value[0] == '#')
                    {
                        index += 10;
                    }
                    else
                    {
                        index += 2;
                        formulaText.Append(ReadReferenceText(calcBytes, index, offset, calcSize, isShared));
                        index += 8;
                    }
                    break;

                //---------------------------------------------------------
                case 0x3C:                       // Deleted reference on another sheet
                case 0x5C:
                case 0x7C:
                    // Deleted forms keep the token sizes of 0x3A and 0x3B, 7 and 11 bytes, but
                    // never decode the cell or area part. '!' follows only when the rendered
                    // reference starts with '#'.
                    st.Add(formulaText.Length);
                    index++;
                    reference = BitConverter.ToUInt16(calcBytes, index);
                    value = BitFieldReader.ᜀ(reference, recordTable, bookIndex, bookNames);
                    formulaText.Append(value);
                    if (value[0] == '#')
                        formulaText.Append('!');
                    else
                        formulaText.Append("");
                    index += 6;
                    break;

                //---------------------------------------------------------
                case 0x3D:                       // Deleted area on another sheet
                case 0x5D:
                case 0x7D:
                    st.Add(formulaText.Length);
                    index++;
                    reference = BitConverter.ToUInt16(calcBytes, index);
                    value = BitFieldReader.ᜀ(reference, recordTable, bookIndex, bookNames);
                    formulaText.Append(value);
                    if (value[0] == '#')
                        formulaText.Append('!');
                    else
                        formulaText.Append("");
                    index += 10;
                    break;

                //---------------------------------------------------------
                default:                         // unsupported token
                    // Any tag not listed above, such as 0x00, 0x1A or 0x2E, makes the call return
                    // null.
                    return null;
            }
        }

        // '=' goes in only after every token is placed, because every stack position refers to the
        // text without it.
        formulaText.Insert(0, '=');
        st = null;
        return formulaText.ToString();
    }
}
