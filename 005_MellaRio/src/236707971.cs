/*
 * Evaluates unary negation, multiplication, a further two-operand operation, time construction and
 * truncation over nodes of an expression tree. Each method reads its operand nodes from A_0.ᜃ()
 * and evaluates them. Most do it by switching on the node's ᜄ() kind to ធ, ឪ or ទ, while ភ and ព
 * call ឫ. Scalar results are converted with bbc.ᜁ or bpo.ᜀ under the setting mpo.ᜧ().mcx(). Any
 * bfg value produced along the way is returned at once instead of being computed further, and
 * array operands are handed to sprᩚ or negated cell by cell.
 */
using MellaRio;
using System;
using System.Globalization;
using System.Web;
using System.Windows.Forms;

internal partial class sprᮦ
{
    /// <summary>
    /// Negates one operand, or, when the first entry of A_0.ᜁ() is 4, evaluates two operand nodes
    /// and passes both to abl.ᜀ.
    /// </summary>
    private object រ(wt A_0, abs A_1)
    {
        // Both operands are evaluated before abl.ᜀ sees them, and a node of any other kind
        // contributes null rather than stopping the call.
        if (A_0.ᜁ()[0] == 4)
        {
            wt left = (wt)A_0.ᜃ()[0];
            wt right = (wt)A_0.ᜃ()[1];
            object leftValue;
            object rightValue;
            switch (left.ᜄ())
            {
                case sprᫀ.ᜁ:
                    leftValue = ធ(left, A_1);
                    break;
                case sprᫀ.ᜂ:
                    leftValue = ឪ(left, A_1);
                    break;
                case sprᫀ.ᜃ:
                    leftValue = ទ(left, A_1);
                    break;
                default:
                    leftValue = null;
                    break;
            }
            switch (right.ᜄ())
            {
                case sprᫀ.ᜁ:
                    rightValue = ធ(right, A_1);
                    break;
                case sprᫀ.ᜂ:
                    rightValue = ឪ(right, A_1);
                    break;
                case sprᫀ.ᜃ:
                    rightValue = ទ(right, A_1);
                    break;
                default:
                    rightValue = null;
                    break;
            }
            return abl.ᜀ(mpo, leftValue, rightValue, false);
        }

        // Single-operand path: each operand kind has its own conversion rules below, so the same
        // value can negate differently depending on which evaluator produced it.
        wt operand = (wt)A_0.ᜃ()[0];
        object value;
        switch (operand.ᜄ())
        {
            case sprᫀ.ᜁ:
                value = ធ(operand, A_1);
                // An empty operand negates to plain 0, not a negative zero.
                if (value == null)
                {
                    return 0d;
                }
                if (value is bfg)
                {
                    return value;
                }
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        // True is treated as 1, so it negates to -1, and false gives 0.
                        return (bool)value ? -1d : 0d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    case TypeCode.DateTime:
                        // A date is first turned into a number by bpo.ᜀ under the mcx setting,
                        // then negated.
                        return -1d * bpo.ᜀ((DateTime)value, mpo.ᜧ().mcx());
                    case TypeCode.String:
                        // Text is parsed only if bxg.ᜇ accepts it, so "2.5" becomes -2.5, while
                        // rejected text gives bfg.ᜈ instead of throwing from double.Parse.
                        if (!bxg.ᜇ((string)value))
                        {
                            return bfg.ᜈ;
                        }
                        return -1d * double.Parse((string)value);
                    default:
                        if (!(value is object[][]))
                        {
                            return bfg.ᜈ;
                        }
                        // NegateCells rewrites whatever array atg.ᜀ returns, in place.
                        value = atg.ᜀ((object[][])value);
                        NegateCells((object[][])value);
                        return value;
                }
            case sprᫀ.ᜂ:
                value = ឪ(operand, A_1);
                if (value == null)
                {
                    return 0d;
                }
                if (value is bfg)
                {
                    return value;
                }
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        if (!(bool)value)
                        {
                            return 0d;
                        }
                        return -1d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    case TypeCode.DateTime:
                        return -1d * bpo.ᜀ((DateTime)value, mpo.ᜧ().mcx());
                    case TypeCode.String:
                        if (!bxg.ᜇ((string)value))
                        {
                            return bfg.ᜈ;
                        }
                        return -1d * double.Parse((string)value);
                    default:
                        // Arrays from ឪ are negated only when ᜀ(operand) also holds, otherwise
                        // they give bfg.ᜈ.
                        if (!(value is object[][]) || !ᜀ(operand))
                        {
                            return bfg.ᜈ;
                        }
                        value = atg.ᜀ((object[][])value);
                        NegateCells((object[][])value);
                        return value;
                }
            case sprᫀ.ᜃ:
                value = ទ(operand, A_1);
                if (value == null)
                {
                    return 0d;
                }
                if (value is bfg)
                {
                    return value;
                }
                // Values from ទ negate only if boolean or double, so text, dates and arrays all
                // give bfg.ᜈ.
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        if (!(bool)value)
                        {
                            return 0d;
                        }
                        return -1d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    default:
                        return bfg.ᜈ;
                }
            default:
                // An unrecognised operand kind yields null, not 0.
                return null;
        }
    }
    /// <summary>
    /// Negates every cell of a jagged array in place with the same boolean, double and date rules
    /// as a single value, and leaves null cells untouched.
    /// </summary>
    private void NegateCells(object[][] rows)
    {
        foreach (object[] row in rows)
        {
            for (int column = 0; column < row.Length; column++)
            {
                object cell = row[column];
                if (cell == null)
                {
                    continue;
                }
                switch (Type.GetTypeCode(cell.GetType()))
                {
                    case TypeCode.Boolean:
                        row[column] = (bool)cell ? -1d : 0d;
                        break;
                    case TypeCode.Double:
                        row[column] = -1d * (double)cell;
                        break;
                    case TypeCode.DateTime:
                        row[column] = -1d * bpo.ᜀ((DateTime)cell, mpo.ᜧ().mcx());
                        break;
                    // Unlike the single-value path, text cells are not parsed: "2" in a cell
                    // becomes bfg.ᜈ.
                    default:
                        row[column] = bfg.ᜈ;
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Multiplies two operands, sending arrays to sprᩚ.ᜃ and converting scalars through bbc.ᜁ.
    /// </summary>
    private object យ(wt A_0, abs A_1)
    {
        wt left = (wt)A_0.ᜃ()[0];
        wt right = (wt)A_0.ᜃ()[1];
        object leftValue;
        object rightValue;
        switch (left.ᜄ())
        {
            case sprᫀ.ᜁ:
                leftValue = ធ(left, A_1);
                break;
            case sprᫀ.ᜂ:
                leftValue = ឪ(left, A_1);
                break;
            case sprᫀ.ᜃ:
                leftValue = ទ(left, A_1);
                break;
            default:
                leftValue = null;
                break;
        }
        switch (right.ᜄ())
        {
            case sprᫀ.ᜁ:
                rightValue = ធ(right, A_1);
                break;
            case sprᫀ.ᜂ:
                rightValue = ឪ(right, A_1);
                break;
            case sprᫀ.ᜃ:
                rightValue = ទ(right, A_1);
                break;
            default:
                rightValue = null;
                break;
        }
        if (leftValue == null)
        {
            leftValue = 0d;
        }
        else
        {
            // An array on the left is passed on with the right operand still unconverted.
            if (leftValue is Array)
            {
                return sprᩚ.ᜃ(mpo, leftValue, rightValue);
            }
            leftValue = bbc.ᜁ(leftValue, mpo.ᜧ().mcx());
        }
        if (leftValue is bfg)
        {
            return leftValue;
        }
        // An empty right operand makes the product 0 whatever the left value was, since a bfg left
        // has already returned.
        if (rightValue == null)
        {
            return 0d;
        }
        if (rightValue is Array)
        {
            // Here the left value has already been converted by bbc.ᜁ, or set to 0 if it was
            // empty.
            return sprᩚ.ᜃ(mpo, leftValue, rightValue);
        }
        rightValue = bbc.ᜁ(rightValue, mpo.ᜧ().mcx());
        if (rightValue is bfg)
        {
            return rightValue;
        }
        double e = (double)leftValue;
        double g = (double)rightValue;
        double i = e * g;
        // Convert.ToDecimal throws beyond the decimal range, so only products below that bound are
        // sent through decimal. The trip keeps 15 significant digits, so 0.1 * 3 =
        // 0.30000000000000004 comes back as 0.3, while larger products are returned unrounded.
        if (Math.Abs(i) < 7.922816251426434e+28)
            return (double)Convert.ToDecimal(i);
        return i;
    }
    /// <summary>
    /// Combines two operands through abl.ᜂ, or through sprᩚ.ᜂ when either is an array.
    /// </summary>
    private object ម(wt A_0, abs A_1)
    {
        wt left = (wt)A_0.ᜃ()[0];
        wt right = (wt)A_0.ᜃ()[1];
        object leftValue;
        object rightValue;
        switch (left.ᜄ())
        {
            case sprᫀ.ᜁ:
                leftValue = ធ(left, A_1);
                break;
            case sprᫀ.ᜂ:
                leftValue = ឪ(left, A_1);
                break;
            case sprᫀ.ᜃ:
                leftValue = ទ(left, A_1);
                break;
            default:
                leftValue = null;
                break;
        }
        // The left operand is checked before the right one is evaluated, so a bfg on the left
        // returns without evaluating the right node at all.
        if (leftValue == null)
        {
            leftValue = 0d;
        }
        else if (leftValue is bfg)
        {
            return leftValue;
        }
        switch (right.ᜄ())
        {
            case sprᫀ.ᜁ:
                rightValue = ធ(right, A_1);
                break;
            case sprᫀ.ᜂ:
                rightValue = ឪ(right, A_1);
                break;
            case sprᫀ.ᜃ:
                rightValue = ទ(right, A_1);
                break;
            default:
                rightValue = null;
                break;
        }
        // An empty right operand gives bfg.ᜀ, whereas an empty left one counts as 0.
        if (rightValue == null)
        {
            return bfg.ᜀ;
        }
        if (rightValue is bfg)
        {
            return rightValue;
        }
        if (leftValue is Array || rightValue is Array)
        {
            return sprᩚ.ᜂ(mpo, leftValue, rightValue);
        }
        return abl.ᜂ(mpo, leftValue, rightValue);
    }
    /// <summary>
    /// Builds a time of day as a fraction of a day from three operands taken as hours, minutes and
    /// seconds.
    /// </summary>
    private object ភ(wt A_0, abs A_1)
    {
        object[] parts = new object[3];
        for (int index = 0; index < 3; index++)
        {
            wt argument = (wt)A_0.ᜃ()[index];
            parts[index] = ឫ(argument, A_1);
            parts[index] = bbc.ᜁ(parts[index], mpo.ᜧ().mcx());
            if (parts[index] is bfg)
            {
                return parts[index];
            }
            // Numbers are converted to int by hr.ᜃ, and anything that is neither a number nor a
            // date gives bfg.ᜈ.
            switch (Type.GetTypeCode(parts[index].GetType()))
            {
                case TypeCode.Double:
                    parts[index] = (int)hr.ᜃ(parts[index]);
                    break;
                case TypeCode.DateTime:
                    // A date contributes only the component matching its position: its hour in the
                    // first slot, its minute in the second and its second in the third.
                    switch (index)
                    {
                        case 0:
                            parts[0] = ((DateTime)parts[0]).Hour;
                            break;
                        case 1:
                            parts[1] = ((DateTime)parts[1]).Minute;
                            break;
                        case 2:
                            parts[2] = ((DateTime)parts[2]).Second;
                            break;
                    }
                    break;
                default:
                    return bfg.ᜈ;
            }
        }
        int hours = (int)parts[0];
        int minutes = (int)parts[1];
        int seconds = (int)parts[2];
        // Overflow carries upward and whole days are dropped. For 25, 70, 130: seconds give 2
        // extra minutes (72) and 10 remain, minutes give 1 extra hour (26) and 12 remain, and
        // hours wrap to 2. The result is 7930 / 86400 ≈ 0.0918.
        minutes += seconds / 60;
        seconds %= 60;
        hours += minutes / 60;
        minutes %= 60;
        hours %= 24;
        double result = (hours * 3600 + minutes * 60 + seconds) / 86400d;
        // C# remainders keep the sign of the dividend, so an hour of -1 stays -1 and the negative
        // total gives bfg.ᜅ.
        if (result < 0d)
            return bfg.ᜅ;
        return result;
    }
    /// <summary>
    /// Truncates a number toward zero, keeping the number of decimal places given by an optional
    /// second operand, which defaults to 0.
    /// </summary>
    private object ព(wt A_0, abs A_1)
    {
        int digits = 0;
        wt numberArgument = (wt)A_0.ᜃ()[0];
        object number = ឫ(numberArgument, A_1);
        number = bbc.ᜁ(number, mpo.ᜧ().mcx());
        if (number is bfg)
            return number;
        object digitsValue = null;
        if (A_0.ᜃ().Count == 2)
        {
            digitsValue = ឫ((wt)A_0.ᜃ()[1], A_1);
            digitsValue = bbc.ᜁ(digitsValue, mpo.ᜧ().mcx());
            if (digitsValue is bfg)
                return digitsValue;
        }
        double value = (double)number;
        // Zero is returned before the place count is read.
        if (value == 0d)
            return value;
        if (digitsValue != null)
        {
            digits = (int)hr.ᜃ(digitsValue);
        }
        // Floor for positives and Ceiling for negatives both move toward zero: 2.7 gives 2 and
        // -2.7 gives -2.
        if (digits == 0)
        {
            if (value > 0d)
            {
                return Math.Floor(value);
            }
            return Math.Ceiling(value);
        }
        // Positive place counts cut the invariant-culture text instead of scaling, which avoids
        // the binary error of multiplying by a power of ten. Text in exponent form skips this and
        // uses the scaling path.
        if (digits > 0)
        {
            double magnitude = Math.Abs(value);
            string text = magnitude.ToString(CultureInfo.InvariantCulture);
            if (text.IndexOf('E') == -1)
            {
                int point = text.IndexOf('.');
                // If there is no decimal point, or no more than the requested number of decimals,
                // the value is already exact. For 1.25 with 3 places, 1 + 3 >= 4, so it returns
                // unchanged.
                if (point == -1 || point + digits >= text.Length)
                {
                    return value;
                }
                double truncated = Math.Floor(magnitude);
                double divisor = 10d;
                for (int position = 1; position <= digits; position++)
                {
                    // Each digit character minus 48 ('0') adds its place value. For 3.14159 with 2
                    // places: 3 + 1/10 + 4/100 = 3.14.
                    truncated += (text[position + point] - 48) / divisor;
                    divisor *= 10d;
                }
                if (value > 0d)
                {
                    return truncated;
                }
                return -truncated;
            }
        }
        // For negative place counts the scale is a fraction: with -2, scale 0.01 turns 1234.5 into
        // 12.345, Floor gives 12, and dividing back gives 1200. Rounding then uses 0 places, since
        // Math.Round rejects negative counts.
        double scale = Math.Pow(10d, (double)digits);
        if (digits < 0)
        {
            digits = 0;
        }
        if (value > 0d)
        {
            return Math.Round(Math.Floor(value * scale) / scale, digits);
        }
        else
        {
            return Math.Round(Math.Ceiling(value * scale) / scale, digits);
        }
    }
}
