/*
 * Places axis crossing points and makes room for docked axis labels. InterpolateValue clamps a
 * scale's cross value to its date, category or value range (in log space for logarithmic scales),
 * writes the clamped value back onto the scale, and maps it linearly into a pixel span. ApplyState
 * picks the target axis's LabelSide code (0 to 3) from its cross kind and from the source axis's
 * cross mode, anchor, reversal and first-series kind, and in Automatic mode may reset the source's
 * cross value. ArrangeDockedRect uses that side code to shrink the bounds or to grow the chart's
 * plot fields by the label and title sizes. ClampToBounds then pulls the plot back inside the
 * chart size.
 */
using System.Drawing;

internal partial struct AxisLabelLayout
{
    internal static float InterpolateValue(AxisScale scale, int start, int length, bool reversed, SeriesCollection2 series)
    {
        // With no series, 0 is returned and the scale's cross value is left unchanged.
        if (series.Count == 0)
            return 0f;
        // The reversed argument flips the scale's own reversal, so passing true on a reversed
        // scale maps positions forward again.
        bool descending = reversed ? !scale.IsReversed() : scale.IsReversed();
        ChartModel chart = scale.GetChart();
        if (scale.GetCategoryKind() == LabelPosition2.Date)
        {
            AxisScale2 dateScale = scale.GetDateScale();
            int maximum = (int)scale.GetMaximum();
            int minimum = (int)scale.GetMinimum();
            int intervals = 0;
            // Between categories or in 3D, maximum is pushed one date interval further, so the
            // span gains one extra slot and later clamping uses the extended maximum.
            if (scale.IsBetweenCategories() || chart.Is3D())
            {
                maximum = LabelLayout2.AddDateInterval(dateScale, dateScale, 1, maximum, chart.IsDate1904());
                intervals = LabelLayout2.DateDifference(dateScale, maximum, minimum, scale.GetChart().IsDate1904());
            }
            else
            {
                intervals = LabelLayout2.DateDifference(dateScale, maximum, minimum, scale.GetChart().IsDate1904());
                // A zero difference, when minimum and maximum fall in the same period, becomes 1
                // so the division below cannot be by zero.
                if (intervals == 0)
                    intervals = 1;
            }
            // The cross value is first aligned to the start of its date period, then clamped to
            // [minimum, maximum].
            int cross = LabelLayout2.ResolveDatePeriodStart(dateScale, (int)scale.GetCrossValue(), chart.IsDate1904());
            if (scale.GetCrossMode() == AnchorMode.Maximum)
                cross = maximum;
            if (cross > maximum)
                cross = maximum;
            else if (cross < minimum)
                cross = minimum;
            scale.SetCrossValue((double)cross);
            if (!descending)
                return start + (float)LabelLayout2.DateDifference(dateScale, cross, minimum, scale.GetChart().IsDate1904()) / (float)intervals * length;
            return start + length - (float)LabelLayout2.DateDifference(dateScale, cross, minimum, scale.GetChart().IsDate1904()) / (float)intervals * length;
        }

        // Category count is the largest group size, plus one between categories or in 3D, and at
        // least 2 so count - first is never zero.
        int count = LargestGroupSize(series.GetGroups());
        if (scale.IsBetweenCategories() || chart.Is3D())
            count++;
        int first = 1;
        if (count <= first)
            count = 2;
        double value = scale.GetCrossValue();
        if (scale.GetCrossMode() == AnchorMode.Maximum)
            value = count;
        if (value > count)
            value = count;
        else if (value < first)
            value = first;

        // Category axes map the clamped value. Example: count 5, value 2, start 0, length 100
        // gives (2-1)/4*100 = 25, or (5-2)/4*100 = 75 when descending.
        if (!series.GetItem(0).IsValueAxis())
        {
            scale.SetCrossValue(value);
            if (!descending)
                return (float)(start + (value - first) / (count - first) * length);
            return (float)(start + (count - value) / (count - first) * length);
        }

        // Value axes discard the category clamp and recompute from the raw cross value, converting
        // to log space first when logarithmic.
        value = scale.IsLogarithmic() ? scale.ToLogarithm(scale.GetCrossValue()) : scale.GetCrossValue();
        double upper = scale.IsLogarithmic() ? scale.ToLogarithm(scale.GetMaximum()) : scale.GetMaximum();
        double lower = scale.IsLogarithmic() ? scale.ToLogarithm(scale.GetMinimum()) : scale.GetMinimum();
        if (scale.GetCrossMode() == AnchorMode.Maximum)
            value = upper;
        if (value > upper)
            value = upper;
        if (value < lower)
            value = lower;
        // The clamped value is stored back in linear units, converted out of log space when
        // needed.
        scale.SetCrossValue(scale.IsLogarithmic() ? scale.FromLogarithm(value) : value);
        if (!descending)
            return (float)(start + (value - lower) / (upper - lower) * length);
        return (float)(start + (upper - value) / (upper - lower) * length);
    }

    internal static void ApplyState(AxisScale target, AxisScale source, SeriesCollection2 series, ChartModel chart)
    {
        TokenKind kind = series.GetItem(0).GetKind();
        // High and Low fix side 2 or 1, swapped when the source is reversed, and None sets 0; only
        // NextToAxis continues, starting from side 3.
        switch (target.GetCrossKind())
        {
            case ValueKind8.High:
                target.LabelSide = 2;
                if (source.IsReversed())
                    target.LabelSide = 1;
                return;
            case ValueKind8.Low:
                target.LabelSide = 1;
                if (source.IsReversed())
                    target.LabelSide = 2;
                return;
            case ValueKind8.NextToAxis:
                target.LabelSide = 3;
                break;
            case ValueKind8.None:
                target.LabelSide = 0;
                return;
            default:
                return;
        }

        // Maximum crossing puts labels on side 2, or 1 for a reversed source; the mode check below
        // then returns.
        if (source.GetCrossMode() == AnchorMode.Maximum)
        {
            target.LabelSide = source.IsReversed() ? 1 : 2;
        }
        else if (source.GetCrossMode() == AnchorMode.Automatic)
        {
            // Automatic mode only resets the source's cross value, to 0 for Origin or Baseline and
            // for area charts, otherwise to the minimum; side 3 is kept because the Custom check
            // below returns.
            if (source.GetCrossAnchor() == AnchorMode2.Origin || source.GetCrossAnchor() == AnchorMode2.Baseline)
            {
                source.SetCrossValue(0d);
            }
            else if (source.GetCrossAnchor() == AnchorMode2.Default || source.GetCrossAnchor() == AnchorMode2.Bottom)
            {
                if (kind == TokenKind.AreaStacked || kind == TokenKind.Area)
                    source.SetCrossValue(0d);
                else
                    source.SetCrossValue(source.GetMinimum());
            }
        }

        if (source.GetCrossMode() != AnchorMode.Custom)
            return;

        // For a custom cross on a non-date, non-area axis with Default or Bottom anchor, the value
        // is clamped to [1, count] as in InterpolateValue, and only a cross at the first category
        // moves the labels off side 3.
        if (source.GetCategoryKind() != LabelPosition2.Date
            && (source.GetCrossAnchor() == AnchorMode2.Default || source.GetCrossAnchor() == AnchorMode2.Bottom)
            && series.GetItem(0).GetKind() != TokenKind.Area
            && series.GetItem(0).GetKind() != TokenKind.AreaStacked)
        {
            int count = LargestGroupSize(series.GetGroups());
            if (source.IsBetweenCategories() || chart.Is3D())
                count++;
            int first = 1;
            if (count <= first)
                count = 2;
            double value = source.GetCrossValue();
            if (source.GetCrossMode() == AnchorMode.Maximum)
                value = count;
            if (value > count)
                value = count;
            else if (value < first)
                value = first;
            if (value == first)
                target.LabelSide = source.IsReversed() ? 2 : 1;
            return;
        }

        // Otherwise labels leave side 3 only when the cross value sits at or below the axis
        // minimum.
        if (source.GetCrossValue() <= source.GetMinimum())
            target.LabelSide = source.IsReversed() ? 2 : 1;
    }

    private static void ArrangeDockedRect(ChartModel chart, RenderContext2 context, AxisScale scale, Size labelSize, Size titleSize, ref Rectangle bounds, bool vertical)
    {
        if (vertical)
        {
            switch (scale.LabelSide)
            {
                case 1:
                    // When only the secondary layout or plot area is manual, the plot grows to
                    // take the label and title instead of the bounds shrinking, and the 3D origin
                    // moves down by the same height.
                    if (!chart.GetPrimaryLayout().IsManual() && (chart.GetSecondaryLayout().IsManual() || chart.HasManualPlotArea()))
                    {
                        chart.PlotHeight += labelSize.Height;
                        chart.PlotHeight += titleSize.Height;
                        chart.GetView3D().Origin.Y += labelSize.Height + titleSize.Height;
                        return;
                    }
                    bounds.Height -= labelSize.Height;
                    bounds.Height -= titleSize.Height;
                    return;
                case 2:
                    if (!chart.GetPrimaryLayout().IsManual() && (chart.GetSecondaryLayout().IsManual() || chart.HasManualPlotArea()))
                    {
                        chart.PlotTop -= labelSize.Height;
                        chart.PlotHeight += labelSize.Height;
                        chart.PlotTop -= titleSize.Height;
                        chart.PlotHeight += titleSize.Height;
                        return;
                    }
                    // Side 2 takes space from the top, so Y moves down along with the height
                    // reduction.
                    bounds.Y += labelSize.Height;
                    bounds.Height -= labelSize.Height;
                    bounds.Y += titleSize.Height;
                    bounds.Height -= titleSize.Height;
                    return;
                case 3:
                    // Side 3 changes nothing except a 5-pixel trim when the primary layout is
                    // manual and the chart is 3D.
                    if (chart.GetPrimaryLayout().IsManual() && chart.Is3D())
                        bounds.Height -= 5;
                    return;
                default:
                    return;
            }
        }

        switch (scale.LabelSide)
        {
            case 1:
                if (!chart.GetPrimaryLayout().IsManual() && (chart.GetSecondaryLayout().IsManual() || chart.HasManualPlotArea()))
                {
                    // In 3D only the excess over the depth width is taken. Example: label 30 +
                    // title 10 = 40 against depth 25 moves 15 pixels.
                    if (chart.Is3D())
                    {
                        Size depth = chart.GetView3D().GetDepthSize();
                        if (labelSize.Width + titleSize.Width > depth.Width)
                        {
                            chart.PlotLeft -= labelSize.Width + titleSize.Width - depth.Width;
                            chart.PlotWidth += labelSize.Width + titleSize.Width - depth.Width;
                        }
                        return;
                    }
                    chart.PlotLeft -= labelSize.Width;
                    chart.PlotWidth += labelSize.Width;
                    chart.PlotLeft -= titleSize.Width;
                    chart.PlotWidth += titleSize.Width;
                    return;
                }
                if (chart.Is3D())
                {
                    Size depth = chart.GetView3D().GetDepthSize();
                    if (labelSize.Width + titleSize.Width > depth.Width)
                    {
                        bounds.X += labelSize.Width + titleSize.Width - depth.Width;
                        bounds.Width -= labelSize.Width + titleSize.Width - depth.Width;
                    }
                    return;
                }
                bounds.X += labelSize.Width;
                bounds.Width -= labelSize.Width;
                bounds.X += titleSize.Width;
                bounds.Width -= titleSize.Width;
                return;
            case 2:
                // Side 2 takes space from the right, so only the width changes and X stays put.
                if (!chart.GetPrimaryLayout().IsManual() && (chart.GetSecondaryLayout().IsManual() || chart.HasManualPlotArea()))
                {
                    chart.PlotWidth += labelSize.Width;
                    chart.PlotWidth += titleSize.Width;
                    return;
                }
                bounds.Width -= labelSize.Width;
                bounds.Width -= titleSize.Width;
                return;
            default:
                return;
        }
    }

    private static void ClampToBounds(ChartModel chart, ref Rectangle bounds)
    {
        // Gaps are measured before any change so the bounds keep their offsets from the plot edges
        // after the plot is moved.
        int leftGap = bounds.X - chart.PlotLeft;
        int rightGap = chart.PlotLeft + chart.PlotWidth - bounds.Right;
        int topGap = bounds.Y - chart.PlotTop;
        int bottomGap = chart.PlotTop + chart.PlotHeight - bounds.Bottom;
        // A negative plot left becomes 0 and bounds.X takes the old offset, keeping the right
        // edge. Example: PlotLeft -20, bounds.X -5 gives bounds.X 15.
        if (chart.PlotLeft < 0)
        {
            chart.PlotLeft = 0;
            int right = bounds.Right;
            bounds.X = leftGap;
            bounds.Width = right - bounds.X;
        }
        if (chart.PlotWidth > chart.GetWidth())
            chart.PlotWidth = chart.GetWidth();
        // The bounds' right edge may not pass the chart width minus the original right gap.
        int rightLimit = chart.GetWidth() - rightGap;
        if (bounds.Right > rightLimit)
            bounds.Width = rightLimit - bounds.X;
        // The vertical pass repeats the horizontal one, using top, height and the chart height.
        if (chart.PlotTop < 0)
        {
            chart.PlotTop = 0;
            int bottom = bounds.Bottom;
            bounds.Y = topGap;
            bounds.Height = bottom - bounds.Y;
        }
        if (chart.PlotHeight > chart.GetHeight())
            chart.PlotHeight = chart.GetHeight();
        int bottomLimit = chart.GetHeight() - bottomGap;
        if (bounds.Bottom > bottomLimit)
            bounds.Height = bottomLimit - bounds.Y;
    }
}
