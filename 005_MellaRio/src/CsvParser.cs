/*
 * Converts cell text and value lists into typed values and grids. ParseGrid splits each entry on
 * newlines: single-line input goes to ParseValuesInto, otherwise it builds one column list per
 * line index. SplitCsvFields and FormatArray split comma lists and build brace lists, and
 * MatchRecords reports whether a formula's records span a multi-line layout.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;


internal class CsvParser
{
	internal static bool MatchRecords(CellFormula A_0, SheetContext3 A_1)
	{
		// When the returned array is non-null its entries decide the answer. A null result or a
		// null accessor falls through to the newline scan below.
		if (A_0.__n4b227777d4dd1fc61c6f884f() != null)
		{
			int[] array = RowReader.aoxi(A_1, A_0.__n4b227777d4dd1fc61c6f884f(), -1, true, 0, 0);
			if (array != null)
			{
				// Equal entries 1 and 3 give false before entries 2 and 4 are compared.
				if (array[1] == array[3])
				{
					return false;
				}
				return array[2] != array[4];
			}
		}
		// Fallback: true only if some string item contains a newline. Non-string items are
		// ignored.
		if (A_0.__n4e07408562bedb8b60ce05c1() == null)
		{
			return false;
		}
		IEnumerator enumerator = A_0.__n4e07408562bedb8b60ce05c1().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				if (obj is string)
				{
					string text = (string)obj;
					if (text.IndexOf('\n') != -1)
					{
						return true;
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
		return false;
	}

	internal static void ParseValuesInto(ArrayList A_0, ArrayList A_1, bool A_2)
	{
		// A null source leaves A_1 untouched.
		if (A_0 == null)
		{
			return;
		}
		foreach (object current in A_0)
		{
			TypedValue obj = new TypedValue(current, 0, null);
			// The value is added before its kind is set, so every source item yields exactly one
			// entry in A_1.
			A_1.Add(obj);
			if (current is double || current is int)
			{
				obj.ValueKind = StepKind.FormulaStringNumber;
				continue;
			}
			string s = (string)current;
			if (TextHelper.yhb(s))
			{
				obj.ValueKind = StepKind.MemoryArea;
				// With A_2 set, this kind of text is stored as 0.0 rather than as its string.
				if (A_2)
				{
					obj.Value = 0.0;
				}
			}
			else if (A_2 && TextHelper2.bbir(s))
			{
				obj.Value = double.Parse(s, CultureInfo.InvariantCulture);
				obj.ValueKind = StepKind.FormulaStringNumber;
			}
			else
			{
				obj.ValueKind = StepKind.PlainString;
			}
		}
	}

	internal static CellStyle4 FindCell(Worksheet2 A_0, int A_1, int A_2)
	{
		// Null is returned when the lookup gives -1 or the found range fails akch.
		int index = A_0.agoy().wbx(A_1);
		if (index == -1)
		{
			return null;
		}
		CellRange7 spr = A_0.agoy().wbt(index);
		if (!spr.akch())
		{
			return null;
		}
		return spr.akca();
	}

	internal static string FormatArray(ArrayList A_0)
	{
		StringBuilder sb = new StringBuilder();
		sb.Append('{');
		for (int i = 0; i < A_0.Count; i++)
		{
			object value = A_0[i];
			if (value is double)
			{
				double num2 = (double)value;
				// Whole-valued doubles are written as integers, so 3.0 becomes "3".
				if (num2 == (double)((int)num2))
				{
					sb.Append((int)num2);
				}
				else
				{
					sb.Append(num2.ToString("R\\R", CultureInfo.InvariantCulture));
				}
			}
			else
			{
				sb.Append((string)value);
			}
			sb.Append(',');
		}
		// Drops the trailing comma before closing the brace.
		return sb.ToString(0, sb.Length - 1) + "}";
	}

	internal static string[] SplitCsvFields(string A_0)
	{
		ArrayList arrayList = new ArrayList();
		char[] array = A_0.ToCharArray();
		bool flag = false;
		int i = 0;
		for (int j = 0; j < array.Length; j++)
		{
			char c = array[j];
			// A single quote toggles quoted mode and stays in the field text. Commas inside quotes
			// do not split, so "a,'b,c'" gives "a" and "'b,c'".
			if (c == '\'')
			{
				flag = !flag;
			}
			else
			{
				if (c == ',' && !flag)
				{
					arrayList.Add(new string(array, i, j - i));
					i = j + 1;
				}
			}
		}
		// With no splitting comma the original string is returned whole.
		if (arrayList.Count == 0)
		{
			return new string[]
			{
				A_0
			};
		}
		arrayList.Add(new string(array, i, array.Length - i));
		string[] array2 = new string[arrayList.Count];
		for (int k = 0; k < array2.Length; k++)
		{
			array2[k] = (string)arrayList[k];
		}
		return array2;
	}

	internal static ArrayList ParseGrid(ArrayList A_0, bool A_1, bool A_2, ref int A_3)
	{
		// A_3 ends as the largest line count among the entries, never below 1.
		A_3 = 1;
		string[][] array = new string[A_0.Count][];
		for (int i = 0; i < A_0.Count; i++)
		{
			if (A_0[i] == null)
			{
				continue;
			}
			array[i] = TextUtilities.SplitQuoted(A_0[i].ToString(), '\n');
			if (array[i] != null && A_3 < array[i].Length)
			{
				A_3 = array[i].Length;
			}
		}
		// All entries have one line, so values are parsed flat with numeric conversion on.
		if (A_3 == 1)
		{
			ArrayList arrayList3 = new ArrayList();
			ParseValuesInto(A_0, arrayList3, true);
			return arrayList3;
		}
		ArrayList arrayList = new ArrayList();
		for (int j = 0; j < A_3; j++)
		{
			arrayList.Add(new ArrayList());
		}
		for (int k = 0; k < array.Length; k++)
		{
			if (array[k] == null)
			{
				for (int l = 0; l < A_3; l++)
				{
					((ArrayList)arrayList[l]).Add(new TypedValue(null, 0, null));
				}
				continue;
			}
			for (int num = A_3 - 1; num >= 0; num--)
			{
				int num2 = A_3 - 1 - num;
				ArrayList arrayList2 = (ArrayList)arrayList[num];
				if (num2 < array[k].Length)
				{
					string text = array[k][num2];
					TypedValue obj = new TypedValue(text, 0, null);
					arrayList2.Add(obj);
					if (text != null)
					{
						if (TextHelper.yhb(text))
						{
							obj.ValueKind = StepKind.MemoryArea;
						}
						else
						{
							obj.ValueKind = StepKind.PlainString;
						}
					}
				}
				else
				{
					TypedValue value = new TypedValue(null, 0, null);
					arrayList2.Add(value);
				}
			}
		}
		return arrayList;
	}
}
