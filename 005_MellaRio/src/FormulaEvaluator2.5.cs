/*
 * Evaluates a handful of formula operators for one cell: addition or negation, multiplication,
 * division, building a time of day from hour, minute and second, and cutting a number to a given
 * digit count. Most methods resolve each child node by its kind, through ReadCellValue,
 * EvaluateOperator or EvaluateFunctionCall, or through Evaluate, and pass the same cell down. An
 * error value from an operand is returned as it is. An empty operand usually counts as 0.
 * Jagged-array operands go to the ArrayOperations helpers, and dates become serial numbers using
 * the workbook's 1904 flag.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator2
{
    private object EvaluateArray2(FormulaNode node, CellValue8 cell)
    {
        // When the first argument flag is 4, the node's two children are added. Any other flag
        // takes the one-child negation path further down.
        if (node.GetArgumentFlags()[0] == 4)
        {
            FormulaNode left = (FormulaNode)node.GetChildren()[0];
            FormulaNode right = (FormulaNode)node.GetChildren()[1];
            // A child kind outside the three listed leaves its value null, and AddValues receives
            // that null unchanged.
            object leftValue;
            switch (left.GetKind())
            {
                case NodeKind.Reference:
                    leftValue = ReadCellValue(left, cell);
                    break;
                case NodeKind.Operator:
                    leftValue = EvaluateOperator(left, cell);
                    break;
                case NodeKind.Function:
                    leftValue = EvaluateFunctionCall(left, cell);
                    break;
                default:
                    leftValue = null;
                    break;
            }
            object rightValue;
            switch (right.GetKind())
            {
                case NodeKind.Reference:
                    rightValue = ReadCellValue(right, cell);
                    break;
                case NodeKind.Operator:
                    rightValue = EvaluateOperator(right, cell);
                    break;
                case NodeKind.Function:
                    rightValue = EvaluateFunctionCall(right, cell);
                    break;
                default:
                    rightValue = null;
                    break;
            }
            return ScalarOperators.AddValues(Context, leftValue, rightValue, false);
        }

        // For negation, a null result becomes 0 and errors pass through. Booleans map true to -1
        // and false to 0. Doubles and dates are multiplied by -1, and a string that passes
        // IsNumber is parsed and negated, so "2.5" gives -2.5.
        FormulaNode operand = (FormulaNode)node.GetChildren()[0];
        object value;
        switch (operand.GetKind())
        {
            case NodeKind.Reference:
                value = ReadCellValue(operand, cell);
                if (value == null)
                {
                    return 0d;
                }
                if (value is ErrorValue)
                {
                    return value;
                }
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        if ((bool)value)
                        {
                            return -1d;
                        }
                        return 0d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    case TypeCode.DateTime:
                        return -1d * DateConverter.ToSerialNumber((DateTime)value, Context.GetWorkbook().IsDate1904());
                    case TypeCode.String:
                        if (!NameValidator2.IsNumber((string)value))
                        {
                            return ErrorValue.Value;
                        }
                        return -1d * double.Parse((string)value);
                }
                // From a reference, any remaining type other than a jagged array is a value error.
                if (!(value is object[][]))
                {
                    return ErrorValue.Value;
                }
                // Negation runs on a copy, and the negated copy is what gets returned.
                object[][] rows = ArrayHelper.Clone((object[][])value);
                // Inside the copy, null items stay null, booleans become -1 or 0, and numbers and
                // dates are negated. Every other type, strings included, becomes a value error, so
                // a row {true, 3, "x"} becomes {-1, -3, error}.
                for (int row = 0; row < rows.Length; row++)
                {
                    object[] items = rows[row];
                    for (int column = 0; column < items.Length; column++)
                    {
                        object item = items[column];
                        if (item == null)
                        {
                            continue;
                        }
                        switch (Type.GetTypeCode(item.GetType()))
                        {
                            case TypeCode.Boolean:
                                items[column] = (bool)item ? -1d : 0d;
                                break;
                            case TypeCode.Double:
                                items[column] = -1d * (double)item;
                                break;
                            case TypeCode.DateTime:
                                items[column] = -1d * DateConverter.ToSerialNumber((DateTime)item, Context.GetWorkbook().IsDate1904());
                                break;
                            default:
                                items[column] = ErrorValue.Value;
                                break;
                        }
                    }
                }
                return rows;
            case NodeKind.Operator:
                value = EvaluateOperator(operand, cell);
                if (value == null)
                {
                    return 0d;
                }
                if (value is ErrorValue)
                {
                    return value;
                }
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        if ((bool)value)
                        {
                            return -1d;
                        }
                        return 0d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    case TypeCode.DateTime:
                        return -1d * DateConverter.ToSerialNumber((DateTime)value, Context.GetWorkbook().IsDate1904());
                    case TypeCode.String:
                        if (!NameValidator2.IsNumber((string)value))
                        {
                            return ErrorValue.Value;
                        }
                        return -1d * double.Parse((string)value);
                }
                // From an operator, an array result is accepted only when IsReferenceTerminal
                // holds for the operand; otherwise the result is a value error.
                if (!(value is object[][]) || !IsReferenceTerminal(operand))
                {
                    return ErrorValue.Value;
                }
                object[][] cells = ArrayHelper.Clone((object[][])value);
                for (int row = 0; row < cells.Length; row++)
                {
                    object[] items = cells[row];
                    for (int column = 0; column < items.Length; column++)
                    {
                        object item = items[column];
                        if (item == null)
                        {
                            continue;
                        }
                        switch (Type.GetTypeCode(item.GetType()))
                        {
                            case TypeCode.Boolean:
                                items[column] = (bool)item ? -1d : 0d;
                                break;
                            case TypeCode.Double:
                                items[column] = -1d * (double)item;
                                break;
                            case TypeCode.DateTime:
                                items[column] = -1d * DateConverter.ToSerialNumber((DateTime)item, Context.GetWorkbook().IsDate1904());
                                break;
                            default:
                                items[column] = ErrorValue.Value;
                                break;
                        }
                    }
                }
                return cells;
            // From a function, only booleans and doubles can be negated. Dates, strings and arrays
            // give a value error, unlike the reference and operator branches.
            case NodeKind.Function:
                value = EvaluateFunctionCall(operand, cell);
                if (value == null)
                {
                    return 0d;
                }
                if (value is ErrorValue)
                {
                    return value;
                }
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        if ((bool)value)
                        {
                            return -1d;
                        }
                        return 0d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    default:
                        return ErrorValue.Value;
                }
            // A child of any other kind yields null, not an error.
            default:
                return null;
        }
    }

    /// <summary>
    /// Multiplies the values of two children. Operands are fetched the same way as in the addition
    /// branch above.
    /// </summary>
    private object EvaluateMultiply(FormulaNode node, CellValue8 cell)
    {
        FormulaNode left = (FormulaNode)node.GetChildren()[0];
        FormulaNode right = (FormulaNode)node.GetChildren()[1];
        object leftValue;
        switch (left.GetKind())
        {
            case NodeKind.Reference:
                leftValue = ReadCellValue(left, cell);
                break;
            case NodeKind.Operator:
                leftValue = EvaluateOperator(left, cell);
                break;
            case NodeKind.Function:
                leftValue = EvaluateFunctionCall(left, cell);
                break;
            default:
                leftValue = null;
                break;
        }
        object rightValue;
        switch (right.GetKind())
        {
            case NodeKind.Reference:
                rightValue = ReadCellValue(right, cell);
                break;
            case NodeKind.Operator:
                rightValue = EvaluateOperator(right, cell);
                break;
            case NodeKind.Function:
                rightValue = EvaluateFunctionCall(right, cell);
                break;
            default:
                rightValue = null;
                break;
        }
        // A null left value counts as 0. An array on the left skips normalization and goes
        // straight to the pairwise helper with the right value still raw.
        if (leftValue == null)
        {
            leftValue = 0d;
        }
        else
        {
            if (leftValue is Array)
            {
                return ArrayOperations.ApplyPairwiseJagged(Context, leftValue, rightValue);
            }
            leftValue = ValueConverter.Normalize(leftValue, Context.GetWorkbook().IsDate1904());
        }
        // The left error check comes first, so a left error wins over a right error or an empty
        // right side.
        if (leftValue is ErrorValue)
        {
            return leftValue;
        }
        // An empty right side returns 0 at once, whatever the left value was.
        if (rightValue == null)
        {
            return 0d;
        }
        // An array on the right reaches the helper with the left side already normalized to a
        // scalar.
        if (rightValue is Array)
        {
            return ArrayOperations.ApplyPairwiseJagged(Context, leftValue, rightValue);
        }
        rightValue = ValueConverter.Normalize(rightValue, Context.GetWorkbook().IsDate1904());
        if (rightValue is ErrorValue)
        {
            return rightValue;
        }
        // Both casts expect Normalize to have produced doubles for scalars that are not errors.
        double product = (double)leftValue * (double)rightValue;
        // The bound is about decimal.MaxValue. Below it, the product is round-tripped through
        // decimal, and Convert.ToDecimal keeps 15 significant digits, so 0.1 * 3 gives 0.3 instead
        // of 0.30000000000000004. Larger products would overflow decimal, so they are returned
        // raw.
        if (Math.Abs(product) < 7.922816251426434E+28)
        {
            return (double)Convert.ToDecimal(product);
        }
        return product;
    }

    /// <summary>
    /// Divides the left child's value by the right child's value, with array operands handed to
    /// UpdateJaggedArrays.
    /// </summary>
    private object EvaluateAggregate(FormulaNode node, CellValue8 cell)
    {
        FormulaNode left = (FormulaNode)node.GetChildren()[0];
        FormulaNode right = (FormulaNode)node.GetChildren()[1];
        object leftValue;
        switch (left.GetKind())
        {
            case NodeKind.Reference:
                leftValue = ReadCellValue(left, cell);
                break;
            case NodeKind.Operator:
                leftValue = EvaluateOperator(left, cell);
                break;
            case NodeKind.Function:
                leftValue = EvaluateFunctionCall(left, cell);
                break;
            default:
                leftValue = null;
                break;
        }
        // An empty left side counts as 0. A left error returns before the right child is evaluated
        // at all.
        if (leftValue == null)
        {
            leftValue = 0d;
        }
        else if (leftValue is ErrorValue)
        {
            return leftValue;
        }
        object rightValue;
        switch (right.GetKind())
        {
            case NodeKind.Reference:
                rightValue = ReadCellValue(right, cell);
                break;
            case NodeKind.Operator:
                rightValue = EvaluateOperator(right, cell);
                break;
            case NodeKind.Function:
                rightValue = EvaluateFunctionCall(right, cell);
                break;
            default:
                rightValue = null;
                break;
        }
        // An empty right side is a divide-by-zero error, even when the left side is an array.
        if (rightValue == null)
        {
            return ErrorValue.DivideByZero;
        }
        if (rightValue is ErrorValue)
        {
            return rightValue;
        }
        // Only when neither side is an array does the scalar division run.
        if (leftValue is Array || rightValue is Array)
        {
            return ArrayOperations.UpdateJaggedArrays(Context, leftValue, rightValue);
        }
        return ScalarOperators.DivideValues(Context, leftValue, rightValue);
    }

    /// <summary>
    /// Turns hour, minute and second arguments into a fraction of a day.
    /// </summary>
    private object EvaluateTime(FormulaNode node, CellValue8 cell)
    {
        object[] parts = new object[3];
        for (int index = 0; index < 3; index++)
        {
            FormulaNode argument = (FormulaNode)node.GetChildren()[index];
            // Each argument is evaluated and normalized in order. The first error stops the loop,
            // so later arguments are never evaluated.
            parts[index] = Evaluate(argument, cell);
            parts[index] = ValueConverter.Normalize(parts[index], Context.GetWorkbook().IsDate1904());
            if (parts[index] is ErrorValue)
            {
                return parts[index];
            }
            // Doubles are truncated toward zero by the int cast. A date contributes only its hour,
            // minute or second, according to its position, and any other type is a value error.
            switch (Type.GetTypeCode(parts[index].GetType()))
            {
                case TypeCode.Double:
                    parts[index] = (int)ValueConverter4.ToDouble(parts[index]);
                    break;
                case TypeCode.DateTime:
                    switch (index)
                    {
                        case 0:
                            DateTime hourDate = (DateTime)parts[0];
                            parts[0] = hourDate.Hour;
                            break;
                        case 1:
                            DateTime minuteDate = (DateTime)parts[1];
                            parts[1] = minuteDate.Minute;
                            break;
                        case 2:
                            DateTime secondDate = (DateTime)parts[2];
                            parts[2] = secondDate.Second;
                            break;
                    }
                    break;
                default:
                    return ErrorValue.Value;
            }
        }
        int hours = (int)parts[0];
        int minutes = (int)parts[1];
        int seconds = (int)parts[2];
        // Overflow carries upward. For (25, 70, 130): seconds 130 adds 2 minutes for 72 and leaves
        // 10 seconds; 72 minutes adds an hour for 26 and leaves 12 minutes; 26 % 24 gives 2. The
        // result is (7200 + 720 + 10) / 86400, about 0.0918.
        minutes += seconds / 60;
        seconds %= 60;
        hours += minutes / 60;
        minutes %= 60;
        // Wrapping hours at 24 keeps non-negative input below one day. C# remainders keep the
        // dividend's sign, so (0, -1, 0) stays at -60 seconds, the result is negative, and the
        // method returns a Num error.
        hours %= 24;
        double result = (hours * 3600 + minutes * 60 + seconds) / 86400d;
        if (result < 0d)
        {
            return ErrorValue.Num;
        }
        return result;
    }

    /// <summary>
    /// Cuts a number toward zero at a given count of decimal digits; the count may be negative.
    /// </summary>
    private object EvaluateRound(FormulaNode node, CellValue8 cell)
    {
        int digits = 0;
        FormulaNode valueNode = (FormulaNode)node.GetChildren()[0];
        object value = Evaluate(valueNode, cell);
        value = ValueConverter.Normalize(value, Context.GetWorkbook().IsDate1904());
        if (value is ErrorValue)
        {
            return value;
        }
        object digitsValue = null;
        // The digit count is read only when there are exactly two children; otherwise it stays 0.
        if (node.GetChildren().Count == 2)
        {
            digitsValue = Evaluate((FormulaNode)node.GetChildren()[1], cell);
            digitsValue = ValueConverter.Normalize(digitsValue, Context.GetWorkbook().IsDate1904());
            if (digitsValue is ErrorValue)
            {
                return digitsValue;
            }
        }
        // The cast expects Normalize to have produced a double. Zero is returned unchanged before
        // any digit handling.
        double number = (double)value;
        if (number == 0d)
        {
            return number;
        }
        if (digitsValue != null)
        {
            // The digit count is truncated by the int cast, so 2.9 digits acts as 2.
            digits = (int)ValueConverter4.ToDouble(digitsValue);
        }
        // With zero digits, positives are floored and negatives ceilinged, so -3.7 gives -3.
        if (digits == 0)
        {
            if (number > 0d)
            {
                return Math.Floor(number);
            }
            return Math.Ceiling(number);
        }
        // Positive counts work on the invariant-culture text of the absolute value, taking the
        // decimal digits as written. For 2.675 with 2 digits, the text is "2.675" and the point is
        // at 1, so the result is 2 + 6/10 + 7/100 = 2.67.
        if (digits > 0)
        {
            double absolute = Math.Abs(number);
            string text = absolute.ToString(CultureInfo.InvariantCulture);
            // Text in exponent form skips the digit walk and falls through to the scaling path
            // below.
            if (text.IndexOf('E') == -1)
            {
                int point = text.IndexOf('.');
                // With no decimal point, or fewer written decimals than requested, the number is
                // returned unchanged. For 1.5 with 3 digits, 1 + 3 >= 3, so the result is 1.5.
                if (point == -1 || point + digits >= text.Length)
                {
                    return number;
                }
                double truncated = Math.Floor(absolute);
                double divisor = 10d;
                for (int position = 1; position <= digits; position++)
                {
                    truncated += (text[position + point] - '0') / divisor;
                    divisor *= 10d;
                }
                if (number > 0d)
                {
                    return truncated;
                }
                return -truncated;
            }
        }
        // Scaling handles negative counts and exponent-form text. For 1234.5 with -2, the scale is
        // 0.01, the floor of 12.345 is 12, and 12 / 0.01 rounded to 0 digits gives 1200.
        double scale = Math.Pow(10d, digits);
        // Math.Round rejects a negative digit count, so it is clamped to 0 after the scale has
        // been computed.
        if (digits < 0)
        {
            digits = 0;
        }
        if (number > 0d)
        {
            return Math.Round(Math.Floor(number * scale) / scale, digits);
        }
        return Math.Round(Math.Ceiling(number * scale) / scale, digits);
    }
}
