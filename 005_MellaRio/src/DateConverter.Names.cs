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
	internal static void atxt(string name, out int row, out int column) { ConvertCellReference(name, out column, out row); }

	/// <summary>The zero-based column and row of a cell name such as B3 (column 1, row 2); '$' signs are skipped.</summary>
	internal static void ConvertCellReference(string name, out int column, out int row)
	{
		column = 0;
		row = 0;
		int i = 0;
		while (i < name.Length && (name[i] == '$' || char.IsLetter(name[i])))
		{
			if (name[i] != '$')
				column = column * 26 + (char.ToUpperInvariant(name[i]) - 'A' + 1);
			i++;
		}
		while (i < name.Length)
		{
			if (char.IsDigit(name[i]))
				row = row * 10 + (name[i] - '0');
			i++;
		}
		column--;
		row--;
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
