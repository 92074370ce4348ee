// Moved unchanged out of MellaRio3.cs: it needs CriteriaComparer, which no file holds, and stays out of the build;
// ArithmeticFunctions builds.
using System;

internal class LookupHelper
{
	public LookupHelper()
	{
	}

	/// <summary>
	/// Scans from the end for the last entry that CompareValues does not rank below zero, then
	/// returns the value beside it. Any comparison error is returned at once.
	/// </summary>
	internal static object FindLastNegative(object lookupValue, object lookupArray, bool caseSensitive)
	{
		if (!(lookupArray is Array))
		{
			return FormulaError.const_2;
		}
		Array array = (Array)lookupArray;
		object value = array.GetValue(0);
		bool flag = value is Array;
		if (flag)
		{
			Array array1 = (Array)value;
			// A table wider than tall is searched along its first row, and the result comes from
			// the last row.
			if (array1.Length > array.Length)
			{
				for (int i = array1.Length - 1; i >= 0; i--)
				{
					object value1 = array1.GetValue(i);
					object obj = CriteriaComparer.CompareValues(lookupValue, value1, caseSensitive, true);
					if (obj is FormulaError)
					{
						return obj;
					}
					if (!((double)obj < 0))
					{
						return ((Array)array.GetValue(array.Length - 1)).GetValue(i);
					}
				}
				return FormulaError.const_2;
			}
		}
		for (int j = array.Length - 1; j >= 0; j--)
		{
			value = array.GetValue(j);
			Array array2 = value as Array;
			if (flag)
			{
				value = array2.GetValue(0);
			}
			object result = CriteriaComparer.CompareValues(lookupValue, value, caseSensitive, true);
			if (result is FormulaError)
			{
				return result;
			}
			if (!((double)result < 0))
			{
				if (!flag)
				{
					return value;
				}
				// For row-wise tables, the match comes from the last column of the matched row.
				return array2.GetValue(array2.Length - 1);
			}
		}
		return FormulaError.const_2;
	}
}
