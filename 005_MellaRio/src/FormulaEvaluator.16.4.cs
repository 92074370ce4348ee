/*
 * Implements spreadsheet-style worksheet functions for remainder, rounding to a multiple, text
 * length, and left, right and middle text extraction, plus a hand-off to a separate evaluator.
 * Apart from the delegated one, each evaluator first checks its argument count and throws a
 * FormulaException on a mismatch. It then evaluates operands through EvaluateOperand2 and converts
 * them with ValueConverter using the engine's date system. Data problems are returned as
 * ErrorValue results rather than thrown. The countBytes flag switches the text functions to the
 * StringFunctions byte-based helpers.
 */
using System;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Calculate modulo value from record
    /// </summary>
    /// <param name="node">function record</param>
    /// <param name="context">function owner</param>
    /// <returns></returns>
    private object EvaluateModulo(FormulaNode node, EvaluationContext context)
    {
        // A wrong argument count is a structural error, so it is thrown; the message is the
        // owner's name in braces followed by the formula text.
        if (node.GetArguments() == null || node.GetArguments().Count != 2)
        {
            throw new FormulaException(ErrorCode2.Name, "{" + context.GetResult().GetOwner().GetName() + "}" + context.GetFormula());
        }
        FormulaNode argument = (FormulaNode)node.GetArguments()[0];
        object dividend = EvaluateOperand2(argument, context);
        argument = (FormulaNode)node.GetArguments()[1];
        object divisor = EvaluateOperand2(argument, context);
        // Empty operands are handled before conversion: the divisor is tested first, so two empty
        // operands give the divide-by-zero error, and only an empty dividend gives 0.
        if (divisor == null)
            return ErrorValue.DivZero;
        if (dividend == null)
            return 0d;
        dividend = ValueConverter.ToNumber(dividend, Engine.GetOptions().GetDateSystem());
        divisor = ValueConverter.ToNumber(divisor, Engine.GetOptions().GetDateSystem());
        // Any converted operand that is not a double, such as an error, becomes the result
        // unchanged; the dividend is checked first.
        if (!(dividend is double))
            return dividend;
        if (!(divisor is double))
            return divisor;
        double dividendValue = (double)dividend;
        double divisorValue = (double)divisor;
        // No double is smaller in magnitude than double.Epsilon except zero, so these tests match
        // only exact zero.
        if (Math.Abs(divisorValue) < double.Epsilon)
            return ErrorValue.DivZero;
        if (Math.Abs(dividendValue) < double.Epsilon)
            return 0d;
        // C# % gives the remainder the dividend's sign; when the signs differ, adding the divisor
        // moves it to the divisor's sign. Example: -7 mod 3 gives -7 % 3 = -1, then -1 + 3 = 2; 7
        // mod -3 gives 1 + (-3) = -2.
        double remainder = dividendValue % divisorValue;
        if (remainder != 0d && Math.Sign(dividendValue) != Math.Sign(divisorValue))
            remainder += divisorValue;
        return remainder;
    }

    /// <summary>
    /// Calculate value rounded to the nearest multiple from record
    /// </summary>
    /// <param name="node">function record</param>
    /// <param name="context">function owner</param>
    /// <returns></returns>
    private object EvaluateMRound(FormulaNode node, EvaluationContext context)
    {
        if (node.GetArguments() == null || node.GetArguments().Count != 2)
        {
            throw new FormulaException(ErrorCode2.Name, "{" + context.GetResult().GetOwner().GetName() + "}" + context.GetFormula());
        }
        FormulaNode argument = (FormulaNode)node.GetArguments()[0];
        object number = EvaluateOperand2(argument, context);
        number = ValueConverter.ToNumber(number, Engine.GetOptions().GetDateSystem());
        // Only ErrorValue results stop evaluation here; unlike the modulo evaluator, empty
        // operands get no separate handling.
        if (number is ErrorValue)
            return number;
        argument = (FormulaNode)node.GetArguments()[1];
        object multiple = ValueConverter.ToNumber(EvaluateOperand2(argument, context), Engine.GetOptions().GetDateSystem());
        if (multiple is ErrorValue)
            return multiple;
        double value = (double)number;
        double factor = (double)multiple;
        // A zero number or a zero multiple gives 0 before the sign test runs.
        if (value == 0d || factor == 0d)
            return 0d;
        // A negative product means the number and the multiple have opposite signs, which gives
        // the Num error.
        if (value * factor < 0d)
            return ErrorValue.Num;
        // The quotient is positive here, so adding 0.5 and truncating with the int cast rounds
        // halves up. Example: number 10 and multiple 3 give 3.333 + 0.5 = 3.833, which truncates
        // to 3, so the result is 9; number -10 and multiple -3 give -9.
        int quotient = (int)(value / factor + 0.5);
        return factor * quotient;
    }

    /// <summary>
    /// Calculate value by a dedicated evaluator
    /// </summary>
    /// <param name="node">function record</param>
    /// <param name="context">function owner</param>
    /// <returns></returns>
    private object EvaluateDelegated(FormulaNode node, EvaluationContext context)
    {
        // A new DelegatedEvaluator is built on every call from this evaluator and the engine, and
        // its result is returned as it is.
        DelegatedEvaluator evaluator = new DelegatedEvaluator(this, Engine);
        return evaluator.Evaluate(node, context);
    }

    /// <summary>
    /// Calculate text length from record
    /// </summary>
    /// <param name="node">function record</param>
    /// <param name="context">function owner</param>
    /// <param name="countBytes">count bytes instead of characters</param>
    /// <returns></returns>
    private object EvaluateMatrix(FormulaNode node, EvaluationContext context, bool countBytes)
    {
        if (node.GetArguments() == null || node.GetArguments().Count != 1)
        {
            throw new FormulaException(ErrorCode2.Name, "{" + context.GetResult().GetOwner().GetName() + "}" + context.GetFormula());
        }
        object value = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        // An empty operand has length 0.
        if (value == null)
            return 0d;
        if (value is ErrorValue)
            return value;
        // An array is read as an array of row arrays, and the result is a jagged array of the same
        // shape. A null row leaves that result row null, and a null cell counts as 0. Every other
        // cell is measured on its ToString text, in characters or in bytes.
        if (value is Array)
        {
            Array rows = (Array)value;
            object[][] results = new object[rows.Length][];
            for (int row = 0; row < rows.Length; row++)
            {
                Array cells = (Array)rows.GetValue(row);
                if (cells == null)
                    continue;
                results[row] = new object[cells.Length];
                for (int column = 0; column < cells.Length; column++)
                {
                    object cell = cells.GetValue(column);
                    if (cell == null)
                        results[row][column] = 0d;
                    else if (countBytes)
                        results[row][column] = (double)StringFunctions.GetByteLength(cell.ToString());
                    else
                        results[row][column] = (double)cell.ToString().Length;
                }
            }
            return results;
        }
        // A date is first turned into its serial number, so its length is taken from the number's
        // text and not from a formatted date.
        if (value is DateTime)
            value = DateConverter.ToSerialNumber((DateTime)value, Engine.GetOptions().GetDateSystem());
        // Other values are measured on their .NET string form; for example, a true boolean gives
        // "True", length 4.
        string text = value.ToString();
        if (countBytes)
            return (double)StringFunctions.GetByteLength(text);
        return (double)text.Length;
    }

    /// <summary>
    /// Calculate left part of text from record
    /// </summary>
    /// <param name="node">function record</param>
    /// <param name="context">function owner</param>
    /// <param name="countBytes">count bytes instead of characters</param>
    /// <returns></returns>
    private object EvaluateLeft(FormulaNode node, EvaluationContext context, bool countBytes)
    {
        if (node.GetArguments() == null || (node.GetArguments().Count != 1 && node.GetArguments().Count != 2))
        {
            throw new FormulaException(ErrorCode2.Name, "{" + context.GetResult().GetOwner().GetName() + "}" + context.GetFormula());
        }
        int argumentCount = node.GetArguments().Count;
        // With one argument the result is the first character, or "" for empty text; in byte mode
        // the one-argument LeftBytes overload decides the result.
        if (argumentCount == 1)
        {
            object single = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
            single = ValueConverter.GetValue(single);
            if (single is ErrorValue)
                return single;
            string singleText = single.ToString();
            if (countBytes)
                return StringFunctions.LeftBytes(singleText);
            if (singleText.Length > 0)
                return singleText.Substring(0, 1);
            return "";
        }
        object value = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        value = ValueConverter.GetValue(value);
        if (value is ErrorValue)
            return value;
        object length = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
        length = ValueConverter.ToNumber(length, Engine.GetOptions().GetDateSystem());
        if (length is ErrorValue)
            return length;
        string text = value.ToString();
        // The cast truncates toward zero, so a length of 2.9 takes 2 characters. In byte mode the
        // count goes to LeftBytes before the negative check, so that helper handles negative
        // counts.
        int count = (int)NumberConverter2.ToDouble(length);
        if (countBytes)
            return StringFunctions.LeftBytes(text, count);
        // A negative count gives the Value error, and a count at or past the end returns the whole
        // text; for example, a length of 5 on "abc" gives "abc".
        if (count < 0)
            return ErrorValue.Value;
        if (count >= text.Length)
            return text;
        return text.Substring(0, count);
    }

    /// <summary>
    /// Calculate right part of text from record
    /// </summary>
    /// <param name="node">function record</param>
    /// <param name="context">function owner</param>
    /// <param name="countBytes">count bytes instead of characters</param>
    /// <returns></returns>
    private object EvaluateRight(FormulaNode node, EvaluationContext context, bool countBytes)
    {
        if (node.GetArguments() == null || (node.GetArguments().Count != 1 && node.GetArguments().Count != 2))
        {
            throw new FormulaException(ErrorCode2.Name, "{" + context.GetResult().GetOwner().GetName() + "}" + context.GetFormula());
        }
        int argumentCount = node.GetArguments().Count;
        // With one argument the result is the last character, or "" for empty text; in byte mode
        // the one-argument RightBytes overload decides the result.
        if (argumentCount == 1)
        {
            object single = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
            single = ValueConverter.GetValue(single);
            if (single is ErrorValue)
                return single;
            string singleText = single.ToString();
            if (countBytes)
                return StringFunctions.RightBytes(singleText);
            if (singleText.Length > 0)
                return singleText.Substring(singleText.Length - 1, 1);
            return "";
        }
        object value = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        value = ValueConverter.GetValue(value);
        if (value is ErrorValue)
            return value;
        string text = (string)value;
        object length = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
        length = ValueConverter.ToNumber(length, Engine.GetOptions().GetDateSystem());
        if (length is ErrorValue)
            return length;
        int count = (int)NumberConverter2.ToDouble(length);
        if (countBytes)
            return StringFunctions.RightBytes(text, count);
        if (count < 0)
            return ErrorValue.Value;
        if (count >= text.Length)
            return text;
        // The substring starts count characters from the end; for example, "hello" with a count of
        // 3 starts at index 2 and gives "llo".
        return text.Substring(text.Length - count, count);
    }

    /// <summary>
    /// Calculate middle part of text from record
    /// </summary>
    /// <param name="node">function record</param>
    /// <param name="context">function owner</param>
    /// <param name="countBytes">count bytes instead of characters</param>
    /// <returns></returns>
    private object EvaluateMid(FormulaNode node, EvaluationContext context, bool countBytes)
    {
        if (node.GetArguments() == null || node.GetArguments().Count != 3)
        {
            throw new FormulaException(ErrorCode2.Name, "{" + context.GetResult().GetOwner().GetName() + "}" + context.GetFormula());
        }
        object value = EvaluateOperand2((FormulaNode)node.GetArguments()[0], context);
        object start = EvaluateOperand2((FormulaNode)node.GetArguments()[1], context);
        object length = EvaluateOperand2((FormulaNode)node.GetArguments()[2], context);
        // An empty start or length is checked before the text, so it gives the Value error even
        // when the text is also empty.
        if (start == null || length == null)
            return ErrorValue.Value;
        if (value == null)
            return "";
        if (value is ErrorValue)
            return value;
        string text;
        // A boolean text argument becomes an empty string whatever its value.
        if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
        {
            if ((bool)value)
                text = "";
            else
                text = "";
        }
        else
        {
            // An array is accepted only as a single cell. More than one row, or more than one cell
            // in the first row, gives the Value error, and an empty single cell gives "".
            if (value is Array)
            {
                Array values = (Array)value;
                if (values.Length > 1)
                    return ErrorValue.Value;
                values = (Array)values.GetValue(0);
                if (values.Length > 1)
                    return ErrorValue.Value;
                value = values.GetValue(0);
                if (value == null)
                    return "";
            }
            text = value.ToString();
        }
        start = ValueConverter.ToNumber(start, Engine.GetOptions().GetDateSystem());
        if (!(start is double))
            return start;
        // The start position is 1-based and becomes a 0-based index after truncation; for example,
        // a start of 1.7 becomes index 0. A start below 1 gives the Value error.
        int startIndex = (int)NumberConverter2.ToDouble(start) - 1;
        if (startIndex < 0)
            return ErrorValue.Value;
        length = ValueConverter.ToNumber(length, Engine.GetOptions().GetDateSystem());
        if (!(length is double))
            return length;
        int count = (int)NumberConverter2.ToDouble(length);
        if (count < 0)
            return ErrorValue.Value;
        // Byte mode passes the original 1-based start (startIndex + 1) to MidBytes.
        if (countBytes)
            return StringFunctions.MidBytes(text, startIndex + 1, count);
        // A start past the end gives "". A count that runs past the end returns the rest of the
        // text; for example, "abcdef" with start 5 and count 10 has startIndex 4, and 10 + 4 > 6,
        // so the result is "ef".
        if (startIndex >= text.Length)
            return "";
        if (count + startIndex > text.Length)
            return text.Substring(startIndex);
        return text.Substring(startIndex, count);
    }
}
