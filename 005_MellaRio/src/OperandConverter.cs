// Moved unchanged out of MellaRio3.cs: its IsOdd and IsEven call ValueConverter.smethod_31, which no version of
// ValueConverter holds, so it stays out of the build; ArithmeticFunctions builds.
using System;

internal class OperandConverter
{
	public OperandConverter()
	{
	}

	/// <summary>
	/// Weights by operand kind: number, date or empty 1, text 2, boolean 4, error 16, array 64.
	/// </summary>
	internal static object GetTypeWeight(object value)
	{
		if (value == null)
		{
			return 1d;
		}
		if (value is FormulaError)
		{
			return 16d;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Boolean:
			{
				return 4d;
			}
			case TypeCode.Int32:
			{
				return 1d;
			}
			case TypeCode.String:
			{
				return 2d;
			}
			case TypeCode.DateTime:
			{
				return 1d;
			}
			case TypeCode.Double:
			{
				return 1d;
			}
			default:
			{
				if (value is Array)
				{
					return 64d;
				}
				return 1d;
			}
		}
	}

	/// <summary>
	/// Text converts to 0, not to an error, and errors pass through unchanged.
	/// </summary>
	internal static object ToNumber(object value, bool date1904)
	{
		if (value == null)
		{
			return 0d;
		}
		if (value is FormulaError)
		{
			return value;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Boolean:
			{
				if ((bool)value)
				{
					return 1d;
				}
				return 0d;
			}
			case TypeCode.Int32:
			{
				return (double)((int)value);
			}
			case TypeCode.String:
			{
				return 0d;
			}
			case TypeCode.DateTime:
			{
				return DateConverter.smethod_15((DateTime)value, date1904);
			}
			case TypeCode.Double:
			{
				return value;
			}
			default:
			{
				if (value is Array)
				{
					return OperandConverter.ToNumberArray((Array)value, date1904);
				}
				return 0d;
			}
		}
	}

	/// <summary>
	/// Builds a jagged result. A flat array gives one single-element row per item. For nested
	/// arrays, the first row's length sets every row's width, and a null row fills with 0.
	/// </summary>
	internal static object ToNumberArray(Array values, bool date1904)
	{
		object value = values.GetValue(0);
		object[][] objArray = new object[values.Length][];
		if (!(value is Array))
		{
			for (int i = 0; i < values.Length; i++)
			{
				objArray[i] = new object[] { OperandConverter.ToNumber(values.GetValue(i), date1904) };
			}
		}
		else
		{
			// Rows longer than the first are cut off, and shorter rows throw when indexed.
			int length = ((Array)value).Length;
			for (int j = 0; j < values.Length; j++)
			{
				objArray[j] = new object[length];
				value = values.GetValue(j);
				if (value != null)
				{
					Array array = (Array)value;
					for (int k = 0; k < length; k++)
					{
						objArray[j][k] = OperandConverter.ToNumber(array.GetValue(k), date1904);
					}
				}
				else
				{
					for (int l = 0; l < length; l++)
					{
						objArray[j][l] = 0d;
					}
				}
			}
		}
		return objArray;
	}

	/// <summary>
	/// Maps each error to a rank from 1 to 7. Non-errors and unlisted errors give
	/// FormulaError.const_2.
	/// </summary>
	internal static object GetEnumScore(object value)
	{
		if (value == null)
		{
			return FormulaError.const_2;
		}
		if (value is FormulaError)
		{
			switch ((FormulaError)value)
			{
				case FormulaError.const_0:
					return 2d;
				case FormulaError.const_2:
					return 7d;
				case FormulaError.const_3:
					return 5d;
				case FormulaError.const_4:
					return 1d;
				case FormulaError.const_5:
					return 6d;
				case FormulaError.const_6:
					return 4d;
				case FormulaError.const_8:
					return 3d;
			}
		}
		return FormulaError.const_2;
	}

	internal static object IsOdd(object value, bool date1904)
	{
		value = ValueConverter.smethod_31(value, date1904);
		if (value is FormulaError)
		{
			return value;
		}
		// The cast truncates toward zero, so 3.7 tests as 3 and -3 % 2 is -1, which still counts
		// as odd.
		return (int)((double)value) % 2 != 0;
	}

	internal static object IsEven(object value, bool date1904)
	{
		value = ValueConverter.smethod_31(value, date1904);
		if (value is FormulaError)
		{
			return value;
		}
		return (int)((double)value) % 2 == 0;
	}

	/// <summary>
	/// Null elements count as non-text, but a null top-level value gives false. Null rows stay null
	/// in the result.
	/// </summary>
	internal static object IsNonText(object value)
	{
		if (value == null)
		{
			return false;
		}
		if (!(value is Array))
		{
			if (Type.GetTypeCode(value.GetType()) != TypeCode.String)
			{
				return true;
			}
			return false;
		}
		Array array = (Array)value;
		object[][] objArray = new object[array.Length][];
		for (int i = 0; i < array.Length; i++)
		{
			if (array.GetValue(i) != null)
			{
				Array row = (Array)array.GetValue(i);
				objArray[i] = new object[row.Length];
				for (int j = 0; j < row.Length; j++)
				{
					if (row.GetValue(j) != null)
					{
						if (Type.GetTypeCode(row.GetValue(j).GetType()) != TypeCode.String)
						{
							objArray[i][j] = true;
						}
						else
						{
							objArray[i][j] = false;
						}
					}
					else
					{
						objArray[i][j] = true;
					}
				}
			}
		}
		return objArray;
	}

	/// <summary>
	/// Null elements count as not text. Null rows stay null in the result.
	/// </summary>
	internal static object IsText(object value)
	{
		if (value == null)
		{
			return false;
		}
		if (!(value is Array))
		{
			if (Type.GetTypeCode(value.GetType()) != TypeCode.String)
			{
				return false;
			}
			return true;
		}
		Array array = (Array)value;
		object[][] objArray = new object[array.Length][];
		for (int i = 0; i < array.Length; i++)
		{
			if (array.GetValue(i) != null)
			{
				Array row = (Array)array.GetValue(i);
				objArray[i] = new object[row.Length];
				for (int j = 0; j < row.Length; j++)
				{
					if (row.GetValue(j) != null)
					{
						if (Type.GetTypeCode(row.GetValue(j).GetType()) != TypeCode.String)
						{
							objArray[i][j] = false;
						}
						else
						{
							objArray[i][j] = true;
						}
					}
					else
					{
						objArray[i][j] = false;
					}
				}
			}
		}
		return objArray;
	}
}
