/*
 * Picks a chart axis's lower and upper bounds and its major tick unit from a series' data
 * extremes, and reports which end the series itself fixes. ComputeTickRange branches on whether
 * the series' major unit is automatic. For the automatic case, it derives the unit from
 * NormalizeRange and may refine it with NormalizeMantissa. For a fixed unit, it snaps the
 * auto-chosen bounds onto that unit's grid. In both cases, explicit series minimum or maximum
 * values override the computed bounds and data extremes. Only the automatic path ends by handing
 * the result to ComputeBarBounds.
 */
using System;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Results go through the ref parameters: axisMin, axisMax and majorUnit always, dataMin and
    /// dataMax when a fixed series bound replaces them, and boundsMode (1, 2 or 3). firstOption and
    /// secondOption are only forwarded to ComputeBarBounds.
    /// </summary>
    private static void ComputeTickRange(ref double axisMax, ref double axisMin, ref double dataMin, ref double dataMax, ref double majorUnit, ref int boundsMode, DataSeries series, bool restrictToKind, double maxReference, double minReference, bool firstOption, bool secondOption)
    {
        // These rounded copies serve only to test whether min and max differ at their own
        // precision, so the sign branches below skip ranges that collapse to one value.
        double roundedMax = RoundingHelper.RoundToDigits(dataMax, RoundingHelper.GetDigits(dataMax));
        double roundedMin = RoundingHelper.RoundToDigits(dataMin, RoundingHelper.GetDigits(dataMin));

        if (series.IsMajorUnitAuto())
        {
            // The starting bounds take whichever is wider of the raw extreme and the normalized
            // one, with the larger of the two step magnitudes.
            NormalizeRange(dataMin, out double minStep, out double niceMin);
            NormalizeRange(dataMax, out double maxStep, out double niceMax);
            axisMin = dataMin < niceMin ? dataMin : niceMin;
            axisMax = dataMax > niceMax ? dataMax : niceMax;
            if (Math.Abs(maxStep) > Math.Abs(minStep))
            {
                majorUnit = Math.Abs(maxStep);
            }
            else
            {
                majorUnit = Math.Abs(minStep);
            }

            // Applies when all data is positive. The ratio test then asks whether the data sits
            // far from zero relative to its spread. For example, 100..110 gives 100/10 = 10, so
            // the axis floats. 10..30 gives 0.5, so the axis starts at 0.
            if (roundedMax != roundedMin && dataMax > 0.0 && dataMin > 0.0)
            {
                double span = RoundingHelper.Subtract(dataMax, dataMin);
                NormalizeRange(span, out double spanStep, out double spanBound);
                if (dataMin / span >= 5.0)
                {
                    axisMin = dataMin - spanBound / 2.0;
                    axisMax = dataMin + spanBound;
                    majorUnit = Math.Abs(spanStep);
                    double low = dataMin - majorUnit;
                    double high = dataMax + majorUnit;
                    // This counts ticks over the data widened by one unit on each side. More than
                    // 10 makes NormalizeMantissa adjust the unit.
                    int tickCount = (int)(RoundingHelper.Subtract(high, low) / majorUnit);
                    if (tickCount > 10)
                    {
                        NormalizeMantissa(ref majorUnit);
                    }

                    int digits = RoundingHelper.GetDigits(majorUnit);
                    double start = 0.0;
                    ValueKind kind = series.GetContext().GetValueKind();
                    // Line-like and bubble kinds get a small 5% margin below the data. Other kinds
                    // start about half a span lower.
                    bool padded = kind == ValueKind.Bubble
                        || kind == ValueKind.ScatterSmoothMarkers
                        || kind == ValueKind.ScatterLine
                        || kind == ValueKind.ScatterLineMarkers
                        || kind == ValueKind.Bubble3D
                        || kind == ValueKind.Line;
                    if (padded)
                    {
                        // The loop walks up from zero in unit steps past the limit and then backs
                        // off one step, giving the last grid value below the limit. For example,
                        // with data 100..110 and unit 2, the limit is 99.5, start reaches 100, and
                        // it ends at 98.
                        double limit = dataMin - (dataMax - dataMin) * 0.05;
                        while (start < limit)
                        {
                            start = RoundingHelper.RoundToDigits(start, digits);
                            start += majorUnit;
                        }
                        start -= majorUnit;
                    }
                    else
                    {
                        // (3*min - max)/2 equals min - span/2, floored to a multiple of the unit.
                        // For example, with 100..110 and unit 2, (300-110)/4 = 47.5, floored to
                        // 47, gives 94.
                        start = RoundingHelper.RoundToDigits(Math.Floor((3.0 * dataMin - dataMax) / (2.0 * majorUnit)) * majorUnit, digits);
                    }

                    if (series.IsMinAuto() && series.IsMaxAuto())
                    {
                        if (series.GetAlignment() == AlignmentMode.Auto || series.GetAlignment() == AlignmentMode.Maximum)
                        {
                            // Under Auto or Maximum alignment, start creeps up toward minReference
                            // until it lies within one unit of it. A start of exactly zero stays
                            // put.
                            while (RoundingHelper.Subtract(minReference, start) > majorUnit && start != 0.0)
                            {
                                start += majorUnit;
                            }
                        }
                        series.SetMinValue(start);
                        axisMin = start;
                    }
                }
                else
                {
                    if (series.IsMinAuto() && series.IsMaxAuto())
                    {
                        series.SetMinValue(0.0);
                    }
                    // When the data is close to zero relative to its spread, the axis is anchored
                    // at zero.
                    axisMin = 0.0;
                }
            }
            else if (roundedMax != roundedMin && dataMax < 0.0 && dataMin < 0.0)
            {
                // Applies when all data is negative, mirroring the positive case. Both numerator
                // and denominator are negative here, so the ratio is positive.
                double span = dataMin - dataMax;
                NormalizeRange(span, out double spanStep, out double spanBound);
                if (dataMin / span >= 5.0)
                {
                    axisMax = dataMax - spanBound / 2.0;
                    axisMin = dataMax + spanBound;
                    majorUnit = Math.Abs(spanStep);
                    if ((dataMax - dataMin) / majorUnit >= 8.0)
                    {
                        NormalizeMantissa(ref majorUnit);
                    }

                    int digits = RoundingHelper.GetDigits(majorUnit);
                    double end = 0.0;
                    // Steps down from zero until end is no more than three units above dataMax.
                    // For example, with dataMax -100 and unit 2, end stops at -94.
                    while (end - 3.0 * majorUnit > dataMax)
                    {
                        end = RoundingHelper.RoundToDigits(end, digits);
                        end -= majorUnit;
                    }

                    if (series.IsMaxAuto() && series.IsMinAuto())
                    {
                        if (series.GetAlignment() == AlignmentMode.Auto || series.GetAlignment() == AlignmentMode.Maximum)
                        {
                            // Mirrors the minimum alignment: end moves down toward maxReference
                            // until it is within one unit of it.
                            while (RoundingHelper.Subtract(end, maxReference) > majorUnit && end != 0.0)
                            {
                                end -= majorUnit;
                            }
                        }
                        series.SetMaxValue(end);
                        axisMax = end;
                    }
                }
                else
                {
                    if (series.IsMaxAuto() && series.IsMinAuto())
                    {
                        series.SetMaxValue(0.0);
                    }
                    axisMax = 0.0;
                }
            }
            else if (roundedMax != roundedMin && dataMax > 0.0 && dataMin < 0.0)
            {
                // Mixed signs keep the axis bounds found above and only retune the unit to the
                // full span, refined once there would be more than 8.5 units.
                double span = dataMax - dataMin;
                NormalizeRange(span, out double spanStep, out double spanBound);
                majorUnit = Math.Abs(spanStep);
                if ((dataMax - dataMin) / majorUnit > 8.5)
                {
                    NormalizeMantissa(ref majorUnit);
                }
            }

            // boundsMode 3 means neither end is fixed. 2 pins the minimum and 1 pins the maximum.
            // If dataMin and dataMax are both zero, the later check wins and the mode ends as 1.
            if (series.IsMaxAuto() && series.IsMinAuto())
            {
                boundsMode = 3;
                // A zero minimum, or a single positive value, pins the axis minimum at zero.
                if (dataMin == 0.0 || (dataMax == dataMin && dataMax > 0.0))
                {
                    series.SetMinValue(0.0);
                    boundsMode = 2;
                    axisMin = 0.0;
                }
                // A zero maximum, or a single negative value, pins the axis maximum at zero.
                if (dataMax == 0.0 || (dataMax == dataMin && dataMax < 0.0))
                {
                    series.SetMaxValue(0.0);
                    boundsMode = 1;
                    axisMax = 0.0;
                }
            }
            else if (!series.IsMaxAuto() && series.IsMinAuto())
            {
                boundsMode = 1;
                axisMax = series.GetMaxValue();
                dataMax = series.GetMaxValue();
            }
            else if (series.IsMaxAuto() && !series.IsMinAuto())
            {
                boundsMode = 2;
                axisMin = series.GetMinValue();
                dataMin = series.GetMinValue();
            }
            else
            {
                // With both ends fixed by the series, the unit comes straight from NormalizeRange
                // over that span. It is not made absolute, unlike the other branches.
                boundsMode = 2;
                axisMin = series.GetMinValue();
                axisMax = series.GetMaxValue();
                dataMin = series.GetMinValue();
                dataMax = series.GetMaxValue();
                double span = RoundingHelper.Subtract(dataMax, dataMin);
                NormalizeRange(span, out double spanStep, out double spanBound);
                majorUnit = spanStep;
            }

            // ComputeBarBounds runs unless restrictToKind is set and the value kind fails
            // IsWhitespaceToken. The return keeps the fixed-unit code below from running.
            if (!restrictToKind || IsWhitespaceToken(series.GetContext().GetValueKind()))
            {
                ComputeBarBounds(series, axisMin, axisMax, ref majorUnit, boundsMode, maxReference, minReference, firstOption, secondOption);
            }
            return;
        }

        // From here on the series' own major unit is kept. The auto-derived step below only
        // positions a start point that is then snapped onto this unit.
        majorUnit = series.GetMajorUnit();
        axisMin = dataMin;
        axisMax = dataMax;

        if (roundedMax != roundedMin && dataMax > 0.0 && dataMin > 0.0)
        {
            double span = dataMax - dataMin;
            NormalizeRange(span, out double spanStep, out double spanBound);
            if (dataMin / span >= 5.0)
            {
                axisMin = dataMin - spanBound / 2.0;
                axisMax = dataMin + spanBound;
                // step is a local auto step used for locating start. majorUnit itself is not
                // changed in this branch.
                double step = Math.Abs(spanStep);
                int digits = RoundingHelper.GetDigits(step);
                double start = 0.0;
                ValueKind kind = series.GetContext().GetValueKind();
                bool padded = kind == ValueKind.Bubble
                    || kind == ValueKind.ScatterSmoothMarkers
                    || kind == ValueKind.ScatterLine
                    || kind == ValueKind.ScatterLineMarkers
                    || kind == ValueKind.Bubble3D
                    || kind == ValueKind.Line;
                if (padded)
                {
                    // For padded kinds, axisMin is overwritten with the 5% margin before the grid
                    // walk. Start ends on the last step multiple below it.
                    axisMin = dataMin - (dataMax - dataMin) * 0.05;
                    while (start < axisMin)
                    {
                        start = RoundingHelper.RoundToDigits(start, digits);
                        start += step;
                    }
                    start -= step;
                }
                else
                {
                    // Here start ends on the first step multiple at or above dataMin -
                    // spanBound/2.
                    while (start < axisMin)
                    {
                        start = RoundingHelper.RoundToDigits(start, digits);
                        start += step;
                    }
                }

                if (series.IsMinAuto() && series.IsMaxAuto())
                {
                    digits = RoundingHelper.GetDigits(majorUnit);
                    double value = 0.0;
                    // value ends on the first majorUnit multiple above start, so value - majorUnit
                    // is the largest multiple at or below start. For example, with start 94 and
                    // unit 5, value reaches 95 and the minimum becomes 90.
                    while (value <= start)
                    {
                        value = RoundingHelper.RoundToDigits(value, digits);
                        value += majorUnit;
                    }
                    series.SetMinValue(value - majorUnit);
                    dataMin = series.GetMinValue();
                    axisMin = series.GetMinValue();
                }
            }
            else
            {
                if (series.IsMinAuto() && series.IsMaxAuto())
                {
                    series.SetMinValue(0.0);
                    dataMin = series.GetMinValue();
                }
                axisMin = 0.0;
            }
        }
        else if (roundedMax != roundedMin && dataMax < 0.0 && dataMin < 0.0)
        {
            double span = dataMin - dataMax;
            NormalizeRange(span, out double spanStep, out double spanBound);
            if (dataMin / span >= 5.0)
            {
                axisMax = dataMax - spanBound / 2.0;
                axisMin = dataMax + spanBound;
                double step = Math.Abs(spanStep);
                int digits = RoundingHelper.GetDigits(step);
                double end = 0.0;
                // end becomes the first step multiple at or below axisMax.
                while (end > axisMax)
                {
                    end = RoundingHelper.RoundToDigits(end, digits);
                    end -= step;
                }

                if (series.IsMaxAuto() && series.IsMinAuto())
                {
                    digits = RoundingHelper.GetDigits(majorUnit);
                    double value = 0.0;
                    // value stops on the first majorUnit multiple below end. Adding one unit back
                    // gives the lowest multiple at or above end.
                    while (value >= end)
                    {
                        value = RoundingHelper.RoundToDigits(value, digits);
                        value -= majorUnit;
                    }
                    series.SetMaxValue(value + majorUnit);
                    dataMax = series.GetMaxValue();
                    axisMax = series.GetMaxValue();
                }
            }
            else
            {
                if (series.IsMaxAuto() && series.IsMinAuto())
                {
                    series.SetMaxValue(0.0);
                    dataMax = series.GetMaxValue();
                }
                axisMax = 0.0;
            }
        }

        // These are the same boundsMode rules as the automatic path, without the single-value
        // checks and without a ComputeBarBounds call.
        if (series.IsMaxAuto() && series.IsMinAuto())
        {
            boundsMode = 3;
            if (dataMin == 0.0)
            {
                series.SetMinValue(0.0);
                boundsMode = 2;
                axisMin = 0.0;
            }
            if (dataMax == 0.0)
            {
                series.SetMaxValue(0.0);
                boundsMode = 1;
                axisMax = 0.0;
            }
        }
        else if (!series.IsMaxAuto() && series.IsMinAuto())
        {
            boundsMode = 1;
            axisMax = series.GetMaxValue();
            dataMax = series.GetMaxValue();
        }
        else if (series.IsMaxAuto() && !series.IsMinAuto())
        {
            boundsMode = 2;
            axisMin = series.GetMinValue();
            dataMin = series.GetMinValue();
        }
        else
        {
            boundsMode = 2;
            axisMin = series.GetMinValue();
            axisMax = series.GetMaxValue();
            dataMin = series.GetMinValue();
            dataMax = series.GetMaxValue();
        }
    }

    /// <summary>
    /// True for a numeric-axis context or any of the three plain scatter kinds (Scatter,
    /// ScatterSmooth, ScatterMarkers).
    /// </summary>
    private static bool IsValueToken(LayoutContext context)
    {
        return context.IsNumericAxis()
            || context.GetValueKind() == ValueKind.Scatter
            || context.GetValueKind() == ValueKind.ScatterSmooth
            || context.GetValueKind() == ValueKind.ScatterMarkers;
    }
}
