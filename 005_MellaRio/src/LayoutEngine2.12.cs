/*
 * Works out a value axis's displayed bounds, its major unit and a fixedMode code from the data's
 * minValue and maxValue, and returns them all through ref parameters. ComputeLayout takes one of
 * two paths, depending on axis.__n35135aaa6cc23891b40cb3f3(). When that call is false, the major
 * unit comes from the axis and every exit returns early. Otherwise NormalizeRange supplies the
 * bounds and unit, and ScaleUpToUnit coarsens the unit for dense ranges. On both paths, data lying
 * far from zero relative to their span keep the near-zero bound close to the data; other data
 * anchor it at zero. Only the second path can then pass its results to ComputeAxisRange.
 * IsDelimiterToken is a separate test on a model's ElementKind2 value.
 */
using System;

internal partial class LayoutEngine2
{
    #region Methods

    /// <summary>
    /// Callers must supply minValue and maxValue. The method may overwrite them with values read
    /// back from the axis, so callers see the adjusted data range as well as the results.
    /// </summary>
    private static void ComputeLayout(ref double maxResult, ref double minResult, ref double minValue, ref double maxValue, ref double majorUnit, ref int fixedMode, 
        ValueAxis axis, bool checkKind, double value1, double value2, bool flag1, bool flag2, bool flag3)
    {
        // These two values are only compared for inequality below. The span-based branches run
        // only when min and max still differ after MathUtil.awzr is applied.
        var maxRounded = MathUtil.awzr(maxValue, MathUtil.awzx(maxValue));
        var minRounded = MathUtil.awzr(minValue, MathUtil.awzx(minValue));
        // On this path the axis's own major unit is kept. Every exit returns, so value1, value2
        // and flag1 to flag3 are never used here.
        if (!axis.__n35135aaa6cc23891b40cb3f3())
        {
            majorUnit = axis.__n8527a891e224136950ff32ca();
            minResult = minValue;
            maxResult = maxValue;
            if (maxRounded != minRounded && maxValue > 0 && minValue > 0)
            {
                var span = maxValue - minValue;
                double spanUnit;
                double spanStep;
                NormalizeRange(span, out spanUnit, out spanStep);
                // The ratio decides whether the data sit far from zero. For min 100 and max 110,
                // the span is 10 and the ratio is 10, so this branch runs. For min 10 and max 110,
                // the ratio is 0.1, so the else branch puts minResult at 0.
                if (minValue / span >= 5)
                {
                    minResult = minValue - spanStep / 2;
                    maxResult = minValue + spanStep;
                    var step = System.Math.Abs(spanUnit);
                    var digits = MathUtil.awzx(step);
                    var low = 0d;
                    // Counts up from 0 by step, applying MathUtil.awzr before each addition. The
                    // loop stops at the first value that is not below minResult.
                    while (low < minResult)
                    {
                        low = MathUtil.awzr(low, digits);
                        low += step;
                    }
                    if (axis.__n670671cd97404156226e5079() && axis.__n59e19706d51d39f66711c265())
                    {
                        digits = MathUtil.awzx(majorUnit);
                        var tick = 0d;
                        // Stops at the first multiple of majorUnit above low. Subtracting one
                        // majorUnit then gives the largest multiple not above low.
                        while (tick <= low)
                        {
                            tick = MathUtil.awzr(tick, digits);
                            tick += majorUnit;
                        }
                        axis.__n4e07408562bedb8b60ce05c1(tick - majorUnit);
                        // Both values are read back from the axis after the set, so they hold
                        // whatever the axis stored.
                        minValue = axis.__nf5ca38f748a1d6eaf726b8a4();
                        minResult = axis.__nf5ca38f748a1d6eaf726b8a4();
                    }
                }
                else
                {
                    if (axis.__n670671cd97404156226e5079() && axis.__n59e19706d51d39f66711c265())
                    {
                        axis.__n4e07408562bedb8b60ce05c1(0);
                        minValue = axis.__nf5ca38f748a1d6eaf726b8a4();
                    }
                    minResult = 0;
                }
            }
            else if (maxRounded != minRounded && maxValue < 0 && minValue < 0)
            {
                // The span is negative here, because min is below max and both are negative.
                // Dividing the negative minValue by it keeps the ratio positive, so the same
                // threshold of 5 applies.
                var span = minValue - maxValue;
                double spanUnit;
                double spanStep;
                NormalizeRange(span, out spanUnit, out spanStep);
                if (minValue / span >= 5)
                {
                    maxResult = maxValue - spanStep / 2;
                    minResult = maxValue + spanStep;
                    var step = System.Math.Abs(spanUnit);
                    var digits = MathUtil.awzx(step);
                    var high = 0d;
                    // This mirrors the positive case. It counts down from 0 by step until the
                    // value is no longer above maxResult.
                    while (high > maxResult)
                    {
                        high = MathUtil.awzr(high, digits);
                        high -= step;
                    }
                    if (axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
                    {
                        digits = MathUtil.awzx(majorUnit);
                        var tick = 0d;
                        while (tick >= high)
                        {
                            tick = MathUtil.awzr(tick, digits);
                            tick -= majorUnit;
                        }
                        axis.opr(tick + majorUnit);
                        maxValue = axis.__nb17ef6d19c7a5b1ee83b907c();
                        maxResult = axis.__nb17ef6d19c7a5b1ee83b907c();
                    }
                }
                else
                {
                    if (axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
                    {
                        axis.opr(0);
                        maxValue = axis.__nb17ef6d19c7a5b1ee83b907c();
                    }
                    maxResult = 0;
                }
            }

            // Setting fixedMode to 3 means both axis checks hold. A zero minValue pins the minimum
            // and gives 2; a zero maxValue pins the maximum and gives 1. If both are zero, the
            // later assignment leaves 1.
            if (axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
            {
                fixedMode = 3;
                if (minValue == 0)
                {
                    axis.__n4e07408562bedb8b60ce05c1(0);
                    fixedMode = 2;
                    minResult = 0;
                }
                if (maxValue == 0)
                {
                    axis.opr(0);
                    fixedMode = 1;
                    maxResult = 0;
                }
                return;
            }
            if (axis.__n59e19706d51d39f66711c265())
            {
                fixedMode = 2;
                minResult = axis.__nf5ca38f748a1d6eaf726b8a4();
                minValue = axis.__nf5ca38f748a1d6eaf726b8a4();
                return;
            }
            if (axis.__n670671cd97404156226e5079())
            {
                fixedMode = 1;
                maxResult = axis.__nb17ef6d19c7a5b1ee83b907c();
                maxValue = axis.__nb17ef6d19c7a5b1ee83b907c();
                return;
            }
            fixedMode = 2;
            minResult = axis.__nf5ca38f748a1d6eaf726b8a4();
            maxResult = axis.__nb17ef6d19c7a5b1ee83b907c();
            minValue = axis.__nf5ca38f748a1d6eaf726b8a4();
            maxValue = axis.__nb17ef6d19c7a5b1ee83b907c();
            return;
        }

        double minUnit;
        double minStep;
        NormalizeRange(minValue, out minUnit, out minStep);
        double maxUnit;
        double maxStep;
        NormalizeRange(maxValue, out maxUnit, out maxStep);
        // Each bound widens to the NormalizeRange step when that step lies beyond the data. The
        // unit starts as the larger magnitude of the two units.
        minResult = minValue < minStep ? minValue : minStep;
        maxResult = maxValue > maxStep ? maxValue : maxStep;
        majorUnit = System.Math.Abs(maxUnit) > System.Math.Abs(minUnit) ? System.Math.Abs(maxUnit) : System.Math.Abs(minUnit);

        if (maxRounded != minRounded && maxValue > 0 && minValue > 0)
        {
            var span = MathUtil.awzx(maxValue, minValue);
            double spanUnit;
            double spanStep;
            NormalizeRange(span, out spanUnit, out spanStep);
            if (minValue / span >= 5)
            {
                minResult = MathUtil.awzx(minValue, spanStep / 2);
                maxResult = minValue + spanStep;
                majorUnit = System.Math.Abs(spanUnit);
                // Here the threshold is 8 or more; in the mixed-sign case below, the ratio must
                // exceed 8.5 before ScaleUpToUnit runs.
                if (MathUtil.awzx(maxValue, minValue) / majorUnit >= 8)
                {
                    ScaleUpToUnit(ref majorUnit);
                }
                var digits = MathUtil.awzx(majorUnit);
                // (3·min − max)/2 equals min minus half the span, which is floored to a multiple
                // of majorUnit. For min 100, max 110 and unit 2: (300 − 110)/4 = 47.5, which
                // floors to 47, so the start is 94.
                var start = MathUtil.awzr(System.Math.Floor((3 * minValue - maxValue) / (2 * majorUnit)) * majorUnit, digits);
                if (axis.__n670671cd97404156226e5079() && axis.__n59e19706d51d39f66711c265())
                {
                    axis.__n4e07408562bedb8b60ce05c1(start);
                    minResult = start;
                }
            }
            else
            {
                if (axis.__n670671cd97404156226e5079() && axis.__n59e19706d51d39f66711c265())
                {
                    axis.__n4e07408562bedb8b60ce05c1(0);
                }
                minResult = 0;
            }
        }
        else if (maxRounded != minRounded && maxValue < 0 && minValue < 0)
        {
            var span = minValue - maxValue;
            double spanUnit;
            double spanStep;
            NormalizeRange(span, out spanUnit, out spanStep);
            if (minValue / span >= 5)
            {
                maxResult = maxValue - spanStep / 2;
                minResult = maxValue + spanStep;
                majorUnit = System.Math.Abs(spanUnit);
                if ((maxValue - minValue) / majorUnit >= 8)
                {
                    ScaleUpToUnit(ref majorUnit);
                }
                var digits = MathUtil.awzx(majorUnit);
                var high = 0d;
                // Stops at the first multiple of majorUnit that lies no more than three units
                // above maxValue. For maxValue −100 and unit 5, high ends at −85.
                while (high - 3 * majorUnit > maxValue)
                {
                    high = MathUtil.awzr(high, digits);
                    high -= majorUnit;
                }
                if (axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
                {
                    axis.opr(high);
                    maxResult = high;
                }
            }
            else
            {
                if (axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
                {
                    axis.opr(0);
                }
                maxResult = 0;
            }
        }
        else if (maxRounded != minRounded && maxValue > 0 && minValue < 0)
        {
            var span = maxValue - minValue;
            double spanUnit;
            double spanStep;
            NormalizeRange(span, out spanUnit, out spanStep);
            majorUnit = System.Math.Abs(spanUnit);
            if ((maxValue - minValue) / majorUnit > 8.5)
            {
                ScaleUpToUnit(ref majorUnit);
            }
        }

        if (axis.__n59e19706d51d39f66711c265() && axis.__n670671cd97404156226e5079())
        {
            fixedMode = 3;
            // A single positive value, or a minimum of exactly zero, pins the minimum to 0. A
            // single negative value, or a maximum of zero, pins the maximum at 0 in the same way.
            if (minValue == 0 || (maxValue == minValue && maxValue > 0))
            {
                axis.__n4e07408562bedb8b60ce05c1(0);
                fixedMode = 2;
                minResult = 0;
            }
            if (maxValue == 0 || (maxValue == minValue && maxValue < 0))
            {
                axis.opr(0);
                fixedMode = 1;
                maxResult = 0;
            }
        }
        else if (axis.__n59e19706d51d39f66711c265())
        {
            fixedMode = 2;
            minResult = axis.__nf5ca38f748a1d6eaf726b8a4();
            minValue = axis.__nf5ca38f748a1d6eaf726b8a4();
        }
        else if (axis.__n670671cd97404156226e5079())
        {
            fixedMode = 1;
            maxResult = axis.__nb17ef6d19c7a5b1ee83b907c();
            maxValue = axis.__nb17ef6d19c7a5b1ee83b907c();
        }
        else
        {
            // Neither axis check holds, so the bounds come entirely from the axis. The major unit
            // is then recomputed from that stored range; unlike the other paths, its sign is not
            // removed with Abs.
            fixedMode = 2;
            minResult = axis.__nf5ca38f748a1d6eaf726b8a4();
            maxResult = axis.__nb17ef6d19c7a5b1ee83b907c();
            minValue = axis.__nf5ca38f748a1d6eaf726b8a4();
            maxValue = axis.__nb17ef6d19c7a5b1ee83b907c();
            var range = MathUtil.awzx(maxValue, minValue);
            double rangeUnit;
            double rangeStep;
            NormalizeRange(range, out rangeUnit, out rangeStep);
            majorUnit = rangeUnit;
        }

        // When checkKind is false, ComputeAxisRange always runs. Otherwise it runs only if
        // IsCarriageOrTab accepts the kind that axis.opx() reports.
        if (!checkKind || IsCarriageOrTab(axis.opx().__n6b51d431df5d7f141cbececc()))
        {
            ComputeAxisRange(axis, minResult, maxResult, ref majorUnit, fixedMode, value1, value2, flag1, flag2, flag3);
        }
    }

    /// <summary>
    /// Returns true only when the kind is neither 4 nor 5, and in addition either agbi() is true or
    /// the kind is 57, 58 or 59.
    /// </summary>
    private static bool IsDelimiterToken(ChartModel model)
    {
        return model.__n6b51d431df5d7f141cbececc() != (ElementKind2)5 && model.__n6b51d431df5d7f141cbececc() != (ElementKind2)4
                && (model.agbi() || model.__n6b51d431df5d7f141cbececc() == (ElementKind2)57
                || model.__n6b51d431df5d7f141cbececc() == (ElementKind2)59 || model.__n6b51d431df5d7f141cbececc() == (ElementKind2)58);
    }

    #endregion
}
