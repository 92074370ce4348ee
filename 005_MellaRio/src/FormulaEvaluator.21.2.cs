/*
 * Evaluates a set of spreadsheet functions for the partial FormulaEvaluator class. Each method
 * takes a function node and the evaluation context, reads its arguments from the child list
 * returned by qqd, evaluates them through zuf, and converts them with ValueConverter using the
 * setting from Context.aely().ytl(). When an argument yields an ErrorValue, the method usually
 * returns it at once, so errors pass through before any computation. The actual arithmetic is
 * handed to helpers such as DateConverter2, DayCount, ArrayResolver, MatrixZalnenor, MathFunctions
 * and Calculator, while ToNumberMatrix and ToNumberVector convert array arguments for
 * EvaluateMatrix and EvaluatePairwise.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Parses the first argument as a date-time and returns only the fractional part of its serial
    /// number, so a serial of 45000.75 yields 0.75.
    /// </summary>
    private object CoerceToNumber(FormulaNode3 A_0, EvalContext A_1)
    {
        FormulaNode3 node = (FormulaNode3)A_0.qqd()[0];
        object value = zuf(node, A_1);
        // An empty argument counts as zero.
        if (value == null)
        {
            return 0d;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        // Only strings are parsed. Numbers, booleans and other non-string values give
        // ErrorValue.Value rather than being converted.
        if (Type.GetTypeCode(value.GetType()) != TypeCode.String)
        {
            return ErrorValue.Value;
        }
        string text = (string)value;
        object result;
        try
        {
            // DateTime.Parse throws on text it cannot read. The catch below turns that into
            // ErrorValue.Value.
            DateTime date = DateTime.Parse(text);
            double serial = DateConverter2.atwy(date, Context.aely().ytl());
            // Serials of zero or below are rejected.
            if (serial <= 0d)
            {
                result = ErrorValue.Value;
            }
            else
            {
                // The int cast truncates, which equals flooring for the positive serials that
                // reach here, so 2.25 gives 0.25.
                result = serial - (int)serial;
            }
        }
        catch
        {
            result = ErrorValue.Value;
        }
        return result;
    }

    /// <summary>
    /// Takes two date serials and a unit string, then compares the upper-cased unit with three
    /// strings from RecordTableEnumerator.b. The matching branch returns a difference in whole
    /// days, whole months or whole years.
    /// </summary>
    private object DateDifference(FormulaNode3 A_0, EvalContext A_1)
    {
        int key = 8;
        object first = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[0], A_1), Context.aely().ytl());
        if (!(first is double))
        {
            return first;
        }
        double start = (double)first;
        object second = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[1], A_1), Context.aely().ytl());
        if (!(second is double))
        {
            return second;
        }
        double end = (double)second;
        object unitValue = zuf((FormulaNode3)A_0.qqd()[2], A_1);
        // A null or non-string unit gives ErrorValue.Num, which is the same result as an
        // unrecognised unit at the end.
        if (unitValue == null || !(unitValue is string))
        {
            return ErrorValue.Num;
        }
        // Upper-casing makes the unit comparison case-insensitive.
        string unit = ((string)unitValue).ToUpper();
        object result;
        if (unit == RecordTableEnumerator.b("", key))
        {
            // Ceiling rounds a fractional gap up, so start 3.5 and end 10.2 give 6.7 and then 7.
            // An end before the start gives ErrorValue.Num.
            double days = Math.Ceiling(end - start);
            if (days < 0d)
            {
                return ErrorValue.Num;
            }
            return days;
        }
        if (unit == RecordTableEnumerator.b("", key))
        {
            try
            {
                // Converting a serial back to a DateTime can throw for out-of-range values; the
                // catch returns ErrorValue.Value.
                DateTime startDate = DateConverter2.atwy(start, Context.aely().ytl());
                DateTime endDate = DateConverter2.atwy(end, Context.aely().ytl());
                // Counts calendar months, minus one when the end's day of month is earlier than
                // the start's. For 31 Jan to 15 Mar in the same year this is (0*12 + 3 - 1) = 2,
                // and then 1 because 15 < 31.
                int adjust = endDate.Day < startDate.Day ? -1 : 0;
                result = (double)((endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month) + (double)adjust;
            }
            catch
            {
                result = ErrorValue.Value;
            }
            return result;
        }
        if (unit == RecordTableEnumerator.b("", key))
        {
            try
            {
                DateTime startDate = DateConverter2.atwy(start, Context.aely().ytl());
                DateTime endDate = DateConverter2.atwy(end, Context.aely().ytl());
                int adjust = 0;
                // Subtracts one year when the end date falls before the start's anniversary. For
                // 10 Jun 2020 to 9 Jun 2023, 3 becomes 2 because the months match and 10 > 9.
                if (startDate.Month > endDate.Month)
                {
                    adjust = -1;
                }
                else if (startDate.Month == endDate.Month && startDate.Day > endDate.Day)
                {
                    adjust = -1;
                }
                result = (double)(endDate.Year - startDate.Year) + (double)adjust;
            }
            catch
            {
                result = ErrorValue.Value;
            }
            return result;
        }
        return ErrorValue.Num;
    }

    /// <summary>
    /// Evaluates exactly three arguments, treating empty ones as zero. It returns the first error
    /// found without evaluating any later arguments.
    /// </summary>
    private object BuildArgumentArray(FormulaNode3 A_0, EvalContext A_1)
    {
        object[] arguments = new object[3];
        for (int index = 0; index < 3; index++)
        {
            FormulaNode3 node = (FormulaNode3)A_0.qqd()[index];
            arguments[index] = zuf(node, A_1);
            if (arguments[index] == null)
            {
                arguments[index] = 0d;
                continue;
            }
            if (arguments[index] is ErrorValue)
            {
                return arguments[index];
            }
        }
        // ArrayResolver.aptz is used only when the context's tqp is true and all three arguments
        // are jagged arrays. Any other mix goes to apty.
        if (A_1.tqp()
            && arguments[0] is object[][]
            && arguments[1] is object[][]
            && arguments[2] is object[][])
        {
            return ArrayResolver.aptz(arguments, Context);
        }
        return ArrayResolver.apty(arguments, Context);
    }

    /// <summary>
    /// Converts two arguments to numbers and passes them to DayCount.gwk together with a boolean.
    /// The boolean is true only when an optional third argument is present and nonzero.
    /// </summary>
    private object EvaluateRound(FormulaNode3 A_0, EvalContext A_1)
    {
        object first = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[0], A_1), Context.aely().ytl());
        if (!(first is double))
        {
            return first;
        }
        double start = (double)first;
        object second = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[1], A_1), Context.aely().ytl());
        if (!(second is double))
        {
            return second;
        }
        double end = (double)second;
        bool method = false;
        if (A_0.qqd().Count > 2)
        {
            object third = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[2], A_1), Context.aely().ytl());
            if (!(third is double))
            {
                return third;
            }
            if ((double)third != 0d)
            {
                method = true;
            }
        }
        return DayCount.gwk(start, end, method, Context.aely().ytl());
    }

    /// <summary>
    /// Formats the first argument as a string with a fixed number of decimals, two by default. The
    /// optional second argument is truncated to an int after NumberConverter.jtg, and values above
    /// 127 give ErrorValue.Value.
    /// </summary>
    private object EvaluateText3(FormulaNode3 A_0, EvalContext A_1)
    {
        int key = 5;
        int decimals = 2;
        object value = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[0], A_1), Context.aely().ytl());
        if (value is ErrorValue)
        {
            return value;
        }
        double number = (double)value;
        if (A_0.qqd().Count == 2)
        {
            value = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[1], A_1), Context.aely().ytl());
            if (value is ErrorValue)
            {
                return value;
            }
            decimals = (int)NumberConverter.jtg(value);
        }
        if (decimals > 127)
        {
            return ErrorValue.Value;
        }
        // The sign is stripped before rounding and formatting, so negative values are rounded by
        // magnitude. They then get their own surrounding strings.
        bool negative = false;
        if (number < 0d)
        {
            negative = true;
            number = Math.Abs(number);
        }
        if (decimals < 0)
        {
            // Negative decimals round to tens, hundreds and so on. For 1234.5 with -2: 1234.5/100
            // = 12.345, plus 0.5 is 12.845, truncated to 12, times 100 is 1200.
            number = (int)(number / Math.Pow(10d, (double)(-decimals)) + 0.5) * Math.Pow(10d, (double)(-decimals));
            if (!negative)
            {
                return RecordTableEnumerator.b("", key) + number.ToString();
            }
            return RecordTableEnumerator.b("", key) + number.ToString() + RecordTableEnumerator.b("", key);
        }
        string format;
        if (decimals != 0)
        {
            // The format pattern is a fixed string followed by one '0' per decimal, so 3 decimals
            // appends "000".
            format = RecordTableEnumerator.b("", key) + new string('0', decimals);
        }
        else
        {
            format = RecordTableEnumerator.b("", key);
        }
        if (!negative)
        {
            return RecordTableEnumerator.b("", key) + number.ToString(format);
        }
        return RecordTableEnumerator.b("", key) + number.ToString(format) + RecordTableEnumerator.b("", key);
    }

    /// <summary>
    /// Returns null for an empty or non-array value. Arrays are converted into a jagged double
    /// matrix by ValueConverter.aleq.
    /// </summary>
    private double[][] ToNumberMatrix(FormulaNode3 A_0, EvalContext A_1)
    {
        object value = zuf(A_0, A_1);
        if (value == null)
        {
            return null;
        }
        if (!(value is Array))
        {
            return null;
        }
        double[][] matrix = ValueConverter.aleq(value, Context.aely().ytl());
        return matrix;
    }

    /// <summary>
    /// Returns null unless the four-argument ValueConverter.alep overload produces a double[].
    /// Callers treat null as "no result" and pass it on.
    /// </summary>
    private double[] ToNumberVector(FormulaNode3 A_0, EvalContext A_1)
    {
        object value = zuf(A_0, A_1);
        if (value == null)
        {
            return null;
        }
        value = ValueConverter.alep(value, A_1, Context.aely().ytl(), true);
        if (!(value is double[]))
        {
            return null;
        }
        return (double[])value;
    }

    /// <summary>
    /// A missing or non-array argument gives null, not an error value.
    /// </summary>
    private object EvaluateMatrix(FormulaNode3 A_0, EvalContext A_1)
    {
        FormulaNode3 node = (FormulaNode3)A_0.qqd()[0];
        double[][] matrix = ToNumberMatrix(node, A_1);
        if (matrix == null)
        {
            return null;
        }
        return ValueConverter.alep(MatrixZalnenor.aeyg(matrix));
    }

    /// <summary>
    /// Gathers numbers from every argument into values through the ValueConverter.alep overload
    /// that receives the list. That call's null result means skip, and an ErrorValue result is
    /// returned.
    /// </summary>
    private object EvaluateMedian(FormulaNode3 A_0, EvalContext A_1)
    {
        int key = 16;
        ArrayList values = new ArrayList();
        for (int index = 0; index < A_0.qqd().Count; index++)
        {
            FormulaNode3 node = (FormulaNode3)A_0.qqd()[index];
            object value = zuf(node, A_1);
            if (value == null)
            {
                continue;
            }
            value = ValueConverter.alep(values, value, A_1, Context.aely().ytl());
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue)
            {
                return value;
            }
        }
        // The cast requires every collected element to be a boxed double.
        double[] numbers = new double[values.Count];
        for (int index = 0; index < numbers.Length; index++)
        {
            numbers[index] = (double)values[index];
        }
        // Dispatches on the function name. A null name, or a name matching none of the three
        // strings, gives ErrorValue.Name.
        string name = A_0.qqa();
        if (name == null)
        {
            return ErrorValue.Name;
        }
        if (name == RecordTableEnumerator.b("", key))
        {
            return MathFunctions.asvf(numbers);
        }
        if (name == RecordTableEnumerator.b("", key))
        {
            return MathFunctions.asvh(numbers);
        }
        if (name == RecordTableEnumerator.b("", key))
        {
            int count = values.Count;
            if (count == 0)
            {
                return ErrorValue.Num;
            }
            // Sorts ascending and takes the middle. A count of 5 returns index 2, and a count of 4
            // averages indexes 1 and 2. No numbers at all gives ErrorValue.Num.
            values.Sort();
            if (count % 2 != 0)
            {
                return values[count / 2];
            }
            double lower = (double)values[count / 2 - 1];
            double upper = (double)values[count / 2];
            return (lower + upper) / 2d;
        }
        return ErrorValue.Name;
    }

    /// <summary>
    /// Pairs two arguments. A scalar with an array gives ErrorValue.NA, and two arrays must pass
    /// the AddressHelper.aeyl shape check.
    /// </summary>
    private object EvaluateLookup2(FormulaNode3 A_0, EvalContext A_1)
    {
        FormulaNode3 firstNode = (FormulaNode3)A_0.qqd()[0];
        object first = zuf(firstNode, A_1);
        if (first == null)
        {
            return ErrorValue.Value;
        }
        FormulaNode3 secondNode = (FormulaNode3)A_0.qqd()[1];
        object second = zuf(secondNode, A_1);
        if (second == null)
        {
            return ErrorValue.Value;
        }
        if (!(first is Array))
        {
            first = ValueConverter.alen(first, Context.aely().ytl());
            if (first is ErrorValue)
            {
                return first;
            }
            if (second is Array)
            {
                return ErrorValue.NA;
            }
            second = ValueConverter.alen(second, Context.aely().ytl());
            if (second is ErrorValue)
            {
                return second;
            }
            // Two scalars always end in ErrorValue.Div0, but only after both convert cleanly, so
            // conversion errors take precedence.
            return ErrorValue.Div0;
        }
        if (!(second is Array))
        {
            return ErrorValue.NA;
        }
        Array firstArray = (Array)first;
        Array secondArray = (Array)second;
        if (!AddressHelper.aeyl(firstArray, secondArray))
        {
            return ErrorValue.NA;
        }
        ArrayList firstValues = new ArrayList();
        ArrayList secondValues = new ArrayList();
        // Fills the two lists with paired values. A non-null return is an error that stops
        // evaluation.
        object error = AddressHelper.aeyl(Context, firstArray, secondArray, firstValues, secondValues);
        if (error != null)
        {
            return error;
        }
        // Fewer than two pairs gives ErrorValue.Div0.
        if (firstValues.Count >= 2)
        {
            return MatrixZalnenor.aeyh(firstValues, secondValues);
        }
        return ErrorValue.Div0;
    }

    /// <summary>
    /// Returns null when either argument is not a numeric vector, and ErrorValue.NA when the
    /// lengths differ.
    /// </summary>
    private object EvaluatePairwise(FormulaNode3 A_0, EvalContext A_1)
    {
        FormulaNode3 firstNode = (FormulaNode3)A_0.qqd()[0];
        double[] first = ToNumberVector(firstNode, A_1);
        if (first == null)
        {
            return null;
        }
        FormulaNode3 secondNode = (FormulaNode3)A_0.qqd()[1];
        double[] second = ToNumberVector(secondNode, A_1);
        if (second == null)
        {
            return null;
        }
        if (first.Length == second.Length)
        {
            return MatrixZalnenor.aeyh(first, second);
        }
        return ErrorValue.NA;
    }

    /// <summary>
    /// Both arguments are evaluated and passed raw, errors included. ArithmeticFunctions.qqk does
    /// all checking and conversion.
    /// </summary>
    private object EvaluateBinary3(FormulaNode3 A_0, EvalContext A_1)
    {
        object first = zuf((FormulaNode3)A_0.qqd()[0], A_1);
        object second = zuf((FormulaNode3)A_0.qqd()[1], A_1);
        return ArithmeticFunctions.qqk(first, second, Context.aely());
    }

    /// <summary>
    /// Reads four to six numeric arguments for Calculator.jty, with the fifth defaulting to 0. The
    /// second must be at least 1 and no greater than the third, otherwise ErrorValue.Num is
    /// returned.
    /// </summary>
    private object EvaluateStatistics(FormulaNode3 A_0, EvalContext A_1)
    {
        int count = A_0.qqd().Count;
        object value = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[0], A_1), Context.aely().ytl());
        if (!(value is double))
        {
            return value;
        }
        double first = (double)value;
        value = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[1], A_1), Context.aely().ytl());
        if (!(value is double))
        {
            return value;
        }
        double second = (double)value;
        value = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[2], A_1), Context.aely().ytl());
        if (!(value is double))
        {
            return value;
        }
        double third = (double)value;
        if (second < 1d)
        {
            return ErrorValue.Num;
        }
        if (second > third)
        {
            return ErrorValue.Num;
        }
        // The fourth argument is evaluated only after the range checks pass, so its own errors
        // surface only for valid ranges.
        value = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[3], A_1), Context.aely().ytl());
        if (!(value is double))
        {
            return value;
        }
        double fourth = (double)value;
        double fifth = 0d;
        double flag = 0d;
        if (count > 4)
        {
            value = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[4], A_1), Context.aely().ytl());
            if (!(value is double))
            {
                return value;
            }
            fifth = (double)value;
            if (count > 5)
            {
                value = ValueConverter.alen(zuf((FormulaNode3)A_0.qqd()[5], A_1), Context.aely().ytl());
                if (!(value is double))
                {
                    return value;
                }
                flag = (double)value;
                // Any nonzero flag, such as 2.5, is normalised to 1.
                if (flag != 0d)
                {
                    flag = 1d;
                }
            }
        }
        return Calculator.jty(first, second, third, fourth, fifth, flag);
    }
}
