/*
 * Evaluates fixed-arity spreadsheet functions: numeric functions with two or three arguments, a
 * comparison on two operands, proper-casing of text and repeating text a given number of times.
 * Each method first checks the argument count and throws a FormulaException naming the sheet and
 * cell address if it is wrong. It then evaluates the argument nodes in order through
 * EvaluateOperand2 and converts them with ValueConverter. Any non-numeric or error result ends
 * evaluation early and is returned as the cell value. Numeric conversion always passes the
 * workbook's IsDate1904 flag, so date operands become serials in the workbook's own date system.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Evaluates both operands left to right and passes them to NumericFunctions.Calculate. If the
    /// first operand does not convert to a double, that value, usually an error, is returned and
    /// the second argument is never evaluated.
    /// </summary>
    private object EvaluateBinaryNumeric(FormulaNode node, EvaluationContext context)
    {
        double first;
        object firstValue = null;
        double second;
        object secondValue = null;

        // The message joins the decoded text, the sheet name, the decoded text again and the cell
        // address, so the failing cell can be found.
        if (node.Arguments() == null || node.Arguments().Count != 2)
        {
            throw new FormulaException(ErrorCode2.ArgumentError, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("qe壋曍描揑憓愕愗扙打攛扝彟扡戣挥昧挫䕭>ᙯ攱戳㉵事戹愻愽㉿䙁䕃愅攇攉⑋愍意愑挓", 13) + context.GetCell().GetSheet().GetName() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("qe壋曍描揑憓愕愗扙打攛扝彟扡戣挥昧挫䕭>ᙯ攱戳㉵事戹愻愽㉿䙁䕃愅攇攉⑋愍意愑挓", 13) + context.GetAddress());
        }

        firstValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.Arguments()[0], context), this.Engine.GetWorkbook().IsDate1904());
        // ToNumber hands back a non-double for input it cannot convert; passing that value through
        // lets the error flow up to the caller.
        if (!(firstValue is double))
        {
            return firstValue;
        }

        first = (double)firstValue;

        second = 0.0;
        secondValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.Arguments()[1], context), this.Engine.GetWorkbook().IsDate1904());
        if (!(secondValue is double))
        {
            return secondValue;
        }

        second = (double)secondValue;

        return NumericFunctions.Calculate(first, second);
    }

    /// <summary>
    /// Follows the same steps as the binary form with three operands, ending in
    /// NumericFunctions.CalculateAlt. Evaluation stops at the first operand that is not a double,
    /// so later arguments are never evaluated.
    /// </summary>
    private object EvaluateTernaryNumeric(FormulaNode node, EvaluationContext context)
    {
        double first;
        object firstValue = null;
        double second;
        object secondValue = null;
        double third;
        object thirdValue = null;

        if (node.Arguments() == null || node.Arguments().Count != 3)
        {
            throw new FormulaException(ErrorCode2.ArgumentError, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("⭯⭱⭳⭵⭷Ⅹã嵭⋯⥱ⷳⷵⷷⷹⷻⷽ⹿⸁⸃⸅⼇㑉⭰Ⱳ⵴ⷶⷸⷺⷼⷾ㹀⸂", 14) + context.GetCell().GetSheet().GetName() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("⭯⭱⭳⭵⭷Ⅹã嵭⋯⥱ⷳⷵⷷⷹⷻⷽ⹿⸁⸃⸅⼇㑉⭰Ⱳ⵴ⷶⷸⷺⷼⷾ㹀⸂", 14) + context.GetAddress());
        }

        firstValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.Arguments()[0], context), Engine.GetWorkbook().IsDate1904());
        if (!(firstValue is double))
        {
            return firstValue;
        }

        first = (double)firstValue;

        second = 0.0;
        secondValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.Arguments()[1], context), Engine.GetWorkbook().IsDate1904());
        if (!(secondValue is double))
        {
            return secondValue;
        }

        second = (double)secondValue;

        third = 0.0;
        thirdValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.Arguments()[2], context), Engine.GetWorkbook().IsDate1904());
        if (!(thirdValue is double))
        {
            return thirdValue;
        }

        third = (double)thirdValue;

        return NumericFunctions.CalculateAlt(first, second, third);
    }

    /// <summary>
    /// Matches EvaluateTernaryNumeric step for step. The only difference is the final call, which
    /// is the three-argument NumericFunctions.Calculate instead of CalculateAlt.
    /// </summary>
    private object EvaluateTernaryNumericAlt(FormulaNode node, EvaluationContext context)
    {
        double first;
        object firstValue = null;
        double second;
        object secondValue = null;
        double third;
        object thirdValue = null;

        if (node.Arguments() == null || node.Arguments().Count != 3)
        {
            throw new FormulaException(ErrorCode2.ArgumentError, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("媫憭愯扱戳扵專憻扽慿持㑃㑅᥇慉態㕍挏挑愒攔䕖慘>㕚慜丞㍠敢捤㡦扨捪慬据数敲晴慶੸挺戼憾", 18) + context.GetCell().GetSheet().GetName() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("媫憭愯扱戳扵專憻扽慿持㑃㑅᥇慉態㕍挏挑愒攔䕖慘>㕚慜丞㍠敢捤㡦扨捪慬据数敲晴慶੸挺戼憾", 18) + context.GetAddress());
        }

        firstValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.Arguments()[0], context), Engine.GetWorkbook().IsDate1904());
        if (!(firstValue is double))
        {
            return firstValue;
        }

        first = (double)firstValue;

        second = 0.0;
        secondValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.Arguments()[1], context), Engine.GetWorkbook().IsDate1904());
        if (!(secondValue is double))
        {
            return secondValue;
        }

        second = (double)secondValue;

        third = 0.0;
        thirdValue = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.Arguments()[2], context), Engine.GetWorkbook().IsDate1904());
        if (!(thirdValue is double))
        {
            return thirdValue;
        }

        third = (double)thirdValue;

        return NumericFunctions.Calculate(first, second, third);
    }

    /// <summary>
    /// Compares two operands, with mode choosing the test: -1 for below, 0 for equal and 1 for
    /// above. Any other mode returns null unless the left operand is an array.
    /// </summary>
    private object EvaluateArrayArgument(FormulaNode node, EvaluationContext context, int mode)
    {
        object left = null;
        object right = null;

        if (node.Arguments() == null || node.Arguments().Count != 2)
        {
            throw new FormulaException(ErrorCode2.ArgumentError, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("冤刦剨剪剬唨刼劬勼匬勰勲勴丵義击击刽劸剿剾剿嵁刿匼匽䳊乏", 19) + context.GetCell().GetSheet().GetName() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("冤刦剨剪剬唨刼劬勼匬勰勲勴丵義击击刽劸剿剾剿嵁刿匼匽䳊乏", 19) + context.GetAddress());
        }

        FormulaNode argument = (FormulaNode)node.Arguments()[0];
        // Operands are evaluated raw, with no numeric conversion, so the comparers receive text,
        // numbers or errors exactly as evaluated.
        left = EvaluateOperand2(argument, context);
        argument = (FormulaNode)node.Arguments()[1];
        right = EvaluateOperand2(argument, context);

        // Only the left operand is tested for a jagged array. In that case ArrayOperations.Apply
        // handles the whole comparison, passing along the right operand and the mode.
        if (left != null && left is object[][])
        {
            return ArrayOperations.Apply((object[][])left, right, this.Engine, mode);
        }

        switch (mode)
        {
            case -1:
                return NumberComparer.CompareBelow(left, right, this.Engine);
            case 0:
                return NumberComparer.CompareEqual(left, right, this.Engine);
            case 1:
                return NumberComparer.CompareAbove(left, right, this.Engine);
        }

        return null;
    }

    /// <summary>
    /// Capitalises the first ASCII letter of each run of letters and lowercases the rest of that
    /// run. Characters outside A–Z and a–z are copied unchanged and end the run.
    /// </summary>
    private object ToProperCase(FormulaNode node, EvaluationContext context)
    {
        object value = null;
        string text;
        StringBuilder builder;
        bool afterLetter = false;
        char current;

        if (node.Arguments() == null || node.Arguments().Count != 1)
        {
            throw new FormulaException(ErrorCode2.ArgumentError, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("梫栭栯梱柳梵朷査格机梿浨浪樨浽浿浽洅橉橋橍椏橑橓", 0) + context.GetCell().GetSheet().GetName() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("梫栭栯梱柳梵朷査格机梿浨浪樨浽浿浽洅橉橋橍椏橑橓", 0) + context.GetAddress());
        }

        FormulaNode argument = (FormulaNode)node.Arguments()[0];
        value = EvaluateOperand2(argument, context);
        // Text conversion runs before the error check, so an error operand comes back unchanged
        // instead of being proper-cased.
        value = ValueConverter.ToText(value);
        if (value is ErrorValue)
        {
            return value;
        }

        text = (string)value;
        builder = new StringBuilder();
        for (int index = 0; index < text.Length; index++)
        {
            current = text[index];
            // Case is changed by adding or subtracting 32, the gap between ASCII upper and lower
            // case. Only A–Z and a–z are handled here.
            if (current >= 'A' && current <= 'Z')
            {
                if (afterLetter)
                {
                    builder.Append((char)(current + 32));
                }
                else
                {
                    builder.Append(current);
                    afterLetter = true;
                }
            }
            else if (current >= 'a' && current <= 'z')
            {
                if (afterLetter)
                {
                    builder.Append(current);
                }
                else
                {
                    builder.Append((char)(current - 32));
                    afterLetter = true;
                }
            }
            else
            {
                // Digits, spaces and non-ASCII letters all reset the flag. So "hELLO wORLD"
                // becomes "Hello World", "2nd" becomes "2Nd" and "aéb" becomes "AéB".
                builder.Append(current);
                afterLetter = false;
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Repeats the first argument's text as many times as the second argument gives, after
    /// converting the count to a number.
    /// </summary>
    private object ConcatenateText(FormulaNode node, EvaluationContext context)
    {
        object text = null;
        object countValue = null;
        int count = 0;
        StringBuilder builder = null;

        if (node.Arguments() == null || node.Arguments().Count != 2)
        {
            throw new FormulaException(ErrorCode2.ArgumentError, global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 0) + context.GetCell().GetSheet().GetName() + global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", 0) + context.GetAddress());
        }

        FormulaNode argument = (FormulaNode)node.Arguments()[0];
        text = EvaluateOperand2(argument, context);
        text = ValueConverter.ToText(text);
        if (text is ErrorValue)
        {
            return text;
        }

        argument = (FormulaNode)node.Arguments()[1];
        countValue = EvaluateOperand2(argument, context);
        // A null text or a null count returns null. This check comes before the count is
        // converted.
        if (text == null || countValue == null)
        {
            return null;
        }

        countValue = ValueConverter.ToNumber(countValue, this.Engine.GetWorkbook().IsDate1904());
        if (countValue is ErrorValue)
        {
            return countValue;
        }

        // The int cast drops any fraction, so a count of 2.9 repeats the text twice. A count of
        // -0.5 becomes 0 and gives an empty string, not an error.
        count = (int)NumberConverter2.ToNumber(countValue);
        if (count == 0)
        {
            return "";
        }

        if (count < 0)
        {
            return ErrorValue.ValueError;
        }

        // The length is multiplied in long so a large count cannot overflow int. The result may
        // not exceed 32767 characters; for example, 10 characters times 4000 is 40000, which
        // returns #VALUE.
        if ((long)((string)text).Length * count > 32767)
        {
            return ErrorValue.ValueError;
        }

        builder = new StringBuilder();
        for (int index = 0; index < count; index++)
        {
            builder.Append((string)text);
        }

        return builder.ToString();
    }
}
