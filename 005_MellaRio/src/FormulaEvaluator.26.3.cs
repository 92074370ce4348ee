internal partial class FormulaEvaluator
{
    /// <summary>
    /// Evaluates each argument into the slot of a five-element array that matches its position,
    /// then passes the five numbers to FinancialFunctions.CalculateLogRate. A null argument, or a
    /// value that is neither a string nor a double (a boolean, say), leaves its slot at 0.0.
    /// Missing trailing arguments therefore arrive as zero. The first ErrorValue is returned at
    /// once. Any string yields ErrorValue.ValueError, so later arguments are never evaluated.
    /// </summary>
    private object EvaluateWithFiveValues(FormulaNode node, EvaluationContext context)
    {
        double[] array0 = new double[5];

        for (int i = 0; i < node.GetArguments().Count; i++)
        {
            FormulaNode func = (FormulaNode)node.GetArguments()[i];
            object objectValue = EvaluateOperand2(func, context);
            if (objectValue == null)
                continue;
            if (objectValue is ErrorValue)
                return objectValue;

            switch (System.Type.GetTypeCode(objectValue.GetType()))
            {
                case System.TypeCode.String:
                    return ErrorValue.ValueError;
                case System.TypeCode.Double:
                    array0[i] = (double)objectValue;
                    break;
            }
        }
        return FinancialFunctions.CalculateLogRate(array0[0], array0[1], array0[2], array0[3], array0[4]);
    }

    /// <summary>
    /// Evaluates the arguments in order and adds each one's contribution to a single double.
    /// Booleans, dates, and strings that NameValidator.IsNumber accepts add 1. Doubles add their
    /// own value or 1, depending on their tokens. Arrays add ArrayFunctions.SumArray, error values
    /// add nothing, and other non-null values add 1. For example, true, "abc" and a double 5 whose
    /// first token is 23 give 1 + 0 + 5 = 6.
    /// </summary>
    private object SumNumericArguments(FormulaNode node, EvaluationContext context)
    {
        // The argument count must be between 1 and 255 before anything is evaluated. Otherwise a
        // FormulaException carries the workbook name and cell name in its message.
        if (node.GetArguments() == null || node.GetArguments().Count == 0 || node.GetArguments().Count > 255)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + context.GetWorksheet().GetBook().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + context.GetCellName());
        }
        double num = 0.0;
        for (int j = 0; j < node.GetArguments().Count; j++)
        {
            FormulaNode argument = (FormulaNode)node.GetArguments()[j];
            object result = EvaluateOperand2(argument, context);
            if (result == null)
            {
                continue;
            }
            System.TypeCode typeCode = System.Type.GetTypeCode(result.GetType());
            switch (typeCode)
            {
                case System.TypeCode.Boolean:
                case System.TypeCode.DateTime:
                    num += 1.0;
                    break;
                case System.TypeCode.String:
                    if (NameValidator.IsNumber((string)result))
                    {
                        num += 1.0;
                    }
                    break;
                case System.TypeCode.Double:
                    // A double from a node with no tokens is counted as 1 rather than added by
                    // value.
                    byte[] tokens = argument.GetTokens();
                    if (tokens == null || tokens.Length <= 0)
                    {
                        num += 1.0;
                        break;
                    }
                    // Only the leading token byte decides. A match with one of the listed codes
                    // adds the value itself, and any other code adds 1.
                    switch (tokens[0])
                    {
                        case 23:
                        case 24:
                        case 35:
                        case 36:
                        case 37:
                        case 45:
                        case 59:
                        case 67:
                        case 68:
                        case 69:
                        case 77:
                        case 91:
                        case 99:
                        case 100:
                        case 101:
                        case 109:
                        case 123:
                            num += (double)result;
                            break;
                        default:
                            num += 1.0;
                            break;
                    }
                    break;
                default:
                    // An ErrorValue is skipped here without stopping the loop.
                    // EvaluateWithFiveValues and ConcatenateText2 instead return the error.
                    if (result is System.Array)
                    {
                        num += ArrayFunctions.SumArray(result);
                    }
                    else if (!(result is ErrorValue))
                    {
                        num += 1.0;
                    }
                    break;
            }
        }
        return num;
    }

    /// <summary>
    /// Follows the same walk as SumNumericArguments, with these differences. Every string adds 1
    /// whatever its content. The token set that adds a double by value includes 44, 58, 76, 90, 108
    /// and 122 but not 23. Arrays add ArrayFunctions.CountNumbers. Other values, ErrorValue
    /// included, add nothing. For example, true, "abc" and a double 7 whose first token is 44 give
    /// 1 + 1 + 7 = 9.
    /// </summary>
    private object CountNumericArguments(FormulaNode node, EvaluationContext context)
    {
        if (node.GetArguments() == null || node.GetArguments().Count == 0 || node.GetArguments().Count > 255)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + context.GetWorksheet().GetBook().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + context.GetCellName());
        }
        double num = 0.0;
        for (int j = 0; j < node.GetArguments().Count; j++)
        {
            FormulaNode argument = (FormulaNode)node.GetArguments()[j];
            object result = EvaluateOperand2(argument, context);
            if (result == null)
            {
                continue;
            }
            System.TypeCode typeCode = System.Type.GetTypeCode(result.GetType());
            switch (typeCode)
            {
                case System.TypeCode.Boolean:
                case System.TypeCode.DateTime:
                case System.TypeCode.String:
                    num += 1.0;
                    break;
                case System.TypeCode.Double:
                    byte[] tokens = argument.GetTokens();
                    if (tokens == null || tokens.Length <= 0)
                    {
                        num += 1.0;
                        break;
                    }
                    switch (tokens[0])
                    {
                        case 24:
                        case 35:
                        case 36:
                        case 37:
                        case 44:
                        case 45:
                        case 58:
                        case 59:
                        case 67:
                        case 68:
                        case 69:
                        case 76:
                        case 77:
                        case 90:
                        case 91:
                        case 99:
                        case 100:
                        case 101:
                        case 108:
                        case 109:
                        case 122:
                        case 123:
                            num += (double)result;
                            break;
                        default:
                            num += 1.0;
                            break;
                    }
                    break;
                default:
                    if (result is System.Array)
                    {
                        num += ArrayFunctions.CountNumbers(result);
                    }
                    break;
            }
        }
        return num;
    }

    /// <summary>
    /// Reads only the first argument, so the node must have at least one. The result is 1.0 for a
    /// null value or an empty string, and the count from ArrayFunctions.CountBlanks for an array.
    /// Any other value, including a non-empty string, gives 0.0.
    /// </summary>
    private object ConvertToNumber(FormulaNode node, EvaluationContext context)
    {
        FormulaNode argument = (FormulaNode)node.GetArguments()[0];
        object value = EvaluateOperand2(argument, context);
        if (value == null)
        {
            return 1.0;
        }
        if (value is System.Array)
        {
            double count = ArrayFunctions.CountBlanks(value);
            return count;
        }
        if (!(value is string))
        {
            return 0.0;
        }
        if (((string)value).Length == 0)
        {
            return 1.0;
        }
        return 0.0;
    }

    /// <summary>
    /// Joins the text form of every argument in order, skipping nulls. The first ErrorValue is
    /// returned and the text built so far is discarded. Booleans become "1" or "0". Any other value
    /// uses its ToString. For example, true, "x" and 2.5 give "1x2.5".
    /// </summary>
    private object ConcatenateText2(FormulaNode node, EvaluationContext context)
    {
        FormulaNode argument;
        object value;
        System.TypeCode typeCode;
        System.Text.StringBuilder myStr = new System.Text.StringBuilder();
        int num = 0;
        for (num = 0; num < node.GetArguments().Count; num++)
        {
            argument = (FormulaNode)node.GetArguments()[num];
            value = EvaluateOperand2(argument, context);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            typeCode = System.Type.GetTypeCode(value.GetType());
            switch (typeCode)
            {
                case System.TypeCode.Boolean:
                    if ((bool)value)
                    {
                        myStr.Append("1");
                    }
                    else
                    {
                        myStr.Append("0");
                    }
                    break;
                case System.TypeCode.DateTime:
                    // A DateTime is turned into a serial number using the engine's 1904-date
                    // setting, so the same date appends a different number under the two systems.
                    // StringBuilder.Append(double) formats the number with the current culture.
                    double val = DateConverter.ToSerialNumber((System.DateTime)value, Engine.GetSettings().IsDate1904());
                    myStr.Append(val);
                    break;
                default:
                    myStr.Append(value.ToString());
                    break;
            }
        }
        return myStr.ToString();
    }

    /// <summary>
    /// Climbs the ancestors from the immediate parent up to the root. It returns true as soon as
    /// one is named with the string from RecordTableEnumerator.b with 7. The node's own name is
    /// never checked.
    /// </summary>
    private bool ContainsTextOperand(FormulaNode node)
    {
        for (FormulaNode parent = node.GetParent(); parent != null; parent = parent.GetParent())
        {
            string name = parent.GetName();
            if (name != null && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Requires exactly one argument and otherwise throws FormulaException. An argument with more
    /// than one token whose first token is 30 or 31 returns 1.0 without being evaluated; a
    /// single-token argument always goes on to evaluation.
    /// </summary>
    private object EvaluateArrayLength(FormulaNode node, EvaluationContext context)
    {
        if (node.GetArguments() == null || node.GetArguments().Count != 1)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.GetWorksheet().GetBook().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + context.GetCellName());
        }
        FormulaNode argument = (FormulaNode)node.GetArguments()[0];
        byte[] tokens = argument.GetTokens();
        if (tokens != null && tokens.Length > 1)
        {
            switch (tokens[0])
            {
                case 30:
                case 31:
                    return 1.0;
            }
        }
        object result = EvaluateOperand2(argument, context);
        if (result is ErrorValue)
        {
            return result;
        }
        // Array.Length counts every element across all dimensions, so a 3 by 4 array gives 12.0.
        if (result is System.Array)
        {
            System.Array array = (System.Array)result;
            return (double)array.Length;
        }
        // Past this point only a double is accepted, and it is returned unchanged. Any other type,
        // such as a string or boolean, gives ErrorValue.ValueError.
        if (System.Type.GetTypeCode(result.GetType()) != System.TypeCode.Double)
        {
            return ErrorValue.ValueError;
        }
        return result;
    }

    /// <summary>
    /// With no arguments, the result comes from the evaluation context. Without a context it is
    /// 1.0. When the node's name matches the string from RecordTableEnumerator.b with 0, the result
    /// is the context row plus one; otherwise it is the column plus one. So row 0 gives 1.0 and
    /// column 4 gives 5.0.
    /// </summary>
    private object EvaluateRowColumnNumber(FormulaNode node, EvaluationContext context)
    {
        if (node.GetArguments() == null || node.GetArguments().Count == 0)
        {
            if (context == null)
            {
                return 1.0;
            }
            if (node.GetName() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
            {
                return (double)(context.GetRow() + 1);
            }
            return (double)(context.GetColumn() + 1);
        }
        // More than one argument is rejected with the same FormulaException as the token check
        // below.
        if (node.GetArguments().Count > 1)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + context.GetWorksheet().GetBook().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + context.GetCellName());
        }
        FormulaNode argument = (FormulaNode)node.GetArguments()[0];
        byte[] tokens = argument.GetTokens();
        // Arguments whose first token is 23, 29, 30 or 31 are rejected before evaluation, using
        // the WrongArgumentCount code.
        if (tokens != null)
        {
            switch (tokens[0])
            {
                case 23:
                case 29:
                case 30:
                case 31:
                    throw new FormulaException(ErrorCode2.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + context.GetWorksheet().GetBook().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + context.GetCellName());
            }
        }
        // A double or an array is passed through as it stands, an ErrorValue is returned as is,
        // and any other type becomes ErrorValue.ValueError.
        object value = EvaluateOperand2(argument, context);
        if (value is ErrorValue)
        {
            return value;
        }
        System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
        if (typeCode == System.TypeCode.Double)
        {
            return value;
        }
        if (value is System.Array)
        {
            return value;
        }
        return ErrorValue.ValueError;
    }
}
