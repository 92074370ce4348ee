/*
 * Implements a group of formula functions, each taking a parsed formula node and the cell being
 * evaluated. Each method evaluates the node's children in order through EvaluateOperand and
 * usually converts them with ValueConverter using the context returned by
 * ApplicationContext.afok().zqz(). An ErrorValue from a child is normally returned unchanged, so
 * the first failing argument decides the result. The checked arguments are then passed to helper
 * classes such as DateConverter, DayCountFraction, StatisticsToolkit and FinancialFunctions, which
 * compute the final value.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Evaluates the first child. Null gives 0.0, an ErrorValue passes through, and any non-string
	/// gives ErrorValue.Value. A string is read with DateTime.Parse, which uses the current
	/// culture. It is then turned into a serial number by DateConverter.avgo, and only the
	/// fractional part is kept. For example, 45000.75 gives 0.75. A parse failure or a non-positive
	/// serial gives ErrorValue.Value.
	/// </summary>
	private object CoerceDateValue(RecordNode node, Cell4 cell)
	{
		string text = null;
		object result;
		RecordNode child = (RecordNode)node.Children[0];
		object obj = EvaluateOperand(child, cell);
		if (obj == null)
		{
			return 0.0;
		}
		if (obj is ErrorValue)
		{
			return obj;
		}
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		if (typeCode != TypeCode.String)
		{
			return ErrorValue.Value;
		}
		text = (string)obj;
		try
		{
			DateTime d = DateTime.Parse(text);
			double num2 = DateConverter.avgo(d, ApplicationContext.afok().zqz());
			if (num2 <= 0.0)
			{
				result = ErrorValue.Value;
			}
			else
			{
				// The number is known to be positive here, so the int cast truncates like floor.
				// Subtracting it leaves only the fraction.
				result = num2 - (int)num2;
			}
		}
		catch
		{
			result = ErrorValue.Value;
		}
		return result;
	}

	/// <summary>
	/// Reads the first two children as numbers and returns any non-double conversion result as is.
	/// The third child must be a string unit, or the result is ErrorValue.Number.
	/// </summary>
	private object DateDifference(RecordNode node, Cell4 cell)
	{
		double num = 0.0;
		double num2 = 0.0;
		int num3 = 0;
		object obj = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
		if (!(obj is double))
		{
			return obj;
		}
		num = (double)obj;
		object obj2 = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
		if (!(obj2 is double))
		{
			return obj2;
		}
		num2 = (double)obj2;
		object obj3 = EvaluateOperand((RecordNode)node.Children[2], cell);
		if (obj3 == null)
		{
			return ErrorValue.Number;
		}
		if (!(obj3 is string))
		{
			return ErrorValue.Number;
		}
		string a = ((string)obj3).ToUpper();
		if (a == "d")
		{
			// Ceiling rounds up a partial day. A negative span is rejected with ErrorValue.Number.
			double days = Math.Ceiling(num2 - num);
			if (days < 0.0)
			{
				return ErrorValue.Number;
			}
			return days;
		}
		if (a == "m")
		{
			try
			{
				DateTime dateTime3 = DateConverter.avgo(num, ApplicationContext.afok().zqz());
				DateTime dateTime4 = DateConverter.avgo(num2, ApplicationContext.afok().zqz());
				int num7 = 0;
				// A month only counts once the end day reaches the start day. For example, Jan 31
				// to Mar 1 gives (0*12 + 3 - 1) - 1 = 1.
				if (dateTime4.Day < dateTime3.Day)
				{
					num7 = -1;
				}
				num3 = (dateTime4.Year - dateTime3.Year) * 12 + dateTime4.Month - dateTime3.Month;
				return (double)num3 + (double)num7;
			}
			catch
			{
				return ErrorValue.Value;
			}
		}
		if (a == "y")
		{
			try
			{
				DateTime dateTime = DateConverter.avgo(num, ApplicationContext.afok().zqz());
				DateTime dateTime2 = DateConverter.avgo(num2, ApplicationContext.afok().zqz());
				int num5 = 0;
				// One year is taken off when the end month/day falls before the start month/day.
				// For example, 2020-06-15 to 2023-06-14 gives 3 - 1 = 2.
				if (dateTime.Month > dateTime2.Month)
				{
					num5 = -1;
				}
				else if (dateTime.Month == dateTime2.Month && dateTime.Day > dateTime2.Day)
				{
					num5 = -1;
				}
				return (double)(dateTime2.Year - dateTime.Year) + (double)num5;
			}
			catch
			{
				return ErrorValue.Value;
			}
		}
		return ErrorValue.Number;
	}

	/// <summary>
	/// Evaluates exactly three children and treats a null child as 0.0. The first ErrorValue
	/// returns at once, so later children are not evaluated.
	/// </summary>
	private object BuildArrayResult(RecordNode node, Cell4 cell)
	{
		object[] array = new object[3];
		for (int num = 0; num < array.Length; num++)
		{
			RecordNode expression = (RecordNode)node.Children[num];
			array[num] = EvaluateOperand(expression, cell);
			if (array[num] == null)
			{
				array[num] = 0.0;
			}
			else if (array[num] is ErrorValue)
			{
				return array[num];
			}
		}
		// The table path needs both the cell's style flag and all three results to be jagged
		// object arrays. Any other mix goes to ConvertRow.
		if (cell.HasStyleFlag() && array[0] is object[][] && array[1] is object[][] && array[2] is object[][])
		{
			return DateFunctions.BuildTable(array, ApplicationContext);
		}
		return DateFunctions.ConvertRow(array, ApplicationContext);
	}

	/// <summary>
	/// Needs two numeric children. An optional third child acts as a flag: any non-zero value sets
	/// it to true, and an absent or zero value leaves it false.
	/// </summary>
	private object EvaluateWithDefaults(RecordNode node, Cell4 cell)
	{
		double num = 0.0;
		double num2 = 0.0;
		bool noSwitch = false;
		object obj = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
		if (!(obj is double))
		{
			return obj;
		}
		num = (double)obj;
		object obj3 = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
		if (!(obj3 is double))
		{
			return obj3;
		}
		num2 = (double)obj3;
		noSwitch = false;
		if (node.Children.Count > 2)
		{
			object obj2 = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
			if (!(obj2 is double))
			{
				return obj2;
			}
			if ((double)obj2 != 0.0)
			{
				noSwitch = true;
			}
		}
		return DayCountFraction.Basis30360Fraction(num, num2, noSwitch, ApplicationContext.afok().zqz());
	}

	/// <summary>
	/// The digit count defaults to 2 when only one child is given. A second child is truncated to
	/// an int.
	/// </summary>
	private object FormatNumberText(RecordNode node, Cell4 cell)
	{
		double num = 0.0;
		bool noSwitch = false;
		int num2 = 2;
		object obj = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
		if (obj is ErrorValue)
		{
			return obj;
		}
		num = (double)obj;
		if (node.Children.Count == 2)
		{
			object obj2 = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
			if (obj2 is ErrorValue)
			{
				return obj2;
			}
			num2 = (int)ValueConverter3.ToDouble(obj2);
		}
		// Only the upper bound is limited. Negative digit counts are handled below by rounding
		// left of the decimal point.
		if (num2 > 127)
		{
			return ErrorValue.Value;
		}
		noSwitch = false;
		// The sign is removed before rounding and remembered, so negative values end with ")".
		if (num < 0.0)
		{
			noSwitch = true;
			num = Math.Abs(num);
		}
		if (num2 < 0)
		{
			// Rounds half up to a power of ten. With digits -2, 1234 gives (int)(12.34 + 0.5) *
			// 100 = 1200, and 1250 gives 1300.
			num = (int)(num / Math.Pow(10.0, -num2) + 0.5) * Math.Pow(10.0, -num2);
			if (!noSwitch)
			{
				return "(" + num.ToString();
			}
			return "(" + num.ToString() + ")";
		}
		// Builds a fixed format with that many decimals. For example, 3 gives "0.000" and 0 gives
		// "0".
		string str = num2 switch
		{
			0 => "0", 
			_ => "0." + new string('0', num2), 
		};
		if (!noSwitch)
		{
			return "(" + num.ToString(str);
		}
		return "(" + num.ToString(str) + ")";
	}

	/// <summary>
	/// Returns null, not an error, when the operand is null or not an Array. Otherwise the
	/// converted jagged double matrix is returned.
	/// </summary>
	private double[][] EvaluateMatrix(RecordNode node, Cell4 cell)
	{
		object obj = EvaluateOperand(node, cell);
		if (obj == null)
		{
			return null;
		}
		if (!(obj is Array))
		{
			return null;
		}
		double[][] result = ValueConverter.amjv(obj, ApplicationContext.afok().zqz());
		return result;
	}

	/// <summary>
	/// Returns null when the operand is null or the conversion does not yield a double[]. Callers
	/// treat null as no result.
	/// </summary>
	private double[] EvaluateVector(RecordNode node, Cell4 cell)
	{
		object obj = EvaluateOperand(node, cell);
		if (obj == null)
		{
			return null;
		}
		obj = ValueConverter.amju(obj, cell, ApplicationContext.afok().zqz(), true);
		if (!(obj is double[]))
		{
			return null;
		}
		return (double[])obj;
	}

	/// <summary>
	/// A missing matrix yields null rather than an ErrorValue.
	/// </summary>
	private object EvaluateMatrixAsArray(RecordNode node, Cell4 cell)
	{
		RecordNode expression = (RecordNode)node.Children[0];
		double[][] array = EvaluateMatrix(expression, cell);
		if (array == null)
		{
			return null;
		}
		return ValueConverter.amju(StatisticsToolkit.BuildPairwiseSimilarity(array));
	}

	/// <summary>
	/// Every child adds its values to arrayList through ValueConverter.amju. Null operands and null
	/// conversion results are skipped. The first ErrorValue from a conversion is returned.
	/// </summary>
	private object EvaluateMedian(RecordNode node, Cell4 cell)
	{
		ArrayList arrayList = new ArrayList();
		for (int num = 0; num < node.Children.Count; num++)
		{
			RecordNode expression = (RecordNode)node.Children[num];
			object obj = EvaluateOperand(expression, cell);
			if (obj == null)
			{
				continue;
			}
			obj = ValueConverter.amju(arrayList, obj, cell, ApplicationContext.afok().zqz());
			if (obj == null)
			{
				continue;
			}
			if (obj is ErrorValue)
			{
				return obj;
			}
		}
		// Copied before the sort below, so this array keeps the order in which values were
		// collected.
		double[] array = new double[arrayList.Count];
		for (int num2 = 0; num2 < array.Length; num2++)
		{
			array[num2] = (double)arrayList[num2];
		}
		// The node's name picks the computation. A null name or an unknown name gives
		// ErrorValue.Name.
		string text = node.Name;
		if (text == null)
		{
			return ErrorValue.Name;
		}
		if (text == "median")
		{
			return NumericFunctions.GreatestCommonDivisorOfAll(array);
		}
		if (text == "medianA")
		{
			return NumericFunctions.ProductOverSum(array);
		}
		if (text == "medianB")
		{
			// Empty input gives ErrorValue.Number. For an even count, the two middle sorted values
			// are averaged: [7,1,5,3] gives (3+5)/2 = 4. For an odd count, the middle value is
			// returned: [2,9,4] gives 4.
			int count = arrayList.Count;
			if (count == 0)
			{
				return ErrorValue.Number;
			}
			arrayList.Sort();
			if (count % 2 == 0)
			{
				double num3 = (double)arrayList[count / 2 - 1];
				double num4 = (double)arrayList[count / 2];
				return (num3 + num4) / 2.0;
			}
			return arrayList[count / 2];
		}
		return ErrorValue.Name;
	}

	/// <summary>
	/// Both operands must be non-null, or the result is ErrorValue.Value. Two scalars are converted
	/// first so that their errors come first. Otherwise they give ErrorValue.DivisionByZero. A
	/// scalar paired with an array gives ErrorValue.NotAvailable.
	/// </summary>
	private object EvaluateArrayPair(RecordNode node, Cell4 cell)
	{
		RecordNode expression = (RecordNode)node.Children[0];
		object obj = EvaluateOperand(expression, cell);
		if (obj == null)
		{
			return ErrorValue.Value;
		}
		RecordNode expression2 = (RecordNode)node.Children[1];
		object obj2 = EvaluateOperand(expression2, cell);
		if (obj2 == null)
		{
			return ErrorValue.Value;
		}
		if (!(obj is Array))
		{
			obj = ValueConverter.amjs(obj, ApplicationContext.afok().zqz());
			if (obj is ErrorValue)
			{
				return obj;
			}
			if (obj2 is Array)
			{
				return ErrorValue.NotAvailable;
			}
			obj2 = ValueConverter.amjs(obj2, ApplicationContext.afok().zqz());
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
		Array array = (Array)obj;
		Array values = (Array)obj2;
		// Arrays of different shapes cannot be paired element by element.
		if (!NestedArrayZalnenor.HaveSameShape(array, values))
		{
			return ErrorValue.NotAvailable;
		}
		ArrayList firstValues = new ArrayList();
		ArrayList secondValues = new ArrayList();
		// Fills both lists with matched values and returns a non-null error to stop.
		object error = NestedArrayZalnenor.CollectPairedValues(ApplicationContext, array, values, firstValues, secondValues);
		if (error != null)
		{
			return error;
		}
		// At least two pairs are required. Fewer gives ErrorValue.DivisionByZero.
		if (firstValues.Count >= 2)
		{
			return StatisticsToolkit.ComputeCorrelationOfLists(firstValues, secondValues);
		}
		return ErrorValue.DivisionByZero;
	}

	/// <summary>
	/// A null vector on either side yields null. Vectors of unequal length give
	/// ErrorValue.NotAvailable.
	/// </summary>
	private object EvaluateVectorPair(RecordNode node, Cell4 cell)
	{
		RecordNode expression = (RecordNode)node.Children[0];
		double[] array = EvaluateVector(expression, cell);
		if (array == null)
		{
			return null;
		}
		RecordNode expression2 = (RecordNode)node.Children[1];
		double[] array2 = EvaluateVector(expression2, cell);
		if (array2 == null)
		{
			return null;
		}
		if (array.Length == array2.Length)
		{
			return StatisticsToolkit.ComputeNormalizedCovariance(array, array2);
		}
		return ErrorValue.NotAvailable;
	}

	/// <summary>
	/// Both children are evaluated before any check. Null and error handling is left to
	/// ResolveArgument.
	/// </summary>
	private object EvaluateBinaryOperation(RecordNode node, Cell4 cell)
	{
		object value = EvaluateOperand((RecordNode)node.Children[0], cell);
		object value2 = EvaluateOperand((RecordNode)node.Children[1], cell);
		return StatisticalFunctions.ResolveArgument(value, value2, ApplicationContext.afok());
	}

	/// <summary>
	/// Four numeric arguments are required and two are optional, defaulting to 0. Conversion
	/// results are checked in child order.
	/// </summary>
	private object EvaluateSeriesStatistic(RecordNode node, Cell4 cell)
	{
		int count = node.Children.Count;
		double num = 0.0;
		double num2 = 0.0;
		double num3 = 0.0;
		double num4 = 0.0;
		double num5 = 0.0;
		double num6 = 0.0;
		object obj = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
		if (!(obj is double))
		{
			return obj;
		}
		num = (double)obj;
		obj = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
		if (!(obj is double))
		{
			return obj;
		}
		num2 = (double)obj;
		obj = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
		if (!(obj is double))
		{
			return obj;
		}
		num3 = (double)obj;
		// The second argument must lie in [1, third]. This is checked before the fourth child is
		// evaluated.
		if (num2 < 1.0 || num2 > num3)
		{
			return ErrorValue.Number;
		}
		obj = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[3], cell), ApplicationContext.afok().zqz());
		if (!(obj is double))
		{
			return obj;
		}
		num4 = (double)obj;
		num5 = 0.0;
		num6 = 0.0;
		if (count > 4)
		{
			obj = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[4], cell), ApplicationContext.afok().zqz());
			if (!(obj is double))
			{
				return obj;
			}
			num5 = (double)obj;
			if (count > 5)
			{
				obj = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[5], cell), ApplicationContext.afok().zqz());
				if (!(obj is double))
				{
					return obj;
				}
				num6 = (double)obj;
				// Any non-zero sixth argument is reduced to 1.0, so the helper only sees 0 or 1.
				if (num6 != 0.0)
				{
					num6 = 1.0;
				}
			}
		}
		return FinancialFunctions.ComputeAnnuityBalance(num, num2, num3, num4, num5, num6);
	}
}
