/*
 * Lays out the data labels for bar charts whose category axis runs backwards from the plot end.
 * For each category and series it works out the bar's slot along the category axis and its start
 * and length along the value axis, hands the bar to ResolveSegments, and records a label anchor.
 * The methods here cover the clustered case (LayoutLabels), the stacked case
 * (LayoutLabelsAlongAxis, or LayoutLabelsAcrossAxis when the category axis is horizontal) and the
 * percent-stacked case (DrawLabelGroup, or LayoutTree when horizontal). The paths shown collect
 * {series index, point index, anchor} triples and call PlaceLabels once, after every bar is done.
 * The stacked paths buffer one category's bars, let InsertEntry order them, and resolve them in
 * that order before moving to the next category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct SeriesLayout
{
    /// <summary>
    /// Clustered bars. A_2 goes to ResolveSegments and ComputeLabelPoint in the slot where the
    /// stacked paths pass the segment start, and A_3 is subtracted from each transformed value
    /// before it is scaled.
    /// </summary>
    private static void LayoutLabels(RenderContext A_0, ChartArea A_1, float A_2, double A_3)
    {
        LayoutEngine engine = A_1.GetLayoutEngine();
        FontMetrics2 metrics = A_1.GetMetrics();
        int seriesCount = engine.Count;
        AxisRange valueAxis = A_1.GetValueAxis();
        AxisRange categoryAxis = A_1.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int max = (int)categoryAxis.GetMaximum();
        int min = (int)categoryAxis.GetMinimum();
        AxisScale scale = categoryAxis.GetScale();
        // The +1 counts both ends of the category range, so the plot length is split into that
        // many equal intervals.
        int intervalCount = GridRenderer.DateDifference(scale, max, min, A_1.IsDateAxis()) + 1;
        float intervalSize = metrics.GetLength() / intervalCount;
        // The series count is passed so that all clustered bars of a category fit inside one
        // interval.
        float barSize = A_1.GetMetrics().GetBarSize(true, intervalCount, seriesCount);
        float spacing = A_1.GetMetrics().GetSpacing();
        // The gap is a percentage of the bar size, and half of it is placed before the first bar.
        float gap = barSize * A_1.GetGapWidth() / 100f;
        ArrayList categories = ListBuilder.BuildCategories(A_1.GetLayoutEngine().GetCategories(), A_1.IsDateAxis());
        int categoryCount = categories.Count;
        for (int i = 0; i < categoryCount; i++)
        {
            int category = int.Parse(categories[i].ToString());
            // The category is snapped to the start of its interval before its offset from the axis
            // minimum is measured, so values inside one interval share a slot.
            category = GridRenderer.StartOfInterval(scale, category, A_1.IsDateAxis());
            int offset = GridRenderer.DateDifference(scale, category, (int)categoryAxis.GetMinimum(), A_1.IsDateAxis());
            float start = intervalSize * offset;
            float position = start + gap / 2f;
            // Example: End 500, intervalSize 100, offset 2, gap 20, barSize 30 gives start 200 and
            // position 500 - 210 + 30 = 320. The loop then lowers it to 290 for the first series
            // and 260 for the second.
            position = A_1.GetMetrics().GetEnd() - position + barSize;
            IList seriesList = engine.GetSeries();
            for (int j = 0; j < seriesList.Count; j++)
            {
                DataSeries2 series = (DataSeries2)seriesList[j];
                int seriesIndex = series.GetIndex();
                // The step comes before the empty-point check, so an empty point still keeps its
                // slot and the later bars do not shift.
                position -= barSize;
                ValueList values = series.GetValues();
                int pointIndex = i;
                if (categoryAxis.IsReversed())
                {
                    // Example: with 5 categories, i = 0 reads point 4.
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint2 point = values.GetPoint(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                double value = valueAxis.Transform(point.GetValue());
                // Example: transformed value 30, A_3 0, axis 0..100, extent 200 gives length 60. A
                // reversed value axis negates the length.
                float length = (float)(value - A_3) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * A_1.GetMetrics().GetExtent();
                if (valueAxis.IsReversed())
                {
                    length = -length;
                }
                // NaN fills the stacked-value slot that the stacked paths fill with the stacked
                // total.
                ResolveSegments(A_0, point, A_1, position, barSize, spacing, A_2, length, double.NaN);
                PointF anchor = ComputeLabelPoint(A_1, position, barSize, spacing, A_2, length);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }
        }
        // All anchors are placed together, after every bar has been resolved.
        PlaceLabels(A_0, A_1, labels);
    }

    /// <summary>
    /// Stacked bars. A_3 is the number of category slots. A_2 is only forwarded to the horizontal
    /// variant.
    /// </summary>
    internal static void LayoutLabelsAlongAxis(RenderContext A_0, ChartArea A_1, double A_2, int A_3)
    {
        LayoutEngine engine = A_1.GetLayoutEngine();
        AxisRange valueAxis = A_1.GetValueAxis();
        AxisRange categoryAxis = A_1.GetCategoryAxis();
        float baseLine = 0f;
        // The bars start at the plot start, or at the far end (start + extent) when the value axis
        // is reversed.
        if (!A_1.GetValueAxis().IsReversed())
        {
            baseLine = A_1.GetMetrics().GetStart();
        }
        else
        {
            baseLine = A_1.GetMetrics().GetStart() + A_1.GetMetrics().GetExtent();
        }
        // A horizontal category axis takes the date-aware path, which gets the computed baseline.
        if (categoryAxis.GetOrientation() == Orientation3.Horizontal)
        {
            LayoutLabelsAcrossAxis(A_0, A_1, baseLine, A_2);
            return;
        }
        ArrayList labels = new ArrayList();
        float intervalSize = A_1.GetMetrics().GetLength() / A_3;
        // A series count of 1 is passed because stacked series share one bar slot.
        float barSize = A_1.GetMetrics().GetBarSize(true, A_3, 1);
        float spacing = A_1.GetMetrics().GetSpacing();
        float gap = barSize * A_1.GetGapWidth() / 100f;
        for (int i = 0; i < A_3; i++)
        {
            ArrayList entries = new ArrayList();
            IList seriesList = engine.GetSeries();
            for (int j = 0; j < seriesList.Count; j++)
            {
                DataSeries2 series = (DataSeries2)seriesList[j];
                int seriesIndex = series.GetIndex();
                // The position depends only on the category, so every series of the stack lies on
                // the same line. Example: intervalSize 50, i = 3, gap 10, End 400 gives 400 - 155
                // = 245.
                float position = intervalSize * i + gap / 2f;
                position = A_1.GetMetrics().GetEnd() - position;
                ValueList values = series.GetValues();
                int pointIndex = i;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = A_3 - 1 - pointIndex;
                }
                DataPoint2 point = values.GetPoint(pointIndex);
                int seriesPosition = j;
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                double value = point.GetValue();
                double stackedValue;
                // ComputeStack can rewrite value through ref and yields the stacked total. A false
                // result drops the point with no bar and no label.
                if (!MathHelper.ComputeStack(ref value, out stackedValue, seriesList, seriesPosition, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }
                float length;
                // Only the first series is measured from the axis minimum. Later series use their
                // raw value as the segment length.
                if (j != 0)
                {
                    length = (float)value / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * A_1.GetMetrics().GetExtent();
                }
                else
                {
                    length = (float)(value - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * A_1.GetMetrics().GetExtent();
                }
                // The segment starts at top - length past the baseline. Example: stackedValue 50,
                // value 20, axis 0..100, extent 200 gives top 100 and length 40, so end = baseLine
                // + 60.
                float top = (float)(stackedValue - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * A_1.GetMetrics().GetExtent();
                float end;
                if (!valueAxis.IsReversed())
                {
                    end = baseLine + (top - length);
                }
                else
                {
                    // Reversed axes mirror the offset and the length around the baseline.
                    end = baseLine - (top - length);
                    length = -length;
                }
                object[] entry = new object[] { point, position, end, length, stackedValue };
                // InsertEntry decides the order in which this category's segments are resolved.
                // Labels are still recorded in series order.
                InsertEntry(value, entry, entries, valueAxis);
                PointF anchor = ComputeAnchorPoint(A_1, position, barSize, spacing, end, length);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }
            // Segments are resolved only after every series of the category has been entered, in
            // the order InsertEntry left.
            for (int k = 0; k < entries.Count; k++)
            {
                object[] entry = (object[])entries[k];
                DataPoint2 point = (DataPoint2)entry[0];
                ResolveSegments(A_0, point, A_1, (float)entry[1], barSize, spacing, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            entries.Clear();
        }
        PlaceLabels(A_0, A_1, labels);
    }

    /// <summary>
    /// Stacked bars on a horizontal category axis. Slots come from the date-aware interval maths of
    /// LayoutLabels, and A_2 is the baseline.
    /// </summary>
    private static void LayoutLabelsAcrossAxis(RenderContext A_0, ChartArea A_1, float A_2, double A_3)
    {
        LayoutEngine engine = A_1.GetLayoutEngine();
        AxisRange valueAxis = A_1.GetValueAxis();
        AxisRange categoryAxis = A_1.GetCategoryAxis();
        ArrayList labels = new ArrayList();
        int max = (int)categoryAxis.GetMaximum();
        int min = (int)categoryAxis.GetMinimum();
        AxisScale scale = categoryAxis.GetScale();
        int intervalCount = GridRenderer.DateDifference(scale, max, min, A_1.IsDateAxis()) + 1;
        float intervalSize = A_1.GetMetrics().GetLength() / intervalCount;
        float barSize = A_1.GetMetrics().GetBarSize(true, intervalCount, 1);
        float spacing = A_1.GetMetrics().GetSpacing();
        float gap = barSize * A_1.GetGapWidth() / 100f;
        ArrayList categories = ListBuilder.BuildCategories(A_1.GetLayoutEngine().GetCategories(), A_1.IsDateAxis());
        int categoryCount = categories.Count;
        for (int i = 0; i < categoryCount; i++)
        {
            ArrayList entries = new ArrayList();
            int category = int.Parse(categories[i].ToString());
            category = GridRenderer.StartOfInterval(scale, category, A_1.IsDateAxis());
            int offset = GridRenderer.DateDifference(scale, category, (int)categoryAxis.GetMinimum(), A_1.IsDateAxis());
            float start = intervalSize * offset;
            float position = start + gap / 2f;
            // There is no per-series step here, because stacked series share one slot.
            position = A_1.GetMetrics().GetEnd() - position;
            IList seriesList = engine.GetSeries();
            for (int j = 0; j < seriesList.Count; j++)
            {
                DataSeries2 series = (DataSeries2)seriesList[j];
                int seriesIndex = series.GetIndex();
                ValueList values = series.GetValues();
                int pointIndex = i;
                if (categoryAxis.IsReversed())
                {
                    // The reversal uses the count of built categories, not the interval count.
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                DataPoint2 point = values.GetPoint(pointIndex);
                int seriesPosition = j;
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                double value = point.GetValue();
                double stackedValue;
                if (!MathHelper.ComputeStack(ref value, out stackedValue, seriesList, seriesPosition, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
                {
                    continue;
                }
                // As in the vertical stacked path, the first series and the top are measured from
                // the axis minimum.
                float length = (float)(j != 0 ? value : value - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * A_1.GetMetrics().GetExtent();
                float top = (float)(stackedValue - valueAxis.GetMinimum()) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * A_1.GetMetrics().GetExtent();
                float end;
                if (!valueAxis.IsReversed())
                {
                    // end is the segment start along the value axis, the same as in the vertical
                    // stacked path.
                    end = A_2 + (top - length);
                }
                else
                {
                    end = A_2 - (top - length);
                    length = -length;
                }
                object[] entry = new object[] { point, position, end, length, stackedValue };
                InsertEntry(value, entry, entries, valueAxis);
                PointF anchor = ComputeAnchorPoint(A_1, position, barSize, spacing, end, length);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }
            // The buffered segments are resolved per category, so the next category starts with an
            // empty list.
            for (int k = 0; k < entries.Count; k++)
            {
                object[] entry = (object[])entries[k];
                DataPoint2 point = (DataPoint2)entry[0];
                ResolveSegments(A_0, point, A_1, (float)entry[1], barSize, spacing, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            entries.Clear();
        }
        PlaceLabels(A_0, A_1, labels);
    }

    /// <summary>
    /// Percent-stacked bars, where each point is scaled as a share of its category total. A_3 is
    /// the number of category slots.
    /// </summary>
    internal static void DrawLabelGroup(RenderContext A_0, ChartArea A_1, double A_2, int A_3)
    {
        LayoutEngine engine = A_1.GetLayoutEngine();
        AxisRange valueAxis = A_1.GetValueAxis();
        AxisRange categoryAxis = A_1.GetCategoryAxis();
        float baseLine = 0f;
        if (!A_1.GetValueAxis().IsReversed())
        {
            // The baseline sits where zero falls on the value axis. Example: axis -20..80, extent
            // 200 gives start + 0.2 × 200 = start + 40.
            baseLine = A_1.GetMetrics().GetStart() + (float)Math.Abs(valueAxis.GetMinimum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * A_1.GetMetrics().GetExtent();
        }
        else
        {
            // With a reversed axis the distance is taken from the maximum. In the same example it
            // is |80/100| × 200 = 160.
            baseLine = A_1.GetMetrics().GetStart() + (float)Math.Abs(valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())) * A_1.GetMetrics().GetExtent();
        }
        if (categoryAxis.GetOrientation() == Orientation3.Horizontal)
        {
            // A horizontal category axis is handed to LayoutTree with the zero baseline.
            LayoutTree(A_0, A_1, baseLine, A_2);
            return;
        }
        ArrayList labels = new ArrayList();
        float intervalSize = A_1.GetMetrics().GetLength() / A_3;
        float barSize = A_1.GetMetrics().GetBarSize(true, A_3, 1);
        float spacing = A_1.GetMetrics().GetSpacing();
        float gap = barSize * A_1.GetGapWidth() / 100f;
        for (int i = 0; i < A_3; i++)
        {
            ArrayList entries = new ArrayList();
            IList seriesList = engine.GetSeries();
            for (int j = 0; j < seriesList.Count; j++)
            {
                DataSeries2 series = (DataSeries2)seriesList[j];
                int seriesIndex = series.GetIndex();
                float position = intervalSize * i + gap / 2f;
                position = A_1.GetMetrics().GetEnd() - position;
                ValueList values = series.GetValues();
                int pointIndex = i;
                if (categoryAxis.IsReversed())
                {
                    pointIndex = A_3 - 1 - pointIndex;
                }
                DataPoint2 point = values.GetPoint(pointIndex);
                int seriesPosition = j;
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                // The total of all series at this point is the divisor used below. A zero total
                // skips the point, so no bar and no label are produced.
                double total = MathHelper.ComputeStackTotal(seriesList, pointIndex);
                if (total == 0d)
                {
                    continue;
                }
                double value = point.GetValue();
                double stackedValue;
                // This overload receives the axis and the total. A false result drops the point.
                if (!MathHelper.ComputeStack(ref value, out stackedValue, seriesList, seriesPosition, pointIndex, valueAxis, total))
                {
                    continue;
                }
                // The value becomes a percentage of the total and is then scaled by the axis
                // range. Example: value 25, total 200, axis 0..100, extent 400 gives 12.5% and a
                // length of 50. There is no minimum offset, because the baseline already sits at
                // zero.
                float length = (float)value * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * A_1.GetMetrics().GetExtent();
                float top = (float)stackedValue * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * A_1.GetMetrics().GetExtent();
                float end;
                if (!valueAxis.IsReversed())
                {
                    end = baseLine + (top - length);
                }
                else
                {
                    end = baseLine - (top - length);
                    length = -length;
                }
                object[] entry = new object[] { point, position, end, length, stackedValue };
                InsertEntry(value, entry, entries, valueAxis);
                PointF anchor = ComputeAnchorPoint(A_1, position, barSize, spacing, end, length);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }
            for (int k = 0; k < entries.Count; k++)
            {
                object[] entry = (object[])entries[k];
                DataPoint2 point = (DataPoint2)entry[0];
                // Segments are resolved in the order InsertEntry produced, after the whole
                // category has been entered.
                ResolveSegments(A_0, point, A_1, (float)entry[1], barSize, spacing, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            entries.Clear();
        }
        // Labels for every category are placed in one call at the end.
        PlaceLabels(A_0, A_1, labels);
    }
}
