/*
 * Works out an axis's minimum, maximum, major unit and a mode code from the data extremes and the
 * axis's auto flags, writing results through ref parameters and, where both bounds are auto, back
 * onto the axis. A fixed major unit takes an early path that never reaches AdjustScale. An
 * automatic major unit is derived from NormalizeRange and NormalizeMantissa, and the method may
 * then hand off to AdjustScale. IsTokenTerminator classifies the current token of a SeriesSource.
 */
using System;

internal partial class AxisLayoutEngine
{
    /// <summary>
    /// maximum, minimum, dataMin, dataMax, majorUnit and mode are all outputs: later steps read
    /// values that earlier steps overwrote, so the order of the blocks matters.
    /// </summary>
    private static void LayoutAxis(ref double maximum, ref double minimum, ref double dataMin, ref double dataMax, ref double majorUnit, ref int mode, ValueAxis axis, bool checkSourceToken, double valueA, double valueB, bool flagA, bool flagB, bool flagC)
    {
        // Extremes that round to the same figure count as one value, so they skip all the
        // span-based branches below.
        double roundedMax = ChartRenderer.RoundToPrecision(dataMax, ChartRenderer.CountDigits(dataMax));
        double roundedMin = ChartRenderer.RoundToPrecision(dataMin, ChartRenderer.CountDigits(dataMin));

        // With a user-set major unit, only the bounds are adjusted, and the method returns at the
        // end of this block.
        if (!axis.IsMajorUnitAuto())
        {
            majorUnit = axis.GetMajorUnit();
            minimum = dataMin;
            maximum = dataMax;

            // When all data is positive and spread out, the range may be lifted off zero rather
            // than starting at it.
            if (roundedMax != roundedMin && dataMax > 0d && dataMin > 0d)
            {
                double span = dataMax - dataMin;
                double spanUnit;
                double spanExtent;
                NormalizeRange(span, out spanUnit, out spanExtent);
                // The data sits far from zero, at least five spans above it, so zero is dropped
                // from the range.
                if (dataMin / span >= 5d)
                {
                    minimum = dataMin - spanExtent / 2d;
                    maximum = dataMin + spanExtent;
                    double step = Math.Abs(spanUnit);
                    int stepDigits = ChartRenderer.CountDigits(step);
                    double lower = 0d;
                    // Steps up from zero in units of the normalized span until reaching minimum,
                    // so lower is the first such multiple at or above it.
                    while (lower < minimum)
                    {
                        lower = ChartRenderer.RoundToPrecision(lower, stepDigits);
                        lower += step;
                    }
                    if (axis.IsMaximumAuto() && axis.IsMinimumAuto())
                    {
                        int unitDigits = ChartRenderer.CountDigits(majorUnit);
                        double start = 0d;
                        // Finds the largest multiple of majorUnit not above lower. For example,
                        // lower 95 and unit 20 give start 100 and an axis minimum of 80.
                        while (start <= lower)
                        {
                            start = ChartRenderer.RoundToPrecision(start, unitDigits);
                            start += majorUnit;
                        }
                        axis.SetMinimum(start - majorUnit);
                        dataMin = axis.GetMinimum();
                        minimum = axis.GetMinimum();
                    }
                }
                else
                {
                    // The data is close to zero relative to its span, so the axis is anchored at
                    // zero. The axis itself is changed only when neither bound is user-set.
                    if (axis.IsMaximumAuto() && axis.IsMinimumAuto())
                    {
                        axis.SetMinimum(0d);
                        dataMin = axis.GetMinimum();
                    }
                    minimum = 0d;
                }
            }
            else if (roundedMax != roundedMin && dataMax < 0d && dataMin < 0d)
            {
                double span = dataMin - dataMax;
                double spanUnit;
                double spanExtent;
                NormalizeRange(span, out spanUnit, out spanExtent);
                if (dataMin / span >= 5d)
                {
                    maximum = dataMax - spanExtent / 2d;
                    minimum = dataMax + spanExtent;
                    double step = Math.Abs(spanUnit);
                    int stepDigits = ChartRenderer.CountDigits(step);
                    double upper = 0d;
                    // Steps down from zero past maximum, giving the first multiple of the step at
                    // or below it.
                    while (upper > maximum)
                    {
                        upper = ChartRenderer.RoundToPrecision(upper, stepDigits);
                        upper -= step;
                    }
                    if (axis.IsMinimumAuto() && axis.IsMaximumAuto())
                    {
                        int unitDigits = ChartRenderer.CountDigits(majorUnit);
                        double end = 0d;
                        // Finds the smallest multiple of majorUnit not below upper, which becomes
                        // the axis maximum.
                        while (end >= upper)
                        {
                            end = ChartRenderer.RoundToPrecision(end, unitDigits);
                            end -= majorUnit;
                        }
                        axis.SetMaximum(end + majorUnit);
                        dataMax = axis.GetMaximum();
                        maximum = axis.GetMaximum();
                    }
                }
                else
                {
                    if (axis.IsMinimumAuto() && axis.IsMaximumAuto())
                    {
                        axis.SetMaximum(0d);
                        dataMax = axis.GetMaximum();
                    }
                    maximum = 0d;
                }
            }

            // Mode records which bounds are free. It is 3 when both are auto, 2 when the minimum
            // is pinned and 1 when the maximum is pinned. When both extremes are zero, mode ends
            // at 1.
            if (axis.IsMinimumAuto() && axis.IsMaximumAuto())
            {
                mode = 3;
                if (dataMin == 0d)
                {
                    axis.SetMinimum(0d);
                    mode = 2;
                    minimum = 0d;
                }
                if (dataMax == 0d)
                {
                    axis.SetMaximum(0d);
                    mode = 1;
                    maximum = 0d;
                }
            }
            else if (axis.IsMinimumAuto())
            {
                mode = 2;
                minimum = axis.GetMinimum();
                dataMin = axis.GetMinimum();
            }
            else if (axis.IsMaximumAuto())
            {
                mode = 1;
                maximum = axis.GetMaximum();
                dataMax = axis.GetMaximum();
            }
            else
            {
                mode = 2;
                minimum = axis.GetMinimum();
                maximum = axis.GetMaximum();
                dataMin = axis.GetMinimum();
                dataMax = axis.GetMaximum();
            }
            // The fixed-unit path ends here and never calls AdjustScale.
            return;
        }

        double minUnit;
        double minBound;
        double maxUnit;
        double maxBound;
        // Each extreme is normalized separately. The range is widened to the normalized bound only
        // where that bound lies outside the data.
        NormalizeRange(dataMin, out minUnit, out minBound);
        NormalizeRange(dataMax, out maxUnit, out maxBound);
        minimum = dataMin < minBound ? dataMin : minBound;
        maximum = dataMax > maxBound ? dataMax : maxBound;
        // The larger of the two units by magnitude becomes the first guess, and the branches below
        // may refine it.
        majorUnit = Math.Abs(maxUnit) > Math.Abs(minUnit) ? Math.Abs(maxUnit) : Math.Abs(minUnit);

        if (roundedMax != roundedMin && dataMax > 0d && dataMin > 0d)
        {
            double span = ChartRenderer.SubtractRounded(dataMax, dataMin);
            double spanUnit;
            double spanExtent;
            NormalizeRange(span, out spanUnit, out spanExtent);
            // All data is positive and sits at least five spans above zero, so the unit comes from
            // the span instead.
            if (dataMin / span >= 5d)
            {
                minimum = dataMin - spanExtent / 2d;
                maximum = dataMin + spanExtent;
                majorUnit = Math.Abs(spanUnit);
                // Eight or more units across the data would give too many ticks, so the mantissa
                // is normalized to a coarser step.
                if (ChartRenderer.SubtractRounded(dataMax, dataMin) / majorUnit >= 8d)
                {
                    NormalizeMantissa(ref majorUnit);
                }
                int digits = ChartRenderer.CountDigits(majorUnit);
                // (3·dataMin − dataMax)/2 equals dataMin minus half the span, floored to a
                // multiple of the unit. For example, data 100 to 110 with unit 2 gives
                // floor(47.5)·2 = 94.
                double start = ChartRenderer.RoundToPrecision(Math.Floor((3d * dataMin - dataMax) / (2d * majorUnit)) * majorUnit, digits);
                if (axis.IsMaximumAuto() && axis.IsMinimumAuto())
                {
                    axis.SetMinimum(start);
                    minimum = start;
                }
            }
            else
            {
                if (axis.IsMaximumAuto() && axis.IsMinimumAuto())
                {
                    axis.SetMinimum(0d);
                }
                minimum = 0d;
            }
        }
        else if (roundedMax != roundedMin && dataMax < 0d && dataMin < 0d)
        {
            double span = dataMin - dataMax;
            double spanUnit;
            double spanExtent;
            NormalizeRange(span, out spanUnit, out spanExtent);
            // Mirror case for all-negative data far below zero.
            if (dataMin / span >= 5d)
            {
                maximum = dataMax - spanExtent / 2d;
                minimum = dataMax + spanExtent;
                majorUnit = Math.Abs(spanUnit);
                if ((dataMax - dataMin) / majorUnit >= 8d)
                {
                    NormalizeMantissa(ref majorUnit);
                }
                int digits = ChartRenderer.CountDigits(majorUnit);
                double end = 0d;
                // Stops at the first multiple of the unit at or below dataMax + 3·unit. For
                // example, dataMax −100 with unit 2 gives end −94.
                while (end - 3d * majorUnit > dataMax)
                {
                    end = ChartRenderer.RoundToPrecision(end, digits);
                    end -= majorUnit;
                }
                if (axis.IsMinimumAuto() && axis.IsMaximumAuto())
                {
                    axis.SetMaximum(end);
                    maximum = end;
                }
            }
            else
            {
                if (axis.IsMinimumAuto() && axis.IsMaximumAuto())
                {
                    axis.SetMaximum(0d);
                }
                maximum = 0d;
            }
        }
        else if (roundedMax != roundedMin && dataMax > 0d && dataMin < 0d)
        {
            double span = dataMax - dataMin;
            double spanUnit;
            double spanExtent;
            NormalizeRange(span, out spanUnit, out spanExtent);
            majorUnit = Math.Abs(spanUnit);
            if ((dataMax - dataMin) / majorUnit > 8.5)
            {
                NormalizeMantissa(ref majorUnit);
            }
        }

        if (axis.IsMinimumAuto() && axis.IsMaximumAuto())
        {
            mode = 3;
            // A zero minimum, or identical positive extremes, pins the axis at zero from below.
            if (dataMin == 0d || (dataMax == dataMin && dataMax > 0d))
            {
                axis.SetMinimum(0d);
                mode = 2;
                minimum = 0d;
            }
            // This check runs after the minimum check, so when both apply, mode ends as 1.
            if (dataMax == 0d || (dataMax == dataMin && dataMax < 0d))
            {
                axis.SetMaximum(0d);
                mode = 1;
                maximum = 0d;
            }
        }
        else if (axis.IsMinimumAuto())
        {
            mode = 2;
            minimum = axis.GetMinimum();
            dataMin = axis.GetMinimum();
        }
        else if (axis.IsMaximumAuto())
        {
            mode = 1;
            maximum = axis.GetMaximum();
            dataMax = axis.GetMaximum();
        }
        else
        {
            mode = 2;
            minimum = axis.GetMinimum();
            maximum = axis.GetMaximum();
            dataMin = axis.GetMinimum();
            dataMax = axis.GetMaximum();
            double range = ChartRenderer.SubtractRounded(dataMax, dataMin);
            double rangeUnit;
            double rangeExtent;
            NormalizeRange(range, out rangeUnit, out rangeExtent);
            majorUnit = rangeUnit;
        }

        // When checkSourceToken is set, AdjustScale runs only if the source's current token is a
        // quote character. When it is not set, AdjustScale always runs.
        if (checkSourceToken && !IsQuoteChar(axis.GetSource().GetTokenKind()))
        {
            return;
        }
        AdjustScale(axis, minimum, maximum, ref majorUnit, mode, valueA, valueB, flagA, flagB, flagC);
    }

    /// <summary>
    /// Reports whether the source's current token ends a value: end of input, comma, close
    /// parenthesis or semicolon.
    /// </summary>
    private static bool IsTokenTerminator(SeriesSource source)
    {
        // Space and Operator are checked before IsAtEnd, so these kinds return false even when the
        // source is at its end.
        if (source.GetTokenKind() == TokenKind.Space)
        {
            return false;
        }
        if (source.GetTokenKind() == TokenKind.Operator)
        {
            return false;
        }
        if (source.IsAtEnd())
        {
            return true;
        }
        if (source.GetTokenKind() == TokenKind.Comma)
        {
            return true;
        }
        if (source.GetTokenKind() == TokenKind.CloseParenthesis)
        {
            return true;
        }
        return source.GetTokenKind() == TokenKind.Semicolon;
    }
}
