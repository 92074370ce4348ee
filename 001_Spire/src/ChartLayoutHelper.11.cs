/*
 * Resolves the minimum, maximum and major unit of a chart's value axis from the data's own
 * extremes, writes chosen limits back to the axis, and reports in limitMode which ends are pinned
 * (1 maximum fixed, 2 minimum fixed, 3 both floating). With a user-set major unit the range is
 * snapped to that unit and the method returns without computing ticks. Otherwise the unit comes
 * from SplitScaledValue, may be coarsened by ScaleToNiceValue, and goes to ComputeTicks. One-sided
 * data far from zero relative to its spread gets a range that leaves zero out. A second helper
 * tells whether a chart uses a radar-style layout.
 */
using System;

using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

/// <summary>
/// Chart layout helper
/// </summary>
internal partial class ChartLayoutHelper
{
    /// <summary>
    /// Resolve the displayed range and the major unit of a value axis
    /// </summary>
    /// <param name="maxValue">Resolved max value</param>
    /// <param name="minValue">Resolved min value</param>
    /// <param name="dataMinValue">Min value of the data</param>
    /// <param name="dataMaxValue">Max value of the data</param>
    /// <param name="majorUnit">Major unit</param>
    /// <param name="limitMode">Which limits are automatic</param>
    /// <param name="axis">Axis</param>
    /// <param name="ticksOnlyForBubble">Compute ticks only for bubble charts</param>
    private static void ResolveAxisRange(ref double maxValue, ref double minValue, ref double dataMinValue, ref double dataMaxValue,
        ref double majorUnit, ref int limitMode, ValueAxis axis, bool ticksOnlyForBubble,
        double tickValue1, double tickValue2, bool tickFlag1, bool tickFlag2, bool tickFlag3)
    {
        // A user-set major unit is kept as is; only the limits are adjusted around it, and this
        // branch returns before ComputeTicks runs.
        if (!axis.IsMajorUnitAuto())
        {
            majorUnit = axis.GetMajorUnit();
            minValue = dataMinValue;
            maxValue = dataMaxValue;

            // Only strictly positive data with a real spread can drop the zero baseline; equal
            // values or data touching zero go straight to the limit handling below.
            if (dataMaxValue != dataMinValue && dataMaxValue > 0d && dataMinValue > 0d)
            {
                double range = dataMaxValue - dataMinValue;
                double rangeStep, rangeBound;
                SplitScaledValue(range, out rangeStep, out rangeBound);
                // Data whose minimum is at least five times its spread sits far above zero, e.g.
                // 100 to 110 gives 100 / 10 = 10, so the axis starts near the data instead of at
                // zero.
                if (dataMinValue / range >= 5d)
                {
                    minValue = dataMinValue - rangeBound / 2d;
                    maxValue = dataMinValue + rangeBound;
                    double step = Math.Abs(rangeStep);
                    int stepDigits = MathUtil.GetDecimalDigits(step);
                    double lowerBound = 0d;
                    // Steps up from zero in multiples of step until reaching minValue; rounding to
                    // the step's decimal digits on each pass keeps accumulated floating-point
                    // error from pushing the count past a boundary.
                    while (lowerBound < minValue)
                    {
                        lowerBound = Math.Round(lowerBound, stepDigits);
                        lowerBound += step;
                    }

                    if (axis.IsMinAuto() && axis.IsMaxAuto())
                    {
                        int unitDigits = MathUtil.GetDecimalDigits(majorUnit);
                        double niceMin = 0d;
                        // Finds the first multiple of majorUnit above lowerBound; one unit less is
                        // the largest multiple not above it, e.g. lowerBound 95 and unit 10 stop
                        // at 100 and set the minimum to 90.
                        while (niceMin <= lowerBound)
                        {
                            niceMin = Math.Round(niceMin, unitDigits);
                            niceMin += majorUnit;
                        }

                        axis.SetMinValue(niceMin - majorUnit);
                        // dataMinValue is updated too, so the zero checks further down see the
                        // snapped minimum rather than the raw one.
                        dataMinValue = axis.GetMinValue();
                        minValue = axis.GetMinValue();
                    }
                }
                else
                {
                    if (axis.IsMinAuto() && axis.IsMaxAuto())
                    {
                        axis.SetMinValue(0d);
                        dataMinValue = axis.GetMinValue();
                    }
                    // Data close to zero relative to its spread keeps a zero baseline; the axis
                    // itself is only written when neither limit was set by the user.
                    minValue = 0d;
                }
            }
            else if (dataMaxValue != dataMinValue && dataMaxValue < 0d && dataMinValue < 0d)
            {
                // Mirror of the positive case for all-negative data: range is negative here, so
                // dataMinValue / range is positive and the same five-times test applies, with the
                // roles of maximum and minimum swapped.
                double range = dataMinValue - dataMaxValue;
                double rangeStep, rangeBound;
                SplitScaledValue(range, out rangeStep, out rangeBound);
                if (dataMinValue / range >= 5d)
                {
                    maxValue = dataMaxValue - rangeBound / 2d;
                    minValue = dataMaxValue + rangeBound;
                    double step = Math.Abs(rangeStep);
                    int stepDigits = MathUtil.GetDecimalDigits(step);
                    double upperBound = 0d;
                    // Steps down from zero until at or below maxValue, rounding on each pass as in
                    // the positive case.
                    while (upperBound > maxValue)
                    {
                        upperBound = Math.Round(upperBound, stepDigits);
                        upperBound -= step;
                    }

                    if (axis.IsMaxAuto() && axis.IsMinAuto())
                    {
                        int unitDigits = MathUtil.GetDecimalDigits(majorUnit);
                        double niceMax = 0d;
                        // Stops at the first multiple of majorUnit below upperBound; adding one
                        // unit back gives the smallest multiple not below it, e.g. upperBound -95
                        // and unit 10 end at -100 and set the maximum to -90.
                        while (niceMax >= upperBound)
                        {
                            niceMax = Math.Round(niceMax, unitDigits);
                            niceMax -= majorUnit;
                        }

                        axis.SetMaxValue(niceMax + majorUnit);
                        dataMaxValue = axis.GetMaxValue();
                        maxValue = axis.GetMaxValue();
                    }
                }
                else
                {
                    if (axis.IsMaxAuto() && axis.IsMinAuto())
                    {
                        axis.SetMaxValue(0d);
                        dataMaxValue = axis.GetMaxValue();
                    }
                    maxValue = 0d;
                }
            }

            if (axis.IsMaxAuto() && axis.IsMinAuto())
            {
                // 3 means both ends float; pinning either end at zero overrides it, and if both
                // data limits are zero the later check wins with 1.
                limitMode = 3;
                if (dataMinValue == 0d)
                {
                    axis.SetMinValue(0d);
                    limitMode = 2;
                    minValue = 0d;
                }
                if (dataMaxValue == 0d)
                {
                    axis.SetMaxValue(0d);
                    limitMode = 1;
                    maxValue = 0d;
                }
            }
            else if (!axis.IsMaxAuto() && axis.IsMinAuto())
            {
                // Only the maximum is fixed: it is read from the axis and also overwrites the data
                // maximum, so later steps use the user's value.
                limitMode = 1;
                maxValue = axis.GetMaxValue();
                dataMaxValue = axis.GetMaxValue();
            }
            else if (axis.IsMaxAuto() && !axis.IsMinAuto())
            {
                limitMode = 2;
                minValue = axis.GetMinValue();
                dataMinValue = axis.GetMinValue();
            }
            else
            {
                // Both limits fixed also reports 2, with both ends read back from the axis.
                limitMode = 2;
                minValue = axis.GetMinValue();
                maxValue = axis.GetMaxValue();
                dataMinValue = axis.GetMinValue();
                dataMaxValue = axis.GetMaxValue();
            }
            return;
        }

        // Automatic unit: each data extreme is split by SplitScaledValue, each end moves out to
        // its bound when that bound lies beyond the data, and the unit is the larger of the two
        // step magnitudes.
        double minStep, minBound, maxStep, maxBound;
        SplitScaledValue(dataMinValue, out minStep, out minBound);
        SplitScaledValue(dataMaxValue, out maxStep, out maxBound);
        minValue = dataMinValue < minBound ? dataMinValue : minBound;
        maxValue = dataMaxValue > maxBound ? dataMaxValue : maxBound;
        majorUnit = Math.Abs(maxStep) > Math.Abs(minStep) ? Math.Abs(maxStep) : Math.Abs(minStep);

        if (dataMaxValue != dataMinValue && dataMaxValue > 0d && dataMinValue > 0d)
        {
            double range = MathUtil.Subtract(dataMaxValue, dataMinValue);
            double rangeStep, rangeBound;
            SplitScaledValue(range, out rangeStep, out rangeBound);
            // Same five-times test as in the fixed-unit path; here the unit comes from the spread,
            // and a spread of eight or more units is passed to ScaleToNiceValue.
            if (dataMinValue / range >= 5d)
            {
                minValue = MathUtil.Subtract(dataMinValue, rangeBound / 2d);
                maxValue = dataMinValue + rangeBound;
                majorUnit = Math.Abs(rangeStep);
                if (MathUtil.Subtract(dataMaxValue, dataMinValue) / majorUnit >= 8d)
                {
                    ScaleToNiceValue(ref majorUnit);
                }

                int unitDigits = MathUtil.GetDecimalDigits(majorUnit);
                // (3 * min - max) / 2 is the data minimum less half the spread, floored to a
                // multiple of majorUnit: for 100 to 110 with unit 2, (300 - 110) / 4 = 47.5 floors
                // to 47, giving a minimum of 94.
                double niceMin = Math.Round(Math.Floor((3d * dataMinValue - dataMaxValue) / (2d * majorUnit)) * majorUnit, unitDigits);
                if (axis.IsMinAuto() && axis.IsMaxAuto())
                {
                    axis.SetMinValue(niceMin);
                    minValue = niceMin;
                }
            }
            else
            {
                // dataMinValue is not changed here, so the limit checks below still test the raw
                // data minimum.
                if (axis.IsMinAuto() && axis.IsMaxAuto())
                {
                    axis.SetMinValue(0d);
                }
                minValue = 0d;
            }
        }
        else if (dataMaxValue != dataMinValue && dataMaxValue < 0d && dataMinValue < 0d)
        {
            double range = dataMinValue - dataMaxValue;
            double rangeStep, rangeBound;
            SplitScaledValue(range, out rangeStep, out rangeBound);
            if (dataMinValue / range >= 5d)
            {
                maxValue = dataMaxValue - rangeBound / 2d;
                minValue = dataMaxValue + rangeBound;
                majorUnit = Math.Abs(rangeStep);
                if ((dataMaxValue - dataMinValue) / majorUnit >= 8d)
                {
                    ScaleToNiceValue(ref majorUnit);
                }

                int unitDigits = MathUtil.GetDecimalDigits(majorUnit);
                double niceMax = 0d;
                // Counts down from zero until niceMax is within three units above the data
                // maximum, e.g. dataMaxValue -100 and unit 10 stop at -70, because -70 - 30 is not
                // greater than -100.
                while (niceMax - 3d * majorUnit > dataMaxValue)
                {
                    niceMax = Math.Round(niceMax, unitDigits);
                    niceMax -= majorUnit;
                }

                if (axis.IsMaxAuto() && axis.IsMinAuto())
                {
                    axis.SetMaxValue(niceMax);
                    maxValue = niceMax;
                }
            }
            else
            {
                if (axis.IsMaxAuto() && axis.IsMinAuto())
                {
                    axis.SetMaxValue(0d);
                }
                maxValue = 0d;
            }
        }
        else if (dataMaxValue != dataMinValue && dataMaxValue > 0d && dataMinValue < 0d)
        {
            // Data crossing zero keeps the limits from the initial split and only derives the unit
            // from the full spread; the threshold here is strictly above 8.5 units rather than 8
            // or more.
            double range = dataMaxValue - dataMinValue;
            double rangeStep, rangeBound;
            SplitScaledValue(range, out rangeStep, out rangeBound);
            majorUnit = Math.Abs(rangeStep);
            if ((dataMaxValue - dataMinValue) / majorUnit > 8.5)
            {
                ScaleToNiceValue(ref majorUnit);
            }
        }

        if (axis.IsMaxAuto() && axis.IsMinAuto())
        {
            limitMode = 3;
            // Equal positive values have no spread, so the minimum is pinned at zero; equal
            // negative values likewise pin the maximum at zero below.
            if (dataMinValue == 0d || (dataMaxValue == dataMinValue && dataMaxValue > 0d))
            {
                axis.SetMinValue(0d);
                limitMode = 2;
                minValue = 0d;
            }
            if (dataMaxValue == 0d || (dataMaxValue == dataMinValue && dataMaxValue < 0d))
            {
                axis.SetMaxValue(0d);
                limitMode = 1;
                maxValue = 0d;
            }
        }
        else if (!axis.IsMaxAuto() && axis.IsMinAuto())
        {
            limitMode = 1;
            maxValue = axis.GetMaxValue();
            dataMaxValue = axis.GetMaxValue();
        }
        else if (axis.IsMaxAuto() && !axis.IsMinAuto())
        {
            limitMode = 2;
            minValue = axis.GetMinValue();
            dataMinValue = axis.GetMinValue();
        }
        else
        {
            limitMode = 2;
            minValue = axis.GetMinValue();
            maxValue = axis.GetMaxValue();
            dataMinValue = axis.GetMinValue();
            dataMaxValue = axis.GetMaxValue();
            double fullStep, fullBound;
            // With both limits fixed, the unit is recomputed from the user's span; unlike the
            // other branches, the step is used without taking its absolute value.
            SplitScaledValue(MathUtil.Subtract(dataMaxValue, dataMinValue), out fullStep, out fullBound);
            majorUnit = fullStep;
        }

        // When ticks are requested only for bubble charts, other chart types return here with the
        // limits resolved but ComputeTicks not called.
        if (ticksOnlyForBubble && !IsBubble(axis.GetChart().GetChartType()))
        {
            return;
        }

        // majorUnit is passed by reference, so ComputeTicks can still change the unit the caller
        // receives.
        ComputeTicks(axis, minValue, maxValue, ref majorUnit, limitMode, tickValue1, tickValue2, tickFlag1, tickFlag2, tickFlag3);
    }

    /// <summary>
    /// Whether the chart is laid out like a radar chart
    /// </summary>
    /// <param name="chart">Chart</param>
    /// <returns>True for radar layouts</returns>
    private static bool IsRadarLayout(ChartModel2 chart)
    {
        // Stacked 3D area types are tested first, so they never count as radar even when the chart
        // reports radar axes.
        if (chart.GetChartType() == ChartType_Chart.Area3D100PercentStacked
            || chart.GetChartType() == ChartType_Chart.Area3DStacked)
        {
            return false;
        }

        if (chart.UsesRadarAxes())
        {
            return true;
        }

        // Without radar axes, only the three radar chart types qualify.
        return chart.GetChartType() == ChartType_Chart.Radar
            || chart.GetChartType() == ChartType_Chart.RadarFilled
            || chart.GetChartType() == ChartType_Chart.RadarWithDataMarkers;
    }
}
