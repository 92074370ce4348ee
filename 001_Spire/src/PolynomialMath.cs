/*
 * Works on polynomials stored as coefficient arrays in ascending order, so index k holds the
 * factor of x^k. FindRoots ties the helpers together. It divides out exact roots at the interval
 * ends and builds a Sturm sequence from Derivative and DividePolynomials. It then counts real
 * roots in the interval with CountRootsInRange, refines one root with Newton steps and divides it
 * out. It repeats this until no roots are counted or Newton fails. Determinant is separate and
 * uses Gauss-Jordan elimination with row swaps.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
internal class PolynomialMath
{
    /// <summary>
    /// Sums each coefficient times the running power of x; for {1, 2, 3} at x = 2 this is 1 + 4 +
    /// 12 = 17, and an empty array gives 0.
    /// </summary>
    public static double EvaluatePolynomial(double[] coefficients, double x)
    {
        double result = 0.0;
        double power = 1.0;
        int index = 0;
        while (index < coefficients.Length)
        {
            result += coefficients[index] * power;
            index++;
            power *= x;
        }
        return result;
    }

    /// <summary>
    /// Returns the number of coefficients up to the last nonzero one, which is the degree plus one:
    /// {1, 2, 0} gives 2, and an empty or all-zero array gives 0.
    /// </summary>
    public static int GetDegree(double[] coefficients)
    {
        int index = coefficients.Length - 1;
        while (index >= 0)
        {
            if (Math.Abs(coefficients[index]) > 0.0)
            {
                break;
            }
            index--;
        }
        return index + 1;
    }

    /// <summary>
    /// Returns the input array itself when it has no trailing zeros, so a caller that changes the
    /// result also changes the input in that case; TrimPolynomialCopy always returns a new array.
    /// </summary>
    public static double[] TrimPolynomial(double[] coefficients)
    {
        int length = GetDegree(coefficients);
        if (length == coefficients.Length)
        {
            return coefficients;
        }
        double[] trimmed = new double[length];
        int index = 0;
        while (index<length)
            trimmed[index] = coefficients[index++];
        return trimmed;
    }

    public static double[] TrimPolynomialCopy(double[] coefficients)
    {
        int length = GetDegree(coefficients);
        if (length == coefficients.Length)
            return (double[]) coefficients.Clone();
        double[] trimmed = new double[length];
        int index = 0;
        while (index<length)
            trimmed[index] = coefficients[index++];
        return trimmed;
    }

    /// <summary>
    /// Multiplies coefficient k by k and shifts it down one place: {1, 2, 3}, meaning 1 + 2x +
    /// 3x^2, gives {2, 6}, and a constant gives an empty array.
    /// </summary>
    public static double[] Derivative(double[] coefficients)
    {
        int length = GetDegree(coefficients);
        double[] derivative = new double[length-1];
        int index = 1;
        while (index<length)
        {
            derivative[index - 1] = coefficients[index] * index;
            index++;
        }
        return derivative;
    }

    /// <summary>
    /// Long division from the highest term down, done on a copy of the dividend so the caller's
    /// array is unchanged. The quotient has one slot per degree step; when the divisor has more
    /// terms than the dividend, the quotient is empty and the remainder is the trimmed dividend.
    /// </summary>
    public static double[] DividePolynomials(double[] dividend, double[] divisor, out double[] remainder)
    {
        double[] rest = TrimPolynomialCopy(dividend);
        double[] trimmedDivisor = TrimPolynomial(divisor);
        int count = rest.Length - trimmedDivisor.Length + 1;
        if (count <= 0)
        {
            remainder = rest;
            return new double[0];
        }
        double[] quotient = new double[count];
        int i = count - 1;
        while (i >= 0)
        {
            // Example: x^2 - 1 divided by x - 1, with dividend {-1, 0, 1} and divisor {-1, 1}. At
            // i = 1, quotient[1] = 1 and rest becomes {-1, 1, 0}; at i = 0, quotient[0] = 1 and
            // rest becomes {0, 0, 0}. The quotient is x + 1 and the remainder trims to an empty
            // array.
            quotient[i] = rest[i + trimmedDivisor.Length - 1] / trimmedDivisor[trimmedDivisor.Length - 1];
            int j = 0;
            while (j < trimmedDivisor.Length)
            {
                rest[i + j] -= trimmedDivisor[j] * quotient[i];
                j++;
            }
            // Setting the eliminated leading term to exactly zero removes rounding residue, so it
            // cannot survive the final trim.
            rest[i + trimmedDivisor.Length - 1] = 0.0;
            i--;
        }
        remainder = TrimPolynomial(rest);
        return quotient;
    }

    /// <summary>
    /// Builds p, then p', then each next entry as the negated remainder of dividing the two entries
    /// before it. Trailing zeros are dropped first, and the array gets one slot per coefficient,
    /// the longest possible chain, since each remainder has a lower degree.
    /// </summary>
    public static double[][] BuildSturmSequence(double[] coefficients)
    {
        int length = GetDegree(coefficients);
        if (length < coefficients.Length)
        {
            double[] original = coefficients;
            coefficients = new double[length];
            int k = 0;
            while (k < length)
                coefficients[k] = original[k++];
        }
        double[][] sequence = new double[length][];
        sequence[0] = coefficients;
        if (length > 1)
            sequence[1] = Derivative(coefficients);
        int index = 1;
        // Stops once the current entry is a constant or the slots run out.
        while (index < sequence.Length - 1 && sequence[index].Length > 1)
        {
            DividePolynomials(sequence[index - 1], sequence[index], out sequence[index + 1]);
            int j = 0;
            while (j < sequence[index + 1].Length)
            {
                sequence[index + 1][j] = -sequence[index + 1][j];
                j++;
            }
            index++;
        }
        // The last computed entry is kept only if it is nonempty, and unused slots are cut off. An
        // empty remainder, which arises when p shares a factor with p', is left out. For x^2 - 1
        // the result is {x^2 - 1, 2x, 1}.
        if (index < sequence.Length && sequence[index].Length > 0)
            index++;
        if (index < sequence.Length)
        {
            double[][] full = sequence;
            sequence = new double[index][];
            int k = 0;
            while (k < index)
            {
                sequence[k] = full[k];
                k++;
            }
        }
        return sequence;
    }

    /// <summary>
    /// Counts sign changes of the sequence at minus and plus infinity from the leading coefficients
    /// and returns their difference, which is the number of distinct real roots of the first entry.
    /// Leading entries whose top coefficient is zero are skipped.
    /// </summary>
    public static int CountSignVariations(double[][] sequence)
    {
        int first = 0;
        int firstDegree = 0;
        while (first < sequence.Length)
        {
            firstDegree = sequence[first].Length - 1;
            if (sequence[first][firstDegree] < 0.0 || sequence[first][firstDegree] > 0.0)
            {
                break;
            }
            first++;
        }

        int changesAtNegative = 0;
        int previous = first;
        int previousDegree = firstDegree;
        if (first < sequence.Length)
        {
            int index = previous + 1;
            while (index < sequence.Length)
            {
                int degree = sequence[index].Length - 1;
                if (sequence[index][degree] != 0.0 &&
                    (sequence[index][degree] * sequence[previous][previousDegree] > 0.0) == (((previousDegree ^ degree) & 1) == 1))
                {
                    previous = index;
                    previousDegree = degree;
                    changesAtNegative++;
                }
                index++;
            }
        }

        int changesAtPositive = 0;
        previous = first;
        previousDegree = firstDegree;
        if (first < sequence.Length)
        {
            int index = previous + 1;
            while (index < sequence.Length)
            {
                int degree = sequence[index].Length - 1;
                if (sequence[index][degree] != 0.0 &&
                    sequence[index][degree] * sequence[previous][previousDegree] < 0.0)
                {
                    previous = index;
                    previousDegree = degree;
                    changesAtPositive++;
                }
                index++;
            }
        }
        // For {x^2 - 1, 2x, 1} the signs at minus infinity are +, -, +, giving two changes, and at
        // plus infinity all are +, so the result is 2.
        return changesAtNegative - changesAtPositive;
    }

    /// <summary>
    /// When neither end is a root, the change count at low minus the count at high gives the number
    /// of distinct real roots in (low, high]. Zero values are skipped because last stays 0 until a
    /// nonzero value arrives. A pair counts only when its product is below -1E-5. For {x^2 - 1, 2x,
    /// 1} on [-2, 2] the values are 3, -4, 1 and 3, 4, 1, giving 2 - 0 = 2.
    /// </summary>
    public static int CountRootsInRange(double[][] sequence, double low, double high)
    {
        int changesAtLow = 0;
        int changesAtHigh = 0;
        double last = 0.0;
        int index = 0;
        while (index < sequence.Length)
        {
            double value = EvaluatePolynomial(sequence[index], low);
            if (value * last < -1E-5)
            {
                last = value;
                changesAtLow++;
            }
            if (last == 0.0)
                last = value;
            index++;
        }
        last = 0.0;
        index = 0;
        while (index < sequence.Length)
        {
            double value = EvaluatePolynomial(sequence[index], high);
            if (value * last < -1E-5)
            {
                last = value;
                changesAtHigh++;
            }
            if (last == 0.0)
                last = value;
            index++;
        }
        return changesAtLow - changesAtHigh;
    }

    /// <summary>
    /// Returns the roots in [low, high] in ascending order, with a root at either end listed once
    /// per time it divides out; if Newton does not converge, the roots found so far are returned.
    /// </summary>
    public static double[] FindRoots(double[] coefficients, double low, double high)
    {
        double stepTolerance = 1.0E-8;
        double valueTolerance = 1E-3;
        ArrayList roots = new ArrayList();
        double[] remainder;
        // Exact roots at the ends are divided out first, so neither end is a root when the Sturm
        // counts are taken.
        while (EvaluatePolynomial(coefficients, low) == 0.0)
        {
            coefficients = DividePolynomials(coefficients, new double[] { -low, 1.0 }, out remainder);
            roots.Add(low);
        }
        while (EvaluatePolynomial(coefficients, high) == 0.0)
        {
            coefficients = DividePolynomials(coefficients, new double[] { -high, 1.0 }, out remainder);
            roots.Add(high);
        }
        double[][] sturm = BuildSturmSequence(coefficients);
        int count = CountRootsInRange(sturm, low, high);
        while (count > 0)
        {
            double[] derivative = sturm[1];
            double x = (low + high) / 2.0;
            // If the derivative is zero at the start point, a Newton step would divide by zero, so
            // x moves halfway toward high until the derivative is nonzero, x is a root or x
            // reaches high.
            while (EvaluatePolynomial(derivative, x) == 0.0 && EvaluatePolynomial(coefficients, x) != 0.0 && x != high)
                x = (x + high) / 2.0;
            // The huge first step lets the first growth check pass; iteration then runs while the
            // steps do not grow and stay at or above 1e-8.
            double step = 1E300;
            double previousStep = 0.0;
            do
            {
                previousStep = step;
                double value = EvaluatePolynomial(coefficients, x);
                step = value == 0.0 ? 0.0 : -value / EvaluatePolynomial(derivative, x);
                x += step;
            }
            while (Math.Abs(previousStep) >= Math.Abs(step) && Math.Abs(step) >= stepTolerance);

            // Ends the search when the last step is not below 1e-8 or the polynomial is not within
            // 1e-3 of zero at x.
            if (!(Math.Abs(step) < stepTolerance) || !(Math.Abs(EvaluatePolynomial(coefficients, x)) < valueTolerance))
                break;

            // Division by (t - x) repeats while what remains still nearly vanishes at x, so a
            // multiple root is recorded once per factor; a converged x outside [low, high] is
            // divided out but not recorded.
            do
            {
                coefficients = DividePolynomials(coefficients, new double[] { -x, 1.0 }, out remainder);
                if (low <= x && x <= high)
                    roots.Add(x);
            }
            while (GetDegree(coefficients) > 1 && Math.Abs(EvaluatePolynomial(coefficients, x)) < valueTolerance);

            // The Sturm sequence is rebuilt on the reduced polynomial so the count covers only the
            // roots still left.
            sturm = BuildSturmSequence(coefficients);
            count = CountRootsInRange(sturm, low, high);
        }
        roots.Sort();
        return (double[])roots.ToArray(typeof(double));
    }

    /// <summary>
    /// Non-square input returns 0. The work runs on a clone, so the caller's matrix is unchanged,
    /// and arrays with nonzero lower bounds are handled through the bound offsets.
    /// </summary>
    public static double Determinant(double[,] matrix)
    {
        if (matrix.GetUpperBound(0) - matrix.GetLowerBound(0) !=
            matrix.GetUpperBound(1) - matrix.GetLowerBound(1))
            return 0.0;
        double tolerance = 1.0E-3;
        double[,] work = (double[,])matrix.Clone();
        int rowStart = work.GetLowerBound(0);
        int rowEnd = work.GetUpperBound(0);
        int columnStart = work.GetLowerBound(1);
        int columnEnd = work.GetUpperBound(1);
        int size = rowEnd - rowStart + 1;
        double determinant = 1.0;
        for (int i = 0; i < size; i++)
        {
            // A pivot below 1e-3 in magnitude is swapped with the first lower row whose entry in
            // that column is at least 1e-3, and each swap flips the sign; if no such row exists, 0
            // is returned.
            if (Math.Abs(work[rowStart + i, columnStart + i]) < tolerance)
            {
                for (int j = i + 1; j < size; j++)
                {
                    if (!(Math.Abs(work[rowStart + j, columnStart + i]) >= tolerance))
                        continue;
                    for (int l = columnStart; l <= columnEnd; l++)
                    {
                        double temp = work[rowStart + i, l];
                        work[rowStart + i, l] = work[rowStart + j, l];
                        work[rowStart + j, l] = temp;
                    }
                    determinant = -determinant;
                    break;
                }
            }
            if (Math.Abs(work[rowStart + i, columnStart + i]) < tolerance)
                return 0.0;
            double pivot = work[rowStart + i, columnStart + i];
            // Eliminates the pivot column from every other row, above and below, so the
            // determinant is the signed product of the pivots. Example {{0, 2}, {3, 4}}: the swap
            // gives {{3, 4}, {0, 2}} with sign -1, and pivot 3 makes it -3. Row 0 then becomes {3,
            // 0}, and pivot 2 gives -6, which equals 0·4 - 2·3.
            for (int j = 0; j < size; j++)
            {
                if (j == i)
                    continue;
                double factor = work[rowStart + j, columnStart + i] / pivot;
                for (int l = columnStart; l <= columnEnd; l++)
                    work[rowStart + j, l] -= work[rowStart + i, l] * factor;
            }
            determinant *= pivot;
        }
        return determinant;
    }
}
