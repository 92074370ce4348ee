/*
 * Works out an axis's lower and upper bounds and its major step from the data range, writing
 * results back through ref parameters and into the LayoutContext passed as p. LayoutAxis takes one
 * of two paths depending on p.__n956e6de7a9f35b6174829277(). The first derives candidate bounds
 * and a step through NormalizeMagnitude, then may hand off to ComputeBoundedInterval. The second
 * keeps the step from p.ᜈ() and only adjusts the bounds. In both paths, an earlier branch may pass
 * a bound to p.ᜀ or p.ᜁ, and the closing flag block then reads it back through p's getters, so the
 * order of those steps matters.
 */
using System;

internal partial struct AxisLayout
{
    /// <summary>
    /// Computes the axis minimum, maximum and major unit from the data range.
    /// </summary>
    private static void LayoutAxis(
        ref double niceMax,
        ref double niceMin,
        ref double dataMin,
        ref double dataMax,
        ref double majorUnit,
        ref int fixedMode,
        sprᤲ p,
        bool isMajorGridShow,
        double upperLimit,
        double lowerLimit,
        bool isTickLabelAutoRecalc,
        bool hasMajorUnitMinusLabel)
    {
        // The two rounded values feed only the equality tests that guard the sign-based branches;
        // when they match, none of those branches runs and the starting bounds stand.
        double roundedMax = RenderDefaults.RoundToSignificant(dataMax, RenderDefaults.GetSignificantDigits(dataMax));
        double roundedMin = RenderDefaults.RoundToSignificant(dataMin, RenderDefaults.GetSignificantDigits(dataMin));

        if (p.__n956e6de7a9f35b6174829277())
        {
            double minUnit, minBound, maxUnit, maxBound;
            NormalizeMagnitude(dataMin, out minUnit, out minBound);
            NormalizeMagnitude(dataMax, out maxUnit, out maxBound);
            // niceMin takes the smaller of dataMin and minBound, and niceMax takes the larger of
            // dataMax and maxBound, so the data always fits inside the starting bounds.
            niceMin = dataMin < minBound ? dataMin : minBound;
            niceMax = dataMax > maxBound ? dataMax : maxBound;

            // The step is the larger magnitude of the two units, so the wider end of the data
            // decides the tick spacing.
            if (Math.Abs(maxUnit) > Math.Abs(minUnit)) majorUnit = Math.Abs(maxUnit);
            else majorUnit = Math.Abs(minUnit);

            if (roundedMax != roundedMin && dataMax > 0 && dataMin > 0)
            {
                double range = RenderDefaults.SubtractRounded(dataMax, dataMin);
                double unit, offset;
                NormalizeMagnitude(range, out unit, out offset);
                // The ratio tests whether the data sits far from zero compared with its spread:
                // 100..110 gives 100/10 = 10, so the axis does not start at zero, while 20..110
                // gives about 0.22 and takes the else branch, which starts at zero.
                if (dataMin / range >= 5.0)
                {
                    niceMin = dataMin - offset / 2.0;
                    niceMax = dataMin + offset;
                    majorUnit = Math.Abs(unit);
                    double low = dataMin - majorUnit;
                    double high = dataMax + majorUnit;
                    // This counts steps across the data widened by one unit on each side: for
                    // 100..110 with a unit of 1, (111 - 99) / 1 = 12, which is over 10, so
                    // ClampToUnitFraction is called.
                    int tickCount = (int)(RenderDefaults.SubtractRounded(high, low) / majorUnit);
                    if (tickCount > 10)
                    {
                        ClampToUnitFraction(ref majorUnit);
                    }

                    int digits = RenderDefaults.GetSignificantDigits(majorUnit);
                    double value = 0;
                    // Six chart types step up from zero to a point 5% below the data; all other
                    // types use the closed-form floor expression instead.
                    spr‿ chartType = p.ttt().__n8b3ded6986c981496ff2e029();
                    if (chartType == spr‿.疬 || chartType == spr‿.听 || chartType == spr‿.敬 ||
                        chartType == spr‿.嬬 || chartType == spr‿.ᝀ || chartType == spr‿.ᜌ)
                    {
                        // The limit is positive here because dataMin is at least five ranges above
                        // zero, so the loop runs at least once.
                        double limit = dataMin - (dataMax - dataMin) * 0.05;
                        while (value < limit)
                        {
                            value = RenderDefaults.RoundToSignificant(value, digits);
                            value += majorUnit;
                        }
                        // The loop stops at the first multiple at or above the limit, and stepping
                        // back once gives the multiple below it: for 100..110 with a step of 2,
                        // the limit is 99.5, value climbs to 100 and ends at 98.
                        value -= majorUnit;
                    }
                    else
                    {
                        // For 100..110 with a step of 2: floor((300 - 110) / 4) = floor(47.5) =
                        // 47, and 47 × 2 gives 94, before rounding.
                        value = RenderDefaults.RoundToSignificant(Math.Floor((3 * dataMin - dataMax) / (2 * majorUnit)) * majorUnit, digits);
                    }

                    if (p.__n31947bfb9e0da96472aaac41() && p.__n844e20388dd97f9e974f1348())
                    {
                        if (p.ᜑ() == Direction.ᜀ || p.ᜑ() == Direction.ᜂ)
                        {
                            // Moves value up by whole steps toward lowerLimit until the gap is no
                            // more than one step: with lowerLimit 100, value 94 and a step of 2,
                            // it goes 94, 96, 98 and stops because 100 - 98 = 2 is not above 2.
                            while (RenderDefaults.SubtractRounded(lowerLimit, value) > majorUnit && value != 0)
                            {
                                value += majorUnit;
                            }
                        }
                        p.ᜀ(value);
                        niceMin = value;
                    }
                }
                else
                {
                    if (p.__n31947bfb9e0da96472aaac41() && p.__n844e20388dd97f9e974f1348())
                    {
                        p.ᜀ(0);
                    }
                    // The data is close enough to zero for its spread, so the lower bound snaps to
                    // zero; p.ᜀ(0) is called only when both flags hold.
                    niceMin = 0;
                }
            }
            else if (roundedMax != roundedMin && dataMax < 0 && dataMin < 0)
            {
                // When dataMin is below dataMax, range is negative, so the negative dataMin
                // divided by it gives a positive ratio: -110..-100 gives range -10 and ratio 11.
                double range = dataMin - dataMax;
                double unit, offset;
                NormalizeMagnitude(range, out unit, out offset);
                if (dataMin / range >= 5.0)
                {
                    // This mirrors the all-positive case, with niceMax and niceMin swapping roles.
                    niceMax = dataMax - offset / 2.0;
                    niceMin = dataMax + offset;
                    majorUnit = Math.Abs(unit);
                    if ((dataMax - dataMin) / majorUnit >= 8.0)
                    {
                        ClampToUnitFraction(ref majorUnit);
                    }

                    int digits = RenderDefaults.GetSignificantDigits(majorUnit);
                    double value = 0;
                    // Steps down from zero until value is within three steps above dataMax: with
                    // dataMax -100 and a step of 5, it stops at -85, because -85 - 15 = -100 is no
                    // longer above -100.
                    while (value - 3 * majorUnit > dataMax)
                    {
                        value = RenderDefaults.RoundToSignificant(value, digits);
                        value -= majorUnit;
                    }

                    if (p.__n844e20388dd97f9e974f1348() && p.__n31947bfb9e0da96472aaac41())
                    {
                        if (p.ᜑ() == Direction.ᜀ || p.ᜑ() == Direction.ᜂ)
                        {
                            while (RenderDefaults.SubtractRounded(value, upperLimit) > majorUnit && value != 0)
                            {
                                value -= majorUnit;
                            }
                        }
                        p.ᜁ(value);
                        niceMax = value;
                    }
                }
                else
                {
                    if (p.__n844e20388dd97f9e974f1348() && p.__n31947bfb9e0da96472aaac41())
                    {
                        p.ᜁ(0);
                    }
                    niceMax = 0;
                }
            }
            else if (roundedMax != roundedMin && dataMax > 0 && dataMin < 0)
            {
                // With data on both sides of zero, only the step changes; niceMin and niceMax keep
                // the bounds chosen before the branches.
                double range = dataMax - dataMin;
                double unit, offset;
                NormalizeMagnitude(range, out unit, out offset);
                majorUnit = Math.Abs(unit);
                if ((dataMax - dataMin) / majorUnit > 8.5)
                {
                    ClampToUnitFraction(ref majorUnit);
                }
            }

            // The four combinations of the two flags each set fixedMode (3, 2 or 1). Where a
            // single flag holds, the bound read back from p replaces both the nice value and the
            // data value.
            if (p.__n844e20388dd97f9e974f1348() && p.__n31947bfb9e0da96472aaac41())
            {
                fixedMode = 3;
                // && binds tighter than ||, so this reads dataMin == 0 || (dataMax == dataMin &&
                // dataMax > 0); a flat positive range is pinned to zero like a zero minimum.
                if (dataMin == 0 || dataMax == dataMin && dataMax > 0)
                {
                    p.ᜀ(0);
                    fixedMode = 2;
                    niceMin = 0;
                }
                if (dataMax == 0 || dataMax == dataMin && dataMax < 0)
                {
                    p.ᜁ(0);
                    fixedMode = 1;
                    niceMax = 0;
                }
            }
            else if (!p.__n844e20388dd97f9e974f1348() && p.__n31947bfb9e0da96472aaac41())
            {
                fixedMode = 1;
                niceMax = p.__n353581f5e56762bc03effb33();
                dataMax = p.__n353581f5e56762bc03effb33();
            }
            else if (p.__n844e20388dd97f9e974f1348() && !p.__n31947bfb9e0da96472aaac41())
            {
                fixedMode = 2;
                niceMin = p.__n9ba8e90e2376b82eff7294a5();
                dataMin = p.__n9ba8e90e2376b82eff7294a5();
            }
            else
            {
                // With neither flag set, both bounds come from p, and the step is recomputed from
                // their span, replacing the step chosen earlier.
                fixedMode = 2;
                niceMin = p.__n9ba8e90e2376b82eff7294a5();
                niceMax = p.__n353581f5e56762bc03effb33();
                dataMin = p.__n9ba8e90e2376b82eff7294a5();
                dataMax = p.__n353581f5e56762bc03effb33();
                double span = RenderDefaults.SubtractRounded(dataMax, dataMin);
                double spanUnit, spanOffset;
                NormalizeMagnitude(span, out spanUnit, out spanOffset);
                majorUnit = spanUnit;
            }

            // The early return skips ComputeBoundedInterval for major-grid axes whose chart type
            // fails IsPairedChar.
            if (isMajorGridShow && !IsPairedChar(p.ttt().__n8b3ded6986c981496ff2e029()))
            {
                return;
            }
            // niceMin and niceMax are passed by value, so in this call only majorUnit can flow
            // back to the caller.
            ComputeBoundedInterval(p, niceMin, niceMax, ref majorUnit, fixedMode, upperLimit, lowerLimit, isTickLabelAutoRecalc, hasMajorUnitMinusLabel);
            return;
        }

        // On this path the step always comes from p.ᜈ(), and the bounds start at the raw data.
        majorUnit = p.ᜈ();
        niceMin = dataMin;
        niceMax = dataMax;

        if (roundedMax != roundedMin && dataMax > 0 && dataMin > 0)
        {
            double range = dataMax - dataMin;
            double unit, offset;
            NormalizeMagnitude(range, out unit, out offset);
            if (dataMin / range >= 5.0)
            {
                niceMin = dataMin - offset / 2.0;
                niceMax = dataMin + offset;
                double step = Math.Abs(unit);
                int digits = RenderDefaults.GetSignificantDigits(step);
                double value = 0;
                spr‿ chartType = p.ttt().__n8b3ded6986c981496ff2e029();
                if (chartType == spr‿.疬 || chartType == spr‿.听 || chartType == spr‿.敬 ||
                    chartType == spr‿.嬬 || chartType == spr‿.ᝀ || chartType == spr‿.ᜌ)
                {
                    // For the six listed chart types, this overwrites the niceMin set just above
                    // with a point 5% of the range below dataMin.
                    niceMin = dataMin - (dataMax - dataMin) * 0.05;
                    while (value < niceMin)
                    {
                        value = RenderDefaults.RoundToSignificant(value, digits);
                        value += step;
                    }
                    value -= step;
                }
                else
                {
                    while (value < niceMin)
                    {
                        value = RenderDefaults.RoundToSignificant(value, digits);
                        value += step;
                    }
                }

                if (p.__n31947bfb9e0da96472aaac41() && p.__n844e20388dd97f9e974f1348())
                {
                    digits = RenderDefaults.GetSignificantDigits(majorUnit);
                    double tick = 0;
                    // Finds the largest multiple of majorUnit not above value: with value 96 and
                    // majorUnit 5, tick runs to 100, so 95 is passed to p.ᜀ.
                    while (tick <= value)
                    {
                        tick = RenderDefaults.RoundToSignificant(tick, digits);
                        tick += majorUnit;
                    }
                    p.ᜀ(tick - majorUnit);
                    // dataMin and niceMin are read back through p's getter after the call, not
                    // taken from the computed tick.
                    dataMin = p.__n9ba8e90e2376b82eff7294a5();
                    niceMin = p.__n9ba8e90e2376b82eff7294a5();
                }
            }
            else
            {
                if (p.__n31947bfb9e0da96472aaac41() && p.__n844e20388dd97f9e974f1348())
                {
                    p.ᜀ(0);
                    dataMin = p.__n9ba8e90e2376b82eff7294a5();
                }
                niceMin = 0;
            }
        }
        else if (roundedMax != roundedMin && dataMax < 0 && dataMin < 0)
        {
            double range = dataMin - dataMax;
            double unit, offset;
            NormalizeMagnitude(range, out unit, out offset);
            if (dataMin / range >= 5.0)
            {
                niceMax = dataMax - offset / 2.0;
                niceMin = dataMax + offset;
                double step = Math.Abs(unit);
                int digits = RenderDefaults.GetSignificantDigits(step);
                double value = 0;
                while (value > niceMax)
                {
                    value = RenderDefaults.RoundToSignificant(value, digits);
                    value -= step;
                }

                if (p.__n844e20388dd97f9e974f1348() && p.__n31947bfb9e0da96472aaac41())
                {
                    digits = RenderDefaults.GetSignificantDigits(majorUnit);
                    double tick = 0;
                    // Mirror of the positive case: finds the smallest multiple of majorUnit not
                    // below value, so value -96 with majorUnit 5 passes -95 to p.ᜁ.
                    while (tick >= value)
                    {
                        tick = RenderDefaults.RoundToSignificant(tick, digits);
                        tick -= majorUnit;
                    }
                    p.ᜁ(tick + majorUnit);
                    dataMax = p.__n353581f5e56762bc03effb33();
                    niceMax = p.__n353581f5e56762bc03effb33();
                }
            }
            else
            {
                if (p.__n844e20388dd97f9e974f1348() && p.__n31947bfb9e0da96472aaac41())
                {
                    p.ᜁ(0);
                    dataMax = p.__n353581f5e56762bc03effb33();
                }
                niceMax = 0;
            }
        }

        if (p.__n844e20388dd97f9e974f1348() && p.__n31947bfb9e0da96472aaac41())
        {
            fixedMode = 3;
            // Unlike the first path, only an exact zero bound is pinned here; a flat range with
            // equal minimum and maximum is not tested.
            if (dataMin == 0)
            {
                p.ᜀ(0);
                fixedMode = 2;
                niceMin = 0;
            }
            if (dataMax == 0)
            {
                p.ᜁ(0);
                fixedMode = 1;
                niceMax = 0;
            }
        }
        else if (!p.__n844e20388dd97f9e974f1348() && p.__n31947bfb9e0da96472aaac41())
        {
            fixedMode = 1;
            niceMax = p.__n353581f5e56762bc03effb33();
            dataMax = p.__n353581f5e56762bc03effb33();
        }
        else if (p.__n844e20388dd97f9e974f1348() && !p.__n31947bfb9e0da96472aaac41())
        {
            fixedMode = 2;
            niceMin = p.__n9ba8e90e2376b82eff7294a5();
            dataMin = p.__n9ba8e90e2376b82eff7294a5();
        }
        else
        {
            fixedMode = 2;
            niceMin = p.__n9ba8e90e2376b82eff7294a5();
            niceMax = p.__n353581f5e56762bc03effb33();
            dataMin = p.__n9ba8e90e2376b82eff7294a5();
            dataMax = p.__n353581f5e56762bc03effb33();
        }
    }

    /// <summary>
    /// Returns true when p.ᜮ() holds; otherwise it returns whether p's chart kind is one of three
    /// listed values.
    /// </summary>
    private static bool IsNumberStart(LayoutContext p)
    {
        if (p.ᜮ())
        {
            return true;
        }
        spr‿ kind = p.__n8b3ded6986c981496ff2e029();
        return kind == spr‿.項 || kind == spr‿.砚 || kind == spr‿.瘚;
    }
}
