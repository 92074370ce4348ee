/*
 * Lays out the rotated bars of each series across the category slots of the plot area. For each
 * series, and each category slot within it, the point's value becomes a vertical offset and
 * GetArcPoints builds the point array for that point. One vertex of that array is kept as an
 * anchor next to the series order and data index. Series and slots are visited in an order set by
 * the Y rotation quadrant and by axis reversal. After each series its paths go to DrawStoredPaths
 * and its anchors to ApplyPlacements, and both lists are cleared. If the category axis has no
 * label position, the work goes to LayoutLabels instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutEngine
{
    internal static void CollectRows(RenderContext3 context, ChartModel2 chart, float thickness, double baseValue, int pointCount)
    {
        ChartBuilder seriesCollection = chart.GetSeriesCollection();
        ValueAxis valueAxis = chart.GetValueAxis();
        ValueAxis categoryAxis = chart.GetCategoryAxis();
        // With no category labels, LayoutLabels handles the chart and nothing below runs.
        if (categoryAxis.GetLabelPosition() == LabelPosition.None)
        {
            ChartLayoutEngine.LayoutLabels(context, chart, thickness, baseValue);
            return;
        }
        // Percentages become fractions, so a depth of 100 and a gap of 150 give 1 and 1.5.
        float depthRatio = chart.GetDepthPercent() / 100f;
        float gapRatio = chart.GetGapDepth() / 100f;
        ArrayList placements = new ArrayList();
        double maximum;
        // On a log axis the maximum, minimum and base are taken through MathUtil.Log, so all three
        // share the scale of the per-point value computed below.
        if (valueAxis.LogScale())
        {
            maximum = MathUtil.Log(valueAxis.GetMaximum());
        }
        else
        {
            maximum = valueAxis.GetMaximum();
        }
        double minimum;
        if (valueAxis.LogScale())
        {
            minimum = MathUtil.Log(valueAxis.GetMinimum());
        }
        else
        {
            minimum = valueAxis.GetMinimum();
        }
        if (valueAxis.LogScale())
        {
            baseValue = MathUtil.Log(baseValue);
        }
        // When between is true, points sit in the middle of each slot and n points fill n slots.
        // Otherwise they sit on slot edges and span n-1 slots.
        bool between = categoryAxis.IsHidden() || chart.IsAxisBetweenCategories();
        int slotCount;
        if (between)
        {
            slotCount = pointCount;
        }
        else
        {
            slotCount = pointCount - 1;
            // A single point would give zero slots and a division by zero, so the count is raised
            // to 1.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }
        // With a width of 400 and 5 points, between gives 80 and edge placement gives 100.
        float slotWidth = chart.GetPlotArea().GetWidth() / slotCount;
        // A slot of 80 with depth 1 and gap 1.5 gives 80 * 1 / 2.5 = 32.
        float ribbonWidth = slotWidth * depthRatio / (1f + gapRatio);
        ArrayList paths = new ArrayList();
        IList seriesList = seriesCollection.GetItems();
        // A Y rotation outside 0 to 360 matches neither branch, so nothing is drawn.
        if ((chart.GetRotationY() >= 0 && chart.GetRotationY() < 90) ||
            (chart.GetRotationY() >= 180 && chart.GetRotationY() < 270))
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex += 1)
            {
                // Series are walked from last to first, flipped back for 180 to 270 and flipped
                // again for a reversed series axis. With 3 series at 200 degrees, seriesIndex 0
                // goes 2, then 0.
                int listIndex = seriesList.Count - 1 - seriesIndex;
                if (chart.GetRotationY() >= 180 && chart.GetRotationY() < 270)
                {
                    listIndex = seriesList.Count - 1 - listIndex;
                }
                if (chart.GetSeriesAxis().IsReversed())
                {
                    listIndex = seriesList.Count - 1 - listIndex;
                }
                ChartSeries2 series = (ChartSeries2)seriesList[listIndex];
                int seriesOrder = series.GetIndex();
                PointCollection points = series.GetDataPoints();
                for (int slot = 0; slot < pointCount; slot += 1)
                {
                    int position = slot;
                    if (chart.GetRotationY() >= 180 && chart.GetRotationY() < 270)
                    {
                        // From 180 to 270 degrees the slots are walked right to left.
                        position = pointCount - 1 - position;
                    }
                    // With left 50, slot 80, position 2 and between, the offset is 50 + 160 + 40 =
                    // 250.
                    float offset = slotWidth * position;
                    offset = chart.GetPlotArea().GetLeft() + offset;
                    if (between)
                    {
                        offset += slotWidth / 2f;
                    }
                    int pointIndex = position;
                    // position sets the x offset and pointIndex picks the data, so a reversed
                    // category axis shows data in mirror order without moving the slots.
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = pointCount - 1 - position;
                    }
                    DataPoint2 point = points.GetPoint(pointIndex);
                    // A missing or hidden point adds a null entry to paths and no placement.
                    if (point == null || point.IsHidden())
                    {
                        paths.Add(null);
                        continue;
                    }
                    double value = valueAxis.LogScale(point.GetValue());
                    // The result is (base - value) / (max - min) * height. Base 0, value 25, range
                    // 0 to 100 and height 200 give -50.
                    float valueOffset = (float)(baseValue - value) / (float)(maximum - minimum) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        valueOffset = -valueOffset;
                    }
                    object[] entry = new object[2];
                    entry[0] = point;
                    // GetArcPoints gets the 1-based series order and the total series count
                    // together with the offsets and width.
                    entry[1] = ChartLayoutEngine.GetArcPoints(context, chart, thickness, valueOffset, offset, ribbonWidth, seriesOrder + 1, seriesList.Count);
                    paths.Add(entry);
                    // Corner 1 is used from 90 to 270 degrees and corner 0 otherwise. The
                    // placement stores series order, data index and that vertex.
                    int corner = 0;
                    if (chart.GetRotationY() >= 90 && chart.GetRotationY() < 270)
                    {
                        corner = 1;
                    }
                    object[] placement = new object[3];
                    placement[0] = seriesOrder;
                    placement[1] = pointIndex;
                    placement[2] = ((PointF[])entry[1])[corner];
                    placements.Add(placement);
                }
                // Each series is drawn and placed before the next one is read, and clearing the
                // lists keeps one series out of the next.
                ChartLayoutEngine.DrawStoredPaths(context, chart, paths);
                paths.Clear();
                ChartLayoutEngine.ApplyPlacements(context, chart, placements);
                placements.Clear();
            }
        }
        else if ((chart.GetRotationY() >= 90 && chart.GetRotationY() < 180) ||
                 (chart.GetRotationY() >= 270 && chart.GetRotationY() < 360))
        {
            // In this branch series go first to last, reversed from 270 to 360 and again for a
            // reversed series axis.
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex += 1)
            {
                int listIndex = seriesIndex;
                if (chart.GetRotationY() >= 270 && chart.GetRotationY() < 360)
                {
                    listIndex = seriesList.Count - 1 - listIndex;
                }
                if (chart.GetSeriesAxis().IsReversed())
                {
                    listIndex = seriesList.Count - 1 - listIndex;
                }
                ChartSeries2 series = (ChartSeries2)seriesList[listIndex];
                int seriesOrder = series.GetIndex();
                PointCollection points = series.GetDataPoints();
                for (int slot = 0; slot < pointCount; slot += 1)
                {
                    int position = slot;
                    if (chart.GetRotationY() >= 270 && chart.GetRotationY() < 360)
                    {
                        // From 270 to 360 degrees the slots are walked right to left.
                        position = pointCount - 1 - position;
                    }
                    float offset = slotWidth * position;
                    offset = chart.GetPlotArea().GetLeft() + offset;
                    if (between)
                    {
                        offset += slotWidth / 2f;
                    }
                    int pointIndex = position;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = pointCount - 1 - position;
                    }
                    DataPoint2 point = points.GetPoint(pointIndex);
                    if (point == null || point.IsHidden())
                    {
                        paths.Add(null);
                        continue;
                    }
                    double value = valueAxis.LogScale(point.GetValue());
                    float valueOffset = (float)(baseValue - value) / (float)(maximum - minimum) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        valueOffset = -valueOffset;
                    }
                    object[] entry = new object[2];
                    entry[0] = point;
                    entry[1] = ChartLayoutEngine.GetArcPoints(context, chart, thickness, valueOffset, offset, ribbonWidth, seriesOrder + 1, seriesList.Count);
                    paths.Add(entry);
                    // Here corner 1 applies only from 90 to 180 degrees, and 270 to 360 uses
                    // corner 0.
                    int corner = 0;
                    if (chart.GetRotationY() >= 90 && chart.GetRotationY() < 270)
                    {
                        corner = 1;
                    }
                    object[] placement = new object[3];
                    placement[0] = seriesOrder;
                    placement[1] = pointIndex;
                    placement[2] = ((PointF[])entry[1])[corner];
                    placements.Add(placement);
                }
                // As in the other branch, each series is drawn and its anchors are applied before
                // the lists are emptied for the next one.
                ChartLayoutEngine.DrawStoredPaths(context, chart, paths);
                paths.Clear();
                ChartLayoutEngine.ApplyPlacements(context, chart, placements);
                placements.Clear();
            }
        }
    }
}
