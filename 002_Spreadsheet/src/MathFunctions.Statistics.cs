/*
 * Statistical spreadsheet formula functions that take an evaluated argument list and return either
 * a double or a FormulaException. Range arguments arrive as object[,] and are flattened row by
 * row. FlattenToDoubles turns them into double[] for the paired regression functions, and
 * FlattenToList collects them into an ArrayList for the single-list functions. Shared helpers then
 * compute means, variances and least-squares slopes. Intercept reuses Slope and Mean, Kurtosis
 * relies on Variance (which chains Mean, SampleVariance and MeanSquaredDeviation), and
 * CollectNumbers filters its inputs before handing them to ForecastLinear. Argument checks report
 * failures by returning an error object instead of throwing.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Globalization;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal partial class MathFunctions
{
    /// <summary>
    /// Computes the regression intercept as mean(y) minus slope times mean(x). For xs {1,2,3} and
    /// ys {2,4,6}, the slope is 2 and the means are 2 and 4, giving 4 - 2*2 = 0.
    /// </summary>
    private object Intercept(ArrayList args, bool isArray)
    {
        int errorCode = 3;
        if (args.Count != 2)
        {
            return new FormulaException(FormulaErrorType.Zero, HeaderClickEventHandler.b("", errorCode));
        }
        object knownYs = args[0];
        object knownXs = args[1];
        if (knownYs is FormulaException)
        {
            return knownYs;
        }
        if (knownXs is FormulaException)
        {
            return knownXs;
        }
        if (!(knownYs is object[,]) || !(knownXs is object[,]))
        {
            return new FormulaException(FormulaErrorType.Zero, HeaderClickEventHandler.b("", errorCode));
        }
        // Both ranges must be flattened in the same row-major order so that the i-th x pairs with
        // the i-th y.
        double[] xs = FlattenToDoubles((object[,])knownXs);
        double[] ys = FlattenToDoubles((object[,])knownYs);
        double meanY = Mean(ys, 1, ys.Length);
        double meanX = Mean(xs, 1, xs.Length);
        object slope = Slope(ys, xs);
        // Slope signals failure by returning the boxed enum value instead of a double, so this
        // check must run before the cast below. It covers empty ranges, ranges of unequal length
        // and x values that are all equal.
        if (slope.Equals(FormulaErrorType.Unknown))
        {
            return new FormulaException(FormulaErrorType.Unknown, HeaderClickEventHandler.b("", errorCode));
        }
        return meanY - (double)slope * meanX;
    }

    /// <summary>
    /// Sample excess kurtosis over every numeric value found in the arguments and ranges. Error
    /// values are skipped silently, not propagated, so a bad cell only shrinks the sample.
    /// </summary>
    private object Kurtosis(ArrayList args, bool isArray)
    {
        int errorCode = 0;
        ArrayList numbers = new ArrayList();
        foreach (object value in args)
        {
            if (value.GetType().Equals(typeof(FormulaException)))
            {
                continue;
            }
            if (value.GetType().Equals(typeof(object[,])))
            {
                FlattenToList(ref numbers, (object[,])value);
            }
            else if (IsNumeric(value))
            {
                numbers.Add(value);
            }
        }
        object[] values = numbers.ToArray();
        int count = values.Length;
        // The bias-correction factors below divide by (n-1)(n-2)(n-3), so fewer than four values
        // would divide by zero.
        if (count < 4)
        {
            return new FormulaException(FormulaErrorType.Zero, HeaderClickEventHandler.b("", errorCode));
        }
        double mean = Mean(values, 1, count);
        double deviation = Math.Sqrt(Variance(values, 1, count));
        // A zero standard deviation means all values are equal, and standardizing would divide by
        // zero.
        if (deviation == 0.0)
        {
            return new FormulaException(FormulaErrorType.Zero, HeaderClickEventHandler.b("", errorCode));
        }
        double sum = 0.0;
        for (int i = 0; i < count; i++)
        {
            double standardized = (Convert.ToDouble(values[i]) - mean) / deviation;
            sum += standardized * standardized * standardized * standardized;
        }
        double n = count;
        // The first term scales the sum of fourth powers of standardized values by
        // n(n+1)/((n-1)(n-2)(n-3)). The second term subtracts 3(n-1)^2/((n-2)(n-3)), so a
        // normal-like sample tends toward zero.
        double kurtosis = n * (n + 1) / ((n - 1) * (n - 2) * (n - 3)) * sum - 3 * (n - 1) * (n - 1) / ((n - 2) * (n - 3));
        return kurtosis;
    }

    /// <summary>
    /// Sample standard deviation, built from one pass over the values that accumulates the sum and
    /// the sum of squares. For {2,4,6}: sum 12, squares 56, n 3, so (168 - 144)/(3*2) = 4 and the
    /// result is 2.
    /// </summary>
    private object StandardDeviation(ArrayList args, bool isArray)
    {
        int errorCode = 3;
        ArrayList numbers = new ArrayList();
        foreach (object value in args)
        {
            if (value.GetType().Equals(typeof(FormulaException)))
            {
                continue;
            }
            if (value.GetType().Equals(typeof(object[,])))
            {
                FlattenToList(ref numbers, (object[,])value);
            }
            else if (IsNumeric(value))
            {
                numbers.Add(value);
            }
        }
        object[] values = numbers.ToArray();
        // At least two values are needed, because the formula divides by n(n-1).
        if (values.Length < 2)
        {
            return new FormulaException(FormulaErrorType.Zero, HeaderClickEventHandler.b("", errorCode));
        }
        double sumOfSquares = 0.0;
        double sum = 0.0;
        for (int i = 0; i < values.Length; i++)
        {
            double number = Convert.ToDouble(values[i]);
            sum += number;
            sumOfSquares += number * number;
        }
        double n = values.Length;
        return Math.Sqrt((n * sumOfSquares - sum * sum) / (n * (n - 1)));
    }

    /// <summary>
    /// The same least-squares slope as Slope, but taken from formula arguments and returning a
    /// FormulaException instead of the bare enum value on failure.
    /// </summary>
    private object SlopeOfPairs(ArrayList args, bool isArray)
    {
        int errorCode = 0;
        if (args.Count != 2)
        {
            return new FormulaException(FormulaErrorType.Zero, HeaderClickEventHandler.b("", errorCode));
        }
        object knownYs = args[0];
        object knownXs = args[1];
        if (knownYs is FormulaException)
        {
            return knownYs;
        }
        if (knownXs is FormulaException)
        {
            return knownXs;
        }
        if (!(knownYs is object[,]) || !(knownXs is object[,]))
        {
            return new FormulaException(FormulaErrorType.Zero, HeaderClickEventHandler.b("", errorCode));
        }
        double[] xs = FlattenToDoubles((object[,])knownXs);
        double[] ys = FlattenToDoubles((object[,])knownYs);
        double sumXY = 0.0;
        double sumXX = 0.0;
        double sumX = 0.0;
        double sumY = 0.0;
        int count = xs.Length;
        if (xs.Length == 0 || ys.Length == 0 || xs.Length != ys.Length)
        {
            return new FormulaException(FormulaErrorType.Unknown, HeaderClickEventHandler.b("", errorCode));
        }
        for (int i = 0; i < count; i++)
        {
            sumXY += xs[i] * ys[i];
            sumXX += xs[i] * xs[i];
            sumX += xs[i];
            sumY += ys[i];
        }
        // A zero denominator means every x is the same, so the line would be vertical and the
        // slope undefined.
        if (count * sumXX - sumX * sumX == 0.0)
        {
            return new FormulaException(FormulaErrorType.Unknown, HeaderClickEventHandler.b("", errorCode));
        }
        return (count * sumXY - sumX * sumY) / (count * sumXX - sumX * sumX);
    }

    /// <summary>
    /// Expects exactly three arguments: a numeric x, then the known y values, then the known x
    /// values. Each of the last two may be an array or a single number.
    /// </summary>
    private object CollectNumbers(ArrayList args, bool isArray)
    {
        int errorCode = 4;
        if (args.Count != 3)
        {
            return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", errorCode));
        }
        if (!(args[0] is int) && !(args[0] is double))
        {
            if (args[0] is FormulaException)
            {
                return args[0];
            }
            return new FormulaException(FormulaErrorType.CellValue, HeaderClickEventHandler.b("", errorCode));
        }
        double x = Convert.ToDouble(args[0], CultureInfo.InvariantCulture);
        ArrayList numbers = new ArrayList();
        if (args[1] is Array)
        {
            // Enumerating an Array visits every element whatever its rank, and only int and double
            // items are kept. Text and empty cells are dropped without an error.
            foreach (object item in (Array)args[1])
            {
                if (item is int || item is double)
                {
                    numbers.Add(Convert.ToDouble(item, CultureInfo.InvariantCulture));
                }
            }
        }
        else if (args[1] is int || args[1] is double)
        {
            numbers.Add(Convert.ToDouble(args[1], CultureInfo.InvariantCulture));
        }
        double[] knownYs = (double[])numbers.ToArray(typeof(double));
        // The same list is reused for the x values, so it must be cleared after the y values are
        // copied out.
        numbers.Clear();
        if (args[2] is Array)
        {
            foreach (object item in (Array)args[2])
            {
                if (item is int || item is double)
                {
                    numbers.Add(Convert.ToDouble(item, CultureInfo.InvariantCulture));
                }
            }
        }
        else if (args[2] is int || args[2] is double)
        {
            numbers.Add(Convert.ToDouble(args[2], CultureInfo.InvariantCulture));
        }
        double[] knownXs = (double[])numbers.ToArray(typeof(double));
        // Lengths are compared after filtering, so two equal-sized ranges still fail here if they
        // hold different numbers of non-numeric cells.
        if (knownYs.Length != knownXs.Length)
        {
            return new FormulaException(FormulaErrorType.Unknown, HeaderClickEventHandler.b("", errorCode));
        }
        return ForecastLinear(x, knownYs, knownXs);
    }

    /// <summary>
    /// Running mean, updated as mean += (v - mean)/(i+1) to avoid building a large sum. For {2,4,6}
    /// it goes 2, 3, 4. Only every stride-th element is read, for count elements. A count of zero
    /// returns 0.
    /// </summary>
    private static double Mean(object[] values, int stride, int count)
    {
        double mean = 0.0;
        for (int i = 0; i < count; i++)
        {
            mean += (Convert.ToDouble(values[i * stride]) - mean) / (i + 1);
        }
        return mean;
    }

    private static double Mean(double[] values, int stride, int count)
    {
        double mean = 0.0;
        for (int i = 0; i < count; i++)
        {
            mean += (values[i * stride] - mean) / (i + 1);
        }
        return mean;
    }

    /// <summary>
    /// Sample variance: it first finds the mean, then rescales the mean squared deviation by
    /// n/(n-1). With count 1 that factor divides by zero.
    /// </summary>
    private static double Variance(object[] values, int stride, int count)
    {
        double mean = Mean(values, stride, count);
        return SampleVariance(values, stride, count, mean);
    }

    private static double SampleVariance(object[] values, int stride, int count, double mean)
    {
        double deviation = MeanSquaredDeviation(values, stride, count, mean);
        return deviation * ((double)count / (double)(count - 1));
    }

    /// <summary>
    /// Running mean of squared deviations from the given mean, using the same incremental update as
    /// Mean.
    /// </summary>
    private static double MeanSquaredDeviation(object[] values, int stride, int count, double mean)
    {
        double result = 0.0;
        for (int i = 0; i < count; i++)
        {
            double difference = Convert.ToDouble(values[i * stride]) - mean;
            result += (difference * difference - result) / (i + 1);
        }
        return result;
    }

    /// <summary>
    /// Least-squares slope: (n*Sxy - Sx*Sy)/(n*Sxx - Sx^2). For xs {1,2,3} and ys {2,4,6}: (84 -
    /// 72)/(42 - 36) = 2.
    /// </summary>
    private static object Slope(double[] ys, double[] xs)
    {
        double sumXY = 0.0;
        double sumXX = 0.0;
        double sumX = 0.0;
        double sumY = 0.0;
        int count = xs.Length;
        if (xs.Length == 0 || ys.Length == 0 || xs.Length != ys.Length)
        {
            return FormulaErrorType.Unknown;
        }
        for (int i = 0; i < count; i++)
        {
            sumXY += xs[i] * ys[i];
            sumXX += xs[i] * xs[i];
            sumX += xs[i];
            sumY += ys[i];
        }
        if (count * sumXX - sumX * sumX == 0.0)
        {
            return FormulaErrorType.Unknown;
        }
        return (count * sumXY - sumX * sumY) / (count * sumXX - sumX * sumX);
    }

    private static double[] FlattenToDoubles(object[,] range)
    {
        int rows = range.GetUpperBound(0) + 1;
        int columns = range.GetUpperBound(1) + 1;
        double[] result = new double[rows * columns];
        int index = 0;
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                result[index++] = Convert.ToDouble(range[row, column]);
            }
        }
        return result;
    }
}
