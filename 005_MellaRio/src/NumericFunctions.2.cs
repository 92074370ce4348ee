/*
 * Static numeric helpers: a power series, sums over paired arrays, greedy Roman numerals,
 * factorial-based counts, rounding magnitudes to even or odd integers, and Euclid-based GCD and
 * LCM. Every paired-array loop runs over the first array's length, so the second must be at least
 * as long. Factorials are computed in double, and the GCD results feed the LCM and scaled-product
 * helpers.
 */
using System;

partial class NumericFunctions
{
    /// <summary>
    /// Sums coefficients[i] * x^(power + i*step); for x=2, power=1, step=1 and coefficients [1,1]
    /// this is 2 + 4 = 6. An empty coefficient array gives 0.
    /// </summary>
    internal static double WeightedPowerSum(double x, double power, double step, double[] coefficients)
    {
        double sum = 0.0;
        double num = 1.0;
        for (int i = 0; i < coefficients.Length; i++)
        {
            num = Math.Pow(x, power + i * step);
            sum += coefficients[i] * num;
        }
        return sum;
    }

    /// <summary>
    /// Sums first[i]^2 - second[i]^2 term by term.
    /// </summary>
    internal static double SumOfSquareDifferences(double[] first, double[] second)
    {
        double num = 0.0;
        for (int i = 0; i < first.Length; i++)
            num += first[i] * first[i] - second[i] * second[i];
        return num;
    }

    internal static double SumOfSquaredMagnitudes(double[] first, double[] second)
    {
        double num = 0.0;
        for (int i = 0; i < first.Length; i++)
            num += first[i] * first[i] + second[i] * second[i];
        return num;
    }

    internal static double SumSquaredDistance(double[] first, double[] second)
    {
        double num = 0.0;
        for (int i = 0; i < first.Length; i++)
            num += (first[i] - second[i]) * (first[i] - second[i]);
        return num;
    }

    internal static double SumOfSquares(double[] values)
    {
        double num = 0.0;
        for (int i = 0; i < values.Length; i++)
            num += values[i] * values[i];
        return num;
    }

    /// <summary>
    /// Greedy conversion: the largest value that still fits is subtracted repeatedly, so 1994
    /// becomes M, CM, XC, IV, that is MCMXCIV. Zero or negative numbers return an empty string, and
    /// values of 4000 or more repeat M. The final entry is 1, so the index never passes the end of
    /// the table.
    /// </summary>
    internal static string ToRoman(int number, int form)
    {
        int[] numArray = new int[13];
        string[] strArray = new string[13];
        int index = 0;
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
        while (number > 0)
        {
            while (number >= numArray[index])
            {
                number -= numArray[index];
                str += strArray[index];
            }
            ++index;
        }
        return str;
    }

    /// <summary>
    /// Returns the factorial of the sum divided by the product of the factorials, the multinomial
    /// coefficient; [2,1] gives 3!/(2!*1!) = 3.
    /// </summary>
    internal static double GeometricMean(int[] values)
    {
        int total = 0;
        double num = 1.0;
        for (int index = 0; index < values.Length; ++index)
        {
            total += values[index];
            num *= Factorial(values[index]);
        }
        return Factorial(total) / num;
    }

    /// <summary>
    /// Rounds the magnitude up to an even integer, keeping the sign: 2.5 gives 4, 3 gives 4, 1.2
    /// gives 2, -2.5 gives -4. Even integers, zero included, come back unchanged.
    /// </summary>
    internal static double GammaHalfInteger(double value)
    {
        if (Math.Abs(value % 2.0) < 0.00000000000001)
            return value;
        double sign = value >= 0.0 ? 1.0 : -1.0;
        value = Math.Floor(Math.Abs(value) + 1.0);
        if (value % 2.0 < 0.00000000000001)
            return sign * value;
        return sign * (value + 1.0);
    }

    /// <summary>
    /// Takes the ceiling, then moves an even magnitude up to the next odd one: 2.3 gives 3, 2 gives
    /// 3, 0 gives 1, -2.3 gives -3, and -1.5 gives -1.
    /// </summary>
    internal static double GammaReflection(double value)
    {
        value = Math.Ceiling(value);
        double sign = value >= 0.0 ? 1.0 : -1.0;
        value = Math.Abs(value);
        if (value % 2.0 <= 0.00000000000001)
            return sign * (value + 1.0);
        return sign * value;
    }

    internal static double LeastCommonMultiple(int first, int second)
    {
        // The product is taken in int arithmetic before being divided by the double GCD; 4 and 6
        // give 24 / 2 = 12.
        return first * second / GreatestCommonDivisor(first, second);
    }

    /// <summary>
    /// Multiplies the values together, dividing by the array's truncated GCD after each step; for
    /// [4,6] the GCD is 2, so this gives 4 * 6 / 2 = 12, their LCM.
    /// </summary>
    internal static double ScaledProduct(double[] values)
    {
        int divisor = (int) GcdOfArray(values);
        double num = values[0];
        for (int index = 1; index < values.Length; ++index)
            num = num * values[index] / divisor;
        return num;
    }

    /// <summary>
    /// Each value is truncated to int before being folded pairwise into the running GCD.
    /// </summary>
    internal static double GcdOfArray(double[] values)
    {
        int result = (int) values[0];
        for (int index = 1; index < values.Length; ++index)
            result = (int) GreatestCommonDivisor(result, (int) values[index]);
        return result;
    }

    /// <summary>
    /// Euclid's algorithm after ordering the larger value first; 12 and 18 go 18,12 then 12,6 then
    /// 6,0, giving 6. A zero argument returns the other argument.
    /// </summary>
    internal static double GreatestCommonDivisor(int first, int second)
    {
        if (first == 0)
            return second;
        if (second != 0)
        {
            if (first < second)
            {
                int num = first;
                first = second;
                second = num;
            }
            while (second != 0)
            {
                int remainder = first % second;
                first = second;
                second = remainder;
            }
            return first;
        }
        return first;
    }

    /// <summary>
    /// Multiplies value, value-2 and so on down to 2 or 3; 7 gives 7*5*3 = 105, and any value up to
    /// 1 gives 1.
    /// </summary>
    internal static double DoubleFactorial(int value)
    {
        double num = 1.0;
        for (int factor = value; factor > 1; factor -= 2)
            num *= factor;
        return num;
    }

    /// <summary>
    /// Values below 2 give 1; double results lose exactness for large inputs and become infinity
    /// past 170.
    /// </summary>
    internal static double Factorial(int value)
    {
        double num = 1.0;
        for (int index = 2; index <= value; ++index)
            num *= index;
        return num;
    }

    internal static object BinomialCoefficient(double total, double chosen)
    {
        int num1 = (int) total;
        int num2 = (int) chosen;
        // The range checks use the original doubles, but the factorials use the truncated ints, so
        // 5.9 choose 2.9 is computed as 5 choose 2 = 120 / (2 * 6) = 10.
        return total < 0.0 || chosen < 0.0 || total < chosen ? ErrorValue.ᜅ : (object) (Factorial(num1) / (Factorial(num2) * Factorial(num1 - num2)));
    }
}
