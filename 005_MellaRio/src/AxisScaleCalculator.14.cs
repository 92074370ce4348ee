/*
 * Steps an axis value to the next larger or smaller step of a 1-2-5 magnitude sequence, and sorts
 * CellKind4 values into groups by their integer codes. Both scaling methods work the same way:
 * they take the absolute value, read its first significant digit from the current-culture string,
 * pick a multiplier from that digit, and then restore the sign. The kind predicates are separate
 * switches with no shared state.
 */
using System;
using System.Globalization;

internal partial class AxisScaleCalculator
{
    private static void ScaleUpToRange(ref double value)
    {
        // The current culture is used so that the digit scan matches what value.ToString()
        // produces, since that call also formats with the current culture.
        char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool isPositive = true;
        if (value < 0)
        {
            isPositive = false;
        }

        value = Math.Abs(value);
        // The default of 1 covers a value of exactly 1, which matches none of the branches below.
        int leadingDigit = 1;
        if (value > 1)
        {
            string text = value.ToString();
            // Above 1, the first character is the leading digit, e.g. 25 gives "25" and so 2.
            leadingDigit = int.Parse(text[0].ToString());
        }
        else if (value == 0)
        {
            value = 0;
            return;
        }

        if (value < 1)
        {
            string text = value.ToString();
            for (int i = 0; i < text.Length; i++)
            {
                // Leading zeros and the separator are skipped, e.g. 0.05 gives "0.05" and so 5.
                if (text[i] == '0' || text[i] == decimalSeparator)
                {
                    continue;
                }
                leadingDigit = int.Parse(text[i].ToString());
                break;
            }
        }

        // On the 1-2-5 grid this steps up: 1 becomes 2 and 5 becomes 10 by doubling, while 2
        // becomes 5 by the ×2.5 branch, which is also used for every other digit.
        if (leadingDigit == 1 || leadingDigit == 5)
        {
            value = 2 * value;
        }
        else
        {
            value = value * 5 / 2;
        }

        if (!isPositive)
        {
            // Puts back the sign that Math.Abs removed.
            value = -value;
        }
    }

    private static void ScaleDownToRange(ref double value)
    {
        char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool isPositive = true;
        if (value < 0)
        {
            isPositive = false;
        }

        value = Math.Abs(value);
        int leadingDigit = 1;
        if (value > 1)
        {
            string text = value.ToString();
            leadingDigit = int.Parse(text[0].ToString());
        }
        else if (value == 0)
        {
            value = 0;
            return;
        }

        if (value < 1)
        {
            string text = value.ToString();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '0' || text[i] == decimalSeparator)
                {
                    continue;
                }
                leadingDigit = int.Parse(text[i].ToString());
                break;
            }
        }

        // This steps down: 2 becomes 1 and 1 becomes 0.5 by halving, while 5 becomes 2 by the ×0.4
        // branch.
        if (leadingDigit == 1 || leadingDigit == 2)
        {
            value = value / 2;
        }
        else
        {
            value = value * 2 / 5;
        }

        if (!isPositive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Each code here is exactly one more than a code in IsPunctuationKind, e.g. 2 and 1, or 55 and
    /// 54.
    /// </summary>
    internal static bool IsSeparatorKind(CellKind4 kind)
    {
        switch ((int)kind)
        {
            case 2:
            case 5:
            case 8:
            case 11:
            case 16:
            case 20:
            case 23:
            case 26:
            case 30:
            case 33:
            case 39:
            case 42:
            case 52:
            case 55:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The set includes both line-break codes of IsLineBreakKind (12, 13) plus the range 60–64.
    /// </summary>
    internal static bool IsTerminatorKind(CellKind4 kind)
    {
        switch ((int)kind)
        {
            case 12:
            case 13:
            case 60:
            case 61:
            case 62:
            case 63:
            case 64:
                return true;
            default:
                return false;
        }
    }

    private static bool IsPunctuationKind(CellKind4 kind)
    {
        switch ((int)kind)
        {
            case 1:
            case 4:
            case 7:
            case 10:
            case 15:
            case 19:
            case 22:
            case 25:
            case 29:
            case 32:
            case 38:
            case 41:
            case 51:
            case 54:
                return true;
            default:
                return false;
        }
    }

    private static bool IsLineBreakKind(CellKind4 kind)
    {
        switch ((int)kind)
        {
            case 12:
            case 13:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// These delimiter codes, 57–59, sit just below the 60–64 terminator range.
    /// </summary>
    private static bool IsDelimiterKind(CellKind4 kind)
    {
        switch ((int)kind)
        {
            case 57:
            case 58:
            case 59:
                return true;
            default:
                return false;
        }
    }
}
