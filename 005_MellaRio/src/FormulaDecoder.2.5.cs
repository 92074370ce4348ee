/*
 * Turns a parsed formula token tree back into formula text by walking the tokens recursively and
 * appending to one shared StringBuilder. WriteToken switches on the first byte of each token's raw
 * bytes. Operator and function tokens recurse into their children from qsx() around the token's
 * own text from qsu(). Literal and reference tokens decode their payload from the byte array after
 * that first byte. ReadToken handles one subgroup and moves a caller-owned offset past the bytes
 * it consumed, while firstIndex, lastIndex and AppendSheetName pass unchanged down the recursion
 * to the reference readers.
 */
using System;
using System.Text;
using System.Data;
using System.Globalization;
internal partial class FormulaDecoder
{
    internal void WriteToken(StringBuilder sb, FormulaToken3 token, int firstIndex, int lastIndex, bool AppendSheetName)
    {
        // Payload reads start after the id byte at index 0, so most branches advance offset before
        // reading.
        int offset = 0;
        byte[] tokenArray = token.qsv();
        switch (tokenArray[0])
        {
            // Written infix as first child, token text, second child, so child order in qsx() sets
            // operand order; children rendering "A1" and "2" with text "+" give "A1+2".
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                this.WriteToken(sb, (FormulaToken3)token.qsx()[0], firstIndex, lastIndex, AppendSheetName);
                sb.Append(token.qsu());
                this.WriteToken(sb, (FormulaToken3)token.qsx()[1], firstIndex, lastIndex, AppendSheetName);
                break;
            // Prefix form: the token text comes before its single child.
            case 18:
            case 19:
                sb.Append(token.qsu());
                this.WriteToken(sb, (FormulaToken3)token.qsx()[0], firstIndex, lastIndex, AppendSheetName);
                break;
            // Postfix form: the single child comes first, then the token text.
            case 20:
                this.WriteToken(sb, (FormulaToken3)token.qsx()[0], firstIndex, lastIndex, AppendSheetName);
                sb.Append(token.qsu());
                break;
            // The child is wrapped in parentheses so the grouping from the parsed tree shows in
            // the output.
            case 21:
                sb.Append("(");
                this.WriteToken(sb, (FormulaToken3)token.qsx()[0], firstIndex, lastIndex, AppendSheetName);
                sb.Append(")");
                break;
            // String literal: the byte after the id holds the character count, and the next byte
            // is a flag that picks how the characters are stored.
            case 23:
                {
                    try
                    {
                        string val = null;
                        offset++;
                        int nLen = tokenArray[offset];
                        if (tokenArray[offset + 1] == 0)
                        {
                            // Flag 0 stores one byte per character, so a buffer twice the count is
                            // built and decoded as UTF-16 little-endian.
                            byte[] bTemp = new byte[2 * nLen];
                            for (int nIndex = 0; nIndex < 2 * nLen; nIndex++)
                            {
                                // Only even positions are filled and odd ones stay zero; each
                                // source byte thus becomes the low byte of one UTF-16 unit.
                                if (nIndex % 2 != 0)
                                    continue;
                                // nIndex/2 maps buffer positions 0, 2, 4 to source bytes 0, 1, 2
                                // after the two header bytes; a zero source byte is written as a
                                // comma.
                                byte ch = tokenArray[nIndex / 2 + offset + 2];
                                bTemp[nIndex] = ch == 0 ? (byte)',' : ch;
                            }
                            val = Encoding.Unicode.GetString(bTemp, 0, bTemp.Length);
                        }
                        else //UTF-16
                        {
                            // Any nonzero flag means the characters are already two bytes each, so
                            // 2*nLen bytes are decoded directly.
                            val = Encoding.Unicode.GetString(tokenArray, offset + 2, 2 * nLen);
                        }
                        sb.Append("");
                        if (val != null && val != "")
                        {
                            // Embedded double quotes are doubled, the escape used inside formula
                            // string literals.
                            val = val.Replace("\"", "\"\"");
                            sb.Append(val);
                        }
                        sb.Append("");
                    }
                    catch
                    {
                        // Any failure while decoding, such as a count that runs past the end of
                        // the array, is reported as a parse error.
                        throw new SpreadsheetException2(ErrorCode2.ParseError, "fail to parse formula");
                    }
                    break;
                }
            case 24:
                {
                    // ReadToken reads the subtype byte at offset+1 and advances offset past its
                    // payload.
                    string val = this.ReadToken(tokenArray, ref offset, firstIndex, lastIndex);
                    sb.Append(val);
                    break;
                }
            case 25:
                // Nothing is written when the token has no text or no children.
                if (token.qsu() == null || token.qsx().Count <= 0)
                    break;
                sb.Append(token.qsu());
                sb.Append("");
                for (int n = 0; n < token.qsx().Count; n++)
                    this.WriteToken(sb, (FormulaToken3)token.qsx()[n], firstIndex, lastIndex, AppendSheetName);
                sb.Append("");
                break;
            case 28:
                // The single payload byte is turned into text by ByteText.xoj.
                sb.Append(ByteText.xoj(tokenArray[1]));
                break;
            case 29:
                if (tokenArray[1] != 0)
                    sb.Append("");
                else
                    sb.Append("");
                break;
            case 30:
                // The two bytes after the id are read as an unsigned 16-bit integer and written
                // with the invariant culture, so the digits do not depend on locale.
                ushort value1 = System.BitConverter.ToUInt16(tokenArray, 1);
                sb.Append(value1.ToString(CultureInfo.InvariantCulture));
                break;
            case 31:
                {
                    // Eight payload bytes form a double. Values at or above 1e21, or with
                    // magnitude at most 1e-21 (zero included), use plain ToString; all others go
                    // through FormatDoubleCustom.
                    double number = System.BitConverter.ToDouble(tokenArray, 1);
                    if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
                        sb.Append(number.ToString());
                    else
                        sb.Append(ValueConverter3.FormatDoubleCustom(number));
                    break;
                }
            // Array constant: the first child is a jagged array; columns are joined with ',' and
            // rows with ';', so {{1,2},{3,4}} gives "1,2;3,4".
            case 32:
            case 64:
            case 96:
                {
                    object[][] rows = null;
                    if (token.qsx() != null && token.qsx().Count != 0)
                        rows = (object[][])token.qsx()[0];
                    for (int row = 0; row < rows.Length; row++)
                    {
                        for (int col = 0; col < rows[row].Length; col++)
                        {
                            sb.Append(rows[row][col]);
                            if (col != rows[row].Length - 1)
                                sb.Append(',');
                        }
                        if (row != rows.Length - 1)
                            sb.Append(';');
                    }
                    break;
                }
            // Function-style tokens: the token text, then every child in order.
            case 33:
            case 34:
            case 65:
            case 66:
            case 97:
            case 98:
                sb.Append(token.qsu());
                sb.Append("");
                for (int x = 0; x < token.qsx().Count; x++)
                    this.WriteToken(sb, (FormulaToken3)token.qsx()[x], firstIndex, lastIndex, AppendSheetName);
                sb.Append("");
                break;
            case 35:
            case 67:
            case 99:
                this.wtx(sb, tokenArray, 1);
                break;
            case 36:
            case 68:
            case 100:
                // Each of these reference readers gets the payload starting at index 1, just past
                // the id byte.
                sb.Append(this.ReadReferenceAddress(tokenArray, 1));
                break;
            case 37:
            case 69:
            case 101:
                sb.Append(this.ReadAreaReference(tokenArray, 1, firstIndex, lastIndex, AppendSheetName));
                break;
            case 42:
            case 74:
            case 106:
                sb.Append("");
                break;
            case 44:
            case 76:
            case 108:
                sb.Append(this.ReadCellReference(tokenArray, 1, firstIndex, lastIndex));
                break;
            case 45:
            case 77:
            case 109:
                // This branch passes true for the sheet-name flag whatever the caller supplied.
                sb.Append(this.ReadAreaReference(tokenArray, 1, firstIndex, lastIndex, true));
                break;
            case 57:
            case 89:
            case 121:
                {
                    // External name: a two-byte reference index at offset 1, then a two-byte name
                    // index at offset 3.
                    offset++;
                    int refIndex = System.BitConverter.ToUInt16(tokenArray, offset);
                    // The reference index is mapped to a book index. subBook stays null when that
                    // index is out of range or when anfl() is true, and null selects the
                    // local-name branch.
                    int sheetIndex = this.book.suf().lyl(refIndex);
                    FormulaContext subBook = null;
                    if (this.book.sty() != null && sheetIndex < this.book.sty().Count)
                    {
                        subBook = this.book.sty().aiwy(sheetIndex);
                        if (subBook.anfl())
                            subBook = null;
                    }
                    offset += 2;
                    int nameIndex = System.BitConverter.ToUInt16(tokenArray, offset);
                    if (subBook == null)
                    {
                        // The stored name index is one-based, hence the -1.
                        CellRecord2 vb = this.book.sth().qhr(nameIndex - 1);
                        // A nonzero zlc() is a one-based index into stx(). The qualifier it yields
                        // is wrapped when it holds certain characters or when RangeHelper.babt or
                        // NameValidator.qsb accept it.
                        if (vb.zlc() != 0)
                        {
                            string su = this.book.stx(vb.zlc() - 1).lhy();
                            if (su.IndexOf("") != -1 || su.IndexOf("") != -1 || su.IndexOf("") != -1
                                || RangeHelper.babt(su) || NameValidator.qsb(su))
                            {
                                su = "" + su + "";
                            }
                            sb.Append(su + "" + vb.zkq());
                        }
                        else
                        {
                            sb.Append(vb.zkq());
                        }
                    }
                    else if (subBook.anfm())
                    {
                        // For a book where anfm() is true, only the upper-cased reference of the
                        // name record is written.
                        CellRecord sNew1 = (CellRecord)subBook.anfg()[nameIndex - 1];
                        sb.Append(sNew1.Reference().ToUpper());
                    }
                    else if (subBook.anfe() == ArgKind.Workbook)
                    {
                        // The local sheet name comes from anfi() through lyk and is kept only when
                        // that index is within the array's bounds.
                        string localSheetName = null;
                        if (subBook.anfi() != null)
                        {
                            int localIndex = this.book.suf().lyk(refIndex);
                            if (localIndex >= 0 && localIndex < subBook.anfi().Length)
                                localSheetName = subBook.anfi()[localIndex];
                        }
                        // Outside ParseMode 1, the book name from anfo() is quoted, and brackets
                        // are added only when a local sheet name exists. In mode 1,
                        // SheetNames[sheetIndex] is always bracketed and quoting depends on
                        // RangeHelper.babv.
                        if (this.ParseMode != 1)
                        {
                            sb.Append('\'');
                            if (localSheetName != null)
                                sb.Append('[');
                            sb.Append(subBook.anfo());
                            if (localSheetName != null)
                            {
                                sb.Append(']');
                                sb.Append(localSheetName);
                            }
                            sb.Append('\'');
                        }
                        else
                        {
                            bool needQuote = localSheetName != null && RangeHelper.babv(localSheetName);
                            if (needQuote)
                                sb.Append('\'');
                            sb.Append('[');
                            sb.Append(this.SheetNames[sheetIndex]);
                            sb.Append(']');
                            if (localSheetName != null)
                                sb.Append(localSheetName);
                            if (needQuote)
                                sb.Append('\'');
                        }
                        sb.Append("");
                        CellRecord sNew1 = (CellRecord)subBook.anfg()[nameIndex - 1];
                        sb.Append(sNew1.Reference().ToUpper());
                    }
                    else if (subBook.anfe() == ArgKind.Dde)
                    {
                        // Outside ParseMode 1, the book and topic names come from the
                        // out-parameter overload of anfg. Mode 1 writes the bracketed entry from
                        // SheetNames instead.
                        if (this.ParseMode != 1)
                        {
                            string bookName;
                            string topicName;
                            subBook.anfg(out bookName, out topicName);
                            sb.Append(bookName);
                            sb.Append("");
                            sb.Append(topicName);
                        }
                        else
                        {
                            sb.Append('[');
                            sb.Append(this.SheetNames[sheetIndex]);
                            sb.Append(']');
                        }
                        sb.Append("");
                        CellRecord sNew1 = (CellRecord)subBook.anfg()[nameIndex - 1];
                        sb.Append('\'');
                        sb.Append(sNew1.Reference().ToUpper());
                        sb.Append('\'');
                    }
                    break;
                }
            case 58:
            case 90:
            case 122:
                {
                    // Cell reference on another sheet: a two-byte reference index, then the cell
                    // payload at offset 3.
                    offset++;
                    int refIndex = System.BitConverter.ToUInt16(tokenArray, offset);
                    string sheetName1 = RefNameFormatter.awmy(refIndex, this.book, this.ParseMode, this.SheetNames);
                    sb.Append(sheetName1);
                    sb.Append('!');
                    // A sheet text starting with '#' is written as is followed by '!', and the
                    // address payload is not read.
                    if (sheetName1[0] != '#')
                    {
                        offset += 2;
                        sb.Append(this.ReadReferenceAddress(tokenArray, offset));
                    }
                    break;
                }
            case 59:
            case 91:
            case 123:
                {
                    // Same layout as the cell case above, but the payload after the reference
                    // index is read as an area.
                    offset++;
                    int refIndex = System.BitConverter.ToUInt16(tokenArray, offset);
                    string sheetName1 = RefNameFormatter.awmy(refIndex, this.book, this.ParseMode, this.SheetNames);
                    sb.Append(sheetName1);
                    sb.Append('!');
                    if (sheetName1[0] != '#')
                    {
                        offset += 2;
                        sb.Append(this.ReadAreaReference(tokenArray, offset, firstIndex, lastIndex, AppendSheetName));
                    }
                    break;
                }
            case 60:
            case 61:
            case 92:
            case 93:
            case 124:
            case 125:
                sb.Append("");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Reads the subtype byte at index+1. Each case moves index past a fixed payload size so the
    /// caller's offset stays in step; unknown subtypes advance it by one and yield "".
    /// </summary>
    private string ReadToken(byte[] tokenArray, ref int index, int acceptVirable, int maxColCount)
    {
        switch (tokenArray[index + 1])
        {
            case 7:
                {
                    // After index += 6, index-4 and index-2 point back at the original index+2 and
                    // index+4. Starting from 0, this reads a ushort at bytes 2-3 and a byte at 4,
                    // and leaves index at 6.
                    index += 6;
                    if (null != this.resolver)
                    {
                        Cell2 name = this.resolver.trr().lhr().afqo(System.BitConverter.ToUInt16(tokenArray, index - 4), tokenArray[index - 2]);
                        if (name != null)
                        {
                            object vValue = name.ttv();
                            // Only string values are returned; other values, a missing entry or no
                            // resolver give "".
                            if (vValue is string)
                                return (string)vValue;
                        }
                    }
                    return "";
                }
            case 29:
                {
                    // A four-byte integer at index+2 is passed to whichever of the two types stb()
                    // returns.
                    int ncols = System.BitConverter.ToInt32(tokenArray, index + 2);
                    index += 6;
                    if (this.book.stb() == null)
                    {
                        return "";
                    }
                    else if (this.book.stb() is NameToken)
                    {
                        NameToken Sheet = (NameToken)this.book.stb();
                        return Sheet.ajgp(ncols, this.ParseMode);
                    }
                    else if (this.book.stb() is ArrayToken)
                    {
                        ArrayToken sheet = (ArrayToken)this.book.stb();
                        return sheet.alda(ncols);
                    }
                    else
                        return "";
                }
            case 25:
                {
                    // ExternalNameFormatter reads from the original index, before index is moved
                    // 14 bytes past this payload.
                    string result = ExternalNameFormatter.azik(this.book, this.resolver, tokenArray, index, acceptVirable, maxColCount);
                    index += 14;
                    return result;
                }
            default:
                index++;
                return "";
        }
    }
}
