/*
 * Steps a number up or down a 1, 2, 5, 10 ladder by reading its leading significant digit from the
 * number's current-culture text, and classifies TokenKind values into fixed groups. Both scaling
 * helpers rewrite the value in place and keep its sign. The token predicates are independent
 * switch lookups with no shared state.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Globalization;

internal partial class AxisTickCalculator
{
    private static void ScaleUpToDigit(ref double value)
    {
        // The separator comes from the current culture so that it matches the text that
        // value.ToString() produces below.
        char separator = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = true;
        if (value < 0d)
        {
            positive = false;
        }
        value = System.Math.Abs(value);
        int digit = 1;
        // Above 1 the first character is the leading digit, e.g. 350 gives '3'; exactly 1 matches
        // no branch and keeps digit 1.
        if (value > 1d)
        {
            string text = value.ToString();
            char first = text[0];
            digit = int.Parse(first.ToString());
        }
        else if (value == 0d)
        {
            // Zero stays zero, because no factor can move it onto the ladder.
            value = 0d;
            return;
        }
        else if (value < 1d)
        {
            string text = value.ToString();
            for (int index = 0; index < text.Length; index++)
            {
                if (text[index] == '0' || text[index] == separator)
                {
                    continue;
                }
                char current = text[index];
                digit = int.Parse(current.ToString());
                break;
            }
        }
        // Digits 1 and 5 double, so 1 becomes 2 and 5 becomes 10; other digits multiply by 2.5, so
        // 2 becomes 5 and 4 becomes 10.
        if (digit == 1 || digit == 5)
        {
            value = 2d * value;
        }
        else
        {
            value = value * 5d / 2d;
        }
        // The sign removed by Abs above is put back, so -2 becomes -5.
        if (!positive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Mirrors ScaleUpToDigit with the same digit reading, but moves one rung down the ladder.
    /// </summary>
    private static void ScaleDownToDigit(ref double value)
    {
        char separator = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = true;
        if (value < 0d)
        {
            positive = false;
        }
        value = System.Math.Abs(value);
        int digit = 1;
        if (value > 1d)
        {
            string text = value.ToString();
            char first = text[0];
            digit = int.Parse(first.ToString());
        }
        else if (value == 0d)
        {
            value = 0d;
            return;
        }
        else if (value < 1d)
        {
            string text = value.ToString();
            for (int index = 0; index < text.Length; index++)
            {
                if (text[index] == '0' || text[index] == separator)
                {
                    continue;
                }
                char current = text[index];
                digit = int.Parse(current.ToString());
                break;
            }
        }
        // Digits 1 and 2 halve, so 10 becomes 5 and 2 becomes 1; other digits multiply by 0.4, so
        // 5 becomes 2 and 3 becomes 1.2.
        if (digit == 1 || digit == 2)
        {
            value = value / 2d;
        }
        else
        {
            value = value * 2d / 5d;
        }
        if (!positive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Returns true only for the fourteen kinds listed; every other kind gives false.
    /// </summary>
    internal static bool IsClosingToken(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Kind2:
            case TokenKind.Kind5:
            case TokenKind.Kind8:
            case TokenKind.Kind11:
            case TokenKind.Kind16:
            case TokenKind.Kind20:
            case TokenKind.Kind23:
            case TokenKind.Kind26:
            case TokenKind.Kind30:
            case TokenKind.Kind33:
            case TokenKind.Kind39:
            case TokenKind.Kind42:
            case TokenKind.Kind52:
            case TokenKind.Kind55:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Accepts seven kinds, including Kind12 and Kind13, which IsSpecialPair also picks out.
    /// </summary>
    internal static bool IsDigitToken(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Kind12:
            case TokenKind.Kind13:
            case TokenKind.Kind60:
            case TokenKind.Kind61:
            case TokenKind.Kind62:
            case TokenKind.Kind63:
            case TokenKind.Kind64:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Each kind here is named one step below a kind accepted by IsClosingToken, e.g. Kind1 and
    /// Kind2.
    /// </summary>
    private static bool IsBinaryOperator(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Kind1:
            case TokenKind.Kind4:
            case TokenKind.Kind7:
            case TokenKind.Kind10:
            case TokenKind.Kind15:
            case TokenKind.Kind19:
            case TokenKind.Kind22:
            case TokenKind.Kind25:
            case TokenKind.Kind29:
            case TokenKind.Kind32:
            case TokenKind.Kind38:
            case TokenKind.Kind41:
            case TokenKind.Kind51:
            case TokenKind.Kind54:
                return true;
        }
        return false;
    }

    /// <summary>
    /// True for Kind12 or Kind13 only, a subset of IsDigitToken.
    /// </summary>
    private static bool IsSpecialPair(TokenKind kind)
    {
        if (kind == TokenKind.Kind13)
        {
            return true;
        }
        return kind == TokenKind.Kind12;
    }

    /// <summary>
    /// True for Kind57, Kind58 or Kind59 only.
    /// </summary>
    private static bool IsTerminalValue(TokenKind kind)
    {
        if (kind == TokenKind.Kind57)
        {
            return true;
        }
        if (kind == TokenKind.Kind58)
        {
            return true;
        }
        return kind == TokenKind.Kind59;
    }
}
