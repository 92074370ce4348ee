/*
 * Works out where an axis crosses its pixel span, picks the side its tick labels go on, makes room
 * for those labels, and keeps the plot area inside the chart. ComputeOffset clamps the axis cross
 * value into range by one of three paths (dates, numeric categories, plain category indices),
 * stores the clamped value with SetActualCross and maps it to a pixel coordinate. ApplyChartStyle
 * writes LabelSide on the target axis, and ArrangeLabelBounds reads LabelSide to decide which edge
 * gives up space. ClampToMargins then pulls the model's plot area back inside the chart while
 * keeping the margins between it and the bounds.
 */
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Returns a coordinate between start and start + length. When fromEnd is set, the distance is
    /// measured back from start + length instead of forward from start.
    /// </summary>
    internal static float ComputeOffset(AxisScale2 axis, int start, int length, bool isVertical, ChartBuilder builder)
    {
        // With no series there is nothing to place, so 0 is returned and no actual cross is
        // stored.
        if (builder.Count == 0)
            return 0f;

        float offset = 0f;
        // Vertical axes count from the far end unless reversed, and horizontal axes count from the
        // far end only when reversed.
        bool fromEnd;
        if (isVertical)
            fromEnd = !axis.IsReversed();
        else
            fromEnd = axis.IsReversed();

        ChartModel model = axis.GetModel();
        if (axis.GetLabelPosition() == LabelPosition.Date)
        {
            PairedIndex dateIndex = axis.GetDateIndex();
            int maxDate = (int)axis.GetMaximum();
            int minDate = (int)axis.GetMinimum();
            int unitCount;
            // For cross-between axes and bar charts, the maximum is pushed one base date unit
            // further before counting, so the span holds one extra unit.
            if (axis.IsCrossBetween() || model.IsBarChart())
            {
                maxDate = ChartLabelLayout.AddDateUnits(dateIndex, dateIndex, 1, maxDate, model.GetDateBaseUnit());
                unitCount = ChartLabelLayout.CountDateUnits(dateIndex, maxDate, minDate, model.GetDateBaseUnit());
            }
            else
            {
                unitCount = ChartLabelLayout.CountDateUnits(dateIndex, maxDate, minDate, model.GetDateBaseUnit());
                // A zero count, when minimum and maximum share one unit, would make the division
                // at the ratio step meaningless, so it is raised to 1.
                if (unitCount == 0)
                    unitCount = 1;
            }

            // The cross is truncated to the base unit. A Maximum cross kind overrides it, and the
            // result is then clamped into [minDate, maxDate].
            int crossDate = ChartLabelLayout.TruncateDate(dateIndex, (int)axis.GetCrossValue(), model.GetDateBaseUnit());
            if (axis.GetCrossKind() == ValueKind.Maximum)
                crossDate = maxDate;
            if (crossDate > maxDate)
                crossDate = maxDate;
            else if (crossDate < minDate)
                crossDate = minDate;

            axis.SetActualCross((double)crossDate);
            // Example: 3 units from minimum to cross out of 12 gives a ratio of 0.25. With start
            // 10 and length 200, that is 60, or 160 when fromEnd.
            float ratio = (float)ChartLabelLayout.CountDateUnits(dateIndex, crossDate, minDate, model.GetDateBaseUnit()) / (float)unitCount;
            if (fromEnd)
                offset = start + length - ratio * length;
            else
                offset = start + ratio * length;
            return offset;
        }

        // Category positions run from 1 to categoryCount. The count takes one more slot for
        // cross-between axes and bar charts, and it is at least 2 so that categoryCount - first is
        // never zero.
        int categoryCount = GetMaxWidth(builder.GetSeriesValues());
        if (axis.IsCrossBetween() || model.IsBarChart())
            categoryCount++;
        int first = 1;
        if (categoryCount <= first)
            categoryCount = 2;

        // The cross is clamped into [1, categoryCount]. A Maximum cross kind puts it on the last
        // slot.
        double cross = axis.GetCrossValue();
        if (axis.GetCrossKind() == ValueKind.Maximum)
            cross = categoryCount;
        if (cross > categoryCount)
            cross = categoryCount;
        else if (cross < first)
            cross = first;

        // For numeric categories, the clamped category index is discarded: the cross is recomputed
        // from the raw cross value against the axis minimum and maximum, in log space when the
        // axis is logarithmic, and converted back before it is stored.
        if (builder.GetSeries(0).HasNumericCategories())
        {
            cross = axis.IsLogarithmic() ? axis.ToLogScale(axis.GetCrossValue()) : axis.GetCrossValue();
            double max = axis.IsLogarithmic() ? axis.ToLogScale(axis.GetMaximum()) : axis.GetMaximum();
            double min = axis.IsLogarithmic() ? axis.ToLogScale(axis.GetMinimum()) : axis.GetMinimum();
            if (axis.GetCrossKind() == ValueKind.Maximum)
                cross = max;
            if (cross > max)
                cross = max;
            if (cross < min)
                cross = min;

            axis.SetActualCross(axis.IsLogarithmic() ? axis.FromLogScale(cross) : cross);
            // Example: min 0, max 100, cross 25, start 0, length 400 gives 100, or 300 when
            // fromEnd.
            if (fromEnd)
                offset = (float)(start + (max - cross) / (max - min) * length);
            else
                offset = (float)(start + (cross - min) / (max - min) * length);
        }
        else
        {
            axis.SetActualCross(cross);
            // Example: 4 categories on a bar chart give categoryCount 5. A cross of 2 with length
            // 400 gives start + 100, or start + 300 when fromEnd.
            if (fromEnd)
                offset = (float)(start + (categoryCount - cross) / (categoryCount - first) * length);
            else
                offset = (float)(start + (cross - first) / (categoryCount - first) * length);
        }
        return offset;
    }

    private static void ApplyChartStyle(AxisScale2 target, AxisScale2 axis, ChartBuilder builder, ChartModel model)
    {
        // The chart type of the first series decides the scatter and bubble cases below.
        ChartType_Chart chartType = builder.GetSeries(0).GetChartType();
        // High gives side 2 and Low gives side 1, with the two swapped on a reversed axis. None
        // gives 0. Any other kind except NextToAxis leaves LabelSide as it was.
        switch (target.GetTickLabelKind())
        {
            case ChartKind.High:
                target.LabelSide = 2;
                if (axis.IsReversed())
                    target.LabelSide = 1;
                return;
            case ChartKind.Low:
                target.LabelSide = 1;
                if (axis.IsReversed())
                    target.LabelSide = 2;
                return;
            case ChartKind.None:
                target.LabelSide = 0;
                return;
            case ChartKind.NextToAxis:
                break;
            default:
                return;
        }

        target.LabelSide = 3;
        // For an AutoZero cross, the actual cross is set to 0 for Monday and Wednesday category
        // types. For Sunday and Tuesday it is 0 on scatter and bubble charts and the axis minimum
        // otherwise. Other types keep their stored cross.
        if (axis.GetCrossKind() == ValueKind.AutoZero)
        {
            Weekday categoryType = axis.GetCategoryType();
            if (categoryType == Weekday.Monday || categoryType == Weekday.Wednesday)
            {
                axis.SetActualCross(0d);
            }
            else if (categoryType == Weekday.Sunday || categoryType == Weekday.Tuesday)
            {
                if (chartType == ChartType_Chart.Scatter || chartType == ChartType_Chart.Bubble)
                    axis.SetActualCross(0d);
                else
                    axis.SetActualCross(axis.GetMinimum());
            }
        }

        if (axis.GetCrossKind() != ValueKind.Custom)
            return;

        // useValues picks whether the custom cross is compared as a value against the minimum or
        // as a category index. Date axes, types other than Sunday and Tuesday, and Sunday or
        // Tuesday on bubble or scatter charts all use values.
        bool useValues = axis.GetLabelPosition() == LabelPosition.Date;
        if (!useValues)
        {
            Weekday categoryType = axis.GetCategoryType();
            if (categoryType == Weekday.Sunday || categoryType == Weekday.Tuesday)
                useValues = chartType == ChartType_Chart.Bubble || chartType == ChartType_Chart.Scatter;
            else
                useValues = true;
        }

        if (useValues)
        {
            double minimum = axis.GetMinimum();
            // A cross at or below the minimum moves the labels off the axis to side 1, or side 2
            // when reversed, matching Low.
            if (axis.GetCrossValue() <= minimum)
                target.LabelSide = axis.IsReversed() ? 2 : 1;
            return;
        }

        // This is the same category count and clamp as ComputeOffset, without the Maximum
        // override. A cross landing on the first category is treated as the axis edge.
        int categoryCount = GetMaxWidth(builder.GetSeriesValues());
        if (axis.IsCrossBetween() || model.IsBarChart())
            categoryCount++;
        int first = 1;
        if (categoryCount <= first)
            categoryCount = 2;

        double cross = axis.GetCrossValue();
        if (cross > categoryCount)
            cross = categoryCount;
        else if (cross < first)
            cross = first;

        if (cross == first)
            target.LabelSide = axis.IsReversed() ? 2 : 1;
    }

    /// <summary>
    /// Reserves room for labels and title. When the plot layout is manual, or the chart layout is
    /// automatic with no fixed plot area, the bounds shrink. Otherwise the model's plot area grows
    /// by the same amounts and the bounds are left alone.
    /// </summary>
    private static void ArrangeLabelBounds(ChartModel model, RenderContext3 context, AxisScale2 axis, Size labelSize, Size titleSize, ref Rectangle bounds, bool isVertical)
    {
        if (isVertical)
        {
            switch (axis.LabelSide)
            {
                case 1:
                    // On vertical layouts, side 1 cuts height only, so the space comes off the
                    // bottom edge.
                    if (model.GetPlotLayout().IsManual() || (!model.GetChartLayout().IsManual() && !model.HasFixedPlotArea()))
                    {
                        bounds.Height -= labelSize.Height;
                        bounds.Height -= titleSize.Height;
                    }
                    else
                    {
                        model.PlotHeight += labelSize.Height;
                        model.PlotHeight += titleSize.Height;
                    }
                    return;
                case 2:
                    // Side 2 moves Y down as it cuts height, so the space comes off the top edge.
                    if (model.GetPlotLayout().IsManual() || (!model.GetChartLayout().IsManual() && !model.HasFixedPlotArea()))
                    {
                        bounds.Y += labelSize.Height;
                        bounds.Height -= labelSize.Height;
                        bounds.Y += titleSize.Height;
                        bounds.Height -= titleSize.Height;
                    }
                    else
                    {
                        model.PlotTop -= labelSize.Height;
                        model.PlotHeight += labelSize.Height;
                        model.PlotTop -= titleSize.Height;
                        model.PlotHeight += titleSize.Height;
                    }
                    return;
                case 3:
                    // Side 3 reserves nothing, except a fixed 5 taken from the height of bar
                    // charts with a manual plot layout.
                    if (model.GetPlotLayout().IsManual() && model.IsBarChart())
                        bounds.Height -= 5;
                    return;
                default:
                    return;
            }
        }

        switch (axis.LabelSide)
        {
            case 1:
                if (model.GetPlotLayout().IsManual() || (!model.GetChartLayout().IsManual() && !model.HasFixedPlotArea()))
                {
                    // Bar charts give up only the part of label plus title that exceeds the data
                    // table width. Example: label 40, title 20 and table 50 shift X by 10.
                    if (model.IsBarChart())
                    {
                        Size tableSize = model.GetDataTable().GetSize();
                        if (labelSize.Width + titleSize.Width > tableSize.Width)
                        {
                            bounds.X += labelSize.Width + titleSize.Width - tableSize.Width;
                            bounds.Width -= labelSize.Width + titleSize.Width - tableSize.Width;
                        }
                    }
                    else
                    {
                        bounds.X += labelSize.Width;
                        bounds.Width -= labelSize.Width;
                        bounds.X += titleSize.Width;
                        bounds.Width -= titleSize.Width;
                    }
                }
                else
                {
                    if (model.IsBarChart())
                    {
                        Size tableSize = model.GetDataTable().GetSize();
                        if (labelSize.Width + titleSize.Width > tableSize.Width)
                        {
                            model.PlotLeft -= labelSize.Width + titleSize.Width - tableSize.Width;
                            model.PlotWidth += labelSize.Width + titleSize.Width - tableSize.Width;
                        }
                    }
                    else
                    {
                        model.PlotLeft -= labelSize.Width;
                        model.PlotWidth += labelSize.Width;
                        model.PlotLeft -= titleSize.Width;
                        model.PlotWidth += titleSize.Width;
                    }
                }
                return;
            case 2:
                if (model.GetPlotLayout().IsManual() || (!model.GetChartLayout().IsManual() && !model.HasFixedPlotArea()))
                {
                    // Side 2 cuts width only, so the space comes off the right edge.
                    bounds.Width -= labelSize.Width;
                    bounds.Width -= titleSize.Width;
                }
                else
                {
                    model.PlotWidth += labelSize.Width;
                    model.PlotWidth += titleSize.Width;
                }
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// The four margins between bounds and plot area are recorded before anything moves, so the
    /// bounds can be rebuilt from them after the plot area is clamped.
    /// </summary>
    private static void ClampToMargins(ChartModel model, ref Rectangle bounds)
    {
        int leftMargin = bounds.X - model.PlotLeft;
        int rightMargin = model.PlotLeft + model.PlotWidth - bounds.Right;
        int topMargin = bounds.Y - model.PlotTop;
        int bottomMargin = model.PlotTop + model.PlotHeight - bounds.Bottom;

        if (model.PlotLeft < 0)
        {
            // Example: PlotLeft -15 with bounds.X 5 gives a leftMargin of 20, so PlotLeft becomes
            // 0 and bounds.X becomes 20.
            model.PlotLeft = 0;
            bounds.X = leftMargin;
        }
        if (model.PlotWidth > model.GetChartWidth())
            model.PlotWidth = model.GetChartWidth();

        // The right edge may reach no further than the chart width minus the original right
        // margin.
        int maxRight = model.GetChartWidth() - rightMargin;
        if (bounds.Right > maxRight)
            bounds.Width = maxRight - bounds.X;

        if (model.PlotTop < 0)
        {
            model.PlotTop = 0;
            // The old bottom is kept so that moving Y down shortens the height and does not shift
            // the whole rectangle.
            int bottom = bounds.Bottom;
            bounds.Y = topMargin;
            bounds.Height = bottom - bounds.Y;
        }
        if (model.PlotHeight > model.GetChartHeight())
            model.PlotHeight = model.GetChartHeight();

        // As on the right side, the bottom edge stops at the chart height minus the original
        // bottom margin.
        int maxBottom = model.GetChartHeight() - bottomMargin;
        if (bounds.Bottom > maxBottom)
            bounds.Height = maxBottom - bounds.Y;
    }
}
