/*
 * Evaluates a group of spreadsheet-style functions over parsed formula nodes. Each method
 * evaluates child nodes through EvaluateOperand2 and ValueConverter, and returns an ErrorValue as
 * soon as one appears rather than throwing. Date work goes through EvaluateOperand and
 * EvaluateOptionalNumber, which turn null operands into a date for 0 or into 0d before callers
 * shift or compare dates. The other methods number a weekday, apply one function cell by cell over
 * a nested array, format a rounded number as text, and truncate a number to a multiple. A wrong
 * count of child nodes throws a FormulaException.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Maps the weekday of a date to a number under a scheme picked by an optional second child
    /// node. DayOfWeek gives Sunday as 0 through Saturday as 6.
    /// </summary>
    private object EvaluateWeekday(FormulaNode node, EvaluationContext context)
    {
        // One or two child nodes are accepted; anything else, including a null list, throws
        // instead of returning an error value.
        if ((node.ᜃ() == null) || (node.ᜃ().Count < 1) || (node.ᜃ().Count > 2))
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 6) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 6) + context.ᝀ());
        }
        object value = this.EvaluateOperand2((FormulaNode) node.ᜃ()[0], context);
        value = ValueConverter.ᜁ(this.Engine, value, true);
        if (value is ErrorValue)
        {
            return value;
        }
        // The cast needs ValueConverter.ᜁ to yield a double whenever it does not yield an
        // ErrorValue.
        DateTime date = DateConverter.ᜀ((double) value, this.Engine.ᜧ().mdd());
        int day = (int) date.DayOfWeek;
        // Without a second child the scheme is 1, which the default at the end turns into Sunday 1
        // through Saturday 7.
        int returnType = 1;
        if (node.ᜃ().Count > 1)
        {
            value = this.EvaluateOperand2((FormulaNode) node.ᜃ()[1], context);
            value = ValueConverter.ᜁ(this.Engine, value, true);
            if (value is ErrorValue)
            {
                return value;
            }
            returnType = (int) NumberConverter2.ᜃ(value);
        }
        switch (returnType)
        {
            // Scheme 2 counts Monday as 1 through Saturday as 6, and moves Sunday from 0 to 7.
            case 2:
                if (day != 0)
                {
                    return (double) day;
                }
                return 7d;

            // Scheme 3 counts from Monday as 0; Sunday becomes -1 after the decrement and is
            // returned as 6.
            case 3:
                day--;
                if (day >= 0)
                {
                    return day;
                }
                return 6;

            // Schemes 11 to 16 shift the start by returnType % 10 minus 1, then lift non-positive
            // results by 7. For 12, Monday is 1 - 1 = 0 and becomes 7, Tuesday is 1, and Sunday is
            // -1 and becomes 6.
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
                day -= (returnType % 10) - 1;
                if (day > 0)
                {
                    return day;
                }
                day += 7;
                return day;
        }
        // Scheme 1 and every value not listed above, such as 0 or 17, fall through to Sunday 1
        // through Saturday 7.
        return (double) (day + 1);
    }

    /// <summary>
    /// Evaluates one child node and returns a DateTime, or the ErrorValue met on the way. A null
    /// operand becomes the DateTime that DateConverter.ᜀ gives for 0 rather than an error. Errors
    /// are checked before conversion, so an error operand never reaches ValueConverter.ᜁ.
    /// </summary>
    private object EvaluateOperand(FormulaNode node, EvaluationContext context)
    {
        object value = this.EvaluateOperand2(node, context);
        if (value == null)
        {
            return DateConverter.ᜀ(0d, this.Engine.ᜧ().mdd());
        }
        if (value is ErrorValue)
        {
            return value;
        }
        value = ValueConverter.ᜁ(this.Engine, value, false);
        if (value is ErrorValue)
        {
            return value;
        }
        return DateConverter.ᜀ((double) value, this.Engine.ᜧ().mdd());
    }

    /// <summary>
    /// Like EvaluateOperand, but stops at the converted number: null becomes 0d, and errors from
    /// evaluation or conversion are returned unchanged.
    /// </summary>
    private object EvaluateOptionalNumber(FormulaNode node, EvaluationContext context)
    {
        object value = this.EvaluateOperand2(node, context);
        if (value == null)
        {
            return 0d;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        return ValueConverter.ᜁ(this.Engine, value, false);
    }

    /// <summary>
    /// The first child is evaluated as a date before functionName is examined, so its error is
    /// returned even when no branch matches. A null or unmatched name yields null.
    /// </summary>
    private object EvaluateDateFunction(FormulaNode node, EvaluationContext context, string functionName)
    {
        object first = this.EvaluateOperand((FormulaNode) node.ᜃ()[0], context);
        if (first is ErrorValue)
        {
            return first;
        }
        DateTime date = (DateTime) first;
        object value = null;
        string name = functionName;
        if (name == null)
        {
            return null;
        }
        if (name == RecordTableEnumerator.b("", 3))
        {
            // DateTime.AddMonths keeps the day valid by clamping it to a shorter month's last day.
            // For example, January 31 plus 1 month gives the last day of February.
            int months = 0;
            value = this.EvaluateOptionalNumber((FormulaNode) node.ᜃ()[1], context);
            if (value is ErrorValue)
            {
                return value;
            }
            months = (int) NumberConverter2.ᜃ(value);
            return date.AddMonths(months);
        }
        if (name == RecordTableEnumerator.b("", 3))
        {
            int days = 0;
            value = this.EvaluateOptionalNumber((FormulaNode) node.ᜃ()[1], context);
            if (value is ErrorValue)
            {
                return value;
            }
            days = (int) NumberConverter2.ᜃ(value);
            // Holidays stay null unless a third child exists. That child is run through
            // ValueConverter.ᜀ, and any non-error result is cast to DateTime[] before being passed
            // with the date and day count.
            DateTime[] holidays = null;
            if (node.ᜃ().Count >= 3)
            {
                value = this.EvaluateOperand2((FormulaNode) node.ᜃ()[2], context);
                value = ValueConverter.ᜀ(value, context, this.Engine.ᜧ().mdd());
                if (value is ErrorValue)
                {
                    return value;
                }
                holidays = (DateTime[]) value;
            }
            return ArrayEvaluator.ᜀ(date, days, holidays);
        }
        return null;
    }

    /// <summary>
    /// Both dates are evaluated before node.ᜀ() is compared with the expected name, so an error in
    /// either date surfaces even when the name does not match. An optional third child supplies a
    /// DateTime[] passed with both dates to ArrayEvaluator.ᜀ.
    /// </summary>
    private object EvaluateWorkDays(FormulaNode node, EvaluationContext context)
    {
        object first = this.EvaluateOperand((FormulaNode) node.ᜃ()[0], context);
        if (first is ErrorValue)
        {
            return first;
        }
        object second = this.EvaluateOperand((FormulaNode) node.ᜃ()[1], context);
        if (second is ErrorValue)
        {
            return second;
        }
        DateTime startDate = (DateTime) first;
        DateTime endDate = (DateTime) second;
        object value = null;
        string name = node.ᜀ();
        if (name == null)
        {
            return null;
        }
        if (!(name == RecordTableEnumerator.b("", 11)))
        {
            return null;
        }
        DateTime[] holidays = null;
        if (node.ᜃ().Count >= 3)
        {
            value = this.EvaluateOperand2((FormulaNode) node.ᜃ()[2], context);
            value = ValueConverter.ᜀ(value, context, this.Engine.ᜧ().mdd());
            if (value is ErrorValue)
            {
                return value;
            }
            holidays = (DateTime[]) value;
        }
        return ArrayEvaluator.ᜀ(startDate, endDate, holidays, this.Engine.ᜧ().mdd());
    }

    /// <summary>
    /// Takes one or two children like EvaluateWeekday. The first becomes a DateTime and the
    /// optional second an int mode defaulting to 1; both go to ArrayEvaluator.ᜂ.
    /// </summary>
    private object EvaluateEndOfMonth(FormulaNode node, EvaluationContext context)
    {
        if ((node.ᜃ() == null) || (node.ᜃ().Count < 1) || (node.ᜃ().Count > 2))
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 17) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 17) + context.ᝀ());
        }
        object value = this.EvaluateOperand2((FormulaNode) node.ᜃ()[0], context);
        value = ValueConverter.ᜁ(this.Engine, value, true);
        if (value is ErrorValue)
        {
            return value;
        }
        DateTime date = DateConverter.ᜀ((double) value, this.Engine.ᜧ().mdd());
        int mode = 1;
        if (node.ᜃ().Count > 1)
        {
            value = this.EvaluateOperand2((FormulaNode) node.ᜃ()[1], context);
            value = ValueConverter.ᜁ(this.Engine, value, true);
            if (value is ErrorValue)
            {
                return value;
            }
            mode = (int) NumberConverter2.ᜃ(value);
        }
        return ArrayEvaluator.ᜂ(date, mode);
    }

    /// <summary>
    /// Applies ArrayEvaluator.ᜀ for functionId to a single operand, or to every cell of an array
    /// operand, returning a jagged object[][] with the same row count.
    /// </summary>
    private object EvaluateArrayElements(FormulaNode node, EvaluationContext context, int functionId)
    {
        if ((node.ᜃ() == null) || (node.ᜃ().Count != 1))
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 10) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 10) + context.ᝀ());
        }
        FormulaNode argument = (FormulaNode) node.ᜃ()[0];
        object value = this.EvaluateOperand2(argument, context);
        // A null or non-array value is handled once, and its result is returned directly rather
        // than wrapped in an array.
        if ((value == null) || !(value is Array))
        {
            return ArrayEvaluator.ᜀ(functionId, value, this.Engine.ᜧ());
        }
        Array rows = (Array) value;
        object row = rows.GetValue(0);
        // The column count comes from the first row only. A 3-row operand whose first row has 2
        // cells gives three rows of 2 slots, and a first row that is not an array gives one
        // column.
        object[][] results = new object[rows.Length][];
        int columnCount = 1;
        if (row is Array)
        {
            columnCount = ((Array) row).Length;
        }
        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
        {
            results[rowIndex] = new object[columnCount];
            row = rows.GetValue(rowIndex);
            // A null row keeps its newly made row of null slots.
            if (row == null)
            {
                continue;
            }
            if (row is Array)
            {
                Array cells = (Array) row;
                for (int columnIndex = 0; columnIndex < cells.Length; columnIndex++)
                {
                    results[rowIndex][columnIndex] = ArrayEvaluator.ᜀ(functionId, cells.GetValue(columnIndex), this.Engine.ᜧ());
                }
            }
            else
            {
                // A row that is not itself an array is treated as a single cell in column 0.
                results[rowIndex][0] = ArrayEvaluator.ᜀ(functionId, row, this.Engine.ᜧ());
            }
        }
        return results;
    }

    /// <summary>
    /// Rounds the first child to a count of decimals, 2 by default, and returns it as text. An
    /// optional boolean third child picks whether the text has group separators.
    /// </summary>
    private object EvaluateFixed(FormulaNode node, EvaluationContext context)
    {
        if ((node.ᜃ() == null) || (node.ᜃ().Count < 1) || (node.ᜃ().Count > 3))
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 16) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 16) + context.ᝀ());
        }
        FormulaNode argument = (FormulaNode) node.ᜃ()[0];
        object number = this.EvaluateOperand2(argument, context);
        number = ValueConverter.ᜁ(number, this.Engine.ᜧ().mdd());
        if (number is ErrorValue)
        {
            return number;
        }
        object decimals;
        // A missing or null second child gives 2 decimals. A negative count still applies to
        // rounding but adds no decimal places to the format.
        if (node.ᜃ().Count <= 1)
        {
            decimals = 2d;
        }
        else
        {
            argument = (FormulaNode) node.ᜃ()[1];
            decimals = this.EvaluateOperand2(argument, context);
            if (decimals == null)
            {
                decimals = 2d;
            }
            else
            {
                decimals = ValueConverter.ᜁ(decimals, this.Engine.ᜧ().mdd());
                if (decimals is ErrorValue)
                {
                    return decimals;
                }
            }
        }
        int decimalCount = (int) NumberConverter2.ᜃ(decimals);
        double factor = Math.Pow(10d, (double) decimalCount);
        double value = (double) number;
        double rounded;
        // Adding or subtracting 0.5 before truncating rounds halves away from zero. With one
        // decimal, 1.25 gives 12.5 + 0.5 = 13, so 1.3, and -1.25 gives -13, so -1.3.
        if (value > 0d)
        {
            rounded = Math.Truncate(value * factor + 0.5) / factor;
        }
        else
        {
            rounded = Math.Truncate(value * factor - 0.5) / factor;
        }
        bool noCommas = false;
        if (node.ᜃ().Count == 3)
        {
            argument = (FormulaNode) node.ᜃ()[2];
            object flag = this.EvaluateOperand2(argument, context);
            // A null third child makes the whole result null. A non-boolean third child is
            // ignored, and the grouped format is used.
            if (flag == null)
            {
                return null;
            }
            if (flag is bool)
            {
                noCommas = (bool) flag;
            }
        }
        if (noCommas)
        {
            // The format is built from RecordTableEnumerator.b pieces, plus a "." and one more
            // piece per decimal when the count is positive. ToString applies the current culture's
            // separators.
            StringBuilder format = new StringBuilder(RecordTableEnumerator.b("", 16));
            if (decimalCount > 0)
            {
                format.Append(".");
                for (int index = 0; index < decimalCount; index++)
                {
                    format.Append(RecordTableEnumerator.b("", 16));
                }
            }
            return rounded.ToString(format.ToString());
        }
        // The grouped variant puts "," between two pieces, followed by the same decimal part as
        // the ungrouped one.
        StringBuilder groupedFormat = new StringBuilder(RecordTableEnumerator.b("", 16) + "," + RecordTableEnumerator.b("", 16));
        if (decimalCount > 0)
        {
            groupedFormat.Append(".");
            for (int index = 0; index < decimalCount; index++)
            {
                groupedFormat.Append(RecordTableEnumerator.b("", 16));
            }
        }
        return rounded.ToString(groupedFormat.ToString());
    }

    /// <summary>
    /// Requires exactly two children, then returns the first number truncated toward zero to a
    /// multiple of the second.
    /// </summary>
    private object EvaluateMround(FormulaNode node, EvaluationContext context)
    {
        if (node.ᜃ().Count != 2)
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 4) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 4) + context.ᝀ());
        }
        FormulaNode numberNode = (FormulaNode) node.ᜃ()[0];
        object number = this.EvaluateOperand2(numberNode, context);
        // A null first child gives 0d, and zero is returned unchanged, both before the second
        // child is evaluated. In those cases an error in the second child is never reported.
        if (number == null)
        {
            return 0d;
        }
        number = ValueConverter.ᜁ(number, this.Engine.ᜧ().mdd());
        if (number is ErrorValue)
        {
            return number;
        }
        if ((double) number == 0d)
        {
            return number;
        }
        FormulaNode multipleNode = (FormulaNode) node.ᜃ()[1];
        object multiple = this.EvaluateOperand2(multipleNode, context);
        // A null or zero multiple gives ErrorValue.ᜀ, and a number and multiple of opposite sign
        // give ErrorValue.ᜅ.
        if (multiple == null)
        {
            return ErrorValue.ᜀ;
        }
        multiple = ValueConverter.ᜁ(multiple, this.Engine.ᜧ().mdd());
        if (multiple is ErrorValue)
        {
            return multiple;
        }
        double value = (double) number;
        double step = (double) multiple;
        if (step == 0d)
        {
            return ErrorValue.ᜀ;
        }
        if (value * step < 0d)
        {
            return ErrorValue.ᜅ;
        }
        // Truncation moves toward zero. With step 3, 7 gives Truncate(2.33) = 2, so 6, and 8 also
        // gives 6; -7 with step -3 gives -6.
        return Math.Truncate(value / step) * step;
    }
}
