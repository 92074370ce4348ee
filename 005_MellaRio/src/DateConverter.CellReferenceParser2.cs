global using CellReferenceParser2 = DateConverter;
using System;

/// <summary>
/// More of DateConverter's conversions under the names other callers give them: serial date and
/// DateTime (Convert, FromSerial, ToSerial, ᜀ; the argument types tell the direction), a column's
/// letters from its zero-based index (avfu, avgp, ColumnToName, ToColumnLetters) and back
/// (GetColumnIndex), a cell's name from its zero-based row and column (GetCellName) and back
/// (ParseCellName). CellReferenceParser2 is this class under another name (its callers ask it for the same
/// cell names, column letters and serial dates; a cell's name as atin(row, column), a column's as atio).
/// </summary>
internal partial class DateConverter
{
	internal static DateTime Convert(double serial, bool use1904) { return ToDateTime(serial, use1904); }
	internal static double Convert(DateTime date, bool use1904) { return ToOADate(date, use1904); }
	internal static DateTime FromSerial(double serial, bool use1904) { return ToDateTime(serial, use1904); }
	internal static double ToSerial(DateTime date, bool use1904) { return ToOADate(date, use1904); }
	internal static double ᜀ(DateTime date, bool use1904) { return ToOADate(date, use1904); }

	internal static string avfu(int column) { return GetColumnName(column); }
	internal static string avgp(int column) { return GetColumnName(column); }
	internal static string ColumnToName(int column) { return GetColumnName(column); }
	internal static string ToColumnLetters(int column) { return GetColumnName(column); }

	internal static string GetCellName(int row, int column) { return atxt(row, column); }
	internal static string atin(int row, int column) { return atxt(row, column); }
	internal static string atio(int column) { return GetColumnName(column); }
	internal static void ParseCellName(string name, out int row, out int column) { smethod_3(name, out row, out column); }

	/// <summary>The zero-based index of a column's letters (an optional $ first): A is 0, Z 25, AA 26.</summary>
	internal static int GetColumnIndex(string letters)
	{
		int column = 0;
		foreach (char ch in letters.TrimStart('$').ToUpperInvariant())
		{
			column = column * 26 + (ch - 'A' + 1);
		}
		return column - 1;
	}
}
