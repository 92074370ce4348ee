/*
 * Shifts cell and range references in formula names when rows or columns are inserted or deleted.
 * Resolve sends single cells to VisitVariableName and two-ended ranges to VisitArrayName. Each
 * visitor strips an optional sheet prefix and checks the sheet against the CellShiftOperation. It
 * then splits the cell text into zero-based column and row with SplitCellName, moves the index
 * along the operation's direction, and rebuilds the text with FormatCellName. References that end
 * up deleted or past column 701 become a fixed marker text. TryParseReference applies the same
 * prefix and range rules to read bounds without shifting.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// Holds no instance state; every method works only on its arguments and the shared static regex.
/// </summary>
internal class CellReferenceResolver : INameResolver
{
    private const string CellNameErrorText = "Invalid cell name.";
    /// <summary>
    /// Anchored at both ends and case-sensitive, so only uppercase letters followed directly by
    /// digits match, such as "AB12" but not "ab12" or "A1B".
    /// </summary>
    private static Regex rOldCellName = new Regex(@"^([A-Z]+)(\d+)$");

    /// <summary>
    /// Dispatches on NameType: Variable names go to the single-cell visitor and Array names to the
    /// range visitor; any other type yields null.
    /// </summary>
    string INameResolver.Resolve(string name, Spire.Spreadsheet.Forms.Formula.Operations.NameType type, object extraInfo)
    {
        switch (type)
        {
            case Spire.Spreadsheet.Forms.Formula.Operations.NameType.Variable:
                return this.VisitVariableName(name, extraInfo);

            case Spire.Spreadsheet.Forms.Formula.Operations.NameType.Array:
                return this.VisitArrayName(name, extraInfo);
        }
        return null;
    }

    /// <summary>
    /// Splits a cell name into a zero-based column and row plus two absolute flags taken from named
    /// groups. A name the regex rejects gives -1 for both indices and false for both flags, and a
    /// group that did not match gives -1 for its index.
    /// </summary>
    private void SplitCellName(string name, out int col, out int row, out bool col12, out bool row12)
    {
        Match match = rOldCellName.Match(name);
        if (!match.Success)
        {
            col = row = -1;
            col12 = row12 = false;
        }
        else
        {
            Group group = match.Groups["Col"];
            if (!group.Success)
            {
                col = -1;
            }
            else
            {
                string str = group.Value;
                // The letter is upper-cased and measured from 'A', so a single letter gives 0 to
                // 25.
                col = char.ToUpper(str[0]) - 'A';
                if (str.Length == 2)
                {
                    // A second letter adds a block of 26 for each first-letter value: "AB" gives
                    // (1 + 0) * 26 + 1 = 27, and "ZZ" gives (1 + 25) * 26 + 25 = 701, the largest
                    // value this formula reaches.
                    col = ((1 + col) * 0x1a) + char.ToUpper(str[1]) - 'A';
                }
            }
            group = match.Groups["Row"];
            if (!group.Success)
            {
                row = -1;
            }
            else
            {
                // Rows are one-based in the text and zero-based here, so "12" becomes 11.
                row = int.Parse(group.Value) - 1;
            }
            group = match.Groups["AbsCol"];
            col12 = group.Success;
            group = match.Groups["AbsRow"];
            row12 = group.Success;
        }
    }

    /// <summary>
    /// Overload used by TryParseReference. It applies the same column and row arithmetic without
    /// absolute flags, and both outputs start at -1 so a failed match leaves them there. Its group
    /// keys come from b calls with argument 13.
    /// </summary>
    private void SplitCellName(string name, out int col, out int row)
    {
        col = -1;
        row = -1;
        Match match = rOldCellName.Match(name);
        if (!match.Success)
        {
            return;
        }
        Group group = match.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 13)];
        if (!group.Success)
        {
            col = -1;
        }
        else
        {
            string str = group.Value;
            col = char.ToUpper(str[0]) - 'A';
            if (str.Length == 2)
            {
                col = ((1 + col) * 0x1a) + char.ToUpper(str[1]) - 'A';
            }
        }
        group = match.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 13)];
        if (!group.Success)
        {
            row = -1;
        }
        else
        {
            row = int.Parse(group.Value) - 1;
        }
    }

    /// <summary>
    /// Shifts a two-ended range. It returns null when the name is empty or extraInfo is not a
    /// CellShiftOperation. It also returns null when the sheet prefix is malformed or mismatched,
    /// when the text does not split into exactly two parts on ':', or when the range ends before
    /// operation.Count along the shift direction.
    /// </summary>
    private string VisitArrayName(string name, object extraInfo)
    {
        string tabName;
        string tabVal;
        string cell;
        if ((name == null) || (name.Length == 0))
        {
            return null;
        }
        CellShiftOperation operation = extraInfo as CellShiftOperation;
        if (operation == null)
        {
            return null;
        }
        // A quoted sheet needs a closing quote, then '!', then at least one character. tabName
        // keeps the quotes for the output, and tabVal drops them for comparison. For "'My
        // Sheet'!A1:B2", index is 9, tabName is "'My Sheet'", tabVal is "My Sheet" and cell is
        // "A1:B2".
        if (name[0] == '\'')
        {
            int index = name.IndexOf('\'', 1);
            if ((index < 0) || (name.Length < (index + 3)) || (name[index + 1] != '!'))
            {
                return null;
            }
            tabName = name.Substring(0, index + 1);
            tabVal = name.Substring(1, index - 1);
            cell = name.Substring(index + 2);
        }
        else
        {
            // An unquoted name is upper-cased before this prefix test, so the test ignores letter
            // case; a matching name is rejected before any '!' split.
            if (name.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 6)))
            {
                return null;
            }
            // Without '!' the name has no sheet, and tabName stays null so the result carries no
            // prefix.
            int num = name.IndexOf('!');
            if (num < 0)
            {
                tabName = null;
                tabVal = null;
                cell = name;
            }
            else
            {
                tabName = name.Substring(0, num);
                tabVal = tabName;
                cell = name.Substring(num + 1);
            }
        }
        // A named sheet must equal operation.Target by case-sensitive comparison; an unqualified
        // range is shifted only when Source equals Target.
        if (tabVal != null)
        {
            if (tabVal != operation.Target)
            {
                return null;
            }
        }
        else if (operation.Source != operation.Target)
        {
            return null;
        }
        string[] strArray = cell.Split(new char[] { ':' });
        if (strArray.Length != 2)
        {
            return null;
        }
        string topRightText = strArray[0];
        string bottomRightText = strArray[1];
        int num1;
        int num2;
        int num3;
        int num4;
        bool abscol;
        bool absrow;
        bool flag3;
        bool flag4;
        this.SplitCellName(topRightText, out num1, out num2, out abscol, out absrow);
        this.SplitCellName(bottomRightText, out num3, out num4, out flag3, out flag4);
        // Three shapes pass: row-only ends, column-only ends, or full cells at both ends. Any
        // other mix returns null.
        if (num1 < 0)
        {
            if ((num2 < 0) || (num3 >= 0) || (num4 < 0))
            {
                return null;
            }
        }
        else if (num2 < 0)
        {
            if ((num3 < 0) || (num4 >= 0))
            {
                return null;
            }
        }
        else if ((num3 < 0) || (num4 < 0))
        {
            return null;
        }
        // Sorts the corners so that num1 <= num3 and num2 <= num4, while each corner keeps its own
        // absolute flags; indices (2,4) and (0,0) become columns 0..2 and rows 0..4.
        if (num1 > num3)
        {
            int swap = num1;
            num1 = num3;
            num3 = swap;
        }
        if (num2 > num4)
        {
            int swap = num2;
            num2 = num4;
            num4 = swap;
        }
        bool deleted = false;
        // A row shift needs row indices, so a column-only range returns null here, as does any
        // range ending before Count.
        if (operation.Direction == CellShiftOperation.DirectionType.Row)
        {
            if (num2 < 0)
            {
                return null;
            }
            if (num4 < operation.Count)
            {
                return null;
            }
            // On insert the end always moves by Amount, and the start moves only if it is at or
            // past Count. With Count 4 and Amount 2, rows 2..6 become 2..8 and rows 5..6 become
            // 7..8.
            if (operation.Action == CellShiftOperation.ActionType.Insert)
            {
                if (num2 >= operation.Count)
                {
                    num2 += operation.Amount;
                }
                num4 += operation.Amount;
            }
            else if ((num2 >= operation.Count) && (num4 < (operation.Count + operation.Amount)))
            {
                // The range lies wholly within the removed rows, Count through Count + Amount - 1.
                deleted = true;
            }
            else
            {
                // A start after Count moves back and is clamped to Count. With Count 4 and Amount
                // 3, rows 5..10 become 4..7: 5 - 3 = 2 clamps to 4, and 10 - 3 = 7.
                if (num2 > operation.Count)
                {
                    num2 -= operation.Amount;
                    if (num2 < operation.Count)
                    {
                        num2 = operation.Count;
                    }
                }
                num4 -= operation.Amount;
            }
        }
        else
        {
            // Mirrors the row case on num1 and num3, so a row-only range returns null here.
            if (num1 < 0)
            {
                return null;
            }
            if (num3 < operation.Count)
            {
                return null;
            }
            if (operation.Action == CellShiftOperation.ActionType.Insert)
            {
                if (num1 >= operation.Count)
                {
                    num1 += operation.Amount;
                }
                num3 += operation.Amount;
            }
            else if ((num1 >= operation.Count) && (num3 < (operation.Count + operation.Amount)))
            {
                deleted = true;
            }
            else
            {
                if (num1 > operation.Count)
                {
                    num1 -= operation.Amount;
                    if (num1 < operation.Count)
                    {
                        num1 = operation.Count;
                    }
                }
                num3 -= operation.Amount;
            }
        }
        string str2;
        // A deleted range, or one reaching past column 701 (the last two-letter column), becomes
        // the b(6) text. Otherwise both formatted corners are concatenated with that same text
        // between them.
        if (deleted || (num1 > 701) || (num3 > 701))
        {
            str2 = Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 6);
        }
        else
        {
            str2 = this.FormatCellName(num1, num2, abscol, absrow) + Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 6) + this.FormatCellName(num3, num4, flag3, flag4);
        }
        // Qualified input keeps its original prefix, quotes included, followed by '!'.
        if (tabName != null)
        {
            return (tabName + "!" + str2);
        }
        return str2;
    }

    /// <summary>
    /// Reverses SplitCellName's arithmetic and prefixes each fixed part with the b(14) text. It
    /// returns null when both indices are negative, only the row when the column is negative, and
    /// only the column when the row is negative.
    /// </summary>
    internal string FormatCellName(int left, int top, bool isLeftFixed, bool isTopFixed)
    {
        if (left < 0)
        {
            if (top < 0)
            {
                return null;
            }
            return ((isTopFixed ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 14) : "") + (top + 1).ToString(CultureInfo.InvariantCulture));
        }
        // Column 27 gives 27 / 26 = 1 and 27 % 26 = 1, so (char)(1 + 0x40) is 'A' and (char)(1 +
        // 0x41) is 'B', making "AB". Column 25 gives 0 and 25, so only "Z" is written.
        byte num2 = (byte)(left / 0x1a);
        byte num3 = (byte)(left % 0x1a);
        string columnText;
        if (num2 > 0)
        {
            columnText = ((char)(num2 + 0x40)).ToString(CultureInfo.InvariantCulture) + ((char)(num3 + 0x41)).ToString(CultureInfo.InvariantCulture);
        }
        else
        {
            columnText = ((char)(num3 + 0x41)).ToString(CultureInfo.InvariantCulture);
        }
        string prefix = isLeftFixed ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 14) : "";
        if (top < 0)
        {
            return (prefix + columnText);
        }
        // The row prints one-based with the invariant culture, so row 11 prints "12".
        return (prefix + columnText + (isTopFixed ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 14) : "") + (top + 1).ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Shifts a single-cell reference. It returns null for an empty name, a missing operation, a
    /// malformed or mismatched sheet, a name lacking a column or row, or a cell before Count along
    /// the shift direction.
    /// </summary>
    private string VisitVariableName(string name, object extraInfo)
    {
        string tabName;
        string tabVal;
        string str2;
        if ((name == null) || (name.Length == 0))
        {
            return null;
        }
        CellShiftOperation operation = extraInfo as CellShiftOperation;
        if (operation == null)
        {
            return null;
        }
        if (name[0] == '\'')
        {
            int index = name.IndexOf('\'', 1);
            if ((index < 0) || (name.Length < (index + 3)) || (name[index + 1] != '!'))
            {
                return null;
            }
            tabName = name.Substring(0, index + 1);
            tabVal = name.Substring(1, index - 1);
            str2 = name.Substring(index + 2);
        }
        else
        {
            if (name.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18)))
            {
                return null;
            }
            int index = name.IndexOf('!');
            if (index < 0)
            {
                tabName = null;
                tabVal = null;
                str2 = name;
            }
            else
            {
                tabName = name.Substring(0, index);
                tabVal = tabName;
                str2 = name.Substring(index + 1);
            }
        }
        // With a sheet prefix, the cell part also faces the b(18) test that the unqualified branch
        // applied to the whole name.
        if ((tabName != null) && str2.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18)))
        {
            return null;
        }
        if (tabVal != null)
        {
            if (tabVal != operation.Target)
            {
                return null;
            }
        }
        else if (operation.Source != operation.Target)
        {
            return null;
        }
        int col;
        int row;
        bool abscol;
        bool absrow;
        this.SplitCellName(str2, out col, out row, out abscol, out absrow);
        if ((col < 0) || (row < 0))
        {
            return null;
        }
        // Insert adds Amount. Delete moves cells after the removed block back by Amount and sets
        // cells inside it to -1. With Count 4 and Amount 3, row 8 becomes 5, while row 5 falls in
        // 4..6 and becomes -1.
        if (operation.Direction == CellShiftOperation.DirectionType.Row)
        {
            if (row < operation.Count)
            {
                return null;
            }
            if (operation.Action == CellShiftOperation.ActionType.Insert)
            {
                row += operation.Amount;
            }
            else if ((operation.Count + operation.Amount) <= row)
            {
                row -= operation.Amount;
            }
            else
            {
                row = -1;
            }
        }
        else
        {
            // Applies the same rules to the column index.
            if (col < operation.Count)
            {
                return null;
            }
            if (operation.Action == CellShiftOperation.ActionType.Insert)
            {
                col += operation.Amount;
            }
            else if ((operation.Count + operation.Amount) <= col)
            {
                col -= operation.Amount;
            }
            else
            {
                col = -1;
            }
        }
        // A removed cell, or a column past 701, becomes the b(18) text, still behind its sheet
        // prefix.
        if ((row < 0) || (col < 0) || (col >= 702))
        {
            if (tabName != null)
            {
                return (tabName + "!" + Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18));
            }
            return Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18);
        }
        if (tabName != null)
        {
            return (tabName + "!" + this.FormatCellName(col, row, abscol, absrow));
        }
        return this.FormatCellName(col, row, abscol, absrow);
    }

    /// <summary>
    /// Reads a range into sorted zero-based bounds and a sheet name without shifting anything. The
    /// name must be non-empty, because its first character is read without a check.
    /// </summary>
    internal bool TryParseReference(string name, out int left, out int top, out int right, out int bottom, out string tabName)
    {
        int num;
        string cell;
        left = right = -1;
        top = bottom = -1;
        tabName = null;
        if (name[0] == '\'')
        {
            num = name.IndexOf('\'', 1);
            if ((num < 0) || (name.Length < (num + 3)) || (name[num + 1] != '!'))
            {
                return false;
            }
            // Unlike the visitors, tabName here drops the quotes.
            tabName = name.Substring(1, num - 1);
            cell = name.Substring(num + 2);
        }
        else
        {
            if (name.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 16)))
            {
                return false;
            }
            num = name.IndexOf('!');
            if (num < 0)
            {
                tabName = null;
                cell = name;
            }
            else
            {
                tabName = name.Substring(0, num);
                cell = name.Substring(num + 1);
            }
        }
        string[] strArray = cell.Split(new char[] { ':' });
        if (strArray.Length != 2)
        {
            return false;
        }
        string topRightText = strArray[0];
        string bottomRightText = strArray[1];
        this.SplitCellName(topRightText, out left, out top);
        this.SplitCellName(bottomRightText, out right, out bottom);
        // Uses the same three accepted shapes and sorting as VisitArrayName, so corners (1,2) and
        // (0,0) give left 0, top 0, right 1 and bottom 2.
        if (left < 0)
        {
            if ((top < 0) || (right >= 0) || (bottom < 0))
            {
                return false;
            }
        }
        else if (top < 0)
        {
            if ((right < 0) || (bottom >= 0))
            {
                return false;
            }
        }
        else if ((right < 0) || (bottom < 0))
        {
            return false;
        }
        if (left > right)
        {
            int swap = left;
            left = right;
            right = swap;
        }
        if (top > bottom)
        {
            int swap = top;
            top = bottom;
            bottom = swap;
        }
        return true;
    }
}
