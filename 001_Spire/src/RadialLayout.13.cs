/*
 * Lays out bar segments and their value labels in four variants: bars side by side or stacked,
 * each on either an ordinary category axis or a date axis measured in period units. The two
 * internal methods handle ordinary categories and hand off to the matching private date variant
 * when the category axis kind is Date. Every variant walks categories, then series from a sorted
 * copy of the page list, and skips null or empty points. It scales each value against the value
 * axis span and host extent, then draws the segment through RenderSegment with a segmentState
 * reset to 1 per category. Label records are collected for DrawEntries: the side-by-side variants
 * draw them once at the end, while the stacked variants queue segments through InsertEntry and
 * draw and clear labels per category.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
    /// <summary>
    /// Draws side-by-side bars, one slot per series inside each category, measuring each bar from
    /// average rather than from zero, and records a label anchor for every drawn point.
    /// </summary>
    internal static void LayoutAscendingLabels(
        RenderContext context,
        PrintLayout layout,
        float baseline,
        double average,
        int categoryCount)
    {
        EntryCollection2 entries = layout.GetPageList();
        int seriesCount = entries.Count;

        AnimationEffect6 valueAxis = layout.GetPageThreeView();
        AnimationEffect6 categoryAxis = layout.GetPageOneView();

        // Date axes place bars by elapsed periods instead of by index, so the date variant takes
        // over with the same baseline and average and this method ends.
        if (categoryAxis.GetAxisKind() == AxisKind.Date)
        {
            LayoutCenteredLabels(context, layout, baseline, average);
            return;
        }

        ArrayList labels = new ArrayList();

        // Each category gets an equal share of the host extent, for example 600 over 4 categories
        // gives 150 per category.
        float categoryWidth = layout.GetPageOneHost().GetCategoryExtent() / categoryCount;
        // The bar width comes from the host for this category and series count, so every series
        // gets a slot of the same width.
        float barWidth = layout.GetPageOneHost().GetExtent(false, categoryCount, seriesCount);
        float gapWidth = layout.GetPageOneHost().GetGapWidth();
        // PageSpacingValue is a percentage of the bar width, for example a bar of 30 at 50 gives
        // 15, and half of it is used as a left margin inside the category.
        float spacing = barWidth * layout.PageSpacingValue() / 100f;

        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            int position = categoryIndex;
            // Above 180 the categories are walked from last to first: with 4 categories, index 0
            // maps to position 3.
            if (layout.SpacingValue() > 180)
            {
                position = categoryCount - 1 - categoryIndex;
            }

            // The series order is reversed under the same rule, so the slot offset below follows
            // the reversed order.
            IList series = entries.SortedCopy();
            double segmentState = 1d;
            for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
            {
                int order = seriesIndex;
                if (layout.SpacingValue() > 180)
                {
                    order = series.Count - 1 - seriesIndex;
                }

                ChartSeries2 current = (ChartSeries2)series[order];
                int index = current.GetIndex();
                float offset = order * barWidth;
                // With categoryWidth 150, spacing 15, barWidth 30, position 2 and order 1, left is
                // 300 + 7.5 + 30 = 337.5, before the host left edge is added.
                float left = categoryWidth * position + spacing / 2f + offset;
                left = layout.GetPageOneHost().GetLeft() + left;
                PointCollection points = current.GetDataPoints();

                // A looping category axis reads points mirrored, so position 0 takes the last
                // point; the mirrored index is also what the label records.
                int pointIndex = position;
                if (categoryAxis.IsLooping())
                {
                    pointIndex = categoryCount - 1 - position;
                }

                AnimationSequence2 point = points.GetEntry(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }

                // The raw offset is mapped onto the value axis before measuring.
                double value = valueAxis.ToAxisValue(point.Offset());
                // RoundDifference(average, value) is scaled by the axis span StartOffset minus
                // MoveDistance into host units: a result of 25 on a span of 100 with extent 400
                // gives 100.
                float length = (float)ShapeLayoutHelper.RoundDifference(average, value)
                               / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())
                               * layout.GetPageOneHost().GetExtent();
                // A looping value axis flips the direction in which bars grow from the baseline.
                if (valueAxis.IsLooping())
                {
                    length = -length;
                }

                // NaN is passed where the stacked variants pass the stacked total; segmentState
                // carries between the series of one category and restarts at 1 for each category.
                RenderSegment(context, point, layout, left, barWidth, gapWidth, baseline, length,
                    double.NaN, ref segmentState);

                // Here a zero-length bar counts as negative, because the test is less than or
                // equal.
                bool isNegative = ShapeLayoutHelper.RoundDifference(length, 0d) <= 0d;
                PointF anchor = ComputeAnchor(layout, left, barWidth, baseline, length, isNegative);
                // Label record layout: series index, point index, anchor, negative flag;
                // DrawEntries reads these positions.
                labels.Add(new object[] { index, pointIndex, anchor, isNegative });
            }
        }

        // Labels are drawn only after every bar of every category, so they sit above all segments.
        DrawEntries(context, layout, labels);
    }

    /// <summary>
    /// Side-by-side bars on a date axis: categories are placed at their distance in period units
    /// from the axis minimum, so dates with no data leave empty slots.
    /// </summary>
    private static void LayoutCenteredLabels(
        RenderContext context,
        PrintLayout layout,
        float baseline,
        double average)
    {
        EntryCollection2 entries = layout.GetPageList();
        int seriesCount = entries.Count;

        AnimationEffect6 valueAxis = layout.GetPageThreeView();
        AnimationEffect6 categoryAxis = layout.GetPageOneView();

        ArrayList labels = new ArrayList();

        int maximum = (int)categoryAxis.StartOffset();
        int minimum = (int)categoryAxis.MoveDistance();
        CropMode periodUnit = categoryAxis.Easing();
        // The period count is inclusive, hence the plus one: a maximum two periods after the
        // minimum gives 3 slots.
        int periodCount = AutoFitLayout.DiffInPeriodUnits(periodUnit, maximum, minimum,
            layout.IsModifiedFlag()) + 1;

        // Widths are divided by the period count, not the number of category values, so each
        // period has a fixed slot.
        float categoryWidth = layout.GetPageOneHost().GetCategoryExtent() / periodCount;
        float barWidth = layout.GetPageOneHost().GetExtent(false, periodCount, seriesCount);
        float gapWidth = layout.GetPageOneHost().GetGapWidth();
        float spacing = barWidth * layout.PageSpacingValue() / 100f;

        // The categories iterated are the values of the primary items; their count also sets the
        // point index range.
        ArrayList categoryValues = LabelFormatter.GetCategoryValues(
            layout.GetPageList().PrimaryItems(),
            layout.IsModifiedFlag());

        int categoryCount = categoryValues.Count;
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            int position = categoryIndex;
            if (layout.SpacingValue() > 180)
            {
                position = categoryCount - 1 - categoryIndex;
            }

            // Each category value must format as an integer, otherwise int.Parse throws.
            int date = int.Parse(categoryValues[position].ToString());
            date = AutoFitLayout.NormalizeToPeriodStart(periodUnit, date, layout.IsModifiedFlag());
            // The date is snapped to the start of its period before counting periods from the axis
            // minimum, so dates within one period share a slot.
            int periods = AutoFitLayout.DiffInPeriodUnits(periodUnit, date,
                (int)categoryAxis.MoveDistance(), layout.IsModifiedFlag());

            // A date 3 periods after the minimum with categoryWidth 50 starts at 150, plus the
            // host left and half the spacing.
            float categoryLeft = (float)(categoryWidth * periods);
            categoryLeft += layout.GetPageOneHost().GetLeft() + spacing / 2f;

            IList series = entries.SortedCopy();
            double segmentState = 1d;
            for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
            {
                int order = seriesIndex;
                if (layout.SpacingValue() > 180)
                {
                    order = series.Count - 1 - seriesIndex;
                }

                ChartSeries2 current = (ChartSeries2)series[order];
                int index = current.GetIndex();
                float offset = order * barWidth;
                // Series slots are offset from the category start just as in the non-date variant.
                float left = categoryLeft + offset;
                PointCollection points = current.GetDataPoints();

                int pointIndex = position;
                if (categoryAxis.IsLooping())
                {
                    pointIndex = categoryCount - 1 - position;
                }

                AnimationSequence2 point = points.GetEntry(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }

                double value = valueAxis.ToAxisValue(point.Offset());
                float length = (float)ShapeLayoutHelper.RoundDifference(average, value)
                               / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())
                               * layout.GetPageOneHost().GetExtent();
                if (valueAxis.IsLooping())
                {
                    length = -length;
                }

                RenderSegment(context, point, layout, left, barWidth, gapWidth, baseline, length,
                    double.NaN, ref segmentState);

                // Unlike the non-date variant, the test is strictly less than, so a zero-length
                // bar is not treated as negative.
                bool isNegative = ShapeLayoutHelper.RoundDifference(length, 0d) < 0d;
                PointF anchor = ComputeAnchor(layout, left, barWidth, baseline, length, isNegative);
                labels.Add(new object[] { index, pointIndex, anchor, isNegative });
            }
        }

        // All labels are drawn once, after every segment.
        DrawEntries(context, layout, labels);
    }

    /// <summary>
    /// Draws stacked bars, one shared bar per category with series segments piled on each other,
    /// after computing the pixel baseline the stacks start from.
    /// </summary>
    internal static void LayoutGroupedLabels(
        RenderContext context,
        PrintLayout layout,
        double average,
        int categoryCount)
    {
        EntryCollection2 entries = layout.GetPageList();

        AnimationEffect6 valueAxis = layout.GetPageThreeView();
        AnimationEffect6 categoryAxis = layout.GetPageOneView();

        IList series = entries.SortedCopy();
        // Grouping kind 1 measures from the axis minimum (MoveDistance) and kind 2 from the
        // maximum (StartOffset); any other kind keeps 0.
        int groupingKind = LabelFormatter.GetGroupingKind(series);

        double baseValue = 0d;
        if (groupingKind == 1)
        {
            baseValue = valueAxis.MoveDistance();
        }
        else if (groupingKind == 2)
        {
            baseValue = valueAxis.StartOffset();
        }

        // The baseline sits above the host bottom by the base value's share of the axis span. With
        // minimum -50, maximum 150, base 0 and extent 400, a non-looping axis gives 50 / 200 × 400
        // = 100 above the bottom.
        float baseline;
        if (layout.GetPageThreeView().IsLooping())
        {
            baseline = layout.GetPageOneHost().GetBottom() - (float)Math.Abs(
                           (valueAxis.StartOffset() - baseValue) /
                           (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())) *
                       layout.GetPageOneHost().GetExtent();
        }
        else
        {
            // With kind 1 the base equals the minimum, so the baseline lands on the host bottom.
            baseline = layout.GetPageOneHost().GetBottom() - (float)Math.Abs(
                           (valueAxis.MoveDistance() - baseValue) /
                           (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())) *
                       layout.GetPageOneHost().GetExtent();
        }

        // The baseline is computed before this check because the date variant takes it as an
        // argument.
        if (categoryAxis.GetAxisKind() == AxisKind.Date)
        {
            LayoutStackedLabels(context, layout, baseline, average);
            return;
        }

        ArrayList labels = new ArrayList();

        float categoryWidth = layout.GetPageOneHost().GetCategoryExtent() / categoryCount;
        // One series slot is requested because all series share a single stacked bar.
        float barWidth = layout.GetPageOneHost().GetExtent(false, categoryCount, 1);
        float gapWidth = layout.GetPageOneHost().GetGapWidth();
        float spacing = barWidth * layout.PageSpacingValue() / 100f;

        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            int position = categoryIndex;
            if (layout.SpacingValue() > 180)
            {
                position = categoryCount - 1 - categoryIndex;
            }

            // Every series in a category uses this same left edge; stacking differs only
            // vertically.
            float left = layout.GetPageOneHost().GetLeft() + categoryWidth * position + spacing / 2f;
            ArrayList segments = new ArrayList();

            for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
            {
                ChartSeries2 current = (ChartSeries2)series[seriesIndex];
                int index = current.GetIndex();
                PointCollection points = current.GetDataPoints();

                int pointIndex = position;
                if (categoryAxis.IsLooping())
                {
                    pointIndex = categoryCount - 1 - position;
                }

                AnimationSequence2 point = points.GetEntry(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }

                // The raw offset is used here, without the value axis mapping applied in the
                // side-by-side variants.
                double value = point.Offset();
                double stackedValue;
                // ResolveOverlap may change value and reports the stacked total in stackedValue; a
                // false result skips the point without a segment or label.
                bool visible = ShapeLayoutHelper.ResolveOverlap(ref value, out stackedValue, series,
                    seriesIndex, pointIndex, valueAxis.StartOffset(), valueAxis.MoveDistance());
                if (!visible)
                {
                    continue;
                }

                // Only the first series is shifted by the base value, since later segments stack
                // on top of it.
                if (seriesIndex == 0 && (groupingKind == 1 || groupingKind == 2))
                {
                    value -= baseValue;
                }

                // Both lengths use the same scale: the value or the stacked total minus the base,
                // over the axis span, times the host extent.
                float length = (float)value / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())
                               * layout.GetPageOneHost().GetExtent();
                float stackedLength = (float)(stackedValue - baseValue)
                                      / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())
                                      * layout.GetPageOneHost().GetExtent();

                // The top is the baseline moved by the part of the stack below this segment.
                // Non-looping, baseline 300, stackedLength 120 and length 40 give top 220 and
                // length -40.
                float top;
                if (valueAxis.IsLooping())
                {
                    top = baseline + (stackedLength - length);
                }
                else
                {
                    top = baseline - (stackedLength - length);
                    length = -length;
                }

                // Segment record layout: point, left, top, length, stacked total. The casts when
                // rendering must match these boxed types (float, float, float, double) or unboxing
                // throws.
                object[] segment = new object[5];
                segment[0] = point;
                segment[1] = left;
                segment[2] = top;
                segment[3] = length;
                segment[4] = stackedValue;
                // InsertEntry decides where the segment goes in the list, and rendering follows
                // that list order, not series order.
                InsertEntry(value, segment, segments, valueAxis);

                PointF anchor = PlaceLabel(layout, left, barWidth, gapWidth, top, length);
                labels.Add(new object[] { index, pointIndex, anchor });
            }

            // The segments of one category share one segmentState starting at 1 and are drawn
            // after all its series are resolved.
            double segmentState = 1d;
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
            {
                object[] segment = (object[])segments[segmentIndex];
                AnimationSequence2 segmentPoint = (AnimationSequence2)segment[0];
                RenderSegment(context, segmentPoint, layout, (float)segment[1], barWidth, gapWidth,
                    (float)segment[2], (float)segment[3], (double)segment[4], ref segmentState);
            }

            segments.Clear();
            // Labels are drawn per category, after its segments, then cleared so the next category
            // does not draw them again.
            DrawEntries(context, layout, labels);
            labels.Clear();
        }
    }

    /// <summary>
    /// Stacked bars on a date axis: the baseline comes from the caller, while the base value is
    /// recomputed here from the grouping kind so lengths match that baseline.
    /// </summary>
    private static void LayoutStackedLabels(
        RenderContext context,
        PrintLayout layout,
        float baseline,
        double average)
    {
        EntryCollection2 entries = layout.GetPageList();

        AnimationEffect6 valueAxis = layout.GetPageThreeView();
        AnimationEffect6 categoryAxis = layout.GetPageOneView();

        ArrayList labels = new ArrayList();

        int groupingKind = LabelFormatter.GetGroupingKind(entries.SortedCopy());
        double baseValue = 0d;
        if (groupingKind == 1)
        {
            baseValue = valueAxis.MoveDistance();
        }
        else if (groupingKind == 2)
        {
            baseValue = valueAxis.StartOffset();
        }

        int maximum = (int)categoryAxis.StartOffset();
        int minimum = (int)categoryAxis.MoveDistance();
        CropMode periodUnit = categoryAxis.Easing();
        // As in the side-by-side date variant, slots are per period, inclusive of both axis ends.
        int periodCount = AutoFitLayout.DiffInPeriodUnits(periodUnit, maximum, minimum,
            layout.IsModifiedFlag()) + 1;

        float categoryWidth = layout.GetPageOneHost().GetCategoryExtent() / periodCount;
        float barWidth = layout.GetPageOneHost().GetExtent(false, periodCount, 1);
        float gapWidth = layout.GetPageOneHost().GetGapWidth();
        float spacing = barWidth * layout.PageSpacingValue() / 100f;

        ArrayList categoryValues = LabelFormatter.GetCategoryValues(layout.GetPageList().PrimaryItems(),
            layout.IsModifiedFlag());

        int categoryCount = categoryValues.Count;
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            int position = categoryIndex;
            if (layout.SpacingValue() > 180)
            {
                position = categoryCount - 1 - categoryIndex;
            }

            int date = int.Parse(categoryValues[position].ToString());
            date = AutoFitLayout.NormalizeToPeriodStart(periodUnit, date, layout.IsModifiedFlag());
            int periods = AutoFitLayout.DiffInPeriodUnits(
                periodUnit,
                date,
                (int)categoryAxis.MoveDistance(),
                layout.IsModifiedFlag());
            // The date's period distance from the axis minimum sets the shared left edge of this
            // category's stack.
            float offset = (float)(categoryWidth * periods);
            float left = layout.GetPageOneHost().GetLeft() + spacing / 2f + offset;

            ArrayList segments = new ArrayList();
            IList series = entries.SortedCopy();
            // A fresh sorted copy is taken per category and passed to ResolveOverlap with the
            // series index.
            for (int seriesIndex = 0; seriesIndex < series.Count; seriesIndex++)
            {
                ChartSeries2 current = (ChartSeries2)series[seriesIndex];
                int index = current.GetIndex();
                PointCollection points = current.GetDataPoints();

                int pointIndex = position;
                if (categoryAxis.IsLooping())
                {
                    pointIndex = categoryCount - 1 - position;
                }

                AnimationSequence2 point = points.GetEntry(pointIndex);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }

                double value = point.Offset();
                double stackedValue;
                bool visible = ShapeLayoutHelper.ResolveOverlap(ref value, out stackedValue, series,
                    seriesIndex, pointIndex, valueAxis.StartOffset(), valueAxis.MoveDistance());
                if (!visible)
                {
                    continue;
                }

                if (seriesIndex == 0 && (groupingKind == 1 || groupingKind == 2))
                {
                    value -= baseValue;
                }

                float length = (float)value / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())
                               * layout.GetPageOneHost().GetExtent();
                float stackedLength = (float)(stackedValue - baseValue)
                                      / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())
                                      * layout.GetPageOneHost().GetExtent();

                float top;
                if (valueAxis.IsLooping())
                {
                    top = baseline + (stackedLength - length);
                }
                else
                {
                    top = baseline - (stackedLength - length);
                    length = -length;
                }

                object[] segment = new object[5];
                segment[0] = point;
                segment[1] = left;
                segment[2] = top;
                segment[3] = length;
                segment[4] = stackedValue;
                InsertEntry(value, segment, segments, valueAxis);

                PointF anchor = PlaceLabel(layout, left, barWidth, gapWidth, top, length);
                labels.Add(new object[] { index, pointIndex, anchor });
            }

            // The queued segments are rendered in InsertEntry order with a segmentState restarted
            // for this category.
            double segmentState = 1d;
            for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
            {
                object[] segment = (object[])segments[segmentIndex];
                AnimationSequence2 segmentPoint = (AnimationSequence2)segment[0];
                RenderSegment(context, segmentPoint, layout, (float)segment[1], barWidth, gapWidth,
                    (float)segment[2], (float)segment[3], (double)segment[4], ref segmentState);
            }

            segments.Clear();
            // Drawing and then clearing the labels keeps each category's labels above its own
            // segments and out of later draws.
            DrawEntries(context, layout, labels);
            labels.Clear();
        }
    }
}
