/*
 * Evaluates subtraction and negation, multiplication, division, a TIME-style day fraction and a
 * TRUNC-style truncation over formula tree nodes. Operands are evaluated through EvaluateOperand,
 * which dispatches on the operand node's kind. A null operand mostly counts as zero, and a bfh
 * value from an operand is returned as the result. Array operands are handed to sprᩜ helpers.
 * Conversions take mpu.ᜧ().mdd() as a setting.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator
{
    private object EvaluateOperand(wn operand, abl context)
    {
        // Only three operand kinds are evaluated; any other kind yields null, which callers treat
        // as an empty operand.
        switch (operand.ᜄ())
        {
            case spr᫁.ᜁ:
                return ធ(operand, context);
            case spr᫁.ᜂ:
                return ឪ(operand, context);
            case spr᫁.ᜃ:
                return ទ(operand, context);
            default:
                return null;
        }
    }

    private object Minus(wn node, abl context)
    {
        // A first ᜁ() entry of 4 marks a two-child node, which is handed to abe.ᜀ; every other
        // node is negated as a single operand.
        if (node.ᜁ()[0] == 4)
        {
            wn left = (wn)node.ᜃ()[0];
            wn right = (wn)node.ᜃ()[1];
            object leftValue = EvaluateOperand(left, context);
            object rightValue = EvaluateOperand(right, context);
            return abe.ᜀ(mpu, leftValue, rightValue, false);
        }

        wn operand = (wn)node.ᜃ()[0];
        object value;
        switch (operand.ᜄ())
        {
            case spr᫁.ᜁ:
                value = ធ(operand, context);
                if (value == null)
                {
                    return 0d;
                }
                if (value is bfh)
                {
                    return value;
                }
                // Operands of this kind are negated non-strictly, so array results are negated
                // without checking the operand through ᜀ.
                return NegateValue(value, operand, false);
            case spr᫁.ᜂ:
                value = ឪ(operand, context);
                if (value == null)
                {
                    return 0d;
                }
                if (value is bfh)
                {
                    return value;
                }
                return NegateValue(value, operand, true);
            case spr᫁.ᜃ:
                value = ទ(operand, context);
                if (value == null)
                {
                    return 0d;
                }
                if (value is bfh)
                {
                    return value;
                }
                // Only booleans and doubles can be negated here; strings, dates and arrays of this
                // operand kind become bfh.ᜈ.
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        if ((bool)value)
                        {
                            return -1d;
                        }
                        return 0d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    default:
                        return bfh.ᜈ;
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// strict is true only for the second operand kind. In that case an array value is negated only
    /// if ᜀ(operand) holds.
    /// </summary>
    private object NegateValue(object value, wn operand, bool strict)
    {
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                if ((bool)value)
                {
                    return -1d;
                }
                if (strict)
                {
                    return 0d;
                }
                return 0d;
            case TypeCode.Double:
                return -1d * (double)value;
            case TypeCode.DateTime:
                return -1d * bpk.ᜀ((DateTime)value, mpu.ᜧ().mdd());
            case TypeCode.String:
                // Strings are parsed only after bxf.ᜇ accepts them; double.Parse reads them with
                // the current culture.
                if (!bxf.ᜇ((string)value))
                {
                    return bfh.ᜈ;
                }
                return -1d * double.Parse((string)value);
        }

        if (!(value is object[][]))
        {
            return bfh.ᜈ;
        }
        if (strict && !ᜀ(operand))
        {
            return bfh.ᜈ;
        }
        // Cells are negated in the copy, and the copy is returned.
        value = asz.ᜀ((object[][])value);
        NegateCells((object[][])value);
        return value;
    }

    /// <summary>
    /// Works in place on the given rows, so callers pass a copy. Null cells stay null, and any cell
    /// type other than bool, double or DateTime becomes bfh.ᜈ.
    /// </summary>
    private void NegateCells(object[][] rows)
    {
        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
        {
            object[] row = rows[rowIndex];
            for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
            {
                object cell = row[columnIndex];
                if (cell == null)
                {
                    continue;
                }
                switch (Type.GetTypeCode(cell.GetType()))
                {
                    case TypeCode.Boolean:
                        row[columnIndex] = (bool)cell ? -1d : 0d;
                        break;
                    case TypeCode.Double:
                        row[columnIndex] = -1d * (double)cell;
                        break;
                    case TypeCode.DateTime:
                        row[columnIndex] = -1d * bpk.ᜀ((DateTime)cell, mpu.ᜧ().mdd());
                        break;
                    default:
                        row[columnIndex] = bfh.ᜈ;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The left operand is evaluated and checked first. A left array sends both raw values to
    /// sprᩜ.ᜃ before the right operand is checked for bfh.
    /// </summary>
    private object Multiply(wn node, abl context)
    {
        wn left = (wn)node.ᜃ()[0];
        wn right = (wn)node.ᜃ()[1];
        object leftValue = EvaluateOperand(left, context);
        object rightValue = EvaluateOperand(right, context);

        if (leftValue == null)
        {
            leftValue = 0d;
        }
        else
        {
            if (leftValue is Array)
            {
                return sprᩜ.ᜃ(mpu, leftValue, rightValue);
            }
            // After bbc.ᜁ, a value that is not bfh is cast to double below.
            leftValue = bbc.ᜁ(leftValue, mpu.ᜧ().mdd());
        }
        if (leftValue is bfh)
        {
            return leftValue;
        }

        if (rightValue == null)
        {
            // An empty right operand gives 0 whatever the left value was.
            return 0d;
        }
        if (rightValue is Array)
        {
            return sprᩜ.ᜃ(mpu, leftValue, rightValue);
        }
        rightValue = bbc.ᜁ(rightValue, mpu.ᜧ().mdd());
        if (rightValue is bfh)
        {
            return rightValue;
        }

        double product = (double)leftValue * (double)rightValue;
        // Products below decimal's range are sent through decimal, which keeps 15 significant
        // digits. For example, 0.1 * 3 gives 0.30000000000000004 as a double but returns 0.3.
        if (Math.Abs(product) < 7.922816251426434e+28)
        {
            return (double)Convert.ToDecimal(product);
        }
        return product;
    }

    private object Divide(wn node, abl context)
    {
        wn left = (wn)node.ᜃ()[0];
        wn right = (wn)node.ᜃ()[1];

        // The dividend is checked before the divisor is evaluated, so a bfh dividend is returned
        // without evaluating the right side.
        object dividend = EvaluateOperand(left, context);
        if (dividend == null)
        {
            dividend = 0d;
        }
        else if (dividend is bfh)
        {
            return dividend;
        }

        object divisor = EvaluateOperand(right, context);
        if (divisor == null)
        {
            // An empty divisor is not read as zero like an empty dividend. It returns bfh.ᜀ.
            return bfh.ᜀ;
        }
        if (divisor is bfh)
        {
            return divisor;
        }

        if (dividend is Array || divisor is Array)
        {
            return sprᩜ.ᜂ(mpu, dividend, divisor);
        }
        return abe.ᜂ(mpu, dividend, divisor);
    }

    /// <summary>
    /// Each of the three arguments may be a number, truncated to int by hp.ᜃ, or a date, from which
    /// the hour, minute or second matching its position is taken.
    /// </summary>
    private object Time(wn node, abl context)
    {
        object[] parts = new object[3];
        for (int index = 0; index < 3; index++)
        {
            wn argument = (wn)node.ᜃ()[index];
            parts[index] = ឫ(argument, context);
            parts[index] = bbc.ᜁ(parts[index], mpu.ᜧ().mdd());
            if (parts[index] is bfh)
            {
                return parts[index];
            }
            switch (Type.GetTypeCode(parts[index].GetType()))
            {
                case TypeCode.Double:
                    parts[index] = (int)hp.ᜃ(parts[index]);
                    break;
                case TypeCode.DateTime:
                    DateTime dateTime = (DateTime)parts[index];
                    switch (index)
                    {
                        case 0:
                            parts[index] = dateTime.Hour;
                            break;
                        case 1:
                            parts[index] = dateTime.Minute;
                            break;
                        case 2:
                            parts[index] = dateTime.Second;
                            break;
                    }
                    break;
                default:
                    return bfh.ᜈ;
            }
        }

        int hour = (int)parts[0];
        int minute = (int)parts[1];
        int second = (int)parts[2];
        // Overflow carries upward and hours wrap at 24. For example, 25, 70, 130 gives minute 72
        // and second 10, then hour 26 and minute 12, then hour 2, so (7200 + 720 + 10) / 86400.
        minute += second / 60;
        second %= 60;
        hour += minute / 60;
        minute %= 60;
        hour %= 24;
        double result = (hour * 3600 + minute * 60 + second) / 86400d;
        // C# % keeps the sign, so negative inputs can leave a negative total, which returns bfh.ᜅ.
        // For example, hour -1 with 0, 0 gives -3600 / 86400.
        if (result < 0d)
        {
            return bfh.ᜅ;
        }
        return result;
    }

    private object Trunc(wn node, abl context)
    {
        int digits = 0;
        wn numberNode = (wn)node.ᜃ()[0];
        object numberValue = ឫ(numberNode, context);
        numberValue = bbc.ᜁ(numberValue, mpu.ᜧ().mdd());
        if (numberValue is bfh)
        {
            return numberValue;
        }

        object digitsValue = null;
        // The digits argument is optional; without it digits stays 0 and the result is truncated
        // to a whole number.
        if (node.ᜃ().Count == 2)
        {
            digitsValue = ឫ((wn)node.ᜃ()[1], context);
            digitsValue = bbc.ᜁ(digitsValue, mpu.ᜧ().mdd());
            if (digitsValue is bfh)
            {
                return digitsValue;
            }
        }

        double number = (double)numberValue;
        if (number == 0d)
        {
            return number;
        }
        if (digitsValue != null)
        {
            digits = (int)hp.ᜃ(digitsValue);
        }

        // Floor for positives and Ceiling for negatives both truncate toward zero: -2.7 gives -2.
        if (digits == 0)
        {
            if (number > 0d)
            {
                return Math.Floor(number);
            }
            return Math.Ceiling(number);
        }

        if (digits > 0)
        {
            double absolute = Math.Abs(number);
            string text = absolute.ToString(CultureInfo.InvariantCulture);
            // Positive digits are cut from the invariant decimal text, not by scaling. Text in
            // exponent form falls through to the scaling path below.
            if (text.IndexOf('E') == -1)
            {
                int pointIndex = text.IndexOf('.');
                // With no fractional part, or no more decimals than requested, the number is
                // returned unchanged.
                if (pointIndex == -1 || pointIndex + digits >= text.Length)
                {
                    return number;
                }
                double truncated = Math.Floor(absolute);
                double divisor = 10d;
                for (int position = 1; position <= digits; position++)
                {
                    // Subtracting 48 turns a digit character into its value. For -3.14159 and
                    // digits 2, the text is "3.14159" and the point is at index 1, so 3 + 1/10 +
                    // 4/100 gives 3.14, returned as -3.14.
                    truncated += (text[position + pointIndex] - 48) / divisor;
                    divisor *= 10d;
                }
                if (number > 0d)
                {
                    return truncated;
                }
                return -truncated;
            }
        }

        // Negative digits truncate to the left of the point. For 1234.5 and -2, the scale is 0.01,
        // Floor(12.345) / 0.01 gives 1200, and digits is clamped to 0 for Math.Round.
        double scale = Math.Pow(10d, digits);
        if (digits < 0)
        {
            digits = 0;
        }
        if (number > 0d)
        {
            return Math.Round(Math.Floor(number * scale) / scale, digits);
        }
        return Math.Round(Math.Ceiling(number * scale) / scale, digits);
    }
}
