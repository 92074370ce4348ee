/*
 * Evaluates a group of formula functions for date parsing, date differences, 30/360 day-count
 * fractions, currency-style text, medians and related aggregates, correlation and array arguments.
 * Each method evaluates its child nodes with xgw for the current cell, usually converts the
 * results through ValueConverter with the value from Context.afok().zqz(), and returns a double,
 * string, array or ErrorValue. In most methods an ErrorValue from an argument is returned as soon
 * as it appears, so later arguments are not evaluated. EvaluateToDoubleMatrix and
 * EvaluateToDoubleArray turn one argument into numeric arrays or null, and their callers return
 * that null unchanged.
 */
using System.Collections;
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Parses a text argument as a date and returns its whole-day serial, e.g. a serial of 45000.75
    /// becomes 45000. A null argument gives 0, and non-text input, text that DateTime.Parse rejects
    /// or a serial of zero or less gives ErrorValue.Value.
    /// </summary>
    private object EvaluateDateTruncated(RecordNode node, Cell4 cell)
    {
        var child = (RecordNode)node.Children[0];
        var value = xgw(child, cell);
        if (value != null)
        {
            if (value is ErrorValue)
                return value;
            switch (Type.GetTypeCode(value.GetType()))
            {
            case TypeCode.String:
                var text = (string)value;
                try
                {
                    var date = DateTime.Parse(text);
                    // Math.Floor drops the time-of-day part before the positivity test.
                    var serial = Math.Floor(DateConverter.avgo(date, Context.afok().zqz()));
                    if (serial > 0)return serial;
                    return ErrorValue.Value;
                }
                catch
                {
                    return ErrorValue.Value;
                }
            default:
                return ErrorValue.Value;
            }
        }
        else return 0d;
    }

    /// <summary>
    /// Same parsing path as EvaluateDateTruncated but keeps only the fractional part of the serial,
    /// e.g. 45000.75 gives 0.75.
    /// </summary>
    private object EvaluateDateFraction(RecordNode node, Cell4 cell)
    {
        var child = (RecordNode)node.Children[0];
        var value = xgw(child, cell);
        if (value != null)
        {
            if (value is ErrorValue)
                return value;
            switch (Type.GetTypeCode(value.GetType()))
            {
            case TypeCode.String:
                var text = (string)value;
                try
                {
                    var date = DateTime.Parse(text);
                    var serial = DateConverter.avgo(date, Context.afok().zqz());
                    if (serial > 0)return serial - (int)serial;
                    return ErrorValue.Value;
                }
                catch
                {
                    return ErrorValue.Value;
                }
            default:
                return ErrorValue.Value;
            }
        }
        else return 0d;
    }

    /// <summary>
    /// Takes start, end and a unit text; each date argument must convert to a double or its
    /// converted value is returned as is. The unit is matched case-insensitively, and any unit
    /// other than Y, YM or MD gives ErrorValue.Number.
    /// </summary>
    private object EvaluateDateDif(RecordNode node, Cell4 cell)
    {
        var startValue = ValueConverter.amjs(xgw(((RecordNode)node.Children[0]), cell), Context.afok().zqz());
        if (!(startValue is double))
            return startValue;
        var start = (double)startValue;
        var endValue = ValueConverter.amjs(xgw(((RecordNode)node.Children[1]), cell), Context.afok().zqz());
        if (!(endValue is double))
            return endValue;
        var end = (double)endValue;
        var unit = xgw(((RecordNode)node.Children[2]), cell);
        if (!(unit is string))
            return ErrorValue.Number;
        switch (((string)unit).ToUpper())
        {
        case "Y":
            try
            {
                var startDate = DateConverter.avgo(start, Context.afok().zqz());
                var endDate = DateConverter.avgo(end, Context.afok().zqz());
                // Subtracts one year when the end month or day falls before the start's, e.g.
                // 2020-05-10 to 2023-03-01 gives 3 - 1 = 2.
                var offset = 0;
                if (startDate.Month > endDate.Month)
                    offset = -1;
                else if (startDate.Month == endDate.Month)
                    if (startDate.Day > endDate.Day)
                        offset = -1;
                return (double)(endDate.Year - startDate.Year) + offset;
            }
            catch
            {
                return ErrorValue.Value;
            }
        case "YM":
            try
            {
                var startDate = DateConverter.avgo(start, Context.afok().zqz());
                var endDate = DateConverter.avgo(end, Context.afok().zqz());
                // Counts whole months; from 2020-01-15 to 2021-03-10 gives 12 + 3 - 1 = 14, then
                // 13 because day 10 is before day 15.
                if (endDate.Day < startDate.Day)
                    return (double)((endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month - 1);
                else return (double)((endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month);
            }
            catch
            {
                return ErrorValue.Value;
            }
        // Works on the raw serials, rounding the difference up, so 10.2 days gives 11; a negative
        // difference gives ErrorValue.Number.
        case "MD":
            var days = Math.Ceiling(end - start);
            if (days >= 0)
                return days;
            else return ErrorValue.Number;
        default:
            return ErrorValue.Number;
        }
    }

    /// <summary>
    /// Evaluates exactly three children, so the node must have at least three; null arguments
    /// become 0 and the first ErrorValue is returned.
    /// </summary>
    private object EvaluateArrayArguments2(RecordNode node, Cell4 cell)
    {
        // to take 3 param array
        var values = new object[3];
        for (var index = 0; index < 3; index++)
        {
            var child = (RecordNode)node.Children[index];
            values[index] = xgw(child, cell);
            if (values[index] == null)
            {
                values[index] = 0d;
                continue;
            }
            if (values[index] is ErrorValue) return values[index];
        }
        // Only a cell with the style flag and three jagged-array arguments builds a table; every
        // other case goes through ConvertRow.
        if (cell.HasStyleFlag())
        {
            if (values[0] is object[][] && values[1] is object[][] && values[2] is object[][])
                return DateFunctions.BuildTable(values, Context);
        }
        return DateFunctions.ConvertRow(values, Context);
    }

    /// <summary>
    /// The optional third argument selects the European 30/360 rule when it converts to any nonzero
    /// number; without it the non-European rule is used.
    /// </summary>
    private object EvaluateFinancialArguments(RecordNode node, Cell4 cell)
    {
        var startValue = ValueConverter.amjs(xgw(((RecordNode)node.Children[0]), cell), Context.afok().zqz());
        if (!(startValue is double)) return startValue;
        var start = (double)startValue;
        var endValue = ValueConverter.amjs(xgw(((RecordNode)node.Children[1]), cell), Context.afok().zqz());
        if (!(endValue is double)) return endValue;
        var end = (double)endValue;
        bool european = false;
        object methodValue = 0;
        if (node.Children.Count > 2)
        {
            methodValue = ValueConverter.amjs(xgw(((RecordNode)node.Children[2]), cell), Context.afok().zqz());
            if (!(methodValue is double)) return methodValue;
            if ((double)methodValue != 0)
                european = true;
        }
        return DayCountFraction.Basis30360Fraction(start, end, european, Context.afok().zqz());
    }

    /// <summary>
    /// Formats a number as text with a leading '₩', using two decimals unless a second argument
    /// gives another count; counts above 127 give ErrorValue.Value.
    /// </summary>
    private object EvaluateTextFormat(RecordNode node, Cell4 cell)
    {
        var decimals = 2;
        var value = ValueConverter.amjs(xgw(((RecordNode)node.Children[0]), cell), Context.afok().zqz());
        if (value is ErrorValue) return value;
        // Only ErrorValue results are screened before this cast, so the first argument's converted
        // value is used as a double here.
        var number = (double)value;
        if (node.Children.Count == 2)
        {
            object decimalsValue = ValueConverter.amjs(xgw(((RecordNode)node.Children[1]), cell), Context.afok().zqz());
            if (decimalsValue is ErrorValue)
                return decimalsValue;
            // The decimal count is truncated toward zero, so 2.9 becomes 2.
            decimals = (int)ValueConverter3.ToDouble(decimalsValue);
        }
        if (decimals > 127)
            return ErrorValue.Value;
        var negative = false;
        // Formatting works on the absolute value; a negative input instead gets the '₩' character
        // on both sides.
        if (number < 0)
        {
            negative = true;
            number = Math.Abs(number);
        }
        if (decimals<0)
        {
            // A negative count rounds to tens, hundreds and so on; 1234 with -2 gives (int)(12.34
            // + 0.5) * 100 = 1200.
            number = (int)(number / Math.Pow(10, -decimals) + 0.5) * Math.Pow(10, -decimals);
            if (negative)
                return "₩" + number.ToString() + "₩";
            else return "₩" + number.ToString();
        }
        string format;
        // The format text grows with the count, e.g. 3 decimals gives "D0000".
        if (decimals != 0)
            format = "D0" + new string('0', decimals);
        else format = "D0";
        if (negative)
            return "₩" + number.ToString(format) + "₩";
        return "₩" + number.ToString(format);
    }

    /// <summary>
    /// Returns null for a null or non-Array value, otherwise the double matrix produced by amjv.
    /// </summary>
    private double[][] EvaluateToDoubleMatrix(RecordNode node, Cell4 cell)
    {
        var value = xgw(node, cell);
        if (value == null)
            return null;
        if (!(value is Array))
            return null;
        return ValueConverter.amjv(value, Context.afok().zqz());
    }

    /// <summary>
    /// Returns null unless amju turns the value into a double[].
    /// </summary>
    private double[] EvaluateToDoubleArray(RecordNode node, Cell4 cell)
    {
        var value = xgw(node, cell);
        if (value == null)
            return null;
        value = ValueConverter.amju(value, cell, Context.afok().zqz(), true);
        if (!(value is double[]))
            return null;
        return (double[])value;
    }

    /// <summary>
    /// A null matrix is returned as null; otherwise the pairwise similarity result is passed
    /// through amju.
    /// </summary>
    private object EvaluateMatrixFunction2(RecordNode node, Cell4 cell)
    {
        var child = ((RecordNode)node.Children[0]);
        var matrix = EvaluateToDoubleMatrix(child, cell);
        if (matrix == null)
            return null;
        return ValueConverter.amju(StatisticsToolkit.BuildPairwiseSimilarity(matrix));
    }

    /// <summary>
    /// Collects numbers from every argument into one list, skipping nulls and returning the first
    /// ErrorValue, then picks the computation by comparing the node name with strings from
    /// RecordTableEnumerator.b. A null or unmatched name gives ErrorValue.Name.
    /// </summary>
    private object EvaluateMedian(RecordNode node, Cell4 cell)
    {
        var values = new ArrayList();
        for (var index = 0; index < node.Children.Count; index++)
        {
            var child = (RecordNode)node.Children[index];
            var result = xgw(child, cell);
            if (result == null)    {
                continue;
            }
            // amju receives the list and the argument together; only its null or ErrorValue
            // results are inspected here.
            result = ValueConverter.amju(values, result, cell, Context.afok().zqz());
            if (result == null)
                continue;
            if (result is ErrorValue)
                return result;
        }
        var numbers = new double[values.Count];
        // Each collected entry is cast to double, so the list must hold only doubles.
        for (var position = 0; position < numbers.Length; position++)
            numbers[position] = (double)values[position];
        var name = node.Name;
        if (name == null)
            return ErrorValue.Name;
        if (name == RecordTableEnumerator.b("", 14))
            return NumericFunctions.GreatestCommonDivisorOfAll(numbers);
        if (name == RecordTableEnumerator.b("", 14))
            return NumericFunctions.ProductOverSum(numbers);
        // Median branch: sorts the list in place; four values 1, 2, 3, 4 give (2 + 3) / 2 = 2.5,
        // while three values return the middle one, and an empty list gives ErrorValue.Number.
        if (name == RecordTableEnumerator.b("", 14))
        {
            var count = values.Count;
            if (count == 0)
                return ErrorValue.Number;
            values.Sort();
            if (count % 2 == 0)
            {
                var half = count / 2;
                var lower = (double)values[half - 1];
                var upper = (double)values[half];
                var median = (lower + upper) / 2;
                return median;
            }
            else
            {
                return values[count / 2];
            }
        }
        return ErrorValue.Name;
    }

    /// <summary>
    /// Null arguments give ErrorValue.Value. Two scalars are converted so that their errors can
    /// surface, and two error-free scalars yield ErrorValue.DivisionByZero. A scalar paired with an
    /// array, or arrays of different shapes, gives ErrorValue.NotAvailable.
    /// </summary>
    private object EvaluateLookupCompare(RecordNode node, Cell4 cell)
    {
        var first = (RecordNode)node.Children[0];
        var firstValue = xgw(first, cell);
        if (firstValue == null)
            return ErrorValue.Value;
        var second = (RecordNode)node.Children[1];
        var secondValue = xgw(second, cell);
        if (secondValue == null)
            return ErrorValue.Value;
        if (!(firstValue is Array))
        {
            firstValue = ValueConverter.amjs(firstValue, Context.afok().zqz());
            if (firstValue is ErrorValue)
                return firstValue;
            if (secondValue is Array)
                return ErrorValue.NotAvailable;
            secondValue = ValueConverter.amjs(secondValue, Context.afok().zqz());
            if (secondValue is ErrorValue)
                return secondValue;
            return ErrorValue.DivisionByZero;
        }
        if (!(secondValue is Array))
            return ErrorValue.NotAvailable;
        var firstArray = (Array)firstValue;
        var secondArray = (Array)secondValue;
        if (!NestedArrayZalnenor.HaveSameShape(firstArray, secondArray))
        {
            return ErrorValue.NotAvailable;
        }
        var firstList = new ArrayList();
        var secondList = new ArrayList();
        // Pairs values at matching positions into the two lists; a non-null result is an error and
        // is returned.
        var error = NestedArrayZalnenor.CollectPairedValues(Context, firstArray, secondArray, firstList, secondList);
        if (error != null)
        {
            return error;
        }
        // At least two pairs are needed before the correlation is computed; fewer gives
        // ErrorValue.DivisionByZero.
        if (firstList.Count < 2)
        {
            return ErrorValue.DivisionByZero;
        }
        return StatisticsToolkit.ComputeCorrelationOfLists(firstList, secondList);
    }

    /// <summary>
    /// Both arguments must convert to double arrays, otherwise null is returned; arrays of
    /// different lengths give ErrorValue.NotAvailable.
    /// </summary>
    private object EvaluateDotProduct(RecordNode node, Cell4 cell)
    {
        var first = EvaluateToDoubleArray(((RecordNode)node.Children[0]), cell);
        if (first == null)    {
            return null;
        }
        var second = EvaluateToDoubleArray(((RecordNode)node.Children[1]), cell);
        if (second == null)    {
            return null;
        }
        if (!(first.Length == second.Length))
            return ErrorValue.NotAvailable;
        return StatisticsToolkit.ComputeNormalizedCovariance(first, second);
    }

    /// <summary>
    /// Both children are always evaluated, and the raw values go to ResolveArgument without
    /// conversion or error checks.
    /// </summary>
    private object EvaluateValueCompare(RecordNode node, Cell4 cell)
    {
        var first = xgw(((RecordNode)node.Children[0]), cell);
        var second = xgw(((RecordNode)node.Children[1]), cell);
        return StatisticalFunctions.ResolveArgument(first, second, Context.afok());
    }
}
