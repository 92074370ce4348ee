/*
 * Picks an axis tick step by widening or narrowing it among nice step sizes. AdjustRangeBounds
 * walks candidate lower and upper bounds outward in multiples of the step, counts how many steps
 * span them, and then calls NormalizeMagnitude to enlarge or ReduceMagnitude to shrink the step.
 * The token-kind predicates classify TokenKind values by their integer codes. IsLineBreakKey also
 * decides the step-count limit.
 */
using System;
using System.Globalization;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Reads the first nonzero digit of the absolute value and grows the value from it. With digit
    /// 1 or 5 the value is doubled, and otherwise it is multiplied by 2.5, so 1 becomes 2, 2
    /// becomes 5 and 5 becomes 10. The sign is restored at the end.
    /// </summary>
    private static void NormalizeMagnitude(ref double value)
    {
        // The current culture's separator is needed so that the scan below can skip it when
        // reading numbers below one.
        char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool isPositive = !(value < 0);
        value = Math.Abs(value);
        int leadingDigit = 1;
        if (value > 1)
        {
            // For values above one, the first character of the default string form is the leading
            // digit, so 37.5 gives 3.
            string text = value.ToString();
            leadingDigit = int.Parse(text[0].ToString());
        }
        else
        {
            // Zero has no leading digit and is returned unchanged. Exactly one keeps the default
            // digit 1.
            if (value == 0)
            {
                value = 0;
                return;
            }
            if (value < 1)
            {
                string text = value.ToString();
                // Skips leading zeros and the separator, so 0.05 is read as digit 5.
                for (int index = 0; index < text.Length; index++)
                {
                    char ch = text[index];
                    if (ch == '0' || ch == decimalSeparator)
                    {
                        continue;
                    }
                    leadingDigit = int.Parse(ch.ToString());
                    break;
                }
            }
        }

        if (leadingDigit == 1 || leadingDigit == 5)
        {
            // For example, 0.05 gives digit 5 and becomes 0.1, while 20 gives digit 2 and becomes
            // 50.
            value = 2 * value;
        }
        else
        {
            value = value * 5 / 2;
        }

        if (!isPositive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// This is the reverse step of NormalizeMagnitude and keeps the same digit parsing and sign
    /// handling. Digit 1 or 2 halves the value, and any other digit multiplies it by 0.4, so 10
    /// becomes 5, 5 becomes 2 and 2 becomes 1.
    /// </summary>
    private static void ReduceMagnitude(ref double value)
    {
        char decimalSeparator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        bool isPositive = !(value < 0);
        value = Math.Abs(value);
        int leadingDigit = 1;
        if (value > 1)
        {
            string text = value.ToString();
            leadingDigit = int.Parse(text[0].ToString());
        }
        else
        {
            if (value == 0)
            {
                value = 0;
                return;
            }
            if (value < 1)
            {
                string text = value.ToString();
                for (int index = 0; index < text.Length; index++)
                {
                    char ch = text[index];
                    if (ch == '0' || ch == decimalSeparator)
                    {
                        continue;
                    }
                    leadingDigit = int.Parse(ch.ToString());
                    break;
                }
            }
        }

        if (leadingDigit == 1 || leadingDigit == 2)
        {
            value = value / 2;
        }
        else
        {
            // For example, 50 has leading digit 5, and 50 * 2 / 5 gives 20.
            value = value * 2 / 5;
        }

        if (!isPositive)
        {
            value = -value;
        }
    }

    /// <summary>
    /// Each code listed here is one more than a code listed in IsControlKey, for example 2 and 1,
    /// or 55 and 54.
    /// </summary>
    internal static bool IsNavigationKey(TokenKind kind)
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

    internal static bool IsSeparatorKey(TokenKind kind)
    {
        switch ((int)kind)
        {
            // Includes both codes of IsLineBreakKey, 12 and 13.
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

    private static bool IsControlKey(TokenKind kind)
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

    /// <summary>
    /// Its result chooses the step-count limit in AdjustRangeBounds.
    /// </summary>
    private static bool IsLineBreakKey(TokenKind kind)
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

    private static bool IsBracketKey(TokenKind kind)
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

    private static bool IsEndMarkerKey(TokenKind kind)
    {
        switch ((int)kind)
        {
            // Both codes, 1 and 4, are also control codes.
            case 1:
            case 4:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Only step is written back to the caller. minValue and maxValue are passed by value, and the
    /// bounds computed here serve only the step-count test at the end. Mode 1 derives only the
    /// lower bound, mode 2 only the upper bound, and any other mode derives both, starting from
    /// zero.
    /// </summary>
    internal static void AdjustRangeBounds(Canvas2 canvas, double minValue, double maxValue, ref double step, int mode, double dataMax, double dataMin, bool option1, bool option2)
    {
        const double threshold = 0.9523809523809523;
        double rangeMin = minValue;
        double rangeMax = maxValue;
        // The digit count is taken from the incoming step, and each candidate bound is passed
        // through aevm with it.
        int digits = MathHelper.aevq(step);

        if (mode == 1)
        {
            double current = maxValue;
            // When this canvas check fails, the lower bound comes straight from the canvas and the
            // stepping below is skipped.
            if (canvas.__n670671cd97404156226e5079())
            {
                while (current >= minValue || minValue - current < step)
                {
                    current = MathHelper.aevm(current, digits);
                    rangeMin = current;
                    current = MathHelper.aevr(current, step);
                }
                // If the data fills more than the threshold fraction of the span between the
                // candidate bound and maxValue, the lower bound moves out by one more step. A
                // bound of zero is never moved.
                if (!(MathHelper.aevr(dataMin, rangeMin) > step)
                    && (dataMin - maxValue) / (rangeMin - maxValue) > threshold
                    && rangeMin != 0)
                {
                    rangeMin = MathHelper.aevm(rangeMin - step, digits);
                }
            }
            else
            {
                rangeMin = canvas.__nf5ca38f748a1d6eaf726b8a4();
            }
        }
        else if (mode == 2)
        {
            double current = minValue;
            if (canvas.__n59e19706d51d39f66711c265())
            {
                while (current <= maxValue || current < maxValue + step)
                {
                    current = MathHelper.aevm(current, digits);
                    rangeMax = current;
                    current = MathHelper.aevm(current, step);
                }
                // Works like the lower-bound test above. If dataMax nearly reaches the candidate
                // upper bound, that bound grows by one step, unless it is zero.
                if (!(MathHelper.aevr(rangeMax, dataMax) > step)
                    && (dataMax - minValue) / (rangeMax - minValue) > threshold
                    && rangeMax != 0)
                {
                    rangeMax = MathHelper.aevm(rangeMax + step, digits);
                }
            }
            else
            {
                rangeMax = canvas.__nb17ef6d19c7a5b1ee83b907c();
            }
        }
        else
        {
            // Starting from zero here, rather than from minValue or maxValue as the single-bound
            // modes do, lays the candidate bounds on multiples of the step counted from zero.
            double current = 0;
            if (canvas.__n670671cd97404156226e5079())
            {
                while (current >= minValue || minValue - current < step)
                {
                    current = MathHelper.aevm(current, digits);
                    rangeMin = current;
                    current = MathHelper.aevr(current, step);
                }
                if (!(MathHelper.aevr(dataMin, rangeMin) > step)
                    && (dataMin - maxValue) / (rangeMin - maxValue) > threshold
                    && rangeMin != 0)
                {
                    rangeMin = MathHelper.aevm(rangeMin - step, digits);
                }
            }
            else
            {
                rangeMin = canvas.__nf5ca38f748a1d6eaf726b8a4();
            }

            current = 0;
            if (canvas.__n59e19706d51d39f66711c265())
            {
                while (current <= maxValue || current < maxValue + step)
                {
                    current = MathHelper.aevm(current, digits);
                    rangeMax = current;
                    current = MathHelper.aevm(current, step);
                }
                if (!(MathHelper.aevr(rangeMax, dataMax) > step)
                    && (dataMax - minValue) / (rangeMax - minValue) > threshold
                    && rangeMax != 0)
                {
                    rangeMax = MathHelper.aevm(rangeMax + step, digits);
                }
            }
            else
            {
                rangeMax = canvas.__nb17ef6d19c7a5b1ee83b907c();
            }
        }

        // The original step is kept so that the shrink below can be undone.
        double originalStep = step;
        double stepCount = (rangeMax - rangeMin) / step;
        // The limit is 10 steps when the canvas's token kind is a line-break code, and 11
        // otherwise.
        int limit = IsLineBreakKey(canvas.arui().__n6b51d431df5d7f141cbececc()) ? 10 : 11;

        // Too many steps means the step is too fine, so it is enlarged once and the method stops.
        if (stepCount > limit)
        {
            NormalizeMagnitude(ref step);
            return;
        }

        // A span of exactly limit steps that starts at the canvas's alds value also counts as too
        // many.
        if (canvas.arui().alds == rangeMin && stepCount == limit)
        {
            NormalizeMagnitude(ref step);
            return;
        }

        // The step is shrunk, but the shrink is kept only if the span still fits in 10 of the new
        // steps. For range 0 to 50 with step 10, the step shrinks to 5 and 50 is not above 50, so
        // 5 is kept. For range 0 to 80, 80 is above 50, so step goes back to 10.
        ReduceMagnitude(ref step);
        if (rangeMax - rangeMin > 10 * step)
        {
            step = originalStep;
        }
    }
}
