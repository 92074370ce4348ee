/*
 * Evaluates a group of date, time and number-formatting spreadsheet functions on formula nodes.
 * Each method reads its arguments from node.qqd(), evaluates them through zuf with the shared
 * EvalContext, and converts them with ValueConverter. The first ErrorValue it meets is returned
 * instead of going on. Date serials become DateTime through DateConverter2.atwy, using the setting
 * from this.Context.aely().ytl(), and array arguments are mapped cell by cell into jagged object
 * arrays. EvaluateValue2 and EvaluateNumber are single-node helpers used by EvaluateAddMonths and
 * EvaluateDate, while a wrong argument count is thrown as a FormulaException rather than returned.
 */
using System;
using System.Linq;
using System.Text;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Computes the fraction of a year between two date serials under a basis from 0 to 4, taken
    /// from the optional third argument and defaulting to 0. Reversed dates are either swapped
    /// before the DayCount.gwk call or taken through Math.Abs, so every branch yields a
    /// non-negative result, and equal dates give 0.0 where a branch checks for them.
    /// </summary>
    private object EvaluateYearFraction(FormulaNode3 node, EvalContext context)
    {
        // Only two or three arguments are accepted; a null list or any other count throws instead
        // of producing an error value.
        if (node.qqd() == null || node.qqd().Count < 2 || node.qqd().Count > 3)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 16) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 16) + context.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object startValue = ValueConverter.alep(this.zuf(argument, context), this.Context.aely().ytl(), this.Context.aely().yut());
        // A conversion result that is not a double, such as an error value, is handed straight
        // back as the function's result.
        if (!(startValue is double))
        {
            return startValue;
        }
        // Flooring drops the time of day, so 45000.75 is treated as 45000.
        double start = Math.Floor((double)startValue);
        argument = (FormulaNode3)node.qqd()[1];
        object endValue = ValueConverter.alep(this.zuf(argument, context), this.Context.aely().ytl(), this.Context.aely().yut());
        if (!(endValue is double))
        {
            return endValue;
        }
        double end = Math.Floor((double)endValue);
        int basis = 0;
        if (node.qqd().Count == 3)
        {
            argument = (FormulaNode3)node.qqd()[2];
            object basisValue = ValueConverter.alen(this.zuf(argument, context), this.Context.aely().ytl());
            if (!(basisValue is double))
            {
                return basisValue;
            }
            basis = (int)NumberConverter.jtg(basisValue);
        }
        // A basis of 1.0 selects case 1; any value the int conversion cannot map to 0 to 4 falls
        // through to the default case.
        switch (basis)
        {
            // Basis 0 passes the earlier date first with the flag false and divides the day count
            // by 360.
            case 0:
                if (start < end)
                {
                    return DayCount.gwk(start, end, false, this.Context.aely().ytl()) / 360.0;
                }
                if (start > end)
                {
                    return DayCount.gwk(end, start, false, this.Context.aely().ytl()) / 360.0;
                }
                return 0.0;

            // Basis 1 divides the actual number of days by the value the two-argument DayCount.gwk
            // overload returns for the ordered pair.
            case 1:
                if (start < end)
                {
                    return (end - start) / DayCount.gwk(start, end, this.Context.aely().ytl());
                }
                if (start > end)
                {
                    return (start - end) / DayCount.gwk(end, start, this.Context.aely().ytl());
                }
                return 0.0;

            case 2:
                // Actual days over 360: serials 100 and 280 give 180 / 360 = 0.5.
                return Math.Abs(start - end) / 360.0;

            case 3:
                // Actual days over 365: serials 0 and 730 give 2.0.
                return Math.Abs(start - end) / 365.0;

            // Basis 4 matches basis 0 except that DayCount.gwk is called with the flag true.
            case 4:
                if (start < end)
                {
                    return DayCount.gwk(start, end, true, this.Context.aely().ytl()) / 360.0;
                }
                if (start > end)
                {
                    return DayCount.gwk(end, start, true, this.Context.aely().ytl()) / 360.0;
                }
                return 0.0;

            // Any other basis, negatives included, yields the Num error value.
            default:
                return ErrorValue.Num;
        }
    }

    /// <summary>
    /// Formats a date serial, or every cell of an array, through ArrayResolver.apty using a format
    /// code from the optional second argument, defaulting to 1. The format argument is evaluated
    /// before the value, so an error in it is returned first.
    /// </summary>
    private object EvaluateFormattedTime(FormulaNode3 node, EvalContext context)
    {
        if (node.qqd() == null || node.qqd().Count < 1 || node.qqd().Count > 2)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 12) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 12) + context.tpl());
        }
        int format = 1;
        if (node.qqd().Count > 1)
        {
            object formatValue = this.zuf((FormulaNode3)node.qqd()[1], context);
            formatValue = ValueConverter.alen(this.Context, formatValue, true);
            if (formatValue is ErrorValue)
            {
                return formatValue;
            }
            format = (int)NumberConverter.jtg(formatValue);
        }
        object value = this.zuf((FormulaNode3)node.qqd()[0], context);
        // For an array, the width of every result row is taken from the first row, a null row
        // stays a row of nulls, and any cell that converts to an error aborts the whole result
        // with that error.
        if (value is Array)
        {
            Array rows = (Array)value;
            object[][] result = new object[rows.Length][];
            // The first row is read before the loop, so the array is expected to hold at least one
            // row.
            Array row = (Array)rows.GetValue(0);
            int columnCount = row.Length;
            for (int i = 0; i < rows.Length; i++)
            {
                result[i] = new object[columnCount];
                row = (Array)rows.GetValue(i);
                if (row == null)
                {
                    continue;
                }
                for (int j = 0; j < row.Length; j++)
                {
                    object item = ValueConverter.alen(this.Context, row.GetValue(j), true);
                    if (item is ErrorValue)
                    {
                        return item;
                    }
                    DateTime date = DateConverter2.atwy((double)item, this.Context.aely().ytl());
                    result[i][j] = ArrayResolver.apty(format, date);
                }
            }
            return result;
        }
        value = ValueConverter.alen(this.Context, value, true);
        if (value is ErrorValue)
        {
            return value;
        }
        double serial = (double)value;
        // In the scalar path only, serials below 60 are moved back one day before conversion: 59
        // becomes 58, while 60 and above pass unchanged.
        if (serial < 60.0)
        {
            serial = serial - 1.0;
        }
        DateTime time = DateConverter2.atwy(serial, this.Context.aely().ytl());
        return ArrayResolver.apty(format, time);
    }

    /// <summary>
    /// Evaluates one node to a DateTime. An ErrorValue passes through, other values are converted
    /// with the flag false and then turned into a DateTime, and a null value becomes the date for
    /// serial 0.
    /// </summary>
    private object EvaluateValue2(FormulaNode3 node, EvalContext context)
    {
        object value = this.zuf(node, context);
        if (value != null)
        {
            if (value is ErrorValue)
            {
                return value;
            }
            value = ValueConverter.alen(this.Context, value, false);
            if (value is ErrorValue)
            {
                return value;
            }
            return DateConverter2.atwy((double)value, this.Context.aely().ytl());
        }
        return DateConverter2.atwy(0.0, this.Context.aely().ytl());
    }

    /// <summary>
    /// Evaluates one node to a number with the same pattern as EvaluateValue2; null gives 0.0, and
    /// an error produced by the conversion itself is returned as is.
    /// </summary>
    private object EvaluateNumber(FormulaNode3 node, EvalContext context)
    {
        object value = this.zuf(node, context);
        if (value != null)
        {
            if (value is ErrorValue)
            {
                return value;
            }
            return ValueConverter.alen(this.Context, value, false);
        }
        return 0.0;
    }

    /// <summary>
    /// Indexes the first two arguments without a count check, so the caller must supply at least
    /// two. The date is evaluated before functionName is compared, and a name that matches neither
    /// branch returns null.
    /// </summary>
    private object EvaluateAddMonths(FormulaNode3 node, EvalContext context, string functionName)
    {
        object value = this.EvaluateValue2((FormulaNode3)node.qqd()[0], context);
        if (value is ErrorValue)
        {
            return value;
        }
        DateTime date = (DateTime)value;
        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 18))
        {
            object monthsValue = this.EvaluateNumber((FormulaNode3)node.qqd()[1], context);
            if (monthsValue is ErrorValue)
            {
                return monthsValue;
            }
            int months = (int)NumberConverter.jtg(monthsValue);
            // DateTime.AddMonths clamps to the last valid day, so January 31 plus one month lands
            // on the last day of February.
            return date.AddMonths(months);
        }
        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 18))
        {
            object daysValue = this.EvaluateNumber((FormulaNode3)node.qqd()[1], context);
            if (daysValue is ErrorValue)
            {
                return daysValue;
            }
            int days = (int)NumberConverter.jtg(daysValue);
            DateTime[] holidays = null;
            // Optional holidays are converted by alep into a DateTime array; an error there stops
            // the call.
            if (node.qqd().Count >= 3)
            {
                object holidayValue = this.zuf((FormulaNode3)node.qqd()[2], context);
                holidayValue = ValueConverter.alep(holidayValue, context, this.Context.aely().ytl());
                if (holidayValue is ErrorValue)
                {
                    return holidayValue;
                }
                holidays = (DateTime[])holidayValue;
            }
            // The start date, day count and holiday array (null when none was given) go to this
            // ArrayResolver.apty overload.
            return ArrayResolver.apty(date, days, holidays);
        }
        return null;
    }

    /// <summary>
    /// Both dates are evaluated before the node name is checked, so an error in either argument is
    /// returned even when the name does not match; a null or different name gives null.
    /// </summary>
    private object EvaluateDate(FormulaNode3 node, EvalContext context)
    {
        object startValue = this.EvaluateValue2((FormulaNode3)node.qqd()[0], context);
        if (startValue is ErrorValue)
        {
            return startValue;
        }
        object endValue = this.EvaluateValue2((FormulaNode3)node.qqd()[1], context);
        if (endValue is ErrorValue)
        {
            return endValue;
        }
        DateTime start = (DateTime)startValue;
        DateTime end = (DateTime)endValue;
        string name = node.qqa();
        if (name == null || !(name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 11)))
        {
            return null;
        }
        DateTime[] holidays = null;
        if (node.qqd().Count >= 3)
        {
            object holidayValue = this.zuf((FormulaNode3)node.qqd()[2], context);
            holidayValue = ValueConverter.alep(holidayValue, context, this.Context.aely().ytl());
            if (holidayValue is ErrorValue)
            {
                return holidayValue;
            }
            holidays = (DateTime[])holidayValue;
        }
        return ArrayResolver.apty(start, end, holidays, this.Context.aely().ytl());
    }

    /// <summary>
    /// Takes a date serial and an optional type code, defaulting to 1, and passes the DateTime and
    /// code to ArrayResolver.apua.
    /// </summary>
    private object EvaluateDays(FormulaNode3 node, EvalContext context)
    {
        if (node.qqd() == null || node.qqd().Count < 1 || node.qqd().Count > 2)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 10) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 10) + context.tpl());
        }
        object value = this.zuf((FormulaNode3)node.qqd()[0], context);
        value = ValueConverter.alen(this.Context, value, true);
        if (value is ErrorValue)
        {
            return value;
        }
        DateTime date = DateConverter2.atwy((double)value, this.Context.aely().ytl());
        int type = 1;
        if (node.qqd().Count > 1)
        {
            value = this.zuf((FormulaNode3)node.qqd()[1], context);
            value = ValueConverter.alen(this.Context, value, true);
            if (value is ErrorValue)
            {
                return value;
            }
            type = (int)NumberConverter.jtg(value);
        }
        return ArrayResolver.apua(date, type);
    }

    /// <summary>
    /// Applies the numbered function through ArrayResolver.apty to a scalar or to every cell of an
    /// array, with exactly one argument allowed. The row width comes from the first row when it is
    /// an array, otherwise 1, so a column of scalars fills index 0 of each result row. Cell results
    /// are stored without an error check.
    /// </summary>
    private object EvaluateArrayFunction(FormulaNode3 node, EvalContext context, int function)
    {
        if (node.qqd() == null || node.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 3) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 3) + context.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object value = this.zuf(argument, context);
        if (value is Array)
        {
            Array rows = (Array)value;
            object row = rows.GetValue(0);
            object[][] result = new object[rows.Length][];
            int columnCount = 1;
            if (row is Array)
            {
                columnCount = ((Array)row).Length;
            }
            for (int i = 0; i < rows.Length; i++)
            {
                result[i] = new object[columnCount];
                row = rows.GetValue(i);
                if (row == null)
                {
                    continue;
                }
                if (row is Array)
                {
                    Array cells = (Array)row;
                    for (int j = 0; j < cells.Length; j++)
                    {
                        result[i][j] = ArrayResolver.apty(function, cells.GetValue(j), this.Context.aely());
                    }
                }
                else
                {
                    result[i][0] = ArrayResolver.apty(function, row, this.Context.aely());
                }
            }
            return result;
        }
        return ArrayResolver.apty(function, value, this.Context.aely());
    }

    /// <summary>
    /// Formats a number rounded to a count of decimals, 2 by default, with an optional third
    /// argument that, when true, selects a format without the comma.
    /// </summary>
    private object EvaluateText(FormulaNode3 node, EvalContext context)
    {
        if (node.qqd() == null || node.qqd().Count < 1 || node.qqd().Count > 3)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 15) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 15) + context.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object number = this.zuf(argument, context);
        number = ValueConverter.alen(number, this.Context.aely().ytl());
        if (number is ErrorValue)
        {
            return number;
        }
        object decimalsValue;
        if (node.qqd().Count > 1)
        {
            argument = (FormulaNode3)node.qqd()[1];
            decimalsValue = this.zuf(argument, context);
            // An empty second argument also falls back to 2 decimals.
            if (decimalsValue == null)
            {
                decimalsValue = 2.0;
            }
            else
            {
                decimalsValue = ValueConverter.alen(decimalsValue, this.Context.aely().ytl());
                if (decimalsValue is ErrorValue)
                {
                    return decimalsValue;
                }
            }
        }
        else
        {
            decimalsValue = 2.0;
        }
        int decimals = (int)NumberConverter.jtg(decimalsValue);
        // Negative decimals give a factor below 1, for example -2 gives 0.01, so rounding happens
        // to hundreds.
        double factor = Math.Pow(10.0, (double)decimals);
        double value = (double)number;
        double rounded;
        // Rounds half away from zero by shifting 0.5 before truncating to long: 1.25 with one
        // decimal gives 12.5 + 0.5 = 13, which becomes 1.3, and -1.25 gives -1.3.
        if (value > 0.0)
        {
            rounded = (long)(value * factor + 0.5) / factor;
        }
        else
        {
            rounded = (long)(value * factor - 0.5) / factor;
        }
        bool noGrouping = false;
        if (node.qqd().Count == 3)
        {
            argument = (FormulaNode3)node.qqd()[2];
            object flag = this.zuf(argument, context);
            // A null third argument makes the whole result null, while a value that is not a bool
            // leaves the comma format in use.
            if (flag == null)
            {
                return null;
            }
            if (flag is bool)
            {
                noGrouping = (bool)flag;
            }
        }
        if (noGrouping)
        {
            StringBuilder plainFormat = new StringBuilder(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 15));
            // A decimal point and one placeholder piece per decimal are added only when decimals
            // is positive; otherwise the number prints with no fractional part.
            if (decimals > 0)
            {
                plainFormat.Append(".");
                for (int i = 0; i < decimals; i++)
                {
                    plainFormat.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 15));
                }
            }
            return rounded.ToString(plainFormat.ToString());
        }
        // The format differs from the plain one only by the comma between the two pieces; the
        // decimal part is built the same way.
        StringBuilder groupedFormat = new StringBuilder(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 15) + "," + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 15));
        if (decimals > 0)
        {
            groupedFormat.Append(".");
            for (int i = 0; i < decimals; i++)
            {
                groupedFormat.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u048f", 15));
            }
        }
        return rounded.ToString(groupedFormat.ToString());
    }
}
