/*
 * Statistical worksheet helpers that validate arguments, pass them to ArrayFunctions routines and
 * turn a failure flag or NaN into an error value from RecordTableEnumerator.b, each wrapper with
 * its own numeric code. ComputeExponentialSeries evaluates its series directly. ConvertValue and
 * ResolveValue accept a scalar or an array of rows. For an array, CollectSortedValues flattens it
 * into an ascending ArrayList of doubles, and GetPercentile then interpolates a position inside
 * that list.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StatisticalFunctions {
    public StatisticalFunctions() {
    }

    /// <summary>
    /// The out flag from ArrayFunctions.aozs decides the result: when it is set, the computed value
    /// is discarded and replaced by the error value for code 5.
    /// </summary>
    public static object CalculateWithIntArgs(int count, int total, double probability, bool cumulative) {
        bool isError = true;
        object result = ArrayFunctions.aozs(count, total, probability, cumulative, out isError);
        if (isError) {
            result = RecordTableEnumerator.b("", 5);
        }
        return result;
    }

    public static object CalculateWithTwoDoubles(double value, double parameter, bool cumulative) {
        bool isError = true;
        object result = ArrayFunctions.aozs(value, parameter, cumulative, out isError);
        if (isError) {
            result = RecordTableEnumerator.b("", 6);
        }
        return result;
    }

    /// <summary>
    /// Without cumulative, returns mean^count / (e^mean · count!); with cumulative, returns the sum
    /// of mean^k / k! for k from 0 to count, divided by e^mean.
    /// </summary>
    internal static double ComputeExponentialSeries(int count, double mean, bool cumulative) {
        if (cumulative) {
            if (count == 0) {
                return Math.Exp(-mean);
            }
            // Factorial and power are built up step by step so that no term is recomputed.
            // Example: count 2, mean 1 gives sum 1 + 1 + 0.5 = 2.5, and the result is 2.5 / e ≈
            // 0.92.
            double factorial = 1d;
            double power = 1d;
            double sum = 1d;
            for (int k = 1; k <= count; k++) {
                factorial *= k;
                power *= mean;
                sum += power / factorial;
            }
            return sum / Math.Exp(mean);
        }

        // The divisor is built as count · (count−1) · … · 2, which equals count!. For count 3 it
        // is 3 · 2 = 6; for count 1 the loop does not run and the divisor stays 1; count 0 is set
        // to 1 explicitly, since 0! is 1.
        double divisor = count;
        if (count == 0) {
            divisor = 1d;
        } else {
            for (int k = count - 1; k > 1; k--) {
                divisor *= k;
            }
        }
        return ScalarOperators.PowerByInteger(mean, count) / (Math.Exp(mean) * divisor);
    }

    internal static object EvaluateBoundedValue(double value, double alpha, double beta, double lower, double upper) {
        // Arguments are rejected before any computation when value lies outside [lower, upper],
        // the interval is empty or reversed, or alpha or beta is not positive; the call's own
        // failure flag maps to the same code 1.
        if (value < lower || value > upper || upper <= lower || alpha <= 0d || beta <= 0d) {
            return RecordTableEnumerator.b("", 1);
        }
        bool isError = true;
        object result = ArrayFunctions.aozu(value, alpha, beta, lower, upper, out isError);
        if (isError) {
            result = RecordTableEnumerator.b("", 1);
        }
        return result;
    }

    internal static object EvaluateFiveDoubles(double value, double alpha, double beta, double lower, double upper) {
        bool isError = true;
        object result = ArrayFunctions.aozs(value, alpha, beta, lower, upper, out isError);
        if (isError) {
            result = RecordTableEnumerator.b("", 9);
        }
        return result;
    }

    internal static object EvaluateWithNaNCheck(double value, double first, double second, bool cumulative) {
        // This overload reports failure only through NaN, and the unboxing cast requires the
        // returned object to be a boxed double.
        object result = ArrayFunctions.aozu(value, first, second, cumulative);
        if (double.IsNaN((double)result)) {
            result = RecordTableEnumerator.b("", 18);
        }
        return result;
    }

    internal static object EvaluateThreeDoubles(double value, double first, double second) {
        object result = ArrayFunctions.apaa(value, first, second);
        if (double.IsNaN((double)result)) {
            result = RecordTableEnumerator.b("", 5);
        }
        return result;
    }

    internal static object EvaluateDoubleAndInt(double value, double degrees, int tails) {
        bool isError = true;
        // Casting through long truncates degrees toward zero before the call, so 2.9 becomes 2 and
        // −1.5 becomes −1; the other degree-taking wrappers below do the same.
        object result = ArrayFunctions.aozs(value, (double)(long)degrees, tails, out isError);
        if (isError) {
            result = RecordTableEnumerator.b("", 4);
        }
        return result;
    }

    internal static object EvaluateWithGammaTerm(double value, double degrees) {
        bool isError = true;
        object result = ArrayFunctions.aozv(value, (double)(long)degrees, out isError);
        if (isError) {
            result = RecordTableEnumerator.b("", 9);
        }
        return result;
    }

    internal static object EvaluateWithUpperBound(double value, double degrees) {
        // The range check runs on the untruncated degrees, so 1.5 passes and is then truncated to
        // 1, while 0.9 is rejected here.
        if (value < 0d || degrees < 1d || degrees > 1e+10) {
            return RecordTableEnumerator.b("", 11);
        }
        bool isError = true;
        object result = ArrayFunctions.aozu(value, (double)(long)degrees, out isError);
        if (isError) {
            result = RecordTableEnumerator.b("", 11);
        }
        return result;
    }

    internal static object EvaluateTwoDoubles(double value, double degrees) {
        bool isError = true;
        object result = ArrayFunctions.aozs(value, (double)(long)degrees, out isError);
        if (isError) {
            result = RecordTableEnumerator.b("", 15);
        }
        return result;
    }

    internal static object EvaluateWithSecondArg(double value, double firstDegrees, double secondDegrees) {
        bool isError = true;
        object result = ArrayFunctions.aozu(value, (double)(long)firstDegrees, (double)(long)secondDegrees, out isError);
        if (isError) {
            result = RecordTableEnumerator.b("", 1);
        }
        return result;
    }

    internal static object EvaluateWithThirdArg(double value, double firstDegrees, double secondDegrees) {
        bool isError = true;
        object result = ArrayFunctions.aozs(value, (double)(long)firstDegrees, (double)(long)secondDegrees, out isError);
        if (isError) {
            result = RecordTableEnumerator.b("", 8);
        }
        return result;
    }

    /// <summary>
    /// Expects an array whose elements are arrays. Null rows and null cells are skipped. The first
    /// ErrorValue found is returned at once instead of a list. Doubles are kept, DateTime cells are
    /// converted with DateConverter.avft in dateMode, and cells of every other type are ignored.
    /// </summary>
    private static object CollectSortedValues(object values, bool dateMode) {
        ArrayList list = new ArrayList();
        Array rows = (Array)values;
        for (int i = 0; i < rows.Length; i++) {
            Array row = (Array)rows.GetValue(i);
            if (row == null) {
                continue;
            }
            for (int j = 0; j < row.Length; j++) {
                object item = row.GetValue(j);
                if (item == null) {
                    continue;
                }
                if (item is ErrorValue) {
                    return item;
                }
                switch (Type.GetTypeCode(item.GetType())) {
                    case TypeCode.Double:
                        list.Add(item);
                        break;
                    case TypeCode.DateTime:
                        list.Add(DateConverter.avft((DateTime)item, dateMode));
                        break;
                }
            }
        }
        // ArrayList.Sort uses the default comparer, so all collected elements must be comparable
        // with one another.
        list.Sort();
        return list;
    }

    /// <summary>
    /// Requires a non-empty list and a fraction in [0, 1]. Example: 5 values and fraction 0.3 give
    /// position 1.2, so the result is 0.8·v[1] + 0.2·v[2]. A fraction of 1 lands exactly on the
    /// last index, so index + 1 is read only when the remainder is non-zero.
    /// </summary>
    internal static object GetPercentile(ArrayList sortedValues, double fraction) {
        double position = (sortedValues.Count - 1) * fraction;
        int index = (int)position;
        double remainder = position - index;
        if (remainder == 0d) {
            // When the position is whole, the stored element is returned as it is, without
            // interpolation.
            return sortedValues[index];
        }
        return (1d - remainder) * (double)sortedValues[index] + remainder * (double)sortedValues[index + 1];
    }

    /// <summary>
    /// Scalar doubles and DateTimes are returned as they are or converted, after the fraction is
    /// checked. Booleans, strings, null and other non-array values give error code 2.
    /// </summary>
    internal static object ConvertValue(object values, object fraction, CalendarContext context) {
        if (values == null) {
            return RecordTableEnumerator.b("", 2);
        }
        TypeCode typeCode = Type.GetTypeCode(values.GetType());
        if (typeCode == TypeCode.Boolean || typeCode == TypeCode.String) {
            return RecordTableEnumerator.b("", 2);
        }

        if (typeCode == TypeCode.Double) {
            if (fraction == null) {
                return values;
            }
            // The fraction is converted with ValueConverter.amix. Any non-double result, such as
            // an error value, is passed back to the caller unchanged.
            fraction = ValueConverter.amix(fraction, context.zqe());
            if (!(fraction is double)) {
                return fraction;
            }
            double singleFraction = (double)fraction;
            if (singleFraction < 0d || singleFraction > 1d) {
                return RecordTableEnumerator.b("", 2);
            }
            return values;
        }

        if (typeCode == TypeCode.DateTime) {
            if (fraction == null) {
                return DateConverter.avft((DateTime)values, context.zqe());
            }
            fraction = ValueConverter.amix(fraction, context.zqe());
            if (!(fraction is double)) {
                return fraction;
            }
            double dateFraction = (double)fraction;
            if (dateFraction < 0d || dateFraction > 1d) {
                return RecordTableEnumerator.b("", 2);
            }
            return DateConverter.avft((DateTime)values, context.zqe());
        }

        if (!(values is Array)) {
            return RecordTableEnumerator.b("", 2);
        }
        // For arrays a missing fraction defaults to 0, which selects the smallest value. The
        // fraction is validated before the data is collected, so a bad fraction is reported ahead
        // of any error in the cells.
        double position = 0d;
        if (fraction != null) {
            fraction = ValueConverter.amix(fraction, context.zqe());
            if (!(fraction is double)) {
                return fraction;
            }
            position = (double)fraction;
        }
        if (position < 0d || position > 1d) {
            return RecordTableEnumerator.b("", 2);
        }

        object collected = CollectSortedValues(values, context.zqe());
        if (collected is ErrorValue) {
            return collected;
        }
        if (collected is string) {
            return collected;
        }
        ArrayList sorted = (ArrayList)collected;
        // An array that holds no usable doubles or dates gives error code 2 instead of an index
        // failure in GetPercentile.
        if (sorted.Count == 0) {
            return RecordTableEnumerator.b("", 2);
        }
        return GetPercentile(sorted, position);
    }

    /// <summary>
    /// Works like ConvertValue but selects a quartile. Scalar doubles and DateTimes return at once
    /// without looking at quart, and every failure uses code 10.
    /// </summary>
    internal static object ResolveValue(object values, object quart, CalendarContext context) {
        if (values == null) {
            return RecordTableEnumerator.b("", 10);
        }
        TypeCode typeCode = Type.GetTypeCode(values.GetType());
        if (typeCode == TypeCode.Boolean || typeCode == TypeCode.String) {
            return RecordTableEnumerator.b("", 10);
        }
        if (typeCode == TypeCode.Double) {
            return values;
        }
        if (typeCode == TypeCode.DateTime) {
            return DateConverter.avft((DateTime)values, context.zqe());
        }

        if (!(values is Array)) {
            return RecordTableEnumerator.b("", 10);
        }
        // A missing quart defaults to 0, which returns the minimum.
        double quartValue = 0d;
        if (quart != null) {
            quart = ValueConverter.amix(quart, context.zqe());
            if (!(quart is double)) {
                return quart;
            }
            quartValue = (double)quart;
        }
        if (quartValue < 0d || quartValue > 4d) {
            return RecordTableEnumerator.b("", 10);
        }

        object collected = CollectSortedValues(values, context.zqe());
        if (collected is ErrorValue) {
            return collected;
        }
        if (collected is string) {
            return collected;
        }
        ArrayList sorted = (ArrayList)collected;
        if (sorted.Count == 0) {
            return RecordTableEnumerator.b("", 10);
        }

        // The int cast truncates quart, so 2.7 selects the median. Cases 0 and 4 return the
        // minimum and maximum directly, and cases 1 to 3 interpolate at 0.25, 0.5 and 0.75.
        switch ((int)quartValue) {
            case 0:
                return sorted[0];
            case 1:
                return GetPercentile(sorted, 0.25);
            case 2:
                return GetPercentile(sorted, 0.5);
            case 3:
                return GetPercentile(sorted, 0.75);
            case 4:
                return sorted[sorted.Count - 1];
            default:
                return RecordTableEnumerator.b("", 10);
        }
    }
}
