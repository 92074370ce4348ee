/*
 * Formula functions for a remainder, rounding to a multiple, a per-item text length or numeric
 * parse, and left, right and middle substrings, each with optional byte-based variants. Every
 * method first checks its argument count and throws a FormulaException naming the worksheet and
 * cell when the count is wrong. It then evaluates its argument nodes through EvaluateNode and
 * coerces them with ValueConverter, using the workbook's 1904 date setting. Any ErrorValue
 * produced along the way is returned as the result rather than thrown.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;

internal partial class FormulaEvaluator
{
    #region Method

    /// <summary>
    /// Computes a remainder whose sign follows the divisor. An empty divisor yields #DIV/0! and an
    /// empty dividend yields 0, checked in that order. The Epsilon tests only catch an exact zero,
    /// because double.Epsilon is the smallest positive double.
    /// </summary>
    private Object EvaluateNumeric(FormulaNode3 node, EvalContext context)
    {
        Object dividendValue;
        Object divisorValue;
        double dividend, divisor, remainder;

        #region Check Argument
        if (node.GetArguments() == null || node.GetArguments().Count != 2)
            throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 17)
                + context.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.b("wdl", 17) + context.GetCellName());
        #endregion

        #region Evalute Each Operand
        dividendValue = EvaluateNode((FormulaNode3)node.GetArguments()[0], context);
        divisorValue = EvaluateNode((FormulaNode3)node.GetArguments()[1], context);
        #endregion

        #region Compute
        if (divisorValue == null)
            return ErrorValue.DivisionByZero;
        if (dividendValue == null)
            return 0d;

        // Both operands are converted before either is checked, so a non-double dividend (an
        // error) wins over a non-double divisor.
        dividendValue = ValueConverter.ToNumber(dividendValue, Context.GetWorkbook().IsDate1904());
        divisorValue = ValueConverter.ToNumber(divisorValue, Context.GetWorkbook().IsDate1904());
        if (!(dividendValue is double))
            return dividendValue;
        if (!(divisorValue is double))
            return divisorValue;
        dividend = (double)dividendValue;
        divisor = (double)divisorValue;

        if (System.Math.Abs(divisor) < double.Epsilon)
            return ErrorValue.DivisionByZero;
        if (System.Math.Abs(dividend) < double.Epsilon)
            return 0d;
        // C#'s % keeps the dividend's sign. For -7 and 3 it gives -1, the signs differ, so 3 + -1
        // = 2, which matches -7 - 3*INT(-7/3) = -7 - 3*(-3).
        remainder = dividend % divisor;
        //In excel, the returned value = Dividend – Divisor * INT(Dividend/Divisor)
        if (System.Math.Sign(dividend) == System.Math.Sign(divisor) || remainder == 0d)
            return remainder;
        else
            return divisor + remainder;
        #endregion
    }

    /// <summary>
    /// Rounds a number to the nearest multiple, with halves going away from zero. A zero number or
    /// multiple gives 0, and opposite signs give #NUM!.
    /// </summary>
    private Object EvaluateMRound(FormulaNode3 node, EvalContext context)
    {
        Object numberValue;
        Object multipleValue;
        double number, multiple;
        int quotient;
        #region Check Argument
        if (node.GetArguments() == null || node.GetArguments().Count != 2)
            throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 17)
                + context.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.b("wdl", 17) + context.GetCellName());
        #endregion

        #region Evalute Each Operand
        numberValue = EvaluateNode((FormulaNode3)node.GetArguments()[0], context);
        numberValue = ValueConverter.ToNumber(numberValue, Context.GetWorkbook().IsDate1904());
        if (numberValue is ErrorValue)
            return numberValue;
        multipleValue = ValueConverter.ToNumber(EvaluateNode((FormulaNode3)node.GetArguments()[1], context), Context.GetWorkbook().IsDate1904());
        if (multipleValue is ErrorValue)
            return multipleValue;
        #endregion

        #region Compute
        // These casts rely on ToNumber producing either an ErrorValue, which has already been
        // returned, or a boxed double.
        number = (double)numberValue;
        multiple = (double)multipleValue;
        if (number == 0d || multiple == 0d)
            return 0d;
        if (number * multiple < 0d)
            return ErrorValue.Number;

        // The sign check above makes number/multiple positive, so truncating after adding 0.5
        // rounds half up. For 7 and 3: 2.33 + 0.5 gives 2, so the result is 6. For 4.5 and 3: 1.5
        // + 0.5 gives 2, so the result is 6.
        quotient = (int)(number / multiple + 0.5);
        return multiple * quotient;
        #endregion
    }

    /// <summary>
    /// Hands the node to a new ArrayFunctionEvaluator on each call, sharing this evaluator and its
    /// Context.
    /// </summary>
    private Object EvaluateViaHelper(FormulaNode3 node, EvalContext context)
    {
        ArrayFunctionEvaluator evaluator = new ArrayFunctionEvaluator(this, Context);
        return evaluator.Evaluate(node, context);
    }

    /// <summary>
    /// Maps a value, or each cell of a jagged array, to a double. When toNumber is false the double
    /// is the length of the value's text, so "abc" gives 3. When it is true, the text is parsed
    /// with StringUtil.ParseNumber. An empty value or an empty cell gives 0.
    /// </summary>
    private Object MapArrayToDoubles(FormulaNode3 node, EvalContext context, Boolean toNumber)
    {
        Object value;
        Array rows;
        Object[][] result;
        Array row;
        string text;
        #region Check Argument
        if (node.GetArguments() == null || node.GetArguments().Count != 1)
            throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 16)
                + context.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.b("vdl", 16) + context.GetCellName());
        #endregion

        #region Compute
        value = EvaluateNode((FormulaNode3)node.GetArguments()[0], context);
        if (value == null)
            return 0d;
        if (value is ErrorValue)
            return value;

        if (value is Array)
        {
            rows = (Array)value;
            result = new Object[rows.Length][];
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
            {
                // A null row is skipped and stays null in the result, so the result keeps the same
                // row count as the input.
                row = (Array)rows.GetValue(rowIndex);
                if (row == null)
                    continue;
                result[rowIndex] = new Object[row.Length];
                for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                {
                    value = row.GetValue(columnIndex);
                    if (value == null)
                        result[rowIndex][columnIndex] = 0d;
                    else if (!toNumber)
                        result[rowIndex][columnIndex] = (double)value.ToString().Length;
                    else
                        result[rowIndex][columnIndex] = (double)StringUtil.ParseNumber(value.ToString());
                }
            }
            return result;
        }

        // A DateTime at the top level becomes its serial number first, so its length or parse
        // comes from the serial's text. DateTime cells inside an array are not converted this way.
        if (value is System.DateTime)
            value = DateConverter2.ToOADate((System.DateTime)value, Context.GetWorkbook().IsDate1904());
        text = value.ToString();
        if (!toNumber)
            return (double)text.Length;
        else
            return (double)StringUtil.ParseNumber(text);
        #endregion
    }

    /// <summary>
    /// LEFT-style extraction. With one argument it returns the first character, or for useBytes the
    /// result of LeftBytes(text). With two arguments the count is truncated to an int, so 2.9
    /// becomes 2, and "Hello" with 2 gives "He".
    /// </summary>
    private Object EvaluateLeft(FormulaNode3 node, EvalContext context, Boolean useBytes)
    {
        int count;
        Object textValue;
        string text;
        Object countValue;
        int length;
        #region Check Argument
        if (node.GetArguments() == null || (node.GetArguments().Count != 1 && node.GetArguments().Count != 2))
            throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 15)
                + context.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.b("wdl", 15) + context.GetCellName());
        count = node.GetArguments().Count;
        if (count == 1)
        {
            textValue = EvaluateNode((FormulaNode3)node.GetArguments()[0], context);
            textValue = ValueConverter.ToText(textValue);
            if (textValue is ErrorValue)
                return textValue;
            text = textValue.ToString();
            if (useBytes)
                return StringUtil.LeftBytes(text);
            // An empty text is handled here because Substring(0, 1) would throw on it.
            if (text.Length <= 0)
                return "";
            return text.Substring(0, 1);
        }
        #endregion

        #region Compute
        textValue = EvaluateNode((FormulaNode3)node.GetArguments()[0], context);
        textValue = ValueConverter.ToText(textValue);
        if (textValue is ErrorValue)
            return textValue;

        countValue = EvaluateNode((FormulaNode3)node.GetArguments()[1], context);
        countValue = ValueConverter.ToNumber(countValue, Context.GetWorkbook().IsDate1904());
        if (countValue is ErrorValue)
            return countValue;

        text = textValue.ToString();
        length = (int)NumberConverter.ToDouble(countValue);
        // The byte path is taken before the negative-count check, so StringUtil.LeftBytes receives
        // negative counts unchanged.
        if (useBytes)
            return StringUtil.LeftBytes(text, length);
        if (length < 0)
            return ErrorValue.Value;
        // A count beyond the text returns the whole text instead of letting Substring throw.
        if (length >= text.Length)
            return text;
        return text.Substring(0, length);
        #endregion
    }

    /// <summary>
    /// RIGHT-style extraction, mirroring EvaluateLeft but taking characters from the end and using
    /// StringUtil.SubstringBytes for the byte path.
    /// </summary>
    private Object EvaluateRight(FormulaNode3 node, EvalContext context, Boolean useBytes)
    {
        int count;
        Object textValue;
        string text;
        Object countValue;
        int length;
        #region Check Argument
        if (node.GetArguments() == null || (node.GetArguments().Count != 1 && node.GetArguments().Count != 2))
            throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 14)
                + context.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.b("wdl", 14) + context.GetCellName());
        count = node.GetArguments().Count;
        if (count == 1)
        {
            textValue = EvaluateNode((FormulaNode3)node.GetArguments()[0], context);
            textValue = ValueConverter.ToText(textValue);
            if (textValue is ErrorValue)
                return textValue;
            text = textValue.ToString();
            if (useBytes)
                return StringUtil.SubstringBytes(text);
            if (text.Length <= 0)
                return "";
            return text.Substring(text.Length - 1, 1);
        }
        #endregion

        #region Compute
        textValue = EvaluateNode((FormulaNode3)node.GetArguments()[0], context);
        textValue = ValueConverter.ToText(textValue);
        if (textValue is ErrorValue)
            return textValue;

        // This direct cast assumes ToText returns a string whenever it does not return an
        // ErrorValue.
        text = (string)textValue;
        countValue = EvaluateNode((FormulaNode3)node.GetArguments()[1], context);
        countValue = ValueConverter.ToNumber(countValue, Context.GetWorkbook().IsDate1904());
        if (countValue is ErrorValue)
            return countValue;

        length = (int)NumberConverter.ToDouble(countValue);
        if (useBytes)
            return StringUtil.SubstringBytes(text, length);
        if (length < 0)
            return ErrorValue.Value;
        if (length >= text.Length)
            return text;
        // For "Hello" with a count of 3, this is Substring(2, 3), which gives "llo".
        return text.Substring(text.Length - length, length);
        #endregion
    }

    /// <summary>
    /// MID-style extraction with a 1-based start. An empty start or length gives #VALUE!, checked
    /// before an empty text, which gives "".
    /// </summary>
    private Object EvaluateMid(FormulaNode3 node, EvalContext context, Boolean useBytes)
    {
        Object textValue, startValue, lengthValue;
        string text;
        Array array;
        int start, length;

        #region Check Argument
        if (node.GetArguments() == null || node.GetArguments().Count != 3)
            throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 11)
                + context.GetCell().GetWorksheet().GetName() + RecordTableEnumerator.b("wdl", 11) + context.GetCellName());

        textValue = EvaluateNode((FormulaNode3)node.GetArguments()[0], context);
        startValue = EvaluateNode((FormulaNode3)node.GetArguments()[1], context);
        lengthValue = EvaluateNode((FormulaNode3)node.GetArguments()[2], context);
        if (startValue == null || lengthValue == null)
            return ErrorValue.Value;
        if (textValue == null)
            return "";
        if (textValue is ErrorValue)
            return textValue;
        #endregion

        // An array is accepted only when it holds a single row with a single cell, and the inner
        // cell is read from the first row. Anything larger gives #VALUE!.
        if (textValue is Array)
        {
            array = (Array)textValue;
            if (array.Length > 1)
                return ErrorValue.Value;
            array = (Array)array.GetValue(0);
            if (array.Length > 1)
                return ErrorValue.Value;
            textValue = array.GetValue(0);
            if (textValue == null)
                return "";
        }

        if (textValue is bool)
        {
            if ((bool)textValue)
                text = RecordTableEnumerator.b("", 11);
            else
                text = RecordTableEnumerator.b("", 11);
        }
        else
            text = textValue.ToString();

        startValue = ValueConverter.ToNumber(startValue, Context.GetWorkbook().IsDate1904());
        if (!(startValue is double))
            return startValue;
        // The start is converted to a 0-based index, so any start below 1 gives #VALUE!.
        start = (int)NumberConverter.ToDouble(startValue) - 1;
        if (start < 0)
            return ErrorValue.Value;

        lengthValue = ValueConverter.ToNumber(lengthValue, Context.GetWorkbook().IsDate1904());
        if (!(lengthValue is double))
            return lengthValue;
        length = (int)NumberConverter.ToDouble(lengthValue);

        // The byte path gets the 1-based start back and is taken before the negative-length check.
        if (useBytes)
            return StringUtil.SubstringBytes(text, start + 1, length);
        if (length < 0)
            return ErrorValue.Value;
        // For "Hello": a start of 2 with a length of 3 gives "ell", and a start of 4 with a length
        // of 10 clips to "lo". A start of 6 lies past the end and gives "".
        if (start >= text.Length)
            return "";
        if ((length + start) > text.Length)
            return text.Substring(start);
        return text.Substring(start, length);
    }

    #endregion
}
