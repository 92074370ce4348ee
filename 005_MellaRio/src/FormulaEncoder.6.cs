/*
 * Parses an A1-style reference into zero-based row and column, setting ref flags for '$' parts and
 * for a reference that gives only a row or only a column; the static constructor fills the
 * operator characters and the error message.
 */
using System;

internal partial class FormulaEncoder
{
	internal static bool TryParseCellReference(string reference, out int row, out int column, bool allowWholeRowOrColumn, ref bool isRowAbsolute, ref bool isColumnAbsolute, ref bool isWholeRow, ref bool isWholeColumn)
	{
		char[] array = null;
		int num = 0;
		int num2 = 0;
		row = -1;
		column = -1;
		if (reference.Length == 0)
		{
			return false;
		}
		array = reference.ToUpper().ToCharArray();
		num = 0;
		while (num < array.Length)
		{
			char c = array[num];
			if (c == '$')
			{
				num++;
			}
			else if (c >= '1' && c <= '9')
			{
				// Digits with no letters before them form a whole-row reference.
				if (column == -1)
				{
					if (!allowWholeRowOrColumn)
					{
						return false;
					}
					isWholeRow = true;
				}
				if (num > 0 && array[num - 1] == '$')
				{
					isRowAbsolute = true;
				}
				row = array[num] - 48;
				num++;
				while (num < array.Length)
				{
					// Row digits must run to the end, and a leading '0' falls to the final else.
					if (!char.IsDigit(array[num]))
					{
						return false;
					}
					row = row * 10 + array[num] - 48;
					num++;
				}
				row--;
				// The limit is zero-based, so rows 1 to 1048576 pass.
				if (row > 1048575)
				{
					return false;
				}
				return true;
			}
			else if (c >= 'A' && c <= 'Z')
			{
				if (column != -1)
				{
					return false;
				}
				num2 = num + 1;
				while (num2 < array.Length && char.IsLetter(array[num2]))
				{
					num2++;
				}
				if (num2 == array.Length)
				{
					if (!allowWholeRowOrColumn)
					{
						return false;
					}
					isWholeColumn = true;
				}
				if (num2 - num > 3)
				{
					return false;
				}
				if (num > 0 && array[num - 1] == '$')
				{
					isColumnAbsolute = true;
				}
				// Letters count in base 26 with A as 1: "AB" gives 1, then 1*26+2=28, then 27
				// after the decrement.
				column = array[num] - 65 + 1;
				num++;
				while (num < num2)
				{
					column = column * 26 + array[num] - 65 + 1;
					num++;
				}
				column--;
				if (column > 16383)
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		// Reached only when no row digits followed, so row stays -1.
		return true;
	}

	static FormulaEncoder()
	{
		FormulaOperators = new char[11]
		{
			'+', '-', '*', '/', '<', '>', '=', '^', '&', '(',
			')'
		};
		ErrorMessage = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
	}
}
