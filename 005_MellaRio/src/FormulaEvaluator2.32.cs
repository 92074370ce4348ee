/*
 * Evaluates groups of spreadsheet functions by turning a formula node's arguments into numbers or
 * text and passing them to static helper libraries. Each method evaluates arguments in order
 * through EvaluateArgument against the current cell and returns the first ErrorValue it meets
 * unchanged. Empty arguments are filled with zero or a fixed default. Numeric conversion goes
 * through ValueConverter, using the workbook's 1904 date-system flag where dates or booleans are
 * involved. The node's function name selects the helper that receives the values, and a name that
 * matches no branch yields null.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator2
{
	/// <summary>
	/// Flattens every argument into one list of doubles through CollectNumbers, passing the four
	/// option flags through unchanged, then dispatches on the function name. The result of each
	/// CollectNumbers call is checked, so an error from any argument stops collection at that
	/// argument.
	/// </summary>
	private object EvaluateFunction(FormulaNode node, CellValue8 cell, bool option1, bool option2, bool option3, bool option4)
	{
		object obj = null;
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < node.GetArguments().Count; i++)
		{
			obj = EvaluateArgument((FormulaNode)node.GetArguments()[i], cell);
			obj = ValueConverter.CollectNumbers(arrayList, obj, cell, option1, option2, option3, option4, Context.GetWorkbook().IsDate1904(), false);
			if (obj is ErrorValue)
			{
				return obj;
			}
		}
		// The cast unboxes each list entry as a double, so any entry of another type would throw
		// InvalidCastException here.
		double[] array = new double[arrayList.Count];
		for (int j = 0; j < arrayList.Count; j++)
		{
			array[j] = (double)arrayList[j];
		}
		string text = node.GetFunctionName();
		if (text != null)
		{
			object obj2;
			// The name-to-index table is built on the first call and stored in
			// LookupTables2.ArrayFunctionIndex, so later calls reuse the same dictionary.
			if (LookupTables2.ArrayFunctionIndex != null)
			{
				obj2 = LookupTables2.ArrayFunctionIndex;
			}
			else
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
				int txtConst_ = 17;
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 0);
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 1);
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 2);
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 3);
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 4);
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 5);
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 6);
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 7);
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 8);
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 9);
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 10);
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 11);
				dictionary.Add(RecordTableEnumerator.GetString("", txtConst_), 12);
				LookupTables2.ArrayFunctionIndex = dictionary;
				obj2 = dictionary;
			}
			Dictionary<string, int> dictionary2 = (Dictionary<string, int>)obj2;
			// A function name missing from the table skips the switch and falls through to the
			// null return.
			if (dictionary2.TryGetValue(text, out int value))
			{
				switch (value)
				{
					case 0:
						return ArrayFunctions.AverageDeviation(array);
					case 1:
						return ArrayFunctions.SquaredDeviation(array);
					case 2:
						return ArrayFunctions.GeometricMean(array);
					case 3:
						return ArrayFunctions.Kurtosis(array);
					case 4:
					{
						// Index 4 truncates each value toward zero before the call, so 2.9 becomes
						// 2 and -1.5 becomes -1.
						int[] array2 = new int[array.Length];
						for (int k = 0; k < array.Length; k++)
						{
							array2[k] = (int)array[k];
						}
						return ArrayCompare.HarmonicMean(array2);
					}
					case 5:
						return ArrayFunctions.Median(array);
					case 6:
						return ArrayFunctions.Skewness(array);
					case 7:
						return ArrayFunctions.Mode(array);
					case 8:
						return ArrayCompare.SumOfSquares(array);
					// Indices 9 and 10 run the same computation, as do 11 and 12.
					case 9:
					case 10:
						return ArrayFunctions.StandardDeviation(array);
					case 11:
					case 12:
						return ArrayFunctions.Variance(array);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Reads five required numbers, an optional sixth number that defaults to 2, and an optional
	/// seventh boolean that defaults to false. The node must have at least five arguments, and an
	/// empty argument among the first five counts as 0.
	/// </summary>
	private object EvaluateSevenArgFunction(FormulaNode node, CellValue8 cell)
	{
		double[] array = new double[5];
		for (int i = 0; i < 5; i++)
		{
			object obj = EvaluateArgument((FormulaNode)node.GetArguments()[i], cell);
			if (obj == null)
			{
				array[i] = 0.0;
				continue;
			}
			if (obj is ErrorValue)
			{
				return obj;
			}
			obj = ValueConverter.ToNumber(Context, obj, false);
			if (obj is ErrorValue)
			{
				return obj;
			}
			array[i] = (double)obj;
		}
		double num = 2.0;
		if (node.GetArguments().Count > 5)
		{
			// A non-error result is cast directly to double, so the optional evaluation must yield
			// a number here.
			object obj2 = EvaluateOptionalArgument((FormulaNode)node.GetArguments()[5], cell);
			if (obj2 is ErrorValue)
			{
				return obj2;
			}
			num = (double)obj2;
		}
		bool flag = false;
		// With five or six arguments, the flag stays false.
		if (node.GetArguments().Count <= 6)
		{
			return StatisticsFunctions.ComputeSevenArg(array[0], array[1], array[2], array[3], array[4], num, flag);
		}
		object obj4 = EvaluateArgument((FormulaNode)node.GetArguments()[6], cell);
		// The seventh argument is converted with the workbook's date-system flag before it is read
		// as a bool.
		obj4 = ValueConverter.ToBoolean(obj4, Context.GetWorkbook().IsDate1904());
		if (obj4 is ErrorValue)
		{
			return obj4;
		}
		flag = (bool)obj4;
		return StatisticsFunctions.ComputeSevenArg(array[0], array[1], array[2], array[3], array[4], num, flag);
	}

	/// <summary>
	/// Converts every argument to a number. The fifth value becomes 12 when it is empty or absent.
	/// For example, four arguments give an array of length 4, and num5 is 12. At least four
	/// arguments are needed for array[3].
	/// </summary>
	private object EvaluateFivePointFunction(FormulaNode node, CellValue8 cell)
	{
		double[] array = new double[node.GetArguments().Count];
		for (int i = 0; i < node.GetArguments().Count; i++)
		{
			object obj = EvaluateArgument((FormulaNode)node.GetArguments()[i], cell);
			if (obj == null)
			{
				array[i] = 0.0;
				if (i == 4)
				{
					array[i] = 12.0;
				}
				continue;
			}
			if (obj is ErrorValue)
			{
				return obj;
			}
			obj = ValueConverter.ToNumber(Context, obj, false);
			if (obj is ErrorValue)
			{
				return obj;
			}
			array[i] = (double)obj;
		}
		double num = array[0];
		double num2 = array[1];
		double num3 = array[2];
		double num4 = array[3];
		double num5 = ((array.Length <= 4) ? 12.0 : array[4]);
		return StatisticsFunctions.ComputeFivePoint(num, num2, num3, num4, num5);
	}

	/// <summary>
	/// Takes two numbers, each 0 when empty, and an optional third text argument. The third
	/// argument replaces the default suffix string, but it is used only when present and non-empty.
	/// </summary>
	private object EvaluateTextFunction(FormulaNode node, CellValue8 cell)
	{
		double[] array = new double[2];
		for (int i = 0; i < 2; i++)
		{
			object obj = EvaluateArgument((FormulaNode)node.GetArguments()[i], cell);
			if (obj == null)
			{
				array[i] = 0.0;
				continue;
			}
			if (obj is ErrorValue)
			{
				return obj;
			}
			obj = ValueConverter.ToNumber(Context, obj, false);
			if (obj is ErrorValue)
			{
				return obj;
			}
			array[i] = (double)obj;
		}
		int strIdx = 8;
		string text = RecordTableEnumerator.GetString("", strIdx);
		if (node.GetArguments().Count <= 2)
		{
			return EngineeringFunctions.FormatComplexWithSuffix(array[0], array[1], text);
		}
		object obj2 = EvaluateArgument((FormulaNode)node.GetArguments()[2], cell);
		if (obj2 == null)
		{
			return EngineeringFunctions.FormatComplexWithSuffix(array[0], array[1], text);
		}
		if (obj2 is ErrorValue)
		{
			return obj2;
		}
		// The third argument is taken with ToString and is not converted to a number.
		text = obj2.ToString();
		return EngineeringFunctions.FormatComplexWithSuffix(array[0], array[1], text);
	}

	/// <summary>
	/// Passes a number and two text arguments to ConvertUnits. Unlike the other methods, this one
	/// sends the first argument to ToNumber without checking it for null first.
	/// </summary>
	private object EvaluateDoubleStringFunction(FormulaNode node, CellValue8 cell)
	{
		string text = null;
		double num = 0.0;
		object obj = EvaluateArgument((FormulaNode)node.GetArguments()[0], cell);
		obj = ValueConverter.ToNumber(Context, obj, false);
		if (obj is ErrorValue)
		{
			return obj;
		}
		num = (double)obj;
		obj = EvaluateArgument((FormulaNode)node.GetArguments()[1], cell);
		if (obj is ErrorValue)
		{
			return obj;
		}
		text = obj.ToString();
		obj = EvaluateArgument((FormulaNode)node.GetArguments()[2], cell);
		if (obj is ErrorValue)
		{
			return obj;
		}
		string text2 = obj.ToString();
		return EngineeringFunctions.ConvertUnits(num, text, text2);
	}

	/// <summary>
	/// Converts all arguments to numbers. An empty argument becomes 0, except at one name-dependent
	/// position (index 4 or index 3), where it defaults to 1000. The first two or three values are
	/// then normalised as dates.
	/// </summary>
	private object EvaluateRangeFunction(FormulaNode node, CellValue8 cell)
	{
		double[] array = new double[node.GetArguments().Count];
		for (int i = 0; i < node.GetArguments().Count; i++)
		{
			object obj = EvaluateArgument((FormulaNode)node.GetArguments()[i], cell);
			if (obj == null)
			{
				array[i] = 0.0;
				string text;
				if ((text = node.GetFunctionName()) != null)
				{
					if (text == RecordTableEnumerator.GetString("", 10))
					{
						if (i == 4)
						{
							array[i] = 1000.0;
						}
					}
					else if (text == RecordTableEnumerator.GetString("", 10))
					{
						if (i == 3)
						{
							array[i] = 1000.0;
						}
					}
				}
				continue;
			}
			if (obj is ErrorValue)
			{
				return obj;
			}
			obj = ValueConverter.ToNumber(Context, obj, false);
			if (obj is ErrorValue)
			{
				return obj;
			}
			array[i] = (double)obj;
		}
		string text2;
		if ((text2 = node.GetFunctionName()) != null)
		{
			if (text2 == RecordTableEnumerator.GetString("", 10))
			{
				double num6 = DateConverter.NormalizeDate(array[0], Context.GetWorkbook().IsDate1904());
				double num7 = DateConverter.NormalizeDate(array[1], Context.GetWorkbook().IsDate1904());
				double num8 = DateConverter.NormalizeDate(array[2], Context.GetWorkbook().IsDate1904());
				double num9 = array[3];
				double num10 = array[4];
				// Index 5 is read unconditionally, so this branch needs at least six arguments. A
				// seventh argument, when present, is truncated to int; otherwise 0 is used.
				int num11 = (int)array[5];
				int num12 = (int)((array.Length > 6) ? array[6] : 0.0);
				return StatisticsFunctions.ComputeSevenArg(num6, num7, num8, num9, num10, num11, num12);
			}
			if (text2 == RecordTableEnumerator.GetString("", 10))
			{
				double num = DateConverter.NormalizeDate(array[0], Context.GetWorkbook().IsDate1904());
				double num2 = DateConverter.NormalizeDate(array[1], Context.GetWorkbook().IsDate1904());
				double num3 = array[2];
				// The fourth value defaults to 1000 and the fifth to 0 when those arguments are
				// absent.
				double num4 = ((array.Length > 3) ? array[3] : 1000.0);
				int num5 = ((array.Length > 4) ? ((int)array[4]) : 0);
				return StatisticsFunctions.ComputeRange(num, num2, num3, num4, num5);
			}
		}
		return null;
	}

	/// <summary>
	/// Collects text from at most maxArguments arguments and skips empty ones. For example, with
	/// maxArguments 3 and five arguments, only the first three are read.
	/// </summary>
	private object EvaluateStringArrayFunction(FormulaNode node, CellValue8 cell, int maxArguments)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < node.GetArguments().Count; i++)
		{
			if (i >= maxArguments)
			{
				break;
			}
			object obj = EvaluateArgument((FormulaNode)node.GetArguments()[i], cell);
			if (obj == null)
			{
				continue;
			}
			if (obj is ErrorValue)
			{
				return obj;
			}
			ValueConverter.CollectText(arrayList, obj);
		}
		string[] array = new string[arrayList.Count];
		for (int j = 0; j < array.Length; j++)
		{
			// The cast requires that CollectText added only strings to the list.
			array[j] = (string)arrayList[j];
		}
		string text;
		if ((text = node.GetFunctionName()) != null)
		{
			if (text == RecordTableEnumerator.GetString("", 9))
			{
				return EngineeringFunctions.MultiplyComplexArray(array);
			}
			if (text == RecordTableEnumerator.GetString("", 9))
			{
				return EngineeringFunctions.SumComplexArray(array);
			}
		}
		return null;
	}

	/// <summary>
	/// Passes errors through and returns the first argument only when it is a string. Numbers,
	/// booleans and empty cells all become an empty string.
	/// </summary>
	private object EvaluateFirstArgumentText(FormulaNode node, CellValue8 cell)
	{
		object obj = EvaluateArgument((FormulaNode)node.GetArguments()[0], cell);
		if (obj is ErrorValue)
		{
			return obj;
		}
		if (obj != null)
		{
			if (!(obj is string))
			{
				return String.Empty;
			}
			return obj;
		}
		return String.Empty;
	}
}
