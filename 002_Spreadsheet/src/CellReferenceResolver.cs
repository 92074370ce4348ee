/*
 * Rewrites cell and range references in formula text after rows or columns are inserted into or
 * removed from a sheet, and parses range text into numeric bounds. The interface entry point sends
 * single-cell names to one handler and range names to another. Each handler splits off an optional
 * sheet prefix and checks that sheet against the edit passed in as state. It then parses the cell
 * text with the shared CellPattern via ParseCell, shifts the indices, and rebuilds the text with
 * FormatCellName. TryParseRange reuses the same prefix splitting and validity checks without
 * shifting anything. Indices are zero-based, and -1 marks a missing column or row part.
 */
using System;
using Spire.License;
using Spire.Spreadsheet.Forms;
using MellaRio.Core;
using Spire.Spreadsheet.Forms.Formula;
using Spire.Spreadsheet.Forms.Formula.Operations;



/// <summary>
/// Holds no instance state; every method works only on its arguments and the static CellPattern.
/// </summary>
internal class CellReferenceResolver : INameResolver
{
	private const string InvalidCellName = "Invalid cell name.";
	
	/// <summary>
	/// Built once in the static constructor and shared by both ParseCell overloads, so all parsing
	/// in this class goes through one compiled pattern.
	/// </summary>
	private static System.Text.RegularExpressions.Regex CellPattern;
	

	static CellReferenceResolver() {
		CellPattern = new System.Text.RegularExpressions.Regex(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 12));
	}

	/// <summary>
	/// Sends NameType.Variable names to the single-cell rewriter and NameType.Array names to the
	/// range rewriter; any other name type returns null, as does every case the rewriters decline.
	/// </summary>
	string INameResolver.__n5feceb66ffc86f38d952786c(string name, Spire.Spreadsheet.Forms.Formula.Operations.NameType nameType, object state)
	{
		NameType namePtgType = nameType;
		switch (namePtgType)
		{
			case NameType.Variable:
				return SameWorkbookRCCellRef(name, state);
			case NameType.Array:
				return _SameWorkbookRCCellRef(name, state);
		}
		return null;
	}

    /// <summary>
    /// Returns null when the reference needs no change or cannot be read. For example, with a
    /// column insert at Position 2 of Length 3, C1 (column 2) becomes F1, while A1 (column 0)
    /// returns null because it lies before the edit.
    /// </summary>
    private string SameWorkbookRCCellRef(string arg, object state)
    {
        if (arg == null || arg.Length == 0)
            return null;
        SheetEdit ssc = state as SheetEdit;
        if (ssc == null)
            return null;
        string sheet = null;
        string newScope = null;
        string workCell = null;
        // For a quoted sheet such as 'My Sheet'!A1, sheet keeps the quotes for rebuilding the
        // text, while newScope drops them for comparison. The length check requires at least one
        // character after the closing quote and the '!'.
        if (arg[0] == '\'')
        {
            int ex = arg.IndexOf('\'', 1);
            if (ex < 0)
                return null;
            if (arg.Length < ex + 3)
                return null;
            if (arg[ex + 1] != '!')
                return null;

            sheet = arg.Substring(0, ex + 1);
            newScope = arg.Substring(1, ex - 1);
            workCell = arg.Substring(ex + 2);
        }
        else
        {
            // Text that already starts with the same marker used below for a deleted reference is
            // left unchanged.
            if (arg.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 14)))
                return null;
            int exSh = arg.IndexOf('!');
            if (exSh >= 0)
            {
                sheet = arg.Substring(0, exSh);
                newScope = sheet;
                workCell = arg.Substring(exSh + 1);
            }
            else
            {
                workCell = arg;
            }
        }
        if (sheet != null && workCell.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 14)))
            return null;
        // A qualified reference is rewritten only when its sheet name equals the edited sheet. An
        // unqualified one is rewritten only when the formula's sheet (Target) is the edited sheet
        // itself.
        if (newScope != null)
        {
            if (newScope != ssc.Content)
                return null;
        }
        else if (ssc.Target != ssc.Content)
            return null;

        int column, row;
        bool absoluteColumn, absoluteRow;
        ParseCell(workCell, out column, out row, out absoluteColumn, out absoluteRow);
        if (column < 0 || row < 0)
            return null;
        // Any direction other than Rows is treated as a column edit. On delete with Position 2 and
        // Length 3, columns 2 to 4 are removed, so column 6 moves to 3 and column 3 becomes -1,
        // which is written as the deleted marker.
        if (ssc.Direction != SheetEditDirection.Rows)
        {
            if (column < ssc.Position)
                return null;
            if (ssc.Action == SheetEditAction.Insert)
                column += ssc.Length;
            else if (ssc.Position + ssc.Length <= column)
                column -= ssc.Length;
            else
                column = -1;
        }
        else
        {
            if (row < ssc.Position)
                return null;
            if (ssc.Action == SheetEditAction.Insert)
                row += ssc.Length;
            else if (ssc.Position + ssc.Length <= row)
                row -= ssc.Length;
            else
                row = -1;
        }

        string cell;
        // Column 702 is the first index that FormatCellName cannot write with two letters, since
        // 701 gives ZZ. Shifted references past that point get the same marker as deleted ones.
        if (row < 0 || column < 0 || column >= 702)
            cell = Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 14);
        else
            cell = FormatCellName(column, row, absoluteColumn, absoluteRow);
        if (sheet != null)
            return string.Concat(sheet, "!", cell);
        return cell;
    }

    /// <summary>
    /// Range counterpart of SameWorkbookRCCellRef. It expects exactly one colon, checks that both
    /// ends have the same shape, orders the bounds, then shifts them for the edit. The sheet-prefix
    /// handling and scope check match the single-cell method.
    /// </summary>
    private string _SameWorkbookRCCellRef(string arg, object state)
    {
        if (arg == null || arg.Length == 0)
            return null;
        SheetEdit ssc = state as SheetEdit;
        if (ssc == null)
            return null;
        string sheet = null;
        string scope = null;
        string workCell = null;
        if (arg[0] == '\'')
        {
            int ex = arg.IndexOf('\'', 1);
            if (ex < 0)
                return null;
            if (arg.Length < ex + 3)
                return null;
            if (arg[ex + 1] != '!')
                return null;

            sheet = arg.Substring(0, ex + 1);
            scope = arg.Substring(1, ex - 1);
            workCell = arg.Substring(ex + 2);
        }
        else
        {
            if (arg.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 12)))
                return null;
            int exSh = arg.IndexOf('!');
            if (exSh >= 0)
            {
                sheet = arg.Substring(0, exSh);
                scope = sheet;
                workCell = arg.Substring(exSh + 1);
            }
            else
            {
                workCell = arg;
            }
        }
        if (scope != null)
        {
            if (scope != ssc.Content)
                return null;
        }
        else if (ssc.Target != ssc.Content)
            return null;

        // Text with no colon or more than one, such as A1 or A1:B2:C3, is not treated as a range.
        string[] parts = workCell.Split(':');
        if (parts.Length != 2)
            return null;
        string s1 = parts[0], s2 = parts[1];
        int prCol, prRow;
        bool atCol, atRow;
        ParseCell(s1, out prCol, out prRow, out atCol, out atRow);
        int poCol, poRow;
        bool apCol, apRow;
        ParseCell(s2, out poCol, out poRow, out apCol, out apRow);

        bool valid;
        // Both ends must be full cells (A1:B2), both row-only (3:5), or a full-or-column-only
        // start with a column-only end. An end with no row or no column is read as -1.
        if (prCol < 0)
            valid = prRow >= 0 && poCol < 0 && poRow >= 0;
        else if (prRow < 0)
            valid = poCol >= 0 && poRow < 0;
        else
            valid = poCol >= 0 && poRow >= 0;
        if (!valid)
            return null;

        // The ends are ordered so that, for example, C5:A1 is treated as A1:C5. The absolute flags
        // stay with their original ends.
        if (poCol < prCol)
        {
            int t = prCol;
            prCol = poCol;
            poCol = t;
        }
        if (poRow < prRow)
        {
            int t = prRow;
            prRow = poRow;
            poRow = t;
        }

        bool deleted = false;
        // A whole-row range (no column part) is unaffected by column edits and returns null, as
        // does any range that ends before Position. Row edits mirror this with rows.
        if (ssc.Direction != SheetEditDirection.Rows)
        {
            if (prCol < 0)
                return null;
            if (poCol < ssc.Position)
                return null;
            // On insert, a range starting before Position keeps its start and only grows. With
            // Position 2 and Length 3, A1:E1 (columns 0 to 4) becomes A1:H1.
            if (ssc.Action == SheetEditAction.Insert)
            {
                if (prCol >= ssc.Position)
                    prCol += ssc.Length;
                poCol += ssc.Length;
            }
            else if (prCol >= ssc.Position && poCol < ssc.Position + ssc.Length)
            {
                deleted = true;
            }
            else
            {
                // A start inside the removed block is clamped to Position. With Position 2 and
                // Length 3, columns 3 to 6 become 2 to 3, and columns 1 to 6 become 1 to 3.
                if (prCol > ssc.Position)
                {
                    prCol -= ssc.Length;
                    if (prCol < ssc.Position)
                        prCol = ssc.Position;
                }
                poCol -= ssc.Length;
            }
        }
        else
        {
            if (prRow < 0)
                return null;
            if (poRow < ssc.Position)
                return null;
            if (ssc.Action == SheetEditAction.Insert)
            {
                if (prRow >= ssc.Position)
                    prRow += ssc.Length;
                poRow += ssc.Length;
            }
            else if (prRow >= ssc.Position && poRow < ssc.Position + ssc.Length)
            {
                deleted = true;
            }
            else
            {
                if (prRow > ssc.Position)
                {
                    prRow -= ssc.Length;
                    if (prRow < ssc.Position)
                        prRow = ssc.Position;
                }
                poRow -= ssc.Length;
            }
        }

        // A column past 701 cannot be written in two letters, so it gets the same marker as a
        // deleted range.
        if (deleted || prCol > 701 || poCol > 701)
            workCell = Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 12);
        else
            workCell = FormatCellName(prCol, prRow, atCol, atRow) + Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 12)
                + FormatCellName(poCol, poRow, apCol, apRow);
        if (sheet != null)
            return string.Concat(sheet, "!", workCell);
        return workCell;
    }

    /// <summary>
    /// Turns zero-based indices back into text. Column 27, row 0 gives AB1, with the absolute
    /// marker before the letters or the number when flagged. A negative column gives a row-only
    /// name, a negative row gives a column-only name, and both negative give null.
    /// </summary>
    internal string FormatCellName(int column, int row, bool absoluteColumn, bool absoluteRow)
    {
        if (column < 0)
        {
            if (row < 0)
                return null;
            return string.Concat(absoluteRow ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 5) : "",
                (row + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        // Column 27: dig1 is 1 and dig2 is 1, so the letters are A (1 + 'A' - 1) and B. Column 25:
        // dig1 is 0, giving just Z.
        byte dig1 = (byte)(column / 26);
        byte dig2 = (byte)(column % 26);
        string columnName;
        if (dig1 > 0)
        {
            char tmp1 = (char)(dig1 + (int)'A' - 1);
            char tmp2 = (char)(dig2 + (int)'A');
            columnName = tmp1.ToString(System.Globalization.CultureInfo.InvariantCulture) + tmp2.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
            columnName = ((char)(dig2 + (int)'A')).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        if (row < 0)
            return (absoluteColumn ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 5) : "") + columnName;
        return string.Concat(new string[] 
		{
            absoluteColumn ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 5) : "",
            columnName, 
            absoluteRow ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 5): "", 
            (row + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) 
        });
    }

    /// <summary>
    /// Defaults every output to -1 or false, so a text the pattern rejects reads as having no
    /// column and no row. Matched groups are looked up by name.
    /// </summary>
    private void ParseCell(string cell, out int column, out int row, out bool absoluteColumn, out bool absoluteRow)
    {
        column = -1;
        row = -1;
        absoluteColumn = false;
        absoluteRow = false;
        System.Text.RegularExpressions.Match m = CellPattern.Match(cell);
        if (m.Success)
        {
            System.Text.RegularExpressions.Group grp1 = m.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18)];
            if (!grp1.Success)
                column = -1;
            else 
			{
                string ch = grp1.Value;
                // Letters are read case-insensitively and at most two are used. AB: A gives 0,
                // then (1 + 0) * 26 + 1 gives 27, the inverse of FormatCellName.
                column = (char.ToUpper(ch[0]) - 65);
                if (ch.Length == 2)
                    column = (1 + column) * 26 + char.ToUpper(ch[1]) - 65;
            }
            System.Text.RegularExpressions.Group grp2 = m.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18)];
            if (!grp2.Success)
                row = -1;
            else
            {
                string sDig = grp2.Value;
                // Row text is one-based, so 5 becomes 4. Text that int.Parse cannot read throws
                // instead of giving -1.
                row = int.Parse(sDig) - 1;
            }
            absoluteColumn = m.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18)].Success;
            absoluteRow = m.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 18)].Success;
        }
    }

    /// <summary>
    /// Same column and row parsing as the overload above, without reporting the absolute flags;
    /// used by TryParseRange.
    /// </summary>
    private void ParseCell(string cell, out int column, out int row)
    {
        column = -1;
        row = -1;
        System.Text.RegularExpressions.Match m = CellPattern.Match(cell);
        if (m.Success)
        {
            System.Text.RegularExpressions.Group grp1 = m.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0)];
            if (!grp1.Success)
                column = -1;
			else 
			{
                string ch = grp1.Value;
                column = (char.ToUpper(ch[0]) - 65);
                if (ch.Length == 2)
                    column = (1 + column) * 26 + char.ToUpper(ch[1]) - 65;
            }
            System.Text.RegularExpressions.Group grp2 = m.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0)];
            if (!grp2.Success)
                row = -1;
			else 
			{
                string sDig = grp2.Value;
                row = int.Parse(sDig) - 1;
            }
        }
    }

    /// <summary>
    /// Parses text such as Sheet1!B2:A1 into ordered bounds and the sheet name, without quotes, in
    /// scope. It returns false for single cells and mismatched ends. Unlike the rewriters, it does
    /// not compare scope against any sheet.
    /// </summary>
    internal bool TryParseRange(string name, out int firstColumn, out int firstRow, out int lastColumn, out int lastRow, out string scope)
    {
        firstColumn = -1;
        lastColumn = -1;
        firstRow = -1;
        lastRow = -1;
        scope = null;
        string workCell = null;
        // name must be non-empty; an empty string throws at this first index.
        if (name[0] == '\'') 
		{
            int ex = name.IndexOf('\'', 1);
            if (ex < 0)
                return false;
            if (name.Length < ex + 3)
                return false;
            if (name[ex + 1] != '!')
                return false;
            scope = name.Substring(1, ex - 1);
            workCell = name.Substring(ex + 2);
        }
		else 
		{
            if (name.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 16)))
                return false;
            int exSh = name.IndexOf('!');
            if (exSh >= 0) 
            {
                scope = name.Substring(0, exSh);
                workCell = name.Substring(exSh + 1);
            }
            else
            {
                scope = null;
                workCell = name;
            }
        }

        // The validity and ordering rules match _SameWorkbookRCCellRef. The out bounds are already
        // filled in even when false is returned after parsing.
        string[] parts = workCell.Split(':');
        if (parts.Length == 2) 
		{
            string s1 = parts[0], s2 = parts[1];
            ParseCell(s1, out firstColumn, out firstRow);
            ParseCell(s2, out lastColumn, out lastRow);
            bool valid;
            if (firstColumn < 0)
                valid = firstRow >= 0 && lastColumn < 0 && lastRow >= 0;
            else if (firstRow < 0)
                valid = lastColumn >= 0 && lastRow < 0;
            else
                valid = lastColumn >= 0 && lastRow >= 0;
            if (!valid)
                return false;
            if (lastColumn < firstColumn) 
			{
                int t = firstColumn;
                firstColumn = lastColumn;
                lastColumn = t;
            }
            if (lastRow < firstRow) 
			{
                int t = firstRow;
                firstRow = lastRow;
                lastRow = t;
            }
            return true;
        }
		return false;
    }
}
