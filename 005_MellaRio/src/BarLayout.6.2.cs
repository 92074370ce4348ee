/*
 * Places horizontal bars and their label anchors for bar charts. The value axis runs across the
 * plot width from an origin x coordinate, and categories are stacked in vertical slots.
 * ArrangeLabels handles one series of a percent-stacked group on the primary or secondary axes: it
 * sizes each bar from the slot height, overlap and gap settings, stacks it after earlier same-sign
 * series, sets error-bar extents, clips, draws and returns hit entries. ArrangeSeries lays out
 * clustered bars on a category axis and hands date category axes to ArrangeBars. Both collect
 * three-element label entries and pass them to DrawLabelList after all points.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Collections;

internal partial struct BarLayout
{
    /// <summary>
    /// Returns object[4] entries {series index, point index, clipped bar rectangle, positive-side
    /// flag}, one for each drawn, non-empty point. Data-label rectangles go separately through
    /// AddLabelRects once per category, even when that list is empty. origin is the x coordinate
    /// where bars start.
    /// </summary>
    private static ArrayList ArrangeLabels(RenderContext2 context, ChartModel4 chart, ChartModel3 series, Rectangle plotArea, float origin)
    {
        LegendPosition axisGroup = series.GetAxisGroup();
        TokenKind barKind = TokenKind.Bar;
        SeriesCollection seriesCollection = chart.GetSeries();
        ChartSeries2 categoryAxis;
        ChartSeries2 valueAxis;
        int groupCount;
        ArrayList categories;
        // Primary series use the primary axes and category list, and anything else uses the
        // secondary ones. groupCount counts only bar series in the chosen group.
        if (axisGroup == LegendPosition.Primary)
        {
            categoryAxis = chart.GetCategoryAxis();
            valueAxis = chart.GetValueAxis();
            groupCount = seriesCollection.CountSeries(LegendPosition.Primary, barKind);
            categories = AxisTickCalculator.FlattenNestedLists((IList)chart.GetSeries().GetCategories(), chart.IsDate1904());
        }
        else
        {
            categoryAxis = chart.GetSecondaryCategoryAxis();
            valueAxis = chart.GetSecondaryValueAxis();
            groupCount = seriesCollection.CountSeries(LegendPosition.Secondary, barKind);
            categories = AxisTickCalculator.FlattenNestedLists((IList)chart.GetSeries().GetSecondaryCategories(), chart.IsDate1904());
        }
        // Overlap and gap width arrive as percentages, so 50 becomes 0.5 and 150 becomes 1.5.
        float overlap = series.GetOverlap() / 100f;
        float gapWidth = series.GetGapWidth() / 100f;
        ArrayList result = new ArrayList();
        int categoryCount = categories.Count;
        AxisScale2 scale = categoryAxis.GetScale();
        int minimum = (int)categoryAxis.GetMinimum();
        int maximum = (int)categoryAxis.GetMaximum();
        int slotCount;
        // With between-tick placement, or an empty category axis, every value from minimum to
        // maximum owns a slot, so the count is inclusive. On-tick placement uses the plain
        // difference, raised to at least one slot so slotHeight stays finite.
        if (categoryAxis.IsEmpty() || chart.IsCrossBetween())
        {
            slotCount = ChartRenderer4.GetDateDifference(scale, maximum, minimum, chart.IsDate1904()) + 1;
        }
        else
        {
            slotCount = ChartRenderer4.GetDateDifference(scale, maximum, minimum, chart.IsDate1904());
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        double slotHeight = (double)plotArea.Height / (double)slotCount;
        ArrayList labelGroups = new ArrayList();
        for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
        {
            DataPoint3 point = series.GetPoints().GetAt(pointIndex);
            // A slot holds groupCount bars, less the overlapped part of each neighbour, plus one
            // gap measured in bar heights. Example: slotHeight 90, three bars, overlap 0 and gap
            // 1.5 give 90 / 4.5 = 20 per bar and a gap of 30.
            float barHeight = (float)(slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
            float overlapHeight = barHeight * overlap;
            float gapHeight = barHeight * gapWidth;
            // Categories are parsed as whole numbers and truncated to the axis scale unit, so slot
            // counts scale units from the axis minimum.
            int category = int.Parse(categories[pointIndex].ToString());
            category = ChartRenderer4.TruncateDatePart(scale, category, chart.IsDate1904());
            int slot = ChartRenderer4.GetDateDifference(scale, category, minimum, chart.IsDate1904());
            float slotOffset = (float)(slotHeight * slot);
            // On-tick placement centres the slot on its tick, hence the half-slot shift back.
            if (!categoryAxis.IsEmpty() && !chart.IsCrossBetween())
            {
                slotOffset -= (float)(slotHeight / 2d);
            }
            float barTop;
            // A reversed category axis measures slots down from the plot top; otherwise slots rise
            // from the bottom. In both cases barTop ends up as the upper edge of the bar in screen
            // coordinates.
            if (categoryAxis.IsReversed())
            {
                barTop = (float)(plotArea.Y + slotOffset + gapHeight / 2f);
            }
            else
            {
                barTop = plotArea.Y + plotArea.Height - barHeight - slotOffset - gapHeight / 2f;
            }
            IList groupSeries = seriesCollection.GetGroupSeries(axisGroup, new TokenKind[] { barKind });
            // groupIndex is the series' position among bar series in its group and does not depend
            // on the point. A series not found there therefore returns at the first point with an
            // empty list.
            int groupIndex = seriesCollection.GetGroupIndex(series, axisGroup, new TokenKind[] { barKind });
            if (groupIndex == -1)
            {
                return result;
            }
            int seriesIndex = series.GetIndex();
            // Each earlier series in the group moves the bar by one bar height less the overlap,
            // in the direction that slots advance.
            if (categoryAxis.IsReversed())
            {
                barTop += groupIndex * (barHeight - overlapHeight);
            }
            else
            {
                barTop -= groupIndex * (barHeight - overlapHeight);
            }
            ArrayList rects = new ArrayList();
            if (point != null)
            {
                double value = point.GetValue();
                double stackOffset = value;
                double total = 0d;
                // stackOffset becomes the far end of this bar: its own value plus earlier
                // same-sign values in the group. Positive values stack on earlier positives, and
                // negative values on earlier values of zero or below.
                if (value >= 0d)
                {
                    for (int i = 0; i < groupIndex; i++)
                    {
                        DataPoint3 other = ((ChartModel3)groupSeries[i]).GetPoints().GetAt(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue > 0d)
                            {
                                stackOffset += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < groupIndex; i++)
                    {
                        DataPoint3 other = ((ChartModel3)groupSeries[i]).GetPoints().GetAt(pointIndex);
                        if (other != null)
                        {
                            double otherValue = other.GetValue();
                            if (otherValue <= 0d)
                            {
                                stackOffset += otherValue;
                            }
                        }
                    }
                }
                // total is the sum of absolute values of every series in the group at this point,
                // which makes the layout percent-stacked.
                for (int i = 0; i < groupSeries.Count; i++)
                {
                    DataPoint3 other = ((ChartModel3)groupSeries[i]).GetPoints().GetAt(pointIndex);
                    if (other != null)
                    {
                        total += Math.Abs(other.GetValue());
                    }
                }
                float barLength = 0f;
                float barStart = 0f;
                if (total != 0d)
                {
                    // Lengths are percentages of total, scaled by the value-axis range to the plot
                    // width. Example: values 30 then 10, range 100, width 400: the second bar gets
                    // length 10*100/40/100*400 = 100 and far end 40*100/40/100*400 = 400 pixels
                    // from origin.
                    barLength = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Width;
                    barStart = (float)Math.Abs(stackOffset) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Width;
                }
                // Taken before clipping, so a zero-length bar is not drawn but can still produce
                // hit and label entries.
                bool isZeroLength = barLength == 0f;
                BarSeries errorBars = series.GetErrorBars();
                // The error bar sits at the vertical middle of the bar. Below it moves to the
                // stacked far end while barStart still holds a distance from origin, not a
                // coordinate.
                PointF errorAnchor = new PointF(origin, barTop + barHeight / 2f);
                double plusAmount = 0d;
                double minusAmount = 0d;
                float plusLength = 0f;
                float minusLength = 0f;
                if (errorBars != null)
                {
                    // Custom amounts come per point and fall back to zero past the end of their
                    // lists. Fixed and percentage modes use the same amount both ways, with
                    // percentage taken as a share of |value|. Other modes leave both amounts zero.
                    switch (errorBars.GetValueType())
                    {
                        case LabelMode.Custom:
                            if (errorBars.GetPlusValues().Count > pointIndex)
                            {
                                plusAmount = errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex]);
                            }
                            else
                            {
                                plusAmount = 0d;
                            }
                            if (errorBars.GetMinusValues().Count > pointIndex)
                            {
                                minusAmount = errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex]);
                            }
                            else
                            {
                                minusAmount = 0d;
                            }
                            break;
                        case LabelMode.FixedValue:
                            plusAmount = errorBars.GetValue();
                            minusAmount = plusAmount;
                            break;
                        case LabelMode.Percentage:
                            plusAmount = errorBars.GetValue() * Math.Abs(value) / 100d;
                            minusAmount = plusAmount;
                            break;
                    }
                    // Error amounts go through the same percentage scaling as the bars, so they
                    // line up with the bar ends. A total of zero gives no error amount.
                    minusAmount = total != 0d ? minusAmount * 100d / total : 0d;
                    plusAmount = total != 0d ? plusAmount * 100d / total : 0d;
                    // Example: an amount of 25 percent with range 100 and width 400 gives a length
                    // of 100 pixels.
                    plusLength = (float)plusAmount / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Width;
                    minusLength = (float)minusAmount / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.Width;
                    // A reversed value axis flips which side of origin the positive bars lie on,
                    // so the anchor shift flips with it.
                    if (valueAxis.IsReversed())
                    {
                        if (value < 0d)
                        {
                            errorAnchor.X += barStart;
                        }
                        else
                        {
                            errorAnchor.X -= barStart;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            errorAnchor.X -= barStart;
                        }
                        else
                        {
                            errorAnchor.X += barStart;
                        }
                    }
                    errorBars.SetExtent(errorAnchor, plusLength, minusLength);
                }
                // barStart turns from a far-end distance into the left x coordinate. Continuing
                // the example with a non-reversed axis, a positive value and origin 50: 50 + 400 -
                // 100 = 350, so the bar spans 350 to 450.
                if (valueAxis.IsReversed())
                {
                    if (value >= 0d)
                    {
                        barStart = origin - barStart;
                    }
                    else
                    {
                        barStart = origin + barStart - barLength;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        barStart = origin + barStart - barLength;
                    }
                    else
                    {
                        barStart = origin - barStart;
                    }
                }
                RectangleF barRect = new RectangleF(barStart, barTop, barLength, barHeight);
                // Vertical clipping to the plot area, where the bottom allows one pixel of
                // overhang before trimming.
                if (barRect.Y < plotArea.Y)
                {
                    barRect.Height -= plotArea.Y - barRect.Y;
                    barRect.Y = plotArea.Y;
                }
                if (barRect.Bottom > plotArea.Bottom + 1)
                {
                    barRect.Height -= barRect.Bottom - plotArea.Bottom;
                }
                // Bars wholly outside the plot horizontally yield no entries at all. Only one side
                // is trimmed, and the left side is checked first.
                if (barRect.Right >= plotArea.X && barRect.Left <= plotArea.Right)
                {
                    if (barRect.X < plotArea.X)
                    {
                        barRect.Width -= plotArea.X - barRect.X;
                        barRect.X = plotArea.X;
                    }
                    else if (barRect.Right > plotArea.Right)
                    {
                        barRect.Width -= barRect.Right - plotArea.Right;
                    }
                    // A bar whose clipped height falls below about a third of its full height is
                    // dropped. Example: barHeight 20 needs a clipped height of at least 19/3 - 1,
                    // about 5.3.
                    if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
                    {
                        if (!isZeroLength)
                        {
                            DrawCell(context, point, barRect, chart.GetColorScheme(series.GetStyleName()).GetColor(seriesIndex), origin, valueAxis);
                        }
                        // The side follows the bar centre: a centre left of origin is the negative
                        // side, a zero value follows the axis direction, and everything else is
                        // positive.
                        bool isPositiveSide;
                        if (barRect.X + barRect.Width / 2f < origin)
                        {
                            isPositiveSide = false;
                        }
                        else if (value == 0d)
                        {
                            isPositiveSide = !valueAxis.IsReversed();
                        }
                        else
                        {
                            isPositiveSide = true;
                        }
                        object[] entry = new object[4];
                        entry[0] = seriesIndex;
                        entry[1] = pointIndex;
                        entry[2] = barRect;
                        entry[3] = isPositiveSide;
                        // Empty points are still drawn above but add no hit entry.
                        if (!point.IsEmpty())
                        {
                            result.Add(entry);
                        }
                        // Label rectangles are stored as rectangle and side pairs in one flat
                        // list.
                        if (series.HasDataLabels())
                        {
                            rects.Add(barRect);
                            rects.Add(isPositiveSide);
                        }
                    }
                }
            }
            AddLabelRects(context, series, ref labelGroups, rects);
        }
        return result;
    }

    /// <summary>
    /// Lays out label anchors for clustered bars, one per visible series per category. Date
    /// category axes go to ArrangeBars, which counts categories itself, so categoryCount only
    /// serves this path. baseValue is subtracted from each transformed point value to get the bar
    /// length.
    /// </summary>
    internal static void ArrangeSeries(RenderContext2 context, ChartModel4 chart, float origin, double baseValue, int categoryCount)
    {
        SeriesCollection seriesCollection = chart.GetSeries();
        int seriesCount = seriesCollection.Count;
        ChartSeries2 valueAxis = chart.GetValueAxis();
        ChartSeries2 categoryAxis = chart.GetCategoryAxis();
        if (categoryAxis.GetAxisType() == LabelPosition2.Date)
        {
            ArrangeBars(context, chart, origin, baseValue);
            return;
        }
        ArrayList labels = new ArrayList();
        float categoryHeight = chart.GetPlotBounds().GetHeight() / categoryCount;
        float barSize = chart.GetPlotBounds().ComputeBarSize(true, categoryCount, seriesCount);
        float top = chart.GetPlotBounds().GetTop();
        float gap = barSize * chart.GetGapWidth() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList visibleSeries = seriesCollection.GetVisibleSeries();
            for (int seriesPosition = 0; seriesPosition < visibleSeries.Count; seriesPosition++)
            {
                ChartModel3 series = (ChartModel3)visibleSeries[seriesPosition];
                int seriesIndex = series.GetIndex();
                // Offsets use the position among visible series, so hidden series leave no gap,
                // while entries keep the model's series index. Example: category 2, categoryHeight
                // 50, gap 10, barSize 20 and the second visible series give 100 + 5 + 20 = 125,
                // then bottom - 125.
                float offset = seriesPosition * barSize;
                float barTop = categoryHeight * category + gap / 2f + offset;
                barTop = chart.GetPlotBounds().GetBottom() - barTop;
                DataPointCollection2 points = series.GetPoints();
                int pointIndex = category;
                // On a reversed category axis, the lowest category slot shows the last point.
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint3 point = points.GetAt(pointIndex);
                // Missing, empty and hidden points are skipped, but their space stays reserved
                // because the offset depends only on position.
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }
                double value = valueAxis.Transform(point.GetValue());
                // length is signed, so values below baseValue extend the other way from origin. A
                // reversed value axis flips the sign again.
                float length = (float)(value - baseValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotBounds().GetWidth();
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }
                // Labels are laid out and the anchor computed from the same geometry. The anchor
                // is kept as {series index, point index, anchor} for the single DrawLabelList call
                // after all categories.
                LayoutSeriesLabels(context, point, chart, barTop, barSize, top, origin, length, double.NaN);
                PointF anchor = ComputeAnchorPoint(chart, barTop, barSize, top, origin, length);
                object[] entry = new object[3];
                entry[0] = seriesIndex;
                entry[1] = pointIndex;
                entry[2] = anchor;
                labels.Add(entry);
            }
        }
        DrawLabelList(context, chart, labels);
    }

    /// <summary>
    /// Date-axis form of ArrangeSeries. Slots cover every scale unit from the axis minimum to
    /// maximum inclusive, and each category goes into the slot its date falls in, so dates with no
    /// data leave empty slots.
    /// </summary>
    private static void ArrangeBars(RenderContext2 context, ChartModel4 chart, float origin, double baseValue)
    {
        SeriesCollection seriesCollection = chart.GetSeries();
        PlotBounds bounds = chart.GetPlotBounds();
        int seriesCount = seriesCollection.Count;
        ChartSeries2 valueAxis = chart.GetValueAxis();
        ChartSeries2 categoryAxis = chart.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        AxisScale2 scale = categoryAxis.GetScale();
        int slotCount = ChartRenderer4.GetDateDifference(scale, maximum, minimum, chart.IsDate1904()) + 1;
        float slotHeight = bounds.GetHeight() / slotCount;
        float barSize = chart.GetPlotBounds().ComputeBarSize(true, slotCount, seriesCount);
        float top = chart.GetPlotBounds().GetTop();
        float gap = barSize * chart.GetGapWidth() / 100f;
        ArrayList categories = AxisTickCalculator.FlattenNestedLists((IList)chart.GetSeries().GetCategories(), chart.IsDate1904());
        int categoryCount = categories.Count;
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            // When the category axis is reversed, the category value and the point are both read
            // from the mirrored index, so they stay paired. The slot is then mirrored too.
            int category = int.Parse(categories[categoryAxis.IsReversed() ? categoryCount - 1 - categoryIndex : categoryIndex].ToString());
            category = ChartRenderer4.TruncateDatePart(scale, category, chart.IsDate1904());
            int slot = ChartRenderer4.GetDateDifference(scale, category, (int)categoryAxis.GetMinimum(), chart.IsDate1904());
            if (categoryAxis.IsReversed())
            {
                slot = slotCount - 1 - slot;
            }
            float slotOffset = (float)(slotHeight * slot);
            float barTop = slotOffset + gap / 2f;
            // barTop starts one barSize beyond the slot's gap-adjusted edge because each series
            // subtracts barSize before use. The first visible series sits at bottom - slotOffset -
            // gap/2, and later ones step up by barSize each.
            barTop = chart.GetPlotBounds().GetBottom() - barTop + barSize;
            IList visibleSeries = seriesCollection.GetVisibleSeries();
            for (int seriesPosition = 0; seriesPosition < visibleSeries.Count; seriesPosition++)
            {
                ChartModel3 series = (ChartModel3)visibleSeries[seriesPosition];
                int seriesIndex = series.GetIndex();
                // This step runs before the skip check, so a skipped point still uses up its bar
                // position.
                barTop -= barSize;
                DataPointCollection2 points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint3 point = points.GetAt(pointIndex);
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }
                double value = valueAxis.Transform(point.GetValue());
                float length = (float)(value - baseValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotBounds().GetWidth();
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }
                LayoutSeriesLabels(context, point, chart, barTop, barSize, top, origin, length, double.NaN);
                PointF anchor = ComputeAnchorPoint(chart, barTop, barSize, top, origin, length);
                object[] entry = new object[3];
                entry[0] = seriesIndex;
                entry[1] = pointIndex;
                entry[2] = anchor;
                labels.Add(entry);
            }
        }
        DrawLabelList(context, chart, labels);
    }
}
