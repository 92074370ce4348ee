/*
 * Lays out the bars of a bar chart one category at a time. Each bar's top comes from the plot top
 * along the category axis, and its length comes from the value axis; both go to DrawBarLayers, and
 * each drawn point also records a label position for ApplyLabelBounds. LayoutOuterRing places
 * clustered bars side by side in each category, and LayoutInnerRing places one stacked bar per
 * category. When the category axis is time-aligned, each hands off to a variant (LayoutMiddleRing,
 * LayoutLabelRing) that positions categories by base-unit offset from the axis minimum instead of
 * by index. A layer state starting at 1 is passed by reference through DrawBarLayers across the
 * bars of one category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// Each bar starts at origin and runs a length proportional to crossValue minus the point's
    /// transformed value, so a point equal to crossValue draws with zero length.
    /// </summary>
    internal static void LayoutOuterRing(RenderContext context, ChartModel chart, float origin, double crossValue, int categoryCount)
    {
        DataSeries seriesData = chart.GetSeriesData();
        int seriesCount = seriesData.Count;
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        // Time-aligned categories are placed by base unit, so LayoutMiddleRing works out its own
        // category count and does not use categoryCount.
        if (categoryAxis.GetCategoryType() == AlignMode.Time)
        {
            LayoutMiddleRing(context, chart, origin, crossValue);
            return;
        }
        ArrayList labelRows = new ArrayList();
        // Each category gets an equal share, e.g. a length of 300 over 5 categories gives 60. The
        // bar size is requested with the series count so the clustered bars share that span.
        float categorySpan = chart.GetPlotArea().GetCategoryLength() / categoryCount;
        float barSize = chart.GetPlotArea().GetCategoryLength(false, categoryCount, seriesCount);
        float depth = chart.GetPlotArea().GetDepth();
        // The gap is a percentage of one bar, e.g. barSize 20 and gap width 150 give 30, so bars
        // start 15 into their category.
        float gap = barSize * chart.GetGapWidth() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            int slot = category;
            // With rotation above 180 categories are visited last to first, but top still uses
            // slot, so only the drawing order changes, not where bars land.
            if (chart.GetRotation() > 180)
            {
                slot = categoryCount - 1 - category;
            }
            IList visibleSeries = seriesData.GetVisibleSeries();
            double layerState = 1d;
            for (int index = 0; index < visibleSeries.Count; index++)
            {
                int position = index;
                // Offset is computed from position too, so each series keeps its own lane and the
                // reversal only changes which bar is drawn first.
                if (chart.GetRotation() > 180)
                {
                    position = visibleSeries.Count - 1 - index;
                }
                DataSeries2 series = (DataSeries2)visibleSeries[position];
                int seriesIndex = series.GetIndex();
                float offset = position * barSize;
                // Example: span 60, gap 30, barSize 20, slot 2 and position 1 give 120 + 15 + 20 =
                // 155 below the plot top.
                float top = categorySpan * slot + gap / 2f + offset;
                top = chart.GetPlotArea().GetTop() + top;
                ItemCollection points = series.GetPoints();
                int pointIndex = slot;
                // A reversed category axis reads the mirrored point, e.g. with 5 categories slot 0
                // shows point 4.
                if (categoryAxis.IsReverseOrder())
                {
                    pointIndex = categoryCount - 1 - slot;
                }
                DataPoint3 point = points.GetPoint(pointIndex);
                // A missing, empty or hidden point gets no bar and no label row, and its lane
                // stays empty because offsets do not close up.
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }
                // Length is the distance from crossValue to the value as a fraction of the axis
                // range times the plot's value length. For example, cross 0, value 25, axis 0..100
                // and length 400 give -100; a reversed axis flips the sign.
                double actualValue = valueAxis.TransformValue(point.GetValue());
                float length = (float)(crossValue - actualValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetValueLength();
                if (valueAxis.IsReverseOrder())
                {
                    length = -length;
                }
                // Clustered bars pass NaN as the stack end, and layerState is shared across the
                // bars of this category only.
                DrawBarLayers(context, point, chart, top, barSize, depth, origin, length, double.NaN, ref layerState);
                PointF labelPosition = FindFreePosition(chart, top, barSize, origin, length);
                // Row layout read by ApplyLabelBounds: series index, point index, label PointF.
                object[] row = new object[3];
                row[0] = seriesIndex;
                row[1] = pointIndex;
                row[2] = labelPosition;
                labelRows.Add(row);
            }
        }
        // Label rows for every category are applied in one pass after all bars are drawn.
        ApplyLabelBounds(context, chart, labelRows);
    }

    /// <summary>
    /// Categories are the distinct base-unit values of the series' category values, each placed at
    /// its unit offset from the axis minimum, so time units with no data leave empty space.
    /// </summary>
    private static void LayoutMiddleRing(RenderContext context, ChartModel chart, float origin, double crossValue)
    {
        DataSeries seriesData = chart.GetSeriesData();
        int seriesCount = seriesData.Count;
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        ArrayList labelRows = new ArrayList();
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        ValueRange dateRange = categoryAxis.GetDateRange();
        // The +1 counts both ends of the axis range, e.g. a minimum and maximum three units apart
        // give four slots. Span and bar size follow these slots, not the number of categories.
        int unitCount = ScaleMath.CountUnits(dateRange, maximum, minimum, chart.GetBaseUnit()) + 1;
        float categorySpan = chart.GetPlotArea().GetCategoryLength() / unitCount;
        float barSize = chart.GetPlotArea().GetCategoryLength(false, unitCount, seriesCount);
        float depth = chart.GetPlotArea().GetDepth();
        float gap = barSize * chart.GetGapWidth() / 100f;
        ArrayList categories = ListHelper.GetDistinctUnits((IList)chart.GetSeriesData().GetCategoryValues(), chart.GetBaseUnit());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++)
        {
            int slot = category;
            if (chart.GetRotation() > 180)
            {
                slot = categoryCount - 1 - category;
            }
            // Each category must print as an integer or int.Parse throws; the unit is aligned to
            // the base unit before its offset from the axis minimum is counted.
            int unit = int.Parse(categories[slot].ToString());
            unit = ScaleMath.AlignToUnit(dateRange, unit, chart.GetBaseUnit());
            int unitOffset = ScaleMath.CountUnits(dateRange, unit, (int)categoryAxis.GetMinimum(), chart.GetBaseUnit());
            // The half gap is added here once, so each series then adds only its lane offset.
            float categoryTop = (float)(categorySpan * unitOffset);
            categoryTop += chart.GetPlotArea().GetTop() + gap / 2f;
            IList visibleSeries = seriesData.GetVisibleSeries();
            double layerState = 1d;
            for (int index = 0; index < visibleSeries.Count; index++)
            {
                int position = index;
                if (chart.GetRotation() > 180)
                {
                    position = visibleSeries.Count - 1 - index;
                }
                DataSeries2 series = (DataSeries2)visibleSeries[position];
                int seriesIndex = series.GetIndex();
                float offset = position * barSize;
                float top = categoryTop + offset;
                ItemCollection points = series.GetPoints();
                // Points are looked up by the category's index in the distinct list, not by its
                // unit offset, so each series' points must follow that list's order.
                int pointIndex = slot;
                if (categoryAxis.IsReverseOrder())
                {
                    pointIndex = categoryCount - 1 - slot;
                }
                DataPoint3 point = points.GetPoint(pointIndex);
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }
                double actualValue = valueAxis.TransformValue(point.GetValue());
                float length = (float)(crossValue - actualValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetValueLength();
                if (valueAxis.IsReverseOrder())
                {
                    length = -length;
                }
                DrawBarLayers(context, point, chart, top, barSize, depth, origin, length, double.NaN, ref layerState);
                PointF labelPosition = FindFreePosition(chart, top, barSize, origin, length);
                object[] row = new object[3];
                row[0] = seriesIndex;
                row[1] = pointIndex;
                row[2] = labelPosition;
                labelRows.Add(row);
            }
        }
        ApplyLabelBounds(context, chart, labelRows);
    }

    /// <summary>
    /// Stacked layout: each category has one bar slot, sized for a single series, that holds every
    /// visible series end to end.
    /// </summary>
    internal static void LayoutInnerRing(RenderContext context, ChartModel chart, double crossValue, int categoryCount)
    {
        DataSeries seriesData = chart.GetSeriesData();
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        float origin;
        // The origin is measured back from the plot's right edge by the minimum's share of the
        // axis range, or the maximum's when reversed. For example, axis -20..80 with value length
        // 400 gives right minus 80.
        if (chart.GetValueAxis().IsReverseOrder())
        {
            origin = chart.GetPlotArea().GetRight() - (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetValueLength();
        }
        else
        {
            origin = chart.GetPlotArea().GetRight() - (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetValueLength();
        }
        // The origin worked out above is handed to the time-axis variant.
        if (categoryAxis.GetCategoryType() == AlignMode.Time)
        {
            LayoutLabelRing(context, chart, origin, crossValue);
            return;
        }
        ArrayList labelRows = new ArrayList();
        float categorySpan = chart.GetPlotArea().GetCategoryLength() / categoryCount;
        float barSize = chart.GetPlotArea().GetCategoryLength(false, categoryCount, 1);
        float depth = chart.GetPlotArea().GetDepth();
        float gap = barSize * chart.GetGapWidth() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            int slot = category;
            if (chart.GetRotation() > 180)
            {
                slot = categoryCount - 1 - category;
            }
            // There is no series offset, so all series of a category share this top.
            float top = chart.GetPlotArea().GetTop() + categorySpan * slot + gap / 2f;
            // Bars are gathered per category so they can be reordered before drawing.
            ArrayList stackedItems = new ArrayList();
            IList visibleSeries = seriesData.GetVisibleSeries();
            for (int position = 0; position < visibleSeries.Count; position++)
            {
                DataSeries2 series = (DataSeries2)visibleSeries[position];
                int seriesIndex = series.GetIndex();
                ItemCollection points = series.GetPoints();
                int pointIndex = slot;
                if (categoryAxis.IsReverseOrder())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint3 point = points.GetPoint(pointIndex);
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }
                double value = point.GetValue();
                double stackEnd;
                // GetStackRange adjusts value and supplies stackEnd from the visible series and
                // this position. When it returns false the point gets neither a bar nor a label.
                if (!MathUtil2.GetStackRange(ref value, out stackEnd, visibleSeries, position, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }
                // Both ends use the same pixel scale. The bar start shifts from origin by their
                // difference, added on a reversed axis and subtracted otherwise, where startLength
                // is also negated so the bar extends the other way.
                float startLength = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetValueLength();
                float endLength = (float)stackEnd / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetValueLength();
                float barStart;
                if (valueAxis.IsReverseOrder())
                {
                    barStart = origin + (endLength - startLength);
                }
                else
                {
                    barStart = origin - (endLength - startLength);
                    startLength = -startLength;
                }
                // Item layout: point, top, bar start, length, stack end. The draw loop unboxes
                // these as float, float, float and double, so changing any of these types breaks
                // those casts.
                object[] item = new object[5];
                item[0] = point;
                item[1] = top;
                item[2] = barStart;
                item[3] = startLength;
                item[4] = stackEnd;
                // InsertItemByRange places the item by value and axis, and that order, not series
                // order, becomes the drawing order below.
                InsertItemByRange(value, item, stackedItems, valueAxis);
                // The label position is computed from the item as it is built, so label rows stay
                // in series order.
                PointF labelPosition = FindPositionWithGap(chart, top, barSize, depth, barStart, startLength);
                object[] row = new object[3];
                row[0] = seriesIndex;
                row[1] = pointIndex;
                row[2] = labelPosition;
                labelRows.Add(row);
            }
            // Drawing starts only after every series of the category is collected, with layerState
            // restarting at 1.
            double layerState = 1d;
            for (int itemIndex = 0; itemIndex < stackedItems.Count; itemIndex++)
            {
                object[] item = (object[])stackedItems[itemIndex];
                DataPoint3 point = (DataPoint3)item[0];
                DrawBarLayers(context, point, chart, (float)item[1], barSize, depth, (float)item[2], (float)item[3], (double)item[4], ref layerState);
            }
            stackedItems.Clear();
            // Labels are applied and cleared for each category, unlike the clustered layouts,
            // which apply them once.
            ApplyLabelBounds(context, chart, labelRows);
            labelRows.Clear();
        }
    }

    /// <summary>
    /// Same stacking as LayoutInnerRing, but each category is placed at its base-unit offset from
    /// the axis minimum, with slots counted over the whole time range.
    /// </summary>
    private static void LayoutLabelRing(RenderContext context, ChartModel chart, float origin, double crossValue)
    {
        DataSeries seriesData = chart.GetSeriesData();
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        ArrayList labelRows = new ArrayList();
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        ValueRange dateRange = categoryAxis.GetDateRange();
        int unitCount = ScaleMath.CountUnits(dateRange, maximum, minimum, chart.GetBaseUnit()) + 1;
        float categorySpan = chart.GetPlotArea().GetCategoryLength() / unitCount;
        float barSize = chart.GetPlotArea().GetCategoryLength(false, unitCount, 1);
        float depth = chart.GetPlotArea().GetDepth();
        float gap = barSize * chart.GetGapWidth() / 100f;
        ArrayList categories = ListHelper.GetDistinctUnits((IList)chart.GetSeriesData().GetCategoryValues(), chart.GetBaseUnit());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++)
        {
            int slot = category;
            if (chart.GetRotation() > 180)
            {
                slot = categoryCount - 1 - category;
            }
            // Each category must print as an integer or int.Parse throws; alignment comes before
            // counting the offset.
            int unit = int.Parse(categories[slot].ToString());
            unit = ScaleMath.AlignToUnit(dateRange, unit, chart.GetBaseUnit());
            int unitOffset = ScaleMath.CountUnits(dateRange, unit, (int)categoryAxis.GetMinimum(), chart.GetBaseUnit());
            float offset = (float)(categorySpan * unitOffset);
            float top = chart.GetPlotArea().GetTop() + gap / 2f + offset;
            ArrayList stackedItems = new ArrayList();
            IList visibleSeries = seriesData.GetVisibleSeries();
            for (int position = 0; position < visibleSeries.Count; position++)
            {
                DataSeries2 series = (DataSeries2)visibleSeries[position];
                int seriesIndex = series.GetIndex();
                ItemCollection points = series.GetPoints();
                // As in LayoutMiddleRing, the point index is the category's index in the distinct
                // list, not its unit offset.
                int pointIndex = slot;
                if (categoryAxis.IsReverseOrder())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint3 point = points.GetPoint(pointIndex);
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }
                double value = point.GetValue();
                double stackEnd;
                if (!MathUtil2.GetStackRange(ref value, out stackEnd, visibleSeries, position, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }
                float startLength = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetValueLength();
                float endLength = (float)stackEnd / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetPlotArea().GetValueLength();
                float barStart;
                if (valueAxis.IsReverseOrder())
                {
                    barStart = origin + (endLength - startLength);
                }
                else
                {
                    barStart = origin - (endLength - startLength);
                    startLength = -startLength;
                }
                object[] item = new object[5];
                item[0] = point;
                item[1] = top;
                item[2] = barStart;
                item[3] = startLength;
                item[4] = stackEnd;
                InsertItemByRange(value, item, stackedItems, valueAxis);
                PointF labelPosition = FindPositionWithGap(chart, top, barSize, depth, barStart, startLength);
                object[] row = new object[3];
                row[0] = seriesIndex;
                row[1] = pointIndex;
                row[2] = labelPosition;
                labelRows.Add(row);
            }
            // Bars are drawn in the order InsertItemByRange left them, sharing one layerState per
            // category.
            double layerState = 1d;
            for (int itemIndex = 0; itemIndex < stackedItems.Count; itemIndex++)
            {
                object[] item = (object[])stackedItems[itemIndex];
                DataPoint3 point = (DataPoint3)item[0];
                DrawBarLayers(context, point, chart, (float)item[1], barSize, depth, (float)item[2], (float)item[3], (double)item[4], ref layerState);
            }
            stackedItems.Clear();
            ApplyLabelBounds(context, chart, labelRows);
            labelRows.Clear();
        }
    }
}
