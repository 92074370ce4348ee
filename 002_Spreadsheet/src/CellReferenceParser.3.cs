/*
 * Rewrites cell and range references for a name resolver: each name is split into an optional
 * sheet prefix and an A1-style cell or range part, checked against sheet values on the context
 * object, shifted along one axis, and formatted back. ResolveName sends each name to
 * ResolveCellName or ResolveRangeName. Both use the shared regex and ParseCellName to turn letters
 * and digits into zero-based column and row indexes, and FormatCellName to turn them back into
 * text. TryParseRange does the same splitting and parsing without shifting, and returns the sorted
 * coordinates and the sheet name.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

using Spire.Spreadsheet.Forms.Formula.Operations;

internal class CellReferenceParser : INameResolver
{
	private const string InvalidCellName = "Invalid cell name.";

	/// <summary>
	/// Accepts an optional $, one or two letters, an optional $ and at most five digits, anchored
	/// to the whole string; group 2 holds the letters and group 4 the digits.
	/// </summary>
	private static Regex CellRegex = new Regex("(^\\$?([a-zA-Z]{1,2})?)(\\$?(\\d{0,2}\\d{0,1}\\d{0,1}\\d?))$");

	/// <summary>
	/// Variable names go to single-cell rewriting and Array names to range rewriting; every other
	/// kind yields null.
	/// </summary>
	string INameResolver.ResolveName(string name, NameType nameType, object context)
	{
		switch (nameType)
		{
		case NameType.Variable:
			return ResolveCellName(name, context);
		case NameType.Array:
			return ResolveRangeName(name, context);
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns null when the context is not an sprỐ, a quoted prefix is malformed, the sheet does
	/// not match, the cell cannot be parsed, or the cell lies before ᜄ on the shifted axis.
	/// Otherwise it returns the shifted reference with the original prefix, quotes included, put
	/// back in front.
	/// </summary>
	private string ResolveCellName(string name, object context)
	{
		if (name == null || name.Length == 0)
		{
			return null;
		}
		sprỐ operation = context as sprỐ;
		if (operation == null)
		{
			return null;
		}
		string prefix;
		string sheetName;
		string cellName;
		// For 'My Sheet'!B2 the closing quote is at index 9, so prefix is 'My Sheet' with its
		// quotes, sheetName is My Sheet and cellName is B2; at least one character must follow the
		// '!'.
		if (name[0] == '\'')
		{
			int quoteEnd = name.IndexOf('\'', 1);
			if (quoteEnd < 0 || name.Length < quoteEnd + 3 || name[quoteEnd + 1] != '!')
			{
				return null;
			}
			prefix = name.Substring(0, quoteEnd + 1);
			sheetName = name.Substring(1, quoteEnd - 1);
			cellName = name.Substring(quoteEnd + 2);
		}
		else
		{
			if (name.ToUpper().StartsWith(""))
			{
				return null;
			}
			int separator = name.IndexOf('!');
			if (separator < 0)
			{
				prefix = null;
				sheetName = null;
				cellName = name;
			}
			else
			{
				prefix = name.Substring(0, separator);
				sheetName = prefix;
				cellName = name.Substring(separator + 1);
			}
		}
		if (prefix != null && cellName.ToUpper().StartsWith(""))
		{
			return null;
		}
		// A named sheet must equal operation.ᜁ; a name with no sheet is only handled when
		// operation.ᜀ equals operation.ᜁ.
		if (sheetName != null)
		{
			if (sheetName != operation.ᜁ)
			{
				return null;
			}
		}
		else if (operation.ᜀ != operation.ᜁ)
		{
			return null;
		}
		int column;
		int row;
		bool absoluteColumn;
		bool absoluteRow;
		ParseCellName(cellName, out column, out row, out absoluteColumn, out absoluteRow);
		if (column < 0 || row < 0)
		{
			return null;
		}
		// ᜃ picks the axis: nonzero shifts columns and zero shifts rows. Positions before ᜄ are
		// left alone by returning null.
		if ((int)operation.ᜃ != 0)
		{
			if (column < operation.ᜄ)
			{
				return null;
			}
			// With ᜂ nonzero the index drops by ᜅ, and indexes inside [ᜄ, ᜄ+ᜅ) become -1. With ᜄ=3
			// and ᜅ=2, column 6 becomes 4 and column 4 becomes -1; with ᜂ zero, column 5 becomes
			// 7.
			if ((int)operation.ᜂ != 0)
			{
				if (operation.ᜄ + operation.ᜅ <= column)
				{
					column -= operation.ᜅ;
				}
				else
				{
					column = -1;
				}
			}
			else
			{
				column += operation.ᜅ;
			}
		}
		else
		{
			if (row < operation.ᜄ)
			{
				return null;
			}
			if ((int)operation.ᜂ != 0)
			{
				if (operation.ᜄ + operation.ᜅ <= row)
				{
					row -= operation.ᜅ;
				}
				else
				{
					row = -1;
				}
			}
			else
			{
				row += operation.ᜅ;
			}
		}
		// 702 is the first column past ZZ, so an index two letters cannot spell, or one set to -1
		// above, takes this fallback instead of being formatted.
		if (row < 0 || column < 0 || column >= 702)
		{
			if (prefix != null)
			{
				return prefix + '!' + "";
			}
			return "";
		}
		if (prefix != null)
		{
			return prefix + '!' + FormatCellName(column, row, absoluteColumn, absoluteRow);
		}
		return FormatCellName(column, row, absoluteColumn, absoluteRow);
	}

	/// <summary>
	/// Applies the same prefix and sheet checks as ResolveCellName, then needs exactly one colon
	/// splitting the name into two endpoints.
	/// </summary>
	private string ResolveRangeName(string name, object context)
	{
		if (name == null || name.Length == 0)
		{
			return null;
		}
		sprỐ operation = context as sprỐ;
		if (operation == null)
		{
			return null;
		}
		string prefix;
		string sheetName;
		string rangeName;
		if (name[0] == '\'')
		{
			int quoteEnd = name.IndexOf('\'', 1);
			if (quoteEnd < 0 || name.Length < quoteEnd + 3 || name[quoteEnd + 1] != '!')
			{
				return null;
			}
			prefix = name.Substring(0, quoteEnd + 1);
			sheetName = name.Substring(1, quoteEnd - 1);
			rangeName = name.Substring(quoteEnd + 2);
		}
		else
		{
			if (name.ToUpper().StartsWith("\"" + InvalidCellName + "\""))
			{
				return null;
			}
			int separator = name.IndexOf('!');
			if (separator < 0)
			{
				prefix = null;
				sheetName = null;
				rangeName = name;
			}
			else
			{
				prefix = name.Substring(0, separator);
				sheetName = prefix;
				rangeName = name.Substring(separator + 1);
			}
		}
		if (sheetName != null)
		{
			if (sheetName != operation.ᜁ)
			{
				return null;
			}
		}
		else if (operation.ᜀ != operation.ᜁ)
		{
			return null;
		}
		string[] parts = rangeName.Split(new char[1] { ':' });
		if (parts.Length != 2)
		{
			return null;
		}
		int startColumn;
		int startRow;
		bool startAbsoluteColumn;
		bool startAbsoluteRow;
		int endColumn;
		int endRow;
		bool endAbsoluteColumn;
		bool endAbsoluteRow;
		ParseCellName(parts[0], out startColumn, out startRow, out startAbsoluteColumn, out startAbsoluteRow);
		ParseCellName(parts[1], out endColumn, out endRow, out endAbsoluteColumn, out endAbsoluteRow);
		// Three shapes pass: both endpoints row-only with no letters, both column-only with no
		// digits, or both full cells; any mix returns null.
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
		// Sorting the endpoints makes start <= end on each axis, which the shifting below relies
		// on.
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
		if ((int)operation.ᜃ != 0)
		{
			// A range ending before ᜄ is untouched and returns null, and so is a row-only range on
			// the column path, since its start column is -1.
			if (startColumn < 0 || endColumn < operation.ᜄ)
			{
				return null;
			}
			if ((int)operation.ᜂ != 0)
			{
				// A range lying wholly inside [ᜄ, ᜄ+ᜅ) is flagged deleted. Otherwise, with ᜄ=3 and
				// ᜅ=2, columns 1..6 become 1..4 and columns 4..8 become 3..6, because the start is
				// clamped so it never falls below ᜄ.
				if (startColumn >= operation.ᜄ && endColumn < operation.ᜄ + operation.ᜅ)
				{
					deleted = true;
				}
				else
				{
					if (startColumn > operation.ᜄ)
					{
						startColumn -= operation.ᜅ;
						if (startColumn < operation.ᜄ)
						{
							startColumn = operation.ᜄ;
						}
					}
					endColumn -= operation.ᜅ;
				}
			}
			else
			{
				// When growing, a start at or after ᜄ moves with the end, but a start before ᜄ
				// stays, so the range widens: with ᜄ=3 and ᜅ=2, columns 1..5 become 1..7 and
				// columns 3..5 become 5..7.
				if (startColumn >= operation.ᜄ)
				{
					startColumn += operation.ᜅ;
				}
				endColumn += operation.ᜅ;
			}
		}
		else
		{
			if (startRow < 0 || endRow < operation.ᜄ)
			{
				return null;
			}
			if ((int)operation.ᜂ != 0)
			{
				if (startRow >= operation.ᜄ && endRow < operation.ᜄ + operation.ᜅ)
				{
					deleted = true;
				}
				else
				{
					if (startRow > operation.ᜄ)
					{
						startRow -= operation.ᜅ;
						if (startRow < operation.ᜄ)
						{
							startRow = operation.ᜄ;
						}
					}
					endRow -= operation.ᜅ;
				}
			}
			else
			{
				if (startRow >= operation.ᜄ)
				{
					startRow += operation.ᜅ;
				}
				endRow += operation.ᜅ;
			}
		}
		string result;
		// 701 is ZZ, the last column the formatter can spell.
		if (deleted || startColumn > 701 || endColumn > 701)
		{
			result = "";
		}
		else
		{
			result = FormatCellName(startColumn, startRow, startAbsoluteColumn, startAbsoluteRow) + "" + FormatCellName(endColumn, endRow, endAbsoluteColumn, endAbsoluteRow);
		}
		if (prefix != null)
		{
			return prefix + '!' + result;
		}
		return result;
	}

	/// <summary>
	/// Turns zero-based indexes back into letters and a one-based row number. Column 27 gives high
	/// 1 and low 1, so AB; column 701 gives ZZ; row 0 prints as 1. If the row is negative only the
	/// column is written, if the column is negative only the row is written, and if both are
	/// negative it returns null.
	/// </summary>
	internal string FormatCellName(int column, int row, bool absoluteColumn, bool absoluteRow)
	{
		if (column >= 0 && row >= 0)
		{
			row++;
			byte high = (byte)(column / 26);
			byte low = (byte)(column % 26);
			if (high > 0)
			{
				char first = (char)(high + 64);
				char second = (char)(low + 65);
				string[] parts = new string[5];
				parts[0] = absoluteColumn ? "$" : "";
				parts[1] = first.ToString(CultureInfo.InvariantCulture);
				parts[2] = second.ToString(CultureInfo.InvariantCulture);
				parts[3] = absoluteRow ? "$" : "";
				parts[4] = row.ToString(CultureInfo.InvariantCulture);
				return string.Concat(parts);
			}
			object[] items = new object[4];
			items[0] = absoluteColumn ? "$" : "";
			items[1] = (char)(low + 65);
			items[2] = absoluteRow ? "$" : "";
			items[3] = row.ToString(CultureInfo.InvariantCulture);
			return string.Concat(items);
		}
		if (column >= 0)
		{
			byte high = (byte)(column / 26);
			byte low = (byte)(column % 26);
			if (high > 0)
			{
				char first = (char)(high + 64);
				char second = (char)(low + 65);
				string columnPrefix = absoluteColumn ? "$" : "";
				return columnPrefix + first.ToString(CultureInfo.InvariantCulture) + second.ToString(CultureInfo.InvariantCulture);
			}
			string singlePrefix = absoluteColumn ? "$" : "";
			char letter = (char)(low + 65);
			return singlePrefix + letter.ToString(CultureInfo.InvariantCulture);
		}
		if (row < 0)
		{
			return null;
		}
		string rowPrefix = absoluteRow ? "$" : "";
		int rowNumber = row + 1;
		return rowPrefix + rowNumber.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Letters map A=0 to Z=25, and two letters map to (first+1)*26+second, so AA is 26 and ZZ is
	/// 701; the row is the digit value minus one. A missing letter group leaves column -1, and a
	/// failed match sets both indexes to -1 and both flags to false.
	/// </summary>
	private void ParseCellName(string cellName, out int column, out int row, out bool absoluteColumn, out bool absoluteRow)
	{
		Match match = CellRegex.Match(cellName);
		if (!match.Success)
		{
			column = -1;
			row = -1;
			absoluteColumn = false;
			absoluteRow = false;
			return;
		}
		Group columnGroup = match.Groups[2];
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
		Group rowGroup = match.Groups[4];
		if (!rowGroup.Success)
		{
			row = -1;
		}
		else
		{
			string digits = rowGroup.Value;
			row = int.Parse(digits) - 1;
		}
		// The dollar flags come from whether groups 1 and 3 took part in the match.
		absoluteColumn = match.Groups[1].Success;
		absoluteRow = match.Groups[3].Success;
	}

	/// <summary>
	/// Uses the same mapping as the overload above but without the dollar flags; both outputs start
	/// at -1, so an early return leaves them marked missing.
	/// </summary>
	private void ParseCellName(string cellName, out int column, out int row)
	{
		column = -1;
		row = -1;
		Match match = CellRegex.Match(cellName);
		if (!match.Success)
		{
			return;
		}
		Group columnGroup = match.Groups[2];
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
		Group rowGroup = match.Groups[4];
		if (!rowGroup.Success)
		{
			row = -1;
			return;
		}
		string digits = rowGroup.Value;
		row = int.Parse(digits) - 1;
	}

	/// <summary>
	/// Parses a range like the resolver does but with no shift and no sheet comparison. On success
	/// the coordinates are zero-based with start &lt;= end, and sheetName is the unquoted sheet
	/// name or null. On failure it returns false, leaving the outputs as far as they were filled.
	/// </summary>
	internal bool TryParseRange(string rangeName, out int startColumn, out int startRow, out int endColumn, out int endRow, out string sheetName)
	{
		startColumn = -1;
		endColumn = -1;
		startRow = -1;
		endRow = -1;
		sheetName = null;
		string cellsPart;
		if (rangeName[0] == '\'')
		{
			int quoteEnd = rangeName.IndexOf('\'', 1);
			if (quoteEnd < 0 || rangeName.Length < quoteEnd + 3 || rangeName[quoteEnd + 1] != '!')
			{
				return false;
			}
			sheetName = rangeName.Substring(1, quoteEnd - 1);
			cellsPart = rangeName.Substring(quoteEnd + 2);
		}
		else
		{
			if (rangeName.ToUpper().StartsWith("\"" + InvalidCellName + "\""))
			{
				return false;
			}
			int separator = rangeName.IndexOf('!');
			if (separator < 0)
			{
				sheetName = null;
				cellsPart = rangeName;
			}
			else
			{
				sheetName = rangeName.Substring(0, separator);
				cellsPart = rangeName.Substring(separator + 1);
			}
		}
		string[] parts = cellsPart.Split(new char[1] { ':' });
		if (parts.Length != 2)
		{
			return false;
		}
		string startName = parts[0];
		string endName = parts[1];
		ParseCellName(startName, out startColumn, out startRow);
		ParseCellName(endName, out endColumn, out endRow);
		// Enforces the same three accepted endpoint shapes as ResolveRangeName.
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
