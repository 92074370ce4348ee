/*
 * Converts a byte array of formula tokens into formula text that starts with '='. ParseFormula
 * walks the bytes one token at a time. Operand tokens append their text to the formulaText builder
 * and push their start index on a local stack. Operator tokens pop the latest start and insert
 * their symbol there, so operators read after their operands land between them. The token range
 * comes from the length argument, from a two-byte prefix, or from the end of the array, and is
 * kept in TokenLength and TokenEnd. Name and sheet tokens resolve text through book, ParseMode and
 * SheetNames, and an unhandled token or external kind makes the method return null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class FormulaDecoder
{
    /// <summary>
    /// Returns the formula text, or null when a token byte is not handled or a name token points to
    /// an unsupported external kind. Row and column go to the relative-reference readers, and
    /// relative picks between relative and absolute readers for some reference tokens. The
    /// formulaText field is rebuilt on each call, so a call replaces any text left from an earlier
    /// one.
    /// </summary>
    internal string ParseFormula(int offset, int length, byte[] data, int row, int column, bool relative)
    {
        // There are three modes. An explicit length bounds the tokens to offset plus length. A
        // length of -1 with a real offset leaves TokenEnd at 0, so tokens are read to the end of
        // data. When both are -1, a two-byte length prefix is read at data[0] and parsing starts
        // after it; for example, a prefix of 05 00 on a little-endian machine gives TokenLength 5
        // and TokenEnd 7.
        if (length != -1)
        {
            TokenLength = length;
            TokenEnd = offset + length;
        }
        else if (offset != -1)
        {
            TokenLength = 0;
            TokenEnd = 0;
        }
        else
        {
            offset = 2;
            TokenLength = BitConverter.ToUInt16(data, 0);
            TokenEnd = offset + TokenLength;
        }

        // end is captured once, and the loop keeps comparing against it even if TokenEnd changes
        // later, as in the 32/64/96 case.
        int end = TokenEnd;
        formulaText = new StringBuilder(256);
        // Stack of start indices in formulaText, one per pending operand. Example: operands A1 and
        // B1 push 0 and 2, giving the text A1B1. Byte 3 then pops 2 and inserts '+' there, giving
        // A1+B1. The 0 stays on top as the start of the combined expression, ready for the next
        // operator.
        ArrayList positions = new ArrayList();
        int index;

        // A TokenEnd of 0 means unbounded, so only data.Length stops the loop; otherwise offset
        // must stay below end. Each case advances offset past its whole token, so a wrong size
        // would misread every following token.
        while (offset < data.Length && (TokenEnd == 0 || offset < end))
        {
            byte token = data[offset];
            switch (token)
            {
                // This binary operator needs at least one pushed start, otherwise the ArrayList
                // indexer throws for index -1. The popped slot is consumed, so the left operand's
                // start stands for the result.
                case 3:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, '+');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 4:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, '-');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 5:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, '*');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 6:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, '/');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 7:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, '^');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 8:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, '&');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 9:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, '<');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                // Same pop-and-insert pattern as the cases above, with this token's own text.
                case 10:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, "");
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 11:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, '=');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 12:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, "");
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 13:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, '>');
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 14:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, "");
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 15:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, "");
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 16:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, "");
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                case 17:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, "");
                    positions.RemoveAt(positions.Count - 1);
                    offset++;
                    break;

                // Unlike the operators above, this case and case 19 insert at the top start
                // without popping it. The operand keeps its stack slot and stays usable by later
                // operators.
                case 18:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, "");
                    offset++;
                    break;

                case 19:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, "");
                    offset++;
                    break;

                // Appends at the current end without touching the stack.
                case 20:
                    formulaText.Append("");
                    offset++;
                    break;

                // Inserts text before the latest operand and appends text after it, wrapping the
                // operand while leaving its start on the stack.
                case 21:
                    index = (int)positions[positions.Count - 1];
                    formulaText.Insert(index, "");
                    formulaText.Append("");
                    offset++;
                    break;

                // Pushes the current end as a start index without writing text, so a later
                // operator inserts at this point.
                case 22:
                    positions.Add(formulaText.Length);
                    offset++;
                    break;

                // String literal made of a count byte, a flag byte, then the characters. Any read
                // past the array, or any other failure here, is rethrown as an InvalidFormula
                // SpreadsheetException2, which replaces the original exception.
                case 23:
                    try
                    {
                        offset++;
                        byte charCount = data[offset];
                        string text;
                        // A nonzero flag means two bytes per character. Those bytes are decoded as
                        // UTF-16, and offset skips 2*count bytes plus the two header bytes.
                        if (data[offset + 1] != 0)
                        {
                            text = Encoding.Unicode.GetString(data, offset + 2, 2 * charCount);
                            offset += 2 * charCount + 2;
                        }
                        else
                        {
                            // In the single-byte form, each source byte goes into the low byte of
                            // a UTF-16 unit and the high byte stays 0; a source byte of 0 is
                            // replaced by 44. Example: a count of 3 fills buffer indexes 0, 2 and
                            // 4 from data[offset+2] through data[offset+4], and offset then moves
                            // 3 + 2 bytes.
                            byte[] buffer = new byte[2 * charCount];
                            for (int i = 0; i < 2 * charCount; i++)
                            {
                                if (i % 2 == 0)
                                {
                                    byte value = data[i / 2 + offset + 2];
                                    buffer[i] = value == 0 ? (byte)44 : value;
                                }
                            }
                            text = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
                            offset += charCount + 2;
                        }

                        // The start is pushed before the surrounding text is appended, so a later
                        // operator inserts ahead of the whole literal.
                        positions.Add(formulaText.Length);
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
                        throw new SpreadsheetException2(ErrorCode2.InvalidFormula, "");
                    }
                    break;

                case 24:
                {
                    // ReadToken advances offset itself through ref, so this case adds no token
                    // size.
                    string tokenText = ReadToken(data, ref offset, row, column);
                    positions.Add(formulaText.Length);
                    formulaText.Append(tokenText);
                    break;
                }

                case 25:
                    offset++;
                    // ApplyRangeMarkers returns the next offset and may change the stack, so its
                    // result must replace offset.
                    offset = ApplyRangeMarkers(data, offset, positions);
                    break;

                case 28:
                    positions.Add(formulaText.Length);
                    // Two-byte token whose second byte selects the text returned by
                    // ByteText.GetErrorText.
                    offset++;
                    formulaText.Append(ByteText.GetErrorText(data[offset]));
                    offset++;
                    break;

                case 29:
                    offset++;
                    positions.Add(formulaText.Length);
                    // Two-byte token whose second byte, zero or nonzero, picks one of two texts.
                    if (data[offset] != 0)
                    {
                        formulaText.Append("");
                    }
                    else
                    {
                        formulaText.Append("");
                    }
                    offset++;
                    break;

                case 30:
                {
                    // Three-byte token holding an unsigned 16-bit integer, written with the
                    // invariant culture so the text does not vary with locale.
                    ushort value = BitConverter.ToUInt16(data, offset + 1);
                    positions.Add(formulaText.Length);
                    formulaText.Append(value.ToString(CultureInfo.InvariantCulture));
                    offset += 3;
                    break;
                }

                case 31:
                {
                    double number = BitConverter.ToDouble(data, offset + 1);
                    positions.Add(formulaText.Length);
                    // Values at or above 1e21, and values whose magnitude is at most 1e-21 (which
                    // includes 0), use the default ToString in the current culture. Every other
                    // value goes through FormatDoubleCustom. That includes large negatives such as
                    // -1e22, because only the positive side is tested against 1e21. The token is 9
                    // bytes in all.
                    if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
                    {
                        formulaText.Append(number.ToString());
                    }
                    else
                    {
                        formulaText.Append(ValueConverter3.FormatDoubleCustom(number));
                    }
                    offset += 9;
                    break;
                }

                // Each group of three byte values, spaced 32 apart, is handled by a single case.
                case 32:
                case 64:
                case 96:
                    // When reading unbounded, TokenEnd is set to the next byte before the nested
                    // call. Because end is still 0, the loop condition then fails, so parsing
                    // stops after this 8-byte token.
                    if (TokenEnd == 0)
                    {
                        TokenEnd = offset + 1;
                    }
                    ParseFormula(data, positions);
                    offset += 8;
                    break;

                case 33:
                case 65:
                case 97:
                    // offset moves past the token byte before the call, so WriteTokens2 and
                    // WriteTokens are given the token body. The following add completes a 3-byte
                    // token here and a 4-byte token in the next case.
                    offset++;
                    WriteTokens2(data, offset, positions);
                    offset += 2;
                    break;

                case 34:
                case 66:
                case 98:
                    offset++;
                    WriteTokens(data, offset, positions);
                    offset += 3;
                    break;

                // Five-byte token; WriteName writes into formulaText directly instead of returning
                // text.
                case 35:
                case 67:
                case 99:
                    positions.Add(formulaText.Length);
                    offset++;
                    WriteName(formulaText, data, offset);
                    offset += 4;
                    break;

                // Five-byte reference read without row and column.
                case 36:
                case 68:
                case 100:
                    positions.Add(formulaText.Length);
                    offset++;
                    formulaText.Append(ReadReferenceAddress(data, offset));
                    offset += 4;
                    break;

                // Nine-byte area reference. relative is passed through here, whereas the 45/77/109
                // case below always passes true.
                case 37:
                case 69:
                case 101:
                    positions.Add(formulaText.Length);
                    offset++;
                    formulaText.Append(ReadAreaReference(data, offset, row, column, relative));
                    offset += 8;
                    break;

                // These three groups produce no text and no stack entry; each skips 7 bytes, and
                // the 41 group skips 3.
                case 38:
                case 70:
                case 102:
                    offset += 7;
                    break;

                case 39:
                case 71:
                case 103:
                    offset += 7;
                    break;

                case 40:
                case 72:
                case 104:
                    offset += 7;
                    break;

                case 41:
                case 73:
                case 105:
                    offset += 3;
                    break;

                // Pushes a start and writes fixed text while skipping the token body, 5 bytes here
                // and 9 bytes in the next case.
                case 42:
                case 74:
                case 106:
                    positions.Add(formulaText.Length);
                    formulaText.Append("");
                    offset += 5;
                    break;

                case 43:
                case 75:
                case 107:
                    positions.Add(formulaText.Length);
                    formulaText.Append("");
                    offset += 9;
                    break;

                // Five-byte cell reference resolved against row and column.
                case 44:
                case 76:
                case 108:
                    positions.Add(formulaText.Length);
                    offset++;
                    formulaText.Append(ReadCellReference(data, offset, row, column));
                    offset += 4;
                    break;

                case 45:
                case 77:
                case 109:
                    positions.Add(formulaText.Length);
                    offset++;
                    formulaText.Append(ReadAreaReference(data, offset, row, column, true));
                    offset += 8;
                    break;

                // Seven-byte name token. It holds two bytes of sheet index into the extern sheet
                // list, two bytes of 1-based name index, and two further bytes that are skipped.
                case 57:
                case 89:
                case 121:
                {
                    positions.Add(formulaText.Length);
                    offset++;
                    int sheetRef = BitConverter.ToUInt16(data, offset);
                    // bookIndex is also used to index SheetNames in mode 1 below.
                    int bookIndex = book.GetExternSheets().GetBookIndex(sheetRef);
                    FormulaContext externBook = null;
                    // externBook stays null, and the name is treated as defined in this workbook,
                    // when there is no extern book list, when the index is beyond that list, or
                    // when the entry refers to this workbook.
                    if (book.GetExternBooks() != null && bookIndex < book.GetExternBooks().Count)
                    {
                        externBook = book.GetExternBooks().GetItem(bookIndex);
                        if (externBook.IsSelfReference())
                        {
                            externBook = null;
                        }
                    }

                    offset += 2;
                    int nameIndex = BitConverter.ToUInt16(data, offset);

                    if (externBook == null)
                    {
                        // Name indexes are 1-based, so index 1 reads item 0. A nonzero sheet index
                        // marks a sheet-scoped name whose sheet sits at that index minus 1. Its
                        // sheet name is written as a prefix, wrapped by the fixed text when it has
                        // special characters or reads as a reference.
                        CellRecord2 definedName = book.GetNameRecords().GetItem(nameIndex - 1);
                        if (definedName.GetSheetIndex() != 0)
                        {
                            string sheetName = book.GetWorksheet(definedName.GetSheetIndex() - 1).GetName();
                            if (sheetName.IndexOf("") != -1
                                || sheetName.IndexOf("") != -1
                                || sheetName.IndexOf("") != -1
                                || RangeHelper.ContainsSpecialCharacters(sheetName)
                                || NameValidator.IsReference(sheetName))
                            {
                                sheetName = "" + sheetName + "";
                            }
                            formulaText.Append(sheetName + "" + definedName.GetName());
                        }
                        else
                        {
                            formulaText.Append(definedName.GetName());
                        }
                    }
                    else if (externBook.IsAddIn())
                    {
                        // Add-in names are written on their own, in upper case, from the extern
                        // book's own name list.
                        CellRecord addInName = (CellRecord)externBook.GetExternNames()[nameIndex - 1];
                        formulaText.Append(addInName.Reference().ToUpper());
                    }
                    else if (externBook.GetKind() == ArgKind.External)
                    {
                        string sheetName = null;
                        // The sheet name is used only when the first sheet index of the extern
                        // sheet entry falls inside the book's sheet names; otherwise only the book
                        // part is written.
                        if (externBook.GetSheetNames() != null)
                        {
                            int sheetIndex = book.GetExternSheets().GetFirstSheetIndex(sheetRef);
                            if (sheetIndex >= 0 && sheetIndex < externBook.GetSheetNames().Length)
                            {
                                sheetName = externBook.GetSheetNames()[sheetIndex];
                            }
                        }

                        // ParseMode 1 writes the book as SheetNames[bookIndex] in brackets and
                        // adds quotes only when the sheet name needs them. Any other mode writes
                        // the file name, always wraps the result in single quotes, and adds
                        // brackets only when a sheet name was found. For example, file name f and
                        // sheet s give '[f]s'.
                        if (ParseMode != 1)
                        {
                            formulaText.Append('\'');
                            if (sheetName != null)
                            {
                                formulaText.Append('[');
                            }
                            formulaText.Append(externBook.GetFileName());
                            if (sheetName != null)
                            {
                                formulaText.Append(']');
                                formulaText.Append(sheetName);
                            }
                            formulaText.Append('\'');
                        }
                        else
                        {
                            bool quoted = sheetName != null && RangeHelper.NeedsQuotes(sheetName);
                            if (quoted)
                            {
                                formulaText.Append('\'');
                            }
                            formulaText.Append('[');
                            formulaText.Append(SheetNames[bookIndex]);
                            formulaText.Append(']');
                            if (sheetName != null)
                            {
                                formulaText.Append(sheetName);
                            }
                            if (quoted)
                            {
                                formulaText.Append('\'');
                            }
                        }

                        formulaText.Append("");
                        CellRecord externName = (CellRecord)externBook.GetExternNames()[nameIndex - 1];
                        formulaText.Append(externName.Reference().ToUpper());
                    }
                    else if (externBook.GetKind() == ArgKind.Ole)
                    {
                        // OLE links write the path parts from GetPathParts outside mode 1, or the
                        // bracketed SheetNames entry in mode 1. The upper-cased name then follows
                        // inside single quotes.
                        if (ParseMode != 1)
                        {
                            string directory;
                            string fileName;
                            externBook.GetPathParts(out directory, out fileName);
                            formulaText.Append(directory);
                            formulaText.Append("");
                            formulaText.Append(fileName);
                        }
                        else
                        {
                            formulaText.Append('[');
                            formulaText.Append(SheetNames[bookIndex]);
                            formulaText.Append(']');
                        }

                        formulaText.Append("");
                        CellRecord oleName = (CellRecord)externBook.GetExternNames()[nameIndex - 1];
                        formulaText.Append('\'');
                        formulaText.Append(oleName.Reference().ToUpper());
                        formulaText.Append('\'');
                    }
                    else
                    {
                        // Any other extern book kind abandons the whole formula and returns null.
                        return null;
                    }

                    offset += 4;
                    break;
                }

                case 58:
                case 90:
                case 122:
                {
                    positions.Add(formulaText.Length);
                    offset++;
                    int sheetRef = BitConverter.ToUInt16(data, offset);
                    // Three-dimensional cell reference. A sheet text beginning with '#' means no
                    // usable sheet, so the 4 reference bytes are skipped unread and only the sheet
                    // text and '!' appear. Otherwise relative selects ReadCellReference with row
                    // and column, or ReadReferenceAddress without them. Both paths consume 7
                    // bytes.
                    string sheetText = RefNameFormatter.GetSheetReference(sheetRef, book, ParseMode, SheetNames);
                    formulaText.Append(sheetText);
                    formulaText.Append('!');
                    if (sheetText[0] == '#')
                    {
                        offset += 6;
                    }
                    else
                    {
                        offset += 2;
                        if (!relative)
                        {
                            formulaText.Append(ReadReferenceAddress(data, offset));
                        }
                        else
                        {
                            formulaText.Append(ReadCellReference(data, offset, row, column));
                        }
                        offset += 4;
                    }
                    break;
                }

                case 59:
                case 91:
                case 123:
                {
                    positions.Add(formulaText.Length);
                    offset++;
                    int sheetRef = BitConverter.ToUInt16(data, offset);
                    // Same layout with an 8-byte area, so both paths consume 11 bytes in all.
                    string sheetText = RefNameFormatter.GetSheetReference(sheetRef, book, ParseMode, SheetNames);
                    formulaText.Append(sheetText);
                    formulaText.Append('!');
                    if (sheetText[0] == '#')
                    {
                        offset += 10;
                    }
                    else
                    {
                        offset += 2;
                        formulaText.Append(ReadAreaReference(data, offset, row, column, relative));
                        offset += 8;
                    }
                    break;
                }

                case 60:
                case 92:
                case 124:
                {
                    positions.Add(formulaText.Length);
                    offset++;
                    // These two groups read only the sheet index and skip the rest, 7 bytes here
                    // and 11 in the next case. '!' follows a sheet text starting with '#', and
                    // fixed text follows any other sheet text.
                    int sheetRef = BitConverter.ToUInt16(data, offset);
                    string sheetText = RefNameFormatter.GetSheetReference(sheetRef, book, ParseMode, SheetNames);
                    formulaText.Append(sheetText);
                    if (sheetText[0] == '#')
                    {
                        formulaText.Append('!');
                    }
                    else
                    {
                        formulaText.Append("");
                    }
                    offset += 6;
                    break;
                }

                case 61:
                case 93:
                case 125:
                {
                    positions.Add(formulaText.Length);
                    offset++;
                    int sheetRef = BitConverter.ToUInt16(data, offset);
                    string sheetText = RefNameFormatter.GetSheetReference(sheetRef, book, ParseMode, SheetNames);
                    formulaText.Append(sheetText);
                    if (sheetText[0] == '#')
                    {
                        formulaText.Append('!');
                    }
                    else
                    {
                        formulaText.Append("");
                    }
                    offset += 10;
                    break;
                }

                // An unhandled token byte discards the partial text and returns null.
                default:
                    return null;
            }
        }

        // The '=' is prefixed only after all tokens are read, so the positions recorded during the
        // loop stay valid while operators insert at them.
        formulaText.Insert(0, '=');
        positions = null;
        return formulaText.ToString();
    }
}
