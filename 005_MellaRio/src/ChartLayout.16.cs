/*
 * Computes the screen positions of bar shapes in the chart's plot area and draws them, handling
 * two kinds of bar: segments that show each series' share of a category's total, and bars with
 * depth whose height follows each value relative to baseValue. On a date category axis, both
 * public methods hand the work to a date variant that places each bar by its date slot rather than
 * by its index. In the share layout, each category's segments are first collected through
 * InsertItem and then drawn in list order through DrawPercentSegment, which share one percentBase.
 * Their label anchors go to PlaceItems once per category. The chart's rotation and the axes'
 * IsReversed flags decide the order in which categories, series and points are visited.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
    /// <summary>
    /// Builds one column per category from the series' points at that category, with each segment
    /// sized by its share of the sum of absolute values at that point index. categoryCount must
    /// match the point count the series hold. With zero categories the outer loop never runs.
    /// </summary>
    internal static void LayoutPercentBars(RenderContext2 context, ChartModel chart, double baseValue, int categoryCount)
    {
        SeriesCollection2 seriesCollection = chart.GetSeriesCollection();
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        // The baseline is the pixel row where the value axis crosses zero. It is measured up from
        // the plot bottom by the fraction of the axis range that lies below zero, or above zero
        // when the axis is reversed.
        float baseline = 0f;

        if (!valueAxis.IsReversed())
        {
            // Example: min -20, max 80, plot height 100 and bottom 300 give |-20/100|*100 = 20, so
            // the baseline is 280.
            baseline = chart.GetPlotArea().GetBottom() - (float)Math.Abs(valueAxis.GetMin() / (float)(valueAxis.GetMax() - valueAxis.GetMin())) * chart.GetPlotArea().GetHeight();
        }
        else
        {
            baseline = chart.GetPlotArea().GetBottom() - (float)Math.Abs(valueAxis.GetMax() / (float)(valueAxis.GetMax() - valueAxis.GetMin())) * chart.GetPlotArea().GetHeight();
        }

        // Date category axes place bars by date slot instead of by index. The baseline computed
        // above is passed along, so that path does not recompute it.
        if (categoryAxis.GetCategoryType() == LabelPosition2.Date)
        {
            LayoutPercentDateBars(context, chart, baseline, baseValue);
            return;
        }

        ArrayList labelItems = new ArrayList();
        float categoryWidth = chart.GetPlotArea().GetWidth() / categoryCount;
        float slotWidth = chart.GetPlotArea().GetSlotWidth(false, categoryCount, 1);
        float barWidth = chart.GetPlotArea().GetBarWidth();
        // The gap is the chart's gap width taken as a percentage of slotWidth. Half of it is added
        // before each bar, so the bar sits inside its category cell.
        float gap = slotWidth * chart.GetGapWidth() / 100f;

        for (int category = 0; category < categoryCount; category++)
        {
            int position = category;
            // Rotations above 180 visit categories from right to left. Only the drawing position
            // changes here; the point read still depends on whether the category axis is reversed.
            if (chart.GetRotation() > 180)
            {
                position = categoryCount - 1 - category;
            }

            float left = chart.GetPlotArea().GetLeft() + categoryWidth * position + gap / 2f;
            ArrayList segments = new ArrayList();
            IList seriesList = seriesCollection.GetSeriesList();

            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
            {
                DataSeries series = (DataSeries)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                DataPointCollection points = series.GetPoints();
                // When the category axis is reversed, the point for a position is taken from the
                // mirrored index. For example, with 5 categories, position 1 reads point 3.
                int pointIndex = position;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = categoryCount - 1 - position;
                }

                DataPoint2 point = points.GetPoint(pointIndex);
                // Empty or missing points get no segment and no label, so they add nothing to the
                // column.
                if (point == null || point.IsEmpty())
                {
                    continue;
                }

                // A zero total means every series is zero or absent at this index. Skipping it
                // avoids dividing by zero in the offsets below.
                double total = ShapeGeometry2.SumAbsoluteValues(seriesList, pointIndex);
                if (total == 0d)
                {
                    continue;
                }

                double start = point.GetValue();
                double end;
                // DistributeByPercent may rewrite start and sets end for this series' segment.
                // When it returns false, the segment is skipped with no label.
                if (!ShapeGeometry2.DistributeByPercent(ref start, out end, seriesList, seriesPosition, pointIndex, valueAxis, total))
                {
                    continue;
                }

                // Each value becomes a share of 100 of the total, and that share is mapped to
                // pixels over the axis range. Example: start 30, total 60, axis range 100, height
                // 200 gives 30*100/60 = 50, then 50/100*200 = 100 px.
                float startOffset = (float)start * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chart.GetPlotArea().GetHeight();
                float endOffset = (float)end * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chart.GetPlotArea().GetHeight();
                float top;
                // On a normal axis the segment grows upward, so top is above the baseline and
                // startOffset is negated for the later calls. On a reversed axis, top moves down
                // and startOffset keeps its sign.
                if (!valueAxis.IsReversed())
                {
                    top = baseline - (endOffset - startOffset);
                    startOffset = -startOffset;
                }
                else
                {
                    top = baseline + (endOffset - startOffset);
                }

                // The element order and boxed types (DataPoint2, float, float, float, double) must
                // match the unboxing casts in the drawing loop below. Changing either side makes
                // those casts throw.
                object[] segment = new object[] { point, left, top, startOffset, end };
                // InsertItem decides where the segment goes in segments, using start and the value
                // axis. The drawing loop then follows that order.
                InsertItem(start, segment, segments, valueAxis);
                // Each label item holds the series index, the point index and the anchor PointF.
                // PlaceItems receives them after the column's segments are drawn.
                PointF anchor = FindAnchor(chart, left, slotWidth, barWidth, top, startOffset);
                labelItems.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            // percentBase starts at 1 for every column and is passed by ref, so each
            // DrawPercentSegment call sees what the previous segment of the same column left in
            // it.
            double percentBase = 1d;
            for (int k = 0; k < segments.Count; k++)
            {
                object[] segment = (object[])segments[k];
                DataPoint2 segmentPoint = (DataPoint2)segment[0];
                DrawPercentSegment(context, segmentPoint, chart, (float)segment[1], slotWidth, barWidth, (float)segment[2], (float)segment[3], (double)segment[4], ref percentBase);
            }

            // labelItems is shared across categories, so it must be cleared after PlaceItems, or
            // the next column would place its labels again.
            segments.Clear();
            PlaceItems(context, chart, labelItems);
            labelItems.Clear();
        }
    }

    /// <summary>
    /// Date variant of the share layout. The plot width is split into one slot per base-unit step
    /// from the axis minimum to its maximum, and each distinct category date is drawn in its own
    /// slot. Everything from the series loop onward matches the index-based version.
    /// </summary>
    private static void LayoutPercentDateBars(RenderContext2 context, ChartModel chart, float baseline, double baseValue)
    {
        SeriesCollection2 seriesCollection = chart.GetSeriesCollection();
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();
        ArrayList labelItems = new ArrayList();
        // The axis bounds are truncated to whole numbers, because the date helpers take int serial
        // dates.
        int maxDate = (int)categoryAxis.GetMax();
        int minDate = (int)categoryAxis.GetMin();
        AxisScale2 baseUnit = categoryAxis.GetBaseUnit();
        // The +1 counts both ends. If DateDifference returns 4 between the bounds, there are 5
        // slots, and each is a fifth of the plot width.
        int slotCount = LabelLayout2.DateDifference(baseUnit, maxDate, minDate, chart.IsDate1904()) + 1;
        float slotSpan = chart.GetPlotArea().GetWidth() / slotCount;
        float slotWidth = chart.GetPlotArea().GetSlotWidth(false, slotCount, 1);
        float barWidth = chart.GetPlotArea().GetBarWidth();
        float gap = slotWidth * chart.GetGapWidth() / 100f;
        // dates is the list of category dates collected by AxisLabelLayout.CollectDescendants. Its
        // count, not slotCount, sets how many columns are drawn and how point indices are
        // mirrored.
        ArrayList dates = AxisLabelLayout.CollectDescendants(chart.GetSeriesCollection().GetCategoryValues(), chart.IsDate1904());
        int dateCount = dates.Count;

        for (int dateIndex = 0; dateIndex < dateCount; dateIndex++)
        {
            int position = dateIndex;
            if (chart.GetRotation() > 180)
            {
                position = dateCount - 1 - dateIndex;
            }

            // The date is read back through its text form. A value whose string is not an integer
            // makes int.Parse throw.
            int date = int.Parse(dates[position].ToString());
            date = LabelLayout2.ResolveDatePeriodStart(baseUnit, date, chart.IsDate1904());
            // The date is first moved to the start of its base-unit period. The slot is then its
            // distance in base units from the axis minimum.
            int slot = LabelLayout2.DateDifference(baseUnit, date, (int)categoryAxis.GetMin(), chart.IsDate1904());
            float offset = (float)(slotSpan * slot);
            // Example: if the slot is 3 and slotSpan is 20, the column starts 60 px past the plot
            // left, plus half the gap.
            float left = chart.GetPlotArea().GetLeft() + gap / 2f + offset;
            ArrayList segments = new ArrayList();
            IList seriesList = seriesCollection.GetSeriesList();

            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++)
            {
                DataSeries series = (DataSeries)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                DataPointCollection points = series.GetPoints();
                int pointIndex = position;
                if (categoryAxis.IsReversed())
                {
                    // Mirroring uses dateCount, so reversing pairs the first collected date with
                    // the last.
                    pointIndex = dateCount - 1 - position;
                }

                DataPoint2 point = points.GetPoint(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }

                double total = ShapeGeometry2.SumAbsoluteValues(seriesList, pointIndex);
                if (total == 0d)
                {
                    continue;
                }

                double start = point.GetValue();
                double end;
                if (!ShapeGeometry2.DistributeByPercent(ref start, out end, seriesList, seriesPosition, pointIndex, valueAxis, total))
                {
                    continue;
                }

                float startOffset = (float)start * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chart.GetPlotArea().GetHeight();
                float endOffset = (float)end * 100f / (float)total / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chart.GetPlotArea().GetHeight();
                float top;
                if (!valueAxis.IsReversed())
                {
                    top = baseline - (endOffset - startOffset);
                    startOffset = -startOffset;
                }
                else
                {
                    top = baseline + (endOffset - startOffset);
                }

                object[] segment = new object[] { point, left, top, startOffset, end };
                InsertItem(start, segment, segments, valueAxis);
                PointF anchor = FindAnchor(chart, left, slotWidth, barWidth, top, startOffset);
                labelItems.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            double percentBase = 1d;
            for (int k = 0; k < segments.Count; k++)
            {
                object[] segment = (object[])segments[k];
                DataPoint2 segmentPoint = (DataPoint2)segment[0];
                DrawPercentSegment(context, segmentPoint, chart, (float)segment[1], slotWidth, barWidth, (float)segment[2], (float)segment[3], (double)segment[4], ref percentBase);
            }

            segments.Clear();
            PlaceItems(context, chart, labelItems);
            labelItems.Clear();
        }
    }

    /// <summary>
    /// Draws each point as a bar with depth, rising from the baseline the caller passes in. A
    /// point's height is the difference between baseValue and its scaled value, taken over the
    /// value-axis range. The rotation decides whether series or categories form the outer loop, so
    /// bars are visited in the order the nested loops produce.
    /// </summary>
    internal static void LayoutDepthBars(RenderContext2 context, ChartModel chart, float baseline, double baseValue, int categoryCount)
    {
        SeriesCollection2 seriesCollection = chart.GetSeriesCollection();
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale categoryAxis = chart.GetCategoryAxis();

        // Date category axes go to LayoutDepthDateBars, which receives the same baseline and
        // baseValue.
        if (categoryAxis.GetCategoryType() == LabelPosition2.Date)
        {
            LayoutDepthDateBars(context, chart, baseline, baseValue);
            return;
        }

        // Depth, gap depth and gap width are read as percentages and turned into fractions here.
        // For example, 150 becomes 1.5.
        float depthPercent = chart.GetDepthPercent() / 100f;
        float gapDepth = chart.GetGapDepth() / 100f;
        float gapWidth = chart.GetGapWidth() / 100f;
        ArrayList labelItems = new ArrayList();
        float categoryWidth = chart.GetPlotArea().GetWidth() / categoryCount;
        // barWidth + gap always equals categoryWidth. Example: a 300 px plot with 3 categories
        // gives 100 px per category; a gap width of 150 gives barWidth 40 and gap 60, and the bar
        // sits 30 px into its cell.
        float barWidth = categoryWidth / (1f + gapWidth);
        float gap = barWidth * gapWidth;
        // Example: a 100 px category, depth 100 and gap depth 150 give depth = 100*1/2.5 = 40 px.
        float depth = categoryWidth * depthPercent / (1f + gapDepth);
        IList seriesList = seriesCollection.GetSeriesList();

        // Rotations in [0,90) or [180,270) take series in the outer loop. Rotations in [90,180) or
        // [270,360) take categories in the outer loop. Any rotation outside 0 to 359 matches
        // neither branch, and nothing is drawn.
        if ((chart.GetRotation() >= 0 && chart.GetRotation() < 90) || (chart.GetRotation() >= 180 && chart.GetRotation() < 270))
        {
            for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
            {
                // In [0,90) series run from last to first. In [180,270) the second flip below
                // turns that back into first to last. A reversed series axis then flips the order
                // once more.
                int seriesPosition = seriesList.Count - 1 - seriesStep;
                if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
                {
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                }
                if (chart.GetSeriesAxis().IsReversed())
                {
                    seriesPosition = seriesList.Count - 1 - seriesPosition;
                }

                DataSeries series = (DataSeries)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                DataPointCollection points = series.GetPoints();

                for (int category = 0; category < categoryCount; category++)
                {
                    int position = category;
                    if (chart.GetRotation() >= 180 && chart.GetRotation() < 270)
                    {
                        position = categoryCount - 1 - position;
                    }

                    // Depth bars place each cell by plain category width, with no slot-width call
                    // as in the share layout.
                    float left = categoryWidth * position + gap / 2f;
                    left = chart.GetPlotArea().GetLeft() + left;
                    int pointIndex = position;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - position;
                    }

                    DataPoint2 point = points.GetPoint(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }

                    // The value is passed through the axis' ScaleValue before the difference from
                    // baseValue is taken. On a reversed axis the sign of the height is flipped.
                    double scaledValue = valueAxis.ScaleValue(point.GetValue());
                    float height = (float)ShapeGeometry2.SubtractRounded(baseValue, scaledValue) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    // The 1-based series number and the series count are given to AddArcSegments
                    // and ComputeArcPoint. They use these together with depth when building and
                    // anchoring the bar.
                    AddArcSegments(context, point, chart, baseline, height, left, barWidth, depth, seriesIndex + 1, seriesList.Count);
                    // isNegative comes from the final height after any reversal. It records on
                    // which side of the baseline the bar lies, and it goes into the label item as
                    // a fourth element.
                    bool isNegative = ShapeGeometry2.SubtractRounded((double)height, 0d) < 0d;

                    PointF anchor = ComputeArcPoint(chart, baseline, height, left, barWidth, depth, seriesIndex + 1, seriesList.Count, isNegative);
                    // Each bar's label is placed right after that bar through a one-item list, so
                    // labels follow the same visiting order as the bars.
                    labelItems.Clear();
                    labelItems.Add(new object[] { seriesIndex, pointIndex, anchor, isNegative });
                    PlaceItems(context, chart, labelItems);
                }
            }
        }
        else if ((chart.GetRotation() >= 90 && chart.GetRotation() < 180) || (chart.GetRotation() >= 270 && chart.GetRotation() < 360))
        {
            // Here categories form the outer loop. Both categories and series are visited in
            // reverse for rotations in [270,360).
            for (int category = 0; category < categoryCount; category++)
            {
                int position = category;
                if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
                {
                    position = categoryCount - 1 - position;
                }

                for (int seriesStep = 0; seriesStep < seriesList.Count; seriesStep++)
                {
                    int seriesPosition = seriesStep;
                    if (chart.GetRotation() >= 270 && chart.GetRotation() < 360)
                    {
                        seriesPosition = seriesList.Count - 1 - seriesPosition;
                    }
                    // A reversed series axis flips the series order after any flip for rotation.
                    // In [270,360) it therefore restores first-to-last order.
                    if (chart.GetSeriesAxis().IsReversed())
                    {
                        seriesPosition = seriesList.Count - 1 - seriesPosition;
                    }

                    DataSeries series = (DataSeries)seriesList[seriesPosition];
                    int seriesIndex = series.GetIndex();
                    float left = categoryWidth * position + gap / 2f;
                    left = chart.GetPlotArea().GetLeft() + left;
                    DataPointCollection points = series.GetPoints();
                    int pointIndex = position;
                    if (categoryAxis.IsReversed())
                    {
                        pointIndex = categoryCount - 1 - position;
                    }

                    DataPoint2 point = points.GetPoint(pointIndex);
                    if (point == null || point.IsEmpty())
                    {
                        continue;
                    }

                    double scaledValue = valueAxis.ScaleValue(point.GetValue());
                    float height = (float)ShapeGeometry2.SubtractRounded(baseValue, scaledValue) / (float)(valueAxis.GetMax() - valueAxis.GetMin()) * chart.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed())
                    {
                        height = -height;
                    }

                    AddArcSegments(context, point, chart, baseline, height, left, barWidth, depth, seriesIndex + 1, seriesList.Count);
                    bool isNegative = ShapeGeometry2.SubtractRounded((double)height, 0d) < 0d;

                    PointF anchor = ComputeArcPoint(chart, baseline, height, left, barWidth, depth, seriesIndex + 1, seriesList.Count, isNegative);
                    labelItems.Clear();
                    labelItems.Add(new object[] { seriesIndex, pointIndex, anchor, isNegative });
                    PlaceItems(context, chart, labelItems);
                }
            }
        }
    }
}
