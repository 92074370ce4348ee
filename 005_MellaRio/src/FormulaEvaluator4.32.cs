/*
 * Evaluates one- and two-argument numeric spreadsheet functions: tangent, inverse and hyperbolic
 * trig, square root, exponent, logarithms, sign and absolute value. It also builds reference text
 * from row and column numbers. Most evaluators first check the formula node's child count, then
 * evaluate each child against the calling cell with EvaluateArgument. They pass the result through
 * ValueConverter.ToScalar with the workbook's UsesDate1904 setting before doing any arithmetic. A
 * wrong count throws FormulaException with WrongArgumentCount and a message that joins the
 * function label, workbook name and cell position with "!". Domain failures are returned as
 * ErrorValue.Num or Div0 values instead of being thrown.
 */
using System;

internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Returns the tangent of a double argument in radians; any other scalar, such as an error
    /// value, is returned unchanged, so errors propagate to the cell.
    /// </summary>
    private object EvaluateTan(RecordNode node, Cell4 cell)
    {
        RecordNode argument = null;
        object value = null;
        if (node.Children.Count == 1)
        {
            argument = node.Children[0] as RecordNode;
            value = EvaluateArgument(argument, cell);
            // The conversion runs before the type test, so the double check applies to the
            // converted value, not to the raw argument.
            value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
            if (value is double)
            {
                return Math.Tan((double)value);
            }
        }
        else
        {
            // Only exactly one child is accepted; zero or two children throw instead of returning
            // an error value.
            throw new FormulaException(ErrorCode3.WrongArgumentCount, "TAN!" + cell.GetWorksheet().GetWorkbook().GetName() + "!" + cell.FormatPosition());
        }
        return value;
    }

    /// <summary>
    /// Works like EvaluateTan: a double goes to Math.Tanh and any other value passes through. Tanh
    /// levels off at ±1 for large inputs, so no overflow check is needed.
    /// </summary>
    private object EvaluateTanh(RecordNode node, Cell4 cell)
    {
        RecordNode argument = null;
        object value = null;
        if (node.Children.Count == 1)
        {
            argument = node.Children[0] as RecordNode;
            value = EvaluateArgument(argument, cell);
            value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
            if (value is double)
            {
                return Math.Tanh((double)value);
            }
        }
        else
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, "TANH!" + cell.GetWorksheet().GetWorkbook().GetName() + "!" + cell.FormatPosition());
        }
        return value;
    }

    /// <summary>
    /// Computes inverse hyperbolic sine with the identity ln(x + sqrt(x² + 1)), which is defined
    /// for every real x; for x = 0 this gives ln(1) = 0.
    /// </summary>
    private object EvaluateAsinh(RecordNode node, Cell4 cell)
    {
        RecordNode argument = null;
        object value = null;
        double number = 0.0;
        if (node.Children.Count == 1)
        {
            argument = node.Children[0] as RecordNode;
            value = EvaluateArgument(argument, cell);
            value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
            if (value is double)
            {
                number = (double)value;
                return Math.Log(number + Math.Sqrt(number * number + 1.0));
            }
        }
        else
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, "ASINH!" + cell.GetWorksheet().GetWorkbook().GetName() + "!" + cell.FormatPosition());
        }
        return value;
    }

    /// <summary>
    /// Computes inverse hyperbolic cosine as ln(x + sqrt(x² − 1)) for x ≥ 1. The final return is
    /// reached only after the range check passes. Example: x = 1 gives ln(1 + 0) = 0.
    /// </summary>
    private object EvaluateAcosh(RecordNode node, Cell4 cell)
    {
        RecordNode argument = null;
        object value = null;
        double number = 0.0;
        if (node.Children.Count == 1)
        {
            argument = node.Children[0] as RecordNode;
            value = EvaluateArgument(argument, cell);
            value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
            if (!(value is double))
            {
                return value;
            }
            number = (double)value;
            // Below 1 the value under the square root goes negative, so ErrorValue.Num is returned
            // instead of letting NaN reach the cell.
            if (number < 1.0)
            {
                return ErrorValue.Num;
            }
        }
        else
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, "ACOSH!" + cell.GetWorksheet().GetWorkbook().GetName() + "!" + cell.FormatPosition());
        }
        return Math.Log(number + Math.Sqrt(number * number - 1.0));
    }

    /// <summary>
    /// Computes inverse hyperbolic tangent as ln((1 + x)/(1 − x))/2 for x strictly between −1 and
    /// 1. Example: x = 0.5 gives ln(1.5/0.5)/2 = ln(3)/2 ≈ 0.549.
    /// </summary>
    private object EvaluateAtanh(RecordNode node, Cell4 cell)
    {
        RecordNode argument = null;
        object value = null;
        double number = 0.0;
        if (node.Children.Count == 1)
        {
            argument = node.Children[0] as RecordNode;
            value = EvaluateArgument(argument, cell);
            value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
            if (!(value is double))
            {
                return value;
            }
            number = (double)value;
            // Both ends are excluded: at 1 the divisor is zero and at −1 the log argument is zero,
            // so either would produce an infinity.
            if (number <= -1.0 || number >= 1.0)
            {
                return ErrorValue.Num;
            }
        }
        else
        {
            // The message label here is ARCTANH, not ATANH.
            throw new FormulaException(ErrorCode3.WrongArgumentCount, "ARCTANH!" + cell.GetWorksheet().GetWorkbook().GetName() + "!" + cell.FormatPosition());
        }
        return Math.Log((1.0 + number) / (1.0 - number)) / 2.0;
    }

    /// <summary>
    /// Returns Math.Atan of a double argument, a value between −π/2 and π/2; non-double scalars
    /// pass through unchanged.
    /// </summary>
    private object EvaluateAtan(RecordNode node, Cell4 cell)
    {
        RecordNode argument = null;
        object value = null;
        double number = 0.0;
        if (node.Children.Count == 1)
        {
            argument = node.Children[0] as RecordNode;
            value = EvaluateArgument(argument, cell);
            value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
            if (value is double)
            {
                number = (double)value;
                return Math.Atan(number);
            }
        }
        else
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, "ATAN!" + cell.GetWorksheet().GetWorkbook().GetName() + "!" + cell.FormatPosition());
        }
        return value;
    }

    /// <summary>
    /// Reads x from the first child and y from the second, then calls Math.Atan2(y, x), so the
    /// order is reversed relative to the library call. Example: x = 1, y = 1 gives π/4 ≈ 0.785.
    /// </summary>
    private object EvaluateAtan2(RecordNode node, Cell4 cell)
    {
        RecordNode argument = null;
        object xValue = null;
        object yValue = null;
        // A null child list falls through to the same throw as a wrong count.
        if (node.Children != null)
        {
            if (node.Children.Count == 2)
            {
                argument = node.Children[0] as RecordNode;
                xValue = EvaluateArgument(argument, cell);
                xValue = ValueConverter.ToScalar(xValue, Context.GetWorkbook().UsesDate1904());
                // An error in x returns at once, so y is never evaluated in that case.
                if (xValue is ErrorValue)
                {
                    return xValue;
                }
                argument = node.Children[1] as RecordNode;
                yValue = EvaluateArgument(argument, cell);
                yValue = ValueConverter.ToScalar(yValue, Context.GetWorkbook().UsesDate1904());
                if (yValue is ErrorValue)
                {
                    return yValue;
                }
                // When both coordinates are zero there is no defined angle, so ErrorValue.Div0 is
                // returned. A single zero is accepted: x = 0, y = 1 gives π/2.
                if ((double)yValue == 0.0 && (double)xValue == 0.0)
                {
                    return ErrorValue.Div0;
                }
                return Math.Atan2((double)yValue, (double)xValue);
            }
        }
        throw new FormulaException(ErrorCode3.WrongArgumentCount, "ATAN2!" + cell.GetWorksheet().GetWorkbook().GetName() + "!" + cell.FormatPosition());
    }

    private object EvaluateSqrt(RecordNode node, Cell4 cell)
    {
        RecordNode argument = null;
        object value = null;
        if (node.Children.Count == 1)
        {
            argument = node.Children[0] as RecordNode;
            value = EvaluateArgument(argument, cell);
            value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
            if (!(value is double))
            {
                return value;
            }
            // A negative input returns ErrorValue.Num instead of the NaN that Math.Sqrt would
            // give.
            if ((double)value < 0.0)
            {
                return ErrorValue.Num;
            }
        }
        else
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, "SQRT!" + cell.GetWorksheet().GetWorkbook().GetName() + "!" + cell.FormatPosition());
        }
        return Math.Sqrt((double)value);
    }

    /// <summary>
    /// Raises e to the argument. Only ErrorValue results are passed through before the cast to
    /// double.
    /// </summary>
    private object EvaluateExp(RecordNode node, Cell4 cell)
    {
        RecordNode argument = null;
        object value = null;
        double number = 0.0;
        if (node.Children.Count == 1)
        {
            argument = node.Children[0] as RecordNode;
            value = EvaluateArgument(argument, cell);
            value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
            if (value is ErrorValue)
            {
                return value;
            }
            number = Math.Exp((double)value);
            // Inputs above about 709.8 exceed the double range, so Math.Exp returns positive
            // infinity and ErrorValue.Num is reported instead. Large negative inputs underflow to
            // 0, which is returned normally.
            if (double.IsInfinity(number))
            {
                return ErrorValue.Num;
            }
        }
        else
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, "EXP!" + cell.GetWorksheet().GetWorkbook().GetName() + "!" + cell.FormatPosition());
        }
        return number;
    }

    /// <summary>
    /// Natural logarithm; its error message label is LN.
    /// </summary>
    private object EvaluateLog(RecordNode node, Cell4 cell)
    {
        RecordNode argument = null;
        object value = null;
        double number = 0.0;
        if (node.Children.Count == 1)
        {
            argument = node.Children[0] as RecordNode;
            value = EvaluateArgument(argument, cell);
            value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
            if (value is ErrorValue)
            {
                return value;
            }
            number = (double)value;
            // Zero and negative inputs return ErrorValue.Num, so Math.Log never yields negative
            // infinity or NaN here.
            if (number <= 0.0)
            {
                return ErrorValue.Num;
            }
        }
        else
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, "LN!" + cell.GetWorksheet().GetWorkbook().GetName() + "!" + cell.FormatPosition());
        }
        return Math.Log(number);
    }

    /// <summary>
    /// Base-10 logarithm with the same rules as EvaluateLog: errors pass through and values ≤ 0
    /// give ErrorValue.Num. Example: 1000 gives 3.
    /// </summary>
    private object EvaluateLog10(RecordNode node, Cell4 cell)
    {
        RecordNode argument = null;
        object value = null;
        if (node.Children.Count == 1)
        {
            argument = node.Children[0] as RecordNode;
            value = EvaluateArgument(argument, cell);
            value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
            if (value is ErrorValue)
            {
                return value;
            }
            if ((double)value <= 0.0)
            {
                return ErrorValue.Num;
            }
        }
        else
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, "LOG10!" + cell.GetWorksheet().GetWorkbook().GetName() + "!" + cell.FormatPosition());
        }
        return Math.Log10((double)value);
    }

    /// <summary>
    /// Maps the argument to −1.0, 1.0 or 0.0 as a double. Negative zero compares equal to zero, so
    /// it yields 0.0.
    /// </summary>
    private object EvaluateSign(RecordNode node, Cell4 cell)
    {
        RecordNode argument = null;
        object value = null;
        double number = 0.0;
        if (node.Children.Count == 1)
        {
            argument = node.Children[0] as RecordNode;
            value = EvaluateArgument(argument, cell);
            value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
            if (value is ErrorValue)
            {
                return value;
            }
            number = (double)value;
            if (number < 0.0)
            {
                return -1.0;
            }
            if (number > 0.0)
            {
                return 1.0;
            }
            return 0.0;
        }
        else
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, "SIGN!" + cell.GetWorksheet().GetWorkbook().GetName() + "!" + cell.FormatPosition());
        }
    }

    /// <summary>
    /// Reads the first child directly without a count check. The raw argument skips ToScalar, so
    /// this method sorts out each kind of value itself.
    /// </summary>
    private object EvaluateAbs(RecordNode node, Cell4 cell)
    {
        TypeCode typeCode = TypeCode.Empty;
        RecordNode argument = node.Children[0] as RecordNode;
        object value = EvaluateArgument(argument, cell);
        // A null argument result counts as 0.
        if (value == null)
        {
            return 0.0;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        // Array arguments are handed whole to NestedArrayZalnenor.AbsoluteNestedDoubles together
        // with the evaluation context.
        if (value is Array)
        {
            return NestedArrayZalnenor.AbsoluteNestedDoubles(Context, value);
        }
        typeCode = Type.GetTypeCode(value.GetType());
        // Booleans map to 1.0 and 0.0, which are already non-negative.
        if (typeCode == TypeCode.Boolean)
        {
            if ((bool)value)
            {
                return 1.0;
            }
            return 0.0;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                {
                    return Math.Abs((double)value);
                }
            case TypeCode.DateTime:
                {
                    // A DateTime becomes its serial number under the workbook's date system before
                    // Math.Abs is applied.
                    return Math.Abs(DateConverter.ToSerialNumber((DateTime)value, Context.GetWorkbook().UsesDate1904()));
                }
            // Any other type, such as text, gives ErrorValue.Value.
            default:
                {
                    return ErrorValue.Value;
                }
        }
    }

    /// <summary>
    /// Builds reference text from a row number, a column number, an optional mode number and an
    /// optional sheet name. Row and column arrive 1-based and are converted to 0-based for
    /// DateConverter.ToCellReference. Absolute parts are then marked by editing the returned text.
    /// </summary>
    private object EvaluateTextTransform(RecordNode node, Cell4 cell)
    {
        int row = 0;
        int column = 0;
        bool rowAbsolute = false;
        bool columnAbsolute = false;
        RecordNode argument = null;
        object value = null;
        string sheetName = null;
        string text = null;
        int index = 0;
        argument = node.Children[0] as RecordNode;
        value = EvaluateArgument(argument, cell);
        value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
        if (value is ErrorValue)
        {
            return value;
        }
        // The cast truncates toward zero, so 2.9 becomes row 2, while 0.5 becomes 0 and fails the
        // check below.
        row = (int)ValueConverter3.ToDouble(value);
        if (row < 1)
        {
            return ErrorValue.Value;
        }
        argument = node.Children[1] as RecordNode;
        value = EvaluateArgument(argument, cell);
        value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
        if (value is ErrorValue)
        {
            return value;
        }
        column = (int)ValueConverter3.ToDouble(value);
        if (column < 1)
        {
            return ErrorValue.Value;
        }
        // Shifts the 1-based inputs to the 0-based indexes that ToCellReference takes, so row 3
        // and column 2 become 2 and 1.
        row--;
        column--;
        // With no third argument, both parts stay absolute, the same as mode 1.
        rowAbsolute = true;
        columnAbsolute = true;
        if (node.Children.Count > 2)
        {
            argument = node.Children[2] as RecordNode;
            value = EvaluateArgument(argument, cell);
            // A null result from a node whose first data byte is 22 is treated as mode 1.
            if (value == null && argument.Data[0] == 22)
            {
                value = 1.0;
            }
            else
            {
                value = ValueConverter.ToScalar(value, Context.GetWorkbook().UsesDate1904());
            }
            if (value is ErrorValue)
            {
                return value;
            }
            if (value != null)
            {
                // Modes 1 and 5 keep both parts absolute. Modes 2 and 6 make only the column
                // relative, 3 and 7 only the row, and 4 and 8 both. Mode 6, for example, leaves
                // rowAbsolute true and columnAbsolute false. Any other value, including 0 or 9,
                // gives ErrorValue.Value.
                switch ((int)ValueConverter3.ToDouble(value))
                {
                    case 1:
                    case 5:
                        {
                            break;
                        }
                    case 2:
                    case 6:
                        {
                            columnAbsolute = false;
                            break;
                        }
                    case 3:
                    case 7:
                        {
                            rowAbsolute = false;
                            break;
                        }
                    case 4:
                    case 8:
                        {
                            rowAbsolute = false;
                            columnAbsolute = false;
                            break;
                        }
                    default:
                        {
                            return ErrorValue.Value;
                        }
                }
            }
        }
        if (node.Children.Count > 3)
        {
            argument = node.Children[3] as RecordNode;
            EvaluateArgument(argument, cell);
        }
        if (node.Children.Count > 4)
        {
            // The fifth argument, converted to text, becomes the sheet name; a null result leaves
            // the text without a sheet prefix.
            value = EvaluateArgument(node.Children[4] as RecordNode, cell);
            if (value != null)
            {
                value = ValueConverter.ToText(value);
                if (value is ErrorValue)
                {
                    return value;
                }
                sheetName = (string)value;
                // Names flagged by NameValidator.NeedsQuotes are wrapped in the fixed marker
                // string on both sides.
                if (sheetName != null && NameValidator.NeedsQuotes(sheetName))
                {
                    sheetName = "00000000" + sheetName + "00000000";
                }
            }
        }
        text = DateConverter.ToCellReference(row, column);
        if (rowAbsolute)
        {
            // Marks the row as absolute by inserting "." before the first digit character found;
            // if the text has no digit, nothing is inserted.
            for (index = 0; index < text.Length; index++)
            {
                if (text[index] >= '0' && text[index] <= '9')
                {
                    text = text.Insert(index, ".");
                    break;
                }
            }
        }
        if (columnAbsolute)
        {
            // The marker prefix is added after the row scan on purpose. The marker is made of
            // digit characters, so adding it first would make the scan above insert "." at index
            // 0.
            text = text.Insert(0, "00000000");
        }
        // The sheet name is joined last, so none of its characters are ever scanned for digits.
        if (sheetName != null)
        {
            text = sheetName + "" + text;
        }
        return text;
    }
}
