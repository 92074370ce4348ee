global using DateConverter3 = DateConverter;

using System;

/// <summary>
/// The conversions of DateConverter under the names its callers use for them: between a serial date
/// number and a DateTime in the 1900 or 1904 system (which one the argument types tell), and a
/// column's letters, and a cell's name from its zero-based row and column (where the callers name
/// the two arguments row and column; avft with two numbers is not written, the callers don't show
/// which is the row). DateConverter3 is this class under another name.
/// </summary>
internal partial class DateConverter
{
	internal static DateTime avft(double serial, bool use1904) { return ToDateTime(serial, use1904); }
	internal static double avft(DateTime date, bool use1904) { return ToOADate(date, use1904); }
	internal static DateTime avgo(double serial, bool use1904) { return ToDateTime(serial, use1904); }
	internal static double avgo(DateTime date, bool use1904) { return ToOADate(date, use1904); }
	internal static DateTime smethod_14(double serial, bool use1904) { return ToDateTime(serial, use1904); }
	internal static double smethod_15(DateTime date, bool use1904) { return ToOADate(date, use1904); }
	internal static double ToSerialNumber(DateTime date, bool use1904) { return ToOADate(date, use1904); }
	internal static double ToSerialDate(DateTime date, bool use1904) { return ToOADate(date, use1904); }
	internal static DateTime atxt(double serial, bool use1904) { return ToDateTime(serial, use1904); }
	internal static double atxt(DateTime date, bool use1904) { return ToOADate(date, use1904); }

	/// <summary>The name of a cell from its zero-based row and column: (0, 0) is A1.</summary>
	internal static string atxt(int row, int column) { return GetColumnName(column) + (row + 1).ToString(); }

	internal static string avgo(int row, int column) { return atxt(row, column); }

	internal static string atxu(int column) { return GetColumnName(column); }

	/// <summary>The name of a cell from its zero-based column and row: (0, 0) is A1.</summary>
	internal static string ConvertCellReference(int column, int row) { return atxt(row, column); }

	/// <summary>The zero-based row and column of a cell name (the reverse of atxt(row, column)).</summary>
	internal static void atxt(string name, out int row, out int column) { smethod_3(name, out row, out column); }

	/// <summary>The zero-based column and row of a cell name such as B3 (column 1, row 2).</summary>
	internal static void ConvertCellReference(string name, out int column, out int row) { smethod_3(name, out row, out column); }

	internal static string smethod_6(int row, int column) { return atxt(row, column); }

	internal static string smethod_7(int column) { return GetColumnName(column); }

	/// <summary>The zero-based row and column of a cell name such as B3 or $B$3 (-1 and -1 when it is none).</summary>
	internal static void smethod_3(string name, out int row, out int column)
	{
		int[] cell = name == null ? null : smethod_5(name.ToCharArray(), 0, name.Length - 1, false, int.MaxValue, int.MaxValue);
		row = cell == null ? -1 : cell[0];
		column = cell == null ? -1 : cell[1];
	}

	/// <summary>
	/// Parses the cell name in chars[start..end] (letters, then digits, each part may follow a $) into
	/// { zero-based row, zero-based column }. With allowPartial a name of letters alone or digits alone
	/// gives -1 for the part left out (as in A:C or 3:5). Null when it is no cell name or a part is past
	/// maxRow / maxColumn.
	/// </summary>
	internal static int[] smethod_5(char[] chars, int start, int end, bool allowPartial, int maxRow, int maxColumn)
	{
		int i = start;
		if (i <= end && chars[i] == '$') i++;
		long column = 0;
		int letters = 0;
		while (i <= end && char.IsLetter(chars[i]) && chars[i] < 128)
		{
			column = column * 26 + (char.ToUpperInvariant(chars[i]) - 'A' + 1);
			if (column - 1 > maxColumn) return null;
			letters++;
			i++;
		}
		if (i <= end && chars[i] == '$')
		{
			if (letters == 0) return null;
			i++;
		}
		long row = 0;
		int digits = 0;
		while (i <= end && chars[i] >= '0' && chars[i] <= '9')
		{
			row = row * 10 + (chars[i] - '0');
			if (row - 1 > maxRow) return null;
			digits++;
			i++;
		}
		if (i <= end || (letters == 0 && digits == 0)) return null;
		if ((letters == 0 || digits == 0) && !allowPartial) return null;
		if (digits > 0 && row == 0) return null;
		return new int[] { digits == 0 ? -1 : (int)(row - 1), letters == 0 ? -1 : (int)(column - 1) };
	}

	/// <summary>The letters of a zero-based column index: 0 is A, 25 Z, 26 AA.</summary>
	internal static string GetColumnName(int column)
	{
		string letters = "";
		column++;
		while (column > 0)
		{
			int rest = (column - 1) % 26;
			letters = (char)('A' + rest) + letters;
			column = (column - 1) / 26;
		}
		return letters;
	}
}
