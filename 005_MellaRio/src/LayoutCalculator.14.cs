/*
 * Steps a number one place along a 1-2-5 ladder, up or down, keeping its sign, and sorts
 * TokenKind3 values into groups by their numeric codes. Both step methods find the leading
 * significant digit of the magnitude from its current-culture string, then pick a scale factor
 * from that digit. The two methods share no state. The token predicates are separate lookups over
 * fixed code sets. Each operator code sits one below a keyword code, and the pair codes 12 and 13
 * also count as terminators.
 */
using System;
using System.Globalization;

internal partial class LayoutCalculator
{
    /// <summary>
    /// Steps the magnitude up. A leading 1 or 5 doubles it and any other digit multiplies it by
    /// 2.5, so 1 becomes 2, 2 becomes 5, 5 becomes 10 and 0.05 becomes 0.1.
    /// </summary>
    private static void NormalizeScientific(ref double value)
    {
        // This is the separator the scan below skips. Convert.ToChar needs the culture's separator
        // to be exactly one character.
        char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool isPositive = true;
        if (value < 0.0)
        {
            isPositive = false;
        }
        value = Math.Abs(value);
        int leadingDigit = 1;

        // Exactly 1.0 matches neither this branch nor the one below, so leadingDigit stays 1 and
        // the value doubles to 2.
        if (value > 1.0)
        {
            string text = value.ToString();
            leadingDigit = int.Parse(text[0].ToString());
        }
        else if (value == 0.0)
        {
            value = 0.0;
            return;
        }

        if (value < 1.0)
        {
            string text = value.ToString();
            // Skips leading zeros and the separator to reach the first significant digit; for 0.05
            // the text "0.05" yields 5.
            for (int index = 0; index < text.Length; index++)
            {
                char current = text[index];
                if (current == '0' || current == decimalSeparator)
                {
                    continue;
                }
                leadingDigit = int.Parse(current.ToString());
                break;
            }
        }

        if (leadingDigit == 1 || leadingDigit == 5)
        {
            value = 2.0 * value;
        }
        else
        {
            value = value * 5.0 / 2.0;
        }

        if (!isPositive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Steps the magnitude down, undoing NormalizeScientific. A leading 1 or 2 halves it and any
    /// other digit multiplies it by 0.4, so 5 becomes 2, 2 becomes 1 and 1 becomes 0.5.
    /// </summary>
    private static void NormalizeFixed(ref double value)
    {
        char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool isPositive = true;
        if (value < 0.0)
        {
            isPositive = false;
        }
        value = Math.Abs(value);
        int leadingDigit = 1;

        if (value > 1.0)
        {
            string text = value.ToString();
            leadingDigit = int.Parse(text[0].ToString());
        }
        else if (value == 0.0)
        {
            value = 0.0;
            return;
        }

        if (value < 1.0)
        {
            string text = value.ToString();
            int index = 0;
            while (index < text.Length)
            {
                char current = text[index];
                if (current != '0' && current != decimalSeparator)
                {
                    leadingDigit = int.Parse(current.ToString());
                    break;
                }
                index++;
            }
        }

        // For 0.2 the scan finds 2, giving 0.1; zero has already returned unchanged.
        if (leadingDigit == 1 || leadingDigit == 2)
        {
            value = value / 2.0;
        }
        else
        {
            value = value * 2.0 / 5.0;
        }

        if (!isPositive)
        {
            value = -value;
        }
    }

    internal static bool IsKeywordToken(TokenKind3 kind)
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
    /// Includes the pair codes 12 and 13 that IsPairToken also tests.
    /// </summary>
    internal static bool IsTerminatorToken(TokenKind3 kind)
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

    /// <summary>
    /// Each code here is one less than a matching code in IsKeywordToken, for example 1 and 2, or
    /// 54 and 55.
    /// </summary>
    private static bool IsOperatorToken(TokenKind3 kind)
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

    private static bool IsPairToken(TokenKind3 kind)
    {
        int code = (int)kind;
        return code == 12 || code == 13;
    }

    private static bool IsSeparatorToken(TokenKind3 kind)
    {
        int code = (int)kind;
        return code == 57 || code == 58 || code == 59;
    }
}
