/*
 * Turns a character span into a CellArea. It accepts either letter-and-digit form (letters for the
 * column, digits for the row) or marker form (row and column markers followed by absolute numbers
 * or bracketed offsets from the context's base cell). The parsers return null on malformed or
 * out-of-limit input, and the Reference wrappers then fill a missing row or column according to
 * OpenEndMode. Indices are zero-based, and the limits come from context.method_12() for rows and
 * context.method_13() for columns.
 */
using System;

internal partial class CellReferenceParser
{
	/// <summary>
	/// A set context.bool_0 selects the letter-and-digit parser; otherwise the marker parser runs.
	/// </summary>
	public static CellArea ParseReference(EvaluationContext context, char[] chars, int start, int end, OpenEndMode mode)
	{
		if (context.bool_0)
		{
			return ParseR1C1Reference(context, chars, start, end, mode);
		}
		return ParseA1Reference(context, chars, start, end, mode);
	}

	/// <summary>
	/// A negative start row means only a column was given, and a negative start column means only a
	/// row was. const_0 rejects either case, const_1 sets both ends to 0, and const_2 sets both
	/// ends to the context limit.
	/// </summary>
	public static CellArea ParseR1C1Reference(EvaluationContext context, char[] chars, int start, int end, OpenEndMode mode)
	{
		CellArea area = ParseA1Cell(context, chars, start, end);
		if (area == null)
		{
			return null;
		}
		if (area.method_3() < 0)
		{
			switch (mode)
			{
			case OpenEndMode.const_0:
				return null;
			case OpenEndMode.const_1:
				ResetRows(area);
				break;
			case OpenEndMode.const_2:
				UseContextRow(area, context);
				break;
			}
		}
		else if (area.method_7() < 0)
		{
			switch (mode)
			{
			case OpenEndMode.const_0:
				return null;
			case OpenEndMode.const_1:
				ResetColumns(area);
				break;
			case OpenEndMode.const_2:
				UseContextColumn(area, context);
				break;
			}
		}
		return area;
	}

	private static void ResetRows(CellArea area)
	{
		area.method_4(0);
		area.method_6(true);
		area.method_12(0);
		area.method_14(true);
	}

	private static void ResetColumns(CellArea area)
	{
		area.method_8(0);
		area.method_10(true);
		area.method_16(0);
		area.method_18(true);
	}

	private static void UseContextRow(CellArea area, EvaluationContext context)
	{
		area.method_4(context.method_12());
		area.method_6(true);
		area.method_12(area.method_3());
		area.method_14(true);
	}

	private static void UseContextColumn(CellArea area, EvaluationContext context)
	{
		area.method_8(context.method_13());
		area.method_10(true);
		area.method_16(area.method_7());
		area.method_18(true);
	}

	public static CellArea ParseA1Cell(EvaluationContext context, char[] chars, int start, int end)
	{
		bool columnAbsolute;
		// A '$' before the letters marks the column absolute; if no letters follow, it marks the
		// row instead.
		if (columnAbsolute = chars[start] == '$')
		{
			start++;
		}
		if (start >= end)
		{
			return null;
		}
		int column = 0;
		int maxColumn = context.method_13() + 1;
		char c = char.ToUpper(chars[start]);
		while (c >= 'A' && c <= 'Z')
		{
			// Letters count in base 26 with A as 1, so "AB" gives 1 × 26 + 2 = 28, which is index
			// 27. The limit is checked after each letter, so long runs stop before overflowing.
			column = column * 26 + c - 65 + 1;
			if (column > maxColumn)
			{
				return null;
			}
			start++;
			if (start >= end)
			{
				// Input made only of letters is a whole-column reference, returned with start row
				// -1.
				CellArea columnArea = new CellArea();
				columnArea.method_4(-1);
				columnArea.method_8(column - 1);
				columnArea.method_10(columnAbsolute);
				columnArea.method_16(columnArea.method_7());
				columnArea.method_18(columnAbsolute);
				return columnArea;
			}
			c = char.ToUpper(chars[start]);
		}
		column--;
		bool rowAbsolute;
		// With no letters the column is -1, a row-only reference, and any leading '$' applies to
		// the row.
		if (column < 0)
		{
			rowAbsolute = columnAbsolute;
		}
		else if (rowAbsolute = chars[start] == '$')
		{
			start++;
			if (start >= end)
			{
				return null;
			}
		}
		int row = 0;
		int maxRow = context.method_12() + 1;
		c = char.ToUpper(chars[start]);
		while (true)
		{
			if (c < '0' || c > '9')
			{
				return null;
			}
			row = row * 10 + c - 48;
			if (row > maxRow)
			{
				return null;
			}
			start++;
			if (start >= end)
			{
				break;
			}
			c = char.ToUpper(chars[start]);
		}
		// Row 0, as in "A0", is rejected; row 10 becomes index 9.
		if (row < 1)
		{
			return null;
		}
		CellArea area = new CellArea();
		area.method_8(column);
		area.method_10(columnAbsolute);
		area.method_4(row - 1);
		area.method_6(rowAbsolute);
		area.method_16(area.method_7());
		area.method_18(columnAbsolute);
		area.method_12(area.method_3());
		area.method_14(rowAbsolute);
		return area;
	}

	/// <summary>
	/// Unlike the letter-and-digit wrapper, const_0 here widens a missing row to 0 through the row
	/// limit, or a missing column to 0 through the column limit.
	/// </summary>
	public static CellArea ParseA1Reference(EvaluationContext context, char[] chars, int start, int end, OpenEndMode mode)
	{
		CellArea area = ParseA1Area(context, chars, start, end);
		if (area == null)
		{
			return null;
		}
		if (area.method_3() < 0)
		{
			switch (mode)
			{
			case OpenEndMode.const_0:
				area.method_4(0);
				area.method_6(true);
				area.method_12(context.method_12());
				area.method_14(true);
				break;
			case OpenEndMode.const_1:
				ResetRows(area);
				break;
			case OpenEndMode.const_2:
				UseContextRow(area, context);
				break;
			}
		}
		else if (area.method_7() < 0)
		{
			switch (mode)
			{
			case OpenEndMode.const_0:
				area.method_8(0);
				area.method_10(true);
				area.method_16(context.method_13());
				area.method_18(true);
				break;
			case OpenEndMode.const_1:
				ResetColumns(area);
				break;
			case OpenEndMode.const_2:
				UseContextColumn(area, context);
				break;
			}
		}
		return area;
	}

	public static CellArea ParseA1Area(EvaluationContext context, char[] chars, int start, int end)
	{
		int row = -1;
		int column = -1;
		bool rowAbsolute = false;
		bool columnAbsolute = false;
		bool hasColumn = false;
		bool hasRow = false;
		bool absolute = true;
		bool negative = false;
		int number = 0;
		bool noDigits = true;
		char rowMarker;
		char columnMarker;
		// context.method_5() swaps R/C for Z/S. Using the other pair fails, and so does a row
		// marker after a column marker.
		if (context.method_5())
		{
			rowMarker = 'Z';
			columnMarker = 'S';
		}
		else
		{
			rowMarker = 'R';
			columnMarker = 'C';
		}
		for (int i = start; i < end; i++)
		{
			char c = char.ToUpper(chars[i]);
			switch (c)
			{
			case 'R':
			case 'Z':
				if (c != rowMarker || hasColumn)
				{
					return null;
				}
				hasRow = true;
				continue;
			case 'C':
			case 'S':
				if (c != columnMarker)
				{
					return null;
				}
				// The column marker closes the row part. With no digits the row is relative with
				// offset 0, '[' makes it relative, '-' negates it, and absolute numbers are
				// one-based. With base row 10, "R[-2]" gives 8 and "R5" gives 4.
				if (hasRow)
				{
					if (noDigits)
					{
						absolute = false;
					}
					rowAbsolute = absolute;
					row = (absolute ? (number - 1) : (context.int_0 + number * (negative ? (-1) : 1)));
					if (row > context.method_12())
					{
						return null;
					}
					absolute = true;
					number = 0;
					negative = false;
					noDigits = true;
				}
				hasColumn = true;
				continue;
			case '-':
				negative = true;
				continue;
			case '0':
			case '1':
			case '2':
			case '3':
			case '4':
			case '5':
			case '6':
			case '7':
			case '8':
			case '9':
				number = number * 10 + c - 48;
				noDigits = false;
				continue;
			case ']':
				continue;
			case '[':
				absolute = false;
				continue;
			default:
				return null;
			}
		}
		// Leftover digits go to the column if a column marker was seen, otherwise to a row-only
		// reference. Input with neither marker is rejected, and only the upper limit is checked.
		if (noDigits)
		{
			absolute = false;
		}
		if (hasColumn)
		{
			columnAbsolute = absolute;
			column = (absolute ? (number - 1) : (context.short_0 + (negative ? (-number) : number)));
			if (column > context.method_13())
			{
				return null;
			}
		}
		else
		{
			if (!hasRow)
			{
				return null;
			}
			rowAbsolute = absolute;
			row = (absolute ? (number - 1) : (context.int_0 + (negative ? (-number) : number)));
			if (row > context.method_12())
			{
				return null;
			}
		}
		// A missing row or column stays -1, so ParseA1Reference can widen it according to the
		// mode.
		CellArea result = new CellArea();
		result.method_4(row);
		if (hasRow)
		{
			result.method_6(rowAbsolute);
			result.method_12(row);
			result.method_14(rowAbsolute);
		}
		result.method_8(column);
		if (hasColumn)
		{
			result.method_10(columnAbsolute);
			result.method_16(column);
			result.method_18(columnAbsolute);
		}
		return result;
	}
}
