/*
 * Computes one aggregate over a list of boxed doubles, picked by a ColorIndex2 value, and
 * ComputeStatistic hands each function to its own private helper. The four dispersion helpers each
 * make one pass that collects the sum and the sum of squares, then apply a closed formula. Helpers
 * that need at least one or two values return the result of RecordTableEnumerator.b instead of a
 * number when the list is too short.
 */
using System;
using System.Collections;

internal class StatisticsCalculator
{
	/// <summary>
	/// Count returns the count argument unchanged, while CountNums reports values.Count, so the two
	/// can differ. When count is zero and returnErrorOnEmpty is false, the result is null before
	/// any helper runs, and an unlisted function also yields null.
	/// </summary>
	internal static object ComputeStatistic(ColorIndex2 function, int count, System.Collections.ArrayList values, bool returnErrorOnEmpty)
	{
		if (count == 0 && !returnErrorOnEmpty)
		{
			return null;
		}
		switch (function)
		{
		case ColorIndex2.Sum:
			return Sum(values);
		case ColorIndex2.Count:
			return count;
		case ColorIndex2.Average:
			return Average(values, returnErrorOnEmpty);
		case ColorIndex2.Max:
			return Max(values);
		case ColorIndex2.Min:
			return Min(values);
		case ColorIndex2.Product:
			return Product(values);
		case ColorIndex2.CountNums:
			return values.Count;
		case ColorIndex2.StdDev:
			return StandardDeviation(values);
		case ColorIndex2.StdDevp:
			return StandardDeviationPopulation(values);
		case ColorIndex2.Var:
			return Variance(values);
		case ColorIndex2.Varp:
			return VariancePopulation(values);
		default:
			return null;
		}
	}

	private static double Sum(System.Collections.ArrayList values)
	{
		double num = 0.0;
		for (int i = 0; i < values.Count; i++)
		{
			// Each element must be a boxed double, because unboxing a boxed int or decimal as
			// double throws InvalidCastException.
			num += (double)values[i];
		}
		return num;
	}

	private static double Max(System.Collections.ArrayList values)
	{
		// Reading values[0] needs a non-empty list, since an empty one throws
		// ArgumentOutOfRangeException; Min has the same requirement.
		double num = (double)values[0];
		for (int i = 1; i < values.Count; i++)
		{
			if ((double)values[i] > num)
			{
				num = (double)values[i];
			}
		}
		return num;
	}

	private static double Min(System.Collections.ArrayList values)
	{
		double num = (double)values[0];
		for (int i = 1; i < values.Count; i++)
		{
			if ((double)values[i] < num)
			{
				num = (double)values[i];
			}
		}
		return num;
	}

	private static object Average(System.Collections.ArrayList values, bool returnErrorOnEmpty)
	{
		if (!returnErrorOnEmpty && values.Count == 0)
		{
			// This branch returns a boxed int zero, not a double.
			return 0;
		}
		if (returnErrorOnEmpty && values.Count == 0)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
		}
		double num = 0.0;
		for (int i = 0; i < values.Count; i++)
		{
			num += (double)values[i];
		}
		return num / (double)values.Count;
	}

	private static double Product(System.Collections.ArrayList values)
	{
		if (values.Count == 0)
		{
			// An empty list gives 0 here rather than the empty product 1.
			return 0.0;
		}
		double num = 1.0;
		for (int i = 0; i < values.Count; i++)
		{
			num *= (double)values[i];
		}
		return num;
	}

	private static object StandardDeviationPopulation(System.Collections.ArrayList values)
	{
		if (values.Count < 1)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
		}
		double num = 0.0;
		double num2 = 0.0;
		double num3 = values.Count;
		for (int i = 0; i < values.Count; i++)
		{
			double num4 = (double)values[i];
			num += num4;
			num2 += num4 * num4;
		}
		// With n values, sum S and sum of squares Q, the population variance is (nQ − S²)/n². For
		// the values 2 and 4, n=2, S=6 and Q=20, which gives 4/4 = 1, so this returns 1.
		return Math.Sqrt((num3 * num2 - num * num) / (num3 * num3));
	}

	private static object StandardDeviation(System.Collections.ArrayList values)
	{
		if (values.Count < 2)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
		}
		double num = 0.0;
		double num2 = 0.0;
		double num3 = values.Count;
		for (int i = 0; i < values.Count; i++)
		{
			double num4 = (double)values[i];
			num += num4;
			num2 += num4 * num4;
		}
		// The sample form divides by n(n−1) instead, so the same values 2 and 4 give 4/2 = 2 and a
		// result of about 1.414. A single value would make that divisor zero, which is why at
		// least two values are required.
		return Math.Sqrt((num3 * num2 - num * num) / (num3 * (num3 - 1.0)));
	}

	private static object VariancePopulation(System.Collections.ArrayList values)
	{
		if (values.Count < 1)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		}
		double num = 0.0;
		double num2 = 0.0;
		double num3 = values.Count;
		for (int i = 0; i < values.Count; i++)
		{
			double num4 = (double)values[i];
			num += num4;
			num2 += num4 * num4;
		}
		// This is the population standard deviation without the square root.
		return (num3 * num2 - num * num) / (num3 * num3);
	}

	private static object Variance(System.Collections.ArrayList values)
	{
		if (values.Count < 2)
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
		}
		double num = 0.0;
		double num2 = 0.0;
		double num3 = values.Count;
		for (int i = 0; i < values.Count; i++)
		{
			double num4 = (double)values[i];
			num += num4;
			num2 += num4 * num4;
		}
		// This is the sample variance, equal to the square of the StandardDeviation result.
		return (num3 * num2 - num * num) / (num3 * (num3 - 1.0));
	}
}
