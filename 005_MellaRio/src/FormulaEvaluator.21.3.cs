using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Parses the single argument as a date string and returns its whole-day serial number for the
	/// workbook's date system. An empty argument yields 0.0, and an error argument is passed
	/// through unchanged. Any other non-string value yields a value error.
	/// </summary>
	private object DaysBetween(FormulaNode A_0, EvaluationContext A_1)
	{
		object obj = EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1);
		if (obj == null)
		{
			return 0.0;
		}
		if (obj is ErrorValue)
		{
			return obj;
		}
		if (!(obj is string))
		{
			return ErrorValue.Value;
		}
		try
		{
			// DateTime.Parse throws on text it cannot read. The catch below turns that into a
			// value error instead of letting it escape the evaluator.
			DateTime dateTime = DateTime.Parse((string)obj);
			// Floor drops the time of day, so a serial of 45000.75 becomes 45000.
			double num2 = Math.Floor(DateConverter.ToSerial(dateTime, this.Engine.GetParentWorkbook().IsDate1904()));
			// Serials at or below zero fall before the workbook's date range and are rejected.
			if (num2 <= 0.0)
			{
				return ErrorValue.Value;
			}
			return num2;
		}
		catch
		{
			return ErrorValue.Value;
		}
	}

	/// <summary>
	/// Same input rules as DaysBetween, but returns only the time-of-day part of the date's serial.
	/// </summary>
	private object FractionalDays(FormulaNode A_0, EvaluationContext A_1)
	{
		object obj = EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1);
		if (obj == null)
		{
			return 0.0;
		}
		if (obj is ErrorValue)
		{
			return obj;
		}
		if (!(obj is string))
		{
			return ErrorValue.Value;
		}
		try
		{
			DateTime dateTime = DateTime.Parse((string)obj);
			double num = DateConverter.ToSerial(dateTime, this.Engine.GetParentWorkbook().IsDate1904());
			if (num <= 0.0)
			{
				return ErrorValue.Value;
			}
			// Subtracting the truncated integer leaves the fraction: 45000.75 gives 0.75. The
			// check above guarantees the serial is positive, so truncation and floor agree.
			return num - (int)num;
		}
		catch
		{
			return ErrorValue.Value;
		}
	}

	private object DateDifferenceUnits(FormulaNode A_0, EvaluationContext A_1)
	{
		// Start and end are converted to numbers using the workbook's 1904 setting. Anything that
		// does not come back as a double is returned as is, for example an error value.
		object obj2 = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1), this.Engine.GetParentWorkbook().IsDate1904());
		if (!(obj2 is double))
		{
			return obj2;
		}
		double num = (double)obj2;
		object obj3 = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)A_0.GetChildren()[1], A_1), this.Engine.GetParentWorkbook().IsDate1904());
		if (!(obj3 is double))
		{
			return obj3;
		}
		double num2 = (double)obj3;
		// The unit argument must be a string. A missing or non-string unit gives a number error,
		// not a value error.
		object obj4 = EvaluateOperand2((FormulaNode)A_0.GetChildren()[2], A_1);
		if (obj4 == null)
		{
			return ErrorValue.Number;
		}
		if (!(obj4 is string))
		{
			return ErrorValue.Number;
		}
		// Uppercasing makes the unit match case-insensitively, so "d" and "D" both select days.
		string text = ((string)obj4).ToUpper();
		if (text == "D")
		{
			// Ceiling rounds partial days up: 45003.1 minus 45000.2 is 2.9, which gives 3. An end
			// before the start gives a negative count, which is a number error.
			double num5 = Math.Ceiling(num2 - num);
			if (num5 < 0.0)
			{
				return ErrorValue.Number;
			}
			return num5;
		}
		if (text == "Y")
		{
			try
			{
				DateTime dateTime = DateConverter.ToDate(num, this.Engine.GetParentWorkbook().IsDate1904());
				DateTime dateTime2 = DateConverter.ToDate(num2, this.Engine.GetParentWorkbook().IsDate1904());
				// Subtracts one year when the end's month/day falls before the start's month/day.
				// From 2020-03-15 to 2023-03-10, the months match and 15 > 10, so the result is 3
				// - 1 = 2.
				int num3 = 0;
				if (dateTime.Month > dateTime2.Month)
				{
					num3 = -1;
				}
				else if (dateTime.Month == dateTime2.Month && dateTime.Day > dateTime2.Day)
				{
					num3 = -1;
				}
				double num4 = (double)(dateTime2.Year - dateTime.Year) + (double)(num3);
				return num4;
			}
			catch
			{
				return ErrorValue.Value;
			}
		}
		// Only D, Y and M are recognised. Any other unit yields a number error.
		if (!(text == "M"))
		{
			return ErrorValue.Number;
		}
		try
		{
			DateTime dateTime3 = DateConverter.ToDate(num, this.Engine.GetParentWorkbook().IsDate1904());
			DateTime dateTime4 = DateConverter.ToDate(num2, this.Engine.GetParentWorkbook().IsDate1904());
			// One month is subtracted when the end day is smaller than the start day. From
			// 2023-01-31 to 2023-03-30, the count is 2 months, and 31 > 30 reduces it to 1.
			int num6 = 0;
			if (dateTime3.Day > dateTime4.Day)
			{
				num6 = -1;
			}
			double num7 = (double)((dateTime4.Year - dateTime3.Year) * 12 + dateTime4.Month - dateTime3.Month) + (double)(num6);
			return num7;
		}
		catch
		{
			return ErrorValue.Value;
		}
	}

	/// <summary>
	/// Evaluates exactly three arguments. Empty arguments become 0.0, and the first error value
	/// found is returned immediately.
	/// </summary>
	private object InvokeWithArguments(FormulaNode A_0, EvaluationContext A_1)
	{
		object[] array = new object[3];
		for (int i = 0; i < 3; i++)
		{
			FormulaNode a_ = (FormulaNode)A_0.GetChildren()[i];
			array[i] = EvaluateOperand2(a_, A_1);
			if (array[i] == null)
			{
				array[i] = 0.0;
			}
			else if (array[i] is ErrorValue)
			{
				return array[i];
			}
		}
		// The array path is taken only inside an array formula, and only when all three arguments
		// are jagged arrays. Otherwise the scalar path handles them.
		if (A_1.IsArrayFormula() && array[0] is object[][] && array[1] is object[][] && array[2] is object[][])
		{
			return ArrayEvaluator.EvaluateArray(array, this.Engine);
		}
		return ArrayEvaluator.EvaluateScalar(array, this.Engine);
	}

	private object PeriodCalculation(FormulaNode A_0, EvaluationContext A_1)
	{
		object obj = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1), this.Engine.GetParentWorkbook().IsDate1904());
		if (!(obj is double))
		{
			return obj;
		}
		double num = (double)obj;
		object obj3 = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)A_0.GetChildren()[1], A_1), this.Engine.GetParentWorkbook().IsDate1904());
		if (!(obj3 is double))
		{
			return obj3;
		}
		double num2 = (double)obj3;
		// When a third argument is present and numeric, any nonzero value sets this flag. A
		// non-numeric third argument is returned as is.
		bool ignoreCase = false;
		if (2 < A_0.GetChildren().Count)
		{
			object obj2 = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)A_0.GetChildren()[2], A_1), this.Engine.GetParentWorkbook().IsDate1904());
			if (!(obj2 is double))
			{
				return obj2;
			}
			if ((double)obj2 != 0.0)
			{
				ignoreCase = true;
			}
		}
		return CriteriaEvaluator.Calculate(num, num2, ignoreCase, this.Engine.GetParentWorkbook().IsDate1904());
	}

	private object FormatNumber(FormulaNode A_0, EvaluationContext A_1)
	{
		// Defaults to 2 decimals when only one argument is given.
		int num2 = 2;
		object obj = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1), this.Engine.GetParentWorkbook().IsDate1904());
		if (obj is ErrorValue)
		{
			return obj;
		}
		double num = (double)obj;
		if (A_0.GetChildren().Count == 2)
		{
			obj = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)A_0.GetChildren()[1], A_1), this.Engine.GetParentWorkbook().IsDate1904());
			if (obj is ErrorValue)
			{
				return obj;
			}
			// The decimals argument is truncated toward zero by the int cast, so 2.9 becomes 2.
			num2 = (int)NumberConverter2.ToDouble(obj);
		}
		// Decimal counts above 127 are rejected. Negative counts are allowed and round to the left
		// of the decimal point.
		if (127 < num2)
		{
			return ErrorValue.Value;
		}
		// The sign is recorded and the magnitude formatted separately, so a negative value gets
		// its decoded affixes on both sides.
		bool flag = num < 0.0;
		num = Math.Abs(num);
		if (num2 < 0)
		{
			// Rounds half up at the 10^-num2 position. For example, 1234.5 with num2 = -2 gives
			// 12.345 + 0.5 = 12.845, truncated to 12, which gives 1200.
			num = (int)(num / Math.Pow(10.0, -num2) + 0.5) * Math.Pow(10.0, -num2);
			if (flag)
			{
				return RecordTableEnumerator.Decode("", 9) + num.ToString() + RecordTableEnumerator.Decode("", 9);
			}
			return RecordTableEnumerator.Decode("", 9) + num.ToString();
		}
		string text;
		if (num2 != 0)
		{
			// The format string is the decoded prefix followed by num2 zeros, so num2 = 3 appends
			// "000".
			text = RecordTableEnumerator.Decode("", 9) + new string('0', num2);
		}
		else
		{
			text = RecordTableEnumerator.Decode("", 9);
		}
		if (flag)
		{
			return RecordTableEnumerator.Decode("", 9) + num.ToString(text) + RecordTableEnumerator.Decode("", 9);
		}
		return RecordTableEnumerator.Decode("", 9) + num.ToString(text);
	}

	/// <summary>
	/// Returns null for an empty or non-array operand. Callers treat null as "no result" rather
	/// than as an error.
	/// </summary>
	private double[][] ToDoubleJaggedArray(FormulaNode A_0, EvaluationContext A_1)
	{
		object value = EvaluateOperand2(A_0, A_1);
		if (value == null)
		{
			return null;
		}
		if (!(value is Array))
		{
			return null;
		}
		return ValueConverter.ToDoubleMatrix(value, this.Engine.GetParentWorkbook().IsDate1904());
	}

	private double[] ToDoubleArray(FormulaNode A_0, EvaluationContext A_1)
	{
		object obj = EvaluateOperand2(A_0, A_1);
		if (obj == null)
		{
			return null;
		}
		// Whatever the conversion returns is accepted only if it is a double[]. Any other result,
		// such as an error, becomes null.
		obj = ValueConverter.ToDoubleArray(obj, A_1, this.Engine.GetParentWorkbook().IsDate1904(), true);
		if (!(obj is double[]))
		{
			return null;
		}
		return (double[])obj;
	}

	private object FlattenMatrix(FormulaNode A_0, EvaluationContext A_1)
	{
		FormulaNode a_ = (FormulaNode)A_0.GetChildren()[0];
		double[][] array = ToDoubleJaggedArray(a_, A_1);
		if (array == null)
		{
			return null;
		}
		return ValueConverter.ToResult(MatrixZalnenor.Compute(array));
	}

	private object Median(FormulaNode A_0, EvaluationContext A_1)
	{
		// Collects numeric values from every argument. Empty arguments are skipped, and the first
		// error from collection is returned.
		ArrayList arr = new ArrayList();
		int num = 0;
		while (num < A_0.GetChildren().Count)
		{
			FormulaNode a_ = (FormulaNode)A_0.GetChildren()[num];
			object obj = EvaluateOperand2(a_, A_1);
			if (obj != null)
			{
				obj = ValueConverter.CollectNumbers(arr, obj, A_1, this.Engine.GetParentWorkbook().IsDate1904());
				if (obj is ErrorValue)
				{
					return obj;
				}
			}
			num++;
		}
		double[] array = new double[arr.Count];
		int num2 = 0;
		while (num2 < array.Length)
		{
			array[num2] = (double)arr[num2];
			num2++;
		}
		// One evaluator serves several functions, chosen by name. An unrecognised name gives an
		// invalid-name error.
		switch (A_0.GetFunctionName())
		{
		case "MR":
			return NumericFunctions.GcdOfArray(array);
		case "ME":
			return NumericFunctions.ScaledProduct(array);
		case "M":
		{
			int count = arr.Count;
			if (count == 0)
			{
				return ErrorValue.Number;
			}
			// The list is sorted only for "M". An odd count returns the middle element: [1,3,5]
			// gives 3. An even count averages the two middle values: [1,3,5,9] gives (3+5)/2 = 4.
			arr.Sort();
			if (count % 2 != 0)
			{
				return arr[count / 2];
			}
			double num3 = (double)arr[count / 2 - 1];
			double num4 = (double)arr[count / 2];
			return (num3 + num4) / 2.0;
		}
		default:
			return ErrorValue.InvalidName;
		}
	}

	private object RankedCorrelation(FormulaNode A_0, EvaluationContext A_1)
	{
		object obj = EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1);
		if (obj == null)
		{
			return ErrorValue.Value;
		}
		object obj2 = EvaluateOperand2((FormulaNode)A_0.GetChildren()[1], A_1);
		if (obj2 == null)
		{
			return ErrorValue.Value;
		}
		// With two scalars, each is still converted so that its own error can surface first. Valid
		// scalars then yield division by zero, because a single pair cannot be correlated. A
		// scalar paired with an array yields not-available.
		if (!(obj is Array))
		{
			obj = ValueConverter.ToNumber(obj, this.Engine.GetParentWorkbook().IsDate1904());
			if (obj is ErrorValue)
			{
				return obj;
			}
			if (obj2 is Array)
			{
				return ErrorValue.NotAvailable;
			}
			obj2 = ValueConverter.ToNumber(obj2, this.Engine.GetParentWorkbook().IsDate1904());
			if (obj2 is ErrorValue)
			{
				return obj2;
			}
			return ErrorValue.DivisionByZero;
		}
		if (!(obj2 is Array))
		{
			return ErrorValue.NotAvailable;
		}
		if (!ArrayPairing.HaveSameSize((Array)obj, (Array)obj2))
		{
			return ErrorValue.NotAvailable;
		}
		ArrayList leftKeyList = new ArrayList();
		ArrayList rightKeyList = new ArrayList();
		// A non-null result here is an error from pairing and is returned directly.
		object ext = ArrayPairing.CollectPairs(this.Engine, (Array)obj, (Array)obj2, leftKeyList, rightKeyList);
		if (ext != null)
		{
			return ext;
		}
		// Fewer than two collected pairs gives division by zero.
		if (leftKeyList.Count < 2)
		{
			return ErrorValue.DivisionByZero;
		}
		return MatrixZalnenor.Combine(leftKeyList, rightKeyList);
	}

	private object PairwiseArrayFunction(FormulaNode A_0, EvaluationContext A_1)
	{
		double[] array = ToDoubleArray((FormulaNode)A_0.GetChildren()[0], A_1);
		if (array == null)
		{
			return null;
		}
		double[] array2 = ToDoubleArray((FormulaNode)A_0.GetChildren()[1], A_1);
		if (array2 == null)
		{
			return null;
		}
		// Both arguments must flatten to the same number of values, otherwise the result is
		// not-available.
		if (array.Length != array2.Length)
		{
			return ErrorValue.NotAvailable;
		}
		return MatrixZalnenor.Combine(array, array2);
	}

	private object CompareOperands(FormulaNode A_0, EvaluationContext A_1)
	{
		object left_ = EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1);
		object right_ = EvaluateOperand2((FormulaNode)A_0.GetChildren()[1], A_1);
		// Both operands are evaluated before comparing. The workbook is passed so the comparer can
		// use its settings.
		return OperandComparer.Compare(left_, right_, this.Engine.GetParentWorkbook());
	}
}
