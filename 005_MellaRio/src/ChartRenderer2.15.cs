/*
 * Lays out and draws per-point labels for column charts, in two styles: percent-stacked columns
 * placed by category index or by date period, and columns placed one series per depth position.
 * LayoutSubtree and LayoutBranches hand off to LayoutLevel and PlaceLevelNodes when the category
 * axis has a Date scale. Each stacked pass builds a list of entries and anchors for one category
 * at a time, arranges its labels with a shared ratio, then draws and clears the anchors before the
 * next category. LayoutBranches instead draws each point as soon as its anchor is computed, so the
 * loop order picked from the rotation sets the drawing order.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer2
{
    /// <summary>
    /// Percent-stacked pass over categories. The zero line is computed here and reused by both this
    /// path and the date path.
    /// </summary>
    internal static void LayoutSubtree(RenderContext context, ChartModel2 model, double baseValue, int count)
    {
        SeriesCollection seriesCollection = model.GetSeriesCollection();
        ValueRange valueAxis = model.GetValueAxis();
        ValueRange categoryAxis = model.GetCategoryAxis();
        // The zero line sits above the plot bottom by the share of the axis span below zero, e.g.
        // min -20 and max 80 give |-20/100| = 0.2, so it is bottom - 0.2 * height. A reversed axis
        // measures from the maximum instead.
        float zeroLine = 0f;

        if (valueAxis.IsReversed())
            zeroLine = model.GetPlotBounds().GetBottom() - (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * model.GetPlotBounds().GetHeight();
        else
            zeroLine = model.GetPlotBounds().GetBottom() - (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * model.GetPlotBounds().GetHeight();

        // Date category axes are spaced by calendar period rather than by index, so they are
        // handled entirely by LayoutLevel.
        if (categoryAxis.GetScaleKind() == ScaleKind2.Date)
        {
            LayoutLevel(context, model, zeroLine, baseValue);
            return;
        }

        ArrayList anchors = new ArrayList();
        // Each category gets an equal slice of the plot width. The gap is a percentage of the bar
        // width, and half of it is added before the bar to centre it in its slot.
        float slotWidth = model.GetPlotBounds().GetWidth() / count;
        float barWidth = model.GetPlotBounds().GetBarWidth(false, count, 1);
        float depth = model.GetPlotBounds().GetDepth();
        float gap = barWidth * model.GetGapWidth() / 100f;

        for (int slot = 0; slot < count; slot++)
        {
            int category = slot;
            // Above 180 degrees of rotation the slots are walked right to left, so the last
            // category is handled first.
            if (model.GetRotation() > 180)
                category = count - 1 - slot;

            float left = model.GetPlotBounds().GetLeft() + slotWidth * category + gap / 2f;
            ArrayList entries = new ArrayList();
            IList seriesList = seriesCollection.GetSeriesList();

            for (int position = 0; position < seriesList.Count; position++)
            {
                DataSeries series = (DataSeries)seriesList[position];
                int seriesIndex = series.GetIndex();
                SampleCollection samples = series.GetSamples();
                int pointIndex = category;
                // A reversed category axis reads samples from the other end while keeping the
                // on-screen slot position.
                if (categoryAxis.IsReversed())
                    pointIndex = count - 1 - category;

                DataPoint3 point = samples.GetSample(pointIndex);
                // Missing, empty or hidden points produce no entry and no anchor.
                if (point == null || point.IsEmpty() || point.IsHidden())
                    continue;

                double total = MathHelper2.SumAt(seriesList, pointIndex);
                // A category whose values sum to zero has no percentages to show, so every series
                // skips it.
                if (total == 0d)
                    continue;

                double lower = point.GetValue();
                double upper;
                // GetStackBounds may replace lower and yields upper for this series' place in the
                // stack. A false result drops the point.
                if (!MathHelper2.GetStackBounds(ref lower, out upper, seriesList, position, pointIndex, valueAxis, total))
                    continue;

                // Values become a percentage of the category total, then a fraction of the axis
                // span, then pixels. For example, 20 of a total of 80 is 25 percent, which on a
                // 0..100 axis and a 200 pixel plot gives 50.
                float lowerHeight = (float)lower * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotBounds().GetHeight();
                float upperHeight = (float)upper * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotBounds().GetHeight();
                float top;
                // The top edge is offset from the zero line by the segment's height: downward for
                // a reversed axis and upward otherwise.
                if (valueAxis.IsReversed())
                {
                    top = zeroLine + (upperHeight - lowerHeight);
                }
                else
                {
                    top = zeroLine - (upperHeight - lowerHeight);
                    // On a normal axis the height is negated to match the upward direction of the
                    // top calculation.
                    lowerHeight = -lowerHeight;
                }

                // Slot order is point, left, top, height, upper. The casts in the label loop below
                // read the same positions.
                object[] entry = new object[] { point, left, top, lowerHeight, upper };
                InsertEntry(lower, entry, entries, valueAxis);
                PointF anchor = ComputeAnchor(model, left, barWidth, depth, top, lowerHeight);
                anchors.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            // One ratio is shared by reference across all labels of this category and is reset to
            // 1 for the next one.
            double ratio = 1d;
            for (int i = 0; i < entries.Count; i++)
            {
                object[] entry = (object[])entries[i];
                DataPoint3 point = (DataPoint3)entry[0];
                ArrangeSliceLabels(context, point, model, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4], ref ratio);
            }

            entries.Clear();
            // Anchors hold only this category's points, because the list is cleared after each
            // draw.
            DrawEntries(context, model, anchors);
            anchors.Clear();
        }
    }

    /// <summary>
    /// Date-axis version of the stacked pass. Columns are positioned by how many base-unit periods
    /// lie between their date and the axis minimum, not by their index.
    /// </summary>
    private static void LayoutLevel(RenderContext context, ChartModel2 model, float zeroLine, double baseValue)
    {
        SeriesCollection seriesCollection = model.GetSeriesCollection();
        ValueRange valueAxis = model.GetValueAxis();
        ValueRange categoryAxis = model.GetCategoryAxis();
        ArrayList anchors = new ArrayList();
        // The axis bounds are cut to whole date serial numbers before counting periods.
        int maximum = (int)categoryAxis.GetMaximum();
        int minimum = (int)categoryAxis.GetMinimum();
        ScaleInfo baseUnit = categoryAxis.GetBaseUnit();
        // The count from CountYearsBetween plus one gives the slot count; for example, 4 gives 5
        // slots, so each slot is a fifth of the width.
        int slotCount = LabelLayout2.CountYearsBetween(baseUnit, maximum, minimum, model.IsDate1904()) + 1;
        float slotWidth = model.GetPlotBounds().GetWidth() / slotCount;
        float barWidth = model.GetPlotBounds().GetBarWidth(false, slotCount, 1);
        float depth = model.GetPlotBounds().GetDepth();
        float gap = barWidth * model.GetGapWidth() / 100f;
        // Categories come from CollectChildLists. Their count, not slotCount, drives the loop, so
        // some slots may stay empty.
        ArrayList categories = ChartLayoutHelper.CollectChildLists((IList)model.GetSeriesCollection().GetCategoryValues(), model.IsDate1904());
        int categoryCount = categories.Count;

        for (int slot = 0; slot < categoryCount; slot++)
        {
            int category = slot;
            if (model.GetRotation() > 180)
                category = categoryCount - 1 - slot;

            // The category text must parse as an integer, or int.Parse throws. It is then
            // truncated to the start of its period.
            int date = int.Parse(categories[category].ToString());
            date = LabelLayout2.TruncateToPeriod(baseUnit, date, model.IsDate1904());
            // Categories that truncate to the same period get the same offset and therefore share
            // a left edge.
            int offset = LabelLayout2.CountYearsBetween(baseUnit, date, (int)categoryAxis.GetMinimum(), model.IsDate1904());
            float shift = (float)(slotWidth * offset);
            float left = model.GetPlotBounds().GetLeft() + gap / 2f + shift;
            ArrayList entries = new ArrayList();
            IList seriesList = seriesCollection.GetSeriesList();

            for (int position = 0; position < seriesList.Count; position++)
            {
                DataSeries series = (DataSeries)seriesList[position];
                int seriesIndex = series.GetIndex();
                SampleCollection samples = series.GetSamples();
                int pointIndex = category;
                // Reversal here is taken over the category count rather than over the slot count.
                if (categoryAxis.IsReversed())
                    pointIndex = categoryCount - 1 - category;

                DataPoint3 point = samples.GetSample(pointIndex);
                if (point == null || point.IsEmpty() || point.IsHidden())
                    continue;

                double total = MathHelper2.SumAt(seriesList, pointIndex);
                if (total == 0d)
                    continue;

                double lower = point.GetValue();
                double upper;
                if (!MathHelper2.GetStackBounds(ref lower, out upper, seriesList, position, pointIndex, valueAxis, total))
                    continue;

                float lowerHeight = (float)lower * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotBounds().GetHeight();
                float upperHeight = (float)upper * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotBounds().GetHeight();
                float top;
                if (valueAxis.IsReversed())
                {
                    top = zeroLine + (upperHeight - lowerHeight);
                }
                else
                {
                    top = zeroLine - (upperHeight - lowerHeight);
                    lowerHeight = -lowerHeight;
                }

                object[] entry = new object[] { point, left, top, lowerHeight, upper };
                InsertEntry(lower, entry, entries, valueAxis);
                PointF anchor = ComputeAnchor(model, left, barWidth, depth, top, lowerHeight);
                anchors.Add(new object[] { seriesIndex, pointIndex, anchor });
            }

            double ratio = 1d;
            for (int i = 0; i < entries.Count; i++)
            {
                object[] entry = (object[])entries[i];
                DataPoint3 point = (DataPoint3)entry[0];
                ArrangeSliceLabels(context, point, model, (float)entry[1], barWidth, depth, (float)entry[2], (float)entry[3], (double)entry[4], ref ratio);
            }

            entries.Clear();
            DrawEntries(context, model, anchors);
            anchors.Clear();
        }
    }

    /// <summary>
    /// Draws labels for columns where each series has its own depth position. Points are placed
    /// against crossValue rather than stacked.
    /// </summary>
    internal static void LayoutBranches(RenderContext context, ChartModel2 model, float baseLine, double crossValue, int count)
    {
        SeriesCollection seriesCollection = model.GetSeriesCollection();
        ValueRange valueAxis = model.GetValueAxis();
        ValueRange categoryAxis = model.GetCategoryAxis();

        if (categoryAxis.GetScaleKind() == ScaleKind2.Date)
        {
            PlaceLevelNodes(context, model, baseLine, crossValue);
            return;
        }

        float depthRatio = model.GetDepthPercent() / 100f;
        float gapDepth = model.GetGapDepth() / 100f;
        float gapRatio = model.GetGapWidth() / 100f;
        ArrayList entries = new ArrayList();
        float slotWidth = model.GetPlotBounds().GetWidth() / count;
        // Column and gap together fill one slot. For example, a width of 600 with 4 categories
        // gives 150 per slot, and a 50 percent gap gives a column of 100 and a gap of 50, which
        // puts the column 25 in from the slot start.
        float columnWidth = slotWidth / (1f + gapRatio);
        float gap = columnWidth * gapRatio;
        // Column depth is the slot width scaled by the depth percent and shrunk by the depth gap
        // in the same way as the width.
        float columnDepth = slotWidth * depthRatio / (1f + gapDepth);
        IList seriesList = seriesCollection.GetSeriesList();
        int rotation = model.GetRotation();

        // Rotation picks the loop nesting. The [0,90) and [180,270) ranges walk series on the
        // outside, while [90,180) and [270,360) walk categories on the outside. Any rotation
        // outside 0..359 matches neither range, so nothing is drawn.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
        {
            for (int step = 0; step < seriesList.Count; step++)
            {
                // Series start from the last one. The 180..270 range flips this back to
                // first-to-last, and a reversed series axis flips it once more.
                int position = seriesList.Count - 1 - step;
                if (rotation >= 180 && rotation < 270)
                    position = seriesList.Count - 1 - position;
                if (model.GetSeriesAxis().IsReversed())
                    position = seriesList.Count - 1 - position;

                DataSeries series = (DataSeries)seriesList[position];
                int seriesIndex = series.GetIndex();
                SampleCollection samples = series.GetSamples();

                for (int index = 0; index < count; index++)
                {
                    int category = index;
                    if (rotation >= 180 && rotation < 270)
                        category = count - 1 - category;

                    float left = slotWidth * category + gap / 2f;
                    left = model.GetPlotBounds().GetLeft() + left;
                    int pointIndex = category;
                    if (categoryAxis.IsReversed())
                        pointIndex = count - 1 - category;

                    DataPoint3 point = samples.GetSample(pointIndex);
                    if (point == null || point.IsEmpty() || point.IsHidden())
                        continue;

                    double value = valueAxis.ScaleValue(point.GetValue());
                    // Height is the scaled value's distance from crossValue as a share of the axis
                    // span. For example, crossValue 0 and a value of 30 on a 0..100 axis with a
                    // 200 pixel plot give -60. A reversed axis flips the sign.
                    float height = (float)(crossValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotBounds().GetHeight();
                    if (valueAxis.IsReversed())
                        height = -height;

                    // The series index is passed one-based together with the series count to
                    // choose the depth position.
                    PlaceSliceLabels(context, point, model, baseLine, height, left, columnWidth, columnDepth, seriesIndex + 1, seriesList.Count);
                    PointF anchor = ComputeLabelPoint(model, baseLine, height, left, columnWidth, columnDepth, seriesIndex + 1, seriesList.Count);
                    // Each point is drawn on its own as soon as its anchor is known, so the draw
                    // order follows these loops.
                    entries.Clear();
                    entries.Add(new object[] { seriesIndex, pointIndex, anchor });
                    DrawEntries(context, model, entries);
                }
            }
        }
        else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
        {
            // Here categories form the outer loop. At 270 and above, both categories and series
            // are walked in reverse, and a reversed series axis flips the series order again.
            for (int step = 0; step < count; step++)
            {
                int category = step;
                if (rotation >= 270)
                    category = count - 1 - category;

                for (int index = 0; index < seriesList.Count; index++)
                {
                    int position = index;
                    if (rotation >= 270)
                        position = seriesList.Count - 1 - position;
                    if (model.GetSeriesAxis().IsReversed())
                        position = seriesList.Count - 1 - position;

                    DataSeries series = (DataSeries)seriesList[position];
                    int seriesIndex = series.GetIndex();
                    float left = slotWidth * category + gap / 2f;
                    left = model.GetPlotBounds().GetLeft() + left;
                    SampleCollection samples = series.GetSamples();
                    int pointIndex = category;
                    if (categoryAxis.IsReversed())
                        pointIndex = count - 1 - category;

                    DataPoint3 point = samples.GetSample(pointIndex);
                    if (point == null || point.IsEmpty() || point.IsHidden())
                        continue;

                    double value = valueAxis.ScaleValue(point.GetValue());
                    float height = (float)(crossValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotBounds().GetHeight();
                    if (valueAxis.IsReversed())
                        height = -height;

                    PlaceSliceLabels(context, point, model, baseLine, height, left, columnWidth, columnDepth, seriesIndex + 1, seriesList.Count);
                    PointF anchor = ComputeLabelPoint(model, baseLine, height, left, columnWidth, columnDepth, seriesIndex + 1, seriesList.Count);
                    entries.Clear();
                    entries.Add(new object[] { seriesIndex, pointIndex, anchor });
                    DrawEntries(context, model, entries);
                }
            }
        }
    }
}
