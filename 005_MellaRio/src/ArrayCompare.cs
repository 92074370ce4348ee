/*
 * Static numeric helpers on plain arrays and integers: power series, squared sums, greedy numeral
 * building, factorial-based counts, Euclid's GCD, and rounding to odd or even integers. Several
 * build on each other: LeastCommonMultiple, ArrayGreatestCommonDivisor and GeometricMean use
 * GreatestCommonDivisor, while HarmonicMean and Binomial use Factorial. Every method is static and
 * keeps no shared state.
 */
using System;

internal class ArrayCompare
{
    internal static double PowerSeriesSum(double x, double n, double m, double[] coefficients)
    {
        double result = 0.0;
        double term = 1.0;
        // Adds coefficients[i] * x^(n + i*m); empty coefficients give 0. Example: x=2, n=1, m=2,
        // [3,1] gives 3*2 + 1*8 = 14.
        for (int i = 0; i < coefficients.Length; i++)
        {
            term = Math.Pow(x, n + (double)i * m);
            result += coefficients[i] * term;
        }
        return result;
    }

    internal static double SumOfSquaredDifference(double[] first, double[] second)
    {
        double result = 0.0;
        // The loop runs over first.Length, so second must be at least as long.
        for (int i = 0; i < first.Length; i++)
        {
            result += first[i] * first[i] - second[i] * second[i];
        }
        return result;
    }

    internal static double SumOfSquaredMagnitudes(double[] first, double[] second)
    {
        double result = 0.0;
        for (int i = 0; i < first.Length; i++)
        {
            result += first[i] * first[i] + second[i] * second[i];
        }
        return result;
    }

    internal static double SumOfSquaredDeltas(double[] first, double[] second)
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
        // Both tables run in descending value order, which the greedy loop below depends on.
        int[] values = new int[13];
        string[] numerals = new string[13];
        int index = 0;
        string text = "";
        int key = 19;
        values[0] = 1000;
        numerals[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("9\"'N9", key);
        values[1] = 900;
        numerals[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("6#'06'>", key);
        values[2] = 500;
        numerals[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("'_", key);
        values[3] = 400;
        numerals[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("6#6_", key);
        values[4] = 100;
        numerals[4] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("_", key);
        values[5] = 90;
        numerals[5] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("6#G", key);
        values[6] = 50;
        numerals[6] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("G", key);
        values[7] = 40;
        numerals[7] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("6#q", key);
        values[8] = 10;
        numerals[8] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("q", key);
        values[9] = 9;
        numerals[9] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("6#<", key);
        values[10] = 5;
        numerals[10] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<", key);
        values[11] = 4;
        numerals[11] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("6#$", key);
        values[12] = 1;
        numerals[12] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("$", key);
        // Greedy: append the largest entry not exceeding the remainder, as many times as it fits,
        // then step down. Example: 14 takes the entry for 10 once, then the entry for 4. The final
        // value of 1 uses up any positive remainder, so index stays within the table; zero or
        // negative input gives an empty string.
        while (number > 0)
        {
            for (; number >= values[index]; number -= values[index])
            {
                text += numerals[index];
            }
            index++;
        }
        return text;
    }

    internal static double HarmonicMean(int[] values)
    {
        int sum = 0;
        double denominator = 1.0;
        // Returns sum! / (product of each value!). Example: [2,1] gives 3! / (2! * 1!) = 3.
        for (int i = 0; i < values.Length; i++)
        {
            sum += values[i];
            denominator *= Factorial(values[i]);
        }
        return Factorial(sum) / denominator;
    }

    internal static double GreatestCommonDivisor(int first, int second)
    {
        // Orders the pair so first >= second before Euclid's loop. Example: (12,18) becomes
        // (18,12), then (12,6), then (6,0), giving 6.
        if (first < second)
        {
            int swap = first;
            first = second;
            second = swap;
        }
        while (true)
        {
            if (second == 0)
            {
                break;
            }
            int remainder = first % second;
            first = second;
            second = remainder;
        }
        return (double)first;
    }

    internal static double DoubleFactorial(int value)
    {
        double result = 1.0;
        // Multiplies value, value-2, and so on down to 2 or 3. Example: 7 gives 7*5*3 = 105; any
        // value <= 1 gives 1.
        for (int i = value; i > 1; i -= 2)
        {
            result *= (double)i;
        }
        return result;
    }

    internal static double Factorial(int value)
    {
        double result = 1.0;
        // Any value below 2 gives 1.
        for (int i = 2; i <= value; i++)
        {
            result *= (double)i;
        }
        return result;
    }

    internal static double GammaReflected(double value)
    {
        // Rounds up, then moves an even magnitude one step away from zero, so the result is always
        // odd. Examples: 1.5 gives 3, 2.3 gives 3, -2.5 gives -3, 0 gives 1.
        value = Math.Ceiling(value);
        double sign = value >= 0.0 ? 1.0 : -1.0;
        value = Math.Abs(value);
        if (value % 2.0 <= 1E-14)
        {
            return sign * (value + 1.0);
        }
        return sign * value;
    }

    internal static double LeastCommonMultiple(int first, int second)
    {
        // Example: (4,6) gives 24 / 2 = 12.
        return (double)(first * second) / GreatestCommonDivisor(first, second);
    }

    internal static double Gamma(double value)
    {
        // Values already even, within 1E-14, come back unchanged.
        if (Math.Abs(value % 2.0) < 1E-14)
        {
            return value;
        }
        double sign = value >= 0.0 ? 1.0 : -1.0;
        // Otherwise the magnitude becomes the next even integer above it. Examples: 2.5 gives 4, 3
        // gives 4, -1.2 gives -2.
        value = Math.Abs(value);
        value += 1.0;
        value = Math.Floor(value);
        if (value % 2.0 < 1E-14)
        {
            return sign * value;
        }
        return sign * (value + 1.0);
    }

    internal static double GeometricMean(double[] values)
    {
        // Divides the running product by the shared GCD at each step; for two values this is their
        // LCM. Example: [4,6] has GCD 2, so 4*6/2 = 12. An empty array throws at values[0].
        int divisor = (int)ArrayGreatestCommonDivisor(values);
        double result = values[0];
        for (int i = 1; i < values.Length; i++)
        {
            result = result * values[i] / (double)divisor;
        }
        return result;
    }

    internal static double ArrayGreatestCommonDivisor(double[] values)
    {
        // Each element is truncated to int before the GCD step.
        int result = (int)values[0];
        for (int i = 1; i < values.Length; i++)
        {
            result = (int)GreatestCommonDivisor(result, (int)values[i]);
        }
        return result;
    }

    internal static object Binomial(double total, double chosen)
    {
        // Out-of-range input returns ErrorValue.Num instead of a number, so callers get an object
        // of either kind.
        if (total < 0.0 || chosen < 0.0 || total < chosen)
        {
            return ErrorValue.Num;
        }
        int num = (int)total;
        int num2 = (int)chosen;
        // Arguments are truncated first. Example: (5,2) gives 120 / (2 * 6) = 10.
        return Factorial(num) / (Factorial(num2) * Factorial(num - num2));
    }
}
