/*
 * Computes label anchors for horizontal bar charts, where categories run down the plot and values
 * run across it. Each method also renders every bar's states, then passes all collected anchors to
 * DrawLabels in one call at the end. The clustered routine gives each visible series its own bar
 * slot within a category. The stacked and percent-stacked routines share one bar slot per category
 * and lay the series end to end. When the category axis alignment is Center, they hand the work to
 * another routine. Every label entry has the same three elements: series index, point index and
 * anchor.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
    /// <summary>
    /// Lays out clustered bars. Categories are placed by their parsed unit value, counted from the
    /// category axis minimum, so gaps in the data leave empty slots. Within a slot, each visible
    /// series gets a bar one barWidth above the previous one. Bar length is measured from origin,
    /// not from the axis minimum.
    /// </summary>
    private static void PlaceLabels(RenderContext context, Worksheet3 sheet, float baseline, double origin)
    {
        SeriesList seriesList = sheet.GetSeriesList();
        LayoutMetrics metrics = sheet.GetLayoutMetrics();
        int seriesCount = seriesList.Count;
        AxisScale valueAxis = sheet.GetValueAxis();
        AxisScale categoryAxis = sheet.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        // Both category axis bounds are truncated to int because categories are handled as whole
        // units. The slot count is the unit count between minimum and maximum plus one: a count of
        // 4 gives 5 slots, and categoryHeight becomes plotHeight / 5.
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        ScaleInfo scaleInfo = categoryAxis.GetScaleInfo();
        int categoryCount = ChartRenderer.CountUnits(scaleInfo, maximum, minimum, sheet.IsDateScale()) + 1;
        float categoryHeight = metrics.GetPlotHeight() / categoryCount;
        float barWidth = sheet.GetLayoutMetrics().GetBarThickness(true, categoryCount, seriesCount);
        float depth = sheet.GetLayoutMetrics().GetDepth();
        // The gap is a percentage of bar thickness: barWidth 20 with a gap width of 150 gives 30,
        // and half of it (15) is left before the first bar in each slot.
        float gap = barWidth * sheet.GetGapWidth() / 100f;
        ArrayList categories = AxisLayout.CollectChildLists(sheet.GetSeriesList().GetCategoryValues(), sheet.IsDateScale());
        int categoryTotal = categories.Count;

        for (int categoryIndex = 0; categoryIndex < categoryTotal; categoryIndex++)
        {
            // Each collected category must print as integer text, or int.Parse throws
            // FormatException. The number is normalized to the axis scale and then converted to a
            // slot position counted from the axis minimum.
            int unit = int.Parse(categories[categoryIndex].ToString());
            unit = ChartRenderer.NormalizeUnit(scaleInfo, unit, sheet.IsDateScale());
            int categoryPosition = ChartRenderer.CountUnits(scaleInfo, unit, (int)categoryAxis.GetMinimum(), sheet.IsDateScale());
            float offset = categoryHeight * categoryPosition;
            float top = offset + gap / 2f;
            // Converts to screen y by measuring up from the plot bottom. barWidth is added in
            // advance because the series loop subtracts it before drawing. The first series
            // therefore sits at bottom - offset - gap / 2, and each later series sits one barWidth
            // higher.
            top = sheet.GetLayoutMetrics().GetBottom() - top + barWidth;
            IList visibleSeries = seriesList.GetVisibleSeries();

            for (int i = 0; i < visibleSeries.Count; i++)
            {
                DataSeries series = (DataSeries)visibleSeries[i];
                // The label keeps the series' own index, not its position in the visible list.
                int seriesIndex = series.GetIndex();
                top -= barWidth;
                CellList2 points = series.GetPoints();
                int pointIndex = categoryIndex;
                // With a reversed category axis the point index is mirrored: with 5 categories,
                // slot 0 reads point 4 and slot 4 reads point 0.
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryTotal - 1 - pointIndex;
                }

                DataPoint point = points.GetAt(pointIndex);
                // Missing or empty points are skipped after top has already moved, so the series
                // keeps its slot and the bars that follow are not shifted.
                if (point == null || point.IsEmpty())
                {
                    continue;
                }

                double value = valueAxis.TransformValue(point.GetValue());
                // Length is the value's share of the axis range, scaled to plot width. Origin 0,
                // range 0..200, value 50 and width 400 give 100 pixels. Values below origin give a
                // negative length.
                float length = (float)(value - origin) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * sheet.GetLayoutMetrics().GetPlotWidth();
                // A reversed value axis flips the sign, so the bar grows leftward from the
                // baseline.
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }

                // NaN goes in the slot where the stacked routines pass the segment end value.
                RenderStates(context, point, sheet, top, barWidth, depth, baseline, length, double.NaN);
                PointF anchor = ComputeLabelPoint(sheet, top, barWidth, depth, baseline, length);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }
        }

        DrawLabels(context, sheet, labels);
    }

    /// <summary>
    /// Lays out stacked bars by category index. Each of the categoryCount slots holds one bar, and
    /// every visible series adds a segment to it. Bars start at the left plot edge, or at the right
    /// edge when the value axis is reversed.
    /// </summary>
    internal static void PlaceStackedLabels(RenderContext context, Worksheet3 sheet, double origin, int categoryCount)
    {
        SeriesList seriesList = sheet.GetSeriesList();
        AxisScale valueAxis = sheet.GetValueAxis();
        AxisScale categoryAxis = sheet.GetCategoryAxis();
        float baseline;
        if (valueAxis.IsReversed())
        {
            baseline = sheet.GetLayoutMetrics().GetLeft() + sheet.GetLayoutMetrics().GetPlotWidth();
        }
        else
        {
            baseline = sheet.GetLayoutMetrics().GetLeft();
        }

        // With Center alignment, categories are placed by value in PlaceGroupedLabels, and this
        // method returns without drawing anything itself.
        if (categoryAxis.GetAlignment() == Alignment3.Center)
        {
            PlaceGroupedLabels(context, sheet, baseline, origin);
            return;
        }

        ArrayList labels = new ArrayList();
        float categoryHeight = sheet.GetLayoutMetrics().GetPlotHeight() / categoryCount;
        // Thickness is requested for a single series because the stacked segments share one bar
        // per category.
        float barWidth = sheet.GetLayoutMetrics().GetBarThickness(true, categoryCount, 1);
        float depth = sheet.GetLayoutMetrics().GetDepth();
        float gap = barWidth * sheet.GetGapWidth() / 100f;

        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList segments = new ArrayList();
            IList visibleSeries = seriesList.GetVisibleSeries();

            for (int i = 0; i < visibleSeries.Count; i++)
            {
                DataSeries series = (DataSeries)visibleSeries[i];
                int seriesIndex = series.GetIndex();
                // top is the same for every series in a category, since segments stack along the
                // value axis. With categoryHeight 40, gap 30 and category 2, it is bottom - 95.
                float top = categoryHeight * category + gap / 2f;
                top = sheet.GetLayoutMetrics().GetBottom() - top;
                CellList2 points = series.GetPoints();
                int pointIndex = category;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint point = points.GetAt(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }

                double start = point.GetValue();
                double end;
                // DistributeAmount adjusts start and supplies end, using the visible series list,
                // this series' position, the point index and the axis bounds. When it returns
                // false, the segment gets neither rendered states nor a label.
                if (!DrawingHelper.DistributeAmount(ref start, out end, visibleSeries, i, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }

                float startLength;
                // Only the first series is offset by the axis minimum. Example for a later series
                // with min 0, max 200, width 400, start 50 and end 120: startLength is 100,
                // endLength is 240, and barEnd = baseline + 140.
                if (i != 0)
                {
                    startLength = (float)start / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * sheet.GetLayoutMetrics().GetPlotWidth();
                }
                else
                {
                    startLength = (float)(start - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * sheet.GetLayoutMetrics().GetPlotWidth();
                }

                float endLength = (float)(end - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * sheet.GetLayoutMetrics().GetPlotWidth();
                float barEnd;
                // With a reversed value axis, barEnd moves left of the baseline and startLength is
                // negated. ComputeAnchorPoint and RenderStates then both receive the mirrored
                // offset.
                if (valueAxis.IsReversed())
                {
                    barEnd = baseline - (endLength - startLength);
                    startLength = -startLength;
                }
                else
                {
                    barEnd = baseline + (endLength - startLength);
                }

                // The render loop below unpacks this array by position, so the order and types
                // must stay: point, float top, float barEnd, float startLength, double end.
                // Unboxing with (float) or (double) throws InvalidCastException if a stored value
                // has another type.
                InsertSegment(start, new object[] { point, top, barEnd, startLength, end }, segments, valueAxis);
                PointF anchor = ComputeAnchorPoint(sheet, top, barWidth, depth, barEnd, startLength);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            // Segments render only after every series in the category has been inserted, so the
            // order InsertSegment builds decides draw order. The label anchors were already
            // recorded in series order.
            for (int j = 0; j < segments.Count; j++)
            {
                object[] segment = (object[])segments[j];
                DataPoint segmentPoint = (DataPoint)segment[0];
                RenderStates(context, segmentPoint, sheet, (float)segment[1], barWidth, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
            }

            segments.Clear();
        }

        // Labels for the whole chart are drawn in one call, after every bar has been rendered.
        DrawLabels(context, sheet, labels);
    }

    /// <summary>
    /// Value-based counterpart of the index-based stacked layout. Slots come from parsed category
    /// values, as in PlaceLabels, but all series in a slot share one top and go through the same
    /// segment and label steps.
    /// </summary>
    private static void PlaceGroupedLabels(RenderContext context, Worksheet3 sheet, float baseline, double origin)
    {
        SeriesList seriesList = sheet.GetSeriesList();
        AxisScale valueAxis = sheet.GetValueAxis();
        AxisScale categoryAxis = sheet.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        ScaleInfo scaleInfo = categoryAxis.GetScaleInfo();
        int categoryCount = ChartRenderer.CountUnits(scaleInfo, maximum, minimum, sheet.IsDateScale()) + 1;
        float categoryHeight = sheet.GetLayoutMetrics().GetPlotHeight() / categoryCount;
        float barWidth = sheet.GetLayoutMetrics().GetBarThickness(true, categoryCount, 1);
        float depth = sheet.GetLayoutMetrics().GetDepth();
        float gap = barWidth * sheet.GetGapWidth() / 100f;
        ArrayList categories = AxisLayout.CollectChildLists(sheet.GetSeriesList().GetCategoryValues(), sheet.IsDateScale());
        int categoryTotal = categories.Count;

        for (int categoryIndex = 0; categoryIndex < categoryTotal; categoryIndex++)
        {
            ArrayList segments = new ArrayList();
            // Category values must be integer text here as well, or int.Parse throws
            // FormatException.
            int unit = int.Parse(categories[categoryIndex].ToString());
            unit = ChartRenderer.NormalizeUnit(scaleInfo, unit, sheet.IsDateScale());
            int categoryPosition = ChartRenderer.CountUnits(scaleInfo, unit, (int)categoryAxis.GetMinimum(), sheet.IsDateScale());
            float offset = categoryHeight * categoryPosition;
            float top = offset + gap / 2f;
            // No barWidth is added here because there is no per-series step, so top stays fixed
            // for the whole category.
            top = sheet.GetLayoutMetrics().GetBottom() - top;
            IList visibleSeries = seriesList.GetVisibleSeries();

            for (int i = 0; i < visibleSeries.Count; i++)
            {
                DataSeries series = (DataSeries)visibleSeries[i];
                int seriesIndex = series.GetIndex();
                CellList2 points = series.GetPoints();
                int pointIndex = categoryIndex;
                if (categoryAxis.IsReversed())
                {
                    // Mirroring uses the number of collected category values, not the slot count.
                    // It therefore pairs the first and last collected categories even when empty
                    // slots lie between them.
                    pointIndex = categoryTotal - 1 - pointIndex;
                }

                DataPoint point = points.GetAt(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }

                double start = point.GetValue();
                double end;
                if (!DrawingHelper.DistributeAmount(ref start, out end, visibleSeries, i, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }

                // As in the index-based stacked layout, the first series and the stack end are
                // measured from the axis minimum.
                float startLength = (float)(i != 0 ? start : start - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * sheet.GetLayoutMetrics().GetPlotWidth();
                float endLength = (float)(end - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * sheet.GetLayoutMetrics().GetPlotWidth();
                float barEnd;
                if (valueAxis.IsReversed())
                {
                    barEnd = baseline - (endLength - startLength);
                    startLength = -startLength;
                }
                else
                {
                    barEnd = baseline + (endLength - startLength);
                }

                InsertSegment(start, new object[] { point, top, barEnd, startLength, end }, segments, valueAxis);
                PointF anchor = ComputeAnchorPoint(sheet, top, barWidth, depth, barEnd, startLength);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            // As in the index-based layout, segments are rendered only after every series of this
            // category has been inserted.
            for (int j = 0; j < segments.Count; j++)
            {
                object[] segment = (object[])segments[j];
                DataPoint segmentPoint = (DataPoint)segment[0];
                RenderStates(context, segmentPoint, sheet, (float)segment[1], barWidth, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
            }

            segments.Clear();
        }

        DrawLabels(context, sheet, labels);
    }

    /// <summary>
    /// Percent-stacked layout by category index. Each segment's start and end are converted to
    /// percentages of the absolute total of the visible series at that point, then scaled by the
    /// value axis range.
    /// </summary>
    internal static void AdjustLabelRows(RenderContext context, Worksheet3 sheet, double origin, int categoryCount)
    {
        SeriesList seriesList = sheet.GetSeriesList();
        AxisScale valueAxis = sheet.GetValueAxis();
        AxisScale categoryAxis = sheet.GetCategoryAxis();
        float baseline;
        if (valueAxis.IsReversed())
        {
            // When the axis range spans zero, the baseline sits where zero falls. Min -50 and max
            // 100 give |-50 / 150| = 1/3, so bars start a third of the plot width from the left.
            // When reversed, the maximum's share is used instead.
            baseline = sheet.GetLayoutMetrics().GetLeft() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * sheet.GetLayoutMetrics().GetPlotWidth();
        }
        else
        {
            baseline = sheet.GetLayoutMetrics().GetLeft() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * sheet.GetLayoutMetrics().GetPlotWidth();
        }

        if (categoryAxis.GetAlignment() == Alignment3.Center)
        {
            // With Center alignment, the whole layout goes to PlaceSegments with the baseline
            // computed above.
            PlaceSegments(context, sheet, baseline, origin);
            return;
        }

        ArrayList labels = new ArrayList();
        float categoryHeight = sheet.GetLayoutMetrics().GetPlotHeight() / categoryCount;
        float barWidth = sheet.GetLayoutMetrics().GetBarThickness(true, categoryCount, 1);
        float depth = sheet.GetLayoutMetrics().GetDepth();
        float gap = barWidth * sheet.GetGapWidth() / 100f;

        for (int category = 0; category < categoryCount; category++)
        {
            ArrayList segments = new ArrayList();
            IList visibleSeries = seriesList.GetVisibleSeries();

            for (int i = 0; i < visibleSeries.Count; i++)
            {
                DataSeries series = (DataSeries)visibleSeries[i];
                int seriesIndex = series.GetIndex();
                float top = categoryHeight * category + gap / 2f;
                top = sheet.GetLayoutMetrics().GetBottom() - top;
                CellList2 points = series.GetPoints();
                int pointIndex = category;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - pointIndex;
                }

                DataPoint point = points.GetAt(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }

                // A zero total is skipped, so the percentage conversion below never divides by it.
                double total = DrawingHelper.SumAbsoluteValues(visibleSeries, pointIndex);
                if (total == 0d)
                {
                    continue;
                }

                double start = point.GetValue();
                double end;
                // DistributePercentAmount receives the total and the whole value axis. A false
                // result drops the segment and its label.
                if (!DrawingHelper.DistributePercentAmount(ref start, out end, visibleSeries, i, pointIndex, valueAxis, total))
                {
                    continue;
                }

                // Start 30 with total 120 is 25 percent; on a 0..100 axis with width 400 that is
                // 100 pixels. No series is offset by the axis minimum, unlike in the plain stacked
                // layouts.
                float startLength = (float)start * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * sheet.GetLayoutMetrics().GetPlotWidth();
                float endLength = (float)end * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * sheet.GetLayoutMetrics().GetPlotWidth();
                float barEnd;
                if (valueAxis.IsReversed())
                {
                    barEnd = baseline - (endLength - startLength);
                    startLength = -startLength;
                }
                else
                {
                    barEnd = baseline + (endLength - startLength);
                }

                InsertSegment(start, new object[] { point, top, barEnd, startLength, end }, segments, valueAxis);
                PointF anchor = ComputeAnchorPoint(sheet, top, barWidth, depth, barEnd, startLength);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            // Segments are drawn in InsertSegment's order, after all series of the category are
            // placed.
            for (int j = 0; j < segments.Count; j++)
            {
                object[] segment = (object[])segments[j];
                DataPoint segmentPoint = (DataPoint)segment[0];
                RenderStates(context, segmentPoint, sheet, (float)segment[1], barWidth, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
            }

            segments.Clear();
        }

        // Entries hold series index, point index and anchor, in the same layout the other routines
        // use.
        DrawLabels(context, sheet, labels);
    }
}
