/*
 * Works out a value axis's start, end, major unit and bound mode from the data extremes and the
 * chart's scale. LayoutLabels takes one of two paths. When the scale is not auto-scaled, it keeps
 * the scale's own major unit and returns early. Otherwise it derives the unit from NormalizeRange
 * of the data extremes. On both paths, data lying wholly above or below zero is tested for its
 * distance from zero, which decides whether the axis reaches zero or is cut short near the data.
 * IsRadarChart is a separate type test.
 */
using System;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutHelper2
{
    #region Axis label layout

    /// <summary>
    /// axisMin, axisMax, majorUnit and boundMode are overwritten before being read, so their
    /// incoming values are ignored. dataMin and dataMax carry the data extremes in and may come
    /// back replaced by the scale's limits. limitA, limitB, optionA and optionB are only passed on
    /// to ComputeAxisBounds.
    /// </summary>
    private static void LayoutLabels(ref double axisMax, ref double axisMin, ref double dataMin, ref double dataMax,
        ref double majorUnit, ref int boundMode, AxisScale scale, bool checkChartType, double limitA, double limitB,
        bool optionA, bool optionB)
    {
        // On this path the major unit comes from the scale and the axis starts at the raw data
        // extremes. It returns before ComputeAxisBounds.
        if (!scale.IsAutoScale())
        {
            majorUnit = scale.GetMajorUnit();
            axisMin = dataMin;
            axisMax = dataMax;

            if (dataMax != dataMin && dataMax > 0d && dataMin > 0d)
            {
                double range = dataMax - dataMin;
                double rangeUnit, rangeSpan;
                NormalizeRange(range, out rangeUnit, out rangeSpan);

                // Data lying five or more ranges from zero does not get a zero-based axis. For
                // example, 100 to 110 gives 100 / 10 = 10, so the axis is cut near the data, while
                // 20 to 30 gives 2 and axisMin drops to 0.
                if (dataMin / range >= 5d)
                {
                    axisMin = dataMin - rangeSpan / 2d;
                    axisMax = dataMin + rangeSpan;

                    double step = Math.Abs(rangeUnit);
                    int stepDecimals = MathHelper.GetDecimals(step);
                    double tick = 0d;
                    // Walks up from zero by the step until reaching axisMin. Rounding before each
                    // add keeps repeated sums of a decimal step from drifting.
                    while (tick < axisMin)
                    {
                        tick = Math.Round(tick, stepDecimals);
                        tick += step;
                    }

                    if (scale.HasMaximum() && scale.HasMinimum())
                    {
                        stepDecimals = MathHelper.GetDecimals(majorUnit);
                        double value = 0d;
                        // Finds the largest multiple of majorUnit not above tick. With tick 95 and
                        // majorUnit 10 the loop stops at 100, so 90 is passed as the bound.
                        while (value <= tick)
                        {
                            value = Math.Round(value, stepDecimals);
                            value += majorUnit;
                        }

                        // The minimum is read back from the scale after SetBoundValue, so dataMin
                        // and axisMin follow what the scale holds.
                        scale.SetBoundValue(value - majorUnit);
                        dataMin = scale.GetMinimum();
                        axisMin = scale.GetMinimum();
                    }
                }
                else
                {
                    if (scale.HasMaximum() && scale.HasMinimum())
                    {
                        scale.SetBoundValue(0d);
                        dataMin = scale.GetMinimum();
                    }

                    axisMin = 0d;
                }
            }
            else if (dataMax != dataMin && dataMax < 0d && dataMin < 0d)
            {
                // Here range is negative (dataMin minus dataMax), so dataMin / range stays
                // positive and the five-range test mirrors the positive case. For example, -110 to
                // -100 gives -110 / -10 = 11.
                double range = dataMin - dataMax;
                double rangeUnit, rangeSpan;
                NormalizeRange(range, out rangeUnit, out rangeSpan);

                if (dataMin / range >= 5d)
                {
                    axisMax = dataMax - rangeSpan / 2d;
                    axisMin = dataMax + rangeSpan;

                    double step = Math.Abs(rangeUnit);
                    int stepDecimals = MathHelper.GetDecimals(step);
                    double tick = 0d;
                    while (tick > axisMax)
                    {
                        tick = Math.Round(tick, stepDecimals);
                        tick -= step;
                    }

                    if (scale.HasMinimum() && scale.HasMaximum())
                    {
                        stepDecimals = MathHelper.GetDecimals(majorUnit);
                        double value = 0d;
                        while (value >= tick)
                        {
                            value = Math.Round(value, stepDecimals);
                            value -= majorUnit;
                        }

                        scale.SetBoundValue(value + majorUnit);
                        dataMax = scale.GetMaximum();
                        axisMax = scale.GetMaximum();
                    }
                }
                else
                {
                    if (scale.HasMinimum() && scale.HasMaximum())
                    {
                        scale.SetBoundValue(0d);
                        dataMax = scale.GetMaximum();
                    }

                    axisMax = 0d;
                }
            }

            // With both limits reported, boundMode starts at 3. A data end at zero pins that axis
            // end to 0 and sets the mode to 2 for the minimum or 1 for the maximum, and the
            // maximum check runs last.
            if (scale.HasMinimum() && scale.HasMaximum())
            {
                boundMode = 3;
                if (dataMin == 0d)
                {
                    scale.SetBoundValue(0d);
                    boundMode = 2;
                    axisMin = 0d;
                }

                if (dataMax == 0d)
                {
                    scale.SetBoundValue(0d);
                    boundMode = 1;
                    axisMax = 0d;
                }
            }
            else if (!scale.HasMinimum() && scale.HasMaximum())
            {
                boundMode = 1;
                axisMax = scale.GetMaximum();
                dataMax = scale.GetMaximum();
            }
            else if (scale.HasMinimum() && !scale.HasMaximum())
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

            return;
        }

        double minUnit, minRounded;
        double maxUnit, maxRounded;
        NormalizeRange(dataMin, out minUnit, out minRounded);
        NormalizeRange(dataMax, out maxUnit, out maxRounded);

        // axisMin takes the smaller, and axisMax the larger, of each data extreme and its value
        // rounded by NormalizeRange. The major unit is whichever of the two units has the larger
        // magnitude.
        axisMin = dataMin < minRounded ? dataMin : minRounded;
        axisMax = dataMax > maxRounded ? dataMax : maxRounded;
        majorUnit = Math.Abs(maxUnit) > Math.Abs(minUnit) ? Math.Abs(maxUnit) : Math.Abs(minUnit);

        if (dataMax != dataMin && dataMax > 0d && dataMin > 0d)
        {
            double range = MathHelper.Subtract(dataMax, dataMin);
            double rangeUnit, rangeSpan;
            NormalizeRange(range, out rangeUnit, out rangeSpan);

            if (dataMin / range >= 5d)
            {
                // This subtracts half the span from the minimum. The
                // result is only a start value, and it is replaced below when the limits are auto.
                axisMin = MathHelper.Subtract(dataMin, rangeSpan / 2d);
                axisMax = dataMin + rangeSpan;
                majorUnit = Math.Abs(rangeUnit);

                // NormalizeMantissa adjusts the unit when the range would span eight or more major
                // units.
                if (MathHelper.Subtract(dataMax, dataMin) / majorUnit >= 8d)
                {
                    NormalizeMantissa(ref majorUnit);
                }

                int unitDecimals = MathHelper.GetDecimals(majorUnit);
                // (3·dataMin − dataMax) / 2 is dataMin minus half the range, floored to a multiple
                // of majorUnit. For example, 100 to 110 with unit 2 gives 95, floored to 94.
                double start = Math.Round(
                    Math.Floor((3d * dataMin - dataMax) / (2d * majorUnit)) * majorUnit, unitDecimals);

                if (scale.HasMaximum() && scale.HasMinimum())
                {
                    scale.SetBoundValue(start);
                    axisMin = start;
                }
            }
            else
            {
                if (scale.HasMaximum() && scale.HasMinimum())
                {
                    scale.SetBoundValue(0d);
                }

                axisMin = 0d;
            }
        }
        else if (dataMax != dataMin && dataMax < 0d && dataMin < 0d)
        {
            double range = dataMin - dataMax;
            double rangeUnit, rangeSpan;
            NormalizeRange(range, out rangeUnit, out rangeSpan);

            if (dataMin / range >= 5d)
            {
                axisMax = dataMax - rangeSpan / 2d;
                axisMin = dataMax + rangeSpan;
                majorUnit = Math.Abs(rangeUnit);

                if ((dataMax - dataMin) / majorUnit >= 8d)
                {
                    NormalizeMantissa(ref majorUnit);
                }

                int unitDecimals = MathHelper.GetDecimals(majorUnit);
                double end = 0d;
                // Steps down from zero to the first multiple of majorUnit no more than three units
                // above dataMax. With dataMax -100 and unit 2 the loop stops at -94, because -94 -
                // 6 is not above -100.
                while (end - 3d * majorUnit > dataMax)
                {
                    end = Math.Round(end, unitDecimals);
                    end -= majorUnit;
                }

                if (scale.HasMinimum() && scale.HasMaximum())
                {
                    scale.SetBoundValue(end);
                    axisMax = end;
                }
            }
            else
            {
                if (scale.HasMinimum() && scale.HasMaximum())
                {
                    scale.SetBoundValue(0d);
                }

                axisMax = 0d;
            }
        }
        else if (dataMax != dataMin && dataMax > 0d && dataMin < 0d)
        {
            // For data straddling zero, the widened ends from above are kept and only the major
            // unit is recomputed from the full range. The threshold here is more than 8.5 units
            // rather than eight.
            double range = dataMax - dataMin;
            double rangeUnit, rangeSpan;
            NormalizeRange(range, out rangeUnit, out rangeSpan);
            majorUnit = Math.Abs(rangeUnit);

            if ((dataMax - dataMin) / majorUnit > 8.5)
            {
                NormalizeMantissa(ref majorUnit);
            }
        }

        if (scale.HasMinimum() && scale.HasMaximum())
        {
            boundMode = 3;
            // Equal positive extremes enter none of the range branches above, so they are handled
            // here by anchoring the minimum at zero. Equal negative extremes anchor the maximum at
            // zero instead.
            if (dataMin == 0d || (dataMax == dataMin && dataMax > 0d))
            {
                scale.SetBoundValue(0d);
                boundMode = 2;
                axisMin = 0d;
            }

            if (dataMax == 0d || (dataMax == dataMin && dataMax < 0d))
            {
                scale.SetBoundValue(0d);
                boundMode = 1;
                axisMax = 0d;
            }
        }
        else if (!scale.HasMinimum() && scale.HasMaximum())
        {
            boundMode = 1;
            axisMax = scale.GetMaximum();
            dataMax = scale.GetMaximum();
        }
        else if (scale.HasMinimum() && !scale.HasMaximum())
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

            // In this case the major unit is recomputed from the scale's span rather than kept
            // from the data.
            double span = MathHelper.Subtract(dataMax, dataMin);
            double spanUnit, spanRounded;
            NormalizeRange(span, out spanUnit, out spanRounded);
            majorUnit = spanUnit;
        }

        // ComputeAxisBounds runs only when checkChartType is false or the chart is a bubble chart.
        // Otherwise the values computed so far are final.
        if (checkChartType && !IsBubble(scale.GetChart().GetChartType()))
        {
            return;
        }

        ComputeAxisBounds(scale, axisMin, axisMax, ref majorUnit, boundMode, limitA, limitB, optionA, optionB);
    }

    #endregion

    #region Chart type checks

    /// <summary>
    /// Returns true for a radar style flag on the chart or for any of the three radar chart types,
    /// checked in that order.
    /// </summary>
    private static bool IsRadarChart(ChartModel2 chart)
    {
        if (chart.HasRadarStyle())
        {
            return true;
        }

        return chart.GetChartType() == ChartType_Chart.Radar ||
               chart.GetChartType() == ChartType_Chart.RadarFilled ||
               chart.GetChartType() == ChartType_Chart.RadarWithDataMarkers;
    }

    #endregion
}
