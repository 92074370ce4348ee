using System;
using System.Collections;

using MellaRio.Core.Converter.Spreadsheet.Lotus123.Formulas.IFunctions.ErrorFunctions;

/// <summary>
/// Evaluates the summary functions of pivot values.
/// </summary>
internal class AggregateFunctions
{
    /// <summary>
    /// Evaluates the given summary function.
    /// </summary>
    /// <param name="function">Summary function</param>
    /// <param name="count">Number of all items</param>
    /// <param name="values">Array list of the numeric values</param>
    /// <param name="reportErrors">Whether empty input is still evaluated</param>
    /// <returns>Evaluated value or null</returns>
    internal static object Evaluate(AggregateFunction function, int count, ArrayList values, bool reportErrors)
    {
        if (count == 0 && !reportErrors)
        {
            return null;
        }

        switch (function)
        {
            case AggregateFunction.Sum:
                return Sum(values);

            case AggregateFunction.Count:
                return count;

            case AggregateFunction.Average:
                return Average(values, reportErrors);

            case AggregateFunction.Max:
                return Max(values);

            case AggregateFunction.Min:
                return Min(values);

            case AggregateFunction.Product:
                return Product(values);

            case AggregateFunction.CountNums:
                return values.Count;

            case AggregateFunction.StdDev:
                return StandardDeviation(values);

            case AggregateFunction.StdDevp:
                return StandardDeviationPopulation(values);

            case AggregateFunction.Var:
                return Variance(values);

            case AggregateFunction.Varp:
                return VariancePopulation(values);
        }
        return null;
    }

    #region Operations
    /// <summary>
    /// Sum of the arguments
    /// </summary>
    /// <param name="args">Array list of the arguments</param>
    /// <returns>Sum of the arguments</returns>
    private static double Sum(ArrayList args)
    {
        double sum = 0;

        for (int i = 0; i < args.Count; i++)
        {
            sum += (double)args[i];
        }

        return sum;
    }

    /// <summary>
    /// Largest of the arguments
    /// </summary>
    /// <param name="args">Array list of the arguments</param>
    /// <returns>Maximum of the arguments</returns>
    private static double Max(ArrayList args)
    {
        double max = (double)args[0];

        for (int i = 1; i < args.Count; i++)
        {
            if ((double)args[i] > max)
            {
                max = (double)args[i];
            }
        }

        return max;
    }

    /// <summary>
    /// Smallest of the arguments
    /// </summary>
    /// <param name="args">Array list of the arguments</param>
    /// <returns>Minimum of the arguments</returns>
    private static double Min(ArrayList args)
    {
        double min = (double)args[0];

        for (int i = 1; i < args.Count; i++)
        {
            if ((double)args[i] < min)
            {
                min = (double)args[i];
            }
        }

        return min;
    }

    /// <summary>
    /// Arithmetic mean of the arguments
    /// </summary>
    /// <param name="args">Array list of the arguments</param>
    /// <param name="reportErrors">Whether an empty list gives an error value</param>
    /// <returns>Avg of the arguments</returns>
    private static object Average(ArrayList args, bool reportErrors)
    {
        if (args.Count == 0)
        {
            if (!reportErrors)
            {
                return 0;
            }
            return new Ndiv0Error().ErrorString;
        }

        double sum = 0;

        for (int i = 0; i < args.Count; i++)
        {
            sum += (double)args[i];
        }

        return sum / args.Count;
    }

    /// <summary>
    /// Product of the arguments
    /// </summary>
    /// <param name="args">Array list of the arguments</param>
    /// <returns>Product of the arguments</returns>
    private static double Product(ArrayList args)
    {
        if (args.Count == 0)
        {
            return 0;
        }

        double product = 1;

        for (int i = 0; i < args.Count; i++)
        {
            product *= (double)args[i];
        }

        return product;
    }
    #endregion

    #region Functions
    /// <summary>
    /// Standard deviation of the totals
    /// </summary>
    /// <param name="args">Array list of the arguments</param>
    /// <returns>Evaluated standard deviation of the totals</returns>
    private static object StandardDeviationPopulation(ArrayList args)
    {
        if (args.Count < 1)
        {
            return new Ndiv0Error().ErrorString;
        }

        double sum = 0;
        double sumOfSquares = 0;
        double count = args.Count;

        for (int i = 0; i < args.Count; i++)
        {
            double number = (double)args[i];
            sum += number;
            sumOfSquares += number * number;
        }

        return Math.Sqrt((count * sumOfSquares - sum * sum) / (count * count));
    }

    /// <summary>
    /// Standard deviation
    /// </summary>
    /// <param name="args">Array list of the arguments</param>
    /// <returns>Evaluated standard deviation</returns>
    private static object StandardDeviation(ArrayList args)
    {
        if (args.Count < 2)
        {
            return new Ndiv0Error().ErrorString;
        }

        double sum = 0;
        double sumOfSquares = 0;
        double count = args.Count;

        for (int i = 0; i < args.Count; i++)
        {
            double number = (double)args[i];
            sum += number;
            sumOfSquares += number * number;
        }

        return Math.Sqrt((count * sumOfSquares - sum * sum) / (count * (count - 1)));
    }

    /// <summary>
    /// Variance of the totals
    /// </summary>
    /// <param name="args">Array list of the arguments</param>
    /// <returns>Evaluated varp</returns>
    private static object VariancePopulation(ArrayList args)
    {
        if (args.Count < 1)
        {
            return new Ndiv0Error().ErrorString;
        }

        double sum = 0;
        double sumOfSquares = 0;
        double count = args.Count;

        for (int i = 0; i < args.Count; i++)
        {
            double number = (double)args[i];
            sum += number;
            sumOfSquares += number * number;
        }

        return (count * sumOfSquares - sum * sum) / (count * count);
    }

    /// <summary>
    /// Variance
    /// </summary>
    /// <param name="args">Array list of the arguments</param>
    /// <returns>Evaluated var</returns>
    private static object Variance(ArrayList args)
    {
        if (args.Count < 2)
        {
            return new Ndiv0Error().ErrorString;
        }

        double sum = 0;
        double sumOfSquares = 0;
        double count = args.Count;

        for (int i = 0; i < args.Count; i++)
        {
            double number = (double)args[i];
            sum += number;
            sumOfSquares += number * number;
        }

        return (count * sumOfSquares - sum * sum) / (count * (count - 1));
    }
    #endregion
}
