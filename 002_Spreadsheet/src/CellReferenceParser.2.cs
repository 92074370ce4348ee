/// <summary>
/// Rewrites cell and range references in formula text when rows or columns are inserted or deleted,
/// and parses range text into zero-based bounds. The formula engine calls ResolveName through
/// INameResolver, passing a ReferenceShiftContext as the state object; single references go to
/// ResolveCellName and ranges to ResolveRangeName. Both split off an optional sheet prefix, read
/// addresses with ParseCell using the shared static regex, move the shifted coordinate, and rebuild
/// the text with FormatCellAddress. They return null when the name is malformed, belongs to another
/// sheet or lies before the shift point.
/// </summary>
internal class CellReferenceParser : INameResolver
{
	private const string InvalidCellNameMessage = "Invalid cell name.";

	private static System.Text.RegularExpressions.Regex cellPattern;

	/// <summary>
	/// Compiles the pattern once so that every ParseCell call on every instance shares the same
	/// Regex object.
	/// </summary>
	static CellReferenceParser()
	{
		int num = 2;
		cellPattern = new System.Text.RegularExpressions.Regex(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num));
	}

	string INameResolver.ResolveName(string target, Spire.Spreadsheet.Forms.Formula.Operations.NameType type, object obj)
	{
		// Only Variable and Array names are handled; any other name type gets null.
		switch (type)
		{
			case Spire.Spreadsheet.Forms.Formula.Operations.NameType.Variable:
				return ResolveCellName(target, obj);
			case Spire.Spreadsheet.Forms.Formula.Operations.NameType.Array:
				return ResolveRangeName(target, obj);
			default:
				return null;
		}
	}

	private string ResolveCellName(string name, object state)
	{
		int num = 19;
		// Null or empty names, or a state that is not a ReferenceShiftContext, give null.
		if (name == null || name.Length == 0)
		{
			return null;
		}
		ReferenceShiftContext context = state as ReferenceShiftContext;
		if (context == null)
		{
			return null;
		}
		string prefix;
		string sheetName;
		string cell;
		// A quoted sheet prefix needs a closing quote, then '!', then at least one more character.
		// For "'My Sheet'!A1", quoteEnd is 9, so prefix keeps the quotes as "'My Sheet'",
		// sheetName is "My Sheet" and cell is "A1".
		if (name[0] == '\'')
		{
			int quoteEnd = name.IndexOf('\'', 1);
			if (quoteEnd < 0 || name.Length < quoteEnd + 3 || name[quoteEnd + 1] != '!')
			{
				return null;
			}
			prefix = name.Substring(0, quoteEnd + 1);
			sheetName = name.Substring(1, quoteEnd - 1);
			cell = name.Substring(quoteEnd + 2);
		}
		else
		{
			if (name.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num)))
			{
				return null;
			}
			int bang = name.IndexOf('!');
			if (bang < 0)
			{
				prefix = null;
				sheetName = null;
				cell = name;
			}
			else
			{
				prefix = name.Substring(0, bang);
				sheetName = prefix;
				cell = name.Substring(bang + 1);
			}
		}
		// This test applies only when a sheet prefix was present; a matching cell part gives null.
		if (prefix != null && cell.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num)))
		{
			return null;
		}
		// An explicit sheet must equal the sheet being shifted. A reference without a sheet is
		// shifted only when the formula itself lives on that sheet.
		if (sheetName != null)
		{
			if (sheetName != context.SheetName)
			{
				return null;
			}
		}
		else if (context.FormulaSheetName != context.SheetName)
		{
			return null;
		}
		int column;
		int row;
		bool absoluteColumn;
		bool absoluteRow;
		ParseCell(cell, out column, out row, out absoluteColumn, out absoluteRow);
		// A failed parse, or an address missing either its column or its row, is left alone.
		if (column < 0 || row < 0)
		{
			return null;
		}
		// Any orientation other than Rows shifts columns. References before Index return null.
		// Inserts add Count. Deletes subtract Count when the reference lies past the removed span
		// and mark it -1 when it falls inside. With Index 3 and Count 2 on delete, column 5
		// becomes 3 and column 4 becomes -1.
		if (context.Orientation != ShiftOrientation.Rows)
		{
			if (column < context.Index)
			{
				return null;
			}
			if (context.Mode == ShiftMode.Insert)
			{
				column += context.Count;
			}
			else if (context.Index + context.Count <= column)
			{
				column -= context.Count;
			}
			else
			{
				column = -1;
			}
		}
		else
		{
			if (row < context.Index)
			{
				return null;
			}
			if (context.Mode == ShiftMode.Insert)
			{
				row += context.Count;
			}
			else if (context.Index + context.Count <= row)
			{
				row -= context.Count;
			}
			else
			{
				row = -1;
			}
		}
		// A deleted reference, or a column past 701, is replaced by the fixed string from
		// HeaderClickEventHandler.b. The original prefix is kept in front of it. Column 701 is the
		// last one FormatCellAddress can spell with two letters; 702 would give 27 + 64 as its
		// first character.
		if (row < 0 || column < 0 || column >= 702)
		{
			if (prefix != null)
			{
				return prefix + "!" + Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num);
			}
			return Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num);
		}
		if (prefix != null)
		{
			return prefix + "!" + FormatCellAddress(column, row, absoluteColumn, absoluteRow);
		}
		return FormatCellAddress(column, row, absoluteColumn, absoluteRow);
	}

	private string ResolveRangeName(string name, object state)
	{
		int num = 5;
		if (name == null || name.Length == 0)
		{
			return null;
		}
		ReferenceShiftContext context = state as ReferenceShiftContext;
		if (context == null)
		{
			return null;
		}
		string prefix;
		string sheetName;
		string range;
		if (name[0] == '\'')
		{
			int quoteEnd = name.IndexOf('\'', 1);
			if (quoteEnd < 0 || name.Length < quoteEnd + 3 || name[quoteEnd + 1] != '!')
			{
				return null;
			}
			prefix = name.Substring(0, quoteEnd + 1);
			sheetName = name.Substring(1, quoteEnd - 1);
			range = name.Substring(quoteEnd + 2);
		}
		else
		{
			if (name.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num)))
			{
				return null;
			}
			int bang = name.IndexOf('!');
			if (bang < 0)
			{
				prefix = null;
				sheetName = null;
				range = name;
			}
			else
			{
				prefix = name.Substring(0, bang);
				sheetName = prefix;
				range = name.Substring(bang + 1);
			}
		}
		if (sheetName != null)
		{
			if (sheetName != context.SheetName)
			{
				return null;
			}
		}
		else if (context.FormulaSheetName != context.SheetName)
		{
			return null;
		}
		// The range must split on ':' into exactly two parts.
		string[] parts = range.Split(new char[] { ':' });
		if (parts.Length != 2)
		{
			return null;
		}
		string first = parts[0];
		string second = parts[1];
		int startColumn;
		int startRow;
		int endColumn;
		int endRow;
		bool absoluteStartColumn;
		bool absoluteStartRow;
		bool absoluteEndColumn;
		bool absoluteEndRow;
		ParseCell(first, out startColumn, out startRow, out absoluteStartColumn, out absoluteStartRow);
		ParseCell(second, out endColumn, out endRow, out absoluteEndColumn, out absoluteEndRow);
		// Three shapes are accepted: full cell addresses at both ends, row-only at both ends (no
		// columns), or column-only at both ends (no rows). Any mix returns null.
		if (startColumn < 0)
		{
			if (startRow < 0 || endColumn >= 0 || endRow < 0)
			{
				return null;
			}
		}
		else if (startRow < 0)
		{
			if (endColumn < 0 || endRow >= 0)
			{
				return null;
			}
		}
		else if (endColumn < 0 || endRow < 0)
		{
			return null;
		}
		// Swapping makes start no greater than end, so the shift code below can rely on that
		// order.
		if (startColumn > endColumn)
		{
			int swap = startColumn;
			startColumn = endColumn;
			endColumn = swap;
		}
		if (startRow > endRow)
		{
			int swap = startRow;
			startRow = endRow;
			endRow = swap;
		}
		bool deleted = false;
		if (context.Orientation != ShiftOrientation.Rows)
		{
			// A row-only range has no columns to shift, so it returns null. A range ending before
			// Index is unaffected and also returns null.
			if (startColumn < 0)
			{
				return null;
			}
			if (endColumn < context.Index)
			{
				return null;
			}
			// On insert, the end always moves, because it is already at or past Index. The start
			// moves only if it is at or past Index, so a range spanning the insertion point grows.
			if (context.Mode == ShiftMode.Insert)
			{
				if (startColumn >= context.Index)
				{
					startColumn += context.Count;
				}
				endColumn += context.Count;
			}
			else if (startColumn >= context.Index && endColumn < context.Index + context.Count)
			{
				deleted = true;
			}
			else
			{
				// A partial overlap shrinks the range. With Index 3 and Count 3, columns 4..8 give
				// a start of 1, which is clamped to 3, and an end of 5, so the surviving columns
				// 6..8 now sit at 3..5.
				if (startColumn > context.Index)
				{
					startColumn -= context.Count;
					if (startColumn < context.Index)
					{
						startColumn = context.Index;
					}
				}
				endColumn -= context.Count;
				if (endColumn < context.Index)
				{
					endColumn = context.Index - 1;
				}
			}
		}
		else
		{
			// Same rules as the column branch, applied to rows; a column-only range returns null
			// here.
			if (startRow < 0)
			{
				return null;
			}
			if (endRow < context.Index)
			{
				return null;
			}
			if (context.Mode == ShiftMode.Insert)
			{
				if (startRow >= context.Index)
				{
					startRow += context.Count;
				}
				endRow += context.Count;
			}
			else if (startRow >= context.Index && endRow < context.Index + context.Count)
			{
				deleted = true;
			}
			else
			{
				if (startRow > context.Index)
				{
					startRow -= context.Count;
					if (startRow < context.Index)
					{
						startRow = context.Index;
					}
				}
				endRow -= context.Count;
				if (endRow < context.Index)
				{
					endRow = context.Index - 1;
				}
			}
		}
		string result;
		// A deleted range, or one that would pass column 701, becomes the single fixed string from
		// HeaderClickEventHandler.b. Otherwise both ends are formatted and joined with another
		// string from the same call.
		if (deleted || startColumn > 701 || endColumn > 701)
		{
			result = Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num);
		}
		else
		{
			result = FormatCellAddress(startColumn, startRow, absoluteStartColumn, absoluteStartRow) + Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num) + FormatCellAddress(endColumn, endRow, absoluteEndColumn, absoluteEndRow);
		}
		if (prefix != null)
		{
			return prefix + "!" + result;
		}
		return result;
	}

	/// <summary>
	/// Turns zero-based coordinates into address text, with a marker string before each part whose
	/// absolute flag is set. Column-only and row-only forms are also produced. Null is returned
	/// when both values are negative.
	/// </summary>
	internal string FormatCellAddress(int column, int row, bool absoluteColumn, bool absoluteRow)
	{
		int num = 0;
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
		if (column >= 0 && row >= 0)
		{
			// Converts the zero-based row to the one-based number shown in addresses.
			row++;
			// Column 27 gives high 1 and low 1, so the letters are (char)65 and (char)66, spelling
			// "AB". Columns below 26 need just one letter.
			byte high = (byte)(column / 26);
			byte low = (byte)(column % 26);
			if (high > 0)
			{
				char first = (char)(high + 64);
				char second = (char)(low + 65);
				return string.Concat(new string[]
				{
					absoluteColumn ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num) : "",
					first.ToString(culture),
					second.ToString(culture),
					absoluteRow ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num) : "",
					row.ToString(culture)
				});
			}
			return string.Concat(new string[]
			{
				absoluteColumn ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num) : "",
				((char)(low + 65)).ToString(culture),
				absoluteRow ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num) : "",
				row.ToString(culture)
			});
		}
		if (column >= 0)
		{
			byte high = (byte)(column / 26);
			byte low = (byte)(column % 26);
			string columnPrefix = absoluteColumn ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num) : "";
			if (high > 0)
			{
				char first = (char)(high + 64);
				char second = (char)(low + 65);
				return columnPrefix + first.ToString(culture) + second.ToString(culture);
			}
			char letter = (char)(low + 65);
			return columnPrefix + letter.ToString(culture);
		}
		if (row < 0)
		{
			return null;
		}
		string rowPrefix = absoluteRow ? Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num) : "";
		int rowNumber = row + 1;
		return rowPrefix + rowNumber.ToString(culture);
	}

	/// <summary>
	/// Uses named regex groups whose names come from HeaderClickEventHandler.b. A missing column or
	/// row group yields -1 for that part, and the absolute flags report whether their groups
	/// matched.
	/// </summary>
	private void ParseCell(string text, out int column, out int row, out bool absoluteColumn, out bool absoluteRow)
	{
		int num = 14;
		System.Text.RegularExpressions.Match match = cellPattern.Match(text);
		if (!match.Success)
		{
			column = -1;
			row = -1;
			absoluteColumn = false;
			absoluteRow = false;
			return;
		}
		System.Text.RegularExpressions.Group columnGroup = match.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num)];
		if (!columnGroup.Success)
		{
			column = -1;
		}
		else
		{
			string letters = columnGroup.Value;
			// Two letters are read as base 26 with the first letter offset by one. "AB" gives (1 +
			// 0) * 26 + 1 = 27, which FormatCellAddress turns back into "AB".
			column = char.ToUpper(letters[0]) - 65;
			if (letters.Length == 2)
			{
				column = (1 + column) * 26 + char.ToUpper(letters[1]) - 65;
			}
		}
		System.Text.RegularExpressions.Group rowGroup = match.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num)];
		if (!rowGroup.Success)
		{
			row = -1;
		}
		else
		{
			string digits = rowGroup.Value;
			// Row text is one-based, so "1" becomes row 0.
			row = int.Parse(digits) - 1;
		}
		absoluteColumn = match.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num)].Success;
		absoluteRow = match.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num)].Success;
	}

	/// <summary>
	/// Same parse as the overload above but without the absolute flags. Both outputs start at -1,
	/// so a failed match leaves them there.
	/// </summary>
	private void ParseCell(string text, out int column, out int row)
	{
		int num = 19;
		column = -1;
		row = -1;
		System.Text.RegularExpressions.Match match = cellPattern.Match(text);
		if (!match.Success)
		{
			return;
		}
		System.Text.RegularExpressions.Group columnGroup = match.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num)];
		if (!columnGroup.Success)
		{
			column = -1;
		}
		else
		{
			string letters = columnGroup.Value;
			column = char.ToUpper(letters[0]) - 65;
			if (letters.Length == 2)
			{
				column = (1 + column) * 26 + char.ToUpper(letters[1]) - 65;
			}
		}
		System.Text.RegularExpressions.Group rowGroup = match.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num)];
		if (!rowGroup.Success)
		{
			row = -1;
		}
		else
		{
			string digits = rowGroup.Value;
			row = int.Parse(digits) - 1;
		}
	}

	/// <summary>
	/// Parses a range into ordered zero-based bounds and its sheet name without shifting anything.
	/// A quoted sheet name is returned without its quotes. It returns false on a bad prefix, on
	/// anything other than exactly two ':' parts, or when the ends do not form one of the three
	/// accepted shapes.
	/// </summary>
	internal bool ParseRange(string reference, out int startColumn, out int startRow, out int endColumn, out int endRow, out string sheetName)
	{
		int num = 11;
		startColumn = -1;
		endColumn = -1;
		startRow = -1;
		endRow = -1;
		sheetName = null;
		string range;
		if (reference[0] == '\'')
		{
			int quoteEnd = reference.IndexOf('\'', 1);
			if (quoteEnd < 0 || reference.Length < quoteEnd + 3 || reference[quoteEnd + 1] != '!')
			{
				return false;
			}
			sheetName = reference.Substring(1, quoteEnd - 1);
			range = reference.Substring(quoteEnd + 2);
		}
		else
		{
			if (reference.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", num)))
			{
				return false;
			}
			int bang = reference.IndexOf('!');
			if (bang < 0)
			{
				sheetName = null;
				range = reference;
			}
			else
			{
				sheetName = reference.Substring(0, bang);
				range = reference.Substring(bang + 1);
			}
		}
		string[] parts = range.Split(new char[] { ':' });
		if (parts.Length != 2)
		{
			return false;
		}
		string first = parts[0];
		string second = parts[1];
		ParseCell(first, out startColumn, out startRow);
		ParseCell(second, out endColumn, out endRow);
		if (startColumn < 0)
		{
			if (startRow < 0 || endColumn >= 0 || endRow < 0)
			{
				return false;
			}
		}
		else if (startRow < 0)
		{
			if (endColumn < 0 || endRow >= 0)
			{
				return false;
			}
		}
		else if (endColumn < 0 || endRow < 0)
		{
			return false;
		}
		// As in ResolveRangeName, the bounds are ordered so callers always get start no greater
		// than end.
		if (startColumn > endColumn)
		{
			int swap = startColumn;
			startColumn = endColumn;
			endColumn = swap;
		}
		if (startRow > endRow)
		{
			int swap = startRow;
			startRow = endRow;
			endRow = swap;
		}
		return true;
	}
}
