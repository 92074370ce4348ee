/*
 * Moves a number one step up or down a 1-2-5 ladder of round values, keeping its sign, and tests
 * token kinds against fixed sets of numeric enum values. Both rounding methods read the leading
 * digit from the number's text in the current culture, then scale the value by a factor chosen
 * from that digit.
 */
using System;
using System.Globalization;

internal partial class ArrangeLayoutHelper
{
    private static void RoundUpToNiceNumber(ref double value)
    {
        // The current culture's decimal separator lets the digit scan below skip it for values
        // under one; Convert.ToChar throws unless the separator is exactly one character.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = true;
        if (value < 0.0)
        {
            positive = false;
        }
        value = Math.Abs(value);
        int leadingDigit = 1;
        // Above one, the first character of the text is the leading digit; exactly 1.0 matches
        // neither branch and keeps the default digit 1, while zero returns unchanged.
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
            // Below one, leading zeros and the separator are skipped, so 0.05 yields digit 5.
            string digits = value.ToString();
            for (int i = 0; i < digits.Length; i++)
            {
                if (digits[i] == '0' || digits[i] == separator)
                {
                    continue;
                }
                leadingDigit = int.Parse(digits[i].ToString());
                break;
            }
        }
        // Digits 1 and 5 double and all others multiply by 2.5: 1 becomes 2, 2 becomes 5, 5
        // becomes 10, and 0.05 becomes 0.1.
        if (leadingDigit == 1 || leadingDigit == 5)
        {
            value = 2.0 * value;
        }
        else
        {
            value = value * 5.0 / 2.0;
        }
        // The sign removed by Math.Abs is restored, so -2 steps up to -5.
        if (!positive)
        {
            value = -value;
        }
    }

    private static void RoundDownToNiceNumber(ref double value)
    {
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = true;
        if (value < 0.0)
        {
            positive = false;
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
            string digits = value.ToString();
            for (int i = 0; i < digits.Length; i++)
            {
                if (digits[i] == '0' || digits[i] == separator)
                {
                    continue;
                }
                leadingDigit = int.Parse(digits[i].ToString());
                break;
            }
        }
        // Digits 1 and 2 halve and all others multiply by 0.4: 5 becomes 2, 2 becomes 1, and 1
        // becomes 0.5.
        if (leadingDigit == 1 || leadingDigit == 2)
        {
            value = value / 2.0;
        }
        else
        {
            value = value * 2.0 / 5.0;
        }
        // Restores the sign, so -5 steps down to -2.
        if (!positive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Accepts fourteen kinds, each exactly one above a kind accepted by IsKeywordToken.
    /// </summary>
    internal static bool IsClosingToken(TokenKind kind)
    {
        switch (kind)
        {
            case (TokenKind)2:
            case (TokenKind)5:
            case (TokenKind)8:
            case (TokenKind)11:
            case (TokenKind)16:
            case (TokenKind)20:
            case (TokenKind)23:
            case (TokenKind)26:
            case (TokenKind)30:
            case (TokenKind)33:
            case (TokenKind)39:
            case (TokenKind)42:
            case (TokenKind)52:
            case (TokenKind)55:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Kinds 12 and 13 are also accepted by IsNewlineToken, so one token can satisfy both
    /// predicates.
    /// </summary>
    internal static bool IsOperatorToken(TokenKind kind)
    {
        switch (kind)
        {
            case (TokenKind)12:
            case (TokenKind)13:
            case (TokenKind)60:
            case (TokenKind)61:
            case (TokenKind)62:
            case (TokenKind)63:
            case (TokenKind)64:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Accepts fourteen kinds, each exactly one below a kind accepted by IsClosingToken.
    /// </summary>
    private static bool IsKeywordToken(TokenKind kind)
    {
        switch (kind)
        {
            case (TokenKind)1:
            case (TokenKind)4:
            case (TokenKind)7:
            case (TokenKind)10:
            case (TokenKind)15:
            case (TokenKind)19:
            case (TokenKind)22:
            case (TokenKind)25:
            case (TokenKind)29:
            case (TokenKind)32:
            case (TokenKind)38:
            case (TokenKind)41:
            case (TokenKind)51:
            case (TokenKind)54:
                return true;
        }
        return false;
    }

    private static bool IsNewlineToken(TokenKind kind)
    {
        if (kind == (TokenKind)13)
        {
            return true;
        }
        return kind == (TokenKind)12;
    }

    /// <summary>
    /// Accepts the three consecutive kinds 57 to 59, just below the run 60 to 64 in
    /// IsOperatorToken.
    /// </summary>
    private static bool IsMarkerToken(TokenKind kind)
    {
        if (kind == (TokenKind)57)
        {
            return true;
        }
        if (kind == (TokenKind)58)
        {
            return true;
        }
        return kind == (TokenKind)59;
    }
}
