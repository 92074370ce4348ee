/*
 * Converts raw chart source values into typed cell values and text. ParseTable splits each value
 * on newlines into levels. With a single level it delegates to ParseCellValues, which classifies
 * each value as a number, an error or a string. With more levels it builds one aligned list per
 * level. The other helpers test a range for multi-level content, format values as a braced list,
 * split text on commas outside single quotes, and look up a style by key.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class TextParsingHelper
{
	/// <summary>
	/// Returns true when the router's bounds differ in both entry pairs (1 against 3, and 2 against
	/// 4). Without bounds, it returns true when any literal string holds a newline. A range with
	/// neither returns false.
	/// </summary>
	internal static bool ContainsAnyValue(CellRange6 range, Workbook2 workbook)
	{
		int[] bounds = null;
		if (range.__n4b227777d4dd1fc61c6f884f() != null)
		{
			bounds = ChannelRouter.RouteRead(workbook, range.__n4b227777d4dd1fc61c6f884f(), -1, true, 0, 0);
		}
		// When the router yields bounds, the literal values are never examined.
		if (bounds != null)
		{
			if (bounds[1] != bounds[3] && bounds[2] != bounds[4])
			{
				return true;
			}
			return false;
		}
		if (range.__n4e07408562bedb8b60ce05c1() == null)
		{
			return false;
		}
		IEnumerator enumerator = range.__n4e07408562bedb8b60ce05c1().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (current is string && ((string)current).IndexOf('\n') != -1)
				{
					return true;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return false;
	}

	/// <summary>
	/// Appends one CellValue2 per item to target, in order. A null list adds nothing. Items that
	/// are neither double nor int are cast to string, so any other type throws
	/// InvalidCastException.
	/// </summary>
	internal static void ParseCellValues(ArrayList values, ArrayList target, bool parseNumbers)
	{
		if (values == null)
		{
			return;
		}
		IEnumerator enumerator = values.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				CellValue2 cellValue = new CellValue2(current, 0, (string)null);
				target.Add(cellValue);
				if (current is double)
				{
					cellValue.dataType = CellKind6.Number;
				}
				else if (current is int)
				{
					cellValue.dataType = CellKind6.Number;
				}
				else
				{
					string text = (string)current;
					// With parseNumbers set, error strings get a numeric value of 0.
					if (CodeConverter.IsValidName(text))
					{
						cellValue.dataType = CellKind6.Error;
						if (parseNumbers)
						{
							cellValue.hdy = 0.0;
						}
					}
					else if (parseNumbers && NameValidator.bbke(text))
					{
						// Invariant culture makes '.' the decimal separator, so "1.5" parses to
						// 1.5 whatever the thread culture is.
						cellValue.hdy = double.Parse(text, CultureInfo.InvariantCulture);
						cellValue.dataType = CellKind6.Number;
					}
					else
					{
						cellValue.dataType = CellKind6.String;
					}
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	internal static CellStyle2 FindRecord(RecordTable3 table, int key, int unused)
	{
		// Returns null both when the key is absent (index -1) and when the row fails akds.
		int index = table.agqj().wdh(key);
		if (index == -1)
		{
			return null;
		}
		CellRow row = table.agqj().wdd(index);
		if (!row.akds())
		{
			return null;
		}
		return row.akdl();
	}

	internal static string JoinValues(ArrayList values)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append('{');
		// Each value is followed by a comma. The final comma is cut off by the ToString(0, Length
		// - 1) call before the closing text is appended.
		for (int i = 0; i < values.Count; i++)
		{
			object obj = values[i];
			if (!(obj is double))
			{
				stringBuilder.Append((string)obj);
			}
			else
			{
				double num = (double)obj;
				// Whole doubles are written as integers, so 3.0 becomes "3". Other doubles use the
				// format string.
				if (!((double)(int)num == num))
				{
					stringBuilder.Append(num.ToString(RecordTableEnumerator.b("三涖渖弦", 15), CultureInfo.InvariantCulture));
				}
				else
				{
					stringBuilder.Append((int)num);
				}
			}
			stringBuilder.Append(',');
		}
		return stringBuilder.ToString(0, stringBuilder.Length - 1) + RecordTableEnumerator.b("污", 15);
	}

	/// <summary>
	/// Single quotes toggle quoting and stay in the fields. For example, "a,'b,c',d" yields "a",
	/// "'b,c'", "d", and "a," yields "a" and "". Text with no unquoted comma comes back unchanged
	/// as a one-element array.
	/// </summary>
	internal static string[] SplitQuotedFields(string text)
	{
		ArrayList arrayList = new ArrayList();
		char[] array = text.ToCharArray();
		bool inQuotes = false;
		int start = 0;
		for (int i = 0; i < array.Length; i++)
		{
			char c = array[i];
			if (c == '\'')
			{
				inQuotes = !inQuotes;
			}
			else if (c == ',' && !inQuotes)
			{
				arrayList.Add(new string(array, start, i - start));
				start = i + 1;
			}
		}
		if (arrayList.Count != 0)
		{
			arrayList.Add(new string(array, start, array.Length - start));
			string[] array2 = new string[arrayList.Count];
			for (int j = 0; j < arrayList.Count; j++)
			{
				array2[j] = (string)arrayList[j];
			}
			return array2;
		}
		string[] array3 = new string[1];
		array3[0] = text;
		return array3;
	}

	internal static ArrayList ParseTable(ArrayList values, bool firstFlag, bool secondFlag, ref int levelCount)
	{
		// On return, levelCount holds the largest number of lines in any value.
		levelCount = 1;
		string[][] array = new string[values.Count][];
		for (int i = 0; i < values.Count; i++)
		{
			if (values[i] != null)
			{
				string text = values[i].ToString();
				array[i] = TextUtilities2.SplitOutsideQuotes(text, '\n');
				if (array[i] != null && levelCount < array[i].Length)
				{
					levelCount = array[i].Length;
				}
			}
		}
		// With a single level, the original objects are classified with number parsing enabled,
		// not the split lines.
		if (levelCount == 1)
		{
			ArrayList arrayList = new ArrayList();
			ParseCellValues(values, arrayList, true);
			return arrayList;
		}
		ArrayList arrayList2 = new ArrayList();
		for (int j = 0; j < levelCount; j++)
		{
			arrayList2.Add(new ArrayList());
		}
		for (int k = 0; k < array.Length; k++)
		{
			string[] lines = array[k];
			// A null entry adds an empty cell to every level, so each level list stays aligned by
			// position.
			if (lines == null)
			{
				for (int l = 0; l < levelCount; l++)
				{
					((ArrayList)arrayList2[l]).Add(new CellValue2((object)null, 0, (string)null));
				}
				continue;
			}
			// The first line goes to the highest level and later lines go to lower levels. For
			// values "2020\nQ1" and "Q2", level 1 gets "2020" and "Q2", and level 0 gets "Q1" and
			// an empty cell.
			for (int level = levelCount - 1; level >= 0; level--)
			{
				int index = levelCount - 1 - level;
				ArrayList arrayList3 = (ArrayList)arrayList2[level];
				if (index >= lines.Length)
				{
					arrayList3.Add(new CellValue2((object)null, 0, (string)null));
					continue;
				}
				string text2 = lines[index];
				CellValue2 cellValue = new CellValue2((object)text2, 0, (string)null);
				arrayList3.Add(cellValue);
				// Multi-level cells are never parsed as numbers. They become errors or strings
				// only.
				if (text2 != null)
				{
					if (CodeConverter.IsValidName(text2))
					{
						cellValue.dataType = CellKind6.Error;
					}
					else
					{
						cellValue.dataType = CellKind6.String;
					}
				}
			}
		}
		return arrayList2;
	}
}
