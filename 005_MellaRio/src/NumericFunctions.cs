/*
 * Stateless numeric helpers for power series, sums of squares over paired arrays, Roman numerals,
 * factorials, combinations and divisor arithmetic. Factorial feeds MultinomialCoefficient and
 * Combination. GreatestCommonDivisor feeds LeastCommonMultiple and GreatestCommonDivisorOfAll,
 * which ProductOverSum uses in turn. Factorials are built as doubles, so large inputs lose
 * precision or reach infinity instead of throwing.
 */
using System;

internal partial class NumericFunctions
{
	/// <summary>
	/// Sums coefficients[i]·x^(power+i·step); e.g. x=2, power=1, step=1 with coefficients {3,4}
	/// gives 3·2 + 4·4 = 22, and an empty array gives 0.
	/// </summary>
	internal static double WeightedPowerSum(double x, double power, double step, double[] coefficients)
	{
		double sum = 0.0;
		double term = 1.0;
		for (int i = 0; i < coefficients.Length; i++)
		{
			term = Math.Pow(x, power + (double)i * step);
			sum += coefficients[i] * term;
		}
		return sum;
	}

	/// <summary>
	/// Loops over first's length, so second must be at least as long; each term is first[i]² minus
	/// second[i]².
	/// </summary>
	internal static double SumOfSquareDifferences(double[] first, double[] second)
	{
		double sum = 0.0;
		for (int i = 0; i < first.Length; i++)
		{
			sum += first[i] * first[i] - second[i] * second[i];
		}
		return sum;
	}

	internal static double SumOfSquaredMagnitudes(double[] first, double[] second)
	{
		double sum = 0.0;
		for (int i = 0; i < first.Length; i++)
		{
			sum += first[i] * first[i] + second[i] * second[i];
		}
		return sum;
	}

	internal static double SquaredEuclideanDistance(double[] first, double[] second)
	{
		double sum = 0.0;
		for (int i = 0; i < first.Length; i++)
		{
			sum += (first[i] - second[i]) * (first[i] - second[i]);
		}
		return sum;
	}

	internal static double SumOfSquares(double[] values)
	{
		double sum = 0.0;
		for (int i = 0; i < values.Length; i++)
		{
			sum += values[i] * values[i];
		}
		return sum;
	}

	/// <summary>
	/// Greedy conversion that keeps subtracting the largest table value that fits; e.g. 1994 gives
	/// M, CM, XC, IV = MCMXCIV, while zero or a negative number gives an empty string.
	/// </summary>
	internal static string ToRomanNumeral(int number, int form)
	{
		int[] values = new int[13];
		string[] numerals = new string[13];
		int index = 0;
		string result = string.Empty;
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
		numerals[0] = "M";
		numerals[1] = "CM";
		numerals[2] = "D";
		numerals[3] = "CD";
		numerals[4] = "C";
		numerals[5] = "XC";
		numerals[6] = "L";
		numerals[7] = "XL";
		numerals[8] = "X";
		numerals[9] = "IX";
		numerals[10] = "V";
		numerals[11] = "IV";
		numerals[12] = "I";
		while (number > 0)
		{
			while (number >= values[index])
			{
				number -= values[index];
				result += numerals[index];
			}
			index++;
		}
		return result;
	}

	/// <summary>
	/// Computes (sum of counts)! divided by the product of each count's factorial; e.g. {2,1} gives
	/// 3!/(2!·1!) = 3.
	/// </summary>
	internal static double MultinomialCoefficient(int[] counts)
	{
		int total = 0;
		double denominator = 1.0;
		for (int i = 0; i < counts.Length; i++)
		{
			total += counts[i];
			denominator *= Factorial(counts[i]);
		}
		return (double)Factorial(total) / denominator;
	}

	/// <summary>
	/// Rounds away from zero to an even number, and values already even within 1e-14 come back
	/// unchanged; e.g. 2.5 → floor(3.5) = 3, odd, so 4; -1.2 gives -2.
	/// </summary>
	internal static double RoundedDoubleFactorial(double value)
	{
		if (Math.Abs(value % 2.0) < 1E-14)
		{
			return value;
		}
		double sign;
		if (value < 0.0)
		{
			sign = -1.0;
		}
		else
		{
			sign = 1.0;
		}
		value = Math.Abs(value);
		value += 1.0;
		value = Math.Floor(value);
		if (value % 2.0 < 1E-14)
		{
			return sign * value;
		}
		return sign * (value + 1.0);
	}

	/// <summary>
	/// Takes the ceiling, then raises an even magnitude to the next odd number while keeping the
	/// sign; e.g. 1.5 → 2 → 3, 3 stays 3, -2.5 → -2 → -3, and 0 gives 1.
	/// </summary>
	internal static double CeilingFactorial(double value)
	{
		value = Math.Ceiling(value);
		double sign;
		if (value < 0.0)
		{
			sign = -1.0;
		}
		else
		{
			sign = 1.0;
		}
		value = Math.Abs(value);
		if (value % 2.0 <= 1E-14)
		{
			return sign * (value + 1.0);
		}
		return sign * value;
	}

	/// <summary>
	/// The product is formed in int before dividing; e.g. 4 and 6 give 24/2 = 12.
	/// </summary>
	internal static double LeastCommonMultiple(int first, int second)
	{
		return (double)(first * second) / GreatestCommonDivisor(first, second);
	}

	/// <summary>
	/// Starts from values[0] and, for each later value, multiplies by it and divides by the common
	/// divisor of all values; e.g. {4,6} gives 4·6/2 = 12. An empty array throws.
	/// </summary>
	internal static double ProductOverSum(double[] values)
	{
		double divisor = GreatestCommonDivisorOfAll(values);
		double result = values[0];
		for (int i = 1; i < values.Length; i++)
		{
			result = result * values[i] / divisor;
		}
		return result;
	}

	internal static double GreatestCommonDivisorOfAll(double[] values)
	{
		// Each value is truncated to int and folded pairwise; e.g. {12, 18, 8.7} → gcd(12,18) = 6,
		// then gcd(6,8) = 2.
		int divisor = (int)values[0];
		for (int i = 1; i < values.Length; i++)
		{
			divisor = (int)GreatestCommonDivisor(divisor, (int)values[i]);
		}
		return divisor;
	}

	internal static double GreatestCommonDivisor(int first, int second)
	{
		if (first == 0)
		{
			return (double)second;
		}
		if (second == 0)
		{
			return (double)first;
		}
		// Euclid's algorithm after ordering the pair so first is larger; e.g. 48 and 18 → (18,12)
		// → (12,6) → (6,0), returning 6.
		if (first < second)
		{
			int temp = first;
			first = second;
			second = temp;
		}
		while (true)
		{
			int remainder = first % second;
			first = second;
			second = remainder;
			if (second == 0)
			{
				break;
			}
		}
		return first;
	}

	internal static double DoubleFactorial(int value)
	{
		double result = 1.0;
		// Multiplies value, value−2 and so on while above 1; e.g. 7 gives 7·5·3 = 105, and 1 or
		// less gives 1.
		for (int factor = value; factor > 1; factor -= 2)
		{
			result *= (double)factor;
		}
		return result;
	}

	internal static double Factorial(int value)
	{
		double result = 1.0;
		// Returns 1 for 0, 1 or any negative input.
		for (int i = 2; i <= value; i++)
		{
			result *= (double)i;
		}
		return result;
	}

	internal static object Combination(double total, double chosen)
	{
		// Negative arguments, or chosen above total, return the error value instead of a number.
		if (total < 0.0 || chosen < 0.0)
		{
			return ErrorValue.aufi;
		}
		if (total < chosen)
		{
			return ErrorValue.aufi;
		}
		// Both arguments are truncated to int, so 5.9 choose 2.2 is computed as 5 choose 2 = 10.
		int count = (int)total;
		int selected = (int)chosen;
		return Factorial(count) / (Factorial(selected) * Factorial(count - selected));
	}
}
