/*
 * Turns a compact postfix token stream held in a byte array into infix formula text that starts
 * with '='. ReadFormulaTokens walks the bytes one token at a time. For each operand it pushes the
 * index where the operand's text begins onto a stack, then appends that text to a shared
 * StringBuilder. Operator tokens insert their symbol at the start of the topmost operand and pop
 * it, so two operands merge into one expression. Reference, name and array tokens call helper
 * methods that read their payload at the current offset, and the loop then advances by the token's
 * fixed size; only the skip token lets a helper move the offset itself. An unknown token, or a
 * name lookup that cannot complete, makes the whole call return null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class FormulaTokenWriter
{
    /// <summary>
    /// Output buffer reused by every call; ReadFormulaTokens empties it before decoding, so text
    /// from an earlier formula never appears in the next result.
    /// </summary>
    private StringBuilder builder;
    private SheetCollection2 sheets;
    /// <summary>
    /// Byte length of the token stream for the current call, or 0 when no length was given and
    /// decoding runs to the end of data.
    /// </summary>
    private int formulaSize;
    /// <summary>
    /// Position of the data that follows the token stream, kept as a field so other members of the
    /// class can read it; 0 means unknown, and then the first array-constant token sets it from its
    /// own position.
    /// </summary>
    private int arrayDataOffset;
    /// <summary>
    /// When true, several reference tokens add surrounding text such as '[' and ']', and some
    /// fixed-text tokens pick the first of two alternatives.
    /// </summary>
    internal bool FastPathEnabled = true;

    /// <summary>
    /// Keeps the sheet collection that name and external-reference indexes are resolved against.
    /// </summary>
    internal FormulaTokenWriter(SheetCollection2 sheetCollection)
    {
        builder = new StringBuilder();
        sheets = sheetCollection;
    }

    /// <summary>
    /// Reads a 16-bit one-based name index at offset and appends the text of that defined name;
    /// index 1 maps to entry 0 of the name table.
    /// </summary>
    private void AppendDefinedName(byte[] data, int offset)
    {
        int index = BitConverter.ToUInt16(data, offset) - 1;
        builder.Append(sheets.rfn().oun(index).xws());
    }

    /// <summary>
    /// Decodes with no explicit length: offset -1 makes the stream supply its own 4-byte size
    /// header at the start of data, while any other offset decodes from there to the end of the
    /// array.
    /// </summary>
    internal string ReadFormula(int offset, byte[] data, int row, int column, bool option)
    {
        return ReadFormulaTokens(offset, -1, data, row, column, option);
    }

    /// <summary>
    /// Binary-operator step: the top of the stack is where the right operand's text begins, so
    /// inserting there puts the symbol between both operands. Popping leaves the left operand's
    /// start on top, now marking the combined expression. Example: "A" at 0, "B" at 1, builder
    /// "AB"; inserting "+" at 1 gives "A+B" and the stack keeps 0. On an empty stack the indexer
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    private void InsertOperator(ArrayList positions, string op)
    {
        int position = (int)positions[positions.Count - 1];
        builder.Insert(position, op);
        positions.RemoveAt(positions.Count - 1);
    }

    /// <summary>
    /// Returns formula text beginning with '=', or null on an unrecognized token or an unresolvable
    /// name; length -1 means the size is not given by the caller.
    /// </summary>
    internal string ReadFormulaTokens(int offset, int length, byte[] data, int row, int column, bool option)
    {
        int cr = 11;
        int end = data.Length;
        int textLength;
        string text;
        double number;
        ushort intValue;
        int referenceIndex;
        int sheetIndex;
        int nameIndex;
        RangeInfo2 range;
        NameReference name;
        ArrayReference arrayReference;
        string sheetName;
        bool unresolved;

        // Three layouts: no size at all, a size header at the start of data, or a size passed in
        // by the caller.
        if (length == -1)
        {
            if (offset != -1)
            {
                formulaSize = 0;
                arrayDataOffset = 0;
            }
            else
            {
                // The 4-byte size header comes first, tokens follow it, and the array data starts
                // 4 bytes past their end. Example: size 10 gives tokens at 4 to 13, end 14 and
                // arrayDataOffset 18.
                offset = 4;
                formulaSize = BitConverter.ToInt32(data, 0);
                arrayDataOffset = offset + formulaSize + 4;
                end = offset + formulaSize;
            }
        }
        else
        {
            // Caller-given length: tokens run from offset for length bytes, and the array data
            // begins 4 bytes after them.
            formulaSize = length;
            arrayDataOffset = offset + length + 4;
            end = offset + length;
        }

        builder.Remove(0, builder.Length);
        // Stack of start indexes into builder, one per operand not yet consumed by an operator.
        ArrayList positions = new ArrayList();

        // Each case advances offset by the full token size, including the token byte; a miscounted
        // size would make the next iteration read payload bytes as a token code.
        while (offset < end)
        {
            byte token = data[offset];
            switch (token)
            {
                // Codes 3 to 17 are binary operators; each inserts its text before the right
                // operand and merges the top two stack entries.
                case 3:
                    InsertOperator(positions, "+");
                    offset++;
                    break;
                case 4:
                    InsertOperator(positions, "-");
                    offset++;
                    break;
                case 5:
                    InsertOperator(positions, "*");
                    offset++;
                    break;
                case 6:
                    InsertOperator(positions, "/");
                    offset++;
                    break;
                case 7:
                    InsertOperator(positions, "^");
                    offset++;
                    break;
                case 8:
                    InsertOperator(positions, "&");
                    offset++;
                    break;
                case 9:
                    InsertOperator(positions, "<");
                    offset++;
                    break;
                case 10:
                    InsertOperator(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    offset++;
                    break;
                case 11:
                    InsertOperator(positions, "=");
                    offset++;
                    break;
                case 12:
                    InsertOperator(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    offset++;
                    break;
                case 13:
                    InsertOperator(positions, ">");
                    offset++;
                    break;
                case 14:
                    InsertOperator(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    offset++;
                    break;
                case 15:
                    InsertOperator(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    offset++;
                    break;
                case 16:
                    InsertOperator(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    offset++;
                    break;
                case 17:
                    InsertOperator(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    offset++;
                    break;
                // Codes 18 and 19 insert text before the top operand without popping it, so the
                // operand count is unchanged.
                case 18:
                    builder.Insert((int)positions[positions.Count - 1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    offset++;
                    break;
                case 19:
                    builder.Insert((int)positions[positions.Count - 1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    offset++;
                    break;
                // Code 20 appends text at the current end, which is the end of the top operand.
                case 20:
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    offset++;
                    break;
                // Code 21 puts text on both sides of the top operand and keeps its start index on
                // the stack.
                case 21:
                    builder.Insert((int)positions[positions.Count - 1], MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    offset++;
                    break;
                // Code 22 pushes a start index without writing text, giving an empty operand that
                // a later operator can still consume.
                case 22:
                    positions.Add(builder.Length);
                    offset++;
                    break;
                // String literal: a 16-bit character count, then that many UTF-16 code units. The
                // offset moves past the 2-byte count and 2 bytes per character, so 3 characters
                // take 8 bytes after the token byte.
                case 23:
                    offset++;
                    textLength = BitConverter.ToUInt16(data, offset);
                    text = null;
                    if (textLength != 0)
                    {
                        text = Encoding.Unicode.GetString(data, offset + 2, 2 * textLength);
                        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    offset += 2 * textLength + 2;
                    positions.Add(builder.Length);
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    // A zero count appends only the two delimiters, since text stays null.
                    if (textLength != 0)
                    {
                        builder.Append(text);
                    }
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    break;
                // The offset is passed by reference, so SkipExpressionTail alone decides how far
                // to advance.
                case 25:
                    offset++;
                    SkipExpressionTail(data, ref offset, positions);
                    break;
                // One payload byte converted by BitPacking.waw; 2 bytes in all.
                case 28:
                    positions.Add(builder.Length);
                    offset++;
                    builder.Append(BitPacking.waw(data[offset]));
                    offset++;
                    break;
                // One flag byte chooses between two fixed texts, with nonzero selecting the first;
                // 2 bytes in all.
                case 29:
                    offset++;
                    positions.Add(builder.Length);
                    if (data[offset] != 0)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    else
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    offset++;
                    break;
                // Unsigned 16-bit integer written with the invariant culture, so 1234 becomes
                // "1234" in any locale; 3 bytes in all.
                case 30:
                    intValue = BitConverter.ToUInt16(data, offset + 1);
                    positions.Add(builder.Length);
                    builder.Append(intValue.ToString((IFormatProvider)CultureInfo.InvariantCulture));
                    offset += 3;
                    break;
                // 8-byte double; 9 bytes in all.
                case 31:
                    number = BitConverter.ToDouble(data, offset + 1);
                    positions.Add(builder.Length);
                    // Values of 1e21 and above, and any value within 1e-21 of zero, including 0,
                    // use the default ToString with the current culture. All other values use a
                    // format string with the invariant culture.
                    if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
                    {
                        builder.Append(number.ToString());
                    }
                    else
                    {
                        builder.Append(number.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr), (IFormatProvider)CultureInfo.InvariantCulture));
                    }
                    offset += 9;
                    break;
                // The three codes in each group differ by 32 and are decoded the same way. An
                // array constant takes 8 bytes in all. If the array position is unknown, the array
                // data is taken to start 4 bytes past this token byte.
                case 32:
                case 64:
                case 96:
                    if (arrayDataOffset == 0)
                    {
                        arrayDataOffset = offset + 4;
                    }
                    AppendArrayConstant(data, positions);
                    offset += 8;
                    break;
                // 3 bytes: the token byte plus 2 payload bytes handed to WriteFormulaTokens, which
                // is also given the operand stack.
                case 33:
                case 65:
                case 97:
                    offset++;
                    WriteFormulaTokens(data, offset, positions);
                    offset += 2;
                    break;
                // 4 bytes: the token byte plus 3 payload bytes handed to DecodeTokens together
                // with the stack.
                case 34:
                case 66:
                case 98:
                    offset++;
                    DecodeTokens(data, offset, positions);
                    offset += 3;
                    break;
                // Defined name: a 2-byte one-based index read by AppendDefinedName, then 2 more
                // bytes skipped; 5 in all.
                case 35:
                case 67:
                case 99:
                    positions.Add(builder.Length);
                    offset++;
                    AppendDefinedName(data, offset);
                    offset += 4;
                    break;
                // 7 bytes: a 6-byte payload formatted by FormatNameWithSheet, wrapped in fixed
                // prefix and suffix text when FastPathEnabled is set.
                case 36:
                case 68:
                case 100:
                    positions.Add(builder.Length);
                    offset++;
                    if (FastPathEnabled)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr) + FormatNameWithSheet(data, offset) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    else
                    {
                        builder.Append(FormatNameWithSheet(data, offset));
                    }
                    offset += 6;
                    break;
                // 13 bytes: a 12-byte payload formatted by FormatBoundedArea, which also gets the
                // formula's row and column.
                case 37:
                case 69:
                case 101:
                    positions.Add(builder.Length);
                    offset++;
                    if (FastPathEnabled)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr) + FormatBoundedArea(data, offset, row, column) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    else
                    {
                        builder.Append(FormatBoundedArea(data, offset, row, column));
                    }
                    offset += 12;
                    break;
                // Skipped with no text and no stack entry, so these tokens neither add nor consume
                // operands; this group and the next take 7 and 3 bytes.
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
                // Fixed text with no payload read; the token is 7 bytes, and FastPathEnabled picks
                // which of two texts appears.
                case 42:
                case 74:
                case 106:
                    positions.Add(builder.Length);
                    if (FastPathEnabled)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    else
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    offset += 7;
                    break;
                // Same as the previous group, but the token is 13 bytes.
                case 43:
                case 75:
                case 107:
                    positions.Add(builder.Length);
                    if (FastPathEnabled)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    else
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    offset += 13;
                    break;
                // 7 bytes: a 6-byte payload formatted by FormatRefRange with the formula's row and
                // column.
                case 44:
                case 76:
                case 108:
                    positions.Add(builder.Length);
                    offset++;
                    if (FastPathEnabled)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr) + FormatRefRange(data, offset, row, column) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    else
                    {
                        builder.Append(FormatRefRange(data, offset, row, column));
                    }
                    offset += 6;
                    break;
                // 13 bytes: a 12-byte payload formatted by FormatRelativeArea with the formula's
                // row and column.
                case 45:
                case 77:
                case 109:
                    positions.Add(builder.Length);
                    offset++;
                    if (FastPathEnabled)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr) + FormatRelativeArea(data, offset, row, column) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    else
                    {
                        builder.Append(FormatRelativeArea(data, offset, row, column));
                    }
                    offset += 12;
                    break;
                // External name, 7 bytes: a 2-byte reference index mapped to a sheet index, then a
                // 2-byte one-based name index and 2 more bytes.
                case 57:
                case 89:
                case 121:
                    positions.Add(builder.Length);
                    offset++;
                    referenceIndex = BitConverter.ToUInt16(data, offset);
                    sheetIndex = sheets.rgl().klv(referenceIndex);
                    range = null;
                    // A range object is used only when the collection exists, the sheet index lies
                    // within it and alqe() is false. Otherwise the name comes from the workbook
                    // name table.
                    if (sheets.rge() != null && sheetIndex < sheets.rge().Count)
                    {
                        range = sheets.rge().ahim(sheetIndex);
                        if (range.alqe())
                        {
                            range = null;
                        }
                    }
                    offset += 2;
                    nameIndex = BitConverter.ToUInt16(data, offset);
                    if (range != null)
                    {
                        // When an existing range reports alqf() false, decoding stops and the
                        // whole formula returns null.
                        if (!range.alqf())
                        {
                            return null;
                        }
                        // Entry nameIndex - 1 of alpz(), so index 1 selects the first entry; its
                        // text is uppercased before appending.
                        arrayReference = (ArrayReference)range.alpz()[nameIndex - 1];
                        builder.Append(arrayReference.auye().ToUpper());
                    }
                    else
                    {
                        name = sheets.rfn().oun(nameIndex - 1);
                        builder.Append(name.xws());
                    }
                    offset += 4;
                    break;
                // External reference, 9 bytes: a 2-byte index resolved to a sheet name, then a
                // 6-byte payload formatted after the name and a dot. When resolution fails, fixed
                // text replaces both and the payload is skipped.
                case 58:
                case 90:
                case 122:
                    positions.Add(builder.Length);
                    offset++;
                    if (FastPathEnabled)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    sheetName = ResolveExternalName(data, offset, out unresolved);
                    if (!unresolved)
                    {
                        builder.Append(sheetName);
                        builder.Append('.');
                        // The 2-byte index is consumed in both branches, so the payload is read at
                        // the right place.
                        offset += 2;
                        builder.Append(FormatNameWithSheet(data, offset));
                    }
                    else
                    {
                        offset += 2;
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    if (FastPathEnabled)
                    {
                        builder.Append(']');
                    }
                    offset += 6;
                    break;
                // Same as the previous group, but with a 12-byte area payload formatted by
                // FormatBoundedArea; 15 bytes in all.
                case 59:
                case 91:
                case 123:
                    positions.Add(builder.Length);
                    offset++;
                    if (FastPathEnabled)
                    {
                        builder.Append('[');
                    }
                    sheetName = ResolveExternalName(data, offset, out unresolved);
                    if (!unresolved)
                    {
                        builder.Append(sheetName);
                        builder.Append('.');
                        offset += 2;
                        builder.Append(FormatBoundedArea(data, offset, row, column));
                    }
                    else
                    {
                        offset += 2;
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    }
                    if (FastPathEnabled)
                    {
                        builder.Append(']');
                    }
                    offset += 12;
                    break;
                // Fixed text for a 9-byte token with no payload read, bracketed when
                // FastPathEnabled is set.
                case 60:
                case 92:
                case 124:
                    positions.Add(builder.Length);
                    offset++;
                    if (FastPathEnabled)
                    {
                        builder.Append('[');
                    }
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    if (FastPathEnabled)
                    {
                        builder.Append(']');
                    }
                    offset += 8;
                    break;
                // Same as the previous group for a 15-byte token.
                case 61:
                case 93:
                case 125:
                    positions.Add(builder.Length);
                    offset++;
                    if (FastPathEnabled)
                    {
                        builder.Append('[');
                    }
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", cr));
                    if (FastPathEnabled)
                    {
                        builder.Append(']');
                    }
                    offset += 14;
                    break;
                // An unrecognized code ends decoding with null, since its size is unknown and the
                // rest of the stream could not be aligned.
                default:
                    return null;
            }
        }

        // '=' is inserted only after the loop, so the start indexes recorded during decoding stay
        // valid while operators are placed.
        builder.Insert(0, '=');
        positions = null;
        return builder.ToString();
    }
}
