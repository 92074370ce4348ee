/*
 * Static numeric helpers: sums over paired arrays, power series, factorials, gcd and lcm, odd or
 * even rounding, and Roman numerals. Factorial feeds Multinomial and Combinations, and Gcd feeds
 * Lcm and GcdOfArray, which MultinomialCoefficient uses.
 */
using System;

internal class ArithmeticFunctions
{
	public ArithmeticFunctions()
	{
	}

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
		// Loops over the length of first, so second must be at least as long.
		for (int i = 0; i < first.Length; i++)
		{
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
		// Works greedily from the largest value, so 14 becomes X then IV, and zero or negative
		// input gives an empty string.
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
		// The factorial of the total is divided by the product of the part factorials, so {2, 1}
		// gives 3!/(2!*1!) = 3.
		return ArithmeticFunctions.Factorial(num) / num1;
	}

	internal static double RoundToOddAwayFromZero(double number)
	{
		// Even whole numbers, within 1E-14, return unchanged. Otherwise the magnitude plus one is
		// floored and raised to even, keeping the sign, so 1.5 gives 2 and -2.3 gives -4.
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
		// An even ceiling moves one further from zero, so 1.2 gives 3, -2.5 gives -3 and -1.5
		// stays -1.
		number = Math.Ceiling(number);
		if (Math.Abs(number % 2) <= 1E-14)
		{
			return (number >= 0 ? 1 : -1) * (Math.Abs(number) + 1);
		}
		return (number >= 0 ? 1 : -1) * Math.Abs(number);
	}

	internal static double Lcm(int first, int second)
	{
		// Multiplying in double keeps the product from overflowing int before the division.
		return (double)first * (double)second / ArithmeticFunctions.Gcd(first, second);
	}

	internal static double MultinomialCoefficient(double[] values)
	{
		// Each later value is multiplied in and then divided by the gcd of all values, truncated
		// to int, so {4, 6} gives 4*6/2 = 12.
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
		// Euclid's algorithm: 12 and 18 run as 18,12, then 12,6, then 6,0, giving 6.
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
		// Steps down by two, so 7 gives 7*5*3 = 105 and anything below 2 gives 1.
		for (int i = number; i > 1; i = i - 2)
		{
			num = num * i;
		}
		return num;
	}

	internal static double Factorial(int number)
	{
		// Double holds results beyond integer range, though not exactly, and above 170! it becomes
		// infinity.
		double num = 1;
		for (int i = 2; i <= number; i++)
		{
			num = num * i;
		}
		return num;
	}

	internal static object Combinations(double number, double chosen)
	{
		// Negative inputs, chosen above number, or NaN return FormulaError.const_5. Fractions are
		// truncated, so 5 and 2 give 120/(2*6) = 10.
		if (number < 0 || chosen < 0 || !(number >= chosen))
		{
			return FormulaError.const_5;
		}
		int num = (int)number;
		int num1 = (int)chosen;
		return ArithmeticFunctions.Factorial(num) / (ArithmeticFunctions.Factorial(num1) * ArithmeticFunctions.Factorial(num - num1));
	}
}
