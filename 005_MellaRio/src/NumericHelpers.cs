/*
 * Static numeric routines for a spreadsheet engine: power-series sums, pairwise sums over
 * equal-length arrays, greedy numeral building, factorials and their derived coefficients, GCD and
 * LCM, and rounding to even or odd magnitudes. Factorial feeds the multinomial and binomial
 * methods, and GreatestCommonDivisor feeds LeastCommonMultiple and the array GCD used by
 * ProductScaledByGcd. All results are doubles except the numeral string and BinomialCoefficient,
 * which returns CalcError.Num for invalid input.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class NumericHelpers
{
	/// <summary>
	/// Adds coefficients[i] * x^(initialPower + i*step); e.g. x=2, initialPower=1, step=1,
	/// coefficients {1,1} gives 2 + 4 = 6. An empty array gives 0.
	/// </summary>
	internal static double SumPowerSeries(double x, double initialPower, double step, double[] coefficients)
	{
		double result = 0.0;
		double term = 1.0;
		int i = 0;
		while (i < coefficients.Length)
		{
			term = Math.Pow(x, initialPower + (double)i * step);
			result += coefficients[i] * term;
			i++;
		}
		return result;
	}

	/// <summary>
	/// Adds the difference of squares, first[i]² − second[i]², per index; second must be at least
	/// as long as first.
	/// </summary>
	internal static double SumSquaredDifferences(double[] first, double[] second)
	{
		double result = 0.0;
		for (int i = 0; i < first.Length; i++)
		{
			result += first[i] * first[i] - second[i] * second[i];
		}
		return result;
	}

	internal static double SumSquaredMagnitudes(double[] first, double[] second)
	{
		double result = 0.0;
		for (int i = 0; i < first.Length; i++)
		{
			result += first[i] * first[i] + second[i] * second[i];
		}
		return result;
	}

	/// <summary>
	/// E.g. {1,2} and {4,6} give 9 + 16 = 25.
	/// </summary>
	internal static double SquaredEuclideanDistance(double[] first, double[] second)
	{
		double result = 0.0;
		for (int i = 0; i < first.Length; i++)
		{
			result += (first[i] - second[i]) * (first[i] - second[i]);
		}
		return result;
	}

	internal static double SumOfSquares(double[] values)
	{
		double result = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			result += values[i] * values[i];
		}
		return result;
	}

	internal static string ToRomanNumeral(int number, int form)
	{
		int[] values = new int[13];
		string[] numerals = new string[13];
		int index = 0;
		string text = "";
		values[0] = 1000;
		values[1] = 900;
		values[2] = 500;
		values[3] = 400;
		values[4] = 100;
		values[5] = 90;
		values[6] = 50;
		values[7] = 40;
		values[8] = 10;
		values[9] = 9;
		values[10] = 5;
		values[11] = 4;
		values[12] = 1;
		numerals[0] = RecordTableEnumerator.GetString("", 15);
		numerals[1] = RecordTableEnumerator.GetString("", 15);
		numerals[2] = RecordTableEnumerator.GetString("", 15);
		numerals[3] = RecordTableEnumerator.GetString("", 15);
		numerals[4] = RecordTableEnumerator.GetString("", 15);
		numerals[5] = RecordTableEnumerator.GetString("", 15);
		numerals[6] = RecordTableEnumerator.GetString("", 15);
		numerals[7] = RecordTableEnumerator.GetString("", 15);
		numerals[8] = RecordTableEnumerator.GetString("", 15);
		numerals[9] = RecordTableEnumerator.GetString("", 15);
		numerals[10] = RecordTableEnumerator.GetString("", 15);
		numerals[11] = RecordTableEnumerator.GetString("", 15);
		numerals[12] = RecordTableEnumerator.GetString("", 15);
		// Greedy walk from the largest value down: take values[index] while it fits, otherwise
		// move to the next smaller one. Because values[12] is 1, index never passes 12 while
		// number stays positive. For 14 this appends numerals[8] then numerals[11]. Zero or
		// negative input returns the empty string.
		while (number > 0)
		{
			if (number >= values[index])
			{
				number -= values[index];
				text += numerals[index];
			}
			else
			{
				index++;
			}
		}
		return text;
	}

	/// <summary>
	/// Returns total! divided by the product of each count's factorial; {2,1} gives 3!/(2!·1!) = 3,
	/// and an empty array gives 1.
	/// </summary>
	internal static double MultinomialCoefficient(int[] counts)
	{
		int total = 0;
		double denominator = 1.0;
		int i = 0;
		while (i < counts.Length)
		{
			total += counts[i];
			denominator *= Factorial(counts[i]);
			i++;
		}
		return Factorial(total) / denominator;
	}

	/// <summary>
	/// Even values come back unchanged. Other values have their magnitude raised to the next even
	/// integer, keeping the sign: 3 → 4, 2.5 → 4, 1.5 → 2, −3 → −4.
	/// </summary>
	internal static double DoubleFactorial(double value)
	{
		if (Math.Abs(value % 2.0) < 1E-14)
		{
			return value;
		}
		double sign = value >= 0.0 ? 1.0 : -1.0;
		value = Math.Abs(value);
		value += 1.0;
		value = Math.Floor(value);
		if (!(value % 2.0 < 1E-14))
		{
			return sign * (value + 1.0);
		}
		return sign * value;
	}

	/// <summary>
	/// Ceiling first, then an even magnitude is raised by one to make it odd: 1.2 → 3, 0 → 1, −2.5
	/// → −3, −1.5 → −1.
	/// </summary>
	internal static double CeilingDoubleFactorial(double value)
	{
		value = Math.Ceiling(value);
		double sign = value >= 0.0 ? 1.0 : -1.0;
		value = Math.Abs(value);
		if (!(value % 2.0 <= 1E-14))
		{
			return sign * value;
		}
		return sign * (value + 1.0);
	}

	internal static double LeastCommonMultiple(int first, int second)
	{
		return (double)(first * second) / GreatestCommonDivisor(first, second);
	}

	/// <summary>
	/// Multiplies all values and divides by the GCD once per extra element: {4,6,8} with GCD 2
	/// gives 4·6/2 = 12, then 12·8/2 = 48. It needs at least one element.
	/// </summary>
	internal static double ProductScaledByGcd(double[] values)
	{
		int gcd = (int)GcdOfArray(values);
		double product = values[0];
		int i = 1;
		while (i < values.Length)
		{
			product = product * values[i] / (double)gcd;
			i++;
		}
		return product;
	}

	/// <summary>
	/// Each value is truncated to int before folding it through GreatestCommonDivisor.
	/// </summary>
	internal static double GcdOfArray(double[] values)
	{
		int gcd = (int)values[0];
		int i = 1;
		while (i < values.Length)
		{
			gcd = (int)GreatestCommonDivisor(gcd, (int)values[i]);
			i++;
		}
		return gcd;
	}

	internal static double GreatestCommonDivisor(int first, int second)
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
			int swap = first;
			first = second;
			second = swap;
		}
		// Euclid's algorithm: 18,12 → 12,6 → 6,0 gives 6.
		while (second != 0)
		{
			int remainder = first % second;
			first = second;
			second = remainder;
		}
		return first;
	}

	internal static double IntDoubleFactorial(int value)
	{
		double result = 1.0;
		// Multiplies every second factor down from value: 7 gives 7·5·3 = 105, and anything ≤ 1
		// gives 1.
		for (int factor = value; factor > 1; factor -= 2)
		{
			result *= (double)factor;
		}
		return result;
	}

	internal static double Factorial(int value)
	{
		double result = 1.0;
		for (int i = 2; i <= value; i++)
		{
			result *= (double)i;
		}
		return result;
	}

	internal static object BinomialCoefficient(double total, double chosen)
	{
		if (total < 0.0)
		{
			return CalcError.Num;
		}
		if (chosen < 0.0)
		{
			return CalcError.Num;
		}
		// The checks run on the untruncated doubles, so 5.9 choose 5.2 passes and is computed as 5
		// choose 5 = 1.
		if (total < chosen)
		{
			return CalcError.Num;
		}
		int n = (int)total;
		int k = (int)chosen;
		// E.g. 5 choose 2 gives 120 / (2 · 6) = 10.
		return Factorial(n) / (Factorial(k) * Factorial(n - k));
	}
}
