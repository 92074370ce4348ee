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


internal class ArithmeticFunctions
{
	public ArithmeticFunctions()
	{
	}

	/// <summary>
	/// Sum of coefficients[i] * x^(power + i*step). For example, x=2, power=1, step=1, {1,1} gives
	/// 2+4=6.
	/// </summary>
	internal static double PowerSeries(double x, double power, double step, double[] coefficients)
	{
		double sum = 0;
		double num = 1;
		for (int i = 0; i < coefficients.Length; i++)
		{
			num = Math.Pow(x, power + i * step);
			sum = sum + coefficients[i] * num;
		}
		return sum;
	}

	internal static double SumOfSquareDifferences(double[] first, double[] second)
	{
		double sum = 0;
		for (int i = 0; i < first.Length; i++)
		{
			// Adds first squared minus second squared for each pair. The second array must be at
			// least as long as the first.
			sum = sum + first[i] * first[i] - second[i] * second[i];
		}
		return sum;
	}

	internal static double SumOfSquareSums(double[] first, double[] second)
	{
		double sum = 0;
		for (int i = 0; i < first.Length; i++)
		{
			sum = sum + first[i] * first[i] + second[i] * second[i];
		}
		return sum;
	}

	internal static double SumSquaredDeviations(double[] first, double[] second)
	{
		double sum = 0;
		for (int i = 0; i < first.Length; i++)
		{
			sum = sum + (first[i] - second[i]) * (first[i] - second[i]);
		}
		return sum;
	}

	internal static double SumOfSquares(double[] values)
	{
		double sum = 0;
		for (int i = 0; i < values.Length; i++)
		{
			sum = sum + values[i] * values[i];
		}
		return sum;
	}

	/// <summary>
	/// Greedy subtraction over the subtractive table: 1994 gives M, CM, XC, IV. The form argument
	/// has no effect, and zero or negative input returns an empty string.
	/// </summary>
	internal static string ToRoman(int number, int form)
	{
		int[] numArray = new int[13];
		string[] strArray = new string[13];
		int num = 0;
		string str = "";
		numArray[0] = 1000;
		numArray[1] = 900;
		numArray[2] = 500;
		numArray[3] = 400;
		numArray[4] = 100;
		numArray[5] = 90;
		numArray[6] = 50;
		numArray[7] = 40;
		numArray[8] = 10;
		numArray[9] = 9;
		numArray[10] = 5;
		numArray[11] = 4;
		numArray[12] = 1;
		strArray[0] = "M";
		strArray[1] = "CM";
		strArray[2] = "D";
		strArray[3] = "CD";
		strArray[4] = "C";
		strArray[5] = "XC";
		strArray[6] = "L";
		strArray[7] = "XL";
		strArray[8] = "X";
		strArray[9] = "IX";
		strArray[10] = "V";
		strArray[11] = "IV";
		strArray[12] = "I";
		while (number > 0)
		{
			while (number >= numArray[num])
			{
				number = number - numArray[num];
				str = string.Concat(str, strArray[num]);
			}
			num = num + 1;
		}
		return str;
	}

	internal static double Multinomial(int[] values)
	{
		int num = 0;
		double num1 = 1;
		for (int i = 0; i < values.Length; i++)
		{
			num = num + values[i];
			num1 = num1 * ArithmeticFunctions.Factorial(values[i]);
		}
		// (sum)! / product of the factorials, so {2,1} gives 3!/(2!*1!) = 3.
		return ArithmeticFunctions.Factorial(num) / num1;
	}

	/// <summary>
	/// Exact even values come back unchanged. Otherwise the result is the next odd magnitude up:
	/// 2.5 gives 3 and -1.2 gives -3.
	/// </summary>
	internal static double RoundToOddAwayFromZero(double number)
	{
		if (Math.Abs(number % 2) < 1E-14)
		{
			return number;
		}
		double sign = number >= 0 ? 1 : -1;
		number = Math.Abs(number);
		number++;
		number = Math.Floor(number);
		if (number % 2 < 1E-14)
		{
			return sign * number;
		}
		return sign * (number + 1);
	}

	internal static double CeilingToOdd(double number)
	{
		// Ceiling runs before the sign is taken, so -2.5 becomes -2 and then -3.
		number = Math.Ceiling(number);
		if (Math.Abs(number % 2) <= 1E-14)
		{
			return (number >= 0 ? 1 : -1) * (Math.Abs(number) + 1);
		}
		return (number >= 0 ? 1 : -1) * Math.Abs(number);
	}

	internal static double Lcm(int first, int second)
	{
		// Multiplying as doubles avoids int overflow. Gcd(0,0) is 0, so two zeros give NaN.
		return (double)first * (double)second / ArithmeticFunctions.Gcd(first, second);
	}

	internal static double MultinomialCoefficient(double[] values)
	{
		int num = (int)ArithmeticFunctions.GcdOfArray(values);
		double num1 = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			num1 = num1 * values[i] / num;
		}
		return num1;
	}

	internal static double GcdOfArray(double[] values)
	{
		int num = (int)values[0];
		for (int i = 1; i < values.Length; i++)
		{
			num = (int)ArithmeticFunctions.Gcd(num, (int)values[i]);
		}
		return num;
	}

	/// <summary>
	/// Euclid on ints. A single zero argument returns the other argument unchanged, even when it is
	/// negative.
	/// </summary>
	internal static double Gcd(int first, int second)
	{
		if (first == 0)
		{
			return second;
		}
		if (second == 0)
		{
			return first;
		}
		if (first < second)
		{
			int num = first;
			first = second;
			second = num;
		}
		while (second != 0)
		{
			int num1 = first % second;
			first = second;
			second = num1;
		}
		return first;
	}

	internal static double DoubleFactorial(int number)
	{
		double num = 1;
		// Steps down by 2, so 7 gives 7*5*3 = 105. Values of 1 or less give 1.
		for (int i = number; i > 1; i = i - 2)
		{
			num = num * i;
		}
		return num;
	}

	/// <summary>
	/// Returns 1 for any number of 1 or less. Above 170 the result overflows to infinity.
	/// </summary>
	internal static double Factorial(int number)
	{
		double num = 1;
		for (int i = 2; i <= number; i++)
		{
			num = num * i;
		}
		return num;
	}

	internal static object Combinations(double number, double chosen)
	{
		// The negated comparison also rejects NaN. Fractions are truncated only after the check,
		// so 5 choose 4.5 gives 5C4 = 5.
		if (number < 0 || chosen < 0 || !(number >= chosen))
		{
			return FormulaError.const_5;
		}
		int num = (int)number;
		int num1 = (int)chosen;
		return ArithmeticFunctions.Factorial(num) / (ArithmeticFunctions.Factorial(num1) * ArithmeticFunctions.Factorial(num - num1));
	}
}
