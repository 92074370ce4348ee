/*
 * Wraps calls into ArrayFunctions and turns their failures into the result of
 * RecordTableEnumerator.b with a fixed code per method, and it also computes an exponential series
 * sum and percentile or quartile picks over cell data. Most wrappers follow the same pattern: they
 * validate or truncate arguments, call an ArrayFunctions overload that reports failure through an
 * out flag or a NaN result, and then substitute the coded result. For arrays, ResolveArgument and
 * ResolveOperand first check the position argument, then call CollectNumbers to gather and sort
 * the values, then call Percentile or pick an end element.
 */
#region Usings

using System;
using System.Collections;

#endregion

partial class StatisticalFunctions
{
	public static object EvaluateIntWithFlag(int first, int second, double value, bool flag)
	{
		int errorCode = 9;
		bool failed = true;
		// The out parameter always overwrites the initial true, so the result of b replaces the
		// value only when apan reports failure.
		object result = ArrayFunctions.apan(first, second, value, flag, out failed);
		if (failed)
		{
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return result;
	}

	public static object EvaluatePairWithFlag(double first, double second, bool flag)
	{
		int errorCode = 0;
		bool failed = true;
		object result = ArrayFunctions.apan(first, second, flag, out failed);
		if (failed)
		{
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return result;
	}

	internal static double ExpSeriesSum(int count, double value, bool cumulative)
	{
		// In the cumulative branch the code sums value^i / i! for i from 0 to count and divides by
		// e^value, which is the Poisson cumulative sum; for count 2 and value 1 that gives (1 + 1
		// + 0.5) / e.
		if (cumulative)
		{
			if (count == 0)
			{
				return Math.Exp(0.0 - value);
			}
			double factorial = 1.0;
			double power = 1.0;
			double sum = 1.0;
			for (int i = 1; i <= count; i++)
			{
				factorial *= (double)i;
				power *= value;
				sum += power / factorial;
			}
			return sum / Math.Exp(value);
		}
		// The divisor is built as count * (count-1) * ... * 2, which is count!; for count 4 that
		// is 4*3*2 = 24. Count 0 and count 1 both leave it at 1.
		double divisor = 1.0;
		if (count != 0)
		{
			divisor = count;
			for (int k = count - 1; k > 1; k--)
			{
				divisor *= (double)k;
			}
		}
		return WorksheetMath.RaiseToInteger(value, count) / (Math.Exp(value) * divisor);
	}

	internal static object ValidateRangeAndEvaluate(double value, double alpha, double beta, double lower, double upper)
	{
		int errorCode = 18;
		// Every bound is checked before ArrayFunctions.apap runs; for example, value 5 with lower
		// 0 and upper 4 is rejected, and so is upper equal to lower.
		if (value < lower || value > upper || upper <= lower || alpha <= 0.0 || beta <= 0.0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		bool failed = true;
		object result = ArrayFunctions.apap(value, alpha, beta, lower, upper, out failed);
		if (failed)
		{
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return result;
	}

	internal static object EvaluateFiveArguments(double first, double second, double third, double fourth, double fifth)
	{
		int errorCode = 18;
		bool failed = true;
		object result = ArrayFunctions.apan(first, second, third, fourth, fifth, out failed);
		if (failed)
		{
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return result;
	}

	internal static object EvaluateUntilNaN(double first, double second, double third, bool flag)
	{
		int errorCode = 5;
		object result = ArrayFunctions.apap(first, second, third, flag);
		// The failure signal here is a NaN return rather than an out flag; any other double is
		// passed through unchanged.
		if (double.IsNaN((double)result))
		{
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return result;
	}

	internal static object EvaluateTripleArguments(double first, double second, double third)
	{
		int errorCode = 7;
		object result = ArrayFunctions.apav(first, second, third);
		if (double.IsNaN((double)result))
		{
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return result;
	}

	internal static object EvaluateWithCount(double first, double second, int count)
	{
		int errorCode = 14;
		bool failed = true;
		// The cast through long truncates second toward zero before the call, so 3.9 becomes 3 and
		// -2.5 becomes -2. The same truncation appears in the wrappers below.
		object result = ArrayFunctions.apan(first, (double)(long)second, count, out failed);
		if (failed)
		{
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return result;
	}

	internal static object EvaluateSecondPair(double first, double second)
	{
		int errorCode = 1;
		bool failed = true;
		object result = ArrayFunctions.apaq(first, (double)(long)second, out failed);
		if (failed)
		{
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return result;
	}

	internal static object ValidateAndEvaluate(double first, double second)
	{
		int errorCode = 11;
		// The checks run on the untruncated second, so 0.5 is rejected even though truncation
		// would have made it 0, while 1.7 passes and is then sent as 1.
		if (first < 0.0 || second < 1.0 || second > 10000000000.0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		bool failed = true;
		object result = ArrayFunctions.apap(first, (double)(long)second, out failed);
		if (failed)
		{
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return result;
	}

	internal static object EvaluatePairWithOperand(double first, double second)
	{
		int errorCode = 15;
		bool failed = true;
		object result = ArrayFunctions.apan(first, (double)(long)second, out failed);
		if (failed)
		{
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return result;
	}

	internal static object EvaluateWithRounding(double first, double second, double third)
	{
		int errorCode = 10;
		bool failed = true;
		object result = ArrayFunctions.apap(first, (double)(long)second, (double)(long)third, out failed);
		if (failed)
		{
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return result;
	}

	internal static object EvaluateTripleWithFlag(double first, double second, double third)
	{
		int errorCode = 0;
		bool failed = true;
		object result = ArrayFunctions.apan(first, (double)(long)second, (double)(long)third, out failed);
		if (failed)
		{
			result = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return result;
	}

	/// <summary>
	/// The input is read as an array of row arrays. Null rows and null cells are skipped, and the
	/// first ErrorValue found is returned at once. Doubles are kept, DateTimes are converted by
	/// DateConverter.avgo, and every other type is ignored.
	/// </summary>
	private static object CollectNumbers(object values, bool dateFlag)
	{
		ArrayList arrayList = new ArrayList();
		Array rows = (Array)values;
		for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
		{
			Array row = (Array)rows.GetValue(rowIndex);
			if (row == null)
			{
				continue;
			}
			for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
			{
				object obj = row.GetValue(columnIndex);
				if (obj == null)
				{
					continue;
				}
				if (obj is ErrorValue)
				{
					return obj;
				}
				switch (Type.GetTypeCode(obj.GetType()))
				{
				case TypeCode.Double:
					arrayList.Add(obj);
					break;
				case TypeCode.DateTime:
					arrayList.Add(DateConverter.avgo((DateTime)obj, dateFlag));
					break;
				}
			}
		}
		// Percentile needs the list sorted in ascending order, because it interpolates between
		// neighbouring positions.
		arrayList.Sort();
		return arrayList;
	}

	/// <summary>
	/// Needs a sorted, non-empty list and a fraction between 0 and 1. The position is
	/// (Count-1)*fraction. For 5 values and fraction 0.3, the position is 1.2, so the result is
	/// 0.8*values[1] + 0.2*values[2]. A whole-number position returns the element itself, so
	/// fraction 1 returns the last element without reading past the end.
	/// </summary>
	internal static object Percentile(ArrayList values, double fraction)
	{
		double num = (double)(values.Count - 1) * fraction;
		int num2 = (int)num;
		double num3 = num - (double)num2;
		if (num3 == 0.0)
		{
			return values[num2];
		}
		return (1.0 - num3) * (double)values[num2] + num3 * (double)values[num2 + 1];
	}

	internal static object ResolveArgument(object values, object fraction, EvaluationContext context)
	{
		// Every rejection in this method uses code 15, while errors that come from conversion or
		// from the cells are passed through as they are.
		int errorCode = 15;
		if (values == null)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		TypeCode typeCode = Type.GetTypeCode(values.GetType());
		// Booleans are rejected before the type switch, so a bare true or false never counts as a
		// number.
		if (typeCode == TypeCode.Boolean)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		switch (typeCode)
		{
		case TypeCode.Double:
		{
			// A scalar number is returned unchanged, but only after any fraction given has been
			// converted and checked to lie in [0, 1].
			if (fraction == null)
			{
				return values;
			}
			// When ValueConverter.amjs returns something other than a double, that value is
			// returned as the result.
			fraction = ValueConverter.amjs(fraction, context.zqz());
			if (!(fraction is double))
			{
				return fraction;
			}
			double number = (double)fraction;
			if (number < 0.0 || number > 1.0)
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
			}
			return values;
		}
		case TypeCode.DateTime:
		{
			if (fraction == null)
			{
				return DateConverter.avgo((DateTime)values, context.zqz());
			}
			fraction = ValueConverter.amjs(fraction, context.zqz());
			if (!(fraction is double))
			{
				return fraction;
			}
			double dateFraction = (double)fraction;
			if (dateFraction < 0.0 || dateFraction > 1.0)
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
			}
			return DateConverter.avgo((DateTime)values, context.zqz());
		}
		case TypeCode.String:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		if (!(values is Array))
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		// When no fraction is given for an array, the position defaults to 0, which selects the
		// smallest collected value.
		double position = 0.0;
		if (fraction != null)
		{
			fraction = ValueConverter.amjs(fraction, context.zqz());
			if (!(fraction is double))
			{
				return fraction;
			}
			position = (double)fraction;
		}
		if (position < 0.0 || position > 1.0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		object collected = CollectNumbers(values, context.zqz());
		if (collected is ErrorValue)
		{
			return collected;
		}
		if (collected is string)
		{
			return collected;
		}
		ArrayList numbers = (ArrayList)collected;
		// An array with no numeric or date cells gives an empty list, and that list is rejected
		// here before Percentile would index into it.
		if (numbers.Count == 0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		return Percentile(numbers, position);
	}

	internal static object ResolveOperand(object values, object quart, EvaluationContext context)
	{
		int errorCode = 10;
		if (values == null)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		TypeCode typeCode = Type.GetTypeCode(values.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		switch (typeCode)
		{
		// Scalar inputs return at once, so quart is neither converted nor range-checked for them.
		case TypeCode.Double:
			return values;
		case TypeCode.DateTime:
			return DateConverter.avgo((DateTime)values, context.zqz());
		case TypeCode.String:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		if (!(values is Array))
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		double number = 0.0;
		if (quart != null)
		{
			quart = ValueConverter.amjs(quart, context.zqz());
			if (!(quart is double))
			{
				return quart;
			}
			number = (double)quart;
		}
		// Any value from 0 to 4 passes this check, and the (int) cast below truncates it, so 2.7
		// selects case 2, the median.
		if (number < 0.0 || number > 4.0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		object collected = CollectNumbers(values, context.zqz());
		if (collected is ErrorValue)
		{
			return collected;
		}
		if (collected is string)
		{
			return collected;
		}
		ArrayList numbers = (ArrayList)collected;
		if (numbers.Count == 0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
		switch ((int)number)
		{
		case 0:
			// Quart 0 and 4 return the smallest and largest sorted values directly. Quart 1 to 3
			// interpolate at 0.25, 0.5 and 0.75; for instance, 4 values at 0.25 give position
			// 0.75, which is 0.25*numbers[0] + 0.75*numbers[1].
			return numbers[0];
		case 1:
			return Percentile(numbers, 0.25);
		case 2:
			return Percentile(numbers, 0.5);
		case 3:
			return Percentile(numbers, 0.75);
		case 4:
			return numbers[numbers.Count - 1];
		default:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", errorCode);
		}
	}
}
