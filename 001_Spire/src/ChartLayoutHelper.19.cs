/*
 * Lays out a chart value axis. The entry method turns the data limits and the axis's auto or fixed
 * settings into a range and a tick unit, fills the caller's list with tick values from highest to
 * lowest, and measures how much room the tick labels need. While the unit is automatic, more than
 * three ticks exist and the labels are longer than the plot, the unit is raised by one and the
 * ticks and labels are rebuilt. The first and last ticks are then written back as the axis maximum
 * and minimum. Small helpers round limits and inspect the kinds of a chart's series.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial class ChartLayoutHelper
{
    /// <summary> 
    /// Works out the range, the tick values and the units of a value axis.
    /// </summary> 
    internal static void LayoutChartSeries(RenderContext3 context,
        ValueAxis axis,
        double maxLimit,
        double minLimit,
        ArrayList tickValues,
        ChartType_Chart chartType,
        Rectangle Bounds,
        bool isHorizontal,
        ChartSeries2 series)
    {
        // The data limits are kept apart because ResolveAxisRange can overwrite minLimit and
        // maxLimit by reference, while tick building still needs the original values.
        double dataMax = maxLimit;
        double dataMin = minLimit;
        axis.GetChartArea();
        // An all-zero range would give no ticks, so a default is forced: maximum 10 and minimum 1.
        // The data maximum used later also becomes 10.
        if (maxLimit == minLimit && maxLimit == 0d)
        {
            axis.SetMaximum(10d);
            maxLimit = 10d;
            dataMax = 10d;
            axis.SetMinimum(1d);
        }

        // The auto flags captured here are passed unchanged to every CollectTickValues call,
        // including the ones in the widening loop.
        bool autoMax = axis.IsAutoMaximum();
        bool autoMin = axis.IsAutoMinimum();
        double majorUnit = 0d;
        // ResolveAxisRange overwrites mode on every path. Mode 1 counts ticks down from the
        // maximum and mode 2 counts them up from the minimum.
        int mode = 1;
        bool isPercent = series.IsPercentStacked();
        if (isPercent)
        {
            // For percent-stacked series, a maximum of exactly 100 and a minimum of at least 1 are
            // pinned on the axis, but only while those bounds are automatic.
            if (maxLimit == 100d && axis.IsAutoMaximum())
            {
                axis.SetMaximum(100d);
            }
            if (minLimit >= 1d && axis.IsAutoMinimum())
            {
                axis.SetMinimum(1d);
            }
        }

        double maxValue = 0d;
        double minValue = 0d;
        ResolveAxisRange(ref maxValue, ref minValue, ref minLimit, ref maxLimit, ref majorUnit, ref mode, axis, isHorizontal);
        CollectTickValues(axis, mode, majorUnit, minValue, maxValue, tickValues, dataMax, dataMin, autoMax, autoMin, isPercent);
        int labelSize = ComputeLabelOffset(context, axis, isHorizontal, series, Bounds);

        int nWidth;
        // The available length is the manual plot area when one is set, otherwise the given
        // bounds. A horizontal axis uses the width and a vertical axis uses the height.
        if (axis.GetChartArea().HasManualLayout())
        {
            if (isHorizontal)
                nWidth = (int)axis.GetChartArea().GetPlotArea().GetWidth();
            else
                nWidth = (int)axis.GetChartArea().GetPlotArea().GetHeight();
        }
        else
        {
            if (isHorizontal)
                nWidth = Bounds.Width;
            else
                nWidth = Bounds.Height;
        }

        // For example, four horizontal labels 40 wide measure 19 + 38 + 38 + 19 = 114. If nWidth
        // is 70, the unit grows by one and the ticks are rebuilt. A zero length or three or fewer
        // ticks stops the loop at once.
        while (axis.IsAutoMajorUnit() && tickValues.Count > 3 && labelSize > nWidth && nWidth != 0)
        {
            majorUnit++;
            CollectTickValues(axis, mode, majorUnit, minValue, maxValue, tickValues, dataMax, dataMin, autoMax, autoMin, isPercent);
            labelSize = ComputeLabelOffset(context, axis, isHorizontal, series, Bounds);
        }

        // With fewer than two ticks, the axis maximum, minimum and units are left as they were.
        if (tickValues.Count < 2)
        {
            return;
        }

        // The list runs from highest to lowest, so its first entry is the maximum and its last
        // entry is the minimum.
        axis.SetMaximum(MathUtil.Round((double)tickValues[0]));
        axis.SetMinimum(MathUtil.Round((double)tickValues[tickValues.Count - 1]));
        if (axis.IsAutoMajorUnit())
        {
            axis.SetMajorUnit(MathUtil.Round(majorUnit));
        }
        if (axis.IsAutoMinorUnit())
        {
            // An automatic minor unit simply copies the major unit just set.
            axis.SetMinorUnit(axis.GetMajorUnit());
        }
    }

    private static void ResolveAxisRange(ref double maxValue, ref double minValue, ref double minLimit,
        ref double maxLimit, ref double majorUnit, ref int mode, ValueAxis axis, bool is3d)
    {
        double low;
        double high;
        // With an automatic unit the step is 1, and the limits go through the two magnitude
        // helpers.
        majorUnit = 1d;
        if (axis.IsAutoMajorUnit())
        {
            low = ComputeNegativeMagnitudeSteps(minLimit);
            high = ComputeMagnitudeSteps(maxLimit);
        }
        else
        {
            majorUnit = MathUtil.ToDouble(axis.GetMajorUnit());
            // The casts drop the fraction toward zero. For example, 7.8 becomes 7, and with a unit
            // of 2 the top becomes 9.
            low = (int)minLimit;
            high = (int)maxLimit + majorUnit;
        }
        minValue = low;
        maxValue = high;

        if (axis.IsAutoMaximum() && axis.IsAutoMinimum())
        {
            // When both bounds are automatic, data that is entirely nonnegative starts the axis at
            // zero, and other data starts it at the rounded low value. Ticks then run upward.
            if (low >= 0d && high >= 0d)
            {
                axis.SetMinimum(MathUtil.Round(0d));
                mode = 2;
                minValue = 0d;
                return;
            }
            axis.SetMinimum(MathUtil.Round(low));
            mode = 2;
            minValue = low;
            return;
        }

        // When only the maximum is fixed, ticks count down from that value (mode 1), so the top
        // tick lands exactly on it.
        if (!axis.IsAutoMaximum() && axis.IsAutoMinimum())
        {
            mode = 1;
            maxValue = MathUtil.ToDouble(axis.GetMaximum());
            maxLimit = maxValue;
            return;
        }

        if (axis.IsAutoMaximum() && !axis.IsAutoMinimum())
        {
            mode = 2;
            minValue = MathUtil.ToDouble(axis.GetMinimum());
            minLimit = minValue;
            return;
        }

        // When both bounds are fixed, they replace the computed range and the limits, and ticks
        // run upward.
        mode = 2;
        minValue = MathUtil.ToDouble(axis.GetMinimum());
        maxValue = MathUtil.ToDouble(axis.GetMaximum());
        minLimit = MathUtil.ToDouble(axis.GetMinimum());
        maxLimit = MathUtil.ToDouble(axis.GetMaximum());
    }

    /// <summary>
    /// Fills the list with the tick values, from the highest to the lowest.
    /// </summary>
    private static void CollectTickValues(ValueAxis axis, int mode, double majorUnit, double minValue, double maxValue,
        ArrayList values, double dataMax, double dataMin, bool autoMax, bool autoMin, bool isPercent)
    {
        values.Clear();
        switch (mode)
        {
            case 1:
                // Counts down from the maximum. When the minimum is fixed, a tick below its bound
                // is replaced by that bound.
                for (double nValueMin = maxValue;
                    nValueMin >= minValue || MathUtil.Difference(minValue, nValueMin) < majorUnit;
                    nValueMin = nValueMin - majorUnit)
                {
                    if (axis.IsAutoMinimum() || !(nValueMin < axis.GetMinimumBound()))
                        values.Add(nValueMin);
                    else
                        values.Add(axis.GetMinimumBound());
                }
                return;
            case 2:
                // Counts up from the minimum. For example, a minimum of 0, a maximum of 8 and a
                // unit of 1 give 0 through 8, because 9 fails both tests.
                for (double nValueMax = minValue;
                    nValueMax <= maxValue || nValueMax < maxValue + majorUnit;
                    nValueMax = nValueMax + majorUnit)
                {
                    if (axis.IsAutoMaximum() || !(nValueMax > axis.GetMaximumBound()))
                        values.Add(nValueMax);
                    else
                        values.Add(axis.GetMaximumBound());
                }
                // Reversing puts the highest tick first, matching mode 1.
                values.Reverse();
                return;
        }

        // Any other mode builds ticks outward from zero: upward to the maximum, then reversed,
        // then negative ticks appended below, so the list still runs from high to low.
        double nValue = 0d;
        while (nValue <= maxValue || MathUtil.Difference(nValue, maxValue) < majorUnit)
        {
            if (axis.IsAutoMaximum() || !(nValue > axis.GetMaximumBound()))
                values.Add(nValue);
            else
                values.Add(axis.GetMaximumBound());
            nValue += majorUnit;
        }
        values.Reverse();

        nValue = 0d - majorUnit;
        while (nValue >= minValue || MathUtil.Difference(minValue, nValue) < majorUnit)
        {
            if (axis.IsAutoMinimum() || !(nValue < axis.GetMinimumBound()))
                values.Add(nValue);
            else
                values.Add(axis.GetMinimumBound());
            nValue -= majorUnit;
        }
    }

    /// <summary>
    /// Math.Ceiling is applied to the magnitude, so 2.1 gives 3 and -2.1 gives -3.
    /// </summary>
    private static int RoundAwayFromZero(double value)
    {
        if (value >= 0d)
        {
            return (int)Math.Ceiling(value);
        }
        return -(int)Math.Ceiling(-value);
    }

    /// <summary>
    /// Measures the room the tick labels of the axis take up.
    /// </summary>
    private static int ComputeLabelOffset(RenderContext3 context, ValueAxis axis, bool isHorizontal, ChartSeries2 series, Rectangle bounds)
    {
        // An axis with no labels needs no room.
        if (axis.GetLabelKind() == ChartKind.None)
        {
            return 0;
        }

        TextStyle2 style = axis.GetTextStyle();
        DataPoint2 point = series.GetDataPoints().GetItem(0);
        // The number format and the source link both come from the first data point, when one
        // exists.
        string formatCode = point != null ? point.GetNumberFormat() : null;
        bool sourceLinked = point != null && point.IsSourceLinked();
        bool useFormat = false;
        // The series' own format is used only when the text style links to the source and a first
        // point exists. Otherwise the axis formats each value.
        if (style.IsLinkedToSource() && point != null)
        {
            useFormat = true;
        }

        int total = 0;
        for (int i = 0; i < axis.TickValues.Count; i++)
        {
            double value = MathUtil.Round((double)axis.TickValues[i]);
            // For percent-stacked series, each tick is divided by 100 and a fixed format code
            // replaces the point's format.
            if (series.IsPercentStacked())
            {
                value /= 100d;
                formatCode = Spire.Presentation.Collections.TextLineFormatCollection.GetString("㈁℃", 6);
            }

            string text;
            if (useFormat)
                text = TableCellPainter.FormatValue(value, formatCode, sourceLinked);
            else
                text = ChartLabelLayout3.FormatAxisValue(axis, value);

            Size area = new Size(bounds.Width, bounds.Height);
            Size size = TextMeasurer.MeasureText(axis.GetChartArea().GetGraphics(), text, style.GetFont(), style.GetRotation(),
                area, TextAlignment.Center, TextAlignment.Center);

            // The first and last labels count half their size because they sit centred on the ends
            // of the axis.
            bool isEdge = i == 0 || i == axis.TickValues.Count - 1;
            if (isHorizontal)
            {
                if (isEdge)
                    total += size.Width / 2;
                else
                    total += size.Width;
            }
            else
            {
                if (isEdge)
                    total += size.Height / 2;
                else
                    total += size.Height;
            }

            // Subtracting 1 at the ends and 2 between labels allows a small overlap. For example,
            // three labels 40 wide give 19 + 38 + 19 = 76.
            if (isEdge)
                total--;
            else
                total -= 2;
        }
        return (int)(total + 0.5);
    }

    /// <summary>
    /// A negative value returns its truncated magnitude, negated. A positive value with a fraction
    /// left after truncation is raised by one.
    /// </summary>
    private static double ComputeMagnitudeSteps(double value)
    {
        bool positive = true;
        if (value < 0d)
        {
            positive = false;
        }
        value = Math.Abs(value);
        if (!positive)
        {
            return -MathUtil.Truncate(value);
        }
        double result = MathUtil.Truncate(value);
        if (result != value)
        {
            result++;
        }
        return result;
    }

    /// <summary>
    /// This mirrors ComputeMagnitudeSteps. A positive value returns its truncation. A negative
    /// value with a fraction is pushed one further below zero.
    /// </summary>
    private static double ComputeNegativeMagnitudeSteps(double value)
    {
        bool positive = true;
        if (value < 0d)
        {
            positive = false;
        }
        value = Math.Abs(value);
        if (positive)
        {
            return MathUtil.Truncate(value);
        }
        double result = MathUtil.Truncate(value);
        if (result != value)
        {
            result++;
        }
        return -result;
    }

    /// <summary>
    /// Returns false as soon as any series is one of the three radar kinds. Otherwise it returns
    /// true if at least one series is visible, and false for an empty collection.
    /// </summary>
    private static bool HasRadarSeries(ChartModel2 chart)
    {
        for (int i = 0; i < chart.GetSeriesCollection().Count; i++)
        {
            IChartSeries2 series = chart.GetSeriesCollection().GetSeries(i);
            if (series.GetChartKind() == ChartType_Chart.Radar
                || series.GetChartKind() == ChartType_Chart.RadarFilled
                || series.GetChartKind() == ChartType_Chart.RadarWithDataMarkers)
            {
                return false;
            }
        }

        for (int i = 0; i < chart.GetSeriesCollection().Count; i++)
        {
            IChartSeries2 series = chart.GetSeriesCollection().GetSeries(i);
            if (series.IsVisible())
            {
                return true;
            }
        }
        return false;
    }
}
