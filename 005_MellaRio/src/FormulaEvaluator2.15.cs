internal partial class FormulaEvaluator2
{
    /// <summary>
    /// All five numeric helpers follow the same pattern: check the operand count, then convert each
    /// operand to a number using the workbook's culture. The first result that is not a double is
    /// returned unchanged, so a failing first operand stops the call before the second operand is
    /// evaluated. Only when every operand is a double are the values passed to
    /// StatisticalFunctions.
    /// </summary>
    private object EvaluateBinaryNumeric(FormulaNode node, CellValue8 cell)
    {
        // A wrong operand count is thrown as a RecordException rather than returned as a cell
        // value. The message names the function the sheet reports as current and gives the cell's
        // address.
        if (node.GetOperands() == null || node.GetOperands().Count != 2)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, (("Invalid numbers of operand of " + cell.Sheet().GetCurrentFunction().GetName()) + " function. ") + cell.ToAddress());
        }
        object firstValue = ValueConverter.ToNumber(this.EvaluateNode((FormulaNode)node.GetOperands()[0x0], cell), this.Context.GetWorkbook().GetCulture());
        if (!(firstValue is double))
        {
            // Whatever ToNumber gives back that is not a double, such as an error value, goes
            // straight to the caller.
            return firstValue;
        }
        double first = (double)firstValue;
        double second = 0.0;
        object secondValue = ValueConverter.ToNumber(this.EvaluateNode((FormulaNode)node.GetOperands()[1], cell), this.Context.GetWorkbook().GetCulture());
        if (!(secondValue is double))
        {
            return secondValue;
        }
        second = (double)secondValue;
        return StatisticalFunctions.EvaluateWithGammaTerm(first, second);
    }

    /// <summary>
    /// This follows the same flow and short-circuit order as EvaluateBinaryNumeric. Only the final
    /// StatisticalFunctions call differs.
    /// </summary>
    private object EvaluateBinaryOperator(FormulaNode node, CellValue8 cell)
    {
        if (node.GetOperands() == null || node.GetOperands().Count != 2)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, (("Invalid numbers of operand of " + cell.Sheet().GetCurrentFunction().GetName()) + " function. ") + cell.ToAddress());
        }
        object firstValue = ValueConverter.ToNumber(this.EvaluateNode((FormulaNode)node.GetOperands()[0x0], cell), this.Context.GetWorkbook().GetCulture());
        if (!(firstValue is double))
        {
            return firstValue;
        }
        double first = (double)firstValue;
        double second = 0.0;
        object secondValue = ValueConverter.ToNumber(this.EvaluateNode((FormulaNode)node.GetOperands()[1], cell), this.Context.GetWorkbook().GetCulture());
        if (!(secondValue is double))
        {
            return secondValue;
        }
        second = (double)secondValue;
        return StatisticalFunctions.EvaluateWithUpperBound(first, second);
    }

    /// <summary>
    /// This has the same two-operand flow again and ends in EvaluateTwoDoubles.
    /// </summary>
    private object EvaluateComparison(FormulaNode node, CellValue8 cell)
    {
        if (node.GetOperands() == null || node.GetOperands().Count != 2)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, (("Invalid numbers of operand of " + cell.Sheet().GetCurrentFunction().GetName()) + " function. ") + cell.ToAddress());
        }
        object firstValue = ValueConverter.ToNumber(this.EvaluateNode((FormulaNode)node.GetOperands()[0x0], cell), this.Context.GetWorkbook().GetCulture());
        if (!(firstValue is double))
        {
            return firstValue;
        }
        double first = (double)firstValue;
        double second = 0.0;
        object secondValue = ValueConverter.ToNumber(this.EvaluateNode((FormulaNode)node.GetOperands()[1], cell), this.Context.GetWorkbook().GetCulture());
        if (!(secondValue is double))
        {
            return secondValue;
        }
        second = (double)secondValue;
        return StatisticalFunctions.EvaluateTwoDoubles(first, second);
    }

    /// <summary>
    /// This is the three-operand version. Operands are evaluated and converted left to right, and
    /// the first non-double ends the call, so the operands after it are never evaluated.
    /// </summary>
    private object EvaluateTernaryNumeric(FormulaNode node, CellValue8 cell)
    {
        if (node.GetOperands() == null || node.GetOperands().Count != 3)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, (("Invalid numbers of operand of " + cell.Sheet().GetCurrentFunction().GetName()) + " function. ") + cell.ToAddress());
        }
        object firstValue = ValueConverter.ToNumber(this.EvaluateNode((FormulaNode)node.GetOperands()[0x0], cell), this.Context.GetWorkbook().GetCulture());
        if (!(firstValue is double))
        {
            return firstValue;
        }
        double first = (double)firstValue;
        double second = 0.0;
        object secondValue = ValueConverter.ToNumber(this.EvaluateNode((FormulaNode)node.GetOperands()[1], cell), this.Context.GetWorkbook().GetCulture());
        if (!(secondValue is double))
        {
            return secondValue;
        }
        second = (double)secondValue;
        double third = 0.0;
        object thirdValue = ValueConverter.ToNumber(this.EvaluateNode((FormulaNode)node.GetOperands()[2], cell), this.Context.GetWorkbook().GetCulture());
        if (!(thirdValue is double))
        {
            return thirdValue;
        }
        third = (double)thirdValue;
        return StatisticalFunctions.EvaluateWithSecondArg(first, second, third);
    }

    /// <summary>
    /// This is identical in flow to EvaluateTernaryNumeric apart from ending in
    /// EvaluateWithThirdArg.
    /// </summary>
    private object EvaluateTernaryAggregate(FormulaNode node, CellValue8 cell)
    {
        if (node.GetOperands() == null || node.GetOperands().Count != 3)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, (("Invalid numbers of operand of " + cell.Sheet().GetCurrentFunction().GetName()) + " function. ") + cell.ToAddress());
        }
        object firstValue = ValueConverter.ToNumber(this.EvaluateNode((FormulaNode)node.GetOperands()[0x0], cell), this.Context.GetWorkbook().GetCulture());
        if (!(firstValue is double))
        {
            return firstValue;
        }
        double first = (double)firstValue;
        double second = 0.0;
        object secondValue = ValueConverter.ToNumber(this.EvaluateNode((FormulaNode)node.GetOperands()[1], cell), this.Context.GetWorkbook().GetCulture());
        if (!(secondValue is double))
        {
            return secondValue;
        }
        second = (double)secondValue;
        double third = 0.0;
        object thirdValue = ValueConverter.ToNumber(this.EvaluateNode((FormulaNode)node.GetOperands()[2], cell), this.Context.GetWorkbook().GetCulture());
        if (!(thirdValue is double))
        {
            return thirdValue;
        }
        third = (double)thirdValue;
        return StatisticalFunctions.EvaluateWithThirdArg(first, second, third);
    }

    /// <summary>
    /// The operation code chooses the calculation. If the first operand evaluates to a jagged
    /// array, the code is handed to ArrayOperations unchanged. Otherwise -1, 0 and 1 select
    /// RoundValues, FloorValues and CeilingValues. Both paths must agree on what each code means.
    /// </summary>
    private object EvaluateArrayOperation(FormulaNode node, CellValue8 cell, int operation)
    {
        if (node.GetOperands() == null || node.GetOperands().Count != 2)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, (("Invalid numbers of operand of " + cell.Sheet().GetCurrentFunction().GetName()) + " function. ") + cell.ToAddress());
        }
        FormulaNode operand = (FormulaNode)node.GetOperands()[0x0];
        // Both operands are evaluated before any check, and neither is converted here. The helpers
        // receive the raw values together with the context.
        object first = this.EvaluateNode(operand, cell);
        operand = (FormulaNode)node.GetOperands()[1];
        object second = this.EvaluateNode(operand, cell);
        // Only the first operand's shape picks the path. A scalar first operand goes to the scalar
        // operators even when the second operand is an array.
        if (first is object[][])
        {
            return ArrayOperations.ApplyOperationByCode((object[][])first, second, this.Context, operation);
        }
        switch (operation)
        {
            case -1:
                return ScalarOperators.RoundValues(first, second, this.Context);

            case 0:
                return ScalarOperators.FloorValues(first, second, this.Context);

            case 1:
                return ScalarOperators.CeilingValues(first, second, this.Context);
        }
        // A code other than -1, 0 or 1 with a non-array first operand gives null, not an error
        // value.
        return null;
    }

    /// <summary>
    /// Capitalises ASCII words. The first letter of each run of A-Z or a-z letters becomes upper
    /// case and the rest of the run becomes lower case. Any other character, including digits,
    /// apostrophes and non-ASCII letters, is copied unchanged and ends the word. For example,
    /// "hELLO o'neil x2y" becomes "Hello O'Neil X2Y".
    /// </summary>
    private object SwapLetterCase(FormulaNode node, CellValue8 cell)
    {
        if (node.GetOperands() == null || node.GetOperands().Count != 1)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, (("Invalid numbers of operand of " + cell.Sheet().GetCurrentFunction().GetName()) + " function. ") + cell.ToAddress());
        }
        FormulaNode operand = (FormulaNode)node.GetOperands()[0x0];
        object value = this.EvaluateNode(operand, cell);
        // The value is converted to text first, so non-text values are cased as their text form.
        // An error result from the conversion is returned unchanged.
        value = ValueConverter.ToText(value);
        if (value is ErrorValue)
        {
            return value;
        }
        string text = (string)value;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // This flag is true while inside a run of ASCII letters, and it decides whether the next
        // letter is the first of its word.
        bool inWord = false;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            if (ch >= 'A' && ch <= 'Z')
            {
                if (!inWord)
                {
                    builder.Append(ch);
                    inWord = true;
                }
                else
                {
                    // Adding or subtracting 32 moves a character between the ASCII upper-case and
                    // lower-case ranges. For example, 'E' (69) becomes 'e' (101).
                    builder.Append((char)(ch + 32));
                }
            }
            else if (ch >= 'a' && ch <= 'z')
            {
                if (inWord)
                {
                    builder.Append(ch);
                }
                else
                {
                    builder.Append((char)(ch - 32));
                    inWord = true;
                }
            }
            else
            {
                builder.Append(ch);
                inWord = false;
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Repeats the first operand's text the number of times given by the second operand. The text
    /// is converted and checked for an error before the count operand is evaluated at all.
    /// </summary>
    private object RepeatText(FormulaNode node, CellValue8 cell)
    {
        if (node.GetOperands() == null || node.GetOperands().Count != 2)
        {
            throw new RecordException(ErrorCode.InvalidArgumentCount, (("Invalid numbers of operand of " + cell.Sheet().GetCurrentFunction().GetName()) + " function. ") + cell.ToAddress());
        }
        FormulaNode operand = (FormulaNode)node.GetOperands()[0x0];
        object text = this.EvaluateNode(operand, cell);
        text = ValueConverter.ToText(text);
        if (text is ErrorValue)
        {
            return text;
        }
        operand = (FormulaNode)node.GetOperands()[1];
        object countValue = this.EvaluateNode(operand, cell);
        // A null text or a null count gives null, not an empty string or an error.
        if (text == null || countValue == null)
        {
            return null;
        }
        countValue = ValueConverter.ToNumber(countValue, this.Context.GetWorkbook().GetCulture());
        if (countValue is ErrorValue)
        {
            return countValue;
        }
        // The cast truncates toward zero. So 2.9 repeats the text twice, and -0.5 becomes 0 and
        // returns an empty string instead of an error.
        int count = (int)ValueConverter4.ToDouble(countValue);
        if (count == 0)
        {
            return "";
        }
        // Only counts below zero after truncation reach this branch, for example -1.2, which
        // truncates to -1.
        if (count < 0)
        {
            return ErrorValue.Value;
        }
        // The result is capped at 32767 characters. For example, 10 characters repeated 3277 times
        // gives 32770, so ErrorValue.Value is returned instead of the long string.
        if (((string)text).Length * count > 0x7fff)
        {
            return ErrorValue.Value;
        }
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int index = 0; index < count; index++)
        {
            builder.Append((string)text);
        }
        return builder.ToString();
    }
}
