/*
 * Encodes cell references, areas, comma-separated range lists and defined names from formula text
 * into tokenised byte records for a workbook, and validates reference strings and string-record
 * headers. Text parsing flows from IsValidCellReference and TryParseCellRange down to
 * TryParseColumn; BuildRangeListBytes calls BuildFormulaRecord once per comma-separated part and
 * joins the results. BuildFormulaRecord resolves any sheet prefix against the workbook, then tries
 * an area, then a single cell, and only then a defined name. Row and column limits are 1048575 and
 * 16383, both zero-based.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

class SpreadsheetRecordCodec
{
    #region Shared Functions

    internal static bool ValidateRecordHeader(byte[] targetBytes, int pos)
    {
        // The expected length defaults to the whole array; with pos set to -1 it is read from a
        // 32-bit prefix instead, and the header is taken to start at offset 4.
        int len = targetBytes.Length;
        if (pos == -1)
        {
            len = BitConverter.ToInt32(targetBytes, 0);
            pos = 4;
        }

        if (targetBytes[pos] != 0x17) return false;

        // The record is one tag byte, a 16-bit character count and two bytes per character, so a
        // count of 5 requires a length of 5 * 2 + 3 = 13.
        int strLen = BitConverter.ToUInt16(targetBytes, pos + 1);
        return (len == strLen * 2 + 3);
    }

    #endregion

    #region Internal Functions

    /// <summary>
    /// Reads letters as base-26 digits where A is 1, then shifts the result to zero-based: "AB"
    /// gives 1 * 26 + 2 = 28, stored as 27. Only uppercase input gives correct values, because each
    /// letter is measured from 'A'.
    /// </summary>
    private static bool TryParseColumn(string name, out int column)
    {
        column = 0;
        if (name == null) return false;
        if (name.Length > 3) return false;

        for (int i = 0; i < name.Length; i++)
        {
            if (!char.IsLetter(name[i])) return false;
            column = column * 26 + (name[i] - 0x41 + 1);
        }
        if (column > 0) column = column - 1;
        // "XFD" gives 24 * 676 + 6 * 26 + 4 = 16384, stored as 16383, the highest column accepted;
        // longer names are already rejected above.
        if (column > 16383) return false;
        return column >= 0;
    }

    /// <summary>
    /// Parses one end of a range, which may be a full cell, letters only (noRow) or digits only
    /// (noColumn); "$" before a part marks it absolute. The absolute flags are reset here, while
    /// noRow and noColumn are set only on success. An empty string succeeds with both flags true.
    /// </summary>
    internal static bool TryParseCellRange(string reference, out int row, out int column, ref bool rowAbsolute, ref bool columnAbsolute, ref bool noColumn, ref bool noRow)
    {
        row = -1;
        column = -1;
        rowAbsolute = false;
        columnAbsolute = false;
        if (reference == null) return false;

        // Uppercasing first lets TryParseColumn measure every letter from 'A'.
        reference = reference.ToUpper();
        char[] cs = reference.ToCharArray();
        int start = 0;
        int pos = 0;

        while (pos < cs.Length)
        {
            if (char.IsLetter(cs[pos]))
            {
                // A second run of letters, as in "A1B", fails here because a column has already
                // been parsed.
                if (column != -1) return false;

                start = pos;
                if (pos != 0 && cs[pos - 1] == '$') columnAbsolute = true;
                for (; pos < cs.Length; pos++)
                {
                    if (!char.IsLetter(cs[pos])) break;        // Get letters.
                }

                if (!TryParseColumn(reference.Substring(start, pos - start), out column)) return false;
            }
            else if (char.IsDigit(cs[pos]))
            {
                if (row != -1) return false;

                start = pos;
                if (pos != 0 && cs[pos - 1] == '$') rowAbsolute = true;
                for (; pos < cs.Length; pos++)
                {
                    if (!char.IsDigit(cs[pos])) break;
                }

                // Stored zero-based, so "$12" gives row 11; a digit run too long for an int makes
                // int.Parse throw instead of returning false.
                row = int.Parse(reference.Substring(start, pos - start)) - 1;
                if (row > 1048575) return false;

                // The row number must end the reference.
                if (pos != cs.Length) return false;
            }
            else if (cs[pos] == '$')
            {
                // A trailing "$" or a doubled "$$" is rejected; otherwise the loop just skips the
                // sign, and the part that follows checks the previous character to set its
                // absolute flag.
                if (pos == cs.Length - 1) return false;
                if (pos != 0 && cs[pos - 1] == '$') return false;
                pos = pos + 1;
            }
            else
            {
                return false;
            }
        }

        noRow = row == -1;
        noColumn = column == -1;
        return true;
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Validate if a string is a reference like "A1".
    /// </summary>
    public static bool IsValidCellReference(string reference)
    {
        // Uses the same scan as TryParseCellRange, except that letters must be followed by digits
        // and no position or absolute flags are reported.
        if (reference == null) return false;
        if (reference == "") return false;

        reference = reference.ToUpper();
        char[] cs = reference.ToCharArray();
        int start = 0;
        int colIndex = -1;
        int rowIndex = -1;
        int pos = 0;

        while (pos < cs.Length)
        {
            if (char.IsLetter(cs[pos]))
            {
                if (colIndex != -1) return false;

                start = pos;
                for (; pos < cs.Length; pos++)
                {
                    if (!char.IsLetter(cs[pos])) break;        // Get letters.
                }

                if (!TryParseColumn(reference.Substring(start, pos - start), out colIndex)) return false;

                // A column without a row is not a cell reference.
                if (pos == cs.Length) return false;
            }
            else if (char.IsDigit(cs[pos]))
            {
                if (rowIndex != -1) return false;

                start = pos;
                for (; pos < cs.Length; pos++)
                {
                    if (!char.IsDigit(cs[pos])) break;
                }

                rowIndex = int.Parse(reference.Substring(start, pos - start)) - 1;
                if (rowIndex > 1048575) return false;
                if (pos != cs.Length) return false;
            }
            else if (cs[pos] == '$')
            {
                if (pos == cs.Length - 1) return false;
                if (pos != 0 && cs[pos - 1] == '$') return false;
                pos = pos + 1;
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Every part is encoded with 3D references and with names expanded, and the first failing part
    /// makes the whole call return null with success false. The result is a tag byte, a 16-bit
    /// length that counts the parts and the operators, the part bytes, and an optional closing
    /// byte.
    /// </summary>
    internal static byte[] BuildRangeListBytes(Workbook2 workbook, int sheetIndex, string formula, bool addParentheses, bool allowNames, out bool success)
    {
        success = true;
        string[] parts = formula.Split(',');

        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = parts[i].Trim();
        }

        // Only the first part can carry the leading '=' because the text is split on commas.
        if (parts.Length > 0 && parts[0][0] == '=')
        {
            // Remove '='.
            parts[0] = parts[0].Substring(1);
        }

        ArrayList parsedParts = new ArrayList();
        int outputLength = 0;

        for (int i = 0; i < parts.Length; i++)
        {
            byte[] part = BuildFormulaRecord(workbook, sheetIndex, parts[i], true, allowNames, true, out success);
            if (!success) return null;

            parsedParts.Add(part);
            outputLength = outputLength + part.Length;

            // Room for the union operator.
            if (i > 0) outputLength = outputLength + 1;
        }

        int extra = addParentheses ? 1 : 0;
        byte[] targetBytes = new byte[3 + outputLength + extra];

        targetBytes[0] = 0x29;
        Array.Copy(BitConverter.GetBytes((ushort)outputLength), 0, targetBytes, 1, 2);

        int pos = 3;

        for (int partCount = 0; partCount < parsedParts.Count; partCount++)
        {
            byte[] part = (byte[])parsedParts[partCount];
            Array.Copy(part, 0, targetBytes, pos, part.Length);
            pos = pos + part.Length;

            if (partCount > 0)
            {
                targetBytes[pos] = 0x10;
                pos = pos + 1;
            }
        }

        if (addParentheses)
        {
            // The closing byte sits after the counted region, so the length field at offsets 1 and
            // 2 does not include it.
            targetBytes[pos] = 0x15;
        }

        return targetBytes;
    }

    /// <summary>
    /// Throws FormulaException for an unknown sheet or a malformed area. A name that is disallowed,
    /// unknown or has no range returns null with success false. Areas and cells come back as
    /// fixed-size records; 3D forms add a 16-bit extern sheet index after the tag.
    /// </summary>
    internal static byte[] BuildFormulaRecord(Workbook2 workbook, int sheetIndex, string formula, bool use3DReference, bool allowNames, bool expandName, out bool success)
    {
        int externSheetIndex = -1;
        int bookIndex = -1;
        success = true;

        if (formula[0] == '=')
        {
            // Remove '='.
            formula = formula.Substring(1);
        }

        Regex sheetNameRegex = new Regex(RecordTableEnumerator.b("", 0));
        Match m = sheetNameRegex.Match(formula);
        bool hasSheet = false;

        // Text before the match is the sheet name; after resolution, the formula keeps only the
        // text following the match.
        if (m.Success)
        {
            hasSheet = true;
            string sheetName = formula.Substring(0, m.Index).Trim();
            if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
                if (sheetName == null || sheetName == "")
                {
                    throw new FormulaException(ErrorCode3.InvalidSheet, RecordTableEnumerator.b("", 0));
                }
            }

            // The result gives the extern sheet index at [0], the book index at [1] and the sheet
            // index at [2]; an extern index of -1 means the sheet was not found.
            int[] sheetInfo = ValueConverter.amju(workbook, sheetName);
            externSheetIndex = sheetInfo[0];
            bookIndex = sheetInfo[1];
            if (externSheetIndex == -1)
            {
                throw new FormulaException(ErrorCode3.InvalidSheet, RecordTableEnumerator.b("", 0));
            }

            sheetIndex = sheetInfo[2];
            formula = formula.Substring(m.Index + 1).Trim();
        }
        else
        {
            // Without a sheet prefix, the reference belongs to the current book, and the sheet
            // index passed in is mapped to its extern index.
            bookIndex = workbook.tdw();
            externSheetIndex = workbook.tds().mfa(workbook.tdw(), sheetIndex);
        }

        Regex areaRegex = new Regex(RecordTableEnumerator.b("", 0));
        Match areaMatch = areaRegex.Match(formula);
        byte[] res = null;

        if (areaMatch.Success)
        {
            // Area reference.
            int row1;
            int col1;
            int row2;
            int col2;
            bool row1Absolute = false;
            bool col1Absolute = false;
            bool noColumn1 = false;
            bool noRow1 = false;
            bool row2Absolute = false;
            bool col2Absolute = false;
            bool noColumn2 = false;
            bool noRow2 = false;

            string first = formula.Substring(0, areaMatch.Index).Trim();
            string second = formula.Substring(areaMatch.Index + 1).Trim();

            if (!TryParseCellRange(first, out row1, out col1, ref row1Absolute, ref col1Absolute, ref noColumn1, ref noRow1))
            {
                throw new FormulaException(ErrorCode3.InvalidReference, RecordTableEnumerator.b("", 0));
            }
            if (!TryParseCellRange(second, out row2, out col2, ref row2Absolute, ref col2Absolute, ref noColumn2, ref noRow2))
            {
                throw new FormulaException(ErrorCode3.InvalidReference, RecordTableEnumerator.b("", 0));
            }
            // Both ends must have the same shape, so "A:B" and "1:3" pass, while "A1:B" fails.
            if (noColumn1 != noColumn2 || noRow1 != noRow2)
            {
                throw new FormulaException(ErrorCode3.InvalidReference, RecordTableEnumerator.b("", 0));
            }

            // Field offsets are relative to metStart: first row at +0 and last row at +4 (4 bytes
            // each), first column at +8 and last column at +10 (2 bytes each).
            int metStart = 1;
            if (hasSheet || use3DReference)
            {
                // 3D area.
                res = new byte[15];
                res[0] = 0x3B;
                Array.Copy(BitConverter.GetBytes((ushort)externSheetIndex), 0, res, 1, 2);
                metStart = 3;
            }
            else
            {
                // 2D area.
                res = new byte[13];
                res[0] = 0x25;
            }

            // The fields not written keep the array's zero default, so a row span runs from column
            // 0 to 16383 and a column span from row 0 to 1048575.
            if (noColumn1)
            {
                // Whole rows.
                ValueCodec.WriteIntOffset(res, metStart, row1, 0, row1Absolute, false);
                ValueCodec.WriteIntOffset(res, metStart + 4, row2, 0, row2Absolute, false);
                ValueCodec.WriteShortColumn(res, metStart + 10, 16383, 0, col2Absolute, false);
            }
            else if (noRow1)
            {
                // Whole columns.
                ValueCodec.WriteIntOffset(res, metStart + 4, 1048575, 0, row2Absolute, false);
                ValueCodec.WriteShortColumn(res, metStart + 8, col1, 0, col1Absolute, false);
                ValueCodec.WriteShortColumn(res, metStart + 10, col2, 0, col2Absolute, false);
            }
            else
            {
                ValueCodec.WriteIntOffset(res, metStart, row1, 0, row1Absolute, false);
                ValueCodec.WriteIntOffset(res, metStart + 4, row2, 0, row2Absolute, false);
                ValueCodec.WriteShortColumn(res, metStart + 8, col1, 0, col1Absolute, false);
                ValueCodec.WriteShortColumn(res, metStart + 10, col2, 0, col2Absolute, false);
            }

            return res;
        }

        int row = 0;
        int col = 0;
        bool rowAbsolute = false;
        bool colAbsolute = false;
        bool noColumn = false;
        bool noRow = false;
        bool isCell = TryParseCellRange(formula, out row, out col, ref rowAbsolute, ref colAbsolute, ref noColumn, ref noRow);

        // A bare column or bare row that is not part of an area is treated as a name, not as a
        // cell.
        if (isCell && !noColumn && !noRow)
        {
            if (hasSheet || use3DReference)
            {
                // 3D cell ref.
                res = new byte[9];
                res[0] = 0x3A;
                Array.Copy(BitConverter.GetBytes((ushort)externSheetIndex), 0, res, 1, 2);
                ValueCodec.WriteIntOffset(res, 3, row, 0, rowAbsolute, false);
                ValueCodec.WriteShortColumn(res, 7, col, 0, colAbsolute, false);
                return res;
            }

            // 2D cell ref.
            res = new byte[7];
            res[0] = 0x24;
            ValueCodec.WriteIntOffset(res, 1, row, 0, rowAbsolute, false);
            ValueCodec.WriteShortColumn(res, 5, col, 0, colAbsolute, false);
            return res;
        }

        // Defined name.
        if (!allowNames)
        {
            success = false;
            return null;
        }

        // A quoted name loses its first and last characters, with no check that the last one is a
        // quote.
        if (formula.Length > 0 && formula[0] == '\'')
        {
            formula = formula.Substring(1, formula.Length - 2);
        }

        // Names in another book are encoded by FormulaEncoder with the resolved book, extern sheet
        // and sheet indexes.
        if (bookIndex != workbook.tdw())
        {
            return FormulaEncoder.EncodeExternalSheet(workbook, bookIndex, externSheetIndex, sheetIndex, formula, OperandKind2.Reference, TextAlignment2.General);
        }

        // With no sheet prefix, the lookup gets -1 instead of the caller's sheet index.
        sheetIndex = hasSheet ? sheetIndex : -1;
        int nameIndex = workbook.tcs().qqi(formula, sheetIndex);
        if (nameIndex == -1)
        {
            success = false;
            return null;
        }

        CellReference4 name = workbook.tcs().qqj(nameIndex);
        CellRange3 nameRange = name.aafy();
        if (nameRange == null)
        {
            success = false;
            return null;
        }

        if (hasSheet)
        {
            res = new byte[7];
            res[0] = 0x39;
            Array.Copy(BitConverter.GetBytes((ushort)externSheetIndex), 0, res, 1, 2);
            // NAME entry index is 1-based.
            Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, res, 3, 2);
            return res;
        }

        // When expandName is set, an unqualified name is replaced by the bytes its entry supplies,
        // not by an index token.
        if (expandName)
        {
            return name.aafv();
        }

        res = new byte[5];
        res[0] = 0x23;
        // NAME entry index is 1-based.
        Array.Copy(BitConverter.GetBytes((ushort)nameIndex + 1), 0, res, 1, 2);
        return res;
    }

    #endregion
}
