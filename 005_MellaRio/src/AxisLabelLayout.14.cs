/*
 * Adjusts an axis tick step toward a 1-2-5 sequence. ComputeNiceTicks first walks grid values from
 * the maximum, the minimum or zero, depending on mode, to find rounded axis bounds that cover the
 * range. It then counts the intervals and calls RoundUpToNiceStep or RoundDownToNiceStep to
 * coarsen or refine the step passed by ref. Both rounding helpers read the leading significant
 * digit from the value's culture-formatted text. The remaining predicates classify TokenKind
 * values by fixed numeric sets, and one of them sets the interval limit.
 */
using System;
using System.Globalization;

internal partial struct AxisLabelLayout
{
    private static void RoundUpToNiceStep(ref double value)
    {
        // The separator comes from the current culture, matching the text value.ToString produces
        // below, so the digit scan can skip it.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = true;
        if (value < 0d)
        {
            positive = false;
        }
        // The sign is stripped here and restored at the end, so -0.2 becomes -0.5 by the same rule
        // as 0.2.
        value = Math.Abs(value);
        int leadingDigit = 1;
        if (value > 1d)
        {
            // For values above 1 the first character is the leading digit. An exact 1 skips both
            // branches and keeps leadingDigit 1.
            string text = value.ToString();
            leadingDigit = int.Parse(text[0].ToString());
        }
        else if (value == 0d)
        {
            value = 0d;
            return;
        }
        if (value < 1d)
        {
            string text = value.ToString();
            // Skips leading zeros and the separator, so "0.02" yields 2.
            for (int index = 0; index < text.Length; index++)
            {
                if (text[index] == '0' || text[index] == separator)
                {
                    continue;
                }
                leadingDigit = int.Parse(text[index].ToString());
                break;
            }
        }
        // A leading 1 or 5 doubles the value (1→2, 5→10). Any other digit scales it by 2.5 (2→5,
        // 0.2→0.5, and also 3→7.5).
        if (leadingDigit == 1 || leadingDigit == 5)
        {
            value = 2d * value;
        }
        else
        {
            value = value * 5d / 2d;
        }
        if (!positive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Mirror of RoundUpToNiceStep, using the same digit extraction but stepping down the sequence.
    /// </summary>
    private static void RoundDownToNiceStep(ref double value)
    {
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool positive = true;
        if (value < 0d)
        {
            positive = false;
        }
        value = Math.Abs(value);
        int leadingDigit = 1;
        if (value > 1d)
        {
            string text = value.ToString();
            leadingDigit = int.Parse(text[0].ToString());
        }
        else if (value == 0d)
        {
            value = 0d;
            return;
        }
        if (value < 1d)
        {
            string text = value.ToString();
            for (int index = 0; index < text.Length; index++)
            {
                if (text[index] == '0' || text[index] == separator)
                {
                    continue;
                }
                leadingDigit = int.Parse(text[index].ToString());
                break;
            }
        }
        // A leading 1 or 2 halves the value (2→1, 1→0.5). Any other digit scales it by 0.4 (5→2,
        // 50→20).
        if (leadingDigit == 1 || leadingDigit == 2)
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
    /// Each kind accepted here is one above a kind accepted by IsLetterCharacter (2 and 1, 5 and 4,
    /// through 55 and 54).
    /// </summary>
    internal static bool IsIdentifierStart(TokenKind kind)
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
            default:
                return false;
        }
    }

    /// <summary>
    /// Accepts the two kinds that IsLineEndCharacter accepts, plus kinds 60 through 64.
    /// </summary>
    internal static bool IsSpecialCharacter(TokenKind kind)
    {
        switch (kind)
        {
            case (TokenKind)12:
            case (TokenKind)13:
                return true;
        }
        switch (kind)
        {
            case (TokenKind)60:
            case (TokenKind)61:
            case (TokenKind)62:
            case (TokenKind)63:
            case (TokenKind)64:
                return true;
        }
        return false;
    }

    private static bool IsLetterCharacter(TokenKind kind)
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
            default:
                return false;
        }
    }

    private static bool IsLineEndCharacter(TokenKind kind)
    {
        return kind == (TokenKind)13 || kind == (TokenKind)12;
    }

    private static bool IsPunctuationCharacter(TokenKind kind)
    {
        return kind == (TokenKind)57 || kind == (TokenKind)58 || kind == (TokenKind)59;
    }

    /// <summary>
    /// Both kinds here are also accepted by IsLetterCharacter.
    /// </summary>
    private static bool IsQuoteCharacter(TokenKind kind)
    {
        return kind == (TokenKind)1 || kind == (TokenKind)4;
    }

    /// <summary>
    /// Only step leaves the method, through ref; the bounds computed here serve to count intervals.
    /// Mode 1 anchors the grid at maximum, mode 2 at minimum, and any other mode at zero for both
    /// ends. An explicit scale minimum or maximum replaces the walked bound.
    /// </summary>
    internal static void ComputeNiceTicks(AxisScale scale, double minimum, double maximum, ref double step, int mode, double dataMaximum, double dataMinimum, bool firstOption, bool secondOption)
    {
        double axisMinimum = minimum;
        double axisMaximum = maximum;
        int digits = ShapeGeometry2.CountDecimalDigits(step);
        if (mode == 1)
        {
            double value = maximum;
            if (scale.IsMinimumAuto())
            {
                // With a positive step this runs while value > minimum - step, so axisMinimum ends
                // as the lowest grid value within one step below minimum. Example: maximum 105,
                // minimum 12, step 20 visits 105, 85, 65, 45, 25 and 5, then stops at -15, giving
                // 5.
                while (value >= minimum || minimum - value < step)
                {
                    value = ShapeGeometry2.RoundToPrecision(value, digits);
                    axisMinimum = value;
                    value = ShapeGeometry2.SubtractRounded(value, step);
                }
                // Adds one more step below when the data minimum sits near the axis floor. With
                // maximum 105, axisMinimum 5 and dataMinimum 6, the ratio (6-105)/(5-105) = 0.99
                // passes the threshold and the minimum becomes -15. With dataMinimum 12 the ratio
                // is 0.93, so it stays 5. A zero bound is never extended.
                if (axisMinimum != 0d
                    && !(ShapeGeometry2.SubtractRounded(dataMinimum, axisMinimum) > step)
                    && (dataMinimum - maximum) / (axisMinimum - maximum) > 0.9523809523809523)
                {
                    axisMinimum = ShapeGeometry2.RoundToPrecision(axisMinimum - step, digits);
                }
            }
            else
            {
                axisMinimum = scale.GetMinimum();
            }
        }
        else if (mode == 2)
        {
            double value = minimum;
            if (scale.IsMaximumAuto())
            {
                // Ends at the highest grid value within one step above maximum. Example: minimum
                // 0, maximum 47, step 10 sets 50, then 60 fails both tests and the walk stops.
                while (value <= maximum || value < maximum + step)
                {
                    value = ShapeGeometry2.RoundToPrecision(value, digits);
                    axisMaximum = value;
                    value = ShapeGeometry2.AddRounded(value, step);
                }
                // The same upward extension: with minimum 0, axisMaximum 50 and dataMaximum 49,
                // the ratio is 0.98, so the maximum becomes 60.
                if (axisMaximum != 0d
                    && !(ShapeGeometry2.SubtractRounded(axisMaximum, dataMaximum) > step)
                    && (dataMaximum - minimum) / (axisMaximum - minimum) > 0.9523809523809523)
                {
                    axisMaximum = ShapeGeometry2.RoundToPrecision(axisMaximum + step, digits);
                }
            }
            else
            {
                axisMaximum = scale.GetMaximum();
            }
        }
        else
        {
            // Both ends are walked from zero, so zero stays a grid value.
            double value = 0d;
            if (scale.IsMinimumAuto())
            {
                while (value >= minimum || minimum - value < step)
                {
                    value = ShapeGeometry2.RoundToPrecision(value, digits);
                    axisMinimum = value;
                    value = ShapeGeometry2.SubtractRounded(value, step);
                }
                if (axisMinimum != 0d
                    && !(ShapeGeometry2.SubtractRounded(dataMinimum, axisMinimum) > step)
                    && (dataMinimum - maximum) / (axisMinimum - maximum) > 0.9523809523809523)
                {
                    axisMinimum = ShapeGeometry2.RoundToPrecision(axisMinimum - step, digits);
                }
            }
            else
            {
                axisMinimum = scale.GetMinimum();
            }
            value = 0d;
            if (scale.IsMaximumAuto())
            {
                while (value <= maximum || value < maximum + step)
                {
                    value = ShapeGeometry2.RoundToPrecision(value, digits);
                    axisMaximum = value;
                    value = ShapeGeometry2.AddRounded(value, step);
                }
                if (axisMaximum != 0d
                    && !(ShapeGeometry2.SubtractRounded(axisMaximum, dataMaximum) > step)
                    && (dataMaximum - minimum) / (axisMaximum - minimum) > 0.9523809523809523)
                {
                    axisMaximum = ShapeGeometry2.RoundToPrecision(axisMaximum + step, digits);
                }
            }
            else
            {
                axisMaximum = scale.GetMaximum();
            }
        }

        double originalStep = step;
        double intervals = (axisMaximum - axisMinimum) / step;
        // Axes whose kind is 12 or 13 allow 10 intervals; all others allow 11.
        int limit = IsLineEndCharacter(scale.GetParentAxis().GetKind()) ? 10 : 11;
        // Too many intervals coarsen the step and return at once. Exactly the limit also coarsens
        // when the axis crosses at the computed minimum. Example: a span of 100 with step 5 gives
        // 20 intervals, so the step becomes 10.
        if (intervals > limit || (scale.GetParentAxis().CrossesAt == axisMinimum && intervals == limit))
        {
            RoundUpToNiceStep(ref step);
            return;
        }
        // Otherwise the step is refined, so 20 becomes 10 for a span of 100. It is reverted when
        // the finer step would need more than 10 intervals: for a span of 100, step 10 halves to
        // 5, and 100 > 50 restores 10.
        RoundDownToNiceStep(ref step);
        if (axisMaximum - axisMinimum > 10d * step)
        {
            step = originalStep;
        }
    }
}
