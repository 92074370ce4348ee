/*
 * Converts between spreadsheet cell notations: A1 names with optional '$' markers, R1C1
 * references, column letters and 1-based indices, and 64-bit keys that pack a row and a column.
 * Parsing runs ParseCellName, then ColumnNameToIndex, then PackCellKey; formatting runs the other
 * way through UnpackRow/UnpackColumn, ColumnIndexToName and the BuildReference family.
 * ExtractSheetName and ResolveRange split a "Sheet!Range" string and look the range up in a
 * workbook. The other helpers read or set shared formatting across lists of ranges, and convert
 * between 1-based range corners and zero-based areas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;

internal class CellAddressHelper
{
	private const char AbsoluteMarker = '$';

	public const string DateFormatMdy = "mm/dd/yyyy";

	public const string TimeFormat = "h:mm:ss";

	public const string DecimalFormat = "0.00";

	public const string TextFormat = "@";

	public const string GeneralFormat = "General";

	/// <summary>
	/// string.Format turns the doubled braces into literal ones, so a formula text F becomes
	/// "{=F}".
	/// </summary>
	private const string ArrayFormulaFormat = "{{={0}}}";

	private const string SingleCellOnlyMessage = "This method should be called for single cells only.";

	public const string NormalStyleName = "Normal";

	internal const int NormalStyleIndex = 15;

	private const bool DefaultUseR1C1 = false;

	private const char ColumnPrefix = 'C';

	private const char RowPrefix = 'R';

	private const char OpenBracket = '[';

	private const char CloseBracket = ']';

	private const string R1C1Format = "R{0}C{1}";

	private const long TicksOffset = 31241376000000000L;

	private const int SecondsLimit = 61;

	/// <summary>
	/// Rows take the high 32 bits of a packed key and columns take the low 32 bits.
	/// </summary>
	private const int RowShift = 32;

	/// <summary>
	/// Renders a packed key as a single-cell R1C1 reference, so the key for row 3, column 2 gives
	/// "R3C2".
	/// </summary>
	public static string PackedKeyToAddress(long key)
	{
		int row = CellAddressHelper.UnpackRow(key);
		int column = CellAddressHelper.UnpackColumn(key);
		return CellAddressHelper.BuildRangeReference(row, column, row, column, useR1C1: true);
	}

	public static long ParseAddressToKey(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}
		if (name.Length < 2)
		{
			throw new ArgumentException("name should more than 2 symbols");
		}
		CellAddressHelper.ParseCellName(name, out var row, out var column);
		// PackCellKey takes the column first and the row second.
		return CellAddressHelper.PackCellKey(column, row);
	}

	public static void ParseCellName(string name, out int row, out int column)
	{
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}
		if (name.Length < 2)
		{
			throw new ArgumentException("name cannot be less then 2 symbols");
		}
		// Each start index records the first position of its kind, and each count tallies all
		// letters or digits, with '$' skipped. For "$B$12" the letters start at 1 with count 1 and
		// the digits start at 3 with count 2, which gives row 12 and column 2.
		int letterStart = -1;
		int letterCount = 0;
		int digitStart = -1;
		int digitCount = 0;
		for (int i = 0; i < name.Length; i++)
		{
			char c = name[i];
			if (char.IsDigit(c))
			{
				if (digitStart < 0)
				{
					digitStart = i;
				}
				digitCount++;
			}
			else if (char.IsLetter(c))
			{
				if (letterStart < 0)
				{
					letterStart = i;
				}
				letterCount++;
			}
			else if (c != AbsoluteMarker)
			{
				throw new ArgumentOutOfRangeException("name", $"Character {c} was not expected.");
			}
		}
		// These substrings rely on the letters and the digits each forming one contiguous run.
		string rowText = name.Substring(digitStart, digitCount);
		string columnText = name.Substring(letterStart, letterCount);
		row = int.Parse(rowText, NumberStyles.None, NumberFormatInfo.InvariantInfo);
		column = CellAddressHelper.ColumnNameToIndex(columnText);
	}

	/// <summary>
	/// Reads the letters as bijective base 26 where A is 1 and Z is 26, so "AB" gives 1*26 + 2 =
	/// 28; lowercase letters are offset from 'a' instead of 'A'.
	/// </summary>
	public static int ColumnNameToIndex(string columnName)
	{
		int result = 0;
		int i = 0;
		for (int length = columnName.Length; i < length; i++)
		{
			char c = columnName[i];
			result *= 26;
			result += 1 + ((c >= 'a') ? (c - 97) : (c - 65));
		}
		return result;
	}

	/// <summary>
	/// Works as the inverse of ColumnNameToIndex. For 28 the index first becomes 0-based (27), and
	/// remainder 1 gives 'B'. Then 27/26 - 1 = 0 gives 'A', and 0/26 - 1 = -1 ends the loop with
	/// "AB".
	/// </summary>
	public static string ColumnIndexToName(int columnIndex)
	{
		if (columnIndex < 1)
		{
			throw new ArgumentOutOfRangeException("columnIndex", "Value should be between 1.");
		}
		columnIndex--;
		string text = string.Empty;
		do
		{
			int remainder = columnIndex % 26;
			columnIndex = columnIndex / 26 - 1;
			char c = Convert.ToChar(65 + remainder);
			text = c + text;
		}
		while (columnIndex >= 0);
		return text;
	}

	public static string GetA1Reference(int column, int row)
	{
		return CellAddressHelper.GetReference(column, row, false);
	}

	public static string GetReference(int column, int row, bool useR1C1)
	{
		return CellAddressHelper.BuildReference(column, row, useR1C1, false);
	}

	/// <summary>
	/// The R1C1 branch formats the numbers directly and checks only the row; the A1 branches also
	/// get a column check, because ColumnIndexToName throws below 1.
	/// </summary>
	public static string BuildReference(int column, int row, bool useR1C1, bool absolute)
	{
		if (row < 1)
		{
			throw new ArgumentOutOfRangeException("Row index is wrong. It cannot be less then 1");
		}
		if (useR1C1)
		{
			return string.Format(R1C1Format, row, column);
		}
		if (!absolute)
		{
			return CellAddressHelper.ColumnIndexToName(column) + row;
		}
		return "$" + CellAddressHelper.ColumnIndexToName(column) + "$" + row;
	}

	/// <summary>
	/// Collapses to one reference when both corners match, and otherwise joins them with a colon,
	/// as in "A1:C3".
	/// </summary>
	public static string GetRangeAddress(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		string text = CellAddressHelper.GetA1Reference(firstColumn, firstRow);
		if (firstRow == lastRow && firstColumn == lastColumn)
		{
			return text;
		}
		string text2 = CellAddressHelper.GetA1Reference(lastColumn, lastRow);
		return text + ":" + text2;
	}

	/// <summary>
	/// Works like GetRangeAddress with the notation picked by useR1C1, so R1C1 output looks like
	/// "R1C1:R3C3".
	/// </summary>
	public static string BuildRangeReference(int firstRow, int firstColumn, int lastRow, int lastColumn, bool useR1C1)
	{
		string text = CellAddressHelper.GetReference(firstColumn, firstRow, useR1C1);
		if (firstRow == lastRow && firstColumn == lastColumn)
		{
			return text;
		}
		string text2 = CellAddressHelper.GetReference(lastColumn, lastRow, useR1C1);
		return text + ":" + text2;
	}

	public static string GetAbsoluteAddress(int column, int row)
	{
		if (column < 1 || row < 1)
		{
			throw new ArgumentOutOfRangeException("column or row index is out of range.");
		}
		string columnName = CellAddressHelper.ColumnIndexToName(column);
		return "$" + columnName + "$" + row;
	}

	/// <summary>
	/// Negative indices are rejected, so the column sits in the low 32 bits without borrowing from
	/// the row, and UnpackRow and UnpackColumn recover both values exactly.
	/// </summary>
	public static long PackCellKey(int column, int row)
	{
		if (row < 0 || column < 0)
		{
			throw new ArgumentOutOfRangeException("wrong row or column index");
		}
		return ((long)row << RowShift) + column;
	}

	[DebuggerStepThrough]
	public static int UnpackRow(long key)
	{
		return (int)(key >> RowShift);
	}

	[DebuggerStepThrough]
	public static int UnpackColumn(long key)
	{
		// The mask drops the row bits and leaves only the column.
		return (int)(key & 0xFFFFFFFFu);
	}

	/// <summary>
	/// Splits at the first '!'. The sheet name has doubled quotes collapsed and surrounding quotes
	/// removed, and rangeName is cut to the part after '!'. So "'My Sheet'!A1" returns "My Sheet"
	/// and leaves "A1". Without '!' it returns null and rangeName is unchanged.
	/// </summary>
	public static string ExtractSheetName(ref string rangeName)
	{
		if (rangeName == null)
		{
			throw new ArgumentNullException("rangeName");
		}
		if (rangeName.Length == 0)
		{
			throw new ArgumentException("rangeName can not be empty");
		}
		string result = null;
		int separatorIndex = rangeName.IndexOf('!');
		if (separatorIndex != -1)
		{
			result = rangeName.Substring(0, separatorIndex).Replace("''", "'");
			int openIndex = rangeName.IndexOf('(');
			int closeIndex = rangeName.IndexOf(')');
			// When a '(' exists and a ')' lies after the '!', the sheet name is taken from just
			// past the '(' position and rangeName keeps its full text.
			if (openIndex != -1 && closeIndex > separatorIndex)
			{
				result = result.Substring(openIndex + 1);
			}
			else
			{
				rangeName = rangeName.Substring(separatorIndex + 1, rangeName.Length - separatorIndex - 1);
			}
			int length = result.Length;
			if (result[0] == '\'' && result[length - 1] == '\'')
			{
				result = result.Substring(1, length - 2);
			}
		}
		return result;
	}

	/// <summary>
	/// A leading '=' is dropped. Without a sheet prefix the active sheet is used, otherwise the
	/// named worksheet, and the remaining text indexes that sheet.
	/// </summary>
	internal static IXLSRange ResolveRange(XlsWorkbook workbook, string rangeName)
	{
		if (string.IsNullOrEmpty(rangeName))
		{
			throw new ArgumentNullException("rangeName");
		}
		if (rangeName.Substring(0, 1) == "=")
		{
			rangeName = rangeName.Substring(1);
		}
		string sheetName = CellAddressHelper.ExtractSheetName(ref rangeName);
		IWorksheet worksheet = workbook.ActiveSheet;
		if (!string.IsNullOrEmpty(sheetName))
		{
			worksheet = workbook.Worksheets[sheetName];
		}
		return worksheet[rangeName];
	}

	/// <summary>
	/// Returns true for an empty list and stops at the first range with wrap text off; each item
	/// must be castable to IXLSRange.
	/// </summary>
	public static bool AllWrapText(System.Collections.IList ranges)
	{
		if (ranges == null)
		{
			throw new ArgumentNullException("rangeColection");
		}
		bool result = true;
		int count = ranges.Count;
		for (int i = 0; i < count && result; i++)
		{
			if (!((IXLSRange)ranges[i]).IsWrapText)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	public static void SetWrapText(System.Collections.IList ranges, bool wrapText)
	{
		for (int i = 0; i < ranges.Count; i++)
		{
			((IXLSRange)ranges[i]).IsWrapText = wrapText;
		}
	}

	/// <summary>
	/// Returns the number format shared by every range, or null when the list is empty or any range
	/// differs from the first.
	/// </summary>
	public static string CommonNumberFormat(System.Collections.IList ranges)
	{
		int count = ranges.Count;
		if (count == 0)
		{
			return null;
		}
		IXLSRange range = (IXLSRange)ranges[0];
		string numberFormat = range.NumberFormat;
		for (int i = 1; i < count; i++)
		{
			range = (IXLSRange)ranges[i];
			if (!(numberFormat == range.NumberFormat))
			{
				return null;
			}
		}
		return numberFormat;
	}

	/// <summary>
	/// Uses the same first-versus-rest comparison as CommonNumberFormat, but on cell style names.
	/// </summary>
	public static string CommonCellStyleName(System.Collections.Generic.IList<MellaRio.CellRange> ranges)
	{
		int count = ranges.Count;
		if (count == 0)
		{
			return null;
		}
		IXLSRange range = ranges[0];
		string cellStyleName = range.CellStyleName;
		for (int i = 1; i < count; i++)
		{
			range = ranges[i];
			if (!(cellStyleName == range.CellStyleName))
			{
				return null;
			}
		}
		return cellStyleName;
	}

	public static string CommonRangeStyleName(System.Collections.Generic.IList<IXLSRange> ranges)
	{
		int count = ranges.Count;
		if (count == 0)
		{
			return null;
		}
		IXLSRange range = ranges[0];
		string cellStyleName = range.CellStyleName;
		for (int i = 1; i < count; i++)
		{
			range = ranges[i];
			if (!(cellStyleName == range.CellStyleName))
			{
				return null;
			}
		}
		return cellStyleName;
	}

	/// <summary>
	/// Height and Width are last minus first, so a single cell has size 0, and B2:D5 gives X 2, Y
	/// 2, Width 2, Height 3. A null range yields all -1 unless throwIfNull is set.
	/// </summary>
	public static Rectangle GetRangeBounds(IXLSRange range, bool throwIfNull)
	{
		Rectangle result = new Rectangle(-1, -1, -1, -1);
		if (range == null)
		{
			if (throwIfNull)
			{
				throw new ArgumentNullException("range");
			}
			return result;
		}
		result.Y = range.Row;
		result.Height = range.LastRow - result.Y;
		result.X = range.Column;
		result.Width = range.LastColumn - result.X;
		return result;
	}

	/// <summary>
	/// Shifts the 1-based corners to zero-based indices; FromCellBounds adds the 1 back, so the
	/// pair round-trips.
	/// </summary>
	internal static CellArea2 ToCellBounds(CellRange range)
	{
		return new CellArea2
		{
			StartRow = range.FirstRow - 1,
			EndRow = range.LastRow - 1,
			StartColumn = range.FirstColumn - 1,
			EndColumn = range.LastColumn - 1
		};
	}

	internal static CellRange FromCellBounds(IWorksheet worksheet, CellArea2 area)
	{
		return new CellRange(worksheet, area.StartColumn + 1, area.StartRow + 1, area.EndColumn + 1, area.EndRow + 1);
	}
}
