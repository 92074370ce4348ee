/*
 * Computes a spreadsheet-style aggregate over a list of boxed doubles, chosen by AggregateKind.
 * Aggregate is the entry point: it screens out the no-numbers case, then hands off to one private
 * helper per kind. The helpers share no state. The variance and deviation helpers each make one
 * pass for the sum and sum of squares, then apply a population or sample formula.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class Statistics
{
	/// <summary>
	/// Returns null when the caller reports no numeric values and empty input is not allowed, and
	/// also for an unlisted kind. Count returns the caller's numericCount while CountA returns
	/// values.Count, so the two can differ.
	/// </summary>
	internal static object Aggregate(AggregateKind kind, int numericCount, ArrayList values, bool includeEmpty)
	{
		if (numericCount == 0 && !includeEmpty)
		{
			return null;
		}
		switch (kind)
		{
		case AggregateKind.Sum:
			return Sum(values);
		case AggregateKind.Count:
			return numericCount;
		case AggregateKind.Average:
			return Average(values, includeEmpty);
		case AggregateKind.Max:
			return Max(values);
		case AggregateKind.Min:
			return Min(values);
		case AggregateKind.Product:
			return Product(values);
		case AggregateKind.CountA:
			return values.Count;
		case AggregateKind.StDev:
			return StdDev(values);
		case AggregateKind.StDevP:
			return StdDevP(values);
		case AggregateKind.Var:
			return Var(values);
		case AggregateKind.VarP:
			return VarP(values);
		default:
			return null;
		}
	}

	/// <summary>
	/// Each element must be a boxed double, because the cast unboxes and throws on, for example, a
	/// boxed int. An empty list sums to 0.
	/// </summary>
	private static double Sum(ArrayList values)
	{
		double sum = 0.0;
		for (int i = 0; i < values.Count; i++)
		{
			sum += (double)values[i];
		}
		return sum;
	}

	private static double Max(ArrayList values)
	{
		// Seeds with the first element, so the list must not be empty.
		double result = (double)values[0];
		for (int i = 1; i < values.Count; i++)
		{
			if ((double)values[i] > result)
			{
				result = (double)values[i];
			}
		}
		return result;
	}

	private static double Min(ArrayList values)
	{
		double result = (double)values[0];
		for (int i = 1; i < values.Count; i++)
		{
			if ((double)values[i] < result)
			{
				result = (double)values[i];
			}
		}
		return result;
	}

	/// <summary>
	/// On an empty list, returns the RecordTableEnumerator.b result when includeEmpty is set,
	/// otherwise a boxed int 0 rather than a double.
	/// </summary>
	private static object Average(ArrayList values, bool includeEmpty)
	{
		if (values.Count == 0)
		{
			if (includeEmpty)
			{
				return RecordTableEnumerator.b("Principal objective", 11);
			}
			return 0;
		}
		double sum = 0.0;
		for (int i = 0; i < values.Count; i++)
		{
			sum += (double)values[i];
		}
		return sum / values.Count;
	}

	private static double Product(ArrayList values)
	{
		// An empty list yields 0 here, not 1.
		if (values.Count == 0)
		{
			return 0.0;
		}
		double product = 1.0;
		for (int i = 0; i < values.Count; i++)
		{
			product *= (double)values[i];
		}
		return product;
	}

	/// <summary>
	/// Population deviation is sqrt((n·Σx² − (Σx)²)/n²). For 2 and 4: n=2, Σx=6, Σx²=20, giving
	/// sqrt(4/4)=1.
	/// </summary>
	private static object StdDevP(ArrayList values)
	{
		if (values.Count < 1)
		{
			return RecordTableEnumerator.b("Principal objective", 5);
		}
		double sum = 0.0;
		double sumOfSquares = 0.0;
		double count = values.Count;
		for (int i = 0; i < values.Count; i++)
		{
			double value = (double)values[i];
			sum += value;
			sumOfSquares += value * value;
		}
		return Math.Sqrt((count * sumOfSquares - sum * sum) / (count * count));
	}

	/// <summary>
	/// Sample deviation divides by n(n−1), so it needs at least two values. For 2 and 4 it gives
	/// sqrt(4/2)≈1.414.
	/// </summary>
	private static object StdDev(ArrayList values)
	{
		if (values.Count < 2)
		{
			return RecordTableEnumerator.b("Principal objective", 8);
		}
		double sum = 0.0;
		double sumOfSquares = 0.0;
		double count = values.Count;
		for (int i = 0; i < values.Count; i++)
		{
			double value = (double)values[i];
			sum += value;
			sumOfSquares += value * value;
		}
		return Math.Sqrt((count * sumOfSquares - sum * sum) / (count * (count - 1.0)));
	}

	/// <summary>
	/// Uses the same sums as StdDevP without the square root, so 2 and 4 give 1.
	/// </summary>
	private static object VarP(ArrayList values)
	{
		if (values.Count < 1)
		{
			return RecordTableEnumerator.b("Principal objective", 0);
		}
		double sum = 0.0;
		double sumOfSquares = 0.0;
		double count = values.Count;
		for (int i = 0; i < values.Count; i++)
		{
			double value = (double)values[i];
			sum += value;
			sumOfSquares += value * value;
		}
		return (count * sumOfSquares - sum * sum) / (count * count);
	}

	/// <summary>
	/// Sample variance, the square of StdDev, so 2 and 4 give 2.
	/// </summary>
	private static object Var(ArrayList values)
	{
		if (values.Count < 2)
		{
			return RecordTableEnumerator.b("Principal objective", 8);
		}
		double sum = 0.0;
		double sumOfSquares = 0.0;
		double count = values.Count;
		for (int i = 0; i < values.Count; i++)
		{
			double value = (double)values[i];
			sum += value;
			sumOfSquares += value * value;
		}
		return (count * sumOfSquares - sum * sum) / (count * (count - 1.0));
	}
}
