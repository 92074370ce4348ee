/*
 * Implements spreadsheet statistical functions. Most methods forward their arguments to a sprᲡ
 * routine and turn a raised error flag, or a NaN result, into the object from
 * RecordTableEnumerator.b with a code fixed per method. ComputePoisson works out the Poisson
 * probability itself. Percentile and Quartile first screen scalar inputs, then flatten a two-level
 * array with CollectSortedValues into a sorted list of numbers. Interpolate then reads a position
 * from that list, linearly between neighbouring entries.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StatisticalFunctions
{
    public StatisticalFunctions()
    {
    }

    /// <summary>
    /// When sprᲡ sets the error flag, its returned value is discarded and error code 14 is returned
    /// instead.
    /// </summary>
    public static object BinomialDistribution(int successes, int trials, double probability, bool cumulative)
    {
        bool hasError = true;
        object obj = sprᲡ.ᜀ(successes, trials, probability, cumulative, out hasError);
        if (hasError)
        {
            return RecordTableEnumerator.b("", 14);
        }
        return obj;
    }

    public static object PoissonDistribution(double x, double mean, bool cumulative)
    {
        bool hasError = true;
        object obj = sprᲡ.ᜀ(x, mean, cumulative, out hasError);
        if (hasError)
        {
            return RecordTableEnumerator.b("", 15);
        }
        return obj;
    }

    /// <summary>
    /// For cumulative, sums mean^k/k! for k = 0..x and divides by e^mean; otherwise returns
    /// mean^x/(x!·e^mean). Example: x=2, mean=1, cumulative gives (1+1+0.5)/e ≈ 0.9197.
    /// </summary>
    internal static double ComputePoisson(int x, double mean, bool cumulative)
    {
        if (cumulative)
        {
            // For x of zero, the sum is just its first term 1, so the result reduces to e^-mean.
            if (x == 0)
            {
                return System.Math.Exp(-mean);
            }
            double factorial = 1;
            double power = 1;
            double sum = 1;
            // Factorial and power are built up one step per term, so no term is computed from
            // scratch. A negative x skips the loop and yields e^-mean, the same as x of zero.
            for (int term = 1; term <= x; term++)
            {
                factorial *= term;
                power *= mean;
                sum += power / factorial;
            }
            return sum / System.Math.Exp(mean);
        }
        // Builds x! by multiplying x by each factor from x-1 down to 2. Example: x=4 gives 4·3·2 =
        // 24. For x=1 the loop never runs and leaves 1.
        double factorialX = x;
        if (x == 0)
        {
            factorialX = 1;
        }
        else
        {
            int factor = x - 1;
            while (factor > 1)
            {
                factorialX *= factor;
                --factor;
            }
        }
        return abi.ᜁ(mean, x) / (System.Math.Exp(mean) * factorialX);
    }

    internal static object BetaDistribution(double x, double alpha, double beta, double lower, double upper)
    {
        // Rejects, before calling sprᲡ, an x outside [lower, upper], a range whose upper bound is
        // not strictly above lower, and non-positive alpha or beta. All of these, and a flagged
        // failure, give error code 4.
        if (x < lower || x > upper || upper <= lower || alpha <= 0 || beta <= 0)
        {
            return RecordTableEnumerator.b("", 4);
        }
        bool hasError = true;
        object obj = sprᲡ.ᜁ(x, alpha, beta, lower, upper, out hasError);
        if (hasError)
        {
            return RecordTableEnumerator.b("", 4);
        }
        return obj;
    }

    internal static object EvaluateFiveArguments(double value, double alpha, double beta, double lower, double upper)
    {
        bool hasError = true;
        object obj = sprᲡ.ᜀ(value, alpha, beta, lower, upper, out hasError);
        if (hasError)
        {
            return RecordTableEnumerator.b("", 2);
        }
        return obj;
    }

    internal static object EvaluateWithFlag(double x, double first, double second, bool cumulative)
    {
        object obj = sprᲡ.ᜁ(x, first, second, cumulative);
        // The unboxing cast requires sprᲡ.ᜁ to return a boxed double. Only NaN is mapped to error
        // code 9.
        if (!double.IsNaN((double)obj))
        {
            return obj;
        }
        return RecordTableEnumerator.b("", 9);
    }

    internal static object EvaluateOrNaNError(double x, double first, double second)
    {
        object obj = sprᲡ.ᜄ(x, first, second);
        if (!double.IsNaN((double)obj))
        {
            return obj;
        }
        return RecordTableEnumerator.b("", 6);
    }

    internal static object EvaluateWithInteger(double x, double count, int mode)
    {
        bool hasError = true;
        // Casting count through long truncates it toward zero before the call, e.g. 3.9 becomes 3
        // and -2.5 becomes -2.
        object obj = sprᲡ.ᜀ(x, (double)(long)count, mode, out hasError);
        if (hasError)
        {
            return RecordTableEnumerator.b("", 18);
        }
        return obj;
    }

    internal static object EvaluateTruncatedAlternate(double x, double count)
    {
        bool hasError = true;
        object obj = sprᲡ.ᜂ(x, (double)(long)count, out hasError);
        if (hasError)
        {
            return RecordTableEnumerator.b("", 11);
        }
        return obj;
    }

    internal static object ChiDistribution(double x, double degreesOfFreedom)
    {
        // Both bounds are checked on the untruncated degrees of freedom, so 1.5 passes and is then
        // cut to 1.
        if (x < 0 || degreesOfFreedom < 1 || degreesOfFreedom > 10000000000)
        {
            return RecordTableEnumerator.b("", 14);
        }
        bool hasError = true;
        object obj = sprᲡ.ᜁ(x, (double)(long)degreesOfFreedom, out hasError);
        if (hasError)
        {
            return RecordTableEnumerator.b("", 14);
        }
        return obj;
    }

    internal static object EvaluateTruncated(double x, double count)
    {
        bool hasError = true;
        object obj = sprᲡ.ᜀ(x, (double)(long)count, out hasError);
        if (hasError)
        {
            return RecordTableEnumerator.b("", 2);
        }
        return obj;
    }

    internal static object EvaluateTwoTruncated(double x, double first, double second)
    {
        bool hasError = true;
        // Both parameters are truncated toward zero through long. Only x keeps its fractional
        // part.
        object obj = sprᲡ.ᜁ(x, (double)(long)first, (double)(long)second, out hasError);
        if (hasError)
        {
            return RecordTableEnumerator.b("", 12);
        }
        return obj;
    }

    internal static object EvaluateTwoTruncatedAlternate(double x, double first, double second)
    {
        bool hasError = true;
        object obj = sprᲡ.ᜀ(x, (double)(long)first, (double)(long)second, out hasError);
        if (hasError)
        {
            return RecordTableEnumerator.b("", 4);
        }
        return obj;
    }

    /// <summary>
    /// Expects an array of arrays. It skips null rows and null cells, keeps Double cells, and adds
    /// DateTime cells after passing them through bpr.ᜀ with dateFlag. Cells of any other type are
    /// ignored. The first bfq cell met is returned at once in place of the list.
    /// </summary>
    private static object CollectSortedValues(object source, bool dateFlag)
    {
        ArrayList arrayList = new ArrayList();
        Array array = (Array)source;
        for (int index1 = 0; index1 < array.Length; index1++)
        {
            Array array2 = (Array)array.GetValue(index1);
            if (array2 == null)
            {
                continue;
            }
            for (int index2 = 0; index2 < array2.Length; index2++)
            {
                object obj = array2.GetValue(index2);
                if (obj == null)
                {
                    continue;
                }
                if (obj is bfq)
                {
                    return obj;
                }
                switch (Type.GetTypeCode(obj.GetType()))
                {
                    case TypeCode.Double:
                        arrayList.Add(obj);
                        break;
                    case TypeCode.DateTime:
                        arrayList.Add(bpr.ᜀ((DateTime)obj, dateFlag));
                        break;
                }
            }
        }
        // Sorting makes position 0 the smallest value and the last position the largest, which
        // Interpolate and Quartile rely on.
        arrayList.Sort();
        return arrayList;
    }

    /// <summary>
    /// Maps fraction in [0, 1] to position (Count-1)·fraction and blends the two entries around it.
    /// Example: values 1,2,3,4,5 and fraction 0.3 give position 1.2, so 0.8·2 + 0.2·3 = 2.2.
    /// </summary>
    internal static object Interpolate(ArrayList values, double fraction)
    {
        double num1 = ((values.Count - 1) * fraction);
        int index = (int)num1;
        double num2 = (num1 - index);
        // An exact position returns the stored entry unchanged. This also keeps fraction 1 from
        // reading past the end, since its position is the last index.
        if (num2 == 0)
        {
            return values[index];
        }
        return ((1 - num2) * (double)values[index] + num2 * (double)values[index + 1]);
    }

    /// <summary>
    /// Null, Boolean and String inputs all give error code 3. A scalar Double or DateTime is its
    /// own percentile, so k is only range-checked there.
    /// </summary>
    internal static object Percentile(object values, object k, ajk context)
    {
        if (values == null)
        {
            return RecordTableEnumerator.b("", 3);
        }
        TypeCode typeCode = Type.GetTypeCode(values.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return RecordTableEnumerator.b("", 3);
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                if (k == null)
                {
                    return values;
                }
                // When bbj.ᜁ does not give a double, its result is returned to the caller as is.
                k = bbj.ᜁ(k, context.mem());
                if (!(k is double))
                {
                    return k;
                }
                double singleFraction = (double)k;
                if (singleFraction < 0 || singleFraction > 1)
                {
                    return RecordTableEnumerator.b("", 3);
                }
                // A valid k does not change the answer for a single number. The number itself is
                // returned.
                return values;
            case TypeCode.DateTime:
                if (k == null)
                {
                    return bpr.ᜀ((DateTime)values, context.mem());
                }
                k = bbj.ᜁ(k, context.mem());
                if (!(k is double))
                {
                    return k;
                }
                double dateFraction = (double)k;
                if (dateFraction < 0 || dateFraction > 1)
                {
                    return RecordTableEnumerator.b("", 3);
                }
                return bpr.ᜀ((DateTime)values, context.mem());
            case TypeCode.String:
                return RecordTableEnumerator.b("", 3);
        }
        if (!(values is Array))
        {
            return RecordTableEnumerator.b("", 3);
        }
        // With no k, fraction stays 0, so the smallest collected value is returned.
        double fraction = 0;
        if (k != null)
        {
            k = bbj.ᜁ(k, context.mem());
            if (!(k is double))
            {
                return k;
            }
            fraction = (double)k;
        }
        if (fraction < 0 || fraction > 1)
        {
            return RecordTableEnumerator.b("", 3);
        }
        object collected = CollectSortedValues(values, context.mem());
        if (collected is bfq)
        {
            return collected;
        }
        if (collected is string)
        {
            return collected;
        }
        ArrayList arrayList = (ArrayList)collected;
        // An array with no Double or DateTime cells yields error code 3 rather than indexing an
        // empty list.
        if (arrayList.Count == 0)
        {
            return RecordTableEnumerator.b("", 3);
        }
        return Interpolate(arrayList, fraction);
    }

    /// <summary>
    /// Mirrors Percentile, using error code 15. A scalar Double or DateTime is returned without
    /// quart being read or checked.
    /// </summary>
    internal static object Quartile(object values, object quart, ajk context)
    {
        if (values == null)
        {
            return RecordTableEnumerator.b("", 15);
        }
        TypeCode typeCode = Type.GetTypeCode(values.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return RecordTableEnumerator.b("", 15);
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                return values;
            case TypeCode.DateTime:
                return bpr.ᜀ((DateTime)values, context.mem());
            case TypeCode.String:
                return RecordTableEnumerator.b("", 15);
        }
        if (!(values is Array))
        {
            return RecordTableEnumerator.b("", 15);
        }
        double quartValue = 0;
        if (quart != null)
        {
            quart = bbj.ᜁ(quart, context.mem());
            if (!(quart is double))
            {
                return quart;
            }
            quartValue = (double)quart;
        }
        // quart may lie anywhere in [0, 4]. The switch below truncates it, so 2.7 selects the
        // median.
        if (quartValue < 0 || quartValue > 4)
        {
            return RecordTableEnumerator.b("", 15);
        }
        object collected = CollectSortedValues(values, context.mem());
        if (collected is bfq)
        {
            return collected;
        }
        if (collected is string)
        {
            return collected;
        }
        ArrayList arrayList = (ArrayList)collected;
        if (arrayList.Count == 0)
        {
            return RecordTableEnumerator.b("", 15);
        }
        // Quartiles 0 and 4 take the first and last sorted entries directly. Quartiles 1 to 3
        // interpolate at a quarter, half and three quarters of the way along.
        switch ((int)quartValue)
        {
            case 0:
                return arrayList[0];
            case 1:
                return Interpolate(arrayList, 0.25);
            case 2:
                return Interpolate(arrayList, 0.5);
            case 3:
                return Interpolate(arrayList, 0.75);
            case 4:
                return arrayList[arrayList.Count - 1];
        }
        return RecordTableEnumerator.b("", 15);
    }
}
