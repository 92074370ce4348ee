/*
 * Lays out percent-stacked segments across periods and draws them with their labels.
 * LayoutSegments visits each period, then each series in the order `SortedCopy` returns. It scales
 * the series' point by that point's absolute-value total and turns it into positions. It queues an
 * item sorted by end position through InsertItem and records a label anchor from
 * ComputeAnchorPoint. Each period's queued items are drawn through LayoutSegmentNode, which picks
 * a solid or ribbon routine and gets scale factors from ComputeSegmentScales. All labels are drawn
 * by DrawLabels only after every period has been drawn.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout2
{
    private static void LayoutSegments(RenderContext context, PrintLayout layout, float baseOffset, double ratio)
    {
        EntryCollection2 entries = layout.GetPageList();
        AnimationEffect6 valueEffect = layout.GetPageThreeView();
        AnimationEffect6 periodEffect = layout.GetPageOneView();
        ArrayList labels = new ArrayList();
        int start = (int)periodEffect.StartOffset();
        int end = (int)periodEffect.MoveDistance();
        CropMode mode = periodEffect.Easing();
        // One is added because both ends are counted: a start and end in the same period unit give
        // a count of 1, not 0.
        int periodCount = AutoFitLayout.DiffInPeriodUnits(mode, start, end, layout.IsModifiedFlag()) + 1;
        float periodWidth = layout.GetPageOneHost().rbz() / periodCount;
        float bandWidth = layout.GetPageOneHost().rbz(true, periodCount, 1);
        float bandHeight = layout.GetPageOneHost().rcd();
        // Padding is `PageSpacingValue` percent of the band width, so a band of 40 with a spacing
        // of 50 gives 20.
        float padding = bandWidth * layout.PageSpacingValue() / 100f;
        ArrayList periods = LabelFormatter.pyb(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
        int periodTotal = periods.Count;
        for (int period = 0; period < periodTotal; period++)
        {
            ArrayList pending = new ArrayList();
            // Each period is read back through ToString and int.Parse, so an entry that is not an
            // integer string throws FormatException here.
            int periodValue = int.Parse(periods[period].ToString());
            periodValue = AutoFitLayout.NormalizeToPeriodStart(mode, periodValue, layout.IsModifiedFlag());
            // The index is counted from this period to the effect's end value, so positions are
            // measured back from the end of the range before being mirrored against `rby()` below.
            int periodIndex = AutoFitLayout.DiffInPeriodUnits(mode, periodValue, (int)periodEffect.MoveDistance(), layout.IsModifiedFlag());
            float position = (float)(periodWidth * periodIndex);
            float center = position + padding / 2f;
            center = layout.GetPageOneHost().rby() - center;
            IList seriesList = entries.SortedCopy();
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                ChartSeries2 series = (ChartSeries2)seriesList[seriesIndex];
                int seriesKey = series.ofb();
                PointCollection points = series.oeq();
                // When the period effect loops, points are read in reverse: with 5 periods, period
                // 0 reads point 4 and period 4 reads point 0.
                int pointIndex = period;
                if (periodEffect.IsLooping())
                {
                    pointIndex = periodTotal - 1 - pointIndex;
                }
                AnimationSequence2 node = points.GetEntry(pointIndex);
                if (node == null || node.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }
                // The total is taken over all series at this point index. A zero total is skipped
                // because it is the divisor in the percent conversion below.
                double total = ShapeLayoutHelper.SumAbsoluteValues(seriesList, pointIndex);
                if (total == 0d)
                {
                    continue;
                }
                double low = node.Offset();
                double high = low;
                // The helper can move `low` and sets `high`. A false result leaves the point
                // without a segment or a label.
                if (!ShapeLayoutHelper.ResolveOverlapByRatio(ref low, out high, seriesList, seriesIndex, pointIndex, valueEffect, total))
                {
                    continue;
                }
                // The value becomes a percent of the total, then a share of the value range
                // (StartOffset minus MoveDistance), then a length in `rca()` units. For example,
                // low 25, total 100, range 100 and rca 200 give 25·100/100/100·200 = 50.
                float lowPosition = (float)low * 100f / (float)total / (float)(valueEffect.StartOffset() - valueEffect.MoveDistance()) * layout.GetPageOneHost().rca();
                float highPosition = (float)high * 100f / (float)total / (float)(valueEffect.StartOffset() - valueEffect.MoveDistance()) * layout.GetPageOneHost().rca();
                float shifted;
                // A looping value effect runs the other way: the span is subtracted from the base
                // offset and the low position is negated.
                if (valueEffect.IsLooping())
                {
                    shifted = baseOffset - (highPosition - lowPosition);
                    lowPosition = -lowPosition;
                }
                else
                {
                    shifted = baseOffset + (highPosition - lowPosition);
                }
                // The slots are node, center, shifted offset, low position and high value.
                // InsertItem sorts on slots 2 and 3, and the drawing loop below unpacks all five
                // in this order.
                object[] item = new object[5];
                item[0] = node;
                item[1] = center;
                item[2] = shifted;
                item[3] = lowPosition;
                item[4] = high;
                InsertItem(low, item, pending, valueEffect);
                PointF anchor = ComputeAnchorPoint(layout, center, bandWidth, bandHeight, shifted, lowPosition);
                // Label slots are series key, point index and anchor. DrawLabels reads them back
                // by these positions.
                object[] label = new object[3];
                label[0] = seriesKey;
                label[1] = pointIndex;
                label[2] = anchor;
                labels.Add(label);
            }
            // Segments are drawn in the pending list's order, which runs from the smallest end
            // position to the largest.
            for (int pendingIndex = 0; pendingIndex < pending.Count; pendingIndex++)
            {
                object[] entry = (object[])pending[pendingIndex];
                AnimationSequence2 sequence = (AnimationSequence2)entry[0];
                LayoutSegmentNode(context, sequence, layout, (float)entry[1], bandWidth, bandHeight, (float)entry[2], (float)entry[3], (double)entry[4]);
            }
            pending.Clear();
        }
        // Labels are drawn after every period's segments, so they paint over all of them.
        DrawLabels(context, layout, labels);
    }

    /// <summary>
    /// Keeps `items` in ascending order of end position (slot 2 plus slot 3). For ends 10 and 20, a
    /// new end of 15 goes in at index 1. On a tie with the first equal entry, the sign of `value`
    /// and the effect's looping flag decide the side. Without looping, a negative value goes before
    /// the entry and zero or a positive value goes after it; with looping, a positive value goes
    /// before and the rest after.
    /// </summary>
    private static void InsertItem(double value, object[] item, ArrayList items, AnimationEffect6 effect)
    {
        effect.Slide();
        float itemEnd = (float)item[2] + (float)item[3];
        if (items.Count == 0)
        {
            items.Add(item);
            return;
        }
        for (int index = 0; index < items.Count; index++)
        {
            object[] current = (object[])items[index];
            float currentEnd = (float)current[2] + (float)current[3];
            if (itemEnd < currentEnd)
            {
                items.Insert(index, item);
                return;
            }
            if (itemEnd == currentEnd)
            {
                if (effect.IsLooping())
                {
                    items.Insert(value > 0d ? index : index + 1, item);
                }
                else
                {
                    items.Insert(value < 0d ? index : index + 1, item);
                }
                return;
            }
            // Once the last entry has been passed without a larger or equal end, the item is
            // appended.
            if (index == items.Count - 1)
            {
                items.Add(item);
                return;
            }
        }
    }

    /// <summary>
    /// The segment's bottom (top plus length) is compared with the middle `rcc()`, and the span is
    /// twice their distance. The vertex depends on which side of the middle the bottom lies and on
    /// whether the length is negative. For example, middle 100, top 20 and length 30 give bottom
    /// 50, span 100 and vertex 3.
    /// </summary>
    private static PointF ComputeLabelPoint(PrintLayout layout, float x, float height, float size, float top, float length)
    {
        float bottom = top + length;
        float middle = layout.GetPageOneHost().rcc();
        float span;
        int vertex;
        if (bottom <= middle)
        {
            span = 2f * (middle - bottom);
            vertex = top > bottom ? 0 : 3;
        }
        else
        {
            span = 2f * (bottom - middle);
            vertex = top > bottom ? 1 : 2;
        }
        PointF point = RadialLayout.GetQuadVertex(layout, x, span, size, vertex);
        PointF basePoint = RadialLayout.GetQuadVertex(layout, x, 1f, size, 0);
        // The margin is treated as degrees. The returned Y is the base vertex's Y raised by half
        // of the height plus `size` times that angle's sine.
        float rise = size * (float)Math.Sin(layout.MarginValue() * Math.PI / 180d);
        return new PointF(point.X, basePoint.Y - (height + rise) / 2f);
    }

    /// <summary>
    /// Anchors on the segment's midpoint, shifted left by half the band width. For example, top 40,
    /// length 20 and middle 100 give midpoint 50, span 100 and vertex 0; a midpoint above the
    /// middle uses vertex 1.
    /// </summary>
    private static PointF ComputeAnchorPoint(PrintLayout layout, float x, float width, float size, float top, float length)
    {
        top += length / 2f;
        float span;
        float middle = layout.GetPageOneHost().rcc();
        if (top <= middle)
        {
            span = 2f * (middle - top);
            return RadialLayout.GetQuadVertex(layout, x - width / 2f, span, size, 0);
        }
        span = 2f * (top - middle);
        return RadialLayout.GetQuadVertex(layout, x - width / 2f, span, size, 1);
    }

    private static void DrawLabels(RenderContext context, PrintLayout layout, ArrayList labels)
    {
        EntryCollection2 entries = layout.GetPageList();
        for (int index = 0; index < labels.Count; index++)
        {
            object[] label = (object[])labels[index];
            int seriesKey = (int)label[0];
            int pointIndex = (int)label[1];
            PointF anchor = (PointF)label[2];
            entries.GetSegment(seriesKey).oej();
            // The text is measured against the `rca()` length cast to an int. The rectangle is
            // then centered on the anchor, so an anchor at (100,50) with a size of 40×10 gives
            // (80,45,40,10).
            SizeF size = TextBlockRenderer.MeasureTextBlock(context, layout.GetPageOneView(), entries, seriesKey, pointIndex, (int)layout.GetPageOneHost().rca());
            RectangleF bounds = new RectangleF(anchor.X - size.Width / 2f, anchor.Y - size.Height / 2f, size.Width, size.Height);
            TextBlockRenderer.RenderTextBlockInRectangleF(context, layout.GetPageOneView(), entries, seriesKey, pointIndex, bounds);
        }
    }

    /// <summary>
    /// Layout phases 0 to 2 draw with DrawSolidSlice and phases 3 to 5 with DrawRibbonSegments.
    /// Phases 0 and 3 keep both scales at 1. Phases 1 and 4 use accumulated curve offsets when
    /// `off()` or `ofh()` is set, and otherwise use a start scale of 0. Phases 2 and 5 prefer
    /// LocateCurvePoint when `off()` is set. Any other phase value draws nothing.
    /// </summary>
    private static void LayoutSegmentNode(RenderContext context, AnimationSequence2 node, PrintLayout layout, float center, float width, float height, float position, float length, double value)
    {
        ChartSeries2 series = node.Container().Series();
        double startScale = 1d;
        double endScale = 1d;
        double first;
        double second;
        switch (series.__ne629fa6598d732768f7c726b())
        {
            case (LayoutPhase)0:
                DrawSolidSlice(context, node, layout, center, width, height, position, length, (float)startScale, (float)endScale);
                return;
            case (LayoutPhase)1:
                if (series.off() || series.ofh())
                {
                    RadialLayout.AccumulateCurveOffsets(series.ofa(), node.FindIndex(), out first, out second);
                    ComputeSegmentScales(first, second, node.Offset(), value, out startScale, out endScale);
                }
                else
                {
                    startScale = 0d;
                }
                DrawSolidSlice(context, node, layout, center, width, height, position, length, (float)startScale, (float)endScale);
                return;
            case (LayoutPhase)2:
                if (series.off())
                {
                    RadialLayout.LocateCurvePoint(series.ofa(), node.FindIndex(), out first, out second);
                    ComputeSegmentScales(first, second, node.Offset(), value, out startScale, out endScale);
                }
                else if (series.ofh())
                {
                    RadialLayout.AccumulateCurveOffsets(series.ofa(), node.FindIndex(), out first, out second);
                    ComputeSegmentScales(first, second, node.Offset(), value, out startScale, out endScale);
                }
                else
                {
                    // The ratio is narrowed to float before being stored in the double scale, and
                    // it is passed on as float anyway.
                    startScale = (float)RadialLayout.ComputeRatio(node);
                    endScale = 1d;
                }
                DrawSolidSlice(context, node, layout, center, width, height, position, length, (float)startScale, (float)endScale);
                return;
            case (LayoutPhase)3:
                DrawRibbonSegments(context, node, layout, center, width, height, position, length, (float)startScale, (float)endScale);
                return;
            case (LayoutPhase)4:
                if (series.off() || series.ofh())
                {
                    RadialLayout.AccumulateCurveOffsets(series.ofa(), node.FindIndex(), out first, out second);
                    ComputeSegmentScales(first, second, node.Offset(), value, out startScale, out endScale);
                }
                else
                {
                    startScale = 0d;
                }
                DrawRibbonSegments(context, node, layout, center, width, height, position, length, (float)startScale, (float)endScale);
                return;
            case (LayoutPhase)5:
                if (series.off())
                {
                    RadialLayout.LocateCurvePoint(series.ofa(), node.FindIndex(), out first, out second);
                    ComputeSegmentScales(first, second, node.Offset(), value, out startScale, out endScale);
                }
                else if (series.ofh())
                {
                    RadialLayout.AccumulateCurveOffsets(series.ofa(), node.FindIndex(), out first, out second);
                    ComputeSegmentScales(first, second, node.Offset(), value, out startScale, out endScale);
                }
                else
                {
                    startScale = (float)RadialLayout.ComputeRatio(node);
                    endScale = 1d;
                }
                DrawRibbonSegments(context, node, layout, center, width, height, position, length, (float)startScale, (float)endScale);
                return;
        }
    }

    /// <summary>
    /// The basis is `first` for a positive offset and `second` otherwise. Each scale is the basis
    /// minus a value, divided by the basis. For example, first 10, offset 4 and value 6 give a
    /// start of (10−6)/10 = 0.4 and an end of (10−2)/10 = 0.8. A zero basis yields 1 for both
    /// scales instead of dividing by zero.
    /// </summary>
    private static void ComputeSegmentScales(double first, double second, double offset, double value, out double startScale, out double endScale)
    {
        double basis = offset > 0d ? first : second;
        startScale = basis == 0d ? 1d : (basis - value) / basis;
        endScale = basis == 0d ? 1d : (basis - (value - offset)) / basis;
    }
}
