/*
 * Wraps distribution calculations for spreadsheet statistical functions, and computes percentiles
 * and quartiles over cell ranges. Most distribution methods forward to sprᲡ helpers. Those helpers
 * signal failure either through an out flag or a NaN result, and the wrapper then substitutes a
 * value from RecordTableEnumerator.b for the number. Percentile and Quartile first validate a
 * scalar or array argument and a fraction. They then call CollectNumbers to flatten and sort the
 * usable cells, and Interpolate to read a value between neighbouring sorted entries. The context's
 * mdd() flag is passed to every argument coercion and date conversion.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StatisticalFunctions
{
    /// <summary>
    /// The out flag from the helper decides the result: on failure the computed object is discarded
    /// and replaced by the RecordTableEnumerator.b value, otherwise it is returned as given.
    /// </summary>
    public static object BinomDist(int successes, int trials, double probability, bool cumulative)
    {
        bool failed;
        object result = sprᲡ.ᜀ(successes, trials, probability, cumulative, out failed);
        if (failed)
        {
            result = RecordTableEnumerator.b("", 17);
        }
        return result;
    }

    /// <summary>
    /// Follows the same out-flag pattern as BinomDist, with its own replacement value.
    /// </summary>
    public static object ExponDist(double x, double lambda, bool cumulative)
    {
        bool failed;
        object result = sprᲡ.ᜀ(x, lambda, cumulative, out failed);
        if (failed)
        {
            result = RecordTableEnumerator.b("", 10);
        }
        return result;
    }

    /// <summary>
    /// Computes Poisson probabilities directly. The cumulative branch sums mean^i/i! for i from 0
    /// to count, keeping a running power and factorial, then divides by e^mean. For count 2 and
    /// mean 1 that is (1 + 1 + 0.5) / e ≈ 0.92.
    /// </summary>
    internal static double Poisson(int count, double mean, bool cumulative)
    {
        if (cumulative)
        {
            // With zero events only the first term remains, so the sum reduces to e^-mean.
            if (count == 0)
            {
                return Math.Exp(-mean);
            }
            double factorial = 1d;
            double power = 1d;
            // The sum starts at 1 because the i = 0 term, mean^0/0!, equals 1.
            double sum = 1d;
            for (int i = 1; i <= count; i++)
            {
                factorial *= i;
                power *= mean;
                sum += power / factorial;
            }
            return sum / Math.Exp(mean);
        }

        // Builds count! by starting at count and multiplying down to 2, so count 4 gives 4·3·2 =
        // 24. Count 0 is set to 1 because 0! is 1, and count 1 skips the loop and stays 1.
        double countFactorial = count;
        if (count == 0)
        {
            countFactorial = 1d;
        }
        else
        {
            for (int i = count - 1; i > 1; i--)
            {
                countFactorial *= i;
            }
        }
        // The abe.ᜁ result for mean and count is divided by e^mean times the factorial built
        // above.
        return abe.ᜁ(mean, count) / (Math.Exp(mean) * countFactorial);
    }

    /// <summary>
    /// Rejects x outside [lower, upper], an empty or reversed interval and non-positive shape
    /// parameters before calling the helper. A helper failure afterwards yields the same
    /// replacement value.
    /// </summary>
    internal static object BetaDist(double x, double alpha, double beta, double lower, double upper)
    {
        if (x < lower || x > upper || upper <= lower || alpha <= 0d || beta <= 0d)
        {
            return RecordTableEnumerator.b("", 6);
        }
        bool failed;
        object result = sprᲡ.ᜁ(x, alpha, beta, lower, upper, out failed);
        if (failed)
        {
            result = RecordTableEnumerator.b("", 6);
        }
        return result;
    }

    internal static object BetaInv(double probability, double alpha, double beta, double lower, double upper)
    {
        bool failed;
        object result = sprᲡ.ᜀ(probability, alpha, beta, lower, upper, out failed);
        if (failed)
        {
            result = RecordTableEnumerator.b("", 6);
        }
        return result;
    }

    /// <summary>
    /// Here failure shows as NaN instead of an out flag. The boxed result is unboxed as a double to
    /// test it, and a NaN is replaced.
    /// </summary>
    internal static object GammaDist(double x, double alpha, double beta, bool cumulative)
    {
        object result = sprᲡ.ᜁ(x, alpha, beta, cumulative);
        if (double.IsNaN((double)result))
        {
            result = RecordTableEnumerator.b("", 13);
        }
        return result;
    }

    /// <summary>
    /// Uses the same NaN test as GammaDist.
    /// </summary>
    internal static object GammaInv(double probability, double alpha, double beta)
    {
        object result = sprᲡ.ᜄ(probability, alpha, beta);
        if (double.IsNaN((double)result))
        {
            result = RecordTableEnumerator.b("", 13);
        }
        return result;
    }

    /// <summary>
    /// Degrees of freedom are truncated toward zero through a long cast, so 4.7 becomes 4; tails
    /// passes through unchanged.
    /// </summary>
    internal static object TDist(double x, double degrees, int tails)
    {
        bool failed;
        object result = sprᲡ.ᜀ(x, (double)(long)degrees, tails, out failed);
        if (failed)
        {
            result = RecordTableEnumerator.b("", 13);
        }
        return result;
    }

    internal static object TInv(double probability, double degrees)
    {
        bool failed;
        object result = sprᲡ.ᜂ(probability, (double)(long)degrees, out failed);
        if (failed)
        {
            result = RecordTableEnumerator.b("", 2);
        }
        return result;
    }

    /// <summary>
    /// Requires x to be non-negative and degrees to lie between 1 and 1e10 before degrees are
    /// truncated and the helper is called.
    /// </summary>
    internal static object ChiDist(double x, double degrees)
    {
        if (x < 0d || degrees < 1d || degrees > 1e+10)
        {
            return RecordTableEnumerator.b("", 10);
        }
        bool failed;
        object result = sprᲡ.ᜁ(x, (double)(long)degrees, out failed);
        if (failed)
        {
            result = RecordTableEnumerator.b("", 10);
        }
        return result;
    }

    internal static object ChiInv(double probability, double degrees)
    {
        bool failed;
        object result = sprᲡ.ᜀ(probability, (double)(long)degrees, out failed);
        if (failed)
        {
            result = RecordTableEnumerator.b("", 1);
        }
        return result;
    }

    /// <summary>
    /// Both degrees values are truncated to whole numbers, as in TDist.
    /// </summary>
    internal static object FDist(double x, double degrees1, double degrees2)
    {
        bool failed;
        object result = sprᲡ.ᜁ(x, (double)(long)degrees1, (double)(long)degrees2, out failed);
        if (failed)
        {
            result = RecordTableEnumerator.b("", 19);
        }
        return result;
    }

    internal static object FInv(double probability, double degrees1, double degrees2)
    {
        bool failed;
        object result = sprᲡ.ᜀ(probability, (double)(long)degrees1, (double)(long)degrees2, out failed);
        if (failed)
        {
            result = RecordTableEnumerator.b("", 2);
        }
        return result;
    }

    /// <summary>
    /// Treats values as an array of row arrays and flattens them into one ascending list. Null rows
    /// and null cells are skipped and doubles are kept. DateTime cells are converted with the
    /// isDate1904 flag, and cells of any other type are ignored. The first bfh cell found ends the
    /// scan and is returned instead of the list, so callers must check the type before casting.
    /// </summary>
    private static object CollectNumbers(object values, bool isDate1904)
    {
        ArrayList numbers = new ArrayList();
        Array rows = (Array)values;
        for (int row = 0; row < rows.Length; row++)
        {
            Array cells = (Array)rows.GetValue(row);
            if (cells == null)
            {
                continue;
            }
            for (int column = 0; column < cells.Length; column++)
            {
                object cell = cells.GetValue(column);
                if (cell == null)
                {
                    continue;
                }
                if (cell is bfh)
                {
                    return cell;
                }
                switch (Type.GetTypeCode(cell.GetType()))
                {
                    case TypeCode.Double:
                        numbers.Add(cell);
                        break;
                    case TypeCode.DateTime:
                        numbers.Add(bpk.ᜀ((DateTime)cell, isDate1904));
                        break;
                }
            }
        }
        // Sorting is what lets Interpolate treat list positions as ranks.
        numbers.Sort();
        return numbers;
    }

    /// <summary>
    /// Maps fraction onto the 0-based rank range and blends the two neighbouring entries linearly.
    /// With five values and fraction 0.3, position is 1.2, so the result is 0.8·v[1] + 0.2·v[2].
    /// Both callers ensure the list is non-empty and fraction lies in [0, 1].
    /// </summary>
    internal static object Interpolate(ArrayList sortedValues, double fraction)
    {
        double position = (sortedValues.Count - 1) * fraction;
        int index = (int)position;
        double remainder = position - index;
        // An exact rank returns the stored element itself. This also covers fraction 1, where
        // index is the last element and index + 1 would be out of range.
        if (remainder == 0d)
        {
            return sortedValues[index];
        }
        return (1d - remainder) * (double)sortedValues[index] + remainder * (double)sortedValues[index + 1];
    }

    /// <summary>
    /// Handles scalars before any collection. Null, booleans and strings give the replacement
    /// value. A double, or a date passed through bpk.ᜀ, is returned once any given fraction coerces
    /// to a double within [0, 1].
    /// </summary>
    internal static object Percentile(object values, object fraction, aje context)
    {
        if (values == null)
        {
            return RecordTableEnumerator.b("", 4);
        }
        TypeCode typeCode = Type.GetTypeCode(values.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return RecordTableEnumerator.b("", 4);
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                {
                    if (fraction == null)
                    {
                        return values;
                    }
                    // If bbc.ᜁ yields something other than a double, that object becomes the
                    // function result unchanged.
                    fraction = bbc.ᜁ(fraction, context.mdd());
                    if (!(fraction is double))
                    {
                        return fraction;
                    }
                    double value = (double)fraction;
                    if (value < 0d || value > 1d)
                    {
                        return RecordTableEnumerator.b("", 4);
                    }
                    return values;
                }
            case TypeCode.DateTime:
                {
                    if (fraction == null)
                    {
                        return bpk.ᜀ((DateTime)values, context.mdd());
                    }
                    fraction = bbc.ᜁ(fraction, context.mdd());
                    if (!(fraction is double))
                    {
                        return fraction;
                    }
                    double value = (double)fraction;
                    if (value < 0d || value > 1d)
                    {
                        return RecordTableEnumerator.b("", 4);
                    }
                    return bpk.ᜀ((DateTime)values, context.mdd());
                }
            case TypeCode.String:
                return RecordTableEnumerator.b("", 4);
        }

        // Arrays report TypeCode.Object, so they fall through the switch to this point; any other
        // non-array object is rejected.
        if (!(values is Array))
        {
            return RecordTableEnumerator.b("", 4);
        }
        // A missing fraction leaves k at 0, which selects the smallest value.
        double k = 0d;
        if (fraction != null)
        {
            fraction = bbc.ᜁ(fraction, context.mdd());
            if (!(fraction is double))
            {
                return fraction;
            }
            k = (double)fraction;
        }
        if (k < 0d || k > 1d)
        {
            return RecordTableEnumerator.b("", 4);
        }
        object collected = CollectNumbers(values, context.mdd());
        if (collected is bfh)
        {
            return collected;
        }
        if (collected is string)
        {
            return collected;
        }
        ArrayList numbers = (ArrayList)collected;
        // A range with no double or date cells has nothing to rank.
        if (numbers.Count == 0)
        {
            return RecordTableEnumerator.b("", 4);
        }
        return Interpolate(numbers, k);
    }

    /// <summary>
    /// Has the same structure as Percentile, but the second argument picks a quartile from 0 to 4.
    /// A scalar double or date is returned without reading quart.
    /// </summary>
    internal static object Quartile(object values, object quart, aje context)
    {
        if (values == null)
        {
            return RecordTableEnumerator.b("", 18);
        }
        TypeCode typeCode = Type.GetTypeCode(values.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            return RecordTableEnumerator.b("", 18);
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                return values;
            case TypeCode.DateTime:
                return bpk.ᜀ((DateTime)values, context.mdd());
            case TypeCode.String:
                return RecordTableEnumerator.b("", 18);
        }

        if (!(values is Array))
        {
            return RecordTableEnumerator.b("", 18);
        }
        // A missing quart leaves number at 0, which gives the minimum.
        double number = 0d;
        if (quart != null)
        {
            quart = bbc.ᜁ(quart, context.mdd());
            if (!(quart is double))
            {
                return quart;
            }
            number = (double)quart;
        }
        if (number < 0d || number > 4d)
        {
            return RecordTableEnumerator.b("", 18);
        }
        object collected = CollectNumbers(values, context.mdd());
        if (collected is bfh)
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
            return RecordTableEnumerator.b("", 18);
        }
        // The cast truncates, so quart 2.9 selects the median. Cases 0 and 4 read the ends of the
        // sorted list directly, and 1 to 3 interpolate at 0.25, 0.5 and 0.75.
        switch ((int)number)
        {
            case 0:
                return numbers[0];
            case 1:
                return Interpolate(numbers, 0.25);
            case 2:
                return Interpolate(numbers, 0.5);
            case 3:
                return Interpolate(numbers, 0.75);
            case 4:
                return numbers[numbers.Count - 1];
            default:
                return RecordTableEnumerator.b("", 18);
        }
    }
}
