/*
 * Wraps evaluations from DistributionLibrary and computes Poisson probabilities, percentiles and
 * quartiles, returning either a numeric result or ExceptionResources.NoValue. Most distribution
 * methods forward their arguments, truncate degree-of-freedom values to long, and turn a failure
 * flag or a NaN result into NoValue. Percentile and quartile requests handle single numbers and
 * dates directly. Arrays go to CollectNumericValues, which flattens numbers and dates into a
 * sorted list that ComputePercentile then interpolates. Dates become serial numbers using the
 * context's 1904 setting, and the first error value found in the data is returned unchanged.
 */
using System;
using System.Collections;

# region Statistical functions

internal class StatisticsFunctions
{
    #region Public methods

    /// <summary>
    /// Forwards all four arguments to DistributionLibrary.Evaluate, so callers get either the
    /// library's value or NoValue when the out flag reports failure.
    /// </summary>
    public static object ComputeIntegerDistribution(int successNumber, int trialNumber, double probability, bool cumulative)
    {
        bool failed = true;
        object res = DistributionLibrary.Evaluate(successNumber, trialNumber, probability, cumulative, out failed);
        if (failed)
            res = ExceptionResources.NoValue;
        return res;
    }

    /// <summary>
    /// Follows the same pattern as ComputeIntegerDistribution, using the three-argument Evaluate
    /// overload.
    /// </summary>
    public static object ComputeBoundedDistribution(double value, double parameter, bool cumulative)
    {
        bool failed = true;
        object res = DistributionLibrary.Evaluate(value, parameter, cumulative, out failed);
        if (failed)
            res = ExceptionResources.NoValue;
        return res;
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Computes the Poisson probability mean^k * e^-mean / k! for k = eventCount, or with
    /// cumulative the sum of those terms for 0..k; no input ranges are checked here.
    /// </summary>
    internal static double ComputePoissonProbability(int eventCount, double mean, bool cumulative)
    {
        if (cumulative)
        {
            // With zero events the cumulative sum is only its first term, so the result is e^-mean
            // directly.
            if (eventCount == 0)
                return Math.Exp(-mean);

            double factorial = 1d;
            double power = 1d;
            double sum = 1d;
            // Builds i! and mean^i incrementally, so no separate factorial or power call is
            // needed; e.g. eventCount 2, mean 1 gives sum 1 + 1 + 0.5 = 2.5, and 2.5 / e ≈ 0.92.
            for (int i = 1; i <= eventCount; i++)
            {
                factorial *= i;
                power *= mean;
                sum += power / factorial;
            }

            return sum / Math.Exp(mean);
        }

        // The product starts at eventCount and the loop multiplies down to 2, giving eventCount!;
        // e.g. 4 gives 4*3*2 = 24, while 1 skips the loop and stays 1.
        double denominator = eventCount;
        // 0! is 1, so it is set explicitly because starting the product at 0 would make it zero.
        if (eventCount == 0)
        {
            denominator = 1d;
        }
        else
        {
            for (int i = eventCount - 1; i > 1; i--)
                denominator *= i;
        }

        // Example: eventCount 2, mean 3 gives 9 / (e^3 * 2) ≈ 9 / 40.17 ≈ 0.224.
        return SpecialMath.Power(mean, eventCount) / (Math.Exp(mean) * denominator);
    }

    internal static object ComputeRangeProbability(double value, double alpha, double beta, double lowerBound, double upperBound)
    {
        // Rejects values outside [lowerBound, upperBound], empty or inverted bounds and
        // non-positive shape parameters before calling the library.
        if (value < lowerBound || value > upperBound || upperBound <= lowerBound || alpha <= 0d || beta <= 0d)
            return ExceptionResources.NoValue;

        bool failed = true;
        object res = DistributionLibrary.EvaluateAlternate(value, alpha, beta, lowerBound, upperBound, out failed);
        if (failed)
            res = ExceptionResources.NoValue;
        return res;
    }

    /// <summary>
    /// Unlike ComputeRangeProbability, no argument checks are made here, so validity depends only
    /// on the library's failure flag.
    /// </summary>
    internal static object ComputeCumulativeDistribution(double value, double alpha, double beta, double lowerBound, double upperBound)
    {
        bool failed = true;
        object res = DistributionLibrary.Evaluate(value, alpha, beta, lowerBound, upperBound, out failed);
        if (failed)
            res = ExceptionResources.NoValue;
        return res;
    }

    internal static object ComputeFlaggedDistribution(double value, double first, double second, bool cumulative)
    {
        object res = DistributionLibrary.EvaluateAlternate(value, first, second, cumulative);
        // This overload returns a value with no out flag, so NaN signals failure; the result is
        // unboxed as double for the check.
        if (double.IsNaN((double)res))
            res = ExceptionResources.NoValue;
        return res;
    }

    internal static object ComputeNormalizedValue(double value, double first, double second)
    {
        object res = DistributionLibrary.EvaluateNormalized(value, first, second);
        if (double.IsNaN((double)res))
            res = ExceptionResources.NoValue;
        return res;
    }

    /// <summary>
    /// The cast truncates degrees of freedom toward zero, e.g. 2.9 becomes 2, while tails is passed
    /// unchanged.
    /// </summary>
    internal static object ComputeTruncatedDistribution(double value, double degreesOfFreedom, int tails)
    {
        bool failed = true;
        object res = DistributionLibrary.Evaluate(value, (long)degreesOfFreedom, tails, out failed);
        if (failed)
            res = ExceptionResources.NoValue;
        return res;
    }

    internal static object ComputeScaledValue(double value, double degreesOfFreedom)
    {
        bool failed = true;
        object res = DistributionLibrary.EvaluateScaled(value, (long)degreesOfFreedom, out failed);
        if (failed)
            res = ExceptionResources.NoValue;
        return res;
    }

    internal static object ComputeThresholdValue(double value, double degreesOfFreedom)
    {
        // Degrees of freedom are limited to [1, 1e10] before the cast to long, and negative values
        // are rejected.
        if (value < 0d || degreesOfFreedom < 1d || degreesOfFreedom > 1e+10)
            return ExceptionResources.NoValue;

        bool failed = true;
        object res = DistributionLibrary.EvaluateAlternate(value, (long)degreesOfFreedom, out failed);
        if (failed)
            res = ExceptionResources.NoValue;
        return res;
    }

    internal static object ComputeSimpleDistribution(double value, double degreesOfFreedom)
    {
        bool failed = true;
        object res = DistributionLibrary.Evaluate(value, (long)degreesOfFreedom, out failed);
        if (failed)
            res = ExceptionResources.NoValue;
        return res;
    }

    internal static object ComputeShiftedDistribution(double value, double firstDegrees, double secondDegrees)
    {
        bool failed = true;
        object res = DistributionLibrary.EvaluateAlternate(value, (long)firstDegrees, (long)secondDegrees, out failed);
        if (failed)
            res = ExceptionResources.NoValue;
        return res;
    }

    internal static object ComputeLinearDistribution(double value, double firstDegrees, double secondDegrees)
    {
        bool failed = true;
        object res = DistributionLibrary.Evaluate(value, (long)firstDegrees, (long)secondDegrees, out failed);
        if (failed)
            res = ExceptionResources.NoValue;
        return res;
    }

    /// <summary>
    /// Interpolates linearly between neighbours of a list sorted ascending; e.g. values 1..5 with k
    /// 0.3 give location 1.2, index 1, fract 0.2, and 0.8*2 + 0.2*3 = 2.2. The list must be
    /// non-empty, and k must be in [0, 1].
    /// </summary>
    internal static object ComputePercentile(ArrayList array, double k)
    {
        double location = (array.Count - 1) * k;
        int index = (int)location; // Index of a lower (or left) value
        double fract = location - index; // A fractional part of the index
        // When k is 1 the location is exactly Count-1, so fract is 0 and index+1 is never read
        // past the end.
        if (fract == 0)
            return array[index]; // Percentile coincides with a value in array

        // Calculate a percentile value as a distance-weighted average of two neighboring values
        return (1 - fract) * (double)array[index] + fract * (double)array[index + 1];
    }

    /// <summary>
    /// Resolves a percentile request in which k must be a fraction in [0, 1], and returns NoValue
    /// or a passed-through error when the input is unusable.
    /// </summary>
    internal static object ResolveStatisticArgument(object values, object k, CalculationContext context)
    {
        if (values == null)
            return ExceptionResources.NoValue;

        TypeCode type = Type.GetTypeCode(values.GetType());
        switch (type)
        {
            case TypeCode.Boolean:
            case TypeCode.String:
                return ExceptionResources.NoValue;
            case TypeCode.Double:
                // A single number is its own percentile, so any valid k returns it unchanged.
                if (k == null)
                    return values;

                // k is parsed first, so a currency or date text can still count as a number; any
                // non-double result is returned to the caller as is.
                k = CellValueHelper.ParseCurrencyOrDate(k, context.UseDate1904());
                if (!(k is double))
                    return k;

                double singleValueFraction = (double)k;
                if (singleValueFraction < 0d || singleValueFraction > 1d)
                    return ExceptionResources.NoValue;

                return values;
            case TypeCode.DateTime:
                if (k == null)
                    return DateConverter3.ToSerialDate((DateTime)values, context.UseDate1904());

                k = CellValueHelper.ParseCurrencyOrDate(k, context.UseDate1904());
                if (!(k is double))
                    return k;

                double dateFraction = (double)k;
                if (dateFraction < 0d || dateFraction > 1d)
                    return ExceptionResources.NoValue;

                return DateConverter3.ToSerialDate((DateTime)values, context.UseDate1904());
        }

        // Every non-scalar input must be an array and is treated as an array of row arrays.
        if (!(values is Array))
            return ExceptionResources.NoValue;

        // A missing k defaults to 0, which selects the smallest value.
        double fraction = 0d;
        if (k != null)
        {
            k = CellValueHelper.ParseCurrencyOrDate(k, context.UseDate1904());
            if (!(k is double))
                return k;
            fraction = (double)k;
        }

        if (fraction < 0d || fraction > 1d)
            return ExceptionResources.NoValue;

        object collected = CollectNumericValues(values, context.UseDate1904());
        if (collected is ErrorValue)
            return collected;

        ArrayList list = (ArrayList)collected;
        if (list.Count == 0)
            return ExceptionResources.NoValue;

        // CollectNumericValues returns the list already sorted, as ComputePercentile requires.
        return ComputePercentile(list, fraction);
    }

    internal static object ComputeQuartile(object values, object quart, CalculationContext context)
    {
        if (values == null)
            return ExceptionResources.NoValue;

        // Scalars are returned without looking at quart, so an out-of-range quart is not rejected
        // for a single value.
        TypeCode type = Type.GetTypeCode(values.GetType());
        switch (type)
        {
            case TypeCode.Boolean:
            case TypeCode.String:
                return ExceptionResources.NoValue;
            case TypeCode.Double:
                return values;
            case TypeCode.DateTime:
                return DateConverter3.ToSerialDate((DateTime)values, context.UseDate1904());
        }

        if (!(values is Array))
            return ExceptionResources.NoValue;

        double k = 0d;
        if (quart != null)
        {
            quart = CellValueHelper.ParseCurrencyOrDate(quart, context.UseDate1904());
            if (!(quart is double))
                return quart;
            k = (double)quart;
        }

        // The quartile number is valid from 0 to 4 inclusive, and a missing one means 0.
        if (k < 0d || k > 4d)
            return ExceptionResources.NoValue;

        object collected = CollectNumericValues(values, context.UseDate1904());
        if (collected is ErrorValue)
            return collected;

        ArrayList list = (ArrayList)collected;
        if (list.Count == 0)
            return ExceptionResources.NoValue;

        // Fractions are truncated, so 2.7 selects case 2, the median; cases 0 and 4 read the
        // minimum and maximum, matching percentiles 0 and 1.
        switch ((int)k)
        {
            case 0:
                return list[0];
            case 1:
                return ComputePercentile(list, 0.25);
            case 2:
                return ComputePercentile(list, 0.5);
            case 3:
                return ComputePercentile(list, 0.75);
            case 4:
                return list[list.Count - 1];
            default:
                return ExceptionResources.NoValue;
        }
    }

    #endregion

    #region Private methods

    // Collects the numeric values of a jagged array in sorted order; an error value is returned as soon as one is found.
    private static object CollectNumericValues(object values, bool use1904)
    {
        ArrayList list = new ArrayList();
        // Each element of rows is cast to Array, so a non-array element causes an
        // InvalidCastException rather than being skipped.
        Array rows = (Array)values;

        for (int i = 0; i < rows.Length; i++)
        {
            Array arrayItem = (Array)rows.GetValue(i);
            if (arrayItem == null)
                continue;

            for (int x = 0; x < arrayItem.Length; x++)
            {
                // Get the item within the array
                object item = arrayItem.GetValue(x);

                if (item == null)
                    continue;

                // The first error value stops collection and becomes the caller's result, even if
                // valid numbers follow it.
                if (item is ErrorValue)
                    return item;

                // Find the item's actual type
                TypeCode type = Type.GetTypeCode(item.GetType());

                switch (type)
                {
                    // Only process doubles and dates, skip everything else
                    case TypeCode.Double:
                        list.Add(item);
                        break;

                    case TypeCode.DateTime:
                        list.Add(DateConverter3.ToSerialDate((DateTime)item, use1904));
                        break;
                }
            }
        }

        // Sort the array list
        list.Sort();

        // The list is sorted ascending with the default comparer, which both interpolation and the
        // quartile min/max picks depend on.
        return list;
    }

    #endregion
}

# endregion
