/*
 * Implements several worksheet-function handlers for the formula evaluator, each taking a parsed
 * RecordNode and the cell being computed. Every handler first checks that the node has exactly the
 * expected number of children and throws a FormulaException with WrongArgumentCount if not, then
 * evaluates the children in order through EvaluateOperand. The numeric handlers pass each operand
 * through ValueConverter.amjs and hand the resulting doubles to a StatisticalFunctions routine,
 * returning any non-double operand unchanged as the result. ResolveArgumentReferences chooses a
 * truncation or rounding helper by mode, or a nested-array helper for array input, and the two
 * text handlers do word capitalisation and length-limited repetition.
 */
using System.Linq;
using System.Text;

internal partial class FormulaEvaluator3
{
    // Methods
    private object EvaluateOptionalPair(RecordNode node, Cell4 cell)
    {
        // A null child list counts as a wrong argument count, so the indexed child casts below
        // never run on a missing list; the message ends with the cell's formatted position.
        if ((node.Children == null) || (node.Children.Count != 2))
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, belsarel101.aqnh.loo() + belsarel101.aqnh + cell.uay().agqk().loo() + belsarel101.aqnh + cell.FormatPosition());
        }
        object first = ValueConverter.amjs(EvaluateOperand((RecordNode) node.Children[0], cell), ApplicationContext.afok().zqz());
        // Operands are evaluated left to right and this returns early, so when the first operand
        // is not a double (for example an error value) the second operand is never evaluated.
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double) first;
        double secondValue = 0.0;
        object second = ValueConverter.amjs(EvaluateOperand((RecordNode) node.Children[1], cell), ApplicationContext.afok().zqz());
        // Any non-double from the second conversion, such as an error, becomes the function result
        // as it is, instead of being passed on to StatisticalFunctions.
        if (!(second is double))
        {
            return second;
        }
        secondValue = (double) second;
        return StatisticalFunctions.EvaluateSecondPair(firstValue, secondValue);
    }

    private object EvaluateCountedPair(RecordNode node, Cell4 cell)
    {
        if ((node.Children == null) || (node.Children.Count != 2))
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, belsarel101.aqnh.loo() + belsarel101.aqnh + cell.uay().agqk().loo() + belsarel101.aqnh + cell.FormatPosition());
        }
        object first = ValueConverter.amjs(EvaluateOperand((RecordNode) node.Children[0], cell), ApplicationContext.afok().zqz());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double) first;
        double secondValue = 0.0;
        object second = ValueConverter.amjs(EvaluateOperand((RecordNode) node.Children[1], cell), ApplicationContext.afok().zqz());
        if (!(second is double))
        {
            return second;
        }
        secondValue = (double) second;
        // The operands are checked and converted exactly as in EvaluateOptionalPair, and only the
        // StatisticalFunctions routine that receives them differs.
        return StatisticalFunctions.ValidateAndEvaluate(firstValue, secondValue);
    }

    private object EvaluateCountedPairReversed(RecordNode node, Cell4 cell)
    {
        if ((node.Children == null) || (node.Children.Count != 2))
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, belsarel101.aqnh.loo() + belsarel101.aqnh + cell.uay().agqk().loo() + belsarel101.aqnh + cell.FormatPosition());
        }
        object first = ValueConverter.amjs(EvaluateOperand((RecordNode) node.Children[0], cell), ApplicationContext.afok().zqz());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double) first;
        double secondValue = 0.0;
        object second = ValueConverter.amjs(EvaluateOperand((RecordNode) node.Children[1], cell), ApplicationContext.afok().zqz());
        if (!(second is double))
        {
            return second;
        }
        secondValue = (double) second;
        return StatisticalFunctions.EvaluatePairWithOperand(firstValue, secondValue);
    }

    private object EvaluateTripleValues(RecordNode node, Cell4 cell)
    {
        // Same pattern as the two-operand handlers, extended to three: the first non-double among
        // the three converted operands ends evaluation and is returned.
        if ((node.Children == null) || (node.Children.Count != 3))
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, belsarel101.aqnh.loo() + belsarel101.aqnh + cell.uay().agqk().loo() + belsarel101.aqnh + cell.FormatPosition());
        }
        object first = ValueConverter.amjs(EvaluateOperand((RecordNode) node.Children[0], cell), ApplicationContext.afok().zqz());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double) first;
        double secondValue = 0.0;
        object second = ValueConverter.amjs(EvaluateOperand((RecordNode) node.Children[1], cell), ApplicationContext.afok().zqz());
        if (!(second is double))
        {
            return second;
        }
        secondValue = (double) second;
        double thirdValue = 0.0;
        object third = ValueConverter.amjs(EvaluateOperand((RecordNode) node.Children[2], cell), ApplicationContext.afok().zqz());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double) third;
        return StatisticalFunctions.EvaluateWithRounding(firstValue, secondValue, thirdValue);
    }

    private object EvaluateTripleValuesAlternate(RecordNode node, Cell4 cell)
    {
        if ((node.Children == null) || (node.Children.Count != 3))
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, belsarel101.aqnh.loo() + belsarel101.aqnh + cell.uay().agqk().loo() + belsarel101.aqnh + cell.FormatPosition());
        }
        object first = ValueConverter.amjs(EvaluateOperand((RecordNode) node.Children[0], cell), ApplicationContext.afok().zqz());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double) first;
        double secondValue = 0.0;
        object second = ValueConverter.amjs(EvaluateOperand((RecordNode) node.Children[1], cell), ApplicationContext.afok().zqz());
        if (!(second is double))
        {
            return second;
        }
        secondValue = (double) second;
        double thirdValue = 0.0;
        object third = ValueConverter.amjs(EvaluateOperand((RecordNode) node.Children[2], cell), ApplicationContext.afok().zqz());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double) third;
        // The converted values are passed in argument order to the three-argument routine.
        return StatisticalFunctions.rbx(firstValue, secondValue, thirdValue);
    }

    /// <summary>
    /// mode selects the helper: -1 goes to TruncateToDigits, 0 to RoundToPlaces, 1 to
    /// RoundToDigits, and any other value yields null. The digits operand is passed on unconverted,
    /// so its type handling is left to the helper.
    /// </summary>
    private object ResolveArgumentReferences(RecordNode node, Cell4 cell, int mode)
    {
        if ((node.Children == null) || (node.Children.Count != 2))
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, belsarel101.aqnh.loo() + belsarel101.aqnh + cell.uay().agqk().loo() + belsarel101.aqnh + cell.FormatPosition());
        }
        RecordNode child = (RecordNode) node.Children[0];
        object value = EvaluateOperand(child, cell);
        child = (RecordNode) node.Children[1];
        object digits = EvaluateOperand(child, cell);
        // A jagged array value skips the mode switch entirely and is processed element-wise by the
        // nested-array helper, which receives the same mode.
        if ((value != null) && (value is object[][]))
        {
            return NestedArrayZalnenor.ApplyNestedOperation((object[][]) value, digits, ApplicationContext, mode);
        }
        switch (mode)
        {
            case -1:
                return WorksheetMath.TruncateToDigits(value, digits, ApplicationContext);

            case 0:
                return WorksheetMath.RoundToPlaces(value, digits, ApplicationContext);

            case 1:
                return WorksheetMath.RoundToDigits(value, digits, ApplicationContext);

            default:
                return null;
        }
    }

    /// <summary>
    /// Capitalises the first ASCII letter of each run of ASCII letters and lower-cases the rest of
    /// that run; for example "hELLO wORLD's" becomes "Hello World'S", because the apostrophe ends
    /// the word.
    /// </summary>
    private object ConvertTextCase(RecordNode node, Cell4 cell)
    {
        if ((node.Children == null) || (node.Children.Count != 1))
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, belsarel101.aqnh.loo() + belsarel101.aqnh + cell.uay().agqk().loo() + belsarel101.aqnh + cell.FormatPosition());
        }
        RecordNode child = (RecordNode) node.Children[0];
        object value = EvaluateOperand(child, cell);
        value = ValueConverter.amju(value);
        // Error values from the text conversion propagate as the result instead of being cast to
        // string.
        if (value is ErrorValue)
        {
            return value;
        }
        string text = (string) value;
        StringBuilder builder = new StringBuilder();
        // inWord is true while the previous character was an ASCII letter; any other character
        // resets it, so the next letter starts a new word.
        bool inWord = false;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            if ((ch >= 'A') && (ch <= 'Z'))
            {
                if (inWord)
                {
                    // In ASCII, adding 32 maps 'A'..'Z' to 'a'..'z'; subtracting 32 below does the
                    // reverse.
                    builder.Append((char) (ch + 32));
                }
                else
                {
                    builder.Append(ch);
                    inWord = true;
                }
            }
            else if ((ch >= 'a') && (ch <= 'z'))
            {
                if (inWord)
                {
                    builder.Append(ch);
                }
                else
                {
                    builder.Append((char) (ch - 32));
                    inWord = true;
                }
            }
            else
            {
                // Digits, spaces, punctuation and non-ASCII letters are copied unchanged and all
                // count as word breaks, so "x2y" becomes "X2Y".
                builder.Append(ch);
                inWord = false;
            }
        }
        return builder.ToString();
    }

    private object RepeatText(RecordNode node, Cell4 cell)
    {
        if ((node.Children == null) || (node.Children.Count != 2))
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, belsarel101.aqnh.loo() + belsarel101.aqnh + cell.uay().agqk().loo() + belsarel101.aqnh + cell.FormatPosition());
        }
        RecordNode child = (RecordNode) node.Children[0];
        object text = EvaluateOperand(child, cell);
        // The text operand is converted and checked for an error before the count operand is
        // evaluated.
        text = ValueConverter.amju(text);
        if (text is ErrorValue)
        {
            return text;
        }
        child = (RecordNode) node.Children[1];
        object count = EvaluateOperand(child, cell);
        // A null text or a null count gives a null result before the count is converted.
        if ((text == null) || (count == null))
        {
            return null;
        }
        count = ValueConverter.amjs(count, ApplicationContext.afok().zqz());
        if (count is ErrorValue)
        {
            return count;
        }
        // The cast truncates toward zero, so 2.9 repeats twice and -0.5 becomes 0, which returns
        // the empty string.
        int times = (int) ValueConverter3.ToDouble(count);
        // Zero is handled before the range check, so a zero count always gives an empty string.
        if (times == 0)
        {
            return string.Empty;
        }
        // The product is computed in long so a large count cannot overflow int; results longer
        // than 0x7fff characters are rejected, for example "abc" allows up to 10922 copies (32766
        // characters), while 10923 copies (32769 characters) returns the error value.
        if ((times < 0) || (((long) ((string) text).Length * times) > 0x7fff))
        {
            return ErrorValue.Value;
        }
        StringBuilder builder = new StringBuilder();
        // Empty text passes the length check for any non-negative count and produces an empty
        // string after the loop.
        for (int i = 0; i < times; i++)
        {
            builder.Append((string) text);
        }
        return builder.ToString();
    }
}
