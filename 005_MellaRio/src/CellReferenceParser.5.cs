/*
 * Converts an A1-style cell reference such as "$B$12" into a zero-based row and column in a single
 * left-to-right pass. Each "$" sets the absolute flag for the part that follows it, and
 * allowWholeRowOrColumn lets a bare row ("5") or bare column ("C") through with its flag set.
 */
using System;
using MellaRio.Core.Spreadsheet.Formula;

internal partial class CellReferenceParser
{
	private static char[] operatorChars = new char[11]
	{
		'+',
		'-',
		'*',
		'/',
		'<',
		'>',
		'=',
		'^',
		'&',
		'(',
		')'
	};
	private static string ErrorMessage = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);

	/// <summary>
	/// The ref flags are only ever set to true here, so callers must initialise them.
	/// </summary>
	internal static bool TryParseCellReference(string reference, out int row, out int column, bool allowWholeRowOrColumn, ref bool rowAbsolute, ref bool columnAbsolute, ref bool isWholeRow, ref bool isWholeColumn)
	{
		row = -1;
		column = -1;
		if (reference.Length == 0)
		{
			return false;
		}
		char[] chars = reference.ToUpper().ToCharArray();
		int pos = 0;
		while (pos < chars.Length)
		{
			char ch = chars[pos];
			if (ch == '$')
			{
				pos++;
			}
			else if (ch >= '1' && ch <= '9')
			{
				if (column == -1)
				{
					if (!allowWholeRowOrColumn)
					{
						return false;
					}
					isWholeRow = true;
				}
				if (pos > 0 && chars[pos - 1] == '$')
				{
					rowAbsolute = true;
				}
				// A first digit of 1 to 9 rejects leading zeros, and the loop below requires every
				// remaining character to be a digit, so the row must end the reference.
				row = chars[pos] - '0';
				pos++;
				while (pos < chars.Length)
				{
					if (!char.IsDigit(chars[pos]))
					{
						return false;
					}
					row = row * 10 + chars[pos] - '0';
					pos++;
				}
				row = row - 1;
				if (row > 1048575)
				{
					return false;
				}
			}
			else if (ch >= 'A' && ch <= 'Z')
			{
				if (column != -1)
				{
					return false;
				}
				int end = pos + 1;
				while (end < chars.Length && char.IsLetter(chars[end]))
				{
					end++;
				}
				if (end == chars.Length)
				{
					if (!allowWholeRowOrColumn)
					{
						return false;
					}
					isWholeColumn = true;
				}
				if (end - pos > 3)
				{
					return false;
				}
				if (pos > 0 && chars[pos - 1] == '$')
				{
					columnAbsolute = true;
				}
				// Letters are read as bijective base 26: "XFD" gives 24*676+6*26+4 = 16384, which
				// becomes 16383, the largest accepted column.
				column = chars[pos] - 'A' + 1;
				pos++;
				while (pos < end)
				{
					column = column * 26 + chars[pos] - 'A' + 1;
					pos++;
				}
				column = column - 1;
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
		return true;
	}
}
