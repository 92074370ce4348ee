/*
 * Evaluates spreadsheet functions for remainder, rounding to a multiple, text length and left,
 * right or middle substrings, plus a hand-off for nested nodes. Each evaluator checks the argument
 * count of its node and throws FormulaException with ErrorCode3.InvalidArgumentCount when it is
 * wrong. Arguments are then evaluated through EvaluateOperand against the current cell. Error
 * values found along the way are returned as the result, not thrown. Numbers are coerced through
 * ValueConverter.amjs with a setting from ApplicationContext, and text through
 * ValueConverter.amju. The byteMode variants send the counting and cutting to TextByteHelper.
 */
using System;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Needs exactly two children: dividend and divisor. A null divisor is checked first, so a call
    /// where both operands are null gives DivisionByZero, not 0. After conversion, an operand that
    /// is not a double is returned unchanged as the result. Divisors with magnitude below
    /// double.Epsilon count as zero, and dividends that small give 0.0.
    /// </summary>
    private object EvaluateMod(RecordNode node, Cell4 cell)
    {
        int key = 3;
        if (node.Children == null || node.Children.Count != 2)
        {
            // The message joins two strings from RecordTableEnumerator.b, a value reached through
            // the cell, and the cell's formatted position. The same pattern appears in every
            // evaluator below.
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\v\f\u0001\u0017\f\u0006\u0010\u0014\u000e\u0006\u001a\u0014\u001a\f\u001b\a%\u0016\u0014\u0019\u0004#\u0016\u000e\u0006R", key) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("LFA1TP_]V1\u007f8[vFryAzv", key) + cell.FormatPosition());
        }
        RecordNode child = (RecordNode)node.Children[0];
        object dividend = EvaluateOperand(child, cell);
        child = (RecordNode)node.Children[1];
        object divisor = EvaluateOperand(child, cell);
        if (divisor == null)
        {
            return ErrorValue.DivisionByZero;
        }
        if (dividend == null)
        {
            return 0.0;
        }
        dividend = ValueConverter.amjs(dividend, ApplicationContext.afok().zqz());
        divisor = ValueConverter.amjs(divisor, ApplicationContext.afok().zqz());
        if (!(dividend is double))
        {
            return dividend;
        }
        if (!(divisor is double))
        {
            return divisor;
        }
        double number = (double)dividend;
        double factor = (double)divisor;
        if (Math.Abs(factor) < double.Epsilon)
        {
            return ErrorValue.DivisionByZero;
        }
        if (Math.Abs(number) < double.Epsilon)
        {
            return 0.0;
        }
        // C# % keeps the sign of the dividend. When the signs differ and the remainder is not
        // zero, the divisor is added so the result takes the divisor's sign. Example: -7 % 3 gives
        // -1, and adding 3 gives 2. Also 7 % -3 gives 1, and adding -3 gives -2.
        double result = number % factor;
        if (result != 0.0 && Math.Sign(number) != Math.Sign(factor))
        {
            result += factor;
        }
        return result;
    }

    /// <summary>
    /// Rounds the first argument to the nearest multiple of the second. A zero value or a zero
    /// multiple gives 0.0. Operands with opposite signs give ErrorValue.Number.
    /// </summary>
    private object EvaluateMRound(RecordNode node, Cell4 cell)
    {
        int key = 1;
        if (node.Children == null || node.Children.Count != 2)
        {
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\v\f\u0001\u0017\f\u0006\u0010\u0014\u000e\u0006\u001a\u0014\u001a\f\u001b\a%\u0016\u0014\u0019\u0004#\u0016\u000e\u0006R", key) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("LFA1TP_]V1\u007f8[vFryAzv", key) + cell.FormatPosition());
        }
        RecordNode child = (RecordNode)node.Children[0];
        object value = EvaluateOperand(child, cell);
        value = ValueConverter.amjs(value, ApplicationContext.afok().zqz());
        if (value is ErrorValue)
        {
            return value;
        }
        child = (RecordNode)node.Children[1];
        object multiple = ValueConverter.amjs(EvaluateOperand(child, cell), ApplicationContext.afok().zqz());
        if (multiple is ErrorValue)
        {
            return multiple;
        }
        double number = (double)value;
        double factor = (double)multiple;
        if (number == 0.0)
        {
            return 0.0;
        }
        if (factor == 0.0)
        {
            return 0.0;
        }
        if (number * factor < 0.0)
        {
            return ErrorValue.Number;
        }
        // The quotient is always non-negative here, so adding 0.5 and truncating with the int cast
        // rounds half away from zero. Example: 10 and 3 give 3.33 + 0.5, which truncates to 3, so
        // the result is 9. The pair -10 and -3 gives the same count and a result of -9.
        int count = (int)(number / factor + 0.5);
        return factor * count;
    }

    /// <summary>
    /// A new NestedEvaluator is built for every call, with this evaluator and its
    /// ApplicationContext. The node and cell are passed to it and its result is returned as is.
    /// </summary>
    private object EvaluateNested(RecordNode node, Cell4 cell)
    {
        NestedEvaluator evaluator = new NestedEvaluator(this, ApplicationContext);
        return evaluator.gzo(node, cell);
    }

    /// <summary>
    /// Returns the length of one argument as a double. byteMode counts with
    /// TextByteHelper.GetByteCount instead of characters. Null gives 0 and an error value is passed
    /// through.
    /// </summary>
    private object EvaluateLen(RecordNode node, Cell4 cell, bool byteMode)
    {
        int key = 10;
        if (node.Children == null || node.Children.Count != 1)
        {
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\v\f\u0001\u0017\f\u0006\u0010\u0014\u000e\u0006\u001a\u0014\u001a\f\u001b\a%\u0016\u0014\u0019\u0004#\u0016\u000e\u0006R", key) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("LFA1TP_]V1\u007f8[vFryAzv", key) + cell.FormatPosition());
        }
        object value = EvaluateOperand((RecordNode)node.Children[0], cell);
        if (value == null)
        {
            return 0.0;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        // An array operand is treated as rows of column arrays, and the result is a jagged array
        // of the same shape. A null row is skipped and stays null in the result. Null items count
        // as 0. Example: a row holding "ab" and null gives 2.0 and 0.0.
        if (value is Array)
        {
            Array rows = (Array)value;
            object[][] lengths = new object[rows.Length][];
            for (int row = 0; row < rows.Length; row++)
            {
                Array columns = (Array)rows.GetValue(row);
                if (columns == null)
                {
                    continue;
                }
                lengths[row] = new object[columns.Length];
                for (int column = 0; column < columns.Length; column++)
                {
                    object item = columns.GetValue(column);
                    if (item == null)
                    {
                        lengths[row][column] = 0.0;
                    }
                    else if (byteMode)
                    {
                        lengths[row][column] = (double)TextByteHelper.GetByteCount(item.ToString());
                    }
                    else
                    {
                        lengths[row][column] = (double)item.ToString().Length;
                    }
                }
            }
            return lengths;
        }
        // A DateTime is first converted through DateConverter.avgo, so its length is measured on
        // that converted value's text, not on DateTime.ToString.
        if (value is DateTime)
        {
            value = DateConverter.avgo((DateTime)value, ApplicationContext.afok().zqz());
        }
        string text = value.ToString();
        if (byteMode)
        {
            return (double)TextByteHelper.GetByteCount(text);
        }
        return (double)text.Length;
    }

    /// <summary>
    /// With one argument, returns the first character, or the empty string for empty text. With two
    /// arguments, the second is the character count, truncated toward zero by the int cast.
    /// Example: "hello" and 3.9 give "hel".
    /// </summary>
    private object EvaluateLeft(RecordNode node, Cell4 cell, bool byteMode)
    {
        int key = 11;
        if (node.Children == null || (node.Children.Count != 1 && node.Children.Count != 2))
        {
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\v\f\u0001\u0017\f\u0006\u0010\u0014\u000e\u0006\u001a\u0014\u001a\f\u001b\a%\u0016\u0014\u0019\u0004#\u0016\u000e\u0006R", key) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("LFA1TP_]V1\u007f8[vFryAzv", key) + cell.FormatPosition());
        }
        int argumentCount = node.Children.Count;
        if (argumentCount == 1)
        {
            object value = EvaluateOperand((RecordNode)node.Children[0], cell);
            value = ValueConverter.amju(value);
            if (value is ErrorValue)
            {
                return value;
            }
            string single = value.ToString();
            if (byteMode)
            {
                return TextByteHelper.LeftOneByte(single);
            }
            if (single.Length <= 0)
            {
                return "";
            }
            return single.Substring(0, 1);
        }
        object source = EvaluateOperand((RecordNode)node.Children[0], cell);
        source = ValueConverter.amju(source);
        if (source is ErrorValue)
        {
            return source;
        }
        object length = EvaluateOperand((RecordNode)node.Children[1], cell);
        length = ValueConverter.amjs(length, ApplicationContext.afok().zqz());
        if (length is ErrorValue)
        {
            return length;
        }
        string text = source.ToString();
        int count = (int)ValueConverter3.ToDouble(length);
        // In byteMode the count goes to TextByteHelper.LeftBytes before the negative check, so
        // negative counts are handled there. In character mode a negative count gives
        // ErrorValue.Value, and a count at or past the length returns the whole text.
        if (byteMode)
        {
            return TextByteHelper.LeftBytes(text, count);
        }
        if (count < 0)
        {
            return ErrorValue.Value;
        }
        if (count >= text.Length)
        {
            return text;
        }
        return text.Substring(0, count);
    }

    /// <summary>
    /// Mirrors EvaluateLeft but takes characters from the end. One argument gives the last
    /// character. Two arguments take count characters from the end. Example: "hello" and 2 start at
    /// index 3 and give "lo".
    /// </summary>
    private object EvaluateRight(RecordNode node, Cell4 cell, bool byteMode)
    {
        int key = 17;
        if (node.Children == null || (node.Children.Count != 1 && node.Children.Count != 2))
        {
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\v\f\u0001\u0017\f\u0006\u0010\u0014\u000e\u0006\u001a\u0014\u001a\f\u001b\a%\u0016\u0014\u0019\u0004#\u0016\u000e\u0006R", key) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("LFA1TP_]V1\u007f8[vFryAzv", key) + cell.FormatPosition());
        }
        int argumentCount = node.Children.Count;
        if (argumentCount == 1)
        {
            object value = EvaluateOperand((RecordNode)node.Children[0], cell);
            value = ValueConverter.amju(value);
            if (value is ErrorValue)
            {
                return value;
            }
            string single = value.ToString();
            if (byteMode)
            {
                return TextByteHelper.RightOneByte(single);
            }
            if (single.Length <= 0)
            {
                return "";
            }
            return single.Substring(single.Length - 1, 1);
        }
        object source = EvaluateOperand((RecordNode)node.Children[0], cell);
        source = ValueConverter.amju(source);
        if (source is ErrorValue)
        {
            return source;
        }
        string text = (string)source;
        object length = EvaluateOperand((RecordNode)node.Children[1], cell);
        length = ValueConverter.amjs(length, ApplicationContext.afok().zqz());
        if (length is ErrorValue)
        {
            return length;
        }
        int count = (int)ValueConverter3.ToDouble(length);
        // As in EvaluateLeft, the byte path goes to TextByteHelper.RightBytes without the negative
        // or length checks used by the character path below.
        if (byteMode)
        {
            return TextByteHelper.RightBytes(text, count);
        }
        if (count < 0)
        {
            return ErrorValue.Value;
        }
        if (count >= text.Length)
        {
            return text;
        }
        return text.Substring(text.Length - count, count);
    }

    /// <summary>
    /// Takes text, a 1-based start and a length. A null start or null length gives ErrorValue.Value
    /// before the source is looked at. A null source gives the empty string.
    /// </summary>
    private object EvaluateMid(RecordNode node, Cell4 cell, bool byteMode)
    {
        int key = 1;
        if (node.Children == null || node.Children.Count != 3)
        {
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0006\v\f\u0001\u0017\f\u0006\u0010\u0014\u000e\u0006\u001a\u0014\u001a\f\u001b\a%\u0016\u0014\u0019\u0004#\u0016\u000e\u0006R", key) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("LFA1TP_]V1\u007f8[vFryAzv", key) + cell.FormatPosition());
        }
        object source = EvaluateOperand((RecordNode)node.Children[0], cell);
        object start = EvaluateOperand((RecordNode)node.Children[1], cell);
        object length = EvaluateOperand((RecordNode)node.Children[2], cell);
        if (start == null || length == null)
        {
            return ErrorValue.Value;
        }
        if (source == null)
        {
            return "";
        }
        if (source is ErrorValue)
        {
            return source;
        }
        string text;
        // A boolean source is mapped to one of two strings from RecordTableEnumerator.b rather
        // than bool.ToString.
        if (Type.GetTypeCode(source.GetType()) == TypeCode.Boolean)
        {
            if ((bool)source)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            }
            else
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            }
        }
        else if (source is Array)
        {
            Array values = (Array)source;
            if (values.Length > 1)
            {
                return ErrorValue.Value;
            }
            values = (Array)values.GetValue(0);
            if (values.Length > 1)
            {
                return ErrorValue.Value;
            }
            source = values.GetValue(0);
            if (source == null)
            {
                return "";
            }
            if (source is bool)
            {
                if ((bool)source)
                {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                }
                else
                {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                }
            }
            else
            {
                text = source.ToString();
            }
        }
        else
        {
            text = source.ToString();
        }
        // Start is converted only after the text is built, so a source error wins over a bad
        // start. A start below 1 makes startIndex negative and gives ErrorValue.Value.
        start = ValueConverter.amjs(start, ApplicationContext.afok().zqz());
        if (!(start is double))
        {
            return start;
        }
        int startIndex = (int)ValueConverter3.ToDouble(start) - 1;
        if (startIndex < 0)
        {
            return ErrorValue.Value;
        }
        length = ValueConverter.amjs(length, ApplicationContext.afok().zqz());
        if (!(length is double))
        {
            return length;
        }
        int count = (int)ValueConverter3.ToDouble(length);
        // The byte path gets the 1-based start back by adding 1 to startIndex.
        if (byteMode)
        {
            return TextByteHelper.SubstringByBytes(text, startIndex + 1, count);
        }
        if (count < 0)
        {
            return ErrorValue.Value;
        }
        // A start past the end gives the empty string, and a length that runs past the end returns
        // the rest of the text. Example: "abc", 2, 10 gives startIndex 1, and 10 + 1 > 3, so the
        // result is "bc". Example: "spreadsheet", 3, 4 gives "read".
        if (startIndex >= text.Length)
        {
            return "";
        }
        if (count + startIndex > text.Length)
        {
            return text.Substring(startIndex);
        }
        return text.Substring(startIndex, count);
    }
}
