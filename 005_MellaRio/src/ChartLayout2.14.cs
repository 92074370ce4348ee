/*
 * Lays out and draws the bars of a 3D bar chart, one category at a time, and records where each
 * bar's data label should sit. Two entry methods cover the chart types. BuildSeriesLabels places
 * one bar per visible series side by side in each category slot. BuildStackedLabels piles the
 * series into a single column per slot. When the category axis type is LabelPosition2.Date, each
 * entry method hands off to a date variant that places each category by its distance in date units
 * from the axis minimum. Every bar goes through DrawBar, and each label anchor is stored as
 * {series index, point index, PointF} before PositionLabels receives the list.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Draws side-by-side bars measured from baseValue, and gathers all label anchors so one
    /// PositionLabels call handles them. categoryCount is not used on the date path, which works
    /// out its own slot count.
    /// </summary>
    internal static void BuildSeriesLabels(RenderContext2 context, ChartModel4 chart, float depthOffset, double baseValue, int categoryCount)
    {
        SeriesCollection seriesCollection = chart.GetSeriesCollection();
        int seriesCount = seriesCollection.Count;
        ChartSeries2 valueAxis = chart.GetValueAxis();
        ChartSeries2 categoryAxis = chart.GetCategoryAxis();
        // The date path takes baseValue but not categoryCount.
        if (categoryAxis.GetAxisType() == LabelPosition2.Date)
        {
            BuildColumnLabels(context, chart, depthOffset, baseValue);
            return;
        }

        ArrayList labels = new ArrayList();
        var plotArea = chart.GetPlotArea();
        // Each category gets an equal share of the category span. For example, a span of 400 over
        // 4 categories gives slots 100 wide.
        float categorySize = plotArea.GetCategorySpan() / categoryCount;
        float barWidth = plotArea.GetBarWidth(false, categoryCount, seriesCount);
        float depth = plotArea.GetDepth();
        // The gap is a percentage of one bar width. With a bar width of 20 and a gap width of 150,
        // gap is 30, and half of it pads the start of each slot.
        float gap = barWidth * chart.GetGapWidth() / 100f;
        // The same scale is passed by ref to every DrawBar call in this method and is never reset
        // between categories, so any change DrawBar makes carries over to later bars.
        double scale = 1d;
        for (int category = 0; category < categoryCount; category++)
        {
            // When rotation is above 180, both categories and series are visited in reverse. Only
            // the drawing order changes; each bar's computed position stays the same for its slot.
            int categoryIndex = chart.GetRotation() <= 180 ? category : categoryCount - 1 - category;
            IList visibleSeries = seriesCollection.GetVisibleSeries();
            for (int seriesNumber = 0; seriesNumber < visibleSeries.Count; seriesNumber++)
            {
                int seriesPosition = chart.GetRotation() <= 180 ? seriesNumber : visibleSeries.Count - 1 - seriesNumber;
                ChartModel3 series = (ChartModel3)visibleSeries[seriesPosition];
                int seriesIndex = series.GetIndex();
                float seriesOffset = seriesPosition * barWidth;
                // For the example above, series position 1 in category 2 lands at 200 + 15 + 20 =
                // 235 past the plot start.
                float position = categorySize * categoryIndex + gap / 2f + seriesOffset;
                position = plotArea.GetStart() + position;
                DataPointCollection2 points = series.GetPoints();
                // A reversed category axis mirrors which data point fills a slot, so index 0 of 4
                // reads point 3.
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - categoryIndex;
                }

                DataPoint3 point = points.GetAt(pointIndex);
                // Null, empty and hidden points add neither a bar nor a label.
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }

                double value = valueAxis.TransformValue(point.GetValue());
                // Length is the scaled distance from baseValue to the transformed value. With base
                // 0, value 50, axis 0 to 100 and a value span of 200, length is (0 - 50) / 100 *
                // 200 = -100.
                float length = (float)(baseValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetValueSpan();
                // A reversed value axis flips the direction in which the bar extends.
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }

                DrawBar(context, point, chart, position, barWidth, depth, depthOffset, length, double.NaN, ref scale);
                // The label anchor is computed from the same position, width, depth offset and
                // length as the bar just drawn.
                PointF labelPoint = ComputeArcPoint(chart, position, barWidth, depthOffset, length);
                labels.Add(new object[] { seriesIndex, pointIndex, labelPoint });
            }
        }

        PositionLabels(context, chart, labels);
    }

    /// <summary>
    /// Date-axis form of BuildSeriesLabels. It iterates the actual category values, but slot width
    /// comes from the full date range, so empty dates leave empty slots.
    /// </summary>
    private static void BuildColumnLabels(RenderContext2 context, ChartModel4 chart, float depthOffset, double baseValue)
    {
        SeriesCollection seriesCollection = chart.GetSeriesCollection();
        int seriesCount = seriesCollection.Count;
        ChartSeries2 valueAxis = chart.GetValueAxis();
        ChartSeries2 categoryAxis = chart.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        AxisScale2 baseUnit = categoryAxis.GetBaseUnit();
        // The slot count is the number of base units between the axis minimum and maximum,
        // inclusive. For example, a minimum of 100 and a maximum of 106 in days gives 7 slots.
        int categoryCount = ChartRenderer4.GetDateDifference(baseUnit, maximum, minimum, chart.IsDate1904()) + 1;
        var plotArea = chart.GetPlotArea();
        float categorySize = plotArea.GetCategorySpan() / categoryCount;
        float barWidth = plotArea.GetBarWidth(false, categoryCount, seriesCount);
        float depth = plotArea.GetDepth();
        float gap = barWidth * chart.GetGapWidth() / 100f;
        // Categories are flattened into a single list, and each item must print as an integer
        // because int.Parse throws otherwise.
        ArrayList categories = AxisTickCalculator.FlattenNestedLists((IList)chart.GetSeriesCollection().GetCategories(), chart.IsDate1904());
        int categoriesCount = categories.Count;
        for (int category = 0; category < categoriesCount; category++)
        {
            int categoryIndex = chart.GetRotation() <= 180 ? category : categoriesCount - 1 - category;
            // The same mirrored index selects the category date here and the data point further
            // down, so each point is placed by its own date.
            int date = int.Parse(categories[categoryAxis.IsReversed() ? categoriesCount - 1 - categoryIndex : categoryIndex].ToString());
            date = ChartRenderer4.TruncateDatePart(baseUnit, date, chart.IsDate1904());
            // dateOffset is the slot number. Date 104 with minimum 100 gives slot 4, which becomes
            // 7 - 1 - 4 = 2 on a reversed axis.
            int dateOffset = ChartRenderer4.GetDateDifference(baseUnit, date, (int)categoryAxis.GetMinimum(), chart.IsDate1904());
            if (categoryAxis.IsReversed())
            {
                // A reversed axis reads the mirrored point's date and mirrors its slot over the
                // number of date slots.
                dateOffset = categoryCount - 1 - dateOffset;
            }
            // Unlike the non-date path, the slot comes from the date offset and not from the loop
            // index.
            float categoryStart = (float)(categorySize * dateOffset);
            categoryStart += plotArea.GetStart() + gap / 2f;
            IList visibleSeries = seriesCollection.GetVisibleSeries();
            // Here scale restarts at 1 for each category, unlike BuildSeriesLabels.
            double scale = 1d;
            for (int seriesNumber = 0; seriesNumber < visibleSeries.Count; seriesNumber++)
            {
                int seriesPosition = chart.GetRotation() <= 180 ? seriesNumber : visibleSeries.Count - 1 - seriesNumber;
                ChartModel3 series = (ChartModel3)visibleSeries[seriesPosition];
                int seriesIndex = series.GetIndex();
                float seriesOffset = seriesPosition * barWidth;
                float position = categoryStart + seriesOffset;
                DataPointCollection2 points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoriesCount - 1 - categoryIndex;
                }

                DataPoint3 point = points.GetAt(pointIndex);
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }

                double value = valueAxis.TransformValue(point.GetValue());
                float length = (float)(baseValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetValueSpan();
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }

                DrawBar(context, point, chart, position, barWidth, depth, depthOffset, length, double.NaN, ref scale);
                PointF labelPoint = ComputeArcPoint(chart, position, barWidth, depthOffset, length);
                labels.Add(new object[] { seriesIndex, pointIndex, labelPoint });
            }
        }

        PositionLabels(context, chart, labels);
    }

    /// <summary>
    /// Draws stacked bars. Every visible series of a category shares one column, and labels are
    /// positioned category by category.
    /// </summary>
    internal static void BuildStackedLabels(RenderContext2 context, ChartModel4 chart, double depthOffset, int categoryCount)
    {
        SeriesCollection seriesCollection = chart.GetSeriesCollection();
        ChartSeries2 valueAxis = chart.GetValueAxis();
        ChartSeries2 categoryAxis = chart.GetCategoryAxis();
        // origin is where the value zero falls on screen. For a minimum of -20, a maximum of 80
        // and a span of 200, it is the plot origin minus |-20 / 100| * 200 = 40.
        float origin = 0f;
        if (!valueAxis.IsReversed())
        {
            origin = chart.GetPlotArea().GetOrigin() - (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetValueSpan();
        }
        else
        {
            // On a reversed value axis, the maximum takes the minimum's role in locating zero.
            origin = chart.GetPlotArea().GetOrigin() - (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetPlotArea().GetValueSpan();
        }

        // The date path receives the computed origin instead of categoryCount.
        if (categoryAxis.GetAxisType() == LabelPosition2.Date)
        {
            BuildClusteredLabels(context, chart, origin, depthOffset);
            return;
        }

        ArrayList labels = new ArrayList();
        var plotArea = chart.GetPlotArea();
        float categorySize = plotArea.GetCategorySpan() / categoryCount;
        // The series count passed is 1 because all series share one bar width within the slot.
        float barWidth = plotArea.GetBarWidth(false, categoryCount, 1);
        float depth = plotArea.GetDepth();
        float gap = barWidth * chart.GetGapWidth() / 100f;
        for (int category = 0; category < categoryCount; category++)
        {
            int categoryIndex = chart.GetRotation() <= 180 ? category : categoryCount - 1 - category;
            // Every series in a category starts from the same horizontal position.
            float position = plotArea.GetStart() + categorySize * categoryIndex + gap / 2f;
            // Bars for this category are collected here first and drawn only after every series
            // has been visited.
            ArrayList stack = new ArrayList();
            IList visibleSeries = seriesCollection.GetVisibleSeries();
            for (int seriesNumber = 0; seriesNumber < visibleSeries.Count; seriesNumber++)
            {
                ChartModel3 series = (ChartModel3)visibleSeries[seriesNumber];
                int seriesIndex = series.GetIndex();
                DataPointCollection2 points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint3 point = points.GetAt(pointIndex);
                // Series order is not reversed by rotation in stacked charts; seriesPosition is
                // the plain index into visibleSeries.
                int seriesPosition = seriesNumber;
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }

                double value = point.GetValue();
                double stackedValue;
                // TryGetStackedRange gets the visible series, this series' position, the point
                // index and the axis limits. It can rewrite value through ref and sets
                // stackedValue, and a false result drops the point entirely.
                bool hasRange = MathHelper.TryGetStackedRange(ref value, out stackedValue, visibleSeries, seriesPosition, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum());
                if (!hasRange)
                {
                    continue;
                }

                // Both values are scaled by the same factor of value span over axis range.
                float length = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetValueSpan();
                float stackedLength = (float)stackedValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetValueSpan();
                float barStart;
                if (!valueAxis.IsReversed())
                {
                    // stackedLength - length is the segment's offset from origin. With value 30,
                    // stackedValue 50, range 100 and span 200, length is 60 and stackedLength is
                    // 100, so barStart is origin - 40 and length becomes -60.
                    barStart = origin - (stackedLength - length);
                    length = -length;
                }
                else
                {
                    barStart = origin + (stackedLength - length);
                }

                // The loop below unboxes these slots with fixed types: float position, float
                // barStart, float length and double stackedValue. Changing any of their types
                // would make that unboxing throw.
                object[] entry = new object[] { point, position, barStart, length, stackedValue };
                // InsertItemSorted chooses each entry's place in the draw order from value and the
                // value axis, so the draw order need not follow the series order.
                InsertItemSorted(value, entry, stack, valueAxis);
                // Label anchors use the segment's start and length, and the depth instead of the
                // depth offset.
                PointF labelPoint = ComputeOffsetArcPoint(chart, position, barWidth, depth, barStart, length);
                labels.Add(new object[] { seriesIndex, pointIndex, labelPoint });
            }

            // scale restarts at 1 for each category's stack.
            double scale = 1d;
            // Bars are drawn in stack order after every series of the category has been processed.
            for (int entryIndex = 0; entryIndex < stack.Count; entryIndex++)
            {
                object[] entry = (object[])stack[entryIndex];
                DataPoint3 stackedPoint = (DataPoint3)entry[0];
                DrawBar(context, stackedPoint, chart, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4], ref scale);
            }

            stack.Clear();
            // Labels are positioned per category, after that category's bars are drawn, and the
            // list is then emptied so the next category starts fresh.
            PositionLabels(context, chart, labels);
            labels.Clear();
        }
    }

    /// <summary>
    /// Date-axis form of BuildStackedLabels. It uses the same slot and mirroring rules as
    /// BuildColumnLabels and the same stacking as BuildStackedLabels, with origin supplied by the
    /// caller.
    /// </summary>
    private static void BuildClusteredLabels(RenderContext2 context, ChartModel4 chart, float origin, double depthOffset)
    {
        SeriesCollection seriesCollection = chart.GetSeriesCollection();
        ChartSeries2 valueAxis = chart.GetValueAxis();
        ChartSeries2 categoryAxis = chart.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        AxisScale2 baseUnit = categoryAxis.GetBaseUnit();
        // The slot count spans the full axis date range, inclusive, while the loop below visits
        // only the categories that exist.
        int categoryCount = ChartRenderer4.GetDateDifference(baseUnit, maximum, minimum, chart.IsDate1904()) + 1;
        var plotArea = chart.GetPlotArea();
        float categorySize = plotArea.GetCategorySpan() / categoryCount;
        float barWidth = plotArea.GetBarWidth(false, categoryCount, 1);
        float depth = plotArea.GetDepth();
        float gap = barWidth * chart.GetGapWidth() / 100f;
        ArrayList categories = AxisTickCalculator.FlattenNestedLists((IList)chart.GetSeriesCollection().GetCategories(), chart.IsDate1904());
        int categoriesCount = categories.Count;
        for (int category = 0; category < categoriesCount; category++)
        {
            int categoryIndex = chart.GetRotation() <= 180 ? category : categoriesCount - 1 - category;
            int date = int.Parse(categories[categoryAxis.IsReversed() ? categoriesCount - 1 - categoryIndex : categoryIndex].ToString());
            date = ChartRenderer4.TruncateDatePart(baseUnit, date, chart.IsDate1904());
            int dateOffset = ChartRenderer4.GetDateDifference(baseUnit, date, (int)categoryAxis.GetMinimum(), chart.IsDate1904());
            if (categoryAxis.IsReversed())
            {
                dateOffset = categoryCount - 1 - dateOffset;
            }
            // A slot is placed by its date offset from the axis minimum, not by its position in
            // the category list.
            float categoryOffset = (float)(categorySize * dateOffset);
            float position = plotArea.GetStart() + gap / 2f + categoryOffset;
            ArrayList stack = new ArrayList();
            IList visibleSeries = seriesCollection.GetVisibleSeries();
            for (int seriesNumber = 0; seriesNumber < visibleSeries.Count; seriesNumber++)
            {
                ChartModel3 series = (ChartModel3)visibleSeries[seriesNumber];
                int seriesIndex = series.GetIndex();
                DataPointCollection2 points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoriesCount - 1 - pointIndex;
                }

                DataPoint3 point = points.GetAt(pointIndex);
                int seriesPosition = seriesNumber;
                if (point == null || point.IsEmpty() || point.IsHidden())
                {
                    continue;
                }

                double value = point.GetValue();
                double stackedValue;
                bool hasRange = MathHelper.TryGetStackedRange(ref value, out stackedValue, visibleSeries, seriesPosition, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum());
                if (!hasRange)
                {
                    continue;
                }

                // The lengths and segment starts follow the same formulas as in
                // BuildStackedLabels, so a change to one should be mirrored in the other.
                float length = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetValueSpan();
                float stackedLength = (float)stackedValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotArea.GetValueSpan();
                float barStart;
                if (!valueAxis.IsReversed())
                {
                    barStart = origin - (stackedLength - length);
                    length = -length;
                }
                else
                {
                    barStart = origin + (stackedLength - length);
                }

                // The boxed types must match the unboxing casts in the draw loop.
                object[] entry = new object[] { point, position, barStart, length, stackedValue };
                InsertItemSorted(value, entry, stack, valueAxis);
                PointF labelPoint = ComputeOffsetArcPoint(chart, position, barWidth, depth, barStart, length);
                labels.Add(new object[] { seriesIndex, pointIndex, labelPoint });
            }

            // Each date slot's stack is drawn with its own scale, which starts at 1.
            double scale = 1d;
            for (int entryIndex = 0; entryIndex < stack.Count; entryIndex++)
            {
                object[] entry = (object[])stack[entryIndex];
                DataPoint3 stackedPoint = (DataPoint3)entry[0];
                DrawBar(context, stackedPoint, chart, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4], ref scale);
            }

            stack.Clear();
            // Labels for each date slot are positioned and then cleared before the next slot.
            PositionLabels(context, chart, labels);
            labels.Clear();
        }
    }
}
