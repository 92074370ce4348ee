/*
 * Members of the partial class FormulaEvaluator2 that each take a FormulaNode and the CellValue8
 * being computed, get argument values by passing the children listed by rat() to aaqy, and turn
 * them into a number, string, array or ErrorValue. EvaluateDateValue2 and EvaluateTimeValue parse
 * text with DateTime.Parse and convert it through DateConverter.avft. The difference, day-count
 * and formatting members first coerce arguments with ValueConverter.amix and return any non-double
 * result unchanged. EvaluateJaggedArray and EvaluateNumberArray return null rather than an error
 * when a value is missing or has the wrong shape, and the array members that call them pass that
 * null on. Most members stop at the first ErrorValue they meet, so later arguments are not
 * evaluated.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator2
{
    /// <summary>
    /// Null yields 0.0 and an ErrorValue passes through. Non-string input, text DateTime.Parse
    /// rejects, or a serial at or below zero yields ErrorValue.Value.
    /// </summary>
    private object EvaluateDateValue2(FormulaNode node, CellValue8 cell)
    {
        FormulaNode argument = (FormulaNode)node.rat()[0];
        object value = this.aaqy(argument, cell);
        if (value == null)
            return 0.0;
        if (value is ErrorValue)
            return value;
        if (Type.GetTypeCode(value.GetType()) != TypeCode.String)
            return ErrorValue.Value;
        string text = (string)value;
        try
        {
            DateTime date = DateTime.Parse(text);
            // Math.Floor drops the time of day, so a parsed value whose serial is 45000.75 returns
            // 45000.
            double serial = Math.Floor(DateConverter.avft(date, this.Context.afnp().zqe()));
            if (serial <= 0.0)
                return ErrorValue.Value;
            return serial;
        }
        catch
        {
            return ErrorValue.Value;
        }
    }

    /// <summary>
    /// Uses the same validation and conversion as EvaluateDateValue2 but keeps only the time-of-day
    /// fraction of the serial.
    /// </summary>
    private object EvaluateTimeValue(FormulaNode node, CellValue8 cell)
    {
        FormulaNode argument = (FormulaNode)node.rat()[0];
        object value = this.aaqy(argument, cell);
        if (value == null)
            return 0.0;
        if (value is ErrorValue)
            return value;
        if (Type.GetTypeCode(value.GetType()) != TypeCode.String)
            return ErrorValue.Value;
        string text = (string)value;
        try
        {
            DateTime date = DateTime.Parse(text);
            double serial = DateConverter.avft(date, this.Context.afnp().zqe());
            if (serial <= 0.0)
                return ErrorValue.Value;
            // The serial is known to be positive here, so the int cast truncates like Floor:
            // 45000.75 becomes 45000.75 - 45000 = 0.75.
            return serial - (int)serial;
        }
        catch
        {
            return ErrorValue.Value;
        }
    }

    /// <summary>
    /// Start and end are coerced to serials first and any non-double result is returned as is. The
    /// unit must be a string, or the result is ErrorValue.Number. The unit is upper-cased and
    /// compared with strings from RecordTableEnumerator.b, choosing a day, month or year
    /// difference.
    /// </summary>
    private object EvaluateDateDif(FormulaNode node, CellValue8 cell)
    {
        int stringKey = 19;
        object startValue = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[0], cell), this.Context.afnp().zqe());
        if (!(startValue is double))
            return startValue;
        double startSerial = (double)startValue;
        object endValue = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[1], cell), this.Context.afnp().zqe());
        if (!(endValue is double))
            return endValue;
        double endSerial = (double)endValue;
        object unitValue = this.aaqy((FormulaNode)node.rat()[2], cell);
        if (unitValue == null)
            return ErrorValue.Number;
        if (!(unitValue is string))
            return ErrorValue.Number;
        string unit = ((string)unitValue).ToUpper();
        if (unit == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
        {
            // Ceiling rounds a partial day up, so a difference of 10.2 gives 11. A negative result
            // means the end lies before the start, and that gives ErrorValue.Number.
            double days = Math.Ceiling(endSerial - startSerial);
            if (days < 0.0)
                return ErrorValue.Number;
            return days;
        }
        if (unit == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
        {
            try
            {
                DateTime start = DateConverter.avft(startSerial, this.Context.afnp().zqe());
                DateTime end = DateConverter.avft(endSerial, this.Context.afnp().zqe());
                // Counts calendar months and removes one when the end day has not reached the
                // start day, e.g. 31 Jan to 15 Mar of one year gives 3 - 1 = 2, minus 1, so 1.
                int adjustment = end.Day < start.Day ? -1 : 0;
                return (double)((end.Year - start.Year) * 12 + end.Month - start.Month) + (double)adjustment;
            }
            catch
            {
                // A serial that DateConverter.avft cannot turn into a DateTime ends here as
                // ErrorValue.Value instead of throwing.
                return ErrorValue.Value;
            }
        }
        if (unit == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
        {
            try
            {
                DateTime start = DateConverter.avft(startSerial, this.Context.afnp().zqe());
                DateTime end = DateConverter.avft(endSerial, this.Context.afnp().zqe());
                int adjustment = 0;
                // A year counts only once the end reaches the start's month and day, e.g. 10 Jun
                // 2019 to 9 Jun 2021 gives 2, minus 1 because 10 > 9, so 1.
                if (start.Month > end.Month || (start.Month == end.Month && start.Day > end.Day))
                    adjustment = -1;
                return (double)(end.Year - start.Year) + (double)adjustment;
            }
            catch
            {
                return ErrorValue.Value;
            }
        }
        // A unit that matches none of the compared strings yields ErrorValue.Number.
        return ErrorValue.Number;
    }

    /// <summary>
    /// Always reads exactly three arguments, so the node must have at least three children. A null
    /// argument becomes 0.0 and the first ErrorValue is returned at once.
    /// </summary>
    private object EvaluateArgumentArray(FormulaNode node, CellValue8 cell)
    {
        object[] arguments = new object[3];
        for (int index = 0; index < 3; ++index)
        {
            FormulaNode argument = (FormulaNode)node.rat()[index];
            arguments[index] = this.aaqy(argument, cell);
            if (arguments[index] == null)
                arguments[index] = 0.0;
            else if (arguments[index] is ErrorValue)
                return arguments[index];
        }
        // The grid form is used only when the cell has a span and all three arguments are jagged
        // object arrays. Any other mix goes to ConvertDateParts.
        if (cell.HasSpan() && arguments[0] is object[][] && arguments[1] is object[][] && arguments[2] is object[][])
            return DateCalculations.BuildResultGrid(arguments, this.Context);
        return DateCalculations.ConvertDateParts(arguments, this.Context);
    }

    /// <summary>
    /// Coerces start and end to doubles. An optional third argument coerced to any non-zero number
    /// sets the european flag for DayCountConventions.DayCountBetween.
    /// </summary>
    private object EvaluateRound2(FormulaNode node, CellValue8 cell)
    {
        object startValue = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[0], cell), this.Context.afnp().zqe());
        if (!(startValue is double))
            return startValue;
        double start = (double)startValue;
        object endValue = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[1], cell), this.Context.afnp().zqe());
        if (!(endValue is double))
            return endValue;
        double end = (double)endValue;
        bool european = false;
        if (node.rat().Count > 2)
        {
            object methodValue = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[2], cell), this.Context.afnp().zqe());
            if (!(methodValue is double))
                return methodValue;
            if ((double)methodValue != 0.0)
                european = true;
        }
        return DayCountConventions.DayCountBetween(start, end, european, this.Context.afnp().zqe());
    }

    /// <summary>
    /// Decimals default to 2 and can be set by a second argument, truncated to an int. More than
    /// 127 decimals gives ErrorValue.Value.
    /// </summary>
    private object EvaluateFormatNumber(FormulaNode node, CellValue8 cell)
    {
        int stringKey = 0;
        int decimals = 2;
        object value = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[0], cell), this.Context.afnp().zqe());
        if (value is ErrorValue)
            return value;
        // The direct cast relies on amix returning a double whenever it returns no ErrorValue.
        double number = (double)value;
        if (node.rat().Count == 2)
        {
            object decimalsValue = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[1], cell), this.Context.afnp().zqe());
            if (decimalsValue is ErrorValue)
                return decimalsValue;
            decimals = (int)ValueConverter4.ToDouble(decimalsValue);
        }
        if (decimals > 127)
            return ErrorValue.Value;
        bool isNegative = false;
        // The sign is removed here so that only the absolute value is formatted, and negatives are
        // marked by the strings placed around it.
        if (number < 0.0)
        {
            isNegative = true;
            number = Math.Abs(number);
        }
        if (decimals < 0)
        {
            // Negative decimals round to tens, hundreds and so on: 1234 with -2 gives 1234 / 100 +
            // 0.5 = 12.84, cast to 12, times 100, so 1200.
            number = (int)(number / Math.Pow(10.0, (double)(-decimals)) + 0.5) * Math.Pow(10.0, (double)(-decimals));
            if (isNegative)
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + number.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + number.ToString();
        }
        string format;
        // The format is a prefix string followed by one '0' per decimal, so 3 decimals adds "000".
        // Zero decimals uses the prefix alone.
        if (decimals != 0)
            format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + new string('0', decimals);
        else
            format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        if (isNegative)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + number.ToString(format) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + number.ToString(format);
    }

    /// <summary>
    /// Returns null when the value is null or not an Array, otherwise the jagged double array that
    /// ValueConverter.amja builds from it.
    /// </summary>
    private double[][] EvaluateJaggedArray(FormulaNode node, CellValue8 cell)
    {
        object value = this.aaqy(node, cell);
        if (value == null)
            return null;
        if (!(value is Array))
            return null;
        double[][] result = ValueConverter.amja(value, this.Context.afnp().zqe());
        return result;
    }

    private double[] EvaluateNumberArray(FormulaNode node, CellValue8 cell)
    {
        object value = this.aaqy(node, cell);
        if (value == null)
            return null;
        // Any result of amiz that is not a double[] becomes null, so callers treat a failed
        // conversion and a missing value alike.
        value = ValueConverter.amiz(value, cell, this.Context.afnp().zqe(), true);
        if (!(value is double[]))
            return null;
        return (double[])value;
    }

    /// <summary>
    /// A null matrix from EvaluateJaggedArray gives null, not an ErrorValue. Otherwise the
    /// ArrayMath.afzy result is passed through amiz.
    /// </summary>
    private object EvaluateMatrixResult(FormulaNode node, CellValue8 cell)
    {
        FormulaNode argument = (FormulaNode)node.rat()[0];
        double[][] matrix = this.EvaluateJaggedArray(argument, cell);
        if (matrix == null)
            return null;
        return ValueConverter.amiz(ArrayMath.afzy(matrix));
    }

    /// <summary>
    /// Collects numbers from every non-null argument, then chooses the calculation by comparing the
    /// node's rau() name with strings from RecordTableEnumerator.b. A null name or one that matches
    /// nothing gives ErrorValue.Name.
    /// </summary>
    private object EvaluateMedian(FormulaNode node, CellValue8 cell)
    {
        int stringKey = 3;
        ArrayList values = new ArrayList();
        for (int index = 0; index < node.rat().Count; ++index)
        {
            FormulaNode argument = (FormulaNode)node.rat()[index];
            object value = this.aaqy(argument, cell);
            if (value == null)
                continue;
            // Nothing else in the loop adds to values, so every number gathered comes through this
            // call, and an ErrorValue from it stops the whole evaluation.
            value = ValueConverter.amiz(values, value, cell, this.Context.afnp().zqe());
            if (value is ErrorValue)
                return value;
        }
        double[] numbers = new double[values.Count];
        for (int index = 0; index < numbers.Length; ++index)
            numbers[index] = (double)values[index];
        string functionName = node.rau();
        if (functionName == null)
            return ErrorValue.Name;
        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            return ArrayCompare.ArrayGreatestCommonDivisor(numbers);
        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            return ArrayCompare.GeometricMean(numbers);
        if (functionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
        {
            // An empty list gives ErrorValue.Number.
            int count = values.Count;
            if (count == 0)
                return ErrorValue.Number;
            values.Sort();
            // After sorting, an odd count returns the middle item, e.g. 1, 3, 5 gives 3. An even
            // count averages the two middle items, e.g. 1, 2, 3, 4 gives (2 + 3) / 2 = 2.5.
            if (count % 2 != 0)
                return values[count / 2];
            double lower = (double)values[count / 2 - 1];
            double upper = (double)values[count / 2];
            return (lower + upper) / 2.0;
        }
        return ErrorValue.Name;
    }

    /// <summary>
    /// A null in either argument gives ErrorValue.Value. Mixing an array with a scalar gives
    /// ErrorValue.NotAvailable.
    /// </summary>
    private object EvaluateArrayLookup(FormulaNode node, CellValue8 cell)
    {
        FormulaNode firstNode = (FormulaNode)node.rat()[0];
        object first = this.aaqy(firstNode, cell);
        if (first == null)
            return ErrorValue.Value;
        FormulaNode secondNode = (FormulaNode)node.rat()[1];
        object second = this.aaqy(secondNode, cell);
        if (second == null)
            return ErrorValue.Value;
        if (first is Array)
        {
            if (!(second is Array))
                return ErrorValue.NotAvailable;
            Array firstArray = (Array)first;
            Array secondArray = (Array)second;
            // Arrays whose shapes differ by ArrayOperations.HaveSameShape give
            // ErrorValue.NotAvailable. CollectPairs then fills both lists or returns an error,
            // which is passed on.
            if (!ArrayOperations.HaveSameShape(firstArray, secondArray))
                return ErrorValue.NotAvailable;
            ArrayList firstValues = new ArrayList();
            ArrayList secondValues = new ArrayList();
            object error = ArrayOperations.CollectPairs(this.Context, firstArray, secondArray, firstValues, secondValues);
            if (error != null)
                return error;
            // At least two collected pairs are needed for ArrayMath.afzz. Fewer give
            // ErrorValue.DivisionByZero.
            if (firstValues.Count >= 2)
                return ArrayMath.afzz(firstValues, secondValues);
            return ErrorValue.DivisionByZero;
        }
        // For two scalars, only conversion errors are reported. Two values that both convert still
        // end in ErrorValue.DivisionByZero.
        first = ValueConverter.amix(first, this.Context.afnp().zqe());
        if (first is ErrorValue)
            return first;
        if (second is Array)
            return ErrorValue.NotAvailable;
        second = ValueConverter.amix(second, this.Context.afnp().zqe());
        if (second is ErrorValue)
            return second;
        return ErrorValue.DivisionByZero;
    }

    /// <summary>
    /// A null from either EvaluateNumberArray call is returned as null. Arrays of equal length go
    /// to ArrayMath.afzz, and unequal lengths give ErrorValue.NotAvailable.
    /// </summary>
    private object EvaluatePairwiseArrays(FormulaNode node, CellValue8 cell)
    {
        FormulaNode firstNode = (FormulaNode)node.rat()[0];
        double[] first = this.EvaluateNumberArray(firstNode, cell);
        if (first == null)
            return null;
        FormulaNode secondNode = (FormulaNode)node.rat()[1];
        double[] second = this.EvaluateNumberArray(secondNode, cell);
        if (second == null)
            return null;
        if (first.Length == second.Length)
            return ArrayMath.afzz(first, second);
        return ErrorValue.NotAvailable;
    }

    /// <summary>
    /// Both arguments are evaluated before any check, and nulls or ErrorValues are left for
    /// StatisticalFunctions.ConvertValue to handle.
    /// </summary>
    private object EvaluateBinaryOperation(FormulaNode node, CellValue8 cell)
    {
        object first = this.aaqy((FormulaNode)node.rat()[0], cell);
        object second = this.aaqy((FormulaNode)node.rat()[1], cell);
        return StatisticalFunctions.ConvertValue(first, second, this.Context.afnp());
    }
}
