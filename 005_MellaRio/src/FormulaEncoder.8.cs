/*
 * Parses A1-style cell, row and column references and encodes comma-separated lists of them into
 * byte token streams. EncodeFormula splits the text into parts and passes each to
 * EncodeReferenceToken. That method strips an optional sheet prefix resolved through
 * CellValueHelper.ResolveReference, then builds a cell or range token from TryParseCellReference,
 * which relies on TryParseColumn, or falls back to a defined-name lookup. All parsed rows and
 * columns are zero-based, with rows capped at 1048575 and columns at 16383. IsValidRecordLength
 * and IsValidReferenceText are separate checks that share no state with the encoder.
 */
using System;
using System.Text.RegularExpressions;

internal partial class FormulaEncoder
{
    internal static bool IsValidRecordLength(byte[] data, int offset)
    {
        // An offset of -1 is treated as the default position 2.
        if (offset == -1)
            offset = 2;

        if (data[offset] != 0x17)
            return false;

        // The byte after the 0x17 marker is a count, and the byte after that selects one or two
        // bytes per counted unit. For example, at offset 2 with count 4, a zero selector needs
        // data.Length 9 (4+3 = 9-2), and a nonzero selector needs 13 (8+3 = 13-2).
        int length = data[offset + 1];
        if (data[offset + 2] == 0)
            return length + 3 == data.Length - offset;
        else
            return length * 2 + 3 == data.Length - offset;
    }

    /// <summary>
    /// Converts a run of up to three letters to a zero-based column index, base 26 with A as 1. The
    /// subtraction of 65 assumes the letters are already uppercase, which both callers ensure by
    /// calling ToUpper.
    /// </summary>
    private static bool TryParseColumn(string text, out int column)
    {
        column = 0;
        if (text == null)
            return false;
        if (text.Length > 3)
            return false;

        for (int index = 0; index < text.Length; index++)
        {
            if (!char.IsLetter(text[index]))
                return false;
            // For "AB", A gives 1 and then B gives 1*26+2 = 28. The decrement below turns that
            // into index 27.
            column = column * 26 + text[index] - 65 + 1;
        }

        if (column > 0)
            column -= 1;

        return column >= 0 && column <= 16383;
    }

    /// <summary>
    /// Accepts an optional column letter run followed by an optional digit run, each optionally
    /// preceded by one '$'. For example, "$B$3" yields column 1 and row 2, both absolute. "C"
    /// leaves row at -1 and reports the row as missing, and "5" reports the column as missing. The
    /// absolute flags are reset here, but the missing flags are only assigned at the end, so they
    /// keep their incoming values when parsing returns false.
    /// </summary>
    internal static bool TryParseCellReference(string text, out int row, out int column, ref bool isRowAbsolute, ref bool isColumnAbsolute, ref bool isColumnMissing, ref bool isRowMissing)
    {
        row = -1;
        column = -1;
        isRowAbsolute = false;
        isColumnAbsolute = false;

        if (text == null)
            return false;

        text = text.ToUpper();
        char[] chars = text.ToCharArray();
        int index = 0, start = 0;

        while (index < chars.Length)
        {
            if (char.IsLetter(chars[index]))
            {
                // A second letter run, as in "A1B" or "AB$C", is rejected because the column is
                // already set.
                if (column != -1)
                    return false;

                start = index;
                if (index != 0 && chars[index - 1] == '$')
                    isColumnAbsolute = true;

                while (index < chars.Length && char.IsLetter(chars[index]))
                    index++;

                if (!TryParseColumn(text.Substring(start, index - start), out column))
                    return false;
            }
            else if (char.IsDigit(chars[index]))
            {
                if (row != -1)
                    return false;

                start = index;
                if (index != 0 && chars[index - 1] == '$')
                    isRowAbsolute = true;

                while (index < chars.Length && char.IsDigit(chars[index]))
                    index++;

                // A digit run too long for int makes int.Parse throw instead of returning false.
                row = int.Parse(text.Substring(start, index - start)) - 1;
                if (row > 1048575)
                    return false;

                // Digits must end the text, so letters after a row, as in "3B", are rejected.
                if (index != chars.Length)
                    return false;
            }
            else
            {
                // Only '$' may appear between runs. It cannot be the last character and cannot be
                // doubled.
                if (chars[index] != '$')
                    return false;
                if (index == chars.Length - 1)
                    return false;
                if (index != 0 && chars[index - 1] == '$')
                    return false;

                index++;
            }
        }

        isRowMissing = row == -1;
        isColumnMissing = column == -1;

        return true;
    }

    /// <summary>
    /// Applies the same letter, digit and '$' rules as TryParseCellReference without reporting
    /// positions or flags. It differs in that a column must be followed by more characters, so "A"
    /// fails while "5" and "A5" pass.
    /// </summary>
    public static bool IsValidReferenceText(string text)
    {
        if (text == null)
            return false;
        if (text == "")
            return false;

        text = text.ToUpper();

        char[] chars = text.ToCharArray();
        int start = 0, column = -1, row = -1, index = 0;

        while (index < chars.Length)
        {
            if (char.IsLetter(chars[index]))
            {
                if (column != -1)
                    return false;

                start = index;
                while (index < chars.Length && char.IsLetter(chars[index]))
                    index++;

                if (!TryParseColumn(text.Substring(start, index - start), out column))
                    return false;

                if (index == chars.Length)
                    return false;
            }
            else if (char.IsDigit(chars[index]))
            {
                if (row != -1)
                    return false;

                start = index;
                while (index < chars.Length && char.IsDigit(chars[index]))
                    index++;

                row = int.Parse(text.Substring(start, index - start)) - 1;
                if (row > 1048575)
                    return false;

                if (index != chars.Length)
                    return false;
            }
            else
            {
                if (chars[index] != '$')
                    return false;
                if (index == chars.Length - 1)
                    return false;
                if (index != 0 && chars[index - 1] == '$')
                    return false;

                index++;
            }
        }

        return true;
    }

    /// <summary>
    /// Builds a stream that starts with byte 0x29 and a two-byte length, followed by one token per
    /// comma-separated part. A 0x10 byte follows every token after the first. If any part fails,
    /// success is false and null is returned.
    /// </summary>
    internal static byte[] EncodeFormula(RowCollection rows, int sheetIndex, string text, bool addParentheses, bool allowNames, out bool success)
    {
        string[] parts = text.Split(new char[] { ',' });
        success = true;

        for (int index = 0; index < parts.Length; index++)
        {
            parts[index] = parts[index].Trim();
        }

        // Only the first part can carry the leading '='. An empty first part would make the
        // indexer throw.
        if (parts.Length > 0 && parts[0][0] == '=')
            parts[0] = parts[0].Substring(1);

        // Each part is given 12 bytes, which covers the largest fixed-size token built here (11
        // bytes) plus its 0x10 separator. The 3 extra bytes hold the 0x29 tag and the length.
        byte[] buffer = new byte[12 * parts.Length + 3];
        buffer[0] = 0x29;
        int position = 3;

        for (int index = 0; index < parts.Length; index++)
        {
            string part = parts[index];
            // force3D is always true here, so plain cells and ranges become 0x3a or 0x3b tokens
            // that carry the reference index. expandName is also true, so a name without a sheet
            // is replaced by the bytes from zhy.
            byte[] token = EncodeReferenceToken(rows, sheetIndex, part, true, allowNames, true, out success);
            if (!success)
                return null;
            Array.Copy(token, 0, buffer, position, token.Length);
            position += token.Length;
            if (index > 0)
            {
                buffer[position] = 0x10;
                position++;
            }
        }

        if (addParentheses)
        {
            buffer[position] = 0x15;
            position++;
        }

        // The stored length is position minus the header, so a trailing 0x15 byte is left out of
        // the count. For example, one part "A1" gives position 10 and length 7, and with
        // parentheses position 11 and still length 7. Two parts give 3+7+7+1 = 18 and length 15.
        int headerSize;
        if (addParentheses)
            headerSize = 4;
        else
            headerSize = 3;

        Array.Copy(BitConverter.GetBytes((ushort)(position - headerSize)), 0, buffer, 1, 2);

        byte[] result = new byte[position];
        Array.Copy(buffer, 0, result, 0, position);
        return result;
    }

    /// <summary>
    /// Converts one reference to a token. A '&amp;' or '"' splits off a sheet prefix, and a second
    /// such character in the rest splits a range into its two ends. Text that is not a full cell
    /// and contains no range separator is looked up as a defined name when allowNames is set. Bad
    /// sheet names and bad range ends throw FormulaException, while an unresolved name only sets
    /// success to false.
    /// </summary>
    internal static byte[] EncodeReferenceToken(RowCollection rows, int sheetIndex, string text, bool force3D, bool allowNames, bool expandName, out bool success)
    {
        int resolvedSheet = -1, referenceIndex = -1, bookIndex = -1;
        byte[] token = null;
        success = true;

        if (text[0] == '=')
            text = text.Substring(1);

        Regex sheetRegex = new Regex("[&\"]");
        Match sheetMatch = sheetRegex.Match(text);
        bool hasSheet = false;

        // Without a prefix, the book index and reference index come from the collection's current
        // values for the given sheetIndex.
        if (!sheetMatch.Success)
        {
            bookIndex = rows.ssc();
            referenceIndex = rows.srz().lwd(rows.ssc(), sheetIndex);
        }
        else
        {
            hasSheet = true;
            string sheetName = text.Substring(0, sheetMatch.Index).Trim();
            if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
                if (sheetName == null || sheetName == "")
                    throw new FormulaException(ErrorCode3.InvalidSheetName, "");
            }

            // ResolveReference returns the reference index, book index and sheet index in that
            // order. A reference index of -1 means the sheet was not found.
            int[] location = CellValueHelper.ResolveReference(rows, sheetName);
            referenceIndex = location[0];
            bookIndex = location[1];
            resolvedSheet = location[2];

            if (referenceIndex == -1)
                throw new FormulaException(ErrorCode3.InvalidSheetName, "");

            // From here on, the resolved sheet replaces the caller's sheetIndex for name lookup
            // and any token built later.
            sheetIndex = resolvedSheet;
            text = text.Substring(sheetMatch.Index + 1).Trim();
        }

        Regex rangeRegex = new Regex("[&\"]");
        Match rangeMatch = rangeRegex.Match(text);

        int row = 0, column = 0;
        bool isColumnMissing = false;
        bool isRowMissing = false;
        bool isRowAbsolute = false;
        bool isColumnAbsolute = false;
        bool parsed = true;

        if (!rangeMatch.Success)
        {
            parsed = TryParseCellReference(text, out row, out column, ref isRowAbsolute, ref isColumnAbsolute, ref isColumnMissing, ref isRowMissing);
            // A cell needs both parts. A column-only or row-only single reference falls through to
            // the name lookup.
            if (parsed && !isColumnMissing && !isRowMissing)
            {
                if (hasSheet || force3D)
                {
                    // The layout is tag, reference index at bytes 1-2, row at bytes 3-4 and column
                    // at byte 5, with byte 6 left zero. The absolute flags are parsed but not
                    // written.
                    token = new byte[7];
                    token[0] = 0x3a;
                    Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, token, 1, 2);
                    Array.Copy(BitConverter.GetBytes((ushort)row), 0, token, 3, 2);
                    token[5] = (byte)column;
                }
                else
                {
                    token = new byte[5];
                    token[0] = 0x24;
                    Array.Copy(BitConverter.GetBytes((ushort)row), 0, token, 1, 2);
                    token[3] = (byte)column;
                }
                return token;
            }

            if (!allowNames)
            {
                success = false;
                return null;
            }

            // Strips quotes by dropping the first and last characters, so text that opens with a
            // quote is assumed to close with one.
            if (text.Length > 0 && text[0] == '\'')
                text = text.Substring(1, text.Length - 2);

            // A name in another book is written by FormulaTokenWriter.lts instead of this local
            // lookup.
            if (bookIndex != rows.ssc())
                return FormulaTokenWriter.lts(rows, bookIndex, referenceIndex, sheetIndex, text, NodeKind.Normal, CellFormat8.Default);

            // Only a sheet-qualified name is looked up with the sheet index. Otherwise -1 is
            // passed, so the lookup is not scoped to a sheet.
            if (hasSheet)
                sheetIndex = sheetIndex;
            else
                sheetIndex = -1;

            int nameIndex = rows.src().qfm(text, sheetIndex);
            if (nameIndex == -1)
            {
                success = false;
                return null;
            }

            // The name is rejected when zja yields no range.
            AreaReference definedName = rows.src().qfm(nameIndex);
            CellRange5 range = definedName.zja();
            if (range == null)
            {
                success = false;
                return null;
            }

            if (hasSheet)
            {
                token = new byte[7];
                token[0] = 0x39;
                Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, token, 1, 2);
                // The name index is stored one-based here and in the 0x23 token, so the first name
                // is written as 1.
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, token, 3, 2);
            }
            else if (!expandName)
            {
                token = new byte[5];
                token[0] = 0x23;
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, token, 1, 2);
            }
            else
            {
                token = definedName.zhy();
            }
            return token;
        }

        // The range layout is tag, reference index at bytes 1-2, first row at 3-4, last row at
        // 5-6, first column at 7 and last column at 9. Bytes 8 and 10 stay zero. A missing first
        // row or column is left as 0, and a missing last row or column becomes 65535 or 255. For
        // example, "B&D" gives rows 0 to 65535 and columns 1 to 3.
        if (hasSheet || force3D)
        {
            token = new byte[11];
            token[0] = 0x3b;
            Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, token, 1, 2);

            string first = text.Substring(0, rangeMatch.Index).Trim();
            parsed = TryParseCellReference(first, out row, out column, ref isRowAbsolute, ref isColumnAbsolute, ref isColumnMissing, ref isRowMissing);
            if (!parsed)
                throw new FormulaException(ErrorCode3.InvalidReference, "");

            if (!isRowMissing)
                Array.Copy(BitConverter.GetBytes((ushort)row), 0, token, 3, 2);
            if (!isColumnMissing)
                token[7] = (byte)column;

            string last = text.Substring(rangeMatch.Index + 1).Trim();
            parsed = TryParseCellReference(last, out row, out column, ref isRowAbsolute, ref isColumnAbsolute, ref isColumnMissing, ref isRowMissing);
            if (!parsed)
                throw new FormulaException(ErrorCode3.InvalidReference, "");

            if (isRowMissing)
                Array.Copy(BitConverter.GetBytes((ushort)65535), 0, token, 5, 2);
            else
                Array.Copy(BitConverter.GetBytes((ushort)row), 0, token, 5, 2);

            if (isColumnMissing)
                token[9] = 255;
            else
                token[9] = (byte)column;
        }
        else
        {
            // The layout matches the 3D range but has no reference index. The first row is at
            // bytes 1-2, the last row at 3-4, the first column at byte 5 and the last column at
            // byte 7, with bytes 6 and 8 left zero.
            token = new byte[9];
            token[0] = 0x25;

            string first = text.Substring(0, rangeMatch.Index).Trim();
            parsed = TryParseCellReference(first, out row, out column, ref isRowAbsolute, ref isColumnAbsolute, ref isColumnMissing, ref isRowMissing);
            if (!parsed)
                throw new FormulaException(ErrorCode3.InvalidReference, "");

            if (!isRowMissing)
                Array.Copy(BitConverter.GetBytes((ushort)row), 0, token, 1, 2);
            if (!isColumnMissing)
                token[5] = (byte)column;

            string last = text.Substring(rangeMatch.Index + 1).Trim();
            parsed = TryParseCellReference(last, out row, out column, ref isRowAbsolute, ref isColumnAbsolute, ref isColumnMissing, ref isRowMissing);
            if (!parsed)
                throw new FormulaException(ErrorCode3.InvalidReference, "");

            if (isRowMissing)
                Array.Copy(BitConverter.GetBytes((ushort)65535), 0, token, 3, 2);
            else
                Array.Copy(BitConverter.GetBytes((ushort)row), 0, token, 3, 2);

            if (isColumnMissing)
                token[7] = 255;
            else
                token[7] = (byte)column;
        }

        // Only the range branches reach this return. The single-cell and name paths return inside
        // the first branch.
        return token;
    }
}
