/*
 * Evaluates fixed-arity numeric, comparison and text formula functions from argument nodes. Every
 * method first checks the exact argument count and throws a FormulaException with
 * ErrorCode.WrongArgumentCount, building the message from the evaluation context. Arguments are
 * passed one at a time to zuf. The numeric methods convert each result with ValueConverter.alen,
 * using a setting read from the Context property, and stop at the first value that is not a
 * double. The text methods convert with ValueConverter.alep and pass any ErrorValue straight back.
 */
using System.Text;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Needs exactly two argument nodes, and both must convert to double before
    /// ArithmeticFunctions.qqk is called with them.
    /// </summary>
    private object EvaluateTwoArgCalculation(FormulaNode3 node, EvalContext context)
    {
        // key is used only as the second argument to RecordTableEnumerator.b when the error
        // message is built; each method passes its own value.
        int key = 8;
        // A missing argument list is treated like a wrong count, so this throws instead of
        // returning an error value.
        if (node.qqd() == null || node.qqd().Count != 2)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tpl());
        }

        // The first argument is converted before the second is touched. Any non-double result,
        // such as an error, is returned unchanged, so the second argument is never evaluated and
        // the leftmost failure is the one reported.
        object firstValue = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[0], context), Context.aely().ytl());
        if (!(firstValue is double))
        {
            return firstValue;
        }
        double first = (double)firstValue;

        // The second argument is reached only after the first has converted to a double, and the
        // same early return applies.
        object secondValue = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[1], context), Context.aely().ytl());
        if (!(secondValue is double))
        {
            return secondValue;
        }
        double second = (double)secondValue;

        return ArithmeticFunctions.qqk(first, second);
    }

    /// <summary>
    /// Same steps as EvaluateTwoArgCalculation; only the key and the final call,
    /// ArithmeticFunctions.qqj, differ.
    /// </summary>
    private object EvaluateTwoArgAggregate(FormulaNode3 node, EvalContext context)
    {
        int key = 15;
        if (node.qqd() == null || node.qqd().Count != 2)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tpl());
        }

        object firstValue = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[0], context), Context.aely().ytl());
        if (!(firstValue is double))
        {
            return firstValue;
        }
        double first = (double)firstValue;

        object secondValue = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[1], context), Context.aely().ytl());
        if (!(secondValue is double))
        {
            return secondValue;
        }
        double second = (double)secondValue;

        return ArithmeticFunctions.qqj(first, second);
    }

    /// <summary>
    /// Three-argument form of the same pattern, ending in the three-double qqk overload.
    /// </summary>
    private object EvaluateThreeArgCalculation(FormulaNode3 node, EvalContext context)
    {
        int key = 5;
        if (node.qqd() == null || node.qqd().Count != 3)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tpl());
        }

        object firstValue = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[0], context), Context.aely().ytl());
        if (!(firstValue is double))
        {
            return firstValue;
        }
        double first = (double)firstValue;

        object secondValue = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[1], context), Context.aely().ytl());
        if (!(secondValue is double))
        {
            return secondValue;
        }
        double second = (double)secondValue;

        // The third argument is evaluated only once both earlier ones are doubles.
        object thirdValue = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[2], context), Context.aely().ytl());
        if (!(thirdValue is double))
        {
            return thirdValue;
        }
        double third = (double)thirdValue;

        return ArithmeticFunctions.qqk(first, second, third);
    }

    /// <summary>
    /// Three-argument counterpart that ends in the three-double qqj overload.
    /// </summary>
    private object EvaluateThreeArgAggregate(FormulaNode3 node, EvalContext context)
    {
        int key = 9;
        if (node.qqd() == null || node.qqd().Count != 3)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tpl());
        }

        object firstValue = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[0], context), Context.aely().ytl());
        if (!(firstValue is double))
        {
            return firstValue;
        }
        double first = (double)firstValue;

        object secondValue = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[1], context), Context.aely().ytl());
        if (!(secondValue is double))
        {
            return secondValue;
        }
        double second = (double)secondValue;

        object thirdValue = ValueConverter.alen(zuf((FormulaNode3)node.qqd()[2], context), Context.aely().ytl());
        if (!(thirdValue is double))
        {
            return thirdValue;
        }
        double third = (double)thirdValue;

        return ArithmeticFunctions.qqj(first, second, third);
    }

    /// <summary>
    /// comparisonMode chooses the operator: -1, 0 or 1 map to tfr, tfo and tfp. Unlike the
    /// arithmetic methods, both operands stay unconverted.
    /// </summary>
    private object EvaluateComparison(FormulaNode3 node, EvalContext context, int comparisonMode)
    {
        int key = 8;
        if (node.qqd() == null || node.qqd().Count != 2)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tpl());
        }

        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        // Both operands are evaluated before any type check, even if the left one later takes the
        // array path.
        object left = zuf(argument, context);
        argument = (FormulaNode3)node.qqd()[1];
        object right = zuf(argument, context);

        // Only a jagged array on the left sends the call to AddressHelper.aeyl with the right
        // value and the mode. A right-hand array is not tested here and goes through the switch.
        if (left != null && left is object[][])
        {
            return AddressHelper.aeyl((object[][])left, right, Context, comparisonMode);
        }

        // A mode other than -1, 0 or 1 matches no case and the method returns null.
        switch (comparisonMode)
        {
            case -1:
                return ComparisonOperators.tfr(left, right, Context);
            case 0:
                return ComparisonOperators.tfo(left, right, Context);
            case 1:
                return ComparisonOperators.tfp(left, right, Context);
        }
        return null;
    }

    private object ConvertToProperCase(FormulaNode3 node, EvalContext context)
    {
        int key = 14;
        if (node.qqd() == null || node.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tpl());
        }

        // The single argument goes through alep. An ErrorValue is returned at once, and any other
        // result is cast to string below.
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object value = zuf(argument, context);
        value = ValueConverter.alep(value);
        if (value is ErrorValue)
        {
            return value;
        }

        string text = (string)value;
        StringBuilder result = new StringBuilder();
        // afterLetter is true while the previous character was an ASCII letter, so only the first
        // letter of each run is uppercased.
        bool afterLetter = false;
        for (int index = 0; index < text.Length; index++)
        {
            char current = text[index];
            if (current >= 'A' && current <= 'Z')
            {
                if (!afterLetter)
                {
                    result.Append(current);
                    afterLetter = true;
                }
                else
                {
                    // Adding 32 moves 'A'..'Z' to 'a'..'z' in ASCII; for example, 'E' (69) becomes
                    // 'e' (101).
                    result.Append((char)(current + 32));
                }
            }
            else if (current >= 'a' && current <= 'z')
            {
                if (afterLetter)
                {
                    result.Append(current);
                }
                else
                {
                    // Subtracting 32 is the reverse mapping; for example, 'h' (104) becomes 'H'
                    // (72).
                    result.Append((char)(current - 32));
                    afterLetter = true;
                }
            }
            else
            {
                // Every other character ends the word, including digits, apostrophes and non-ASCII
                // letters, so "o'neil 2nd" becomes "O'Neil 2Nd".
                result.Append(current);
                afterLetter = false;
            }
        }
        return result.ToString();
    }

    private object RepeatText(FormulaNode3 node, EvalContext context)
    {
        int key = 8;
        if (node.qqd() == null || node.qqd().Count != 2)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.tpl());
        }

        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object text = zuf(argument, context);
        text = ValueConverter.alep(text);
        if (text is ErrorValue)
        {
            return text;
        }

        argument = (FormulaNode3)node.qqd()[1];
        object countValue = zuf(argument, context);
        // This null check runs after the text has been converted and before the count is
        // converted. A null on either side returns null, not an error.
        if (text == null || countValue == null)
        {
            return null;
        }

        countValue = ValueConverter.alen(countValue, Context.aely().ytl());
        if (countValue is ErrorValue)
        {
            return countValue;
        }

        // The result of jtg is cast to int, and the checks below work on that integer.
        int count = (int)NumberConverter.jtg(countValue);
        // Zero is checked before the negative case, so a count of 0 gives an empty string whatever
        // the text holds.
        if (count == 0)
        {
            return "";
        }
        if (count < 0)
        {
            return ErrorValue.Value;
        }
        // Length is widened to long so the product cannot overflow int. For a 10-character text, a
        // count of 3277 gives 32770, which is over 32767 and returns ErrorValue.Value; a count of
        // 3276 gives 32760 and passes.
        if ((long)((string)text).Length * count > 32767)
        {
            return ErrorValue.Value;
        }

        StringBuilder result = new StringBuilder();
        // The loop appends the converted text count times; an empty text therefore yields an empty
        // string for any count in range.
        for (int index = 0; index < count; index++)
        {
            result.Append((string)text);
        }
        return result.ToString();
    }
}
