/*
 * Lays out horizontal bars for a chart whose categories run down the plot height and whose values
 * run across its width, turning each series point into a bar node and collecting a label anchor
 * for it. PlaceColumns handles stacked bars and PlaceSegments handles percent-stacked bars; each
 * first finds the x coordinate of the value baseline, then hands date category axes to a date-slot
 * variant. LayoutClusteredDateBars instead places one bar per series side by side in each date
 * slot. Within a category, the stacked paths gather segments through InsertItem and only pass them
 * to LayoutSegmentNode once every series is seen. Label entries accumulate across all categories
 * and are drawn by one DrawLabels call after the bars.
 */
using System;

internal partial class LabelLayout2 {
    /// <summary>
    /// Slot positions come from how many periods a category's normalized date lies from the
    /// category axis MoveDistance value, so slots are spaced by calendar distance rather than by
    /// list position; the bar length is the transformed value measured from origin.
    /// </summary>
    private static void LayoutClusteredDateBars(RenderContext context, PrintLayout layout, float baseline, double origin) {
        EntryCollection2 entries = layout.GetPageList();
        BoxMetrics box = layout.GetPageOneHost();
        // seriesCount goes into GetBarSize so that the width of one slot is shared between the
        // bars of all series.
        int seriesCount = entries.Count;
        AnimationEffect6 valueAxis = layout.GetPageThreeView();
        AnimationEffect6 categoryAxis = layout.GetPageOneView();
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        int start = (int)categoryAxis.StartOffset();
        int end = (int)categoryAxis.MoveDistance();
        CropMode unit = categoryAxis.Easing();
        // The slot count covers every period from start to end inclusive: a difference of 4 units
        // gives 5 slots, and a plot height of 200 then gives a slotSize of 40.
        int slotCount = AutoFitLayout.DiffInPeriodUnits(unit, start, end, layout.IsModifiedFlag()) + 1;
        float slotSize = box.GetPlotHeight() / slotCount;
        float barSize = layout.GetPageOneHost().GetBarSize(true, slotCount, seriesCount);
        float depth = layout.GetPageOneHost().GetDepth();
        // Spacing is a percentage of bar size: barSize 10 with spacing 50 gives a gap of 5, and
        // half of it is left at the start of each slot.
        float gap = barSize * layout.PageSpacingValue() / 100f;
        System.Collections.ArrayList categories = LabelFormatter.CollectCategoryValues(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++) {
            // Category values are read as integer dates, so text that is not an integer makes
            // int.Parse throw; normalizing to the period start puts dates of the same period into
            // the same slot.
            int date = int.Parse(categories[category].ToString());
            date = AutoFitLayout.NormalizeToPeriodStart(unit, date, layout.IsModifiedFlag());
            int periods = AutoFitLayout.DiffInPeriodUnits(unit, date, (int)categoryAxis.MoveDistance(), layout.IsModifiedFlag());
            float offset = slotSize * periods;
            float position = offset + gap / 2f;
            // barSize is added here because each series subtracts it before use, so the first
            // series' bar starts at bottom minus offset minus half the gap and each later series
            // sits one bar size further up.
            position = layout.GetPageOneHost().GetBottom() - position + barSize;
            System.Collections.IList seriesList = entries.SortedCopy();
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++) {
                ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                // The position moves before the empty-point check, so a missing point still leaves
                // its bar space blank and later series keep their places.
                position -= barSize;
                PointCollection points = series.GetPoints();
                int pointIndex = category;
                // On a reversed category axis the point is read from the mirrored index: with 5
                // categories, category 0 reads point 4.
                if (categoryAxis.IsLooping()) {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                AnimationSequence2 point = points.GetEntry(pointIndex);
                if (point == null || point.IsEmpty()) {
                    continue;
                }
                double value = valueAxis.TransformValue(point.Offset());
                // The value is scaled by the axis span (StartOffset minus MoveDistance) into plot
                // width: value 30, origin 0, span 100 and width 400 give a length of 120.
                float length = (float)(value - origin) / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().GetPlotWidth();
                if (valueAxis.IsLooping()) {
                    length = -length;
                }
                // NaN stands in the upper-bound slot because a clustered bar is not stacked on
                // anything, whereas the stacked paths pass their resolved upper value.
                LayoutSegmentNode(context, point, layout, position, barSize, depth, baseline, length, double.NaN);
                System.Drawing.PointF labelPoint = ComputeLabelPoint(layout, position, barSize, depth, baseline, length);
                // Each label entry holds series index, point index and anchor; labels are only
                // drawn after all bars, so they sit on top.
                labels.Add(new object[] { seriesIndex, pointIndex, labelPoint });
            }
        }
        DrawLabels(context, layout, labels);
    }

    /// <summary>
    /// Stacked bars: every series in a category shares one row, and each point's extent is resolved
    /// against the series before it, so segments follow one another outward from the baseline.
    /// </summary>
    internal static void PlaceColumns(RenderContext context, PrintLayout layout, double origin, int categoryCount) {
        EntryCollection2 entries = layout.GetPageList();
        AnimationEffect6 valueAxis = layout.GetPageThreeView();
        AnimationEffect6 categoryAxis = layout.GetPageOneView();
        float baseline;
        // The baseline is a fraction of plot width from the left edge: with StartOffset 100,
        // MoveDistance -50 and width 300, the normal case gives |-50/150|*300 = 100, while the
        // reversed case uses StartOffset and gives 200.
        if (layout.GetPageThreeView().IsLooping()) {
            baseline = layout.GetPageOneHost().GetLeft() + (float)Math.Abs(valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())) * layout.GetPageOneHost().GetPlotWidth();
        }
        else {
            baseline = layout.GetPageOneHost().GetLeft() + (float)Math.Abs(valueAxis.MoveDistance() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())) * layout.GetPageOneHost().GetPlotWidth();
        }
        // Date category axes leave before slot sizing, because their slots come from period counts
        // rather than from categoryCount.
        if (categoryAxis.GetAxisKind() == AxisKind.Date) {
            LayoutStackedDateBars(context, layout, baseline, origin);
            return;
        }
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        float slotSize = layout.GetPageOneHost().GetPlotHeight() / categoryCount;
        // Bar size is asked for one series, since all stacked segments of a category form a single
        // bar.
        float barSize = layout.GetPageOneHost().GetBarSize(true, categoryCount, 1);
        float depth = layout.GetPageOneHost().GetDepth();
        float gap = barSize * layout.PageSpacingValue() / 100f;
        for (int category = 0; category < categoryCount; category++) {
            System.Collections.ArrayList segments = new System.Collections.ArrayList();
            System.Collections.IList seriesList = entries.SortedCopy();
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++) {
                ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                // The row position does not depend on the series, which is what lays the segments
                // of one category over the same row.
                float position = slotSize * category + gap / 2f;
                position = layout.GetPageOneHost().GetBottom() - position;
                PointCollection points = series.GetPoints();
                int pointIndex = category;
                if (categoryAxis.IsLooping()) {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                AnimationSequence2 point = points.GetEntry(pointIndex);
                if (point == null || point.IsEmpty()) {
                    continue;
                }
                double lower = point.Offset();
                double upper;
                // ResolveOverlap rewrites lower and yields upper from the earlier series at this
                // point and the axis bounds; a false result drops the point, so it gets neither a
                // bar nor a label.
                if (!ShapeLayoutHelper.ResolveOverlap(ref lower, out upper, seriesList, seriesPosition, pointIndex, valueAxis.StartOffset(), valueAxis.MoveDistance())) {
                    continue;
                }
                // With lower 20, upper 50, span 100 and width 400, startLength is 80 and endLength
                // 200, so edge lands 120 past the baseline, or 120 before it on a reversed axis,
                // where startLength also turns negative.
                float startLength = (float)lower / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().GetPlotWidth();
                float endLength = (float)upper / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().GetPlotWidth();
                float edge;
                if (valueAxis.IsLooping()) {
                    edge = baseline - (endLength - startLength);
                    startLength = -startLength;
                }
                else {
                    edge = baseline + (endLength - startLength);
                }
                // The array order (point, row position, edge, start length, upper) must match the
                // indexed casts in the drawing loop below, including float for the three middle
                // values and double for upper.
                object[] segment = new object[] { point, position, edge, startLength, upper };
                // InsertItem places the segment into the category's list using lower and the value
                // axis, so drawing order is decided there rather than by series order.
                InsertItem(lower, segment, segments, valueAxis);
                // The anchor is taken right away, so label entries stay in series order even when
                // segments are reordered.
                System.Drawing.PointF anchor = ComputeAnchorPoint(layout, position, barSize, depth, edge, startLength);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }
            // Segments are drawn only after every series of this category has been inserted, so
            // the final order is known before any node is laid out.
            for (int i = 0; i < segments.Count; i++) {
                object[] segment = (object[])segments[i];
                AnimationSequence2 point = (AnimationSequence2)segment[0];
                LayoutSegmentNode(context, point, layout, (float)segment[1], barSize, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        DrawLabels(context, layout, labels);
    }

    /// <summary>
    /// Same stacking as PlaceColumns, but each category's row comes from its period distance to the
    /// axis end value, as in the clustered date layout.
    /// </summary>
    private static void LayoutStackedDateBars(RenderContext context, PrintLayout layout, float baseline, double origin) {
        EntryCollection2 entries = layout.GetPageList();
        AnimationEffect6 valueAxis = layout.GetPageThreeView();
        AnimationEffect6 categoryAxis = layout.GetPageOneView();
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        int start = (int)categoryAxis.StartOffset();
        int end = (int)categoryAxis.MoveDistance();
        CropMode unit = categoryAxis.Easing();
        int slotCount = AutoFitLayout.DiffInPeriodUnits(unit, start, end, layout.IsModifiedFlag()) + 1;
        float slotSize = layout.GetPageOneHost().GetPlotHeight() / slotCount;
        float barSize = layout.GetPageOneHost().GetBarSize(true, slotCount, 1);
        float depth = layout.GetPageOneHost().GetDepth();
        float gap = barSize * layout.PageSpacingValue() / 100f;
        System.Collections.ArrayList categories = LabelFormatter.CollectCategoryValues(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
        int categoryCount = categories.Count;
        for (int category = 0; category < categoryCount; category++) {
            System.Collections.ArrayList segments = new System.Collections.ArrayList();
            int date = int.Parse(categories[category].ToString());
            date = AutoFitLayout.NormalizeToPeriodStart(unit, date, layout.IsModifiedFlag());
            int periods = AutoFitLayout.DiffInPeriodUnits(unit, date, (int)categoryAxis.MoveDistance(), layout.IsModifiedFlag());
            float offset = slotSize * periods;
            float position = offset + gap / 2f;
            // Unlike the clustered version, barSize is not added, because stacked segments share
            // the row and never shift per series.
            position = layout.GetPageOneHost().GetBottom() - position;
            System.Collections.IList seriesList = entries.SortedCopy();
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++) {
                ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                PointCollection points = series.GetPoints();
                int pointIndex = category;
                if (categoryAxis.IsLooping()) {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                AnimationSequence2 point = points.GetEntry(pointIndex);
                if (point == null || point.IsEmpty()) {
                    continue;
                }
                double lower = point.Offset();
                double upper;
                if (!ShapeLayoutHelper.ResolveOverlap(ref lower, out upper, seriesList, seriesPosition, pointIndex, valueAxis.StartOffset(), valueAxis.MoveDistance())) {
                    continue;
                }
                float startLength = (float)lower / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().GetPlotWidth();
                float endLength = (float)upper / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().GetPlotWidth();
                float edge;
                if (valueAxis.IsLooping()) {
                    edge = baseline - (endLength - startLength);
                    startLength = -startLength;
                }
                else {
                    edge = baseline + (endLength - startLength);
                }
                object[] segment = new object[] { point, position, edge, startLength, upper };
                InsertItem(lower, segment, segments, valueAxis);
                System.Drawing.PointF anchor = ComputeAnchorPoint(layout, position, barSize, depth, edge, startLength);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }
            for (int i = 0; i < segments.Count; i++) {
                object[] segment = (object[])segments[i];
                AnimationSequence2 point = (AnimationSequence2)segment[0];
                LayoutSegmentNode(context, point, layout, (float)segment[1], barSize, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        DrawLabels(context, layout, labels);
    }

    /// <summary>
    /// Percent-stacked bars: each point becomes its share of the sum of absolute values of all
    /// series at that point, so a full stack spans 100 on the value axis.
    /// </summary>
    internal static void PlaceSegments(RenderContext context, PrintLayout layout, double origin, int categoryCount) {
        EntryCollection2 entries = layout.GetPageList();
        AnimationEffect6 valueAxis = layout.GetPageThreeView();
        AnimationEffect6 categoryAxis = layout.GetPageOneView();
        float baseline;
        if (layout.GetPageThreeView().IsLooping()) {
            baseline = layout.GetPageOneHost().GetLeft() + (float)Math.Abs(valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())) * layout.GetPageOneHost().GetPlotWidth();
        }
        else {
            baseline = layout.GetPageOneHost().GetLeft() + (float)Math.Abs(valueAxis.MoveDistance() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())) * layout.GetPageOneHost().GetPlotWidth();
        }
        if (categoryAxis.GetAxisKind() == AxisKind.Date) {
            LayoutSegments(context, layout, baseline, origin);
            return;
        }
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        float slotSize = layout.GetPageOneHost().GetPlotHeight() / categoryCount;
        float barSize = layout.GetPageOneHost().GetBarSize(true, categoryCount, 1);
        float depth = layout.GetPageOneHost().GetDepth();
        float gap = barSize * layout.PageSpacingValue() / 100f;
        for (int category = 0; category < categoryCount; category++) {
            System.Collections.ArrayList segments = new System.Collections.ArrayList();
            System.Collections.IList seriesList = entries.SortedCopy();
            for (int seriesPosition = 0; seriesPosition < seriesList.Count; seriesPosition++) {
                ChartSeries2 series = (ChartSeries2)seriesList[seriesPosition];
                int seriesIndex = series.GetIndex();
                float position = slotSize * category + gap / 2f;
                position = layout.GetPageOneHost().GetBottom() - position;
                PointCollection points = series.GetPoints();
                int pointIndex = category;
                if (categoryAxis.IsLooping()) {
                    pointIndex = categoryCount - 1 - pointIndex;
                }
                AnimationSequence2 point = points.GetEntry(pointIndex);
                if (point == null || point.IsEmpty()) {
                    continue;
                }
                double total = ShapeLayoutHelper.SumAbsoluteValues(seriesList, pointIndex);
                // A zero total would divide by zero in the length formulas below, so such a point
                // is dropped with no bar and no label.
                if (total == 0d) {
                    continue;
                }
                double lower = point.Offset();
                double upper;
                // The ratio variant gets the whole value axis and the total, so the bounds it
                // returns are checked in percentage terms.
                if (!ShapeLayoutHelper.ResolveOverlapByRatio(ref lower, out upper, seriesList, seriesPosition, pointIndex, valueAxis, total)) {
                    continue;
                }
                // Raw values become percentages of total before scaling: lower 30 with total 120
                // is 25, and with span 100 and width 400 that gives a start length of 100.
                float startLength = (float)lower * 100f / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().GetPlotWidth();
                float endLength = (float)upper * 100f / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().GetPlotWidth();
                float edge;
                if (valueAxis.IsLooping()) {
                    edge = baseline - (endLength - startLength);
                    startLength = -startLength;
                }
                else {
                    edge = baseline + (endLength - startLength);
                }
                object[] segment = new object[] { point, position, edge, startLength, upper };
                InsertItem(lower, segment, segments, valueAxis);
                System.Drawing.PointF anchor = ComputeAnchorPoint(layout, position, barSize, depth, edge, startLength);
                labels.Add(new object[] { seriesIndex, pointIndex, anchor });
            }
            for (int i = 0; i < segments.Count; i++) {
                object[] segment = (object[])segments[i];
                AnimationSequence2 point = (AnimationSequence2)segment[0];
                LayoutSegmentNode(context, point, layout, (float)segment[1], barSize, depth, (float)segment[2], (float)segment[3], (double)segment[4]);
            }
            segments.Clear();
        }
        // One DrawLabels call covers every category, after all segment nodes are laid out.
        DrawLabels(context, layout, labels);
    }
}
