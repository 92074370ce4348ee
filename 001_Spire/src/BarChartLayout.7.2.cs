/*
 * Lays out and draws horizontal bars for a chart in three forms: clustered bars (ArrangeRows),
 * stacked bars (ArrangeStacks) and bars stacked to a share of each category's total
 * (ArrangeCells). Each entry point first checks for a date category axis. ArrangeRows hands that
 * case to ArrangeColumns, ArrangeStacks to ArrangeBands, and ArrangeCells to PlaceLabels.
 * Otherwise it splits the block's height into one slot per category, measured upward from the
 * block bottom, and turns each point's value into a pixel length across the block width. Stacked
 * variants gather a row's segments through InsertCandidate and draw them only after every series
 * in that row is seen. Every variant collects {seriesIndex, pointIndex, anchor} arrays and passes
 * them to DrawLabels once, at the end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// 绘制柱形图
    /// </summary>
    internal static void ArrangeRows(RenderContext2 graph, ChartModel2 chart, float origin, double crossValue, int rowsCount)
    {
        ChartBuilder seriesSet = chart.GetSeriesSet();
        int seriesCount = seriesSet.Count;
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        // A date category axis spaces bars by calendar unit instead of one slot per category, so
        // the date variant takes over and this method stops.
        if (categoryAxis.GetAxisType() == AxisPosition.Date)
        {
            ArrangeColumns(graph, chart, origin, crossValue);
            return;
        }

        ArrayList labels = new ArrayList();
        // Each of the rowsCount categories gets an equal slice of the block height.
        float rowHeight = chart.GetBlockStyle().GetHeight() / rowsCount;
        // The series count is passed so that all bars of one category fit side by side inside a
        // slice.
        float barSize = chart.GetBlockStyle().GetBarSize(true, rowsCount, seriesCount);
        float barOffset = chart.GetBlockStyle().GetBarOffset();
        // The gap is GapWidth percent of one bar. With barSize 20 and gap width 150 it is 30, and
        // half of it (15) comes before the first bar of the row.
        float gap = barSize * chart.GetGapWidth() / 100f;
        for (int row = 0; row < rowsCount; row++)
        {
            // When the category axis is reversed, the series order is flipped as well, so the bars
            // inside a cluster swap sides together with the categories.
            ArrayList seriesList = seriesSet.GetSeriesList();
            if (categoryAxis.IsReversed())
            {
                seriesList.Reverse();
            }
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
            {
                ChartSeries3 series = (ChartSeries3)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                // Each series is pushed one bar size further along the row. With bottom 400,
                // rowHeight 50, gap 30, barSize 20, row 1 and seriesPosition 2, the offset is 50 +
                // 15 + 40 = 105, so the bar's y is 295.
                float shift = seriesPosition * barSize;
                float position = rowHeight * row + gap / 2f + shift;
                position = chart.GetBlockStyle().GetBottom() - position;
                PointCollection points = series.GetPoints();
                // On a reversed category axis, row 0 shows the last point. With rowsCount 5, row 0
                // reads point 4.
                int pointIndex = row;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = rowsCount - 1 - pointIndex;
                }
                DataPoint3 point = points.GetPoint(pointIndex);
                // A missing or blank point leaves its place in the cluster empty and gets no
                // label.
                if (point == null || point.IsBlank())
                {
                    continue;
                }
                // The length is the distance from the cross value as a fraction of the axis range,
                // times the block width. With axis 0 to 100, crossValue 0, value 25 and width 400,
                // the length is 100 px. Values below the cross value give negative lengths.
                double value = valueAxis.TransformValue(point.GetValue());
                float length = (float)(value - crossValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetBlockStyle().GetWidth();
                // A reversed value axis makes the bar grow the other way from the origin.
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }
                // NaN goes in the last slot because clustered bars have no stacked end value. The
                // stacked variants pass endValue there.
                PlaceSegment(graph, point, chart, position, barSize, barOffset, origin, length, double.NaN);
                PointF anchor = ComputeLabelPoint(chart, position, barSize, barOffset, origin, length);
                // Each label record holds the series index, the point index and the anchor.
                // DrawLabels reads them after every bar is placed.
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchor;
                labels.Add(label);
            }
        }
        DrawLabels(graph, chart, labels);
    }

    /// <summary>
    /// Draws clustered bars for a date category axis. Each category goes to the slot of its
    /// base-unit interval counted from the axis minimum, not to its list position.
    /// </summary>
    private static void ArrangeColumns(RenderContext2 graph, ChartModel2 chart, float origin, double crossValue)
    {
        ChartBuilder seriesSet = chart.GetSeriesSet();
        BlockStyle style = chart.GetBlockStyle();
        int seriesCount = seriesSet.Count;
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        SeriesRange baseUnit = categoryAxis.GetBaseUnit();
        // One is added to the unit count between minimum and maximum, so the interval holding the
        // maximum also gets a slot.
        int unitCount = AxisLabelLayout.CountUnits(baseUnit, maximum, minimum, chart.IsDate1904()) + 1;
        float rowHeight = style.GetHeight() / unitCount;
        float barSize = chart.GetBlockStyle().GetBarSize(true, unitCount, seriesCount);
        float barOffset = chart.GetBlockStyle().GetBarOffset();
        float gap = barSize * chart.GetGapWidth() / 100f;
        // The category values are collected into a list, and each category in it gets one pass of
        // the loop below.
        ArrayList categories = ChartLayoutHelper2.CollectDescendants(chart.GetSeriesSet().GetCategoryValues(), chart.IsDate1904());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++)
        {
            // Each category must print as a whole-number serial. Anything else makes int.Parse
            // throw a FormatException.
            int dateValue = int.Parse(categories[category].ToString());
            // Aligning to the base unit before counting puts dates in the same interval into the
            // same slot.
            dateValue = AxisLabelLayout.AlignToUnit(baseUnit, dateValue, chart.IsDate1904());
            int unitIndex = AxisLabelLayout.CountUnits(baseUnit, dateValue, (int)categoryAxis.GetMinimum(), chart.IsDate1904());
            float rowStart = (float)(rowHeight * unitIndex);
            float position = rowStart + gap / 2f;
            // The start is one bar size too low on purpose, because the series loop subtracts
            // barSize before placing each bar. The first bar lands at bottom − rowStart − gap/2.
            position = chart.GetBlockStyle().GetBottom() - position + barSize;
            IList seriesList = seriesSet.GetSeriesList();
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
            {
                ChartSeries3 series = (ChartSeries3)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                float step = barSize;
                // The step is taken before the blank-point check, so a blank point still takes up
                // its place in the cluster.
                position -= step;
                PointCollection points = series.GetPoints();
                int pointIndex = category;
                if (categoryAxis.IsReversed())
                {
                    // Reversal here counts from the collected categories, not from the axis slots.
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint3 point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                {
                    continue;
                }
                double value = valueAxis.TransformValue(point.GetValue());
                float length = (float)(value - crossValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetBlockStyle().GetWidth();
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }
                PlaceSegment(graph, point, chart, position, barSize, barOffset, origin, length, double.NaN);
                PointF anchor = ComputeLabelPoint(chart, position, barSize, barOffset, origin, length);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchor;
                labels.Add(label);
            }
        }
        DrawLabels(graph, chart, labels);
    }

    /// <summary>
    /// Draws stacked horizontal bars. Every series in a row shares one bar position, and each
    /// segment starts where the stack below it ends.
    /// </summary>
    internal static void ArrangeStacks(RenderContext2 graph, ChartModel2 chart, double crossValue, int rowsCount)
    {
        ChartBuilder seriesSet = chart.GetSeriesSet();
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        float origin = 0f;
        // The origin is the x where zero sits on the value axis: left plus |minimum / range| times
        // width. With min −50, max 150, left 10 and width 400, that is 10 + 0.25 × 400 = 110. A
        // reversed axis measures from the maximum instead.
        if (chart.GetValueAxis().IsReversed())
        {
            origin = chart.GetBlockStyle().GetLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetBlockStyle().GetWidth();
        }
        else
        {
            origin = chart.GetBlockStyle().GetLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetBlockStyle().GetWidth();
        }
        // The origin is worked out before the date check because ArrangeBands needs it too.
        if (categoryAxis.GetAxisType() == AxisPosition.Date)
        {
            ArrangeBands(graph, chart, origin, crossValue);
            return;
        }

        ArrayList labels = new ArrayList();
        float rowHeight = chart.GetBlockStyle().GetHeight() / rowsCount;
        // Only one series width is asked for, since stacked segments lie over one another rather
        // than side by side.
        float barSize = chart.GetBlockStyle().GetBarSize(true, rowsCount, 1);
        float barOffset = chart.GetBlockStyle().GetBarOffset();
        float gap = barSize * chart.GetGapWidth() / 100f;
        for (int row = 0; row < rowsCount; row++)
        {
            ArrayList segments = new ArrayList();
            IList seriesList = seriesSet.GetSeriesList();
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
            {
                ChartSeries3 series = (ChartSeries3)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                // Unlike clustered bars, no per-series shift is added, so all segments of a row
                // share the same y.
                float position = rowHeight * row + gap / 2f;
                position = chart.GetBlockStyle().GetBottom() - position;
                PointCollection points = series.GetPoints();
                int pointIndex = row;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = rowsCount - 1 - pointIndex;
                }
                DataPoint3 point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                {
                    continue;
                }
                double startValue = point.GetValue();
                double endValue;
                // If TryGetStackBounds fails, the point is skipped. Otherwise the code below uses
                // startValue as the segment's own size and endValue as the far edge of the stack
                // it reaches.
                if (!MathHelper.TryGetStackBounds(ref startValue, out endValue, seriesList, seriesPosition, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }
                float length = (float)startValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetBlockStyle().GetWidth();
                float end = (float)endValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetBlockStyle().GetWidth();
                float start;
                if (valueAxis.IsReversed())
                {
                    // The segment starts at its far edge minus its own length, measured from the
                    // origin. With range 200, width 400, endValue 60 and startValue 20, end is 120
                    // px and length 40 px, so start is origin + 80. A reversed axis mirrors this
                    // leftward and makes the length negative.
                    start = origin - (end - length);
                    length = -length;
                }
                else
                {
                    start = origin + (end - length);
                }
                // The segment record holds the point, y, start x, length and endValue.
                // PlaceSegment reads these after the row loop, in the same slots.
                object[] segment = new object[5];
                segment[0] = point;
                segment[1] = position;
                segment[2] = start;
                segment[3] = length;
                segment[4] = endValue;
                // InsertCandidate decides where the segment sits in the row list. Drawing follows
                // that list, not series order.
                InsertCandidate(startValue, segment, segments, valueAxis);
                // The label anchor uses the segment's own start instead of the shared origin, so
                // each label follows its own piece of the stack.
                PointF anchor = ComputeAnchor(chart, position, barSize, barOffset, start, length);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchor;
                labels.Add(label);
            }
            // Segments are drawn only after the whole row is collected, so the order chosen by
            // InsertCandidate is the paint order. Each segment passes its endValue in place of
            // NaN.
            for (int i = 0; i < segments.Count; i++)
            {
                object[] segment = (object[])segments[i];
                DataPoint3 point = (DataPoint3)segment[0];
                PlaceSegment(graph, point, chart, (float)segment[1], barSize, barOffset, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        DrawLabels(graph, chart, labels);
    }

    /// <summary>
    /// Draws stacked bars on a date category axis. Rows are spaced by base units as in
    /// ArrangeColumns, and segments are stacked as in ArrangeStacks.
    /// </summary>
    private static void ArrangeBands(RenderContext2 graph, ChartModel2 chart, float origin, double crossValue)
    {
        ChartBuilder seriesSet = chart.GetSeriesSet();
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        SeriesRange baseUnit = categoryAxis.GetBaseUnit();
        // One extra slot is added for the interval that holds the axis maximum.
        int unitCount = AxisLabelLayout.CountUnits(baseUnit, maximum, minimum, chart.IsDate1904()) + 1;
        float rowHeight = chart.GetBlockStyle().GetHeight() / unitCount;
        float barSize = chart.GetBlockStyle().GetBarSize(true, unitCount, 1);
        float barOffset = chart.GetBlockStyle().GetBarOffset();
        float gap = barSize * chart.GetGapWidth() / 100f;
        ArrayList categories = ChartLayoutHelper2.CollectDescendants(chart.GetSeriesSet().GetCategoryValues(), chart.IsDate1904());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList segments = new ArrayList();
            // Each category must parse as an integer serial, or int.Parse throws.
            int dateValue = int.Parse(categories[category].ToString());
            dateValue = AxisLabelLayout.AlignToUnit(baseUnit, dateValue, chart.IsDate1904());
            int unitIndex = AxisLabelLayout.CountUnits(baseUnit, dateValue, (int)categoryAxis.GetMinimum(), chart.IsDate1904());
            float rowStart = (float)(rowHeight * unitIndex);
            float position = rowStart + gap / 2f;
            // There is no barSize correction here, because every series in this date slot shares a
            // single y.
            position = chart.GetBlockStyle().GetBottom() - position;
            IList seriesList = seriesSet.GetSeriesList();
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
            {
                ChartSeries3 series = (ChartSeries3)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                PointCollection points = series.GetPoints();
                int pointIndex = category;
                // The reversed index comes from the collected category count.
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint3 point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                {
                    continue;
                }
                double startValue = point.GetValue();
                double endValue;
                // A point is dropped when its stack bounds cannot be found. It then gets neither a
                // segment nor a label.
                if (!MathHelper.TryGetStackBounds(ref startValue, out endValue, seriesList, seriesPosition, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }
                float length = (float)startValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetBlockStyle().GetWidth();
                float end = (float)endValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetBlockStyle().GetWidth();
                float start;
                if (valueAxis.IsReversed())
                {
                    // Same geometry as ArrangeStacks: the far edge minus the segment's own length,
                    // mirrored when the value axis is reversed.
                    start = origin - (end - length);
                    length = -length;
                }
                else
                {
                    start = origin + (end - length);
                }
                object[] segment = new object[5];
                segment[0] = point;
                segment[1] = position;
                segment[2] = start;
                segment[3] = length;
                segment[4] = endValue;
                InsertCandidate(startValue, segment, segments, valueAxis);
                PointF anchor = ComputeAnchor(chart, position, barSize, barOffset, start, length);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchor;
                labels.Add(label);
            }
            // Segments for this date slot are drawn together in the order InsertCandidate left
            // them.
            for (int i = 0; i < segments.Count; i++)
            {
                object[] segment = (object[])segments[i];
                DataPoint3 point = (DataPoint3)segment[0];
                PlaceSegment(graph, point, chart, (float)segment[1], barSize, barOffset, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        DrawLabels(graph, chart, labels);
    }

    /// <summary>
    /// Draws stacked bars where each segment is scaled to its share of the category total, so a
    /// full stack spans the percentage range of the value axis.
    /// </summary>
    internal static void ArrangeCells(RenderContext2 graph, ChartModel2 chart, double crossValue, int rowsCount)
    {
        ChartBuilder seriesSet = chart.GetSeriesSet();
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        float origin = 0f;
        if (chart.GetValueAxis().IsReversed())
        {
            origin = chart.GetBlockStyle().GetLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetBlockStyle().GetWidth();
        }
        else
        {
            origin = chart.GetBlockStyle().GetLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * chart.GetBlockStyle().GetWidth();
        }
        if (categoryAxis.GetAxisType() == AxisPosition.Date)
        {
            // Date category axes are passed to PlaceLabels together with the computed origin.
            PlaceLabels(graph, chart, origin, crossValue);
            return;
        }

        ArrayList labels = new ArrayList();
        float rowHeight = chart.GetBlockStyle().GetHeight() / rowsCount;
        // All series share one bar per row, as in the other stacked layouts.
        float barSize = chart.GetBlockStyle().GetBarSize(true, rowsCount, 1);
        float barOffset = chart.GetBlockStyle().GetBarOffset();
        float gap = barSize * chart.GetGapWidth() / 100f;
        for (int row = 0; row < rowsCount; row++)
        {
            ArrayList segments = new ArrayList();
            IList seriesList = seriesSet.GetSeriesList();
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
            {
                ChartSeries3 series = (ChartSeries3)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                float position = rowHeight * row + gap / 2f;
                position = chart.GetBlockStyle().GetBottom() - position;
                PointCollection points = series.GetPoints();
                int pointIndex = row;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = rowsCount - 1 - pointIndex;
                }
                DataPoint3 point = points.GetPoint(pointIndex);
                if (point == null || point.IsBlank())
                {
                    continue;
                }
                // The category total is needed before any segment can be turned into a percentage.
                double total = MathHelper.SumCategory(seriesList, pointIndex);
                // A zero total skips the point. Since every series in the row sees the same total,
                // the whole row is then left empty and nothing is divided by zero.
                if (total == 0d)
                {
                    continue;
                }
                double startValue = point.GetValue();
                double endValue = startValue;
                // This overload takes the axis and the total instead of the axis bounds, so stack
                // limits can be checked in share terms.
                if (!MathHelper.TryGetStackBounds(ref startValue, out endValue, seriesList, seriesPosition, pointIndex, valueAxis, total))
                {
                    continue;
                }
                // Values become percentages before they are mapped to pixels. For value 30 with
                // total 120 that is 25. On a 0 to 100 axis with width 400, the length is 100 px.
                float length = (float)startValue * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetBlockStyle().GetWidth();
                float end = (float)endValue * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * chart.GetBlockStyle().GetWidth();
                float start;
                // The start and reversal logic matches the plain stacked layout, now working on
                // percentage lengths.
                if (valueAxis.IsReversed())
                {
                    start = origin - (end - length);
                    length = -length;
                }
                else
                {
                    start = origin + (end - length);
                }
                object[] segment = new object[5];
                segment[0] = point;
                segment[1] = position;
                segment[2] = start;
                segment[3] = length;
                segment[4] = endValue;
                InsertCandidate(startValue, segment, segments, valueAxis);
                PointF anchor = ComputeAnchor(chart, position, barSize, barOffset, start, length);
                object[] label = new object[3];
                label[0] = seriesIndex;
                label[1] = pointIndex;
                label[2] = anchor;
                labels.Add(label);
            }
            // The row's segments are painted in InsertCandidate order after every series has been
            // collected.
            for (int i = 0; i < segments.Count; i++)
            {
                object[] segment = (object[])segments[i];
                DataPoint3 point = (DataPoint3)segment[0];
                PlaceSegment(graph, point, chart, (float)segment[1], barSize, barOffset, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        // Labels for every row go out in one call after all segments are drawn.
        DrawLabels(graph, chart, labels);
    }
}
