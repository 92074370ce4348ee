/*
 * Works out an axis's minimum, maximum, major unit and flag code from the data bounds and an
 * AxisScale, and writes them back through the ref parameters. ComputeAxisRange has two paths: when
 * the scale's first check fails it keeps the scale's major unit, and otherwise it derives the unit
 * and bounds from SplitMantissa of the data. Both paths then pick autoFlags from the same pair of
 * scale checks, and only the data path can go on to LayoutTicks. SupportsValueScaling is a
 * separate predicate on a ChartData2's token kind.
 */
using System;

internal partial class LayoutCalculator
{
    /// <summary>
    /// The ref values are both read and overwritten, so the caller gets the final range, unit and
    /// flag in its own variables. In several branches dataMin and dataMax are also replaced by
    /// values read back from the scale.
    /// </summary>
    private static void ComputeAxisRange(ref double maxValue, ref double minValue, ref double dataMin, ref double dataMax, ref double majorUnit, ref int autoFlags, AxisScale scale, bool checkTokenKind, double firstValue, double secondValue, bool firstOption, bool secondOption, bool thirdOption)
    {
        bool fromData = false;
        // These two scaled values are only compared with each other, to keep the span-based
        // branches from running when they match.
        double maxScaled = MathUtil2.ScaleByExponent(dataMax, MathUtil2.awko(dataMax));
        double minScaled = MathUtil2.ScaleByExponent(dataMin, MathUtil2.awko(dataMin));

        // This path takes its major unit from the scale and starts from the raw data bounds. It
        // returns at the end without reaching LayoutTicks.
        if (!scale.__n35135aaa6cc23891b40cb3f3())
        {
            majorUnit = scale.__n8527a891e224136950ff32ca();
            minValue = dataMin;
            maxValue = dataMax;

            if (maxScaled != minScaled && dataMax > 0d && dataMin > 0d)
            {
                double span = dataMax - dataMin;
                double spanUnit, spanExtent;
                SplitMantissa(span, out spanUnit, out spanExtent);
                // This tests whether the data sits far from zero compared with its spread. For
                // example, 100..110 gives a span of 10 and a ratio of 10, so the range hugs the
                // data. With 2..10 the ratio is 0.25, so the else branch anchors the minimum at 0.
                if (dataMin / span >= 5d)
                {
                    minValue = dataMin - spanExtent / 2d;
                    maxValue = dataMin + spanExtent;
                    double step = Math.Abs(spanUnit);
                    int stepExponent = MathUtil2.awko(step);
                    double lower = 0d;
                    // This walks up from 0 in whole steps of the span unit until it reaches
                    // minValue. It ends at the first step value at or above minValue.
                    while (lower < minValue)
                    {
                        lower = MathUtil2.ScaleByExponent(lower, stepExponent);
                        lower += step;
                    }
                    if (scale.__n670671cd97404156226e5079() && scale.__n59e19706d51d39f66711c265())
                    {
                        int unitExponent = MathUtil2.awko(majorUnit);
                        double start = 0d;
                        // This walks in majorUnit steps until it passes lower, so start -
                        // majorUnit is the last step value at or below lower. With lower 95 and
                        // unit 10 the loop stops at 100 and passes 90 to the scale.
                        while (start <= lower)
                        {
                            start = MathUtil2.ScaleByExponent(start, unitExponent);
                            start += majorUnit;
                        }
                        scale.__nef2d127de37b942baad06145(start - majorUnit);
                        dataMin = scale.__nf5ca38f748a1d6eaf726b8a4();
                        minValue = scale.__nf5ca38f748a1d6eaf726b8a4();
                    }
                }
                else
                {
                    if (scale.__n670671cd97404156226e5079() && scale.__n59e19706d51d39f66711c265())
                    {
                        scale.__nef2d127de37b942baad06145(0d);
                        dataMin = scale.__nf5ca38f748a1d6eaf726b8a4();
                    }
                    minValue = 0d;
                }
            }
            else if (maxScaled != minScaled && dataMax < 0d && dataMin < 0d)
            {
                // Both bounds are negative here, so span is negative and dataMin / span is
                // positive. For example, -110..-100 gives span -10 and a ratio of 11, which
                // mirrors the positive branch.
                double span = dataMin - dataMax;
                double spanUnit, spanExtent;
                SplitMantissa(span, out spanUnit, out spanExtent);
                if (dataMin / span >= 5d)
                {
                    maxValue = dataMax - spanExtent / 2d;
                    minValue = dataMax + spanExtent;
                    double step = Math.Abs(spanUnit);
                    int stepExponent = MathUtil2.awko(step);
                    double upper = 0d;
                    while (upper > maxValue)
                    {
                        upper = MathUtil2.ScaleByExponent(upper, stepExponent);
                        upper -= step;
                    }
                    if (scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
                    {
                        int unitExponent = MathUtil2.awko(majorUnit);
                        double end = 0d;
                        // This mirrors the positive loop downward: end + majorUnit is the last
                        // step value at or above upper.
                        while (end >= upper)
                        {
                            end = MathUtil2.ScaleByExponent(end, unitExponent);
                            end -= majorUnit;
                        }
                        scale.__n4e07408562bedb8b60ce05c1(end + majorUnit);
                        dataMax = scale.__nb17ef6d19c7a5b1ee83b907c();
                        maxValue = scale.__nb17ef6d19c7a5b1ee83b907c();
                    }
                }
                else
                {
                    if (scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
                    {
                        scale.__n4e07408562bedb8b60ce05c1(0d);
                        dataMax = scale.__nb17ef6d19c7a5b1ee83b907c();
                    }
                    maxValue = 0d;
                }
            }

            // autoFlags is 3 when both scale checks hold, and drops to 2 or 1 when a bound is
            // exactly zero. If both bounds are zero it ends as 1, because the dataMax test runs
            // second.
            if (scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
            {
                autoFlags = 3;
                if (dataMin == 0d)
                {
                    scale.__nef2d127de37b942baad06145(0d);
                    autoFlags = 2;
                    minValue = 0d;
                }
                if (dataMax == 0d)
                {
                    scale.__n4e07408562bedb8b60ce05c1(0d);
                    autoFlags = 1;
                    maxValue = 0d;
                }
            }
            else if (!scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
            {
                autoFlags = 1;
                maxValue = scale.__nb17ef6d19c7a5b1ee83b907c();
                dataMax = scale.__nb17ef6d19c7a5b1ee83b907c();
            }
            else if (scale.__n59e19706d51d39f66711c265() && !scale.__n670671cd97404156226e5079())
            {
                autoFlags = 2;
                minValue = scale.__nf5ca38f748a1d6eaf726b8a4();
                dataMin = scale.__nf5ca38f748a1d6eaf726b8a4();
            }
            else
            {
                // When neither check holds, both bounds come from the scale and the flag is 2, the
                // same code as the min-only case.
                autoFlags = 2;
                minValue = scale.__nf5ca38f748a1d6eaf726b8a4();
                maxValue = scale.__nb17ef6d19c7a5b1ee83b907c();
                dataMin = scale.__nf5ca38f748a1d6eaf726b8a4();
                dataMax = scale.__nb17ef6d19c7a5b1ee83b907c();
            }
            return;
        }

        // From here the bounds come from the data. Each bound is widened to its SplitMantissa
        // extent when that extent lies further out.
        fromData = true;
        double minUnit, minExtent, maxUnit, maxExtent;
        SplitMantissa(dataMin, out minUnit, out minExtent);
        SplitMantissa(dataMax, out maxUnit, out maxExtent);
        double lowest = dataMin < minExtent ? dataMin : minExtent;
        minValue = lowest;
        double highest = dataMax > maxExtent ? dataMax : maxExtent;
        maxValue = highest;
        // The larger of the two mantissa units, by magnitude, becomes the starting major unit.
        if (Math.Abs(maxUnit) > Math.Abs(minUnit))
        {
            majorUnit = Math.Abs(maxUnit);
        }
        else
        {
            majorUnit = Math.Abs(minUnit);
        }

        if (maxScaled != minScaled && dataMax > 0d && dataMin > 0d)
        {
            double span = MathUtil2.awko(dataMax, dataMin);
            double spanUnit, spanExtent;
            SplitMantissa(span, out spanUnit, out spanExtent);
            if (dataMin / span >= 5d)
            {
                minValue = MathUtil2.awko(dataMin, spanExtent / 2d);
                maxValue = dataMin + spanExtent;
                majorUnit = Math.Abs(spanUnit);
                // When the range would hold 8 or more major units, NormalizeScientific is given
                // the unit to adjust in place.
                if (MathUtil2.awko(dataMax, dataMin) / majorUnit >= 8d)
                {
                    NormalizeScientific(ref majorUnit);
                }
                double unit = majorUnit;
                int unitExponent = MathUtil2.awko(unit);
                // This equals dataMin minus half the span, floored to a multiple of majorUnit. For
                // example, 100..110 with unit 2 gives (300 - 110) / 4 = 47.5, which floors to 47
                // and becomes 94 before ScaleByExponent.
                double start = MathUtil2.ScaleByExponent(Math.Floor((3d * dataMin - dataMax) / (2d * majorUnit)) * majorUnit, unitExponent);
                // The computed start goes to the scale and becomes minValue only when both scale
                // checks hold. Otherwise minValue keeps the span-based value from the lines above.
                if (scale.__n670671cd97404156226e5079() && scale.__n59e19706d51d39f66711c265())
                {
                    scale.__nef2d127de37b942baad06145(start);
                    minValue = start;
                }
            }
            else
            {
                if (scale.__n670671cd97404156226e5079() && scale.__n59e19706d51d39f66711c265())
                {
                    scale.__nef2d127de37b942baad06145(0d);
                }
                minValue = 0d;
            }
        }
        else if (maxScaled != minScaled && dataMax < 0d && dataMin < 0d)
        {
            double span = dataMin - dataMax;
            double spanUnit, spanExtent;
            SplitMantissa(span, out spanUnit, out spanExtent);
            if (dataMin / span >= 5d)
            {
                maxValue = dataMax - spanExtent / 2d;
                minValue = dataMax + spanExtent;
                majorUnit = Math.Abs(spanUnit);
                if ((dataMax - dataMin) / majorUnit >= 8d)
                {
                    NormalizeScientific(ref majorUnit);
                }
                double unit = majorUnit;
                int unitExponent = MathUtil2.awko(unit);
                double end = 0d;
                // This steps down from 0 until end sits no more than three units above dataMax. It
                // then becomes the maximum when both scale checks hold.
                while (end - 3d * majorUnit > dataMax)
                {
                    end = MathUtil2.ScaleByExponent(end, unitExponent);
                    end -= majorUnit;
                }
                if (scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
                {
                    scale.__n4e07408562bedb8b60ce05c1(end);
                    maxValue = end;
                }
            }
            else
            {
                if (scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
                {
                    scale.__n4e07408562bedb8b60ce05c1(0d);
                }
                maxValue = 0d;
            }
        }
        else if (maxScaled != minScaled && dataMax > 0d && dataMin < 0d)
        {
            double span = dataMax - dataMin;
            double spanUnit, spanExtent;
            SplitMantissa(span, out spanUnit, out spanExtent);
            majorUnit = Math.Abs(spanUnit);
            if ((dataMax - dataMin) / majorUnit > 8.5d)
            {
                NormalizeScientific(ref majorUnit);
            }
        }

        if (scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
        {
            autoFlags = 3;
            // Besides an exact zero, a single positive value (dataMax equal to dataMin) also pins
            // the minimum to 0.
            if (dataMin == 0d || (dataMax == dataMin && dataMax > 0d))
            {
                scale.__nef2d127de37b942baad06145(0d);
                autoFlags = 2;
                minValue = 0d;
            }
            // A single negative value likewise pins the maximum to 0. This test runs after the
            // minimum test, so it decides the final flag.
            if (dataMax == 0d || (dataMax == dataMin && dataMax < 0d))
            {
                scale.__n4e07408562bedb8b60ce05c1(0d);
                autoFlags = 1;
                maxValue = 0d;
            }
        }
        else if (!scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
        {
            autoFlags = 1;
            maxValue = scale.__nb17ef6d19c7a5b1ee83b907c();
            dataMax = scale.__nb17ef6d19c7a5b1ee83b907c();
        }
        else if (scale.__n59e19706d51d39f66711c265() && !scale.__n670671cd97404156226e5079())
        {
            autoFlags = 2;
            minValue = scale.__nf5ca38f748a1d6eaf726b8a4();
            dataMin = scale.__nf5ca38f748a1d6eaf726b8a4();
        }
        else
        {
            autoFlags = 2;
            minValue = scale.__nf5ca38f748a1d6eaf726b8a4();
            maxValue = scale.__nb17ef6d19c7a5b1ee83b907c();
            dataMin = scale.__nf5ca38f748a1d6eaf726b8a4();
            dataMax = scale.__nb17ef6d19c7a5b1ee83b907c();
            // With both bounds taken from the scale, the major unit is recomputed from the scale's
            // range, without the Math.Abs used on the other paths.
            double rangeUnit, rangeExtent;
            SplitMantissa(MathUtil2.awko(dataMax, dataMin), out rangeUnit, out rangeExtent);
            majorUnit = rangeUnit;
        }

        // When the token check is requested and the token kind is not a pair kind, the method
        // stops here with the range already written and no ticks laid out.
        if (checkTokenKind && !IsPairToken(scale.oen().__n6b51d431df5d7f141cbececc()))
        {
            return;
        }
        // This point is reached only on the data path, because the scale path returned earlier.
        // LayoutTicks receives the final bounds and can update majorUnit through its ref
        // parameter.
        if (fromData)
        {
            LayoutTicks(scale, minValue, maxValue, ref majorUnit, autoFlags, firstValue, secondValue, firstOption, secondOption, thirdOption);
        }
    }

    /// <summary>
    /// Returns false for the two depth kinds before anything else is checked. After that,
    /// data.afno() or any of the three range kinds gives true.
    /// </summary>
    private static bool SupportsValueScaling(ChartData2 data)
    {
        TokenKind3 kind = data.__n6b51d431df5d7f141cbececc();
        if (kind == TokenKind3.DepthPercent)
        {
            return false;
        }
        if (kind == TokenKind3.DepthStacked)
        {
            return false;
        }
        // This runs after the depth checks, so a depth kind is rejected even when afno would
        // return true.
        if (data.afno())
        {
            return true;
        }
        if (data.__n6b51d431df5d7f141cbececc() == TokenKind3.RangeFirst)
        {
            return true;
        }
        if (data.__n6b51d431df5d7f141cbececc() == TokenKind3.RangeThird)
        {
            return true;
        }
        return data.__n6b51d431df5d7f141cbececc() == TokenKind3.RangeSecond;
    }
}
