/*
 * Parses A1-style cell references into zero-based row and column values, reporting '$' markers and
 * row-only or column-only forms through the ref flags. The flags are only ever set to true, so
 * callers must reset them first. Row-only and column-only forms succeed only when allowPartial is
 * true. Full references fail once the column exceeds 255.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEncoder
{
	internal static bool TryParseCellReference(string reference, out int row, out int column, bool allowPartial, ref bool isRowAbsolute, ref bool isColumnAbsolute, ref bool isRowOnly, ref bool isColumnOnly)
	{
		row = 0;
		column = 0;
		int digitIndex = 0;
		string columnName;
		if (string.IsNullOrEmpty(reference))
			return false;
		if (reference[0] == '$')
		{
			// A '$' followed by a digit, such as "$5", is an absolute row-only reference giving
			// row 4.
			if (reference.Length > 1 && char.IsDigit(reference, 1))
			{
				isRowAbsolute = true;
				isRowOnly = true;
				row = int.Parse(reference.Substring(1)) - 1;
				return allowPartial;
			}
			isColumnAbsolute = true;
			// Index 1 is already known not to be a digit, so the scan starts at 2.
			for (int i = 2; i < reference.Length; i++)
			{
				if (char.IsDigit(reference, i))
				{
					digitIndex = i;
					break;
				}
			}
			if (digitIndex == 0)
			{
				if (reference.Length > 4)
					return false;
				if (reference.Length == 1)
					return false;
				isColumnOnly = true;
				column = DateConverter.atxv(reference.Substring(1));
				return allowPartial;
			}
			// For "$B$3", the digit sits at index 3 and index 2 is '$', so columnName becomes "B"
			// and row becomes 2.
			if (reference[digitIndex - 1] == '$')
			{
				columnName = reference.Substring(1, digitIndex - 2);
				isRowAbsolute = true;
			}
			else
			{
				columnName = reference.Substring(1, digitIndex - 1);
			}
			row = int.Parse(reference.Substring(digitIndex)) - 1;
			column = DateConverter.atxv(columnName);
			return column <= 255;
		}
		if (char.IsDigit(reference, 0))
		{
			isRowOnly = true;
			row = int.Parse(reference) - 1;
			return allowPartial;
		}
		for (int i = 1; i < reference.Length; i++)
		{
			if (char.IsDigit(reference, i))
			{
				digitIndex = i;
				break;
			}
		}
		if (digitIndex == 0)
		{
			if (reference.Length > 3)
				return false;
			isColumnOnly = true;
			column = DateConverter.atxv(reference);
			return allowPartial;
		}
		if (reference[digitIndex - 1] == '$')
		{
			columnName = reference.Substring(0, digitIndex - 1);
			isRowAbsolute = true;
		}
		else
		{
			columnName = reference.Substring(0, digitIndex);
		}
		// Text such as "A1B" is rejected by the digit check on the row text below.
		if (columnName.Length > 3)
			return false;
		string rowText = reference.Substring(digitIndex);
		for (int i = 0; i < rowText.Length; i++)
		{
			if (!char.IsDigit(rowText, i))
				return false;
		}
		row = int.Parse(rowText) - 1;
		column = DateConverter.atxv(columnName);
		return column <= 255;
	}

	static FormulaEncoder()
	{
		FormulaOperators = new char[] { '+', '-', '*', '/', '<', '>', '=', '^', '&', '(', ')' };
		ErrorMessage = RecordTableEnumerator.b("", 5);
	}
}
