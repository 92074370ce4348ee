/*
 * Converts cell, range, sheet-qualified and defined-name references written as text into tagged
 * byte tokens, and checks text and byte forms of such references. TryParseColumnLetters turns a
 * letter run into a zero-based column, TryParseCellRange splits one reference into row, column,
 * absolute flags and missing flags, and EncodeReferenceToken uses those results to choose a
 * fixed-size layout for a cell, a range or a name. EncodeReferenceList splits comma-separated
 * text, encodes each piece and joins the tokens under a length-prefixed header. IsValidCellAddress
 * and ValidateRecordHeader are standalone checks. Every method is static and no state is kept
 * between calls.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class ReferenceCodec
{
    /// <summary>
    /// Accepts a record only when the byte at offset is 0x17 and the expected length equals the
    /// 2-byte count that follows times two plus three; for example, a count of 5 needs a length of
    /// 13.
    /// </summary>
    internal static bool ValidateRecordHeader(byte[] data, int offset)
    {
        int length = data.Length;
        // An offset of -1 means the length is stored in the first four bytes and the record starts
        // right after them; any other offset compares against the whole array length.
        if (offset == -1)
        {
            length = BitConverter.ToInt32(data, 0);
            offset = 4;
        }
        if (data[offset] != 0x17)
        {
            return false;
        }
        int count = BitConverter.ToUInt16(data, offset + 1);
        return length == count * 2 + 3;
    }

    /// <summary>
    /// Fails for null text or more than three characters, so the largest possible input is three
    /// letters; callers upper-case the text first because the arithmetic treats 'A' (0x41) as digit
    /// 1.
    /// </summary>
    private static bool TryParseColumnLetters(string letters, out int column)
    {
        column = 0;
        if (letters == null || letters.Length > 3)
        {
            return false;
        }
        for (int index = 0; index < letters.Length; index++)
        {
            if (!char.IsLetter(letters[index]))
            {
                return false;
            }
            // Bijective base-26: "AB" gives 0*26+1 = 1, then 1*26+2 = 28, which becomes 27 after
            // the step below; "XFD" gives 16384, which becomes 16383.
            column = column * 0x1A + letters[index] - 0x41 + 1;
        }
        if (column > 0)
        {
            column = column - 1;
        }
        // Zero-based column 16383 is the highest accepted, so "XFE" (16384) fails.
        if (column > 0x3fff)
        {
            return false;
        }
        return column >= 0;
    }

    /// <summary>
    /// Grammar is optional column letters, then optional row digits, each optionally preceded by
    /// one '$', with the digits ending the text; row and column come back zero-based or -1 when
    /// absent, and the missing flags are written only when the method returns true.
    /// </summary>
    internal static bool TryParseCellRange(string reference, out int row, out int column, ref bool rowAbsolute, ref bool columnAbsolute, ref bool columnMissing, ref bool rowMissing)
    {
        row = -1;
        column = -1;
        rowAbsolute = false;
        columnAbsolute = false;
        if (reference == null)
        {
            return false;
        }
        // Upper-casing lets lowercase letters pass the column arithmetic.
        reference = reference.ToUpper();
        char[] charArray = reference.ToCharArray();
        int start = 0;
        for (int index = 0; index < charArray.Length; index++)
        {
            if (char.IsLetter(charArray[index]))
            {
                // A second letter run is rejected; it can only occur after a '$', as in "A$B".
                if (column != -1)
                {
                    return false;
                }
                start = index;
                if (index != 0 && charArray[index - 1] == '$')
                {
                    columnAbsolute = true;
                }
                while (index < charArray.Length && char.IsLetter(charArray[index]))
                {
                    index = index + 1;
                }
                if (!TryParseColumnLetters(reference.Substring(start, index - start), out column))
                {
                    return false;
                }
                // Stepping back one place lets the loop increment land on the first character
                // after the letters.
                if (index != charArray.Length)
                {
                    index = index - 1;
                }
            }
            else if (char.IsDigit(charArray[index]))
            {
                if (row != -1)
                {
                    return false;
                }
                start = index;
                if (index != 0 && charArray[index - 1] == '$')
                {
                    rowAbsolute = true;
                }
                while (index < charArray.Length && char.IsDigit(charArray[index]))
                {
                    index = index + 1;
                }
                // Rows become zero-based with 1048575 as the highest; int.Parse throws instead of
                // returning false when the digit run does not fit an int.
                row = int.Parse(reference.Substring(start, index - start)) - 1;
                if (row > 0xfffff)
                {
                    return false;
                }
                // Digits must end the text, so "1A" fails.
                if (index != charArray.Length)
                {
                    return false;
                }
            }
            else if (charArray[index] == '$')
            {
                // A '$' may not be the last character or follow another '$'.
                if (index == charArray.Length - 1)
                {
                    return false;
                }
                if (index != 0 && charArray[index - 1] == '$')
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        // Trace for "$B$3": column 1 with columnAbsolute set, row 2 with rowAbsolute set, both
        // flags false; "B" alone gives row -1, so rowMissing is true, and empty text sets both
        // flags.
        rowMissing = row == -1;
        columnMissing = column == -1;
        return true;
    }

    /// <summary>
    /// Uses the same grammar as TryParseCellRange but returns no values, rejects null or empty
    /// text, and fails when a letter run ends the text, so "A" is invalid while "5" alone is valid.
    /// </summary>
    public static bool IsValidCellAddress(string address)
    {
        if (address == null || address == "")
        {
            return false;
        }
        address = address.ToUpper();
        char[] charArray = address.ToCharArray();
        int start = 0;
        int column = -1;
        int row = -1;
        for (int index = 0; index < charArray.Length; index++)
        {
            if (char.IsLetter(charArray[index]))
            {
                if (column != -1)
                {
                    return false;
                }
                start = index;
                while (index < charArray.Length && char.IsLetter(charArray[index]))
                {
                    index = index + 1;
                }
                if (!TryParseColumnLetters(address.Substring(start, index - start), out column))
                {
                    return false;
                }
                if (index == charArray.Length)
                {
                    return false;
                }
                index = index - 1;
            }
            else if (char.IsDigit(charArray[index]))
            {
                if (row != -1)
                {
                    return false;
                }
                start = index;
                while (index < charArray.Length && char.IsDigit(charArray[index]))
                {
                    index = index + 1;
                }
                int number;
                // TryParse makes an overlong digit run return false rather than throw.
                if (!int.TryParse(address.Substring(start, index - start), out number))
                {
                    return false;
                }
                row = number - 1;
                if (row > 0xfffff)
                {
                    return false;
                }
                if (index != charArray.Length)
                {
                    return false;
                }
            }
            else if (charArray[index] == '$')
            {
                if (index == charArray.Length - 1)
                {
                    return false;
                }
                if (index != 0 && charArray[index - 1] == '$')
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Any piece that fails to encode makes the whole call return null with success false.
    /// </summary>
    internal static byte[] EncodeReferenceList(FormulaBookContext context, int sheetIndex, string formula, bool addParenthesis, bool allowNames, out bool success)
    {
        success = true;
        char[] separator = new char[1];
        separator[0] = ',';
        string[] array = formula.Split(separator);
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = array[i].Trim();
        }
        // Only the first piece can carry the leading '='.
        if (array.Length > 0 && array[0][0] == '=')
        {
            array[0] = array[0].Substring(1);
        }
        ArrayList arrayList = new ArrayList();
        int dataLength = 0;
        for (int i = 0; i < array.Length; i++)
        {
            // Each piece is encoded with the 3D layouts forced and defined names inlined.
            byte[] token = EncodeReferenceToken(context, sheetIndex, array[i], true, allowNames, true, out success);
            if (!success)
            {
                return null;
            }
            arrayList.Add(token);
            dataLength = dataLength + token.Length;
            // Every piece after the first adds one separator byte to the counted length.
            if (i > 0)
            {
                dataLength = dataLength + 1;
            }
        }
        // The header is tag 0x29 plus a 2-byte length in BitConverter byte order; the optional
        // closing byte 0x15 is stored after the data but is not counted in that length.
        byte[] result = new byte[3 + dataLength + (addParenthesis ? 1 : 0)];
        result[0] = 0x29;
        Array.Copy(BitConverter.GetBytes((ushort)dataLength), 0, result, 1, 2);
        int offset = 3;
        for (int i = 0; i < arrayList.Count; i++)
        {
            byte[] token = (byte[])arrayList[i];
            Array.Copy(token, 0, result, offset, token.Length);
            offset = offset + token.Length;
            // The separator follows each token from the second on, so three tokens lay out as T0
            // T1 0x10 T2 0x10; two 9-byte tokens give a length field of 19 and an array of 22
            // bytes.
            if (i > 0)
            {
                result[offset++] = 0x10;
            }
        }
        if (addParenthesis)
        {
            result[offset] = 0x15;
        }
        return result;
    }

    /// <summary>
    /// Tries a range first, then a single cell, then a defined name. A malformed sheet prefix or
    /// range throws FormulaException, while an unknown name returns null with success false.
    /// </summary>
    internal static byte[] EncodeReferenceToken(FormulaBookContext context, int sheetIndex, string reference, bool use3D, bool allowNames, bool inlineNames, out bool success)
    {
        int stringKey = 18;
        int nameSheetIndex = -1;
        int refIndex = -1;
        int bookIndex = -1;
        bool hasSheet = false;
        success = true;
        if (reference[0] == '=')
        {
            reference = reference.Substring(1);
        }
        // Text before the first match is the sheet name, and the one character at the match is
        // dropped from the rest.
        Regex regex = new Regex(RecordTableEnumerator.b("", stringKey));
        Match sheetMatch = regex.Match(reference);
        if (sheetMatch.Success)
        {
            hasSheet = true;
            string sheetName = reference.Substring(0, sheetMatch.Index).Trim();
            // Enclosing single quotes are removed, and a quoted name with nothing inside throws.
            if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
                if (sheetName == null || sheetName == "")
                {
                    throw new FormulaException(ErrorCode2.ᜏ, RecordTableEnumerator.b("", stringKey));
                }
            }
            // The three returned values are used as the reference index, the book index and the
            // sheet index; a reference index of -1 throws.
            int[] indexes = ValueConverter.ᜀ(context, sheetName);
            refIndex = indexes[0];
            bookIndex = indexes[1];
            nameSheetIndex = indexes[2];
            if (refIndex == -1)
            {
                throw new FormulaException(ErrorCode2.ᜏ, RecordTableEnumerator.b("", stringKey));
            }
            // The sheet named in the prefix replaces the caller's sheetIndex for the name lookup
            // below.
            sheetIndex = nameSheetIndex;
            reference = reference.Substring(sheetMatch.Index + 1).Trim();
        }
        else
        {
            bookIndex = context.jwe();
            refIndex = context.ᜋ().ᜁ(context.jwe(), sheetIndex);
        }

        regex = new Regex(RecordTableEnumerator.b("", stringKey));
        Match rangeMatch = regex.Match(reference);
        byte[] result = null;
        if (rangeMatch.Success)
        {
            int firstRow = 0;
            int firstColumn = 0;
            bool firstColumnMissing = false;
            bool firstRowMissing = false;
            bool firstRowAbsolute = false;
            bool firstColumnAbsolute = false;
            int secondRow = 0;
            int secondColumn = 0;
            bool secondColumnMissing = false;
            bool secondRowMissing = false;
            bool secondRowAbsolute = false;
            bool secondColumnAbsolute = false;
            // Both ends are split around the single character at the match.
            string first = reference.Substring(0, rangeMatch.Index).Trim();
            string second = reference.Substring(rangeMatch.Index + 1).Trim();
            if (!TryParseCellRange(first, out firstRow, out firstColumn, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstColumnMissing, ref firstRowMissing))
            {
                throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", stringKey));
            }
            if (!TryParseCellRange(second, out secondRow, out secondColumn, ref secondRowAbsolute, ref secondColumnAbsolute, ref secondColumnMissing, ref secondRowMissing))
            {
                throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", stringKey));
            }
            // Both ends must lack the same parts, so "A:C" and "1:3" pass while "A1:C" throws.
            if (firstColumnMissing != secondColumnMissing || firstRowMissing != secondRowMissing)
            {
                throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", stringKey));
            }
            // The 3D form is 15 bytes (tag 0x3B, 2-byte reference index, then 12 bytes); the plain
            // form is 13 bytes with tag 0x25. Rows go at offset and offset+4, columns at offset+8
            // and offset+10.
            int offset = 1;
            if (hasSheet || use3D)
            {
                result = new byte[15];
                result[0] = 0x3B;
                Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, result, 1, 2);
                offset = 3;
            }
            else
            {
                result = new byte[13];
                result[0] = 0x25;
            }
            // When columns are absent, such as "1:3", the first column field stays zero and the
            // last is set to 16383, so all columns are covered.
            if (firstColumnMissing)
            {
                ByteConverter.ᜂ(result, offset, firstRow, 0, firstRowAbsolute, false);
                ByteConverter.ᜂ(result, offset + 4, secondRow, 0, secondRowAbsolute, false);
                ByteConverter.ᜀ(result, offset + 10, 16383, 0, secondColumnAbsolute, false);
            }
            else if (firstRowMissing)
            {
                // When rows are absent, such as "A:C", the first row field stays zero and the last
                // is set to 1048575.
                ByteConverter.ᜂ(result, offset + 4, 1048575, 0, secondRowAbsolute, false);
                ByteConverter.ᜀ(result, offset + 8, firstColumn, 0, firstColumnAbsolute, false);
                ByteConverter.ᜀ(result, offset + 10, secondColumn, 0, secondColumnAbsolute, false);
            }
            else
            {
                ByteConverter.ᜂ(result, offset, firstRow, 0, firstRowAbsolute, false);
                ByteConverter.ᜂ(result, offset + 4, secondRow, 0, secondRowAbsolute, false);
                ByteConverter.ᜀ(result, offset + 8, firstColumn, 0, firstColumnAbsolute, false);
                ByteConverter.ᜀ(result, offset + 10, secondColumn, 0, secondColumnAbsolute, false);
            }
            return result;
        }

        int row = 0;
        int column = 0;
        bool columnMissing = false;
        bool rowMissing = false;
        bool rowAbsolute = false;
        bool columnAbsolute = false;
        // Only a reference with both a row and a column becomes a cell token: 9 bytes with tag
        // 0x3A and the reference index, or 7 bytes with tag 0x24.
        bool parsed = TryParseCellRange(reference, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnMissing, ref rowMissing);
        if (parsed && !columnMissing && !rowMissing)
        {
            if (hasSheet || use3D)
            {
                result = new byte[9];
                result[0] = 0x3A;
                Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, result, 1, 2);
                ByteConverter.ᜂ(result, 3, row, 0, rowAbsolute, false);
                ByteConverter.ᜀ(result, 7, column, 0, columnAbsolute, false);
                return result;
            }
            result = new byte[7];
            result[0] = 0x24;
            ByteConverter.ᜂ(result, 1, row, 0, rowAbsolute, false);
            ByteConverter.ᜀ(result, 5, column, 0, columnAbsolute, false);
            return result;
        }

        // Anything else, such as "A" or a word, is treated as a defined name, and only when names
        // are allowed.
        if (!allowNames)
        {
            success = false;
            return null;
        }
        // Drops the first and last characters, which are taken to be the enclosing quotes.
        if (reference.Length > 0 && reference[0] == '\'')
        {
            reference = reference.Substring(1, reference.Length - 2);
        }
        // A book other than the one context.jwe() returns is passed to CellReferenceParser
        // together with both indexes.
        if (bookIndex != context.jwe())
        {
            return CellReferenceParser.ᜀ(context, bookIndex, refIndex, sheetIndex, reference, sprᫀ.ᜁ, CalcOptions.ᜀ);
        }
        if (!hasSheet)
        {
            // Without a sheet prefix, the lookup runs with -1 instead of the caller's sheet.
            sheetIndex = -1;
        }
        // A result of -1 means no match and ends with failure; a name whose mlj() is null also
        // fails.
        int nameIndex = context.ᜇ().ᜁ(reference, sheetIndex);
        if (nameIndex == -1)
        {
            success = false;
            return null;
        }
        ArrayData name = context.ᜇ().ᜁ(nameIndex);
        CellRange3 range = name.mlj();
        if (range == null)
        {
            success = false;
            return null;
        }
        if (hasSheet)
        {
            result = new byte[7];
            // Sheet-qualified names get tag 0x39, the reference index and a one-based name index,
            // so name 0 is stored as 1.
            result[0] = 0x39;
            Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, result, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, result, 3, 2);
            return result;
        }
        if (inlineNames)
        {
            // Without a prefix, the name's own bytes are returned in place of a name token when
            // inlining is requested.
            return name.ᜀ();
        }
        result = new byte[5];
        // Otherwise a 5-byte token with tag 0x23 carries the one-based name index.
        result[0] = 0x23;
        Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, result, 1, 2);
        return result;
    }
}
