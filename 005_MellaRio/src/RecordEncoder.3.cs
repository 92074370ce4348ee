/*
 * Parses A1-style cell and range references and encodes formula operands as byte token records.
 * EncodeValueList splits a comma list and passes each piece to EncodeFormulaRecord.
 * EncodeFormulaRecord resolves an optional sheet prefix through the context, then encodes the rest
 * as a range, a single cell or a defined name, in that order. TryParseCellReference and
 * TryParseColumn do the parsing, with zero-based rows up to 1048575 and columns up to 16383.
 * IsValidReference applies similar rules but returns only a yes or no, and ValidateRecord checks a
 * record's length against a count in its header.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

internal partial class RecordEncoder
{
    /// <summary>
    /// When offset is -1, the total length is read as a 32-bit integer from the first four bytes
    /// and the record starts at byte 4; otherwise the whole array length is used. A record whose
    /// first byte is 23 is valid only if that length equals three header bytes plus two bytes per
    /// unit of the 16-bit count after it, so a count of 5 needs a length of 13. Any other first
    /// byte gives false.
    /// </summary>
    internal static bool ValidateRecord(byte[] data, int offset)
    {
        int length = data.Length;
        if (offset == -1)
        {
            length = System.BitConverter.ToInt32(data, 0);
            offset = 4;
        }
        if (data[offset] == 23)
        {
            ushort count = System.BitConverter.ToUInt16(data, offset + 1);
            return length == count * 2 + 3;
        }
        return false;
    }

    /// <summary>
    /// Reads the letters as a bijective base-26 number and returns it zero-based: "A" gives 0, "Z"
    /// 25 and "AA" 26, while "XFD" gives 24*676 + 6*26 + 4 = 16384, minus one, 16383. Letters are
    /// converted by subtracting 'A', so callers must uppercase first. More than three characters, a
    /// non-letter, or a value past 16383 (such as "ZZZ", 18277) gives false.
    /// </summary>
    private static bool TryParseColumn(String text, out int column)
    {
        column = 0;
        if (text == null) return false;
        if (text.Length > 3) return false;

        // Max column: "XFD"
        int flag = 0;
        while (flag < text.Length)
        {
            if (!Char.IsLetter(text[flag]))
            {
                return false;
            }
            column = column * 26 + text[flag] - 'A' + (1);
            flag++;
        }
        if (column > 0)
        {
            column--;
        }
        if (column > 16383)
        {
            return false;
        }
        return column >= 0;
    }

    /// <summary>
    /// Scans an optional letter run (the column) and an optional digit run (the row), each of which
    /// may be preceded by one '$' that marks it absolute. Both come back zero-based, or -1 when
    /// absent, and noRow and noColumn report the absence. For example, "$B$3" gives column 1 and
    /// row 2, both absolute, while "C" gives column 2 with noRow set. The digit run must end the
    /// string, so "1A" fails, and noRow and noColumn are written only on success.
    /// </summary>
    internal static bool TryParseCellReference(String reference, out int row, out int column,
        ref bool rowAbsolute, ref bool columnAbsolute, ref bool noColumn, ref bool noRow)
    {
        row = -1;
        column = -1;
        rowAbsolute = false;
        columnAbsolute = false;
        if (reference == null) return false;
        // Uppercasing lets TryParseColumn treat lower-case letters the same as capitals.
        reference = reference.ToUpper();
        char[] chars = reference.ToCharArray();
        int start = 0;
        int position = 0;
        while (position < chars.Length)
        {
            if (chars[position] == '$')
            {
                // A '$' must be followed by another character and cannot be doubled; its flag is
                // applied when the run after it is read.
                if (position == chars.Length - 1) return false;
                if (position != 0 && chars[position - 1] == '$') return false;
                position++;
            }
            else if (Char.IsLetter(chars[position]))
            {
                if (column != -1) return false;
                start = position;
                if (position != 0 && chars[position - 1] == '$') columnAbsolute = true;
                while (position < chars.Length && Char.IsLetter(chars[position]))
                {
                    position++;
                }
                if (!TryParseColumn(reference.Substring(start, position - start), out column)) return false;
            }
            else if (Char.IsDigit(chars[position]))
            {
                if (row != -1) return false;
                start = position;
                if (position != 0 && chars[position - 1] == '$') rowAbsolute = true;
                while (position < chars.Length && Char.IsDigit(chars[position]))
                {
                    position++;
                }
                // int.Parse throws OverflowException, rather than returning false, for a digit run
                // beyond the int range; in-range values above 1048576 are rejected just below.
                row = int.Parse(reference.Substring(start, position - start)) - 1;
                if (row > 0xfffff)
                {
                    return false;
                }
                if (position != chars.Length) return false;
            }
            else return false;
        }
        noRow = row == -1;
        noColumn = column == -1;
        return true;
    }

    /// <summary>
    /// Uses the same '$', letter and digit rules as TryParseCellReference but records no values or
    /// flags. A letter run may not end the string, so a column alone such as "A" is rejected, while
    /// a row alone such as "5" or "$5" passes. Null or empty input gives false.
    /// </summary>
    public static bool IsValidReference(String reference)
    {
        if (reference == null) return false;
        if (reference == "") return false;
        reference = reference.ToUpper();
        char[] chars = reference.ToCharArray();
        int start = 0;
        int column = -1;
        int row = -1;
        int position = 0;
        while (position < chars.Length)
        {
            if (Char.IsLetter(chars[position]))
            {
                if (column != -1) return false;
                start = position;
                while (position < chars.Length && Char.IsLetter(chars[position]))
                {
                    position++;
                }
                if (!TryParseColumn(reference.Substring(start, position - start), out column)) return false;
                if (position == chars.Length) return false;
                continue;
            }
            if (Char.IsDigit(chars[position]))
            {
                if (row != -1) return false;
                start = position;
                while (position < chars.Length && Char.IsDigit(chars[position]))
                {
                    position++;
                }
                row = int.Parse(reference.Substring(start, position - start)) - 1;
                if (row > 0xfffff)
                {
                    return false;
                }
                if (position != chars.Length) return false;
                continue;
            }
            if (chars[position] != '$') return false;
            if (position == chars.Length - 1) return false;
            if (position != 0 && chars[position - 1] == '$') return false;
            position++;
        }
        return true;
    }

    /// <summary>
    /// Trims each comma-separated piece, drops a leading '=' from the first, and encodes every
    /// piece sheet-qualified with names inlined. If any piece fails, success is false and null is
    /// returned. The result is byte 41, a 16-bit length, the pieces with separators, and an
    /// optional closing byte 21.
    /// </summary>
    internal static byte[] EncodeValueList(FormulaContext context, int sheetIndex, string formula, bool inParentheses,
                             bool allowNames, out bool success)
    {
        success = true;
        String[] formulas = formula.Split(new Char[] { ',' });

        for (int pos = 0; pos < formulas.Length; pos++)
        {
            formulas[pos] = formulas[pos].Trim();
        }
        // The first piece must be non-empty here, since its first character is read.
        if (formulas.Length > 0 && formulas[0][0] == '=')
        {
            formulas[0] = formulas[0].Substring(1);
        }
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        int num = 0;
        int index3 = 0;
        while (index3 < formulas.Length)
        {
            String item = formulas[index3];
            byte[] bytes = EncodeFormulaRecord(context, sheetIndex, item, true, allowNames, true, out success);
            if (!success)
                return (System.Byte[])null;
            arrayList.Add(bytes);
            // num counts the piece bytes plus one separator for every piece after the first; three
            // 9-byte pieces give 27 + 2 = 29.
            num += bytes.Length;
            if (index3 > 0)
                num++;
            ++index3;
        }
        // Three header bytes, then the body, plus one byte when inParentheses; the stored 16-bit
        // length covers only the body.
        byte[] source = new byte[3 + num + (inParentheses ? 1 : 0)];
        source[0] = 41;
        System.Array.Copy(System.BitConverter.GetBytes((System.UInt16)num), 0, source, 1, 2);
        int offset = 3;
        for (int index4 = 0; index4 < arrayList.Count; ++index4)
        {
            byte[] sourceArray = (byte[])arrayList[index4];
            System.Array.Copy(sourceArray, 0, source, offset, sourceArray.Length);
            offset += sourceArray.Length;
            // Separator 16 follows each piece from the second on, so pieces A, B, C are laid out
            // as A B 16 C 16.
            if (index4 > 0)
                source[offset++] = 16;
        }
        if (inParentheses)
            source[offset] = 21;
        return source;
    }

    /// <summary>
    /// Strips a leading '=', splits off an optional sheet prefix, then tries a range, a single cell
    /// and a defined name in turn. A bad sheet name or range end throws FormulaException. Success
    /// is false with null only when a non-cell is given and names are not allowed, or when the name
    /// is missing or has no cell block.
    /// </summary>
    internal static byte[] EncodeFormulaRecord(FormulaContext context, int sheetIndex, string formula, bool useSheetReference,
                              bool allowNames, bool inlineName, out bool success)
    {
        int sheetNumber = -1;
        int externSheetIndex = -1;
        int bookIndex = -1;
        success = true;
        if (formula[0] == '=')
        {
            formula = formula.Substring(1);
        }

        System.Text.RegularExpressions.Regex regex1 = new System.Text.RegularExpressions.Regex(string.Empty);
        System.Text.RegularExpressions.Match match1 = regex1.Match(formula);
        bool hasSheetName = false;
        // On a match, the text before the match index is the sheet name and the text after it,
        // skipping one character, is the rest of the formula. Surrounding single quotes are
        // removed from the name, and a quoted empty name throws.
        if (match1.Success)
        {
            hasSheetName = true;
            string sheetname = formula.Substring(0, match1.Index).Trim();
            if (sheetname[0] == '\'' && sheetname[sheetname.Length - 1] == '\'')
            {
                sheetname = sheetname.Substring(1, sheetname.Length - 2);
                if (sheetname.Length == 0)
                {
                    throw new FormulaException(ErrorCode.InvalidSheetName, string.Empty);
                }
            }
            // ResolveSheet yields the extern sheet index, the book index and the sheet number in
            // that order, and an extern index of -1 means the sheet was not resolved. sheetIndex
            // is then replaced so that later name lookups use the named sheet.
            int[] sheetInfo = ValueConverter.ResolveSheet(context, sheetname);
            externSheetIndex = sheetInfo[0];
            bookIndex = sheetInfo[1];
            sheetNumber = sheetInfo[2];
            if (externSheetIndex == -1)
            {
                throw new FormulaException(ErrorCode.InvalidSheetName, string.Empty);
            }
            sheetIndex = sheetNumber;
            formula = formula.Substring(match1.Index + 1).Trim();
        }
        else
        {
            // Without a prefix, the local book is used and the extern sheet index is looked up for
            // the caller's sheetIndex.
            bookIndex = context.GetLocalBookIndex();
            externSheetIndex = context.GetExternSheets().FindSheetIndex(context.GetLocalBookIndex(), sheetIndex);
        }

        byte[] numArray = (byte[])null;
        System.Text.RegularExpressions.Regex regex2 = new System.Text.RegularExpressions.Regex(string.Empty);
        System.Text.RegularExpressions.Match match2 = regex2.Match(formula);
        // Both range ends are parsed separately and must agree on which part is missing, so "A:C"
        // and "1:3" pass but "A1:C" throws.
        if (match2.Success)
        {
            string s = formula.Substring(0, match2.Index).Trim();
            string str = formula.Substring(match2.Index + 1).Trim();
            int row1;
            int column1;
            bool rowAbsolute1 = false;
            bool colAbsolute1 = false;
            bool noColumn1 = false;
            bool noRow1 = false;
            if (!TryParseCellReference(s, out row1, out column1, ref rowAbsolute1, ref colAbsolute1, ref noColumn1, ref noRow1))
            {
                throw new FormulaException(ErrorCode.InvalidReference, string.Empty);
            }
            int row2;
            int column2;
            bool rowAbsolute2 = false;
            bool colAbsolute2 = false;
            bool noColumn2 = false;
            bool noRow2 = false;
            if (!TryParseCellReference(str, out row2, out column2, ref rowAbsolute2, ref colAbsolute2, ref noColumn2, ref noRow2))
            {
                throw new FormulaException(ErrorCode.InvalidReference, string.Empty);
            }
            if (noColumn1 != noColumn2 || noRow1 != noRow2)
            {
                throw new FormulaException(ErrorCode.InvalidReference, string.Empty);
            }
            int offset = 1;
            // After the type byte, plus the 16-bit extern sheet index when sheet-qualified, the
            // layout is first row (4 bytes) at offset, last row at offset+4, first column (2
            // bytes) at offset+8 and last column at offset+10, giving 13 or 15 bytes.
            if (hasSheetName || useSheetReference)
            {
                numArray = new byte[15];
                numArray[0] = (byte)59;
                System.Array.Copy(System.BitConverter.GetBytes((ushort)externSheetIndex), 0, numArray, 1, 2);
                offset = 3;
            }
            else
            {
                numArray = new byte[13];
                numArray[0] = (byte)37;
            }
            // For whole rows, the first column stays 0 from array initialisation and the last
            // column is 16383, using the second end's absolute flag; for whole columns, the first
            // row stays 0 and the last row is 1048575. Unqualified "$A:C" gives type 37, rows 0
            // and 1048575, and columns 0 and 2.
            if (noColumn1)
            {
                ExternalNameResolver.WriteRow(numArray, offset, row1, 0, rowAbsolute1, false);
                ExternalNameResolver.WriteRow(numArray, offset + 4, row2, 0, rowAbsolute2, false);
                ExternalNameResolver.WriteColumn(numArray, offset + 10, 16383, 0, colAbsolute2, false);
            }
            else if (noRow1)
            {
                ExternalNameResolver.WriteRow(numArray, offset + 4, 1048575, 0, rowAbsolute2, false);
                ExternalNameResolver.WriteColumn(numArray, offset + 8, column1, 0, colAbsolute1, false);
                ExternalNameResolver.WriteColumn(numArray, offset + 10, column2, 0, colAbsolute2, false);
            }
            else
            {
                ExternalNameResolver.WriteRow(numArray, offset, row1, 0, rowAbsolute1, false);
                ExternalNameResolver.WriteRow(numArray, offset + 4, row2, 0, rowAbsolute2, false);
                ExternalNameResolver.WriteColumn(numArray, offset + 8, column1, 0, colAbsolute1, false);
                ExternalNameResolver.WriteColumn(numArray, offset + 10, column2, 0, colAbsolute2, false);
            }
            return numArray;
        }

        int row = 0;
        int column = 0;
        bool rowAbsolute = false;
        bool colAbsolute = false;
        bool noColumn = false;
        bool noRow = false;
        // A single cell needs both a row and a column. Sheet-qualified, it is 9 bytes of type 58
        // with the extern index, the row at byte 3 and the column at byte 7; otherwise it is 7
        // bytes of type 36 with the row at 1 and the column at 5. "B3" gives row 2 and column 1.
        bool parsed = TryParseCellReference(formula, out row, out column, ref rowAbsolute, ref colAbsolute, ref noColumn, ref noRow);
        if (parsed && !noColumn && !noRow)
        {
            if (hasSheetName || useSheetReference)
            {
                numArray = new byte[9];
                numArray[0] = (byte)58;
                System.Array.Copy(System.BitConverter.GetBytes((ushort)externSheetIndex), 0, numArray, 1, 2);
                ExternalNameResolver.WriteRow(numArray, 3, row, 0, rowAbsolute, false);
                ExternalNameResolver.WriteColumn(numArray, 7, column, 0, colAbsolute, false);
            }
            else
            {
                numArray = new byte[7];
                numArray[0] = (byte)36;
                ExternalNameResolver.WriteRow(numArray, 1, row, 0, rowAbsolute, false);
                ExternalNameResolver.WriteColumn(numArray, 5, column, 0, colAbsolute, false);
            }
            return numArray;
        }

        // Any text that is not a complete cell or range is treated as a defined name.
        if (!allowNames)
        {
            success = false;
            return (System.Byte[])null;
        }
        // A leading quote causes both the first and the last characters to be dropped.
        if (formula.Length > 0 && formula[0] == '\'')
        {
            formula = formula.Substring(1, formula.Length - 2);
        }
        // Names in another book are encoded by RecordBuilder, with the token and page parsers
        // passed in.
        if (bookIndex != context.GetLocalBookIndex())
        {
            return RecordBuilder.BuildExternalReference(context, bookIndex, externSheetIndex, sheetIndex, formula, TokenParser.ParseToken, PageSource.Parse);
        }

        // Without a sheet prefix, the name lookup uses -1 instead of the caller's sheet index.
        if (!hasSheetName)
        {
            sheetIndex = -1;
        }
        int nameIndex = context.GetNames().IndexOf(formula, sheetIndex);
        if (nameIndex == -1)
        {
            success = false;
            return (System.Byte[])null;
        }
        Cell name = context.GetNames().GetName(nameIndex);
        CellBlock block = name.GetCellBlock();
        if (block == null)
        {
            success = false;
            return (System.Byte[])null;
        }
        byte[] source;
        // Sheet-qualified names are 7 bytes of type 57 with the extern index and a one-based name
        // index at byte 3. The cast applies to nameIndex alone, so the sum is an int and only two
        // of its four bytes are copied.
        if (hasSheetName)
        {
            source = new byte[7];
            source[0] = (byte)57;
            System.Array.Copy(System.BitConverter.GetBytes((ushort)externSheetIndex), 0, source, 1, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)nameIndex + 1), 0, source, 3, 2);
            return source;
        }
        // Otherwise a 5-byte type 35 record holds the one-based index, unless inlineName is set,
        // in which case the name's own token bytes are returned as GetTokens gives them.
        if (!inlineName)
        {
            source = new byte[5];
            source[0] = (byte)35;
            System.Array.Copy(System.BitConverter.GetBytes((ushort)nameIndex + 1), 0, source, 1, 2);
            return source;
        }
        return name.GetTokens();
    }

    /// <summary>
    /// The members shown alongside this constructor are all static, and none of them reads instance
    /// state.
    /// </summary>
    public RecordEncoder()
    {
    }
}
