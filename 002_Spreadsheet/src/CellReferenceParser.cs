/*
 * Rewrites A1-style cell and range references in formula text after rows or columns are inserted
 * into or deleted from a sheet, and parses range references into zero-based indexes. The interface
 * method sends single cells to ConvertVariable and ranges to ConvertArray. Both converters split
 * off an optional sheet prefix and check that the reference points at the changed sheet. They then
 * parse the address with the shared regex, shift it as ReferenceShiftInfo describes, and rebuild
 * the text with FormatCellAddress. Null comes back both for unparsable input and for references
 * the shift does not touch, while "#REF!" replaces cells that were deleted or pushed past column
 * ZZ.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Spire.Spreadsheet.Forms;

internal class CellReferenceParser : IReferenceTranslator
{
    private const string INVALID_CELL_NAME = "Invalid cell name.";
    /// <summary>
    /// Matches one or two uppercase letters and then digits, each optionally preceded by "$". There
    /// is no IgnoreCase option, so lowercase addresses fail to match. The pattern is not anchored
    /// at the end, so Match takes the first address-shaped text anywhere in the string.
    /// </summary>
    private static Regex m_rxCellName = new Regex("(^|!)?(?<LeftAbsolute>\\$)?(?<ColumnCell>[A-Z]{1,2})(?<TopAbsolute>\\$)?(?<RowCell>\\d+)");
    /// <summary>
    /// Only the Array and Variable name types are converted, and any other type returns null.
    /// Context must be a ReferenceShiftInfo, or either converter returns null.
    /// </summary>
    string IReferenceTranslator.RefA1ToR1C1(string str, Spire.Spreadsheet.Forms.Formula.Operations.NameType refStyle, object Context)
    {
        switch (refStyle)
        {
            case Spire.Spreadsheet.Forms.Formula.Operations.NameType.Array:
                {
                    return this.ConvertArray(str, Context);
                }

            case Spire.Spreadsheet.Forms.Formula.Operations.NameType.Variable:
                {
                    return this.ConvertVariable(str, Context);
                }

            default:
                {
                    return null;
                }
        }
    }

    /// <summary>
    /// Shifts a single-cell reference such as "Sheet1!$B$3". The original prefix and "$" flags are
    /// kept in the rebuilt text.
    /// </summary>
    private string ConvertVariable(string str, object Context)
    {
        string prefix;
        string sheet;
        string cell;
        int column;
        int row;
        bool leftAbsolute;
        bool topAbsolute;
        if (str == null)
        {
            return null;
        }

        if (str.Length == 0)
        {
            return null;
        }

        ReferenceShiftInfo info = Context as ReferenceShiftInfo;
        if (info == null)
        {
            return null;
        }

        // Quoted sheet: for "'S 1'!B2", quoteEnd is 4, prefix is "'S 1'" with its quotes, sheet is
        // "S 1" and cell is "B2". The length test requires room for the '!' and at least one
        // address character.
        if (str[0] == '\'')
        {
            int quoteEnd = str.IndexOf('\'', 1);
            if (quoteEnd < 0 || str.Length < (quoteEnd + 3) || str[quoteEnd + 1] != '!')
            {
                return null;
            }

            prefix = str.Substring(0, quoteEnd + 1);
            sheet = str.Substring(1, quoteEnd - 1);
            cell = str.Substring(quoteEnd + 2);
        }
        else
        {
            // A reference written as an INDIRECT call returns null, so it is never shifted.
            if (str.ToUpper().StartsWith("INDIRECT"))
            {
                return null;
            }

            // Unquoted form: everything before the first '!' is both the prefix and the sheet
            // name.
            int sheetEnd = str.IndexOf('!');
            if (sheetEnd >= 0)
            {
                prefix = str.Substring(0, sheetEnd);
                sheet = prefix;
                cell = str.Substring(sheetEnd + 1);
            }
            else
            {
                prefix = null;
                sheet = null;
                cell = str;
            }
        }

        // Catches an INDIRECT that follows a sheet prefix, which the whole-string check above
        // cannot see.
        if (prefix != null && cell.ToUpper().StartsWith("INDIRECT"))
        {
            return null;
        }

        // A sheet-qualified reference is shifted only when its name equals info.Target exactly,
        // with case counted. An unqualified reference is shifted only when info.Source equals
        // info.Target.
        if (sheet != null)
        {
            if (sheet != info.Target)
            {
                return null;
            }
        }
        else if (info.Source != info.Target)
        {
            return null;
        }

        // ParseCell returns zero-based indexes, or -1 on failure. "A0" parses to row -1 and so
        // returns null.
        this.ParseCell(cell, out column, out row, out leftAbsolute, out topAbsolute);
        if (column < 0 || row < 0)
        {
            return null;
        }

        // Cells before info.Index are unchanged. Example deleting Count 2 at Index 4: row 7
        // becomes 5, while row 5 lies in the removed block and becomes -1, which leads to "#REF!".
        // Inserting adds Count to every cell at or after Index.
        if (info.Direction == ShiftDirection.Rows)
        {
            if (row < info.Index)
            {
                return null;
            }

            if (info.Action == ShiftAction.Insert)
            {
                row += info.Count;
            }
            else if ((info.Index + info.Count) <= row)
            {
                row -= info.Count;
            }
            else
            {
                row = -1;
            }
        }
        else
        {
            if (column < info.Index)
            {
                return null;
            }

            if (info.Action == ShiftAction.Insert)
            {
                column += info.Count;
            }
            else if ((info.Index + info.Count) <= column)
            {
                column -= info.Count;
            }
            else
            {
                column = -1;
            }
        }

        // Column 702 would be past ZZ, the last two-letter column. The "#REF!" result keeps the
        // sheet prefix.
        if (row < 0 || column < 0 || column >= 702)
        {
            if (prefix != null)
            {
                return prefix + "!" + "#REF!";
            }

            return "#REF!";
        }

        if (prefix != null)
        {
            return prefix + "!" + this.FormatCellAddress(column, row, leftAbsolute, topAbsolute);
        }

        return this.FormatCellAddress(column, row, leftAbsolute, topAbsolute);
    }

    /// <summary>
    /// Shifts a two-corner range such as "Sheet1!A2:C9" using the same prefix and sheet rules as
    /// ConvertVariable. The range grows or shrinks rather than only moving.
    /// </summary>
    private string ConvertArray(string str, object Context)
    {
        string prefix;
        string sheet;
        string cell;
        int firstColumn;
        int firstRow;
        int lastColumn;
        int lastRow;
        bool firstLeftAbsolute;
        bool firstTopAbsolute;
        bool lastLeftAbsolute;
        bool lastTopAbsolute;
        if (str == null)
        {
            return null;
        }

        if (str.Length == 0)
        {
            return null;
        }

        ReferenceShiftInfo info = Context as ReferenceShiftInfo;
        if (info == null)
        {
            return null;
        }

        if (str[0] == '\'')
        {
            int quoteEnd = str.IndexOf('\'', 1);
            if (quoteEnd < 0 || str.Length < (quoteEnd + 3) || str[quoteEnd + 1] != '!')
            {
                return null;
            }

            prefix = str.Substring(0, quoteEnd + 1);
            sheet = str.Substring(1, quoteEnd - 1);
            cell = str.Substring(quoteEnd + 2);
        }
        else
        {
            if (str.ToUpper().StartsWith("INDIRECT"))
            {
                return null;
            }

            int startIndex = str.IndexOf('!');
            if (startIndex >= 0)
            {
                prefix = str.Substring(0, startIndex);
                sheet = prefix;
                cell = str.Substring(startIndex + 1);
            }
            else
            {
                prefix = null;
                sheet = null;
                cell = str;
            }
        }

        if (sheet != null)
        {
            if (sheet != info.Target)
            {
                return null;
            }
        }
        else if (info.Source != info.Target)
        {
            return null;
        }

        // The text must hold exactly one ':'.
        string[] parts = cell.Split(new char[] { ':' });
        if (parts.Length != 2)
        {
            return null;
        }

        this.ParseCell(parts[0], out firstColumn, out firstRow, out firstLeftAbsolute, out firstTopAbsolute);
        this.ParseCell(parts[1], out lastColumn, out lastRow, out lastLeftAbsolute, out lastTopAbsolute);
        // Both corners must parse, or both must fail in the same parts. A range where nothing
        // parsed is rejected.
        if ((firstColumn < 0) != (lastColumn < 0) || (firstRow < 0) != (lastRow < 0) || (firstColumn < 0 && firstRow < 0))
        {
            return null;
        }

        // Corners are reordered so that first is never greater than last, which the shift tests
        // below depend on.
        if (firstColumn > lastColumn)
        {
            int swap = firstColumn;
            firstColumn = lastColumn;
            lastColumn = swap;
        }

        if (firstRow > lastRow)
        {
            int swap = firstRow;
            firstRow = lastRow;
            lastRow = swap;
        }

        bool deleted = false;
        if (info.Direction == ShiftDirection.Rows)
        {
            // A range with no row indexes is not shifted by a row change.
            if (firstRow < 0)
            {
                return null;
            }

            // A range that ends before the changed index is left unchanged.
            if (lastRow < info.Index)
            {
                return null;
            }

            // Insert example with Index 5 and Count 3: rows 2..9 become 2..12, so the range widens
            // because only the last row moves.
            if (info.Action == ShiftAction.Insert)
            {
                if (firstRow >= info.Index)
                {
                    firstRow += info.Count;
                }

                lastRow += info.Count;
            }
            else if (firstRow >= info.Index && lastRow < (info.Index + info.Count))
            {
                deleted = true;
            }
            else
            {
                // Partial delete example with Index 4 and Count 3 (rows 4 to 6 removed): range
                // 5..10 gives first 2, clamped up to 4, and last 7, so the range becomes 4..7.
                if (firstRow > info.Index)
                {
                    firstRow -= info.Count;
                    if (firstRow < info.Index)
                    {
                        firstRow = info.Index;
                    }
                }

                lastRow -= info.Count;
            }
        }
        else
        {
            if (firstColumn < 0)
            {
                return null;
            }

            if (lastColumn < info.Index)
            {
                return null;
            }

            if (info.Action == ShiftAction.Insert)
            {
                if (firstColumn >= info.Index)
                {
                    firstColumn += info.Count;
                }

                lastColumn += info.Count;
            }
            else if (firstColumn >= info.Index && lastColumn < (info.Index + info.Count))
            {
                deleted = true;
            }
            else
            {
                if (firstColumn > info.Index)
                {
                    firstColumn -= info.Count;
                    if (firstColumn < info.Index)
                    {
                        firstColumn = info.Index;
                    }
                }

                lastColumn -= info.Count;
            }
        }

        string result;
        // 701 is column ZZ. Row indexes have no upper limit here.
        if (deleted || firstColumn > 701 || lastColumn > 701)
        {
            result = "#REF!";
        }
        else
        {
            result = this.FormatCellAddress(firstColumn, firstRow, firstLeftAbsolute, firstTopAbsolute) + ":" + this.FormatCellAddress(lastColumn, lastRow, lastLeftAbsolute, lastTopAbsolute);
        }

        if (prefix != null)
        {
            return prefix + "!" + result;
        }

        return result;
    }

    /// <summary>
    /// Builds an A1 address from zero-based indexes. For example, (0, 0) gives "A1" and (27, 4,
    /// true, false) gives "$AB5". A negative column yields only the row part, and a negative column
    /// and row together yield null.
    /// </summary>
    internal string FormatCellAddress(int col1, int row1, bool leftAbsolut, bool topAbsolut)
    {
        if (col1 < 0)
        {
            if (row1 < 0)
            {
                return null;
            }

            return (topAbsolut ? "$" : "") + (row1 + 1).ToString(CultureInfo.InvariantCulture);
        }

        // 0x1a is 26. The quotient picks the first letter and the remainder the last. Column 701
        // gives 26 and 25, so the result is "ZZ".
        byte num = (byte)(col1 / 0x1a);
        byte num2 = (byte)(col1 % 0x1a);
        string text = leftAbsolut ? "$" : "";
        string text3;
        if (num > 0)
        {
            // 0x40 is the character before 'A', so a quotient of 1 gives 'A'. For example, column
            // 26 gives "AA".
            char ch = (char)(num + 0x40);
            char ch2 = (char)(num2 + 0x41);
            text3 = ch.ToString(CultureInfo.InvariantCulture);
            text3 = text3 + ch2.ToString(CultureInfo.InvariantCulture);
        }
        else
        {
            char ch3 = (char)(num2 + 0x41);
            text3 = ch3.ToString(CultureInfo.InvariantCulture);
        }

        // A negative row yields a column-only address such as "C".
        if (row1 < 0)
        {
            return text + text3;
        }

        return text + text3 + (topAbsolut ? "$" : "") + (row1 + 1).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Same parsing as ParseCell but without the "$" flags. Both outputs start at -1 and stay -1
    /// when nothing matches.
    /// </summary>
    private void ParseCellRef(string s, out int iCol, out int iRow)
    {
        iCol = -1;
        iRow = -1;
        Match match = m_rxCellName.Match(s);
        if (!match.Success)
        {
            return;
        }

        Group group = match.Groups["ColumnCell"];
        if (group.Success)
        {
            string str = group.Value;
            iCol = char.ToUpper(str[0]) - 'A';
            if (str.Length == 2)
            {
                // Two-letter columns count on from 26: "AA" is (0+1)*26+0 = 26 and "ZZ" is
                // (25+1)*26+25 = 701.
                iCol = (((iCol + 1) * 0x1a) + char.ToUpper(str[1])) - 0x41;
            }
        }
        else
        {
            iCol = -1;
        }

        group = match.Groups["RowCell"];
        if (!group.Success)
        {
            iRow = -1;
            return;
        }

        string rowText = group.Value;
        // Row text is one-based. A number too large for int makes int.Parse throw
        // OverflowException.
        iRow = int.Parse(rowText) - 1;
    }

    /// <summary>
    /// Parses one address into zero-based column and row indexes and reports whether each had a
    /// "$". When nothing matches, all outputs are -1 or false.
    /// </summary>
    private void ParseCell(string sRef, out int iColFirst, out int iRowFirst, out bool LeftAbsolut, out bool TopAbsolut)
    {
        Match match = m_rxCellName.Match(sRef);
        if (!match.Success)
        {
            iColFirst = -1;
            iRowFirst = -1;
            LeftAbsolut = false;
            TopAbsolut = false;
            return;
        }

        Group group = match.Groups["ColumnCell"];
        if (group.Success)
        {
            string str = group.Value;
            iColFirst = char.ToUpper(str[0]) - 'A';
            if (str.Length == 2)
            {
                // Same column arithmetic as ParseCellRef: "B" is 1, and "BA" is (1+1)*26+0 = 52.
                iColFirst = (((1 + iColFirst) * 0x1a) + char.ToUpper(str[1])) - 0x41;
            }
        }
        else
        {
            iColFirst = -1;
        }

        Group group2 = match.Groups["RowCell"];
        if (group2.Success)
        {
            string value = group2.Value;
            iRowFirst = int.Parse(value) - 1;
        }
        else
        {
            iRowFirst = -1;
        }

        LeftAbsolut = match.Groups["LeftAbsolute"].Success;
        TopAbsolut = match.Groups["TopAbsolute"].Success;
    }

    /// <summary>
    /// Parses a range such as "'S 1'!A1:B3" into ordered zero-based corners and an unquoted sheet
    /// name, returning false for empty input, a malformed quote, an INDIRECT call or anything other
    /// than one ':'. Sheet stays null when there is no prefix.
    /// </summary>
    internal bool TryParseReference(string sRef, out int iColFirst, out int iRowFirst, out int iColLast, out int iRowLast, out string Sheet)
    {
        iColFirst = -1;
        iColLast = -1;
        iRowFirst = -1;
        iRowLast = -1;
        Sheet = null;
        if (string.IsNullOrEmpty(sRef))
        {
            return false;
        }

        if (sRef[0] == '\'')
        {
            int num = sRef.IndexOf('\'', 1);
            if (num < 0)
            {
                return false;
            }

            if (sRef.Length < (num + 3))
            {
                return false;
            }

            if (sRef[num + 1] != '!')
            {
                return false;
            }

            Sheet = sRef.Substring(1, num - 1);
            sRef = sRef.Substring(num + 2);
        }
        else
        {
            if (sRef.ToUpper().StartsWith("INDIRECT"))
            {
                return false;
            }

            int index = sRef.IndexOf('!');
            if (index >= 0)
            {
                Sheet = sRef.Substring(0, index);
                sRef = sRef.Substring(index + 1);
            }
        }

        string[] strArray = sRef.Split(new char[] { ':' });
        if (strArray.Length != 2)
        {
            return false;
        }

        string str2 = strArray[0];
        string str3 = strArray[1];
        this.ParseCellRef(str2, out iColFirst, out iRowFirst);
        this.ParseCellRef(str3, out iColLast, out iRowLast);
        // On this failure, the out values already hold whatever the corners parsed to, not the
        // initial -1s.
        if ((iColFirst < 0) != (iColLast < 0) || (iRowFirst < 0) != (iRowLast < 0) || (iColFirst < 0 && iRowFirst < 0))
        {
            return false;
        }

        if (iColFirst > iColLast)
        {
            int num3 = iColFirst;
            iColFirst = iColLast;
            iColLast = num3;
        }

        if (iRowFirst > iRowLast)
        {
            int num4 = iRowFirst;
            iRowFirst = iRowLast;
            iRowLast = num4;
        }

        return true;
    }
}
