/*
 * Works out a value axis's range, major unit and bound mode from the data minimum and maximum and
 * the scale's auto settings. When the scale auto-scales, ComputeTickLayout derives the bounds from
 * ComputeNiceBounds of the data ends and of their range; otherwise it keeps the scale's major unit
 * and starts from the data ends. Both paths then pin an end at zero or at the fixed scale limits,
 * writing results back through the ref parameters and into the scale's base value. Only the
 * auto-scaled path goes on to ComputeAxisTicks. IsRadarChart recognises radar charts by style flag
 * or chart type.
 */
using System;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// boundMode comes back as 3 when neither end is pinned, 2 when the minimum is fixed (including
    /// when both ends are fixed) or pinned at zero, and 1 when the maximum is. dataMin and dataMax
    /// are also overwritten with fixed scale limits where those apply.
    /// </summary>
    private static void ComputeTickLayout(ref double axisMax, ref double axisMin, ref double dataMin, ref double dataMax,
        ref double majorUnit, ref int boundMode, AxisScale2 scale, bool bubbleOnly,
        double tickStart, double tickEnd, bool optionA, bool optionB)
    {
        if (scale.IsAutoScaled())
        {
            double lowUnit, lowBound, highUnit, highBound;
            ComputeNiceBounds(dataMin, out lowUnit, out lowBound);
            ComputeNiceBounds(dataMax, out highUnit, out highBound);
            // Each end starts from the wider of the data value and its nice bound, and the coarser
            // of the two units is kept so ticks cover both ends.
            axisMin = dataMin < lowBound ? dataMin : lowBound;
            axisMax = dataMax > highBound ? dataMax : highBound;
            majorUnit = Math.Abs(highUnit) > Math.Abs(lowUnit) ? Math.Abs(highUnit) : Math.Abs(lowUnit);

            // All-positive data: decide whether the axis should start at zero or close to the
            // data.
            if (dataMax != dataMin && dataMax > 0d && dataMin > 0d)
            {
                double range = MathHelper3.PreciseSubtract(dataMax, dataMin);
                double rangeUnit, rangeBound;
                ComputeNiceBounds(range, out rangeUnit, out rangeBound);
                // A ratio of at least 5 means the data sit far from zero compared with their
                // spread; for example, 100 to 110 gives 10, so a zero-based axis would squeeze the
                // values into a thin band.
                if (dataMin / range >= 5d)
                {
                    axisMin = MathHelper3.PreciseSubtract(dataMin, rangeBound / 2d);
                    axisMax = dataMin + rangeBound;
                    majorUnit = Math.Abs(rangeUnit);
                    // Eight or more units across the data is the threshold for adjusting the unit
                    // with NormalizeMagnitudeUp.
                    if (MathHelper3.PreciseSubtract(dataMax, dataMin) / majorUnit >= 8d)
                        NormalizeMagnitudeUp(ref majorUnit);
                    int decimals = MathHelper3.GetDecimalPlaces(majorUnit);
                    // (3·dataMin − dataMax)/2 equals dataMin minus half the range, floored to a
                    // multiple of majorUnit. With data 100 to 110 and a unit of 2 this gives
                    // floor(190/4)=47, so 94. Rounding to the unit's decimals removes float noise
                    // such as 93.99999.
                    double lowest = Math.Round(Math.Floor((3d * dataMin - dataMax) / (2d * majorUnit)) * majorUnit, decimals);
                    // The base value moves only when neither end was fixed by the user.
                    if (scale.IsMinimumAuto() && scale.IsMaximumAuto())
                    {
                        scale.SetBaseValue(lowest);
                        axisMin = lowest;
                    }
                }
                else
                {
                    // Data close to zero relative to their spread get a zero-based axis.
                    if (scale.IsMinimumAuto() && scale.IsMaximumAuto())
                        scale.SetBaseValue(0d);
                    axisMin = 0d;
                }
            }
            else if (dataMax != dataMin && dataMax < 0d && dataMin < 0d)
            {
                // All-negative data mirror the positive case around zero, with the axis maximum
                // taking the role of the minimum.
                double range = dataMin - dataMax;
                double rangeUnit, rangeBound;
                ComputeNiceBounds(range, out rangeUnit, out rangeBound);
                if (dataMin / range >= 5d)
                {
                    axisMax = dataMax - rangeBound / 2d;
                    axisMin = dataMax + rangeBound;
                    majorUnit = Math.Abs(rangeUnit);
                    if ((dataMax - dataMin) / majorUnit >= 8d)
                        NormalizeMagnitudeUp(ref majorUnit);
                    int decimals = MathHelper3.GetDecimalPlaces(majorUnit);
                    double highest = 0d;
                    // Steps down from zero one unit at a time while three units below the current
                    // value is still above dataMax. It rounds before each subtraction so the
                    // repeated steps do not drift.
                    while (highest - 3d * majorUnit > dataMax)
                    {
                        highest = Math.Round(highest, decimals);
                        highest -= majorUnit;
                    }
                    if (scale.IsMaximumAuto() && scale.IsMinimumAuto())
                    {
                        scale.SetBaseValue(highest);
                        axisMax = highest;
                    }
                }
                else
                {
                    if (scale.IsMaximumAuto() && scale.IsMinimumAuto())
                        scale.SetBaseValue(0d);
                    axisMax = 0d;
                }
            }
            else if (dataMax != dataMin && dataMax > 0d && dataMin < 0d)
            {
                // Data spanning zero keep the nice bounds from the two ends and only refine the
                // unit; more than 8.5 units across the data triggers NormalizeMagnitudeUp.
                double span = dataMax - dataMin;
                double spanUnit, spanBound;
                ComputeNiceBounds(span, out spanUnit, out spanBound);
                majorUnit = Math.Abs(spanUnit);
                if ((dataMax - dataMin) / majorUnit > 8.5)
                    NormalizeMagnitudeUp(ref majorUnit);
            }

            // With both ends automatic, zero or a single repeated value pins one end at zero. If
            // dataMin and dataMax are both zero, both checks pass and boundMode ends as 1 with
            // both axis ends at zero.
            if (scale.IsMaximumAuto() && scale.IsMinimumAuto())
            {
                boundMode = 3;
                if (dataMin == 0d || (dataMax == dataMin && dataMax > 0d))
                {
                    scale.SetBaseValue(0d);
                    boundMode = 2;
                    axisMin = 0d;
                }
                if (dataMax == 0d || (dataMax == dataMin && dataMax < 0d))
                {
                    scale.SetBaseValue(0d);
                    boundMode = 1;
                    axisMax = 0d;
                }
            }
            else if (!scale.IsMaximumAuto() && scale.IsMinimumAuto())
            {
                // A fixed maximum replaces both axisMax and dataMax, so tick placement sees the
                // user's limit.
                boundMode = 1;
                axisMax = scale.GetMaximum();
                dataMax = scale.GetMaximum();
            }
            else if (scale.IsMaximumAuto() && !scale.IsMinimumAuto())
            {
                boundMode = 2;
                axisMin = scale.GetMinimum();
                dataMin = scale.GetMinimum();
            }
            else
            {
                // With both ends fixed, only the unit is still derived, from the nice unit of the
                // fixed range and without Math.Abs.
                boundMode = 2;
                axisMin = scale.GetMinimum();
                axisMax = scale.GetMaximum();
                dataMin = scale.GetMinimum();
                dataMax = scale.GetMaximum();
                double range = MathHelper3.PreciseSubtract(dataMax, dataMin);
                double rangeUnit, rangeBound;
                ComputeNiceBounds(range, out rangeUnit, out rangeBound);
                majorUnit = rangeUnit;
            }

            // When bubbleOnly is set, ticks are computed only for bubble charts; otherwise they
            // are always computed.
            if (!bubbleOnly || IsBubble(scale.GetChart().GetChartType()))
                ComputeAxisTicks(scale, axisMin, axisMax, ref majorUnit, boundMode, tickStart, tickEnd, optionA, optionB);
            return;
        }

        // Without auto-scaling, the scale's own major unit is kept and the axis starts from the
        // data ends.
        majorUnit = scale.GetMajorUnit();
        axisMin = dataMin;
        axisMax = dataMax;

        if (dataMax != dataMin && dataMax > 0d && dataMin > 0d)
        {
            double range = dataMax - dataMin;
            double rangeUnit, rangeBound;
            ComputeNiceBounds(range, out rangeUnit, out rangeBound);
            if (dataMin / range >= 5d)
            {
                axisMin = dataMin - rangeBound / 2d;
                axisMax = dataMin + rangeBound;
                double step = Math.Abs(rangeUnit);
                int decimals = MathHelper3.GetDecimalPlaces(step);
                double lowest = 0d;
                // Finds the first multiple of step, counted up from zero, that is not below
                // axisMin.
                while (lowest < axisMin)
                {
                    lowest = Math.Round(lowest, decimals);
                    lowest += step;
                }
                if (scale.IsMinimumAuto() && scale.IsMaximumAuto())
                {
                    int unitDecimals = MathHelper3.GetDecimalPlaces(majorUnit);
                    double value = 0d;
                    // Steps by majorUnit until passing lowest, so value − majorUnit is the largest
                    // multiple of majorUnit not above lowest. For example, majorUnit 5 and lowest
                    // 94 stop at 95, giving a base of 90.
                    while (value <= lowest)
                    {
                        value = Math.Round(value, unitDecimals);
                        value += majorUnit;
                    }
                    scale.SetBaseValue(value - majorUnit);
                    // dataMin and axisMin are read back after the base value is set, so they
                    // follow whatever minimum the scale now reports.
                    dataMin = scale.GetMinimum();
                    axisMin = scale.GetMinimum();
                }
            }
            else
            {
                if (scale.IsMinimumAuto() && scale.IsMaximumAuto())
                {
                    scale.SetBaseValue(0d);
                    dataMin = scale.GetMinimum();
                }
                axisMin = 0d;
            }
        }
        else if (dataMax != dataMin && dataMax < 0d && dataMin < 0d)
        {
            double range = dataMin - dataMax;
            double rangeUnit, rangeBound;
            ComputeNiceBounds(range, out rangeUnit, out rangeBound);
            if (dataMin / range >= 5d)
            {
                axisMax = dataMax - rangeBound / 2d;
                axisMin = dataMax + rangeBound;
                double step = Math.Abs(rangeUnit);
                int decimals = MathHelper3.GetDecimalPlaces(step);
                double highest = 0d;
                // Mirrors the positive branch: highest becomes the first multiple of step, counted
                // down from zero, at or below axisMax.
                while (highest > axisMax)
                {
                    highest = Math.Round(highest, decimals);
                    highest -= step;
                }
                if (scale.IsMaximumAuto() && scale.IsMinimumAuto())
                {
                    int unitDecimals = MathHelper3.GetDecimalPlaces(majorUnit);
                    double value = 0d;
                    // Steps down until value falls below highest, so value + majorUnit is the
                    // smallest multiple of majorUnit not below highest. For example, unit 5 and
                    // highest −94 stop at −95, giving −90.
                    while (value >= highest)
                    {
                        value = Math.Round(value, unitDecimals);
                        value -= majorUnit;
                    }
                    scale.SetBaseValue(value + majorUnit);
                    dataMax = scale.GetMaximum();
                    axisMax = scale.GetMaximum();
                }
            }
            else
            {
                if (scale.IsMaximumAuto() && scale.IsMinimumAuto())
                {
                    scale.SetBaseValue(0d);
                    dataMax = scale.GetMaximum();
                }
                axisMax = 0d;
            }
        }

        // Same pinning as the auto-scaled path, except that a single repeated value does not pin
        // an end here.
        if (scale.IsMaximumAuto() && scale.IsMinimumAuto())
        {
            boundMode = 3;
            if (dataMin == 0d)
            {
                scale.SetBaseValue(0d);
                boundMode = 2;
                axisMin = 0d;
            }
            if (dataMax == 0d)
            {
                scale.SetBaseValue(0d);
                boundMode = 1;
                axisMax = 0d;
            }
        }
        else if (!scale.IsMaximumAuto() && scale.IsMinimumAuto())
        {
            boundMode = 1;
            axisMax = scale.GetMaximum();
            dataMax = scale.GetMaximum();
        }
        else if (scale.IsMaximumAuto() && !scale.IsMinimumAuto())
        {
            boundMode = 2;
            axisMin = scale.GetMinimum();
            dataMin = scale.GetMinimum();
        }
        else
        {
            boundMode = 2;
            axisMin = scale.GetMinimum();
            axisMax = scale.GetMaximum();
            dataMin = scale.GetMinimum();
            dataMax = scale.GetMaximum();
        }
    }

    /// <summary>
    /// True when the chart has the radar style flag or is one of the three radar chart types.
    /// </summary>
    private static bool IsRadarChart(ChartModel chart)
    {
        if (chart.IsRadarStyle())
            return true;
        if (chart.GetChartType() == ChartType_Chart.Radar)
            return true;
        if (chart.GetChartType() == ChartType_Chart.RadarFilled)
            return true;
        return chart.GetChartType() == ChartType_Chart.RadarWithDataMarkers;
    }
}
