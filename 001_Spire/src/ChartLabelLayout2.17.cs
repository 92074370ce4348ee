/*
 * Places data labels for a chart with depth: it splits the plot width into equal category slots,
 * then visits each non-empty point in an order set by the rotation angle. For every point it
 * derives a vertical offset from the value-axis crossing value, calls DrawBranchPair, computes a
 * label point and passes a one-entry list to PlaceNodes. Rotations in [0,90) or [180,270) loop
 * series outside and categories inside; [90,180) and [270,360) loop the other way round. A
 * rotation outside 0–359 matches neither branch, so nothing is placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

internal partial struct ChartLabelLayout2
{
    private static void PlaceLabels(RenderContext2 context, ChartModel2 chart, float gapWidth, double valueAxisCrossesValue)
    {
        ChartBuilder builder = chart.GetBuilder();
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        AxisScale seriesAxis = chart.GetSeriesAxis();
        // Percent settings become fractions, so a depth of 150 gives 1.5. The local gapwidth comes
        // from the chart, while the gapWidth parameter is only passed on to the drawing and label
        // calls.
        float depth = chart.GetDepthPercent() / 100f;
        float gapDepth = chart.GetGapDepth() / 100f;
        float gapwidth = chart.GetGapWidth() / 100f;
        ArrayList entries = new ArrayList();
        int categoryMax = (int)categoryAxis.GetMax();
        int categoryMin = (int)categoryAxis.GetMin();
        SeriesRange range = categoryAxis.GetRange();
        // The +1 counts both ends of the range, so a min of 1 and a max of 4 with unit steps gives
        // 4 slots.
        int categoryCount = AxisLabelLayout.CountSteps(range, categoryMax, categoryMin, chart.IsDateAxis()) + 1;
        // With a plot width of 400 and 4 slots, realWidth is 100; a gap of 150% gives barWidth 40
        // and gapedWidth 60, and a depth of 1.0 with a gap depth of 1.5 gives barDepth 40.
        float realWidth = chart.GetPlotArea().GetWidth() / categoryCount;
        float barWidth = realWidth / (1f + gapwidth);
        float gapedWidth = barWidth * gapwidth;
        float barDepth = realWidth * depth / (1f + gapDepth);
        IList seriesList = builder.GetSeriesList();
        ArrayList categories = ChartLayoutHelper2.CollectDescendants(chart.GetBuilder().GetCategories(), chart.IsDateAxis());
        int categoryTotal = categories.Count;
        int rotation = chart.GetRotation();

        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int i = 0; i < seriesList.Count; i++)
            {
                // The loop starts from the last series. With 3 series and i = 0, seriesPos is 2; a
                // rotation in [180,270) flips it to 0, and a reversed series axis flips it again,
                // so the two flips cancel.
                int seriesPos = seriesList.Count - 1 - i;
                if (rotation >= 180 && rotation < 270)
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }
                if (seriesAxis.IsReversed())
                {
                    seriesPos = seriesList.Count - 1 - seriesPos;
                }

                ChartSeries3 series = (ChartSeries3)seriesList[seriesPos];
                int seriesIndex = series.GetIndex();
                PointCollection points = series.GetPoints();

                for (int j = 0; j < categoryTotal; j++)
                {
                    int categoryPos = j;
                    if (rotation >= 180 && rotation < 270)
                    {
                        categoryPos = categoryTotal - 1 - categoryPos;
                    }

                    // Each category entry is parsed through its string form, so an entry that is
                    // not an integer throws a FormatException.
                    int categoryValue = int.Parse(categories[categoryPos].ToString());
                    categoryValue = AxisLabelLayout.AlignToUnit(range, categoryValue, chart.IsDateAxis());
                    int step = AxisLabelLayout.CountSteps(range, categoryValue, (int)categoryAxis.GetMin(), chart.IsDateAxis());
                    float offset = (float)(realWidth * step);
                    // The slot position counts steps from the axis minimum, not from the list
                    // index. Half the gap is added so the bar sits centred in its slot, for
                    // example 100 * 2 + 30 for the third slot.
                    float categoryLeft = chart.GetPlotArea().GetLeft() + offset + gapedWidth / 2f;

                    // Only the point index is mirrored on a reversed category axis; the slot
                    // position stays tied to categoryPos.
                    int pointPos = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        pointPos = categoryTotal - 1 - categoryPos;
                    }

                    DataPoint3 point = points.GetPoint(pointPos);
                    // A missing or empty point gets neither drawing nor label, and the loop moves
                    // on.
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }

                    double pointValue = valueAxis.ToAxisValue(point.GetValue());
                    // The offset is (crossing − value) / (max − min) × plot height. A crossing of
                    // 0, a value of 50, a 0..100 axis and a height of 200 give −100. Equal max and
                    // min make this a float division by zero.
                    float valueOffset = (float)MathHelper.Subtract(valueAxisCrossesValue, pointValue) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        valueOffset = -valueOffset;
                    }

                    // Series are passed as 1-based positions, together with the series count.
                    DrawBranchPair(context, point, chart, gapWidth, valueOffset, categoryLeft, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
                    // isNegative follows the sign of the offset after any reversal flip, not the
                    // sign of the raw value.
                    bool isNegative = MathHelper.Subtract((double)valueOffset, 0d) < 0d;
                    PointF labelPoint = ComputeLabelPoint(chart, gapWidth, valueOffset, categoryLeft, barWidth, barDepth, seriesIndex + 1, seriesList.Count, isNegative);

                    // The list is reused, so clearing it hands PlaceNodes exactly one entry of
                    // [seriesIndex, pointPos, labelPoint, isNegative].
                    entries.Clear();
                    object[] entry = new object[4];
                    entry[0] = seriesIndex;
                    entry[1] = pointPos;
                    entry[2] = labelPoint;
                    entry[3] = isNegative;
                    entries.Add(entry);
                    PlaceNodes(context, chart, entries);
                }
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // With categories on the outside, each slot's left edge is computed once and shared by
            // all series in it.
            for (int j = 0; j < categoryTotal; j++)
            {
                int categoryPos = j;
                // In [270,360) both the category order and the series order are reversed,
                // mirroring the traversal.
                if (rotation >= 270 && rotation < 360)
                {
                    categoryPos = categoryTotal - 1 - categoryPos;
                }

                int categoryValue = int.Parse(categories[categoryPos].ToString());
                categoryValue = AxisLabelLayout.AlignToUnit(range, categoryValue, chart.IsDateAxis());
                int step = AxisLabelLayout.CountSteps(range, categoryValue, (int)categoryAxis.GetMin(), chart.IsDateAxis());
                float offset = (float)(realWidth * step);
                float categoryLeft = chart.GetPlotArea().GetLeft() + offset + gapedWidth / 2f;

                for (int i = 0; i < seriesList.Count; i++)
                {
                    int seriesPos = i;
                    if (rotation >= 270 && rotation < 360)
                    {
                        seriesPos = seriesList.Count - 1 - seriesPos;
                    }
                    if (seriesAxis.IsReversed())
                    {
                        seriesPos = seriesList.Count - 1 - seriesPos;
                    }

                    ChartSeries3 series = (ChartSeries3)seriesList[seriesPos];
                    int seriesIndex = series.GetIndex();
                    PointCollection points = series.GetPoints();

                    int pointPos = categoryPos;
                    if (categoryAxis.IsReversed())
                    {
                        pointPos = categoryTotal - 1 - categoryPos;
                    }

                    DataPoint3 point = points.GetPoint(pointPos);
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }

                    double pointValue = valueAxis.ToAxisValue(point.GetValue());
                    float valueOffset = (float)MathHelper.Subtract(valueAxisCrossesValue, pointValue) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        valueOffset = -valueOffset;
                    }

                    DrawBranchPair(context, point, chart, gapWidth, valueOffset, categoryLeft, barWidth, barDepth, seriesIndex + 1, seriesList.Count);
                    bool isNegative = MathHelper.Subtract((double)valueOffset, 0d) < 0d;
                    PointF labelPoint = ComputeLabelPoint(chart, gapWidth, valueOffset, categoryLeft, barWidth, barDepth, seriesIndex + 1, seriesList.Count, isNegative);

                    // Each point is labelled as soon as it is drawn, so the visiting order set
                    // above decides the order in which PlaceNodes is called.
                    entries.Clear();
                    object[] entry = new object[4];
                    entry[0] = seriesIndex;
                    entry[1] = pointPos;
                    entry[2] = labelPoint;
                    entry[3] = isNegative;
                    entries.Add(entry);
                    PlaceNodes(context, chart, entries);
                }
            }
        }
    }
}
