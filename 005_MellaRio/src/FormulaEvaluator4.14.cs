internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Requires exactly two arguments. A missing child list or any other count raises a
    /// wrong-argument-count error before any argument is evaluated.
    /// </summary>
    private object EvaluateOptionalPairFunction(RecordNode node, Cell4 cell)
    {
        double first;
        object firstValue;
        double second;
        object secondValue;
        if (node.Children != null && node.Children.Count == 2)
        { }
        else throw new FormulaException(ErrorCode3.WrongArgumentCount, "" + cell.uay().agqk().loo() + "" + cell.FormatPosition());
        // Arguments are evaluated left to right. The first one that does not convert to a double
        // is returned unchanged as the result, so the second argument is never evaluated when the
        // first fails.
        firstValue = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
        if (!(firstValue is double))
            return firstValue;
        first = (double)firstValue;
        secondValue = ValueConverter.amjs(xgw((RecordNode)node.Children[1], cell), Context.afok().zqz());
        if (!(secondValue is double))
            return secondValue;
        second = (double)secondValue;
        // Reached only when both converted values are doubles.
        return StatisticalFunctions.EvaluatePairWithOperand(first, second);
    }
    /// <summary>
    /// Follows the same pattern as the two-argument evaluator but requires exactly three arguments.
    /// Evaluation stops at the first non-double value and returns it, so any later arguments are
    /// skipped.
    /// </summary>
    private object EvaluateThreeArgSumFunction(RecordNode node, Cell4 cell)
    {
        double first;
        object firstValue;
        double second;
        object secondValue;
        double third;
        object thirdValue;
        if (node.Children != null && node.Children.Count == 3)
        { }
        else throw new FormulaException(ErrorCode3.WrongArgumentCount, "" + cell.uay().agqk().loo() + "" + cell.FormatPosition());
        firstValue = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
        if (!(firstValue is double))
            return firstValue;
        first = (double)firstValue;
        secondValue = ValueConverter.amjs(xgw((RecordNode)node.Children[1], cell), Context.afok().zqz());
        if (!(secondValue is double))
            return secondValue;
        second = (double)secondValue;
        thirdValue = ValueConverter.amjs(xgw((RecordNode)node.Children[2], cell), Context.afok().zqz());
        if (!(thirdValue is double))
            return thirdValue;
        third = (double)thirdValue;
        return StatisticalFunctions.EvaluateWithRounding(first, second, third);
    }
    /// <summary>
    /// Handles its arguments exactly like EvaluateThreeArgSumFunction; only the final
    /// StatisticalFunctions call differs.
    /// </summary>
    private object EvaluateThreeArgAverageFunction(RecordNode node, Cell4 cell)
    {
        double first;
        object firstValue;
        double second;
        object secondValue;
        double third;
        object thirdValue;
        if (node.Children != null && node.Children.Count == 3)
        { }
        else throw new FormulaException(ErrorCode3.WrongArgumentCount, "" + cell.uay().agqk().loo() + "" + cell.FormatPosition());
        firstValue = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
        if (!(firstValue is double))
            return firstValue;
        first = (double)firstValue;
        secondValue = ValueConverter.amjs(xgw((RecordNode)node.Children[1], cell), Context.afok().zqz());
        if (!(secondValue is double))
            return secondValue;
        second = (double)secondValue;
        thirdValue = ValueConverter.amjs(xgw((RecordNode)node.Children[2], cell), Context.afok().zqz());
        if (!(thirdValue is double))
            return thirdValue;
        third = (double)thirdValue;
        return StatisticalFunctions.EvaluateTripleWithFlag(first, second, third);
    }
    /// <summary>
    /// mode selects the scalar operation: -1 calls TruncateToDigits, 0 calls RoundToPlaces and 1
    /// calls RoundToDigits. Any other mode returns null.
    /// </summary>
    private object EvaluateArrayOrPairFunction(RecordNode node, Cell4 cell, int mode)
    {
        object value, digits;
        if (node.Children == null || node.Children.Count != 2)
            throw new FormulaException(ErrorCode3.WrongArgumentCount, "" + cell.uay().agqk().loo() + "" + cell.FormatPosition());
        // Both arguments are evaluated up front and passed on without conversion. Unlike the
        // evaluators above, no double check is made here.
        value = xgw((RecordNode)node.Children[0], cell);
        digits = xgw((RecordNode)node.Children[1], cell);
        // A jagged array in the first argument goes to the nested-array path with the same mode
        // and bypasses the switch.
        if (value is object[][])
            return NestedArrayZalnenor.ApplyNestedOperation((object[][])value, digits, Context, mode);
        switch (mode)
        {
            case -1:
                return WorksheetMath.TruncateToDigits(value, digits, Context);
            case 0:
                return WorksheetMath.RoundToPlaces(value, digits, Context);
            case 1:
                return WorksheetMath.RoundToDigits(value, digits, Context);
        }
        return null;
    }
    /// <summary>
    /// Capitalises the first ASCII letter of each run of letters and lowercases the rest, so "hELLO
    /// wORLD" becomes "Hello World".
    /// </summary>
    private object EvaluateProperText(RecordNode node, Cell4 cell)
    {
        object value;
        string text;
        System.Text.StringBuilder builder;
        bool inWord;
        int index;
        char current;
        RecordNode argument;
        if (node.Children != null && node.Children.Count == 1)
        { }
        else throw new FormulaException(ErrorCode3.WrongArgumentCount, "" + cell.uay().agqk().loo() + "" + cell.FormatPosition());
        argument = (RecordNode)node.Children[0];
        value = xgw(argument, cell);
        // After this conversion the value must be an ErrorValue or a string, because the cast
        // below relies on it.
        value = ValueConverter.amju(value);
        if (value is ErrorValue)
            return value;
        text = (string)value;
        builder = new System.Text.StringBuilder();
        inWord = false;
        index = 0;
        // inWord records whether the previous character was an ASCII letter.
        while (index < text.Length)
        {
            current = text[index];
            if (current >= 'A' && current <= 'Z')
            {
                if (inWord)
                {
                    // Adding 32 maps 'A'..'Z' onto 'a'..'z' in ASCII; for example, 'E' (69)
                    // becomes 'e' (101).
                    builder.Append((char)(current + 32));
                }
                else
                {
                    builder.Append(current);
                    inWord = true;
                }
            }
            else if (current >= 'a' && current <= 'z')
            {
                if (inWord)
                {
                    builder.Append(current);
                }
                else
                {
                    // Subtracting 32 maps 'a'..'z' onto 'A'..'Z'; for example, 'h' (104) becomes
                    // 'H' (72).
                    builder.Append((char)(current - 32));
                    inWord = true;
                }
            }
            else
            {
                // Any character that is not an ASCII letter ends the word, including digits,
                // apostrophes and accented letters. So "2nd" becomes "2Nd" and "o'neil" becomes
                // "O'Neil".
                builder.Append(current);
                inWord = false;
            }
            index++;
        }
        return builder.ToString();
    }
    /// <summary>
    /// Repeats the first argument's text the number of times given by the second argument.
    /// </summary>
    private object EvaluateRepeatText(RecordNode node, Cell4 cell)
    {
        object text, countValue;
        int count;
        System.Text.StringBuilder builder;
        int index;
        RecordNode argument;
        if (node.Children != null && node.Children.Count == 2)
        { }
        else throw new FormulaException(ErrorCode3.WrongArgumentCount, "" + cell.uay().agqk().loo() + "" + cell.FormatPosition());
        argument = (RecordNode)node.Children[0];
        text = xgw(argument, cell);
        text = ValueConverter.amju(text);
        if (text is ErrorValue)
            return text;
        argument = (RecordNode)node.Children[1];
        countValue = xgw(argument, cell);
        // A null text or a null count yields null. This check runs only after the text has passed
        // the error check and the count has been evaluated.
        if (text == null)
            return null;
        if (countValue == null)
            return null;
        countValue = ValueConverter.amjs(countValue, Context.afok().zqz());
        if (countValue is ErrorValue)
            return countValue;
        // The int cast truncates toward zero, so 2.9 repeats the text twice, and -0.5 becomes 0
        // and returns the empty string.
        count = (int)ValueConverter3.ToDouble(countValue);
        if (count == 0)
            return "";
        if (count < 0)
            return ErrorValue.Value;
        // The product is computed as a long so that a large count cannot overflow int. The result
        // may not exceed 32767 characters: "ab" repeated 16383 times (32766) is allowed, but 16384
        // times (32768) returns the value error.
        if ((long)((string)text).Length * count <= 32767)
        {
            builder = new System.Text.StringBuilder();
            index = 0;
            while (index < count)
            {
                builder.Append((string)text);
                index++;
            }
            return builder.ToString();
        }
        // Results over the length limit produce ErrorValue.Value instead of a string.
        return ErrorValue.Value;
    }
}
