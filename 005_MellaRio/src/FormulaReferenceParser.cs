/*
 * Parses A1-style cell and range references and turns them, or defined names, into byte tokens for
 * a formula. TryParseColumn converts a letter run into a zero-based column, and
 * TryParseCellReference scans a whole reference into row, column, absolute and omitted flags.
 * IsValidReference runs the same scan without reporting flags. EncodeReference strips an optional
 * sheet prefix, then encodes the rest as a range, a single cell or a defined name.
 * EncodeReferenceList joins the tokens for a comma-separated list behind a three-byte header, and
 * IsLengthValid checks a byte sequence's declared length against the array size.
 */
using System;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaReferenceParser
{
    /// <summary>
    /// Passed as the second argument to every RecordTableEnumerator.b call in this class.
    /// </summary>
    private const int StringKey = 11;

    /// <summary>
    /// An offset of -1 selects 2. The method needs byte 23 at offset, reads a count from the next
    /// byte, and uses the byte after that as a width flag. For example, with offset 2, count 4 and
    /// flag 0, it needs 4+3 bytes from offset, so data.Length must be 9. A nonzero flag doubles the
    /// count, so 4*2+3 needs data.Length 13. At least three bytes must exist from offset.
    /// </summary>
    internal static bool IsLengthValid(byte[] data, int offset)
    {
        if (offset == -1)
            offset = 2;
        if (data[offset] != 23)
            return false;
        int length = data[offset + 1];
        if (data[offset + 2] != 0)
            return length * 2 + 3 == data.Length - offset;
        return length + 3 == data.Length - offset;
    }

    /// <summary>
    /// Reads letters as base 26 with A=1, then subtracts 1 to make the result zero-based. For
    /// example, "AB" gives 1, then 1*26+2=28, then 27. More than three letters, or any result past
    /// 16383, is rejected. An empty string yields column 0 and true, but callers pass only
    /// non-empty letter runs.
    /// </summary>
    private static bool TryParseColumn(string text, out int column)
    {
        column = 0;
        if (text == null || text.Length > 3)
            return false;
        for (int i = 0; i < text.Length; i++)
        {
            if (!char.IsLetter(text[i]))
                return false;
            // Subtracting 'A' assumes upper-case letters, so both callers upper-case the text
            // first.
            column = column * 26 + text[i] - 'A' + 1;
        }
        if (column > 0)
            column--;
        if (column > 16383)
            return false;
        return column >= 0;
    }

    /// <summary>
    /// Scans the text once: '$' signs, then a letter run for the column, then a digit run for the
    /// row, which must end the text. Row and column are zero-based and stay -1 when absent, and the
    /// omitted flags report that at the end. For example, "$B$3" gives column 1 and row 2 with both
    /// absolute flags set, "B" sets rowOmitted, and "5" sets columnOmitted. The absolute flags are
    /// reset on entry, but the omitted flags are set only on success.
    /// </summary>
    internal static bool TryParseCellReference(string text, out int row, out int column, ref bool rowAbsolute, ref bool columnAbsolute, ref bool columnOmitted, ref bool rowOmitted)
    {
        row = -1;
        column = -1;
        rowAbsolute = false;
        columnAbsolute = false;
        if (text == null)
            return false;
        text = text.ToUpper();
        char[] chars = text.ToCharArray();
        int start = 0;
        int index = 0;
        while (index < chars.Length)
        {
            if (char.IsLetter(chars[index]))
            {
                // A second letter run is rejected, as in "A$B".
                if (column != -1)
                    return false;
                start = index;
                // A column or row is absolute only when a '$' directly precedes its run.
                if (index != 0 && chars[index - 1] == '$')
                    columnAbsolute = true;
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
                    rowAbsolute = true;
                while (index < chars.Length && char.IsDigit(chars[index]))
                    index++;
                // Converts the one-based row in the text to zero-based.
                row = int.Parse(text.Substring(start, index - start)) - 1;
                if (row > 1048575)
                    return false;
                // Digits must be the last thing in the text, so a column can never follow a row.
                if (index != chars.Length)
                    return false;
            }
            else
            {
                // The only other character allowed is '$', and it may be neither last nor doubled.
                if (chars[index] != '$')
                    return false;
                if (index == chars.Length - 1)
                    return false;
                if (index != 0 && chars[index - 1] == '$')
                    return false;
                index++;
            }
        }
        rowOmitted = row == -1;
        columnOmitted = column == -1;
        return true;
    }

    /// <summary>
    /// Uses the same scan as TryParseCellReference but rejects null or empty text. It also fails
    /// when the text ends in letters, so "A" is invalid while "1", "$1" and "A1" pass.
    /// </summary>
    public static bool IsValidReference(string text)
    {
        if (text == null || text == "")
            return false;
        text = text.ToUpper();
        char[] chars = text.ToCharArray();
        int start = 0;
        int column = -1;
        int row = -1;
        int index = 0;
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
    /// Each part is encoded with forceExternal and expandNames set. Any failure returns null and
    /// sets success to false.
    /// </summary>
    internal static byte[] EncodeReferenceList(Workbook2 workbook, int sheetIndex, string formula, bool withParentheses, bool allowNames, out bool success)
    {
        success = true;
        string[] parts = formula.Split(new char[] { ',' });
        for (int i = 0; i < parts.Length; i++)
            parts[i] = parts[i].Trim();
        // Only the first part can carry the leading '='.
        if (parts.Length > 0 && parts[0][0] == '=')
            parts[0] = parts[0].Substring(1);

        // Allows 12 bytes per part: 11 for the largest fixed-size token plus one separator byte.
        // The extra 3 cover the header, including the trailing parenthesis byte, since n parts
        // need only n-1 separators.
        byte[] buffer = new byte[12 * parts.Length + 3];
        buffer[0] = 41;
        int position = 3;
        for (int i = 0; i < parts.Length; i++)
        {
            byte[] token = EncodeReference(workbook, sheetIndex, parts[i], true, allowNames, true, out success);
            if (!success)
                return null;
            Array.Copy(token, 0, buffer, position, token.Length);
            position += token.Length;
            // A separator byte follows every token after the first, giving postfix order. For
            // example, "A1,B2,C3" becomes A1, B2, 16, C3, 16.
            if (i > 0)
            {
                buffer[position] = 16;
                position++;
            }
        }
        if (withParentheses)
        {
            buffer[position] = 21;
            position++;
        }
        int headerLength = withParentheses ? 4 : 3;
        // The length written at bytes 1-2 excludes the three header bytes and, when present, the
        // trailing parenthesis byte. For example, two 7-byte tokens plus a separator and
        // parentheses give position 19 and length 15, the same as without parentheses.
        Array.Copy(BitConverter.GetBytes((ushort)(position - headerLength)), 0, buffer, 1, 2);
        // Trims the buffer to the bytes actually written.
        byte[] result = new byte[position];
        Array.Copy(buffer, 0, result, 0, position);
        return result;
    }

    /// <summary>
    /// Resolves the sheet first, then tries a range, then a single cell, then a defined name. A bad
    /// sheet or cell syntax throws FormulaException, while an unresolvable name only sets success
    /// to false.
    /// </summary>
    internal static byte[] EncodeReference(Workbook2 workbook, int sheetIndex, string reference, bool forceExternal, bool allowNames, bool expandNames, out bool success)
    {
        int sheet = -1;
        int externSheet = -1;
        int bookIndex = -1;
        success = true;
        if (reference[0] == '=')
            reference = reference.Substring(1);

        Regex regex = new Regex(RecordTableEnumerator.b("", StringKey));
        Match sheetMatch = regex.Match(reference);
        bool hasSheet = false;
        if (sheetMatch.Success)
        {
            hasSheet = true;
            // The text before the match is the sheet name, and surrounding single quotes are
            // removed.
            string sheetName = reference.Substring(0, sheetMatch.Index).Trim();
            if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
                if (string.IsNullOrEmpty(sheetName))
                    throw new FormulaException(ErrorCode3.SheetNotFound, RecordTableEnumerator.b("", StringKey));
            }
            // The lookup returns the extern-sheet index, book index and sheet index in that order.
            // An extern-sheet index of -1 means the sheet is unknown.
            int[] indexes = ValueConverter.amju(workbook, sheetName);
            externSheet = indexes[0];
            bookIndex = indexes[1];
            sheet = indexes[2];
            if (externSheet == -1)
                throw new FormulaException(ErrorCode3.SheetNotFound, RecordTableEnumerator.b("", StringKey));
            sheetIndex = sheet;
            // The reference resumes one character past the start of the match.
            reference = reference.Substring(sheetMatch.Index + 1).Trim();
        }
        else
        {
            // Without a prefix, the book comes from workbook.tdw(), and the extern-sheet index is
            // looked up for the caller's sheetIndex.
            bookIndex = workbook.tdw();
            externSheet = workbook.tds().mfa(workbook.tdw(), sheetIndex);
        }

        regex = new Regex(RecordTableEnumerator.b("", StringKey));
        Match rangeMatch = regex.Match(reference);
        int row = 0;
        int column = 0;
        bool columnOmitted = false;
        bool rowOmitted = false;
        bool rowAbsolute = false;
        bool columnAbsolute = false;
        bool parsed = true;
        byte[] result = null;

        if (rangeMatch.Success)
        {
            // The 11-byte layout holds the extern sheet at bytes 1-2, the first and last rows at
            // bytes 3-4 and 5-6, and the first and last columns at bytes 7 and 9. Bytes 8 and 10
            // stay zero.
            if (hasSheet || forceExternal)
            {
                result = new byte[11];
                result[0] = 59;
                Array.Copy(BitConverter.GetBytes((ushort)externSheet), 0, result, 1, 2);
                string first = reference.Substring(0, rangeMatch.Index).Trim();
                parsed = TryParseCellReference(first, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnOmitted, ref rowOmitted);
                if (!parsed)
                    throw new FormulaException(ErrorCode3.InvalidReference, RecordTableEnumerator.b("", StringKey));
                // An omitted first row or column stays 0, while an omitted last row becomes 65535
                // and an omitted last column 255. For example, "B:D" covers rows 0 to 65535 and
                // columns 1 to 3.
                if (!rowOmitted)
                    Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, 3, 2);
                if (!columnOmitted)
                    result[7] = (byte)column;

                string last = reference.Substring(rangeMatch.Index + 1).Trim();
                parsed = TryParseCellReference(last, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnOmitted, ref rowOmitted);
                if (!parsed)
                    throw new FormulaException(ErrorCode3.InvalidReference, RecordTableEnumerator.b("", StringKey));
                if (rowOmitted)
                    Array.Copy(BitConverter.GetBytes((ushort)65535), 0, result, 5, 2);
                else
                    Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, 5, 2);
                result[9] = columnOmitted ? (byte)255 : (byte)column;
                return result;
            }

            // The 9-byte local form has no sheet field: rows at bytes 1-2 and 3-4, columns at
            // bytes 5 and 7.
            result = new byte[9];
            result[0] = 37;
            string firstCell = reference.Substring(0, rangeMatch.Index).Trim();
            parsed = TryParseCellReference(firstCell, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnOmitted, ref rowOmitted);
            if (!parsed)
                throw new FormulaException(ErrorCode3.InvalidReference, RecordTableEnumerator.b("", StringKey));
            if (!rowOmitted)
                Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, 1, 2);
            if (!columnOmitted)
                result[5] = (byte)column;

            string lastCell = reference.Substring(rangeMatch.Index + 1).Trim();
            parsed = TryParseCellReference(lastCell, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnOmitted, ref rowOmitted);
            if (!parsed)
                throw new FormulaException(ErrorCode3.InvalidReference, RecordTableEnumerator.b("", StringKey));
            if (rowOmitted)
                Array.Copy(BitConverter.GetBytes((ushort)65535), 0, result, 3, 2);
            else
                Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, 3, 2);
            result[7] = columnOmitted ? (byte)255 : (byte)column;
            return result;
        }

        // A single cell needs both a row and a column. Anything else, such as "A" alone, falls
        // through to the name path.
        parsed = TryParseCellReference(reference, out row, out column, ref rowAbsolute, ref columnAbsolute, ref columnOmitted, ref rowOmitted);
        if (parsed && !columnOmitted && !rowOmitted)
        {
            if (hasSheet || forceExternal)
            {
                // The 7-byte form has the extern sheet at bytes 1-2, the row at 3-4 and the column
                // at 5. The 5-byte form below drops the sheet field.
                result = new byte[7];
                result[0] = 58;
                Array.Copy(BitConverter.GetBytes((ushort)externSheet), 0, result, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, 3, 2);
                result[5] = (byte)column;
                return result;
            }
            result = new byte[5];
            result[0] = 36;
            Array.Copy(BitConverter.GetBytes((ushort)row), 0, result, 1, 2);
            result[3] = (byte)column;
            return result;
        }

        // Callers that disallow names get success false for text that is neither a cell nor a
        // range.
        if (!allowNames)
        {
            success = false;
            return null;
        }
        // Strips the single quotes from a quoted name.
        if (reference.Length > 0 && reference[0] == '\'')
            reference = reference.Substring(1, reference.Length - 2);

        // Names from another book are built by CellAddressParser.BuildNameRecord, not looked up
        // here.
        if (bookIndex != workbook.tdw())
            return CellAddressParser.BuildNameRecord(workbook, bookIndex, externSheet, sheetIndex, reference, OperandKind2.Reference, default(TextAlignment2));

        // Searches with the resolved sheet only when a prefix was given, and with -1 otherwise.
        sheetIndex = hasSheet ? sheetIndex : -1;
        int nameIndex = workbook.tcs().qqi(reference, sheetIndex);
        if (nameIndex == -1)
        {
            success = false;
            return null;
        }
        // A name is usable only if aafy returns a range. Otherwise the call fails softly.
        CellReference4 name = workbook.tcs().qqj(nameIndex);
        CellRange3 range = name.aafy();
        if (range == null)
        {
            success = false;
            return null;
        }
        if (hasSheet)
        {
            result = new byte[7];
            result[0] = 57;
            Array.Copy(BitConverter.GetBytes((ushort)externSheet), 0, result, 1, 2);
            // The name index is stored one-based.
            Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, result, 3, 2);
            return result;
        }
        // When expandNames is set, the bytes from aafv replace the short name token.
        if (expandNames)
            return name.aafv();
        result = new byte[5];
        result[0] = 35;
        Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, result, 1, 2);
        return result;
    }
}
