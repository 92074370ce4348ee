/*
 * Evaluates five kinds of formula node for a cell: an addition-or-negation node, multiplication,
 * division, building a day fraction from hours, minutes and seconds, and truncation to a number of
 * digits. Each method resolves its child nodes by operand kind through ReadCellValue,
 * EvaluateFunction, EvaluateConstant or EvaluateOperand. It then coerces the results to numbers
 * with the workbook's date system and returns error values unchanged. Array operands go to
 * NestedArrayZalnenor, except in negation, which rewrites each element itself.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator3 {
    /// <summary>
    /// Does addition or unary minus depending on the node's first data byte. The unary minus result
    /// follows spreadsheet rules: empty is 0, true is -1 and false is 0, and dates become negated
    /// serial numbers.
    /// </summary>
    private object EvaluateNode(RecordNode node, Cell4 cell) {
        // A first data byte of 4 marks the two-operand form; both children are resolved
        // independently and WorksheetMath.Add does all coercion and error handling.
        if (node.Data[0] == 4) {
            RecordNode left = (RecordNode) node.Children[0];
            RecordNode right = (RecordNode) node.Children[1];
            object leftValue;
            switch (left.Kind) {
                case OperandKind2.Reference:
                    leftValue = ReadCellValue(left, cell);
                    break;
                case OperandKind2.Function:
                    leftValue = EvaluateFunction(left, cell);
                    break;
                case OperandKind2.Constant:
                    leftValue = EvaluateConstant(left, cell);
                    break;
                default:
                    leftValue = null;
                    break;
            }
            object rightValue;
            switch (right.Kind) {
                case OperandKind2.Reference:
                    rightValue = ReadCellValue(right, cell);
                    break;
                case OperandKind2.Function:
                    rightValue = EvaluateFunction(right, cell);
                    break;
                case OperandKind2.Constant:
                    rightValue = EvaluateConstant(right, cell);
                    break;
                default:
                    rightValue = null;
                    break;
            }
            return WorksheetMath.Add(ApplicationContext, leftValue, rightValue, false);
        }

        // Any other data byte is treated as unary minus, so only the first child is read.
        RecordNode operand = (RecordNode) node.Children[0];
        object value;
        TypeCode code;
        switch (operand.Kind) {
            case OperandKind2.Reference: {
                value = ReadCellValue(operand, cell);
                // An empty reference negates to 0 rather than null, so callers always get a number
                // here.
                if (value == null) {
                    return 0d;
                }
                if (value is ErrorValue) {
                    return value;
                }
                code = Type.GetTypeCode(value.GetType());
                // Booleans are turned into their negated numeric value directly, so TRUE gives -1
                // and FALSE gives 0.
                if (code == TypeCode.Boolean) {
                    return (bool) value ? -1d : 0d;
                }
                switch (code) {
                    case TypeCode.Double:
                        return -1d * (double) value;
                    case TypeCode.DateTime:
                        // Dates are negated as serial numbers, so the result depends on the
                        // workbook's date system.
                        return -1d * DateConverter.ToSerialNumber((DateTime) value, ApplicationContext.GetWorkbook().GetDateSystem());
                    case TypeCode.String:
                        // A scalar string is negated only when NameValidator accepts it as
                        // numeric; for example "12.5" gives -12.5, while "abc" gives the Value
                        // error.
                        if (!NameValidator.IsNumeric((string) value)) {
                            return ErrorValue.Value;
                        }
                        return -1d * double.Parse((string) value);
                }
                // Anything that is neither a handled scalar nor a jagged array becomes the Value
                // error.
                if (!(value is object[][])) {
                    return ErrorValue.Value;
                }
                // Elements are rewritten in the array returned by CopyJaggedArray rather than in
                // the value read from the reference.
                object[][] rows = ArrayHelper2.CopyJaggedArray((object[][]) value);
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
                    object[] row = rows[rowIndex];
                    for (int column = 0; column < row.Length; column++) {
                        object item = row[column];
                        // Empty elements stay null instead of becoming 0, unlike an empty scalar.
                        if (item == null) {
                            continue;
                        }
                        TypeCode itemCode = Type.GetTypeCode(item.GetType());
                        if (itemCode == TypeCode.Boolean) {
                            row[column] = (bool) item ? -1d : 0d;
                            continue;
                        }
                        switch (itemCode) {
                            case TypeCode.Double:
                                row[column] = -1d * (double) item;
                                break;
                            case TypeCode.DateTime:
                                row[column] = -1d * DateConverter.ToSerialNumber((DateTime) item, ApplicationContext.GetWorkbook().GetDateSystem());
                                break;
                            // Inside arrays, strings are not parsed as they are for scalars; every
                            // string or other type becomes the Value error in place.
                            default:
                                row[column] = ErrorValue.Value;
                                break;
                        }
                    }
                }
                return rows;
            }
            case OperandKind2.Function: {
                value = EvaluateFunction(operand, cell);
                if (value == null) {
                    return 0d;
                }
                if (value is ErrorValue) {
                    return value;
                }
                code = Type.GetTypeCode(value.GetType());
                if (code == TypeCode.Boolean) {
                    if ((bool) value) {
                        return -1d;
                    }
                    return 0d;
                }
                switch (code) {
                    case TypeCode.Double:
                        return -1d * (double) value;
                    case TypeCode.DateTime:
                        return -1d * DateConverter.ToSerialNumber((DateTime) value, ApplicationContext.GetWorkbook().GetDateSystem());
                    case TypeCode.String:
                        if (!NameValidator.IsNumeric((string) value)) {
                            return ErrorValue.Value;
                        }
                        return -1d * double.Parse((string) value);
                }
                if (!(value is object[][])) {
                    return ErrorValue.Value;
                }
                // An array returned by a function is negated only when IsSimpleReference approves
                // the operand; otherwise the whole result is the Value error.
                if (!IsSimpleReference(operand)) {
                    return ErrorValue.Value;
                }
                object[][] rows = ArrayHelper2.CopyJaggedArray((object[][]) value);
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
                    object[] row = rows[rowIndex];
                    for (int column = 0; column < row.Length; column++) {
                        object item = row[column];
                        if (item == null) {
                            continue;
                        }
                        TypeCode itemCode = Type.GetTypeCode(item.GetType());
                        if (itemCode == TypeCode.Boolean) {
                            row[column] = (bool) item ? -1d : 0d;
                            continue;
                        }
                        switch (itemCode) {
                            case TypeCode.Double:
                                row[column] = -1d * (double) item;
                                break;
                            case TypeCode.DateTime:
                                row[column] = -1d * DateConverter.ToSerialNumber((DateTime) item, ApplicationContext.GetWorkbook().GetDateSystem());
                                break;
                            default:
                                row[column] = ErrorValue.Value;
                                break;
                        }
                    }
                }
                return rows;
            }
            // Constants accept only booleans and doubles; a constant string or date gives the
            // Value error.
            case OperandKind2.Constant: {
                value = EvaluateConstant(operand, cell);
                if (value == null) {
                    return 0d;
                }
                if (value is ErrorValue) {
                    return value;
                }
                code = Type.GetTypeCode(value.GetType());
                if (code == TypeCode.Boolean) {
                    if ((bool) value) {
                        return -1d;
                    }
                    return 0d;
                }
                if (code == TypeCode.Double) {
                    return -1d * (double) value;
                }
                return ErrorValue.Value;
            }
            // An operand kind outside the three handled ones yields null instead of an error
            // value.
            default:
                return null;
        }
    }

    /// <summary>
    /// Multiplies two operands. An empty left side counts as 0, an empty right side returns 0, and
    /// an array on either side hands the raw pair to ZipNestedArrays.
    /// </summary>
    private object EvaluateMultiply(RecordNode node, Cell4 cell) {
        RecordNode left = (RecordNode) node.Children[0];
        RecordNode right = (RecordNode) node.Children[1];
        object leftValue;
        switch (left.Kind) {
            case OperandKind2.Reference:
                leftValue = ReadCellValue(left, cell);
                break;
            case OperandKind2.Function:
                leftValue = EvaluateFunction(left, cell);
                break;
            case OperandKind2.Constant:
                leftValue = EvaluateConstant(left, cell);
                break;
            default:
                leftValue = null;
                break;
        }
        object rightValue;
        switch (right.Kind) {
            case OperandKind2.Reference:
                rightValue = ReadCellValue(right, cell);
                break;
            case OperandKind2.Function:
                rightValue = EvaluateFunction(right, cell);
                break;
            case OperandKind2.Constant:
                rightValue = EvaluateConstant(right, cell);
                break;
            default:
                rightValue = null;
                break;
        }
        // The left side is checked before the right, so a left error is returned even when the
        // right operand is empty.
        if (leftValue == null) {
            leftValue = 0d;
        } else {
            // A left array is zipped before the right operand is converted, so the right operand
            // reaches ZipNestedArrays unconverted.
            if (leftValue is Array) {
                return NestedArrayZalnenor.ZipNestedArrays(ApplicationContext, leftValue, rightValue);
            }
            leftValue = ValueConverter.ConvertToNumber(leftValue, ApplicationContext.GetWorkbook().GetDateSystem());
        }
        if (leftValue is ErrorValue) {
            return leftValue;
        }
        // An empty right operand short-circuits to 0 whatever the left number was.
        if (rightValue == null) {
            return 0d;
        }
        if (rightValue is Array) {
            return NestedArrayZalnenor.ZipNestedArrays(ApplicationContext, leftValue, rightValue);
        }
        rightValue = ValueConverter.ConvertToNumber(rightValue, ApplicationContext.GetWorkbook().GetDateSystem());
        if (rightValue is ErrorValue) {
            return rightValue;
        }
        double product = (double) leftValue * (double) rightValue;
        // The limit is about the maximum decimal value. Smaller products go through
        // Convert.ToDecimal, which keeps at most 15 significant digits, so 0.1 * 3 comes back as
        // 0.3 instead of 0.30000000000000004. Larger products are returned as raw doubles because
        // the conversion would overflow.
        if (Math.Abs(product) < 7.922816251426434E+28) {
            return (double) Convert.ToDecimal(product);
        }
        return product;
    }

    /// <summary>
    /// Divides the left operand by the right. An empty left counts as 0, an empty right gives the
    /// DivisionByZero error, and arrays go to UpdateNestedArrays.
    /// </summary>
    private object EvaluateBinary2(RecordNode node, Cell4 cell) {
        RecordNode left = (RecordNode) node.Children[0];
        RecordNode right = (RecordNode) node.Children[1];
        object leftValue;
        switch (left.Kind) {
            case OperandKind2.Reference:
                leftValue = ReadCellValue(left, cell);
                break;
            case OperandKind2.Function:
                leftValue = EvaluateFunction(left, cell);
                break;
            case OperandKind2.Constant:
                leftValue = EvaluateConstant(left, cell);
                break;
            default:
                leftValue = null;
                break;
        }
        // A left error returns before the right child is evaluated at all.
        if (leftValue == null) {
            leftValue = 0d;
        } else if (leftValue is ErrorValue) {
            return leftValue;
        }
        object rightValue;
        switch (right.Kind) {
            case OperandKind2.Reference:
                rightValue = ReadCellValue(right, cell);
                break;
            case OperandKind2.Function:
                rightValue = EvaluateFunction(right, cell);
                break;
            case OperandKind2.Constant:
                rightValue = EvaluateConstant(right, cell);
                break;
            default:
                rightValue = null;
                break;
        }
        // An empty divisor is reported as division by zero before any conversion takes place.
        if (rightValue == null) {
            return ErrorValue.DivisionByZero;
        }
        if (rightValue is ErrorValue) {
            return rightValue;
        }
        // Array handling is checked only after both scalar error checks, so an error on either
        // side wins over array expansion.
        if (leftValue is Array || rightValue is Array) {
            return NestedArrayZalnenor.UpdateNestedArrays(ApplicationContext, leftValue, rightValue);
        }
        return WorksheetMath.Divide(ApplicationContext, leftValue, rightValue);
    }

    /// <summary>
    /// Builds a fraction of a day from three children taken as hours, minutes and seconds, and
    /// gives the Number error if the total is negative.
    /// </summary>
    private object EvaluateTimeFraction(RecordNode node, Cell4 cell) {
        object[] parts = new object[3];
        for (int index = 0; index < 3; index++) {
            RecordNode argument = (RecordNode) node.Children[index];
            parts[index] = EvaluateOperand(argument, cell);
            parts[index] = ValueConverter.ConvertToNumber(parts[index], ApplicationContext.GetWorkbook().GetDateSystem());
            if (parts[index] is ErrorValue) {
                return parts[index];
            }
            switch (Type.GetTypeCode(parts[index].GetType())) {
                case TypeCode.Double:
                    // Numbers are truncated toward zero by the int cast, so 2.9 hours counts as 2.
                    parts[index] = (int) ValueConverter3.ToDouble(parts[index]);
                    break;
                // A date argument contributes only the component matching its position: the hour
                // for the first child, the minute for the second and the second for the third.
                case TypeCode.DateTime:
                    DateTime time = (DateTime) parts[index];
                    switch (index) {
                        case 0:
                            parts[0] = time.Hour;
                            break;
                        case 1:
                            parts[1] = time.Minute;
                            break;
                        case 2:
                            parts[2] = time.Second;
                            break;
                    }
                    break;
                default:
                    return ErrorValue.Value;
            }
        }
        int hours = (int) parts[0];
        int minutes = (int) parts[1];
        int seconds = (int) parts[2];
        // Overflow carries upward with integer division. For example, 25 h, 90 min and 30 s
        // becomes 26 h 30 min 30 s, and then 2 h after the wrap, giving 9030 / 86400 ≈ 0.1045.
        minutes += seconds / 60;
        seconds %= 60;
        hours += minutes / 60;
        minutes %= 60;
        // Hours wrap at 24, so whole days are dropped and the result stays below 1 for
        // non-negative input.
        hours %= 24;
        double fraction = (hours * 3600 + minutes * 60 + seconds) / 86400d;
        // C# division and remainder keep the sign, so negative parts are not borrowed. For
        // example, -30 seconds stays -30 and makes the fraction negative.
        if (fraction < 0d) {
            return ErrorValue.Number;
        }
        return fraction;
    }

    /// <summary>
    /// Truncates a number toward zero to a given count of decimal places. The optional second child
    /// sets the count and defaults to 0; negative counts truncate to the left of the point.
    /// </summary>
    private object EvaluateRounding(RecordNode node, Cell4 cell) {
        int digits = 0;
        RecordNode argument = (RecordNode) node.Children[0];
        object value = EvaluateOperand(argument, cell);
        value = ValueConverter.ConvertToNumber(value, ApplicationContext.GetWorkbook().GetDateSystem());
        if (value is ErrorValue) {
            return value;
        }
        object digitsValue = null;
        // The digit count is read only when exactly two children are present; otherwise digits
        // stays 0.
        if (node.Children.Count == 2) {
            digitsValue = EvaluateOperand((RecordNode) node.Children[1], cell);
            digitsValue = ValueConverter.ConvertToNumber(digitsValue, ApplicationContext.GetWorkbook().GetDateSystem());
            if (digitsValue is ErrorValue) {
                return digitsValue;
            }
        }
        double number = (double) value;
        // Zero is returned at once, before the digit count is converted to an int.
        if (number == 0d) {
            return number;
        }
        if (digitsValue != null) {
            digits = (int) ValueConverter3.ToDouble(digitsValue);
        }
        // With no decimal places, Floor for positives and Ceiling for negatives both cut toward
        // zero, so -2.7 gives -2.
        if (digits == 0) {
            if (number > 0d) {
                return Math.Floor(number);
            }
            return Math.Ceiling(number);
        }
        if (digits > 0) {
            double magnitude = Math.Abs(number);
            string text = magnitude.ToString((IFormatProvider) CultureInfo.InvariantCulture);
            // For positive digits, decimals are taken from the invariant-culture text to avoid
            // binary rounding. For example, 3.14159 with 2 digits gives 3 + 1/10 + 4/100 = 3.14,
            // and the sign is restored afterwards.
            if (text.IndexOf('E') == -1) {
                int point = text.IndexOf('.');
                if (point == -1) {
                    return number;
                }
                // If the text has no more decimals than requested, such as "2.5" with 3 digits,
                // the number is already truncated and is returned as is.
                if (point + digits >= text.Length) {
                    return number;
                }
                double result = Math.Floor(magnitude);
                double divisor = 10d;
                for (int position = 1; position <= digits; position++) {
                    result += (text[position + point] - '0') / divisor;
                    divisor *= 10d;
                }
                if (number > 0d) {
                    return result;
                }
                return -result;
            }
        }
        // This path handles negative digit counts and exponent-form text. For example, 1234.5 with
        // -2 digits gives scale 0.01, and Floor(12.345) / 0.01 = 1200.
        double scale = Math.Pow(10d, digits);
        // Math.Round rejects a negative digit count, so it is clamped to 0 after the scale has
        // been computed; the final Round only cleans up the floating-point error left by the
        // division.
        if (digits < 0) {
            digits = 0;
        }
        if (number > 0d) {
            return Math.Round(Math.Floor(number * scale) / scale, digits);
        }
        return Math.Round(Math.Ceiling(number * scale) / scale, digits);
    }
}
